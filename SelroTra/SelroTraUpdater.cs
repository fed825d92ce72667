/*
 * Runs a loop, serialized across instances, that keeps a local SQLite track library in step with a
 * remote library server. Start takes a class-wide lock and opens two handles on the same database
 * file. It waits until the library has a server id, then sends unresolved or stale tracks to be
 * resolved in blocks of at most 20 and adds them to the server library. It writes the results back
 * through the second handle and stamps the library info row. The id lands in
 * SelroTraImpl.LibraryMsId, which every later server call reads, and the loop repeats after a
 * sleep unless runOnce is set.
 */
using System;
using System.Collections;
using BelleTra;
using WelriRia;
using SQLiteNET;
using System.Threading;

namespace SelroTra
{
	internal class SelroTraUpdater
	{
		public SelroTraUpdater(String libraryFilePath, String userName, String password, String appId, Int32 millisToSleepBetweenUpdateRuns, Boolean runOnce)
		{
			this.libraryFilePath = libraryFilePath;
			this.userName = userName;
			this.password = password;
			this.appId = appId;
			this.millisToSleepBetweenUpdateRuns = millisToSleepBetweenUpdateRuns;
			this.runOnce = runOnce;
		}
		
		/// <summary>
		/// Block size for the resolve and add-to-library requests, so each request carries at most
		/// this many tracks.
		/// </summary>
		private const Int32 MAX_TRACKS_TO_RESOLVE = 20;
		
		/// <summary>
		/// Static, so all instances share one lock and a second Start blocks until the first one
		/// returns.
		/// </summary>
		private static Object lockObj = new Object();
		
		/// <summary>
		/// Raised once at the end of Start, whether the loop ended through runOnce, an interrupt or
		/// an exception.
		/// </summary>
		public event FinishedUpdating FinishedUpdating;
		
		private String userName = null;
		private String password = null;
		private String appId = null;
		private String libraryFilePath = null;
		/// <summary>
		/// Also used as the retry wait while no library id exists, where it is raised to at least
		/// 60000 ms.
		/// </summary>
		private Int32 millisToSleepBetweenUpdateRuns = 0;
		private Boolean runOnce = false;

		public void Start()
		{
		    lock (lockObj)
		    {
		        // db holds the result set being walked while modDb takes every write, so
		        // persisting a track does not replace the rows still being iterated.
		        DataBase db = null;
		        DataBase modDb = null;

		        LibraryInfo libraryInfo = null;

		        try
		        {
		            do
		            {
		                MSLogger.debug("Starting the Library Management Update loop");

		                try
		                {
		                    // Update our Libary Data from OpenStrands
		                    MSLogger.debug("SelroTraUpdater#Start: Initializing handles to database");

		                    try
		                    {
		                        db = new DataBase(libraryFilePath);
		                        modDb = new DataBase(libraryFilePath);
		                    }
		                    catch (SQLiteException db_exception)
		                    {
		                        String message = "Failed to open database at [" + libraryFilePath + "]! ErrorCode [" + db_exception.ErrorCode + "]";
		                        MSLogger.error(message, db_exception);
		                        // Rethrown as a plain Exception so it passes the inner
		                        // SQLiteException catch and reaches the outer catch, which ends
		                        // the thread instead of retrying.
		                        throw new Exception(message, db_exception);
		                    }

		                    // Blocks until the library row has an id other than -1, which can take
		                    // minutes.
		                    libraryInfo = GetLibraryWithValidMsId(modDb, millisToSleepBetweenUpdateRuns);

		                    // Published statically because AddTracksToLibrary here and in
		                    // AddTracksToServer read it from there.
		                    SelroTraImpl.LibraryMsId = libraryInfo.MsId;

		                    Thread.Sleep(0);

		                    // Now get all Items that need resolved on the TrackServer
		                    // and add them to the Collection
		                    MSLogger.debug("Identifying Items that need resolved");

		                    // Picks tracks with no id, plus tracks whose id is at or above the
		                    // orphan threshold and whose last update is at or before the stale
		                    // threshold, so orphans are retried once stale.
		                    String sql = "select * from msl_track where ms_id isnull or (ms_id >= " + MSItem.ORPHAN_THRESHOLD +
		                                 " and updated <= " + MSItem.getStaleThreshold() + ")";

		                    MSTrack.Select(db, sql);

		                    ArrayList tracksToResolve = new ArrayList(MAX_TRACKS_TO_RESOLVE);

		                    for (Int32 i = 0; i < db.DataTable.Rows.Count; i++)
		                    {
		                        // Pauses 10 ms per row, so 1000 rows add about 10 seconds to a
		                        // pass.
		                        Thread.Sleep(10);

		                        MSTrack track = new MSTrack(db.DataTable.Rows[i]);

		                        // Blank tracks are not queued. The continue skips them unless this
		                        // is the last row and a partial block is waiting; then control
		                        // falls through to flush it. Example: rows 0–24 with only row 24
		                        // blank send 20 at row 19, then the 4 queued from rows 20–23 at
		                        // row 24.
		                        if (track.Artist.isBlank() && track.Album.isBlank())
		                        {
		                            MSLogger.debug("Skipping Track with Primary key [" + track.PrimaryKey + "]: album and artist are blank");
		                            if (i + 1 != db.DataTable.Rows.Count || tracksToResolve.Count == 0) continue;
		                        }
		                        else tracksToResolve.Add(track);

		                        // only submit a block of tracks at a time...
		                        if (tracksToResolve.Count < MAX_TRACKS_TO_RESOLVE && i + 1 != db.DataTable.Rows.Count) continue;

		                        ResponseStatus result = BelleTramunication.ResolveTracks(appId, userName, password, tracksToResolve);

		                        if (result == ResponseStatus.SUCCESS)
		                        {
		                            MSLogger.debug("Successfully resolved a block of Tracks");

		                            MSLogger.debug("Adding tracks to this library on server");
		                            // Ids are read from the tracks after the resolve call, as the
		                            // server library expects resolved ids.
		                            ArrayList trackIds = new ArrayList(tracksToResolve.Count);
		                            foreach (MSTrack trackIn in tracksToResolve)
		                            {
		                                trackIds.Add(trackIn.MsId);
		                            }

		                            result = BelleTramunication.AddTracksToLibrary(appId, userName, password, SelroTraImpl.LibraryMsId, trackIds);

		                            // If the add fails, the tracks are persisted with OnServer
		                            // false, and AddTracksToServer below selects on on_server=0 to
		                            // try them again.
		                            Boolean tracksWereAdded = result == ResponseStatus.SUCCESS;

		                            // Now update the Id and unknown values
		                            MSLogger.debug("Updating MsIds for Tracks in database");
		                            foreach (MSTrack trackOut in tracksToResolve)
		                            {
		                                try
		                                {
		                                    trackOut.OnServer = tracksWereAdded;

		                                    // Only orphan-range ids get a fresh Updated stamp, so
		                                    // the staleness test in the select above counts from
		                                    // this attempt.
		                                    if (MSTrack.isOrphanMsId(trackOut.MsId))
		                                    {
		                                        trackOut.Updated = MSTrack.GetMillisSinceEpoch();
		                                    }

		                                    trackOut.Persist(modDb);
		                                }
		                                catch (Exception e)
		                                {
		                                    // A failure on one track is logged and the remaining
		                                    // tracks in the block are still persisted.
		                                    MSLogger.error("Exception recieved while attempting to persist a MusicItem for Track [" + trackOut.LocalName + "] pk [" + trackOut.PrimaryKey + "]", e);
		                                }
		                            }
		                        }
		                        else MSLogger.debug("Unable to resolve block of tracks, so we'll have to get them on the next run. OpenStrands response status code [" + result + "]");

		                        // Cleared after each request, successful or not; unresolved tracks
		                        // come back through the next pass's select.
		                        tracksToResolve.Clear();
		                    }

		                    // Second sweep adds every valid track that has an id but is not on the
		                    // server, including those whose add failed above.
		                    AddTracksToServer(modDb);

		                    // When we are done call update the libary table...
		                    MSLogger.debug("Done updating for timestamp [" + libraryInfo.Updated + "]... " + "Updating timestamp on LibrayInfo");

		                    // No where clause, so every row of msl_libraryinfo receives the
		                    // timestamp.
		                    String sqlStatement = "update msl_libraryinfo set updated=" + MSItem.GetMillisSinceEpoch();

		                    MSItem.Persist(modDb, sqlStatement);
		                }
		                catch (SQLiteException e)
		                {
		                    // SQLite errors inside a pass are logged and the loop goes on to the
		                    // next pass; any other exception escapes to the outer catch and ends
		                    // the loop.
		                    MSLogger.error("Recieved SQLiteException in LibraryUpdater loop.  Not exiting, but fyi...", e);
		                }
		                finally
		                {
		                    // Make sure we close the databases
		                    if (modDb != null) modDb.Close();
		                    if (db != null) db.Close();
		                }

		                // With runOnce the loop ends after one pass without sleeping.
		                if (runOnce) break;

		                // An interrupt during this sleep throws ThreadInterruptedException, which
		                // is handled below as an orderly shutdown.
		                Thread.Sleep(millisToSleepBetweenUpdateRuns);
		            } while (!runOnce);
		        }
		        catch (ThreadInterruptedException tie)
		        {
		            MSLogger.info("Recieved ThreadInterruptedException [" + tie.Message + "]... exiting");
		        }
		        catch (Exception e)
		        {
		            MSLogger.error("Unexpected Exception thrown from within Library Updater thread... Shutting Down", e);
		        }
		        finally
		        {
		            if (modDb != null) modDb.Close();
		            if (db != null) db.Close();
		        }

		        // The event is null when nothing has subscribed.
		        if (FinishedUpdating != null)
		        {
		            FinishedUpdating();
		        }
		        MSLogger.info("Library Management Thread is exiting");
		    }
		}

		/// <summary>
		/// Loads the library info row and, while its MsId is -1, sleeps and asks the server for a
		/// new id. A failed request or a -1 reply just loops again. A real id is written to msId
		/// together with updated, and the row is reloaded so the returned object matches the
		/// database. It returns only once an id other than -1 is held.
		/// </summary>
		private LibraryInfo GetLibraryWithValidMsId(DataBase db, Int32 millisToSleepBetweenChecks)
		{
            MSLogger.debug("Obtaining Library MsId from database");

			LibraryInfo libraryInfo = LibraryInfo.GetLibraryInfo(db);

			ResponseStatus rs = ResponseStatus.OFFLINE;

			while (libraryInfo.MsId == -1L)
			{
				MSLogger.debug("...We don't have a valid library id, sleeping before checking again");
				// A 5000 ms setting waits 60000 ms; a 120000 ms setting waits 120000 ms.
				Thread.Sleep(Math.Max(millisToSleepBetweenChecks, 60000));

                MSLogger.debug("Asking OpenStrands for a library ID...");

				Int64 id;

				rs = BelleTramunication.GetNewLibraryId(appId, userName, password, out id);

				if (rs == ResponseStatus.SUCCESS)
				{
					libraryInfo.MsId = id;

                    MSLogger.debug("OpenStrands response was [" + libraryInfo.MsId + "]");

					if (libraryInfo.MsId != -1L)
					{
						MSLogger.info("Updating LibraryInfo with Library ID [" + libraryInfo.MsId + "]");
						
						String setMsIdSql = "update msl_libraryinfo set "
                            + "updated=" + MSItem.GetMillisSinceEpoch() + ", "
						    + "msId=" + libraryInfo.MsId;

                        MSItem.Persist(db, setMsIdSql);

						libraryInfo = LibraryInfo.GetLibraryInfo(db);
					}
				}
			}

			MSLogger.debug("LibraryMsId set to [" + libraryInfo.MsId + "]");

			return libraryInfo;
		}

		/// <summary>
		/// Synchronize our local library to the subscriber servers library...
		/// </summary>
		private void AddTracksToServer(DataBase db)
		{
			// Get all Tracks that are ready (have an msId but not an onServerId)
			String getAllReadyTracksSql = "select * from msl_track where ms_id notnull AND valid=1 AND on_server=0";

			// Sends every ready track to the server library in blocks of at most 20 and marks each
			// block OnServer only when its request succeeds.
			MSTrack.Select(db, getAllReadyTracksSql);

			ArrayList tracksToAdd = new ArrayList(MAX_TRACKS_TO_RESOLVE);

			// Read every row first, as persisting through db replaces its DataTable
			ArrayList readyTracks = new ArrayList(db.DataTable.Rows.Count);
			for (Int32 r = 0; r < db.DataTable.Rows.Count; r++) readyTracks.Add(new MSTrack(db.DataTable.Rows[r]));

			// For each track
			for (Int32 i = 0; i < readyTracks.Count; i++)
			{
				MSTrack track = (MSTrack)readyTracks[i];

				if (track == null) continue;

				tracksToAdd.Add(track);

				// Flushes when 20 are queued or at the last row, so 41 ready tracks go out as 20,
				// 20 and 1.
				if (i == readyTracks.Count - 1 || tracksToAdd.Count >= MAX_TRACKS_TO_RESOLVE)
				{
					// Track contains an msid but not an on-server msid, so
					ArrayList trackIds = new ArrayList(tracksToAdd.Count);
					foreach (MSTrack trackOut in tracksToAdd)
					{
						trackIds.Add(trackOut.MsId);
					}

					ResponseStatus response = BelleTramunication.AddTracksToLibrary(appId, userName, password, SelroTraImpl.LibraryMsId, trackIds);

					// On failure nothing is persisted, so those rows still match the select on the
					// next pass.
					if (response == ResponseStatus.SUCCESS)
					{
						foreach (MSTrack trackOut in tracksToAdd)
						{
                            trackOut.OnServer = true;

						    trackOut.Persist(db);
						}
					}

					tracksToAdd.Clear();
				}
			}
		}

		/// <summary>
		/// Fetches the server's track ids and reads the local ids in ascending order, then
		/// merge-walks both sorted lists. Server-only ids are queued for deletion and client-only
		/// ids for adding, and matching ids advance both cursors. Each list goes out in one request
		/// rather than in blocks of 20.
		/// </summary>
		private void SynchronizeClientAndServerLibrary(DataBase db)
		{
			// Get tracks from the library on OpenStrands
			ArrayList serverTracks = new ArrayList();

			ResponseStatus result = BelleTramunication.GetLibraryTracks(appId, userName, password, SelroTraImpl.LibraryMsId, out serverTracks);

			if (ResponseStatus.SUCCESS == result)
			{
				// Sorted so both sides ascend; the local side is ordered by the SQL. Example:
				// server [3,5,7], client [5,6] deletes 3, matches 5, adds 6, then deletes the
				// leftover 7.
				serverTracks.Sort();

				// Get tracks from our database
				String getClientTracksSql = "select ms_id from msl_track where ms_id notnull order by ms_id";

				MSTrack.Select(db, getClientTracksSql);

				// Start to assemble the lists
				ArrayList tracks_to_delete = new ArrayList(42);
				ArrayList tracks_to_add = new ArrayList(42);

				Int32 serverTracksIndex = 0;
				Int32 clientTracksIndex = 0;

				// Scan over both sorted lists at once
				while (clientTracksIndex < db.DataTable.Rows.Count && serverTracksIndex < serverTracks.Count)
				{
					// Get the current IDs
					Int64 client_id = Convert.ToInt64(MSTrack.NullSafeGetString(db.DataTable.Rows[clientTracksIndex]["ms_id"]));
					Int64 server_id = Convert.ToInt64(serverTracks[serverTracksIndex]);

					// The library on OpenStrands has something our database doesn't, so remove it there
					if (server_id < client_id)
					{
						tracks_to_delete.Add(server_id);
						serverTracksIndex++;
					}
					else if (server_id > client_id)
					{ // Our database has something the library on OpenStrands doesn't
						tracks_to_add.Add(client_id);
						clientTracksIndex++;
					}
					else
					{ // They're equal, so advance both cursors (even if there aren't only one...)
						// Steps past every duplicate of the matched id on both sides; each break
						// stops its cursor at the end of its list.
						Int64 id_i_have = client_id;

						while (server_id == id_i_have)
						{
							serverTracksIndex++;

							if (serverTracksIndex >= serverTracks.Count) break;

							server_id = Convert.ToInt64(serverTracks[serverTracksIndex]);
						}

						while (client_id == id_i_have)
						{
							clientTracksIndex++;

							if (clientTracksIndex >= db.DataTable.Rows.Count) break;

							client_id = Convert.ToInt64(MSTrack.NullSafeGetString(db.DataTable.Rows[clientTracksIndex]["ms_id"]));
						}
					}
				}

				// Now, the loop breaks out when either list is at its end, but we need to handle
				// the situation where the other one isn't at its end.

				// Our database is at its end
				if (clientTracksIndex >= db.DataTable.Rows.Count)
				{
					// The rest of the library on OpenStrands is not in our database
					while (serverTracksIndex < serverTracks.Count)
					{
						tracks_to_delete.Add(Convert.ToInt64(serverTracks[serverTracksIndex]));
						serverTracksIndex++;
					}
				}
				else
				{ // the library on OpenStrands is at its end
					// The rest of our database is not in the library on OpenStrands
					while (clientTracksIndex < db.DataTable.Rows.Count)
					{
						tracks_to_add.Add(Convert.ToInt64(MSTrack.NullSafeGetString(db.DataTable.Rows[clientTracksIndex]["ms_id"])));
						clientTracksIndex++;
					}
				}

				// Delete the tracks that need deleting
				if (tracks_to_delete.Count > 0)
				{
					BelleTramunication.DeleteTracksFromLibrary(appId, userName, password, SelroTraImpl.LibraryMsId, tracks_to_delete);
				}

				// Add the tracks that need adding
				if (tracks_to_add.Count > 0)
				{
					BelleTramunication.AddTracksToLibrary(appId, userName, password, SelroTraImpl.LibraryMsId, tracks_to_add);
				}
			}
			else MSLogger.warn("Unable to retrieve contents of user library from OpenStrands");
		}
	}
}
