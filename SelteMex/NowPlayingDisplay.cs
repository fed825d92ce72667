/*
 * Shows the current track, artist and playlist as link labels over an embedded background image,
 * under a localized header. InitControl must run after construction: it sets the header,
 * initializes the email and upload icons, hooks two controller events and loads the background.
 * The labels are filled from the data manager's current track when track info updates or playback
 * enters PLAYING, and they are cleared on STOPPED.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using WelriRia;

namespace SelteMex
{
	/// <summary>
	/// Summary description for NowPlayingDisplay.
	/// </summary>
	public class NowPlayingDisplay : System.Windows.Forms.Panel
	{
		/// <summary>
		/// Width passed to every SetText call; it equals the label width.
		/// </summary>
		private const int lblW = 231;
		private const int lblH = 14;
		private System.Windows.Forms.Label Header; 
		private System.Windows.Forms.Panel BigLcd;
		private LinkLabel TrackName;
		private LinkLabel ArtistName;
		private LinkLabel PlaylistName;	
		private EmailIcon EmailBtn;		
		private PlaylistUploadIcon PlistUploadBtn;		
		private DataManager myDataMan = null;
		private SelteMexController myController = null;

		public NowPlayingDisplay()
		{
			InitializeComponent();		
		}

		public void InitControl(DataManager data, SelteMexController controller)
		{
			myDataMan = data;
			myController = controller;

			Header.Text = data.ResManager.GetString("Now_Playing", data.CurrentCulture);
			EmailBtn.InitControl(data, controller);
			PlistUploadBtn.InitControl(data, controller);

			myController.CurrentTrackInfoUpdated +=new CurrentTrackInfoUpdated(myController_CurrentTrackInfoUpdated);
			myController.PlayerStateChange += new PlayerStateChange(myController_PlayerStateChange);
			Assembly _assembly = Assembly.GetExecutingAssembly();
			// The resource name must match the embedded image's manifest name.
			BigLcd.BackgroundImage = Image.FromStream(_assembly.GetManifestResourceStream("SelteMex.UI_Layer.img.main_now_playing_background.png"));
		}

		/// <summary>
		/// The labels sit at y 4, 18 and 32, so the 14 px steps equal lblH. The icons sit right of
		/// the labels, e.g. the email icon at x = 5 + 231 + 2 = 238, with its bottom aligned to
		/// TrackName.
		/// </summary>
		private void InitializeComponent()
		{
			this.Header = new System.Windows.Forms.Label();
			this.BigLcd = new System.Windows.Forms.Panel();
			this.TrackName = new LinkLabel();
			this.ArtistName = new LinkLabel();
			this.PlaylistName = new LinkLabel();
			this.EmailBtn = new EmailIcon();
			this.PlistUploadBtn = new PlaylistUploadIcon();
			this.BigLcd.SuspendLayout();
			this.SuspendLayout();

			this.Header.AutoSize = true;
			this.Header.Location = new System.Drawing.Point(0, 4);
			this.Header.Text = "NOW PLAYING";

			this.BigLcd.BackColor = System.Drawing.Color.Transparent;
			this.BigLcd.Controls.Add(this.TrackName);
			this.BigLcd.Controls.Add(this.ArtistName);
			this.BigLcd.Controls.Add(this.PlaylistName);
			this.BigLcd.Controls.Add(this.PlistUploadBtn);
			this.BigLcd.Controls.Add(this.EmailBtn);
			this.BigLcd.Location = new System.Drawing.Point(2, this.Header.Bottom);
			this.BigLcd.Size = new System.Drawing.Size(268, 50);
			this.BigLcd.BorderStyle = System.Windows.Forms.BorderStyle.None;

			this.TrackName.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(0)));
			this.TrackName.Location = new System.Drawing.Point(5, 4);
			this.TrackName.Size = new System.Drawing.Size(lblW, lblH);
			this.TrackName.URL = "";

			this.ArtistName.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(0)));
			this.ArtistName.Location = new System.Drawing.Point(5, 18);
			this.ArtistName.Size = new System.Drawing.Size(lblW, lblH);
			this.ArtistName.URL = "";

			this.PlaylistName.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(0)));
			this.PlaylistName.Location = new System.Drawing.Point(5, 32);
			this.PlaylistName.Size = new System.Drawing.Size(lblW, lblH);
			this.PlaylistName.URL = "";
			
			this.EmailBtn.Location = new System.Drawing.Point(TrackName.Right + 2, TrackName.Bottom - this.EmailBtn.Height);
			this.EmailBtn.Enabled = false;
			
			this.PlistUploadBtn.Location = new System.Drawing.Point(PlaylistName.Right + 5, PlaylistName.Bottom - this.PlistUploadBtn.Height);
			this.PlistUploadBtn.Enabled = false;

			this.BackColor = Color.Transparent;
			this.Controls.Add(this.BigLcd);
			this.Controls.Add(this.Header);
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(0)));
			this.BigLcd.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		private void myController_CurrentTrackInfoUpdated()
		{
			// The check guards against an event before InitControl or while no track is set.
			if ((myDataMan != null) && (myDataMan.CurrentTrack != null))
			{
				this.TrackName.SetText(myDataMan.CurrentTrack.LocalName, lblW);
				this.TrackName.URL = myDataMan.CurrentTrack.ContentURI;

				this.ArtistName.SetText(myDataMan.CurrentTrack.Artist.LocalName, lblW);
				this.ArtistName.URL = myDataMan.CurrentTrack.Artist.ContentURI;

				// The playlist label gets text only; its URL stays as last set.
				this.PlaylistName.SetText(myDataMan.CurrentTrack.Playlist, lblW);

				this.Refresh();
			}
		}

		private void myController_PlayerStateChange()
		{
			if (myDataMan.PlayerState == PlayingState.PLAYING)
			{
				// Reuses the track-info handler so PLAYING and info updates render the same way.
				myController_CurrentTrackInfoUpdated();
			}

			// States other than PLAYING and STOPPED leave the labels unchanged.
			if (myDataMan.PlayerState == PlayingState.STOPPED)
			{
				this.TrackName.SetText(String.Empty, lblW);
				this.TrackName.URL = String.Empty;

				this.ArtistName.SetText(String.Empty, lblW);
				this.ArtistName.URL = String.Empty;

				this.PlaylistName.SetText(String.Empty, lblW);
				this.Refresh();
			}
		}
	}
}
