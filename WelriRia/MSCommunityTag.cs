/*
 * Plain data holder for a tag's strength, type, and counts of tracks and playlists; -1 marks
 * strength and type as unset, and the counts start at zero.
 */
namespace WelriRia
{
	public class MSCommunityTag : MSBase
	{
		private int strength = -1;
		public int Strength
		{
			get { return strength; }
			set { strength = value; }
		}

		private int trackOccurrences = 0;
		public int TrackOccurrences
		{
			get { return trackOccurrences; }
			set { trackOccurrences = value; }
		}

		private int playlistOccurrences = 0;
		public int PlaylistOccurrences
		{
			get { return playlistOccurrences; }
			set { playlistOccurrences = value; }
		}

		private int tagType = -1;
		public int TagType
		{
			get { return tagType; }
			set { tagType = value; }
		}
		
		public MSCommunityTag() : base() {}
	}
}
