/*
 * Exercises the client's service classes end to end inside the shared server fixture. Each test
 * builds a DataManager through NewData, starts a command whose callback lands in a Reply, and
 * checks the status and result it got. Reply turns the callback style into a blocking call by
 * signalling an event the test waits on. Library tests call StartService before Populate, and
 * StopService before deleting the library file. The last test runs in its own AppDomain whose
 * ServerUrl names a port just freed by a probe listener, so every command meets an unreachable
 * server.
 */
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using AxRemotePlayerLib;
using Microsoft.MediaPlayer.Interop;
using WelriRia;
using Xunit;

namespace SelteMex.Tests
{
	/// <summary>The services run through their commands against the web service and player stand-ins.</summary>
	[Collection("players")]
	public class ServiceTests : IClassFixture<ServerFixture>
	{
		private readonly ServerFixture service;

		public ServiceTests(ServerFixture fixture)
		{
			service = fixture;
		}

		/// <summary>What a command hands its client.</summary>
		private class Reply
		{
			private readonly ManualResetEvent done = new ManualResetEvent(false);
			public CommandStatus Status = (CommandStatus) (-1);
			public object Result;
			public long TrackId;

			/// <summary>
			/// Each adapter matches one callback shape the services take, so a test can pass
			/// r.User, r.List and the rest as delegates; all of them end in Set.
			/// </summary>
			public void Client(CommandStatus s) { Set(s, null); }
			public void Track(CommandStatus s, MSTrack t) { Set(s, t); }
			public void PlayedTrack(CommandStatus s, MSPlayedTrack t) { Set(s, t); }
			public void User(CommandStatus s, MSUser u) { Set(s, u); }
			public void List(CommandStatus s, ArrayList l) { Set(s, l); }
			/// <summary>
			/// Also keeps the track id the recommendations belong to, which the test checks against
			/// the resolved track.
			/// </summary>
			public void Recs(CommandStatus s, ArrayList l, long id) { TrackId = id; Set(s, l); }
			public void Text(CommandStatus s, string t) { Set(s, t); }

			/// <summary>
			/// Status and Result are written before the event is set, so the thread returning from
			/// WaitOne reads both filled in.
			/// </summary>
			private void Set(CommandStatus s, object r) { Status = s; Result = r; done.Set(); }

			public static Reply Of(Func<Reply, Abortable> start)
			{
				Reply reply = new Reply();
				// The Abortable that start returns is not used; lambdas that subscribe to events
				// return null or the rebuild's result.
				start(reply);
				// Waits at most 60000 ms, so a command that never calls back fails the test
				// instead of hanging it.
				Assert.True(reply.done.WaitOne(60000));
				return reply;
			}
		}

		[Fact]
		public void UtilityJobsValidateTheUserAndAskTheService()
		{
			service.Run(() =>
			{
				UtilityService utility = new UtilityService(NewData("alice@example.com", "alice1"));
				Reply user = Reply.Of(r => utility.ValidateUser(r.User, "alice@example.com", "alice1"));
				Assert.Equal(CommandStatus.SUCCESS, user.Status);
				Assert.Equal("alice", ((MSUser) user.Result).Alias);
				user = Reply.Of(r => utility.ValidateUser(r.User, "alice@example.com", "wrong"));
				// Comparing arrays checks the ERROR status and the null user in one assertion.
				Assert.Equal(new object[] { CommandStatus.ERROR, null }, new object[] { user.Status, user.Result });
				Assert.Equal(CommandStatus.SUCCESS, Reply.Of(r => utility.PingServer(r.Client)).Status);
				Assert.Equal("1.0", Reply.Of(r => utility.CheckForNewerVersion(r.Text)).Result);
			});
		}

		[Fact]
		public void PlayedTrackGetsInfoRecsTagsAndRulePlaylists()
		{
			service.Run(() =>
			{
				DataManager data = NewData("alice@example.com", "alice1");
				LocalLibraryService local = new LocalLibraryService(data);
				local.StartService();
				PlayerInteropService player = StartPlayer();
				MSPlayedTrack played = player.CurrentTrack();
				TrackInfoService info = new TrackInfoService(null, data, local, local);

				Reply track = Reply.Of(r => info.FetchTrackInfo(r.PlayedTrack, played));
				MSPlayedTrack resolved = (MSPlayedTrack) track.Result;
				Assert.Equal(CommandStatus.SUCCESS, track.Status);
				// resolved has MsId 111 and a ContentURI of DetailTrackUrl with 111 appended,
				// while played keeps MsId -1, so FetchTrackInfo hands back a separate object and
				// leaves its argument unchanged.
				Assert.Equal(new object[] { 111L, data.URLs.DetailTrackUrl + 111, -1L }, new object[] { resolved.MsId, resolved.ContentURI, played.MsId });
				Reply recs = Reply.Of(r => info.FetchTrackRecs(r.Recs, resolved, 7));
				Assert.Equal(new object[] { CommandStatus.SUCCESS, 111L }, new object[] { recs.Status, recs.TrackId });
				Assert.NotEmpty((ArrayList) recs.Result);
				// No recommendation may be the track it was asked for.
				Assert.All(((ArrayList) recs.Result).ToArray(), t => Assert.True(t is MSRecTrack && ((MSTrack) t).MsId != 111));

				// Community tags and rule playlists need a library id and a populated library,
				// which Populate provides.
				Populate(local, data);
				RemoteLibraryService remote = new RemoteLibraryService(data, local);
				Reply tags = Reply.Of(r => remote.FetchTopCommunityTags(r.List, 3));
				Assert.Equal(CommandStatus.SUCCESS, tags.Status);
				Assert.Equal("electronic", ((MSCommunityTag) ((ArrayList) tags.Result)[0]).Name);
				PlayListRule rule = new PlayListRule();
				rule.RSubject = PlayListRule.Subject.communityTrackTag;
				rule.RValue = "electronic";
				Reply built = Reply.Of(r => remote.BuildPlaylist(r.List, new ArrayList { rule }, 3));
				Assert.Equal(CommandStatus.SUCCESS, built.Status);
				Assert.Equal(3, ((ArrayList) built.Result).Count);
				// Every track the playlist rule picks has a file path under the user's MyMusic
				// folder.
				Assert.All(((ArrayList) built.Result).ToArray(), t => Assert.StartsWith(Environment.GetFolderPath(Environment.SpecialFolder.MyMusic), ((MSTrack) t).File.Name));

				MSPersonalTag sunday = new MSPersonalTag();
				sunday.Name = "sunday";
				// Tags written for track 111 are read back below by FetchTrackAllTags and also
				// appear in the local library's personal tags.
				Assert.Equal(CommandStatus.SUCCESS, Reply.Of(r => remote.SetUserTrackTags(r.Client, 111, new ArrayList { sunday })).Status);
				Reply read = Reply.Of(r => info.FetchTrackAllTags(r.Track, 111));
				Assert.Equal("sunday", ((MSPersonalTag) ((MSTrack) read.Result).PersonalTags[0]).Name);
				Assert.NotEmpty(((MSTrack) read.Result).CommunityTags);
				Assert.Contains(local.GetLibraryPersonalTags().ToArray(), t => ((MSPersonalTag) t).Name == "sunday");
				// The service is stopped before its library file is deleted.
				local.StopService();
				File.Delete(data.LibraryFile);
			});
		}

		[Fact]
		public void LibraryRebuildsIntoTheFileAndPlaylistsImportIntoThePlayer()
		{
			service.Run(() =>
			{
				DataManager data = NewData("bob@example.com", "bob2");
				LocalLibraryService local = new LocalLibraryService(data);
				local.StartService();
				// NewData names the file with '\\'; swapping it for '/' lets File.Exists find it
				// where '/' separates directories.
				Assert.True(File.Exists(data.LibraryFile.Replace('\\', '/')));
				Populate(local, data);
				int tracks = local.GetTrackCount(), recognized = local.GetRecognizedTrackCount();
				Assert.True(recognized > 0);
				// PopulationDone is subscribed before RebuildLibrary starts, so its completion
				// cannot be missed while Reply.Of waits.
				Reply.Of(r => { local.PopulationDone += r.Client; return local.RebuildLibrary(false); });
				Assert.Equal(new object[] { tracks, recognized, false }, new object[] { local.GetTrackCount(), local.GetRecognizedTrackCount(), data.IsBuildingLibrary });

				PlayerInteropService player = StartPlayer();
				MSPlaylist trip = new MSPlaylist();
				trip.Name = "Road Trip";
				// Ids go in as 212 then 111, and the assertion below expects "Pollen Count" then
				// "Lighthouse Keeper", so the import keeps the given order.
				foreach (long id in new long[] { 212, 111 })
					trip.Tracks.Add(new MSTrack { MsId = id });
				Assert.Equal(CommandStatus.SUCCESS, Reply.Of(r => player.ImportPlaylist(r.Client, trip, local, data)).Status);
				Remote().PlayPlaylist("Road Trip");
				MSPlaylist playing = player.CurrentPlaylist();
				Assert.Equal(new object[] { "Road Trip", "Pollen Count", "Lighthouse Keeper" }, new object[] { playing.Name,
					((MSTrack) playing.Tracks[0]).Name, ((MSTrack) playing.Tracks[1]).Name });
				local.StopService();
				File.Delete(data.LibraryFile);
			});
		}

		[Fact]
		public void UnreachableServerGivesEveryClientAFailureStatus()
		{
			// Port 0 lets the system pick a free port; stopping the listener right away leaves it
			// with nothing listening.
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint) probe.LocalEndpoint).Port;
			probe.Stop();
			string config = Path.Combine(Path.GetTempPath(), "SelteMexOffline" + port + ".config");
			File.WriteAllText(config, "<configuration><appSettings><add key=\"ServerUrl\" value=\"http://127.0.0.1:" + port + "/\"/></appSettings></configuration>");
			// The config file applies only to the new domain, so the fixture's own ServerUrl is
			// left alone.
			AppDomain offline = AppDomain.CreateDomain("offline", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = config });
			// Run executes in the offline domain and returns a failure message or null; the
			// assertion waits until after unloading and file cleanup.
			string failure = ((ServerFixture.Runner) offline.CreateInstanceAndUnwrap(typeof(ServerFixture.Runner).Assembly.FullName,
				typeof(ServerFixture.Runner).FullName)).Run(() =>
			{
				DataManager data = NewData("alice@example.com", "alice1");
				// FetchBaseUrls in NewData could not reach the server, so URLs stays null.
				Assert.Null(data.URLs);
				Reply user = Reply.Of(r => new UtilityService(data).ValidateUser(r.User, "alice@example.com", "alice1"));
				Assert.Equal(new object[] { CommandStatus.NETWORK_ERROR, null }, new object[] { user.Status, user.Result });
				data.LibId = 1;
				Reply tags = Reply.Of(r => new RemoteLibraryService(data, null).FetchTopCommunityTags(r.List, 3));
				Assert.Equal(new object[] { CommandStatus.FAILURE, null }, new object[] { tags.Status, tags.Result });
				// Resolving fails and the missing URLs make the command throw; the client still hears of it.
				LocalLibraryService local = new LocalLibraryService(data);
				Reply track = Reply.Of(r => new TrackInfoService(null, data, local, local).FetchTrackInfo(r.PlayedTrack, new MSPlayedTrack()));
				Assert.Equal(CommandStatus.FAILURE, track.Status);
			});
			AppDomain.Unload(offline);
			File.Delete(config);
			Assert.True(failure == null, failure);
		}

		/// <summary>A WMP user's data as the program sets it up, the library file named with "\\" as the settings do.</summary>
		private static DataManager NewData(string user, string password)
		{
			SelteMexSettings settings = new SelteMexSettings();
			settings.InitSettings(PlayerType.WMP);
			DataManager data = new DataManager(settings);
			data.InitDataManager(settings);
			// TrimEnd keeps a trailing '/' from doubling before the '\\', and the Guid gives each
			// test its own library file.
			data.LibraryFile = Path.GetTempPath().TrimEnd('/') + "\\SelteMexLib-" + Guid.NewGuid();
			data.UserName = user;
			data.Password = password;
			data.Online = true;
			// Fills data.URLs from the service; the tests read their addresses from it afterwards.
			new UtilityService(data).FetchBaseUrls();
			return data;
		}

		private static void Populate(LocalLibraryService local, DataManager data)
		{
			// Sets data.LibId, which must not stay -1 before population.
			local.GetValidLibraryId();
			Assert.NotEqual(-1, data.LibId);
			// The handler is attached before PopulateLibrary runs; null is returned because the
			// lambda must return an Abortable.
			Reply.Of(r => { local.PopulationDone += r.Client; local.PopulateLibrary(); return null; });
		}

		/// <summary>The player service over the remoted player, which plays its whole library.</summary>
		private static PlayerInteropService StartPlayer()
		{
			SelteMexSettings settings = new SelteMexSettings();
			settings.InitSettings(PlayerType.WMP);
			PlayerInteropService player = new PlayerInteropService(settings, new Form());
			player.StartService();
			// Playing "All Music" through the remoted player gives CurrentTrack and
			// CurrentPlaylist something to report.
			Remote().PlayPlaylist("All Music");
			return player;
		}

		private static WindowsMediaPlayerClass Remote()
		{
			// The remoted player's object is cast to the WMP class so tests can drive the player
			// directly, as with PlayPlaylist.
			return (WindowsMediaPlayerClass) new AxRemotePlayer().GetPlayerObject();
		}
	}
}
