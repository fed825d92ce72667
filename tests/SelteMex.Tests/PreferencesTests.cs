using System;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace SelteMex.Tests
{
	/// <summary>
	/// The first run as the main window runs it, with both players installed, against the web
	/// service stand-in.
	/// </summary>
	[Collection("players")]
	public class PreferencesTests : IClassFixture<ServerFixture>
	{
		private readonly ServerFixture client;

		public PreferencesTests(ServerFixture fixture)
		{
			client = fixture;
		}

		[Fact]
		public void FirstRunLoginRefusesAWrongPasswordTakesTheRightOneAndThePlayerChosen()
		{
			client.Run(() =>
			{
				// Both players installed, as their installers register them in Mono's registry.
				string registry = Path.Combine(Path.GetTempPath(), "SelteMexRegistry-" + Guid.NewGuid());
				string appPaths = Path.Combine(registry, "LocalMachine/software/microsoft/windows/currentversion/app paths");
				Directory.CreateDirectory(Path.Combine(appPaths, "itunes.exe"));
				Directory.CreateDirectory(Path.Combine(appPaths, "wmplayer.exe"));
				string machine = Environment.GetEnvironmentVariable("MONO_REGISTRY_PATH");
				Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", registry);

				// The first-run preferences only keep what is typed: alice with a wrong password, and iTunes.
				bool choice = false;
				MainWindowHarness.OnDialog<SelteMexPrefs>(first =>
				{
					choice = MainWindowHarness.Get<Control>(first, "PlayerPrefs").Visible;
					first.UserName = "alice@example.com";
					first.Password = "wrong";
					MainWindowHarness.Get<RadioButton>(MainWindowHarness.Get<Control>(first, "PlayerPrefs"), "iTunesRadio").Checked = true;
					((Button) first.AcceptButton).PerformClick();
				});
				SelteMexSettings firstRun = MainWindowHarness.Settings("", "", PlayerType.ALL);
				SelteMexSettings iTunesLibrary = new SelteMexSettings();
				iTunesLibrary.InitSettings(PlayerType.ITUNES);
				File.Delete(iTunesLibrary.LibraryFile);
				using (MainWindowHarness w = new MainWindowHarness(firstRun))
				{
					Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", machine);
					Directory.Delete(registry, true);

					// The service refuses it and the login comes back; another wrong password gives
					// the login error, the right one takes the window online.
					SelteMexPrefs prefs = w.Get<SelteMexPrefs>("PrefsDialog");
					string prompted = null, error = null;
					MainWindowHarness.OnDialog<SelteMexPrefs>(login =>
					{
						prompted = login.UserName;
						login.Password = "wrong2";
						MainWindowHarness.OnDialog<borderlessMessageBox>(box => { error = box.Text; box.Close(); });
						((Button) login.AcceptButton).PerformClick();
					});
					Assert.True(MainWindowHarness.Pump(() => error != null), "login error");
					MainWindowHarness.OnDialog<SelteMexPrefs>(again =>
					{
						again.Password = "alice1";
						((Button) again.AcceptButton).PerformClick();
					});
					// Where the refused login has closed the dialog, the user opens it again.
					if (!prefs.Visible)
						w.Click("PreferencesMenuItem");
					Assert.True(MainWindowHarness.Pump(() => w.Data.Online && !prefs.Visible), "online");
					// Online only now, the client still gets its library id.
					Assert.True(MainWindowHarness.Pump(() => w.Data.LibId != -1), "library id");
					Control status = w.Get<Control>("StatusDisplay");
					Assert.Equal(new object[] { true, "alice@example.com", "Login Error", "alice", true, PlayerType.ITUNES, "alice1" },
						new object[] { choice, prompted, error, MainWindowHarness.Get<Control>(status, "aliasDisplay").Text,
							MainWindowHarness.Get<Control>(status, "aliasDisplay").Visible, w.Get<SelteMexSettings>("mySettings").PreferredPlayer,
							w.Get<SelteMexSettings>("mySettings").Password });
				}
			});
		}
	}
}
