using System;
using SQLiteNET;
using System.Collections;

namespace WelriRia {
	/// <summary>
	/// A track being played, with times, flags and source for one play; built without database
	/// access.
	/// </summary>
	public class MSPlayedTrack : MSTrack {
		#region PRIVATE MEMBERS
		
		// track play-specific attributes
		private DateTime startTime = DateTime.MinValue;
		private DateTime stopTime = DateTime.MinValue;
		private Boolean skipped = false;
		private Boolean shuffle = false;
		private PlaySource source = PlaySource.UNKNOWN;
		private String playlist = String.Empty;
		private DateTime lastStarted = DateTime.MinValue;
		/// <summary>
		/// Reset to 0 when a track starts; LastStarted marks when the current stretch of playing
		/// began.
		/// </summary>
		private Int64 elapsedTime = (long)0;
		
		#endregion PRIVATE MEMBERS
		
		#region PUBLIC PROPERTIES
		
		/// <summary>
		/// Gets/Sets the startTime for this play.
		/// </summary>
		public DateTime StartTime {
			get { return startTime; }
			set { startTime = value; }
		}

		
		/// <summary>
		/// Gets/Sets the stopTime for this play.
		/// </summary>
		public DateTime StopTime {
			get { return stopTime; }
			set { stopTime = value; }
		}
		
		/// <summary>
		/// Gets/Sets the skipped flag for this play.
		/// </summary>
		public Boolean Skipped {
			get { return skipped; }
			set { skipped = value; }
		}
		
		/// <summary>
		/// Gets/Sets the shuffle flag for this play.
		/// </summary>
		public Boolean Shuffle {
			get { return shuffle; }
			set { shuffle = value; }
		}
		
		/// <summary>
		/// Gets/Sets the source we used to generate this play (Library, Recommendation, Queue, or Unknown)
		/// </summary>
		public PlaySource Source {
			get { return source; }
			set { source = value; }
		}
		
		/// <summary>
		/// Gets/Sets the playlist we used to generate this play (Library, a playlist name, Queue, or Unknown)
		/// </summary>
		public String Playlist {
			get { return playlist; }
			set { playlist = value; }
		}
		
		/// <summary>
		/// Gets/Sets the lastStarted time for this play. This is important for when the user is pausing and playing this track.
		/// Start Commands update the LastStarted value and stop commands update the elapsed time.
		/// </summary>
		public DateTime LastStarted {
			get { return lastStarted; }
			set { lastStarted = value; }
		}

		/// <summary>
		/// Gets/Sets the total target time playing, if available.
		/// Goes back to 0 with a new track start.
		/// </summary>
		public Int64 ElapsedTime {
			get { return elapsedTime; }
			set { elapsedTime = value; }
		}

		#endregion PUBLIC PROPERTIES
		
		#region CONSTRUCTORS
		
		/// <summary>
		/// Plain constructor that builds a MSPlayedTrack instance. Builds the track without database access, so it can not be persisted to the database. Certain statuses of this class are local-only attributes.
		/// </summary>
		public MSPlayedTrack() : base(false) {
		}
		
		/// <summary>
		/// Constructor for rebuilding an existing recent played a track from the database.
		/// </summary>
		/// <param name="t">The MSOfflinePlayed track object to rebuild from.</param>
		public MSPlayedTrack(MSOfflinePlayed t) : base(false) {
			// note that we're mapping the name to the localname because we're copying from the offline version, which is based on the localized names
			this.MsId = (long)t.TrackMsId;
			// Name and LocalName both come from the single stored name, so a round trip through
			// MSOfflinePlayed loses any difference between them.
			this.Name = this.LocalName = t.TrackName;
			this.Album.MsId = (long)t.AlbumMsId;
			this.Album.Name = this.Album.LocalName = t.AlbumName;
			this.Artist.MsId = (long)t.ArtistMsId;
			this.Artist.Name = this.Artist.LocalName = t.ArtistName;
			// Elapsed time and last-started time are not stored in the offline row and stay at
			// their defaults here.
			this.startTime = t.StartTime;
			this.stopTime = t.EndTime;
			this.skipped = t.SkipFlag;
			this.shuffle = t.ShuffleFlag;
			
			this.source = t.Source;
			this.playlist = t.PlaylistName;
		}
		
		/// <summary>
		/// Copy constructor that builds a MSPlayedTrack instance from an existing MSPlayedTrack instance.
		/// </summary>
		/// <param name="obj">The instance to copy</param>
		public MSPlayedTrack(MSPlayedTrack obj) : base(obj) {
			if(obj != null) {
				this.elapsedTime = obj.elapsedTime;
				this.lastStarted = obj.lastStarted;
				this.playlist = obj.playlist;
				this.shuffle = obj.shuffle;
				this.skipped = obj.skipped;
				this.source = obj.source;
				this.startTime = obj.startTime;
				this.stopTime = obj.stopTime;
			}
		}
		
		#endregion CONSTRUCTORS
		
		#region OVERRIDDEN METHODS
		#region equals
		
		/// <summary>
		/// Overridden equals method. Overridden to be able to make comparisons off new properties, on top of the base track comparison:
		/// <list type="">
		/// <item>Start Time</item>
		/// <item>Stop Time</item>
		/// <item>Skipped</item>
		/// <item>Shuffle</item>
		/// <item>Source</item>
		/// <item>Playlist</item>
		/// </list>
		/// </summary>
		/// <param name="item">The object to check against</param>
		/// <returns>A boolean value representing whether the tracks are equal or not after comparing the above properties.</returns>
		public override Boolean Equals(MSItem item) {
			if(item == null) return false;
			// Runs the base comparison before the type check; the type check still guards the
			// cast.
			if(!(base.Equals(item))) return false;
			if(!(item is MSPlayedTrack)) return false;

			MSPlayedTrack track = (MSPlayedTrack)item;
			if(this.startTime.Equals(track.StartTime)
				&& this.stopTime.Equals(track.StopTime)
				&& this.skipped == track.Skipped
				&& this.shuffle == track.Shuffle
				&& this.source == track.Source
				&& this.playlist.Equals(track.Playlist)) {
					return true;
			} else {
				return false;
			}
		}
		#endregion equals
		#endregion OVERRIDDEN METHODS
		
	}
}
