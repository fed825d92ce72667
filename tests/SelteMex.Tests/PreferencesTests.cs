using System;
using System.IO;
using System.Reflection;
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
					// the login error over the login shown again, the right one there takes the window online.
					SelteMexPrefs prefs = w.Get<SelteMexPrefs>("PrefsDialog");
					string prompted = null, error = null;
					MainWindowHarness.OnDialog<SelteMexPrefs>(login =>
					{
						prompted = login.UserName;
						login.Password = "wrong2";
						MainWindowHarness.OnDialog<borderlessMessageBox>(box => { error = box.Text; box.Close(); });
						// Clicked with the mouse's messages, so that Save ends the dialog's loop, as the
						// user's click does, before the service answers.
						MouseClick((Button) login.AcceptButton);
					});
					Assert.True(MainWindowHarness.Pump(() => error != null), "login error");
					MainWindowHarness.OnDialog<SelteMexPrefs>(again =>
					{
						again.Password = "alice1";
						((Button) again.AcceptButton).PerformClick();
					});
					Assert.True(MainWindowHarness.Pump(() => w.Data.Online && !prefs.Visible), "online");
					// Online only now, the client still gets its library id.
					Assert.True(MainWindowHarness.Pump(() => w.Data.LibId != -1), "library id");
					// Preferences from the menu then opens enabled with the saved login and player, and its
					// Cancel closes it (a disabled one is hidden here, so that the test goes on).
					object[] opened = null;
					MainWindowHarness.OnDialog<SelteMexPrefs>(shown =>
					{
						opened = new object[] { shown.Enabled, shown.UserName, shown.PreferredPlayer, false };
						((Button) shown.CancelButton).PerformClick();
						opened[3] = !shown.Visible;
						shown.Hide();
					});
					w.Click("PreferencesMenuItem");
					Control status = w.Get<Control>("StatusDisplay");
					Assert.Equal(new object[] { true, "alice@example.com", "Login Error", "alice", true, PlayerType.ITUNES, "alice1",
							true, "alice@example.com", PlayerType.ITUNES, true },
						new object[] { choice, prompted, error, MainWindowHarness.Get<Control>(status, "aliasDisplay").Text,
							MainWindowHarness.Get<Control>(status, "aliasDisplay").Visible, w.Get<SelteMexSettings>("mySettings").PreferredPlayer,
							w.Get<SelteMexSettings>("mySettings").Password, opened[0], opened[1], opened[2], opened[3] });
				}
			});
		}

		/// <summary>
		/// A click as the mouse gives it: the button's mouse messages, posted, go through the message
		/// loop, which then ends a dialog the click closed (Mono makes a timer's and BeginInvoke's
		/// calls while the loop waits for a message, so the loop does not see it closed until one comes).
		/// </summary>
		private static void MouseClick(Button button)
		{
			Type xplatUI = typeof(Form).Assembly.GetType("System.Windows.Forms.XplatUI");
			Type msg = typeof(Form).Assembly.GetType("System.Windows.Forms.Msg");
			MethodInfo post = xplatUI.GetMethod("PostMessage", BindingFlags.Static | BindingFlags.NonPublic, null,
				new Type[] { typeof(IntPtr), msg, typeof(IntPtr), typeof(IntPtr) }, null);
			IntPtr at = (IntPtr) (button.Height / 2 << 16 | button.Width / 2);
			post.Invoke(null, new object[] { button.Handle, Enum.ToObject(msg, 0x201), (IntPtr) 1, at });
			post.Invoke(null, new object[] { button.Handle, Enum.ToObject(msg, 0x202), IntPtr.Zero, at });
		}
	}
}
