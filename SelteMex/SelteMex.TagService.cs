/*
 * Looks up a track's tags by its ID, returning personal and community tags as separate ArrayLists.
 */
using System.Windows.Forms;
using System.Collections;
using System.Web;
using WelriRia;

namespace SelteMex
{
	// ===============================================================
	// TagService INTERFACE DEFINITION
	// ===============================================================
	public interface TagService 
	{
		ArrayList GetTrackPersonalTags (long trackID);

		ArrayList GetTrackCommunityTags (long trackID);
	}
}
