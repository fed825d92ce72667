/*
 * A track row that shows DataManager's random track only while there are no recommended tracks,
 * refreshed by the same event as recommendation rows.
 */
using WelriRia;

namespace SelteMex
{
	public class SelteMexRandomTrackRow : SelteMexTrackRow
	{
		public SelteMexRandomTrackRow() : base(0)
		{
			this.Width = 262;
		}

		protected override void InitHandlers()
		{
			myController.CurrentTrackRecsUpdated +=new CurrentTrackRecsUpdated(myController_TrackUpdated);
		}

		protected override MSTrack GetTrack()
		{
			if ( myDataMan.RecTracks != null )
			{
				// A non-empty recommendation list yields null, so this row shows no track.
				if ( myDataMan.RecTracks.Count > 0 )
					return null;
				else
					return myDataMan.RandomTrack;
			}
			else
				return myDataMan.RandomTrack;
		}
	}
}
