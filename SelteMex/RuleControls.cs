/*
 * Manages a pool of rule-editor rows (rControls). The first numActive rows are placed on
 * rulesPanel, and the rest wait to be reused. MakeNextActive lays out the next pooled row and
 * attaches its event handlers. The plus and minus buttons open or close a gap by copying row
 * values down or up, then activate or detach the last row. Each handler finds its row by matching
 * the sender's Y against each row's Y. The ignoreSelect flag mutes the type and text handlers
 * while rows are rewritten, and one shared RuleDialog popup, tracked by dialogOwner, offers
 * completions for track, artist and album values.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace SelteMex
{
	public class RuleControls
	{
		/// <summary>
		/// Column X positions read by MakeNextActive, so they must be set through C1X–C5X before
		/// any row is activated; col3X is shared by the value text box and the value combo, which
		/// sit on top of each other.
		/// </summary>
		private int col1X;
		private int col2X;
		private int col3X;
		private int col4X;
		private int col5X;
		
		// All rules
		private ArrayList rControls;
		/// <summary>
		/// Upper bound on numActive; MakeNextActive and PlusButton_Click do nothing once it is
		/// reached.
		/// </summary>
		private int maxRows = 10;
		/// <summary>
		/// Rows 0..numActive-1 are on the panel; the row at index numActive is the next one
		/// MakeNextActive will show.
		/// </summary>
		private int numActive = 0;
		/// <summary>
		/// Reused by GetRules, which clears and refills it, so every caller gets this same list
		/// instance.
		/// </summary>
		private ArrayList rules = null;
		
		private RuleDialog ruleDialog = null;
		
		private ArrayList conditions = null;
		private ArrayList ruleTypes = null;
		/// <summary>
		/// Index of the row whose text last opened the popup, or -1; ruleValueText_KeyDown only
		/// forwards Down to the popup for this row.
		/// </summary>
		private int dialogOwner = -1;
		
		private Panel rulesPanel;
		/// <summary>
		/// True while PlusButton_Click or MinusButton_Click rewrite rows, so the
		/// SelectedIndexChanged, Enter and TextChanged events those writes raise return at once.
		/// </summary>
		private bool ignoreSelect = false;

		private DataManager myDataMan = null;
		/// <summary>
		/// Copies of the last tag lists passed to updateCommunityTags and updatePersonalTags.
		/// </summary>
		private ArrayList communityTags = null;
		private ArrayList personalTags = null;
		private ErrorProvider errorProvider1 ;
		

		public RuleDialog UserRuleDialog
		{
			get
			{
				return ruleDialog;
			}
		}

		public RuleControls( DataManager data, Panel rulesPanel )
		{
			rControls = new ArrayList();
			communityTags = new ArrayList();
			personalTags = new ArrayList();
			this.rulesPanel = rulesPanel;
			rules = new ArrayList();
			errorProvider1 = new ErrorProvider();
			myDataMan = data;
			// The popup is created up front, owned by whatever form holds the panel at this
			// moment.
			ruleDialog = new RuleDialog( myDataMan, "", new object(), this.rulesPanel, this.rulesPanel.FindForm());
		}

		public RuleDialog ContainsRuleDialog
		{
			get
			{
				return ruleDialog;
			}
		}

		public ArrayList RControls
		{
			get
			{
				return rControls;
			}
		}

		public int C1X
		{
			get
			{
				return col1X;
			}
			set
			{
				col1X = value;
			}
		}

		public int C2X
		{
			get
			{
				return col2X;
			}
			set
			{
				col2X = value;
			}
		}

		public int C3X
		{
			get
			{
				return col3X;
			}
			set
			{
				col3X = value;
			}
		}

		public int C4X
		{
			get
			{
				return col4X;
			}
			set
			{
				col4X = value;
			}
		}

		public int C5X
		{
			get
			{
				return col5X;
			}
			set
			{
				col5X = value;
			}
		}
		
		public int MaxRows
		{
			get
			{
				return maxRows;
			}
			set
			{
				maxRows = value;
			}
		}

		public int NumActive
		{
			get
			{
				return numActive;
			}
		}

		/// <summary>
		/// Setting an entry only replaces the pooled object; event wiring happens later in
		/// MakeNextActive.
		/// </summary>
		public RuleControl this[int index]
		{
			set
			{
				rControls[index] = value;
			}
			get
			{
				return (RuleControl)rControls[index];
			}
		}

		/// <summary>
		/// Rows are appended in order, and a row's position in the pool is the index the handlers
		/// resolve through the Y lookup.
		/// </summary>
		public void Add( RuleControl rc )
		{
			rControls.Add( rc );
		}

		/// <summary>
		/// The list is copied here and the same argument is forwarded to every pooled row, active
		/// or not, so a row activated later already holds the tags.
		/// </summary>
		public void updateCommunityTags( ArrayList tags )
		{
			communityTags.Clear();
			communityTags.AddRange( tags );
			for( int i=0; i < rControls.Count; ++i )
				((RuleControl)rControls[i]).updateCommunityTags( tags );
		}

		public void updatePersonalTags( ArrayList tags )
		{
			personalTags.Clear();
			personalTags.AddRange( tags );
			for( int i=0; i < rControls.Count; ++i )
				((RuleControl)rControls[i]).updatePersonalTags( tags );
		}
		
		/// <summary>
		/// Shows the row at index numActive. The pool must already hold an entry at that index,
		/// since it is read without a bounds check.
		/// </summary>
		public void MakeNextActive()
		{
			if( numActive >= maxRows )
			{
				return;
			}
			
			RuleControl control 
					= (RuleControl)rControls[numActive];
			
			// A newly shown row always starts in the track-rule layout.
			control.TrackRule();
			
			// The panel is sized to end 32 px below this row's top. For example, a row at Y 64
			// gives a height of 96.
			rulesPanel.Height = control.Y + 32;
			
			rulesPanel.SuspendLayout();
			
			rulesPanel.Controls.Add( control.logicalCombo );
			rulesPanel.Controls.Add( control.ruleTypeCombo );
			rulesPanel.Controls.Add( control.ruleValueText );
			rulesPanel.Controls.Add( control.ruleValueCombo );
			rulesPanel.Controls.Add( control.minusButton );
			rulesPanel.Controls.Add( control.plusButton );
			
			control.logicalCombo.Location = new Point( col1X, control.Y );
			control.logicalCombo.Name = "logicalCombo" + numActive;
			control.logicalCombo.Size = new Size(176, 21);
			// Six tab stops per row. Row 2 runs from 12 on its logical combo to 17 on its plus
			// button, so tabbing follows row order.
			control.logicalCombo.TabIndex = 6*numActive;
			
			control.ruleTypeCombo.Location = new Point( col2X, control.Y );
			control.ruleTypeCombo.Name = "ruleTypeCombo" + numActive;
			control.ruleTypeCombo.Size = new Size(192, 21);
			control.ruleTypeCombo.TabIndex = 1 + 6*numActive;
			
			control.ruleValueText.Location = new Point( col3X, control.Y );
			control.ruleValueText.Name = "ruleValueText" + numActive;
			control.ruleValueText.Size = new Size(204, 21);
			control.ruleValueText.TabIndex = 2 + 6*numActive;

			control.ruleValueCombo.Location = new Point( col3X, control.Y );
			control.ruleValueCombo.Name = "ruleValueCombo" + numActive;
			control.ruleValueCombo.Size = new Size(204, 21);
			control.ruleValueCombo.TabIndex = 3 + 6*numActive;

			control.minusButton.Location = new Point( col4X, control.Y );
			control.minusButton.Name = "minusButton" + numActive;
			control.minusButton.Size = new Size(21, 21);
			control.minusButton.TabIndex = 4 + 6*numActive;
			
			control.plusButton.Location = new Point( col5X, control.Y );
			control.plusButton.Name = "plusButton" + numActive;
			control.plusButton.Size = new Size(21, 21);
			control.plusButton.TabIndex = 5 + 6*numActive;
			
			// Handlers are attached on every activation. MinusButton_Click removes this same set
			// when the row is hidden, so a row reactivated later holds one subscription of each.
			control.minusButton.Click += new EventHandler(MinusButton_Click);
			control.plusButton.Click += new EventHandler(PlusButton_Click);
			control.minusButton.MouseEnter += new EventHandler( minusButton_MouseEnter );
			control.minusButton.MouseLeave += new EventHandler( minusButton_MouseLeave );
			control.plusButton.MouseEnter += new EventHandler( plusButton_MouseEnter );
			control.plusButton.MouseLeave += new EventHandler( plusButton_MouseLeave );
			control.ruleTypeCombo.SelectedIndexChanged 
				+= new EventHandler( RuleTypeCombo_SelectedIndexChanged );
			
			control.ruleValueCombo.KeyPress 
				+= new KeyPressEventHandler( RuleValueCombo_KeyPress );
			
			control.ruleValueText.Enter += new EventHandler(ruleValueText_Enter);
			control.ruleValueText.TextChanged 
				+= new EventHandler(ruleValueText_TextChanged);
			control.ruleValueText.KeyDown 
				+= new KeyEventHandler(ruleValueText_KeyDown);
			control.ruleValueText.KeyPress 
				+= new KeyPressEventHandler(ruleValueText_KeyPress);
				
			rulesPanel.ResumeLayout( false );
			// Incremented last because the old value served as the row index in the names and tab
			// order above.
			numActive ++;
			
		}
		
		public void RuleTypeCombo_SelectedIndexChanged( object sender, 
														EventArgs e )
		{
			if( ignoreSelect )
			{
				return;
			}
			
			ruleDialog.Hide();
			
			// The row is found by scanning active rows from the last one down for a matching Y.
			// When nothing matches, id stays numActive-1, the last active row.
			int posY = ((ComboBox)sender).Location.Y;
			
			int id = numActive-1;
			
			for( int i = numActive-1; i >= 0; i-- )
			{
				if( posY == ((RuleControl)rControls[i]).Y )
				{
					id = i;
					break;
				}
			}
			
			RuleControl control = (RuleControl)rControls[id];
			
			// Each case pair keeps the typed value only when the previous type is in the same
			// pair. TrackRule→TrackSimilarRule keeps the text, while ArtistRule→TrackRule clears
			// it.
			switch( control.ruleTypeCombo.SelectedIndex )
			{
				case (int)RuleType.TrackPersonalTagRule:
				case (int)RuleType.TrackCommunityTagRule:
				case (int)RuleType.ArtistPersonalTagRule:
				case (int)RuleType.ArtistCommunityTagRule:
					// For the four tag types, any change of index clears the text, even a change
					// from one tag type to another.
					if( control.ruleTypeCombo.SelectedIndex 
						!= control.LastSelected)
					{
						control.ruleValueText.Text = "";
					}
					
					control.TagRule();
				break;
				
				case (int)RuleType.TrackRule:
				case (int)RuleType.TrackSimilarRule:
					if(control.LastSelected != (int)RuleType.TrackRule
						&& control.LastSelected != (int)RuleType.TrackSimilarRule)
					{
						control.ruleValueText.Text = "";
					}
					
					control.TrackRule();
				break;
				
				case (int)RuleType.ArtistRule:
				case (int)RuleType.ArtistSimilarRule:
					if(control.LastSelected != (int)RuleType.ArtistRule
						&& control.LastSelected != (int)RuleType.ArtistSimilarRule)
					{
						control.ruleValueText.Text = "";
					}
						
						control.ArtistRule();
				break;
				
				case (int)RuleType.AlbumRule:
				case (int)RuleType.AlbumSimilarRule:
					if(control.LastSelected != (int)RuleType.AlbumRule
						&& control.LastSelected != (int)RuleType.AlbumSimilarRule)
					{
						control.ruleValueText.Text = "";
					}
						
						control.AlbumRule();
				break;
				
				case (int)RuleType.YearsBeforeRule:
				case (int)RuleType.YearsAfterRule:
					if(control.LastSelected != (int)RuleType.YearsBeforeRule
						&& control.LastSelected != (int)RuleType.YearsAfterRule)
					{
						control.ruleValueText.Text = "";
					}
						
					control.TimeBasedRule();
					break;
				
				// Any index not listed above, such as a divider entry, is skipped by moving to the
				// next item, or to the previous one when it is the last. That assignment re-enters
				// this handler, which lays out the new type and records LastSelected. With a
				// single item, neither branch applies.
				default:
					if(control.ruleTypeCombo.SelectedIndex 
						< control.ruleTypeCombo.Items.Count-1)
					{
						control.ruleTypeCombo.SelectedIndex 
							= control.ruleTypeCombo.SelectedIndex+1;
					}
					else if( control.ruleTypeCombo.SelectedIndex > 0 )
					{
						control.ruleTypeCombo.SelectedIndex 
							= control.ruleTypeCombo.SelectedIndex-1;
					}
					
					return;
			}
			
			// Remembered so the next change can tell whether the value group changed and the text
			// must be cleared.
			control.LastSelected = control.ruleTypeCombo.SelectedIndex;
		}

		public void RuleValueCombo_KeyPress( object sender, 
												 KeyPressEventArgs e )
		{
			ComboBox cb = (ComboBox)sender;
			AutoComplete( cb, e );
		}
		
		/// <summary>
		/// Builds the text the box would hold after this key, selects the first item starting with
		/// it, and highlights the suggested remainder. The key is always marked handled, so a
		/// character that matches no item is never inserted.
		/// </summary>
		private void AutoComplete( ComboBox cb, KeyPressEventArgs e )
		{
			String s = String.Empty;
			// With the caret at position 0 or 1, Backspace empties the box
			// outright instead of computing a shorter prefix.
			if( e.KeyChar == (char)Keys.Back )
			{
				// With the caret at 0 or 1 there is no shorter prefix worth matching, so the box
				// is simply emptied.
				if( cb.SelectionStart <= 1 )
				{
					cb.Text = "";
					return;
				}
				// With nothing selected, Backspace drops the last character. With a selection, the
				// text is kept only up to one character before it; "Rocks" with "ks" selected from
				// 3 gives "Ro".
				if( cb.SelectionLength == 0 )
					s = cb.Text.Substring( 0, cb.Text.Length-1 );
				else
					s = cb.Text.Substring( 0, cb.SelectionStart-1 );
				
			}
			else
			{
				// A typed character is appended, or it replaces the selected tail. "Ro" plus 'c'
				// gives "Roc".
				if( cb.SelectionLength == 0 )
					s = cb.Text + e.KeyChar;
				else
					s = cb.Text.Substring( 0, cb.SelectionStart ) + e.KeyChar;
				
			}

			int index=-1;
			// ComboBox.FindString returns the first item that starts with s, ignoring case, or -1.
			index = cb.FindString( s );

			
			if( index != -1 )
			{
				cb.SelectedText = "";
				cb.SelectedIndex = index;
				// Selection starts right after the typed prefix, so the next keystroke replaces
				// the suggested tail.
				cb.SelectionStart = s.Length;
				cb.SelectionLength = cb.Text.Length;
				e.Handled = true;
				return;
			}
			else
			{
				e.Handled = true;
				return;
			}
			
		}
			
		private void ruleValueText_Enter( object sender, EventArgs e )
		{
			if( ignoreSelect )
			{
				return;
			}
			
			// Same Y-based row lookup as the other handlers; id is below 0 only when no row is
			// active.
			int posY = ((TextBox)sender).Location.Y;
			
			int i;
			int id = numActive-1;
			
			for( i = numActive-1; i >= 0; i-- )
			{
				if( posY == ((RuleControl)rControls[i]).Y )
				{
					id = i;
					break;
				}
			}
			
			if( id < 0 )
			{
				return;
			}
			
			RuleControl control = (RuleControl)rControls[id];
			
			if( ruleDialog == null )
			{
				ruleDialog = new RuleDialog( myDataMan,
											"",
											new object(),
											this.rulesPanel,
											this.rulesPanel.FindForm() );
			}
			
			// dialogOwner is reset to -1 first, so with id at 0 or more the test always passes.
			// Entering any value box hides the popup and drops ownership until the next text
			// change.
			dialogOwner = -1;
			if( dialogOwner != id )
			{
				ruleDialog.Hide();
			}
			
			RuleType ruleType = (RuleType)control.ruleTypeCombo.SelectedIndex;
			
			if( ruleType == RuleType.AlbumRule			|| 
				ruleType == RuleType.AlbumSimilarRule	||
				ruleType == RuleType.ArtistRule		||
				ruleType == RuleType.ArtistSimilarRule	||
				ruleType == RuleType.TrackRule			||
				ruleType == RuleType.TrackSimilarRule)
			{
				// Only the track, artist and album types take focus here; they are the types the
				// popup serves.
				control.ruleValueText.Focus();
			}
		}

		/// <summary>
		/// Also runs when code sets Text, not only when the user types; ignoreSelect mutes it
		/// during row shifts.
		/// </summary>
		private void ruleValueText_TextChanged( object sender, EventArgs e )
		{
			if( ignoreSelect )
			{
				return;
			}
			int posY = ((TextBox)sender).Location.Y;
			
			int i;
			int id = numActive-1;
			
			for( i = numActive-1; i >= 0; i-- )
			{
				if( posY == ((RuleControl)rControls[i]).Y )
				{
					id = i;
					break;
				}
			}
			
			if( id < 0 )
			{
				return;
			}
			
			RuleControl control = (RuleControl)rControls[id];
			RuleType ruleType = (RuleType)control.ruleTypeCombo.SelectedIndex;
			
			if( ruleDialog == null )
			{
				ruleDialog = new RuleDialog( myDataMan,
											"",
											new object(),
											this.rulesPanel,
											this.rulesPanel.FindForm() );
			}
			
			
			if( ruleType == RuleType.AlbumRule			|| 
				ruleType == RuleType.AlbumSimilarRule	||
				ruleType == RuleType.ArtistRule		||
				ruleType == RuleType.ArtistSimilarRule	||
				ruleType == RuleType.TrackRule			||
				ruleType == RuleType.TrackSimilarRule )
			{
				// Only non-empty text drives the popup. Clearing the box leaves the popup as it
				// was.
				if(control.ruleValueText.Text.Length > 0)
				{
					if(control.ruleValueText.Text.Length > 0)
					{
						// Only a popup open for another row is hidden. Hiding and showing it again here
						// would make a choice (which sets this text, then hides the popup) a Show just
						// before a Hide, which under Mono with a window manager leaves it drawn.
						if(dialogOwner != id)
						{
							ruleDialog.Hide();
						}
						dialogOwner = id;
						
						// The popup is reset only when it is not already showing. ResetForm gets
						// the kind of lookup, an empty placeholder with -1 ids, and the text box;
						// while it stays open, later typing is only forwarded below.
						if(!ruleDialog.Visible)
						{
							switch( ruleType )
							{
							
							case RuleType.AlbumSimilarRule:
							case RuleType.AlbumRule:
								ruleDialog.ResetForm( "album",
													  new RuleAlbum( -1,
															  "", -1, "" ),
															  control.ruleValueText );
								break;
								
							case RuleType.ArtistSimilarRule:
							case RuleType.ArtistRule:
								ruleDialog.ResetForm( "artist",
													  new RuleArtist( -1,
															  "" ),
															  control.ruleValueText );
								break;

							case RuleType.TrackSimilarRule:
							case RuleType.TrackRule:
								
								ruleDialog.ResetForm( "track", 
													  new RuleTrack( -1, "",
															  -1, "",
															  -1, "" ),
													  				control.ruleValueText );
								break;
								
							default:
								break;
							}

                            // Left and Bottom are in the parent's coordinates, so the parent
                            // converts the box's bottom-left corner to screen coordinates for the
                            // popup.
                            if (control.ruleValueText.Parent != null)
                            {
                                ruleDialog.Location
                                    = control.ruleValueText.Parent.PointToScreen(
                                    new Point(control.ruleValueText.Left,
                                    control.ruleValueText.Bottom));
                            }

							ruleDialog.Show();
						}
					}
					
					
					// Focus goes back to the text box after Show, so typing keeps landing in the
					// box.
					control.ruleValueText.Focus();
					if( ruleDialog != null && ruleDialog.Visible )
					{
						// Sent on every change while the popup shows, including the first
						// character right after it opens.
						ruleDialog.receiveString( control.ruleValueText.Text );
					}
				}
			}
		}

		
		/// <summary>
		/// Opens a blank row after the clicked row. With rows 0–3 active and a click on row 1, the
		/// loop copies row 2 into 3 and clears row 2. Row 4 is then activated and given old row 3's
		/// saved values, giving 0, 1, blank, old 2, old 3.
		/// </summary>
		public void PlusButton_Click( object sender, EventArgs e )
		{
			ignoreSelect = true;
			
			if(ruleDialog != null)
			{
				ruleDialog.Hide();
			}
			
			if( numActive >= maxRows )
			{
				ignoreSelect = false;
				return;
			}
			
			// The plus and minus buttons are PictureBoxes, so the sender is cast accordingly.
			int posY = ((PictureBox)sender).Location.Y;
			
			int i;
			int id = numActive-1;
			
			for( i = numActive-1; i >= 0; i-- )
			{
				if( posY == ((RuleControl)rControls[i]).Y )
				{
					id = i;
					break;
				}
			}
			
			// A click on the last active row needs no shifting; the next pooled row is appended.
			if( id == numActive-1 )
			{
				MakeNextActive();
				ignoreSelect = false;
				return;
			}
			
			// The last row's values are saved first, because the loop below overwrites that row.
			int last_logic = ((RuleControl)rControls[numActive-1]).logicalCombo.SelectedIndex;
			int last_type = ((RuleControl)rControls[numActive-1]).ruleTypeCombo.SelectedIndex;
			int last_value = ((RuleControl)rControls[numActive-1]).ruleValueCombo.SelectedIndex;
			String last_text = ((RuleControl)rControls[numActive-1]).ruleValueText.Text;
			
			// Runs downward so each row is copied before it is overwritten.
			for( i = numActive-1 ; i > id; --i )
			{
				RuleControl control = (RuleControl)rControls[i];
				if( i == id+1 )
				{
					control.Clear();
				}
				else
				{
					RuleControl prev
						= (RuleControl)rControls[i-1];
				
					int previous_type = ((RuleControl)rControls[i-1]).ruleTypeCombo.SelectedIndex;
					int previous_logic = ((RuleControl)rControls[i-1]).logicalCombo.SelectedIndex;
					int previous_value = ((RuleControl)rControls[i-1]).ruleValueCombo.SelectedIndex;
					String previous_text = ((RuleControl)rControls[i-1]).ruleValueText.Text;
					
					// The layout for the copied type is applied before the values, so the value
					// widgets match it. A type outside these cases keeps the row's current layout.
					switch( (RuleType)previous_type )
					{
						case RuleType.TrackPersonalTagRule:
						case RuleType.TrackCommunityTagRule:
						case RuleType.ArtistPersonalTagRule:
						case RuleType.ArtistCommunityTagRule:
							control.TagRule();
						break;
						
						case RuleType.TrackRule:
						case RuleType.TrackSimilarRule:
							control.TrackRule();
						break;
						
						case RuleType.ArtistRule:
						case RuleType.ArtistSimilarRule:
							control.ArtistRule();
						break;
						
						case RuleType.AlbumRule:
						case RuleType.AlbumSimilarRule:
							control.AlbumRule();
						break;
						
						case RuleType.YearsBeforeRule:
						case RuleType.YearsAfterRule:
							control.TimeBasedRule();
						break;
					}
					
					// This raises RuleTypeCombo_SelectedIndexChanged, which returns at once
					// because ignoreSelect is set, so LastSelected is not updated by the copy.
					control.ruleTypeCombo.SelectedIndex = previous_type;
					control.logicalCombo.SelectedIndex = previous_logic;
					control.ruleValueCombo.SelectedIndex = previous_value;
					control.ruleValueText.Text = previous_text;
				}
			}
			
			// The newly shown row comes up in track layout, so the saved type and its layout are
			// applied after it.
			MakeNextActive();
			
			RuleControl control2 = 
					(RuleControl)rControls[numActive-1];
			
			control2.ruleTypeCombo.SelectedIndex = last_type;
			
			switch( last_type )
			{
				case (int)RuleType.TrackPersonalTagRule:
				case (int)RuleType.TrackCommunityTagRule:
				case (int)RuleType.ArtistPersonalTagRule:
				case (int)RuleType.ArtistCommunityTagRule:
					control2.TagRule();
				break;
				
				case (int)RuleType.TrackRule:
				case (int)RuleType.TrackSimilarRule:
					control2.TrackRule();
				break;
				
				case (int)RuleType.ArtistRule:
				case (int)RuleType.ArtistSimilarRule:
					control2.ArtistRule();
				break;
				
				case (int)RuleType.AlbumRule:
				case (int)RuleType.AlbumSimilarRule:
					control2.AlbumRule();
				break;
				
				case (int)RuleType.YearsBeforeRule:
				case (int)RuleType.YearsAfterRule:
					control2.TimeBasedRule();
				break;
			}
			
			control2.logicalCombo.SelectedIndex = last_logic;
			// The value combo may hold fewer items after the layout change, so the saved index is
			// applied only when in range; a saved -1 also passes and clears the selection.
			if( control2.ruleValueCombo.Items.Count > last_value )
				control2.ruleValueCombo.SelectedIndex = last_value;
			control2.ruleValueText.Text = last_text;
			
			// ignoreSelect is cleared on every exit path of this method.
			ignoreSelect = false;
		}
				
		/// <summary>
		/// Removes the clicked row by shifting every later row up one and hiding the last active
		/// row. With rows 0–3 active and a click on row 1, row 2 moves into 1 and row 3 into 2,
		/// then row 3 is detached and numActive becomes 3.
		/// </summary>
		public void MinusButton_Click( object sender, EventArgs e )
		{
			ignoreSelect = true;
			
			if( ruleDialog != null )
			{
				ruleDialog.Hide();
			}
			
			// With fewer than two active rows, row 0 is cleared instead of removed. ignoreSelect
			// is already false, so changes made by the event's subscribers and by Clear reach the
			// handlers.
			if( numActive < 2 )
			{
				ignoreSelect = false;
				if(lastRuleRemovedEvent != null)lastRuleRemovedEvent(this, e);
				RuleControl control1 = (RuleControl)rControls[0];
				
				control1.Clear();

				return;
			}
			
			int posY = ((PictureBox)sender).Location.Y;
			
			int i;
			int id = numActive-1;
			
			for( i = numActive-1; i >= 0; i-- )
			{
				if( posY == ((RuleControl)rControls[i]).Y )
				{
					id = i;
					break;
				}
			}
			
			// The row actually detached is the last active one; the clicked row's contents are
			// overwritten by the shift.
			RuleControl control = 
					(RuleControl)rControls[numActive-1];
			
			if( id != numActive-1 )
			{
				// Runs upward from the row after the clicked one, so each row is read before the
				// next copy overwrites it. Here the type index is set before its layout is
				// applied.
				for(  i = id+1; i <= numActive-1; ++i )
				{
					RuleControl control2 = (RuleControl)rControls[i];
				
					int last_type 
						= control2.ruleTypeCombo.SelectedIndex;
				
					int last_logic 
						= control2.logicalCombo.SelectedIndex;
				
					int last_value 
						= control2.ruleValueCombo.SelectedIndex;
				
					String last_text 
						= control2.ruleValueText.Text;
				
			
					RuleControl control3 
					= (RuleControl)rControls[i-1];
				
					control3.ruleTypeCombo.SelectedIndex 
						= last_type;
			
					switch( last_type )
					{
						case (int)RuleType.TrackPersonalTagRule:
						case (int)RuleType.TrackCommunityTagRule:
						case (int)RuleType.ArtistPersonalTagRule:
						case (int)RuleType.ArtistCommunityTagRule:
							control3.TagRule();
						break;
				
						case (int)RuleType.TrackRule:
						case (int)RuleType.TrackSimilarRule:
							control3.TrackRule();
						break;
				
						case (int)RuleType.ArtistRule:
						case (int)RuleType.ArtistSimilarRule:
							control3.ArtistRule();
						break;
				
						case (int)RuleType.AlbumRule:
						case (int)RuleType.AlbumSimilarRule:
							control3.AlbumRule();
						break;
				
						case (int)RuleType.YearsBeforeRule:
						case (int)RuleType.YearsAfterRule:
							control3.TimeBasedRule();
						break;
					}
					
					control3.logicalCombo.SelectedIndex 
						= last_logic;
					
					if( control3.ruleValueCombo.Items.Count > last_value )
						control3.ruleValueCombo.SelectedIndex 
							= last_value;
					
					control3.ruleValueText.Text 
						= last_text;
				}
			}
			
			// remove handlers
			control.minusButton.Click 
				-= new EventHandler(MinusButton_Click);
			// Each -= builds a new delegate, which still removes the one added in MakeNextActive
			// because delegates with the same target and method compare equal.
			control.plusButton.Click 
				-= new EventHandler(PlusButton_Click);
			control.minusButton.MouseEnter 
				-= new EventHandler( minusButton_MouseEnter );
			control.minusButton.MouseLeave 
				-= new EventHandler( minusButton_MouseLeave );
			control.plusButton.MouseEnter 
				-= new EventHandler( plusButton_MouseEnter );
			control.plusButton.MouseLeave 
				-= new EventHandler( plusButton_MouseLeave );
			control.ruleTypeCombo.SelectedIndexChanged 
				-= new EventHandler( RuleTypeCombo_SelectedIndexChanged );
			
			control.ruleValueCombo.KeyPress 
				-= new KeyPressEventHandler( RuleValueCombo_KeyPress );
			
			control.ruleValueText.Enter 
				-= new EventHandler(ruleValueText_Enter);
			control.ruleValueText.TextChanged 
				-= new EventHandler(ruleValueText_TextChanged);
			control.ruleValueText.KeyDown 
				-= new KeyEventHandler(ruleValueText_KeyDown);
			control.ruleValueText.KeyPress 
				-= new KeyPressEventHandler(ruleValueText_KeyPress);
				
			// The detached row is reset to its first items and empty text so it shows blank when
			// reactivated; with its handlers gone and ignoreSelect set, these writes trigger
			// nothing here.
			if( control.logicalCombo.Items.Count > 0 )
				control.logicalCombo.SelectedIndex = 0;
			if( control.ruleTypeCombo.Items.Count > 0 )
				control.ruleTypeCombo.SelectedIndex = 0;
			if( control.ruleValueCombo.Items.Count > 0 )
				control.ruleValueCombo.SelectedIndex = 0;
			
			control.ruleValueText.Text = "";
			
			// The widgets are taken off the panel but stay in the pooled row for reuse by
			// MakeNextActive.
			int childIndex = rulesPanel.Controls.GetChildIndex( control.minusButton );
			rulesPanel.Controls.RemoveAt( childIndex );
			childIndex = rulesPanel.Controls.GetChildIndex( control.plusButton );
			rulesPanel.Controls.RemoveAt( childIndex );
			childIndex = rulesPanel.Controls.GetChildIndex( control.ruleValueCombo );
			rulesPanel.Controls.RemoveAt( childIndex );
			childIndex = rulesPanel.Controls.GetChildIndex( control.ruleValueText );
			rulesPanel.Controls.RemoveAt( childIndex );
			childIndex = rulesPanel.Controls.GetChildIndex( control.logicalCombo );
			rulesPanel.Controls.RemoveAt( childIndex );
			childIndex = rulesPanel.Controls.GetChildIndex( control.ruleTypeCombo );
			rulesPanel.Controls.RemoveAt( childIndex );
			
			numActive--;
			// The height is recomputed from row 0's Y at 32 px per remaining row, with a minimum
			// of 50. Row 0 at Y 8 with two rows left gives 72.
			rulesPanel.Height 
				= Math.Max( ((RuleControl)rControls[0]).Y
				+ 32*(numActive), 50 );
			
			ignoreSelect = false;
		}
		
		/// <summary>
		/// Checks year values on every pooled row, active or not, and skips empty boxes, so
		/// all-empty rows return true. Each checked box has its error text cleared, and the method
		/// returns false at the first value CheckForValid4DigitYear rejects.
		/// </summary>
		public bool CheckDates()
		{
			bool dates = true;
			for( int i = 0; i < rControls.Count; ++i )
				{
				RuleControl control = (RuleControl)rControls[i];

				if(control.ruleTypeCombo.SelectedIndex == (int)RuleType.YearsAfterRule ||
					control.ruleTypeCombo.SelectedIndex == (int)RuleType.YearsBeforeRule)
				{
					if(control.ruleValueText.Text != "")
					{
						errorProvider1.SetError(control.ruleValueText,"");
						dates = PlayListBuilder.CheckForValid4DigitYear(control.ruleValueText.Text);

						if(!dates)
						{
							return false;
						}
					}
				}
			}
			return dates;
		}

        /// <summary>
        /// Only active rows are read. A row is skipped when either combo has no selection, when its
        /// type is InvalidRule or a divider, or when its text is empty; a rule whose GetRule result
        /// is InvalidRule is also dropped.
        /// </summary>
        public ArrayList GetRules()
		{
			rules.Clear();
			
			for( int i = 0; i <= numActive-1; i++ )
			{
				RuleControl control = (RuleControl)rControls[i];
				
				if( control.logicalCombo.SelectedIndex >= 0 && 
					control.ruleTypeCombo.SelectedIndex >= 0 )
				{
					RuleType ruleType = 
						(RuleType)control.ruleTypeCombo.SelectedIndex;
					
					if( ruleType == RuleType.InvalidRule 	|| 
						ruleType == RuleType.Divider1 		|| 
						ruleType == RuleType.Divider2 		||
						control.ruleValueText.Text == "" )
						{
						continue;
						}
					Rule newRule = control.GetRule();

					if( newRule.RuleType != RuleType.InvalidRule )
					{
						rules.Add( newRule );
					}
				}
				
			}
			return rules;
		}
		
		/// <summary>
		/// Down moves focus into the popup only when this row owns it, its type is a lookup type
		/// and the popup is visible; any other key passes through.
		/// </summary>
		private void ruleValueText_KeyDown( object sender, KeyEventArgs e )
		{
			int posY = ((TextBox)sender).Location.Y;
			
			int i;
			int id = numActive-1;
			
			for( i = numActive-1; i >= 0; i-- )
			{
				if( posY == ((RuleControl)rControls[i]).Y )
				{
					id = i;
					break;
				}
			}
			
			if( dialogOwner != id )
			{
				return;
			}
			
			RuleControl control = (RuleControl)rControls[id];
			
			if(( control.ruleTypeCombo.SelectedIndex == (int)RuleType.AlbumRule ||
				control.ruleTypeCombo.SelectedIndex == (int)RuleType.AlbumSimilarRule ||
				control.ruleTypeCombo.SelectedIndex == (int)RuleType.ArtistRule ||
				control.ruleTypeCombo.SelectedIndex == (int)RuleType.ArtistSimilarRule ||
				control.ruleTypeCombo.SelectedIndex == (int)RuleType.TrackRule ||
				control.ruleTypeCombo.SelectedIndex == (int)RuleType.TrackSimilarRule) && 
				(ruleDialog.Visible && e.KeyCode == Keys.Down) )
			{
				ruleDialog.Focus();
				e.Handled = true;
			}
			
		}

		/// <summary>
		/// Filters keys by the row's type: year rules accept only digits and Backspace, and any
		/// other character is marked handled so it never reaches the box. Tag rules run tag
		/// completion instead.
		/// </summary>
		private void ruleValueText_KeyPress( object sender, KeyPressEventArgs e )
		{
			int posY = ((TextBox)sender).Location.Y;
			
			int i;
			int id = numActive-1;
			
			for( i = numActive-1; i >= 0; i-- )
			{
				if( posY == ((RuleControl)rControls[i]).Y )
				{
					id = i;
					break;
				}
			}
			
			RuleControl control = (RuleControl)rControls[id];
			
			if(control.ruleTypeCombo.SelectedIndex 
				== (int)RuleType.YearsAfterRule ||
				control.ruleTypeCombo.SelectedIndex 
				== (int)RuleType.YearsBeforeRule )
			{
				if( !((e.KeyChar >= '0' && e.KeyChar <= '9') || e.KeyChar == (char)Keys.Back))
				{
					e.Handled = true;
				}
			}
			
			// track/artist tag rule
			
			if(control.ruleTypeCombo.SelectedIndex 
				== (int)RuleType.ArtistPersonalTagRule ||
				control.ruleTypeCombo.SelectedIndex
				== (int)RuleType.ArtistCommunityTagRule ||
				control.ruleTypeCombo.SelectedIndex 
				== (int)RuleType.TrackPersonalTagRule ||
				control.ruleTypeCombo.SelectedIndex 
				== (int)RuleType.TrackCommunityTagRule )
			{
				// An empty value combo is filled by TagRule first, since it is the item source for
				// completion.
				if( control.ruleValueCombo.Items.Count == 0 )
				{
					control.TagRule();
				}
				
				AutoCompleteTag( control.ruleValueText, control.ruleValueCombo, e );
			}
		}

		/// <summary>
		/// Same prefix logic as AutoComplete, but the text lives in the TextBox while the hidden
		/// combo supplies the items. An unmatched key is left unhandled, so free tag text can still
		/// be typed.
		/// </summary>
		private void AutoCompleteTag( TextBox textBox, 
										ComboBox cb, 
										KeyPressEventArgs e ) 
		{
			String s = String.Empty;
			if( e.KeyChar == (char)Keys.Back )
			{
				if( textBox.SelectionStart <= 1 )
				{
					textBox.Text = "";
					return;
				}
				if( cb.SelectionLength == 0 )
					s = textBox.Text.Substring( 0, 
						textBox.Text.Length-1 );
				else
					s = textBox.Text.Substring( 0, 
						textBox.SelectionStart-1 );
				
			}
			else
			{
				if( textBox.SelectionLength == 0 )
					s = textBox.Text + e.KeyChar;
				else
					s = textBox.Text.Substring( 0, 
						textBox.SelectionStart ) + e.KeyChar;
				
			}

			int index=-1;
			index = cb.FindString( s );

			
			if( index != -1 )
			{
				// The hidden combo's text is not cleared first: reselecting the same index would not restore it.
				cb.SelectedIndex = index;
				cb.SelectionStart = s.Length;
				cb.SelectionLength = cb.Text.Length;
				// The box takes the full matched item and highlights the part after the typed
				// prefix; typing "ro" against "rock" leaves "rock" with "ck" selected.
				textBox.Text = cb.Text;
				textBox.SelectionStart = s.Length;
				textBox.SelectionLength = cb.Text.Length;
				e.Handled = true;
				return;
			}
			else
			{
				e.Handled = false;
				return;
			}
		}
		
		/// <summary>
		/// Tooltips are shown on the shared static toolTip when the pointer enters and blanked when
		/// it leaves.
		/// </summary>
		private void minusButton_MouseEnter( Object sender, EventArgs e )
		{
			RuleControl.toolTip.SetToolTip( (PictureBox)sender, 
				RuleControl.deleteToolTip );
		}
		
		private void minusButton_MouseLeave( Object sender, EventArgs e )
		{
			RuleControl.toolTip.SetToolTip( (PictureBox)sender, "" );
		}
		
		private void plusButton_MouseEnter( Object sender, EventArgs e )
		{
			RuleControl.toolTip.SetToolTip( (PictureBox)sender, 
				RuleControl.addToolTip );
		}
		
		private void plusButton_MouseLeave( Object sender, EventArgs e )
		{
			RuleControl.toolTip.SetToolTip( (PictureBox)sender, "" );
		}

		/// <summary>
		/// Raised only by MinusButton_Click, when it is clicked with fewer than two rows active.
		/// </summary>
		public event EventHandler lastRuleRemovedEvent;
	}
}
