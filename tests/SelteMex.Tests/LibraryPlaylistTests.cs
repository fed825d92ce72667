using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;
using AxRemotePlayerLib;
using BelleTra;
using Microsoft.MediaPlayer.Interop;
using SQLiteNET;
using WelriRia;
using Xunit;

namespace SelteMex.Tests
{
	/// <summary>
	/// The library builds, playlist files and the playlist upload, as the user reaches them from the
	/// main window, against the web service and Windows Media Player stand-ins.
	/// </summary>
	[Collection("players")]
	public class LibraryPlaylistTests : IClassFixture<ServerFixture>
	{
		private readonly ServerFixture client;

		public LibraryPlaylistTests(ServerFixture fixture)
		{
			client = fixture;
		}

		[Fact]
		public void FirstRunBuildCancelsOrEndsWithItsCountsAndRebuilds()
		{
			client.Run(() =>
			{
				using (MainWindowHarness w = Start())
				{
					int finished = 0, completed = 0;
					w.Controller.FinishedPopulatingLibrary += delegate { finished++; };
					w.Controller.LibraryBuildCompleted += delegate { completed++; };

					// Import offers to build the unbuilt library. While another connection holds the
					// library file the build cannot store its tracks, and the user stops it by closing
					// the progress window.
					DataBase hold = new DataBase(w.Data.LibraryFile);
					hold.ExecuteNonQuery("BEGIN IMMEDIATE", 10, 1);
					ArrayList prompts = Answer(DialogResult.Yes);
					LibraryCreationDialog progress = null;
					MainWindowHarness.OnDialog<LibraryCreationDialog>(d => { progress = d; prompts.AddRange(Answer(DialogResult.Yes)); d.Close(); });
					w.Click("PlaylistImportMenuItem");
					Assert.True(MainWindowHarness.Pump(() => finished == 1));
					hold.ExecuteNonQuery("ROLLBACK", 10, 1);
					hold.Close();
					Assert.Equal(new object[] { false, 0, LibraryState.CANCELLED, true },
						new object[] { progress.Visible, completed, Settings(w).GetLibraryState(), w.Get<MenuItem>("RebuildLibraryMenuItem").Enabled });

					// Built to the end, the summary gives the player's tracks, those stored (all with
					// an artist or album) and those the service recognized.
					XmlNodeList catalogue = Catalogue();
					string counts = catalogue.Count + " " + Count(catalogue, "Artist!='' or @Album!=''") + " " + Count(catalogue, "Id");
					ArrayList summary = Answer(DialogResult.Yes, DialogResult.OK);
					w.Click("PlaylistImportMenuItem");
					Assert.True(MainWindowHarness.Pump(() => summary.Count == 2));
					Assert.Equal(new object[] { counts, LibraryState.BUILT }, new object[] { Numbers(summary[1]), Settings(w).GetLibraryState() });

					// Rebuild Library clears the service's copy and sends every track again.
					summary = Answer(DialogResult.OK, DialogResult.OK);
					w.Click("RebuildLibraryMenuItem");
					Assert.True(MainWindowHarness.Pump(() => summary.Count == 2));
					ArrayList tags;
					BelleTramunication.GetTopCommunityTagsInLibrary(w.Data.ProductString, w.Data.UserName, w.Data.Password, w.Data.LibId, 5, out tags);
					Assert.Equal(new object[] { counts, LibraryState.BUILT, 2, 5 },
						new object[] { Numbers(summary[1]), Settings(w).GetLibraryState(), completed, tags.Count });
				}
			});
		}

		[Fact]
		public void APlaylistFileImportsIntoThePlayerAndThePlayingPlaylistExportsToAFile()
		{
			client.Run(() =>
			{
				using (MainWindowHarness w = Start())
				{
					ArrayList summary = Answer(DialogResult.OK);
					w.Controller.PopulateLibrary();
					Assert.True(MainWindowHarness.Pump(() => summary.Count == 1));
					string dir = Path.Combine(Path.GetTempPath(), "SelteMexPlaylists-" + Guid.NewGuid());
					Directory.CreateDirectory(dir);
					string notes = Path.Combine(dir, "notes.xspf"), trip = Path.Combine(dir, "trip.xspf"), saved = Path.Combine(dir, "saved.xspf");

					// A file that is no playlist is refused with the import error.
					File.WriteAllText(notes, "not a playlist");
					ArrayList error = Answer(DialogResult.OK);
					ChooseFile(notes);
					w.Click("PlaylistImportMenuItem");
					Assert.Equal(new object[] { Text(w, "Playlist_Import_Error_Message") }, error.ToArray());

					// An XSPF playlist names its tracks by their service ids; the player gets it with
					// the files of those tracks in the library. An empty element (an image) does not
					// end its track.
					File.WriteAllText(trip, "<?xml version=\"1.0\" encoding=\"UTF-8\"?><playlist xmlns=\"http://xspf.org/ns/0/\" version=\"1\">"
						+ "<title>Road Trip</title><trackList>" + XspfTrack("Pollen Count", 212).Replace("</title>", "</title><image/>")
						+ XspfTrack("Lighthouse Keeper", 111) + "</trackList></playlist>");
					ChooseFile(trip);
					w.Click("PlaylistImportMenuItem");
					Assert.True(MainWindowHarness.Pump(() => !Application.OpenForms.OfType<WaitDialog>().Any()));
					RemotedPlayer().PlayPlaylist("Road Trip");
					Assert.True(MainWindowHarness.Pump(() => w.Get<MenuItem>("PlaylistExportMenuItem").Enabled));

					// Export writes the playing playlist as XSPF, which reads back with its tracks.
					ChooseFile(saved);
					w.Click("PlaylistExportMenuItem");
					Assert.True(MainWindowHarness.Pump(() => File.Exists(saved)));
					MSPlaylist back;
					using (Stream stream = File.OpenRead(saved))
						back = new MSPlaylist(stream);
					MSTrack first = (MSTrack) back.Tracks[0], second = (MSTrack) back.Tracks[1];
					Assert.Equal(new object[] { "Road Trip", 2, "Pollen Count", 212L, "Lighthouse Keeper", 111L, "02 Pollen Count.mp3" },
						new object[] { back.Name, back.Tracks.Count, first.Name, first.MsId, second.Name, second.MsId, Path.GetFileName(first.File.Name) });
					Directory.Delete(dir, true);
				}
			});
		}

		[Fact]
		public void ThePlayingPlaylistUploadsFromItsIconUnlessItIsTooBig()
		{
			client.Run(() =>
			{
				using (MainWindowHarness w = Start())
				{
					// The user makes a playlist in the player and plays it.
					WindowsMediaPlayerClass player = RemotedPlayer();
					IWMPPlaylist mix = player.playlistCollection.newPlaylist("Upload Mix");
					mix.appendItem(player.mediaCollection.getAll()[4]);
					mix.appendItem(player.mediaCollection.getAll()[0]);
					player.PlayPlaylist("Upload Mix");
					Assert.True(MainWindowHarness.Pump(() => w.Data.CurrentTrack != null && w.Data.CurrentTrack.Playlist == "Upload Mix"));
					PlaylistUpload upload = Upload(w);
					Assert.True(MainWindowHarness.Pump(() => MainWindowHarness.Get<Button>(upload, "YesBtn").Enabled));
					Assert.Equal(Text(w, "Playlist_Upload_Success"), MainWindowHarness.Get<Label>(upload, "PromptLbl").Text);
					upload.Close();

					// Over 1000 tracks the player hands over no tracks, and nothing is uploaded.
					IWMPPlaylist huge = player.playlistCollection.newPlaylist("Huge Mix");
					for (int i = 0; i < 1001; i++)
						huge.appendItem(player.mediaCollection.getAll()[i % 3]);
					player.PlayPlaylist("Huge Mix");
					Assert.True(MainWindowHarness.Pump(() => w.Data.CurrentTrack.Playlist == "Huge Mix"));
					ArrayList refused = Answer(DialogResult.OK);
					upload = Upload(w);
					Assert.True(MainWindowHarness.Pump(() => upload.IsDisposed));
					Assert.Equal(new object[] { Text(w, "Playlist_Size_Message") }, refused.ToArray());
				}
			});
		}

		[Fact]
		public void TheBuildersRulesGetTracksFromTheServiceForAPlaylistMadeInThePlayerAndUploaded()
		{
			client.Run(() =>
			{
				using (MainWindowHarness w = Start())
				{
					// The builder offers to build the unbuilt library and opens; its rule row for
					// community tags gets the library's tags once the build is done.
					ArrayList prompts = Answer(DialogResult.OK, DialogResult.OK);
					w.Click("PlayListBuilderMenuItem");
					PlayListBuilder builder = Application.OpenForms.OfType<PlayListBuilder>().Single();
					RuleControl row = MainWindowHarness.Get<RuleControls>(builder, "ruleControls")[0];
					row.ruleTypeCombo.SelectedIndex = (int) RuleType.TrackCommunityTagRule;
					Assert.True(MainWindowHarness.Pump(() => prompts.Count == 2 && row.ruleValueCombo.Items.Count > 0));

					// A tag no track has finds nothing, which the list says.
					Button search = MainWindowHarness.Get<Button>(builder, "searchButton"), create = MainWindowHarness.Get<Button>(builder, "createButton");
					row.ruleValueText.Text = "polka";
					search.PerformClick();
					Assert.True(MainWindowHarness.Pump(() => search.Enabled));
					Assert.Equal(Text(w, "No_Tracks_Message"), Rows(MainWindowHarness.Get<MagicBox>(builder, "trackBox")));

					// Typing completes the tag; its tracks become a playlist in the player, uploaded.
					row.ruleValueText.Text = "";
					foreach (char c in "jaz")
						Call(row.ruleValueText, "OnKeyPress", new KeyPressEventArgs(c));
					Assert.Equal("jazz", row.ruleValueText.Text);
					search.PerformClick();
					Assert.True(MainWindowHarness.Pump(() => create.Enabled));
					// The up arrow of a track moves it up, selected, as the only row selected.
					MagicBox trackBox = MainWindowHarness.Get<MagicBox>(builder, "trackBox");
					Call(trackBox.Items[1].Cols[0].MControl, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
					Color selected = MainWindowHarness.Get<Color>(trackBox, "selectedColor");
					Assert.Equal(new[] { 0 }, Enumerable.Range(0, trackBox.Count).Where(i => trackBox.Items[i].BackColor == selected).ToArray());
					string name = MainWindowHarness.Get<TextBox>(builder, "playlistNameText").Text;
					create.PerformClick();
					Assert.True(MainWindowHarness.Pump(() => MainWindowHarness.Get<Label>(builder, "feedback").Text == Text(w, "PlayList_Uploaded")));
					Assert.Equal(Files("jazz"), PlayerFiles(name));
				}
			});
		}

		[Fact]
		public void ATrackRuleTakesItsTrackFromTheSuggestionsUnderTheBoxAndGetsItsTracks()
		{
			client.Run(() =>
			{
				using (MainWindowHarness w = Start())
				{
					// The player plays its library, not a playlist the builder would offer to load;
					// the builder offers to build the unbuilt library and opens.
					RemotedPlayer().PlayPlaylist("All Music");
					Assert.True(MainWindowHarness.Pump(() => w.Data.CurrentTrack != null && w.Data.CurrentTrack.Source == PlaySource.LIBRARY));
					ArrayList prompts = Answer(DialogResult.OK, DialogResult.OK);
					w.Click("PlayListBuilderMenuItem");
					PlayListBuilder builder = Application.OpenForms.OfType<PlayListBuilder>().Single();
					RuleControls rules = MainWindowHarness.Get<RuleControls>(builder, "ruleControls");
					TextBox box = rules[0].ruleValueText;
					Assert.True(MainWindowHarness.Pump(() => prompts.Count == 2));

					// Typing part of a track name into the "Tracks named" row lists the matching
					// tracks under the box; Down moves into the list and Enter takes the first one.
					foreach (char c in "Sa")
						box.AppendText(c.ToString());
					ListView list = MainWindowHarness.Get<ListView>(rules.UserRuleDialog, "musicListView");
					Assert.True(MainWindowHarness.Pump(() => rules.UserRuleDialog.Visible && list.Items.Count == 1, 5));
					Call(box, "OnKeyDown", new KeyEventArgs(Keys.Down));
					// Enter, pressed in the list, reaches it as a key-down message (WM_KEYDOWN).
					Message enter = Message.Create(list.Handle, 0x100, (IntPtr) Keys.Enter, IntPtr.Zero);
					list.PreProcessMessage(ref enter);
					Assert.Equal(new object[] { "Salt and Paper", 112L, false }, new object[] { box.Text, Convert.ToInt64(box.Tag), rules.UserRuleDialog.Visible });

					// Get Tracks sends the track rule and lists the track the service gives back.
					Button search = MainWindowHarness.Get<Button>(builder, "searchButton");
					search.PerformClick();
					Assert.True(MainWindowHarness.Pump(() => search.Enabled));
					Assert.Equal("Salt and Paper The Paper Lanterns", Rows(MainWindowHarness.Get<MagicBox>(builder, "trackBox")));
				}
			});
		}

		[Fact]
		public void TheTagCloudsTagsGiveTracksForAPlaylistInThePlayerOnThePhoneAndUploaded()
		{
			client.Run(() =>
			{
				using (MainWindowHarness w = Start())
				{
					ArrayList summary = Answer(DialogResult.OK);
					w.Controller.PopulateLibrary();
					Assert.True(MainWindowHarness.Pump(() => summary.Count == 1));
					w.Click("tagCloudMenuItem");
					TagCloud cloud = Application.OpenForms.OfType<TagCloud>().Single();
					stringHolder tags = MainWindowHarness.Get<stringHolder>(cloud, "tagHolder");
					Button create = MainWindowHarness.Get<Button>(cloud, "createButton");
					Func<string[]> cloudTags = () => tags.MyTagLabels.Cast<Control>().Select(l => l.Text).ToArray();

					// The user's own tags first, with the tracks of one.
					Assert.Equal(new[] { "focus" }, cloudTags());
					Call((Control) tags.MyTagLabels[0], "OnClick", EventArgs.Empty);
					Assert.Equal("Glass Orchard Mara Quell", Rows(MainWindowHarness.Get<MagicBox>(cloud, "trackBox")));

					// The community's tags of the library; a tag's tracks make a playlist in the
					// player, uploaded, and go with an m3u list to the phone folder.
					MainWindowHarness.Get<ComboBox>(cloud, "tagTypeCombo").SelectedIndex = 1;
					Assert.True(MainWindowHarness.Pump(() => cloudTags().Length > 1));
					Assert.Empty(Catalogue().Cast<XmlElement>().SelectMany(t => Regex.Split(t.GetAttribute("Tags"), ":\\d+,?")).Where(t => t != "").Except(cloudTags()));
					Call(tags.MyTagLabels.Cast<Control>().Single(l => l.Text == "jazz"), "OnClick", EventArgs.Empty);
					Assert.True(MainWindowHarness.Pump(() => create.Enabled));
					create.PerformClick();
					Label feedback = MainWindowHarness.Get<Label>(cloud, "feedback");
					Assert.True(MainWindowHarness.Pump(() => feedback.Text == Text(w, "PlayList_Uploaded")));
					Assert.Equal(Files("jazz"), PlayerFiles("jazz"));
					Directory.CreateDirectory("Phone");
					Call(MainWindowHarness.Get<Button>(cloud, "exportButton"), "OnClick", EventArgs.Empty);
					Assert.Equal(new object[] { Text(w, "TagCloud_Playlist_Exported"), string.Join(" ", Files("jazz")) },
						new object[] { feedback.Text, string.Join(" ", File.ReadAllLines("Phone/jazz.m3u").Where(f => File.Exists("Phone/" + f)).OrderBy(f => f)) });
					Directory.Delete("Phone", true);
				}
			});
		}

		/// <summary>The file names of the catalogue's tracks with a community tag, in order.</summary>
		private static string[] Files(string tag)
		{
			return Catalogue().Cast<XmlElement>().Where(t => ("," + t.GetAttribute("Tags")).Contains("," + tag + ":"))
				.Select(t => Path.GetFileName(t.GetAttribute("File"))).OrderBy(f => f).ToArray();
		}

		/// <summary>The file names of a player playlist, in order, as the user plays it.</summary>
		private static string[] PlayerFiles(string playlist)
		{
			WindowsMediaPlayerClass player = RemotedPlayer();
			player.PlayPlaylist(playlist);
			IWMPPlaylist playing = player.currentPlaylist;
			return Enumerable.Range(0, playing.count).Select(i => Path.GetFileName(playing[i].sourceURL)).OrderBy(f => f).ToArray();
		}

		/// <summary>The texts of a list's rows, a row's cells joined by spaces.</summary>
		private static string Rows(MagicBox box)
		{
			return string.Join(" ", box.Items.Cast<MagicRow>().SelectMany(r => r.Cols.Cast<MagicCol>()).Select(c => c.MControl.Text.Trim()).Where(t => t != ""));
		}

		/// <summary>Raises a control's event as the user's click or key would.</summary>
		private static void Call(Control control, string method, EventArgs e)
		{
			typeof(Control).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { e });
		}

		/// <summary>Clicks the upload icon of the now-playing panel and answers Yes in the window it opens.</summary>
		private static PlaylistUpload Upload(MainWindowHarness w)
		{
			Control icon = MainWindowHarness.Get<Control>(w.Get<NowPlayingDisplay>("CurrPlaying"), "PlistUploadBtn");
			typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(icon, new object[] { EventArgs.Empty });
			PlaylistUpload upload = Application.OpenForms.OfType<PlaylistUpload>().Single();
			MainWindowHarness.Get<Button>(upload, "YesBtn").PerformClick();
			return upload;
		}

		private static string XspfTrack(string title, long id)
		{
			return "<track><title>" + title + "</title><extension application=\"http://www.musicstrands.com/pdj/xspgext/siteInfo\">"
				+ "<siteInfo><trackPage id=\"" + id + "\"></trackPage></siteInfo></extension></track>";
		}

		/// <summary>Types the path into the next file dialog that opens and presses its Open or Save button.</summary>
		private static void ChooseFile(string path)
		{
			Timer timer = new Timer { Interval = 100 };
			timer.Tick += delegate
			{
				Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "DialogForm" && f.Visible);
				if (dialog == null)
					return;
				timer.Dispose();
				dialog.Controls.OfType<ComboBox>().Single(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
				dialog.Controls.OfType<Button>().Single(b => b.Text == "Open" || b.Text == "Save").PerformClick();
			};
			timer.Start();
		}

		private static string Text(MainWindowHarness w, string key)
		{
			return w.Data.ResManager.GetString(key, w.Data.CurrentCulture);
		}

		private static WindowsMediaPlayerClass RemotedPlayer()
		{
			return (WindowsMediaPlayerClass) new AxRemotePlayer().GetPlayerObject();
		}

		private static SelteMexSettings Settings(MainWindowHarness w)
		{
			return w.Get<SelteMexSettings>("mySettings");
		}

		/// <summary>The main window of a user whose library was never built (no library file), online and started.</summary>
		private static MainWindowHarness Start()
		{
			SelteMexSettings settings = MainWindowHarness.Settings("alice@example.com", "alice1", PlayerType.WMP);
			settings.InitSettings(PlayerType.WMP);
			File.Delete(settings.LibraryFile);
			MainWindowHarness w = new MainWindowHarness(settings);
			Assert.True(MainWindowHarness.Pump(() => w.Data.Online && w.Get<MenuItem>("PreferencesMenuItem").Enabled));
			return w;
		}

		/// <summary>
		/// Answers the next message boxes in turn, each once, the newest first. The lines of each one
		/// that its label has room for go into the list.
		/// </summary>
		private static ArrayList Answer(params DialogResult[] answers)
		{
			ArrayList texts = new ArrayList(), answered = new ArrayList();
			Action next = null;
			next = () => MainWindowHarness.OnDialog<borderlessMessageBox>(box =>
			{
				Label label = MainWindowHarness.Get<Label>(box, "messageLabel");
				int lines = label.Height / TextRenderer.MeasureText("X", label.Font).Height;
				texts.Add(string.Join("\n", label.Text.Split('\n').Take(lines)));
				answered.Add(box);
				box.DialogResult = answers[texts.Count - 1];
				if (texts.Count < answers.Length)
					next();
			}, box => !answered.Contains(box));
			next();
			return texts;
		}

		private static string Numbers(object text)
		{
			return string.Join(" ", Regex.Split((string) text, @"\D+")).Trim();
		}

		private static XmlNodeList Catalogue()
		{
			XmlDocument doc = new XmlDocument();
			doc.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "catalogue.xml"));
			return doc.SelectNodes("/Catalogue/Track");
		}

		private static int Count(XmlNodeList tracks, string condition)
		{
			return tracks[0].OwnerDocument.SelectNodes("/Catalogue/Track[@" + condition + "]").Count;
		}
	}
}
