/*
 * Rule kinds with TrackRule at 0 and -1 for invalid; Divider values sit between the track, album
 * and artist groups.
 */
namespace SelteMex
{
	public enum RuleType
	{
		InvalidRule = -1,
		TrackRule = 0,
		TrackSimilarRule,
		TrackPersonalTagRule,
		TrackCommunityTagRule,
		YearsBeforeRule,
		YearsAfterRule,
		Divider1,
		AlbumRule,
		AlbumSimilarRule,
		Divider2,
		ArtistRule,
		ArtistSimilarRule,
		ArtistPersonalTagRule,
		ArtistCommunityTagRule
	};
}
