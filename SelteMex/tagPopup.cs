/*
 * Lets the user pick from their personal library tags. The constructor localizes the texts and
 * loads tag names from the controller into the left list. The arrow buttons move selected names
 * between the two sorted lists, and Add copies the right list into SelectedTags before closing.
 * Cancel empties that list, and only Add ever fills it, so callers read SelectedTags after the
 * dialog closes and get an empty list unless Add was pressed.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;

namespace SelteMex
{
	public class tagPopup : BorderlessForm
	{
		private RoundedButton closeButton;
		private RoundedButton applyButton;
		private SelteMexTitleBar titleBar;
		private ListBox sourceListbox;
		private ListBox destListbox;
		private Button moveRightButton;
		private Button moveLeftButton;
		private Panel instructionPanel;
		private Label instructionLabel;
		private Label yourTagsLabel;
		private Label tagsToUseLabel;

		/// <summary>
		/// Tag-name strings chosen by the user; the constructor creates the list empty, so it is
		/// not null once construction finishes.
		/// </summary>
		public ArrayList SelectedTags
		{
			get { return selectedTags; }
		}

		ArrayList selectedTags = null;
		/// <summary>
		/// Names in the order the controller returned them; stays null when the library has no
		/// tags.
		/// </summary>
		ArrayList personalTags =  null;
		int counter = 0;

		SelteMexController myController = null;
		DataManager myDataMan = null;
		StringBuilder instructions = null;

	
		private System.ComponentModel.Container components = null;

		public tagPopup( DataManager data, SelteMexController controller)
		{
			InitializeComponent();

			myController = controller;
			myDataMan = data;

            System.Reflection.Assembly a= System.Reflection.Assembly.GetExecutingAssembly();
            // A failure at any step inside this try is swallowed, so steps already run keep their
            // values while later ones keep the designer defaults.
            try
            {
                this.Icon = new System.Drawing.Icon(a.GetManifestResourceStream("SelteMex.UI_Layer.img.application_icon.ico"));
                moveLeftButton.BackgroundImage = Image.FromStream(a.GetManifestResourceStream("SelteMex.UI_Layer.img.tagger_move_left.png"));
                moveRightButton.BackgroundImage = Image.FromStream(a.GetManifestResourceStream("SelteMex.UI_Layer.img.tagger_move_right.png"));
                this.Text = data.ResManager.GetString("Popup_Title", data.CurrentCulture);
                titleBar.TitleText = this.Text;
			    // get all the instructions
                instructions = new StringBuilder();
                instructions.Append(data.ResManager.GetString("Popup_Instruction1", data.CurrentCulture));
                instructions.Append("\n\r");
                instructions.Append("\n\r");
                instructions.Append(data.ResManager.GetString("Popup_Instruction2", data.CurrentCulture));
                instructions.Append("\n\r");
                instructions.Append("\n\r");
                instructions.Append(data.ResManager.GetString("Popup_Instruction3", data.CurrentCulture));
                instructions.Append("\n\r");
                instructions.Append("\n\r");
                instructions.Append(data.ResManager.GetString("Popup_Instruction4", data.CurrentCulture));
                instructions.Append("\n\r");
                instructions.Append("\n\r");
                instructions.Append(data.ResManager.GetString("Popup_Instruction5", data.CurrentCulture));
                instructions.Append("\n\r");
                instructions.Append("\n\r");
                instructions.Append(data.ResManager.GetString("Popup_Instruction6", data.CurrentCulture));

                instructionLabel.Text = instructions.ToString();
                applyButton.Text = data.ResManager.GetString("Add", data.CurrentCulture);
                closeButton.Text = data.ResManager.GetString("Cancel", data.CurrentCulture);
                yourTagsLabel.Text = data.ResManager.GetString("Tag_Popup_Existing_Tags_List", data.CurrentCulture);
                tagsToUseLabel.Text = data.ResManager.GetString("Tag_Popup_Add_Tags_List", data.CurrentCulture);
            }
            catch {}

			SetupForm();
			// Created before the tag check, so Cancel's Clear and Add's appends find a list even
			// when there are no tags.
			selectedTags = new ArrayList();

			ArrayList tempTags = controller.GetLibraryPersonalTags();

			// With no tags, the instruction panel is shown over the lists (it is first in
			// Controls, so topmost), Add is disabled, and personalTags stays null.
			if( tempTags.Count < 1)
			{
				// display the intructions
				applyButton.Enabled = false;
				instructionPanel.Visible = true;
			}
			else
			{
				instructionPanel.Visible = false;

				personalTags = new ArrayList();

				for( int i=0;i<tempTags.Count;i++)
				{
					// Only the tag's Name goes into the lists, so from here on the dialog works
					// with plain strings.
					string tagName = ((WelriRia.MSPersonalTag)tempTags[i]).Name;
					personalTags.Add(tagName);
					sourceListbox.Items.Add(tagName);
				}
			}
			// The label auto-sizes to its localized text; if it runs past this.Right it is pulled
			// left so it ends 4 pixels short.
			if (tagsToUseLabel.Right > this.Right)
			{
				tagsToUseLabel.Left = this.Right - tagsToUseLabel.Width - 4;
			}
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.closeButton = new RoundedButton();
			this.applyButton = new RoundedButton();
			this.titleBar = new SelteMexTitleBar();
			this.sourceListbox = new System.Windows.Forms.ListBox();
			this.destListbox = new System.Windows.Forms.ListBox();
			this.moveRightButton = new System.Windows.Forms.Button();
			this.moveLeftButton = new System.Windows.Forms.Button();
			this.instructionPanel = new System.Windows.Forms.Panel();
			this.instructionLabel = new System.Windows.Forms.Label();
			this.yourTagsLabel = new System.Windows.Forms.Label();
			this.tagsToUseLabel = new System.Windows.Forms.Label();
			this.instructionPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// closeButton
			// 
			this.closeButton.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
			this.closeButton.BackColor = System.Drawing.Color.Transparent;
			this.closeButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.closeButton.Location = new System.Drawing.Point(280, 292);
			this.closeButton.Name = "closeButton";
			this.closeButton.Size = new System.Drawing.Size(75, 24);
			this.closeButton.TabIndex = 26;
			this.closeButton.Text = "CANCEL";
			this.closeButton.Click += new System.EventHandler(this.closeButton_Click);
			// 
			// applyButton
			// 
			this.applyButton.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
			this.applyButton.BackColor = System.Drawing.Color.Transparent;
			this.applyButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.applyButton.Location = new System.Drawing.Point(192, 292);
			this.applyButton.Name = "applyButton";
			this.applyButton.Size = new System.Drawing.Size(75, 24);
			this.applyButton.TabIndex = 25;
			this.applyButton.Text = "ADD TAGS";
			this.applyButton.Click += new System.EventHandler(this.applyButton_Click);
			// 
			// titleBar
			// 
			this.titleBar.BackColor = System.Drawing.Color.Transparent;
			this.titleBar.Location = new System.Drawing.Point(0, 0);
			this.titleBar.Name = "titleBar";
			this.titleBar.ShowClose = true;
			this.titleBar.ShowMinimize = false;
			this.titleBar.Size = new System.Drawing.Size(376, 24);
			this.titleBar.TabIndex = 28;
			this.titleBar.TitleText = null;
			// 
			// sourceListbox
			// 
			this.sourceListbox.Location = new System.Drawing.Point(16, 64);
			this.sourceListbox.Name = "sourceListbox";
			this.sourceListbox.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
			this.sourceListbox.Size = new System.Drawing.Size(144, 212);
			this.sourceListbox.Sorted = true;
			this.sourceListbox.TabIndex = 29;
			// 
			// destListbox
			// 
			this.destListbox.Location = new System.Drawing.Point(207, 64);
			this.destListbox.Name = "destListbox";
			this.destListbox.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
			this.destListbox.Size = new System.Drawing.Size(144, 212);
			this.destListbox.Sorted = true;
			this.destListbox.TabIndex = 30;
			// 
			// moveRightButton
			// 
			this.moveRightButton.BackColor = System.Drawing.Color.Transparent;
			this.moveRightButton.Location = new System.Drawing.Point(174, 104);
			this.moveRightButton.Name = "moveRightButton";
			this.moveRightButton.Size = new System.Drawing.Size(19, 19);
			this.moveRightButton.TabIndex = 31;
			this.moveRightButton.Click += new System.EventHandler(this.moveRightButton_Click);
			// 
			// moveLeftButton
			// 
			this.moveLeftButton.BackColor = System.Drawing.Color.Transparent;
			this.moveLeftButton.Location = new System.Drawing.Point(174, 144);
			this.moveLeftButton.Name = "moveLeftButton";
			this.moveLeftButton.Size = new System.Drawing.Size(19, 19);
			this.moveLeftButton.TabIndex = 32;
			this.moveLeftButton.Click += new System.EventHandler(this.moveLeftButton_Click);
			// 
			// instructionPanel
			// 
			this.instructionPanel.BackColor = System.Drawing.Color.Transparent;
			this.instructionPanel.Controls.AddRange(new System.Windows.Forms.Control[] {
																							this.instructionLabel});
			this.instructionPanel.Location = new System.Drawing.Point(8, 32);
			this.instructionPanel.Name = "instructionPanel";
			this.instructionPanel.Size = new System.Drawing.Size(368, 256);
			this.instructionPanel.TabIndex = 33;
			// 
			// instructionLabel
			// 
			this.instructionLabel.Location = new System.Drawing.Point(8, 8);
			this.instructionLabel.Name = "instructionLabel";
			this.instructionLabel.Size = new System.Drawing.Size(352, 240);
			this.instructionLabel.TabIndex = 0;
			this.instructionLabel.Text = "You don\'t yet have any personal tags. When  you add some they will show up here.";
			// 
			// yourTagsLabel
			// 
			this.yourTagsLabel.BackColor = System.Drawing.Color.Transparent;
			this.yourTagsLabel.Location = new System.Drawing.Point(38, 40);
			this.yourTagsLabel.Name = "yourTagsLabel";
			this.yourTagsLabel.Size = new System.Drawing.Size(100, 16);
			this.yourTagsLabel.TabIndex = 34;
			this.yourTagsLabel.Text = "YOUR TAGS";
			// 
			// tagsToUseLabel
			// 
			this.tagsToUseLabel.BackColor = System.Drawing.Color.Transparent;
			this.tagsToUseLabel.Location = new System.Drawing.Point(235, 40);
			this.tagsToUseLabel.Size = new System.Drawing.Size(100, 16);
			this.tagsToUseLabel.AutoSize = true;
			this.tagsToUseLabel.Name = "tagsToUseLabel";
			this.tagsToUseLabel.TabIndex = 34;
			this.tagsToUseLabel.Text = "TAGS TO USE";
			// 
			// tagPopup
			// 
			this.AutoScale = false;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(376, 328);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.instructionPanel,
																		  this.tagsToUseLabel,
																		  this.yourTagsLabel,
																		  this.moveLeftButton,
																		  this.moveRightButton,
																		  this.destListbox,
																		  this.sourceListbox,
																		  this.titleBar,
																		  this.closeButton,
																		  this.applyButton});
			this.Name = "tagPopup";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "tagPopup";
			this.instructionPanel.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		private void closeButton_Click(object sender, System.EventArgs e)
		{
			// Cancel must return no tags, so the list is emptied before closing.
			selectedTags.Clear();
			this.Close();
		}

		private void applyButton_Click(object sender, System.EventArgs e)
		{
			// Only what ends up in the right-hand list is returned, as tag-name strings.
			for( int i = 0; i < destListbox.Items.Count; i++ )
			{
				// The cast holds because the constructor puts only name strings into the lists,
				// and the arrow buttons only move those strings between them.
				string value = (string)destListbox.Items[i];
				selectedTags.Add(value);
			}

			this.Close();		
		}

		private void moveRightButton_Click(object sender, System.EventArgs e)
		{
			// remove from source and put into dest
			ListBox.SelectedIndexCollection col = sourceListbox.SelectedIndices;

			// Walk the selected indices from highest to lowest, so each RemoveAt leaves the
			// indices still to be visited unchanged. Both lists are Sorted, so Add puts the item
			// in order in the other list without touching source positions.
			for( int i = col.Count-1; i >= 0; i-=1 )
			{
				// With selected indices {1, 3}, index 3 moves first and then index 1. In the other
				// order, the item at 3 would have shifted to 2 before it was read. With nothing
				// selected, the loop does not run.
				destListbox.Items.Add( sourceListbox.Items[col[i]] );
				sourceListbox.Items.RemoveAt( col[i] );
			} 
		}

		private void moveLeftButton_Click(object sender, System.EventArgs e)
		{
			// remove from dest and put into source
			ListBox.SelectedIndexCollection col = destListbox.SelectedIndices;

			// Highest index first for the same reason as the right move: removing a lower index
			// first would shift the later selected items.
			for( int i = col.Count-1; i >= 0; i-=1 )
			{
				sourceListbox.Items.Add( destListbox.Items[col[i]] );
				destListbox.Items.RemoveAt( col[i] );
			} 
		}
	}
}
