using WelriRia;
using BelleTra;


namespace SelteMex
{
	/* This class works exactly like the ClientService and SearchService
	 * classes except for the fact that it has functions that return
	 * Commands tailored to Track Information.
	 */
	public class TrackInfoService
	{
		/// <summary>
		/// All four references are stored as passed in; none is checked for null here.
		/// </summary>
		private SelteMexSettings mySettings = null;
		private TrackService trackService = null;
		private TagService tagService = null;
		private DataManager myDataMan = null;

		public TrackInfoService(SelteMexSettings settings, DataManager data,
                                TrackService trackService,
                                TagService tagService)
		{
			this.mySettings = settings;
            this.trackService = trackService;
            this.tagService = tagService;
			this.myDataMan = data;
		}

		// For client requesting info for one track
		public Abortable FetchTrackInfo(CommandClientMSPlayedTrack client, MSPlayedTrack t )
		{
			// The command is started before it is returned, so the caller only gets a handle for
			// aborting it and never starts it itself.
			Command newCommand = new TrackInfoRequestTrack(client, t, this.myDataMan, this.trackService );

			newCommand.Start();

			return newCommand;
		}

		// For client requesting info using getRecs
		public Abortable FetchTrackRecs(CommandClientMSTrackListAndTrackID client, MSPlayedTrack t, int numRecs)
		{
			// numRecs goes to the command as given; no range is checked here.
			Command newCommand = new TrackInfoRequestRecs(client, t, numRecs, this.myDataMan);

			newCommand.Start();

			return newCommand;
		}
		
		// For client requesting random track
		public Abortable FetchRandomTrack( CommandClientMSTrack client )
		{
			Command newCommand = new TrackInfoRequestRandomTrack(client, this.myDataMan );

			newCommand.Start();

			return newCommand;
		}

		// For client requesting personal tags
		public Abortable FetchTrackPersonalTags( CommandClientMSTrack client, long trackID )
		{
			// Personal, community and all-tags requests take only a track ID and go through the
			// tag service, not the track service.
			Command newCommand = new TrackInfoRequestPersonalTags(client, trackID, this.tagService );

			newCommand.Start();

			return newCommand;
		}

		// For client requesting community tags
		public Abortable FetchTrackCommunityTags( CommandClientMSTrack client, long trackID )
		{
			Command newCommand = new TrackInfoRequestCommunityTags(client, trackID, this.tagService );

			newCommand.Start();

			return newCommand;
		}

		// For client requesting all tags
		public Abortable FetchTrackAllTags( CommandClientMSTrack client, long trackID )
		{
			Command newCommand = new TrackInfoRequestAllTags(client, trackID, this.tagService );

			newCommand.Start();

			return newCommand;
		}
	}
}
