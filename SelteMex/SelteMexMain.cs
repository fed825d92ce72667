/*
 * Main window of the application, which also owns its start-up and shutdown. The constructor
 * collects the login and player choice, builds the settings, the data manager and the controller,
 * and subscribes to controller events. It then lays out the child displays and starts the
 * controller on a separate thread. Controller events then enable or disable menu items and icons
 * as the online state, library population, start-up and playback change. Click handlers check the
 * library state before opening the playlist builder, tag cloud, community window, import, export
 * or auto-playlist dialogs, and offer to populate an unbuilt library. Closing ends the program
 * only when closeFlag is set; otherwise the form just hides to the tray.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Management;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Threading;
using System.Diagnostics;

using WelriRia;

namespace SelteMex
{
	/// <summary>
	/// The Main SelteMex Application.  Houses all of the other
	/// UI components of SelteMex.
	/// This class is responsible for initializting all UI components.
	/// </summary>
	public class SelteMexMain : BorderlessForm
	{
		/// <summary>
		/// Non-null only while a current-playlist request for the builder is pending;
		/// handler_PlaylistBuilder closes it and sets it back to null.
		/// </summary>
		private PlaylistBuilderWaitDialog playlistBuilderWaitDialog = null;
		/// <summary>
		/// Non-null only while a current-playlist request for export is pending;
		/// handler_PlaylistExport closes it and resets it.
		/// </summary>
		private PlaylistExportDialog playlistExportWaitDialog = null;

		/// <summary>
		/// Created hidden in the constructor but initialized with the data manager and controller
		/// only in myController_StartupFinished, which is why the preference items stay disabled
		/// until then.
		/// </summary>
		private SelteMexPrefs PrefsDialog;

		/// <summary>
		/// Queue of contacts in REQUESTED state that have not been shown yet; rebuilt by
		/// myController_ContactsUpdated and drained one entry per closed alert.
		/// </summary>
		private System.Collections.ArrayList contactsWithMessages = new ArrayList();
		/// <summary>
		/// The one alert popup in use; contactMessageAlert_Closed replaces it with a fresh instance
		/// each time it closes.
		/// </summary>
		private AlertPopup contactMessageAlert = null;

		/// <summary>
		/// The main controlling class 
		/// </summary>
		private SelteMexController myController=null;
		/// <summary>
		/// The main data storage class
		/// </summary>
		private DataManager myDataMan=null;
		/// <summary>
		/// The settings storage class
		/// </summary>
		private SelteMexSettings mySettings=null;

		/// <summary>
		/// Owns the tooltip and tray icon created in InitializeComponent, so disposing it in
		/// Dispose releases both.
		/// </summary>
		private System.ComponentModel.IContainer components;

		
		private VersionDisplay VersionDisp;
		private SelteMexTitleBar titleBar = null;

		private System.Windows.Forms.Label RecHeader;
		private RecListBox recListBox1;
		private System.Windows.Forms.ContextMenu contextMenu1;
		private System.Windows.Forms.MenuItem WindowsMenu;
		private System.Windows.Forms.MenuItem PlayListBuilderMenuItem;
		private System.Windows.Forms.MenuItem CommunityMenuItem;
		private NowPlayingDisplay CurrPlaying;
		private TagDisplay TagDisp;
		private System.Windows.Forms.MenuItem PlaylistImportMenuItem;
		private System.Windows.Forms.MenuItem PlaylistExportMenuItem;
		private System.Windows.Forms.MenuItem RebuildLibraryMenuItem;
		private System.Windows.Forms.MenuItem PreferencesMenuItem;
		private System.Windows.Forms.ToolTip toolTip1;
		private PreferencesIcon preferencesButton;
		private NetworkStatusDisplay StatusDisplay;
		private CommunityIcon communityButton;
		private System.Windows.Forms.MenuItem exitMenuItem;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem menuItem3;
		private System.Windows.Forms.MenuItem showMenuItem;
		private System.Windows.Forms.MenuItem hideMenuItem;
		private System.Windows.Forms.NotifyIcon TrayNotify;
		private PlaylistBuilderIcon playlistBuilderButton;
		private System.Windows.Forms.MenuItem VisibilityMenuItem;
		private UI_Layer.RecWaitingPanel recWaitingPanel;
		private randomTrackPanel randomTrackPanel;
		private System.Windows.Forms.MenuItem HelpMenuItem;
		private System.Windows.Forms.MenuItem AboutMenuItem;
		private System.Windows.Forms.MenuItem PlaylistMenu;
		private BrandingDisplay LogoDisp;
		private System.Windows.Forms.PictureBox recPicBox;

		/// <summary>
		/// Localized strings filled by InitLang; any that InitLang does not reach before an
		/// exception stay empty.
		/// </summary>
		private string myTitle = String.Empty;
		private string importErrorTitle = String.Empty;
		private string importErrorMessage = String.Empty;
		private string exportErrorTitle = String.Empty;
		private string playlistSizeMessage = String.Empty;
		private string exportCompleteMessage = String.Empty;
		private string exportCompleteTitle = String.Empty;

		/// <summary>
		/// Decides whether the Closing event really ends the program. The exit item, a controller
		/// shutdown and a cancelled set-up in the constructor set it; Main also reads it to skip
		/// Application.Run.
		/// </summary>
		private bool closeFlag = false;

		private PlayListBuilder playListBuilder;
		/// <summary>
		/// Static, so one community window is shared across instances of this form;
		/// CommunityMenuItem_Click recreates it whenever showing the current one throws.
		/// </summary>
		public static CommunityForm communityForm;

		private System.Windows.Forms.MenuItem tagCloudMenuItem;
		private TagCloudIcon tagCloudButton;
		private TagCloud tagCloud;

		private System.Windows.Forms.MenuItem WebMenuItem;
		private System.Windows.Forms.MenuItem HomepageMenuItem;
		private System.Windows.Forms.MenuItem PrivacyPolicyMenuItem;
        private System.Windows.Forms.MenuItem AutoGenPlistMenuItem;
        private SelteMexAbout AboutForm;       
        private System.Windows.Forms.MenuItem WhatsNewMenuItem;

        private PlayerControl RemoteControl;
        private System.Windows.Forms.MenuItem UserProfileMenuItem;
        private System.Windows.Forms.MenuItem UserRecsMenuItem;
		private System.Windows.Forms.MenuItem FaqMenuItem;
        private LibraryCreationDialog LibraryCreationDlg;

		/// <summary>
		/// Set-up order matters here. Settings come first because DataManager is built from them,
		/// and the player choice must be final before InitSettings and InitDataManager run.
		/// Controls must exist before anything is localized or positioned.
		/// </summary>
		public SelteMexMain()
		{
			mySettings = new SelteMexSettings();
			myDataMan = new DataManager(mySettings);
			bool showPrefsFlag = PlayerInteropFactory.NeedToShowPlayerPrefs(mySettings);
			// True only when both players are detected; used below to decide whether to prompt for
			// a player.
			myDataMan.MultiplePlayersInstalled = mySettings.ITunesInstalled && mySettings.WMPInstalled;
			// The preferences dialog is forced when player preferences are needed or when either
			// stored credential is empty.
			if(showPrefsFlag || mySettings.UserName == String.Empty || mySettings.Password == String.Empty) {
				SelteMexPrefs prefs = new SelteMexPrefs(mySettings.UserName,mySettings.Password,mySettings.PreferredPlayer);
				prefs.InitControl(myDataMan,null);
				prefs.TopMost = true;
				// Modal: construction pauses here until the user dismisses the dialog.
				DialogResult result = prefs.ShowDialog();
				if(result == DialogResult.OK) {
					mySettings.UserName = prefs.UserName;
					mySettings.Password = prefs.Password;
					mySettings.PreferredPlayer = prefs.PreferredPlayer;
				}
				else {
					// Returning before InitializeComponent leaves the form without controls. Main
					// sees closeFlag and skips Application.Run, so the process ends without
					// showing a window.
					closeFlag = true;
					return;
				}
			}
			PlayerType cmdLinePlayer = PlayerInteropFactory.ParseCommandLine(mySettings);
			// A player named on the command line that differs from a specific preferred player
			// aborts start-up the same way. For example, a command-line player of one kind with a
			// different preferred kind gives closeFlag = true; if either is ALL, start-up goes on.
			if(cmdLinePlayer != PlayerType.ALL && mySettings.PreferredPlayer != PlayerType.ALL && cmdLinePlayer != mySettings.PreferredPlayer) {
				closeFlag = true;
				return;
			}
			// ALL here means no specific player came from the command line; the user is asked only
			// when two players are installed, otherwise the stored preference is used.
			if(cmdLinePlayer == PlayerType.ALL) {
				if(myDataMan.MultiplePlayersInstalled) {
					cmdLinePlayer = PlayerInteropFactory.ShowPlayerPrompt(mySettings);
				}
				else { // use whatever is available
					cmdLinePlayer = mySettings.PreferredPlayer;
				}
			}
			mySettings.InitSettings(cmdLinePlayer);
			myDataMan.InitDataManager(mySettings);
			
			myController = new SelteMexController(myDataMan,mySettings,this);//controller, not visual

			// All handlers are attached before the controller thread starts further down, so
			// events raised during start-up reach this form.
			myController.ControllerHasShutDown+=new ControllerHasShutDown(myController_ControllerHasShutDown);
			myController.OnlineStatusChange+=new OnlineStatusChange(myController_OnlineStatusChange);
			myController.BeginningToPopulateLibrary+=new BeginningToPopulateLibrary(myController_BeginningToPopulateLibrary);
			myController.FinishedPopulatingLibrary+=new FinishedPopulatingLibrary(myController_FinishedPopulatingLibrary);
			myController.ContactsUpdated+=new ContactsUpdated(myController_ContactsUpdated);
			myController.VisibilityChanged+=new VisibilityChanged(myController_VisibilityChanged);
			myController.PlayerStateChange+=new PlayerStateChange(myController_PlayerStateChange);
			myController.StartupFinished+=new StartupFinished(myController_StartupFinished);

			// Order is needed: InitLang writes into controls that InitializeComponent creates,
			// InitTransparentForm uses the title InitLang loads, and InitStartUpLocation needs the
			// final Width and Height.
			InitializeComponent();
			InitLang();
			LoadResources();
			InitTransparentForm();
			InitStartUpLocation();
			
			// Every child display gets the same data manager and controller, so they all read one
			// shared state.
			VersionDisp.InitControl(myDataMan,myController);
			StatusDisplay.InitControl(myDataMan,myController);
			RemoteControl.InitControl(myDataMan,myController);
			recListBox1.InitControl(myDataMan,myController);
            recWaitingPanel.InitControl(myDataMan, myController);
            randomTrackPanel.InitControl(myDataMan, myController);
			CurrPlaying.InitControl(myDataMan,myController);
			TagDisp.InitControl(myDataMan,myController);
			preferencesButton.InitControl(myDataMan,myController);
			playlistBuilderButton.InitControl(myDataMan,myController);
			communityButton.InitControl(myDataMan,myController);
			tagCloudButton.InitControl(myDataMan,myController);

			// The non-modal preferences instance used after start-up, separate from the one shown
			// above; it is initialized later in myController_StartupFinished.
			PrefsDialog = new SelteMexPrefs();
			PrefsDialog.Visible = false;	
			
			LibraryCreationDlg = new LibraryCreationDialog();
			LibraryCreationDlg.Visible = false;
			LibraryCreationDlg.InitControl(myDataMan, myController);

            // Must run before the controller starts, because myController_ContactsUpdated calls
            // Hide on this alert and would fail on a null field.
            NewContactMessageAlert();

			//	lastly, start the controller which begins instantiating lots of crazy stuff
			ThreadStart starter = new ThreadStart(myController.StartController);
			// StartController runs on its own thread so the constructor can return and the form
			// can appear. By default a Thread is a foreground thread, so it keeps the process
			// alive while StartController runs.
			Thread worker = new Thread(starter); 
			worker.Start();
 
			// Features start disabled and are enabled by controller events. Going online enables
			// community, playlist builder, rebuild and auto-playlist; StartupFinished enables
			// preferences and tag cloud; playing a playlist track enables export.
			PlaylistExportMenuItem.Enabled = false;
			playlistBuilderButton.Enabled = false;
			communityButton.Enabled = false;
			CommunityMenuItem.Enabled = false;
			PlayListBuilderMenuItem.Enabled = false;
			RebuildLibraryMenuItem.Enabled = false;
			AutoGenPlistMenuItem.Enabled = false;
			preferencesButton.Enabled = false;
			PreferencesMenuItem.Enabled = false;
			tagCloudButton.Enabled = false;
			tagCloudMenuItem.Enabled = false;
			// These two items are hidden, so enabling them later has no visible effect.
			AutoGenPlistMenuItem.Visible = false;    
			WhatsNewMenuItem.Visible = false;
		}
		protected override void Dispose(bool disposing)
		{
			// Disposing the container releases the tooltip and tray icon registered with it in
			// InitializeComponent.
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Sets the startup/save location of the main dialog
		/// </summary>
		private void InitStartUpLocation() {
			System.Drawing.Rectangle rect;
			System.Drawing.Point point;
			try {
				rect = System.Windows.Forms.SystemInformation.WorkingArea;
				// The saved location is rejected when it is (0,0), negative on either axis, or far
				// enough right or down to push the form past the working area. Example: with a
				// 1280×1024 working area and a 292×426 form, a saved X of 1000 exceeds 988, so the
				// form goes to the default corner (988, 598).
				if((mySettings.MainSaveLocation.X==0 && mySettings.MainSaveLocation.Y==0) ||
					(mySettings.MainSaveLocation.X<0 || mySettings.MainSaveLocation.Y<0) ||
					(mySettings.MainSaveLocation.X > rect.Width - this.Width) ||
					(mySettings.MainSaveLocation.Y > rect.Height - this.Height))
				{
					// no saved location, use default (bottom right corner of the current monitor space)
					point = new System.Drawing.Point(rect.Width-this.Width,rect.Height-this.Height);
					this.Location = point;
				}
				else {
					this.Location = mySettings.MainSaveLocation;
				}
			}
			catch {
				// Any failure while reading the saved location falls back to the same bottom-right
				// corner.
				rect = System.Windows.Forms.SystemInformation.WorkingArea;
				point = new System.Drawing.Point(rect.Width-this.Width,rect.Height-this.Height);
				this.Location = point;
			}
		}

		#region UI Methods

		/// <summary>
		/// Designer Component layout
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(SelteMexMain));
			this.RecHeader = new System.Windows.Forms.Label();
			this.LogoDisp = new BrandingDisplay();
			this.VersionDisp = new VersionDisplay();
            this.RemoteControl = new PlayerControl();
			this.recListBox1 = new RecListBox();
			this.contextMenu1 = new System.Windows.Forms.ContextMenu();
			this.WindowsMenu = new System.Windows.Forms.MenuItem();
			this.PlayListBuilderMenuItem = new System.Windows.Forms.MenuItem();
			this.CommunityMenuItem = new System.Windows.Forms.MenuItem();
			this.tagCloudMenuItem = new System.Windows.Forms.MenuItem();
			this.PlaylistMenu = new System.Windows.Forms.MenuItem();
			this.PlaylistImportMenuItem = new System.Windows.Forms.MenuItem();
			this.PlaylistExportMenuItem = new System.Windows.Forms.MenuItem();
            this.AutoGenPlistMenuItem = new System.Windows.Forms.MenuItem();			
            this.WebMenuItem = new System.Windows.Forms.MenuItem();
			this.HomepageMenuItem = new System.Windows.Forms.MenuItem();
			this.UserProfileMenuItem = new System.Windows.Forms.MenuItem();
			this.UserRecsMenuItem = new System.Windows.Forms.MenuItem();
			this.RebuildLibraryMenuItem = new System.Windows.Forms.MenuItem();
			this.VisibilityMenuItem = new System.Windows.Forms.MenuItem();
			this.PreferencesMenuItem = new System.Windows.Forms.MenuItem();
			this.HelpMenuItem = new System.Windows.Forms.MenuItem();
			this.AboutMenuItem = new System.Windows.Forms.MenuItem();
			this.PrivacyPolicyMenuItem = new System.Windows.Forms.MenuItem();
			this.WhatsNewMenuItem = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.showMenuItem = new System.Windows.Forms.MenuItem();
			this.hideMenuItem = new System.Windows.Forms.MenuItem();
			this.menuItem3 = new System.Windows.Forms.MenuItem();
			this.exitMenuItem = new System.Windows.Forms.MenuItem();
			this.CurrPlaying = new NowPlayingDisplay();
			this.TagDisp = new TagDisplay();
			this.StatusDisplay = new NetworkStatusDisplay();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.preferencesButton = new PreferencesIcon();
			this.communityButton = new CommunityIcon();
			this.TrayNotify = new System.Windows.Forms.NotifyIcon(this.components);
			this.playlistBuilderButton = new PlaylistBuilderIcon();
			this.recWaitingPanel = new SelteMex.UI_Layer.RecWaitingPanel();
			this.randomTrackPanel = new SelteMex.randomTrackPanel();
			this.recPicBox = new System.Windows.Forms.PictureBox();
			this.tagCloudButton = new TagCloudIcon();
			this.FaqMenuItem = new System.Windows.Forms.MenuItem();
			this.SuspendLayout();
			// 
			// RecHeader
			// 
			this.RecHeader.AutoSize = true;
			this.RecHeader.BackColor = System.Drawing.Color.Transparent;
			this.RecHeader.Location = new System.Drawing.Point(10, 212);
			this.RecHeader.Name = "RecHeader";
			this.RecHeader.Size = new System.Drawing.Size(36, 16);
			this.RecHeader.TabIndex = 38;
			this.RecHeader.Text = "RECS";
			// 
			// LogoDisp
			// 
			this.LogoDisp.BackColor = System.Drawing.Color.Transparent;
			this.LogoDisp.Location = new System.Drawing.Point(218, 34);
			this.LogoDisp.Name = "LogoDisp";
			this.LogoDisp.Size = new System.Drawing.Size(60, 60);
			this.LogoDisp.TabIndex = 39;
			// 
			// VersionDisp
			// 
			this.VersionDisp.BackColor = System.Drawing.Color.Transparent;
			this.VersionDisp.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World, ((System.Byte)(0)));
			this.VersionDisp.Location = new System.Drawing.Point(14, 404);
			this.VersionDisp.Name = "VersionDisp";
			this.VersionDisp.Size = new System.Drawing.Size(27, 14);
			this.VersionDisp.TabIndex = 42;
			this.VersionDisp.Text = "ßeta";
			// 
            // RemoteControl
            // 
            this.RemoteControl.BackColor = System.Drawing.Color.Transparent;
            this.RemoteControl.Location = new System.Drawing.Point(15, 45);
            this.RemoteControl.Name = "RemoteControl";
            this.RemoteControl.Size = new System.Drawing.Size(124, 38);
            this.RemoteControl.TabIndex = 0;
			// 
			// recListBox1
			// 
			this.recListBox1.Location = new System.Drawing.Point(14, 231);
			this.recListBox1.Name = "recListBox1";
			this.recListBox1.Size = new System.Drawing.Size(264, 114);
			this.recListBox1.TabIndex = 45;
			// 
			// contextMenu1
			// 
			this.contextMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.WindowsMenu,
																						 this.PlaylistMenu,
																						 this.WebMenuItem,
																						 this.RebuildLibraryMenuItem,
																						 this.VisibilityMenuItem,
																						 this.PreferencesMenuItem,
																						 this.HelpMenuItem,
                                                                                         this.WhatsNewMenuItem,
																						 this.menuItem2,
																						 this.showMenuItem,
																						 this.hideMenuItem,
																						 this.menuItem3,
																						 this.exitMenuItem});
			// 
			// WindowsMenu
			// 
			this.WindowsMenu.Index = 0;
			this.WindowsMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						this.PlayListBuilderMenuItem,
																						this.CommunityMenuItem,
																						this.tagCloudMenuItem});
			this.WindowsMenu.Text = "Windows";
			// 
			// PlayListBuilderMenuItem
			// 
			this.PlayListBuilderMenuItem.Index = 0;
			this.PlayListBuilderMenuItem.Text = "PlayListBuilder";
			this.PlayListBuilderMenuItem.Click += new System.EventHandler(this.PlayListBuilderMenuItem_Click);
			// 
			// CommunityMenuItem
			// 
			this.CommunityMenuItem.Index = 1;
			this.CommunityMenuItem.Text = "Community";
			this.CommunityMenuItem.Click += new System.EventHandler(this.CommunityMenuItem_Click);
			// 
			// tagCloudMenuItem
			// 
			this.tagCloudMenuItem.Index = 2;
			this.tagCloudMenuItem.Text = "TAG CLOUD";
			this.tagCloudMenuItem.Click += new System.EventHandler(this.tagCloudMenuItem_Click);
			// 
			// PlaylistMenu
			// 
			this.PlaylistMenu.Index = 1;
			this.PlaylistMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                         this.PlaylistImportMenuItem,
																						 this.PlaylistExportMenuItem,
                                                                                         this.AutoGenPlistMenuItem});
			this.PlaylistMenu.Text = "Playlist";
			// 
			// PlaylistImportMenuItem
			// 
			this.PlaylistImportMenuItem.Index = 0;
			this.PlaylistImportMenuItem.Text = "Import...";
			this.PlaylistImportMenuItem.Click += new System.EventHandler(this.PlaylistImportMenuItem_Click);
			// 
			// PlaylistExportMenuItem
			// 
			this.PlaylistExportMenuItem.Index = 1;
			this.PlaylistExportMenuItem.Text = "Export...";
			this.PlaylistExportMenuItem.Click += new System.EventHandler(this.PlaylistExportMenuItem_Click);
			// 
			// AutoGenPlistMenuItem
			// 
			this.AutoGenPlistMenuItem.Index = 2;
			this.AutoGenPlistMenuItem.Text = "AUTOGEN PLAYLIST";
			this.AutoGenPlistMenuItem.Click += new System.EventHandler(this.AutoGenPlistMenuItem_Click);
			// 
			// WebMenuItem
			// 
			this.WebMenuItem.Index = 2;
			this.WebMenuItem.MenuItems.AddRange(new MenuItem[] {
					   this.HomepageMenuItem,
					   this.UserProfileMenuItem,
					   this.UserRecsMenuItem});															 
			this.WebMenuItem.Text = "BELLEVIO";
			// 
			// HomepageMenuItem
			// 
			this.HomepageMenuItem.Enabled = false;
			this.HomepageMenuItem.Index = 0;
			this.HomepageMenuItem.Text = "HOMEPAGE";
			this.HomepageMenuItem.Click+=new EventHandler(HomepageMenuItem_Click);
			// 
			// UserProfileMenuItem
			// 
			this.UserProfileMenuItem.Enabled = false;
			this.UserProfileMenuItem.Index = 1;
			this.UserProfileMenuItem.Text = "MY PROFILE";
			this.UserProfileMenuItem.Click+=new EventHandler(UserProfileMenuItem_Click);
			// 
			// UserRecsMenuItem                                       
			// 
			this.UserRecsMenuItem.Enabled = false;
			this.UserRecsMenuItem.Index = 2;
			this.UserRecsMenuItem.Text = "MY RECS";																	 
			this.UserRecsMenuItem.Click+=new EventHandler(UserRecsMenuItem_Click);
			// 
			// RebuildLibraryMenuItem
			// 
			this.RebuildLibraryMenuItem.Index = 3;
			this.RebuildLibraryMenuItem.Text = "Rebuild Library";
			this.RebuildLibraryMenuItem.Click += new System.EventHandler(this.RebuildLibraryMenuItem_Click);
			// 
			// VisibilityMenuItem
			// 
			this.VisibilityMenuItem.Checked = true;
			this.VisibilityMenuItem.Index = 4;
			this.VisibilityMenuItem.RadioCheck = true;
			this.VisibilityMenuItem.Text = "Visible";
			this.VisibilityMenuItem.Click += new System.EventHandler(this.VisibilityMenuItem_Click);
			// 
			// PreferencesMenuItem
			// 
			this.PreferencesMenuItem.Index = 5;
			this.PreferencesMenuItem.Text = "Preferences...";
			this.PreferencesMenuItem.Click += new System.EventHandler(this.PreferencesMenuItem_Click);
			// 
			// HelpMenuItem
			// 
			this.HelpMenuItem.Index = 6;
			this.HelpMenuItem.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.AboutMenuItem,
																						 this.FaqMenuItem,
																						 this.PrivacyPolicyMenuItem});
			this.HelpMenuItem.Text = "Help";
			// 
			// AboutMenuItem
			// 
			this.AboutMenuItem.Index = 0;
			this.AboutMenuItem.Text = "About";
			this.AboutMenuItem.Click += new System.EventHandler(this.AboutMenuItem_Click);
			// 
			// PrivacyPolicyMenuItem
			// 
			this.PrivacyPolicyMenuItem.Index = 2;
			this.PrivacyPolicyMenuItem.Text = "PRIVACY POLICY";
			this.PrivacyPolicyMenuItem.Click+=new EventHandler(PrivacyPolicyMenuItem_Click);
			// 
			// WhatsNewMenuItem
			// 
			this.WhatsNewMenuItem.Index = 7;
			this.WhatsNewMenuItem.Text = "WHAT\'S NEW";
			this.WhatsNewMenuItem.Click+=new EventHandler(WhatsNewMenuItem_Click);
			// 
			// menuItem2
			// 
			this.menuItem2.Index = 8;
			this.menuItem2.Text = "-";
			// 
			// showMenuItem
			// 
			this.showMenuItem.Index = 9;
			this.showMenuItem.Text = "Show";
			this.showMenuItem.Click += new System.EventHandler(this.showMenuItem_Click);
			// 
			// hideMenuItem
			// 
			this.hideMenuItem.Index = 10;
			this.hideMenuItem.Text = "Hide";
			this.hideMenuItem.Click += new System.EventHandler(this.hideMenuItem_Click);
			// 
			// menuItem3
			// 
			this.menuItem3.Index = 11;
			this.menuItem3.Text = "-";
			// 
			// exitMenuItem
			// 
			this.exitMenuItem.Index = 12;
			this.exitMenuItem.Text = "E&xit";
			this.exitMenuItem.Click += new System.EventHandler(this.exitMenuItem_Click);
			// 
			// CurrPlaying
			// 
			this.CurrPlaying.BackColor = System.Drawing.Color.Transparent;
			this.CurrPlaying.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World, ((System.Byte)(0)));
			this.CurrPlaying.Location = new System.Drawing.Point(10, 90);
			this.CurrPlaying.Name = "CurrPlaying";
			this.CurrPlaying.Size = new System.Drawing.Size(272, 73);
			this.CurrPlaying.TabIndex = 46;
			// 
			// TagDisp
			// 
			this.TagDisp.BackColor = System.Drawing.Color.Transparent;
			this.TagDisp.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World, ((System.Byte)(0)));
			this.TagDisp.Location = new System.Drawing.Point(10, 163);
			this.TagDisp.Name = "TagDisp";
			this.TagDisp.Size = new System.Drawing.Size(272, 45);
			this.TagDisp.TabIndex = 47;
			// 
			// StatusDisplay
			// 
			this.StatusDisplay.BackColor = System.Drawing.Color.Transparent;
			this.StatusDisplay.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular,
				System.Drawing.GraphicsUnit.World, ((System.Byte)(0)));
			this.StatusDisplay.Location = new System.Drawing.Point(131, 404);
			this.StatusDisplay.Name = "StatusDisplay";
			this.StatusDisplay.Size = new System.Drawing.Size(148, 12);
			this.StatusDisplay.TabIndex = 48;
			this.StatusDisplay.Visible = false;
			// 
			// preferencesButton
			// 
			this.preferencesButton.Image = ((System.Drawing.Image)(resources.GetObject("preferencesButton.Image")));
			this.preferencesButton.Location = new System.Drawing.Point(125, 364);
			this.preferencesButton.Name = "preferencesButton";
			this.preferencesButton.Size = new System.Drawing.Size(34, 34);
			this.preferencesButton.TabIndex = 51;
			this.preferencesButton.TabStop = false;
			this.preferencesButton.Click += new System.EventHandler(this.PreferencesMenuItem_Click);
			// 
			// communityButton
			// 
			this.communityButton.Image = ((System.Drawing.Image)(resources.GetObject("communityButton.Image")));
			this.communityButton.Location = new System.Drawing.Point(14, 364);
			this.communityButton.Name = "communityButton";
			this.communityButton.Size = new System.Drawing.Size(34, 34);
			this.communityButton.TabIndex = 53;
			this.communityButton.TabStop = false;
			this.communityButton.Click += new System.EventHandler(this.CommunityMenuItem_Click);
			// 
			// TrayNotify
			// 
			this.TrayNotify.ContextMenu = this.contextMenu1;
			this.TrayNotify.Text = "";
			this.TrayNotify.Visible = true;
			this.TrayNotify.DoubleClick += new System.EventHandler(this.TrayNotify_DoubleClick);
			// 
			// playlistBuilderButton
			// 
			this.playlistBuilderButton.Image = ((System.Drawing.Image)(resources.GetObject("playlistBuilderButton.Image")));
			this.playlistBuilderButton.Location = new System.Drawing.Point(51, 364);
			this.playlistBuilderButton.Name = "playlistBuilderButton";
			this.playlistBuilderButton.Size = new System.Drawing.Size(34, 34);
			this.playlistBuilderButton.TabIndex = 56;
			this.playlistBuilderButton.TabStop = false;
			this.playlistBuilderButton.Click += new System.EventHandler(this.PlayListBuilderMenuItem_Click);
			// 
			// recWaitingPanel
			// 
			this.recWaitingPanel.BackColor = System.Drawing.Color.White;
			this.recWaitingPanel.Location = new System.Drawing.Point(14, 231);
            this.recWaitingPanel.Name = "recWaitingPanel";
			this.recWaitingPanel.Size = new System.Drawing.Size(264, 114);
			this.recWaitingPanel.TabIndex = 58;
			this.recWaitingPanel.Visible = false;
			// 
			// randomTrackPanel
			// 
			this.randomTrackPanel.BackColor = System.Drawing.Color.White;
			this.randomTrackPanel.Location = new System.Drawing.Point(14, 231);
			this.randomTrackPanel.Name = "randomTrackPanel";
			this.randomTrackPanel.Size = new System.Drawing.Size(264, 114);
			this.randomTrackPanel.TabIndex = 59;
			this.randomTrackPanel.Visible = false;
			// 
			// recPicBox
			// 
			this.recPicBox.Location = new System.Drawing.Point(12, 228);
			this.recPicBox.Name = "recPicBox";
			this.recPicBox.Size = new System.Drawing.Size(268, 120);
			this.recPicBox.TabIndex = 60;
			this.recPicBox.TabStop = false;
			// 
			// tagCloudButton
			// 
			this.tagCloudButton.Image = ((System.Drawing.Image)(resources.GetObject("tagCloudButton.Image")));
			this.tagCloudButton.Location = new System.Drawing.Point(88, 364);
			this.tagCloudButton.Name = "tagCloudButton";
			this.tagCloudButton.Size = new System.Drawing.Size(34, 34);
			this.tagCloudButton.TabIndex = 61;
			this.tagCloudButton.TabStop = false;
			this.tagCloudButton.Click += new System.EventHandler(this.tagCloudMenuItem_Click);
			// 
			// FaqMenuItem
			// 
			this.FaqMenuItem.Index = 1;
			this.FaqMenuItem.Text = "FAQ";
			this.FaqMenuItem.Click+=new EventHandler(FaqMenuItem_Click);
			// 
			// SelteMexMain
			// 
			this.AutoScale = false;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.Silver;
			this.ClientSize = new System.Drawing.Size(292, 426);
			this.ContextMenu = this.contextMenu1;
			this.Controls.Add(this.tagCloudButton);
			this.Controls.Add(this.LogoDisp);
			this.Controls.Add(this.CurrPlaying);
			this.Controls.Add(this.playlistBuilderButton);
			this.Controls.Add(this.communityButton);
			this.Controls.Add(this.preferencesButton);
            this.Controls.Add(this.RemoteControl);
			this.Controls.Add(this.VersionDisp);
			this.Controls.Add(this.RecHeader);
			this.Controls.Add(this.StatusDisplay);
			this.Controls.Add(this.recWaitingPanel);
			this.Controls.Add(this.randomTrackPanel);
			this.Controls.Add(this.recListBox1);
			this.Controls.Add(this.recPicBox);
			this.Controls.Add(this.TagDisp);
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World, ((System.Byte)(0)));
			this.KeyPreview = true;
			this.Name = "SelteMexMain";
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "TITLE";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.SelteMexMain_Closing);
			this.ResumeLayout(false);

		}
		#endregion
		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			// Errors are logged through MSLogger and then rethrown, so start-up failures still end
			// the process.
			try {
				Application.EnableVisualStyles();
				Application.DoEvents();
				int count = 0;

				// Counts processes with this executable name whose main module can be read.
				foreach (Process mo in Process.GetProcessesByName("SelteMex"))
				{
					try 
					{
						// The modules of another user's process cannot be read. Such processes
						// throw and are skipped, so they never add to the count.
						ProcessModule main = mo.MainModule;
					} 
					catch (Exception) 
					{
						continue;
					}
					count += 1;
				}
				// The count includes this process, so exactly one match means no other copy of
				// SelteMex.exe runs for this user. With two or more matches this copy returns
				// without showing a window.
				if(count==1) {
					// The constructor may have aborted set-up by setting closeFlag, in which case
					// the message loop is never started.
					SelteMexMain dlg = new SelteMexMain();
					if(!dlg.closeFlag)
						Application.Run(dlg);
				}

			} 
			catch(Exception ex) {
				WelriRia.MSLogger.error("Unhandled exception in SelteMexMain",ex);
				throw ex;
			}
		}
		#region language
		void InitLang() {
			// Each string comes from the data manager's resource manager for its current culture.
			// Any exception stops the rest of the lookups silently: later captions keep their
			// designer text and later message fields stay empty.
			try {
				this.myTitle = this.myDataMan.ResManager.GetString("Main_Title",this.myDataMan.CurrentCulture);
				this.RecHeader.Text = this.myDataMan.ResManager.GetString("Recs",this.myDataMan.CurrentCulture);

				this.importErrorTitle = this.myDataMan.ResManager.GetString("Playlist_Import_Error_Title",this.myDataMan.CurrentCulture);
				this.importErrorMessage = this.myDataMan.ResManager.GetString("Playlist_Import_Error_Message",this.myDataMan.CurrentCulture);
				this.exportErrorTitle = this.myDataMan.ResManager.GetString("Playlist_Export_Error_Title",this.myDataMan.CurrentCulture);
				this.playlistSizeMessage = this.myDataMan.ResManager.GetString("Playlist_Size_Message",this.myDataMan.CurrentCulture);
				this.exportCompleteMessage = this.myDataMan.ResManager.GetString("Playlist_Export_Complete_Message",this.myDataMan.CurrentCulture);
				this.exportCompleteTitle = this.myDataMan.ResManager.GetString("Playlist_Export_Complete_Title",this.myDataMan.CurrentCulture);

				this.WindowsMenu.Text = this.myDataMan.ResManager.GetString("Menu_Windows",this.myDataMan.CurrentCulture);
				this.PlayListBuilderMenuItem.Text = this.myDataMan.ResManager.GetString("Menu_Playlist_Builder",this.myDataMan.CurrentCulture);
				this.CommunityMenuItem.Text = this.myDataMan.ResManager.GetString("Menu_Community",this.myDataMan.CurrentCulture);

				this.PlaylistMenu.Text = this.myDataMan.ResManager.GetString("Playlist",this.myDataMan.CurrentCulture);
				this.PlaylistImportMenuItem.Text  = this.myDataMan.ResManager.GetString("Menu_Playlist_Import",this.myDataMan.CurrentCulture);
				this.PlaylistExportMenuItem.Text  = this.myDataMan.ResManager.GetString("Menu_Playlist_Export",this.myDataMan.CurrentCulture);

				this.RebuildLibraryMenuItem.Text = this.myDataMan.ResManager.GetString("Menu_Rebuild_Library",this.myDataMan.CurrentCulture);
				this.VisibilityMenuItem.Text = this.myDataMan.ResManager.GetString("Menu_Visibility",this.myDataMan.CurrentCulture);
				this.PreferencesMenuItem.Text = this.myDataMan.ResManager.GetString("Menu_Preferences",this.myDataMan.CurrentCulture);

				this.HelpMenuItem.Text = this.myDataMan.ResManager.GetString("Menu_Help",this.myDataMan.CurrentCulture);
				this.AboutMenuItem.Text = this.myDataMan.ResManager.GetString("Menu_About",this.myDataMan.CurrentCulture);

				this.showMenuItem.Text = this.myDataMan.ResManager.GetString("Menu_Show",this.myDataMan.CurrentCulture);
				this.hideMenuItem.Text = this.myDataMan.ResManager.GetString("Menu_Hide",this.myDataMan.CurrentCulture);
				this.exitMenuItem.Text = this.myDataMan.ResManager.GetString("Menu_Exit",this.myDataMan.CurrentCulture);

				this.tagCloudMenuItem.Text = this.myDataMan.ResManager.GetString("TagCloud",this.myDataMan.CurrentCulture);

				this.WebMenuItem.Text=this.myDataMan.ResManager.GetString("Menu_Web_Category",this.myDataMan.CurrentCulture);
				this.HomepageMenuItem.Text=this.myDataMan.ResManager.GetString("Menu_Web_Home",this.myDataMan.CurrentCulture);
				this.UserProfileMenuItem.Text=this.myDataMan.ResManager.GetString("Menu_Web_My_Profile",this.myDataMan.CurrentCulture);
				this.UserRecsMenuItem.Text=this.myDataMan.ResManager.GetString("Menu_Web_My_Recommendations",this.myDataMan.CurrentCulture);
				this.PrivacyPolicyMenuItem.Text=this.myDataMan.ResManager.GetString("Privacy_Policy",this.myDataMan.CurrentCulture);
                this.AutoGenPlistMenuItem.Text=this.myDataMan.ResManager.GetString("Auto_Gen_Plists",this.myDataMan.CurrentCulture);                
                this.WhatsNewMenuItem.Text=this.myDataMan.ResManager.GetString("Menu_Whats_New",this.myDataMan.CurrentCulture);      
				this.FaqMenuItem.Text=this.myDataMan.ResManager.GetString("Menu_FAQ",this.myDataMan.CurrentCulture); 

			}
			catch {}
		
		}
		/// <summary>
		/// Loads the icons and backgrounds from embedded manifest resources by full resource name.
		/// A failure on any one of them skips the remaining assignments and is ignored.
		/// </summary>
		void LoadResources() {
			try {
				System.Reflection.Assembly assem = System.Reflection.Assembly.GetExecutingAssembly(); 

				this.Icon = new Icon(assem.GetManifestResourceStream("SelteMex.UI_Layer.img.application_icon.ico"));
				this.TrayNotify.Icon = new Icon(assem.GetManifestResourceStream("SelteMex.UI_Layer.img.application_system_tray_icon.ico"));
				this.BackgroundImage = Image.FromStream(assem.GetManifestResourceStream("SelteMex.UI_Layer.img.main_background.png"));
				this.recPicBox.Image = Image.FromStream(assem.GetManifestResourceStream("SelteMex.UI_Layer.img.main_recommendations_background.png"));
			}
			catch (Exception) {}
		}
		#endregion
		

		private void InitTransparentForm() {
			// SetupForm comes from the BorderlessForm base; the custom title bar is added
			// afterwards, on top of the designer layout.
			SetupForm(false);
			this.titleBar = new SelteMexTitleBar();
			this.SuspendLayout();
			// 
			// titleBar
			// 
			this.titleBar.BackColor = System.Drawing.Color.Transparent;
			this.titleBar.Location = new System.Drawing.Point(0, 0);
			this.titleBar.Name = "TitleBar";
			this.titleBar.ShowMinimize = true;
			// Spans the full form width at 22 pixels high, so it depends on the form size already
			// being set by InitializeComponent.
			this.titleBar.Size = new System.Drawing.Size(this.Width,22);
			this.titleBar.TabIndex = 15;
			// The form's Text gets the localized title while the drawn title bar shows no text.
			this.Text = this.myTitle;
			this.titleBar.TitleText = "";

			this.Controls.Add(this.titleBar);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// A real close saves the window position and visibility, closes the child windows, stops
		/// the controller, saves the settings and hides the tray icon. Any other close request is
		/// cancelled and the form only hides.
		/// </summary>
		private void SelteMexMain_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
			if(closeFlag) {
				mySettings.MainSaveLocation = this.Location;
				mySettings.Visible = this.myDataMan.Visible;
				try {
					// The builder or community window may never have been created or may already
					// be disposed; the resulting exceptions are swallowed so shutdown continues.
					playListBuilder.Close();
				}
				catch {}
				try {
					communityForm.Close();
				}
				catch {}
				if(myController!=null)
					myController.StopController();
				
				// Saved after StopController so that settings changed during shutdown, such as the
				// location and visibility set above, are written.
				mySettings.Save();
				if(this.PrefsDialog != null)
				{
					PrefsDialog = null;
				}
				// Hiding the NotifyIcon removes its icon from the notification area before the
				// process exits.
				TrayNotify.Visible=false;
			}
			else {
				// Closing from the title bar or the keyboard only hides the window; the program
				// keeps running behind the tray icon until closeFlag is set.
				e.Cancel = true;
				this.Hide();
			}
		}

		/// <summary>
		/// Only the online-dependent features are toggled here; preferences, tag cloud and export
		/// are controlled by other events and stay as they are.
		/// </summary>
		void myController_OnlineStatusChange() {
			bool newStatus = myDataMan.Online;
			if(newStatus) {
				CommunityMenuItem.Enabled = newStatus;
				communityButton.Enabled = newStatus;
				PlayListBuilderMenuItem.Enabled = newStatus;
				playlistBuilderButton.Enabled = newStatus;
				HomepageMenuItem.Enabled = newStatus;
				UserProfileMenuItem.Enabled = newStatus;
                UserRecsMenuItem.Enabled = newStatus;
				RebuildLibraryMenuItem.Enabled = newStatus;
				AutoGenPlistMenuItem.Enabled = newStatus;
			}
			else {
				CommunityMenuItem.Enabled = false;
				communityButton.Enabled = false;
				PlayListBuilderMenuItem.Enabled = false;
				playlistBuilderButton.Enabled = false;
				HomepageMenuItem.Enabled = false;
				UserProfileMenuItem.Enabled = false;
                UserRecsMenuItem.Enabled = false;
				RebuildLibraryMenuItem.Enabled = false;
				AutoGenPlistMenuItem.Enabled = false;
			}
		}
		/// <summary>
		/// Setting the flag first lets SelteMexMain_Closing perform the real shutdown instead of
		/// cancelling and hiding.
		/// </summary>
		void myController_ControllerHasShutDown() {
			closeFlag = true;
			this.Close();
		}
		/// <summary>
		/// Rebuild stays disabled while the library is being populated and is re-enabled by
		/// myController_FinishedPopulatingLibrary.
		/// </summary>
		void myController_BeginningToPopulateLibrary() {
			RebuildLibraryMenuItem.Enabled = false;
		}
		void myController_FinishedPopulatingLibrary() {
			RebuildLibraryMenuItem.Enabled = true;
		}
		/// <summary>
		/// Rebuilds the pending queue from the data manager's contact list and hides the current
		/// alert. If any contacts are queued, it shows the first one again. Example: with contacts
		/// A, B and C all REQUESTED, A is shown and the queue holds B and C; each closed alert then
		/// shows the next one.
		/// </summary>
		void myController_ContactsUpdated() {
			if(this.contactsWithMessages != null) {
				this.contactsWithMessages.Clear();
			}
			this.contactsWithMessages = new ArrayList();
            this.contactMessageAlert.Hide();
			for(int i=0; i<this.myDataMan.ContactList.Count; i++) {
				MSContact c = (MSContact)this.myDataMan.ContactList[i];
				// Only contacts whose status is REQUESTED are queued; all others are ignored.
				if(c.ContactStatus == MSContact.Status.REQUESTED) {
					this.contactsWithMessages.Add(c);
				}
			}
			if(this.contactsWithMessages.Count > 0) {
				// The first contact is removed from the queue before it is shown, so it is not
				// shown a second time when this alert closes.
				MSContact c = (MSContact)this.contactsWithMessages[0];
				this.contactsWithMessages.Remove(c);
				this.contactMessageAlert.SetName(c.Alias);
				this.contactMessageAlert.SetPageLink(c.ContentURI);
				this.contactMessageAlert.SetMessage(c.RequestMessage);
				this.contactMessageAlert.Contact = c;
				this.contactMessageAlert.Show();
			}
		}
        /// <summary>
        /// Creates the hidden popup and wires its Closed event, so that each close chains to the
        /// next pending request.
        /// </summary>
        private void NewContactMessageAlert() {
            contactMessageAlert = new AlertPopup();
            contactMessageAlert.Visible = false;
            contactMessageAlert.InitControl(myDataMan, myController);
            contactMessageAlert.Closed += new System.EventHandler(contactMessageAlert_Closed);
        }

        /// <summary>
        /// Runs when the user closes an alert; the same queue is drained one contact per close.
        /// </summary>
        private void contactMessageAlert_Closed(object sender,System.EventArgs e) {
            // A closed alert is disposed, so the next request gets a new one.
            NewContactMessageAlert();
            // if we've got more pending requests to display, do so now
            if(this.contactsWithMessages.Count > 0) {
				MSContact c = (MSContact)this.contactsWithMessages[0];
				this.contactsWithMessages.Remove(c);
				this.contactMessageAlert.SetName(c.Alias);
				this.contactMessageAlert.SetPageLink(c.ContentURI);
				this.contactMessageAlert.SetMessage(c.RequestMessage);
				this.contactMessageAlert.Contact = c;
				this.contactMessageAlert.Show();
			}
        }

		private void PlayListBuilderMenuItem_Click(object sender,System.EventArgs e) {
			// The menu item shares this handler with the icon, so the icon's IgnoreClick flag also
			// blocks clicks from the menu.
			if(playlistBuilderButton.IgnoreClick)
				return;
			// When the library is neither built nor partial, the user is offered population; OK
			// starts it and then goes on to open the builder, while Cancel stops here.
			if(mySettings.GetLibraryState() != LibraryState.BUILT && mySettings.GetLibraryState() != LibraryState.PARTIAL
				&& mySettings.GetLibraryState() != LibraryState.PARTIAL_REBUILD) {
				DialogResult result = borderlessMessageBox.Show(this.myDataMan,this.myDataMan.ResManager.GetString("Playlist_Builder_NotBuilt",
					this.myDataMan.CurrentCulture),this.myDataMan.ResManager.GetString("Playlist_Builder",this.myDataMan.CurrentCulture),MessageBoxButtons.OKCancel);
				if(result == DialogResult.OK) {
					myController.PopulateLibrary();
				}
				else {
					return;
				}
			}
			else if(mySettings.GetLibraryState() == LibraryState.PARTIAL || mySettings.GetLibraryState() == LibraryState.PARTIAL_REBUILD) {
				// A partial or partially rebuilt library only needs confirmation before the
				// builder opens.
				DialogResult result = borderlessMessageBox.Show(this.myDataMan,this.myDataMan.ResManager.GetString("PlayListBuilder_Partial",this.myDataMan.CurrentCulture),this.myDataMan.ResManager.GetString("Playlist_Builder_Title",this.myDataMan.CurrentCulture),MessageBoxButtons.OKCancel,MessageBoxIcon.Information);
				if(result != DialogResult.OK) {
					return;
				}
			}
			
			// When the track playing came from a playlist, the user can seed the builder with that
			// playlist. No, which is the default button, opens the ordinary builder; Yes closes
			// any open builder and asks the controller for the playlist.
			if(myDataMan.CurrentTrack != null && myDataMan.CurrentTrack.Source == PlaySource.PLAYLIST) {
				string plName = myDataMan.CurrentTrack.Playlist;
				string template = myDataMan.ResManager.GetString("Main_PlayListBuilder_Message_Text",myDataMan.CurrentCulture);
				// The **NAME** placeholder is replaced by the quoted playlist name; for example, a
				// playlist named Road gives 'Road' in the message.
				string msg = template.Replace("**NAME**","'"+plName+"'");
				string caption = myDataMan.ResManager.GetString("Main_PlayListBuilder_Message_Caption",myDataMan.CurrentCulture);
				DialogResult result = borderlessMessageBox.Show(this.myDataMan,msg,caption,MessageBoxButtons.YesNo,MessageBoxIcon.Question,MessageBoxDefaultButton.Button2);
				if(result == DialogResult.No) {
					ShowPlayListBuilder();
					return;
				}
				else {
					//hide building list
					try {
						// If no builder exists, Close throws, the exception is swallowed and the
						// null assignment is skipped, which leaves the field unchanged.
						playListBuilder.Close();
						playListBuilder = null;
					}
					catch {}
					msg = myDataMan.ResManager.GetString("PlayListBuilderWaitDialog_Message_Text",myDataMan.CurrentCulture);
					caption = myDataMan.ResManager.GetString("PlayListBuilderWaitDialog_Message_Caption",myDataMan.CurrentCulture);
					this.playlistBuilderWaitDialog = new PlaylistBuilderWaitDialog(msg,caption);
					this.playlistBuilderWaitDialog.InitControl(myDataMan,myController);
					this.playlistBuilderWaitDialog.StartPosition = FormStartPosition.CenterScreen;
					this.playlistBuilderWaitDialog.Show();
					this.myController.RequestCurrentPlaylistInfo(new CommandClientMSPlaylist(handler_PlaylistBuilder));
				}
			}
			else
				ShowPlayListBuilder();
		}
		/// <summary>
		/// Completion callback for RequestCurrentPlaylistInfo. It closes the wait dialog and opens
		/// a builder seeded with the playlist only when the playlist is non-null, has tracks and is
		/// not flagged too big; otherwise it opens the ordinary builder.
		/// </summary>
		private void handler_PlaylistBuilder(CommandStatus status, MSPlaylist pl) {
			if(this.playlistBuilderWaitDialog != null) {
				this.playlistBuilderWaitDialog.Close();
				this.playlistBuilderWaitDialog = null;
			}
			if(pl != null && pl.Tracks.Count > 0 && !pl.PlaylistTooBig) {
				this.playListBuilder = new PlayListBuilder(pl);
				this.playListBuilder.InitControl(myDataMan,myController);
				this.playListBuilder.Show();
			}
			else
				ShowPlayListBuilder();
		}

		/// <summary>
		/// Reuses the existing builder window when Show succeeds. If the field is null or the
		/// window is disposed, Show throws and a new builder is created. A minimized window is then
		/// restored.
		/// </summary>
		void ShowPlayListBuilder() {
			try {
				this.playListBuilder.Show();
				this.playListBuilder.BringToFront();
			}
			catch {
				this.playListBuilder = new PlayListBuilder();
				this.playListBuilder.InitControl(myDataMan,myController);
				this.playListBuilder.Show();
			}
			if(this.playListBuilder.WindowState == FormWindowState.Minimized) {
				this.playListBuilder.WindowState = FormWindowState.Normal;
				this.playListBuilder.Show();
			}

		}
		/// <summary>
		/// Same flow as the playlist builder, with a difference: an unbuilt library while offline
		/// only shows a warning, and the offer to populate uses Yes/No.
		/// </summary>
		private void tagCloudMenuItem_Click(object sender,System.EventArgs e) {
			if(tagCloudButton.IgnoreClick)
				return;

			if(mySettings.GetLibraryState() == LibraryState.PARTIAL ||
				mySettings.GetLibraryState() == LibraryState.PARTIAL_REBUILD) {
				DialogResult res = borderlessMessageBox.Show(myDataMan,myDataMan.ResManager.GetString("TagCloud_Partial",myDataMan.CurrentCulture),
					myDataMan.ResManager.GetString("TagCloud_Title",myDataMan.CurrentCulture),MessageBoxButtons.OKCancel,MessageBoxIcon.Information);
				if(res != DialogResult.OK)
					return;
			}
			else if(mySettings.GetLibraryState() != LibraryState.BUILT) {
				if(!myDataMan.Online) {
					borderlessMessageBox.Show(myDataMan,myDataMan.ResManager.GetString("TagCloud_NotBuilt_Offline",myDataMan.CurrentCulture),
						myDataMan.ResManager.GetString("TagCloud_Title",myDataMan.CurrentCulture),MessageBoxButtons.OK,MessageBoxIcon.Warning);
					return;
				}
				DialogResult result = borderlessMessageBox.Show(this.myDataMan,this.myDataMan.ResManager.GetString("Playlist_Builder_NotBuilt",
					this.myDataMan.CurrentCulture),this.myDataMan.ResManager.GetString("TagCloud_Title",this.myDataMan.CurrentCulture),MessageBoxButtons.YesNo,MessageBoxIcon.Warning);
				// Yes starts population and still opens the tag cloud below; No leaves without
				// opening it.
				if(result == DialogResult.Yes) {
					myController.PopulateLibrary();
				}
				else {
					return;
				}			
			}
			// Reuses the existing tag cloud when possible; a null or disposed window throws, and a
			// new one is created.
			try {
				this.tagCloud.Show();
				this.tagCloud.BringToFront();
			}
			catch {
				this.tagCloud = new TagCloud();
				this.tagCloud.InitControl(myDataMan,myController);
				this.tagCloud.Show();
			}
			if(this.tagCloud.WindowState == FormWindowState.Minimized) {
				this.tagCloud.WindowState = FormWindowState.Normal;
				this.tagCloud.Show();
			}
		}
		
		private void CommunityMenuItem_Click(object sender,System.EventArgs e) {
			if(communityButton.IgnoreClick)
				return;
				
			Rectangle rect = System.Windows.Forms.SystemInformation.WorkingArea;
			try {
				// Reuses the shared static window; when it is null or disposed, the catch block
				// creates it and chooses where to place it.
				communityForm.Show();
				communityForm.BringToFront();
			}
			catch(Exception)
			{
				communityForm = new CommunityForm();
				communityForm.InitControl(myDataMan,myController);
				// An unusable saved location places the window beside the main form, 40 px below
				// its top. It goes to the right when the main form's left edge is in the left half
				// of the maximum window width, otherwise to the left. Example: with that width at
				// 1300, a main form at Left 988 puts the window at X = 988 minus its width.
				if((myDataMan.CommunitySaveLocation.X==0 && myDataMan.CommunitySaveLocation.Y==0) ||
					(myDataMan.CommunitySaveLocation.X<0 || myDataMan.CommunitySaveLocation.Y<0) ||
					(myDataMan.CommunitySaveLocation.X > rect.Width - this.Width) ||
					(myDataMan.CommunitySaveLocation.Y > rect.Height - this.Height)) {
					if(this.Left < SystemInformation.MaxWindowTrackSize.Width / 2)
						communityForm.Location= new Point(this.Location.X+this.Width,this.Location.Y+40);
					else
						communityForm.Location= new Point(this.Location.X-communityForm.Width,this.Location.Y+40);
				}
				else {
					// else the location is saved, is it displayable on this screen?
					if(myDataMan.CommunitySaveLocation.Y >= this.Top && myDataMan.CommunitySaveLocation.Y + myDataMan.CommunitySaveHeight <= this.Bottom &&
						myDataMan.CommunitySaveLocation.X >= this.Left && myDataMan.CommunitySaveLocation.X+166 <= this.Right) {
						// Reached when the saved rectangle, taking the community window as 166 px
						// wide and CommunitySaveHeight tall, lies entirely inside the main form
						// and would be hidden behind it, so it is moved beside the main form
						// instead.
						if(this.Left < SystemInformation.MaxWindowTrackSize.Width / 2)
							communityForm.Location= new Point(this.Location.X+this.Width,this.Location.Y+40);
						else
							communityForm.Location= new Point(this.Location.X-communityForm.Width,this.Location.Y+40);
					}
					else
						communityForm.Location = myDataMan.CommunitySaveLocation;
				}
				communityForm.Show();
			}
			// A window restored from the minimized state gets Normal state and is shown again.
			if(communityForm.WindowState == FormWindowState.Minimized) {
				communityForm.WindowState = FormWindowState.Normal;
				communityForm.Show();
			}
		}

		/// <summary>
		/// A partial library needs confirmation. An unbuilt library offline only warns; online it
		/// offers population and then returns either way, so the import dialog never opens in that
		/// case.
		/// </summary>
		private void PlaylistImportMenuItem_Click(object sender, System.EventArgs e)
		{
			if(mySettings.GetLibraryState() == LibraryState.PARTIAL ||
				mySettings.GetLibraryState() == LibraryState.PARTIAL_REBUILD) {
				DialogResult res = borderlessMessageBox.Show(this.myDataMan,this.myDataMan.ResManager.GetString("Playlist_Import_Partial",myDataMan.CurrentCulture),
					this.myDataMan.ResManager.GetString("Playlist_Import_Title",myDataMan.CurrentCulture),MessageBoxButtons.OKCancel,MessageBoxIcon.Information);
				if(res != DialogResult.OK)
					return;
			}
			else if(mySettings.GetLibraryState() != LibraryState.BUILT) {
				if(!myDataMan.Online) {
					borderlessMessageBox.Show(myDataMan,myDataMan.ResManager.GetString("Playlist_Import_NotBuilt_Offline",myDataMan.CurrentCulture),
						myDataMan.ResManager.GetString("Playlist_Import_Title",myDataMan.CurrentCulture),MessageBoxButtons.OK,MessageBoxIcon.Warning);
					return;
				}
				DialogResult result = borderlessMessageBox.Show(this.myDataMan,this.myDataMan.ResManager.GetString("Playlist_Import_NotBuilt",
					this.myDataMan.CurrentCulture),this.myDataMan.ResManager.GetString("Playlist_Import_Title",this.myDataMan.CurrentCulture),MessageBoxButtons.YesNo,MessageBoxIcon.Warning);
				if(result == DialogResult.Yes) {
					myController.PopulateLibrary();
				}
				return;
			}
			System.IO.Stream stream;
			OpenFileDialog fileDlg = new OpenFileDialog();
			// The filter lists XSPF playlists first and all files second; RestoreDirectory puts
			// the working directory back after the dialog closes.
			fileDlg.Filter = "Playlist files (*.xspf)|*.xspf|All files (*.*)|*.*";
			fileDlg.RestoreDirectory = true;
			if (fileDlg.ShowDialog() == DialogResult.OK) {
				if ((stream = fileDlg.OpenFile()) != null)
				{
					try {
						// Parsing happens on the UI thread; a stream that fails to parse ends in
						// the catch block below, which shows the localized import error.
						MSPlaylist pl = new MSPlaylist(stream);
						if(pl != null) {
							WaitDialog dlg = new WaitDialog(myDataMan.ResManager.GetString("Playlist_Import_Message",myDataMan.CurrentCulture),
								myDataMan.ResManager.GetString("Playlist_Import_Title",myDataMan.CurrentCulture));
							dlg.InitControl(myDataMan,myController);
							// The wait dialog's close method is passed as the completion callback,
							// so the controller's import result closes it.
							myController.ImportPlaylist(pl,new CommandClient(dlg.WaitDialog_closeEvent));                                
							dlg.Show();
						}
					}
					catch(Exception) {
						borderlessMessageBox.Show(this.myDataMan,this.importErrorMessage,this.importErrorTitle);
					}
				}
			}
		}

		private void PlaylistExportMenuItem_Click(object sender, System.EventArgs e)
		{
			// Unlike the other handlers, a partial library only shows an offline notice and then
			// continues to the export below.
			if(mySettings.GetLibraryState() == LibraryState.PARTIAL ||
				mySettings.GetLibraryState() == LibraryState.PARTIAL_REBUILD) {
				if(!myDataMan.Online) {
					borderlessMessageBox.Show(myDataMan,myDataMan.ResManager.GetString("Playlist_Export_Partial_Offline",myDataMan.CurrentCulture),
						myDataMan.ResManager.GetString("Playlist_Export_Title",myDataMan.CurrentCulture),MessageBoxButtons.OK,MessageBoxIcon.Information);
				}
			}
			else if(mySettings.GetLibraryState() != LibraryState.BUILT) {
				if(!myDataMan.Online) {
					borderlessMessageBox.Show(myDataMan,myDataMan.ResManager.GetString("Playlist_Export_NotBuilt_Offline",myDataMan.CurrentCulture),
						myDataMan.ResManager.GetString("Playlist_Export_Title",myDataMan.CurrentCulture),MessageBoxButtons.OK,MessageBoxIcon.Warning);
					return;
				}
				DialogResult result = borderlessMessageBox.Show(this.myDataMan,this.myDataMan.ResManager.GetString("Playlist_Export_NotBuilt",
					this.myDataMan.CurrentCulture),this.myDataMan.ResManager.GetString("Playlist_Export_Title",this.myDataMan.CurrentCulture),MessageBoxButtons.YesNo,MessageBoxIcon.Warning);
				if(result == DialogResult.Yes) {
					myController.PopulateLibrary();
				}
				return;
			}
			// The dialog stays open until handler_PlaylistExport receives the controller's answer
			// about the current playlist.
			playlistExportWaitDialog = new PlaylistExportDialog();				
			playlistExportWaitDialog.InitControl(myDataMan,myController);
			playlistExportWaitDialog.StartPosition = FormStartPosition.CenterScreen;
			playlistExportWaitDialog.Show();
			myController.RequestCurrentPlaylistInfo(new CommandClientMSPlaylist(handler_PlaylistExport));
		}
		/// <summary>
		/// Writes the current playlist as XSPF text when it is non-null, has tracks and is not
		/// flagged too big; otherwise it shows the playlist-size message.
		/// </summary>
		private void handler_PlaylistExport(CommandStatus status, MSPlaylist pl) {
			if(this.playlistExportWaitDialog != null) {
				this.playlistExportWaitDialog.Close();
				this.playlistExportWaitDialog = null;
			}
			if(pl != null && pl.Tracks.Count > 0 && !pl.PlaylistTooBig) {
				System.IO.Stream stream;
				SaveFileDialog fileDlg = new SaveFileDialog();
				fileDlg.Filter = "Playlist files (*.xspf)|*.xspf|All files (*.*)|*.*";
				fileDlg.OverwritePrompt = true;
				fileDlg.RestoreDirectory = true;
				if (fileDlg.ShowDialog() == DialogResult.OK) {
					if ((stream = fileDlg.OpenFile()) != null)
					{
						System.IO.StreamWriter writer = new StreamWriter(stream);
						writer.Write(pl.toXSPF());
						// Closing the writer also closes the stream that the save dialog opened.
						writer.Close();
					}
				}
			}
			else {
				borderlessMessageBox.Show(this.myDataMan,this.playlistSizeMessage,this.exportErrorTitle);
			}
		}

		private void RebuildLibraryMenuItem_Click(object sender, System.EventArgs e)
		{			
			DialogResult result = borderlessMessageBox.Show(this.myDataMan,this.myDataMan.ResManager.GetString("RebuildLibrary_Message",this.myDataMan.CurrentCulture),
				this.myDataMan.ResManager.GetString("RebuildLibrary_Title",this.myDataMan.CurrentCulture),MessageBoxButtons.OKCancel,MessageBoxIcon.Information,MessageBoxDefaultButton.Button2);
			if(result == DialogResult.OK) {
				myController.RebuildLibrary(false);
			}
		}

		/// <summary>
		/// Shared by the menu item and the icon. An already visible dialog is brought forward
		/// instead of being opened a second time.
		/// </summary>
		private void PreferencesMenuItem_Click(object sender, System.EventArgs e)
		{
			if(preferencesButton.IgnoreClick)
				return;

			if(this.PrefsDialog.Visible)
			{
			 this.PrefsDialog.BringToFront();
			 return;
			}
			
			// Modal, so the main window is blocked until preferences close.
			this.PrefsDialog.ShowDialog();
		}

        /// <summary>
        /// Gatekeeping identical to import: an unbuilt library never reaches the auto-playlist
        /// dialog, even after the user agrees to populate it.
        /// </summary>
        private void AutoGenPlistMenuItem_Click(object sender,System.EventArgs e) {
			if(mySettings.GetLibraryState() == LibraryState.PARTIAL ||
				mySettings.GetLibraryState() == LibraryState.PARTIAL_REBUILD) {
				DialogResult res = borderlessMessageBox.Show(this.myDataMan,myDataMan.ResManager.GetString("Auto_Gen_Partial",myDataMan.CurrentCulture),
					myDataMan.ResManager.GetString("Auto_Gen_Plists",myDataMan.CurrentCulture),MessageBoxButtons.OKCancel,MessageBoxIcon.Information);
				if(res != DialogResult.OK)
					return;
			}
			else if(mySettings.GetLibraryState() != LibraryState.BUILT) {
				if(!myDataMan.Online) {
					borderlessMessageBox.Show(myDataMan,myDataMan.ResManager.GetString("Auto_Gen_NotBuilt_Offline",myDataMan.CurrentCulture),
						myDataMan.ResManager.GetString("Auto_Gen_Plists",myDataMan.CurrentCulture),MessageBoxButtons.OK,MessageBoxIcon.Warning);
					return;
				}
				DialogResult result = borderlessMessageBox.Show(this.myDataMan,this.myDataMan.ResManager.GetString("Auto_Gen_NotBuilt",
					this.myDataMan.CurrentCulture),this.myDataMan.ResManager.GetString("Auto_Gen_Plists",this.myDataMan.CurrentCulture),MessageBoxButtons.YesNo,MessageBoxIcon.Warning);
				if(result == DialogResult.Yes) {
					myController.PopulateLibrary();
				}
				return;
			}
		
            // A new dialog is created on every click, independent of any earlier one.
            AutoGenPlaylist autoGenDialog = new AutoGenPlaylist(myDataMan,myController);
            autoGenDialog.StartPosition = FormStartPosition.CenterScreen;
            autoGenDialog.Show();
        }

		private void exitMenuItem_Click(object sender, System.EventArgs e)
		{
			// Setting the flag makes the following Close perform the full shutdown in
			// SelteMexMain_Closing.
			closeFlag = true;
			this.Close();
		}
		private void showMenuItem_Click(object sender, System.EventArgs e)
		{
			this.Show();
		}
		private void hideMenuItem_Click(object sender, System.EventArgs e)
		{
			this.Hide();
		}
		/// <summary>
		/// Double-clicking the tray icon also restores the window if it was minimized, not just
		/// hidden.
		/// </summary>
		private void TrayNotify_DoubleClick(object sender,System.EventArgs e) {
			this.Show();
			this.WindowState = FormWindowState.Normal;
		}
		/// <summary>
		/// Toggles from the data manager's current flag and updates the check mark at once;
		/// myController_VisibilityChanged keeps it in step if the controller later reports another
		/// value.
		/// </summary>
		private void VisibilityMenuItem_Click(object sender, System.EventArgs e)
		{
			if(myDataMan.Visible) {
				myController.SetVisibility(false);
				VisibilityMenuItem.Checked = false;
			}
			else {
				myController.SetVisibility(true);
				VisibilityMenuItem.Checked = true;
			}
		}

		private void myController_VisibilityChanged() {
			if(myDataMan.Visible) {
				VisibilityMenuItem.Checked = true;
			}
			else {
				VisibilityMenuItem.Checked = false;
			}
		}
		/// <summary>
		/// Export is enabled only while a track from a playlist is playing, and disabled when
		/// playback stops. Any other player state leaves the item as it was.
		/// </summary>
		private void myController_PlayerStateChange() {
			if(myDataMan.PlayerState == PlayingState.PLAYING) {
				if(myDataMan.CurrentTrack.Source == PlaySource.PLAYLIST) {
					PlaylistExportMenuItem.Enabled = true;
				}
				else {
					PlaylistExportMenuItem.Enabled = false;
				}
			}
			else if(myDataMan.PlayerState == PlayingState.STOPPED) {
				PlaylistExportMenuItem.Enabled = false;
			}
		}
		/// <summary>
		/// A new About form is created on every click, so several can be open at the same time.
		/// </summary>
		private void AboutMenuItem_Click(object sender, System.EventArgs e)
		{	
			this.AboutForm = new SelteMexAbout();
			this.AboutForm.InitUI(myDataMan);
			this.AboutForm.Show();
		}

        /// <summary>
        /// The controller is fully started at this point, so preferences can be initialized against
        /// it. Preferences, tag cloud and the status display become usable only from here.
        /// </summary>
        private void myController_StartupFinished() {
            this.PrefsDialog.InitControl(myDataMan,myController);
			this.preferencesButton.Enabled = true;
			this.PreferencesMenuItem.Enabled = true;
			this.StatusDisplay.Visible = true;
			this.tagCloudButton.Enabled = true;
			this.tagCloudMenuItem.Enabled = true;
        }  
		private void HomepageMenuItem_Click(object sender, System.EventArgs e)
		{
			// Without both stored credentials the public site opens; otherwise the user's homepage
			// is opened with the name and password passed to LaunchUrl.
			if(myDataMan.UserName.Equals(String.Empty) || myDataMan.Password.Equals(String.Empty)) {
				MSUtility.LaunchUrl(myDataMan.URLs.WebsiteUrl);
			} else {
				MSUtility.LaunchUrl(myDataMan.URLs.UserHomepageUrl, myDataMan.UserName, myDataMan.Password );
			}
		}
		
        private void UserProfileMenuItem_Click(object sender, System.EventArgs e)
		{
            // The alias and a trailing slash are appended to the base URL; for example, a base
            // ending in users/ with alias sam gives users/sam/.
            MSUtility.LaunchUrl(myDataMan.URLs.UserProfileUrl + myDataMan.UserAlias + "/", myDataMan.UserName, myDataMan.Password );
		}
            
		private void PrivacyPolicyMenuItem_Click(object sender, System.EventArgs e)
		{
			// A public page, opened without credentials.
			MSUtility.LaunchUrl(myDataMan.URLs.PrivacyPolicyUrl);
		}
        
        private void WhatsNewMenuItem_Click(object sender, System.EventArgs e)
        {
            MSUtility.LaunchUrl(myDataMan.URLs.WhatsNewUrl);
        }
        private void UserRecsMenuItem_Click(object sender, System.EventArgs e)
		{
			// Like the homepage and the profile, this page gets the stored name and password.
			MSUtility.LaunchUrl(myDataMan.URLs.UserRecommendationsUrl, myDataMan.UserName, myDataMan.Password );
		}
		private void FaqMenuItem_Click(object sender,System.EventArgs e) {
			// A public page, opened without credentials.
			MSUtility.LaunchUrl(myDataMan.URLs.FaqUrl);
		}

	}
}
