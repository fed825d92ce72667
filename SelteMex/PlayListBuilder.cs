/*
 * Runs a borderless playlist-building window. The user fills rule rows, a search sends those rules
 * to the controller, and the returned tracks are listed where they can be reordered or removed
 * before the playlist is created in the player and optionally uploaded. After either constructor,
 * InitControl must be called with a DataManager and controller, because the language strings,
 * images, rule rows and event subscriptions all depend on them. The ruleTracks list is the shared
 * state: searches send it back as seeds, TracksArrivedHandler replaces it, the track box mirrors
 * it row for row, and create and upload read it. Status messages share one feedback row that
 * messageTimer resets after five seconds.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;
using System.Globalization;
using System.Reflection;
using System.IO;
using System.Text;

namespace SelteMex
{
	/// <summary>
	/// Window that builds a playlist from rule rows and an editable track list, creates it in the
	/// player and can upload it.
	/// </summary>
	public class PlayListBuilder : BorderlessForm
	{
		/// <summary>
		/// Static, so every instance shares one library object and each InitControl call replaces
		/// it. GetTrackInfo uses it to look up artist and album details by track name.
		/// </summary>
		public static SelroTra.SelroTraImpl library;

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.TextBox textMaxTracks;
		private System.Windows.Forms.Label toFindLbl;
		private System.Windows.Forms.Panel rulesPanel;
		private System.Windows.Forms.Panel trackPanel;
		private System.Windows.Forms.CheckBox MaxTrackCheckBox;
		private System.Windows.Forms.Button searchButton;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.Button createButton;
		private System.Windows.Forms.Button clearPlaylistButton;
		private System.Windows.Forms.PictureBox helpButton;
		private System.Windows.Forms.Label labelMaxTrackCheckBox;
		private System.Windows.Forms.Label feedback;
		private System.Windows.Forms.PictureBox alertPB;
		private System.Windows.Forms.Label libraryInfoLabel;
		private System.Windows.Forms.Label numTracksReturnedLabel;
		private System.Windows.Forms.Timer messageTimer;
		private System.Windows.Forms.Label playlistNameLabel;
		private System.Windows.Forms.TextBox playlistNameText;
		private System.Windows.Forms.CheckBox uploadCheckBox;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.PictureBox bannerPictureBox;
		private System.Windows.Forms.Panel noRulesPanel;
		private System.Windows.Forms.Label noRulesLabel;
		private System.Windows.Forms.Label getRuleLabel;
		private System.Windows.Forms.PictureBox plusButton;

		/// <summary>
		/// Stays null until InitControl runs. Every handler that calls the controller assumes
		/// InitControl has already been called.
		/// </summary>
		SelteMexController myController = null;
		string createToolTip = String.Empty;
		/// <summary>
		/// Hard ceiling for both the typed limit and the number of tracks a search may start from.
		/// </summary>
		int maxTrackLimit = 250;

		/// <summary>
		/// Number of tracks requested from BuildPlaylist. It starts at defaultLimit, changes
		/// through the limit text box while the limit check box is checked, and is forced back to
		/// defaultLimit when the box is unchecked.
		/// </summary>
		int trackLimit = defaultLimit;
		int sendTrackLimit = defaultLimit;
		const int defaultLimit = 16;
		string tagFilter = "my tags";
		MagicBox trackBox;
		SelteMexTitleBar titleBar = null;
		HorizontalRule horizontalRule = null;
		private System.Drawing.Image waitBig;
		private System.Drawing.Image upArrowEven;
		private System.Drawing.Image downArrowEven;
		private System.Drawing.Image deleteButton;
		private System.Drawing.Image infoIcon;
		private System.Drawing.Image exclamationIcon;
		int simTrackId = 1000;
		int simAlbumId = 2000;
		int simArtistId = 3000;
		int num = 0;
		/// <summary>
		/// Current playlist tracks. Its order must match the rows of trackBox one for one, because
		/// click handling indexes this list with the row number it receives.
		/// </summary>
		ArrayList ruleTracks;
		/// <summary>
		/// Tracks the user removed from the list. A later search sends each of them as an exclusion
		/// rule, and clearing the playlist empties this list.
		/// </summary>
		ArrayList deletedTracks;
		RuleControls ruleControls;
		/// <summary>
		/// Server-side rules from the most recent search, produced by expandedRule.
		/// </summary>
		ArrayList serverRules;
		/// <summary>
		/// A single instance is reused for every search and cleared before each one.
		/// </summary>
		ExpandedRule expandedRule = new ExpandedRule();
		/// <summary>
		/// Path of a temporary GIF written by LoadResources and handed to trackBox.ShowAnimation
		/// during a search.
		/// </summary>
		string waitBigFile = String.Empty;
		/// <summary>
		/// Localized template holding the **NUMBER** placeholder. The count label is rebuilt from
		/// it after each search and after each removal.
		/// </summary>
		string NumTracksReturnedString = String.Empty;
		string noRulesText = String.Empty;

		/// <summary>
		/// Filled by InitLang and handed to every RuleControl in InitRules, so InitLang has to run
		/// first. The order of the entries sets the index each rule row sees.
		/// </summary>
		ArrayList middleRuleTypes; // Things that show up in the middle of the rule ("Tracks by Radiohead")
		ArrayList conditions;

		string dialogOwner = "";
		/// <summary>
		/// Created in InitControl. It is hidden when the application loses focus and closed when
		/// this window closes.
		/// </summary>
		RuleDialog ruleDialog;
		string tooManyTracksMessage1 = String.Empty;
		string tooManyTracksMessage2 = String.Empty;
		string invalidYearMessage = String.Empty;
		string noTracksFoundMessage = String.Empty;
		string OfflineNoTracksMessage = String.Empty;
		string playlistCreatedMessage = String.Empty;
		string playlistNotCreatedMessage = String.Empty;
		string getTracksText = String.Empty;
		string refinePlaylistText = String.Empty;

		/// <summary>
		/// Built when the type is first used. InitLang replaces it with a new manager for the same
		/// resource base.
		/// </summary>
		public static SelteMexResourceManager resManager = new SelteMexResourceManager("SelteMex.res.SelteMex", Assembly.GetExecutingAssembly());
		public static CultureInfo loadedCulture;

		/// <summary>
		/// Supplies culture, resource strings, library credentials and player counts. It is null
		/// until InitControl assigns it.
		/// </summary>
		DataManager myDataMan = null;
		SelteMexSettings mySettings = null;

		/// <summary>
		/// Starts an empty builder. The playlist name is the product word plus the current local
		/// time in the yyyy-MM-dd H:mm:ss format, with a 24-hour hour that has no leading zero.
		/// </summary>
		public PlayListBuilder()
		{
			InitializeComponent();
			playlistNameText.Text = "SelteMex " + System.DateTime.Now.ToString("yyyy-MM-dd H:mm:ss");
			ruleTracks = new ArrayList();
			deletedTracks = new ArrayList();
		}

		/// <summary>
		/// Starts from an existing playlist. Its name plus a timestamp becomes the default name,
		/// and its tracks seed ruleTracks. They are drawn only when the window becomes visible, and
		/// InitRules hides the rule panel while tracks exist.
		/// </summary>
		public PlayListBuilder(WelriRia.MSPlaylist playList)
		{
			InitializeComponent();
			playlistNameText.Text = playList.Name + " " + System.DateTime.Now.ToString("yyyy-MM-dd H:mm:ss");
			ruleTracks = new ArrayList();
			deletedTracks = new ArrayList();
			if (playList.Tracks.Count > 0)
			{
				// When an existing playlist is loaded, the limit starts at its size plus 10 (20
				// tracks gives 30) so a search can add a few tracks. TextChanged copies this into
				// trackLimit, capped at 250.
				int limit = playList.Tracks.Count + 10;
				textMaxTracks.Text = limit.ToString();
				ruleTracks.AddRange(playList.Tracks);
			}
		}

		/// <summary>
		/// Disposes the designer container, which owns the message timer and tooltip, and then lets
		/// the base form dispose its controls.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Finishes setup in a fixed order. InitLang must fill the condition and rule-type lists
		/// before InitRules hands them to the rule rows, LoadResources must load the images before
		/// any track row is drawn, and the controller events subscribed here are removed again in
		/// PlayListBuilder_Closing. The label shifts at the end run after the translated texts have
		/// set their widths.
		/// </summary>
		public void InitControl(DataManager data, SelteMexController controller)
		{
			myDataMan = data;
			myController = controller;
			// Opens the local library with the file, credentials, product string and library id
			// held by the DataManager. Because the field is static, this replaces the library used
			// by every open builder.
			library = new SelroTra.SelroTraImpl(myDataMan.LibraryFile, myDataMan.UserName,
				myDataMan.Password, myDataMan.ProductString, myDataMan.LibId);


			ruleDialog = new RuleDialog(myDataMan, "", new object(), this, this);

			// Keeps the library progress text and the community tag lists current while the window
			// is open.
			myController.LibraryPopulationCountUpdated += new LibraryPopulationCountUpdated(myController_LibraryPopulationCountUpdated);
			myController.FinishedPopulatingLibrary += new FinishedPopulatingLibrary(myController_FinishedPopulatingLibrary);
			myController.LibraryBuildCompleted += new LibraryBuildCompleted(myController_LibraryBuildCompleted);
			InitLang();
			LoadResources();
			InitTransparentForm();
			InitRules();
			// Places the name label to the left of the name text box, sized to its translated
			// width.
			playlistNameLabel.Left = playlistNameText.Left - playlistNameLabel.Width - 7;
			createButton.MouseEnter += new EventHandler(createButton_MouseEnter);
			createButton.MouseLeave += new EventHandler(createButton_MouseLeave);

			// Hack up the text controls if they don't fit
			if (getRuleLabel.Right >= plusButton.Left)
			{
				// Keeps the rule label 4 px clear of the plus button when its translated text is
				// too long.
				getRuleLabel.Left = plusButton.Left - 4 - getRuleLabel.Width;
			}
			// The placement above leaves a 7 px gap, so this test passes and the gap ends up at 2
			// px.
			if (playlistNameLabel.Right < playlistNameText.Left-2)
			{
				playlistNameLabel.Left = playlistNameText.Left - 2 - playlistNameLabel.Width;
			}
			if (toFindLbl.Right > playlistNameLabel.Left)
			{
				// Shifts the label left so its right edge sits 2 px before the playlist-name
				// label.
				toFindLbl.Left -= toFindLbl.Right - playlistNameLabel.Left - 2;
				if (toFindLbl.Left < 1)
				{
					// If that pushed it past x = 1, all three controls move right by the
					// overshoot. For example, Left −5 gives an adjustment of 6.
					int adjustment = 1 - toFindLbl.Left;
					toFindLbl.Left += adjustment;
					playlistNameLabel.Left += adjustment;
					playlistNameText.Left += adjustment;
				}
			}

			bannerPictureBox.Visible = false;
		}

		/// <summary>
		/// Calls the base form's SetupForm and then adds a 22 px custom title bar across the top,
		/// showing the localized window title. It also sizes a horizontal rule at y = 23 with a 3
		/// px height and a 4 px inset.
		/// </summary>
		private void InitTransparentForm()
		{
			SetupForm();
			titleBar = new SelteMexTitleBar();
			this.SuspendLayout();
			titleBar.BackColor = Color.Transparent;
			titleBar.Location = new System.Drawing.Point(0, 0);
			titleBar.Name = "TitleBar";
			titleBar.ShowMinimize = true;
			titleBar.Size = new System.Drawing.Size(this.Width, 22);
			this.Text = myDataMan.ResManager.GetString("Playlist_Builder_Title", myDataMan.CurrentCulture);
			titleBar.TitleText = this.Text;

			this.Controls.Add(titleBar);

			horizontalRule = new HorizontalRule();
			horizontalRule.Width = this.Width;
			horizontalRule.Height = 3;
			horizontalRule.Location = new System.Drawing.Point(0, 23);
			horizontalRule.Inset = 4;
			// Passing false resumes layout without forcing an immediate layout pass.
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Creates every control and reads nearly all of their sizes, positions, texts and
		/// visibility from the form's localized resources, so each culture can have its own layout.
		/// It also wires the handlers the rest of the class depends on, including the column clicks
		/// on trackBox, the limit box filters and the 5-second message timer.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(PlayListBuilder));
			this.toFindLbl = new System.Windows.Forms.Label();
			this.rulesPanel = new System.Windows.Forms.Panel();
			this.textMaxTracks = new System.Windows.Forms.TextBox();
			this.trackPanel = new System.Windows.Forms.Panel();
			this.trackBox = new MagicBox();
			this.MaxTrackCheckBox = new System.Windows.Forms.CheckBox();
			this.searchButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.createButton = new System.Windows.Forms.Button();
			this.clearPlaylistButton = new System.Windows.Forms.Button();
			this.helpButton = new System.Windows.Forms.PictureBox();
			this.labelMaxTrackCheckBox = new System.Windows.Forms.Label();
			this.feedback = new System.Windows.Forms.Label();
			this.alertPB = new System.Windows.Forms.PictureBox();
			this.libraryInfoLabel = new System.Windows.Forms.Label();
			this.numTracksReturnedLabel = new System.Windows.Forms.Label();
			this.playlistNameLabel = new System.Windows.Forms.Label();
			this.playlistNameText = new System.Windows.Forms.TextBox();
			this.messageTimer = new System.Windows.Forms.Timer(this.components);
			this.uploadCheckBox = new System.Windows.Forms.CheckBox();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.bannerPictureBox = new System.Windows.Forms.PictureBox();
			this.noRulesPanel = new System.Windows.Forms.Panel();
			this.plusButton = new System.Windows.Forms.PictureBox();
			this.getRuleLabel = new System.Windows.Forms.Label();
			this.noRulesLabel = new System.Windows.Forms.Label();
			this.trackPanel.SuspendLayout();
			this.noRulesPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// toFindLbl
			// 
			this.toFindLbl.AccessibleDescription = resources.GetString("toFindLbl.AccessibleDescription");
			this.toFindLbl.AccessibleName = resources.GetString("toFindLbl.AccessibleName");
			this.toFindLbl.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("toFindLbl.Anchor")));
			this.toFindLbl.AutoSize = ((bool)(resources.GetObject("toFindLbl.AutoSize")));
			this.toFindLbl.BackColor = System.Drawing.Color.Transparent;
			this.toFindLbl.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("toFindLbl.Dock")));
			this.toFindLbl.Enabled = ((bool)(resources.GetObject("toFindLbl.Enabled")));
			this.toFindLbl.Font = ((System.Drawing.Font)(resources.GetObject("toFindLbl.Font")));
			this.toFindLbl.Image = ((System.Drawing.Image)(resources.GetObject("toFindLbl.Image")));
			this.toFindLbl.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("toFindLbl.ImageAlign")));
			this.toFindLbl.ImageIndex = ((int)(resources.GetObject("toFindLbl.ImageIndex")));
			this.toFindLbl.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("toFindLbl.ImeMode")));
			this.toFindLbl.Location = ((System.Drawing.Point)(resources.GetObject("toFindLbl.Location")));
			this.toFindLbl.Name = "toFindLbl";
			this.toFindLbl.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("toFindLbl.RightToLeft")));
			this.toFindLbl.Size = ((System.Drawing.Size)(resources.GetObject("toFindLbl.Size")));
			this.toFindLbl.TabIndex = ((int)(resources.GetObject("toFindLbl.TabIndex")));
			this.toFindLbl.Text = resources.GetString("toFindLbl.Text");
			this.toFindLbl.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("toFindLbl.TextAlign")));
			this.toolTip1.SetToolTip(this.toFindLbl, resources.GetString("toFindLbl.ToolTip"));
			this.toFindLbl.Visible = ((bool)(resources.GetObject("toFindLbl.Visible")));
			// 
			// rulesPanel
			// 
			this.rulesPanel.AccessibleDescription = resources.GetString("rulesPanel.AccessibleDescription");
			this.rulesPanel.AccessibleName = resources.GetString("rulesPanel.AccessibleName");
			this.rulesPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("rulesPanel.Anchor")));
			this.rulesPanel.AutoScroll = ((bool)(resources.GetObject("rulesPanel.AutoScroll")));
			this.rulesPanel.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("rulesPanel.AutoScrollMargin")));
			this.rulesPanel.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("rulesPanel.AutoScrollMinSize")));
			this.rulesPanel.BackColor = System.Drawing.Color.Transparent;
			this.rulesPanel.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("rulesPanel.BackgroundImage")));
			this.rulesPanel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("rulesPanel.Dock")));
			this.rulesPanel.Enabled = ((bool)(resources.GetObject("rulesPanel.Enabled")));
			this.rulesPanel.Font = ((System.Drawing.Font)(resources.GetObject("rulesPanel.Font")));
			this.rulesPanel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("rulesPanel.ImeMode")));
			this.rulesPanel.Location = ((System.Drawing.Point)(resources.GetObject("rulesPanel.Location")));
			this.rulesPanel.Name = "rulesPanel";
			this.rulesPanel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("rulesPanel.RightToLeft")));
			this.rulesPanel.Size = ((System.Drawing.Size)(resources.GetObject("rulesPanel.Size")));
			this.rulesPanel.TabIndex = ((int)(resources.GetObject("rulesPanel.TabIndex")));
			this.rulesPanel.Text = resources.GetString("rulesPanel.Text");
			this.toolTip1.SetToolTip(this.rulesPanel, resources.GetString("rulesPanel.ToolTip"));
			this.rulesPanel.Visible = ((bool)(resources.GetObject("rulesPanel.Visible")));
			this.rulesPanel.Click += new System.EventHandler(this.rulesPanel_Click);
			this.rulesPanel.SizeChanged += new System.EventHandler(this.rulesPanel_SizeChanged);
			// 
			// textMaxTracks
			// 
			this.textMaxTracks.AccessibleDescription = resources.GetString("textMaxTracks.AccessibleDescription");
			this.textMaxTracks.AccessibleName = resources.GetString("textMaxTracks.AccessibleName");
			this.textMaxTracks.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("textMaxTracks.Anchor")));
			this.textMaxTracks.AutoSize = ((bool)(resources.GetObject("textMaxTracks.AutoSize")));
			this.textMaxTracks.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("textMaxTracks.BackgroundImage")));
			this.textMaxTracks.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("textMaxTracks.Dock")));
			this.textMaxTracks.Enabled = ((bool)(resources.GetObject("textMaxTracks.Enabled")));
			this.textMaxTracks.Font = ((System.Drawing.Font)(resources.GetObject("textMaxTracks.Font")));
			this.textMaxTracks.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("textMaxTracks.ImeMode")));
			this.textMaxTracks.Location = ((System.Drawing.Point)(resources.GetObject("textMaxTracks.Location")));
			this.textMaxTracks.MaxLength = ((int)(resources.GetObject("textMaxTracks.MaxLength")));
			this.textMaxTracks.Multiline = ((bool)(resources.GetObject("textMaxTracks.Multiline")));
			this.textMaxTracks.Name = "textMaxTracks";
			this.textMaxTracks.PasswordChar = ((char)(resources.GetObject("textMaxTracks.PasswordChar")));
			this.textMaxTracks.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("textMaxTracks.RightToLeft")));
			this.textMaxTracks.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("textMaxTracks.ScrollBars")));
			this.textMaxTracks.Size = ((System.Drawing.Size)(resources.GetObject("textMaxTracks.Size")));
			this.textMaxTracks.TabIndex = ((int)(resources.GetObject("textMaxTracks.TabIndex")));
			this.textMaxTracks.Text = resources.GetString("textMaxTracks.Text");
			this.textMaxTracks.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("textMaxTracks.TextAlign")));
			this.toolTip1.SetToolTip(this.textMaxTracks, resources.GetString("textMaxTracks.ToolTip"));
			this.textMaxTracks.Visible = ((bool)(resources.GetObject("textMaxTracks.Visible")));
			this.textMaxTracks.WordWrap = ((bool)(resources.GetObject("textMaxTracks.WordWrap")));
			this.textMaxTracks.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textMaxTracks_KeyPress);
			this.textMaxTracks.TextChanged += new System.EventHandler(this.textMaxTracks_TextChanged);
			// 
			// trackPanel
			// 
			this.trackPanel.AccessibleDescription = resources.GetString("trackPanel.AccessibleDescription");
			this.trackPanel.AccessibleName = resources.GetString("trackPanel.AccessibleName");
			this.trackPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("trackPanel.Anchor")));
			this.trackPanel.AutoScroll = ((bool)(resources.GetObject("trackPanel.AutoScroll")));
			this.trackPanel.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("trackPanel.AutoScrollMargin")));
			this.trackPanel.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("trackPanel.AutoScrollMinSize")));
			this.trackPanel.BackColor = System.Drawing.Color.White;
			this.trackPanel.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("trackPanel.BackgroundImage")));
			this.trackPanel.Controls.Add(this.trackBox);
			this.trackPanel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("trackPanel.Dock")));
			this.trackPanel.Enabled = ((bool)(resources.GetObject("trackPanel.Enabled")));
			this.trackPanel.Font = ((System.Drawing.Font)(resources.GetObject("trackPanel.Font")));
			this.trackPanel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("trackPanel.ImeMode")));
			this.trackPanel.Location = ((System.Drawing.Point)(resources.GetObject("trackPanel.Location")));
			this.trackPanel.Name = "trackPanel";
			this.trackPanel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("trackPanel.RightToLeft")));
			this.trackPanel.Size = ((System.Drawing.Size)(resources.GetObject("trackPanel.Size")));
			this.trackPanel.TabIndex = ((int)(resources.GetObject("trackPanel.TabIndex")));
			this.trackPanel.Text = resources.GetString("trackPanel.Text");
			this.toolTip1.SetToolTip(this.trackPanel, resources.GetString("trackPanel.ToolTip"));
			this.trackPanel.Visible = ((bool)(resources.GetObject("trackPanel.Visible")));
			// 
			// trackBox
			// 
			this.trackBox.AccessibleDescription = resources.GetString("trackBox.AccessibleDescription");
			this.trackBox.AccessibleName = resources.GetString("trackBox.AccessibleName");
			this.trackBox.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("trackBox.Anchor")));
			this.trackBox.AutoScroll = ((bool)(resources.GetObject("trackBox.AutoScroll")));
			this.trackBox.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("trackBox.AutoScrollMargin")));
			this.trackBox.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("trackBox.AutoScrollMinSize")));
			this.trackBox.BackColor = System.Drawing.Color.White;
			this.trackBox.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("trackBox.BackgroundImage")));
			this.trackBox.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.trackBox.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("trackBox.Dock")));
			this.trackBox.Enabled = ((bool)(resources.GetObject("trackBox.Enabled")));
			this.trackBox.EvenColor = System.Drawing.Color.FromArgb(238, 238, 238);
			this.trackBox.Font = ((System.Drawing.Font)(resources.GetObject("trackBox.Font")));
			this.trackBox.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("trackBox.ImeMode")));
			this.trackBox.ItemHeight = 16;
			this.trackBox.Location = ((System.Drawing.Point)(resources.GetObject("trackBox.Location")));
			this.trackBox.Name = "trackBox";
			this.trackBox.NoPartial = true;
			this.trackBox.NumColumns = 1;
			this.trackBox.OddColor = System.Drawing.Color.White;
			this.trackBox.panelBackGroundImage = null;
			this.trackBox.panelColor = System.Drawing.Color.White;
			this.trackBox.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("trackBox.RightToLeft")));
			this.trackBox.ScrollbarAlwaysVisible = false;
			this.trackBox.SelectedColor = System.Drawing.Color.FromArgb(168, 168, 168);
			this.trackBox.SelectedIndex = -1;
			this.trackBox.ShowSelection = true;
			this.trackBox.Size = ((System.Drawing.Size)(resources.GetObject("trackBox.Size")));
			this.trackBox.TabIndex = ((int)(resources.GetObject("trackBox.TabIndex")));
			this.toolTip1.SetToolTip(this.trackBox, resources.GetString("trackBox.ToolTip"));
			this.trackBox.Visible = ((bool)(resources.GetObject("trackBox.Visible")));
			this.trackBox.ColumnClick += new ColumnClickEventHandler(this.trackBox_ColumnClick);
			// 
			// MaxTrackCheckBox
			// 
			this.MaxTrackCheckBox.AccessibleDescription = resources.GetString("MaxTrackCheckBox.AccessibleDescription");
			this.MaxTrackCheckBox.AccessibleName = resources.GetString("MaxTrackCheckBox.AccessibleName");
			this.MaxTrackCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("MaxTrackCheckBox.Anchor")));
			this.MaxTrackCheckBox.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("MaxTrackCheckBox.Appearance")));
			this.MaxTrackCheckBox.BackColor = System.Drawing.Color.Gainsboro;
			this.MaxTrackCheckBox.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("MaxTrackCheckBox.BackgroundImage")));
			this.MaxTrackCheckBox.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("MaxTrackCheckBox.CheckAlign")));
			this.MaxTrackCheckBox.Checked = true;
			this.MaxTrackCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
			this.MaxTrackCheckBox.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("MaxTrackCheckBox.Dock")));
			this.MaxTrackCheckBox.Enabled = ((bool)(resources.GetObject("MaxTrackCheckBox.Enabled")));
			this.MaxTrackCheckBox.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("MaxTrackCheckBox.FlatStyle")));
			this.MaxTrackCheckBox.Font = ((System.Drawing.Font)(resources.GetObject("MaxTrackCheckBox.Font")));
			this.MaxTrackCheckBox.Image = ((System.Drawing.Image)(resources.GetObject("MaxTrackCheckBox.Image")));
			this.MaxTrackCheckBox.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("MaxTrackCheckBox.ImageAlign")));
			this.MaxTrackCheckBox.ImageIndex = ((int)(resources.GetObject("MaxTrackCheckBox.ImageIndex")));
			this.MaxTrackCheckBox.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("MaxTrackCheckBox.ImeMode")));
			this.MaxTrackCheckBox.Location = ((System.Drawing.Point)(resources.GetObject("MaxTrackCheckBox.Location")));
			this.MaxTrackCheckBox.Name = "MaxTrackCheckBox";
			this.MaxTrackCheckBox.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("MaxTrackCheckBox.RightToLeft")));
			this.MaxTrackCheckBox.Size = ((System.Drawing.Size)(resources.GetObject("MaxTrackCheckBox.Size")));
			this.MaxTrackCheckBox.TabIndex = ((int)(resources.GetObject("MaxTrackCheckBox.TabIndex")));
			this.MaxTrackCheckBox.Text = resources.GetString("MaxTrackCheckBox.Text");
			this.MaxTrackCheckBox.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("MaxTrackCheckBox.TextAlign")));
			this.toolTip1.SetToolTip(this.MaxTrackCheckBox, resources.GetString("MaxTrackCheckBox.ToolTip"));
			this.MaxTrackCheckBox.Visible = ((bool)(resources.GetObject("MaxTrackCheckBox.Visible")));
			this.MaxTrackCheckBox.CheckedChanged += new System.EventHandler(this.MaxTrackCheckBox_CheckedChanged);
			// 
			// searchButton
			// 
			this.searchButton.AccessibleDescription = resources.GetString("searchButton.AccessibleDescription");
			this.searchButton.AccessibleName = resources.GetString("searchButton.AccessibleName");
			this.searchButton.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("searchButton.Anchor")));
			this.searchButton.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("searchButton.BackgroundImage")));
			this.searchButton.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("searchButton.Dock")));
			this.searchButton.Enabled = ((bool)(resources.GetObject("searchButton.Enabled")));
			this.searchButton.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("searchButton.FlatStyle")));
			this.searchButton.Font = ((System.Drawing.Font)(resources.GetObject("searchButton.Font")));
			this.searchButton.Image = ((System.Drawing.Image)(resources.GetObject("searchButton.Image")));
			this.searchButton.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("searchButton.ImageAlign")));
			this.searchButton.ImageIndex = ((int)(resources.GetObject("searchButton.ImageIndex")));
			this.searchButton.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("searchButton.ImeMode")));
			this.searchButton.Location = ((System.Drawing.Point)(resources.GetObject("searchButton.Location")));
			this.searchButton.Name = "searchButton";
			this.searchButton.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("searchButton.RightToLeft")));
			this.searchButton.Size = ((System.Drawing.Size)(resources.GetObject("searchButton.Size")));
			this.searchButton.TabIndex = ((int)(resources.GetObject("searchButton.TabIndex")));
			this.searchButton.Text = resources.GetString("searchButton.Text");
			this.searchButton.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("searchButton.TextAlign")));
			this.toolTip1.SetToolTip(this.searchButton, resources.GetString("searchButton.ToolTip"));
			this.searchButton.Visible = ((bool)(resources.GetObject("searchButton.Visible")));
			this.searchButton.Click += new System.EventHandler(this.searchButton_Click);
			// 
			// cancelButton
			// 
			this.cancelButton.AccessibleDescription = resources.GetString("cancelButton.AccessibleDescription");
			this.cancelButton.AccessibleName = resources.GetString("cancelButton.AccessibleName");
			this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("cancelButton.Anchor")));
			this.cancelButton.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("cancelButton.BackgroundImage")));
			this.cancelButton.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("cancelButton.Dock")));
			this.cancelButton.Enabled = ((bool)(resources.GetObject("cancelButton.Enabled")));
			this.cancelButton.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("cancelButton.FlatStyle")));
			this.cancelButton.Font = ((System.Drawing.Font)(resources.GetObject("cancelButton.Font")));
			this.cancelButton.Image = ((System.Drawing.Image)(resources.GetObject("cancelButton.Image")));
			this.cancelButton.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cancelButton.ImageAlign")));
			this.cancelButton.ImageIndex = ((int)(resources.GetObject("cancelButton.ImageIndex")));
			this.cancelButton.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("cancelButton.ImeMode")));
			this.cancelButton.Location = ((System.Drawing.Point)(resources.GetObject("cancelButton.Location")));
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("cancelButton.RightToLeft")));
			this.cancelButton.Size = ((System.Drawing.Size)(resources.GetObject("cancelButton.Size")));
			this.cancelButton.TabIndex = ((int)(resources.GetObject("cancelButton.TabIndex")));
			this.cancelButton.Text = resources.GetString("cancelButton.Text");
			this.cancelButton.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cancelButton.TextAlign")));
			this.toolTip1.SetToolTip(this.cancelButton, resources.GetString("cancelButton.ToolTip"));
			this.cancelButton.Visible = ((bool)(resources.GetObject("cancelButton.Visible")));
			this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
			// 
			// createButton
			// 
			this.createButton.AccessibleDescription = resources.GetString("createButton.AccessibleDescription");
			this.createButton.AccessibleName = resources.GetString("createButton.AccessibleName");
			this.createButton.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("createButton.Anchor")));
			this.createButton.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("createButton.BackgroundImage")));
			this.createButton.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("createButton.Dock")));
			this.createButton.Enabled = ((bool)(resources.GetObject("createButton.Enabled")));
			this.createButton.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("createButton.FlatStyle")));
			this.createButton.Font = ((System.Drawing.Font)(resources.GetObject("createButton.Font")));
			this.createButton.Image = ((System.Drawing.Image)(resources.GetObject("createButton.Image")));
			this.createButton.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("createButton.ImageAlign")));
			this.createButton.ImageIndex = ((int)(resources.GetObject("createButton.ImageIndex")));
			this.createButton.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("createButton.ImeMode")));
			this.createButton.Location = ((System.Drawing.Point)(resources.GetObject("createButton.Location")));
			this.createButton.Name = "createButton";
			this.createButton.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("createButton.RightToLeft")));
			this.createButton.Size = ((System.Drawing.Size)(resources.GetObject("createButton.Size")));
			this.createButton.TabIndex = ((int)(resources.GetObject("createButton.TabIndex")));
			this.createButton.Text = resources.GetString("createButton.Text");
			this.createButton.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("createButton.TextAlign")));
			this.toolTip1.SetToolTip(this.createButton, resources.GetString("createButton.ToolTip"));
			this.createButton.Visible = ((bool)(resources.GetObject("createButton.Visible")));
			this.createButton.Click += new System.EventHandler(this.createButton_Click);
			// 
			// clearPlaylistButton
			// 
			this.clearPlaylistButton.AccessibleDescription = resources.GetString("clearPlaylistButton.AccessibleDescription");
			this.clearPlaylistButton.AccessibleName = resources.GetString("clearPlaylistButton.AccessibleName");
			this.clearPlaylistButton.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("clearPlaylistButton.Anchor")));
			this.clearPlaylistButton.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("clearPlaylistButton.BackgroundImage")));
			this.clearPlaylistButton.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("clearPlaylistButton.Dock")));
			this.clearPlaylistButton.Enabled = ((bool)(resources.GetObject("clearPlaylistButton.Enabled")));
			this.clearPlaylistButton.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("clearPlaylistButton.FlatStyle")));
			this.clearPlaylistButton.Font = ((System.Drawing.Font)(resources.GetObject("clearPlaylistButton.Font")));
			this.clearPlaylistButton.Image = ((System.Drawing.Image)(resources.GetObject("clearPlaylistButton.Image")));
			this.clearPlaylistButton.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("clearPlaylistButton.ImageAlign")));
			this.clearPlaylistButton.ImageIndex = ((int)(resources.GetObject("clearPlaylistButton.ImageIndex")));
			this.clearPlaylistButton.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("clearPlaylistButton.ImeMode")));
			this.clearPlaylistButton.Location = ((System.Drawing.Point)(resources.GetObject("clearPlaylistButton.Location")));
			this.clearPlaylistButton.Name = "clearPlaylistButton";
			this.clearPlaylistButton.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("clearPlaylistButton.RightToLeft")));
			this.clearPlaylistButton.Size = ((System.Drawing.Size)(resources.GetObject("clearPlaylistButton.Size")));
			this.clearPlaylistButton.TabIndex = ((int)(resources.GetObject("clearPlaylistButton.TabIndex")));
			this.clearPlaylistButton.Text = resources.GetString("clearPlaylistButton.Text");
			this.clearPlaylistButton.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("clearPlaylistButton.TextAlign")));
			this.toolTip1.SetToolTip(this.clearPlaylistButton, resources.GetString("clearPlaylistButton.ToolTip"));
			this.clearPlaylistButton.Visible = ((bool)(resources.GetObject("clearPlaylistButton.Visible")));
			this.clearPlaylistButton.Click += new System.EventHandler(this.clearPlaylistButton_Click);
			// 
			// helpButton
			// 
			this.helpButton.AccessibleDescription = resources.GetString("helpButton.AccessibleDescription");
			this.helpButton.AccessibleName = resources.GetString("helpButton.AccessibleName");
			this.helpButton.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("helpButton.Anchor")));
			this.helpButton.BackColor = System.Drawing.Color.Transparent;
			this.helpButton.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("helpButton.BackgroundImage")));
			this.helpButton.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("helpButton.Dock")));
			this.helpButton.Enabled = ((bool)(resources.GetObject("helpButton.Enabled")));
			this.helpButton.Font = ((System.Drawing.Font)(resources.GetObject("helpButton.Font")));
			this.helpButton.Image = ((System.Drawing.Image)(resources.GetObject("helpButton.Image")));
			this.helpButton.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("helpButton.ImeMode")));
			this.helpButton.Location = ((System.Drawing.Point)(resources.GetObject("helpButton.Location")));
			this.helpButton.Name = "helpButton";
			this.helpButton.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("helpButton.RightToLeft")));
			this.helpButton.Size = ((System.Drawing.Size)(resources.GetObject("helpButton.Size")));
			this.helpButton.SizeMode = ((System.Windows.Forms.PictureBoxSizeMode)(resources.GetObject("helpButton.SizeMode")));
			this.helpButton.TabIndex = ((int)(resources.GetObject("helpButton.TabIndex")));
			this.helpButton.TabStop = false;
			this.helpButton.Text = resources.GetString("helpButton.Text");
			this.toolTip1.SetToolTip(this.helpButton, resources.GetString("helpButton.ToolTip"));
			this.helpButton.Visible = ((bool)(resources.GetObject("helpButton.Visible")));
			this.helpButton.Click += new System.EventHandler(this.helpButton_Click);
			// 
			// labelMaxTrackCheckBox
			// 
			this.labelMaxTrackCheckBox.AccessibleDescription = resources.GetString("labelMaxTrackCheckBox.AccessibleDescription");
			this.labelMaxTrackCheckBox.AccessibleName = resources.GetString("labelMaxTrackCheckBox.AccessibleName");
			this.labelMaxTrackCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("labelMaxTrackCheckBox.Anchor")));
			this.labelMaxTrackCheckBox.AutoSize = ((bool)(resources.GetObject("labelMaxTrackCheckBox.AutoSize")));
			this.labelMaxTrackCheckBox.BackColor = System.Drawing.Color.Transparent;
			this.labelMaxTrackCheckBox.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("labelMaxTrackCheckBox.Dock")));
			this.labelMaxTrackCheckBox.Enabled = ((bool)(resources.GetObject("labelMaxTrackCheckBox.Enabled")));
			this.labelMaxTrackCheckBox.Font = ((System.Drawing.Font)(resources.GetObject("labelMaxTrackCheckBox.Font")));
			this.labelMaxTrackCheckBox.Image = ((System.Drawing.Image)(resources.GetObject("labelMaxTrackCheckBox.Image")));
			this.labelMaxTrackCheckBox.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelMaxTrackCheckBox.ImageAlign")));
			this.labelMaxTrackCheckBox.ImageIndex = ((int)(resources.GetObject("labelMaxTrackCheckBox.ImageIndex")));
			this.labelMaxTrackCheckBox.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("labelMaxTrackCheckBox.ImeMode")));
			this.labelMaxTrackCheckBox.Location = ((System.Drawing.Point)(resources.GetObject("labelMaxTrackCheckBox.Location")));
			this.labelMaxTrackCheckBox.Name = "labelMaxTrackCheckBox";
			this.labelMaxTrackCheckBox.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("labelMaxTrackCheckBox.RightToLeft")));
			this.labelMaxTrackCheckBox.Size = ((System.Drawing.Size)(resources.GetObject("labelMaxTrackCheckBox.Size")));
			this.labelMaxTrackCheckBox.TabIndex = ((int)(resources.GetObject("labelMaxTrackCheckBox.TabIndex")));
			this.labelMaxTrackCheckBox.Text = resources.GetString("labelMaxTrackCheckBox.Text");
			this.labelMaxTrackCheckBox.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelMaxTrackCheckBox.TextAlign")));
			this.toolTip1.SetToolTip(this.labelMaxTrackCheckBox, resources.GetString("labelMaxTrackCheckBox.ToolTip"));
			this.labelMaxTrackCheckBox.Visible = ((bool)(resources.GetObject("labelMaxTrackCheckBox.Visible")));
			this.labelMaxTrackCheckBox.Resize += new System.EventHandler(this.labelMaxTrackCheckBox_Resize);
			// 
			// feedback
			// 
			this.feedback.AccessibleDescription = resources.GetString("feedback.AccessibleDescription");
			this.feedback.AccessibleName = resources.GetString("feedback.AccessibleName");
			this.feedback.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("feedback.Anchor")));
			this.feedback.AutoSize = ((bool)(resources.GetObject("feedback.AutoSize")));
			this.feedback.BackColor = System.Drawing.Color.Transparent;
			this.feedback.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("feedback.Dock")));
			this.feedback.Enabled = ((bool)(resources.GetObject("feedback.Enabled")));
			this.feedback.Font = ((System.Drawing.Font)(resources.GetObject("feedback.Font")));
			this.feedback.Image = ((System.Drawing.Image)(resources.GetObject("feedback.Image")));
			this.feedback.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("feedback.ImageAlign")));
			this.feedback.ImageIndex = ((int)(resources.GetObject("feedback.ImageIndex")));
			this.feedback.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("feedback.ImeMode")));
			this.feedback.Location = ((System.Drawing.Point)(resources.GetObject("feedback.Location")));
			this.feedback.Name = "feedback";
			this.feedback.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("feedback.RightToLeft")));
			this.feedback.Size = ((System.Drawing.Size)(resources.GetObject("feedback.Size")));
			this.feedback.TabIndex = ((int)(resources.GetObject("feedback.TabIndex")));
			this.feedback.Text = resources.GetString("feedback.Text");
			this.feedback.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("feedback.TextAlign")));
			this.toolTip1.SetToolTip(this.feedback, resources.GetString("feedback.ToolTip"));
			this.feedback.Visible = ((bool)(resources.GetObject("feedback.Visible")));
			// 
			// alertPB
			// 
			this.alertPB.AccessibleDescription = resources.GetString("alertPB.AccessibleDescription");
			this.alertPB.AccessibleName = resources.GetString("alertPB.AccessibleName");
			this.alertPB.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("alertPB.Anchor")));
			this.alertPB.BackColor = System.Drawing.Color.Transparent;
			this.alertPB.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("alertPB.BackgroundImage")));
			this.alertPB.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("alertPB.Dock")));
			this.alertPB.Enabled = ((bool)(resources.GetObject("alertPB.Enabled")));
			this.alertPB.Font = ((System.Drawing.Font)(resources.GetObject("alertPB.Font")));
			this.alertPB.Image = ((System.Drawing.Image)(resources.GetObject("alertPB.Image")));
			this.alertPB.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("alertPB.ImeMode")));
			this.alertPB.Location = ((System.Drawing.Point)(resources.GetObject("alertPB.Location")));
			this.alertPB.Name = "alertPB";
			this.alertPB.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("alertPB.RightToLeft")));
			this.alertPB.Size = ((System.Drawing.Size)(resources.GetObject("alertPB.Size")));
			this.alertPB.SizeMode = ((System.Windows.Forms.PictureBoxSizeMode)(resources.GetObject("alertPB.SizeMode")));
			this.alertPB.TabIndex = ((int)(resources.GetObject("alertPB.TabIndex")));
			this.alertPB.TabStop = false;
			this.alertPB.Text = resources.GetString("alertPB.Text");
			this.toolTip1.SetToolTip(this.alertPB, resources.GetString("alertPB.ToolTip"));
			this.alertPB.Visible = ((bool)(resources.GetObject("alertPB.Visible")));
			// 
			// libraryInfoLabel
			// 
			this.libraryInfoLabel.AccessibleDescription = resources.GetString("libraryInfoLabel.AccessibleDescription");
			this.libraryInfoLabel.AccessibleName = resources.GetString("libraryInfoLabel.AccessibleName");
			this.libraryInfoLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("libraryInfoLabel.Anchor")));
			this.libraryInfoLabel.AutoSize = ((bool)(resources.GetObject("libraryInfoLabel.AutoSize")));
			this.libraryInfoLabel.BackColor = System.Drawing.Color.Transparent;
			this.libraryInfoLabel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("libraryInfoLabel.Dock")));
			this.libraryInfoLabel.Enabled = ((bool)(resources.GetObject("libraryInfoLabel.Enabled")));
			this.libraryInfoLabel.Font = ((System.Drawing.Font)(resources.GetObject("libraryInfoLabel.Font")));
			this.libraryInfoLabel.Image = ((System.Drawing.Image)(resources.GetObject("libraryInfoLabel.Image")));
			this.libraryInfoLabel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("libraryInfoLabel.ImageAlign")));
			this.libraryInfoLabel.ImageIndex = ((int)(resources.GetObject("libraryInfoLabel.ImageIndex")));
			this.libraryInfoLabel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("libraryInfoLabel.ImeMode")));
			this.libraryInfoLabel.Location = ((System.Drawing.Point)(resources.GetObject("libraryInfoLabel.Location")));
			this.libraryInfoLabel.Name = "libraryInfoLabel";
			this.libraryInfoLabel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("libraryInfoLabel.RightToLeft")));
			this.libraryInfoLabel.Size = ((System.Drawing.Size)(resources.GetObject("libraryInfoLabel.Size")));
			this.libraryInfoLabel.TabIndex = ((int)(resources.GetObject("libraryInfoLabel.TabIndex")));
			this.libraryInfoLabel.Text = resources.GetString("libraryInfoLabel.Text");
			this.libraryInfoLabel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("libraryInfoLabel.TextAlign")));
			this.toolTip1.SetToolTip(this.libraryInfoLabel, resources.GetString("libraryInfoLabel.ToolTip"));
			this.libraryInfoLabel.Visible = ((bool)(resources.GetObject("libraryInfoLabel.Visible")));
			// 
			// numTracksReturnedLabel
			// 
			this.numTracksReturnedLabel.AccessibleDescription = resources.GetString("numTracksReturnedLabel.AccessibleDescription");
			this.numTracksReturnedLabel.AccessibleName = resources.GetString("numTracksReturnedLabel.AccessibleName");
			this.numTracksReturnedLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("numTracksReturnedLabel.Anchor")));
			this.numTracksReturnedLabel.AutoSize = ((bool)(resources.GetObject("numTracksReturnedLabel.AutoSize")));
			this.numTracksReturnedLabel.BackColor = System.Drawing.Color.Transparent;
			this.numTracksReturnedLabel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("numTracksReturnedLabel.Dock")));
			this.numTracksReturnedLabel.Enabled = ((bool)(resources.GetObject("numTracksReturnedLabel.Enabled")));
			this.numTracksReturnedLabel.Font = ((System.Drawing.Font)(resources.GetObject("numTracksReturnedLabel.Font")));
			this.numTracksReturnedLabel.Image = ((System.Drawing.Image)(resources.GetObject("numTracksReturnedLabel.Image")));
			this.numTracksReturnedLabel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("numTracksReturnedLabel.ImageAlign")));
			this.numTracksReturnedLabel.ImageIndex = ((int)(resources.GetObject("numTracksReturnedLabel.ImageIndex")));
			this.numTracksReturnedLabel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("numTracksReturnedLabel.ImeMode")));
			this.numTracksReturnedLabel.Location = ((System.Drawing.Point)(resources.GetObject("numTracksReturnedLabel.Location")));
			this.numTracksReturnedLabel.Name = "numTracksReturnedLabel";
			this.numTracksReturnedLabel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("numTracksReturnedLabel.RightToLeft")));
			this.numTracksReturnedLabel.Size = ((System.Drawing.Size)(resources.GetObject("numTracksReturnedLabel.Size")));
			this.numTracksReturnedLabel.TabIndex = ((int)(resources.GetObject("numTracksReturnedLabel.TabIndex")));
			this.numTracksReturnedLabel.Text = resources.GetString("numTracksReturnedLabel.Text");
			this.numTracksReturnedLabel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("numTracksReturnedLabel.TextAlign")));
			this.toolTip1.SetToolTip(this.numTracksReturnedLabel, resources.GetString("numTracksReturnedLabel.ToolTip"));
			this.numTracksReturnedLabel.Visible = ((bool)(resources.GetObject("numTracksReturnedLabel.Visible")));
			// 
			// playlistNameLabel
			// 
			this.playlistNameLabel.AccessibleDescription = resources.GetString("playlistNameLabel.AccessibleDescription");
			this.playlistNameLabel.AccessibleName = resources.GetString("playlistNameLabel.AccessibleName");
			this.playlistNameLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("playlistNameLabel.Anchor")));
			this.playlistNameLabel.AutoSize = ((bool)(resources.GetObject("playlistNameLabel.AutoSize")));
			this.playlistNameLabel.BackColor = System.Drawing.Color.Transparent;
			this.playlistNameLabel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("playlistNameLabel.Dock")));
			this.playlistNameLabel.Enabled = ((bool)(resources.GetObject("playlistNameLabel.Enabled")));
			this.playlistNameLabel.Font = ((System.Drawing.Font)(resources.GetObject("playlistNameLabel.Font")));
			this.playlistNameLabel.Image = ((System.Drawing.Image)(resources.GetObject("playlistNameLabel.Image")));
			this.playlistNameLabel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("playlistNameLabel.ImageAlign")));
			this.playlistNameLabel.ImageIndex = ((int)(resources.GetObject("playlistNameLabel.ImageIndex")));
			this.playlistNameLabel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("playlistNameLabel.ImeMode")));
			this.playlistNameLabel.Location = ((System.Drawing.Point)(resources.GetObject("playlistNameLabel.Location")));
			this.playlistNameLabel.Name = "playlistNameLabel";
			this.playlistNameLabel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("playlistNameLabel.RightToLeft")));
			this.playlistNameLabel.Size = ((System.Drawing.Size)(resources.GetObject("playlistNameLabel.Size")));
			this.playlistNameLabel.TabIndex = ((int)(resources.GetObject("playlistNameLabel.TabIndex")));
			this.playlistNameLabel.Text = resources.GetString("playlistNameLabel.Text");
			this.playlistNameLabel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("playlistNameLabel.TextAlign")));
			this.toolTip1.SetToolTip(this.playlistNameLabel, resources.GetString("playlistNameLabel.ToolTip"));
			this.playlistNameLabel.Visible = ((bool)(resources.GetObject("playlistNameLabel.Visible")));
			// 
			// playlistNameText
			// 
			this.playlistNameText.AccessibleDescription = resources.GetString("playlistNameText.AccessibleDescription");
			this.playlistNameText.AccessibleName = resources.GetString("playlistNameText.AccessibleName");
			this.playlistNameText.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("playlistNameText.Anchor")));
			this.playlistNameText.AutoSize = ((bool)(resources.GetObject("playlistNameText.AutoSize")));
			this.playlistNameText.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("playlistNameText.BackgroundImage")));
			this.playlistNameText.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("playlistNameText.Dock")));
			this.playlistNameText.Enabled = ((bool)(resources.GetObject("playlistNameText.Enabled")));
			this.playlistNameText.Font = ((System.Drawing.Font)(resources.GetObject("playlistNameText.Font")));
			this.playlistNameText.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("playlistNameText.ImeMode")));
			this.playlistNameText.Location = ((System.Drawing.Point)(resources.GetObject("playlistNameText.Location")));
			this.playlistNameText.MaxLength = ((int)(resources.GetObject("playlistNameText.MaxLength")));
			this.playlistNameText.Multiline = ((bool)(resources.GetObject("playlistNameText.Multiline")));
			this.playlistNameText.Name = "playlistNameText";
			this.playlistNameText.PasswordChar = ((char)(resources.GetObject("playlistNameText.PasswordChar")));
			this.playlistNameText.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("playlistNameText.RightToLeft")));
			this.playlistNameText.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("playlistNameText.ScrollBars")));
			this.playlistNameText.Size = ((System.Drawing.Size)(resources.GetObject("playlistNameText.Size")));
			this.playlistNameText.TabIndex = ((int)(resources.GetObject("playlistNameText.TabIndex")));
			this.playlistNameText.Text = resources.GetString("playlistNameText.Text");
			this.playlistNameText.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("playlistNameText.TextAlign")));
			this.toolTip1.SetToolTip(this.playlistNameText, resources.GetString("playlistNameText.ToolTip"));
			this.playlistNameText.Visible = ((bool)(resources.GetObject("playlistNameText.Visible")));
			this.playlistNameText.WordWrap = ((bool)(resources.GetObject("playlistNameText.WordWrap")));
			// 
			// messageTimer
			// 
			this.messageTimer.Interval = 5000;
			this.messageTimer.Tick += new System.EventHandler(this.messageTimer_Tick);
			// 
			// uploadCheckBox
			// 
			this.uploadCheckBox.AccessibleDescription = resources.GetString("uploadCheckBox.AccessibleDescription");
			this.uploadCheckBox.AccessibleName = resources.GetString("uploadCheckBox.AccessibleName");
			this.uploadCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("uploadCheckBox.Anchor")));
			this.uploadCheckBox.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("uploadCheckBox.Appearance")));
			this.uploadCheckBox.BackColor = System.Drawing.Color.Transparent;
			this.uploadCheckBox.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("uploadCheckBox.BackgroundImage")));
			this.uploadCheckBox.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("uploadCheckBox.CheckAlign")));
			this.uploadCheckBox.Checked = true;
			this.uploadCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
			this.uploadCheckBox.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("uploadCheckBox.Dock")));
			this.uploadCheckBox.Enabled = ((bool)(resources.GetObject("uploadCheckBox.Enabled")));
			this.uploadCheckBox.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("uploadCheckBox.FlatStyle")));
			this.uploadCheckBox.Font = ((System.Drawing.Font)(resources.GetObject("uploadCheckBox.Font")));
			this.uploadCheckBox.Image = ((System.Drawing.Image)(resources.GetObject("uploadCheckBox.Image")));
			this.uploadCheckBox.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("uploadCheckBox.ImageAlign")));
			this.uploadCheckBox.ImageIndex = ((int)(resources.GetObject("uploadCheckBox.ImageIndex")));
			this.uploadCheckBox.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("uploadCheckBox.ImeMode")));
			this.uploadCheckBox.Location = ((System.Drawing.Point)(resources.GetObject("uploadCheckBox.Location")));
			this.uploadCheckBox.Name = "uploadCheckBox";
			this.uploadCheckBox.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("uploadCheckBox.RightToLeft")));
			this.uploadCheckBox.Size = ((System.Drawing.Size)(resources.GetObject("uploadCheckBox.Size")));
			this.uploadCheckBox.TabIndex = ((int)(resources.GetObject("uploadCheckBox.TabIndex")));
			this.uploadCheckBox.Text = resources.GetString("uploadCheckBox.Text");
			this.uploadCheckBox.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("uploadCheckBox.TextAlign")));
			this.toolTip1.SetToolTip(this.uploadCheckBox, resources.GetString("uploadCheckBox.ToolTip"));
			this.uploadCheckBox.Visible = ((bool)(resources.GetObject("uploadCheckBox.Visible")));
			// 
			// bannerPictureBox
			// 
			this.bannerPictureBox.AccessibleDescription = resources.GetString("bannerPictureBox.AccessibleDescription");
			this.bannerPictureBox.AccessibleName = resources.GetString("bannerPictureBox.AccessibleName");
			this.bannerPictureBox.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("bannerPictureBox.Anchor")));
			this.bannerPictureBox.BackColor = System.Drawing.Color.Transparent;
			this.bannerPictureBox.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("bannerPictureBox.BackgroundImage")));
			this.bannerPictureBox.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("bannerPictureBox.Dock")));
			this.bannerPictureBox.Enabled = ((bool)(resources.GetObject("bannerPictureBox.Enabled")));
			this.bannerPictureBox.Font = ((System.Drawing.Font)(resources.GetObject("bannerPictureBox.Font")));
			this.bannerPictureBox.Image = ((System.Drawing.Image)(resources.GetObject("bannerPictureBox.Image")));
			this.bannerPictureBox.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("bannerPictureBox.ImeMode")));
			this.bannerPictureBox.Location = ((System.Drawing.Point)(resources.GetObject("bannerPictureBox.Location")));
			this.bannerPictureBox.Name = "bannerPictureBox";
			this.bannerPictureBox.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("bannerPictureBox.RightToLeft")));
			this.bannerPictureBox.Size = ((System.Drawing.Size)(resources.GetObject("bannerPictureBox.Size")));
			this.bannerPictureBox.SizeMode = ((System.Windows.Forms.PictureBoxSizeMode)(resources.GetObject("bannerPictureBox.SizeMode")));
			this.bannerPictureBox.TabIndex = ((int)(resources.GetObject("bannerPictureBox.TabIndex")));
			this.bannerPictureBox.TabStop = false;
			this.bannerPictureBox.Text = resources.GetString("bannerPictureBox.Text");
			this.toolTip1.SetToolTip(this.bannerPictureBox, resources.GetString("bannerPictureBox.ToolTip"));
			this.bannerPictureBox.Visible = ((bool)(resources.GetObject("bannerPictureBox.Visible")));
			// 
			// noRulesPanel
			// 
			this.noRulesPanel.AccessibleDescription = resources.GetString("noRulesPanel.AccessibleDescription");
			this.noRulesPanel.AccessibleName = resources.GetString("noRulesPanel.AccessibleName");
			this.noRulesPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("noRulesPanel.Anchor")));
			this.noRulesPanel.AutoScroll = ((bool)(resources.GetObject("noRulesPanel.AutoScroll")));
			this.noRulesPanel.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("noRulesPanel.AutoScrollMargin")));
			this.noRulesPanel.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("noRulesPanel.AutoScrollMinSize")));
			this.noRulesPanel.BackColor = System.Drawing.Color.Transparent;
			this.noRulesPanel.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("noRulesPanel.BackgroundImage")));
			this.noRulesPanel.Controls.Add(this.plusButton);
			this.noRulesPanel.Controls.Add(this.getRuleLabel);
			this.noRulesPanel.Controls.Add(this.noRulesLabel);
			this.noRulesPanel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("noRulesPanel.Dock")));
			this.noRulesPanel.Enabled = ((bool)(resources.GetObject("noRulesPanel.Enabled")));
			this.noRulesPanel.Font = ((System.Drawing.Font)(resources.GetObject("noRulesPanel.Font")));
			this.noRulesPanel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("noRulesPanel.ImeMode")));
			this.noRulesPanel.Location = ((System.Drawing.Point)(resources.GetObject("noRulesPanel.Location")));
			this.noRulesPanel.Name = "noRulesPanel";
			this.noRulesPanel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("noRulesPanel.RightToLeft")));
			this.noRulesPanel.Size = ((System.Drawing.Size)(resources.GetObject("noRulesPanel.Size")));
			this.noRulesPanel.TabIndex = ((int)(resources.GetObject("noRulesPanel.TabIndex")));
			this.noRulesPanel.Text = resources.GetString("noRulesPanel.Text");
			this.toolTip1.SetToolTip(this.noRulesPanel, resources.GetString("noRulesPanel.ToolTip"));
			this.noRulesPanel.Visible = ((bool)(resources.GetObject("noRulesPanel.Visible")));
			// 
			// plusButton
			// 
			this.plusButton.AccessibleDescription = resources.GetString("plusButton.AccessibleDescription");
			this.plusButton.AccessibleName = resources.GetString("plusButton.AccessibleName");
			this.plusButton.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("plusButton.Anchor")));
			this.plusButton.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("plusButton.BackgroundImage")));
			this.plusButton.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("plusButton.Dock")));
			this.plusButton.Enabled = ((bool)(resources.GetObject("plusButton.Enabled")));
			this.plusButton.Font = ((System.Drawing.Font)(resources.GetObject("plusButton.Font")));
			this.plusButton.Image = ((System.Drawing.Image)(resources.GetObject("plusButton.Image")));
			this.plusButton.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("plusButton.ImeMode")));
			this.plusButton.Location = ((System.Drawing.Point)(resources.GetObject("plusButton.Location")));
			this.plusButton.Name = "plusButton";
			this.plusButton.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("plusButton.RightToLeft")));
			this.plusButton.Size = ((System.Drawing.Size)(resources.GetObject("plusButton.Size")));
			this.plusButton.SizeMode = ((System.Windows.Forms.PictureBoxSizeMode)(resources.GetObject("plusButton.SizeMode")));
			this.plusButton.TabIndex = ((int)(resources.GetObject("plusButton.TabIndex")));
			this.plusButton.TabStop = false;
			this.plusButton.Text = resources.GetString("plusButton.Text");
			this.toolTip1.SetToolTip(this.plusButton, resources.GetString("plusButton.ToolTip"));
			this.plusButton.Visible = ((bool)(resources.GetObject("plusButton.Visible")));
			this.plusButton.Click += new System.EventHandler(this.plusButton_Click);
			// 
			// getRuleLabel
			// 
			this.getRuleLabel.AccessibleDescription = resources.GetString("getRuleLabel.AccessibleDescription");
			this.getRuleLabel.AccessibleName = resources.GetString("getRuleLabel.AccessibleName");
			this.getRuleLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("getRuleLabel.Anchor")));
			this.getRuleLabel.AutoSize = ((bool)(resources.GetObject("getRuleLabel.AutoSize")));
			this.getRuleLabel.BackColor = System.Drawing.Color.Transparent;
			this.getRuleLabel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("getRuleLabel.Dock")));
			this.getRuleLabel.Enabled = ((bool)(resources.GetObject("getRuleLabel.Enabled")));
			this.getRuleLabel.Font = ((System.Drawing.Font)(resources.GetObject("getRuleLabel.Font")));
			this.getRuleLabel.Image = ((System.Drawing.Image)(resources.GetObject("getRuleLabel.Image")));
			this.getRuleLabel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("getRuleLabel.ImageAlign")));
			this.getRuleLabel.ImageIndex = ((int)(resources.GetObject("getRuleLabel.ImageIndex")));
			this.getRuleLabel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("getRuleLabel.ImeMode")));
			this.getRuleLabel.Location = ((System.Drawing.Point)(resources.GetObject("getRuleLabel.Location")));
			this.getRuleLabel.Name = "getRuleLabel";
			this.getRuleLabel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("getRuleLabel.RightToLeft")));
			this.getRuleLabel.Size = ((System.Drawing.Size)(resources.GetObject("getRuleLabel.Size")));
			this.getRuleLabel.TabIndex = ((int)(resources.GetObject("getRuleLabel.TabIndex")));
			this.getRuleLabel.Text = resources.GetString("getRuleLabel.Text");
			this.getRuleLabel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("getRuleLabel.TextAlign")));
			this.toolTip1.SetToolTip(this.getRuleLabel, resources.GetString("getRuleLabel.ToolTip"));
			this.getRuleLabel.Visible = ((bool)(resources.GetObject("getRuleLabel.Visible")));
			// 
			// noRulesLabel
			// 
			this.noRulesLabel.AccessibleDescription = resources.GetString("noRulesLabel.AccessibleDescription");
			this.noRulesLabel.AccessibleName = resources.GetString("noRulesLabel.AccessibleName");
			this.noRulesLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("noRulesLabel.Anchor")));
			this.noRulesLabel.AutoSize = ((bool)(resources.GetObject("noRulesLabel.AutoSize")));
			this.noRulesLabel.BackColor = System.Drawing.Color.Transparent;
			this.noRulesLabel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("noRulesLabel.Dock")));
			this.noRulesLabel.Enabled = ((bool)(resources.GetObject("noRulesLabel.Enabled")));
			this.noRulesLabel.Font = ((System.Drawing.Font)(resources.GetObject("noRulesLabel.Font")));
			this.noRulesLabel.Image = ((System.Drawing.Image)(resources.GetObject("noRulesLabel.Image")));
			this.noRulesLabel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("noRulesLabel.ImageAlign")));
			this.noRulesLabel.ImageIndex = ((int)(resources.GetObject("noRulesLabel.ImageIndex")));
			this.noRulesLabel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("noRulesLabel.ImeMode")));
			this.noRulesLabel.Location = ((System.Drawing.Point)(resources.GetObject("noRulesLabel.Location")));
			this.noRulesLabel.Name = "noRulesLabel";
			this.noRulesLabel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("noRulesLabel.RightToLeft")));
			this.noRulesLabel.Size = ((System.Drawing.Size)(resources.GetObject("noRulesLabel.Size")));
			this.noRulesLabel.TabIndex = ((int)(resources.GetObject("noRulesLabel.TabIndex")));
			this.noRulesLabel.Text = resources.GetString("noRulesLabel.Text");
			this.noRulesLabel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("noRulesLabel.TextAlign")));
			this.toolTip1.SetToolTip(this.noRulesLabel, resources.GetString("noRulesLabel.ToolTip"));
			this.noRulesLabel.Visible = ((bool)(resources.GetObject("noRulesLabel.Visible")));
			// 
			// PlayListBuilder
			// 
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString("$this.AccessibleName");
			this.AutoScale = false;
			this.AutoScaleBaseSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScaleBaseSize")));
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackColor = System.Drawing.Color.FromArgb(244, 244, 244);
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
			this.Controls.Add(this.rulesPanel);
			this.Controls.Add(this.bannerPictureBox);
			this.Controls.Add(this.uploadCheckBox);
			this.Controls.Add(this.playlistNameText);
			this.Controls.Add(this.playlistNameLabel);
			this.Controls.Add(this.numTracksReturnedLabel);
			this.Controls.Add(this.MaxTrackCheckBox);
			this.Controls.Add(this.textMaxTracks);
			this.Controls.Add(this.toFindLbl);
			this.Controls.Add(this.labelMaxTrackCheckBox);
			this.Controls.Add(this.alertPB);
			this.Controls.Add(this.helpButton);
			this.Controls.Add(this.clearPlaylistButton);
			this.Controls.Add(this.createButton);
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.searchButton);
			this.Controls.Add(this.trackPanel);
			this.Controls.Add(this.feedback);
			this.Controls.Add(this.libraryInfoLabel);
			this.Controls.Add(this.noRulesPanel);
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.KeyPreview = true;
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.MaximumSize = ((System.Drawing.Size)(resources.GetObject("$this.MaximumSize")));
			this.MinimumSize = ((System.Drawing.Size)(resources.GetObject("$this.MinimumSize")));
			this.Name = "PlayListBuilder";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.StartPosition = ((System.Windows.Forms.FormStartPosition)(resources.GetObject("$this.StartPosition")));
			this.Text = resources.GetString("$this.Text");
			this.toolTip1.SetToolTip(this, resources.GetString("$this.ToolTip"));
			this.Resize += new System.EventHandler(this.PlayListBuilder_Resize);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.PlayListBuilder_Closing);
			this.VisibleChanged += new System.EventHandler(this.PlayListBuilder_VisibleChanged);
			this.Deactivate += new System.EventHandler(this.PlayListBuilder_Deactivate);
			this.trackPanel.ResumeLayout(false);
			this.noRulesPanel.ResumeLayout(false);
			this.ResumeLayout(false);
		}


		/// <summary>
		/// Callback passed to BuildPlaylist. It replaces ruleTracks with the server's list, stops
		/// the busy animation, and then either lists the tracks or shows a wrapped message in the
		/// track box. Either way it updates the count label and re-enables the search button.
		/// </summary>
		public void TracksArrivedHandler(CommandStatus status, ArrayList newTracks)
		{

			// The status only chooses the message shown for an empty result. Any status other than
			// NETWORK_ERROR that returns no tracks shows the plain not-found text.
			bool networkError = (status == CommandStatus.NETWORK_ERROR);
			// Clearing first drops the provisional tracks that searchButton_Click added from the
			// rule rows.
			ruleTracks.Clear();
			ruleTracks.AddRange(newTracks);
			trackBox.StopAnimation();
			if (ruleTracks.Count > 0)
			{
				createButton.Enabled = true;
				// Once results exist, the search button becomes a refine action. Clearing the
				// playlist restores the first-search text.
				searchButton.Text = refinePlaylistText;
				DisplayTracks();
			}
			else
			{
				trackBox.ClearAll();
				// Resets the box to one full-width column, because DisplayTracks may have left it
				// at six.
				trackBox.ItemHeight = 16;
				trackBox.NumColumns = 1;
				MagicRow row = null;
				MagicCol column1 = null;
				string message = string.Empty;
				if(networkError)
				{
					message = OfflineNoTracksMessage;
				}
				else
				{
					message = noTracksFoundMessage;
				}

				// The same font is used to break the message into lines and to draw each row, so
				// the measured widths match what is shown.
				Font font = new Font("Microsoft Sans Serif", 10);
				// Splits the message into lines that fit the current width of the track box, and
				// adds each line as its own row.
				ArrayList list = LibraryCreationDialog.breakLines(this, trackBox.Width, message, font);
				for (int i = 0; i < list.Count; i++)
				{
					string singleLine = (string)list[i];
					row = new MagicRow();
					column1 = new MagicCol(MagicDataType.italicisedString, singleLine);
					column1.MControl.Font = font;
					row.AddCol(column1);
					trackBox.AddItem(row);
				}
			}
			// The localized string carries a **NUMBER** placeholder that is replaced with the
			// track count.
			string str = this.NumTracksReturnedString.Replace("**NUMBER**", ruleTracks.Count.ToString());
			numTracksReturnedLabel.Text = str;
			numTracksReturnedLabel.Visible = true;
			// Re-enables the button that searchButton_Click disabled before sending the request.
			searchButton.Enabled = true;
		}
		
		/// <summary>
		/// Shortens a name to fit maxPixels by keeping whole words. It measures with the track box
		/// font on a Graphics created for this window. The width test does not include the appended
		/// ellipsis, so a shortened result can be a few pixels wider than maxPixels.
		/// </summary>
		private string AdjustTrackName(string trackName, int maxPixels)
		{
			StringBuilder sb = new StringBuilder();
			Graphics gr = Graphics.FromHwnd(this.Handle);
			if (gr.MeasureString(trackName, trackBox.Font).Width <= maxPixels)
			{
				sb.Append(trackName);
			}
			else
			{
				// Look through the string adding characters until we go past the width
				string[] parts = trackName.Split(' ');
				for (int i = 0; i < parts.Length; i++)
				{
					// The measured text includes the space appended after the previous word.
					if(gr.MeasureString(sb.ToString() + parts[i], trackBox.Font).Width > maxPixels)
					{
						break;
					}
					else
					{
						sb.Append(parts[i]);
						if (i < parts.Length - 1)
						{
							sb.Append(' ');
						}
					}
				}
				// A trailing space left by the word loop is dropped before the ellipsis. For
				// example, "Hello big world" that fits only two words becomes "Hello big...". If
				// the first word alone is too wide, the result is just "...".
				if (sb.Length > 0 && sb.ToString()[sb.Length - 1] == ' ')
				{
					sb.Remove(sb.Length - 1, 1);
					sb.Append("...");
				}
				else
				{
					sb.Append("...");
				}
			}

			gr.Dispose();
			return sb.ToString();
		}

		/// <summary>
		/// Builds the row for ruleTracks[index] and appends it to the end of trackBox. Calling it
		/// in index order keeps the rows aligned with ruleTracks.
		/// </summary>
		private void DisplayOneTrack(int index)
		{
			WelriRia.MSTrack curTrack = (WelriRia.MSTrack)ruleTracks[index];
			MagicRow row = new MagicRow();
			MagicCol c1 = new MagicCol(MagicDataType.anImage, upArrowEven, "Move track up in playlist");
			MagicCol c2 = new MagicCol(MagicDataType.anImage, downArrowEven, "Move track down in playlist");
			MagicCol c3 = new MagicCol(MagicDataType.anImage, deleteButton, "Remove track from playlist");
			MagicCol c4 = new MagicCol(MagicDataType.aString, curTrack.Name, curTrack.Name, null, curTrack.MsId);
			MagicCol c5 = null;
			// A track without an artist gets an empty artist column, so the column positions stay
			// the same on every row.
			if (curTrack.Artist != null)
			{
				c5 = new MagicCol(MagicDataType.aString, curTrack.Artist.Name, curTrack.Artist.Name);
			}
			else
			{
				c5 = new MagicCol(MagicDataType.aString);
			}
			row.AddCol(c1);
			row.AddCol(c2);
			row.AddCol(c4);
			row.AddCol(c5);
			// The order of AddCol sets the column indices that trackBox_ColumnClick relies on: 0
			// is up, 1 is down, 2 is the name (holding MsId), 3 is the artist and 4 is delete.
			// Reordering these calls breaks the click handling.
			row.AddCol(c3);

			trackBox.AddItem(row);
		}

		/// <summary>
		/// Redraws the whole list from ruleTracks in order. TracksArrivedHandler calls it after a
		/// search, and PlayListBuilder_VisibleChanged calls it when the window is shown.
		/// </summary>
		private void DisplayTracks()
		{
			// The rows are rebuilt from ruleTracks every time, so the old rows are removed first.
			if (trackBox.Count > 0)
			{
				trackBox.ClearAll();
			}

			trackBox.ItemHeight = 16;
			trackBox.NumColumns = 6;
			// Pixel offsets of the columns: the arrows are 20 px wide, the name runs from 40 to
			// 340, the artist from 340 to 620, and delete is at 620.
			trackBox.ColLeft[0] = 0;
			trackBox.ColLeft[1] = 20;
			trackBox.ColLeft[2] = 40;
			trackBox.ColLeft[3] = 340;
			trackBox.ColLeft[4] = 620;

			for (int i = 0; i < ruleTracks.Count; i++)
			{
				DisplayOneTrack(i);
			}
		}

		/// <summary>
		/// Creates all ten rule rows at once and stacks them in rulesPanel. It then activates the
		/// first row and loads the tag names that the rule rows offer. The community tags arrive
		/// asynchronously and the personal tags are read directly.
		/// </summary>
		private void InitRules()
		{
			ruleControls = new RuleControls(myDataMan, rulesPanel);
			// Horizontal pixel positions of the parts of each rule row.
			ruleControls.C1X = 8;
			ruleControls.C2X = 192;
			ruleControls.C3X = 400;
			ruleControls.C4X = 608;
			ruleControls.C5X = 632;
			ruleControls.MaxRows = 10;
			for (int i = 0; i < ruleControls.MaxRows; i++)
			{
				RuleControl ru = new RuleControl(myDataMan, this.conditions, this.middleRuleTypes);
				ru.TrackRule();
				
				// Rule rows are stacked 32 px apart, and up to MaxRows (10) can be shown.
				ru.Y = 32 * i;
				ruleControls.Add(ru);
			}
			ruleControls.MakeNextActive();
			// The answer arrives in myController_LibraryCommunityTagsUpdated, which passes the tag
			// names on to the rule rows.
			this.myController.GetLibraryCommunityTags(new CommandClientMSCommunityTagList(this.myController_LibraryCommunityTagsUpdated), 200);
			ArrayList listOfLibraryPersonalTags = this.myController.GetLibraryPersonalTags();
			ArrayList list = new ArrayList();
			for (int i = 0; i < listOfLibraryPersonalTags.Count; i++)
			{
				string tag = ((WelriRia.MSPersonalTag)listOfLibraryPersonalTags[i]).Name;
				list.Add(tag);
			}
			ruleControls.updatePersonalTags(list);

			// Removed again in PlayListBuilder_Closing.
			ruleControls.lastRuleRemovedEvent += new EventHandler(ruleControls_lastRuleRemovedEvent);
			// When starting from existing tracks, the rule panel is hidden until the plus button
			// reopens it.
			if (ruleTracks.Count > 0)
			{
				rulesPanel.Visible = false;
				toFindLbl.Visible = false;
			}
		}

		/// <summary>
		/// For example, a 320 px rules panel makes the form 628 px tall.
		/// </summary>
		private void rulesPanel_SizeChanged(object sender, EventArgs e)
		{
			// The form height follows the rules panel, and 308 px is the fixed space taken by
			// everything else.
			this.Height = rulesPanel.Height + 308;
		}

		private void rulesPanel_Click(object sender, EventArgs e)
		{
			// Clicking the empty rule area brings up a row when none is active.
			if (ruleControls.NumActive < 1)
			{
				this.ruleControls.MakeNextActive();
			}
		}
				
		/// <summary>
		/// Empties the track box and closes the form. Closing then shuts the rule dialogs and
		/// detaches the event handlers.
		/// </summary>
		private void cancelButton_Click(object sender, EventArgs e)
		{
			trackBox.ClearAll();
			Close();
		}

		/// <summary>
		/// Clears any status message and then applies the limit rule. Re-checking the box re-reads
		/// the number it shows. Because unchecking wrote 16 into it, the limit returns as 16 until
		/// the user edits the box.
		/// </summary>
		private void MaxTrackCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			alertPB.Visible = false;
			feedback.Text = "";
			feedback.Visible = false;
			libraryInfoLabel.Visible = true;
			uploadCheckBox.Visible = true;
			if (!this.MaxTrackCheckBox.Checked)
			{
				// With the limit box unchecked, searches always ask for defaultLimit (16) tracks
				// and the box is locked at that value.
				trackLimit = defaultLimit;
				// Setting the text raises TextChanged, which returns early because the box is
				// unchecked.
				textMaxTracks.Text = defaultLimit.ToString();
				textMaxTracks.Enabled = false;
			}
			else
			{
				textMaxTracks.Enabled = true;
				int oldLimit = trackLimit;
				try
				{
					trackLimit = Int32.Parse(this.textMaxTracks.Text);
				}
				catch (Exception)
				{
					trackLimit = oldLimit;
				}
			}
		}

		public static bool CheckForValid4DigitYear(string numberText)
		{
			// Only the length and Int32.Parse are checked. For example, "1999" passes while "99"
			// and "19x9" fail, and no year range is applied.
			if (numberText.Length != 4)
			{
				return false;
			}

			try
			{
				int year = Int32.Parse(numberText);
			}
			catch (Exception)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Runs a search in fixed steps. It validates the years, refuses when the list is already
		/// at either limit, disables the button and starts the animation, and then builds the rule
		/// list. The list holds the current tracks as inclusions, the rule-row rules and the
		/// deleted tracks as exclusions. That list is expanded into server rules and sent with
		/// trackLimit.
		/// </summary>
		private void searchButton_Click(object sender, EventArgs e)
		{
			trackBox.StopAnimation();
			bool yearCheck = true;
			alertPB.Visible = false;
			feedback.Text = "";
			feedback.Visible = false;
			// CheckDates is asked to validate the year fields of the rule rows. A failure shows
			// the invalid-year message, which the timer clears after five seconds.
			yearCheck = ruleControls.CheckDates();
			if (!yearCheck)
			{
				alertPB.Image = exclamationIcon;
				alertPB.Visible = true;
				feedback.Text = invalidYearMessage;
				libraryInfoLabel.Visible = false;
				uploadCheckBox.Visible = false;
				feedback.Visible = true;
				messageTimer.Enabled = true;

				return;
			}

			// The search is refused once the list already holds maxTrackLimit (250) tracks, or at
			// least the user's own limit as checked below, since a refine would return no more.
			if (ruleTracks.Count >= maxTrackLimit)
			{
				alertPB.Image = exclamationIcon;
				alertPB.Visible = true;
				feedback.Text = tooManyTracksMessage1;
				libraryInfoLabel.Visible = false;
				uploadCheckBox.Visible = false;
				feedback.Visible = true;
				messageTimer.Enabled = true;
				
				return;
			}

			// For example, with the limit at 16 and 16 tracks already listed, the search is
			// refused with the at-limit message.
			if (ruleTracks.Count >= trackLimit)
			{
				alertPB.Image = exclamationIcon;
				alertPB.Visible = true;
				feedback.Text = tooManyTracksMessage2;
				libraryInfoLabel.Visible = false;
				uploadCheckBox.Visible = false;
				feedback.Visible = true;
				messageTimer.Enabled = true;

				return;
			}
			
			// The search button stays disabled until TracksArrivedHandler runs or the no-rules
			// branch below restores it, so only one request is in flight from this window.
			searchButton.Enabled = false;
			numTracksReturnedLabel.Visible = false;

			trackBox.ShowAnimation(waitBigFile);

			ArrayList rules = new ArrayList();

			// Tracks already in the list are sent back as Includes rules, so a refine search keeps
			// them as seeds for the new result.
			for (int i = 0; i < ruleTracks.Count; i++)
			{
				WelriRia.MSTrack oneTrack = (WelriRia.MSTrack)ruleTracks[i];
				Rule r = new Rule(Condition.Includes, RuleType.TrackRule, oneTrack.MsId, oneTrack.Name);
				rules.Add(r);
			}
			// Rules from the rule rows follow the track seeds in the list sent for expansion.
			ArrayList componentRules = ruleControls.GetRules();
			rules.AddRange(componentRules);
			// Track rules from the rule rows are also added to ruleTracks straight away, with
			// artist and album looked up locally. TracksArrivedHandler later clears ruleTracks and
			// replaces it with the server's list.
			for (int i = 0; i < componentRules.Count; i++)
			{
				Rule r = (Rule)componentRules[i];
				if (r.RuleType == RuleType.TrackRule && r.Condition == Condition.Includes)
				{
					// We have to query for the track name and artist name
					WelriRia.MSTrack track = new WelriRia.MSTrack();
					track.MsId = r.Id;
					track.Name = r.Name;
					// Looks up the artist and album synchronously in the local library before the
					// request is sent.
					GetTrackInfo(track);
					ruleTracks.Add(track);
				}
			}
			if (rules.Count > 0)
			{
				// Deleted tracks become exclusion rules only when at least one other rule exists,
				// so deletions on their own never make up a query.
				for (int i = 0; i < deletedTracks.Count; i++)
				{
					WelriRia.MSTrack track = (WelriRia.MSTrack)deletedTracks[i];
					Rule r = new Rule(Condition.DoesNotInclude, RuleType.TrackRule, track.MsId, track.Name);
					rules.Add(r);
				}
			}

			// Clearing first keeps rules from the previous search out of the new expansion.
			this.expandedRule.Clear();
			this.expandedRule.setMiddleRules(rules);
			serverRules = this.expandedRule.CreateServerRules();

			// If no rule expands to a server rule, nothing is sent and the no-rules message is
			// shown instead.
			if (serverRules.Count > 0)
			{
				// The reply arrives in TracksArrivedHandler, which re-enables the search button.
				myController.BuildPlaylist(new CommandClientMSTrackList(TracksArrivedHandler), serverRules,
					trackLimit);
			}
			else
			{
				trackBox.ClearAll();
				searchButton.Enabled = true;
				numTracksReturnedLabel.Visible = false;
				trackBox.StopAnimation();
				feedback.Text = noRulesText;
				libraryInfoLabel.Visible = false;
				uploadCheckBox.Visible = false;
				feedback.Visible = true;
				alertPB.Image = exclamationIcon;
				alertPB.Visible = true;
				messageTimer.Enabled = true;
			}
		}

		/// <summary>
		/// Fetches the library summaries for tracks with this name and copies the artist and album
		/// of the first summary whose id matches. The values are written into the existing Artist
		/// and Album objects of the track.
		/// </summary>
		private void GetTrackInfo(WelriRia.MSTrack trackInfo)
		{
			ArrayList summaries = library.GetTrackSummaryInfo(trackInfo.Name, false);
			for (int i = 0; i < summaries.Count; i++)
			{
				SelroTra.TrackSummaryInfo track = (SelroTra.TrackSummaryInfo)summaries[i];
				// Several tracks can share a name, so the summary is matched by id. If nothing
				// matches, artist and album are left as they were.
				if (track.TrackId == trackInfo.MsId)
				{
					trackInfo.Artist.MsId = track.ArtistId;
					trackInfo.Artist.Name = track.ArtistName;
					trackInfo.Album.MsId = track.AlbumId;
					trackInfo.Album.Name = track.AlbumName;
					break;
				}
			}
		}

		/// <summary>
		/// Loads every visible text and message string for the DataManager's current culture, and
		/// builds the condition and rule-type lists that the rule rows use. Any exception is
		/// swallowed. Strings not yet loaded stay empty, and the lists stay partly filled.
		/// </summary>
		private void InitLang()
		{
			try
			{
				Assembly myAssembly = Assembly.GetExecutingAssembly();
				// Replaces the static manager shared by all instances.
				resManager = new SelteMexResourceManager("SelteMex.res.SelteMex", myAssembly);
				toFindLbl.Text = resManager.GetString("PLB_LABEL_1", myDataMan.CurrentCulture);
				MaxTrackCheckBox.Text = resManager.GetString("PLB_CHK_1", myDataMan.CurrentCulture);
				labelMaxTrackCheckBox.Text = MaxTrackCheckBox.Text;
				getTracksText = resManager.GetString("Get_Tracks", myDataMan.CurrentCulture);
				refinePlaylistText = resManager.GetString("Refine_Playlist", myDataMan.CurrentCulture);

				clearPlaylistButton.Text = resManager.GetString("Clear_Playlist", myDataMan.CurrentCulture);
				searchButton.Text = getTracksText;
				cancelButton.Text = resManager.GetString("Cancel", myDataMan.CurrentCulture);
				NumTracksReturnedString = resManager.GetString("Num_Tracks_Returned", myDataMan.CurrentCulture);
				noRulesText = resManager.GetString("No_Rules", myDataMan.CurrentCulture);
				playlistNameLabel.Text = resManager.GetString("PLAYLIST_NAME", myDataMan.CurrentCulture);
				noRulesLabel.Text = resManager.GetString("PlayListBuilder_NoRules_Message", myDataMan.CurrentCulture);
				getRuleLabel.Text = resManager.GetString("PlayListBuilder_AddRule_Label", myDataMan.CurrentCulture);
				tooManyTracksMessage1 = resManager.GetString("PLAYLIST_AT_MAX_MESSAGE", myDataMan.CurrentCulture);
				tooManyTracksMessage2 = resManager.GetString("PLAYLIST_AT_LIMIT_MESSAGE", myDataMan.CurrentCulture);
				invalidYearMessage = resManager.GetString("INVALID_YEAR_MESSAGE", myDataMan.CurrentCulture);
				noTracksFoundMessage = resManager.GetString("No_Tracks_Message", myDataMan.CurrentCulture);
				OfflineNoTracksMessage = resManager.GetString("Offline_No_Tracks_Message", myDataMan.CurrentCulture);
				playlistCreatedMessage = resManager.GetString("Playlist_Created_in_Player", myDataMan.CurrentCulture);
				playlistNotCreatedMessage = resManager.GetString("Playlist_Not_Created_in_Player", myDataMan.CurrentCulture);
				// The upload and tooltip texts come from the DataManager's resource manager, not
				// from resManager.
				uploadCheckBox.Text = myDataMan.ResManager.GetString("Upload_This_Playlist", myDataMan.CurrentCulture);

				createToolTip = myDataMan.ResManager.GetString("Create_PlayList_ToolTip", myDataMan.CurrentCulture);
				createButton.Text = resManager.GetString("PLAYLIST_CREATE_gen", myDataMan.CurrentCulture);
				toolTip1.SetToolTip(createButton, createToolTip);

				// New lists are created on each call, and the order of the Add calls below fixes
				// each entry's index.
				middleRuleTypes = new ArrayList();
				conditions = new ArrayList();
				string s = resManager.GetString("CONDITIONS_1", myDataMan.CurrentCulture);
				conditions.Add(s);
				s = resManager.GetString("CONDITIONS_2", myDataMan.CurrentCulture);
				conditions.Add(s);

				s = resManager.GetString("RULE_2", myDataMan.CurrentCulture);
				middleRuleTypes.Add(s);
				s = resManager.GetString("RULE_3", myDataMan.CurrentCulture);
				middleRuleTypes.Add(s);
				s = resManager.GetString("RULE_4", myDataMan.CurrentCulture);
				middleRuleTypes.Add(s);
				s = resManager.GetString("RULE_5", myDataMan.CurrentCulture);
				middleRuleTypes.Add(s);
				s = resManager.GetString("RULE_21", myDataMan.CurrentCulture);
				middleRuleTypes.Add(s);
				s = resManager.GetString("RULE_22", myDataMan.CurrentCulture);
				middleRuleTypes.Add(s);
				s = resManager.GetString("RULE_1", myDataMan.CurrentCulture);
				middleRuleTypes.Add(s);
				s = resManager.GetString("RULE_9", myDataMan.CurrentCulture);
				middleRuleTypes.Add(s);
				s = resManager.GetString("RULE_10", myDataMan.CurrentCulture);
				middleRuleTypes.Add(s);
				s = resManager.GetString("RULE_1", myDataMan.CurrentCulture);
				middleRuleTypes.Add(s);
				s = resManager.GetString("RULE_12", myDataMan.CurrentCulture);
				middleRuleTypes.Add(s);
				s = resManager.GetString("RULE_13", myDataMan.CurrentCulture);
				middleRuleTypes.Add(s);
				s = resManager.GetString("RULE_14", myDataMan.CurrentCulture);
				middleRuleTypes.Add(s);
				s = resManager.GetString("RULE_15", myDataMan.CurrentCulture);
				middleRuleTypes.Add(s);
			}
			catch
			{ 
			}
		}

		// Some user controls can't be created in Visual Studio's designer,
		// so they need to be hooked up here
		private void LoadResources()
		{
			// If one embedded resource is missing or unreadable, the remaining loads are skipped,
			// those images stay null, and the error text is shown in a message box.
			try
			{
				Assembly myAssembly = Assembly.GetExecutingAssembly();

				waitBig = Image.FromStream(myAssembly.GetManifestResourceStream("SelteMex.UI_Layer.img.wait_large.gif"));
				// The busy animation is written to a temporary GIF file because ShowAnimation
				// takes a file path.
				waitBigFile = Path.GetTempFileName();
				// GetTempFileName creates a new empty file with a unique name, and the GIF is then
				// saved over it.
				waitBig.Save(waitBigFile, System.Drawing.Imaging.ImageFormat.Gif);
				infoIcon = Image.FromStream(myAssembly.GetManifestResourceStream("SelteMex.UI_Layer.img.message_info.ico"));
				exclamationIcon = Image.FromStream(myAssembly.GetManifestResourceStream("SelteMex.UI_Layer.img.message_exclamation.ico"));

				this.upArrowEven = Image.FromStream(myAssembly.GetManifestResourceStream("SelteMex.UI_Layer.img.playlist_track_up.png"));
				this.downArrowEven = Image.FromStream(myAssembly.GetManifestResourceStream("SelteMex.UI_Layer.img.playlist_track_down.png"));
				this.deleteButton = Image.FromStream(myAssembly.GetManifestResourceStream("SelteMex.UI_Layer.img.playlist_track_delete.png"));
				this.Icon = new Icon(myAssembly.GetManifestResourceStream("SelteMex.UI_Layer.img.application_icon.ico"));
				bannerPictureBox.Image = Image.FromStream(myAssembly.GetManifestResourceStream("SelteMex.UI_Layer.img.bellevio_banner.png"));
				plusButton.Image = Image.FromStream(myAssembly.GetManifestResourceStream("SelteMex.UI_Layer.img.playlist_builder_rule_add.png"));
			}
			catch (Exception le)
			{
				borderlessMessageBox.Show(myDataMan, le.Message);
			}
		}

		/// <summary>
		/// Clears any status message, strips a non-digit typed at the end, and then updates
		/// trackLimit from the box while the limit check box is checked.
		/// </summary>
		private void textMaxTracks_TextChanged(object sender, EventArgs e)
		{
			alertPB.Visible = false;
			feedback.Text = "";
			feedback.Visible = false;
			libraryInfoLabel.Visible = true;
			uploadCheckBox.Visible = true;
			String valueText = this.textMaxTracks.Text;
			char lastChar;
			if (valueText.Length > 0)
			{
				// Only the last character is checked, which catches a non-digit just typed.
				// Assigning Text raises TextChanged again with the trimmed value.
				lastChar = valueText[valueText.Length - 1];
				if (!Char.IsNumber(lastChar))
				{
					if (valueText.Length < 2)
					{
						this.textMaxTracks.Text = "";
					}
					else
					{
						this.textMaxTracks.Text = valueText.Substring(0, valueText.Length - 1);
					}
				}
			}

			// While unchecked, trackLimit stays at defaultLimit whatever the box shows.
			if (!this.MaxTrackCheckBox.Checked)
			{
				return;
			}

			int oldLimit = trackLimit;
			try
			{
				// An empty or unparsable box keeps the previous limit. Values above maxTrackLimit
				// are clamped, for example typing 300 gives trackLimit 250 and rewrites the box to
				// "250".
				trackLimit = Int32.Parse(this.textMaxTracks.Text);
				if (trackLimit > maxTrackLimit)
				{
					trackLimit = maxTrackLimit;
					this.textMaxTracks.Text = maxTrackLimit.ToString();
				}
			}
			catch (Exception)
			{
				trackLimit = oldLimit;
			}
		}

		/// <summary>
		/// Closes both floating rule dialogs and then detaches the controller and rule-row events
		/// that InitControl and InitRules attached.
		/// </summary>
		private void PlayListBuilder_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (null != this.ruleDialog)
			{
				ruleDialog.Close();
			}
			if (null != this.ruleControls.UserRuleDialog)
			{
				ruleControls.UserRuleDialog.Close();
			}
			// The controller outlives this window, so its events are detached here. Otherwise it
			// would keep updating the labels of a closed form.
			myController.LibraryPopulationCountUpdated -= new LibraryPopulationCountUpdated(myController_LibraryPopulationCountUpdated);
			myController.FinishedPopulatingLibrary -= new FinishedPopulatingLibrary(myController_FinishedPopulatingLibrary);
			myController.LibraryBuildCompleted -= new LibraryBuildCompleted(myController_LibraryBuildCompleted);
			this.ruleControls.lastRuleRemovedEvent -= this.ruleControls_lastRuleRemovedEvent;
		}

		/// <summary>
		/// Handles clicks on a track row by column: 0 moves the track up, 1 moves it down and 4
		/// removes it. Clicks on the name or artist columns do nothing.
		/// </summary>
		private void trackBox_ColumnClick(object sender, SelteMex.ColumnEventArgs e)
		{
			int rowPos = e.Row;
			int colPos = e.Col;
			if (rowPos < 0)
			{
				return;
			}
			// The message rows shown when no tracks were found have one column and no track.
			else if (rowPos >= ruleTracks.Count)
			{
				return;
			}
			MagicRow row = (MagicRow)trackBox.Items[rowPos];
			// Column 2 is the track-name column (c4). Its Data is the name and its Tag1 is the
			// MsId passed in when DisplayOneTrack built the row.
			MagicCol col4 = (MagicCol)row.Cols[2];

			if (colPos == 0)
			{
				// The top row cannot move up, and the bottom row cannot move down (checked below).
				if (rowPos < 1)
				{
					return;
				}
				// For example, clicking up on row 3 moves that row to index 2 in trackBox, and the
				// two lines below make the same move in ruleTracks.
				trackBox.MoveItemUp(rowPos);
				// ruleTracks must stay index-aligned with the rows of trackBox, because clicks
				// report a row index that is used directly on ruleTracks. Every move or removal
				// therefore changes both lists in the same way.
				WelriRia.MSTrack aTrack = (WelriRia.MSTrack)ruleTracks[rowPos];
				ruleTracks.RemoveAt(rowPos);
				ruleTracks.Insert(rowPos-1, aTrack);
			}
			else if(colPos == 1)
			{
				// The last row cannot move further down.
				if (rowPos >= ruleTracks.Count-1)
				{
					return;
				}
				trackBox.MoveItemDown(rowPos);
				WelriRia.MSTrack aTrack = (WelriRia.MSTrack)ruleTracks[rowPos];
				ruleTracks.RemoveAt(rowPos);
				ruleTracks.Insert(rowPos + 1, aTrack);
			}
			else if (colPos == 4)
			{
				WelriRia.MSTrack aTrack = new WelriRia.MSTrack();
				// The removed track is remembered so that later searches send it as a
				// DoesNotInclude rule and it is not returned again.
				aTrack.MsId = (long)col4.Tag1;
				aTrack.Name = col4.Data;
				deletedTracks.Add(aTrack);
				ruleTracks.RemoveAt(rowPos);
				trackBox.RemoveItemAt(rowPos);
				// Create is only available while at least one track remains.
				if (ruleTracks.Count < 1)
				{
					createButton.Enabled = false;
				}
				string str = this.NumTracksReturnedString.Replace("**NUMBER**", ruleTracks.Count.ToString());
				numTracksReturnedLabel.Text = str;
				numTracksReturnedLabel.Visible = true;
			}
		}

		/// <summary>
		/// Creates the playlist in the player from ruleTracks, under the typed name or without one,
		/// and shows the result. When upload is checked, it then disables create, shows a wait
		/// message and starts the upload. Nothing happens while the list is empty.
		/// </summary>
		private void createButton_Click(object sender, EventArgs e)
		{
			if (ruleTracks.Count > 0)
			{
				bool created = false;
				// The name is captured before a successful create resets the text box, so the
				// upload below uses the name the playlist was created under.
				string str = playlistNameText.Text;
				// An empty name falls back to the controller's overload without a name.
				if (playlistNameText.Text == String.Empty)
				{
					// CreatePlaylist reports success as a bool, which only chooses the feedback
					// text.
					created = myController.CreatePlaylist(ruleTracks);
				}
				else
				{
					created = myController.CreatePlaylist(ruleTracks, playlistNameText.Text);

				}
				alertPB.Image = infoIcon;
				alertPB.Visible = true;
				if (created)
				{
					feedback.Text = playlistCreatedMessage;
					// After a successful create, a fresh timestamped name is prepared for the next
					// playlist.
					playlistNameText.Text = "SelteMex " + System.DateTime.Now.ToString("yyyy-MM-dd H:mm:ss");
				}
				else
				{
					feedback.Text = playlistNotCreatedMessage;
				}
				libraryInfoLabel.Visible = false;
				uploadCheckBox.Visible = false;
				feedback.Visible = true;
				messageTimer.Enabled = true;
				if (uploadCheckBox.Checked)
				{
					// DoEvents lets the created or not-created message paint, and the one-second
					// sleep keeps it on screen before it is replaced by the upload-wait text.
					Application.DoEvents();
					System.Threading.Thread.Sleep(1000);
					createButton.Enabled = false;
					alertPB.Image = infoIcon;
					alertPB.Visible = true;
					// The timer is stopped so the wait message is not cleared after 5 seconds.
					// myController_PlaylistUploaded restarts it and re-enables the create button.
					messageTimer.Enabled = false;
					feedback.Text = myDataMan.ResManager.GetString("Playlist_Upload_Wait", myDataMan.CurrentCulture);
					libraryInfoLabel.Visible = false;
					uploadCheckBox.Visible = false;
					feedback.Visible = true;
					WelriRia.MSPlaylist newPlaylist = new WelriRia.MSPlaylist();
					newPlaylist.Tracks = this.ruleTracks;
					newPlaylist.Name = str;
					// The upload result arrives in myController_PlaylistUploaded.
					myController.UploadPlaylist(new CommandClient(myController_PlaylistUploaded), newPlaylist);
				}
			}
		}

		private void myController_PlaylistUploaded(CommandStatus status)
		{
			// Only SUCCESS counts as uploaded. Every other status shows the error text.
			bool uploaded = (status == CommandStatus.SUCCESS);
			if(uploaded)
			{
				alertPB.Image = infoIcon;
				alertPB.Visible = true;
				feedback.Text = myDataMan.ResManager.GetString("PlayList_Uploaded", myDataMan.CurrentCulture);
			}
			else
			{
				alertPB.Image = infoIcon;
				alertPB.Visible = true;
				feedback.Text = myDataMan.ResManager.GetString("Playlist_Error_Message", myDataMan.CurrentCulture);
			}
			libraryInfoLabel.Visible = false;
			uploadCheckBox.Visible = false;
			feedback.Visible = true;
			messageTimer.Enabled = true;
			// Re-enables the create button that was disabled while the upload was running.
			createButton.Enabled = true;
		}

		/// <summary>
		/// Returns the window to its starting state: no tracks, no remembered deletions, create
		/// disabled, and the search button showing its first-search text again.
		/// </summary>
		private void clearPlaylistButton_Click(object sender, EventArgs e)
		{
			alertPB.Visible = false;
			feedback.Text = "";
			feedback.Visible = false;
			libraryInfoLabel.Visible = true;
			uploadCheckBox.Visible = true;
			trackBox.ClearAll();
			ruleTracks.Clear();
			// Deletions are forgotten as well, so tracks removed earlier can come back in a later
			// search.
			deletedTracks.Clear();
			createButton.Enabled = false;
			searchButton.Text = getTracksText;
			searchButton.Enabled = true;
			numTracksReturnedLabel.Visible = false;
		}

		private void PlayListBuilder_Deactivate(object sender, EventArgs e)
		{
			// ActiveForm is null only when no form of this application is active. The floating
			// rule dialogs are then hidden, but they stay open when focus moves to another window
			// of this application.
			Form tmpLocation = Form.ActiveForm;
			if (tmpLocation == null)
			{
				if (ruleDialog != null)
				{
					this.ruleDialog.Hide();
				}
				if (ruleControls.ContainsRuleDialog != null)
				{
					ruleControls.ContainsRuleDialog.Hide();
				}
			}
		}

		/// <summary>
		/// Clicking the help button has no effect.
		/// </summary>
		private void helpButton_Click(object sender, EventArgs e)
		{

		}

		/// <summary>
		/// Forwards resizing to the base form's handler.
		/// </summary>
		private void PlayListBuilder_Resize(object sender, EventArgs e)
		{
			BorderlessForm_Resize(sender, e);
		}

		private void textMaxTracks_KeyPress(object sender, KeyPressEventArgs e)
		{
			// Only digits and backspace (char 8) are accepted. Anything else is swallowed before
			// it reaches the box.
			if ((e.KeyChar < '0' || e.KeyChar > '9') && e.KeyChar != (char)Keys.Back)
			{
				e.Handled = true;
			}
		}

		/// <summary>
		/// Builds the progress text as the localized prefix, the client track count, the word for
		/// "of" and the player's file count. For example, 120 local tracks against 500 player files
		/// read as prefix + "120 of 500".
		/// </summary>
		private void myController_LibraryPopulationCountUpdated()
		{
			// When the player cannot be reached and reported no files, the word for unavailable
			// replaces the total count.
			if (!myDataMan.PlayerAvailable && myDataMan.PlayerLibraryFileCount == 0)
			{
				string playerAvail = myDataMan.ResManager.GetString("Unavailable", myDataMan.CurrentCulture);
				libraryInfoLabel.Text = myDataMan.ResManager.GetString("Library_Build_Progress", myDataMan.CurrentCulture) +
					myDataMan.ClientLibraryTrackCount + " " + myDataMan.ResManager.GetString("Of", myDataMan.CurrentCulture) + 
					" " + playerAvail;
			}
			else
			{
				libraryInfoLabel.Text = myDataMan.ResManager.GetString("Library_Build_Progress", myDataMan.CurrentCulture) +
					myDataMan.ClientLibraryTrackCount + " " + myDataMan.ResManager.GetString("Of", myDataMan.CurrentCulture) + " " 
					+ myDataMan.PlayerLibraryFileCount;
			}
		}

		/// <summary>
		/// Once the library is populated, the progress text is cleared and the community tags are
		/// requested again so the rule rows get the new tag names.
		/// </summary>
		private void myController_FinishedPopulatingLibrary()
		{
			libraryInfoLabel.Text = "";
			myController.GetLibraryCommunityTags(new CommandClientMSCommunityTagList(this.myController_LibraryCommunityTagsUpdated), 200);
		}

		/// <summary>
		/// Does the same as FinishedPopulatingLibrary when a library build completes.
		/// </summary>
		private void myController_LibraryBuildCompleted()
		{
			libraryInfoLabel.Text = "";
			myController.GetLibraryCommunityTags(new CommandClientMSCommunityTagList(this.myController_LibraryCommunityTagsUpdated), 200);
		}

		/// <summary>
		/// Passes the tag names to the rule rows. A null tag list is ignored, and so is a reply
		/// that comes before InitRules has created ruleControls.
		/// </summary>
		private void myController_LibraryCommunityTagsUpdated(CommandStatus status, ArrayList tags)
		{
			if (null != tags && null != ruleControls)
			{
				ArrayList temp = new ArrayList();
				for (int i = 0; i < tags.Count; i++)
				{
					WelriRia.MSCommunityTag tag = (WelriRia.MSCommunityTag)tags[i];
					string s = tag.Name;
					temp.Add(s);
				}
				ruleControls.updateCommunityTags(temp);
			}
		}

		private void messageTimer_Tick(object sender, EventArgs e)
		{
			// Restores the default status row once a message has been shown for the timer interval
			// (5 seconds).
			feedback.Text = "";
			feedback.Visible = false;
			libraryInfoLabel.Visible = true;
			uploadCheckBox.Visible = true;
			alertPB.Visible = false;
			messageTimer.Enabled = false;
		}

		private void labelMaxTrackCheckBox_Resize(object sender, EventArgs e)
		{
			// Runs whenever the translated label changes width, so the controls after it keep
			// their spacing.
			textMaxTracks.Left = labelMaxTrackCheckBox.Right + 4;
			// Chains the controls: the box sits 4 px right of the label, and the count label 8 px
			// right of the box.
			numTracksReturnedLabel.Left = textMaxTracks.Right + 8;
		}

		private void createButton_MouseEnter(object sender, EventArgs e)
		{
			// The tooltip is set on enter and cleared on leave, so it shows only while the pointer
			// is over the button.
			toolTip1.SetToolTip(createButton, createToolTip);
		}

		private void createButton_MouseLeave(object sender, EventArgs e)
		{
			toolTip1.SetToolTip(createButton, "");
		}

		/// <summary>
		/// Shows the rule area again after it was hidden for an existing playlist or after the last
		/// rule was removed.
		/// </summary>
		private void plusButton_Click(object sender, EventArgs e)
		{
			rulesPanel.Visible = true;
			toFindLbl.Visible = true;
		}

		/// <summary>
		/// Raised by the rule rows when the last rule is removed. With no tracks listed, the rule
		/// panel stays visible.
		/// </summary>
		private void ruleControls_lastRuleRemovedEvent(object sender, EventArgs e)
		{
			if (ruleTracks.Count > 0)
			{
				// With no rules left but tracks present, the window falls back to the track-only
				// layout.
				rulesPanel.Visible = false;
				toFindLbl.Visible = false;
			}
		}

		/// <summary>
		/// When the window is shown with tracks already present, for example those passed to the
		/// playlist constructor, it switches to the refine text and draws them. This is the point
		/// where those tracks first appear.
		/// </summary>
		private void PlayListBuilder_VisibleChanged(object sender, EventArgs e)
		{
			if (this.Visible)
			{
				if (ruleTracks.Count > 0)
				{
					searchButton.Text = refinePlaylistText;
					DisplayTracks();
				}
			}
		}
	}
}
