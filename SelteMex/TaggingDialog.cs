/*
 * Lets the user edit one track's personal tags and then publish them. Either constructor copies
 * the track's existing tags into currentTags, fills the list box with one row per tag, and loads
 * the library's tag names into a hidden combo used for typing completion. The user can add tags
 * from the text box or the tag popup, and remove them through a row's delete column. Throughout,
 * currentTags and the box rows are kept in the same order, so one row index addresses both.
 * Publish rebuilds the list from the box rows and passes it to the controller with trackId.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;
using WelriRia;
using System.Text;


namespace SelteMex
{
	public class TaggingDialog : BorderlessForm
	{
		private SelteMexController myController = null;
		private DataManager myDataMan = null;
		private long trackId = 0;
		/// <summary>
		/// Working copy of the track's personal tags as MSPersonalTag items, so the track's own
		/// list is untouched until Publish; entry i matches row i of tagBox.
		/// </summary>
		private ArrayList currentTags = null;
		/// <summary>
		/// A single image shared by the delete column of every row.
		/// </summary>
		private Image deleteButton = null;
		bool launchedFromEvent = false;
		
		private RoundedButton CancelBtn;
		private TextBox TagText;
		private RoundedButton PublishBtn;
		private Label TypeLbl;
		private Label NameLbl;
		private Label ArtistLbl;

        private SelteMexTitleBar TitleBar;
		private System.Windows.Forms.Label tagLabel;
		private System.Windows.Forms.Button tagPopupButton;
		private System.Windows.Forms.Button SaveBtn;
		private MagicBox tagBox;
		private System.Windows.Forms.ComboBox tagCombo;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.PictureBox helpButton;

		public TaggingDialog(DataManager data, SelteMexController controller)
		{
			// Locking the current track keeps its id, tags, name and artist read as one consistent
			// set.
			lock(data.CurrentTrack)
			{
				InitializeComponent();
				this.trackId = data.CurrentTrack.MsId;
				if(data.CurrentTrack.PersonalTags != null)
				{
					currentTags = new ArrayList(data.CurrentTrack.PersonalTags);
				}else{
					currentTags = new ArrayList();
				}				
				NameLbl.Text = MSUtility.LabelEncode(data.CurrentTrack.Name);
				ArtistLbl.Text = MSUtility.LabelEncode(data.CurrentTrack.Artist.Name);
			}
			myDataMan = data;
			myController = controller;
			this.Text = data.ResManager.GetString("Tag_Title", data.CurrentCulture); ;
			CancelBtn.Text = data.ResManager.GetString("Cancel", data.CurrentCulture);
			PublishBtn.Text = data.ResManager.GetString("Publish", data.CurrentCulture);
			TitleBar.TitleText = this.Text;
			SetupForm();
			TypeLbl.Text = data.ResManager.GetString("Song", data.CurrentCulture) + ":";
			tagLabel.Text = data.ResManager.GetString("Track_TagType_0", data.CurrentCulture);

            Assembly assembly = Assembly.GetExecutingAssembly();
			this.Icon = new Icon(assembly.GetManifestResourceStream("SelteMex.UI_Layer.img.application_icon.ico")); 
			this.tagPopupButton.BackgroundImage = System.Drawing.Image.FromStream(assembly.GetManifestResourceStream("SelteMex.UI_Layer.img.tagDialog_tagPopup.png"));   
			this.SaveBtn.BackgroundImage = System.Drawing.Image.FromStream(assembly.GetManifestResourceStream("SelteMex.UI_Layer.img.tagger_move_down.png"));
			this.deleteButton = System.Drawing.Image.FromStream(assembly.GetManifestResourceStream("SelteMex.UI_Layer.img.playlist_track_delete.png"));            

			string saveToolTip = data.ResManager.GetString("Tag_Popup_Add_Tag", data.CurrentCulture);
			toolTip1.SetToolTip(this.SaveBtn, saveToolTip);

			string tagToolTip = data.ResManager.GetString("Tag_Popup_Existing_Tags", data.CurrentCulture);
			toolTip1.SetToolTip(this.tagPopupButton, tagToolTip);

			//help button
			Image newImage = Image.FromStream(assembly.GetManifestResourceStream("SelteMex.UI_Layer.img.helpButton.png"));
			this.helpButton.Size = newImage.Size;
			this.helpButton.Image = newImage;

			// InitTagList runs after deleteButton is loaded, since every row it adds uses that
			// image.
			InitTagList();
			InitTagCombo();

		}

		/// <summary>
		/// Opens the dialog for a track given by id, name and artist rather than for the current
		/// track; the names are shown as passed in, without LabelEncode.
		/// </summary>
		public TaggingDialog(DataManager data, SelteMexController controller, long trackId, string trackName, string artistName)
		{
			myDataMan = data;
			myController = controller;		
			InitializeComponent();
			this.launchedFromEvent = true;
			this.trackId = trackId;
			MSTrack track = new MSTrack();
			track.MsId = trackId;

			// The current track's tags are only used when it is the track passed in.
			if(data.CurrentTrack.MsId == trackId && data.CurrentTrack.PersonalTags != null)
			{
				currentTags = new ArrayList(data.CurrentTrack.PersonalTags);
			}else{
				currentTags = new ArrayList();
			}				
			NameLbl.Text = trackName;
			ArtistLbl.Text = artistName;

			this.Text = data.ResManager.GetString("Tag_Title", data.CurrentCulture); ;
			CancelBtn.Text = data.ResManager.GetString("Cancel", data.CurrentCulture);
			PublishBtn.Text = data.ResManager.GetString("Publish", data.CurrentCulture);
			TitleBar.TitleText = this.Text;
			SetupForm();
			TypeLbl.Text = data.ResManager.GetString("Song", data.CurrentCulture) + ":";
			tagLabel.Text = data.ResManager.GetString("Track_TagType_0", data.CurrentCulture);

			Assembly assembly = Assembly.GetExecutingAssembly();
			this.Icon = new Icon(assembly.GetManifestResourceStream("SelteMex.UI_Layer.img.application_icon.ico")); 
			this.tagPopupButton.BackgroundImage = System.Drawing.Image.FromStream(assembly.GetManifestResourceStream("SelteMex.UI_Layer.img.tagDialog_tagPopup.png"));   
			this.SaveBtn.BackgroundImage = System.Drawing.Image.FromStream(assembly.GetManifestResourceStream("SelteMex.UI_Layer.img.tagger_move_down.png"));
			this.deleteButton = System.Drawing.Image.FromStream(assembly.GetManifestResourceStream("SelteMex.UI_Layer.img.playlist_track_delete.png"));
			
			string saveToolTip = data.ResManager.GetString("Tag_Popup_Add_Tag", data.CurrentCulture);
			toolTip1.SetToolTip(this.SaveBtn, saveToolTip);

			string tagToolTip = data.ResManager.GetString("Tag_Popup_Existing_Tags", data.CurrentCulture);
			toolTip1.SetToolTip(this.tagPopupButton, tagToolTip);

			InitTagList();
			InitTagCombo();
		}
		
		protected override void Dispose( bool disposing )
		{
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            this.PublishBtn = new RoundedButton();
            this.CancelBtn = new RoundedButton();
            this.TagText = new System.Windows.Forms.TextBox();
            this.SaveBtn = new System.Windows.Forms.Button();
            this.TypeLbl = new System.Windows.Forms.Label();
            this.NameLbl = new System.Windows.Forms.Label();
            this.ArtistLbl = new System.Windows.Forms.Label();
            this.TitleBar = new SelteMexTitleBar();
            this.tagLabel = new System.Windows.Forms.Label();
            this.tagPopupButton = new System.Windows.Forms.Button();
            this.tagBox = new MagicBox();
            this.tagCombo = new System.Windows.Forms.ComboBox();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.helpButton = new System.Windows.Forms.PictureBox();
            this.SuspendLayout();
            // 
            // PublishBtn
            // 
            this.PublishBtn.BackColor = System.Drawing.Color.Transparent;
            this.PublishBtn.Enabled = false;
            this.PublishBtn.Location = new System.Drawing.Point(9, 344);
            this.PublishBtn.Name = "PublishBtn";
            this.PublishBtn.Size = new System.Drawing.Size(96, 23);
            this.PublishBtn.TabIndex = 6;
            this.PublishBtn.Text = "PUBLISH";
            this.PublishBtn.Click += new System.EventHandler(this.PublishBtn_Click);
            // 
            // CancelBtn
            // 
            this.CancelBtn.BackColor = System.Drawing.Color.Transparent;
            this.CancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.CancelBtn.Location = new System.Drawing.Point(120, 344);
            this.CancelBtn.Name = "CancelBtn";
            this.CancelBtn.Size = new System.Drawing.Size(96, 23);
            this.CancelBtn.TabIndex = 5;
            this.CancelBtn.Text = "CANCEL";
            this.CancelBtn.Click += new System.EventHandler(this.CancelBtn_Click);
            // 
            // TagText
            // 
            this.TagText.Location = new System.Drawing.Point(9, 120);
            this.TagText.Name = "TagText";
            this.TagText.Size = new System.Drawing.Size(159, 20);
            this.TagText.TabIndex = 3;
            this.TagText.Text = "";
            this.TagText.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TagText_KeyPress);
            // 
            // SaveBtn
            // 
            this.SaveBtn.BackColor = System.Drawing.Color.Transparent;
            this.SaveBtn.Location = new System.Drawing.Point(174, 120);
            this.SaveBtn.Name = "SaveBtn";
            this.SaveBtn.Size = new System.Drawing.Size(19, 19);
            this.SaveBtn.TabIndex = 4;
            this.SaveBtn.Click += new System.EventHandler(this.SaveBtn_Click);
            // 
            // TypeLbl
            // 
            this.TypeLbl.AutoSize = true;
            this.TypeLbl.BackColor = System.Drawing.Color.Transparent;
            this.TypeLbl.Location = new System.Drawing.Point(9, 32);
            this.TypeLbl.Name = "TypeLbl";
            this.TypeLbl.Size = new System.Drawing.Size(34, 16);
            this.TypeLbl.TabIndex = 8;
            this.TypeLbl.Text = "TYPE";
            // 
            // NameLbl
            // 
            this.NameLbl.BackColor = System.Drawing.Color.Transparent;
            this.NameLbl.Location = new System.Drawing.Point(9, 48);
            this.NameLbl.Name = "NameLbl";
            this.NameLbl.Size = new System.Drawing.Size(207, 14);
            this.NameLbl.TabIndex = 9;
            this.NameLbl.Text = "NAME";
            // 
            // ArtistLbl
            // 
            this.ArtistLbl.BackColor = System.Drawing.Color.Transparent;
            this.ArtistLbl.Location = new System.Drawing.Point(9, 64);
            this.ArtistLbl.Name = "ArtistLbl";
            this.ArtistLbl.Size = new System.Drawing.Size(199, 14);
            this.ArtistLbl.TabIndex = 10;
            this.ArtistLbl.Text = "ARTIST";
            // 
            // TitleBar
            // 
            this.TitleBar.BackColor = System.Drawing.Color.Transparent;
            this.TitleBar.Location = new System.Drawing.Point(0, 0);
            this.TitleBar.Name = "TitleBar";
            this.TitleBar.ShowClose = true;
            this.TitleBar.ShowMinimize = false;
            this.TitleBar.Size = new System.Drawing.Size(232, 22);
            this.TitleBar.TabIndex = 11;
            this.TitleBar.TitleText = null;
            // 
            // tagLabel
            // 
            this.tagLabel.BackColor = System.Drawing.Color.Transparent;
            this.tagLabel.Location = new System.Drawing.Point(9, 88);
            this.tagLabel.Name = "tagLabel";
            this.tagLabel.Size = new System.Drawing.Size(183, 23);
            this.tagLabel.TabIndex = 12;
            this.tagLabel.Text = "TAG THIS SONG WITH:";
            this.tagLabel.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // tagPopupButton
            // 
            this.tagPopupButton.BackColor = System.Drawing.Color.Transparent;
            this.tagPopupButton.Location = new System.Drawing.Point(198, 120);
            this.tagPopupButton.Name = "tagPopupButton";
            this.tagPopupButton.Size = new System.Drawing.Size(19, 19);
            this.tagPopupButton.TabIndex = 13;
            this.tagPopupButton.Click += new System.EventHandler(this.tagPopupButton_Click);
            // 
            // tagBox
            // 
            this.tagBox.BackColor = System.Drawing.Color.White;
            this.tagBox.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.tagBox.EvenColor = System.Drawing.Color.FromArgb(((System.Byte)(238)), ((System.Byte)(238)), ((System.Byte)(238)));
            this.tagBox.ItemHeight = 16;
            this.tagBox.Location = new System.Drawing.Point(8, 152);
            this.tagBox.Name = "tagBox";
            this.tagBox.NoPartial = true;
            this.tagBox.NumColumns = 1;
            this.tagBox.OddColor = System.Drawing.Color.White;
            this.tagBox.panelBackGroundImage = null;
            this.tagBox.panelColor = System.Drawing.Color.White;
            this.tagBox.ScrollbarAlwaysVisible = false;
            this.tagBox.SelectedColor = System.Drawing.Color.FromArgb(((System.Byte)(168)), ((System.Byte)(168)), ((System.Byte)(168)));
            this.tagBox.SelectedIndex = -1;
            this.tagBox.ShowSelection = true;
            this.tagBox.Size = new System.Drawing.Size(208, 176);
            this.tagBox.TabIndex = 31;
            this.tagBox.ColumnClick += new SelteMex.ColumnClickEventHandler(this.tagBox_ColumnClick);
            // 
            // tagCombo
            // 
            this.tagCombo.Location = new System.Drawing.Point(16, 120);
            this.tagCombo.Name = "tagCombo";
            this.tagCombo.Size = new System.Drawing.Size(152, 21);
            this.tagCombo.TabIndex = 32;
            this.tagCombo.Visible = false;
            // 
            // helpButton
            // 
            this.helpButton.BackColor = System.Drawing.Color.Transparent;
            this.helpButton.Font = new System.Drawing.Font("Arial Black", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.helpButton.Location = new System.Drawing.Point(198, 90);
            this.helpButton.Name = "helpButton";
            this.helpButton.Size = new System.Drawing.Size(18, 18);
            this.helpButton.TabIndex = 33;
            this.helpButton.TabStop = false;
            this.helpButton.Text = "?";
            this.helpButton.Click += new System.EventHandler(this.helpButton_Click);
            // 
            // TaggingDialog
            // 
            this.AutoScale = false;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.BackColor = System.Drawing.SystemColors.ControlLight;
            this.CancelButton = this.CancelBtn;
            this.ClientSize = new System.Drawing.Size(232, 384);
            this.Controls.Add(this.helpButton);
            this.Controls.Add(this.tagBox);
            this.Controls.Add(this.tagPopupButton);
            this.Controls.Add(this.tagLabel);
            this.Controls.Add(this.TitleBar);
            this.Controls.Add(this.ArtistLbl);
            this.Controls.Add(this.NameLbl);
            this.Controls.Add(this.TypeLbl);
            this.Controls.Add(this.TagText);
            this.Controls.Add(this.SaveBtn);
            this.Controls.Add(this.CancelBtn);
            this.Controls.Add(this.PublishBtn);
            this.Controls.Add(this.tagCombo);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(0)));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TaggingDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "TITLE";
            this.ResumeLayout(false);

        }
		#endregion
		
		
		#region -EVENTS- -------------------------------------------------Events
		/// <summary>
		/// Rebuilds the tag list from the tags shown in the box and stores them for the track.
		/// </summary>
		private void PublishBtn_Click(object sender, System.EventArgs e)
		{
			// currentTags is rebuilt from the box rows, so the box decides what is published; an
			// empty box publishes an empty list.
			currentTags.Clear();
			for(int i = 0; i < tagBox.Items.Count; i++)
			{
				MSPersonalTag tag = new MSPersonalTag();
				MagicRow row = tagBox.Items[i];
				tag.Name = (string)row.Cols[0].Tag1;
				currentTags.Add(tag);
			}
			myController.SetCurrentTrackUserTags(trackId, currentTags);
			// The caller of ShowDialog receives OK on this path.
			DialogResult = DialogResult.OK;
			this.Close();
		}
		
		private void CancelBtn_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}
		
		/// <summary>
		/// Fills the hidden combo with the names of all library personal tags; AutoCompleteTag
		/// searches these while the user types.
		/// </summary>
		private void InitTagCombo()
		{
			ArrayList existingTags = myController.GetLibraryPersonalTags();
		
			ArrayList cboTags = new ArrayList();
			for(int i = 0; i < existingTags.Count; i++)
			{
				string tag = ((MSPersonalTag)existingTags[i]).Name;
				cboTags.Add(tag);
			}
			
			tagCombo.Items.AddRange(cboTags.ToArray());
		}
		
		private void initTagBox()
		{
			// Column 0 holds the tag text, and column 1, starting at 150, holds the delete image
			// that tagBox_ColumnClick reacts to.
			tagBox.ColLeft[0] = 0;
			tagBox.ColLeft[1] = 150;
		}
		
		/// <summary>
		/// Appends a row to the box only; each caller adds the matching MSPersonalTag to
		/// currentTags itself, which keeps the two lists aligned.
		/// </summary>
		private void addTagToBox(string tag)
		{
			MagicCol col = new MagicCol(MagicDataType.aString, tag, tag, null, tag);
			MagicCol delButton = new MagicCol(MagicDataType.anImage, deleteButton, "Remove tag");
			MagicRow row = new MagicRow();
			row.AddCol(col);
			row.AddCol(delButton);
			tagBox.AddItem(row);
		}
		
		/// <summary>
		/// When the Add button is pressed, the text is split into quoted and comma-separated tags,
		/// and each new tag is added to the tag list.
		/// </summary>
		private void SaveBtn_Click(object sender, System.EventArgs e)
		{
			//When the tag text has text in it
			string tagText = TagText.Text.Trim();
			// Blank input adds nothing, though the text box is still cleared at the end.
			if(tagText.Length > 0)
			{			
				int index = 0;
				int end;
				string quoteTag;
				MSPersonalTag newTag;	
				// Quoted tags are taken out first so that commas inside quotes stay in the tag.
				// For example, rock, "hip hop", jazz has quotes at 6 and 14, so hip hop is taken
				// and positions 6 to 14 are removed, leaving rock, , jazz; the next pass finds no
				// quote and the loop ends.
				while(index != -1)
				{
					index = tagText.IndexOf("\"");					
					if (index != -1)
					{
						end = tagText.IndexOf("\"", index + 1);
						quoteTag = string.Empty;
						// An unclosed quote turns the rest of the text into one tag and cuts it
						// off.
						if (end == -1)
						{	//no closing quote
							quoteTag = tagText.Substring(index + 1);
							tagText = tagText.Remove(index, tagText.Length - index);
						}else if (end - index > 1)
						{						
							quoteTag = tagText.Substring(index + 1, end - index - 1);
							tagText = tagText.Remove(index , end - index + 1);
						}else 
						{
							// An empty pair of quotes is dropped without adding a tag.
							tagText = tagText.Remove(index, 2);
						}
						if (quoteTag != string.Empty && !isIn(quoteTag, currentTags))
						{
							newTag = new MSPersonalTag();
							newTag.Name = quoteTag;
							currentTags.Add(newTag);
							addTagToBox(quoteTag);
						}
					}
				}
		   
				// The text left after the quotes are removed is split on commas; in the example,
				// rock and jazz are added and the empty piece between the two commas is skipped.
				string[] tmpTags = tagText.Split( ',' );
					
				foreach(string tagsToAdd in tmpTags)
				{
					tagText = tagsToAdd.Trim();
					if (tagText.Length > 0 && !isIn(tagText, currentTags))
					{
						newTag = new MSPersonalTag();
						newTag.Name = tagText;
						currentTags.Add(newTag);
						addTagToBox(tagText);
					}
				}
				// Publish is enabled whenever text was entered, even if every tag in it was
				// already present.
				PublishBtn.Enabled = true;
			}
			TagText.Text = string.Empty;
		}
		
		private void InitTagList()
		{
			initTagBox();
			foreach(MSPersonalTag tag in currentTags)
			{	
				addTagToBox(tag.Name);
			}
		}
		
		/// <summary>
		/// Names must match exactly, case included; an empty list gives false.
		/// </summary>
		private bool isIn(string tag, ArrayList msPersonalTags)
		{
			bool result = false;
			foreach(MSPersonalTag existingTag in msPersonalTags)
			{
				if(tag == existingTag.Name)
				{
					result = true;
					break;
				}
			}
			return result;
		}

		
		private void tagPopupButton_Click(object sender, System.EventArgs e)
		{
			tagPopup popup = new tagPopup(myDataMan, myController);
			
			DialogResult popResult = popup.ShowDialog();
			if(popResult == DialogResult.OK)
			{
				// SelectedTags holds plain strings, unlike the MSPersonalTag items in currentTags.
				ArrayList popupTagList = popup.SelectedTags;
				foreach(string tag in popupTagList)
				{
					if(!isIn(tag, currentTags))
					{
						MSPersonalTag newTag = new MSPersonalTag();
						newTag.Name = tag;
						currentTags.Add(newTag);
						addTagToBox(tag);
					}
				}
				if(tagBox.Items.Count > 0)
				{
					PublishBtn.Enabled = true;
				}				
			}		
			popup.Close();
			popup = null;
		}
		
		/// <summary>
		/// Only a click on column 1, the delete image, removes a row, and it removes the same index
		/// from currentTags; this is correct only while rows and list entries are added and removed
		/// together.
		/// </summary>
		private void tagBox_ColumnClick(object sender, ColumnEventArgs e) 
		{
			if (tagBox.Items.Count < 1) return;

			int row = e.Row;
			int col = e.Col;
			if (row < 0) return;
			if (row >= tagBox.Count) return;

			if(col == 1)
			{
				tagBox.RemoveItemAt(row);
				currentTags.RemoveAt(row);
				PublishBtn.Enabled = true;
			}				
		}
		
		private void TagText_KeyPress(object sender, KeyPressEventArgs e)
		{
			if(e.KeyChar == (char)Keys.Enter)
			{
				// Enter adds the typed tags just as the save button does.
				SaveBtn_Click(sender, new EventArgs());
				e.Handled = true;
			}
			AutoCompleteTag(TagText, tagCombo, e);
		}
		
		#endregion
		#region -METHODS- -------------------------------------------------Methods
		/// <summary>
		/// Predicts the text the keystroke will produce and finds the first combo item starting
		/// with it. On a match it shows that item with the completed part selected, so further
		/// typing replaces it, and Handled stops the key from being inserted a second time.
		/// </summary>
		private void AutoCompleteTag( TextBox textBox, ComboBox cb, KeyPressEventArgs e )
		{
			string s = string.Empty;
			// Backspace drops the last character, or, when the combo has a selection, everything
			// from one before the text box's selection start; with the caret at 0 or 1 the box is
			// simply cleared.
			if( e.KeyChar == (char)Keys.Back )     //deleting characters
			{
				// no characters left so clear the cb and then the textBox too
				if( textBox.SelectionStart <= 1 )
				{
					textBox.Text = "";
					return;
				}

				if( cb.SelectionLength == 0 )
				{ 
					s = textBox.Text.Substring( 0, textBox.Text.Length - 1 );
				}
				else
				{ 
					s = textBox.Text.Substring( 0, textBox.SelectionStart - 1 );
				}
			}
			else
			{
				// Other keys append to the text or replace the selected completion. For example,
				// with rock in the combo and an empty box, typing r gives s = r, the box shows
				// rock, and ock is selected.
				if( textBox.SelectionLength == 0 )
				{
					s = textBox.Text + e.KeyChar;
				}
				else
				{
					s = textBox.Text.Substring( 0, textBox.SelectionStart ) + e.KeyChar;
				}
			}

			int index = -1;
			index = cb.FindString(s);

			if(index != -1)
			{			
				cb.SelectedText = "";
				cb.SelectedIndex = index;
				cb.SelectionStart = s.Length;
				cb.SelectionLength = cb.Text.Length;
				textBox.Text = cb.Text;
				textBox.SelectionStart = s.Length;
				textBox.SelectionLength = cb.Text.Length;
				e.Handled = true;
			}
			else
			{
				e.Handled = false;
			}
		}
		#endregion

		/// <summary>
		/// Joins five localized instruction strings with blank-line separators and shows them under
		/// the Tags caption.
		/// </summary>
		private void helpButton_Click(object sender, System.EventArgs e)
		{			
			StringBuilder sb = new StringBuilder();
			sb.Append(myDataMan.ResManager.GetString("Popup_Instruction2", myDataMan.CurrentCulture));
			sb.Append("\n\r" + "\n\r");
			sb.Append(myDataMan.ResManager.GetString("Popup_Instruction3", myDataMan.CurrentCulture));
			sb.Append("\n\r" + "\n\r");
			sb.Append(myDataMan.ResManager.GetString("Popup_Instruction4", myDataMan.CurrentCulture));
			sb.Append("\n\r" + "\n\r");
			sb.Append(myDataMan.ResManager.GetString("Popup_Instruction5", myDataMan.CurrentCulture));
			sb.Append("\n\r" + "\n\r");
			sb.Append(myDataMan.ResManager.GetString("Popup_Instruction6", myDataMan.CurrentCulture));
			string caption = myDataMan.ResManager.GetString("Tags", myDataMan.CurrentCulture);

			borderlessMessageBox.Show(myDataMan, sb.ToString(), caption);
		}
	}
}
