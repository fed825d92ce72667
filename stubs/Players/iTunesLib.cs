// Stand-in for iTunes' COM library (iTunesLib), which cannot be had on this platform: the members the program
// calls. Every iTunesApp object works on one music library and one player state per process (the catalogue's
// tracks, playlists, current track, play state), and the library is also written where iTunes keeps it, as
// "iTunes Music Library.xml" in the music folder, which the library build reads. It plays no sound: PlayPause,
// NextTrack and BackTrack change the state and raise OnPlayerStopEvent / OnPlayerPlayEvent as iTunes does
// (pausing is a stop of the current track), the state updated before each event.
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Xml;
using PlayerStandIns;

namespace iTunesLib
{
	public enum ITPlayerState { ITPlayerStateStopped = 0, ITPlayerStatePlaying = 1 }

	public enum ITPlaylistKind { ITPlaylistKindLibrary = 1, ITPlaylistKindUser = 2 }

	public enum ITTrackKind { ITTrackKindFile = 1, ITTrackKindSharedLibrary = 5 }

	public enum ITCOMDisabledReason { ITCOMDisabledReasonOther = 0 }

	public delegate void _IiTunesEvents_OnPlayerPlayEventEventHandler(object iTrack);
	public delegate void _IiTunesEvents_OnPlayerStopEventEventHandler(object iTrack);
	public delegate void _IiTunesEvents_OnCOMCallsEnabledEventEventHandler();
	public delegate void _IiTunesEvents_OnCOMCallsDisabledEventEventHandler(ITCOMDisabledReason reason);
	public delegate void _IiTunesEvents_OnAboutToPromptUserToQuitEventEventHandler();

	public interface IITTrack
	{
		string Name { get; }
		string Artist { get; }
		string Album { get; }
		string Composer { get; }
		string Genre { get; }
		string KindAsString { get; }
		ITTrackKind Kind { get; }
		IITPlaylist Playlist { get; }
		int PlayedCount { get; }
		DateTime PlayedDate { get; }
		int Duration { get; }
		int Size { get; }
		int Rating { get; }
		int TrackNumber { get; }
		int Year { get; }
		int DiscNumber { get; }
		int DiscCount { get; }
		int TrackCount { get; }
		bool Compilation { get; }
		int PlayOrderIndex { get; }
	}

	public interface IITFileOrCDTrack : IITTrack
	{
		string Location { get; }
	}

	public interface IITTrackCollection : IEnumerable
	{
		int Count { get; }
	}

	public interface IITPlaylist
	{
		string Name { get; }
		bool Shuffle { get; }
		ITPlaylistKind Kind { get; }
		IITTrackCollection Tracks { get; }
	}

	public interface IITLibraryPlaylist : IITPlaylist
	{
	}

	public interface IITUserPlaylist : IITPlaylist
	{
		object AddFile(string filePath);
	}

	public interface iTunesApp
	{
		IITTrack CurrentTrack { get; }
		ITPlayerState PlayerState { get; }
		IITLibraryPlaylist LibraryPlaylist { get; }
		int SoundVolume { get; }
		void PlayPause();
		void NextTrack();
		void BackTrack();
		IITPlaylist CreatePlaylist(string playlistName);
		event _IiTunesEvents_OnPlayerPlayEventEventHandler OnPlayerPlayEvent;
		event _IiTunesEvents_OnPlayerStopEventEventHandler OnPlayerStopEvent;
		event _IiTunesEvents_OnCOMCallsEnabledEventEventHandler OnCOMCallsEnabledEvent;
		event _IiTunesEvents_OnCOMCallsDisabledEventEventHandler OnCOMCallsDisabledEvent;
		event _IiTunesEvents_OnAboutToPromptUserToQuitEventEventHandler OnAboutToPromptUserToQuitEvent;
	}

	/// <summary>A track as a member of one playlist (its Playlist and PlayOrderIndex).</summary>
	internal class ITTrack : IITFileOrCDTrack
	{
		private string name, artist = "", album = "", genre = "", location;
		private int duration, trackNumber, year;
		internal ITPlaylist playlist;

		public ITTrack(string location, string name)
		{
			this.location = location;
			this.name = name;
		}

		public ITTrack(XmlElement track) : this(Catalogue.Location(track), track.GetAttribute("Name"))
		{
			artist = track.GetAttribute("Artist");
			album = track.GetAttribute("Album");
			genre = track.GetAttribute("Genre");
			duration = Convert.ToInt32(track.GetAttribute("Duration"));
			trackNumber = Convert.ToInt32(track.GetAttribute("Number"));
			year = Convert.ToInt32(track.GetAttribute("Year"));
		}

		public ITTrack In(ITPlaylist playlist)
		{
			ITTrack track = (ITTrack) MemberwiseClone();
			track.playlist = playlist;
			return track;
		}

		public string Name { get { return name; } }
		public string Artist { get { return artist; } }
		public string Album { get { return album; } }
		public string Composer { get { return ""; } }
		public string Genre { get { return genre; } }
		public string KindAsString { get { return Path.GetExtension(location).TrimStart('.').ToUpper() + " audio file"; } }
		public ITTrackKind Kind { get { return ITTrackKind.ITTrackKindFile; } }
		public IITPlaylist Playlist { get { return playlist; } }
		public string Location { get { return location; } }
		public int PlayedCount { get { return 0; } }
		public DateTime PlayedDate { get { return DateTime.MinValue; } }
		public int Duration { get { return duration; } }
		public int Size { get { return 0; } }
		public int Rating { get { return 0; } }
		public int TrackNumber { get { return trackNumber; } }
		public int Year { get { return year; } }
		public int DiscNumber { get { return 0; } }
		public int DiscCount { get { return 0; } }
		public int TrackCount { get { return 0; } }
		public bool Compilation { get { return false; } }
		public int PlayOrderIndex { get { lock (playlist.items) return playlist.items.IndexOf(this) + 1; } }
	}

	internal class ITPlaylist : IITUserPlaylist, IITLibraryPlaylist, IITTrackCollection
	{
		private string name;
		private ITPlaylistKind kind;
		internal ArrayList items = new ArrayList();

		public ITPlaylist(string name, ITPlaylistKind kind)
		{
			this.name = name;
			this.kind = kind;
		}

		public string Name { get { return name; } }
		public bool Shuffle { get { return false; } }
		public ITPlaylistKind Kind { get { return kind; } }
		public IITTrackCollection Tracks { get { return this; } }
		public int Count { get { lock (items) return items.Count; } }

		public IEnumerator GetEnumerator()
		{
			lock (items)
				return new ArrayList(items).GetEnumerator();
		}

		/// <summary>Adds the file to this playlist, and to the library if it is new there.</summary>
		public object AddFile(string filePath)
		{
			ITTrack track = iTunesAppClass.LibraryTrack(filePath);
			lock (items)
				items.Add(track.In(this));
			return null;
		}
	}

	public class iTunesAppClass : iTunesApp
	{
		private static readonly object sync = new object();
		private static ITPlaylist library;
		private static ArrayList playlists = new ArrayList();
		private static ITTrack current;
		private static ITPlayerState state = ITPlayerState.ITPlayerStateStopped;
		private static _IiTunesEvents_OnPlayerPlayEventEventHandler playEvent;
		private static _IiTunesEvents_OnPlayerStopEventEventHandler stopEvent;
		private static _IiTunesEvents_OnAboutToPromptUserToQuitEventEventHandler quitEvent;

		public iTunesAppClass()
		{
			Load();
		}

		public event _IiTunesEvents_OnPlayerPlayEventEventHandler OnPlayerPlayEvent
		{
			add { lock (sync) playEvent += value; }
			remove { lock (sync) playEvent -= value; }
		}

		public event _IiTunesEvents_OnPlayerStopEventEventHandler OnPlayerStopEvent
		{
			add { lock (sync) stopEvent += value; }
			remove { lock (sync) stopEvent -= value; }
		}

		public event _IiTunesEvents_OnAboutToPromptUserToQuitEventEventHandler OnAboutToPromptUserToQuitEvent
		{
			add { lock (sync) quitEvent += value; }
			remove { lock (sync) quitEvent -= value; }
		}

		/// <summary>iTunes raises these around its modal dialogs; the stand-in shows none.</summary>
		public event _IiTunesEvents_OnCOMCallsEnabledEventEventHandler OnCOMCallsEnabledEvent;
		public event _IiTunesEvents_OnCOMCallsDisabledEventEventHandler OnCOMCallsDisabledEvent;

		public IITTrack CurrentTrack { get { return current; } }
		public ITPlayerState PlayerState { get { return state; } }
		public IITLibraryPlaylist LibraryPlaylist { get { return library; } }
		public int SoundVolume { get { return 100; } }

		public IITPlaylist CreatePlaylist(string playlistName)
		{
			ITPlaylist playlist = new ITPlaylist(playlistName, ITPlaylistKind.ITPlaylistKindUser);
			lock (sync)
				playlists.Add(playlist);
			return playlist;
		}

		public void PlayPause()
		{
			if (state == ITPlayerState.ITPlayerStatePlaying)
			{
				Change(current, ITPlayerState.ITPlayerStateStopped, null);
			}
			else if (current != null || library.Count > 0)
			{
				Change(null, ITPlayerState.ITPlayerStatePlaying, current != null ? current : (ITTrack) library.items[0]);
			}
		}

		public void NextTrack()
		{
			Step(1);
		}

		public void BackTrack()
		{
			Step(-1);
		}

		// What the user does in iTunes itself; the program never calls these.

		/// <summary>The user plays a playlist (or the library) from its first track.</summary>
		public static void PlayPlaylist(string name)
		{
			Load();
			ITPlaylist chosen = library;
			lock (sync)
				foreach (ITPlaylist playlist in playlists)
					if (playlist.Name == name)
						chosen = playlist;
			if (chosen.Count > 0)
				Change(state == ITPlayerState.ITPlayerStatePlaying ? current : null, ITPlayerState.ITPlayerStatePlaying, (ITTrack) chosen.items[0]);
		}

		/// <summary>The user quits iTunes while the program holds it.</summary>
		public static void Quit()
		{
			_IiTunesEvents_OnAboutToPromptUserToQuitEventEventHandler handler = quitEvent;
			if (handler != null)
				handler();
		}

		/// <summary>The library's track for a file, added to the library (and its file) when new.</summary>
		internal static ITTrack LibraryTrack(string filePath)
		{
			lock (sync)
			{
				foreach (ITTrack track in library.items)
					if (track.Location == filePath)
						return track;
				ITTrack added = new ITTrack(filePath, Path.GetFileNameWithoutExtension(filePath)).In(library);
				library.items.Add(added);
				WriteLibraryFile();
				return added;
			}
		}

		private static void Load()
		{
			lock (sync)
			{
				if (library != null)
					return;
				library = new ITPlaylist("Library", ITPlaylistKind.ITPlaylistKindLibrary);
				foreach (XmlElement track in Catalogue.Tracks())
					library.items.Add(new ITTrack(track).In(library));
				WriteLibraryFile();
			}
		}

		/// <summary>To the next or previous track of the current track's playlist; while playing, iTunes
		/// reports the old track stopped and the new one playing.</summary>
		private static void Step(int step)
		{
			ITTrack old = current;
			if (old == null)
				return;
			ArrayList items = old.playlist.items;
			ITTrack next = (ITTrack) items[(old.PlayOrderIndex - 1 + step + items.Count) % items.Count];
			if (state == ITPlayerState.ITPlayerStatePlaying)
				Change(old, state, next);
			else
				current = next;
		}

		/// <summary>Sets the state and current track, then reports the stopped track (if any) and the one now
		/// playing (if any).</summary>
		private static void Change(ITTrack stopped, ITPlayerState newState, ITTrack playing)
		{
			_IiTunesEvents_OnPlayerStopEventEventHandler onStop;
			_IiTunesEvents_OnPlayerPlayEventEventHandler onPlay;
			lock (sync)
			{
				state = newState;
				if (playing != null)
					current = playing;
				onStop = stopEvent;
				onPlay = playEvent;
			}
			if (stopped != null && onStop != null)
				onStop(stopped);
			if (playing != null && onPlay != null)
				onPlay(playing);
		}

		/// <summary>Writes the library as iTunes does: a plist of the tracks, each entry's keys in iTunes' order
		/// (the folder counts last), empty ones left out.</summary>
		private static void WriteLibraryFile()
		{
			string folder = Path.Combine(Catalogue.MusicFolder, "iTunes");
			Directory.CreateDirectory(folder);
			XmlTextWriter writer = new XmlTextWriter(Path.Combine(folder, "iTunes Music Library.xml"), Encoding.UTF8);
			writer.Formatting = Formatting.Indented;
			writer.WriteStartDocument();
			writer.WriteStartElement("plist");
			writer.WriteAttributeString("version", "1.0");
			writer.WriteStartElement("dict");
			writer.WriteElementString("key", "Tracks");
			writer.WriteStartElement("dict");
			for (int id = 1; id <= library.items.Count; id++)
			{
				ITTrack track = (ITTrack) library.items[id - 1];
				writer.WriteElementString("key", id.ToString());
				writer.WriteStartElement("dict");
				Entry(writer, "Track ID", "integer", id.ToString());
				Entry(writer, "Name", "string", track.Name);
				Entry(writer, "Artist", "string", track.Artist);
				Entry(writer, "Album", "string", track.Album);
				Entry(writer, "Genre", "string", track.Genre);
				Entry(writer, "Total Time", "integer", (track.Duration * 1000).ToString());
				Entry(writer, "Track Number", "integer", track.TrackNumber.ToString());
				Entry(writer, "Year", "integer", track.Year.ToString());
				Entry(writer, "Location", "string", "file://localhost" + new Uri(track.Location).AbsolutePath);
				Entry(writer, "File Folder Count", "integer", "-1");
				Entry(writer, "Library Folder Count", "integer", "-1");
				writer.WriteEndElement();
			}
			writer.WriteEndDocument();
			writer.Close();
		}

		private static void Entry(XmlTextWriter writer, string key, string type, string value)
		{
			if (value == "" || value == "0")
				return;
			writer.WriteElementString("key", key);
			writer.WriteElementString(type, value);
		}
	}
}
