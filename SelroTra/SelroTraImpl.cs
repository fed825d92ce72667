using System;
using System.Data;
using WelriRia;
using SQLiteNET;
using System.Collections;
using System.Xml.XPath;
using System.Threading;
using BelleTra;

namespace SelroTra
{
	public class SelroTraImpl
	{
    public SQLiteNET.DataBase DataBase
    {
      get {
        return this.db;
      }
    }

    Thread updaterThread = null;
    Thread buildThread = null;
    SQLiteNET.DataBase db = null;

    /// <summary>
    /// This chains with id -1, so the id comes from the stored library info or, when the schema is
    /// new, from the server.
    /// </summary>
    public SelroTraImpl(string libraryFilePath, string userName, string password, string appId)
      : this(libraryFilePath, userName, password, appId, -1) {
    }

    public SelroTraImpl(string libraryFilePath, string userName, string password, string appId, long libraryMsId) {

      MSLogger.debug("Opening/Creating database");

      // build the full library
      try {

        db = BuildLibrary(libraryFilePath, userName, password, appId, libraryMsId);

        // Only a missing id (-1) is filled from the stored library info. An id passed in by the
        // caller takes precedence over the stored one.
        if (LibraryMsId == -1) {
          // check for a library id
          LibraryInfo libInfo = LibraryInfo.GetLibraryInfo(db);
          if (libInfo != null) {
            LibraryMsId = libInfo.MsId;
          }
        }

      } catch (SQLiteException ex) {
        string ret = "There was a problem opening the library file. ErrorCode ["
          + ex.ErrorCode +
          "]";
        MSLogger.error(ret, ex);
        // The original SQLiteException is logged but not attached to the thrown Exception.
        throw new Exception(ret);
      }


    }

    /// <summary>
    /// The database is opened and checked by the chained constructor before the updater thread
    /// starts.
    /// </summary>
    public SelroTraImpl(
      string libraryFilePath, string userName, string password, string appId,
      int millisToSleepBetweenUpdateRuns,
      bool runUpdaterOnce)
      : this(libraryFilePath, userName, password, appId) {
      startUpdateThread(libraryFilePath, userName, password, appId, millisToSleepBetweenUpdateRuns, runUpdaterOnce);
    }

    public static SQLiteNET.DataBase BuildLibrary(string filePath, string userName, string password, string appId, long libraryMsIdIn) {

      // This overwrites the shared id before the file is opened. When the short constructor passes
      // -1, the id stays -1 unless the stored library info or the server provides one.
      LibraryMsId = libraryMsIdIn;

      // open or create the database file
      DataBase db = null;
      try {

        db = new DataBase(filePath);

      } catch (SQLiteException ex) {

        string ret = "Failed to open database at [" + filePath + "]! ErrorCode [" + ex.ErrorCode + "]";
        MSLogger.error(ret, ex);
        throw new Exception(ret, ex);
      }

      //Throw exceptions above "up" to caller but close db
      //before throwing SQLiteExceptions to free file-resources until dtor is called

      MSItem.DataBaseFilePath = filePath; // sets it once in base static so all items can access it

      // if the tables to do not exist create them
      DataTable dataTable = null;
      // lockObj is static, so schema checks and creation are serialized across all instances, not
      // just this one.
      lock (lockObj) {
        try {

          // do a simple query to see if the schema exists
          MSItem.Select(db, MSL_TABLE_EXISTS_QUERY);
          MSLogger.debug("Simple query executed successfully. MSL tables:");
          // The query result is read from the handle's DataTable. It must be read before any other
          // Select or Persist runs on the same handle.
          dataTable = db.DataTable;
          foreach (DataRow row in dataTable.Rows) {
            MSLogger.debug("Name : " + row["Name"].ToString());
            MSLogger.debug("Type : " + row["Type"].ToString());
          }

        } catch (SQLiteException ex) {

          // close db b4 throwing up exceptions...
          if (db != null) {
            db.Close();
          }

          string ret = "There was a problem creating the library. ErrorCode ["
            + ex.ErrorCode +
            "]";
          MSLogger.error(ret, ex);
          throw new Exception(ret, ex);
        }

        // some db error but not an exception... really should not happen
        if (dataTable == null) {
          string ret = "This should never happen... dataTable was null";
          MSLogger.error(ret);
          throw new Exception(ret);
        }

        // No rows means a new or empty file. Tables, indexes and the single library info row are
        // created only in this branch.
        if (dataTable.Rows.Count == 0) {
          MSLogger.debug("Creating MSL Schema...");
          // table does not exist
          try {

            MSItem.Persist(db, CREATE_MSL_LIBRARYINFO_TABLE);

            MSItem.Persist(db, CREATE_MSL_OFFLINEPLAYED_TABLE);

            MSItem.Persist(db, CREATE_MSL_TRACK_TABLE);

            MSItem.Persist(db, CREATE_MSL_L_TAG_TRACK_USER_TABLE);
            string s = " CREATE  INDEX tag_updated on MSL_L_TAG_TRACK_USER(updated)";
            MSItem.Persist(db, s);
            s = " CREATE INDEX track_ms_id on MSL_L_TAG_TRACK_USER(track_ms_id);";
            MSItem.Persist(db, s);
            s = " CREATE  INDEX tag_name on MSL_L_TAG_TRACK_USER(tag_name);";
            MSItem.Persist(db, s);

            //unique index on file_name is more of a sanity-check
            s = "CREATE UNIQUE INDEX file_name on MSL_TRACK(file_name);";
            MSItem.Persist(db, s);
            s = "CREATE  INDEX ms_id on MSL_TRACK(ms_id);";
            MSItem.Persist(db, s);
            s = " CREATE  INDEX track_updated on MSL_TRACK(updated);";
            MSItem.Persist(db, s);
            s = " CREATE  INDEX artist_ms_id on MSL_TRACK(artist_ms_id);";
            MSItem.Persist(db, s);
            s = " CREATE  INDEX album_ms_id on MSL_TRACK(album_ms_id);";
            MSItem.Persist(db, s);
            s = " CREATE  INDEX hash on MSL_TRACK(hash);";
            MSItem.Persist(db, s);
            s = " CREATE  INDEX artist_hash on MSL_TRACK(artist_hash);";
            MSItem.Persist(db, s);
            s = " CREATE  INDEX album_hash on MSL_TRACK(album_hash);";
            MSItem.Persist(db, s);

            s = "CREATE  INDEX trackMsId on MSL_OFFLINEPLAYED(trackMsId);";
            MSItem.Persist(db, s);
            s = " CREATE  INDEX offline_track_updated on MSL_OFFLINEPLAYED(updated);";
            MSItem.Persist(db, s);

            // request a msId if it was not not provided
            if (SelroTraImpl.LibraryMsId == -1) {
              // The id is written straight into the shared static field through the out argument.
              // If the call fails, the field is reset to -1.
              ResponseStatus status = BelleTramunication.GetNewLibraryId(appId, userName, password, out LibraryMsId);
              if (!status.Equals(ResponseStatus.SUCCESS)) {
                SelroTraImpl.LibraryMsId = -1;
                MSLogger.warn("Unable to obtain a MS Library ID.  We won't be able to manage the library until this is done.");
              }
            }

            // Don't throw off error if this fails, we can always re-attempt to set lib ID when exchanging
            double now = WelriRia.MSItem.GetMillisSinceEpoch();
            string insLibInfoString =
              "insert into msl_libraryInfo " +
              "(pk_libraryInfo, created, updated, " +
              "msId, schemaVersion, " +
              "custom1, custom2, custom3) " +
              "values(null," + now + "," + now + "," +
              SelroTraImpl.LibraryMsId + "," + SelroTraImpl.SCHEMA_VERSION + "," +
              "null,null,null);";
            WelriRia.MSItem.Persist(db, insLibInfoString);


          } catch (SQLiteException ex) {

            string ret = "There was a problem during schema creation. ErrorCode ["
              + ex.ErrorCode +
              "]";
            MSLogger.error(ret, ex);
            
            // close db b4 throwing up exceptions...
            if (db != null) {
              db.Close();
            }
            throw new Exception(ret, ex);
          }

        }

        // Check we have the correct number of tables
        else if (dataTable.Rows.Count != SelroTraImpl.MSL_TABLE_COUNT) {
          string ret = "Library contained incorrect number of tables ["
            + dataTable.Rows.Count +
            "]";
          MSLogger.error(ret);
        }
      }

      return db;
    }

    /// <summary>
    /// Set the library ID
    /// </summary>
    /// <param name="db">database handle</param>
    /// <param name="id">id to set</param>
    public static void SetLibraryId(SQLiteNET.DataBase db, long id) {
      // The shared id changes even when no library info row exists. In that case nothing is
      // written to the database.
      LibraryMsId = id;

      // now try to set in the local database
      LibraryInfo libraryInfo = LibraryInfo.GetLibraryInfo(db);
      if (libraryInfo != null) {
        libraryInfo.MsId = id;
        MSLogger.info("Updating LibraryInfo with Library ID [" + libraryInfo.MsId + "]");

        // There is no where clause, so every row in msl_libraryinfo is updated. This relies on
        // schema creation having inserted exactly one row.
        string updateString =
          "update msl_libraryinfo " +
          "set updated=" + WelriRia.MSItem.GetMillisSinceEpoch() + ", " +
          "msId=" + libraryInfo.MsId;
        WelriRia.MSItem.Persist(db, updateString);
      }
    }


    public void startUpdateThread(string libraryFilePath, string userName, string password, string appId, int millisToSleepBetweenUpdateRuns, bool runUpdaterOnce) {

      // The lock order is lockObj first, then the stop lock inside stopUpdateThread or
      // stopBuildThread. destroy takes them in the same order.
      lock (lockObj) {
        if (updaterThread != null) {
          MSLogger.warn("Killing previously active Library Management thread");
          stopUpdateThread();
        }

        MSLogger.debug("Starting the library management thread");
        SelroTraUpdater msLibraryUpdaterRunnable = new SelroTraUpdater(libraryFilePath, userName, password, appId, millisToSleepBetweenUpdateRuns, runUpdaterOnce);
        // The updater copies the handlers present at this moment. Handlers added to
        // FinishedUpdating after the thread starts are never attached to this updater.
        if (FinishedUpdating != null) {
          msLibraryUpdaterRunnable.FinishedUpdating += FinishedUpdating;
        }
        updaterThread = new Thread(msLibraryUpdaterRunnable.Start);
        updaterThread.Start();
      }
    }

    public void stopUpdateThread() {
      lock (stopUpdateThreadLockObj) {
        if (updaterThread != null) {
          // The updater is interrupted and then joined, so this call blocks until that thread
          // exits. The build thread, by contrast, is aborted and not joined.
          updaterThread.Interrupt();
          MSLogger.debug("Waiting for Library updater thread to finish...");
          MSLogger.debug("(This should be quick, but the thread may be waiting to talk with OpenStrands server)");
          updaterThread.Join();
          updaterThread = null;
        }
      }
    }

    public void startBuildThreadiTunes(string libraryFilePath, string iTunesLibraryPath, string appId, string username, string password, bool rebuild) {

      lock (lockObj) {

        // Only one build thread is kept. Starting a build for either player stops any previous
        // build first.
        if (buildThread != null) {
          MSLogger.warn("Killing previously active Library build thread");
          stopBuildThread();
        }

        MSLogger.info("Starting the library build thread for iTunes");
        SelroTraBuilder msLibraryBuilderRunnable =
          new SelroTraBuilder(
            libraryFilePath, iTunesLibraryPath, appId, username, password,
            rebuild);
        msLibraryBuilderRunnable.CancelledBuilding += CancelledBuilding;
        msLibraryBuilderRunnable.FinishedBuilding += FinishedBuilding;
        msLibraryBuilderRunnable.NetworkFailure += NetworkFailure;
        buildThread = new Thread(msLibraryBuilderRunnable.GenerateLibrary_iTunes);
        buildThread.Start();
      }
    }

    public void startBuildThreadWMP(string libraryFilePath, string appId, string username, string password, bool rebuild) {

      lock (lockObj) {

        if (buildThread != null) {
          MSLogger.warn("Killing previously active Library build thread");
          stopBuildThread();
        }

        MSLogger.info("Starting the library build thread for WMP");
        // An empty path is passed because the WMP build does not read an iTunes library file.
        SelroTraBuilder msLibraryBuilderRunnable =
          new SelroTraBuilder(
            libraryFilePath, string.Empty, appId, username, password,
            rebuild);
        msLibraryBuilderRunnable.CancelledBuilding += CancelledBuilding;
        msLibraryBuilderRunnable.FinishedBuilding += FinishedBuilding;
        msLibraryBuilderRunnable.NetworkFailure += NetworkFailure;
        buildThread = new Thread(msLibraryBuilderRunnable.GenerateLibrary_WMP);
        buildThread.Start();
      }
    }

    public void stopBuildThread() {
      lock (stopBuildThreadLockObj) {
        if (buildThread != null) {
          // Abort is not followed by Join, so the aborted builder may still be running briefly
          // when a new build thread starts.
          buildThread.Abort();
          buildThread = null;
        }
      }
    }

    /// <summary>
    /// Both threads are stopped before the handle is closed, so neither thread is still using the
    /// database when it closes.
    /// </summary>
    public void destroy() {

      lock (lockObj) {

        stopUpdateThread();
        stopBuildThread();

        if (this.DataBase != null) {
          this.DataBase.Close();
        }

      }
    }

    public event CancelledBuilding CancelledBuilding;
    public event FinishedBuilding FinishedBuilding;
    public event FinishedUpdating FinishedUpdating;
    public event NetworkFailure NetworkFailure;
    
    /// <summary>
    /// Gets the number of unique tracks in the library
    /// </summary>
    /// <param name="dbHandle">handle to the SelteMex SQLite DB</param>
    /// <returns>The number of unique tracks in the library database</returns>
    public int GetTrackCount(DataBase dbHandle) {

      // build the where clause
      string whereClause = "select count(*) as totalRows from msl_track where valid=1";

      MSItem.Select(dbHandle, whereClause);

      int ret = 0;

      // An empty result leaves the count at 0. A row is converted through its string form, so a
      // stored "42" becomes 42.
      if (dbHandle.DataTable.Rows.Count > 0) {
        ret = Convert.ToInt32(MSItem.NullSafeGetString(dbHandle.DataTable.Rows[0]["totalRows"]));
      }

      return ret;
    }

    /// <summary>
    /// Gets the number of unique tracks in the library that are recognized
    /// </summary>
    /// <param name="dbHandle">handle to the SelteMex SQLite DB</param>
    /// <returns>The number of recognized tracks in the library database</returns>
    public int GetRecognizedTrackCount(DataBase dbHandle) {

      // build the where clause
      string whereClause = "select count(*) as totalRecognized from msl_track where valid=1 AND ms_id notnull AND ms_id < 1000000000";

      MSItem.Select(dbHandle, whereClause);

      int ret = 0;

      if (dbHandle.DataTable.Rows.Count > 0) {
        ret = Convert.ToInt32(MSItem.NullSafeGetString(dbHandle.DataTable.Rows[0]["totalRecognized"]));
      }

      return ret;
    }

    /// <summary>
    /// Gets data about the artists in the offline library.  The list is 
    /// returned alphabetized.
    /// </summary>
    /// <param name="substringToMatch">a substring of an artist's name to match against in the user's offline library</param>
    /// <param name="sortDescending">true so sort order is descending, false to make it ascending</param>
    /// <returns>An ArrayList of ArtistSummaryInfo objects.</returns>
    public ArrayList GetArtistSummaryInfo(string substringToMatch, bool sortDescending) {
      MSLogger.debug("Entering GetArtistSummaryInfo...");

      // build the where clause
      string searchHash = EscapeSqlLiteral(MSItem.GenerateHash(substringToMatch));
      string whereClause = "select distinct artist_ms_id, artist_name from msl_track where " +
        " valid=1 AND on_server=1 AND artist_ms_id < 1000000000 AND artist_hash like '%" + searchHash + "%' order by artist_name "
        + (sortDescending ? "DESC" : "ASC");

      // execute the query
      MSItem.Select(db, whereClause);
      DataTable dataTable = db.DataTable;
      ArrayList ret = new ArrayList(dataTable.Rows.Count);
      foreach (DataRow row in dataTable.Rows) {
        ArtistSummaryInfo artistSummaryInfo = new ArtistSummaryInfo(row);
        ret.Add(artistSummaryInfo);
      }
      MSLogger.debug("Leaving GetArtistSummaryInfo");
      return ret;
    }

    public ArrayList GetAlbumSummaryInfo(string substringToMatch, bool sortDescending) {
      MSLogger.debug("Entering GetAlbumSummaryInfo...");
      // build the where clause
      string searchHash = EscapeSqlLiteral(MSItem.GenerateHash(substringToMatch));
      // An album matches when either its own hash or its artist's hash contains the search hash.
      string whereClause = "select distinct album_ms_id, album_name, artist_ms_id, artist_name from msl_track where valid=1 AND on_server=1 AND album_ms_id < 1000000000" +
        " AND (album_hash like '%" + searchHash + "%' " +
        "      OR artist_hash like '%" + searchHash + "%' )" +
        "order by album_name " + (sortDescending ? "DESC" : "ASC");

      // execute the query
      MSItem.Select(db, whereClause);
      DataTable dataTable = db.DataTable;
      ArrayList ret = new ArrayList(dataTable.Rows.Count);
      foreach (DataRow row in dataTable.Rows) {
        AlbumSummaryInfo albumSummaryInfo = new AlbumSummaryInfo(row);
        ret.Add(albumSummaryInfo);
      }
      MSLogger.debug("Leaving GetAlbumSummaryInfo");
      return ret;
    }

    public ArrayList GetTrackSummaryInfo(string substringToMatch, bool sortDescending) {

      MSLogger.debug("Entering GetTrackSummaryInfo...");

      // build the where clause
      string searchHash = EscapeSqlLiteral(MSItem.GenerateHash(substringToMatch));
      // Unlike the artist and album searches, there is no limit on the id size here.
      string whereClause = "select pk_track, ms_id, name, album_ms_id, album_name, artist_ms_id, artist_name from msl_track where valid=1 AND " +
        "on_server=1 AND hash LIKE '%" + searchHash + "%' order by name " +
        (sortDescending ? "DESC" : "ASC");

      // execute the query
      MSItem.Select(db, whereClause);

      DataTable dataTable = db.DataTable;

      // get the rows
      ArrayList ret = new ArrayList(dataTable.Rows.Count);

      foreach (DataRow row in dataTable.Rows) {
        TrackSummaryInfo trackSummaryInfo = new TrackSummaryInfo(row);
        ret.Add(trackSummaryInfo);
      }

      MSLogger.debug("Leaving GetTrackSummaryInfo");
      return ret;
    }

    public ArrayList GetTrackNames(string substringToMatch, bool sortDescending) {
      return GenericGet("GetTrackNames", "msl_track", substringToMatch, sortDescending);
    }

        /// <summary>
        /// Unlike the summary searches, this ignores the valid and on_server flags. Every row with
        /// a matching hash is returned.
        /// </summary>
        private ArrayList GenericGet(string methodName, string tableName, string substringToMatch, bool sortDescending) {

      MSLogger.debug("Entering " + methodName + "...");

      // build the query string
      string selectString = "select name from " + tableName + " where hash like '%" + EscapeSqlLiteral(MSItem.GenerateHash(substringToMatch)) + "%' order by name " + (sortDescending ? "DESC" : "ASC");

      // execute the query
      MSItem.Select(db, selectString);

      DataTable dataTable = db.DataTable;

      // get the rows
      ArrayList ret = new ArrayList(dataTable.Rows.Count);

      foreach (DataRow row in dataTable.Rows) {
        // The cast assumes name is never null, since a DBNull value cannot be cast to string.
        ret.Add((string)row["name"]);
      }

      MSLogger.debug("Leaving " + methodName);
      return ret;
    }

    /// <summary>
    /// A null value is returned as null. Otherwise each single quote becomes two, which is how SQL
    /// escapes a quote inside a literal.
    /// </summary>
    private static string EscapeSqlLiteral(string value) {
      return value == null ? null : value.Replace("'", "''");
    }

    /// <summary>
    /// The cutoff is compared with the updated column in the same millisecond units that
    /// GetMillisSinceEpoch writes.
    /// </summary>
    public static void GetOldTrackIDs(DataBase db, long cutoff, out ArrayList trackIDs) {

      // create the list
      trackIDs = new ArrayList();

      // build the where clause
      string whereClause = "select * from msl_track where updated < "	+ (cutoff);

      MSItem.Select(db, whereClause);

	  for (int i=0; i<db.DataTable.Rows.Count; i++)
	  {
		MSTrack mst = new MSTrack(db.DataTable.Rows[i]);
		// Tracks with MsId -1 are left out, so only tracks that have an ms id are returned.
		if (mst.MsId != -1)
		  trackIDs.Add(mst.MsId);
	  }
    }

    /// <summary>
    /// Only tracks are removed. Tags that point to these tracks by track_ms_id stay in place.
    /// </summary>
    public static void DeleteOldRecords(DataBase db, long cutoff) {

      // build the where clause
      string whereClause = "delete from msl_track where updated < " + (cutoff);

      // delete the tracks that are out of date
      MSItem.Persist(db, whereClause);
    }

    /// <summary>
    /// Tracks and tags are flagged rather than deleted. This lets a rebuild mark present items
    /// valid again and then remove the rest with DeleteInvalidRecords.
    /// </summary>
    public static void InvalidateRecords(DataBase db) {

      // invalidate all the tracks
      string persistString = "update msl_track set valid=0, on_server=0";
      MSItem.Persist(db, persistString);

      // invalidate all the tags
      persistString = "update msl_l_tag_track_user set valid=0";
      MSItem.Persist(db, persistString);
    }

    public static void DeleteInvalidRecords(DataBase db) {

      // delete the tracks that are invalid
      string persistString = "delete from msl_track where valid=0";
      MSItem.Persist(db, persistString);

      // delete the tags that are invalid
      persistString = "delete from msl_l_tag_track_user where valid=0";
      MSItem.Persist(db, persistString);
    }

    /// <summary>
    /// Delete the user's library.
    /// </summary>
    /// <param name="db"></param>
    public static void DeleteUserLibrary(DataBase db) {

      // delete the tracks
      string deleteString = "delete from msl_track";
      MSItem.Persist(db, deleteString);

      // delete the tags
      deleteString = "delete from msl_l_tag_track_user";
      MSItem.Persist(db, deleteString);

      // offlineplayed
      deleteString = "delete from msl_offlineplayed";
      MSItem.Persist(db, deleteString);
    }

    /// <summary>
    /// Tags are matched on the track's ms id, not on pk_track.
    /// </summary>
    public static ArrayList GetTrackUserTags(DataBase db, long trackID) {

      ArrayList returnVal = new ArrayList();

      string selectString = "select * from MSL_L_TAG_TRACK_USER where track_ms_id=" + trackID;

      MSItem.Select(db, selectString);

      MSPersonalTag msPersonalTag;

      foreach (DataRow row in db.DataTable.Rows) {

        msPersonalTag = new MSPersonalTag();
        msPersonalTag.BuildFromDataRow(row);

        returnVal.Add(msPersonalTag);

      }

      return returnVal;
    }

    #region constants
    /// <summary>
    /// The tables present decide whether BuildLibrary creates the schema. Any row skips creation,
    /// and a row count other than MSL_TABLE_COUNT is only logged.
    /// </summary>
    public const string MSL_TABLE_EXISTS_QUERY = "SELECT * FROM SQLite_master WHERE type='table' OR type='view' AND name LIKE 'MSL_%' ORDER BY name";
    public const int SCHEMA_VERSION = 1;
    public const short MSL_TABLE_COUNT = 4;

    private static string CREATE_MSL_LIBRARYINFO_TABLE =
      "CREATE TABLE MSL_LIBRARYINFO " +
      "(pk_libraryInfo INTEGER PRIMARY KEY," +
      "created        INTEGER," +
      "updated        INTEGER," +
      "msId           INTEGER," +
      "schemaVersion  INTEGER," +
      "custom1        TEXT," +
      "custom2        TEXT," +
      "custom3        TEXT);";

    private static string CREATE_MSL_OFFLINEPLAYED_TABLE =
      "CREATE TABLE MSL_OFFLINEPLAYED " +
      "(pk_offlinePlayed INTEGER PRIMARY KEY," +
      "created          INTEGER," +
      "updated          INTEGER," +
      "trackMsId        INTEGER," +
      "trackName        TEXT," +
      "albumMsId        INTEGER," +
      "albumName        TEXT," +
      "artistMsId       INTEGER," +
      "artistName       TEXT," +
      "visibleFlag      INTEGER," +    // if false, these rows will not be sent to server but will be replaced by a track/0 entry
      "startTime        INTEGER," +      // time when playback of the track started
      "endTime          INTEGER," +      //time when playback of the track was stopped, completed, or skipped
      "skipFlag         INTEGER," +     // true if the user skipped to the next track without listening
      "shuffleFlag      INTEGER," +  // true if the user was in shuffle mode when the track was played
      "source           INTEGER," +       // where the track was played from (e.g. the track came from user's library, from the server playcount playlist, etc)
      "playlistName     TEXT," +//if 'source' is a playlist, playlist name is stored here
      "custom1          TEXT," +
      "custom2          TEXT," +
      "custom3          TEXT);";

    // columns for the MSL_TRACK Table
    private static string CREATE_MSL_TRACK_TABLE =
      "CREATE TABLE MSL_TRACK " +
      "(pk_track      INTEGER PRIMARY KEY," +
      "created        INTEGER," +
      "updated        INTEGER," +
      "valid          INTEGER," +
      "on_server      INTEGER," +
      "file_name      TEXT," +
      "ms_id          INTEGER," +
      "name           TEXT," +
      "hash           TEXT," +
      "local_name     TEXT," +
      "album_ms_id    INTEGER," +
      "album_name     TEXT," +
      "album_hash     TEXT," +
      "album_local_name     TEXT," +
      "artist_ms_id   INTEGER," +
      "artist_name    TEXT," +
      "artist_hash    TEXT," +
      "artist_local_name    TEXT," +
      "clip_url       TEXT," +
      "orig_play_count INTEGER," +
      "orig_last_played INTEGER," +
      "orig_rating    INTEGER," +
      "custom1        TEXT," +
      "custom2        TEXT," +
      "custom3        TEXT);";

    // columns for the MSLTagUserLibrary relation
    private static string CREATE_MSL_L_TAG_TRACK_USER_TABLE =
      "CREATE TABLE MSL_L_TAG_TRACK_USER " +
      "(pk_tag_track_user     INTEGER PRIMARY KEY," +
      "created               INTEGER," +
      "updated               INTEGER," +
      "valid                 INTEGER," +
      "tag_name              TEXT," +
      "track_ms_id           INTEGER," +
      "custom1               TEXT," +
      "custom2               TEXT," +
      "custom3               TEXT);";
    #endregion constants

    #region private variables
    private static object lockObj = new object();
    private static object stopUpdateThreadLockObj = new object();
    private static object stopBuildThreadLockObj = new object();
    #endregion private variables

    /// <summary>
    /// This is static, so every instance and every database handle share one library id. -1 means
    /// no id yet. The constructor, BuildLibrary and SetLibraryId all overwrite it.
    /// </summary>
    public static long LibraryMsId = -1;

    }
}
