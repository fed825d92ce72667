/*
 * Shows a two-pane community window: a contacts-and-influences list on top and a fixed set of five
 * co-listener slots below, divided by a splitter, under a floating title bar and above a bottom
 * strip used as a drag handle for vertical resizing. InitControl must run with the data manager
 * and controller before the form loads, because Load reads the saved height and split position
 * from the data manager and the controller's update events are wired there. Controller events
 * rebuild the top list by merging, sorting and moving offline users to the end, then patch the
 * shrink panel row by row. contactPanelPreferredHeight carries the user's chosen split across
 * programmatic splitter moves and is persisted on closing, together with height, location and both
 * panes' display states.
 */
namespace SelteMex
{
	using System;
	using System.Collections;
	using System.Drawing;
	using System.Reflection;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.IO;
	using WelriRia;

	public class CommunityForm : BorderlessForm
	{

		/// <summary>
		/// Drag handle inside the bottom strip; its MouseDown handler runs a polling loop that
		/// resizes the form while the left button is held.
		/// </summary>
		private Panel resizePanel;
		/// <summary>
		/// Contacts-pane height the user last chose with the splitter; getPanelMax caps the pane by
		/// it. Every programmatic write to SplitPosition saves and restores it, because the
		/// SplitterMoved handler would otherwise overwrite it with the programmatic position.
		/// </summary>
		private int contactPanelPreferredHeight = 160;
		private Panel communityPanel;
		private Panel listenersPanel;
		private Panel contactsPanel;
		private SelteMexTitleBar titleBar = null;
		private ScrollingShrinkPanel contactsScrollingShrinkPanel;
		private ScrollingShrinkPanel listenersScrollingShrinkPanel;
		/// <summary>
		/// Added to the shrink panels' content heights in every scroller-height calculation;
		/// nothing in this class changes it from 0, so as written it adds nothing.
		/// </summary>
		private int fudge = 0;
		private DataManager myDataMan = null;
		private SelteMexController myController = null;
		private Timer listenersTimer;
		/// <summary>
		/// Lower clamp for the form height during a drag resize; maxHeight below is the upper
		/// clamp, replaced in the constructor by a screen-derived value.
		/// </summary>
		private int minHeight = 114;
		/// <summary>
		/// Set once Load has restored the saved layout and requested data.
		/// </summary>
		protected bool initDone = false;
		/// <summary>
		/// initContactsDone and initInfluenceDone together decide whether a list update still has
		/// to apply the saved display state and initial status message.
		/// </summary>
		protected bool initInfluenceDone = false;
		protected bool initContactsDone = false;
		/// <summary>
		/// Set by the first listener update, after which later updates keep the panel expanded
		/// instead of restoring the saved state.
		/// </summary>
		protected bool initCoListenersDone = false;
		/// <summary>
		/// Localized strings filled by InitLang; they stay empty if a lookup fails.
		/// </summary>
		private string notCurrentlyAvailable = String.Empty;
		private string waitingForData = String.Empty;
		private string statusOffline = String.Empty;
		private int mouseY = 0;
		private Panel bannerAndResizePanel;
		private PictureBox bannerPictureBox;
		private Splitter splitter1;
		private System.ComponentModel.IContainer components;
		private HorizontalRule horizontalRule1;
		private HorizontalRule horizontalRule2;
		private HorizontalRule horizontalRule3;
		private HorizontalRule horizontalRule4;
		private HorizontalRule horizontalRule5;
		/// <summary>
		/// Path of a temporary PNG that LoadResources writes the default logo into.
		/// </summary>
		private string defaultImagePath = String.Empty;
		private int maxHeight = 600;

		public CommunityForm()
		{
			InitializeComponent();
			// Caps drag resizing at the system's maximum tracking height less 40 pixels, so the
			// form cannot be dragged taller than a window may be.
			maxHeight = SystemInformation.MaxWindowTrackSize.Height - 40;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
				// Detaches this form's handlers from the controller and the shrink panels; it
				// dereferences myController, so it expects InitControl to have run.
				TurnOffEvents();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.resizePanel = new System.Windows.Forms.Panel();
			this.communityPanel = new System.Windows.Forms.Panel();
			this.listenersPanel = new System.Windows.Forms.Panel();
			this.listenersScrollingShrinkPanel = new ScrollingShrinkPanel();
			this.splitter1 = new System.Windows.Forms.Splitter();
			this.contactsPanel = new System.Windows.Forms.Panel();
			this.contactsScrollingShrinkPanel = new ScrollingShrinkPanel();
			this.listenersTimer = new System.Windows.Forms.Timer(this.components);
			this.bannerAndResizePanel = new System.Windows.Forms.Panel();
			this.bannerPictureBox = new System.Windows.Forms.PictureBox();
			this.communityPanel.SuspendLayout();
			this.listenersPanel.SuspendLayout();
			this.contactsPanel.SuspendLayout();
			this.bannerAndResizePanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// resizePanel
			// 
			this.resizePanel.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right;
			this.resizePanel.BackColor = System.Drawing.Color.Transparent;
			this.resizePanel.Cursor = System.Windows.Forms.Cursors.SizeNS;
			this.resizePanel.Location = new System.Drawing.Point(2, 0);
			this.resizePanel.Name = "resizePanel";
			this.resizePanel.Size = new System.Drawing.Size(312, 16);
			this.resizePanel.TabIndex = 2;
			this.resizePanel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.resizePanel_MouseDown);
			// 
			// communityPanel
			// 
			this.communityPanel.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right;
			this.communityPanel.BackColor = System.Drawing.Color.Transparent;
			this.communityPanel.Controls.Add(this.listenersPanel);
			this.communityPanel.Controls.Add(this.splitter1);
			this.communityPanel.Controls.Add(this.contactsPanel);
			this.communityPanel.Location = new System.Drawing.Point(5, 24);
			this.communityPanel.Name = "communityPanel";
			this.communityPanel.Size = new System.Drawing.Size(302, 260);
			this.communityPanel.TabIndex = 3;
			// 
			// listenersPanel
			// 
			this.listenersPanel.BackColor = System.Drawing.Color.White;
			this.listenersPanel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.listenersPanel.Controls.Add(this.listenersScrollingShrinkPanel);
			this.listenersPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listenersPanel.Location = new System.Drawing.Point(0, 160);
			this.listenersPanel.Name = "listenersPanel";
			this.listenersPanel.Size = new System.Drawing.Size(302, 100);
			this.listenersPanel.TabIndex = 1;
			// 
			// listenersScrollingShrinkPanel
			// 
			this.listenersScrollingShrinkPanel.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right;
			this.listenersScrollingShrinkPanel.BackColor = System.Drawing.Color.White;
			this.listenersScrollingShrinkPanel.Location = new System.Drawing.Point(0, 0);
			this.listenersScrollingShrinkPanel.Name = "listenersScrollingShrinkPanel";
			this.listenersScrollingShrinkPanel.Size = new System.Drawing.Size(298, 18);
			this.listenersScrollingShrinkPanel.TabIndex = 0;
			this.listenersScrollingShrinkPanel.TargetHeight = 0;
			// 
			// splitter1
			// 
			this.splitter1.BackColor = System.Drawing.Color.LightSteelBlue;
			this.splitter1.Dock = System.Windows.Forms.DockStyle.Top;
			this.splitter1.Location = new System.Drawing.Point(0, 157);
			this.splitter1.MinExtra = 0;
			this.splitter1.MinSize = 0;
			this.splitter1.Name = "splitter1";
			this.splitter1.Size = new System.Drawing.Size(302, 3);
			this.splitter1.TabIndex = 2;
			this.splitter1.TabStop = false;
			this.splitter1.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.splitter1_SplitterMoved);
			// 
			// contactsPanel
			// 
			this.contactsPanel.BackColor = System.Drawing.Color.White;
			this.contactsPanel.Controls.Add(this.contactsScrollingShrinkPanel);
			this.contactsPanel.Dock = System.Windows.Forms.DockStyle.Top;
			this.contactsPanel.Location = new System.Drawing.Point(0, 0);
			this.contactsPanel.Name = "contactsPanel";
			this.contactsPanel.Size = new System.Drawing.Size(302, 157);
			this.contactsPanel.TabIndex = 0;
			// 
			// contactsScrollingShrinkPanel
			// 
			this.contactsScrollingShrinkPanel.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right;
			this.contactsScrollingShrinkPanel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.contactsScrollingShrinkPanel.Location = new System.Drawing.Point(0, 0);
			this.contactsScrollingShrinkPanel.Name = "contactsScrollingShrinkPanel";
			this.contactsScrollingShrinkPanel.Size = new System.Drawing.Size(302, 18);
			this.contactsScrollingShrinkPanel.TabIndex = 0;
			this.contactsScrollingShrinkPanel.TargetHeight = 0;
			// 
			// listenersTimer
			// 
			this.listenersTimer.Interval = 15000;
			this.listenersTimer.Tick += new System.EventHandler(this.listenersTimer_Tick);
			// 
			// bannerAndResizePanel
			// 
			this.bannerAndResizePanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.bannerAndResizePanel.BackColor = System.Drawing.Color.Transparent;
			this.bannerAndResizePanel.Controls.Add(this.bannerPictureBox);
			this.bannerAndResizePanel.Controls.Add(this.resizePanel);
			this.bannerAndResizePanel.Location = new System.Drawing.Point(0, 284);
			this.bannerAndResizePanel.Name = "bannerAndResizePanel";
			this.bannerAndResizePanel.Size = new System.Drawing.Size(316, 16);
			this.bannerAndResizePanel.TabIndex = 4;
			// 
			// bannerPictureBox
			// 
			this.bannerPictureBox.Location = new System.Drawing.Point(5, 3);
			this.bannerPictureBox.Name = "bannerPictureBox";
			this.bannerPictureBox.Size = new System.Drawing.Size(190, 24);
			this.bannerPictureBox.TabIndex = 3;
			this.bannerPictureBox.TabStop = false;
			// 
			// CommunityForm
			// 
			this.AutoScale = false;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(316, 300);
			this.Controls.Add(this.bannerAndResizePanel);
			this.Controls.Add(this.communityPanel);
			this.Font = new System.Drawing.Font("Arial", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(0)));
			this.Name = "CommunityForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "My Community";
			this.Resize += new System.EventHandler(this.CommunityForm_Resize);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.CommunityForm_Closing);
			this.Load += new System.EventHandler(this.CommunityForm_Load);
			this.communityPanel.ResumeLayout(false);
			this.listenersPanel.ResumeLayout(false);
			this.contactsPanel.ResumeLayout(false);
			this.bannerAndResizePanel.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		public void InitControl(DataManager data, SelteMexController controller)
		{
			// The data manager and controller must be stored first: InitLang reads resources
			// through myDataMan, and the shrink panels and TurnOnEvents use both.
			myDataMan = data;
			myController = controller;
			InitLang();
			LoadResources();
			// Creates titleBar, which the height calculation at the end of this method needs; it
			// runs after InitLang so the title bar picks up the localized Text.
			InitTransparentForm();
			communityPanel.Parent = this;
			contactsPanel.Parent = communityPanel;
			listenersPanel.Parent = communityPanel;
			contactsScrollingShrinkPanel.Parent = contactsPanel;
			listenersScrollingShrinkPanel.Parent = listenersPanel;
			// Both shrink panels need the data manager and controller before any contact can be
			// added to them.
			contactsScrollingShrinkPanel.ShrinkPanel.InitControl(myDataMan, myController);
			listenersScrollingShrinkPanel.ShrinkPanel.InitControl(myDataMan, myController);
			listenersScrollingShrinkPanel.ShrinkPanel.ShowAddButton = false;
			// Creates the five empty co-listener rows once; WhosListeningTracksUpdated and the
			// timer later only fill or clear these slots by index 0 to 4 and never add rows.
			for (int i = 0; i < 5; ++i ) 
			{
				try 
				{
					listenersScrollingShrinkPanel.ShrinkPanel.AddContact(null);
				}
				catch (Exception e)
				{
					MessageBox.Show("Community:Creating WhosListeningTracks contactPanels:exception: " + e.Message);
				}
			}

			TurnOnEvents();

			communityPanel.Height = this.Height - 40;


			contactsPanel.Height = 160;

			listenersPanel.Height = 97;


			// Layout assumes a 160-pixel contacts pane, a 3-pixel splitter and the listeners pane
			// starting at 163.
			splitter1.Location = new System.Drawing.Point(0, 160);
			int curPos;
			// Neither pane can be squeezed below 18 pixels; getPanelMax subtracts the same 18 plus
			// the 3-pixel splitter.
			splitter1.MinExtra = 18;
			splitter1.MinSize = 18;
			// set the position of the contacts communityPanel to give the preferred height
			curPos = contactPanelPreferredHeight; // save it and reset it because setting splitter position has side effects that we don't  want
			splitter1.SplitPosition = 160;
			contactPanelPreferredHeight = curPos;


			contactsPanel.Location = new System.Drawing.Point(0, 0);
			// 163 is the 160-pixel contacts pane plus the 3-pixel splitter.
			listenersPanel.Location = new System.Drawing.Point(0, 163);
			bannerPictureBox.Visible = false;

			// Fills the space between the title bar and the bottom strip, with a 2-pixel gap; for
			// example 300 - 22 - 16 - 2 = 260.
			communityPanel.Height = this.Height - titleBar.Height - bannerAndResizePanel.Height - 2;
			SetUpHorizontalBars();

		}

		/// <summary>
		/// Load labels from appropriate lang file.
		/// </summary>
		private void InitLang()
		{
			// Any failed lookup or resource load is swallowed, and the assignments after it are
			// skipped, leaving those strings empty and the banner without an image.
			try
			{
				this.Text = myDataMan.ResManager.GetString("Community_Title",myDataMan.CurrentCulture);
				this.notCurrentlyAvailable = myDataMan.ResManager.GetString("Not_Currently_Available",myDataMan.CurrentCulture);
				this.waitingForData = myDataMan.ResManager.GetString("Waiting_For_Information",myDataMan.CurrentCulture);
				this.statusOffline = myDataMan.ResManager.GetString("Stat_Offline",myDataMan.CurrentCulture);
				contactsScrollingShrinkPanel.ShrinkPanel.Title = myDataMan.ResManager.GetString("Contacts",myDataMan.CurrentCulture);
				contactsScrollingShrinkPanel.ShrinkPanel.NoContactsMessage = myDataMan.ResManager.GetString("no_contacts_message",myDataMan.CurrentCulture);
				listenersScrollingShrinkPanel.ShrinkPanel.Title = myDataMan.ResManager.GetString("WhosListening",myDataMan.CurrentCulture);
				listenersScrollingShrinkPanel.ShrinkPanel.NoContactsMessage = myDataMan.ResManager.GetString("no_listeners_message",myDataMan.CurrentCulture);
				

				bannerPictureBox.Image = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("SelteMex.UI_Layer.img.bellevio_banner.png"));

			}
			catch {}
		}

		/// <summary>
		/// Load images and icons.
		/// </summary>
		private void LoadResources()
		{
			try
			{
				// Failures here are ignored, leaving defaultImagePath empty or the form's icon
				// unchanged.
				Assembly thisAssembly = Assembly.GetExecutingAssembly();
				Image defaultImage = Image.FromStream(thisAssembly.GetManifestResourceStream("SelteMex.UI_Layer.img.main_logo.png"));
				// GetTempFileName creates a uniquely named empty file and returns its path; Save
				// then overwrites it with the logo.
				defaultImagePath = Path.GetTempFileName();
				defaultImage.Save(defaultImagePath, System.Drawing.Imaging.ImageFormat.Png);
				this.Icon = new Icon(thisAssembly.GetManifestResourceStream("SelteMex.UI_Layer.img.application_icon.ico"));
			}
			catch (Exception)
			{
			}
		
		}

		/// <summary>
		/// Set up title bar (title bar is really a floating panel) and form properties.
		/// </summary>
		private void InitTransparentForm()
		{
			// The title bar is a panel added as a control at the top of the form;
			// CommunityForm_Resize keeps its width equal to the form's.
			SetupForm();
			titleBar = new SelteMexTitleBar();
			SuspendLayout();
			titleBar.BackColor = Color.Transparent;
			titleBar.Location = new Point(0, 0);
			titleBar.Name = "TitleBar";
			titleBar.ShowMinimize = true;
			titleBar.Size = new System.Drawing.Size(this.Width, 22);
			titleBar.TitleText = this.Text;
			this.Controls.Add(titleBar);
			ResumeLayout(false);
		}

		/// <summary>
		/// Draws three one-pixel lines at y = 2, 6 and 10 inside the 16-pixel drag strip as a grip;
		/// CommunityForm_Resize re-syncs their widths with resizePanel.
		/// </summary>
		private void SetUpHorizontalBars()
		{
			resizePanel.SuspendLayout();
			horizontalRule1 = new HorizontalRule();
			horizontalRule1.Width = resizePanel.Width;
			horizontalRule1.Height = 1;
			horizontalRule1.Location = new System.Drawing.Point(0, 2);
			horizontalRule1.Inset = 4;
			horizontalRule1.Name = "horizontalRule1";
			horizontalRule1.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right);
			resizePanel.Controls.Add(horizontalRule1);

			horizontalRule2 = new HorizontalRule();
			horizontalRule2.Width = resizePanel.Width;
			horizontalRule2.Height = 1;
			horizontalRule2.Location = new System.Drawing.Point(0, 6);
			horizontalRule2.Inset = 4;
			horizontalRule2.Name = "horizontalRule2";
			horizontalRule2.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right);
			resizePanel.Controls.Add(horizontalRule2);

			horizontalRule3 = new HorizontalRule();
			horizontalRule3.Width = resizePanel.Width;
			horizontalRule3.Height = 1;
			horizontalRule3.Location = new System.Drawing.Point(0, 10);
			horizontalRule3.Inset = 4;
			horizontalRule3.Name = "horizontalRule3";
			horizontalRule3.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right);
			resizePanel.Controls.Add(horizontalRule3);
			resizePanel.ResumeLayout(false);
		}

		/// <summary>
		/// Must be paired with TurnOffEvents; calling it twice subscribes every handler twice, so
		/// each update would run twice.
		/// </summary>
		public void TurnOnEvents()
		{
			myController.ListenersUpdated += new ListenersUpdated(this.WhosListeningTracksUpdated);
			myController.ContactsUpdated += new ContactsUpdated(this.ContactsUpdated);
			myController.InfluencesUpdated += new InfluencesUpdated(this.InfluencesUpdated);
			myController.PlayerStateChange += new PlayerStateChange(myController_PlayerStateChange);
			myController.ReachedServerChange +=new ReachedServerChange(myController_ReachedServerChange);
			this.contactsScrollingShrinkPanel.ShrinkPanel.AddNodeEvent += new EventHandler(this.ShrinkPanel_AddNodeEvent);
			this.contactsScrollingShrinkPanel.ShrinkPanel.ShrinkDeleteContactEvent += new DeleteContactEventHandler(this.ShrinkPanel_ShrinkDeleteContactEvent);
			this.listenersScrollingShrinkPanel.ShrinkPanel.ShrinkChangeCoListenerToContact += new ChangeCoListenerToContactEventHandler(this.ShrinkPanel_ShrinkChangeCoListenerToContact);
			this.contactsScrollingShrinkPanel.ScrollPanelMaxSizeChanged += new EventHandler(this.contactsScrollingShrinkPanel_ScrollPanelMaxSizeChanged);
			this.listenersScrollingShrinkPanel.ScrollPanelMaxSizeChanged += new EventHandler(this.listenersScrollingShrinkPanel_ScrollPanelMaxSizeChanged);
		}
		/// <summary>
		/// List rebuilds call this first and TurnOnResizeEvents last, so splitter moves caused by
		/// rows changing size do not clamp the split or overwrite contactPanelPreferredHeight
		/// mid-update.
		/// </summary>
		public void TurnOffResizeEvents()
		{
			this.splitter1.SplitterMoved -= new SplitterEventHandler(this.splitter1_SplitterMoved);
		}
		public void TurnOnResizeEvents()
		{
			this.splitter1.SplitterMoved += new SplitterEventHandler(this.splitter1_SplitterMoved);
		}


		/// <summary>
		/// Removal with new delegate instances works because delegates compare equal when target
		/// and method match.
		/// </summary>
		public void TurnOffEvents()
		{
			myController.ListenersUpdated -= new ListenersUpdated(this.WhosListeningTracksUpdated);
			myController.ContactsUpdated -= new ContactsUpdated(this.ContactsUpdated);
			myController.InfluencesUpdated -= new InfluencesUpdated(this.InfluencesUpdated);
			myController.PlayerStateChange -= new PlayerStateChange(myController_PlayerStateChange);
			myController.ReachedServerChange -= new ReachedServerChange(myController_ReachedServerChange);
			this.contactsScrollingShrinkPanel.ShrinkPanel.AddNodeEvent -= new EventHandler(this.ShrinkPanel_AddNodeEvent);
			this.contactsScrollingShrinkPanel.ShrinkPanel.ShrinkDeleteContactEvent -= new DeleteContactEventHandler(this.ShrinkPanel_ShrinkDeleteContactEvent);
			this.listenersScrollingShrinkPanel.ShrinkPanel.ShrinkChangeCoListenerToContact -= new ChangeCoListenerToContactEventHandler(this.ShrinkPanel_ShrinkChangeCoListenerToContact);
			this.contactsScrollingShrinkPanel.ScrollPanelMaxSizeChanged -= new EventHandler(this.contactsScrollingShrinkPanel_ScrollPanelMaxSizeChanged);
			this.listenersScrollingShrinkPanel.ScrollPanelMaxSizeChanged -= new EventHandler(this.listenersScrollingShrinkPanel_ScrollPanelMaxSizeChanged);
		}

		/// <summary>
		/// The listeners pane shows the waiting message only while playing, since there is nothing
		/// to list otherwise; CommunityWindowStatus(true) is mirrored by
		/// CommunityWindowStatus(false) in CommunityForm_Closing.
		/// </summary>
		protected void RequestInitialData()
		{
			this.contactsScrollingShrinkPanel.ShrinkPanel.StatusMessage = this.waitingForData;
			if (myDataMan.PlayerState == PlayingState.PLAYING)
				listenersScrollingShrinkPanel.ShrinkPanel.StatusMessage = this.waitingForData;
			else
				listenersScrollingShrinkPanel.ShrinkPanel.StatusMessage = String.Empty;
			// request the info if needed
			myController.CommunityWindowStatus(true);
		}

		/// <summary>
		/// When the contacts content changes size, the splitter is moved to the capped pane height;
		/// if the pane already has that height, only the inner scroller is refitted.
		/// </summary>
		private void contactsScrollingShrinkPanel_ScrollPanelMaxSizeChanged(object sender, System.EventArgs e)
		{
			int contactScroller = getPanelMax();
			if (contactScroller != this.contactsPanel.Height)
			{
				int  curPos = this.contactPanelPreferredHeight; // save it and reset it because setting splitter position has side effects that we don't  want
				this.splitter1.SplitPosition = contactScroller;
				this.contactPanelPreferredHeight = curPos;
			}
			else
				this.RecalcContactsScrollerHeight();
		}

		/// <summary>
		/// Returns the smallest of three limits: the community panel less 18 pixels for the
		/// listeners pane and 3 for the splitter, the preferred height, and the contacts content
		/// height. For example, with a 260-pixel panel, preferred 160 and content 120: 239, then
		/// 160, then 120.
		/// </summary>
		private int getPanelMax()
		{
				int contactPanelMax = communityPanel.Height - 18 - 3;
				if (contactPanelMax > contactPanelPreferredHeight)
					contactPanelMax = contactPanelPreferredHeight;
				if (contactPanelMax > contactsScrollingShrinkPanel.ShrinkPanel.Height)
					contactPanelMax = contactsScrollingShrinkPanel.ShrinkPanel.Height;
				return contactPanelMax;
		}

		private void listenersScrollingShrinkPanel_ScrollPanelMaxSizeChanged(object sender, System.EventArgs e)
		{
			this.RecalcListenersScrollerHeight();
		}

		/// <summary>
		/// Opens the add dialog as a modal over this form, prefilled with the given nick, which is
		/// empty when started from the add button.
		/// </summary>
		private void ShowBuddyDialog(string nickOrEmail)
		{
			AddBuddyDialog addDialog = new AddBuddyDialog();
			addDialog.InitControl(myDataMan, myController);
			addDialog.nickText.Text = nickOrEmail;

			DialogResult result = addDialog.ShowDialog(this);
			if (result == DialogResult.OK)
			{
				MSUser user = null;
				// On OK with a user selected, the radio button decides whether the user is stored
				// as an influence or a contact.
				if (addDialog.User != null)
				{
					user = addDialog.User;
					if (addDialog.radAddAsInfluence.Checked)
						user.Type = MSUser.UserType.INFLUENCE;
					else
						user.Type = MSUser.UserType.CONTACT;
					
					ArrayList contacts = contactsScrollingShrinkPanel.ShrinkPanel.CommunityContacts;
					int contactLocation = IndexOfUser(contacts, user);
					// A new MsId is appended; an existing entry is replaced in place only when an
					// influence is being upgraded to a contact, and any other existing entry is
					// left as it was.
					if (contactLocation < 0)
					{
						contactsScrollingShrinkPanel.ShrinkPanel.AddContact(user);
					}
					else
					{
						MSUser oldUser = (MSUser) contacts[contactLocation];
						if (user.Type == WelriRia.MSUser.UserType.CONTACT && oldUser.Type == WelriRia.MSUser.UserType.INFLUENCE)
							contactsScrollingShrinkPanel.ShrinkPanel.UpdateContact(user, contactLocation);
					}

					// The controller is told in every OK case, even when the list already held the
					// user; the contact branch reads RequestMessage through a cast to MSContact,
					// so the dialog's User is expected to be an MSContact there.
					if (addDialog.radAddAsInfluence.Checked)
						myController.AddInfluence(user.MsId);
					else
						myController.AddContact(user.MsId, ((MSContact)user).RequestMessage);
				}
			}
		}

		private void ShrinkPanel_AddNodeEvent(object sender, System.EventArgs e)
		{
			ShowBuddyDialog(String.Empty);
		}

		private void ShrinkPanel_ShrinkChangeCoListenerToContact(object sender, CommunityContactEventArgs e)
		{
			ShowBuddyDialog(e.Nick);	
		}

		/// <summary>
		/// Only notifies the controller by type; users of any other type are ignored, and the row
		/// is not removed from the panel here.
		/// </summary>
		private void ShrinkPanel_ShrinkDeleteContactEvent(object sender, MSUser user)
		{
			if (user.Type == MSUser.UserType.CONTACT)
				myController.RemoveContact(user.MsId);
			else if (user.Type == MSUser.UserType.INFLUENCE)
				myController.RemoveInfluence(user.MsId);			
		}

		/// <summary>
		/// Rebuilds the top list after a contact change: new contacts from the data manager plus
		/// the panel's current non-contact entries, sorted, offline users last, then written onto
		/// the panel by position.
		/// </summary>
		private void ContactsUpdated()
		{
			ArrayList tempContactArray = new ArrayList();
			// Every ContactList entry is cast to MSContact.
			for (int i=0; i < myDataMan.ContactList.Count; ++i)
			{
				MSContact curContact = (MSContact) myDataMan.ContactList[i];
				tempContactArray.Add(curContact);
			}

			//Strip out all OFFLINE contacts.
			for (int i = tempContactArray.Count -1; i > -1; --i) 
			{
				MSContact curContact = (MSContact) tempContactArray[i];
				// Entries whose ContactStatus is REMOVED are dropped before merging.
				if (curContact.ContactStatus == MSContact.Status.REMOVED) 
				{
					tempContactArray.RemoveAt(i);
				}
			}

			ArrayList groupNotYetInList  = new ArrayList();
			ArrayList currentContacts = this.contactsScrollingShrinkPanel.ShrinkPanel.CommunityContacts;
			//Strip out Normal contacts
			//build a new list of general contacts that does not contain contacts that are in the group list
			for (int i = 0; i < currentContacts.Count;++i) 
			{
				groupNotYetInList.Add(currentContacts[i]);
			}

			// Keeps only the panel's non-contact entries, such as influences, so stale contacts
			// are replaced by the fresh list.
			for (int i = groupNotYetInList.Count -1; i > -1; --i) 
			{
				MSUser curGroupMember = (MSUser) groupNotYetInList[i];
				if (curGroupMember.Type == MSUser.UserType.CONTACT)
					groupNotYetInList.RemoveAt(i);
			}

			// Drops an entry whose MsId is already in the new contacts, so each MsId appears once
			// and the contact version wins.
			for (int i = groupNotYetInList.Count -1; i > -1; --i) 
			{
				MSUser content = (MSUser) groupNotYetInList[i];
				int position = IndexOfUser(tempContactArray, content);
				if (position > -1) 
				{
					groupNotYetInList.RemoveAt(i);
				}
			}

			tempContactArray.AddRange(groupNotYetInList);

			// call compare on members of array
			if (tempContactArray.Count > 1) 
			{
				IComparer sorter = new compareUsersClass();
				tempContactArray.Sort(sorter);
			}

			// Strip out offline contacts
			ArrayList tempOfflineContacts = new ArrayList();
			// Offline users are collected walking backwards, so tempOfflineContacts ends up in
			// reverse sorted order.
			for (int i = tempContactArray.Count-1; i > -1; --i) 
			{
				MSUser contact = (MSUser) tempContactArray[i];
				if (contact.Online == false) 
				{
					tempContactArray.RemoveAt(i);
					tempOfflineContacts.Add(contact);
				}
			}

			// Add offline contacts to end of array
			for (int i= tempOfflineContacts.Count-1; i > -1; --i) 
			{
				MSUser curContact = (MSUser) tempOfflineContacts[i];
				tempOfflineContacts.RemoveAt(i);
				tempContactArray.Add(curContact);
			}

			int oldListLength = currentContacts.Count;
			int newListLength = tempContactArray.Count;
			// A longer old list loses its trailing rows first, removed by MsId from the end; for
			// example old 5 and new 3 removes rows 4 and 3.
			if (oldListLength > newListLength) 
			{
				for (int i = oldListLength -1; i >= newListLength; --i ) 
				{
					MSUser removalContact = (MSUser) currentContacts[i];
					this.contactsScrollingShrinkPanel.ShrinkPanel.RemoveContact(removalContact.MsId);
				}
				// The list is fetched again after removals so oldListLength reflects what the
				// panel now holds.
				currentContacts = this.contactsScrollingShrinkPanel.ShrinkPanel.CommunityContacts;
				oldListLength = currentContacts.Count;
			}
			// Existing rows are overwritten by index and only rows past the old length are added,
			// so rows are reused instead of rebuilt.
			for (int i=0; i < newListLength; ++i) 
			{
				if (i < oldListLength) 
				{
					this.contactsScrollingShrinkPanel.ShrinkPanel.UpdateContact((MSUser) tempContactArray[i], i);
				} 
				else 
				{
					this.contactsScrollingShrinkPanel.ShrinkPanel.AddContact((MSUser) tempContactArray[i]);
				}

			}

			// The first update applies the offline status and the saved expanded or minimized
			// state; initContactsDone is set in both branches.
			if (initContactsDone == false && initInfluenceDone == false)
			{
				if (myDataMan.ReachedServer == false)
					this.contactsScrollingShrinkPanel.ShrinkPanel.StatusMessage = this.statusOffline;
				else
					this.contactsScrollingShrinkPanel.ShrinkPanel.StatusMessage = String.Empty;
				if (myDataMan.CommContactDisplayState == DisplayState.expanded)
					this.contactsScrollingShrinkPanel.ShrinkPanel.Expand();
				else
					this.contactsScrollingShrinkPanel.ShrinkPanel.Minimize();
				initContactsDone = true;
			}
			else
			{
				initContactsDone = true;
			}
		}

		/// <summary>
		/// Same merge as ContactsUpdated from the influence side, run with splitter events
		/// suspended.
		/// </summary>
		public void InfluencesUpdated()
		{
			this.TurnOffResizeEvents();

			ArrayList tempContactArray = new ArrayList();
			for (int i=0; i < myDataMan.InfluenceList.Count; ++i)
			{
				MSUser curContact = (MSUser) myDataMan.InfluenceList[i];
				tempContactArray.Add(curContact);
			}

			ArrayList groupNotYetInList  = new ArrayList();
			ArrayList currentContacts = this.contactsScrollingShrinkPanel.ShrinkPanel.CommunityContacts;
			for (int i = 0; i < currentContacts.Count;++i) 
			{
				groupNotYetInList.Add(currentContacts[i]);
			}

			// Keeps the panel's non-influence entries, which are replaced by the fresh influence
			// list.
			for (int i = groupNotYetInList.Count -1; i > -1; --i) 
			{
				MSUser curGroupMember = (MSUser) groupNotYetInList[i];
				if (curGroupMember.Type == MSUser.UserType.INFLUENCE)
					groupNotYetInList.RemoveAt(i);
			}

			// An influence whose MsId is also a contact in the panel is dropped, so the contact
			// row wins.
			for (int i = tempContactArray.Count -1; i > -1; --i) 
			{
				MSUser content = (MSUser) tempContactArray[i];
				int position = IndexOfUser(groupNotYetInList, content);
				if (position > -1) 
				{
					MSUser temp = (MSUser) groupNotYetInList[position];
					if (temp.Type == MSUser.UserType.CONTACT)
						tempContactArray.RemoveAt(i);
				}
			}

			tempContactArray.AddRange(groupNotYetInList);

			// call compare on members of array
			if (tempContactArray.Count > 1) 
			{
				IComparer sorter = new compareUsersClass();
				tempContactArray.Sort(sorter);
			}

			// Strip out offline contacts
			ArrayList tempOfflineContacts = new ArrayList();
			for (int i = tempContactArray.Count-1; i > -1; --i) 
			{
				MSUser contact = (MSUser) tempContactArray[i];
				if (contact.Online == false) 
				{
					tempContactArray.RemoveAt(i);
					tempOfflineContacts.Add(contact);
				}
			}

			// Add offline contacts to end of array
			for (int i= tempOfflineContacts.Count-1; i > -1; --i) 
			{
				MSUser curContact = (MSUser) tempOfflineContacts[i];
				tempOfflineContacts.RemoveAt(i);
				tempContactArray.Add(curContact);
			}

			int oldListLength = currentContacts.Count;
			int newListLength = tempContactArray.Count;
			if (oldListLength > newListLength) 
			{
				for (int i = oldListLength -1; i >= newListLength; --i ) 
				{
					MSUser removalContact = (MSUser) currentContacts[i];
					this.contactsScrollingShrinkPanel.ShrinkPanel.RemoveContact(removalContact.MsId);
				}
				currentContacts = this.contactsScrollingShrinkPanel.ShrinkPanel.CommunityContacts;
				oldListLength = currentContacts.Count;
			}
			for (int i=0; i < newListLength; ++i) 
			{
				if (i < oldListLength) 
				{
					this.contactsScrollingShrinkPanel.ShrinkPanel.UpdateContact((MSUser) tempContactArray[i], i);
				} 
				else 
				{
					this.contactsScrollingShrinkPanel.ShrinkPanel.AddContact((MSUser) tempContactArray[i]);
				}

			}
			// Runs the first-time status and display-state setup only while neither init flag is
			// set; otherwise it marks initInfluenceDone.
			if (initContactsDone == false && initInfluenceDone == false)
			{
				if (myDataMan.ReachedServer == false)
					this.contactsScrollingShrinkPanel.ShrinkPanel.StatusMessage = this.statusOffline;
				else
					this.contactsScrollingShrinkPanel.ShrinkPanel.StatusMessage = String.Empty;
				if (myDataMan.CommContactDisplayState == DisplayState.expanded)
					this.contactsScrollingShrinkPanel.ShrinkPanel.Expand();
				else
					this.contactsScrollingShrinkPanel.ShrinkPanel.Minimize();
				initContactsDone = true;
			}
			else
			{
				initInfluenceDone = true;
			}
			this.TurnOnResizeEvents();
		}

		/// <summary>
		/// Refreshes track data for influences already shown: each match on both MsId and Type is
		/// replaced and its tracks redrawn. Influences not in the panel are skipped, so no rows are
		/// added or removed.
		/// </summary>
		public void InfluencesTracksUpdated()
		{
			this.TurnOffResizeEvents();
			ArrayList tempContactArray = new ArrayList();
			for (int i=0; i < myDataMan.InfluenceList.Count; ++i)
			{
				MSUser curContact = (MSUser) myDataMan.InfluenceList[i];
				tempContactArray.Add(curContact);
			}
			
			for (int i = 0; i < tempContactArray.Count; ++i) 
			{
				MSUser user = (MSUser) tempContactArray[i];
				int position = IndexOfUserOfSameType(this.contactsScrollingShrinkPanel.ShrinkPanel.CommunityContacts, user);
				if (position >= 0) 
				{
					this.contactsScrollingShrinkPanel.ShrinkPanel.CommunityContacts[position] = user;
					try 
					{
						// A failure while redrawing one row's tracks is ignored so the remaining
						// rows still update.
						this.contactsScrollingShrinkPanel.ShrinkPanel.UpdateTracks(position);
					}
					catch (Exception)
					{

					}
				}
			}
			this.TurnOnResizeEvents();
		}

		/// <summary>
		/// Same as InfluencesTracksUpdated for contacts, but it matches rows by MsId alone,
		/// whatever their Type.
		/// </summary>
		public void ContactsTracksUpdated()
		{
			this.TurnOffResizeEvents();
			ArrayList tempContactArray = new ArrayList();
			for (int i=0; i < myDataMan.ContactList.Count; ++i)
			{
				MSContact curContact = (MSContact) myDataMan.ContactList[i];
				tempContactArray.Add(curContact);
			}
			
			for (int i = 0; i < tempContactArray.Count; ++i) 
			{
				MSContact contact = (MSContact) tempContactArray[i];
				int position = IndexOfUser(this.contactsScrollingShrinkPanel.ShrinkPanel.CommunityContacts, contact);
				if (position >= 0) 
				{
					this.contactsScrollingShrinkPanel.ShrinkPanel.CommunityContacts[position] = contact;
					try 
					{
						this.contactsScrollingShrinkPanel.ShrinkPanel.UpdateTracks(position);
					}
					catch (Exception)
					{

					}
				}
			}
			this.TurnOnResizeEvents();
		}

		/// <summary>
		/// Writes the first five listeners into the fixed slots created in InitControl and marks
		/// the rest empty; listeners beyond five are not shown.
		/// </summary>
		public void WhosListeningTracksUpdated()
		{
			this.TurnOffResizeEvents();
			if (myDataMan.ReachedServer == false)
				this.listenersScrollingShrinkPanel.ShrinkPanel.StatusMessage = this.statusOffline;
			else
				this.listenersScrollingShrinkPanel.ShrinkPanel.StatusMessage = String.Empty;
			// wlState records the panel's display state before the update.
			DisplayState wlState = this.listenersScrollingShrinkPanel.ShrinkPanel.DisplayState;
			ArrayList listeners = new ArrayList();
			for (int i = 0; i < myDataMan.ListeningList.Count; ++i)
			{
				MSUser listener = (MSUser) myDataMan.ListeningList[i];
				listeners.Add(listener);
			}
			for (int i = 0; i < listeners.Count; ++i) 
			{
				MSUser user = (MSUser) listeners[i];
				// An error on one slot is shown in a message box and the loop moves on to the next
				// slot.
				try
				{			
					if (i < 5)
					{
						listenersScrollingShrinkPanel.ShrinkPanel.UpdateContact(user, i);
						ContactPanel temp = (ContactPanel) this.listenersScrollingShrinkPanel.ShrinkPanel.ContactPanels[i];
						temp.IsEmpty = false;
					}
				}
				catch (Exception e)
				{
					MessageBox.Show("Community:WhosListeningTracksUpdated:exception: " + e.Message + " i = " + i + " listenersScrollingShrinkPanel.ShrinkPanel.ContactPanels.Count = " + this.listenersScrollingShrinkPanel.ShrinkPanel.ContactPanels.Count);
				}

			}
			for (int i = listeners.Count; i < 5; ++i) 
			{
				try 
				{
					listenersScrollingShrinkPanel.ShrinkPanel.UpdateContact(null, i);
					ContactPanel temp = (ContactPanel) this.listenersScrollingShrinkPanel.ShrinkPanel.ContactPanels[i];
					temp.IsEmpty = true;
				}
				catch (Exception e)
				{
					MessageBox.Show("Community:WhosListeningTracksUpdated (updating remaining panels to empty:exception: " + e.Message + " i = " + i + " listenersScrollingShrinkPanel.ShrinkPanel.ContactPanels.Count = " + this.listenersScrollingShrinkPanel.ShrinkPanel.ContactPanels.Count + " listeners.Count: " + listeners.Count);
				}
			}
			// The first update restores the saved display state and sets the track title only
			// while playing; later updates always refresh the title and call Expand.
			if (initCoListenersDone == false)
			{
				if (myDataMan.CommListenersDisplayState == DisplayState.expanded)
					this.listenersScrollingShrinkPanel.ShrinkPanel.Expand();
				else
					this.listenersScrollingShrinkPanel.ShrinkPanel.Minimize();
				if (myDataMan.PlayerState == PlayingState.PLAYING)
					this.SetUpTitleString();
				initCoListenersDone = true;
			}
			else
			{
				SetUpTitleString();
				if (wlState == DisplayState.expanded)
					this.listenersScrollingShrinkPanel.ShrinkPanel.Expand();
				else
					this.listenersScrollingShrinkPanel.ShrinkPanel.Expand();
			}

			this.TurnOnResizeEvents();
		}
		/// <summary>
		/// Builds the listeners title by substituting the current track name into the template's
		/// **TRACKNAME** placeholder, trimming the name when the full title would exceed 45
		/// characters.
		/// </summary>
		private void SetUpTitleString()  
		{
			string WLTitleTemplate = myDataMan.ResManager.GetString("WhosListeningTo", myDataMan.CurrentCulture);
			WLTitleTemplate = WLTitleTemplate.Replace("**TRACKNAME**", myDataMan.CurrentTrack.Name);
			string paddedTrackName = myDataMan.CurrentTrack.Name;
			// Length is measured with the raw name substituted. For example, a 52-character result
			// gives diff 7, so a 20-character name keeps its first 13 characters, then gets an
			// ellipsis and quotes.
			if (WLTitleTemplate.Length > 45)
			{
				int diff = WLTitleTemplate.Length - 45;
				paddedTrackName = "'" + paddedTrackName.Substring(0, paddedTrackName.Length - diff) + "...'"; 
			}
			else
				paddedTrackName = "'" + paddedTrackName + "'";
			// The template is fetched again so the quoted, possibly trimmed name goes into a fresh
			// copy.
			string WLTitle = myDataMan.ResManager.GetString("WhosListeningTo", myDataMan.CurrentCulture);
			WLTitle = WLTitle.Replace("**TRACKNAME**", paddedTrackName);
			listenersScrollingShrinkPanel.ShrinkPanel.Title = WLTitle;
			
		}
		/// <summary>
		/// Linear search by MsId only; returns the first match, or -1 when none is found or the
		/// list is empty.
		/// </summary>
		public static int IndexOfUser(ArrayList contactList, MSUser contact)
		{
			int returnValue = -1;
			for (int i = 0; i < contactList.Count; ++i) 
			{
				MSUser checkMe = (MSUser) contactList[i];
				if (checkMe.MsId == contact.MsId) 
				{
					return i;
				}
			}
			return returnValue;
		}

		/// <summary>
		/// Like IndexOfUser, but a match also needs the same Type, so a contact and an influence
		/// sharing an MsId are told apart.
		/// </summary>
		protected virtual int IndexOfUserOfSameType(ArrayList contactList, MSUser contact)
		{
			int returnValue = -1;
			for (int i = 0; i < contactList.Count; ++i) 
			{
				MSUser checkMe = (MSUser) contactList[i];
				if (checkMe.MsId == contact.MsId && checkMe.Type == contact.Type) 
				{
					return i;
				}
			}
			return returnValue;
		}

		/// <summary>
		/// One-shot: it disables itself, clears all five listener slots and restores the plain
		/// listeners title, 15 seconds after playback stops.
		/// </summary>
		private void listenersTimer_Tick(object sender, System.EventArgs e)
		{
			listenersTimer.Enabled = false;
			// close any remaining panels that aren't being used
			for (int i = 0; i < 5; ++i) 
			{
				listenersScrollingShrinkPanel.ShrinkPanel.UpdateContact(null, i);
				ContactPanel temp = (ContactPanel) this.listenersScrollingShrinkPanel.ShrinkPanel.ContactPanels[i];
				temp.IsEmpty = true;
			}
			this.listenersScrollingShrinkPanel.ShrinkPanel.Title = myDataMan.ResManager.GetString("WhosListening",myDataMan.CurrentCulture);
		}

		private void myController_PlayerStateChange()
		{
			// STOPPED starts the clear-out countdown and PLAYING cancels it; any other state
			// leaves the timer as it is.
			if (this.myDataMan.PlayerState == PlayingState.STOPPED)
			{
				listenersTimer.Enabled = true;
			}
			else if (this.myDataMan.PlayerState == PlayingState.PLAYING)
			{
				listenersTimer.Enabled = false;
			}
		}

		/// <summary>
		/// Online status shows the waiting message only for panes that have not yet had their first
		/// update; being offline shows the offline message in both panes.
		/// </summary>
		private void myController_ReachedServerChange()
		{
			bool reachedServer = myDataMan.ReachedServer;
			if (reachedServer)
			{
				if (initContactsDone)
				{
					this.contactsScrollingShrinkPanel.ShrinkPanel.StatusMessage = "";
				}
				else
				{
					this.contactsScrollingShrinkPanel.ShrinkPanel.StatusMessage = this.waitingForData;
				}
				if (initCoListenersDone)
				{
					this.listenersScrollingShrinkPanel.ShrinkPanel.StatusMessage = "";
					if (this.myDataMan.PlayerState == PlayingState.PLAYING)
					{
						this.SetUpTitleString();
					}
				}
				else
				{
					if (this.myDataMan.PlayerState == PlayingState.PLAYING)
					{
						this.listenersScrollingShrinkPanel.ShrinkPanel.StatusMessage = this.waitingForData;
					}
					else
					{
						this.listenersScrollingShrinkPanel.ShrinkPanel.StatusMessage = "";
					}
				}
			}
			else
			{
				this.contactsScrollingShrinkPanel.ShrinkPanel.StatusMessage = this.statusOffline;
				this.listenersScrollingShrinkPanel.ShrinkPanel.StatusMessage = this.statusOffline;
			}
		}

		/// <summary>
		/// Runs a polling loop with Application.DoEvents for as long as the left button is held, so
		/// the form keeps repainting during the drag.
		/// </summary>
		private void resizePanel_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (e.Button != MouseButtons.Left)
				return;

			int originalX = MousePosition.X;
			int originalY = MousePosition.Y;
			int currentY = originalY;
			int distanceMoved = 0;
			int newHeight = Height;
			int originalHeight = Height;
			while (MouseButtons == MouseButtons.Left)
			{
				Application.DoEvents();
				currentY = MousePosition.Y;
				distanceMoved = currentY - originalY;
				// Height changes are applied in steps of at least 10 pixels. For example, polls
				// that see 12 and then 23 pixels of travel grow the form by 12 and then by 11.
				if (Math.Abs(distanceMoved) >= 10) // the following temporarily improves through-put;
				{
					originalY = currentY;
					newHeight = (Height + distanceMoved);
					if (newHeight < minHeight)
					{
						newHeight = minHeight;
					}
					else if (newHeight > maxHeight)
					{
						newHeight = maxHeight;
					}

					// Setting Height raises Resize, so CommunityForm_Resize re-lays out the panes
					// at each step.
					Height = newHeight;
				}
			}

			// After release, the remaining movement of under 10 pixels is applied with the same
			// clamping.
			currentY = MousePosition.Y;
			distanceMoved = currentY - originalY;
			newHeight = (Height + distanceMoved);
			if (newHeight < minHeight)
			{
				newHeight = minHeight;
			}
			else if (newHeight > maxHeight)
			{
				newHeight = maxHeight;
			}

			Height = newHeight;

			FinishResize();
		}

		/// <summary>
		/// After a drag, the listeners scroller is refitted to its pane's new height.
		/// </summary>
		private void FinishResize()
		{
			this.RecalcListenersScrollerHeight();
		}

		private void CommunityForm_Resize(object sender, System.EventArgs e)
		{
			// Keeps the title bar full width and the bottom strip pinned to the form's bottom
			// edge.
			this.titleBar.Width = this.Width;
			resizePanel.Width = this.Width - 4;
			bannerAndResizePanel.Width = Width;
			bannerAndResizePanel.Location = new Point(bannerAndResizePanel.Location.X, Height - bannerAndResizePanel.Height);
			communityPanel.Height = this.Height - titleBar.Height - bannerAndResizePanel.Height - 2;

			// The scrolling panels' own resize handling is suspended while the community panel's
			// width and position change.
			this.contactsScrollingShrinkPanel.TurnOffResizeEvent();
			this.listenersScrollingShrinkPanel.TurnOffResizeEvent();
			this.communityPanel.Width = this.Width - 12;
			this.communityPanel.Location = new Point(6, 24);

			this.listenersScrollingShrinkPanel.TurnOnResizeEvent();
			this.contactsScrollingShrinkPanel.TurnOnResizeEvent();

			horizontalRule1.Width = resizePanel.Width;
			horizontalRule2.Width = resizePanel.Width;
			horizontalRule3.Width = resizePanel.Width;

			this.SetupForm();

			// As in ScrollPanelMaxSizeChanged, the splitter follows the capped contacts height,
			// with the preferred height kept.
			int contactScroller = this.getPanelMax();
			if (contactScroller != this.contactsPanel.Height)
			{
				int  curPos = this.contactPanelPreferredHeight; // save it and reset it because setting splitter position has side effects that we don't  want
				this.splitter1.SplitPosition = contactScroller;
				this.contactPanelPreferredHeight = curPos;
			}
		}

		/// <summary>
		/// Restores the saved height first, which raises Resize and sizes the community panel, then
		/// the saved split, then asks for data.
		/// </summary>
		private void CommunityForm_Load(object sender, System.EventArgs e)
		{
			communityPanel.Height = this.Height - 44;

			this.Height = myDataMan.CommunitySaveHeight;
			// The saved split is kept aside because setting SplitPosition can reach the
			// SplitterMoved handler, which would record a clamped value as the preference.
			int saveSplitPos = myDataMan.CommunitySplitPosition;// save it and reset it because setting splitter position has side effects that we don't  want
			this.splitter1.SplitPosition = myDataMan.CommunitySplitPosition;
			this.contactPanelPreferredHeight = saveSplitPos;
			this.RequestInitialData();

			initDone = true;

		}

		private void CommunityForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Persists layout for the next Load; the preferred height is saved rather than the
			// current split, so a pane shrunk to fit its content reopens at the size the user
			// chose.
			myDataMan.CommunitySaveLocation = this.Location;
			myDataMan.CommunitySaveHeight = this.Height;
			myDataMan.CommContactDisplayState = this.contactsScrollingShrinkPanel.ShrinkPanel.DisplayState;
			myDataMan.CommListenersDisplayState = this.listenersScrollingShrinkPanel.ShrinkPanel.DisplayState;
			myDataMan.CommunitySplitPosition = this.contactPanelPreferredHeight;
			myController.CommunityWindowStatus(false);
		}

		/// <summary>
		/// Sizes the contacts scroller to its content, capped at the pane. For example, content 120
		/// in a 160-pixel pane gives 120, and content 300 gives 160.
		/// </summary>
		private void RecalcContactsScrollerHeight()
		{
			int scrollerHeight = this.contactsScrollingShrinkPanel.ShrinkPanel.Height + fudge;
			int contactPanelHeight = contactsPanel.Height;
			if (scrollerHeight <= contactPanelHeight)
				contactsScrollingShrinkPanel.Height = scrollerHeight;
			else
			{
				contactsScrollingShrinkPanel.Height = contactPanelHeight; 
			}
		}
		/// <summary>
		/// Same calculation as RecalcContactsScrollerHeight, but it returns the height instead of
		/// applying it.
		/// </summary>
		private int GetNewContactScrollerHeight()
		{
			int scrollerHeight = this.contactsScrollingShrinkPanel.ShrinkPanel.Height + fudge;
			int contactPanelHeight = contactsPanel.Height;
			if (scrollerHeight <= contactPanelHeight)
				return scrollerHeight;
			return contactPanelHeight;
		}
		/// <summary>
		/// Same fit for the listeners scroller against its pane.
		/// </summary>
		private void RecalcListenersScrollerHeight()
		{
			int listenerScrollerHeight = listenersScrollingShrinkPanel.ShrinkPanel.Height + fudge;
			int listenerPanelHeight = listenersPanel.Height;
			if (listenerScrollerHeight <= listenerPanelHeight)
				listenersScrollingShrinkPanel.Height = listenerScrollerHeight;
			else
				// anchoring is taking care of resize
				listenersScrollingShrinkPanel.Height = listenerPanelHeight; 
		}

		private void contactsPanel_Resize(object sender, System.EventArgs e)
		{
		}

		private void listenersPanel_Resize(object sender, System.EventArgs e)
		{
		}
		/// <summary>
		/// Keeps the contacts pane no taller than its content: a drag past the content height snaps
		/// back to it. For example, content 120 dragged to 200 gives 120, which becomes the
		/// preferred height.
		/// </summary>
		private void splitter1_SplitterMoved(object sender, System.Windows.Forms.SplitterEventArgs e)
		{
			if (this.splitter1.SplitPosition > this.contactsScrollingShrinkPanel.ShrinkPanel.Height + fudge) 
			{
				this.splitter1.SplitPosition = this.contactsScrollingShrinkPanel.ShrinkPanel.Height + fudge;
				RecalcContactsScrollerHeight();
				RecalcListenersScrollerHeight();
			}
			else
			{
				RecalcContactsScrollerHeight();
				RecalcListenersScrollerHeight();
			}
			this.contactPanelPreferredHeight = this.splitter1.SplitPosition;
		}
	}
}
