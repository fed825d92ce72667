/*
 * Holds one offline play record (track, album and artist ids and names, visibility, start and end
 * times, skip and shuffle flags, source and playlist) and maps it to and from the
 * msl_offlinePlayed table. Instances are built empty, from an MSPlayedTrack, or from a DataRow,
 * and GetAllTracks turns every table row into one. Persist skips blank records; for all others it
 * builds an insert from GenerateInsertColumnList and GenerateInsertValueList and stores the result
 * as PrimaryKey. Times are written as DateTime tick counts, and flags and the source enum are
 * written as Int16 numbers.
 */
using System;
using System.Data;
using System.Collections;
using SQLiteNET;

namespace WelriRia {
	/// <summary>
	/// Description of MSOfflinePlayed.
	/// </summary>
	public class MSOfflinePlayed : MSItem {
		
		#region PRIVATE MEMBERS
		
		private static string tableName = "msl_offlinePlayed";
		private static string primaryKeyName = "pk_offlinePlayed";
		
		// track fields
		private long trackMsId = (long)-1;
		private string trackName = String.Empty;
		
		// album fields
		private long albumMsId = (long)-1;
		private string albumName = String.Empty;
		
		// artist fields
		private long artistMsId = (long)-1;
		private string artistName = String.Empty;
		
		// extension fields
		private bool visibleFlag = false;
		/// <summary>
		/// Left unset, both times are DateTime's default of tick 0, and that 0 is what gets written
		/// to the table.
		/// </summary>
		private DateTime startTime;
		private DateTime endTime;
		private bool skipFlag = false;
		private bool shuffleFlag = false;
		/// <summary>
		/// Written as its Int16 value and read back through Convert.ToInt32 and a cast.
		/// </summary>
		private PlaySource source = PlaySource.UNKNOWN;
		private string playlistName = String.Empty;

		# endregion PRIVATE MEMBERS
		
		#region PUBLIC PROPERTIES
		
		public long TrackMsId {
			get { return trackMsId; }
			set { trackMsId = value; }
		}
		
		public string TrackName {
			get { return trackName; }
			set { trackName = value; }
		}
		
		public long AlbumMsId {
			get { return albumMsId; }
			set { albumMsId = value; }
		}
		
		public string AlbumName {
			get { return albumName; }
			set { albumName = value; }
		}
		
		public long ArtistMsId {
			get { return artistMsId; }
			set { artistMsId = value; }
		}
		
		public string ArtistName {
			get { return artistName; }
			set { artistName = value; }
		}
		
		public bool VisibleFlag {
			get { return visibleFlag; }
			set { visibleFlag = value; }
		}
		
		public DateTime StartTime {
			get { return startTime; }
			set { startTime = value; }
		}
		
		public DateTime EndTime {
			get { return endTime; }
			set { endTime = value; }
		}
		
		public bool SkipFlag {
			get { return skipFlag; }
			set { skipFlag = value; }
		}
		
		public bool ShuffleFlag {
			get { return shuffleFlag; }
			set { shuffleFlag = value; }
		}
		
		public PlaySource Source {
			get { return source; }
			set { source = value; }
		}
		
		public string PlaylistName {
			get { return playlistName; }
			set { playlistName = value; }
		}
		
		#endregion PUBLIC PROPERTIES
		
		#region CONSTRUCTORS
		
		/// <summary>
		/// The empty form CloneForDbLookup starts from before it copies identifying fields.
		/// </summary>
		public MSOfflinePlayed() : base(tableName, primaryKeyName) {
		}
		
		/// <summary>
		/// Copy constructor that allows us to convert MSPlayedTrack instances to MSOfflinePlayed instances
		/// </summary>
		/// <param name="track">The track instance to be used when building the offlinePlayed instance.</param>
		/// <param name="visibleFlag">Sets whether or not the track was flagged as visible by the visibility resolvers</param>
		public MSOfflinePlayed(MSPlayedTrack track, bool visibleFlag) : base(tableName, primaryKeyName) {
			
			// because the player doesn't handle converting local names to remote names, we're going to run this check 
			// to make sure we're converting local names to remote names properly.
			if(track.Name == null || track.Name == String.Empty) {
				// An empty or null Name falls back to LocalName, e.g. Name "" and LocalName "Foo"
				// stores "Foo"; album and artist below follow the same rule.
				trackName = track.LocalName;
			} else {
				trackName = track.Name;
			}
			
			if(track.Album.Name == null || track.Album.Name == String.Empty) {
				albumName = track.Album.LocalName;
			} else {
				albumName = track.Album.Name;
			}
			
			if(track.Artist.Name == null || track.Artist.Name == String.Empty) {
				artistName = track.Artist.LocalName;
			} else {
				artistName = track.Artist.Name;
			}
			
			trackMsId = track.MsId;
			albumMsId = track.Album.MsId;
			artistMsId = track.Artist.MsId;

			this.visibleFlag = visibleFlag;
			
			startTime = track.StartTime;
			// The played track's StopTime becomes this record's endTime.
			endTime = track.StopTime;
			skipFlag = track.Skipped;
			shuffleFlag = track.Shuffle;
			source = track.Source;
			playlistName = track.Playlist;
		}
		
		/// <summary>
		/// Builds an instance from a datarow result from a db query
		/// </summary>
		/// <param name="row">row of data to build object from</param>
		public MSOfflinePlayed(DataRow row) : base(tableName, primaryKeyName) {
			BuildFromDataRow(row);
		}
		
		#endregion CONSTRUCTORS
		
		#region OVERRIDDEN METHODS
		
		/// <summary>
		/// Returns true only when the base comparison passes and every field matches, including
		/// both times to the tick.
		/// </summary>
		public override bool Equals(MSItem item) {
			if(item == null) return false;
			if(!(item is MSOfflinePlayed)) return false;
			if(!base.Equals(item)) return false;
			
			MSOfflinePlayed newItem = (MSOfflinePlayed)item;
			
			// track
			if(TrackMsId == newItem.TrackMsId
				&& TrackName == newItem.TrackName
				
				// album
				&& AlbumMsId == newItem.AlbumMsId
				&& AlbumName == newItem.AlbumName
				
				// artist
				&& ArtistMsId == newItem.ArtistMsId
				&& ArtistName == newItem.ArtistName
				
				// extension fields
				&& VisibleFlag == newItem.VisibleFlag
				&& StartTime.Equals(newItem.StartTime)
				&& EndTime.Equals(newItem.EndTime)
				&& SkipFlag == newItem.SkipFlag
				&& ShuffleFlag.Equals(newItem.ShuffleFlag)
				&& Source == newItem.Source
				&& PlaylistName == newItem.PlaylistName) {
					return true;
			}
			
			
			return false;
		}
		
		/// <summary>
		/// Fills only fields still holding their defaults from the stored item. A false flag takes
		/// the stored value, so Overlay can turn a flag on but never off. Start and end times are
		/// never copied. A non-MSOfflinePlayed argument makes the cast throw InvalidCastException.
		/// </summary>
		public override void Overlay(MSItem currentDbItem) {
			base.Overlay(currentDbItem);
			
			MSOfflinePlayed currentItem = (MSOfflinePlayed)currentDbItem;
			
			if(TrackMsId == -1) TrackMsId = currentItem.TrackMsId;
			if(!hasContent(TrackName)) TrackName = currentItem.TrackName;
			if(AlbumMsId == -1) AlbumMsId = currentItem.AlbumMsId;
			if(!hasContent(AlbumName)) AlbumName = currentItem.AlbumName;
			if(ArtistMsId == -1) ArtistMsId = currentItem.ArtistMsId;
			if(!hasContent(ArtistName)) ArtistName = currentItem.ArtistName;
			if(!VisibleFlag) VisibleFlag = currentItem.visibleFlag;
			// skip startTime
			// skip stopTime
			if(!SkipFlag) SkipFlag = currentItem.skipFlag;
			if(!ShuffleFlag) ShuffleFlag = currentItem.shuffleFlag;
			if(Source == PlaySource.UNKNOWN) Source = currentItem.Source;
			if(!hasContent(PlaylistName)) PlaylistName = currentItem.PlaylistName;
		}
		
		#region PERSIST 
		
		/// <summary>
		/// Columns must stay in the same order as GenerateInsertValueList, since values are matched
		/// by position.
		/// </summary>
		public override string GenerateInsertColumnList() {
			string insertValueString = 
				base.GenerateInsertColumnList() + 
					",trackMsId" +
					",trackName" +
					
					",albumMsId" +
					",albumName" +
					
					",artistMsId" + 
					",artistName" +
					
					",visibleFlag" +
					",startTime" +
					",endTime" +
					",skipFlag" +
					",shuffleFlag" +
					",source" +
					",playlistName";
			
			return insertValueString;
			
		}
		
		/// <summary>
		/// Text values are passed through CleanDBString and wrapped in single quotes. Flags become
		/// 0 or 1 (true gives 1), and times become their Ticks count.
		/// </summary>
		public override string GenerateInsertValueList() {
			string insertValueString = 
				base.GenerateInsertValueList() + 
					"," + trackMsId +
					",'" + CleanDBString(trackName) + "'" +
					
					"," + albumMsId +
					",'" + CleanDBString(albumName) + "'" +
					
					"," + artistMsId + 
					",'" + CleanDBString(artistName) + "'" +

					"," + Convert.ToInt16(VisibleFlag) +
					"," + startTime.Ticks +
					"," + endTime.Ticks +
					"," + Convert.ToInt16(SkipFlag) +
					"," + Convert.ToInt16(ShuffleFlag) +
					"," + Convert.ToInt16(Source) +
					",'" + CleanDBString(PlaylistName) + "'";
			
			return insertValueString;
		}
		
		/// <summary>
		/// Returns the value list for this object
		/// </summary>
		/// <returns>Db-safe value list for an update statement</returns>
		public override string GenerateUpdateValueList() {
			// Uses the same column names and encodings as the insert lists, as name=value pairs
			// after the base list.
			string value = 
				base.GenerateUpdateValueList() + 
					",trackMsId=" + trackMsId + 
					",trackName='" + CleanDBString(trackName) + "'" +
					
					",albumMsId=" + albumMsId + 
					",albumName='" + CleanDBString(albumName) + "'" +
					
					",artistMsId=" + artistMsId + 
					",artistName='" + CleanDBString(artistName) + "'" +
					
					",visibleFlag=" + Convert.ToInt16(VisibleFlag) +
					",startTime=" + startTime.Ticks +
					",endTime=" + endTime.Ticks +
					",skipFlag=" + Convert.ToInt16(SkipFlag) +
					",shuffleFlag=" + Convert.ToInt16(ShuffleFlag) +
					",source=" + Convert.ToInt16(Source) +
					",playlistName='" + CleanDBString(PlaylistName) + "'";
					
			return value;
		}
		
		/// <summary>
		/// Reverses GenerateInsertValueList. Time columns are read as text, parsed to a tick count
		/// and turned back into a DateTime.
		/// </summary>
		public override void BuildFromDataRow(DataRow row) {
			base.BuildFromDataRow(row);
			
			// track info
			TrackMsId = Convert.ToInt64(row["trackMsId"]);
			TrackName = NullSafeGetString(row["trackName"]);
			
			// album info
			AlbumMsId = Convert.ToInt64(row["albumMsId"]);
			AlbumName = NullSafeGetString(row["albumName"]);
			
			// artist info
			ArtistMsId = Convert.ToInt64(row["artistMsId"]);
			ArtistName = NullSafeGetString(row["artistName"]);
			
			// extension info
			VisibleFlag = ParseBooleanIntegerString(row["visibleFlag"]);
			StartTime = new DateTime(Convert.ToInt64(NullSafeGetString(row["startTime"])));
			EndTime = new DateTime(Convert.ToInt64(NullSafeGetString(row["endTime"])));
			SkipFlag = ParseBooleanIntegerString(row["skipFlag"]);
			ShuffleFlag = ParseBooleanIntegerString(row["shuffleFlag"]);
			// Sets the field directly. The cast accepts any integer, including one with no named
			// PlaySource value.
			source = (PlaySource)Convert.ToInt32(NullSafeGetString(row["source"]));
			PlaylistName = NullSafeGetString(row["playlistName"]);
		}
		
		#endregion PERSIST
		
		/// <summary>
		/// Copies only ids, names and the two times. Flags, source, playlist and visibility keep
		/// their defaults in the clone.
		/// </summary>
		public override MSItem CloneForDbLookup() {
			MSOfflinePlayed o = new MSOfflinePlayed();
			
			// track
			o.TrackMsId = TrackMsId;
			o.TrackName = TrackName;
			
			// album
			o.AlbumMsId = AlbumMsId;
			o.AlbumName = AlbumName;
			
			// artist
			o.ArtistMsId = ArtistMsId;
			o.ArtistName = ArtistName;
			
			// extension
			o.StartTime = StartTime;
			o.EndTime = EndTime;
			
			// The base fields are copied onto o after the fields above are set.
			base.CloneForDbLookup(o);
			
			return o;
		}
		
		/// <summary>
		/// Blank needs the base to be blank, no track name and a track id of -1. A record holding
		/// only album or artist data still counts as blank.
		/// </summary>
		public override bool isBlank() {
			return base.isBlank() && 
				!hasContent(trackName) && 
				(trackMsId == -1);
				
		}
		
		#endregion OVERRIDDEN METHODS
		
		#region DATABASE ACCESS 

		#region GET
		
		/// <summary>
		/// Passes an empty where clause, so no field of this record narrows the base lookup.
		/// </summary>
		public override DataBaseStatus Get(DataBase db) {
			return base.Get(db, String.Empty);
		}
		
		#endregion GET
		
		#region PERSIST
		
		public override void Persist(DataBase db) {
			MSLogger.debug("Entering MSOfflinePlayed.Persist for table [" + TableName + "]");
			
			// A blank record returns here, with no statement run and PrimaryKey left unchanged.
			if(isBlank()) {
				MSLogger.debug("This object is 'blank', so we're skipping the persist");	
				return;
			}
			
			string insertStatement = null;
			bool hasPk = false;
			
			// Custom3 must be set before the value list is generated below, or the test marker
			// would not reach the insert.
			if(TestMode) {
				Custom3 = TEST_MODE_VALUE;	
			}
			

				MSLogger.debug("Inserting new MSOfflinePlayed for table [" + TableName + "]");
				hasPk = true;
				// Created and Updated get the same millisecond timestamp, set before the statement
				// text is built.
				long time = GetMillisSinceEpoch();	
				Created = time;
				Updated = time;
				// Each call that reaches this point builds an insert; this method has no update
				// path.
				insertStatement = "insert into " + TableName + " (" + GenerateInsertColumnList() + ") values (" + GenerateInsertValueList() + ")";
			
			int retVal = -1;
			
			try {
				retVal = Persist(db, insertStatement);
			} catch (SQLiteException sqle) {
				// The error is logged here and then thrown again to the caller.
				MSLogger.error("Unable to persist MSOfflinePlayed object for table [" + TableName + "]!", sqle);
				throw sqle;
			}
			
			// The value returned by the base Persist call becomes this record's PrimaryKey.
			if(hasPk) PrimaryKey = retVal;
			
			MSLogger.debug("Leaving MSOfflinePlayed.Persist for table [" + TableName + "]");
		}
		
		#endregion PERSIST
		
		#region STATIC METHODS
		
		/// <summary>
		/// Returns a list of all offline tracks in the database.
		/// </summary>
		/// <param name="db">database to select from</param>
		/// <param name="tracks">result of the selection query</param>
		public static void GetAllTracks(DataBase db, out ArrayList tracks) {
			// tracks is always a new list, so it is returned empty rather than null when the table
			// has no rows.
			tracks = new ArrayList();
			
			String selectStatement = "select * from " + tableName;
			// The loop reads its rows from db.DataTable, the table this Select call leaves on db.
			MSItem.Select(db, selectStatement);
			MSOfflinePlayed track = null;
			
			for(int i = 0; i < db.DataTable.Rows.Count; i++) {
				// Each row goes through the DataRow constructor, which fills the record through
				// BuildFromDataRow.
				track = new MSOfflinePlayed(db.DataTable.Rows[i]);
				tracks.Add(track);
			}
		}
		
		#endregion STATIC METHODS
		
		#endregion DATABASE ACCESS
	}
}
