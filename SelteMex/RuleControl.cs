/*
 * Builds one row of rule editing controls: a condition combo, a rule-type combo, a value text box,
 * a value combo and add and remove picture buttons. It turns the row's current choices into a
 * Rule. Combo indexes are cast straight to Condition and RuleType, so the conditions and ruleTypes
 * lists must follow those enums' numeric order. The show methods set which controls are visible.
 * Tag lists passed to the update methods are kept and loaded into the value combo for tag types.
 * The tooltip and its two texts are static and shared by every row.
 */
using System.Collections;
using System.Reflection;
using System.Windows.Forms;
using System.Drawing;


namespace SelteMex
{
    public class RuleControl
    {
        /// <summary>
        /// Shared by all instances; the first constructor creates the tooltip and loads the two
        /// texts, and later rows reuse them.
        /// </summary>
        public static ToolTip toolTip = null;
        public static string addToolTip = "";
        public static string deleteToolTip = "";
        public ComboBox logicalCombo;
        public ComboBox ruleTypeCombo;
        public TextBox ruleValueText;
        public ComboBox ruleValueCombo;
        public PictureBox minusButton;
        public PictureBox plusButton;
        /// <summary>
        /// conditions and ruleTypes are the caller's lists, held by reference; personalTags and
        /// communityTags are this row's own copies of the latest tag lists.
        /// </summary>
        ArrayList conditions;
        ArrayList ruleTypes;
        ArrayList personalTags;
        ArrayList communityTags;
        int ruleY;
        bool isActive = false;
        int lastSelected = 0;

        /// <summary>
        /// conditions and ruleTypes must each hold at least one item, because setting SelectedIndex
        /// to 0 on an empty combo throws ArgumentOutOfRangeException.
        /// </summary>
        public RuleControl(DataManager myDataMan, ArrayList conditions, ArrayList ruleTypes)
        {
            this.conditions = conditions;
            this.ruleTypes = ruleTypes;
            logicalCombo = new ComboBox();
            ruleTypeCombo = new ComboBox();
            ruleValueText = new TextBox();
            ruleValueCombo = new ComboBox();
            Assembly assem = Assembly.GetExecutingAssembly();
            minusButton = new PictureBox();
            minusButton.Image = Image.FromStream(assem.GetManifestResourceStream("SelteMex.UI_Layer.img.playlist_builder_rule_remove.png"));
            plusButton = new PictureBox();
            plusButton.Image = Image.FromStream(assem.GetManifestResourceStream("SelteMex.UI_Layer.img.playlist_builder_rule_add.png"));

            if (toolTip == null)
            {
                toolTip = new ToolTip();
            }

            // An empty string marks a text that has not been loaded yet; once loaded, later rows
            // skip the resource lookup.
            if (addToolTip == "")
                addToolTip = myDataMan.ResManager.GetString("PlaylistBuilder_Add_Rule_Tooltip",
                                                                         myDataMan.CurrentCulture);
            if (deleteToolTip == "")
                deleteToolTip = myDataMan.ResManager.GetString("PlaylistBuilder_Remove_Rule_Tooltip",
                                                              myDataMan.CurrentCulture);

            toolTip.SetToolTip(plusButton, addToolTip);
            toolTip.SetToolTip(minusButton, deleteToolTip);
            // With Sorted set, tags added later appear in alphabetical order, not in the order
            // they were passed in.
            ruleValueCombo.Sorted = true;
            personalTags = new ArrayList();
            communityTags = new ArrayList();

            TrackRule();
            LoadConditionsAndRuleTypes();
            // Sizing the drop-down to the item count lets the whole type list show without
            // scrolling.
            ruleTypeCombo.MaxDropDownItems = ruleTypeCombo.Items.Count;
            ruleTypeCombo.SelectedIndex = 0;
        }
        public int Y
        {
            get { return ruleY; }
            set { ruleY = value; }
        }
        public int LastSelected
        {
            get { return lastSelected; }
            set { lastSelected = value; }
        }

        /// <summary>
        /// Rebuilds both combos from the stored lists and selects the first entry in each, so their
        /// indexes line up with Condition and RuleType values starting at 0.
        /// </summary>
        void LoadConditionsAndRuleTypes()
        {
            logicalCombo.Items.Clear();

            for (int i = 0; i < conditions.Count; i++)
            {
                logicalCombo.Items.Add(conditions[i]);
            }

            logicalCombo.SelectedIndex = 0;
            // Layout is suspended while the type items are replaced and resumed after the first
            // entry is selected.
            ruleTypeCombo.SuspendLayout();
            ruleTypeCombo.Items.Clear();

            for (int i = 0; i < ruleTypes.Count; i++)
            {
                ruleTypeCombo.Items.Add(ruleTypes[i]);
            }

            ruleTypeCombo.SelectedIndex = 0;
            ruleTypeCombo.ResumeLayout();
        }

        /// <summary>
        /// Keeps a copy of the tags in this row's own list, so later changes to the caller's list
        /// do not reach it. The value combo is refilled at once only when a community tag type is
        /// selected; otherwise TagRule loads the stored tags when a tag type is shown.
        /// </summary>
        public void updateCommunityTags(ArrayList tags)
        {
            communityTags.Clear();
            communityTags.AddRange(tags);

            // update the combo values if we are on a community tag page
            if (ruleTypeCombo.SelectedIndex == (int)RuleType.ArtistCommunityTagRule ||
                ruleTypeCombo.SelectedIndex == (int)RuleType.TrackCommunityTagRule)
            {
                ruleValueCombo.Items.Clear();
                ruleValueCombo.Items.AddRange(communityTags.ToArray());
            }
        }

        /// <summary>
        /// Same as updateCommunityTags, for the two personal tag types.
        /// </summary>
        public void updatePersonalTags(ArrayList tags)
        {
            personalTags.Clear();
            personalTags.AddRange(tags);

            // update the combo values if we are on a personal tag page
            if (ruleTypeCombo.SelectedIndex == (int)RuleType.ArtistPersonalTagRule ||
                ruleTypeCombo.SelectedIndex == (int)RuleType.TrackPersonalTagRule)
            {
                ruleValueCombo.Items.Clear();
                ruleValueCombo.Items.AddRange(personalTags.ToArray());
            }
        }

        /// <summary>
        /// Refills the value combo from the stored tags that match the selected type: personal tags
        /// for the two personal types, community tags for any other type.
        /// </summary>
        public void TagRule()
        {
            ruleTypeCombo.Visible = true;
            logicalCombo.Visible = true;
            ruleValueText.Visible = true;
            ruleValueCombo.Visible = false;
            minusButton.Visible = true;
            plusButton.Visible = true;
            ruleValueText.Focus();
            ruleValueCombo.Visible = false;
            ruleValueCombo.Items.Clear();

            //
            // if we are a personal tag rule, then load the personal tags
            //
            RuleType type = (RuleType)ruleTypeCombo.SelectedIndex;

            if (type == RuleType.TrackPersonalTagRule || type == RuleType.ArtistPersonalTagRule)
            {
                ruleValueCombo.Items.AddRange(personalTags.ToArray());
            }
            else
            {
                ruleValueCombo.Items.AddRange(communityTags.ToArray());
            }
        }

        /// <summary>
        /// Shows the condition combo, type combo, text box and both buttons, hides the value combo,
        /// and moves focus to the text box; the constructor and Clear use it as the default layout.
        /// </summary>
        public void TrackRule()
        {
            ruleTypeCombo.Visible = true;
            logicalCombo.Visible = true;
            minusButton.Visible = true;
            plusButton.Visible = true;
            ruleValueText.Visible = true;
            ruleValueCombo.Visible = false;
            ruleValueText.Focus();
        }

        public void ArtistRule()
        {
            ruleTypeCombo.Visible = true;
            logicalCombo.Visible = true;
            ruleValueText.Visible = true;
            ruleValueCombo.Visible = false;
            minusButton.Visible = true;
            plusButton.Visible = true;
            ruleValueText.Focus();
        }

        public void AlbumRule()
        {
            ruleTypeCombo.Visible = true;
            logicalCombo.Visible = true;
            ruleValueText.Visible = true;
            ruleValueCombo.Visible = false;
            minusButton.Visible = true;
            plusButton.Visible = true;
            ruleValueText.Focus();
        }

        public void TimeBasedRule()
        {
            ruleTypeCombo.Visible = true;
            logicalCombo.Visible = true;
            ruleValueText.Visible = true;
            ruleValueCombo.Visible = false;
            minusButton.Visible = true;
            plusButton.Visible = true;
            ruleValueText.Focus();
        }

        /// <summary>
        /// Reads the two combos and the text box into a new Rule; it never returns null.
        /// </summary>
        public Rule GetRule()
        {
            Rule r = null;
            Condition c = (Condition)logicalCombo.SelectedIndex;

            // An unselected condition, taken as Invalid, is stored as Includes.
            if (c == Condition.Invalid)
                c = Condition.Includes;

            RuleType t = (RuleType)ruleTypeCombo.SelectedIndex;
            long Id = -1;

            switch (t)
            {
                case (RuleType.InvalidRule):
                case (RuleType.Divider1):
                case (RuleType.Divider2):
                    r = new Rule(Condition.Invalid, RuleType.InvalidRule, -1, "");
                    break;
                case (RuleType.TrackRule):
                case (RuleType.TrackSimilarRule):
                case (RuleType.AlbumRule):
                case (RuleType.AlbumSimilarRule):
                case (RuleType.ArtistRule):
                case (RuleType.ArtistSimilarRule):

                    Id = -1;

                    // For id-based kinds the id must come from the text box Tag, which has to hold
                    // a boxed long; any other boxed type makes the unboxing cast throw
                    // InvalidCastException. With no Tag, the id stays -1 and the rule is marked
                    // InvalidRule.
                    if (ruleValueText.Tag != null)
                    {
                        Id = (long)ruleValueText.Tag;
                    }

                    if (Id < 0)
                    {
                        // this was defaulted to something else before, so don't add it!
                        r = new Rule(c, RuleType.InvalidRule, -1, ruleValueText.Text);
                    }
                    else
                    {
                        r = new Rule(c, t, Id, ruleValueText.Text);
                    }

                    break;
                // Tag and year kinds carry no id; the typed text is passed as the last argument,
                // with -1 as the id.
                default:
                    r = new Rule(c, t, -1, ruleValueText.Text);
                    break;
            }

            return r;
        }

        /// <summary>
        /// Returns to the default layout with empty text and the first rule type. The condition
        /// selection and the text box Tag are not reset here.
        /// </summary>
        public void Clear()
        {
            TrackRule();
            ruleValueText.Text = "";
            ruleTypeCombo.SelectedIndex = 0;
        }
    }
}
