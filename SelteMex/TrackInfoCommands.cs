/*
 * Commands gather details about a track for display: a resolved copy of a played track with link
 * URLs, a list of recommendations, a random track, and a track's personal and community tags.
 * Track and recommendation data come from BelleTramunication calls made with the DataManager's
 * product string, plus the user's credentials for history. Tags come from the TagService. The
 * recommendation command does the most work. When the track was played from the library, it merges
 * single-track recommendations with history-based ones, drops ids that appear in both, and caps
 * the merged total at the requested count.
 */
using System;
using System.Collections;

using WelriRia;
using BelleTra;

namespace SelteMex
{   
    /// <summary>
    /// Retrieves track information from the remote library
    /// </summary>
    public class TrackInfoRequestTrack : CommandMSPlayedTrack
    {
        MSPlayedTrack track = null;

        DataManager myDataMan = null;
        TrackService trackService = null;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="client">Where async replies should be delivered.</param>
        /// <param name="t">Track to get info about.</param>
        /// <param name="data">App Data.</param>
        public TrackInfoRequestTrack(CommandClientMSPlayedTrack client, MSPlayedTrack t, DataManager data, TrackService resolver)
            : base(client)
        {
            track = t;
            myDataMan = data;
            trackService = resolver;
        }

        protected override void Execute()
        {
            if (track != null)
            {
                // A new MSPlayedTrack is built from the input; resolution and URL changes are
                // applied to that object, which becomes the result.
                resultTrack = new MSPlayedTrack(track);
                trackService.ResolveTrack(resultTrack);
                // Orphan ids get no detail URL; any other id gets DetailTrackUrl with the id
                // appended, so id 42 yields the detail URL followed by 42.
                if (MSTrack.isOrphanMsId(resultTrack.MsId) == false)
                {
                    resultTrack.ContentURI = myDataMan.URLs.DetailTrackUrl + resultTrack.MsId;
                }

                MSUtility.FixTrackURLs(resultTrack, myDataMan.URLs.DetailAlbumUrl, myDataMan.URLs.DetailArtistUrl);
                commandStatus = CommandStatus.SUCCESS;
            }
        }
    }

    /// <summary>
    /// Retrieves recommendations information from the remote library
    /// </summary>
    public class TrackInfoRequestRecs : CommandMSTrackListAndTrackID
    {
        /// <summary>
        /// The number of slots kept for history-based recommendations, and also the floor used when
        /// sizing the history share.
        /// </summary>
        private const int MAX_HISTORICAL_RECS = 4;

        MSPlayedTrack track = null;
        protected int numRecs = 0;

        DataManager myDataMan = null;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="client">Where async replies should be delivered.</param>
        /// <param name="t">Track to get info about.</param>
        /// <param name="n">Number of recommendations to return.</param>
        /// <param name="data">App Data.</param>
        public TrackInfoRequestRecs(CommandClientMSTrackListAndTrackID client, MSPlayedTrack t, int n, DataManager data)
            : base(client)
        {
            track = t;
            numRecs = n;
            myDataMan = data;

            // inputTrackID is set in the constructor, so it is filled even if Execute makes no
            // request; a null track leaves it at the base's value.
            if (t != null)
            {
                inputTrackID = t.MsId;
            }
        }

        protected override void Execute()
        {
            if (track != null)
            {
                ArrayList recs;

                ResponseStatus response;

                    // if there's a community tag subset specified, use it here
                    if (myDataMan.LibId != -1)
                    {
                        // A LibId other than -1 selects the variant that is also given the library
                        // id.
                        response = BelleTramunication.GetNonLibrarySingleTrackRecommendations(
                            myDataMan.ProductString, myDataMan.LibId, track.MsId, numRecs, out recs);
                    }
                    else
                    {
                        response = BelleTramunication.GetSingleTrackRecommendations(myDataMan.ProductString,
                            track.MsId, numRecs, out recs);
                    }

                    // The status is first set from this call; later steps can still raise it to
                    // success or replace it with a later failure.
                    SetStatus(response);

                    // A null list becomes empty so the merge, URL fixing and count check below can
                    // run over it.
                    if (recs == null)
                    {
                        recs = new ArrayList();
                    }

                    // Add in historical recommendations if top 4 are same as recently played list
                    if (track.Source == PlaySource.LIBRARY)
                    {
                        ArrayList hist;

                        // if there's a community tag subset specified, use it here
                        if (myDataMan.LibId != -1)
                        {
                            response = BelleTramunication.GetNonLibraryHistoricalTrackRecommendations(
                                myDataMan.ProductString, myDataMan.UserName, myDataMan.Password, myDataMan.LibId,
                                track, numRecs, out hist);
                        }
                        else
                        {
                            response = BelleTramunication.GetHistoricalTrackRecommendations(
                                myDataMan.ProductString, myDataMan.UserName, myDataMan.Password, track, numRecs,
                                out hist);
                        }

                        // The merge runs only when history returned tracks; otherwise the
                        // service's list is kept whole and is not trimmed to numRecs.
                        if (hist.Count > 0)
                        {
                            // Walks from the end, dropping recommendations whose id is also in
                            // history, but stops once the count is down to numRecs - 4; with
                            // numRecs 10 and ten recs, at most four are removed.
                            for (int i = recs.Count - 1; i >= 0 && recs.Count > numRecs - MAX_HISTORICAL_RECS; i--)
                            {
                                long curRecID = ((MSTrack)recs[i]).MsId;

                                foreach (MSTrack histTrack in hist)
                                {
                                    if (histTrack.MsId == curRecID)
                                    {
                                        recs.RemoveAt(i);
                                        break;
                                    }
                                }
                            }

                            // remove dupes from historical list as well
                            for (int i = hist.Count - 1; i >= 0; i--)
                            {
                                // Removing these history entries means no id is listed in both
                                // parts after the merge.
                                long histRecID = ((MSTrack)hist[i]).MsId;

                                foreach (MSTrack rec in recs)
                                {
                                    if (rec.MsId == histRecID)
                                    {
                                        hist.RemoveAt(i);
                                        break;
                                    }
                                }
                            }

                            // History gets the larger of the free slots and 4, but no more than
                            // numRecs. For example, numRecs 10 with 8 recs left gives max(2, 4) = 4.
                            int desiredHist = Math.Min(Math.Max(numRecs - recs.Count, MAX_HISTORICAL_RECS), numRecs);
                            // This counts the history tracks that will actually be added; when
                            // history is short, it is below desiredHist and the spare slots go to
                            // recs.
                            int numHistInserted = Math.Min(hist.Count, desiredHist);

                            if (hist.Count > desiredHist)
                            {
                                hist.RemoveRange(desiredHist, hist.Count - desiredHist); // removes from index inclusively through end
                            }

                            // Worked through: numRecs 10, 8 recs left, 5 history: desiredHist 4,
                            // numHistInserted 4, hist cut to 4, desiredRecs 6, recs cut to 6,
                            // giving 6 recs then 4 history tracks.
                            int desiredRecs = numRecs - numHistInserted;
                            if (recs.Count > desiredRecs)
                            {
                                recs.RemoveRange(desiredRecs, recs.Count - desiredRecs); // removes from index inclusively through end
                            }

                            // insert the historical into the recs
                            recs.AddRange(hist);                            
                        }
                    }

                    // Each entry is cast to MSRecTrack by the foreach, so both the recommendation
                    // and history lists must hold that type.
                    foreach (MSRecTrack t in recs)
                    {
                        MSUtility.FixTrackURLs(t as MSTrack, myDataMan.URLs.DetailAlbumUrl, myDataMan.URLs.DetailArtistUrl);
                    }

                    resultArrayList = recs;

                    // Any non-empty list counts as success even if a call failed. With an empty
                    // list, only a failed last response replaces the status; otherwise the status
                    // from the first call stays.
                    if (resultArrayList.Count > 0)
                    {
                        commandStatus = CommandStatus.SUCCESS;
                    }
                    else if (response != ResponseStatus.SUCCESS)
                    {
                        SetStatus(response);
                    }
            }
        }
    }


    /// <summary>
    /// Retrieves info on a random track from the remote library
    /// </summary>
    public class TrackInfoRequestRandomTrack : CommandMSTrack
    {
        DataManager myDataMan = null;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="client">Where async replies should be delivered.</param>
        /// <param name="data">App Data.</param>
        public TrackInfoRequestRandomTrack(CommandClientMSTrack client, DataManager data)
            : base(client)
        {
            myDataMan = data;
        }

        protected override void Execute()
        {
            // resultTrack is filled through the out parameter, and its URLs are adjusted before
            // the status is set from the response.
            ResponseStatus response = BelleTramunication.GetRandomTrack(
                myDataMan.ProductString, out resultTrack);

            MSUtility.FixTrackURLs(resultTrack, myDataMan.URLs.DetailAlbumUrl, myDataMan.URLs.DetailArtistUrl);
            SetStatus(response);
        }
    }

    /// <summary>
    /// Base for the tag requests: resultTrack starts as a new MSTrack carrying only the requested
    /// id, so the client gets the id back along with the tags.
    /// </summary>
    public abstract class TrackInfoCommandTrackID : CommandMSTrack
    {
        protected long trackID = -1;

        protected TagService tagService = null;

        public TrackInfoCommandTrackID(CommandClientMSTrack client, long id, TagService tagService)
            : base(client)
        {
            trackID = id;
            this.tagService = tagService;

            resultTrack = new MSTrack();

            resultTrack.MsId = trackID;
        }
    }

    public class TrackInfoRequestPersonalTags : TrackInfoCommandTrackID
    {
        public TrackInfoRequestPersonalTags(CommandClientMSTrack client, long id, TagService tagService) 
            : base(client, id, tagService)
        {
        }

        protected override void Execute()
        {
            // -1 is the no-track value; the request then makes no call and never reports success.
            if (trackID != -1)
            {
                resultTrack.PersonalTags = tagService.GetTrackPersonalTags(trackID);
                commandStatus = CommandStatus.SUCCESS;
            }
        }
    }

    public class TrackInfoRequestCommunityTags : TrackInfoCommandTrackID
    {
        public TrackInfoRequestCommunityTags(CommandClientMSTrack client, long id, TagService tagService)
            : base(client, id, tagService)
        {
        }

        protected override void Execute()
        {
            if (trackID != -1)
            {
                // Only CommunityTags is filled; PersonalTags keeps whatever the new MSTrack
                // started with.
                resultTrack.CommunityTags = tagService.GetTrackCommunityTags(trackID);
                commandStatus = CommandStatus.SUCCESS;
            }
        }
    }

    public class TrackInfoRequestAllTags : TrackInfoCommandTrackID
    {
        public TrackInfoRequestAllTags(CommandClientMSTrack client, long id, TagService tagService)
            : base(client, id, tagService)
        {
        }

        protected override void Execute()
        {
            if (trackID != -1)
            {
                // Both tag sets come from separate TagService calls on the same id, personal
                // first.
                resultTrack.PersonalTags = tagService.GetTrackPersonalTags(trackID);
                resultTrack.CommunityTags = tagService.GetTrackCommunityTags(trackID);
                commandStatus = CommandStatus.SUCCESS;
            }
        }
    }
}
