/*
 * Checks what the main window shows from the service, through MainWindowHarness inside a
 * ServerFixture. WebMenuTests waits for the window to go online, compares each address the service
 * gave against ServerUrl plus "web/" paths, then clicks every web menu item. VersionTests uses
 * OlderClientFixture, whose client is "0.9". It catches the newer-version message box shown at
 * startup, declines it, and checks the version display and the about window.
 */
using System.Configuration;
using System.Windows.Forms;
using WelriRia;
using Xunit;

namespace SelteMex.Tests
{
	/// <summary>
	/// The web menu's links, which are the addresses the web service gives this user.
	/// </summary>
	[Collection("players")]
	public class WebMenuTests : IClassFixture<ServerFixture>
	{
		private readonly ServerFixture client;

		public WebMenuTests(ServerFixture fixture)
		{
			client = fixture;
		}

		[Fact]
		public void TheWebMenuOpensTheServiceAddressesOfThisUser()
		{
			client.Run(() =>
			{
				using (MainWindowHarness main = new MainWindowHarness(MainWindowHarness.Settings("alice@example.com", "alice1", PlayerType.WMP)))
				{
					DataManager data = main.Data;
					// Pump keeps the window running until it is online with a profile address, so
					// the addresses compared next are already filled in.
					Assert.True(MainWindowHarness.Pump(() => data.Online && data.URLs.UserProfileUrl != ""), "online with the service's addresses");
					string web = ConfigurationManager.AppSettings["ServerUrl"] + "web/";
					Assert.Equal(new string[] { web + "home?src=client", web + "user/", "alice", web + "recs?src=client", web + "privacy", web + "faq", web + "whatsnew" },
						new string[] { data.URLs.UserHomepageUrl, data.URLs.UserProfileUrl, data.UserAlias, data.URLs.UserRecommendationsUrl, data.URLs.PrivacyPolicyUrl, data.URLs.FaqUrl, data.URLs.WhatsNewUrl });
					// Each item hands its address to the browser; Mono finds none here, which LaunchUrl passes over.
					foreach (string item in new string[] { "HomepageMenuItem", "UserProfileMenuItem", "UserRecsMenuItem", "PrivacyPolicyMenuItem", "FaqMenuItem", "WhatsNewMenuItem" })
						main.Click(item);
				}
			});
		}
	}

	public class OlderClientFixture : ServerFixture
	{
		/// <summary>
		/// Builds the fixture with client version "0.9", older than the "1.0" the test expects as
		/// newest.
		/// </summary>
		public OlderClientFixture() : base("0.9")
		{
		}
	}

	/// <summary>
	/// A client older than the service's newest version: the about window gives its version and
	/// startup offers the newer one.
	/// </summary>
	[Collection("players")]
	public class VersionTests : IClassFixture<OlderClientFixture>
	{
		private readonly ServerFixture client;

		public VersionTests(OlderClientFixture fixture)
		{
			client = fixture;
		}

		[Fact]
		public void AnOlderClientIsOfferedTheNewVersionAndItsAboutWindowGivesItsOwn()
		{
			client.Run(() =>
			{
				string prompt = null;
				// The handler is registered before the window is built because the prompt appears
				// during startup.
				MainWindowHarness.OnDialog<borderlessMessageBox>(box =>
				{
					// Line breaks are dropped so the text matches the two resource strings joined
					// by a space.
					prompt = MainWindowHarness.Get<Label>(box, "messageLabel").Text.Replace("\n", "");
					// Answering No declines the update so startup carries on.
					box.DialogResult = DialogResult.No;
				});
				using (MainWindowHarness main = new MainWindowHarness(MainWindowHarness.Settings("alice@example.com", "alice1", PlayerType.WMP)))
				{
					DataManager data = main.Data;
					Assert.True(MainWindowHarness.Pump(() => prompt != null), "newer-version prompt");
					Assert.Equal(Text(data, "New_Version") + " " + Text(data, "New_Version_Prompt"), prompt);
					Assert.Equal("1.0", data.NewestVersion);
					VersionDisplay version = main.Get<VersionDisplay>("VersionDisp");
					Assert.Equal(Text(data, "UPD_AVAIL"), MainWindowHarness.Get<Label>(version, "updateAvailableLabel").Text);

					main.Click("AboutMenuItem");
					SelteMexAbout about = main.Get<SelteMexAbout>("AboutForm");
					Assert.True(about.Visible);
					// The about window shows the product name with the client's own version, 0.9,
					// not the newest.
					Assert.Equal(Text(data, "Product") + " 0.9", MainWindowHarness.Get<Label>(about, "Product").Text);
					about.Close();
				}
			});
		}

		/// <summary>
		/// Reads resource strings in the user's current culture, so the expected texts follow the
		/// window's language.
		/// </summary>
		private static string Text(DataManager data, string key)
		{
			return data.ResManager.GetString(key, data.CurrentCulture);
		}
	}
}
