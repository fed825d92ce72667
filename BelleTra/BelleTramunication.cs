/*
 * Wraps a set of server servlets behind static methods that each make one round trip and report
 * the outcome as a ResponseStatus. A typical method first checks its inputs, returning NOINPUT or
 * ERROR without contacting the server. It then builds an OpenStrandsRequest from a servlet path,
 * the app id and, for per-user calls, the user name and password, and adds post fields. It passes
 * a typed response object to GetResponse and, on SUCCESS, copies or reshapes what that object
 * holds into out or ref parameters. Single-item overloads wrap their argument in a one-element
 * ArrayList and delegate to the plural method, and -1 is used throughout as the marker for an
 * unknown id.
 */
using System;
using System.Collections;
using WelriRia;
namespace BelleTra
{
    /// <summary>
    /// Holds no instance state; every member is a constant or a static method, so calls share
    /// nothing and can be made in any order, except that library calls need a library id such as
    /// the one GetNewLibraryId returns.
    /// </summary>
    public class BelleTramunication
    {
        // this is the list of urls for all the servlets in our communication protocol
        private const string PING_URL = "ping"; // to make sure we can talk to the server
        private const string LOGIN_URL = "user/validate"; // to log in and validate user names
        private const string VRSN_URL = "client/version"; // to get the latest version of the desktop client
        private const string URLS_URL = "urls"; // to get generic urls used by the desktop player for lookups
        private const string RNDMTRK_URL = "random/tracks"; // to get random tracks i.e. no login required which is why this is moved above
        private const string RESOLV_URL = "user/match/tracks"; // resolves strings into track ids
        private const string LIBID_URL = "user/library/new"; // to get new library id
        private const string ADDTRK_URL = "user/library/add"; // add new tracks to library
        private const string DELTRK_URL = "user/library/delete"; // remove tracks from library
        private const string DELLIB_URL = "user/library/clear"; // remove all tracks from library
        private const string GETLIB_URL = "user/library/contents"; // get the tracks in the library
        private const string TRKREC_URL = "user/library/recommend/tracks2"; // get recommendations for library
        private const string GENPLIST_URL = "user/library/playlists"; // generate playlists from library
        private const string LIBTAGS_URL = "user/library/top/tags"; // get the community tags from the library
        private const string LIBTRKSTAG_URL = "user/library/lookup/tracks/bytag"; // get a library track using the tags
        private const string USRLKP_URL = "lookup/users"; // get user info (should always be used for other users' info)
        private const string TRKSTRT_URL = "user/track/playing"; // the request to start playing a track
        private const string TRKEND_URL = "user/track/played"; // the request to end playing a track
        private const string USRONLNE_URL = "online"; // get whether some collections of users are online
        private const string LSTNUSR_URL = "listening/users"; // the listening history of many users
        private const string LSTNART_URL = "listening/artists"; // users who like to listen to some artists
        private const string LSTNALB_URL = "listening/albums"; // users who like to listen to some albums
        private const string LSTNTRK_URL = "listening/tracks"; // users who like to listen to some tracks
        private const string USRHIST_URL = "listening/history/user"; // the listening history of a user (only for this user)
        private const string TRKHIST_URL = "listening/history/track"; // who listens to some track
        private const string INFLIST_URL = "user/influences/list"; // show the users for this user
        private const string INFADD_URL = "user/influences/add"; // adds the users for this user
        private const string INFREM_URL = "user/influences/remove"; // remove influences for this user
        private const string CONLIST_URL = "user/contacts/list"; // the list of contacts
        private const string CONREQ_URL = "user/contacts/request"; // request to be contacts
        private const string CONACPT_URL = "user/contacts/accept"; // accept contact requests
        private const string CONDNY_URL = "user/contacts/deny"; // deny contact requests
        private const string CONREM_URL = "user/contacts/remove"; // delete contacts
        private const string PLSTUPLD_URL = "user/upload/playlist"; // upload a playlist (xspf only!)
        private const string RECHIST_URL = "user/history/recommend/tracks"; // get recommendations from the user history, can be for playlists and such as well
        private const string RECTRK_URL = "recommend/tracks"; // get recommendations for single tracks (there used to be an artist version of this)
        private const string TAGLKP_URL = "lookup/tags"; // get a community tag by name
        private const string CTTLKP_URL = "lookup/track/tags"; // get tags for a track from the community-wide set
        private const string CTPLKP_URL = "lookup/playlist/tags"; // get tags for a playlist from the community-wide set
        private const string PTTLKP_URL = "user/lookup/track/tags"; // get personal tags for track
        private const string PTsTLKP_URL = "user/lookup/track/taglists"; // get personal tags for tracks
        private const string PTPLKP_URL = "user/lookup/playlist/tags"; // get personal tags for playlist
        private const string PTTSET_URL = "user/tag/tracks"; // sets personal tags for tracks
        private const string PTPSET_URL = "user/tag/playlists"; // sets personal tags for playlists
        private const string ARTSTLKP_URL = "lookup/artists"; // get artist details
        private const string ALBMLKP_URL = "lookup/albums"; // get album details
        private const string TRCKLKP_URL = "lookup/tracks"; // get track details
        /// <summary>
        /// Sends no post fields and parses no typed response; the returned status alone tells
        /// whether the server answered.
        /// </summary>
        public static ResponseStatus PingServer(string appId)
        {
            OpenStrandsRequest pingRequest = new OpenStrandsRequest(PING_URL, appId);
            return pingRequest.GetResponse();
        }
        /// <summary>
        /// The out user is never null: it starts as a blank MSUser and is replaced only when the
        /// server returns exactly one user, so a SUCCESS status does not by itself mean the user
        /// was filled in.
        /// </summary>
        public static ResponseStatus ValidateUser(string appId, string userName, string password, out MSUser user)
        {
            UserListResponse response = new UserListResponse();
            // The flag is set before GetResponse so that the parse of this login response can keep
            // the share-profile setting; other user lookups leave it at its default.
            response.SaveShareFlag = true; // we are validating the user so this we remember share profile setting
            user = new MSUser();
            OpenStrandsRequest loginRequest = new OpenStrandsRequest(LOGIN_URL, appId, userName, password);
            ResponseStatus responseOk = loginRequest.GetResponse(response);
            // Zero users or more than one user both leave the blank MSUser in place while
            // responseOk may still be SUCCESS.
            if (responseOk == ResponseStatus.SUCCESS && response.Users.Count == 1)
            {
                user = (MSUser)response.Users[0];
            }
            return responseOk;
        }
        /// <summary>
        /// The app id is sent twice, once through the constructor and once as the "product" field;
        /// version starts as an empty string and is set by the GetResponse overload that returns a
        /// plain string.
        /// </summary>
        public static ResponseStatus NewestClientVersion(string appId, out string version)
        {
            version = string.Empty;
            OpenStrandsRequest versionRequest = new OpenStrandsRequest(VRSN_URL, appId);
            versionRequest.AddToPostData("product", appId);
            return versionRequest.GetResponse(out version); // this just expects the version, so we are not using a response
        }
        /// <summary>
        /// The out urls object is always a fresh MSURLs; on any status other than SUCCESS its
        /// fields keep their defaults, so callers get an object either way.
        /// </summary>
        public static ResponseStatus GetBaseUrls(string appId, out MSURLs urls)
        {
            urls = new MSURLs();
            UrlsResponse response = new UrlsResponse();
            OpenStrandsRequest urlRequest = new OpenStrandsRequest(URLS_URL, appId);
            ResponseStatus responseOk = urlRequest.GetResponse(response);
            if (responseOk == ResponseStatus.SUCCESS)
            {
                urls.WebsiteUrl = response.WebsiteUrl;
                urls.DetailArtistUrl = response.DetailArtistUrl;
                urls.DetailAlbumUrl = response.DetailAlbumUrl;
                urls.DetailTrackUrl = response.DetailTrackUrl;
                // The response names this field TagUrl, while MSURLs calls it DetailTagUrl; every
                // other field has the same name on both sides.
                urls.DetailTagUrl = response.TagUrl;
                urls.RegisterUrl = response.RegisterUrl;
                urls.RecoverPasswordUrl = response.RecoverPasswordUrl;
                urls.PrivacyPolicyUrl = response.PrivacyPolicyUrl;
                urls.UserHomepageUrl = response.UserHomepageUrl;
                urls.UserProfileUrl = response.UserProfileUrl;
                urls.UserRecommendationsUrl = response.UserRecommendationsUrl;
                urls.UserPlaylistsUrl = response.UserPlaylistsUrl;
                urls.DownloadClientUrl = response.DownloadClientUrl;
                urls.WhatsNewUrl = response.WhatsNewUrl;
                urls.FaqUrl = response.FaqUrl;
            }
            return responseOk;
        }
        // we use this for popular track, recent track, my top tracks and random tracks
        public static ResponseStatus GetRandomTracks(string appId, int numTracks, out ArrayList tracks)
        {
            tracks = null;
            OpenStrandsRequest tracksRequest = new OpenStrandsRequest(RNDMTRK_URL, appId);
            tracksRequest.AddToPostData("num", numTracks);
            SimpleTrackListResponse response = new SimpleTrackListResponse();
            ResponseStatus responseOk = tracksRequest.GetResponse(response);
            if (responseOk == ResponseStatus.SUCCESS)
            {
                tracks = response.Tracks;
            }
            return responseOk;
        }
        /// <summary>
        /// Asks for one random track and returns it only if the list is non-null and holds exactly
        /// one entry; otherwise track stays null even when the status is SUCCESS.
        /// </summary>
        public static ResponseStatus GetRandomTrack(string appId, out MSTrack track)
        {
            track = null;
            // This empty list is discarded because GetRandomTracks assigns its out parameter on
            // every path.
            ArrayList tracks = new ArrayList();
            ResponseStatus responseOk = GetRandomTracks(appId, 1, out tracks);
            if (responseOk == ResponseStatus.SUCCESS && tracks != null && tracks.Count == 1)
            {
                track = (MSTrack)tracks[0];
            }
            return responseOk;
        }
        /// <summary>
        /// A null or empty list returns NOINPUT before any request is built; otherwise each MSTrack
        /// in the list is posted as a track string under "name".
        /// </summary>
        public static ResponseStatus ResolveTracks(string appId, string userName, string password, ArrayList tracks)
        {
            if (tracks == null || tracks.Count == 0)
            {
                return ResponseStatus.NOINPUT;
            }
            // The response is built over the caller's own list, and the three-string ResolveTrack
            // below reads MsId and the names back from the same MSTrack after this returns, so
            // resolved values arrive on the passed objects rather than in a new list.
            SimpleTrackListResponse response = new SimpleTrackListResponse(tracks);
            OpenStrandsRequest resolveRequest = new OpenStrandsRequest(RESOLV_URL, appId, userName, password);
            resolveRequest.AddTrackStringsToPostData("name", tracks);
            return resolveRequest.GetResponse(response);
        }
        /// <summary>
        /// A null track gives NOINPUT; otherwise it is wrapped in a one-element list so resolution
        /// runs through the same path as ResolveTracks.
        /// </summary>
        public static ResponseStatus ResolveTrack(string appId, string userName, string password, MSTrack track)
        {
            if (track == null)
            {
                return ResponseStatus.NOINPUT;
            }
            ArrayList tracks = new ArrayList();
            tracks.Add(track);
            return ResolveTracks(appId, userName, password, tracks);
        }
        /// <summary>
        /// Builds a temporary MSTrack from the three names, resolves it, and on SUCCESS writes the
        /// server's id and names back through the parameters. Otherwise trackId stays -1 and the
        /// ref strings are left as passed in.
        /// </summary>
        public static ResponseStatus ResolveTrack(string appId, string userName, string password,
            ref string trackName, ref string artistName, ref string albumName, out long trackId)
        {
            trackId = -1;
            MSTrack track = new MSTrack(false);
            track.Name = trackName;
            track.Artist.Name = artistName;
            track.Album.Name = albumName;
            ResponseStatus responseOk = ResolveTrack(appId, userName, password, track);
            if (responseOk == ResponseStatus.SUCCESS)
            {
                // The track object was updated in place by the resolve call, so its fields now
                // carry the server's values, which may differ from the names sent.
                trackId = track.MsId;
                trackName = track.Name;
                artistName = track.Artist.Name;
                albumName = track.Album.Name;
            }
            return responseOk;
        }
        /// <summary>
        /// Returns NOINPUT without a request when the user name or password is null or empty;
        /// libraryMsId stays -1 unless the server returns a library id.
        /// </summary>
        public static ResponseStatus GetNewLibraryId(string appId, string userName, string password, out long libraryMsId)
        {
            libraryMsId = -1;
            if (userName == null || userName.Equals(string.Empty) ||
                password == null || password.Equals(string.Empty))
            {
                return ResponseStatus.NOINPUT;
            }
            UserLibraryResponse response = new UserLibraryResponse();
            OpenStrandsRequest libraryRequest = new OpenStrandsRequest(LIBID_URL, appId, userName, password);
            ResponseStatus responseOk = libraryRequest.GetResponse(response);
            if (responseOk == ResponseStatus.SUCCESS)
            {
                libraryMsId = response.LibraryId;
            }
            return responseOk;
        }
        /// <summary>
        /// The list check comes before the library check, so an empty list with libId -1 reports
        /// NOINPUT, not ERROR. Every element must be a boxed long, because the typed foreach
        /// unboxes each item and a boxed int would throw InvalidCastException.
        /// </summary>
        public static ResponseStatus AddTracksToLibrary(string appId, string userName, string password, long libId, ArrayList trackIds)
        {
            if (trackIds == null || trackIds.Count == 0)
            {
                return ResponseStatus.NOINPUT;
            }
            if (libId == -1)
            {
                return ResponseStatus.ERROR;
            }
            OpenStrandsRequest addRequest = new OpenStrandsRequest(ADDTRK_URL, appId, userName, password);
            // The library id goes out as a single "libraryId" field; all track strings are then
            // added under the repeated key "trackId".
            addRequest.AddToPostData("libraryId", libId);
            ArrayList trackStrings = new ArrayList(trackIds.Count);
            foreach (long trackId in trackIds)
            {
                // Every id goes out as a four-field piped string with the play count, last-played
                // and rating fields defaulted: track 42 becomes "42|0||0", with play count 0, an
                // empty last-played field and rating 0. The fields are in the same order as
                // AddTracksWithPlaysToLibrary builds them.
                string trackStr = trackId.ToString() + "|0||0";
                trackStrings.Add(trackStr);
            }
            addRequest.AddStringsToPostData("trackId", trackStrings);
            return addRequest.GetResponse();
        }
        /// <summary>
        /// Posts to the same servlet as AddTracksToLibrary, but builds each four-field string from
        /// the MSTrack's own id, play count, last-played time and rating. The list must hold
        /// MSTrack objects, since the typed foreach casts every item.
        /// </summary>
        public static ResponseStatus AddTracksWithPlaysToLibrary(string appId, string userName, string password, long libId, ArrayList trackObjs)
        {
            if (trackObjs == null || trackObjs.Count == 0)
            {
                return ResponseStatus.NOINPUT;
            }
            if (libId == -1)
            {
                return ResponseStatus.ERROR;
            }
            OpenStrandsRequest addRequest = new OpenStrandsRequest(ADDTRK_URL, appId, userName, password);
            addRequest.AddToPostData("libraryId", libId);
            ArrayList trackStrings = new ArrayList(trackObjs.Count);
            foreach (MSTrack track in trackObjs)
            {
                // it needs the tr_id, pc and lp/rating, either the individual things or the three way piped string should work
                string trackStr = track.MsId.ToString() + "|" + track.PlayCount.ToString() + "|";
                // DateTime.MinValue means the track has no last-played time and leaves the third
                // field empty. For example, track 42 with 3 plays and rating 5 gives "42|3||5",
                // while a set date puts the value from MSUtility.ConvertDateToJavaDate between the
                // second and third pipes.
                if (track.LastPlayed.Equals(DateTime.MinValue))
                {
                    trackStr += "|";
                }
                else
                {
                    trackStr += MSUtility.ConvertDateToJavaDate(track.LastPlayed).ToString() + "|";
                }
                trackStr += track.Rating.ToString();
                trackStrings.Add(trackStr);
            }
            addRequest.AddStringsToPostData("trackId", trackStrings);
            return addRequest.GetResponse();
        }
        /// <summary>
        /// Repeats the two guards of AddTracksToLibrary for a single id: -1 as the track gives
        /// NOINPUT and -1 as the library gives ERROR. The id is added as a boxed long, which
        /// matches the unboxing cast in AddTracksToLibrary.
        /// </summary>
        public static ResponseStatus AddTrackToLibrary(string appId, string userName, string password, long libId, long trackId)
        {
            if (trackId == -1)
            {
                return ResponseStatus.NOINPUT;
            }
            if (libId == -1)
            {
                return ResponseStatus.ERROR;
            }
            ArrayList trackIds = new ArrayList(1);
            trackIds.Add(trackId);
            return AddTracksToLibrary(appId, userName, password, libId, trackIds);
        }
        /// <summary>
        /// A null track gives NOINPUT and libId -1 gives ERROR; the track keeps its play data
        /// because it is passed whole to AddTracksWithPlaysToLibrary rather than as an id.
        /// </summary>
        public static ResponseStatus AddTrackWithPlaysToLibrary(string appId, string userName, string password, long libId, MSTrack track)
        {
            if (track == null)
            {
                return ResponseStatus.NOINPUT;
            }
            if (libId == -1)
            {
                return ResponseStatus.ERROR;
            }
            ArrayList tracks = new ArrayList(1);
            // The list holds the track object itself, as AddTracksWithPlaysToLibrary expects MSTrack
            // items.
            tracks.Add(track);
            return AddTracksWithPlaysToLibrary(appId, userName, password, libId, tracks);
        }
        /// <summary>
        /// Unlike the add calls, ids are posted plainly through AddIdsToPostData, with no piped
        /// play fields; the same empty-list and -1 library guards apply.
        /// </summary>
        public static ResponseStatus DeleteTracksFromLibrary(string appId, string userName, string password, long libId, ArrayList trackIds)
        {
            if (trackIds == null || trackIds.Count == 0)
            {
                return ResponseStatus.NOINPUT;
            }
            if (libId == -1)
            {
                return ResponseStatus.ERROR;
            }
            OpenStrandsRequest delTracksRequest = new OpenStrandsRequest(DELTRK_URL, appId, userName, password);
            delTracksRequest.AddToPostData("libraryId", libId);
            delTracksRequest.AddIdsToPostData("trackId", trackIds);
            return delTracksRequest.GetResponse();
        }
        /// <summary>
        /// Wraps one id in a list for DeleteTracksFromLibrary after the same -1 checks.
        /// </summary>
        public static ResponseStatus DeleteTrackFromLibrary(string appId, string userName, string password, long libId, long trackId)
        {
            if (trackId == -1)
            {
                return ResponseStatus.NOINPUT;
            }
            if (libId == -1)
            {
                return ResponseStatus.ERROR;
            }
            ArrayList trackIds = new ArrayList();
            trackIds.Add(trackId);
            return DeleteTracksFromLibrary(appId, userName, password, libId, trackIds);
        }
        /// <summary>
        /// Only the library id is checked and sent; nothing else in the request limits what is
        /// removed.
        /// </summary>
        public static ResponseStatus ClearLibrary(string appId, string userName, string password, long libId)
        {
            if (libId == -1)
            {
                return ResponseStatus.ERROR;
            }
            OpenStrandsRequest delRequest = new OpenStrandsRequest(DELLIB_URL, appId, userName, password);
            delRequest.AddToPostData("libraryId", libId);
            return delRequest.GetResponse();
        }
        /// <summary>
        /// trackIds is null when the library id is -1 or when the call fails, and holds the
        /// response's Tracks only on SUCCESS.
        /// </summary>
        public static ResponseStatus GetLibraryTracks(string appId, string userName, string password, long libId, out ArrayList trackIds)
        {
            trackIds = null;
            if (libId == -1)
            {
                return ResponseStatus.ERROR;
            }
            UserLibraryResponse response = new UserLibraryResponse();
            OpenStrandsRequest getRequest = new OpenStrandsRequest(GETLIB_URL, appId, userName, password);
            getRequest.AddToPostData("libraryId", libId);
            ResponseStatus responseOk = getRequest.GetResponse(response);
            if (responseOk == ResponseStatus.SUCCESS)
            {
                trackIds = response.Tracks;
            }
            return responseOk;
        }
        /// <summary>
        /// Shared by the playlist-building path. It returns NOINPUT only when both the track ids
        /// and the rules are missing, and if ids are non-null they are sent and the rules are
        /// skipped. maxTracks goes out as "max" and recsInLibrary as "inLibrary".
        /// </summary>
        private static ResponseStatus GetLibraryRecommendations(string appId, string userName, string password,
            long libId, ArrayList inputTrackIds, ArrayList rules, int maxTracks, bool recsInLibrary, out ArrayList outputTracks)
        {
            outputTracks = null;
            if ((inputTrackIds == null || inputTrackIds.Count == 0) && (rules == null || rules.Count == 0))
            {
                return ResponseStatus.NOINPUT;
            }
            if (libId == -1)
            {
                return ResponseStatus.ERROR;
            }
            SimpleTrackListResponse response = new SimpleTrackListResponse();
            // Set so the parsed tracks are recommendation tracks; GetTracksToBuildPlaylist
            // enumerates this result as MSRecTrack, which depends on that.
            response.CreateRecTracks = true;
            OpenStrandsRequest recRequest = new OpenStrandsRequest(TRKREC_URL, appId, userName, password);
            recRequest.AddToPostData("libraryId", libId);
            // The else branch means rules reach the server only when inputTrackIds is null, never
            // together with ids.
            if (inputTrackIds != null)
            {
                recRequest.AddIdsToPostData("trackId", inputTrackIds);
            }
            else if (rules != null)
            {
                recRequest.AddStringsToPostData("rule", rules);
            }
            recRequest.AddToPostData("max", maxTracks);
            recRequest.AddToPostData("inLibrary", recsInLibrary);
            ResponseStatus responseOk = recRequest.GetResponse(response);
            if (responseOk == ResponseStatus.SUCCESS)
            {
                // The result is copied into a new ArrayList before being handed out.
                outputTracks = new ArrayList(response.Tracks);
            }
            return responseOk;
        }
        /// <summary>
        /// Uses only the rule path of GetLibraryRecommendations with inLibrary set to true, and
        /// reduces the recommended tracks to their MsIds. Null or empty rules give NOINPUT and
        /// libId -1 gives ERROR.
        /// </summary>
        public static ResponseStatus GetTracksToBuildPlaylist(string appId, string userName, string password,
            long libId, ArrayList rules, int maxTracks, out ArrayList outputTrackIds)
        {
            outputTrackIds = null;
            if (rules == null || rules.Count == 0)
            {
                return ResponseStatus.NOINPUT;
            }
            if (libId == -1)
            {
                return ResponseStatus.ERROR;
            }
            // Replaced by the out argument of the call below; it only satisfies the local
            // declaration.
            ArrayList recTracks = new ArrayList();
            ResponseStatus responseOk = GetLibraryRecommendations(appId, userName, password,
                libId, null, rules, maxTracks, true, out recTracks);
            // On SUCCESS, each MSRecTrack is reduced to its id, keeping the server's order.
            if (responseOk == ResponseStatus.SUCCESS)
            {
                // convert to track Id array
                outputTrackIds = new ArrayList(recTracks.Count);
                foreach (MSRecTrack track in recTracks)
                {
                    outputTrackIds.Add(track.MsId);
                }
            }
            else if (responseOk == ResponseStatus.NOTFOUND)
            {
                // make the list empty, so if there are no recommendations, it is empty!
                outputTrackIds = new ArrayList();
                responseOk = ResponseStatus.SUCCESS;
            }
            return responseOk;
        }
        /// <summary>
        /// The out list starts empty and stays empty on ERROR or on a failed request, so callers
        /// always get a non-null list. numberOfPlaylists is posted as "num" and sizeOfPlaylists as
        /// "max".
        /// </summary>
        public static ResponseStatus CreatePlaylistsFromLibrary(string appId, string userName, string password,
            long libId, int numberOfPlaylists, int sizeOfPlaylists, out ArrayList arrayOfTrackIdArrays)
        {
            arrayOfTrackIdArrays = new ArrayList();
            if (libId == -1)
            {
                return ResponseStatus.ERROR;
            }
            SimpleTrackListListResponse response = new SimpleTrackListListResponse();
            OpenStrandsRequest playlistRequest = new OpenStrandsRequest(GENPLIST_URL, appId, userName, password);
            playlistRequest.AddToPostData("libraryId", libId);
            playlistRequest.AddToPostData("num", numberOfPlaylists);
            playlistRequest.AddToPostData("max", sizeOfPlaylists);
            ResponseStatus responseOk = playlistRequest.GetResponse(response);
            if (responseOk == ResponseStatus.SUCCESS)
            {
                // Each returned track list becomes one list of ids in the same order; for example,
                // two lists of tracks (a, b) and (c) give [[a.MsId, b.MsId], [c.MsId]].
                foreach (ArrayList trackList in response.TrackLists)
                {
                    ArrayList ids = new ArrayList(trackList.Count);
                    foreach (MSTrack track in trackList)
                    {
                        ids.Add(track.MsId);
                    }
                    arrayOfTrackIdArrays.Add(ids);
                }
            }
            return responseOk;
        }
        /// <summary>
        /// Community tags, not personal ones, are requested by clearing CreatePersonalTags.
        /// communityTags is an empty list rather than null whenever the call does not succeed.
        /// </summary>
        public static ResponseStatus GetTopCommunityTagsInLibrary(string appId, string userName, string password, long libId, int numberOfTags, out ArrayList communityTags)
        {
            communityTags = new ArrayList();
            if (libId == -1)
            {
                return ResponseStatus.ERROR;
            }
            TagListResponse response = new TagListResponse();
            response.CreatePersonalTags = false;
            OpenStrandsRequest tagsRequest = new OpenStrandsRequest(LIBTAGS_URL, appId, userName, password);
            tagsRequest.AddToPostData("libraryId", libId);
            tagsRequest.AddToPostData("num", numberOfTags);
            ResponseStatus responseOk = tagsRequest.GetResponse(response);
            if (responseOk == ResponseStatus.SUCCESS)
            {
                communityTags = response.Tags; // ArrayList<MSCommunityTag>
            }
            return responseOk;
        }
        /// <summary>
        /// The tag is posted with AddToPostData, unlike LookupTags, which sends names through
        /// AddEncodedStringsToPostData. The result is reduced to track ids and stays an empty list
        /// on failure.
        /// </summary>
        public static ResponseStatus GetLibraryTracksWithTag(string appId, string userName, string password,
            long libId, string tag, int numberOfTracks, out ArrayList trackIds)
        {
            trackIds = new ArrayList();
            if (libId == -1)
            {
                return ResponseStatus.ERROR;
            }
            SimpleTrackListResponse response = new SimpleTrackListResponse();
            response.CreateRecTracks = false;
            OpenStrandsRequest tracksRequest = new OpenStrandsRequest(LIBTRKSTAG_URL, appId, userName, password);
            tracksRequest.AddToPostData("libraryId", libId);
            tracksRequest.AddToPostData("tag", tag);
            tracksRequest.AddToPostData("num", numberOfTracks);
            ResponseStatus responseOk = tracksRequest.GetResponse(response);
            if (responseOk == ResponseStatus.SUCCESS)
            {
                foreach (MSTrack track in response.Tracks)
                {
                    trackIds.Add(track.MsId);
                }
            }
            return responseOk;
        }
        /// <summary>
        /// Accepts any mix of ids, aliases and user names, and skips lists that are null or empty.
        /// Aliases go through the encoded-string helper while user names do not. "showStatus" is
        /// always sent, and users stays null unless the call succeeds.
        /// </summary>
        private static ResponseStatus LookupUsers(string appId, ArrayList userIds, ArrayList aliases, ArrayList userNames, out ArrayList users)
        {
            users = null;
            OpenStrandsRequest userRequest = new OpenStrandsRequest(USRLKP_URL, appId);
            if (userIds != null && userIds.Count > 0)
            {
                userRequest.AddIdsToPostData("id", userIds);
            }
            if (aliases != null && aliases.Count > 0)
            {
                userRequest.AddEncodedStringsToPostData("alias", aliases);
            }
            if (userNames != null && userNames.Count > 0)
            {
                userRequest.AddStringsToPostData("username", userNames);
            }
            userRequest.AddToPostData("showStatus", true); // if the user has added this wstr then lookup up users will show the online status as well
            UserListResponse response = new UserListResponse();
            ResponseStatus responseOk = userRequest.GetResponse(response);
            if (responseOk == ResponseStatus.SUCCESS)
            {
                users = new ArrayList(response.Users);
            }
            return responseOk;

        }
        /// <summary>
        /// On NOINPUT the caller gets an empty list here, whereas the alias and user-name variants
        /// leave users null.
        /// </summary>
        public static ResponseStatus LookupUsersById(string appId, ArrayList userIds, out ArrayList users)
        {
            users = new ArrayList();
            if (userIds == null || userIds.Count == 0)
            {
                return ResponseStatus.NOINPUT;
            }
            return LookupUsers(appId, userIds, null, null, out users);
        }
        /// <summary>
        /// Sends only the aliases to LookupUsers, after a null or empty list returns NOINPUT.
        /// </summary>
        public static ResponseStatus LookupUsersByAlias(string appId, ArrayList aliases, out ArrayList users)
        {
            users = null;
            if (aliases == null || aliases.Count == 0)
            {
                return ResponseStatus.NOINPUT;
            }
            return LookupUsers(appId, null, aliases, null, out users);
        }
        /// <summary>
        /// Sends only the user names to LookupUsers, after a null or empty list returns NOINPUT.
        /// </summary>
        public static ResponseStatus LookupUsersByUserName(string appId, ArrayList userNames, out ArrayList users)
        {
            users = null;
            if (userNames == null || userNames.Count == 0)
            {
                return ResponseStatus.NOINPUT;
            }
            return LookupUsers(appId, null, null, userNames, out users);
        }
        /// <summary>
        /// An id of -1 gives NOINPUT; user stays null unless the lookup returns exactly one user.
        /// </summary>
        public static ResponseStatus LookupUserById(string appId, long userId, out MSUser user)
        {
            user = null;
            if (userId == -1)
            {
                return ResponseStatus.NOINPUT;
            }
            ArrayList userIds = new ArrayList();
            // Overwritten by the out argument of LookupUsersById, so its initial contents are
            // never read.
            ArrayList userObjs = new ArrayList();
            userIds.Add(userId);
            ResponseStatus responseOk = LookupUsersById(appId, userIds, out userObjs);
            if (responseOk == ResponseStatus.SUCCESS && userObjs.Count == 1)
            {
                user = (MSUser)userObjs[0];
            }
            return responseOk;
        }
        /// <summary>
        /// Only an empty string is checked here; the alias is wrapped in a list and user is set
        /// only when exactly one match comes back.
        /// </summary>
        public static ResponseStatus LookupUserByAlias(string appId, string alias, out MSUser user)
        {
            user = null;
            if (alias.Equals(string.Empty))
            {
                return ResponseStatus.NOINPUT;
            }
            ArrayList aliases = new ArrayList();
            ArrayList users = new ArrayList();
            aliases.Add(alias);
            ResponseStatus responseOk = LookupUsersByAlias(appId, aliases, out users);
            if (responseOk == ResponseStatus.SUCCESS && users.Count == 1)
            {
                user = (MSUser)users[0];
            }
            return responseOk;
        }
        /// <summary>
        /// Works like LookupUserByAlias but searches by user name; an empty name gives NOINPUT.
        /// </summary>
        public static ResponseStatus LookupUserByUserName(string appId, string userName, out MSUser user)
        {
            user = null;
            if (userName.Equals(string.Empty))
            {
                return ResponseStatus.NOINPUT;
            }
            ArrayList userNames = new ArrayList();
            ArrayList users = new ArrayList();
            userNames.Add(userName);
            ResponseStatus responseOk = LookupUsersByUserName(appId, userNames, out users);
            if (responseOk == ResponseStatus.SUCCESS && users.Count == 1)
            {
                user = (MSUser)users[0];
            }
            return responseOk;
        }
        /// <summary>
        /// A null track, album or artist gives NOINPUT. A -1 id on any of the three returns SUCCESS
        /// without a request, so callers cannot tell a skipped report from a sent one.
        /// </summary>
        public static ResponseStatus StartPlay(string appId, string userName, string password, MSPlayedTrack track, bool visible)
        {
            if (track == null || track.Album == null || track.Artist == null)
            {
                return ResponseStatus.NOINPUT;
            }
            else if (track.MsId == -1 || track.Album.MsId == -1 || track.Artist.MsId == -1)
            {
                // this is a unknown track, so don't play it to SelteMex
                return ResponseStatus.SUCCESS; // claim success for simplicity
            }
            OpenStrandsRequest playRequest = new OpenStrandsRequest(TRKSTRT_URL, appId, userName, password);
            playRequest.AddToPostData("artistId", track.Artist.MsId);
            playRequest.AddToPostData("albumId", track.Album.MsId);
            playRequest.AddToPostData("trackId", track.MsId);
            playRequest.AddToPostData("isVisible", visible);
            // currentTime is the client clock at send time, while startTime comes from the track,
            // so both moments reach the server.
            playRequest.AddToPostData("currentTime", DateTime.Now);
            playRequest.AddToPostData("startTime", track.StartTime);
            return playRequest.GetResponse();
        }
        /// <summary>
        /// Has the same guards as StartPlay, and also reports the end time, skip and shuffle flags,
        /// the local time zone, the play source and any playlist name.
        /// </summary>
        public static ResponseStatus StopPlay(string appId, string userName, string password, MSPlayedTrack track, bool visible)
        {
            if (track == null || track.Album == null || track.Artist == null)
            {
                return ResponseStatus.NOINPUT;
            }
            else if (track.MsId == -1 || track.Album.MsId == -1 || track.Artist.MsId == -1)
            {   // this is a unknown track, so don't send it to SelteMex
                return ResponseStatus.SUCCESS; // claim success for simplicity
            }
            OpenStrandsRequest stopRequest = new OpenStrandsRequest(TRKEND_URL, appId, userName, password);
            stopRequest.AddToPostData("artistId", track.Artist.MsId);
            stopRequest.AddToPostData("albumId", track.Album.MsId);
            stopRequest.AddToPostData("trackId", track.MsId);
            stopRequest.AddToPostData("isVisible", visible);
            stopRequest.AddToPostData("currentTime", DateTime.Now);
            stopRequest.AddToPostData("startTime", track.StartTime);
            stopRequest.AddToPostData("endTime", track.StopTime);
            stopRequest.AddToPostData("isSkip", track.Skipped);
            stopRequest.AddToPostData("isShuffle", track.Shuffle);
            stopRequest.AddToPostData("timeZone", MSUtility.GetTimeZone());
            // LIBRARY sends "Library" and MUSICSTORE sends "MusicStore"; any other source omits
            // the field entirely.
            switch (track.Source)
            {
                case PlaySource.LIBRARY:
                    stopRequest.AddToPostData("source", "Library");
                    break;
                case PlaySource.MUSICSTORE:
                    stopRequest.AddToPostData("source", "MusicStore");
                    break;
                default:
                    break;
            }
            // The playlist field is added only for a non-empty name; Playlist must not be null,
            // since Equals is called on it.
            if (!track.Playlist.Equals(string.Empty))
            {
                stopRequest.AddToPostData("playlist", track.Playlist);
            }
            return stopRequest.GetResponse();
        }
        /// <summary>
        /// Updates the Online flag on the caller's own MSUser objects instead of returning a new
        /// list, and posts one "userId" field per user. On a failed request the flags are left
        /// unchanged.
        /// </summary>
        public static ResponseStatus UsersOnline(string appId, ArrayList users)
        {
            if (users == null || users.Count == 0)
            {
                return ResponseStatus.NOINPUT;
            }
            UsersOnlineResponse response = new UsersOnlineResponse();
            OpenStrandsRequest onlineRequest = new OpenStrandsRequest(USRONLNE_URL, appId);
            foreach (MSUser user in users)
            {
                onlineRequest.AddToPostData("userId", user.MsId);
            }
            ResponseStatus responseOk = onlineRequest.GetResponse(response);
            if (responseOk == ResponseStatus.SUCCESS)
            {
                foreach (MSUser user in users)
                {
                    // A user with no entry in the returned map reads as null and is set offline,
                    // so every passed user ends with a definite value after SUCCESS.
                    if (response.OnlineMap[user.MsId] != null)
                    {
                        user.Online = (bool)response.OnlineMap[user.MsId];
                    }
                    else
                    {
                        user.Online = false;
                    }
                }
            }
            return responseOk;
        }
        /// <summary>
        /// Builds a throwaway MSUser holding only the id, runs UsersOnline on it, and reads the
        /// flag back. online stays false on NOINPUT or failure.
        /// </summary>
        public static ResponseStatus UserOnline(string appId, long userId, out bool online)
        {
            online = false;
            if (userId == -1)
            {
                return ResponseStatus.NOINPUT;
            }
            MSUser user = new MSUser();
            user.MsId = userId;
            ArrayList users = new ArrayList(1);
            users.Add(user);
            ResponseStatus responseOk = UsersOnline(appId, users);
            if (responseOk == ResponseStatus.SUCCESS)
            {
                online = ((MSUser)users[0]).Online;
            }
            return responseOk;
        }
        /// <summary>
        /// The returned map is copied into a new Hashtable keyed by user id; UserHistory reads each
        /// value as an ArrayList of track ids.
        /// </summary>
        public static ResponseStatus UsersHistory(string appId, ArrayList userIds, out Hashtable history)
        {
            history = null;
            if (userIds == null || userIds.Count == 0)
            {
                return ResponseStatus.NOINPUT;
            }
            ListeningHistoryListResponse response = new ListeningHistoryListResponse();
            OpenStrandsRequest histRequest = new OpenStrandsRequest(LSTNUSR_URL, appId);
            histRequest.AddIdsToPostData("id", userIds);
            ResponseStatus responseOk = histRequest.GetResponse(response);
            if (responseOk == ResponseStatus.SUCCESS)
            {
                history = new Hashtable(response.HistoryList);
            }
            return responseOk;
        }
        /// <summary>
        /// userHist stays null when the status is not SUCCESS and also when the map has no entry
        /// for this id, so SUCCESS with a null list means no history came back for that user.
        /// </summary>
        public static ResponseStatus UserHistory(string appId, long userId, out ArrayList userHist)
        {
            userHist = null;
            if (userId == -1)
            {
                return ResponseStatus.NOINPUT;
            }
            Hashtable userHistMap;
            ArrayList userIds = new ArrayList();
            userIds.Add(userId);
            ResponseStatus responseOk = UsersHistory(appId, userIds, out userHistMap);
            if (responseOk == ResponseStatus.SUCCESS && userHistMap[userId] != null)
            {
                userHist = new ArrayList();
                // Each entry is unboxed as a long while being copied, so the map's values must
                // hold boxed longs.
                foreach (long trackId in (ArrayList)userHistMap[userId])
                {
                    userHist.Add(trackId);
                }
            }
            return responseOk;
        }
        // artists
        public static ResponseStatus UsersListeningToArtists(string appId, ArrayList artistIds, out ArrayList users)
        {
            users = null;
            if (artistIds == null || artistIds.Count == 0)
            {
                return ResponseStatus.NOINPUT;
            }
            UserListResponse response = new UserListResponse();
            OpenStrandsRequest usersRequest = new OpenStrandsRequest(LSTNART_URL, appId);
            usersRequest.AddIdsToPostData("id", artistIds);
            ResponseStatus responseOk = usersRequest.GetResponse(response);
            if (responseOk == ResponseStatus.SUCCESS)
            {
                users = new ArrayList(response.Users);
                foreach (MSUser user in users)
                {
                    // Users found through listening data are tagged LISTENING so callers can tell
                    // where they came from.
                    user.Type = MSUser.UserType.LISTENING;
                }
            }
            return responseOk;
        }
        /// <summary>
        /// An id of -1 gives NOINPUT; any other id is wrapped in a list for
        /// UsersListeningToArtists.
        /// </summary>
        public static ResponseStatus UsersListeningToArtist(string appId, long artistId, out ArrayList users)
        {
            users = null;
            if (artistId == -1)
            {
                return ResponseStatus.NOINPUT;
            }
            ArrayList artistIds = new ArrayList();
            artistIds.Add(artistId);
            return UsersListeningToArtists(appId, artistIds, out users);
        }

        // albums

        public static ResponseStatus UsersListeningToAlbums(string appId, ArrayList albumIds, out ArrayList users)
        {
            users = null;
            if (albumIds == null || albumIds.Count == 0)
            {
                return ResponseStatus.NOINPUT;
            }
            UserListResponse response = new UserListResponse();
            OpenStrandsRequest usersRequest = new OpenStrandsRequest(LSTNALB_URL, appId);
            usersRequest.AddIdsToPostData("id", albumIds);
            ResponseStatus responseOk = usersRequest.GetResponse(response);
            if (responseOk == ResponseStatus.SUCCESS)
            {
                users = new ArrayList(response.Users);
                foreach (MSUser user in users)
                {
                    // Users found through album listening are tagged LISTENING, as for artists.
                    user.Type = MSUser.UserType.LISTENING;
                }
            }
            return responseOk;
        }
        /// <summary>
        /// An id of -1 gives NOINPUT; otherwise it delegates with a one-element list.
        /// </summary>
        public static ResponseStatus UsersListeningToAlbum(string appId, long albumId, out ArrayList users)
        {
            users = null;
            if (albumId == -1)
            {
                return ResponseStatus.NOINPUT;
            }
            ArrayList albumIds = new ArrayList();
            albumIds.Add(albumId);
            return UsersListeningToAlbums(appId, albumIds, out users);
        }
        // tracks
        public static ResponseStatus UsersListeningToTracks(string appId, ArrayList trackIds, out ArrayList users)
        {
            users = null;
            if (trackIds == null || trackIds.Count == 0)
            {
                return ResponseStatus.NOINPUT;
            }
            UserListResponse response = new UserListResponse();
            OpenStrandsRequest usersRequest = new OpenStrandsRequest(LSTNTRK_URL, appId);
            usersRequest.AddIdsToPostData("id", trackIds);
            ResponseStatus responseOk = usersRequest.GetResponse(response);
            if (responseOk == ResponseStatus.SUCCESS)
            {
                users = new ArrayList(response.Users);
                foreach (MSUser user in users)
                {
                    // Users found through track listening are tagged LISTENING, as for artists.
                    user.Type = MSUser.UserType.LISTENING;
                }
            }
            return responseOk;
        }
        /// <summary>
        /// An id of -1 gives NOINPUT; otherwise it delegates with a one-element list.
        /// </summary>
        public static ResponseStatus UsersListeningToTrack(string appId, long trackId, out ArrayList users)
        {
            users = null;
            if (trackId == -1)
            {
                return ResponseStatus.NOINPUT;
            }
            ArrayList trackIds = new ArrayList();
            trackIds.Add(trackId);
            return UsersListeningToTracks(appId, trackIds, out users);
        }
        // now listening history
        public static ResponseStatus ListeningHistoryForUser(string appId, int max, MSUser oldUser, bool populateUser)
        {
            ArrayList plays = null;
            if (oldUser.MsId == -1)
            {
                return ResponseStatus.NOINPUT;
            }
            PlayEventListResponse response = new PlayEventListResponse();
            // UserRequired follows populateUser, so user details are expected in the response only
            // when the extra lookupUsers and showStatus fields are sent.
            response.UserRequired = populateUser;
            OpenStrandsRequest historyRequest = new OpenStrandsRequest(USRHIST_URL, appId);
            historyRequest.AddToPostData("id", oldUser.MsId);
            historyRequest.AddToPostData("num", max);
            historyRequest.AddToPostData("lookupTracks", true);
            historyRequest.AddToPostData("unique", false);
            if (populateUser)
            {
                historyRequest.AddToPostData("lookupUsers", true);
                historyRequest.AddToPostData("showStatus", true); // if the user has added this wstr set then show whether user is online
            }
            ResponseStatus responseOk = historyRequest.GetResponse(response);
            if (responseOk == ResponseStatus.SUCCESS)
            {
                plays = new ArrayList(response.PlayEvents);
                // the protocol does not give us the userIds in this one
                foreach (MSExternalTrackPlayed play in plays)
                {
                    // Stamping the id on every play means each UserPlayed carries the requested
                    // user's id, which later code can rely on when it compares users.
                    play.UserPlayed.MsId = oldUser.MsId;
                }
                if (plays != null && plays.Count > 0)
                {
                    // Only the first play is used as the source of profile data, because every
                    // play in this history belongs to the same user.
                    if (populateUser)
                    {
                        MSExternalTrackPlayed myTrackPlayed = (MSExternalTrackPlayed)plays[0];
                        MSUser user = myTrackPlayed.UserPlayed;
                        oldUser.Alias = user.Alias;
                        oldUser.ContentURI = user.ContentURI;
                        oldUser.Country = user.Country;
                        oldUser.Name = user.Name;
                        oldUser.Online = user.Online;
                        oldUser.PicturePath = user.PicturePath;
                        oldUser.PictureThumbnailPath = user.PictureThumbnailPath;
                        oldUser.ShareProfile = user.ShareProfile;
                        oldUser.LastActivityTime = user.LastActivityTime;
                        oldUser.Online = user.Online;
                    }
                    // Tracks are added to the existing TrackHistory without clearing it first, so
                    // calling twice on the same MSUser adds the plays twice.
                    foreach (MSExternalTrackPlayed play in plays)
                    {
                        MSTrack track = play.TrackPlayed;
                        oldUser.TrackHistory.Add(track);
                    }
                }
            }
            return responseOk;
        }
        public static ResponseStatus ListeningHistoryForTrack(string appId, long trackId, int max, out ArrayList trackPlayedEvents)
        {
            trackPlayedEvents = null;
            if (trackId == -1)
            {
                return ResponseStatus.NOINPUT;
            }
            PlayEventListResponse response = new PlayEventListResponse();
            response.UserRequired = false;
            OpenStrandsRequest trackHistRequest = new OpenStrandsRequest(TRKHIST_URL, appId);
            trackHistRequest.AddToPostData("id", trackId);
            trackHistRequest.AddToPostData("num", max);
            ResponseStatus responseOk = trackHistRequest.GetResponse(response);
            if (responseOk == ResponseStatus.SUCCESS)
            {
                trackPlayedEvents = new ArrayList(response.PlayEvents);
                foreach (MSExternalTrackPlayed trackPlayed in trackPlayedEvents)
                {
                    // Users in a track's history are tagged LISTENING, as with the other listening
                    // lookups.
                    trackPlayed.UserPlayed.Type = MSUser.UserType.LISTENING;
                }
            }
            return responseOk;
        }
        /// <summary>
        /// Makes no input check beyond the credentials given to the request. It always asks for
        /// online status and tags every returned user as INFLUENCE.
        /// </summary>
        public static ResponseStatus GetInfluences(string appId, string userName, string password, out ArrayList users)
        {
            users = null;
            UserListResponse response = new UserListResponse();
            OpenStrandsRequest infListRequest = new OpenStrandsRequest(INFLIST_URL, appId, userName, password);
            infListRequest.AddToPostData("showStatus", true); // if the user has added this wstr then show online status
            ResponseStatus responseOk = infListRequest.GetResponse(response);
            if (responseOk == ResponseStatus.SUCCESS)
            {
                users = new ArrayList(response.Users);
                foreach (MSUser user in users)
                {
                    user.Type = MSUser.UserType.INFLUENCE;
                }
            }
            return responseOk;
        }
        /// <summary>
        /// Posts every id under "userId" in one request; a null or empty list gives NOINPUT.
        /// </summary>
        public static ResponseStatus AddInfluences(string appId, string userName, string password, ArrayList userIds)
        {
            if (userIds == null || userIds.Count == 0)
            {
                return ResponseStatus.NOINPUT;
            }
            OpenStrandsRequest infAddRequest = new OpenStrandsRequest(INFADD_URL, appId, userName, password);
            infAddRequest.AddIdsToPostData("userId", userIds);
            return infAddRequest.GetResponse();
        }
        /// <summary>
        /// An id of -1 gives NOINPUT; otherwise it delegates with a one-element list.
        /// </summary>
        public static ResponseStatus AddInfluence(string appId, string userName, string password, long userId)
        {
            if (userId == -1)
            {
                return ResponseStatus.NOINPUT;
            }
            ArrayList userIds = new ArrayList();
            userIds.Add(userId);
            return AddInfluences(appId, userName, password, userIds);
        }
        /// <summary>
        /// Mirrors AddInfluences against the remove servlet, with the same NOINPUT rule.
        /// </summary>
        public static ResponseStatus RemoveInfluences(string appId, string userName, string password, ArrayList userIds)
        {
            if (userIds == null || userIds.Count == 0)
            {
                return ResponseStatus.NOINPUT;
            }
            OpenStrandsRequest infRemRequest = new OpenStrandsRequest(INFREM_URL, appId, userName, password);
            infRemRequest.AddIdsToPostData("userId", userIds);
            return infRemRequest.GetResponse();
        }
        /// <summary>
        /// An id of -1 gives NOINPUT; otherwise it delegates with a one-element list.
        /// </summary>
        public static ResponseStatus RemoveInfluence(string appId, string userName, string password, long userId)
        {
            if (userId == -1)
            {
                return ResponseStatus.NOINPUT;
            }
            ArrayList userIds = new ArrayList();
            userIds.Add(userId);
            return RemoveInfluences(appId, userName, password, userIds);
        }
        /// <summary>
        /// Unlike GetInfluences, online status is requested only when showStatus is true. Returned
        /// users come from the response's Contacts and are tagged CONTACT.
        /// </summary>
        public static ResponseStatus GetContacts(string appId, string userName, string password, bool showStatus, out ArrayList users)
        {
            users = null;
            ContactListResponse response = new ContactListResponse();
            OpenStrandsRequest conListRequest = new OpenStrandsRequest(CONLIST_URL, appId, userName, password);
            if (showStatus)
            {
                conListRequest.AddToPostData("showStatus", true); // if the user has added this wstr then show online status
            }
            ResponseStatus responseOk = conListRequest.GetResponse(response);
            if (responseOk == ResponseStatus.SUCCESS)
            {
                users = new ArrayList(response.Contacts);
                foreach (MSUser user in users)
                {
                    user.Type = MSUser.UserType.CONTACT;
                }
            }
            return responseOk;
        }
        /// <summary>
        /// One message is sent with the whole batch, so every requested user receives the same
        /// text.
        /// </summary>
        public static ResponseStatus RequestContacts(string appId, string userName, string password, ArrayList userIds, string message)
        {
            if (userIds == null || userIds.Count == 0)
            {
                return ResponseStatus.NOINPUT;
            }
            OpenStrandsRequest conReqRequest = new OpenStrandsRequest(CONREQ_URL, appId, userName, password);
            conReqRequest.AddIdsToPostData("userId", userIds);
            conReqRequest.AddToPostData("message", message);
            return conReqRequest.GetResponse();
        }
        /// <summary>
        /// An id of -1 gives NOINPUT; otherwise it delegates with a one-element list and the same
        /// message.
        /// </summary>
        public static ResponseStatus RequestContact(string appId, string userName, string password, long userId, string message)
        {
            if (userId == -1)
            {
                return ResponseStatus.NOINPUT;
            }
            ArrayList userIds = new ArrayList();
            userIds.Add(userId);
            return RequestContacts(appId, userName, password, userIds, message);
        }
        /// <summary>
        /// Posts all ids under "userId" in one request; a null or empty list gives NOINPUT.
        /// </summary>
        public static ResponseStatus AcceptContacts(string appId, string userName, string password, ArrayList userIds)
        {
            if (userIds == null || userIds.Count == 0)
            {
                return ResponseStatus.NOINPUT;
            }
            OpenStrandsRequest conAcceptRequest = new OpenStrandsRequest(CONACPT_URL, appId, userName, password);
            conAcceptRequest.AddIdsToPostData("userId", userIds);
            return conAcceptRequest.GetResponse();
        }
        public static ResponseStatus AcceptContact(string appId, string userName, string password, long userId)
        {
            if (userId == -1)
            {
                return ResponseStatus.NOINPUT;
            }
            ArrayList userIds = new ArrayList();
            userIds.Add(userId);
            return AcceptContacts(appId, userName, password, userIds);
        }
        /// <summary>
        /// Built like AcceptContacts but sent to the deny servlet.
        /// </summary>
        public static ResponseStatus DenyContacts(string appId, string userName, string password, ArrayList userIds)
        {
            if (userIds == null || userIds.Count == 0)
            {
                return ResponseStatus.NOINPUT;
            }
            OpenStrandsRequest conDenyRequest = new OpenStrandsRequest(CONDNY_URL, appId, userName, password);
            conDenyRequest.AddIdsToPostData("userId", userIds);
            return conDenyRequest.GetResponse();
        }
        public static ResponseStatus DenyContact(string appId, string userName, string password, long userId)
        {
            if (userId == -1)
            {
                return ResponseStatus.NOINPUT;
            }
            ArrayList userIds = new ArrayList();
            userIds.Add(userId);
            return DenyContacts(appId, userName, password, userIds);
        }
        /// <summary>
        /// Built like AcceptContacts but sent to the remove servlet.
        /// </summary>
        public static ResponseStatus RemoveContacts(string appId, string userName, string password, ArrayList userIds)
        {
            if (userIds == null || userIds.Count == 0)
            {
                return ResponseStatus.NOINPUT;
            }
            OpenStrandsRequest conRemRequest = new OpenStrandsRequest(CONREM_URL, appId, userName, password);
            conRemRequest.AddIdsToPostData("userId", userIds);
            return conRemRequest.GetResponse();
        }
        public static ResponseStatus RemoveContact(string appId, string userName, string password, long userId)
        {
            if (userId == -1)
            {
                return ResponseStatus.NOINPUT;
            }
            ArrayList userIds = new ArrayList();
            userIds.Add(userId);
            return RemoveContacts(appId, userName, password, userIds);
        }
        /// <summary>
        /// A null playlist gives ERROR rather than NOINPUT; otherwise the playlist is serialized
        /// with toXSPF and posted as the single "playlist" field.
        /// </summary>
        public static ResponseStatus UploadPlaylist(string appId, string userName, string password, MSPlaylist playlist)
        {
            if (playlist == null)
            {
                return ResponseStatus.ERROR;
            }
            OpenStrandsRequest plUploadRequest = new OpenStrandsRequest(PLSTUPLD_URL, appId, userName, password);
            plUploadRequest.AddToPostData("playlist", playlist.toXSPF());
            return plUploadRequest.GetResponse();
        }
        /// <summary>
        /// Requires a non-empty user name and password and returns ERROR, not NOINPUT, without
        /// them. The context field is sent only when a current track is given, and the filter only
        /// when it is non-empty. recommendedTracks is an empty list on any failure.
        /// </summary>
        private static ResponseStatus GetHistoricalTrackRecommendations(string appId, string userName, string password,
            MSPlayedTrack currentTrack, int maxRecs, string filter, out ArrayList recommendedTracks)
        {
            recommendedTracks = new ArrayList();
            if (userName == null || userName.Equals(string.Empty) || password == null || password.Equals(string.Empty))
            {
                return ResponseStatus.ERROR;
            }
            SimpleTrackListResponse response = new SimpleTrackListResponse();
            response.CreateRecTracks = true;
            OpenStrandsRequest recRequest = new OpenStrandsRequest(RECHIST_URL, appId, userName, password);
            recRequest.AddToPostData("max", maxRecs);
            if (currentTrack != null)
            {
                string context = string.Empty;
                // The context comes from where the current track was played. For example, a
                // LIBRARY track sends "library", a MUSICSTORE track sends "store", and any other
                // source sends the track's playlist name.
                if (currentTrack.Source == PlaySource.LIBRARY)
                {
                    context = "library";
                }
                else if (currentTrack.Source == PlaySource.MUSICSTORE)
                {
                    context = "store";
                }
                else
                {
                    context = currentTrack.Playlist;
                }
                recRequest.AddToPostData("context", context);
            }
            if (filter != null && !filter.Equals(string.Empty))
            {
                recRequest.AddToPostData("filter", filter);
            }
            ResponseStatus responseOk = recRequest.GetResponse(response);
            if (responseOk == ResponseStatus.SUCCESS)
            {
                recommendedTracks = response.Tracks;
                foreach (MSRecTrack track in recommendedTracks)
                {
                    // Every historical recommendation is marked Historical, whatever kind the
                    // response gave it.
                    track.Kind = MSRecTrack.RecKind.Historical;
                }
            }
            return responseOk;
        }
        /// <summary>
        /// Unlike most library calls, a -1 library id here returns NOINPUT. The filter rule is
        /// built from the id; for example, library 7 gives "UserLibrary,False,0|7".
        /// </summary>
        public static ResponseStatus GetNonLibraryHistoricalTrackRecommendations(string appId, string userName, string password,
            long libId, MSPlayedTrack currentTrack, int maxRecs, out ArrayList recommendedTracks)
        {
            recommendedTracks = null;
            if (libId == -1)
            {
                return ResponseStatus.NOINPUT;
            }
            string libRule = "UserLibrary,False,0|" + libId.ToString();
            return GetHistoricalTrackRecommendations(appId, userName, password, currentTrack, maxRecs, libRule, out recommendedTracks);
        }
        /// <summary>
        /// Passes an empty filter, so the private overload sends no filter field and
        /// recommendations are not restricted by a library rule.
        /// </summary>
        public static ResponseStatus GetHistoricalTrackRecommendations(string appId, string userName, string password,
            MSPlayedTrack currentTrack, int maxRecs, out ArrayList recommendedTracks)
        {
            return GetHistoricalTrackRecommendations(appId, userName, password, currentTrack, maxRecs, string.Empty, out recommendedTracks);
        }
        /// <summary>
        /// Needs no credentials and leaves each track's Kind as parsed; the public callers set Kind
        /// themselves after a successful call.
        /// </summary>
        private static ResponseStatus GetTrackRecommendations(string appId, ArrayList inputTrackIds, int maxTracks, string filter, out ArrayList recommendedTracks)
        {
            recommendedTracks = new ArrayList();
            if (inputTrackIds == null || inputTrackIds.Count == 0)
            {
                return ResponseStatus.NOINPUT;
            }
            SimpleTrackListResponse response = new SimpleTrackListResponse();
            response.CreateRecTracks = true;
            OpenStrandsRequest recRequest = new OpenStrandsRequest(RECTRK_URL, appId);
            recRequest.AddIdsToPostData("id", inputTrackIds);
            recRequest.AddToPostData("max", maxTracks);
            if (filter != null && !filter.Equals(string.Empty))
            {
                recRequest.AddToPostData("filter", filter);
            }
            ResponseStatus responseOk = recRequest.GetResponse(response);
            if (responseOk == ResponseStatus.SUCCESS)
            {
                recommendedTracks = response.Tracks;
            }
            return responseOk;
        }
        /// <summary>
        /// The track id and library id are both checked against -1 and either gives NOINPUT. The
        /// rule text is the same as in GetNonLibraryHistoricalTrackRecommendations; for example,
        /// library 7 gives "UserLibrary,False,0|7".
        /// </summary>
        public static ResponseStatus GetNonLibrarySingleTrackRecommendations(string appId,
            long libId, long trackId, int maxRecs, out ArrayList recommendedTracks)
        {
            recommendedTracks = null;
            if (trackId == -1)
            {
                return ResponseStatus.NOINPUT;
            }
            if (libId == -1)
            {
                return ResponseStatus.NOINPUT;
            }
            ArrayList trackIds = new ArrayList(1);
            trackIds.Add(trackId);
            string libRule = "UserLibrary,False,0|" + libId.ToString();
            ResponseStatus responseOk = GetTrackRecommendations(appId, trackIds, maxRecs, libRule, out recommendedTracks);
            if (responseOk == ResponseStatus.SUCCESS)
            {
                foreach (MSRecTrack track in recommendedTracks)
                {
                    // Single-track recommendations are marked Regular, both with and without the
                    // library filter.
                    track.Kind = MSRecTrack.RecKind.Regular;
                }
            }
            return responseOk;
        }
        /// <summary>
        /// Sends the single id with no filter and marks every result Regular, matching the
        /// library-filtered variant.
        /// </summary>
        public static ResponseStatus GetSingleTrackRecommendations(string appId, long inputTrackId, int maxTracks, out ArrayList recommendedTracks)
        {
            recommendedTracks = null;
            if (inputTrackId == -1)
            {
                return ResponseStatus.NOINPUT;
            }
            ArrayList trackIds = new ArrayList(1);
            trackIds.Add(inputTrackId);
            ResponseStatus responseOk = GetTrackRecommendations(appId, trackIds, maxTracks, string.Empty, out recommendedTracks);
            if (responseOk == ResponseStatus.SUCCESS)
            {
                foreach (MSRecTrack track in recommendedTracks)
                {
                    track.Kind = MSRecTrack.RecKind.Regular;
                }
            }
            return responseOk;
        }
        /// <summary>
        /// Seeds recommendations with the playlist's current ids and returns only the ids of the
        /// new tracks. The rule differs from the non-library calls only in its second field; for
        /// example, library 7 gives "UserLibrary,True,0|7".
        /// </summary>
        public static ResponseStatus GetTracksToCompletePlaylist(string appId, long libId, ArrayList inputTrackIds, int maxTracks, out ArrayList outputTrackIds)
        {
            outputTrackIds = new ArrayList();
            if (inputTrackIds == null || inputTrackIds.Count == 0)
            {
                return ResponseStatus.NOINPUT;
            }
            if (libId == -1)
            {
                return ResponseStatus.ERROR;
            }
            string libRule = "UserLibrary,True,0|" + libId.ToString();
            ArrayList recs = new ArrayList();
            ResponseStatus responseOk = GetTrackRecommendations(appId, inputTrackIds, maxTracks, libRule, out recs);
            if (responseOk == ResponseStatus.SUCCESS)
            {
                foreach (MSTrack track in recs)
                {
                    outputTrackIds.Add(track.MsId);
                }
            }
            return responseOk;
        }
        /// <summary>
        /// Tag names go through the encoded-string helper under repeated "tag" keys; tags stays
        /// null unless the call succeeds.
        /// </summary>
        public static ResponseStatus LookupTags(string appId, ArrayList tagNames, out ArrayList tags)
        {
            tags = null;
            if (tagNames == null || tagNames.Count == 0)
            {
                return ResponseStatus.NOINPUT;
            }
            TagListResponse response = new TagListResponse();
            OpenStrandsRequest tagRequest = new OpenStrandsRequest(TAGLKP_URL, appId);
            tagRequest.AddEncodedStringsToPostData("tag", tagNames);
            ResponseStatus responseOk = tagRequest.GetResponse(response);
            if (responseOk == ResponseStatus.SUCCESS)
            {
                tags = new ArrayList(response.Tags);
            }
            return responseOk;
        }
        /// <summary>
        /// A null or empty name gives NOINPUT; tag is set only when exactly one tag comes back.
        /// </summary>
        public static ResponseStatus LookupTag(string appId, string tagName, out MSCommunityTag tag)
        {
            tag = null;
            if (tagName == null || tagName.Equals(string.Empty))
            {
                return ResponseStatus.NOINPUT;
            }
            ArrayList tags;
            ArrayList tagNames = new ArrayList();
            tagNames.Add(tagName);
            ResponseStatus responseOk = LookupTags(appId, tagNames, out tags);
            if (responseOk == ResponseStatus.SUCCESS && tags != null && tags.Count == 1)
            {
                tag = (MSCommunityTag)tags[0];
            }
            return responseOk;
        }
        public static ResponseStatus LookupCommunityTrackTags(string appId, long trackId, out ArrayList communityTags)
        {
            communityTags = null;
            if (trackId == -1)
            {
                return ResponseStatus.NOINPUT;
            }
            TagListResponse response = new TagListResponse();
            response.CreatePersonalTags = false;
            OpenStrandsRequest tagRequest = new OpenStrandsRequest(CTTLKP_URL, appId);
            tagRequest.AddToPostData("id", trackId);
            ResponseStatus responseOk = tagRequest.GetResponse(response);
            if (responseOk == ResponseStatus.SUCCESS)
            {
                communityTags = new ArrayList(response.Tags);
            }
            return responseOk;
        }
        public static ResponseStatus LookupCommunityPlaylistTags(string appId, long playlistId, out ArrayList communityTags)
        {
            communityTags = null;
            if (playlistId == -1)
            {
                return ResponseStatus.NOINPUT;
            }
            TagListResponse response = new TagListResponse();
            response.CreatePersonalTags = false;
            OpenStrandsRequest tagRequest = new OpenStrandsRequest(CTPLKP_URL, appId);
            tagRequest.AddToPostData("id", playlistId);
            ResponseStatus responseOk = tagRequest.GetResponse(response);
            if (responseOk == ResponseStatus.SUCCESS)
            {
                communityTags = new ArrayList(response.Tags);
                return responseOk;
            }
            return responseOk;
        }
        public static ResponseStatus LookupPersonalTrackTags(string appId, string userName, string password, long trackId, out ArrayList personalTags)
        {
            personalTags = null;
            if (trackId == -1)
            {
                return ResponseStatus.NOINPUT;
            }
            TagListResponse response = new TagListResponse();
            response.CreatePersonalTags = true;
            OpenStrandsRequest tagRequest = new OpenStrandsRequest(PTTLKP_URL, appId, userName, password);
            tagRequest.AddToPostData("id", trackId);
            ResponseStatus responseOk = tagRequest.GetResponse(response);
            if (responseOk == ResponseStatus.SUCCESS)
            {
                personalTags = new ArrayList(response.Tags);
            }
            return responseOk;
        }
        public static ResponseStatus LookupPersonalTracksTags(string appId, string userName, string password, ArrayList trackIDs, out ArrayList personalTagTracks)
        {
            personalTagTracks = null;
            if (trackIDs == null || trackIDs.Count == 0)
            {
                return ResponseStatus.NOINPUT;
            }
            TagListListResponse response = new TagListListResponse();
            response.CreatePersonalTags = true;
            OpenStrandsRequest tagRequest = new OpenStrandsRequest(PTsTLKP_URL, appId, userName, password);
            tagRequest.AddIdsToPostData("id", trackIDs);
            ResponseStatus responseOk = tagRequest.GetResponse(response);
            if (responseOk == ResponseStatus.SUCCESS)
            {
                personalTagTracks = new ArrayList(response.Tracks);
            }
            return responseOk;
        }
        public static ResponseStatus LookupPersonalPlaylistTags(string appId, string userName, string password, long playlistId, out ArrayList personalTags)
        {
            personalTags = null;
            if (playlistId == -1)
            {
                return ResponseStatus.NOINPUT;
            }
            TagListResponse response = new TagListResponse();
            response.CreatePersonalTags = true;
            OpenStrandsRequest tagRequest = new OpenStrandsRequest(PTPLKP_URL, appId, userName, password);
            tagRequest.AddToPostData("id", playlistId);
            ResponseStatus responseOk = tagRequest.GetResponse(response);
            if (responseOk == ResponseStatus.SUCCESS)
            {
                personalTags = new ArrayList(response.Tags);
            }
            return responseOk;
        }
        /// <summary>
        /// The tags are optional: with a null or empty tag list only the ids are posted, and each
        /// tag item goes through AddPersonalTagStringsToPostData.
        /// </summary>
        public static ResponseStatus SetUserTrackTags(string appId, string userName, string password, ArrayList trackIds, ArrayList personalTags)
        {
            if (trackIds == null || trackIds.Count == 0)
            {
                return ResponseStatus.NOINPUT;
            }
            OpenStrandsRequest tagRequest = new OpenStrandsRequest(PTTSET_URL, appId, userName, password);
            tagRequest.AddIdsToPostData("id", trackIds);
            if (personalTags != null && personalTags.Count > 0)
            {
                tagRequest.AddPersonalTagStringsToPostData("tag", personalTags);
            }
            return tagRequest.GetResponse();
        }
        /// <summary>
        /// An id of -1 gives NOINPUT; otherwise it delegates with a one-element list and the same
        /// tags.
        /// </summary>
        public static ResponseStatus SetUserTrackTags(string appId, string userName, string password, long trackId, ArrayList personalTags)
        {
            if (trackId == -1)
            {
                return ResponseStatus.NOINPUT;
            }
            ArrayList trackIds = new ArrayList();
            trackIds.Add(trackId);
            return SetUserTrackTags(appId, userName, password, trackIds, personalTags);
        }
        /// <summary>
        /// Same as SetUserTrackTags, but the ids are playlists and go to the playlist servlet.
        /// </summary>
        public static ResponseStatus SetUserPlaylistTags(string appId, string userName, string password, ArrayList playlistIds, ArrayList personalTags)
        {
            if (playlistIds == null || playlistIds.Count == 0)
            {
                return ResponseStatus.NOINPUT;
            }
            OpenStrandsRequest tagRequest = new OpenStrandsRequest(PTPSET_URL, appId, userName, password);
            tagRequest.AddIdsToPostData("id", playlistIds);
            if (personalTags != null && personalTags.Count > 0)
            {
                tagRequest.AddPersonalTagStringsToPostData("tag", personalTags);
            }
            return tagRequest.GetResponse();
        }
        /// <summary>
        /// An id of -1 gives NOINPUT; otherwise it delegates with a one-element list.
        /// </summary>
        public static ResponseStatus SetUserPlaylistTags(string appId, string userName, string password, long playlistId, ArrayList personalTags)
        {
            if (playlistId == -1)
            {
                return ResponseStatus.NOINPUT;
            }
            ArrayList playlistIds = new ArrayList();
            playlistIds.Add(playlistId);
            return SetUserPlaylistTags(appId, userName, password, playlistIds, personalTags);
        }
        public static ResponseStatus LookupArtists(string appId, ArrayList artistIds, out ArrayList artists)
        {
            artists = null;
            if (artistIds == null || artistIds.Count == 0)
            {
                return ResponseStatus.NOINPUT;
            }
            SimpleArtistListResponse response = new SimpleArtistListResponse();
            OpenStrandsRequest artistRequest = new OpenStrandsRequest(ARTSTLKP_URL, appId);
            artistRequest.AddIdsToPostData("id", artistIds);
            ResponseStatus responseOk = artistRequest.GetResponse(response);
            if (responseOk == ResponseStatus.SUCCESS)
            {
                artists = new ArrayList(response.Artists);
            }
            return responseOk;
        }
        /// <summary>
        /// An id of -1 gives NOINPUT; artist is set only when exactly one artist comes back.
        /// </summary>
        public static ResponseStatus LookupArtist(string appId, long artistId, out MSArtist artist)
        {
            artist = null;
            if (artistId == -1)
            {
                return ResponseStatus.NOINPUT;
            }
            ArrayList ids = new ArrayList();
            ids.Add(artistId);
            ArrayList artists;
            ResponseStatus responseOk = LookupArtists(appId, ids, out artists);
            if (responseOk == ResponseStatus.SUCCESS && artists != null && artists.Count == 1)
            {
                artist = (MSArtist)artists[0];
            }
            return responseOk;
        }
        public static ResponseStatus LookupAlbums(string appId, ArrayList albumIds, out ArrayList albums)
        {
            albums = null;
            if (albumIds == null || albumIds.Count == 0)
            {
                return ResponseStatus.NOINPUT;
            }
            SimpleAlbumListResponse response = new SimpleAlbumListResponse();
            OpenStrandsRequest albumRequest = new OpenStrandsRequest(ALBMLKP_URL, appId);
            albumRequest.AddIdsToPostData("id", albumIds);
            ResponseStatus responseOk = albumRequest.GetResponse(response);
            if (responseOk == ResponseStatus.SUCCESS)
            {
                albums = new ArrayList(response.Albums);
            }
            return responseOk;
        }
        /// <summary>
        /// An id of -1 gives NOINPUT; album is set only when exactly one album comes back.
        /// </summary>
        public static ResponseStatus LookupAlbum(string appId, long albumId, out MSAlbum album)
        {
            album = null;
            if (albumId == -1)
            {
                return ResponseStatus.NOINPUT;
            }
            ArrayList ids = new ArrayList();
            ids.Add(albumId);
            ArrayList albums;
            ResponseStatus responseOk = LookupAlbums(appId, ids, out albums);
            if (responseOk == ResponseStatus.SUCCESS && albums != null && albums.Count == 1)
            {
                album = (MSAlbum)albums[0];
            }
            return responseOk;
        }
        /// <summary>
        /// With a null tracks list, a new empty list is passed to the response. With a non-null
        /// list, it must have the same count as trackIds or NOINPUT is returned, and each MSTrack
        /// is first given its matching id by position. Results come back on those objects, not
        /// through a separate out list.
        /// </summary>
        public static ResponseStatus LookupTracks(string appId, ArrayList trackIds, ref ArrayList tracks)
        {
            if (trackIds == null || trackIds.Count == 0)
            {
                return ResponseStatus.NOINPUT;
            }
            if (tracks == null)
            {
                tracks = new ArrayList(trackIds.Count);
            }
            else if (tracks.Count != trackIds.Count)
            {
                return ResponseStatus.NOINPUT;
            }
            else
            {
                for (int i = 0; i < trackIds.Count; i++)
                {
                    MSTrack track = (MSTrack)tracks[i];
                    // Each trackIds item is unboxed as a long, so ids must be boxed longs; index i
                    // of trackIds is paired with index i of tracks.
                    track.MsId = (long)trackIds[i];
                }
            }
            SimpleTrackListResponse response = new SimpleTrackListResponse(tracks);
            OpenStrandsRequest trackRequest = new OpenStrandsRequest(TRCKLKP_URL, appId);
            trackRequest.AddIdsToPostData("id", trackIds);
            ResponseStatus responseOk = trackRequest.GetResponse(response);
            return responseOk;
        }
        /// <summary>
        /// The track is created when null, even when the id then proves to be -1, so the caller
        /// always ends with a non-null MSTrack.
        /// </summary>
        public static ResponseStatus LookupTrack(string appId, long trackId, ref MSTrack track)
        {
            if (track == null)
            {
                track = new MSTrack(false);
            }
            if (trackId == -1)
            {
                return ResponseStatus.NOINPUT;
            }
            ArrayList ids = new ArrayList();
            ArrayList tracks = new ArrayList();
            ids.Add(trackId);
            tracks.Add(track);
            // Passes a one-item list holding the caller's track, so LookupTracks stamps the id on
            // it and the lookup result lands on that same object.
            ResponseStatus responseOk = LookupTracks(appId, ids, ref tracks);
            return responseOk;
        }
    }
}
