/*
 * Lets the user pick personal or community tags, shows them as a cloud sized by tag strength, and
 * lists tracks for a clicked tag so they can be reordered, pruned and saved, uploaded or exported
 * as a playlist named after the tag. InitControl must run first: it stores the data manager and
 * controller, hooks events and fills the tag-type combo, which loads the first tag set. Personal
 * tags and their tracks come back synchronously, while community tags and tracks come back through
 * controller callbacks that restore the controls. The tagTracks list always mirrors the rows of
 * trackBox, so every reorder or delete updates both. The feedback label and the library progress
 * label share one spot and are swapped, with a 5-second timer restoring the progress label after
 * each message.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Text;
using System.Windows.Forms;
using SelteMex;
using WelriRia;
using SelroTra;
using SQLiteNET;

namespace SelteMex
{
	/// <summary>
	/// Tag cloud form for building playlists from tags.
	/// </summary>
	public class TagCloud : BorderlessForm
	{
		
		#region Form Controls
		private System.Windows.Forms.Label		tagLabel1;
		private System.Windows.Forms.ComboBox	tagTypeCombo;
		private System.Windows.Forms.Panel		trackPanel;
		private MagicBox						trackBox;
		private System.Windows.Forms.Button		createButton;
		private System.Windows.Forms.Button		cancelButton;
		private System.ComponentModel.IContainer components;

		#endregion Form Controls

		// data members
		private ArrayList	tagTracks = null;
		private ArrayList	deletedTracks = null;
		private SelteMexController	myController = null;
		public	static SelroTraImpl	library;
		private System.Windows.Forms.Timer	messageTimer;
		private System.Windows.Forms.Label	feedback;

		// display
		private int trackWidth = 220;  // pixels

		// Icons and control graphics
		private Image waitBig = null;
		private Image upArrow = null;
		private Image downArrow = null;
		private Image deleteButton = null;
		private Image deleteOdd = null;
		private Image infoIcon = null;
		private System.Windows.Forms.PictureBox alertPB;
		private System.Windows.Forms.Label		tracksWithTagLabel;
		private System.Windows.Forms.Label		entireLibraryString;
		private stringHolder					tagHolder;
		private System.Windows.Forms.CheckBox	MaxTrackCheckBox;
		private System.Windows.Forms.TextBox	textMaxTracks;
		// max number of tracks to fetch
		private int		trackLimit = 16;
		/// <summary>
		/// Chooses which controller overload is used when fetching tracks: with trackLimit when
		/// true, unlimited when false. It starts true to match the designer's checked
		/// MaxTrackCheckBox, and trackLimit starts at 16 to match the text box's "16". Because that
		/// box has MaxLength 3, the limit can be at most 999.
		/// </summary>
		private bool	trackLimitSet = true;
		
		private DataManager			myDataMan = null;
		private SelteMexTitleBar	titleBar = null;
		private System.Windows.Forms.VScrollBar vScrollBar1;
		private waitingPanel tagWaitingPanel;
		private System.Windows.Forms.CheckBox uploadCheckBox;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.Label	libraryInfoLabel;

		// internationalisation strings
		private	string	noTracksFoundMessage = String.Empty;
		private	string	noTagsFoundMessage = String.Empty;
		private	string	OfflineNoTracksMessage = String.Empty;
		private	string	OfflineNoTagsMessage = String.Empty;
		private	string	NoTagsReasonUnknown = String.Empty;
		/// <summary>
		/// Text of the last clicked tag. It is used both as the playlist name and as the suffix of
		/// the "tracks with tag" label.
		/// </summary>
		private	string  currentTag = String.Empty;
		private	string	noPersonalTagsMessage = string.Empty;
		private string	createToolTip = string.Empty;
		// Tag type
		public enum TAGTYPE 
		{
			/// <summary>
			/// Only user and community are assigned in this class, by the combo handler; the value
			/// picks the fetch path in tagHolder_TagClicked.
			/// </summary>
			undefined	= -1,
			user			,
			userHot			,
			community		,
			communityHot	,
		}

		/// <summary>
		/// Stays undefined until the combo's first selection, which InitControl forces by setting
		/// SelectedIndex to 0.
		/// </summary>
		TAGTYPE		tagType = TAGTYPE.undefined;

		private	string	playlistCreatedMessage = string.Empty;
		private	string	playlistNotCreatedMessage = string.Empty;
		private string	showString = string.Empty;
		private string	tracksWithTagString = string.Empty;
		private string	fetchingTags = string.Empty;
		private string	fetchingTracks = string.Empty;
		private System.Windows.Forms.PictureBox bannerPictureBox;
		private System.Windows.Forms.Button exportButton;
		private string	playlistExportedMessage = string.Empty;
		private string	playlistNotExportedMessage = string.Empty;
		private string	myTags = string.Empty;
		private string	communityTags = string.Empty;

		private SQLiteNET.DataBase db = null;
		
		public TagCloud()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}

				// Removes the handlers this form added to the controller, so the controller no
				// longer holds delegates that call back into a disposed form.
				TurnOffEvents();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Must be called once before the form is shown, with a non-null controller, since
		/// TurnOnEvents subscribes to it straight away. InitLang must run before the combo is
		/// filled because the combo items are the localised strings it loads.
		/// </summary>
		public void	InitControl(DataManager data, SelteMexController controller)
		{
			myDataMan = data;

			myController = controller;

			// turn on event handling
			TurnOnEvents();

			// The list is created before the combo selection below, because that selection runs
			// GetUserTags, which clears it.
			tagTracks = new ArrayList();
			deletedTracks = new ArrayList();

			// set up language support
			InitLang();

			// initialise graphics resources
			LoadResources();
			
			// init transparent area on form and titlebar
			InitTransparentForm();

			// init the tag holder
			tagWaitingPanel.Height = tagHolder.Height;
			// The waiting panel is sized to cover the tag cloud plus its 17-pixel scroll bar. For
			// example, a holder width of 419 gives a panel width of 436, and the scroll bar is
			// placed flush at the holder's right edge.
			tagHolder.ScrollBarWidth = 17;
			tagWaitingPanel.Width = tagHolder.Width + tagHolder.ScrollBarWidth;
			tagWaitingPanel.Location = tagHolder.Location;
			vScrollBar1.Left = tagHolder.Right;
			vScrollBar1.Width = tagHolder.ScrollBarWidth;
			tagHolder.TagClicked +=new EventHandler(tagHolder_TagClicked);

			// Replaces the designer's placeholder items. Index 0 is personal tags and index 1 is
			// community tags, matching the branches in tagTypeCombo_SelectedIndexChanged.
			tagTypeCombo.Items.Clear();
			tagTypeCombo.Items.Add(myTags);
			tagTypeCombo.Items.Add(communityTags);
			// Clearing the items resets the selection, so this assignment raises
			// SelectedIndexChanged and loads the personal tag cloud during initialisation.
			tagTypeCombo.SelectedIndex = 0;
			tagTypeCombo.Location = new Point(tagLabel1.Right + 7, tagTypeCombo.Location.Y);
			entireLibraryString.Location = new Point(tagTypeCombo.Right + 7, entireLibraryString.Location.Y);

			// The label that follows the combo is repositioned first, because the localised combo
			// text can change the layout.
			tagWaitingPanel.InitControl(myDataMan, myController);

			bannerPictureBox.Visible	= false;

			exportButton.Visible = false;
		}

		private void TurnOnEvents()
		{
			// Each handler is subscribed once here and removed in TurnOffEvents. Calling
			// InitControl twice would subscribe each handler twice.
			myController.LibraryPopulationCountUpdated +=new LibraryPopulationCountUpdated(myController_LibraryPopulationCountUpdated);
			myController.FinishedPopulatingLibrary +=new FinishedPopulatingLibrary(myController_FinishedPopulatingLibrary);
			myController.LibraryBuildCompleted +=new LibraryBuildCompleted(myController_LibraryBuildCompleted);
			trackBox.ColumnClick+=new ColumnClickEventHandler(trackBox_ColumnClick);
		}

		private void TurnOffEvents()
		{
			// Unsubscribing with a new delegate works because delegates compare equal when they
			// have the same target and method.
			myController.LibraryPopulationCountUpdated -=new LibraryPopulationCountUpdated(myController_LibraryPopulationCountUpdated);
			myController.FinishedPopulatingLibrary -=new FinishedPopulatingLibrary(myController_FinishedPopulatingLibrary);
			myController.LibraryBuildCompleted -=new LibraryBuildCompleted(myController_LibraryBuildCompleted);
			trackBox.ColumnClick-=new ColumnClickEventHandler(trackBox_ColumnClick);
		}

		void InitTransparentForm()
		{
			// The title bar is 22 pixels high and spans the full form width. It shows the
			// localised title, which also becomes the form's Text.
			SetupForm();

			// add controls for framing the form
			titleBar = new SelteMexTitleBar();

			this.SuspendLayout();

			titleBar.BackColor = Color.Transparent;
			titleBar.Location = new System.Drawing.Point(0, 0);
			titleBar.Name = "TitleBar";
			titleBar.ShowMinimize = true;
			titleBar.Size = new System.Drawing.Size(this.Width, 22);
			this.Text = myDataMan.ResManager.GetString("TagCloud_Title", myDataMan.CurrentCulture);
			titleBar.TitleText = this.Text;

			this.Controls.Add(titleBar);
			this.ResumeLayout(false);
		}

		void InitLang()
		{
			// Any exception here stops the remaining assignments, leaving later controls with
			// their designer text, and is otherwise ignored.
			try
			{
				// cancel button
				this.cancelButton.Text				= myDataMan.ResManager.GetString("Cancel", myDataMan.CurrentCulture);
				this.noTracksFoundMessage			= myDataMan.ResManager.GetString("No_Tracks_Message", myDataMan.CurrentCulture);
				this.noTagsFoundMessage				= myDataMan.ResManager.GetString("No_Tags_Message", myDataMan.CurrentCulture);
				this.NoTagsReasonUnknown			= myDataMan.ResManager.GetString("No_Tags_Unknown_Reason", myDataMan.CurrentCulture);
				this.OfflineNoTracksMessage			= myDataMan.ResManager.GetString("Offline_No_Tracks_Message", myDataMan.CurrentCulture);
				this.OfflineNoTagsMessage			= myDataMan.ResManager.GetString("Offline_No_Tags_Message", myDataMan.CurrentCulture);
				this.playlistCreatedMessage			= myDataMan.ResManager.GetString("Playlist_Created_in_Player", myDataMan.CurrentCulture);
				this.playlistNotCreatedMessage		= myDataMan.ResManager.GetString("Playlist_Not_Created_in_Player", myDataMan.CurrentCulture);
				this.createButton.Text				= myDataMan.ResManager.GetString("PLAYLIST_CREATE_gen", myDataMan.CurrentCulture);
				showString							= myDataMan.ResManager.GetString("Menu_Show", myDataMan.CurrentCulture);
				tagLabel1.Text						= showString;
				entireLibraryString.Text			= myDataMan.ResManager.GetString("TagCloud_Library", myDataMan.CurrentCulture);
				tracksWithTagString					= myDataMan.ResManager.GetString("TagCloud_TracksWithTag", myDataMan.CurrentCulture);
				tracksWithTagLabel.Text				= tracksWithTagString;
				myTags								= myDataMan.ResManager.GetString("TagCloud_TagCombo1", myDataMan.CurrentCulture);
				communityTags						= myDataMan.ResManager.GetString("TagCloud_TagCombo2", myDataMan.CurrentCulture);
				fetchingTags						= myDataMan.ResManager.GetString("TagCloud_fetchingTags", myDataMan.CurrentCulture);
				fetchingTracks						= myDataMan.ResManager.GetString("TagCloud_fetchingTracks", myDataMan.CurrentCulture);
				playlistExportedMessage				= myDataMan.ResManager.GetString("TagCloud_Playlist_Exported", myDataMan.CurrentCulture);
				playlistNotExportedMessage			= myDataMan.ResManager.GetString("TagCloud_Playlist_Not_Exported", myDataMan.CurrentCulture);
				exportButton.Text					= myDataMan.ResManager.GetString("TagCloud_SendToPhone", myDataMan.CurrentCulture);
				MaxTrackCheckBox.Text				= myDataMan.ResManager.GetString("PLB_CHK_1", myDataMan.CurrentCulture);
				noPersonalTagsMessage				= myDataMan.ResManager.GetString("No_Personal_Tags_Message", myDataMan.CurrentCulture);
				uploadCheckBox.Text					= myDataMan.ResManager.GetString("Upload_This_Playlist", myDataMan.CurrentCulture);
				createToolTip						= myDataMan.ResManager.GetString("Create_PlayList_ToolTip", myDataMan.CurrentCulture);
				toolTip1.SetToolTip(createButton, createToolTip);
			}
			catch
			{}

		}

		void LoadResources()
		{	
			try
			{
				// Images are read from resources embedded in this assembly. If any load fails, a
				// message box shows the error and the images after it stay null.
				System.Reflection.Assembly thisAssembly = System.Reflection.Assembly.GetExecutingAssembly();
				// animation graphics
				waitBig		= Image.FromStream(thisAssembly.GetManifestResourceStream("SelteMex.UI_Layer.img.wait_large.gif"));
				
				// alert icons
				infoIcon	= Image.FromStream(thisAssembly.GetManifestResourceStream("SelteMex.UI_Layer.img.message_info.ico"));
				// infoIcon has to be loaded before it is assigned here; later handlers also
				// reassign it before showing a message.
				alertPB.Image = infoIcon;

				// track control graphicss
				upArrow		= Image.FromStream(thisAssembly.GetManifestResourceStream("SelteMex.UI_Layer.img.playlist_track_up.png"));
				downArrow	= Image.FromStream(thisAssembly.GetManifestResourceStream("SelteMex.UI_Layer.img.playlist_track_down.png"));
				deleteButton= Image.FromStream(thisAssembly.GetManifestResourceStream("SelteMex.UI_Layer.img.playlist_track_delete.png"));

				// App icon
				this.Icon = new Icon(thisAssembly.GetManifestResourceStream("SelteMex.UI_Layer.img.application_icon.ico"));
				
				// Banner				
				this.bannerPictureBox.Image = Image.FromStream(thisAssembly.GetManifestResourceStream("SelteMex.UI_Layer.img.bellevio_banner.png"));

			}
			catch (Exception e)
			{
				SelteMex.borderlessMessageBox.Show(myDataMan, e.Message);
			}
		}

		// library update function
		private void myController_FinishedPopulatingLibrary()
		{
			// Shows the completion message in place of the progress label, and the timer puts the
			// progress label back after 5 seconds.
			libraryInfoLabel.Text = "";
			feedback.Text = myDataMan.ResManager.GetString("Library_Complete_Title", myDataMan.CurrentCulture);
			libraryInfoLabel.Visible = false;
			alertPB.Visible = true;
			feedback.Visible = true;
			// The timer's interval is 5000 ms, and messageTimer_Tick disables it again, so each
			// message is cleared once.
			messageTimer.Enabled = true;

		}

		// library update function
		private void myController_LibraryBuildCompleted()
		{
			libraryInfoLabel.Text = "";
			feedback.Text = myDataMan.ResManager.GetString("Library_Complete_Title", myDataMan.CurrentCulture);
			libraryInfoLabel.Visible = false;
			alertPB.Visible = true;
			feedback.Visible = true;
			messageTimer.Enabled = true;
		}

		// event when track library database is updated
		private void myController_LibraryPopulationCountUpdated()
		{
			// When the player is unavailable and reports zero files, the total is replaced by the
			// localised "unavailable" text. Otherwise the text reads like "progress 120 of 500",
			// built from the client count and the player file count.
			if(myDataMan.PlayerAvailable == false && myDataMan.PlayerLibraryFileCount == 0)
			{
				string unavString = myDataMan.ResManager.GetString("Unavailable", myDataMan.CurrentCulture);
				libraryInfoLabel.Text = myDataMan.ResManager.GetString("Library_Build_Progress", myDataMan.CurrentCulture) + myDataMan.ClientLibraryTrackCount + " " + myDataMan.ResManager.GetString("Of", myDataMan.CurrentCulture)  + " " + unavString;
			}
			else
			{
				libraryInfoLabel.Text = myDataMan.ResManager.GetString("Library_Build_Progress", myDataMan.CurrentCulture) + myDataMan.ClientLibraryTrackCount + " " + myDataMan.ResManager.GetString("Of", myDataMan.CurrentCulture)  + " " + myDataMan.PlayerLibraryFileCount;
			}
		}

		private void DisplayTracks()
		{
			// Lays out six columns: up arrow at 0, down arrow at 16, title at 30, a spacer at
			// trackWidth+20 = 240, artist at 242 and delete at 408. These column indices are the
			// ones trackBox_ColumnClick checks: 0 is up, 1 is down and 5 is delete.
			trackBox.ScrollbarAlwaysVisible = true;
			if(trackBox.Count > 0)
			{
				trackBox.ClearAll();
			}
			trackBox.ItemHeight = 16;
			trackBox.NumColumns = 6;
			trackBox.ColLeft[0] = 0;
			trackBox.ColLeft[1] = 16;
			trackBox.ColLeft[2] = 30;
			trackBox.ColLeft[3] = trackWidth + 20;
			trackBox.ColLeft[4] = trackWidth + 20 + 2;
			trackBox.ColLeft[5] = 408;

			// Rows are added in tagTracks order, so row n always shows tagTracks[n]. The
			// column-click handler depends on that to edit the list.
			for(int n=0; n<tagTracks.Count; n++)
			{
				DisplayOneTrack(n);
			}
		}

		/// <summary>
		/// Fits space-separated text into widthInPixels by measuring with a Graphics from this
		/// form's handle. Whole words are kept while they fit, and each kept word is followed by a
		/// space, so "Hello World" that fits comes back as "Hello World ". When a word overflows,
		/// the text is cut to the width left after "..." and the ellipsis is appended.
		/// </summary>
		public string AdjustStringWidth(string inString, int widthInPixels, Font font)
		{
			StringBuilder outString = new StringBuilder();

			string[] strSplit = inString.Split(' ');
			StringBuilder tempString = new StringBuilder();
			Graphics g = Graphics.FromHwnd(this.Handle);
			SizeF tempSize;
			// outString holds the measured candidate text. tempString holds only the words already
			// known to fit, separated by single spaces with no trailing space.
			for(int n=0; n<strSplit.Length; n++)
			{
				outString.Append(strSplit[n]);
				tempSize = g.MeasureString(outString.ToString(), font);
				// ellipsisWidthFloat is the room left for text once "..." is reserved. For
				// example, a 210-pixel column and a 12-pixel ellipsis leave 198 pixels.
				if(tempSize.Width > widthInPixels)
				{
					SizeF ellipsisSize = g.MeasureString("...", font);
					float ellipsisWidthFloat = (float)widthInPixels - ellipsisSize.Width;
			
					// When the first word alone overflows, it is rebuilt one character at a time
					// until the width reaches the reserved room. The character that reaches it is
					// kept, and then "..." is added.
					if(n==0)
					{
						outString.Length = 0;
						string tempEd = strSplit[0];
						for(int o=0; o<tempEd.Length; o++)
						{
							outString.Append(tempEd[o]);
							tempSize = g.MeasureString(outString.ToString(), font);			
							if(tempSize.Width >= ellipsisWidthFloat)
							{								
								break;
							}
						}
						outString.Append("...");
						break;
					}
					else
					{
						// Restarts from the words that fitted. If the column is narrower than
						// "..." itself, those words are returned with no ellipsis.
						outString.Length = 0;
						outString.Append(tempString.ToString());
						if(ellipsisWidthFloat <= 0)
						{
							break;
						}
						// Characters of the overflowing word, including its leading space, are
						// added until the reserved width is reached, then "..." follows. For
						// example, "Love Me Tender" in a narrow column can become "Love Me Te...".
						string tempAdd = ' ' + strSplit[n];
						for (int p=0; p<tempAdd.Length; p++)
						{
							outString.Append(tempAdd[p]);
							tempSize = g.MeasureString(outString.ToString(), font);			
							if(tempSize.Width >= ellipsisWidthFloat)
							{								
								break;
							}
						}
						outString.Append("...");
						break;
					}
				}
				else
				{
					// Only fitting words reach tempString, joined by single spaces so it can be
					// restored if a later word overflows.
					if(n>0)
					{
						tempString.Append(' ');
					}
					tempString.Append(strSplit[n]);
					outString.Append(' ');
				}
			}
			// The Graphics object is disposed once, after the loop; break exits the loop rather
			// than the method, so this still runs.
			g.Dispose();
			return outString.ToString();
		}

		/// <summary>
		/// Builds one six-column row for tagTracks[index]. The title is fitted to 240-30 = 210
		/// pixels and the artist to 408-242 = 166 pixels; the full strings, and the track's MsId
		/// for the title, are also passed to the columns.
		/// </summary>
		private void DisplayOneTrack(int index)
		{
			MSTrack track = (MSTrack) tagTracks[index];

			// create a new row in the trackBox
			MagicRow row = new MagicRow();

			// move up
			MagicCol col1 = new MagicCol(MagicDataType.anImage, upArrow, "Move track up in playlist");
			// move down
			MagicCol col2 = new MagicCol(MagicDataType.anImage, downArrow, "Move track down in playlist");
			// delete row
			MagicCol col6 = new MagicCol(MagicDataType.anImage, deleteButton, "Remove track from playlist");

			string songName		= AdjustStringWidth(track.Name, trackBox.ColLeft[3] - trackBox.ColLeft[2], trackBox.Font);
			MagicCol col3		= new MagicCol(MagicDataType.aString, songName, track.Name,null,track.MsId);
			MagicCol col4		= new MagicCol(" ");
			MagicCol col5	= null;

			// A track with no artist still gets an empty artist column, so the delete button stays
			// at column index 5.
			if(track.Artist != null)
			{
				string artistString	= AdjustStringWidth(track.Artist.Name, trackBox.ColLeft[5] - trackBox.ColLeft[4], trackBox.Font);
				col5	= new MagicCol(MagicDataType.aString, artistString, track.Artist.Name);
			}
			else
			{
				col5 = new MagicCol(MagicDataType.aString);
			}

			// The order of these calls defines the column indices that trackBox_ColumnClick relies
			// on.
			row.AddCol(col1);
			row.AddCol(col2);
			row.AddCol(col3);
			row.AddCol(col4);
			row.AddCol(col5);
			row.AddCol(col6);

			trackBox.AddItem(row);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.tagLabel1 = new System.Windows.Forms.Label();
			this.tagTypeCombo = new System.Windows.Forms.ComboBox();
			this.entireLibraryString = new System.Windows.Forms.Label();
			this.tracksWithTagLabel = new System.Windows.Forms.Label();
			this.trackPanel = new System.Windows.Forms.Panel();
			this.trackBox = new MagicBox();
			this.createButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.tagHolder = new stringHolder();
			this.feedback = new System.Windows.Forms.Label();
			this.messageTimer = new System.Windows.Forms.Timer(this.components);
			this.alertPB = new System.Windows.Forms.PictureBox();
			this.MaxTrackCheckBox = new System.Windows.Forms.CheckBox();
			this.textMaxTracks = new System.Windows.Forms.TextBox();
			this.vScrollBar1 = new System.Windows.Forms.VScrollBar();
			this.tagWaitingPanel = new SelteMex.waitingPanel();
			this.uploadCheckBox = new System.Windows.Forms.CheckBox();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.libraryInfoLabel = new System.Windows.Forms.Label();
			this.bannerPictureBox = new System.Windows.Forms.PictureBox();
			this.exportButton = new System.Windows.Forms.Button();
			this.trackPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// tagLabel1
			// 
			this.tagLabel1.AutoSize = true;
			this.tagLabel1.BackColor = System.Drawing.Color.Transparent;
			this.tagLabel1.Location = new System.Drawing.Point(10, 37);
			this.tagLabel1.Name = "tagLabel1";
			this.tagLabel1.Size = new System.Drawing.Size(39, 16);
			this.tagLabel1.TabIndex = 0;
			this.tagLabel1.Text = "SHOW";
			this.tagLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// tagTypeCombo
			// 
			this.tagTypeCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.tagTypeCombo.Items.AddRange(new object[] {
															  "MY TAGS",
															  "COMMUNITY TAGS"});
			this.tagTypeCombo.Location = new System.Drawing.Point(56, 34);
			this.tagTypeCombo.Name = "tagTypeCombo";
			this.tagTypeCombo.Size = new System.Drawing.Size(135, 21);
			this.tagTypeCombo.TabIndex = 1;
			this.tagTypeCombo.SelectedIndexChanged += new System.EventHandler(this.tagTypeCombo_SelectedIndexChanged);
			// 
			// entireLibraryString
			// 
			this.entireLibraryString.AutoSize = true;
			this.entireLibraryString.BackColor = System.Drawing.Color.Transparent;
			this.entireLibraryString.Location = new System.Drawing.Point(192, 37);
			this.entireLibraryString.Name = "entireLibraryString";
			this.entireLibraryString.Size = new System.Drawing.Size(144, 16);
			this.entireLibraryString.TabIndex = 2;
			this.entireLibraryString.Text = "FOR MY ENTIRE LIBRARY";
			this.entireLibraryString.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// tracksWithTagLabel
			// 
			this.tracksWithTagLabel.AutoSize = true;
			this.tracksWithTagLabel.BackColor = System.Drawing.Color.Transparent;
			this.tracksWithTagLabel.Location = new System.Drawing.Point(10, 239);
			this.tracksWithTagLabel.Name = "tracksWithTagLabel";
			this.tracksWithTagLabel.Size = new System.Drawing.Size(111, 16);
			this.tracksWithTagLabel.TabIndex = 4;
			this.tracksWithTagLabel.Text = "TRACKS WITH TAG ";
			this.tracksWithTagLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// trackPanel
			// 
			this.trackPanel.BackColor = System.Drawing.Color.White;
			this.trackPanel.Controls.Add(this.trackBox);
			this.trackPanel.Location = new System.Drawing.Point(10, 261);
			this.trackPanel.Name = "trackPanel";
			this.trackPanel.Size = new System.Drawing.Size(436, 144);
			this.trackPanel.TabIndex = 20;
			// 
			// trackBox
			// 
			this.trackBox.BackColor = System.Drawing.Color.White;
			this.trackBox.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.trackBox.EvenColor = System.Drawing.Color.FromArgb(((System.Byte)(238)), ((System.Byte)(238)), ((System.Byte)(238)));
			this.trackBox.ItemHeight = 16;
			this.trackBox.Location = new System.Drawing.Point(0, 0);
			this.trackBox.Name = "trackBox";
			this.trackBox.NoPartial = true;
			this.trackBox.NumColumns = 1;
			this.trackBox.OddColor = System.Drawing.Color.White;
			this.trackBox.panelBackGroundImage = null;
			this.trackBox.panelColor = System.Drawing.Color.White;
			this.trackBox.ScrollbarAlwaysVisible = false;
			this.trackBox.SelectedColor = System.Drawing.Color.FromArgb(((System.Byte)(168)), ((System.Byte)(168)), ((System.Byte)(168)));
			this.trackBox.SelectedIndex = -1;
			this.trackBox.ShowSelection = true;
			this.trackBox.Size = new System.Drawing.Size(436, 144);
			this.trackBox.TabIndex = 0;
			// 
			// createButton
			// 
			this.createButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.createButton.BackColor = System.Drawing.Color.Transparent;
			this.createButton.Enabled = false;
			this.createButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.createButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.createButton.Location = new System.Drawing.Point(286, 462);
			this.createButton.Name = "createButton";
			this.createButton.Size = new System.Drawing.Size(91, 23);
			this.createButton.TabIndex = 35;
			this.createButton.Text = "Create playlist ....";
			this.createButton.Click += new System.EventHandler(this.createButton_Click);
			this.createButton.MouseEnter += new System.EventHandler(this.createButton_MouseEnter);
			this.createButton.MouseLeave += new System.EventHandler(this.createButton_MouseLeave);
			// 
			// cancelButton
			// 
			this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.cancelButton.BackColor = System.Drawing.Color.Transparent;
			this.cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cancelButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.cancelButton.Location = new System.Drawing.Point(382, 462);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(69, 23);
			this.cancelButton.TabIndex = 34;
			this.cancelButton.Text = "Can....";
			this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
			// 
			// tagHolder
			// 
			this.tagHolder.AutoScroll = true;
			this.tagHolder.BackColor = System.Drawing.Color.White;
			this.tagHolder.ClickColor = System.Drawing.Color.LightSteelBlue;
			this.tagHolder.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(0)));
			this.tagHolder.ForeColor = System.Drawing.Color.Black;
			this.tagHolder.Location = new System.Drawing.Point(10, 61);
			this.tagHolder.Name = "tagHolder";
			this.tagHolder.RolloverColor = System.Drawing.Color.Blue;
			this.tagHolder.RowHeight = 28;
			this.tagHolder.ScrollBarWidth = 20;
			this.tagHolder.Size = new System.Drawing.Size(419, 160);
			this.tagHolder.Spacing = 8;
			this.tagHolder.TabIndex = 36;
			// 
			// feedback
			// 
			this.feedback.BackColor = System.Drawing.Color.Transparent;
			this.feedback.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.feedback.Location = new System.Drawing.Point(34, 413);
			this.feedback.Name = "feedback";
			this.feedback.Size = new System.Drawing.Size(376, 24);
			this.feedback.TabIndex = 38;
			this.feedback.Visible = false;
			// 
			// messageTimer
			// 
			this.messageTimer.Interval = 5000;
			this.messageTimer.Tick += new System.EventHandler(this.messageTimer_Tick);
			// 
			// alertPB
			// 
			this.alertPB.BackColor = System.Drawing.Color.Transparent;
			this.alertPB.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.alertPB.Location = new System.Drawing.Point(11, 414);
			this.alertPB.Name = "alertPB";
			this.alertPB.Size = new System.Drawing.Size(16, 16);
			this.alertPB.TabIndex = 39;
			this.alertPB.TabStop = false;
			this.alertPB.Visible = false;
			// 
			// MaxTrackCheckBox
			// 
			this.MaxTrackCheckBox.BackColor = System.Drawing.Color.Transparent;
			this.MaxTrackCheckBox.Checked = true;
			this.MaxTrackCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
			this.MaxTrackCheckBox.Location = new System.Drawing.Point(272, 235);
			this.MaxTrackCheckBox.Name = "MaxTrackCheckBox";
			this.MaxTrackCheckBox.Size = new System.Drawing.Size(128, 24);
			this.MaxTrackCheckBox.TabIndex = 40;
			this.MaxTrackCheckBox.Text = "checkBox1";
			this.MaxTrackCheckBox.CheckedChanged += new System.EventHandler(this.MaxTrackCheckBox_CheckedChanged);
			// 
			// textMaxTracks
			// 
			this.textMaxTracks.Location = new System.Drawing.Point(400, 237);
			this.textMaxTracks.MaxLength = 3;
			this.textMaxTracks.Name = "textMaxTracks";
			this.textMaxTracks.Size = new System.Drawing.Size(24, 20);
			this.textMaxTracks.TabIndex = 41;
			this.textMaxTracks.Text = "16";
			this.textMaxTracks.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.textMaxTracks.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textMaxTracks_KeyPress);
			this.textMaxTracks.TextChanged += new System.EventHandler(this.textMaxTracks_TextChanged);
			// 
			// vScrollBar1
			// 
			this.vScrollBar1.Enabled = false;
			this.vScrollBar1.Location = new System.Drawing.Point(429, 61);
			this.vScrollBar1.Name = "vScrollBar1";
			this.vScrollBar1.Size = new System.Drawing.Size(17, 160);
			this.vScrollBar1.TabIndex = 42;
			// 
			// tagWaitingPanel
			// 
			this.tagWaitingPanel.BackColor = System.Drawing.Color.White;
			this.tagWaitingPanel.Location = new System.Drawing.Point(10, 61);
			this.tagWaitingPanel.Name = "tagWaitingPanel";
			this.tagWaitingPanel.Size = new System.Drawing.Size(436, 160);
			this.tagWaitingPanel.TabIndex = 43;
			this.tagWaitingPanel.Visible = false;
			// 
			// uploadCheckBox
			// 
			this.uploadCheckBox.BackColor = System.Drawing.Color.Transparent;
			this.uploadCheckBox.Checked = true;
			this.uploadCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
			this.uploadCheckBox.Location = new System.Drawing.Point(10, 436);
			this.uploadCheckBox.Name = "uploadCheckBox";
			this.uploadCheckBox.Size = new System.Drawing.Size(164, 23);
			this.uploadCheckBox.TabIndex = 44;
			this.uploadCheckBox.Text = "UPLOAD THIS PLAYLIST";
			// 
			// libraryInfoLabel
			// 
			this.libraryInfoLabel.BackColor = System.Drawing.Color.Transparent;
			this.libraryInfoLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.libraryInfoLabel.Location = new System.Drawing.Point(8, 414);
			this.libraryInfoLabel.Name = "libraryInfoLabel";
			this.libraryInfoLabel.Size = new System.Drawing.Size(376, 24);
			this.libraryInfoLabel.TabIndex = 45;
			this.libraryInfoLabel.Visible = false;
			// 
			// bannerPictureBox
			// 
			this.bannerPictureBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.bannerPictureBox.BackColor = System.Drawing.Color.Transparent;
			this.bannerPictureBox.Location = new System.Drawing.Point(5, 463);
			this.bannerPictureBox.Name = "bannerPictureBox";
			this.bannerPictureBox.Size = new System.Drawing.Size(190, 24);
			this.bannerPictureBox.TabIndex = 46;
			this.bannerPictureBox.TabStop = false;
			// 
			// exportButton
			// 
			this.exportButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.exportButton.BackColor = System.Drawing.Color.Transparent;
			this.exportButton.Enabled = false;
			this.exportButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.exportButton.Location = new System.Drawing.Point(201, 462);
			this.exportButton.Name = "exportButton";
			this.exportButton.Size = new System.Drawing.Size(79, 23);
			this.exportButton.TabIndex = 47;
			this.exportButton.Text = "EXPORT";
			this.exportButton.Click += new System.EventHandler(this.exportButton_Click);
			// 
			// TagCloud
			// 
			this.AutoScale = false;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.Silver;
			this.ClientSize = new System.Drawing.Size(456, 492);
			this.Controls.Add(this.exportButton);
			this.Controls.Add(this.bannerPictureBox);
			this.Controls.Add(this.libraryInfoLabel);
			this.Controls.Add(this.uploadCheckBox);
			this.Controls.Add(this.textMaxTracks);
			this.Controls.Add(this.tracksWithTagLabel);
			this.Controls.Add(this.MaxTrackCheckBox);
			this.Controls.Add(this.entireLibraryString);
			this.Controls.Add(this.tagLabel1);
			this.Controls.Add(this.tagWaitingPanel);
			this.Controls.Add(this.tagHolder);
			this.Controls.Add(this.alertPB);
			this.Controls.Add(this.feedback);
			this.Controls.Add(this.createButton);
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.trackPanel);
			this.Controls.Add(this.tagTypeCombo);
			this.Controls.Add(this.vScrollBar1);
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(0)));
			this.Name = "TagCloud";
			this.Text = "Tag Cloud";
			this.trackPanel.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		// change tags depending upon the selected tag type
		private void tagTypeCombo_SelectedIndexChanged(object sender, EventArgs e)
		{
			// The label is reset to its prefix because the previous tag's tracks are about to be
			// cleared.
			tracksWithTagLabel.Text = tracksWithTagString;
			if (tagTypeCombo.SelectedIndex == 0)
			{
				// Both branches force DropDownList so the combo cannot be typed into.
				if(tagTypeCombo.DropDownStyle != ComboBoxStyle.DropDownList)
				{
					tagTypeCombo.DropDownStyle = ComboBoxStyle.DropDownList;
				}
				
				tagType			= TAGTYPE.user;

				// Personal tags are fetched synchronously, so the combo is disabled only for the
				// duration of the call.
				tagTypeCombo.Enabled = false;
				GetUserTags();
				tagTypeCombo.Enabled = true;
			}
			else
			{
				if(tagTypeCombo.DropDownStyle != ComboBoxStyle.DropDownList)
				{
					tagTypeCombo.DropDownStyle = ComboBoxStyle.DropDownList;
				}
				tagType			= TAGTYPE.community;

				// The community fetch is asynchronous. The combo stays disabled and the waiting
				// panel stays visible until myController_LibraryCommunityTagsUpdated re-enables
				// and hides them.
				tagTypeCombo.Enabled		= false;
				tagHolder.ClearStrings();
				trackBox.ClearAll();
				createButton.Enabled = false;
				exportButton.Enabled = false;

				feedback.Text		= fetchingTags;
				libraryInfoLabel.Visible		= false;
				feedback.Visible	= true;
				alertPB.Visible = true;
				tagWaitingPanel.Visible = true;

				myController.GetLibraryCommunityTags(new CommandClientMSCommunityTagList(myController_LibraryCommunityTagsUpdated));
			}
		}

		/// <summary>
		/// Loads personal tags from the controller synchronously and rebuilds the cloud. The track
		/// list and both playlist buttons are reset, because the previous tag's tracks no longer
		/// apply.
		/// </summary>
		private void GetUserTags()
		{
			tagHolder.ClearStrings();
			trackBox.ClearAll();
			createButton.Enabled = false;
			exportButton.Enabled = false;

			feedback.Text		= fetchingTags;
			libraryInfoLabel.Visible		= false;
			feedback.Visible	= true;
			alertPB.Visible = true;
			tagWaitingPanel.Visible = true;

			// The progress label is hidden while the fetch message shows and is restored once the
			// call returns.
			System.Collections.ArrayList	tags = myController.GetLibraryPersonalTags();
			tagWaitingPanel.Visible = false;
			feedback.Text		= "";
			feedback.Visible	= false;
			alertPB.Visible = false;
			libraryInfoLabel.Visible		= true;

			tagTracks.Clear();
			tagHolder.ClearStrings();

			// An empty tag list shows the no-personal-tags message for 5 seconds; the loop below
			// then adds nothing.
			if(tags.Count < 1)
			{
				feedback.Text		= noPersonalTagsMessage;
				libraryInfoLabel.Visible		= false;
				feedback.Visible	= true;
				alertPB.Visible = true;
				messageTimer.Enabled = true;
			}
			for(int n=0; n<tags.Count; n++)
			{
				MSPersonalTag tag = (MSPersonalTag)tags[n];
				// Strength sets the display size: 0 small, 1 medium, 2 big, 3 veryBig, 4 extraBig,
				// and any other value big. The tag's MsId is passed as a string alongside the
				// name.
				switch(tag.Strength)
				{
					case 0:
						tagHolder.AddString(tag.Name, tag.MsId.ToString(), stringHolder.StringSize.small);
						break;
					case 1:
						tagHolder.AddString(tag.Name, tag.MsId.ToString(), stringHolder.StringSize.medium);
						break;
					case 2:
						tagHolder.AddString(tag.Name, tag.MsId.ToString(), stringHolder.StringSize.big);
						break;
					case 3:
						tagHolder.AddString(tag.Name, tag.MsId.ToString(), stringHolder.StringSize.veryBig);
						break;
					case 4:
						tagHolder.AddString(tag.Name, tag.MsId.ToString(), stringHolder.StringSize.extraBig);
						break;
					default:
						tagHolder.AddString(tag.Name, tag.MsId.ToString(), stringHolder.StringSize.big);
						break;
				}
			}
		}

		/// <summary>
		/// Does nothing when tagTracks is empty. Otherwise it creates the playlist from the tracks
		/// in their current displayed order, named after the clicked tag, and reports the result
		/// for 5 seconds unless an upload follows.
		/// </summary>
		private void createButton_Click(object sender, EventArgs e)
		{
			if(tagTracks.Count > 0)
			{
				// The upload below uses the same name, so the saved and uploaded playlists match.
				string pname	= currentTag;
				bool	result	= myController.CreatePlaylist(tagTracks, pname);
	
				alertPB.Image = infoIcon;
				alertPB.Visible = true;

				if(result)
				{
					feedback.Text = playlistCreatedMessage;
				}
				else
				{
					feedback.Text = playlistNotCreatedMessage;
				}
			
				libraryInfoLabel.Visible = false;
				feedback.Visible = true;
				messageTimer.Enabled = true;

				if(uploadCheckBox.Checked == true)
				{
					// The event pump lets the result message paint, and the one-second pause keeps
					// it visible before the upload wait message replaces it.
					Application.DoEvents();
					System.Threading.Thread.Sleep(1000);
					createButton.Enabled		= false;
					exportButton.Enabled		= false;
					
					alertPB.Image = infoIcon;
					alertPB.Visible = true;
					
					// The timer is stopped so the wait message stays until
					// myController_PlaylistUploaded reports the result.
					messageTimer.Enabled = false;
					feedback.Text = myDataMan.ResManager.GetString("Playlist_Upload_Wait", myDataMan.CurrentCulture);
					libraryInfoLabel.Visible = false;
					feedback.Visible = true;

					// Both buttons stay disabled until the upload callback re-enables them, which
					// keeps a second upload from starting meanwhile.
					MSPlaylist uploadPlaylist = new MSPlaylist();
					uploadPlaylist.Tracks = tagTracks;
					uploadPlaylist.Name = pname;
					myController.UploadPlaylist( new CommandClient(myController_PlaylistUploaded), uploadPlaylist );
				}
			}
		}

		/// <summary>
		/// Callback for the upload started in createButton_Click. Only SUCCESS counts as uploaded;
		/// every other status shows the error message.
		/// </summary>
		private void myController_PlaylistUploaded(CommandStatus status)
		{
			bool playlistUploaded = (status == CommandStatus.SUCCESS);

			if (playlistUploaded)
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

			libraryInfoLabel.Visible	= false;
			feedback.Visible			= true;
			messageTimer.Enabled		= true;

			// This is the only place that re-enables the buttons after an upload.
			createButton.Enabled		= true;
			exportButton.Enabled		= true;
		}

		/// <summary>
		/// The track rows are cleared before the form closes.
		/// </summary>
		private void cancelButton_Click(object sender, EventArgs e)
		{
			trackBox.ClearAll();
			this.Close();
		}

		/// <summary>
		/// Ends every timed message: it clears and hides the feedback, shows the progress label
		/// again and stops itself so it fires once per message.
		/// </summary>
		private void messageTimer_Tick(object sender, EventArgs e)
		{
			feedback.Text		= "";
			feedback.Visible	= false;
			alertPB.Visible		= false;
			messageTimer.Enabled = false;
			libraryInfoLabel.Visible = true;
		}

		/// <summary>
		/// Fetches tracks for the clicked tag. The sender is the tag's label, and its Text is the
		/// tag name that is used for the fetch and as the playlist name.
		/// </summary>
		private void tagHolder_TagClicked(object sender, EventArgs e)
		{
			string text = ((TightLabel2)sender).Text;
			currentTag = text;
			
			trackBox.ClearAll();
			createButton.Enabled = false;
			exportButton.Enabled = false;
			tracksWithTagLabel.Text = tracksWithTagString;

			feedback.Text		= fetchingTracks;
			libraryInfoLabel.Visible		= false;
			feedback.Visible	= true;
			alertPB.Visible = true;

			// The event pump paints the "fetching" message before the wait animation starts and
			// before the personal path blocks in the controller call.
			Application.DoEvents();
			trackBox.ShowAnimation(waitBig);
			// The cloud is disabled so no second tag can be clicked mid-fetch. The personal path
			// re-enables it below; the community path re-enables it in
			// myController_LibraryCommunityTagTracksUpdated.
			tagHolder.Enabled = false;

			// Start analysis
			if(tagType == TAGTYPE.user)
			{
				ArrayList trackResults		= null;

				tagTracks.Clear();
				
				// now analysed, display tags
				if(trackLimitSet)
				{
					// With the limit set, at most trackLimit tracks are requested, for example 16
					// by default.
					trackResults = myController.GetLibraryTracksForPersonalTag(text, trackLimit);
				}
				else
				{
					trackResults = myController.GetLibraryTracksForPersonalTag(text);
				}
				
				// tagTracks was cleared first, so after AddRange it holds only this tag's results.
				tagHolder.Enabled = true;
				tagTracks.AddRange(trackResults);

				trackBox.StopAnimation();
				feedback.Text		= "";
				feedback.Visible	= false;
				alertPB.Visible = false;
				libraryInfoLabel.Visible		= true;

				// The playlist buttons are enabled only when at least one track came back.
				if(tagTracks.Count > 0)
				{
					createButton.Enabled = true;				
					exportButton.Enabled = true;
			
					DisplayTracks();

					// current tag
					tracksWithTagLabel.Text = tracksWithTagString + currentTag;
				}
				else
				{
					// display error in trackBox
					trackBox.ClearAll();

					// With no tracks, the box switches to a single column, so its rows are message
					// lines rather than tracks. The column-click handler ignores them because
					// their indices are not below tagTracks.Count, which is 0.
					trackBox.ItemHeight	= 16;
					trackBox.NumColumns	= 1;
					

					Font tempFont = new Font("Microsoft Sans Serif", 10);

					int columnWidth = trackBox.Width;
					// The message is split into lines that fit the box's width in a 10-point font,
					// and each line becomes one italic row.
					ArrayList displayStrings = WrapString(trackBox, noTracksFoundMessage, columnWidth, tempFont);

					// Wrap the strings here
					
					for(int n=0; n<displayStrings.Count; n++)
					{
						MagicRow row	= new MagicRow();

						MagicCol col	= null;
		
						col = new MagicCol(MagicDataType.italicisedString, (string)displayStrings[n]);
						col.MControl.Font		= tempFont;
					
						row.AddCol(col);
				
						trackBox.AddItem(row);
					}
				}
			}
			else if(tagType == TAGTYPE.community)
			{
				// The result arrives in myController_LibraryCommunityTagTracksUpdated, which stops
				// the animation and fills the list.
				if(trackLimitSet)
				{
					myController.GetLibraryTracksForCommunityTag(new CommandClientMSTrackList(myController_LibraryCommunityTagTracksUpdated), text, trackLimit);
				}
				else
				{
					myController.GetLibraryTracksForCommunityTag(new CommandClientMSTrackList(myController_LibraryCommunityTagTracksUpdated), text);
				}
			}
		}

		/// <summary>
		/// Unchecking the box removes the limit and disables the text box. Checking it restores the
		/// limit from the text, keeping the previous value if the text does not parse, for example
		/// when it is empty.
		/// </summary>
		private void MaxTrackCheckBox_CheckedChanged(object sender, System.EventArgs e)
		{
			// if the box is checked, enable the text box
			if(MaxTrackCheckBox.Checked == false)
			{
				trackLimitSet				= false;
				textMaxTracks.Enabled		= false;
			}
			else
			{
				textMaxTracks.Enabled		= true;
				trackLimitSet = true;

				// trackLimit keeps its old value whenever Int32.Parse throws.
				int oldValue = trackLimit;
				try
				{
					trackLimit = Int32.Parse(textMaxTracks.Text);
				}
				catch(Exception ex)
				{
					trackLimit = oldValue;
				}
			}
		}

		/// <summary>
		/// Only the character codes 48 to 57, which are the digits 0 to 9, and backspace are let
		/// through; other keys are marked handled so the text box ignores them.
		/// </summary>
		private void textMaxTracks_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// ignore the key if it is neither a digit nor backspace
			if(e.KeyChar < 48 || e.KeyChar > 57) // assume ASCII, and 48 -57 -> 0-9
			{
				// Keys.Back is the backspace key, whose character code is 8.
				if( e.KeyChar!= (char)Keys.Back)
				{
					e.Handled = true;
				}
			}
		}

		/// <summary>
		/// Handles text that bypasses KeyPress, such as pasted text. If the last character is not
		/// numeric, that character is removed. When the limit is enabled, the text is then parsed
		/// into trackLimit.
		/// </summary>
		private void textMaxTracks_TextChanged(object sender, System.EventArgs e)
		{
			string textStr = textMaxTracks.Text;
			if(textStr.Length > 0)
			{
				// Char.IsNumber accepts other Unicode numerals as well as 0 to 9. Those pass this
				// check but make the parse below fail.
				char lastCharacter = textStr[textStr.Length -1];
				// if the last character is not a number, reset the string
				if(!Char.IsNumber(lastCharacter))
				{
					// A single non-numeric character leaves the box empty. Setting Text raises
					// this handler again with the trimmed string.
					if(textStr.Length < 2)
					{
						textMaxTracks.Text = "";
					}
					else
					{
						textMaxTracks.Text = textStr.Substring(0, textStr.Length -1);
					}
				}
			}

			// With the limit off, the text may stay empty or invalid, and trackLimit is left
			// unchanged.
			if(MaxTrackCheckBox.Checked == false)
			{
				return;
			}

			// An empty or unparsable text puts the previous limit back into the box. For example,
			// deleting "16" restores "16".
			int oldValue = trackLimit;
			try
			{
				trackLimit = Int32.Parse(textMaxTracks.Text);
			}
			catch(Exception ex)
			{
				trackLimit = oldValue;				
				// Writing the old value back raises TextChanged again; that nested call parses
				// successfully.
				textMaxTracks.Text = trackLimit.ToString();
			}
		}

		/// <summary>
		/// Callback for the community tag request started from the combo. It re-enables the combo,
		/// hides the waiting panel and rebuilds the cloud from scratch.
		/// </summary>
		private void myController_LibraryCommunityTagsUpdated(CommandStatus status, System.Collections.ArrayList tags)
		{
			// Every status except NETWORK_ERROR is treated as a service-side reason. That decides
			// which message is shown when no tags arrive.
			bool reasonIsMSError = (status != CommandStatus.NETWORK_ERROR);

			tagTypeCombo.Enabled = true;
			feedback.Text		= "";
			feedback.Visible	= false;
			alertPB.Visible = false;
			libraryInfoLabel.Visible		= true;

			tagWaitingPanel.Visible = false;

			tagHolder.ClearStrings();
			trackBox.ClearAll();
			createButton.Enabled = false;
			exportButton.Enabled = false;

			// A non-null but empty list simply leaves the cloud empty with no message. Only a null
			// list reports a failure.
			if(tags != null)
			{
				for(int n=0; n<tags.Count; n++)
				{
					MSCommunityTag tag = (MSCommunityTag)tags[n];
					switch(tag.Strength)
					{
						case 0:
							tagHolder.AddString(tag.Name, tag.MsId.ToString(), stringHolder.StringSize.small);
							break;
						case 1:
							tagHolder.AddString(tag.Name, tag.MsId.ToString(), stringHolder.StringSize.medium);
							break;
						case 2:
							tagHolder.AddString(tag.Name, tag.MsId.ToString(), stringHolder.StringSize.big);
							break;
						case 3:
							tagHolder.AddString(tag.Name, tag.MsId.ToString(), stringHolder.StringSize.veryBig);
							break;
						case 4:
							tagHolder.AddString(tag.Name, tag.MsId.ToString(), stringHolder.StringSize.extraBig);
							break;
						default:
							tagHolder.AddString(tag.Name, tag.MsId.ToString(), stringHolder.StringSize.big);
							break;
					}
				}
			}
			else
			{
				alertPB.Visible = true;

				// A network error shows the offline message; any other status shows the
				// unknown-reason message, for 5 seconds.
				if (!reasonIsMSError)
				{
					feedback.Text		= OfflineNoTagsMessage;
				}
				else
				{
					feedback.Text		= NoTagsReasonUnknown;
				}
				libraryInfoLabel.Visible		= false;
				feedback.Visible	= true;
				messageTimer.Enabled = true;
			}
		}

		/// <summary>
		/// Callback for the community track request started in tagHolder_TagClicked. It re-enables
		/// the cloud, stops the animation and replaces tagTracks with the results.
		/// </summary>
		private void myController_LibraryCommunityTagTracksUpdated(CommandStatus status, System.Collections.ArrayList tracks)
		{
			bool reasonIsMSError = (status != CommandStatus.NETWORK_ERROR);

			tagHolder.Enabled = true;
			feedback.Text		= "";
			feedback.Visible	= false;
			alertPB.Visible = false;
			libraryInfoLabel.Visible		= true;

			// Clearing before AddRange keeps the list equal to exactly this tag's tracks, in the
			// order they arrived.
			tagTracks.Clear();
			tagTracks.AddRange(tracks);

			trackBox.StopAnimation();

			// With tracks, the rows are built and the label gets the tag name. With none, a
			// wrapped message fills the box.
			if(tagTracks.Count > 0)
			{
				createButton.Enabled = true;
				exportButton.Enabled = true;
			
				DisplayTracks();

				// current tag
				tracksWithTagLabel.Text = tracksWithTagString + currentTag;
			}
			else
			{
				// display error in trackBox
				trackBox.ClearAll();
				createButton.Enabled = false;
				exportButton.Enabled = false;
				trackBox.ItemHeight	= 16;
				trackBox.NumColumns	= 1;

				string displayMsg = string.Empty;
				// The "no tracks" message is shown for every status except NETWORK_ERROR, which
				// shows the offline message.
				if (reasonIsMSError)
				{
					displayMsg = noTracksFoundMessage;
				}
				else
				{
					displayMsg = OfflineNoTracksMessage;
				}

				Font tempFont = new Font("Microsoft Sans Serif", 10);

				int columnWidth = trackBox.Width;
				// Each wrapped line becomes its own italic single-column row in a 10-point font.
				ArrayList displayStrings = WrapString(trackBox, displayMsg, columnWidth, tempFont);

				// Wrap the strings here
					
				for(int n=0; n<displayStrings.Count; n++)
				{
					MagicRow row	= new MagicRow();

					MagicCol col	= null;
		
					col = new MagicCol(MagicDataType.italicisedString, (string)displayStrings[n]);
					col.MControl.Font		= tempFont;
					
					row.AddCol(col);
				
					trackBox.AddItem(row);
				}
			}
		}

		// event handler for magicbox column clicks
		private void trackBox_ColumnClick(object sender, ColumnEventArgs e)
		{
			// Row and column come from the clicked cell; column 0 moves the track up, column 1
			// moves it down and column 5 deletes it. Clicks on the title, spacer or artist columns
			// change nothing.
			int	row = e.Row;
			int col = e.Col;

			// start verification
			if(row < 0)
			{
				return;
			}
			// The index may be past the last track, for example on a message row shown when no
			// tracks were found. Those rows have a single column, so the Cols[2] lookup below must
			// not run for them.
			if(row >= tagTracks.Count)
			{
				return;
			}

			// Reaching this point means the row is a real track row built by DisplayOneTrack,
			// which always has at least three columns.
			MagicRow _selectedRow	= trackBox.Items[row];
			MagicCol _selectedColumn= _selectedRow.Cols[2];

			// col0 - up arrow
			if(col==0)
			{
				// first row cannot be moved up
				if(row < 1)
				{
					// Row 0 is already at the top.
					return;
				}
				// move row up
				trackBox.MoveItemUp(row);
	
				// move value in array from row to row-1
				MSTrack track = (MSTrack) tagTracks[row];
				// The list entry moves with the row so that tagTracks keeps the displayed order,
				// which is what create and export use. For example, clicking up on row 3 moves
				// that track to index 2.
				tagTracks.RemoveAt(row);
				tagTracks.Insert(row-1, track);
			}
			// col1 - down arrow
			else if(col==1)
			{
				// last row cannot be moved down
				if(row >= tagTracks.Count-1)
				{
					return;
				}
				// move row down
				trackBox.MoveItemDown(row);
	
				// move value in array from row to row+1
				MSTrack track = (MSTrack) tagTracks[row];
				// The check above stops the last row, at Count-1, from moving down; otherwise the
				// track moves to index row+1.
				tagTracks.RemoveAt(row);
				tagTracks.Insert(row+1, track);
			}
			// col5 - delete row
			else if(col==5)
			{
				// remove and delete row here
				tagTracks.RemoveAt(row);
				// The list and the box drop the same index, keeping row n equal to tagTracks[n].
				// Once the last track is gone, both playlist buttons are disabled.
				trackBox.RemoveItemAt(row);
				if(tagTracks.Count < 1)
				{
					createButton.Enabled		= false;
					exportButton.Enabled = false;
				}

			}
		}

		/// <summary>
		/// Writes the current track list, in displayed order and named after the tag, to the
		/// directory read from the PhonePath app setting. The result is reported for 5 seconds.
		/// Nothing happens when the list is empty.
		/// </summary>
		private void exportButton_Click(object sender, EventArgs e)
		{
			if(tagTracks.Count > 0)
			{
				string pname	= currentTag;
				// AppSettings returns null when the PhonePath key is absent; the value is passed
				// on to the controller unchanged.
				string pdir		= System.Configuration.ConfigurationSettings.AppSettings["PhonePath"];
				bool	result	= myController.CreateAndSendPlaylistToDir(tagTracks, pname, pdir);
	
				alertPB.Image = infoIcon;
				alertPB.Visible = true;

				if(result)
				{
					feedback.Text = playlistExportedMessage;
				}
				else
				{
					feedback.Text = playlistNotExportedMessage;
				}
			
				feedback.Visible = true;
				messageTimer.Enabled = true;
			}

		}

		/// <summary>
		/// The create button's tooltip is set on entry and cleared on leave, so it shows only while
		/// the pointer is over the button.
		/// </summary>
		private void createButton_MouseEnter(object sender, System.EventArgs e)
		{
			toolTip1.SetToolTip(createButton, createToolTip);
		}

		private void createButton_MouseLeave(object sender, System.EventArgs e)
		{
			toolTip1.SetToolTip(createButton, "");	
		}

		// new wrap function
		public static ArrayList WrapString(Control control, string stringToWrap, int colWidth, Font font)
		{
			// Greedily wraps space-separated text into lines no wider than colWidth, as measured
			// with the given control's Graphics and font. Each test string is the current line
			// plus " " plus the next word, so the measured width includes one leading space even
			// for the first word.
			ArrayList	outStringList = new ArrayList();

			string[]	splitArray = stringToWrap.Split(' ');

			StringBuilder stringConcat = new StringBuilder();

			Graphics graphics = control.CreateGraphics();

			try
			{
				for (int word=0 ; word < splitArray.Length ; ++word)
				{
					// For example, with a 100-pixel column, "No tracks found for this tag" adds
					// words to the line while the test string measures 100 or less, and starts a
					// new line with the first word that does not fit.
					string temp = stringConcat.ToString() + " " + splitArray[word];

					SizeF stringSize = graphics.MeasureString (temp, font);

					// A line that fits joins the word with a single space, except when the line is
					// still empty.
					if (stringSize.Width <= colWidth)
					{
						if (stringConcat.Length > 0)
						{
							stringConcat.Append(" ");
						}
						stringConcat.Append(splitArray [word]);
					}
					else
					{
						// The current line is emitted and the word starts the next one. A single
						// word wider than the column ends up alone on its line, and if the first
						// word is that wide, an empty string is emitted before it.
						outStringList.Add(stringConcat.ToString());
						stringConcat.Length = 0;
						stringConcat.Append(splitArray[word]);
					}
				}

				// The last partial line is emitted here. An empty input yields one empty split
				// entry, which produces no lines.
				if (stringConcat.Length > 0)
				{
					outStringList.Add(stringConcat.ToString());
				}
			}
			finally
			{
				// The finally block disposes the Graphics even when measuring throws.
				if (graphics != null)
				{
					((IDisposable)graphics).Dispose();
				}
			}

			return outStringList;
		}
		
	}
}
