/*
 * Contract for track data: LookupTrack and LookupTracks return tracks for IDs through out
 * parameters, while ResolveTrack and ResolveTracks take tracks already in hand.
 */
using System.Windows.Forms;
using System.Collections;
using System.Web;
using WelriRia;

namespace SelteMex
{
	// ===============================================================
	// TrackService INTERFACE DEFINITION
	// ===============================================================
	public interface TrackService 
	{
		void LookupTrack (long trackID, out MSTrack track);

		void LookupTracks (ArrayList trackIDs, out ArrayList tracks);

		void ResolveTrack (MSTrack track);

		void ResolveTracks (ArrayList tracks);
		

	}
}
