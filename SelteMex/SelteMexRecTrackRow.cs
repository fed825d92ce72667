/*
 * A track row that shows the recommended track at its index, refreshed when current
 * recommendations update.
 */
using System;

using WelriRia;

namespace SelteMex
{
	public class SelteMexRecTrackRow : SelteMexTrackRow
	{
		public SelteMexRecTrackRow( int row ) : base( row )
		{
			this.Width = 242;
		}

		protected override void InitHandlers()
		{
			myController.CurrentTrackRecsUpdated +=new CurrentTrackRecsUpdated(myController_TrackUpdated);
		}

		protected override MSTrack GetTrack()
		{
			// A null list or an index at or beyond Count yields null, so rows past the list show
			// no track.
			if ( myDataMan.RecTracks != null && index < myDataMan.RecTracks.Count )
				return (MSTrack)myDataMan.RecTracks[index];
			else
				return null;
		}
	}
}
