/*
 * Wraps a SelroTraImpl library object and the local SQLite library file named by the DataManager,
 * giving callers track resolution, lookup, tag and count queries, and control over the build and
 * update threads. StartService must run first: it creates the library object, recreating the file
 * when its schema version is not 1, and hooks the library's build, update and network events. The
 * private handlers turn those events into this class's public events while keeping
 * DataManager.IsBuildingLibrary and LibId current. Most methods open a short-lived DataBase on
 * LibraryFile, while the count methods keep cached connections that StopService closes. Server
 * work goes through BelleTramunication with the DataManager's product string and credentials.
 */
using System;
using System.Collections;
using System.IO;
using SelroTra;
using SQLiteNET;
using WelriRia;
using BelleTra;
using System.Data;

namespace SelteMex 
{
        /// <summary>
        /// Most methods check the library field for null, so calls before StartService or after
        /// StopService fall back to empty results, 0 or no action. ClearLibraryTracks and
        /// ClearLibrary use the field without that check, so they need StartService to have run.
        /// </summary>
        public class LocalLibraryService : TrackService, TagService
        {
                /// <summary>
                /// These four events are raised only from the private handlers below, each with
                /// CommandStatus.SUCCESS, so subscribers tell outcomes apart by which event fired.
                /// </summary>
                public event CommandClient BuildCancelled;
                public event CommandClient PopulationDone;
                public event CommandClient ResolutionDone;
                public event CommandClient NetworkFailure;
                
                /// <summary>
                /// This settings object is shared with the rest of the program. This class reads it
                /// and also writes LibId and IsBuildingLibrary back, so other holders of the same
                /// DataManager see those changes.
                /// </summary>
                private DataManager myDataMan = null;
                private SelroTraImpl library = null;

                /// <summary>
                /// These connections are cached by the count methods. Each is opened lazily on its
                /// first use and stays open until StopService closes it and sets it to null.
                /// </summary>
                private DataBase db_FileCount = null;
                private DataBase db_TrackCount = null;
                private DataBase db_ResolvedTrackCount = null;
                private DataBase db_RecognizedTrackCount = null;

                /// <summary>
                /// Set when RebuildLibrary starts a rebuild, in milliseconds since the epoch as
                /// given by MSItem.GetMillisSinceEpoch.
                /// </summary>
                private long rebuildStartTime = 0;

                public LocalLibraryService (DataManager data) 
                {
                        myDataMan = data;
                }

                /// <summary>
                /// Creates the library object and returns true only when the local file had to be
                /// deleted and recreated because of a schema mismatch, telling the caller a full
                /// rebuild is needed.
                /// </summary>
                public bool StartService()
                {
                        bool rebuildLibrary = false;

                        // A LibId of -1 means no server library ID is known yet, so the
                        // constructor without an ID is used; otherwise the stored ID is passed on.
                        if (myDataMan.LibId == -1)
                        {
                                library = new SelroTraImpl(
                                                myDataMan.LibraryFile,
                                                myDataMan.UserName,
                                                myDataMan.Password,
                                                myDataMan.ProductString);
                        }
                        else
                        {
                                library = new SelroTraImpl(
                                                myDataMan.LibraryFile,
                                                myDataMan.UserName,
                                                myDataMan.Password,
                                                myDataMan.ProductString,
                                                myDataMan.LibId);
                        }

                        // The library's static LibraryMsId is read back after construction, so
                        // DataManager holds whatever ID the library settled on rather than the
                        // value passed in.
                        myDataMan.LibId = SelroTraImpl.LibraryMsId;

                        // A file without a LibraryInfo row keeps the default of 1 and is treated
                        // as current; only a stored version other than 1 triggers recreation.
                        int schemaVersion = 1;
                        DataBase db = new DataBase(myDataMan.LibraryFile);
                        LibraryInfo li = LibraryInfo.GetLibraryInfo(db);
                        if (li != null)
                        {
                                schemaVersion = li.SchemaVersion;
                        }
                        // The probe connection is closed before the file may be deleted below.
                        db.Close();
                        if (schemaVersion != 1)
                        {
                                // The old library object is destroyed and dropped first. The
                                // delete is then attempted with any exception swallowed, so a
                                // fresh library object is still created with the LibId just read
                                // back.
                                library.destroy();
                                library = null;
                                try {
                                        File.Delete(myDataMan.LibraryFile);
                                } catch (Exception) { }
                                library = new SelroTraImpl(
                                        myDataMan.LibraryFile,
                                        myDataMan.UserName,
                                        myDataMan.Password,
                                        myDataMan.ProductString,
                                        myDataMan.LibId);
                                rebuildLibrary = true;
                        }

                        // Handlers are attached only after any recreation, so they bind to the
                        // library object that stays in use.
                        library.CancelledBuilding +=
                                new CancelledBuilding(library_CancelledBuilding);
                        library.FinishedBuilding +=
                                new FinishedBuilding(library_FinishedBuilding);
                        library.FinishedUpdating +=
                                new FinishedUpdating(library_FinishedUpdating);
                        library.NetworkFailure +=
                                new NetworkFailure(library_NetworkFailure);

                        return rebuildLibrary;
                }

                /// <summary>
                /// Destroys the library and closes every cached count connection, nulling each one
                /// so that a later StartService and count call start fresh.
                /// </summary>
                public void StopService()
                {
                        if (library != null)
                        {
                                library.destroy();
                                library = null;
                        }
                        if (db_FileCount != null)
                        {
                                db_FileCount.Close();
                                db_FileCount = null;
                        }
                        if (db_ResolvedTrackCount != null)
                        {
                                db_ResolvedTrackCount.Close();
                                db_ResolvedTrackCount = null;
                        }
                        if (db_RecognizedTrackCount != null)
                        {
                                db_RecognizedTrackCount.Close();
                                db_RecognizedTrackCount = null;
                        }
                        if (db_TrackCount != null)
                        {
                                db_TrackCount.Close();
                                db_TrackCount = null;
                        }
                }

                /// <summary>
                /// Ensures the library file carries a server library ID. The stored MsId is used
                /// when present; otherwise a new ID is requested and written to the file only if
                /// the server answers SUCCESS. LibId receives the resulting value in every case,
                /// and it is -1 when no library object exists.
                /// </summary>
                public void GetValidLibraryId()
                {
                        long libraryId = -1;
                        if (library != null)
                        {
                                DataBase db = new DataBase(myDataMan.LibraryFile);
                                LibraryInfo li = LibraryInfo.GetLibraryInfo(db);
                                if (li != null)
                                {
                                        libraryId = li.MsId;
                                }
                                // A value of -1 here covers both a missing LibraryInfo row and a
                                // stored ID of -1.
                                if (libraryId == -1)
                                {
                                        ResponseStatus response =
                                                BelleTramunication.GetNewLibraryId(myDataMan.ProductString,
                                                                                  myDataMan.UserName,
                                                                                  myDataMan.Password,
                                                                                  out libraryId);
                                        if (response == ResponseStatus.SUCCESS)
                                        {
                                                SelroTraImpl.SetLibraryId(db, libraryId);
                                        }
                                }
                                db.Close();
                        }
                        myDataMan.LibId = libraryId;
                }

                /// <summary>
                /// Removes all tracks and tag links, both on the server and locally, while keeping
                /// the library ID. Build and update threads are stopped first so neither is running
                /// during the deletes.
                /// </summary>
                public void ClearLibraryTracks()
                {
                        library.stopBuildThread();
                        library.stopUpdateThread();
                        BelleTramunication.ClearLibrary(myDataMan.ProductString,
                                                              myDataMan.UserName,
                                                              myDataMan.Password,
                                                              myDataMan.LibId);
                        DataBase db = new DataBase(myDataMan.LibraryFile);
                        // Tracks and tag-to-track links are deleted together, so no tag row is
                        // left pointing at a deleted track.
                        string sSql = "delete from msl_track";
                        MSItem.Persist(db, sSql);
                        sSql = "delete from msl_l_tag_track_user";
                        MSItem.Persist(db, sSql);
                        db.Close();
                }

                /// <summary>
                /// Starts a build thread for the configured player without clearing anything first,
                /// passing false as the last argument where RebuildLibraryRequest passes true. The
                /// update thread is stopped beforehand. IsBuildingLibrary is set here and later
                /// cleared by the finished, cancelled or network-failure handler. Player types
                /// other than WMP and iTunes start no thread.
                /// </summary>
                public void PopulateLibrary()
                {
                        if (library != null)
                        {
                                library.stopUpdateThread();
                                myDataMan.IsBuildingLibrary = true;
                                switch (myDataMan.Player)
                                {
                                        case PlayerType.WMP:
                                                library.startBuildThreadWMP(
                                                                myDataMan.LibraryFile, 
                                                                myDataMan.ProductString,
                                                                myDataMan.UserName,
                                                                myDataMan.Password,
                                                                false);
                                                break;
                                        case PlayerType.ITUNES:
                                                library.startBuildThreadiTunes(myDataMan.LibraryFile,
                                                                               MSUtility.GetiTunesLibraryFilePath(),
                                                                               myDataMan.ProductString,
                                                                               myDataMan.UserName,
                                                                               myDataMan.Password,
                                                                               false);
                                                break;
                                }
                        }
                }

                /// <summary>
                /// Starts a RebuildLibraryRequest with no client and returns it so the caller can
                /// abort it. Returns null when StartService has not run. The request itself decides
                /// from resuming whether existing records are cleared first.
                /// </summary>
                public Abortable RebuildLibrary(bool resuming) {

                        if (library != null) {

                                library.stopUpdateThread();
                                myDataMan.IsBuildingLibrary = true;

                                rebuildStartTime = MSItem.GetMillisSinceEpoch();

                                Command command = new RebuildLibraryRequest(
                                                null,
                                                resuming,
                                                library,
                                                myDataMan);
                                command.Start();
                                return command;
                        }                        
                        return null;
                }
                
                /// <summary>
                /// Stops only the build thread. IsBuildingLibrary is cleared later, by
                /// library_CancelledBuilding, if the library raises CancelledBuilding.
                /// </summary>
                public void StopBuild()
                {
                        if (library != null)
                        {
                                library.stopBuildThread();
                        }
                }

                /// <summary>
                /// Starts the update thread with 0 and true as its last two arguments. When the
                /// library raises FinishedUpdating, library_FinishedUpdating refreshes LibId and
                /// raises ResolutionDone.
                /// </summary>
                public void UpdateLibrary()
                {
                        if (library != null)
                        {
                                library.startUpdateThread(
                                                myDataMan.LibraryFile,
                                                myDataMan.UserName,
                                                myDataMan.Password,
                                                myDataMan.ProductString,
                                                0,
                                                true);
                        }
                }

                /// <summary>
                /// Returns 0 until StartService has created the library.
                /// </summary>
                public int GetTrackCount()
                {
                        if (library != null)
                        {
                                if (db_TrackCount == null)
                                {
                                        db_TrackCount = new DataBase(myDataMan.LibraryFile);
                                }
                                // The connection stays cached between calls, so locking on it
                                // keeps two callers from querying through it at the same time.
                                lock(db_TrackCount)
                                {
                                        return library.GetTrackCount(db_TrackCount);
                                }
                        }
                        else
                        {
                                return 0;
                        }
                }

                /// <summary>
                /// Uses the same lazy, locked connection pattern as GetTrackCount, on its own
                /// cached connection, so the two counts never share one.
                /// </summary>
                public int GetRecognizedTrackCount()
                {
                        if (library != null)
                        {
                                if (db_RecognizedTrackCount == null)
                                {
                                        db_RecognizedTrackCount = new DataBase(myDataMan.LibraryFile);
                                }
                                lock (db_RecognizedTrackCount)
                                {
                                        return library.GetRecognizedTrackCount(db_RecognizedTrackCount);
                                }
                        }
                        else
                        {
                                return 0;
                        }
                }

                /// <summary>
                /// Clears the server library under the old credentials and deletes the local user
                /// library data. It then requests a new library ID under the current DataManager
                /// credentials.
                /// </summary>
                public void ClearLibrary(string oldUsername, string oldPassword)
                {
                        library.stopBuildThread();
                        library.stopUpdateThread();

                        BelleTramunication.ClearLibrary(
                                        myDataMan.ProductString,
                                        oldUsername, // use old username
                                        oldPassword, // use old password
                                        myDataMan.LibId);

                        DataBase db = new DataBase(myDataMan.LibraryFile);

                        SelroTraImpl.DeleteUserLibrary(db);

                        long libId = -1; 
                        // On any status other than SUCCESS, -1 is stored both in the file and in
                        // DataManager. This is the same value that StartService and
                        // GetValidLibraryId treat as meaning no ID is known.
                        ResponseStatus status =
                                BelleTramunication.GetNewLibraryId(
                                                myDataMan.ProductString,
                                                myDataMan.UserName,
                                                myDataMan.Password,
                                                out libId);
                        if (status != ResponseStatus.SUCCESS)
                        {
                                libId = -1;
                        }
                        SelroTraImpl.SetLibraryId(
                                        db,
                                        libId);
                        myDataMan.LibId = libId;
                        db.Close();
                }
                
                /// <summary>
                /// Wraps one track in a list so it goes through the same local-first path as
                /// ResolveTracks. Results are written into the passed track object itself.
                /// </summary>
                public void ResolveTrack(MSTrack track)
                {
                        ArrayList tracks = new ArrayList();
                        tracks.Add(track);
                        ResolveTracks(tracks);
                }

                /// <summary>
                /// For each track, tries the local library first and asks the server only when no
                /// usable local record exists. Server-resolved tracks played from the library or a
                /// playlist are also added to the server library and stored locally. Without a
                /// library object db stays null, so every track goes straight to the server and
                /// nothing is stored.
                /// </summary>
                public void ResolveTracks(ArrayList tracks)
                {
                        DataBase db = null;

                        if (library != null)
                        {
                                db = new DataBase(myDataMan.LibraryFile);
                        }
                        
                        foreach (MSTrack track in tracks)
                        {
                                if (db != null)
                                {
                                        // Records are matched by file name. A record is reused
                                        // only when it exists (primary key not -1), has a server
                                        // ID, and that ID is not an orphan ID. In that case its
                                        // server fields are copied into the passed track and no
                                        // network call is made.
                                        MSTrack libtrack = new MSTrack(db, track.File.Name);
                                        if (libtrack.PrimaryKey != -1 &&
                                                        libtrack.MsId != -1 &&
                                                        !MSItem.isOrphanMsId(libtrack.MsId))
                                        {
                                                CopyTrackData(track, libtrack, false);
                                                continue;
                                        }
                                }

                                // The response variable is reused below for the add call, so only
                                // this first result gates the steps that follow.
                                ResponseStatus response =
                                        BelleTramunication.ResolveTrack(
                                                        myDataMan.ProductString,
                                                        myDataMan.UserName,
                                                        myDataMan.Password,
                                                        track);
                                if (response == ResponseStatus.SUCCESS)
                                {
                                        if (track is MSPlayedTrack)
                                        {
                                                if (((MSPlayedTrack) track).Source == PlaySource.LIBRARY ||
                                                                ((MSPlayedTrack) track).Source == PlaySource.PLAYLIST)
                                                {
                                                        // Skipped while a build is running and when no local
                                                        // database is open.
                                                        if (!myDataMan.IsBuildingLibrary && db != null)
                                                        {
                                                                // A track whose artist and album names are both
                                                                // empty is resolved but neither added to the server
                                                                // library nor stored locally. One non-empty name is
                                                                // enough: an empty artist with album "X" is still
                                                                // stored.
                                                                if (!(track.Artist.Name == string.Empty &&
                                                                      track.Album.Name == string.Empty))
                                                                {
                                                                        response =
                                                                                BelleTramunication.AddTrackWithPlaysToLibrary(
                                                                                                myDataMan.ProductString, 
                                                                                                myDataMan.UserName,
                                                                                                myDataMan.Password,
                                                                                                myDataMan.LibId,
                                                                                                track);
                                                                        // The local record is stored even when the add
                                                                        // fails, and OnServer records whether the server
                                                                        // accepted it.
                                                                        MSTrack libTrack = CreateLibraryTrack((MSPlayedTrack) track);
                                                                        libTrack.Valid = true;
                                                                        libTrack.OnServer = (response == ResponseStatus.SUCCESS);
                                                                        // Another resolution of the same file (the track's
                                                                        // info and the playlist's are asked for at once) may
                                                                        // have stored it meanwhile: that constraint violation
                                                                        // (code 19) is skipped, as in the build.
                                                                        try {
                                                                                libTrack.Persist(db);
                                                                        } catch (SQLiteException e) {
                                                                                if (e.ErrorCode != SQLiteErrorCode.Constraint)
                                                                                        throw;
                                                                        }
                                                                }
                                                        }
                                                }
                                        }
                                }
                        }

                        if (db != null)
                        {
                                db.Close();
                        }
                }

                /// <summary>
                /// Returns null unless exactly one track came back. That requires a library object,
                /// an ID other than -1, and a valid local record with that server ID.
                /// </summary>
                public void LookupTrack(long trackID, out MSTrack track)
                {
                        ArrayList trackIDs = new ArrayList();
                        trackIDs.Add(trackID);
                        ArrayList tracks;
                        LookupTracks(trackIDs, out tracks);
                        if (tracks.Count == 1)
                        {
                                track = (MSTrack) tracks[0];
                        }
                        else
                        {
                                track = null;
                        }
                }

                /// <summary>
                /// Builds fresh MSTrack objects from local records looked up by server ID. IDs that
                /// are -1 or have no valid local record are left out, so the result can be shorter
                /// than the input and positions need not line up. A null input, or a missing
                /// library object, yields an empty list.
                /// </summary>
                public void LookupTracks(ArrayList trackIDs, out ArrayList tracks)
                {
                        if (trackIDs == null)
                        {
                                tracks = new ArrayList();
                                return;                                
                        }
                        tracks = new ArrayList(trackIDs.Count);

                        DataBase db = null;
                        if (library != null)
                        {
                                db = new DataBase(myDataMan.LibraryFile);
                        }
                        
                        if (db != null)
                        {
                                MSTrack source, dest;

                                foreach (long trackID in trackIDs)
                                {
                                        if (trackID != -1)
                                        {
                                                // CopyTrackData copies from its second argument into
                                                // its first. The record loaded into dest therefore
                                                // fills the new object held in source, which is what
                                                // the caller receives. Passing true also copies the
                                                // local names and the file name.
                                                source = new MSTrack(false);
                                                dest = new MSTrack();
                                                dest.MsId = trackID;
                                                dest.Get(db);
                                                if (dest.Valid && dest.PrimaryKey != -1)
                                                {
                                                        CopyTrackData(source, dest, true);
                                                        tracks.Add(source);
                                                }
                                        }
                                }
                                db.Close();
                        }
                }

                /// <summary>
                /// Fetches the user's own tags for a track from the server and gives each one a
                /// detail URL built from its name. When the track is in the local library, its
                /// stored tags are replaced with this set. After a failed call, a non-null list is
                /// returned without URLs or storage, and a null list becomes an empty one.
                /// </summary>
                public ArrayList GetTrackPersonalTags(long trackID)
                {

                        ArrayList tags;
                        ResponseStatus response =
                                BelleTramunication.LookupPersonalTrackTags(
                                                myDataMan.ProductString,
                                                myDataMan.UserName,
                                                myDataMan.Password,
                                                trackID,
                                                out tags);
                        if (response == ResponseStatus.SUCCESS && tags != null)
                        {
                                foreach (MSPersonalTag tag in tags)
                                {
                                        // Spaces in the tag name become '+', so "hip hop" gives
                                        // DetailTagUrl + "hip+hop".
                                        tag.ContentURI =
                                                myDataMan.URLs.DetailTagUrl +
                                                        tag.Name.Replace(' ','+');
                                }

                                DataBase db = new DataBase(myDataMan.LibraryFile);

                                MSTrack track = new MSTrack();
                                track.MsId = trackID;
                                track.Get(db);
                                // Tags are stored only for tracks known locally; otherwise they
                                // are just returned.
                                if (track.PrimaryKey != -1)
                                {
                                        // Taken before any tag is saved, so every tag persisted in
                                        // the loop has an Updated value of at least this time. The
                                        // delete below therefore removes only this track's older
                                        // rows, the ones not written in this call.
                                        long millisecs = MSItem.GetMillisSinceEpoch();
                                        foreach (MSPersonalTag tag in tags)
                                        {
                                                tag.Valid = true;
                                                tag.ContentURI =
                                                        myDataMan.URLs.DetailTagUrl +
                                                                tag.Name.Replace(' ','+');
                                                tag.Track_MsId = track.MsId;
                                                tag.Updated =
                                                        MSItem.GetMillisSinceEpoch();
                                                tag.Persist(db);
                                        }

                                        string sql =
                                                "delete from msl_l_tag_track_user where track_ms_id=" +
                                                        track.MsId +
                                                        " and updated < " + millisecs;
                                        MSItem.Persist(db, sql);
                                }
                                db.Close();
                        }
                        else if (tags == null)
                        {
                                tags = new ArrayList();
                        }
                        return tags;
                }
                
                /// <summary>
                /// Community tags need only the product string, not user credentials. The call's
                /// status is not checked, and a null list is returned as an empty one.
                /// </summary>
                public ArrayList GetTrackCommunityTags(long trackID)
                {
                        ArrayList tags;
                        BelleTramunication.LookupCommunityTrackTags(
                                        myDataMan.ProductString,
                                        trackID,
                                        out tags);
                        if (tags == null)
                        {
                                tags = new ArrayList();
                        }
                        return tags;
                }

                /// <summary>
                /// Counts the valid tag links for each tag name and scales each count to a Strength
                /// from 0 to 4, relative to the most used tag. Results are sorted by tag name.
                /// </summary>
                public ArrayList GetLibraryPersonalTags()
                {
                        DataBase db = new DataBase(myDataMan.LibraryFile);
                        string sql = "select tag_name, count(*) as frequency " +
                                "from MSL_L_TAG_TRACK_USER where valid=1 " +
                                "group by tag_name order by tag_name ASC";
                        MSItem.Select(db, sql);

                        // A grouped count(*) is at least 1, so maxFrequency is nonzero whenever a
                        // row exists. With no rows, the second loop never runs, so nothing divides
                        // by zero.
                        int maxFrequency = 0;
                        foreach (DataRow row in db.DataTable.Rows)
                        {
                                int frequency = Convert.ToInt32(row["frequency"]);
                                if (frequency > maxFrequency)
                                {
                                        maxFrequency = frequency;
                                }
                        }

                        ArrayList tags = new ArrayList(db.DataTable.Rows.Count);
                        foreach (DataRow row in db.DataTable.Rows)
                        {
                                MSPersonalTag tag = new MSPersonalTag();
                                tag.Name = (string) row["tag_name"];
                                int frequency = Convert.ToInt32(row["frequency"]);
                                // The cast truncates. With maxFrequency 8, a count of 8 gives 4, a
                                // count of 3 gives 1.5, truncated to 1, and a count of 1 gives
                                // 0.5, truncated to 0, so rarely used tags can get strength 0.
                                tag.Strength = (int) (4.0 * ((double) frequency / (double) maxFrequency));
                                tags.Add(tag);
                        }

                        db.Close();
                        
                        return tags;
                }
                
                /// <summary>
                /// Returns tracks tagged with tagName, newest tag first, up to maxTracks. IDs are
                /// collected here and turned into tracks by LookupTracks, which drops IDs without a
                /// valid local record, so fewer than maxTracks may come back even when more rows
                /// exist.
                /// </summary>
                public ArrayList GetLibraryTracksForPersonalTag(
                                string tagName,
                                int maxTracks)
                {

                        DataBase db = new DataBase(myDataMan.LibraryFile);
                        string sql = "select track_ms_id " +
                                "from MSL_L_TAG_TRACK_USER where valid=1 and tag_name='" +
                                MSItem.CleanDBString(tagName) + "' order by updated DESC";
                        MSItem.Select(db, sql);

                        ArrayList trackIDs = new ArrayList(db.DataTable.Rows.Count);
                        foreach (DataRow row in db.DataTable.Rows)
                        {
                                // Checked before adding, so a maxTracks of 0 or less collects no
                                // IDs and gives an empty result.
                                if (trackIDs.Count >= maxTracks)
                                {
                                        break;
                                }

                                // A null or empty ID becomes -1, which LookupTracks skips.
                                string trackIDString =
                                        MSItem.NullSafeGetString(row["track_ms_id"]);
                                long trackID = (trackIDString.Length == 0 ?
                                                        -1 :
                                                        Convert.ToInt64(trackIDString));
                                trackIDs.Add(trackID);
                        }
                        
                        ArrayList tracks;
                        // LookupTracks opens its own connection while this one is still open; this
                        // one is closed only afterwards.
                        LookupTracks(trackIDs, out tracks);

                        db.Close();
                        
                        return tracks;
                }

                /// <summary>
                /// Each handler updates DataManager before raising its event, so subscribers
                /// already see the new IsBuildingLibrary or LibId value. The null check skips
                /// raising when nobody has subscribed.
                /// </summary>
                private void library_CancelledBuilding() {
                        myDataMan.IsBuildingLibrary = false;
                        if (BuildCancelled != null) {
                                BuildCancelled(CommandStatus.SUCCESS);
                        }
                }
                
                private void library_FinishedBuilding() {
                        myDataMan.IsBuildingLibrary = false;
                        if (PopulationDone != null) {
                                PopulationDone(CommandStatus.SUCCESS);
                        }
                }

                /// <summary>
                /// Does not touch IsBuildingLibrary; it only refreshes LibId from the library's
                /// static LibraryMsId.
                /// </summary>
                private void library_FinishedUpdating()
                {
                        myDataMan.LibId = SelroTraImpl.LibraryMsId;
                        if (ResolutionDone != null) {
                                ResolutionDone(CommandStatus.SUCCESS);
                        }
                }
                
                /// <summary>
                /// The failure is signalled by which event fires; the status passed is SUCCESS, as
                /// in the other handlers.
                /// </summary>
                private void library_NetworkFailure() {
                        myDataMan.IsBuildingLibrary = false;
                        if (NetworkFailure != null) {
                                NetworkFailure(CommandStatus.SUCCESS);
                        }
                }                
                
                /// <summary>
                /// Copies server-side identity from source into dest. That covers the album and
                /// artist IDs and URIs, creating dest's album or artist when missing, and the
                /// track's clip URI, content URI, ID and names. Local names and the file name are
                /// copied only when copyLocalNames is true. Nothing happens if either argument is
                /// null.
                /// </summary>
                private void CopyTrackData(MSTrack dest, MSTrack source, bool copyLocalNames)
                {

                        if (dest != null && source != null)
                        {
                                if (source.Album != null) {

                                        if (dest.Album == null) {
                                                dest.Album = new MSAlbum();
                                        }
                                        dest.Album.ContentURI = source.Album.ContentURI;
                                        dest.Album.MsId = source.Album.MsId;
                                }

                                if (source.Artist != null) {

                                        if (dest.Artist == null) {
                                                dest.Artist = new MSArtist();
                                        }
                                        dest.Artist.ContentURI = source.Artist.ContentURI;
                                        dest.Artist.MsId = source.Artist.MsId;
                                }

                                dest.ClipURI = source.ClipURI;
                                dest.ContentURI = source.ContentURI;
                                dest.MsId = source.MsId;
                                dest.Name = source.Name;
                                dest.Album.Name = source.Album.Name;
                                dest.Artist.Name = source.Artist.Name;
                                if (copyLocalNames)
                                {
                                        dest.LocalName = source.LocalName;
                                        dest.Album.LocalName = source.Album.LocalName;
                                        dest.Artist.LocalName = source.Artist.LocalName;
                                        dest.File.Name = source.File.Name;
                                }
                        }
                }

                /// <summary>
                /// Builds a new library track from a played track by copying file, track, album,
                /// artist and genre fields into freshly created objects, so the result holds no
                /// object of t's.
                /// </summary>
                private MSTrack CreateLibraryTrack(MSPlayedTrack t)
                {
                        MSTrack title = new MSTrack();
                        title.File = new MSFile();
                        title.Genre = new MSGenre();
                        title.Artist = new MSArtist();
                        title.Artist.Genre = new MSGenre();
                        title.Album = new MSAlbum();
                        title.Album.Genre = new MSGenre();

                        title.File.Name = t.File.Name;
                        title.File.Kind = t.File.Kind;
                        title.File.Size = t.File.Size;
                        title.File.TotalTime = t.File.TotalTime;
                        title.Name = t.Name;
                        title.LocalName = t.LocalName;
                        // The track's Hash is set to its name and the artist's Hash to the
                        // artist's name, while the album keeps t's own Hash.
                        title.Hash = t.Name;
                        title.Composer = t.Composer;
                        title.Language = t.Language;
                        title.Mood = t.Mood;
                        title.Producer = t.Producer;
                        title.Rating = t.Rating;
                        title.TrackNumber = t.TrackNumber;
                        title.Writer = t.Writer;
                        title.Year = t.Year;
                        title.MsId = t.MsId;
                        title.ContentURI = t.ContentURI;
                        title.ClipURI = t.ClipURI;

                        title.Album.Name = t.Album.Name;
                        title.Album.LocalName = t.Album.LocalName;
                        title.Album.Hash = t.Album.Hash;
                        title.Album.DiscNumber = t.Album.DiscNumber;
                        title.Album.DiscCount = t.Album.DiscCount;
                        title.Album.TrackCount = t.Album.TrackCount;
                        title.Album.Compilation = t.Album.Compilation;
                        title.Album.Producer = t.Album.Producer;
                        title.Album.Year = t.Album.Year;
                        title.Album.MsId = t.Album.MsId;
                        title.Album.ContentURI = t.Album.ContentURI;

                        title.Artist.Name = t.Artist.Name;
                        title.Artist.LocalName = t.Artist.LocalName;
                        title.Artist.Hash = t.Artist.Name;
                        title.Artist.MsId = t.Artist.MsId;
                        title.Artist.ContentURI = t.Artist.ContentURI;

                        title.Genre.Name = t.Genre.Name;

                        // The genre objects created above for album and artist are replaced by the
                        // track's genre object, so all three share one genre. The album also
                        // points at the track's artist object, so a change to that genre or artist
                        // shows through every reference.
                        title.Album.Genre = title.Genre;
                        title.Artist.Genre = title.Genre;
                        title.Album.Artist = title.Artist;

                        return title;
                }
              
        }        
}
