using System;
using System.IO;
using System.Collections;
using Microsoft.MediaPlayer.Interop;
using System.Xml;
using SQLiteNET;
using WelriRia;
using BelleTra;

namespace SelroTra
{
	/// <summary>
	/// An main class used to build a Library.DB database file.
	/// 
	/// This class is different from other classes in the SelteMex
	/// library in that no database connection is maintained.  If, while
	/// building the library, an event occurs that requires us to modify
	/// the layout of the database file, the class must create a new database
	/// file, rebuild its schema according to the new layout, and build the
	/// library into the new database file.  If the database connection were
	/// maintained, the class would have to close it each time before changing
	/// the schema, which would 'unfix' each MSItem that was fixed.
	/// </summary>
	public class SelroTraBuilder
	{
		private const int MIN_TRACKS_TO_RESOLVE    = 10;
		private const int MAX_TRACKS_TO_RESOLVE    = 100;
		private const double BLOCK_INCREASE_THRESHOLD = 0.60; // Given some amount of time, a block less than 60% full doesn't qualify for the block size increasing.
		private const int BLOCK_INCREASE_INCREMENT = 20;
		private const int MAX_TRIES = 3;

		private string libraryFilePath = string.Empty;
		private string iTunesLibraryPath = string.Empty;
		private string appId    = string.Empty;
		private string username = string.Empty;
		private string password = string.Empty;
		private bool   rebuild  = false;
		private int    blockSize = MAX_TRACKS_TO_RESOLVE;

		private ArrayList newTracks     = new ArrayList(MAX_TRACKS_TO_RESOLVE);
		private ArrayList oldTracks     = new ArrayList(MAX_TRACKS_TO_RESOLVE);

		public event CancelledBuilding CancelledBuilding;
		public event FinishedBuilding FinishedBuilding;
		public event NetworkFailure NetworkFailure;
		
		public SelroTraBuilder(string libraryFilePath, string iTunesLibraryPath, 
										string appId, string username, string password, bool rebuild)
		{
			this.libraryFilePath = libraryFilePath;
			this.iTunesLibraryPath = iTunesLibraryPath;
			this.appId = appId;
			this.username = username;
			this.password = password;
			this.rebuild = rebuild;
		}

		/// <summary>
		/// Populate a Track object from an IWMPMedia object.  WMP allows us to directly
		/// read all of these fields directly from a file on the disk.  iTunes only allows
		/// reading from iTunes's cache file.
		/// </summary>
		/// <param name="track"></param>
		/// <param name="media"></param>
		public static void PopulateTrackFromMedia(MSTrack track, IWMPMedia media)
		{
			track.File     = new MSFile();
			track.Genre    = new MSGenre();
			track.Artist   = new MSArtist();
			track.Artist.Genre = new MSGenre();
			track.Album    = new MSAlbum();
			track.Album.Genre = new MSGenre();

			track.File.Name = media.sourceURL;
			track.File.Kind = media.getItemInfo("FileType");
			string temp = media.getItemInfo("FileSize");
			if (MSItem.hasContent(temp))
				track.File.Size = Convert.ToInt64(temp);

			temp = media.getItemInfo("Duration");
			if (MSItem.hasContent(temp))
				track.File.TotalTime = (long)(double.Parse(temp) * 1000);

            	track.Name       = media.name;
			if (track.Name == null)
				track.Name = string.Empty;
			track.LocalName = track.Name;
			// The hash starts out equal to the name and is reset to the name again after
			// resolving.
			track.Hash = track.Name;

			track.Language = media.getItemInfo("WM/Language");
			track.Mood = media.getItemInfo("WM/Mood");
			track.Producer = media.getItemInfo("WM/Publisher");

			temp = media.getItemInfo("UserRating");
			if (MSItem.hasContent(temp))
			{
			    int rating = Convert.ToInt32(temp);
			    switch (rating)
			    {
			        // The media player stores ratings as 0, 1, 25, 50, 75 and 99; each maps to a
			        // step of 20 on a 0..100 scale, so one star (1) becomes 20 and five stars (99)
			        // become 100.
			        case 0:
			            track.Rating = 0;
			            break;
			        case 1:
			            track.Rating = 20;
			            break;
			        case 25:
			            track.Rating = 40;
			            break;
			        case 50:
			            track.Rating = 60;
			            break;
			        case 75:
			            track.Rating = 80;
			            break;
			        case 99:
			            track.Rating = 100;
			            break;
			        default:
			            // Values not in the table above are kept as they are when they fall in
			            // 0..MAX_TRACKS_TO_RESOLVE, which is 100, the same top as the 0..100
			            // rating scale used here.
			            if (0 <= rating && rating <= SelroTraBuilder.MAX_TRACKS_TO_RESOLVE)
			            {
			                track.Rating = rating;
			            }
			            break;
			    }
			}

			temp = media.getItemInfo("WM/TrackNumber");
			if (MSItem.hasContent(temp))
				track.TrackNumber = int.Parse(temp);

			track.Writer = media.getItemInfo("WM/Writer");

			temp = media.getItemInfo("ReleaseDate");
			if (MSItem.hasContent(temp))
			{
			    DateTime date = DateTime.Parse(temp);
			    track.Year = date.Year;
			}

			temp = media.getItemInfo("WM/AlbumTitle");
			if (MSItem.hasContent(temp))
			{
				track.Album.Name       = temp;
				track.Album.Hash       = temp;
				track.Album.LocalName  = temp;
				track.Album.Producer   = track.Producer;
				track.Album.Year       = track.Year;
			}

			// first try to get artist from Artist tag, then try AlbumArtist tag
			temp = media.getItemInfo("Artist");
			// Artist falls back to the album artist only when the Artist tag is empty.
			if (!MSItem.hasContent(temp))
				temp = media.getItemInfo("WM/AlbumArtist");
			if (MSItem.hasContent(temp))
			{
				track.Artist.Name      = temp;
				track.Artist.Hash      = temp;
				track.Artist.LocalName = temp;
			}

			temp = media.getItemInfo("WM/Genre");
			if (MSItem.hasContent(temp))
			{
				track.Genre.Name = temp;
			}

			string playCount = media.getItemInfo("PlayCount");
			if (playCount != null && !playCount.Equals(string.Empty))
				track.PlayCount = Convert.ToInt32(playCount);

			string temp2 = media.getItemInfo("UserLastPlayedTime");
			if (temp2 != null && !temp2.Equals(string.Empty))
				track.LastPlayed = MSUtility.ConvertFromGMT(DateTime.Parse(temp2));

			// associate genre with artist and album
			track.Album.Genre = track.Genre;
			track.Artist.Genre = track.Genre;

			// associate album with artist
			track.Album.Artist = track.Artist;
		}

		/// <summary>
		/// Add a track to the library's db file. First, if we're rebuilding the library,
		/// validate the track with the server if it needs validation. Second, take the
		/// track and add it to the track list if the db operation succeeded. If the track
		/// list is the appropriate size, process the track list and empty it.
		/// </summary>
		/// <param name="track">A MSTrack object</param>
		private void HandleTrack(DataBase db, MSTrack track)
		{
			// We'll only add tracks to the database file if it contains
			// useful information for our service
			bool trackInvalid = track.Artist.LocalName == string.Empty &&
				track.Album.LocalName == string.Empty;

			// A track with neither artist nor album is dropped before it is queued or stored.
			if (trackInvalid)
				return;

			bool validationReqd;
			if (rebuild)
				validationReqd = HandleTrackRebuild(db, track);
			else {
				// Without a rebuild, a primary key of -1 marks a track not yet in the database;
				// only those are queued.
				bool trackIsNew = track.PrimaryKey == -1;
				validationReqd = trackIsNew;
			}

			// We're not adding it to the database file if we don't need the server
			// to assign it a MsId.
			if (!validationReqd)
				return;
				
			// now queue it to be resolved
			newTracks.Add(track);
			// Resolving happens in blocks; blockSize changes with server response time, so the
			// trigger point moves during a build.
			if (newTracks.Count >= blockSize) {
				ProcessTrackBlock(db);
			}
		}

		/// <summary>
		/// Check to see if the track already exists in the SelteMex DB. If it does,
		/// we assume all its associated items (artist, album, tags, and genre) are valid.
		/// If the track's MsId is -1, we need to query the server to get a MsId for it. If
		/// we queried the server the last time we synchronized, we need to do it again.
		/// If the track was in the database from a previous sync, it needs to be added
		/// to the unchangedTracks list to recieve recommendations the next time we upload tracks.
		/// </summary>
		/// <param name="track">A track to be rebuilt</param>
		/// <returns>true if the track needs to be validated with the server</returns>
		private bool HandleTrackRebuild(DataBase db, MSTrack track)
		{
			// first try to look up the track...
			MSTrack trackInDB = new MSTrack(db, track.File.Name);
				
			// ... and pull the primary key and ms id for our input sample used in
			// checking the invariants below.
			track.PrimaryKey = trackInDB.PrimaryKey;
			// Copying the stored key and MsId here lets the checks below, and later persistence,
			// work on the existing row.
			track.MsId = trackInDB.MsId;

			// this track entry is valid and has an entry on the server,
			// so we know its a oktrack to add without resolving.
			if (trackInDB.Valid && trackInDB.OnServer) {
				return false;
			}
			// either this track is new,
			else if (track.MsId == -1) {
				return true;
			} 
			// or one of the attributes on the input track isn't the same as the one in the DB,
			// meaning its a new version and we'll need to re-resolve it for its MsId
			else if (track.LocalName != trackInDB.LocalName ||  
				track.Album.LocalName != trackInDB.Album.LocalName ||  
				track.Artist.LocalName != trackInDB.Artist.LocalName)	{
				return true;
			}
			// or it is stale... we need to resolve it again as well
			else if (trackInDB.Updated < MSItem.getStaleThreshold())
			{
				// orphans always get re-resolved
				if (MSItem.isOrphanMsId(track.MsId))
				{
					return true;
				}

				// since the fuzzy string logger changes the name, album, and artist names if they
				// get processed, we need to check to see if they were processed... if so
				// we'll need to re-resolve.
				if (trackInDB.LocalName != trackInDB.Name ||  
					trackInDB.Album.LocalName != trackInDB.Album.Name ||  
					trackInDB.Artist.LocalName != trackInDB.Artist.Name)	{
					return true;
				}
			}

			// if we made it this far, the track is valid and it has already been added
			// to the library, so just query the personal tags and add it to an
			// array list. We can do a bulk recommendation request for those tracks
			// which need recommendations at the end of this function.
			oldTracks.Add(track);

			// Unchanged tracks are flushed in blocks of the same current blockSize as new ones.
			if (oldTracks.Count >= blockSize) {
				ProcessUnchangedTrackBlock(db, oldTracks);
			}

			return false;

		}

		/// <summary>
		/// This method queries the server to check the MsId of the tracks list passed
		/// as a parameter, and populates the tracks' MsId and OnServer fields. If
		/// the request times out, and if the number of tracks is greater than the
		/// minimum request size and greater than the global block size, we cut the
		/// tracks list in half and send the request again.
		/// </summary>
		/// <param name="tracks">list of tracks to resolve</param>
		/// <returns>true id the request was successful; false if it failed</returns>
		private bool ResolveTracks(ArrayList tracks)
		{
			// ok, this is some freaky stack stuff here.  We may call
			// ourselves from this routine when a timeout occurs, so
			// our nice little global tracking of when we started
			// our operation when things timed out locally in the
			// routine needs to be stored on the stack... so we have
			// a parameterized version that requests to increase the
			// block size be soft.
			return ResolveTracks(tracks, true);
		}

		private bool ResolveTracks(ArrayList tracks, bool allowBlockSizeIncrease)
		{
			// Start time for the operation
			DateTime start = DateTime.Now; 

			ResponseStatus resolveStatus = BelleTra.ResponseStatus.ERROR;

			resolveStatus = BelleTra.BelleTramunication.ResolveTracks(
				this.appId, this.username, this.password, tracks);

			DateTime finish = DateTime.Now;

			// Upon successful request...
			if (resolveStatus == ResponseStatus.SUCCESS)
			{
				// Attempt to increase the block size if possible...
				if (blockSize < MAX_TRACKS_TO_RESOLVE)
				{
					TimeSpan timeSpan = finish - start;
					if (allowBlockSizeIncrease &&
						(timeSpan.TotalMilliseconds / (BLOCK_INCREASE_INCREMENT * 1000)) < BLOCK_INCREASE_THRESHOLD)
					{
						blockSize = Math.Min(blockSize + SelroTraBuilder.BLOCK_INCREASE_INCREMENT,
							SelroTraBuilder.MAX_TRACKS_TO_RESOLVE);

						MSLogger.info("Increasing block size to " + blockSize);
					}
				}

				// we're done...
				return true;
			}
			// network unavailable, client error
			else if (resolveStatus == ResponseStatus.OFFLINE ||
				resolveStatus == ResponseStatus.ERROR)
			{
				return false;
			}
			// Timeout... cut the block size in half recursively until either success or failure
			else if (resolveStatus == ResponseStatus.TIMEOUT 
				&& blockSize > MIN_TRACKS_TO_RESOLVE)
			{
				// Halving never goes below MIN_TRACKS_TO_RESOLVE, so 100 becomes 50, then 25, then
				// 12, then 10; once blockSize is 10 a timeout no longer enters this branch and
				// falls through to the retry loop below.
				blockSize = Math.Max(blockSize / 2, MIN_TRACKS_TO_RESOLVE);
				MSLogger.warn("Resolve request timed out. Decreasing block size to " + blockSize);

				// Each recursive call may shrink blockSize again, so the split point is read after
				// the decrease. Example: 100 tracks with blockSize cut to 50 gives halves of 50
				// and 50.
				if (tracks.Count > blockSize) 
				{
					// create two lists - one for the first half and one for the
					// second, and resolve them separately
					ArrayList firstHalf = new ArrayList(blockSize);
					for (int i = 0; i < blockSize; i++)
						firstHalf.Add(tracks[i]);

					int remaining = tracks.Count - blockSize;
					ArrayList secondHalf = new ArrayList(remaining);
					for (int i = blockSize; i < tracks.Count; i++)
						secondHalf.Add(tracks[i]);

					// one failed... so out test routine failed... but big surprise... we're still
					// going to try and resolve the remainder before we throw out a failed response.
					bool firstResult = ResolveTracks(firstHalf, false);
					bool secondResult = ResolveTracks(secondHalf, false);

					return firstResult? secondResult: false;
				}
				// couldn't cut the list in half (it was already small enough, so just try again.
				else
				{
					// Here the list already fits in the new block size, so the same list is resent
					// once with growth disabled; further timeouts keep shrinking blockSize until
					// it reaches the minimum.
					return ResolveTracks(tracks, false);
				}
			}
			// just try again
			else
			{
				// The first pass of this loop resends the same request, so a failing call here is
				// made up to MAX_TRIES times on top of the first attempt above; the warning is
				// logged only from the second pass on.
				int numTries = 0;
				while (resolveStatus != ResponseStatus.SUCCESS && numTries < SelroTraBuilder.MAX_TRIES)
				{
					if (numTries > 0)
						MSLogger.warn("Problem resolving track block. Trying again.");
					numTries++;
					resolveStatus = BelleTra.BelleTramunication.ResolveTracks(this.appId, this.username, this.password, tracks);
				}
			}

			return (resolveStatus == ResponseStatus.SUCCESS);
		}

		private ResponseStatus AddTracksToLibrary(ArrayList tracks)
		{		
			ResponseStatus addStatus = ResponseStatus.ERROR;
			int numTries = 0;
			while (addStatus != ResponseStatus.SUCCESS && numTries < MAX_TRIES)
			{
				if (numTries > 0)
					MSLogger.warn("Problem synchronizing track block. Trying again.");
				numTries++;
				addStatus = BelleTra.BelleTramunication.AddTracksWithPlaysToLibrary(this.appId, this.username, this.password,
					SelroTraImpl.LibraryMsId, tracks);
			}

			return addStatus;
		}

		/// <summary>
		/// Helper function to process a block of tracks which actually need to be resolved.
		/// We resolve the request and call the server to add the resolved tracks to the
		/// user's library.  If the add succeeded, we set each track's onServer value to
		/// a value depending on if the call succeeded or not.  The tracks are then persisted
		/// to the database.  We then pull the personal tags for all those tracks and persist
		/// them to the database.  Finally, we clear the list of tracks which were just processed.
		/// </summary>
		private void ProcessTrackBlock(DataBase db)
		{
			bool resolved = ResolveTracks(newTracks);

			ArrayList addChildren = new ArrayList();
			if (resolved)
			{	
				foreach (MSTrack track in newTracks) {
				  // Only tracks that got an MsId are added to the online library and asked for
				  // personal tags.
				  if (track.MsId != -1)
				    addChildren.Add( track );
				}

				ResponseStatus addStatus = AddTracksToLibrary(addChildren);
				if (addStatus == ResponseStatus.SUCCESS)
				{
					foreach (MSTrack track in addChildren)
						track.OnServer = true;
				}

			}

			// now persist the tracks and get the tags for them from the server
			foreach (MSTrack track in newTracks) {
				// All tracks in the block are marked valid and stored, even when resolving or
				// adding failed; OnServer stays unset for those.
				track.Valid = true;

				// just a temporary skanky trick so as to ensure they have some kind of hash
				// even if the server was too dumb to find out what the MsIds are...  Originally
				// this was a little more complicated when the hash was the filename, not the name,
				// and some way to match this up with MsIds had to be made... this says it
				// may not be longer needed.
				track.Hash = track.Name; 
				track.Album.Hash = track.Album.Name;
				track.Artist.Hash = track.Artist.Name;
			}
			// A rebuild may update existing rows, so each track is persisted singly; a fresh build
			// only inserts new rows in bulk.
			if (rebuild) {
				foreach (MSTrack track in newTracks)
					track.Persist(db);
			}
			else {
				MSTrack.UnsafeInsertTracks(db, newTracks);
			}

			// now get the personal tags for these new tracks from the server
			ArrayList tracksMsIds = new ArrayList(addChildren.Count);
			foreach (MSTrack track in addChildren) {
				tracksMsIds.Add(track.MsId);
			}
			long now = MSItem.GetMillisSinceEpoch();
			ArrayList tracksTags;
			// A null tag list leaves the block stored without tags.
			BelleTra.BelleTramunication.LookupPersonalTracksTags(this.appId, this.username, this.password, tracksMsIds, out tracksTags);
			if (tracksTags != null) {
				foreach (MSTrack track in tracksTags) {
					foreach (MSPersonalTag ptag in track.PersonalTags) {
						ptag.Updated = now;
						ptag.Valid = true;
						ptag.Track_MsId = track.MsId;
						ptag.Persist( db );
					}
				}
			}

			// The list is cleared even when the server calls failed, so those tracks are not sent
			// again in this build.
			newTracks.Clear(); // all done!
		}

		/// <summary>
		/// Helper function to process a block of tracks which have already been
		/// resolved and are on the server, but have been changed since last sync,
		/// and which need their personal tags updated.  We attempt to add the
		/// block of tracks to the user's library, and upon success, make
		/// their Valid and OnServer fields true. Then we persist updates to the 
		/// database.  Then, we update the personal tags for each of the unchangedTracks. 
		/// Finally, we clear the unchangedTracks list in preparation for the next
		/// block of tracks.
		/// </summary>
		/// <param name="unchangedTracks">list of the unchanged tracks</param>
		private void ProcessUnchangedTrackBlock(DataBase db, ArrayList unchangedTracks)
		{
			// Track blocks which aren't changed just need to be added to the library
			ResponseStatus addStatus = AddTracksToLibrary(unchangedTracks);
			// If add succeeded, set up their onServer values in the database
			bool onServer = (addStatus == ResponseStatus.SUCCESS);

			// OnServer follows the add result for the whole block; Valid is set either way.
			foreach (MSTrack track in unchangedTracks)
			{
				track.Valid = true;
				track.OnServer = onServer;
			}

			// Track blocks which aren't changed just need
			// their onServer flag set, to indicate that they
			// exist in the user's library
			MSDataItem.PersistFlags(db, unchangedTracks);

			// Now get all the personal tags for the corresponding
			// track from last sync, and persist those also.
			foreach (MSTrack track in unchangedTracks)
			{
				// Each track's tags get their own timestamp, taken when that track is reached.
				long now = MSItem.GetMillisSinceEpoch();
				ArrayList trackUserTags;
				trackUserTags = SelroTraImpl.GetTrackUserTags( db, track.MsId );
				foreach (MSPersonalTag ptag in trackUserTags) {
					ptag.Updated = now;
					ptag.Valid = true;
					ptag.Persist( db );
				}
			}

			unchangedTracks.Clear();
		}

		private void FinishBuild(DataBase db)
		{
			// Process the last track block.
			if (newTracks.Count > 0)
				ProcessTrackBlock(db);

			// Unchanged tracks are only collected during a rebuild.
			if (rebuild && oldTracks.Count > 0)
				ProcessUnchangedTrackBlock(db, oldTracks);

			// Records not marked valid in this build are removed only after the last blocks are
			// flushed.
			if (rebuild)
				SelroTraImpl.DeleteInvalidRecords(db);

			db.Close();

			if (FinishedBuilding != null)
				FinishedBuilding();
		}

		public void GenerateLibrary_iTunes()
		{
			DataBase db = new DataBase(libraryFilePath);
            if (db == null)
                return;

			MSTrack track = null;

			XmlTextReader reader = new XmlTextReader(iTunesLibraryPath);
			reader.XmlResolver = null;
			try
			{
				// MoveToContent can throw while fetching the DTD offline; the error is logged and
				// reading goes on.
				reader.MoveToContent(); // attempt to avoid DTD validation, which is slow and throws an exception when offline
			}
			catch (Exception ex)
			{
				MSLogger.debug("DTD validation caused an exception... ignoring since we're probably offline... message was[" + ex.Message + "]");
			}

			// skip to the Tracks dict in the library
			this.MoveToElementWithValue(reader, "key", "Tracks");
			// skip past the first dict (which contains all the tracks)
			this.MoveToElement(reader, "dict");
			// skip to the first key in the dict, which is the ID key of the first track
			
			try 
			{
				while (!reader.EOF)
				{
					// skip to the key (id) of the track: <key>
					this.SkipToElementOrEOF(reader);
					// An empty track dict or the end of the Tracks dict ends the outer loop.
					if (reader.EOF || (reader.NodeType == XmlNodeType.EndElement && reader.Name.Equals("dict")))
						break;	// this happens when one of the tracks has an empty dict element (<dict />) instead of the usual list of entries
	
					this.MoveToElement(reader, "key");
					// skip to the track's dictionary with all its fields: <dict>
					this.MoveToElement(reader, "dict");
					track = new MSTrack();
				
					// now read through the track's dictionary, skipping over keys to find the next dictionary entry
					// (which begins with <key>) or the end of the track dictionary (which is </dict>)
					do 
					{
						this.SkipToElementOrEOF(reader);
						
						// safety check in case we don't find the expected </dict>, 
						// which sometimes happens in a corrupt iTunes Library.xml
						// i.e. we've reached the </dict> that closes the dict containing all the tracks
						if (reader.EOF || (reader.NodeType == XmlNodeType.EndElement && reader.Name.Equals("dict")))
						{
							break;
						}

						this.MoveToElement(reader, "key");
	
						string key = GetNextTextElement(reader);
						reader.Read(); // get past the end of this key element
						string val = null;
						// Compilation has a boolean element with no text, so its value is fixed to
						// "1" and that element is stepped over.
						if (key.Equals("Compilation")) 
						{
							val = "1";
							reader.Read();
						}
						else
						{
							val = GetNextTextElement(reader);
						}
	
						switch (key)
						{
							case "Name":
								track.Name = val;
                                track.Hash = val;
                                track.LocalName = val;
								// continue skips the element-eating loop below, since
								// GetNextTextElement already stood on the value.
								continue;
							case "Artist":
								track.Artist.Name = val;
                                track.Artist.Hash = val;
                                track.Artist.LocalName = val;
								continue;
							case "Album":
								track.Album.Name = val;
								track.Album.Hash = val;
			                    track.Album.LocalName = val;
								continue;
							case "Play Count":
								track.PlayCount = Convert.ToInt32(val);
								continue;
							case "Play Date UTC":
                                track.LastPlayed = DateTime.Parse(val);
								continue;
							case "Rating":
								track.Rating = Convert.ToInt32(val);
								continue;
							case "Location":
								Uri localPath = null;
								try
								{
									localPath = new Uri(val);
									// we want to only send up the path on the local drive or win32 network
									string path = localPath.LocalPath;
									// For a network path the host part is cut off, so
									// "\\host\share\a.mp3" is stored as "share\a.mp3".
									if (path.StartsWith(@"\\"))
									{
										int firstSlash = path.IndexOf(@"\", 2);
										path = path.Substring(firstSlash + 1);
										track.File.Name = path;
									}
									else
									{
										track.File.Name = path;
									}
								}
								catch (UriFormatException)
								{
									// A Location that is not a valid URI leaves an empty name, and
									// the track is then skipped.
									track.File.Name = string.Empty;
								}
								continue;
						}
						
						// sometimes (i.e. when a value is empty), these nasty xml files
						// have something like <string /> instead of <string></string>,
						// so we must eat up the rest of the element, including the
						// closing tag.  This loop will do it for us.
						while (!reader.EOF && 
							(reader.NodeType != XmlNodeType.Element || !reader.IsEmptyElement) && 
							reader.NodeType != XmlNodeType.EndElement)
						{
							reader.Read();
						}

						// now we can move past it and look at the next key in the track dict.
						reader.Read();
					} while (!reader.EOF); // continue until the track's dict ends, which will be caught above
	
					
					// only process if this is not a video... legacy library server had this restriction
					if (track.File.Name != string.Empty)
					{
						string fileExt = "";
						int extIndex = track.File.Name.LastIndexOf('.');
						if (extIndex >= 0)
							fileExt = track.File.Name.Substring(extIndex);
						// The extension test is case-sensitive, so ".MP4" is not filtered out.
						if (!fileExt.Equals(".m4v") && !fileExt.Equals(".mp4") && !fileExt.Equals(".mov"))
						{
							try
							{
								HandleTrack(db, track);
							}
							catch (System.Threading.ThreadAbortException ex)
							{
								MSLogger.info("Recieved ThreadAbortException [" + ex.Message + "]... exiting");
								// The abort is rethrown so the outer handler closes the database
								// and raises CancelledBuilding.
								throw ex;
							}
							catch (System.Exception ex)
							{
								MSLogger.error("Exception recieved while attempting to persist a MusicItem for Track [" + 
									track.LocalName + "] File [" + track.File.Name + "]", ex);
							}
						}
					}
					reader.Read();
				}	// outer loop

				FinishBuild(db);
			}
			catch (System.Threading.ThreadAbortException ex)
			{
				MSLogger.info("Recieved ThreadAbortException [" + ex.Message + "]... exiting");
				if (db != null)
					db.Close();
				if (CancelledBuilding != null)
					CancelledBuilding();
			}
		}

		public void GenerateLibrary_WMP()
		{
			MSLogger.debug("Entering GenerateLibrary_WMP");
			MSItem.GetMillisSinceEpoch();
			DataBase db = new DataBase(libraryFilePath);
            if (db == null)
                return;

			IWMPPlayer wmp = new WindowsMediaPlayerClass();
			IWMPPlaylist allMedia = wmp.mediaCollection.getAll();
			try
			{
				MSTrack track = null;
				IWMPMedia media = null;

				for (int i = 0; i < allMedia.count; i++)
				{
					media = allMedia[i];

					string mediaType = media.getItemInfo("MediaType");

					if (mediaType.Equals("audio")) // no video tracks
					{
						track = new MSTrack();
						
						// Totally skip the item if it has no source URL
						// or audio name.
						if (!MSItem.hasContent(media.sourceURL) ||
							!MSItem.hasContent(media.name))
							continue;

						try 
						{
							PopulateTrackFromMedia(track, media);
							HandleTrack(db, track);
						}
						catch (System.Threading.ThreadAbortException ex)
						{
							MSLogger.info("Recieved ThreadAbortException [" + ex.Message + "]... exiting");
							// The abort is rethrown so the outer handler closes the database
							// and raises CancelledBuilding.
							throw;
						}
						catch (System.Exception ex)
						{
							MSLogger.error("Exception recieved while attempting to persist a Track [" + 
								track.LocalName + "] File [" + track.File.Name + "]", ex);
						}
					}
				}

				FinishBuild(db);
			}
			catch (System.Threading.ThreadAbortException ex)
			{
				MSLogger.info("Recieved ThreadAbortException [" + ex.Message + "]... exiting");
				if (db != null)
					db.Close();
				if (CancelledBuilding != null)
					CancelledBuilding();
			}

			MSLogger.debug("Leaving GenerateLibrary_WMP");
		}

		private void MoveToElement(XmlTextReader reader, string name)
		{
			// Reads until an element with the given name starts, or to the end of the file.
			while (!reader.EOF && (reader.NodeType != XmlNodeType.Element 
				|| (reader.NodeType != XmlNodeType.EndElement && !reader.Name.Equals(name))))
			{
				reader.Read();
			}
		}

		private void MoveToElementWithValue(XmlTextReader reader, string name, string val)
		{
			do {
				MoveToElement(reader, name);
				// skip to the text value for the element
				while (!reader.EOF && (reader.NodeType != XmlNodeType.Text && reader.NodeType != XmlNodeType.EndElement))
				{
					reader.Read();
				}
				// if we found the text and it matches, we're good, otherwise, we've got to read past the
				// close of this element and find the next match
				if (!reader.EOF)
				{
					if (reader.NodeType == XmlNodeType.Text && reader.Value.Equals(val))
						break; // found the key we're looking for
					else
						reader.Read(); // move past the current match which was not the value we were looking for
				}
			} while (!reader.EOF);
		}

		private string GetNextTextElement(XmlTextReader reader)
		{
			string ret = null;
			while (!reader.EOF)
			{
				reader.Read();
				// an empty element, so no text!
				if (!reader.EOF && reader.NodeType == XmlNodeType.Element && reader.IsEmptyElement)
					break;

				// hooray, we've found the element we're looking for!  Movin on...
				if (!reader.EOF && reader.NodeType == XmlNodeType.Text)
				{
					ret = reader.Value;
					break;
				}
			}
			return ret;
		}
		
		private void SkipToElementOrEOF(XmlTextReader reader)
		{
			while (!reader.EOF && 
				(reader.NodeType != XmlNodeType.Element && 
				reader.NodeType != XmlNodeType.EndElement))
			{
				reader.Read();
			}
		}
	}
}
