using System;
using System.Text;
using System.Data;
using SQLiteNET;
using System.Collections;


namespace WelriRia {
	public class MSTrack : MSDataItem {
		#region PRIVATE MEMBERS
		
		// db essentials
		private static string tableName = "msl_track";
		private static string primaryKeyName = "pk_track";
		
		// track-specific attributes
		private string localName = String.Empty;
		/// <summary>
		/// Related objects are null until first read; the getters create empty ones, but the insert
		/// and update lists only check the fields, so reading a getter adds those columns.
		/// </summary>
		private MSFile file = null;
		private MSAlbum album = null;
		/// <summary>
		/// Null until read; the getter turns it into an empty string.
		/// </summary>
		private string image = null;
		private MSArtist artist = null;
		private MSGenre genre = null;
		private ArrayList personalTags = null;
		private ArrayList communityTags = null;
		private String clipURI = String.Empty;
		private int trackNumber = -1;
		private int year = -1;
		private String conductor = String.Empty;
		private String composer = String.Empty;
		private String director = String.Empty;
		private String producer = String.Empty;
		private String language = String.Empty;
		private String writer = String.Empty;
		private String mood = String.Empty;
		private int rating = 0;
		private int playCount = 0;
		private long duration = 0;
		/// <summary>
		/// Unset means DateTime.MinValue, stored as 0 ticks.
		/// </summary>
		private DateTime lastPlayed;
		
		#endregion PRIVATE MEMBERS

		#region PUBLIC PROPERTIES
		
		/// <summary>
		/// Gets/sets the local name for the track. This is an MSLogic-defined variable that gets used in itemized lookups to better match them.
		/// </summary>
		public string LocalName {
			get { return localName; }
			set { localName = value; }
		}

		/// <summary>
		/// Gets/sets the file object for the track. This is an abstraction over the main storage for this track's location.
		/// </summary>
		public MSFile File {
			// Creates an MSFile on first read, so after this getter runs file is never null and
			// file_name is included in inserts and updates.
			get { 
				if(file == null) file = new MSFile();
				return file;
			}
			set { file = value; }
		}
		
		/// <summary>
		/// Gets/sets the album object for the track.
		/// </summary>
		public MSAlbum Album {
			get { 
				if(album == null) album = new MSAlbum();
				return album; 
			}
			set { album = value; }
		}

		/// <summary>
		/// Gets/sets the image URI for the track. This property is not currently being used by anybody and should probably be thought through before we leverage it.
		/// </summary>
		public string Image {
			get { 
				if(image == null) image = ""; // this is done because all db fields need to be populated or we fail on Persist
				return image; 
			}
			set { image = value; }
		}
		
		/// <summary>
		/// Gets/sets the artist for this track.
		/// </summary>
		public MSArtist Artist {
			get { 
				if(artist == null) artist = new MSArtist();
				return artist; 
			}
			set { artist = value; }
		}
		
		/// <summary>
		/// Gets/sets the genre object for this track.
		/// </summary>
		public MSGenre Genre {
			get { 
				if(genre == null) genre = new MSGenre();
				return genre;
			}
			set { genre = value; }
		}
		
		/// <summary>
		/// Gets/sets the users's tags for this track. They will be built with the appropriate facet that applies to the user's tag.
		/// </summary>
		public ArrayList PersonalTags {
			get { 
				if(personalTags == null) personalTags = new ArrayList(0);
				return personalTags; 
			}
			set { personalTags = value; }
		}
		
		/// <summary>
		/// Gets/sets the users's tags for this track. They will be built with the appropriate facet that applies to the user's tag.
		/// </summary>
		public ArrayList CommunityTags {
			get { 
				if(communityTags == null) communityTags = new ArrayList(0);
				return communityTags; 
			}
			set { communityTags = value; }
		}
		
		/// <summary>
		/// Gets/sets the clip URI for this track. Used to lookup up audio clips/previews.
		/// </summary>
		public String ClipURI {
			get { return clipURI; }
			set { clipURI = value; }
		}
		
		/// <summary>
		/// Gets/sets the track number for this track.
		/// </summary>
		public int TrackNumber {
			get { return trackNumber; }
			set { trackNumber = value; }
		}
		
		/// <summary>
		/// Gets/Sets the year of release for this track.
		/// </summary>
		public int Year {
			get { return year; }
			set { year = value; }
		}
		
		/// <summary>
		/// Gets/Sets the conductor of this track.
		/// </summary>
		public String Conductor {
			get { return conductor; }
			set { conductor = value; }
		}
		
		/// <summary>
		/// Gets/Sets the composer of this track.
		/// </summary>
		public String Composer {
			get { return composer; }
			set { composer = value; }
		}

		/// <summary>
		/// Gets/Sets the director of this track.
		/// </summary>
		public String Director {
			get { return director; }
			set { director = value; }
		}
		
		/// <summary>
		/// Gets/Sets the producer of this track.
		/// </summary>
		public String Producer {
			get { return producer; }
			set { producer = value; }
		}
		
		/// <summary>
		/// Gets/Sets the language of this track.
		/// </summary>
		public String Language {
			get { return language; }
			set { language = value; }
		}
	
		/// <summary>
		/// Gets/Sets the writer of this track.
		/// </summary>
		public String Writer {
			get { return writer; }
			set { writer = value; }
		}
		
		/// <summary>
		/// Gets/Sets the mood of this track.
		/// </summary>
		public String Mood {
			get { return mood; }
			set { mood = value; }
		}
		
		/// <summary>
		/// Gets/Sets the rating of this track (as of the last check against the server).
		/// </summary>
		public int Rating {
			get { return rating; }
			set { rating = value; }
		}
		
		/// <summary>
		/// Gets/Sets the playCount of this track (as of the last check against the server).
		/// </summary>
		public int PlayCount {
			get { return playCount; }
			set { playCount = value; }
		}
		
		/// <summary>
		/// Gets/Sets the duration of this track (as of the last check against the server).
		/// </summary>
		public long Duration {
			get { return duration; }
			set { duration = value; }
		}
		
		/// <summary>
		/// Gets/Sets the lastPlayed of this track (as of the last check against the server).
		/// </summary>
		public DateTime LastPlayed {
			get { return lastPlayed; }
			set { lastPlayed = value; }
		}
		
		#endregion PUBLIC PROPERTIES
		
		#region CONSTRUCTORS
		
		public MSTrack() : base(tableName, primaryKeyName) {
		}
		
		/// <summary>
		/// Constructor that takes the result of a DataRow select statement to build an object from the database.
		/// </summary>
		/// <param name="row">the row of a DataRow object from a returned select statement of a DataBase</param>
		public MSTrack(DataRow row) : base(tableName, primaryKeyName) {
			BuildFromDataRow(row);
		}

		#region not_using
		
		/// <summary>
		/// Clip stream flag is accepted but not stored anywhere.
		/// </summary>
		public MSTrack(MSAlbum album, MSArtist artist, MSGenre genre, MSFile file, 
			String clipURI, Boolean clipIsStream, int trackNumber, int year, String conductor, String composer, String director, 
			String producer, String language, String writer, String mood, int rating,
			long msId, string name, String contentURI, Boolean valid, Boolean onServer, 
			String custom1, String custom2, String custom3) : base(msId, name, contentURI, valid, onServer, tableName, primaryKeyName, custom1, custom2, custom3) 
			{
			this.Album = album;
			this.Artist = artist;
			this.Genre = genre;
			this.File = file;
			this.ClipURI = clipURI;
			this.TrackNumber = trackNumber;
			this.Year = year;
			this.Conductor = conductor;
			this.Composer = composer;
			this.Director = director;
			this.Producer = producer;
			this.Language = language;
			this.Writer = writer;
			this.Mood = mood;
			this.Rating = rating;
		}
		
		#endregion not_using
		
		/// <summary>
		/// Constructor for searching local db for a track given the file path
		/// Used by Folder Listener
		/// </summary>
		public MSTrack( DataBase db, string fileName ) : this() {
			
			// Looks up by file name only; whether a row was found is ignored, so the object may
			// stay empty.
			String whereClause = " file_name = '" + CleanDBString(fileName) + "'";
			Get(db, whereClause);
		}
		
		/// <summary>
		/// Constructor for building an MSTrack instance without database access
		/// Used by TagEditor, to build list of tracks waiting to be edited
		/// </summary>
		public MSTrack( bool useDataBase ) : base(null , null) {
			this.UseDataBase = useDataBase;
		}
		
		/// <summary>
		/// Copy constructor that allows us to build this instance from another instance of this class
		/// </summary>
		public MSTrack( MSTrack obj ) : base(obj) {
			if(obj != null) {
				// Child objects are deep-copied through their own copy constructors; personal and
				// community tags are not copied.
				this.album = new MSAlbum(obj.album);
				this.artist = new MSArtist(obj.artist);
				this.clipURI = obj.clipURI;
				this.composer = obj.composer;
				this.conductor = obj.conductor;
				this.director = obj.director;
				this.duration = obj.duration;
				this.file = new MSFile(obj.file);
				this.genre = new MSGenre(obj.genre);
				this.image = obj.image;
				this.language = obj.language;
				this.lastPlayed = obj.lastPlayed;
				this.localName = obj.localName;
				this.mood = obj.mood;
				this.playCount = obj.playCount;
				this.producer = obj.producer;
				this.rating = obj.rating;
				this.trackNumber = obj.trackNumber;
				this.writer = obj.writer;
				this.year = obj.year;
			}
		}
		
		#endregion CONSTRUCTORS
		
		#region OVERRIDDEN METHODS
		
		/// <summary>
		/// Overridden equals method which provides a lookup check against the following properties:
		/// <list type="">
		/// <item>LocalName</item>
		/// <item>File</item>
		/// <item>Album</item>
		/// <item>Artist</item>
		/// <item>Genre</item>
		/// <item>ClipURI</item>
		/// <item>TrackNumber</item>
		/// <item>Year</item>
		/// <item>Conductor</item>
		/// <item>Composer</item>
		/// <item>Director</item>
		/// <item>Producer</item>
		/// <item>Language</item>
		/// <item>Writer</item>
		/// <item>Mood</item>
		/// <item>Rating</item>
		/// </list>
		/// All other properties are PrimaryKeys, are attributes from other classes or are static values.
		/// </summary>
		/// <param name="item">The track object to compare this instance against.</param>
		/// <returns>A boolean value representing whether the tracks are equal or not after comparing the above properties.</returns>
		public override Boolean Equals(MSItem item) {
			if(item == null) return false;
			if(!(item is MSTrack)) return false;	
			if(!base.Equals(item)) return false;
			
			MSTrack track = (MSTrack)item;
			// Uses the getters, so null children on either side become new empty objects before
			// comparing; a null string field makes Equals throw.
			if(this.LocalName.Equals(track.LocalName)
				&& this.File.Equals(track.File)
				&& this.Album.Equals(track.Album)
				&& this.Artist.Equals(track.Artist)
				&& this.Genre.Equals(track.Genre)
				&& this.ClipURI.Equals(track.ClipURI)
				&& this.TrackNumber == track.TrackNumber
				&& this.Year == track.Year
				&& this.Conductor.Equals(track.Conductor)
				&& this.Composer.Equals(track.Composer)
				&& this.Director.Equals(track.Director)
				&& this.Producer.Equals(track.Producer)
				&& this.Language.Equals(track.Language)
				&& this.Writer.Equals(track.Writer)
				&& this.Mood.Equals(track.Mood)
				&& this.Rating == track.Rating) {
					return true;
			} else {
				return false;
			}
		}
		
		
		/// <summary>
		/// Overridden overlay method that checks whether the current object has properly populated data and replaces the property with
		/// the same property in the parameter object, if the property is not already populated.
		/// </summary>
		/// <param name="currentDbItem">The object (of the same type as this object) that will be used to fill all local properties with default values</param>
		public override void Overlay(MSItem currentDbItem) {
			base.Overlay(currentDbItem);
			MSTrack currentTrack = (MSTrack)currentDbItem;
			// Null tests use the fields, not the getters, so a child already created by a getter
			// is kept even if it is empty.
			if(this.file == null) this.file = currentTrack.file;
			if(this.genre == null) this.genre = currentTrack.genre;
			if(this.album == null) this.album = currentTrack.album;
			if(this.artist == null) this.artist = currentTrack.artist;
			
			if(!hasContent(this.ClipURI)) this.ClipURI = currentTrack.ClipURI;
			// Rating defaults to 0, so this fill from the stored copy applies only if -1 was set
			// explicitly.
			if(this.Rating == -1) this.Rating = currentTrack.Rating;
		}
		
		#region PERSIST METHODS
		
		/// <summary>
		/// Overridden GenerateInsertColumnList method that returns a list of columns that will be inserted in the database.
		/// </summary>
		/// <returns>a string of columns delimited by ',' characters</returns>
		public override String GenerateInsertColumnList() {
			StringBuilder colList = new StringBuilder(base.GenerateInsertColumnList());
			colList.Append(" , local_name");
			// File, album and artist columns appear only when those objects exist;
			// GenerateInsertValueList tests the same fields in the same order, and both must
			// change together.
			if(file != null) colList.Append(", file_name");
			if(album != null) colList.Append(", album_ms_id, album_name, album_hash, album_local_name");
			if(artist != null) colList.Append(", artist_ms_id, artist_name, artist_hash, artist_local_name");
			colList.Append(", clip_url, orig_play_count, orig_last_played, orig_rating");
			return colList.ToString();
		}
		
		/// <summary>
		/// Overridden GenerateInsertValueList method that returns a list of values associated to the columns returned in the GenerateInsertColumnList method.
		/// Note: all db provided values should be escaped by calling the MSItem.CleanDBString() method.
		/// </summary>
		/// <returns>a string of values delimited by ',' characters</returns>
		public override String GenerateInsertValueList() {
			StringBuilder valList = new StringBuilder(base.GenerateInsertValueList());
			valList.Append(", '");
			valList.Append(CleanDBString(this.LocalName));
			valList.Append("'");
			if(file != null) { 
				valList.Append(", '");
				valList.Append(CleanDBString(this.file.Name));
				valList.Append("'");
			}
			
			if(album != null) {
				valList.Append(", ");
				valList.Append(this.album.MsId.ToString());
				valList.Append(", '");
				valList.Append(CleanDBString(this.album.Name));
				valList.Append("', '");
				valList.Append(CleanDBString(this.album.Hash));
				valList.Append("', '");
				valList.Append(CleanDBString(this.album.LocalName));
				valList.Append("'");
			}
			
			if(artist != null) {
				valList.Append(", ");
				valList.Append(this.artist.MsId.ToString());
				valList.Append(", '");
				valList.Append(CleanDBString(this.artist.Name));
				valList.Append("', '");
				valList.Append(CleanDBString(this.artist.Hash));
				valList.Append("', '");
				valList.Append(CleanDBString(this.artist.LocalName));
				valList.Append("'");
			}
			valList.Append(", '");
			valList.Append(CleanDBString(this.ClipURI));
			valList.Append("', ");
			valList.Append(this.playCount.ToString());
			valList.Append(", ");
			// Last played is stored as ticks; an unset value writes 0.
			valList.Append(this.lastPlayed.Ticks.ToString());
			valList.Append(", ");
			valList.Append(this.rating.ToString());

			return valList.ToString();
		}

		/// <summary>
		/// Overridden GenerateUpdateValueList method that returns a list of column & value combinations that will be used to update a record.
		/// </summary>
		/// <returns>a list of column & value combinations that will be used to update a record.</returns>
		public override String GenerateUpdateValueList() {
			StringBuilder valList = new StringBuilder(base.GenerateUpdateValueList());
			valList.Append(", ");
			
			valList.Append("local_name = '");
			valList.Append(CleanDBString(this.LocalName));
			valList.Append("'");
			if(file != null) { 
				valList.Append(", file_name = '");
				valList.Append(CleanDBString(this.file.Name)); 
				valList.Append("'");
			}
			if(album != null) {
				valList.Append(", album_ms_id = ");
				valList.Append(this.album.MsId.ToString());
				valList.Append(", album_name = '");
				valList.Append(CleanDBString(this.album.Name));
				valList.Append("', album_hash = '");
				valList.Append(CleanDBString(this.album.Hash));
				valList.Append("', album_local_name = '");
				valList.Append(CleanDBString(this.album.LocalName));
				valList.Append("'");
			}
			if(artist != null) {
				valList.Append(", artist_ms_id = ");
				valList.Append(this.artist.MsId.ToString());
				valList.Append(", artist_name = '");
				valList.Append(CleanDBString(this.artist.Name));
				valList.Append("', artist_hash = '");
				valList.Append(CleanDBString(this.artist.Hash));
				valList.Append("', artist_local_name = '");
				valList.Append(CleanDBString(this.artist.LocalName));
				valList.Append("'");
			}
			valList.Append(", clip_url = '");
			valList.Append(CleanDBString(this.ClipURI));
			valList.Append("', orig_play_count = ");
			valList.Append(this.playCount.ToString());
			valList.Append(", orig_last_played = ");
			valList.Append(this.lastPlayed.Ticks.ToString());
			valList.Append(", orig_rating = ");
			valList.Append(this.rating.ToString());
			
			return valList.ToString();
		}
		
		#endregion PERSIST METHODS
		
		/// <summary>
		/// Overridden CloneForDbLookup method that builds a 'clone' of this object with only the identifying fields of this object so it can be used
		/// for a more generic (key-free) database lookup.
		/// </summary>
		/// <returns>a clone object of this instance built for a database lookup</returns>
		public override MSItem CloneForDbLookup() {
			MSTrack clone = new MSTrack();
			// Reads File through the getter, creating an empty MSFile here when none exists; the
			// clone is looked up by file name.
			clone.File.Name = this.File.Name;
			
			base.CloneForDbLookup(clone);
			return clone;
		}
		
		public override string ToString() {
			// The getters never return null, so the outer checks are always true; only null names
			// become empty strings.
			string aName = (this.Artist != null ? (this.Artist.Name != null ? this.Artist.Name : "" ) : "");
			string alName = (this.Album != null ? (this.Album.Name != null ? this.Album.Name : "" ) : "");
	
			return aName + "|" + alName + "|" + base.ToString();
		}
		
		#endregion OVERRIDDEN METHODS
		
		#region DATABASE ACCESS

		#region GET

		/// <summary>
		/// Reads back the columns GenerateInsertColumnList writes. A null id column reads as -1.
		/// </summary>
		public override void BuildFromDataRow(DataRow row) {
			base.BuildFromDataRow(row);
			string albumId = NullSafeGetString(row["album_ms_id"]), artistId = NullSafeGetString(row["artist_ms_id"]);
			LocalName = NullSafeGetString(row["local_name"]);
			File.Name = NullSafeGetString(row["file_name"]);
			Album.MsId = (albumId.Length == 0 ? -1 : Convert.ToInt64(albumId));
			Album.Name = NullSafeGetString(row["album_name"]);
			Album.Hash = NullSafeGetString(row["album_hash"]);
			Album.LocalName = NullSafeGetString(row["album_local_name"]);
			Artist.MsId = (artistId.Length == 0 ? -1 : Convert.ToInt64(artistId));
			Artist.Name = NullSafeGetString(row["artist_name"]);
			Artist.Hash = NullSafeGetString(row["artist_hash"]);
			Artist.LocalName = NullSafeGetString(row["artist_local_name"]);
			ClipURI = NullSafeGetString(row["clip_url"]);
			playCount = Convert.ToInt32(row["orig_play_count"]);
			lastPlayed = new DateTime(Convert.ToInt64(row["orig_last_played"]));
			rating = Convert.ToInt32(row["orig_rating"]);
		}
		
		public override void Persist(DataBase db) {
			base.Persist(db);
		}
		
		public override DataBaseStatus Get(DataBase db) {
			MSLogger.debug("Entering MSTrack.Get for table [" + TableName + "]");
			String whereClause = "";
			// A file name takes precedence; otherwise artist and album ids are combined, for
			// example "album_ms_id = 7 AND artist_ms_id = 3".
			if(File.Name != null && File.Name != String.Empty) {
				whereClause = "file_name = '" + CleanDBString(File.Name) + "'";
			} else {
				if(artist != null && artist.MsId != -1) whereClause = "artist_ms_id = " + artist.MsId;
				// Filters album on album_ms_id.
				if(album != null && album.MsId != -1) whereClause = " album_ms_id = " + album.MsId + (hasContent(whereClause) ? (" AND " + whereClause) : "");
			}

			DataBaseStatus status = base.Get(db, whereClause);
			
			MSLogger.debug("Leaving MSTrack.Get for table [" + TableName + "]");
			return status;
		}
		
		#endregion GET

		
		#region PERSIST
		
		#region STATIC METHODS
		
		/// <summary>
		/// Used to insert a large number of tracks at the same time, and do it across a single transaction.
		/// Constraint violations on single inserts are ignored.
		/// </summary>
		public static void UnsafeInsertTracks(DataBase db, ArrayList tracks) {
			// Every insert runs in one transaction, under the write lock; any error other than code
			// 19 rolls the transaction back and leaves the loop.
			lock (persistLockObj) {
			MSItem.Persist(db, "BEGIN TRANSACTION");
			
			foreach (MSTrack track in tracks) { 
					long time = GetMillisSinceEpoch();	
					track.Created = time;
					track.Updated = time;
					String insertStatement = "insert into " + track.TableName + " (" + track.GenerateInsertColumnList() + ") values (" + track.GenerateInsertValueList() + ")";
					
					// There is currently a bug in SQLite surrounding the "insert and replace" method.
					// see http://www.sqlite.org/cvstrac/tktview?tn=2380,8
					// 
					// For the moment we're wrapping the insert call to ignore constraint violations.
					try {
			        	track.PrimaryKey = MSItem.Persist(db, insertStatement);
					} catch (SQLiteException e) {
						// SQLite code 19 is a constraint violation; that track is skipped and
						// keeps its old PrimaryKey.
						if(e.ErrorCode == SQLiteErrorCode.Constraint) continue;
						
						MSItem.Persist(db, "ROLLBACK TRANSACTION");
						throw e;
					}
				}
			
			MSItem.Persist(db, "END TRANSACTION");
			}
		}
		
		#endregion STATIC METHODS
		
		
		#endregion PERSIST
		#endregion DATABASE ACCESS
	}
}
