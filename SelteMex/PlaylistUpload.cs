/*
 * A borderless yes/no dialog that uploads the current playlist in two asynchronous steps, then
 * offers to open the user's playlist web page. The first Yes asks the controller for the current
 * playlist, passing a callback, and locks the form behind a wait cursor. That callback either
 * starts the upload with a second callback or reports that the playlist cannot be uploaded and
 * closes. The upload callback closes on failure. On success it sets visitWebsitePrompt and unlocks
 * the form, so the next Yes launches the site with the stored user name and password. The same
 * data manager and controller are used by every step.
 */
using System;
using System.Reflection;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using WelriRia;

namespace SelteMex
{
	/// <summary>
	/// Summary description for PlaylistUpload.
	/// </summary>
	public class PlaylistUpload : BorderlessForm
	{
		#region MEMBERS
		private SelteMexTitleBar TitleBar;
		private System.Windows.Forms.Label PromptLbl;
		private System.Windows.Forms.Button NoBtn;
		private System.Windows.Forms.Button YesBtn;

		private DataManager myDataMan=null; 
		private SelteMexController myController=null; 

		/// <summary>
		/// False until an upload succeeds. It decides whether Yes starts an upload or opens the web
		/// page.
		/// </summary>
		private bool visitWebsitePrompt = false;
		#endregion

		#region CONSTRUCTORS
		public PlaylistUpload(DataManager data, SelteMexController controller)
		{
			InitializeComponent();

			// cache variables
			myDataMan=data;
			myController=controller;
			
			// initialize StuffYouCanTouch
			Text = data.ResManager.GetString("Playlist_Upload_Title", data.CurrentCulture);
			// Copies the localized title into the custom title bar, which draws the caption for
			// this borderless form. Text must be set first.
			TitleBar.TitleText = Text;

			// set up the form
			SetupForm();

			if(data != null)
			{
				NoBtn.Text = data.ResManager.GetString("No", data.CurrentCulture);
				YesBtn.Text = data.ResManager.GetString("Yes", data.CurrentCulture);
				PromptLbl.Text = data.ResManager.GetString("Playlist_Upload_Prompt", data.CurrentCulture);
			}

			// app icon
			Assembly MainAssembly=Assembly.GetExecutingAssembly();
			// The application icon is read from an embedded .ico resource.
			System.IO.Stream ImageStream=MainAssembly.GetManifestResourceStream("SelteMex.UI_Layer.img.application_icon.ico");

			Icon=new Icon(ImageStream);
		}
		#endregion

		#region MEMBER FUNCTIONS

		#region 'HOUSEKEEPING' FUNCTIONS
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			base.Dispose( disposing );
		}
		#endregion

		#region COMPONENT DESIGNER GENERATED CODE
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.TitleBar = new SelteMex.SelteMexTitleBar();
			this.PromptLbl = new System.Windows.Forms.Label();
			this.NoBtn = new System.Windows.Forms.Button();
			this.YesBtn = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// TitleBar
			// 
			this.TitleBar.BackColor = System.Drawing.Color.Transparent;
			this.TitleBar.Dock = System.Windows.Forms.DockStyle.Top;
			this.TitleBar.Location = new System.Drawing.Point(0, 0);
			this.TitleBar.Name = "TitleBar";
			this.TitleBar.ShowClose = true;
			this.TitleBar.ShowMinimize = false;
			this.TitleBar.Size = new System.Drawing.Size(320, 22);
			this.TitleBar.TabIndex = 0;
			this.TitleBar.TitleText = null;
			// 
			// PromptLbl
			// 
			this.PromptLbl.BackColor = System.Drawing.Color.Transparent;
			this.PromptLbl.Location = new System.Drawing.Point(40, 32);
			this.PromptLbl.Name = "PromptLbl";
			this.PromptLbl.Size = new System.Drawing.Size(248, 40);
			this.PromptLbl.TabIndex = 1;
			this.PromptLbl.Text = "PROMPT";
			this.PromptLbl.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// NoBtn
			// 
			this.NoBtn.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.NoBtn.Location = new System.Drawing.Point(176, 88);
			this.NoBtn.Name = "NoBtn";
			this.NoBtn.TabIndex = 2;
			this.NoBtn.Text = "NO";
			this.NoBtn.Click += new System.EventHandler(this.NoBtn_Click);
			// 
			// YesBtn
			// 
			this.YesBtn.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.YesBtn.Location = new System.Drawing.Point(64, 88);
			this.YesBtn.Name = "YesBtn";
			this.YesBtn.TabIndex = 1;
			this.YesBtn.Text = "YES";
			this.YesBtn.Click += new System.EventHandler(this.YesBtn_Click);
			// 
			// PlaylistUpload
			// 
			this.AutoScale = false;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(320, 120);
			this.Controls.Add(this.YesBtn);
			this.Controls.Add(this.NoBtn);
			this.Controls.Add(this.PromptLbl);
			this.Controls.Add(this.TitleBar);
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(0)));
			this.Name = "PlaylistUpload";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "TITLE";
			this.ResumeLayout(false);

		}
		#endregion

		#endregion

		#region EVENT FUNCTIONS

		/// <summary>
		/// Yes has two roles, chosen by visitWebsitePrompt: start the request or open the playlists
		/// page.
		/// </summary>
		private void YesBtn_Click(object sender, System.EventArgs e)
		{

			if (visitWebsitePrompt) // if the playlist was uploaded successfully
			{
				WelriRia.MSUtility.LaunchUrl(myDataMan.URLs.UserPlaylistsUrl, myDataMan.UserName, myDataMan.Password);
				Close();
			}
			else
			{
				// request playlist
				myController.RequestCurrentPlaylistInfo(
					new CommandClientMSPlaylist(this.myController_CurrentPlaylistInfoUpdated));

				// set various stuffs
				PromptLbl.Text = myDataMan.ResManager.GetString("Playlist_Upload_Wait", myDataMan.CurrentCulture);
				Cursor = Cursors.WaitCursor;
				// Disabling Yes, No and the title bar, which carries the close button, keeps the
				// user from closing the form or starting a second request before the callbacks
				// arrive.
				YesBtn.Enabled = false;
				NoBtn.Enabled = false;
				TitleBar.Enabled = false;
				PromptLbl.Enabled = false;
			}
		}

		private void NoBtn_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// Upload proceeds only for a non-null playlist that is not flagged too big and has at
		/// least one track. For example, an empty playlist with Tracks.Count 0 gets the size
		/// message and the form closes. The status argument is not consulted.
		/// </summary>
		private void myController_CurrentPlaylistInfoUpdated(CommandStatus status, MSPlaylist playlist)
		{
			if(playlist != null && !playlist.PlaylistTooBig && playlist.Tracks.Count > 0)
			{
				myController.UploadPlaylist(new CommandClient(this.myController_PlaylistUploaded), playlist);
				return;
			}

			borderlessMessageBox.Show(myDataMan,
									  myDataMan.ResManager.GetString("Playlist_Size_Message", myDataMan.CurrentCulture),
									  myDataMan.ResManager.GetString("Playlist_Error_Title", myDataMan.CurrentCulture));
			
			Close();
		}

		/// <summary>
		/// Only CommandStatus.SUCCESS counts as success; every other status is reported as an
		/// error.
		/// </summary>
		private void myController_PlaylistUploaded(CommandStatus status)
		{
			bool success = (status == CommandStatus.SUCCESS);
			
			// do we want to visit the playlist website
			if(!success)
			{
				borderlessMessageBox.Show(myDataMan, 
										  myDataMan.ResManager.GetString("Playlist_Error_Message", myDataMan.CurrentCulture),
										  myDataMan.ResManager.GetString("Playlist_Error_Title", myDataMan.CurrentCulture));
				Close();
			}
			else // if upload was a success
			{
				// After this, the same Yes button opens the playlists page instead of uploading
				// again.
				visitWebsitePrompt = true;

				// reconfigure these controls
				PromptLbl.Text = myDataMan.ResManager.GetString("Playlist_Upload_Success", myDataMan.CurrentCulture);
				Cursor = Cursors.Default;
				YesBtn.Enabled = true;
				NoBtn.Enabled = true;
				TitleBar.Enabled = true;
				PromptLbl.Enabled = true;
			}
			
			
		}
		#endregion
	}
}
