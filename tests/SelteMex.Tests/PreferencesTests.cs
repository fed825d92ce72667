using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace SelteMex.Tests
{
	/// <summary>
	/// The first-run login as the main window runs it, against the web service stand-in.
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
		public void AWrongFirstRunPasswordBringsTheLoginBackUntilTheRightOneIsSaved()
		{
			client.Run(() =>
			{
				SelteMexSettings settings = new SelteMexSettings();
				settings.InitSettings(PlayerType.WMP);
				settings.LibraryFile = Path.GetTempFileName();
				DataManager data = new DataManager(settings);

				// Before the controller exists the preferences only keep what was typed.
				SelteMexPrefs first = new SelteMexPrefs(String.Empty, String.Empty, PlayerType.WMP);
				first.InitControl(data, null);
				first.Show();
				first.UserName = "alice@example.com";
				first.Password = "wrong";
				((Button)first.AcceptButton).PerformClick();
				settings.UserName = first.UserName;
				settings.Password = first.Password;
				first.Close();
				data.InitDataManager(settings);

				Form main = new Form();
				SelteMexController controller = new SelteMexController(data, settings, main);
				SelteMexPrefs prefs = new SelteMexPrefs();
				controller.StartupFinished += delegate { prefs.InitControl(data, controller); };
				Assert.NotEqual(IntPtr.Zero, main.Handle);
				new Thread(controller.StartController).Start();

				// Runs inside the dialogs' own message loops: types into the login when it is
				// shown and closes each error box.
				string prompted = null, error = null;
				string[] passwords = { "wrong2", "alice1" };
				int tries = 0;
				System.Windows.Forms.Timer user = new System.Windows.Forms.Timer();
				user.Interval = 100;
				user.Tick += delegate
				{
					foreach (Form f in Application.OpenForms)
					{
						if (f is borderlessMessageBox)
						{
							error = f.Text;
							f.Close();
							return;
						}
					}
					// Where the refused login has closed the dialog, the user opens it again.
					if (!prefs.Visible && tries == 1 && error != null)
						prefs.Show();
					if (prefs.Visible && tries < passwords.Length && (tries == 0 || error != null))
					{
						prompted = prompted ?? prefs.UserName;
						prefs.Password = passwords[tries++];
						((Button)prefs.AcceptButton).PerformClick();
					}
				};
				user.Start();
				for (int i = 0; i < 600 && (!data.Online || prefs.Visible); i++)
				{
					Application.DoEvents();
					Thread.Sleep(50);
				}
				user.Stop();
				controller.StopController();

				Assert.Equal("alice@example.com", prompted);
				Assert.Equal("Login Error", error);
				Assert.True(data.Online);
				Assert.Equal("alice", data.UserAlias);
				Assert.Equal("alice1", settings.Password);
				Assert.False(prefs.Visible);
			});
		}
	}
}
