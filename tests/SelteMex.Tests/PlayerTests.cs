/*
 * Drives Windows Media Player and iTunes through the program's player access classes and checks
 * the events and track data they report against catalogue.xml, whose Track entries name music
 * files under the user's My Music folder. The catalogue order is taken as the players' play order:
 * the first entry is the current track and the second is the one a skip reaches. Other tests build
 * the local track library from each player inside the service fixture's Run and read it back entry
 * by entry, or check that a played track stored while a block of new tracks waits on a locked
 * database file is stored too. The classes marked with the players collection run one at a time.
 */
using System;
using System.Collections;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using AxRemotePlayerLib;
using iTunesLib;
using Microsoft.MediaPlayer.Interop;
using SelroTra;
using SQLiteNET;
using WelriRia;
using Xunit;

namespace SelteMex.Tests
{
	/// <summary>The media players keep one state per process, so tests that use them run one at a time.</summary>
	[CollectionDefinition("players")]
	public class PlayersCollection
	{
	}

	[Collection("players")]
	public class PlayerTests : IClassFixture<ServerFixture>
	{
		private readonly ServerFixture service;

		public PlayerTests(ServerFixture fixture)
		{
			service = fixture;
		}

		[Theory]
		[InlineData(PlayerType.WMP, "All Music")]
		[InlineData(PlayerType.ITUNES, "Library")]
		public void PlayerAccessFollowsAndDrivesThePlayer(PlayerType type, string libraryName)
		{
			SelteMexSettings settings = new SelteMexSettings();
			settings.InitSettings(type);
			PlayerAccess player = type == PlayerType.WMP ? (PlayerAccess) new WMPAccess(settings, new Form()) : new ITunesAccess(settings);
			// The library starts playing before any handler is attached, so the recorded events
			// begin with the pause below.
			UserPlays(type, libraryName);
			ArrayList seen = new ArrayList();
			player.OnPlayerPlayed += delegate(MSPlayedTrack t) { seen.Add("play " + t.Name); };
			player.OnPlayerPaused += delegate(MSPlayedTrack t) { seen.Add("pause " + t.Name); };
			player.OnPlayerResumed += delegate(MSPlayedTrack t) { seen.Add("resume " + t.Name); };
			player.OnPlayerStopped += delegate(MSPlayedTrack t) { seen.Add("stop " + t.Name); };
			player.OnPlayerClosing += delegate { seen.Add("exit"); };

			MSPlayedTrack track = player.CurrentTrack();
			XmlElement first = (XmlElement) Catalogue()[0];
			// Duration is read from its attribute text as a 64-bit number to compare with the
			// track's duration.
			Assert.Equal(new object[] { first.GetAttribute("Name"), first.GetAttribute("Artist"), first.GetAttribute("Album"),
				Convert.ToInt64(first.GetAttribute("Duration")), MusicFile(first), libraryName, PlaySource.LIBRARY },
				new object[] { track.Name, track.Artist.Name, track.Album.Name, track.Duration, track.File.Name, track.Playlist, track.Source });
			player.PauseButtonClick();
			player.PlayButtonClick();
			player.SkipButtonClick();
			// Leaving the player ends the sequence: WMP is switched to its own control, iTunes
			// quits, and either must raise OnPlayerClosing, recorded as "exit".
			if (type == PlayerType.WMP)
				RemotedPlayer().SwitchToControl();
			else
				iTunesAppClass.Quit();
			string second = ((XmlElement) Catalogue()[1]).GetAttribute("Name");
			// Pause and play give pause then resume of the first track; the skip gives its stop
			// and then the play of the second catalogue entry.
			Assert.Equal(new object[] { "pause " + track.Name, "resume " + track.Name, "stop " + track.Name, "play " + second, "exit" }, seen.ToArray());

			Assert.Equal(Catalogue().Count, player.GetNumTracksInLibrary());
			Assert.Equal(Catalogue().Count, player.CurrentPlaylistSize());
			MSPlaylist playing = player.CurrentPlaylist();
			Assert.Equal(libraryName, playing.Name);
			// The playlist takes the third track before the first, so the order check below shows
			// it keeps the given order rather than the library's.
			MSPlayedTrack third = (MSPlayedTrack) playing.Tracks[2];
			ArrayList files = new ArrayList(new string[] { third.File.Name, track.File.Name });
			Assert.Equal(PlayerResponse.SUCCESS, player.CreatePlaylist(files, "Road Trip"));
			UserPlays(type, "Road Trip");
			playing = player.CurrentPlaylist();
			Assert.Equal("Road Trip", playing.Name);
			Assert.Equal(new object[] { third.Name, track.Name },
				new object[] { ((MSPlayedTrack) playing.Tracks[0]).Name, ((MSPlayedTrack) playing.Tracks[1]).Name });
			// Once a user playlist plays, the source is PLAYLIST, where the library play above
			// gave LIBRARY.
			Assert.Equal(PlaySource.PLAYLIST, player.CurrentTrack().Source);
		}

		[Fact]
		public void LibraryBuildFromWindowsMediaPlayerStoresItsTracks()
		{
			service.Run(() => BuildLibrary(PlayerType.WMP, "SelteMex-W-W"));
		}

		[Fact]
		public void LibraryBuildFromITunesStoresItsTracks()
		{
			service.Run(() => BuildLibrary(PlayerType.ITUNES, "SelteMex-W-I"));
		}

		[Fact]
		public void ATrackStoredWhileTheBuildStoresItsNewTracksWaitsForThemInsteadOfStoppingThem()
		{
			service.Run(() =>
			{
				string file = Path.Combine(Path.GetTempPath(), "SelteMexLib-" + Guid.NewGuid());
				SelroTraImpl library = new SelroTraImpl(file, "alice@example.com", "alice1", "SelteMex-W-W");
				// Another connection holds the file, so the build's block of new tracks waits inside its
				// transaction; meanwhile a played track is stored, and then the file is let go.
				DataBase hold = new DataBase(file);
				// BEGIN IMMEDIATE takes SQLite's write lock at once, so writes from other
				// connections wait until the rollback below.
				hold.ExecuteNonQuery("BEGIN IMMEDIATE", 10, 1);
				ArrayList block = new ArrayList();
				// 300 new tracks plus the one played track give the 301 rows expected at the end.
				for (int i = 0; i < 300; i++)
					block.Add(Track("Track " + i));
				Thread build = new Thread(() => MSTrack.UnsafeInsertTracks(new DataBase(file), block)) { IsBackground = true };
				build.Start();
				// The sleeps only give the build time to enter its block and the played track time
				// to start waiting; they do not synchronise the threads.
				Thread.Sleep(300);
				Thread play = new Thread(() => Track("Played").Persist(new DataBase(file))) { IsBackground = true };
				play.Start();
				Thread.Sleep(300);
				// The rollback frees the lock without adding rows, so only the two threads' rows
				// are counted.
				hold.ExecuteNonQuery("ROLLBACK", 10, 1);
				hold.Close();
				// A 60-second join makes a lockup fail the test instead of hanging it; the threads
				// are background ones and do not keep the process alive.
				Assert.True(build.Join(60000) && play.Join(60000), "stored");
				Assert.Equal(301, library.GetTrackCount(library.DataBase));
				library.destroy();
				File.Delete(file);
			});
		}

		private static MSTrack Track(string name)
		{
			MSTrack track = new MSTrack();
			track.Artist.LocalName = "The Paper Lanterns";
			track.Name = track.LocalName = name;
			track.File.Name = "/music/" + name + ".mp3";
			track.Valid = true;
			return track;
		}

		/// <summary>Builds the library as the program does, against the web service stand-in, and reads it back.</summary>
		private static void BuildLibrary(PlayerType type, string app)
		{
			string file = Path.Combine(Path.GetTempPath(), "SelteMexLib-" + Guid.NewGuid());
			SelroTraImpl library = new SelroTraImpl(file, "alice@example.com", "alice1", app);
			ManualResetEvent finished = new ManualResetEvent(false);
			// The build runs on its own thread; this event is the only signal the wait below gets
			// that it has finished.
			library.FinishedBuilding += delegate { finished.Set(); };
			if (type == PlayerType.WMP)
			{
				library.startBuildThreadWMP(file, app, "alice@example.com", "alice1", false);
			}
			else
			{
				new iTunesAppClass();
				library.startBuildThreadiTunes(file, MSUtility.GetiTunesLibraryFilePath(), app, "alice@example.com", "alice1", false);
			}
			Assert.True(finished.WaitOne(60000));

			// Tracks with neither artist nor album are left out; the others get the service's id, or an orphan id
			// (1000000000 and up) when the service does not know them.
			DataBase db = new DataBase(file);
			int stored = 0;
			ArrayList artists = new ArrayList();
			foreach (XmlElement entry in Catalogue())
			{
				MSTrack row = new MSTrack(db, MusicFile(entry));
				// An entry is kept when it has an artist or an album; with both attributes empty,
				// the row has no name and is neither valid nor on the server.
				bool kept = entry.GetAttribute("Artist") != "" || entry.GetAttribute("Album") != "";
				bool known = entry.GetAttribute("Id") != "";
				Assert.Equal(kept ? entry.GetAttribute("Name") : "", row.Name);
				Assert.Equal(kept, row.Valid && row.OnServer);
				Assert.True(!kept || (known ? row.MsId == Convert.ToInt64(entry.GetAttribute("Id")) : row.MsId >= 1000000000));
				stored += kept ? 1 : 0;
				// Only entries with a service id add their artist, once each, and the summary must
				// list exactly those artists.
				if (known && !artists.Contains(entry.GetAttribute("Artist")))
					artists.Add(entry.GetAttribute("Artist"));
			}
			db.Close();
			Assert.Equal(stored, library.GetTrackCount(library.DataBase));
			ArrayList found = new ArrayList();
			foreach (ArtistSummaryInfo artist in library.GetArtistSummaryInfo("", false))
				found.Add(artist.ArtistName);
			// Both lists are sorted ordinally, so the summary's own order does not matter.
			artists.Sort(StringComparer.Ordinal);
			found.Sort(StringComparer.Ordinal);
			Assert.Equal(artists, found);
			library.destroy();
			File.Delete(file);
		}

		private static void UserPlays(PlayerType type, string playlist)
		{
			if (type == PlayerType.WMP)
				RemotedPlayer().PlayPlaylist(playlist);
			else
				iTunesAppClass.PlayPlaylist(playlist);
		}

		private static WindowsMediaPlayerClass RemotedPlayer()
		{
			return (WindowsMediaPlayerClass) new AxRemotePlayer().GetPlayerObject();
		}

		private static XmlNodeList Catalogue()
		{
			XmlDocument doc = new XmlDocument();
			// The catalogue is loaded afresh from the test output directory on each call.
			doc.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "catalogue.xml"));
			return doc.SelectNodes("/Catalogue/Track");
		}

		private static string MusicFile(XmlElement entry)
		{
			// The File attribute is a path relative to My Music.
			return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyMusic), entry.GetAttribute("File"));
		}
	}
}
