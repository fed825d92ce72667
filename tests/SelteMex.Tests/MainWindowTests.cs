using System;
using System.Collections;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BelleTra;
using WelriRia;
using Xunit;

namespace SelteMex.Tests
{
	/// <summary>The player control and the now-playing display of the main window, with each player.</summary>
	[Collection("players")]
	public class NowPlayingTests : IClassFixture<ServerFixture>
	{
		private readonly ServerFixture client;

		public NowPlayingTests(ServerFixture fixture)
		{
			client = fixture;
		}

		[Fact]
		public void PlayPauseSkipAndBackShowInNowPlayingWithEachPlayer()
		{
			client.Run(() =>
			{
				foreach (PlayerType player in new PlayerType[] { PlayerType.WMP, PlayerType.ITUNES })
				{
					using (MainWindowHarness w = Started(MainWindowHarness.Settings("alice@example.com", "alice1", player)))
					{
						Control buttons = w.Get<Control>("RemoteControl"), shown = w.Get<Control>("CurrPlaying");
						PictureBox play = MainWindowHarness.Get<PictureBox>(buttons, "PlayBtn");
						Func<string> now = () => MainWindowHarness.Get<Control>(shown, "TrackName").Text + " / " + MainWindowHarness.Get<Control>(shown, "PlaylistName").Text;
						Click(buttons, "PlayBtn");
						Assert.True(MainWindowHarness.Pump(() => play.Image == MainWindowHarness.Get<Image>(buttons, "PauseReg") && now() != " / "), now());
						string first = now();
						Click(buttons, "SkipBtn");
						Assert.True(MainWindowHarness.Pump(() => now() != first), "skipped");
						string second = now();
						Click(buttons, "BackBtn");
						Assert.True(MainWindowHarness.Pump(() => now() == first), "back");
						Click(buttons, "PlayBtn");
						Assert.True(MainWindowHarness.Pump(() => play.Image == MainWindowHarness.Get<Image>(buttons, "PlayReg")), "paused");
						Assert.Equal(new object[] { PlayingState.PAUSED, first, player == PlayerType.WMP ? "All Music" : "Library" },
							new object[] { w.Data.PlayerState, now(), w.Data.CurrentTrack.Playlist });
						Assert.NotEqual(second, first);
					}
				}
			});
		}

		/// <summary>The main window once the controller has started (StartupFinished enables the preferences).</summary>
		public static MainWindowHarness Started(SelteMexSettings settings)
		{
			MainWindowHarness w = new MainWindowHarness(settings);
			Assert.True(MainWindowHarness.Pump(() => w.Get<MenuItem>("PreferencesMenuItem").Enabled), "started");
			return w;
		}

		/// <summary>Clicks one of the control's picture buttons.</summary>
		public static void Click(Control owner, string button)
		{
			typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(MainWindowHarness.Get<Control>(owner, button), new object[] { EventArgs.Empty });
		}
	}

	/// <summary>Visibility to others from the main window's menu, as the plays report it to the web service.</summary>
	[Collection("players")]
	public class VisibilityTests : IClassFixture<ServerFixture>
	{
		private readonly ServerFixture client;

		public VisibilityTests(ServerFixture fixture)
		{
			client = fixture;
		}

		[Fact]
		public void PlaysReportTheVisibilityTheMenuSets()
		{
			client.Run(() =>
			{
				SelteMexSettings settings = MainWindowHarness.Settings("alice@example.com", "alice1", PlayerType.WMP);
				settings.Visible = false;
				using (MainWindowHarness w = NowPlayingTests.Started(settings))
				{
					MenuItem visible = w.Get<MenuItem>("VisibilityMenuItem");
					Assert.False(visible.Checked);
					// A track played hidden (after the first, which alice has played before), then one
					// during which the user turns visibility on.
					w.Controller.PlayerPlayButtonClick();
					long hidden = Next(w, Next(w, -1));
					long shown = Next(w, hidden);
					// The hidden track's end has been reported before the user turns visibility on.
					Assert.True(MainWindowHarness.Pump(() => MainWindowHarness.Get<Abortable>(w.Controller, "lastStopReport").IsDone()), "reported");
					w.Click("VisibilityMenuItem");
					Assert.True(visible.Checked);
					Next(w, shown);
					Assert.True(MainWindowHarness.Pump(() => Listeners(w, shown).Contains("alice")), "visible play");
					Assert.DoesNotContain("alice", Listeners(w, hidden));
				}
			});
		}

		/// <summary>Skips from the given track (or waits for the first) and returns the next one's id.</summary>
		private static long Next(MainWindowHarness w, long from)
		{
			if (from != -1)
				w.Controller.PlayerSkipButtonClick();
			Assert.True(MainWindowHarness.Pump(() => w.Data.CurrentTrack != null && w.Data.CurrentTrack.MsId != -1 && w.Data.CurrentTrack.MsId != from), "next track");
			return w.Data.CurrentTrack.MsId;
		}

		private static string[] Listeners(MainWindowHarness w, long track)
		{
			ArrayList users;
			Assert.Equal(ResponseStatus.SUCCESS, BelleTramunication.UsersListeningToTrack(w.Data.ProductString, track, out users));
			return users.Cast<MSUser>().Select(u => u.Alias).ToArray();
		}
	}

	/// <summary>The network status of the main window when the web service cannot be reached.</summary>
	[Collection("players")]
	public class NetworkStatusTests : IClassFixture<ServerFixture>
	{
		private readonly ServerFixture client;
		private static MainWindowHarness offline;

		public NetworkStatusTests(ServerFixture fixture)
		{
			client = fixture;
		}

		[Fact]
		public void UnreachableServerShowsOfflineUntilAPingReachesIt()
		{
			client.Down();
			client.Run(() =>
			{
				offline = NowPlayingTests.Started(MainWindowHarness.Settings("alice@example.com", "alice1", PlayerType.WMP));
				Assert.Equal(new bool[] { false, true, false }, Status(offline));
				// Sign on pings the server, which is still down.
				string error = null;
				MainWindowHarness.OnDialog<borderlessMessageBox>(box => { error = box.Text; box.Close(); });
				NowPlayingTests.Click(offline.Get<Control>("StatusDisplay"), "signOn");
				Assert.True(MainWindowHarness.Pump(() => error != null), "server not available");
				Assert.Equal(new bool[] { false, true, false }, Status(offline));
			});
			client.Up();
			client.Run(() =>
			{
				using (offline)
				{
					NowPlayingTests.Click(offline.Get<Control>("StatusDisplay"), "signOn");
					Assert.True(MainWindowHarness.Pump(() => Status(offline)[0] && !Status(offline)[1]), "online");
					Assert.Equal(new bool[] { true, false, true }, Status(offline));
				}
			});
		}

		/// <summary>Online, "Sign on" shown, the community button enabled.</summary>
		private static bool[] Status(MainWindowHarness w)
		{
			Control status = w.Get<Control>("StatusDisplay");
			return new bool[] { w.Data.Online, MainWindowHarness.Get<Control>(status, "signOn").Visible, w.Get<Control>("communityButton").Enabled };
		}
	}

	/// <summary>The tray menu: show, hide and exit, and the settings the next start reads.</summary>
	[Collection("players")]
	public class TrayMenuTests : IClassFixture<ServerFixture>
	{
		private readonly ServerFixture client;

		public TrayMenuTests(ServerFixture fixture)
		{
			client = fixture;
		}

		[Fact]
		public void HideShowAndExitSaveTheSettingsTheNextStartReads()
		{
			client.Run(() =>
			{
				MainWindowHarness w;
				using (w = NowPlayingTests.Started(MainWindowHarness.Settings("alice@example.com", "alice1", PlayerType.WMP)))
				{
					w.Click("hideMenuItem");
					Assert.False(w.Form.Visible);
					w.Click("showMenuItem");
					Assert.True(w.Form.Visible);
					w.Click("VisibilityMenuItem");
					w.Form.Location = new Point(100, 120);
				}
				Assert.True(w.Form.IsDisposed);
				// The saved password is protected, not only encoded.
				Assert.DoesNotContain(Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes("alice1")), System.IO.File.ReadAllText(
					Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\SelteMex\\SelteMex.config"));

				using (w = NowPlayingTests.Started(new SelteMexSettings()))
				{
					Assert.True(MainWindowHarness.Pump(() => w.Data.Online), "online");
					Assert.Equal(new object[] { new Point(100, 120), false, false, "alice" },
						new object[] { w.Form.Location, w.Get<MenuItem>("VisibilityMenuItem").Checked, w.Data.Visible, w.Data.UserAlias });
				}
			});
		}
	}
}
