using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using WelriRia;
using Xunit;

namespace SelteMex.Tests
{
	/// <summary>
	/// The controller against the web service stand-in and the player stand-ins, as the main window
	/// uses it: made on the form's thread, started on a thread of its own, its events arriving
	/// through the form's message loop.
	/// </summary>
	[Collection("players")]
	public class ControllerTests : IClassFixture<ServerFixture>
	{
		private readonly ServerFixture client;

		public ControllerTests(ServerFixture fixture)
		{
			client = fixture;
		}

		private static SelteMexController Start(Form form, out DataManager data)
		{
			SelteMexSettings settings = new SelteMexSettings();
			settings.UserName = "alice@example.com";
			settings.Password = "alice1";
			settings.InitSettings(PlayerType.WMP);
			settings.LibraryFile = Path.GetTempFileName();
			data = new DataManager(settings);
			data.InitDataManager(settings);
			SelteMexController controller = new SelteMexController(data, settings, form);
			bool finished = false;
			controller.StartupFinished += delegate { finished = true; };
			new Thread(controller.StartController).Start();
			Assert.NotEqual(IntPtr.Zero, form.Handle);
			Assert.True(Pump(ref finished), "StartupFinished");
			return controller;
		}

		/// <summary>
		/// Runs the form's message loop until the flag is set, for at most 30 seconds.
		/// </summary>
		private static bool Pump(ref bool flag)
		{
			for (int i = 0; i < 600 && !flag; i++)
			{
				Application.DoEvents();
				Thread.Sleep(50);
			}
			return flag;
		}

		[Fact]
		public void StartupLogsTheStoredUserInAndEndsOnline()
		{
			client.Run(() =>
			{
				DataManager data;
				SelteMexController controller = Start(new Form(), out data);
				Assert.True(data.Online);
				Assert.Equal("alice", data.UserAlias);
				Assert.NotEqual(-1, data.LibId);
				controller.StopController();
			});
		}

		[Fact]
		public void APlayedTrackGetsItsInfoAndRecommendations()
		{
			client.Run(() =>
			{
				DataManager data;
				SelteMexController controller = Start(new Form(), out data);
				bool recs = false;
				controller.CurrentTrackRecsUpdated += delegate { recs = true; };
				controller.PlayerPlayButtonClick();
				Assert.True(Pump(ref recs), "CurrentTrackRecsUpdated");
				Assert.Equal(PlayingState.PLAYING, data.PlayerState);
				Assert.NotEqual(-1, data.CurrentTrack.MsId);
				Assert.InRange(data.RecTracks.Count, 1, 7);
				controller.StopController();
			});
		}
	}
}
