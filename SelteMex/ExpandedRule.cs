/*
 * Holds one playlist rule set as a start marker (type, id, value), an ordered list of middle Rule
 * objects and an end marker, and derives filtering data from the middle list. setMiddleRules
 * copies a caller's list into the middle list. The Get methods scan it for DoesNotInclude rules of
 * given kinds and return their ids or a year bound, and CreateServerRules turns each Rule into a
 * PlayListRule. Clear and the field initializers share the same empty state: Anything for both
 * marker types, -1 for both ids and empty marker values.
 */
using System;
using System.Collections;
namespace SelteMex
{
    public class ExpandedRule
    {
        public ExpandedRuleType StartsWithType
        {
            get { return startsWithType; }
            set
            {
                // Accepts only values strictly above Anything and at most ArtistCommunityTagRule,
                // skipping the three dividers; anything else, including out-of-range casts, falls
                // back to Anything rather than throwing.
                if (value > ExpandedRuleType.Anything &&
                    value != ExpandedRuleType.Divider1 &&
                    value != ExpandedRuleType.Divider2 &&
                    value != ExpandedRuleType.Divider3 &&
                    value <= ExpandedRuleType.ArtistCommunityTagRule)
                    startsWithType = value;
                else
                    startsWithType = ExpandedRuleType.Anything;
            }
        }
        public ExpandedRuleType EndsWithType
        {
            get { return endsWithType; }
            set
            {
                // Same range check as StartsWithType: dividers and values outside
                // Anything..ArtistCommunityTagRule are stored as Anything.
                if (value > ExpandedRuleType.Anything &&
                    value != ExpandedRuleType.Divider1 &&
                    value != ExpandedRuleType.Divider2 &&
                    value != ExpandedRuleType.Divider3 &&
                    value <= ExpandedRuleType.ArtistCommunityTagRule)
                    endsWithType = value;
                else
                    endsWithType = ExpandedRuleType.Anything;
            }
        }
        /// <summary>
        /// Ids are stored without any check; -1 is the value the field initializers and Clear use
        /// when no id is set.
        /// </summary>
        public long StartsWithId
        {
            get { return startsWithId; }
            set { startsWithId = value; }
        }
        public long EndsWithId
        {
            get { return endsWithId; }
            set { endsWithId = value; }
        }
        public string StartsWithValue
        {
            get { return startsWithValue; }
            set { startsWithValue = value; }
        }
        public string EndsWithValue
        {
            get { return endsWithValue; }
            set { endsWithValue = value; }
        }
        /// <summary>
        /// Returns the live list, not a copy, so adding or removing entries here changes what every
        /// Get method and CreateServerRules see. Each entry is cast to Rule when read, so a
        /// non-Rule entry makes those methods throw InvalidCastException.
        /// </summary>
        public ArrayList Rules
        {
            get { return rules; }
        }
        /// <summary>
        /// These starting values are the same ones Clear restores, so a new instance and a cleared
        /// one are in the same state.
        /// </summary>
        private ExpandedRuleType startsWithType = ExpandedRuleType.Anything;
        private long startsWithId = -1;
        private string startsWithValue = string.Empty;
        private ArrayList rules = new ArrayList();
        private ExpandedRuleType endsWithType = ExpandedRuleType.Anything;
        private long endsWithId = -1;
        private string endsWithValue = string.Empty;
        public ExpandedRule()
        {
        }
        /// <summary>
        /// Resets both markers and empties the middle list, after which every Get method returns an
        /// empty list, 0 or 9999 and CreateServerRules returns an empty list.
        /// </summary>
        public void Clear()
        {
            startsWithType = ExpandedRuleType.Anything;
            startsWithId = -1L;
            startsWithValue = string.Empty;

            if (rules.Count > 0)
            {
                rules.Clear();
            }

            endsWithType = ExpandedRuleType.Anything;
            endsWithId = -1;
            endsWithValue = string.Empty;
        }

        /// <summary>
        /// Collects the Id of each DoesNotInclude rule that names an artist, whether exact or
        /// similar; Includes rules are ignored and duplicates are kept in list order. The ids are
        /// boxed longs.
        /// </summary>
        public ArrayList GetExcludedArtists()
        {
            ArrayList list = new ArrayList();

            for (int i = 0; i < rules.Count; i++)
            {
                Rule r = (Rule)rules[i];

                if (r.Condition == Condition.DoesNotInclude)
                {
                    if (r.RuleType == RuleType.ArtistRule ||
                        r.RuleType == RuleType.ArtistSimilarRule)
                    {
                        list.Add(r.Id);
                    }
                }
            }

            return list;
        }
        /// <summary>
        /// Works like GetExcludedArtists but for AlbumRule and AlbumSimilarRule, returning boxed
        /// long ids in rule order.
        /// </summary>
        public ArrayList GetExcludedAlbums()
        {
            ArrayList list = new ArrayList();

            for (int i = 0; i < rules.Count; i++)
            {
                Rule r = (Rule)rules[i];

                if (r.Condition == Condition.DoesNotInclude)
                {
                    if (r.RuleType == RuleType.AlbumRule ||
                        r.RuleType == RuleType.AlbumSimilarRule)
                    {
                        list.Add(r.Id);
                    }
                }
            }

            return list;
        }
        /// <summary>
        /// Returns the largest year among DoesNotInclude YearsBeforeRule rules, read from each
        /// rule's Name. With no such rule, or none whose Name parses, the result is 0. Example:
        /// Names "1975", "1980" and "abc" give 1980.
        /// </summary>
        public int GetLatestExcludeBefore()
        {
            // going to exclude earlier than the value specified in the "Years Before rule"
            int exLatest = 0;

            for (int i = 0; i < rules.Count; i++)
            {
                Rule r = (Rule)rules[i];

                if (r.Condition == Condition.DoesNotInclude &&
                    r.RuleType == RuleType.YearsBeforeRule)
                {
                    string yearsBefore = r.Name;

                    // A Name that is not a whole number, or is out of int range, makes int.Parse
                    // throw; the catch skips that rule and keeps the current maximum.
                    try
                    {
                        int yBefore = int.Parse(yearsBefore);

                        if (yBefore > exLatest)
                        {
                            exLatest = yBefore;
                        }
                    }
                    catch
                    {
                    }
                }
            }

            return exLatest;
        }
        /// <summary>
        /// Returns the smallest year among DoesNotInclude YearsAfterRule rules, parsed from Name.
        /// 9999 is the starting value, so it is returned when there is no such rule or none parses.
        /// Example: Names "2000" and "1995" give 1995, and unparsable Names are skipped by the
        /// empty catch.
        /// </summary>
        public int GetEarliestExcludeAfter()
        {
            // going to exclude later than the value specified in the "Years After rule"
            int exEarliest = 9999;

            for (int i = 0; i < rules.Count; i++)
            {
                Rule r = (Rule)rules[i];

                if (r.Condition == Condition.DoesNotInclude &&
                    r.RuleType == RuleType.YearsAfterRule)
                {
                    string yearsBefore = r.Name;

                    try
                    {
                        int yAfter = int.Parse(yearsBefore);

                        if (yAfter < exEarliest)
                        {
                            exEarliest = yAfter;
                        }
                    }
                    catch
                    {
                    }
                }
            }

            return exEarliest;
        }

        /// <summary>
        /// Works like GetExcludedArtists but for TrackRule and TrackSimilarRule, returning boxed
        /// long ids in rule order, duplicates included.
        /// </summary>
        public ArrayList GetExcludedTracks()
        {
            ArrayList list = new ArrayList();

            for (int i = 0; i < rules.Count; i++)
            {
                Rule r = (Rule)rules[i];

                if (r.Condition == Condition.DoesNotInclude)
                {
                    if (r.RuleType == RuleType.TrackRule ||
                        r.RuleType == RuleType.TrackSimilarRule)
                    {
                        list.Add(r.Id);
                    }
                }
            }

            return list;
        }
        /// <summary>
        /// Counts only Includes rules of the exact TrackRule kind; TrackSimilarRule entries and
        /// excluded tracks are not counted. Example: two included tracks and one included similar
        /// track give 2.
        /// </summary>
        public int GetContainsTrackRuleCount()
        {
            int containsCount = 0;

            for (int i = 0; i < rules.Count; i++)
            {
                Rule r = (Rule)rules[i];

                if (r.Condition == Condition.Includes &&
                    r.RuleType == RuleType.TrackRule)
                {
                    containsCount++;
                }
            }

            return containsCount;
        }
        /// <summary>
        /// Replaces the middle list with the entries of the given list, in order. The field is
        /// cleared before copying, so passing this object's own Rules list leaves it empty.
        /// </summary>
        public void setMiddleRules(ArrayList rules)
        {
            this.rules.Clear();

            for (int i = 0; i < rules.Count; i++)
            {
                // The cast throws for an entry that is not a Rule; the catch drops that entry and
                // copying goes on with the next one.
                try
                {
                    Rule r = (Rule)rules[i];
                    this.rules.Add(r);
                }
                catch (System.Exception)
                {
                }
            }
        }
        /// <summary>
        /// Builds one PlayListRule for each middle rule whose kind the switch handles, keeping
        /// their order. Example: an Includes ArtistSimilarRule with Id 42 becomes sense true,
        /// position contains, subject artist, relation isLike, value "42".
        /// </summary>
        public ArrayList CreateServerRules()
        {
            ArrayList list = new ArrayList();

            for (int i = 0; i < rules.Count; i++)
            {
                PlayListRule newListRule = new PlayListRule();
                Rule r = (Rule)rules[i];

                // Sense is true only for Includes; DoesNotInclude and any other condition become
                // false.
                if (r.Condition == Condition.Includes)
                {
                    newListRule.RSense = true;
                }
                else
                {
                    newListRule.RSense = false;
                }

                // Every generated rule uses the contains position; only subject, relation and
                // value depend on the rule kind.
                newListRule.RPosition = PlayListRule.Position.contains;

                // Kinds with no case here, such as InvalidRule, add nothing, so the result can be
                // shorter than the middle list.
                switch (r.RuleType)
                {
                    case RuleType.TrackRule:
                        newListRule.RSubject = PlayListRule.Subject.track;
                        newListRule.RRelation = PlayListRule.Relation.IS;
                        newListRule.RValue = r.Id.ToString();
                        list.Add(newListRule);
                        break;
                    case RuleType.TrackSimilarRule:
                        newListRule.RSubject = PlayListRule.Subject.track;
                        newListRule.RRelation = PlayListRule.Relation.isLike;
                        newListRule.RValue = r.Id.ToString();
                        list.Add(newListRule);
                        break;
                    case RuleType.AlbumRule:
                        newListRule.RSubject = PlayListRule.Subject.album;
                        newListRule.RRelation = PlayListRule.Relation.IS;
                        newListRule.RValue = r.Id.ToString();
                        list.Add(newListRule);
                        break;
                    case RuleType.AlbumSimilarRule:
                        newListRule.RSubject = PlayListRule.Subject.album;
                        newListRule.RRelation = PlayListRule.Relation.isLike;
                        newListRule.RValue = r.Id.ToString();
                        list.Add(newListRule);
                        break;
                    case RuleType.ArtistRule:
                        newListRule.RSubject = PlayListRule.Subject.artist;
                        newListRule.RRelation = PlayListRule.Relation.IS;
                        newListRule.RValue = r.Id.ToString();
                        list.Add(newListRule);
                        break;
                    case RuleType.ArtistSimilarRule:
                        newListRule.RSubject = PlayListRule.Subject.artist;
                        newListRule.RRelation = PlayListRule.Relation.isLike;
                        newListRule.RValue = r.Id.ToString();
                        list.Add(newListRule);
                        break;
                    // Tag rules send the rule's Name as the value instead of its Id, and always
                    // use the IS relation.
                    case RuleType.ArtistCommunityTagRule:
                        newListRule.RSubject = PlayListRule.Subject.communityArtistTag;
                        newListRule.RRelation = PlayListRule.Relation.IS;
                        newListRule.RValue = r.Name;
                        list.Add(newListRule);
                        break;
                    case RuleType.ArtistPersonalTagRule:
                        newListRule.RSubject = PlayListRule.Subject.personalArtistTag;
                        newListRule.RRelation = PlayListRule.Relation.IS;
                        newListRule.RValue = r.Name;
                        list.Add(newListRule);
                        break;
                    case RuleType.TrackCommunityTagRule:
                        newListRule.RSubject = PlayListRule.Subject.communityTrackTag;
                        newListRule.RRelation = PlayListRule.Relation.IS;
                        newListRule.RValue = r.Name;
                        list.Add(newListRule);
                        break;
                    case RuleType.TrackPersonalTagRule:
                        newListRule.RSubject = PlayListRule.Subject.personalTrackTag;
                        newListRule.RRelation = PlayListRule.Relation.IS;
                        newListRule.RValue = r.Name;
                        list.Add(newListRule);
                        break;
                    // Year rules also send Name as text. YearsAfterRule maps to greaterThan and
                    // YearsBeforeRule to lessThan, with the same numbers that
                    // GetEarliestExcludeAfter and GetLatestExcludeBefore parse.
                    case RuleType.YearsAfterRule:
                        newListRule.RSubject = PlayListRule.Subject.year;
                        newListRule.RRelation = PlayListRule.Relation.greaterThan;
                        newListRule.RValue = r.Name;
                        list.Add(newListRule);
                        break;
                    case RuleType.YearsBeforeRule:
                        newListRule.RSubject = PlayListRule.Subject.year;
                        newListRule.RRelation = PlayListRule.Relation.lessThan;
                        newListRule.RValue = r.Name;
                        list.Add(newListRule);
                        break;
                }
            }

            return list;
        }
    }
}
