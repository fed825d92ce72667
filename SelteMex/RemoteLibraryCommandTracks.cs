/*
 * Commands ask the remote library service for sets of track ids from the user's library and turn
 * them into full track objects. Each Execute makes one BelleTramunication call with the
 * DataManager's credentials and library id. Only on a SUCCESS response does it pass the ids to
 * TrackService.LookupTracks, store the tracks as the result and mark success. The community tag
 * request returns fresh copies of the tags the service sends back instead of tracks. A failed
 * response leaves both the result and the status as they were.
 */
using System;
using System.Collections;

using WelriRia;
using BelleTra;

namespace SelteMex
{
    /// <summary>
    /// Base for commands whose result is a single track list; it shares the DataManager for
    /// credentials and the TrackService that turns ids into tracks.
    /// </summary>
    public abstract class RemoteLibraryCommandTracks : CommandMSTrackList
    {
        protected DataManager myDataMan = null;
        protected TrackService trackService = null;

        public RemoteLibraryCommandTracks(CommandClientMSTrackList client, DataManager data, TrackService trackService)
            : base(client)
        {
            myDataMan = data;
            this.trackService = trackService;
        }
    }

    public class RemoteLibraryBuildPlaylist : RemoteLibraryCommandTracks
    {
        ArrayList rules = null;
        /// <summary>
        /// Passed to the service along with the rules; the id list that comes back is looked up as
        /// returned, without trimming here.
        /// </summary>
        int maxTracks = 0;

        public RemoteLibraryBuildPlaylist(CommandClientMSTrackList client, ArrayList theRules, int max, 
            DataManager data, TrackService trackService)
            : base(client, data, trackService)
        {
            rules = theRules;
            maxTracks = max;
        }

        protected override void Execute()
        {
            ArrayList idArray, myTracks;

            ResponseStatus response = BelleTramunication.GetTracksToBuildPlaylist(
                myDataMan.ProductString, myDataMan.UserName, myDataMan.Password, myDataMan.LibId, rules, maxTracks,
                out idArray);

            // The lookup runs only on success, so a failed call leaves resultArrayList untouched.
            if (response == ResponseStatus.SUCCESS)
            {
                trackService.LookupTracks(idArray, out myTracks);
                resultArrayList = myTracks;
                commandStatus = CommandStatus.SUCCESS;
            }
        }
    }

    /// <summary>
    /// Command that constructs several ArrayLists of MSTacks so that each ArrayList is a list of tracks that should
    /// be combined to create a playlist. Does not persist them.
    /// </summary>
    public class RemoteLibraryAutoGenPlaylists : CommandMSTrackListList
    {
        private int numPlaylists = 0;
        private int numTracks = 0;
        private DataManager myDataMan = null;
        private TrackService trackService = null;

        /// <summary>
        /// Constructor. Takes in the settings for autogeneration.
        /// </summary>
        /// <param name="client">Callback for the command. Must be CommandClientMSTrackListList. Will be invoked with an ArrayList of MSTrackLists.</param>
        /// <param name="numPlaylists">Number of playlists to generate.</param>
        /// <param name="numTracks">Number of tracks per playlist.</param>
        /// <param name="data">Access to SelteMex global data.</param>
        public RemoteLibraryAutoGenPlaylists(CommandClientMSTrackListList client, int numPlaylists, int numTracks, 
            DataManager data, TrackService trackService)
            : base(client)
        {
            this.numPlaylists = numPlaylists;
            this.numTracks = numTracks;
            myDataMan = data;
            this.trackService = trackService;
        }

        /// <summary>
        /// Executes the command.
        /// </summary>
        protected override void Execute()
        {
            ArrayList playlists;

            ResponseStatus response = BelleTramunication.CreatePlaylistsFromLibrary(
                myDataMan.ProductString, myDataMan.UserName, myDataMan.Password, myDataMan.LibId, 
                numPlaylists, numTracks, out playlists);

            if (response == ResponseStatus.SUCCESS)
            {
                // A successful response with a null list still reports success, but with no result
                // list assigned.
                if (playlists != null)
                {
                    resultArrayList = new ArrayList(playlists.Count);
                    // Each inner list holds one playlist's track ids and is looked up on its own,
                    // so the result keeps one track list per playlist in the service's order.
                    foreach (ArrayList playlist in playlists)
                    {
                        ArrayList tracks;
                        trackService.LookupTracks(playlist, out tracks);
                        resultArrayList.Add(tracks);
                    }
                }
                commandStatus = CommandStatus.SUCCESS;
            }
        }
    }

    public class RemoteLibraryTopCommunityTagsRequest : CommandMSCommunityTagList
    {
        private int numTags = 0;
        DataManager myDataMan = null;

        public RemoteLibraryTopCommunityTagsRequest(CommandClientMSCommunityTagList client, int nTags, DataManager data)
            : base(client)
        {
            numTags = nTags;
            myDataMan = data;
        }

        protected override void Execute()
        {
            ArrayList tags;
            ResponseStatus response = BelleTramunication.GetTopCommunityTagsInLibrary(
                myDataMan.ProductString, myDataMan.UserName, myDataMan.Password, myDataMan.LibId, numTags, out tags);

            if (response == ResponseStatus.SUCCESS)
            {
                // Each tag is rebuilt as a new MSCommunityTag carrying only Name and Strength, so
                // the result holds none of the service's own objects.
                resultArrayList = new ArrayList();
                foreach (MSCommunityTag t in tags)
                {
                    MSCommunityTag copyTag = new MSCommunityTag();
                    copyTag.Name = t.Name;
                    copyTag.Strength = t.Strength;

                    resultArrayList.Add(copyTag);
                }
                                
                commandStatus = CommandStatus.SUCCESS;
            }
        }
    }

    public class RemoteLibraryTracksForCommunityTagRequest : RemoteLibraryCommandTracks
    {
        private string tagName;
        private int maxTracks;

        public RemoteLibraryTracksForCommunityTagRequest(CommandClientMSTrackList client, string tag, int max, 
            DataManager data, TrackService trackService)
            : base(client, data, trackService)
        {
            // The tag name and maxTracks are both passed to the service unchanged; the returned
            // ids are resolved just as in the playlist build.
            tagName = tag;
            maxTracks = max;
        }

        protected override void Execute()
        {
            ArrayList idArray, myTracks;

            ResponseStatus response = BelleTramunication.GetLibraryTracksWithTag(
                    myDataMan.ProductString, myDataMan.UserName, myDataMan.Password, myDataMan.LibId,
                    tagName, maxTracks, out idArray);

            if (response == ResponseStatus.SUCCESS)
            {
                trackService.LookupTracks(idArray, out myTracks);
                resultArrayList = myTracks;
                commandStatus = CommandStatus.SUCCESS;
            }
        }
    }
}
