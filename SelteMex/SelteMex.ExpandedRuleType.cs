/*
 * RuleType plus Anything and a leading divider, so each shared rule name sits two higher:
 * TrackRule is 2 here, not 0.
 */
namespace SelteMex
{
	public enum ExpandedRuleType
	{
		InvalidRule = -1,
		Anything = 0,
		Divider1,
		TrackRule,
		TrackSimilarRule,
		TrackPersonalTagRule,
		TrackCommunityTagRule,
		YearsBeforeRule,
		YearsAfterRule,
		Divider2,
		AlbumRule,
		AlbumSimilarRule,
		Divider3,
		ArtistRule,
		ArtistSimilarRule,
		ArtistPersonalTagRule,
		ArtistCommunityTagRule
	} ;
}
