/*
 * Drives alice's community features end to end through MainWindowHarness, inside the shared
 * fixture's Run. It answers carol's contact request alert, checks the community window's contact
 * and listener panels, and deletes and adds contacts and influences through the add-contact
 * dialog. Most panel state is read through each ContactPanel's non-public "contact" field. Every
 * change is awaited with MainWindowHarness.Pump, because the replies arrive asynchronously.
 */
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using WelriRia;
using BelleTra;
using Xunit;

namespace SelteMex.Tests
{
	/// <summary>
	/// The community as alice uses it from the main window: the contact request alert, the community
	/// window's contacts, influences and listeners, and the add-contact dialog.
	/// </summary>
	[Collection("players")]
	public class CommunityTests : IClassFixture<ServerFixture>
	{
		/// <summary>
		/// Shared by every test in the class; each test body runs through its Run method.
		/// </summary>
		private readonly ServerFixture client;

		public CommunityTests(ServerFixture fixture)
		{
			client = fixture;
		}

		[Fact]
		public void ContactsAndInfluencesAreShownAddedAnsweredAndRemoved()
		{
			client.Run(() =>
			{
				using (MainWindowHarness main = new MainWindowHarness(MainWindowHarness.Settings("alice@example.com", "alice1", PlayerType.WMP)))
				{
					DataManager data = main.Data;
					AlertPopup alert = main.Get<AlertPopup>("contactMessageAlert");
					Assert.True(MainWindowHarness.Pump(() => alert.Visible), "carol's request alert");
					// Closed unanswered, the alert comes back with the contacts fetched as the community
					// window opens.
					alert.Close();
					main.Click("CommunityMenuItem");
					// The alert is fetched from the window again on each poll, so the check
					// follows whichever AlertPopup the "contactMessageAlert" field holds by then.
					Assert.True(MainWindowHarness.Pump(() => (alert = main.Get<AlertPopup>("contactMessageAlert")).Visible && !alert.IsDisposed), "carol's request alert again");
					// The community window is closed before carol's request is answered, and it is
					// opened again afterwards.
					SelteMexMain.communityForm.Close();
					Assert.Equal("carol", alert.Contact.Alias);
					Assert.Equal("hi alice, we both like the Lanterns", alert.Contact.RequestMessage);
					MainWindowHarness.Get<Button>(alert, "RejectButton").PerformClick();
					// Rejecting carol removes her from ContactList, so the test polls until Find
					// returns null.
					Assert.True(MainWindowHarness.Pump(() => Find(data.ContactList, "carol") == null), "denied");

					main.Click("CommunityMenuItem");
					CommunityForm community = SelteMexMain.communityForm;
					Assert.Equal(300, community.Height);
					shrinkPanel contacts = MainWindowHarness.Get<ScrollingShrinkPanel>(community, "contactsScrollingShrinkPanel").ShrinkPanel;
					// Shown sorts the aliases, so this comparison does not depend on the order of
					// the rows.
					Assert.True(MainWindowHarness.Pump(() => Shown(contacts) == "bob carol erin"), Shown(contacts));
					// carol stays on the panel as an influence even after her contact request was
					// rejected.
					Assert.Equal(MSUser.UserType.INFLUENCE, Row(contacts, "carol").Type);
					Assert.Equal(MSContact.Status.PENDING, ((MSContact) Row(contacts, "erin")).ContactStatus);

					// Playing a track fills the listeners panel, whose title then names the
					// current track.
					main.Controller.PlayerPlayButtonClick();
					shrinkPanel listeners = MainWindowHarness.Get<ScrollingShrinkPanel>(community, "listenersScrollingShrinkPanel").ShrinkPanel;
					Assert.True(MainWindowHarness.Pump(() => Shown(listeners) == "bob carol"), Shown(listeners));
					Assert.Contains(data.CurrentTrack.Name, listeners.Title);
					Assert.DoesNotContain(data.ListeningList.Cast<MSUser>(), u => u.WhosListeningTrackPlayedTime == DateTime.MinValue);

					Delete(contacts, "carol");
					Assert.True(MainWindowHarness.Pump(() => Find(data.InfluenceList, "carol") == null), "influence removed");
					// "alice" and "zed" are refused first, and their messages come back in that
					// order. carol is then added as an influence, because asContact is false.
					string[] refusals = AddThroughDialog(community, contacts, "carol", false, "alice", "zed");
					Assert.Equal(new string[] { Text(data, "SelfAsBuddyMessage"), Text(data, "UnresolvedNickMessage") }, refusals);
					Assert.True(MainWindowHarness.Pump(() => Find(data.InfluenceList, "carol") != null), "influence added");

					Delete(contacts, "bob");
					Assert.True(MainWindowHarness.Pump(() => Find(data.ContactList, "bob") == null), "contact removed");
					// carol asks again from her own client; the list fetched after alice's request brings it
					Assert.Equal(ResponseStatus.SUCCESS, BelleTramunication.RequestContact(data.ProductString, "carol@example.com", "carol3", data.UserId, "again?"));
					AddThroughDialog(community, contacts, "bob", true);
					Assert.True(MainWindowHarness.Pump(() => alert.Visible && alert.Contact.Alias == "carol"), "new request alert");
					Assert.Equal(MSContact.Status.PENDING, ((MSContact) Find(data.ContactList, "bob")).ContactStatus);
					// The list reference is kept because accepting the request replaces
					// ContactList with a new ArrayList. The poll below therefore compares
					// references, not contents.
					ArrayList before = data.ContactList;
					MainWindowHarness.Get<Button>(alert, "AcceptBtn").PerformClick();
					Assert.True(MainWindowHarness.Pump(() => data.ContactList != before), "contacts fetched again");
					Assert.Equal(MSContact.Status.APPROVED, ((MSContact) Find(data.ContactList, "carol")).ContactStatus);
					Assert.True(MainWindowHarness.Pump(() => Shown(contacts) == "bob carol erin"), Shown(contacts));
				}
			});
		}

		/// <summary>
		/// Opens the add-contact dialog from the contacts header, tries each refused alias first
		/// (returning the dialog's messages), then adds the alias as a contact or an influence.
		/// </summary>
		private static string[] AddThroughDialog(CommunityForm community, shrinkPanel contacts, string alias, bool asContact, params string[] refused)
		{
			// Collects the dialog's waitText after each refused nick, one entry per refusal.
			ArrayList messages = new ArrayList();
			// The handler is registered before the dialog is opened by the reflective click
			// further down.
			MainWindowHarness.OnDialog<AddBuddyDialog>(dialog =>
			{
				Label wait = MainWindowHarness.Get<Label>(dialog, "waitText");
				Button add = MainWindowHarness.Get<Button>(dialog, "addButton");
				foreach (string nick in refused)
				{
					dialog.nickText.Text = nick;
					add.PerformClick();
					// The hidden wait picture shows that the answer has arrived, so the label text
					// is read only after that.
					Assert.True(MainWindowHarness.Pump(() => !MainWindowHarness.Get<PictureBox>(dialog, "waitPic").Visible));
					messages.Add(wait.Text);
				}
				dialog.nickText.Text = alias;
				dialog.radAddAsContact.Checked = asContact;
				dialog.messageText.Text = "hi " + alias;
				add.PerformClick();
			});
			// addNodePicture_Click is non-public, so it is invoked through reflection with a null
			// sender.
			typeof(shrinkPanel).GetMethod("addNodePicture_Click", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(contacts, new object[] { null, EventArgs.Empty });
			return (string[]) messages.ToArray(typeof(string));
		}

		private static string Text(DataManager data, string key)
		{
			return data.ResManager.GetString(key, data.CurrentCulture);
		}

		private static MSUser Find(ArrayList users, string alias)
		{
			return users.Cast<MSUser>().FirstOrDefault(u => u.Alias == alias);
		}

		private static MSUser Row(shrinkPanel panel, string alias)
		{
			// Rows with a null contact are skipped, and First throws if no row has the alias.
			return panel.ContactPanels.OfType<ContactPanel>().Select(p => MainWindowHarness.Get<MSUser>(p, "contact")).First(u => u != null && u.Alias == alias);
		}

		private static void Delete(shrinkPanel panel, string alias)
		{
			// The panel is matched by reference to the object that Row returns, so a duplicate
			// alias would pick the first matching row.
			panel.ContactPanels.OfType<ContactPanel>().First(p => MainWindowHarness.Get<MSUser>(p, "contact") == Row(panel, alias)).deleteMenuItem_Click(null, EventArgs.Empty);
		}

		/// <summary>The aliases on the panel's rows, in alphabetical order.</summary>
		private static string Shown(shrinkPanel panel)
		{
			// Rows whose "contact" field is null are left out of the joined list.
			return string.Join(" ", panel.ContactPanels.OfType<ContactPanel>().Select(p => MainWindowHarness.Get<MSUser>(p, "contact"))
				.Where(u => u != null).Select(u => u.Alias).OrderBy(a => a));
		}
	}
}
