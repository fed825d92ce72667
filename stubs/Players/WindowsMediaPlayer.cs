// Stand-in for Windows Media Player's interop library (Microsoft.MediaPlayer.Interop), which cannot be had on
// this platform: the members the program calls. The media library (the catalogue's tracks and the playlists made
// in it) is one per process, shared by every player object, as the user's library is; each player object plays
// on its own, and the remoted player (AxRemotePlayer) is one object for the whole process. It plays no sound:
// the controls change the player's state and raise PlayStateChange as the player does, the state updated
// before each event.
using System;
using System.Collections;
using System.IO;
using System.Xml;
using PlayerStandIns;

namespace Microsoft.MediaPlayer.Interop
{
	public enum WMPPlayState { wmppsUndefined = 0, wmppsStopped = 1, wmppsPaused = 2, wmppsPlaying = 3, wmppsMediaEnded = 8, wmppsTransitioning = 9 }

	public delegate void _WMPOCXEvents_PlayStateChangeEventHandler(int NewState);
	public delegate void _WMPOCXEvents_PlayerReconnectEventHandler();
	public delegate void _WMPOCXEvents_SwitchedToControlEventHandler();

	public interface IWMPMedia
	{
		string sourceURL { get; }
		string name { get; }
		double duration { get; }
		string getItemInfo(string attribute);
		WMPMediaIdentity isIdentical { get; }
	}

	/// <summary>The player's indexed property isIdentical[media]: same source URL.</summary>
	public class WMPMediaIdentity
	{
		private IWMPMedia media;

		internal WMPMediaIdentity(IWMPMedia media)
		{
			this.media = media;
		}

		public bool this[IWMPMedia other]
		{
			get { return other != null && media.sourceURL == other.sourceURL; }
		}
	}

	public interface IWMPPlaylist
	{
		int count { get; }
		IWMPMedia this[int index] { get; }
		string name { get; }
		void insertItem(int index, IWMPMedia item);
		void appendItem(IWMPMedia item);
	}

	public interface IWMPSettings
	{
		bool getMode(string mode);
		int volume { get; set; }
	}

	public interface IWMPControls
	{
		void play();
		void pause();
		void stop();
		void next();
		void previous();
	}

	public interface IWMPMediaCollection
	{
		IWMPPlaylist getAll();
	}

	public interface IWMPPlaylistCollection
	{
		IWMPPlaylist newPlaylist(string name);
	}

	public interface IWMPPlayer
	{
		IWMPMedia currentMedia { get; }
		IWMPPlaylist currentPlaylist { get; }
		IWMPSettings settings { get; }
		WMPPlayState playState { get; }
		IWMPControls controls { get; }
		IWMPMediaCollection mediaCollection { get; }
		IWMPPlaylistCollection playlistCollection { get; }
		IWMPMedia newMedia(string url);
		string URL { get; set; }
	}

	public interface WindowsMediaPlayer : IWMPPlayer
	{
		event _WMPOCXEvents_PlayStateChangeEventHandler PlayStateChange;
		event _WMPOCXEvents_PlayerReconnectEventHandler PlayerReconnect;
		event _WMPOCXEvents_SwitchedToControlEventHandler SwitchedToControl;
	}

	internal class WMPMedia : IWMPMedia
	{
		private Hashtable info = new Hashtable();

		public WMPMedia(string url, string title)
		{
			info["SourceURL"] = url;
			info["Title"] = title;
			info["MediaType"] = "audio";
			info["FileType"] = Path.GetExtension(url).TrimStart('.');
		}

		public WMPMedia(XmlElement track) : this(Catalogue.Location(track), track.GetAttribute("Name"))
		{
			info["Artist"] = track.GetAttribute("Artist");
			info["WM/AlbumTitle"] = track.GetAttribute("Album");
			info["WM/Genre"] = track.GetAttribute("Genre");
			info["WM/TrackNumber"] = track.GetAttribute("Number");
			info["Duration"] = track.GetAttribute("Duration");
			if (track.GetAttribute("Year") != "0")
				info["ReleaseDate"] = track.GetAttribute("Year") + "-01-01";
		}

		public string sourceURL { get { return getItemInfo("SourceURL"); } }
		public string name { get { return getItemInfo("Title"); } }
		public double duration { get { return getItemInfo("Duration") == "" ? 0 : double.Parse(getItemInfo("Duration")); } }
		public WMPMediaIdentity isIdentical { get { return new WMPMediaIdentity(this); } }

		/// <summary>Unknown attributes give "", as with the player.</summary>
		public string getItemInfo(string attribute)
		{
			string value = (string) info[attribute];
			return value == null ? string.Empty : value;
		}
	}

	internal class WMPPlaylist : IWMPPlaylist
	{
		private string title;
		internal ArrayList items = new ArrayList();

		public WMPPlaylist(string title, ArrayList items)
		{
			this.title = title;
			this.items.AddRange(items);
		}

		public int count { get { lock (items) return items.Count; } }
		public IWMPMedia this[int index] { get { lock (items) return (IWMPMedia) items[index]; } }
		public string name { get { return title; } }
		public void insertItem(int index, IWMPMedia item) { lock (items) items.Insert(Math.Min(index, items.Count), item); }
		public void appendItem(IWMPMedia item) { lock (items) items.Add(item); }
	}

	public class WindowsMediaPlayerClass : WindowsMediaPlayer, IWMPControls, IWMPSettings, IWMPMediaCollection, IWMPPlaylistCollection
	{
		private static readonly object sync = new object();
		private static WMPPlaylist library;
		private static ArrayList playlists = new ArrayList();
		private WMPPlaylist nowPlaying;
		private int position = -1;
		private WMPPlayState state = WMPPlayState.wmppsUndefined;
		private int soundVolume = 50;

		/// <summary>A player with the library as its (not yet playing) now-playing list.</summary>
		public WindowsMediaPlayerClass()
		{
			lock (sync)
			{
				if (library == null)
				{
					ArrayList all = new ArrayList();
					foreach (XmlElement track in Catalogue.Tracks())
						all.Add(new WMPMedia(track));
					library = new WMPPlaylist("All Music", all);
				}
				nowPlaying = new WMPPlaylist(library.name, library.items);
			}
		}

		public event _WMPOCXEvents_PlayStateChangeEventHandler PlayStateChange;
		public event _WMPOCXEvents_PlayerReconnectEventHandler PlayerReconnect;
		public event _WMPOCXEvents_SwitchedToControlEventHandler SwitchedToControl;

		public IWMPMedia currentMedia
		{
			get { lock (this) return position < 0 ? null : nowPlaying[position]; }
		}

		public IWMPPlaylist currentPlaylist { get { return nowPlaying; } }
		public IWMPSettings settings { get { return this; } }
		public WMPPlayState playState { get { return state; } }
		public IWMPControls controls { get { return this; } }
		public IWMPMediaCollection mediaCollection { get { return this; } }
		public IWMPPlaylistCollection playlistCollection { get { return this; } }

		/// <summary>The stand-in always plays in order, so no mode (shuffle, loop) is on.</summary>
		public bool getMode(string mode) { return false; }

		public int volume
		{
			get { return soundVolume; }
			set { soundVolume = value; }
		}

		public IWMPPlaylist getAll() { return library; }

		/// <summary>The library's item for a known URL, else a new item for the file.</summary>
		public IWMPMedia newMedia(string url)
		{
			foreach (IWMPMedia media in library.items)
				if (media.sourceURL == url)
					return media;
			return new WMPMedia(url, Path.GetFileNameWithoutExtension(url));
		}

		public IWMPPlaylist newPlaylist(string name)
		{
			WMPPlaylist playlist = new WMPPlaylist(name, new ArrayList());
			lock (sync)
				playlists.Add(playlist);
			return playlist;
		}

		/// <summary>Setting it makes the item alone the now-playing list; play() then plays it.</summary>
		public string URL
		{
			get { return currentMedia == null ? string.Empty : currentMedia.sourceURL; }
			set
			{
				lock (this)
				{
					nowPlaying = new WMPPlaylist(string.Empty, new ArrayList(new object[] { newMedia(value) }));
					position = 0;
				}
			}
		}

		public void play()
		{
			if (state != WMPPlayState.wmppsPlaying && nowPlaying.count > 0)
				ChangeState(WMPPlayState.wmppsPlaying, position < 0 ? 0 : position);
		}

		public void pause()
		{
			if (state == WMPPlayState.wmppsPlaying)
				ChangeState(WMPPlayState.wmppsPaused, position);
		}

		public void stop()
		{
			if (state == WMPPlayState.wmppsPlaying || state == WMPPlayState.wmppsPaused)
				ChangeState(WMPPlayState.wmppsStopped, position);
		}

		public void next()
		{
			if (position >= 0)
				ChangeTrack((position + 1) % nowPlaying.count);
		}

		public void previous()
		{
			if (position >= 0)
				ChangeTrack((position + nowPlaying.count - 1) % nowPlaying.count);
		}

		// What the user does at the player itself; the program never calls these.

		/// <summary>The user plays a playlist of the library (or the library itself) from its first item.</summary>
		public void PlayPlaylist(string name)
		{
			WMPPlaylist chosen = library;
			lock (sync)
				foreach (WMPPlaylist playlist in playlists)
					if (playlist.name == name)
						chosen = playlist;
			if (chosen.count == 0)
				return;
			if (position >= 0)
				ChangeState(WMPPlayState.wmppsTransitioning, position);
			lock (this)
				nowPlaying = new WMPPlaylist(chosen.name, chosen.items);
			ChangeState(WMPPlayState.wmppsPlaying, 0);
		}

		/// <summary>The user switches the remoted player to the full player.</summary>
		public void SwitchToControl()
		{
			if (SwitchedToControl != null)
				SwitchedToControl();
		}

		/// <summary>A track change: Transitioning while the old item is current, then Playing on the new one.</summary>
		private void ChangeTrack(int newPosition)
		{
			ChangeState(WMPPlayState.wmppsTransitioning, position);
			ChangeState(WMPPlayState.wmppsPlaying, newPosition);
		}

		private void ChangeState(WMPPlayState newState, int newPosition)
		{
			lock (this)
			{
				state = newState;
				position = newPosition;
			}
			if (PlayStateChange != null)
				PlayStateChange((int) newState);
		}
	}
}
