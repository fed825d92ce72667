/*
 * This is the entry point the rest of the app uses to reach the remote library. Each method builds
 * the matching command from its arguments and the shared DataManager, adding the TrackService for
 * commands that return tracks. It starts the command straight away and returns it as an Abortable
 * so the caller can abort it. Results go to the client object passed in.
 */
using System.Collections;

using WelriRia;

namespace SelteMex
{
    public class RemoteLibraryService
    {
        /// <summary>
        /// Both fields are set once in the constructor and handed to every command this service
        /// creates.
        /// </summary>
        DataManager myDataMan = null;
        TrackService trackService = null;

        public RemoteLibraryService(DataManager data, TrackService trackService)
        {
            myDataMan = data;
            this.trackService = trackService;
        }

        public Abortable StartPlay(CommandClient client, MSPlayedTrack t)
        {
            Command start = new RemoteLibraryStartPlay(client, t, myDataMan);
            start.Start();
            // Returning the started command is the caller's only handle on it; the status and
            // result are not read here.
            return start;
        }

        public Abortable StopPlay(CommandClient client, MSPlayedTrack t)
        {
            // Whether the stop is sent or stored offline is decided by the command when it runs,
            // not by this method.
            Command start = new RemoteLibraryStopPlay(client, t, myDataMan);
            start.Start();
            return start;
        }

        public Abortable ReportOfflinePlays(CommandClient client)
        {
            // This command is given nothing but the client and the DataManager.
            Command reportOfflinePlays = new RemoteLibraryReportOfflinePlays(client, myDataMan);
            reportOfflinePlays.Start();
            return reportOfflinePlays;
        }

        public Abortable SetUserTrackTags(CommandClient client, long trackID, ArrayList tags)
        {
            Command tagTrack = new RemoteLibrarySetUserTrackTags(client, trackID, tags, myDataMan);
            tagTrack.Start();
            return tagTrack;
        }

        public Abortable SetUserPlaylistTags(CommandClient client, long playlistID, ArrayList tags)
        {
            Command tagPlaylist = new RemoteLibrarySetUserPlaylistTags(client, playlistID, tags, myDataMan);
            tagPlaylist.Start();
            return tagPlaylist;
        }

        public Abortable UploadPlaylist(CommandClient client, MSPlaylist playlist)
        {
            Command upload = new RemoteLibraryUploadPlaylist(client, playlist, myDataMan);
            upload.Start();
            return upload;
        }

        public Abortable BuildPlaylist(CommandClientMSTrackList client, ArrayList rules, int maxTracks)
        {
            Command buildPlaylist = new RemoteLibraryBuildPlaylist(client, rules, maxTracks, myDataMan, trackService);
            buildPlaylist.Start();
            return buildPlaylist;
        }

        public Abortable FetchTopCommunityTags(CommandClientMSCommunityTagList client, int numTags)
        {
            // This is the only query here that receives no TrackService, since its result is a
            // list of tags rather than tracks.
            Command tags = new RemoteLibraryTopCommunityTagsRequest(client, numTags, myDataMan);
            tags.Start();
            return tags;
        }

        public Abortable FetchTracksForCommunityTag(CommandClientMSTrackList client, string tagName, int maxTracks)
        {
            // The tag name is passed through unchanged; the TrackService turns the returned ids
            // into tracks.
            Command requestTracksForCommunityTag = new RemoteLibraryTracksForCommunityTagRequest(client, tagName, 
                maxTracks, myDataMan, trackService);
            requestTracksForCommunityTag.Start();
            return requestTracksForCommunityTag;
        }

        /// <summary>
        /// Gets a random set of tracklists from the user's library.
        /// </summary>
        /// <param name="client">The callback to receive the results of the query</param>
        /// <param name="numPlaylists">The number of playlists to generate.</param>
        /// <param name="numTracks">The number of tracks in each playlist.</param>
        /// <returns>Command to wait on.</returns>
        public Abortable AutoGenPlaylists(CommandClientMSTrackListList client, int numPlaylists, int numTracks)
        {
            // Both counts are passed through unchanged; the command returns one track list per
            // generated playlist.
            Command autoGenPlaylists = new RemoteLibraryAutoGenPlaylists(client, numPlaylists, numTracks, 
                myDataMan, trackService);
            autoGenPlaylists.Start();
            return autoGenPlaylists;
        }
    }
}
