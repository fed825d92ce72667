/*
 * Shows a borderless, topmost popup that lists music-library matches for one rule type ("artist",
 * "album" or "track") and writes the picked entry back to the caller. The caller feeds search text
 * through receiveString, which restarts a 500 ms timer, and the tick runs the matching Load method
 * to rebuild the list and its parallel ArrayList of summary records. Activating a row copies the
 * record's ids and names into the cached struct, into the caller's rule object and into the owner
 * control's Text and Tag, then hides the form. When an owner control is set, closing is cancelled
 * and the form is hidden, so one instance can be reused through ResetForm. The popup follows moves
 * of its owner form and is pushed back inside the screen's working area horizontally.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Management;
using System.Windows.Forms;
namespace SelteMex
{
	/// <summary>
	/// Summary description for RuleDialog.
	/// </summary>
	public partial class RuleDialog : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Stored only after the Show method runs, and later compared exactly against the lowercase
		/// names in the tick, Closing and selection code.
		/// </summary>
		private string ruleType = string.Empty;
		/// <summary>
		/// While this is empty every Load method returns at once, so the list stays as it is.
		/// </summary>
		private string searchString = "";
		private string artistTitle = string.Empty;
		private string albumTitle = string.Empty;
		private string trackTitle = string.Empty;
		/// <summary>
		/// True between a left mouse press and release on the form, so that mouse moves drag the
		/// window.
		/// </summary>
		private bool dragging = false;
		private System.Windows.Forms.ListView musicListView;
		private System.Windows.Forms.Control myOwner = null;
		private System.Windows.Forms.Form myForm = null;
		/// <summary>
		/// Last known owner-form position, used as the baseline for working out how far the owner
		/// moved.
		/// </summary>
		private int myFormX = 0;
		private int myFormY = 0;
		/// <summary>
		/// Hands back the rule object given to the constructor or ResetForm, which the selection
		/// handler fills in.
		/// </summary>
		public object returnObj
		{
			get
			{
				return obj;
			}
		}
		public System.Windows.Forms.Control MyOwner 
		{
			get
			{
				return myOwner;
			}
			set
			{
				myOwner = value;
			}
		}
		public RuleAlbum AlbumStruct
		{
			get
			{
				return albumStruct;
			}
		}
		private object obj;
		private System.Collections.ArrayList albums;
		private System.Collections.ArrayList artists;
		private System.Collections.ArrayList tracks;
		private RuleAlbum albumStruct;
		private RuleArtist artistStruct;
		private RuleTrack trackStruct;
		private Point pointClicked;
		private System.Windows.Forms.Timer timer1;
		
		private DataManager myDataMan = null;
		/// <summary>
		/// myForm must not be null, because its Location is read at once. At this point
		/// searchString is still empty, so the Show call only creates the empty list and struct and
		/// sets the width; nothing is listed until receiveString and the timer run.
		/// </summary>
		public RuleDialog(DataManager data, string ruleType, object obj, System.Windows.Forms.Control myOwner, System.Windows.Forms.Form myForm)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			this.myOwner = myOwner;
			this.myForm = myForm;
			this.myFormX = this.myForm.Location.X;
			this.myFormY = this.myForm.Location.Y;
			this.myDataMan = data;
			artistTitle = myDataMan.ResManager.GetString("Artist_Title", myDataMan.CurrentCulture);
			albumTitle = myDataMan.ResManager.GetString("Album_Title", myDataMan.CurrentCulture);
			trackTitle = myDataMan.ResManager.GetString("Track_Title", myDataMan.CurrentCulture);

			this.obj = obj;

			if (ruleType.ToLower() == "artist")
			{
				ShowArtists();
			}
			else if (ruleType.ToLower() == "album")
			{
				ShowAlbums();
			}
			else if (ruleType.ToLower() == "track")
			{
				ShowTracks();
			}
			this.ruleType = ruleType;
			timer1.Enabled = false;
		}
		
		/// <summary>
		/// Prepares the same instance for another rule. searchString is cleared before the Show
		/// call, so the list stays empty until new search text arrives. The owner form and its move
		/// handler are left unchanged.
		/// </summary>
		public void ResetForm(string ruleType, object obj, System.Windows.Forms.Control myOwner) 
		{
			this.myOwner = myOwner;
			this.obj = obj;
			musicListView.Clear();
			searchString = "";
			timer1.Enabled = false;
			this.ruleType = ruleType;
			if (ruleType.ToLower() == "artist")
			{
				ShowArtists();
			}
			else if (ruleType.ToLower() == "album")
			{
				ShowAlbums();
			}
			else if (ruleType.ToLower() == "track")
			{
				ShowTracks();
			}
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
			this.musicListView = new System.Windows.Forms.ListView();
			this.timer1 = new System.Windows.Forms.Timer(this.components);
			this.SuspendLayout();
			// 
			// musicListView
			// 
			this.musicListView.BackColor = Color.FromArgb(244,244,244);
			this.musicListView.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.musicListView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.musicListView.FullRowSelect = true;
			this.musicListView.GridLines = true;
			this.musicListView.Location = new System.Drawing.Point(0, 0);
			this.musicListView.MultiSelect = false;
			this.musicListView.Name = "musicListView";
			this.musicListView.Size = new System.Drawing.Size(384, 248);
			this.musicListView.TabIndex = 9;
			this.musicListView.ItemActivate += new System.EventHandler(this.musicListView_ItemActivate);
			this.musicListView.GotFocus += new System.EventHandler(this.RuleDialog_Activated);
			// 
			// timer1
			// 
			this.timer1.Interval = 500;
			this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
			// 
			// RuleDialog
			// 
			this.AutoScale = false;
			this.BackColor = System.Drawing.Color.Silver;
			this.ClientSize = new System.Drawing.Size(384, 248);
			this.Controls.Add(this.musicListView);
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.KeyPreview = true;
			this.Name = "RuleDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.TopMost = true;
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.RuleDialog_MouseDown);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.RuleDialog_Closing);
			this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.RuleDialog_KeyPress);
			this.Load += new System.EventHandler(this.RuleDialog_Load);
			this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.RuleDialog_MouseUp);
			this.VisibleChanged += new System.EventHandler(this.RuleDialog_VisibleChanged);
			this.Activated += new System.EventHandler(this.RuleDialog_Activated);
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.RuleDialog_MouseMove);
			this.Deactivate += new System.EventHandler(this.RuleDialog_Deactivate);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Setting Enabled to false and then true restarts the interval. Each call therefore pushes
		/// the search back, and the library is queried only once no new text has arrived for 500
		/// ms.
		/// </summary>
		public void receiveString(string searchString)
		{
			this.searchString = searchString;				
			timer1.Enabled = false;
			timer1.Enabled = true;
		}

		private void timer1_Tick(object sender, System.EventArgs e)
		{

			if (this.searchString.Length > 0)
			{
				switch(ruleType)
				{
					case "artist":
						LoadArtists();
						break;
					case "album":
						LoadAlbums();
						break;
					case "track":
						LoadTracks();
						break;
				}
			}
			
			// Turning the timer off after one tick makes each receiveString trigger at most one
			// load.
			timer1.Enabled = false;
		}
		
		private void ShowArtists()
		{
			artists = new ArrayList();
			artistStruct = new RuleArtist();
			this.Width = 384;
			LoadArtists();
		}
		

		public RuleArtist SelectedArtist {
			get {
				#region Implementation
				// Any mismatch or missing selection gives the sentinel with id -1. On a hit, the
				// cached artistStruct object itself is updated and returned.
				if (ruleType != "artist")
					return new RuleArtist(-1, "");

				int selIndex = musicListView.SelectedIndices.Count > 0 ? musicListView.SelectedIndices[0] : -1;
				SelroTra.ArtistSummaryInfo selItem;
				if (selIndex > -1) 
				{
					// The list rows are added in the same order as the artists list, so the row
					// index is also the list index.
					selItem = (SelroTra.ArtistSummaryInfo)artists[selIndex];
					artistStruct.artistId = selItem.ArtistId;
					artistStruct.artistName = selItem.ArtistName;

					return artistStruct;
				}
				else
					return new RuleArtist(-1, "");

				#endregion
			}
		}
		
		private void LoadArtists()
		{
			if (searchString.Length < 1) return;

			// Clear removes the columns as well as the items, which is why the column is added
			// again on every load.
			musicListView.Clear();
			musicListView.Parent = this;
			musicListView.View = System.Windows.Forms.View.Details;
			
			// The single 384-pixel column matches the form width of 384 set in ShowArtists.
			musicListView.Columns.Add(this.artistTitle,384,HorizontalAlignment.Left);
			artists.Clear();

			artists = PlayListBuilder.library.GetArtistSummaryInfo(searchString, false);
			foreach(SelroTra.ArtistSummaryInfo artDetails in artists)
			{
				ListViewItem lvItem = new ListViewItem(artDetails.ArtistName);
				musicListView.Items.Add(lvItem);
			}
		}

		
		private void ShowAlbums()
		{
			albums = new ArrayList();
			albumStruct = new RuleAlbum();
			// 400 equals the album (250) and artist (150) column widths added in LoadAlbums.
			this.Width = 400;
			LoadAlbums();
		}
		

		public RuleAlbum SelectedAlbum {
			get {
				#region Implementation
				if (ruleType != "album")
					return new RuleAlbum(-1, "", -1, "");

				int selIndex = musicListView.SelectedIndices.Count > 0 ? musicListView.SelectedIndices[0] : -1;
				SelroTra.AlbumSummaryInfo selItem;
				if (selIndex > -1) 
				{
					selItem = (SelroTra.AlbumSummaryInfo)albums[selIndex];
					albumStruct.albumId = selItem.AlbumId;
					albumStruct.albumName = selItem.AlbumName;
					albumStruct.artistId = selItem.ArtistId;
					albumStruct.artistName = selItem.ArtistName;
					
					return albumStruct;
				}
				else
					return new RuleAlbum(-1, "", -1, "");

				#endregion
			}
		}

		private void LoadAlbums()
		{
			if (searchString.Length < 1) return;

			musicListView.Clear();
			musicListView.Parent = this;
			musicListView.View = System.Windows.Forms.View.Details;

			musicListView.Columns.Add(this.albumTitle,250,HorizontalAlignment.Left);
			musicListView.Columns.Add(this.artistTitle,150,HorizontalAlignment.Left);
			albums.Clear();
			albums = PlayListBuilder.library.GetAlbumSummaryInfo(searchString, false);
			foreach(SelroTra.AlbumSummaryInfo albumInfo in albums)
			{
				ListViewItem lvItem = new ListViewItem(albumInfo.AlbumName);
				lvItem.SubItems.Add(albumInfo.ArtistName);
				musicListView.Items.Add(lvItem);
			}
		}

		
		private void ShowTracks()
		{
			tracks = new ArrayList();
			trackStruct = new RuleTrack();
			// 650 equals the track, artist and album columns: 250 + 150 + 250.
			this.Width = 650;
			LoadTracks();
		}

		private void LoadTracks()
		{
			if (searchString.Length < 1) return;

			musicListView.Clear();
			musicListView.Parent = this;
			musicListView.View = System.Windows.Forms.View.Details;
			musicListView.Columns.Add(this.trackTitle,250,HorizontalAlignment.Left);
			musicListView.Columns.Add(this.artistTitle,150,HorizontalAlignment.Left);
			musicListView.Columns.Add(this.albumTitle,250,HorizontalAlignment.Left);
			tracks.Clear();
			// The tracks list must stay in step with the rows added below, because SelectedTrack
			// and the selection handler index it with the selected row number.
			tracks = PlayListBuilder.library.GetTrackSummaryInfo(searchString, false);
			foreach(SelroTra.TrackSummaryInfo trackInfo in tracks)
			{
				ListViewItem lvItem = new ListViewItem(trackInfo.TrackName);
				lvItem.SubItems.Add(trackInfo.ArtistName);
				lvItem.SubItems.Add(trackInfo.AlbumName);
				musicListView.Items.Add(lvItem);
			}
		}

		public RuleTrack SelectedTrack {
			get {
				#region Implementation
				if (ruleType != "track")
					return new RuleTrack(-1, "", -1, "", -1, "");
	
				int selIndex = musicListView.SelectedIndices.Count > 0 ? musicListView.SelectedIndices[0] : -1;
				SelroTra.TrackSummaryInfo selItem;
				if (selIndex > -1) 
				{
					selItem = (SelroTra.TrackSummaryInfo)tracks[selIndex];
					trackStruct.trackId = selItem.TrackId;
					trackStruct.trackName = selItem.TrackName;
					trackStruct.albumId = selItem.AlbumId;
					trackStruct.albumName = selItem.AlbumName;
					trackStruct.artistId = selItem.ArtistId;
					trackStruct.artistName = selItem.ArtistName;

					return trackStruct;
				}
				else
					return new RuleTrack(-1, "", -1, "", -1, "");
				#endregion
			}
		}
		
		#region User Interface Events
		/// <summary>
		/// Does nothing and stays open when no row is selected. Otherwise it writes the selection
		/// to three places: the cached struct read later by Closing and the Selected properties,
		/// the caller's rule object, and the owner control's Text (name) and Tag (id). The cast of
		/// obj requires a rule object of the matching type.
		/// </summary>
		private void selectButton_Click(object sender, System.EventArgs e)
		{
			if (ruleType == "artist")
			{
				if( musicListView.SelectedIndices.Count == 0)
				{
					return;
				}
				int selIndex = musicListView.SelectedIndices[0];
				SelroTra.ArtistSummaryInfo selItem = (SelroTra.ArtistSummaryInfo)artists[selIndex];
				artistStruct.artistId = selItem.ArtistId;
				artistStruct.artistName = selItem.ArtistName;
				((RuleArtist)obj).artistId = selItem.ArtistId;
				((RuleArtist)obj).artistName = selItem.ArtistName;
				myOwner.Text = selItem.ArtistName;
				myOwner.Tag = selItem.ArtistId;
			}
			else if (ruleType == "album")
			{
				if( musicListView.SelectedIndices.Count == 0)
				{
					return;
				}
				int selIndex = musicListView.SelectedIndices[0];
				SelroTra.AlbumSummaryInfo selItem = (SelroTra.AlbumSummaryInfo)albums[selIndex];

				albumStruct.albumId = selItem.AlbumId;
				albumStruct.albumName = selItem.AlbumName;
				albumStruct.artistId = selItem.ArtistId;
				albumStruct.artistName = selItem.ArtistName;
				((RuleAlbum)obj).artistId = selItem.ArtistId;
				((RuleAlbum)obj).artistName = selItem.ArtistName;
				((RuleAlbum)obj).albumId = selItem.AlbumId;
				((RuleAlbum)obj).albumName = selItem.AlbumName;
				myOwner.Text = selItem.AlbumName;
				myOwner.Tag = selItem.AlbumId;
			}
			else if (ruleType == "track")
			{
				if( musicListView.SelectedIndices.Count == 0)
				{
					return;
				}
				int selIndex = musicListView.SelectedIndices[0];
				SelroTra.TrackSummaryInfo selItem = (SelroTra.TrackSummaryInfo)tracks[selIndex];
			
				trackStruct.trackId = selItem.TrackId;
				trackStruct.trackName = selItem.TrackName;
				trackStruct.albumId = selItem.AlbumId;
				trackStruct.albumName = selItem.AlbumName;
				trackStruct.artistId = selItem.ArtistId;
				trackStruct.artistName = selItem.ArtistName;
				((RuleTrack)obj).artistId = selItem.ArtistId;
				((RuleTrack)obj).artistName = selItem.ArtistName;
				((RuleTrack)obj).albumId = selItem.AlbumId;
				((RuleTrack)obj).albumName = selItem.AlbumName;
				((RuleTrack)obj).trackId = selItem.TrackId;
				((RuleTrack)obj).trackName = selItem.TrackName;
				myOwner.Text = selItem.TrackName;
				myOwner.Tag = selItem.TrackId;
			}
			this.Hide(); 
		}
		#endregion

		private void RuleDialog_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				dragging = true;
				// Stored in client coordinates, i.e. the offset of the grab point from the form's
				// top-left corner.
				pointClicked = new Point(e.X, e.Y);
			}
		}

		private void RuleDialog_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			dragging = false;
		}

		

		private void RuleDialog_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (dragging)
			{
				// Subtracting the grab offset keeps the grabbed point under the cursor. Example:
				// grabbing at (10, 5) with the cursor at screen (300, 200) puts the form at (290,
				// 195).
				Point newLocation = this.PointToScreen(new System.Drawing.Point(e.X, e.Y));
				newLocation.Offset(-this.pointClicked.X, -this.pointClicked.Y);
				this.Location = newLocation;
			}
		}


		private void musicListView_ItemActivate(object sender, System.EventArgs e)
		{
			this.selectButton_Click(sender, e);
		}

		private void RuleDialog_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// KeyPreview is on, so Escape reaches the form even while the list has focus. It
			// blanks the owner control and hides the form without changing the rule object.
			if (e.KeyChar == (char)Keys.Escape) 
			{
				if (myOwner != null)
				{
					myOwner.Text = "";
				}
				this.Hide();
			}
        
		}

		private void RuleDialog_Deactivate(object sender, System.EventArgs e)
		{
			// ActiveForm is null when focus has left this application, so the popup hides only
			// then. Switching to another form of the same application leaves it open.
			Form parentForm = Form.ActiveForm;
			if (parentForm == null) 
				this.Hide();
		}

		
		private void RuleDialog_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (myOwner != null)
			{
				switch(ruleType)
				{
					case "album":
						// Writes back the last values held in the cached struct, which the Select
						// code overwrites.
						myOwner.Text = albumStruct.albumName;
						myOwner.Tag = albumStruct.albumId;
						break;
					case "artist":
						myOwner.Text = artistStruct.artistName;
						myOwner.Tag = artistStruct.artistId;
						break;
					case "track":
						myOwner.Text = trackStruct.trackName;
						myOwner.Tag = trackStruct.trackId;
						break;
				}
				// Cancelling keeps the instance alive for ResetForm. With no owner control, the
				// close goes ahead and the form is disposed.
				e.Cancel = true;
				this.Hide();
			}
		}

		private void RuleDialog_Activated(object sender, System.EventArgs e)
		{
			// This also runs when the list gets the focus, because under Mono Focus() on this form
			// (Down in the rule's text box) gives the list the focus without activating the form.
			if (musicListView.Items.Count > 0)
			{
				// The count check keeps TopItem from being read on an empty list. Selecting the
				// top row lets Enter activate it straight away.
				musicListView.Focus();
				musicListView.TopItem.Selected = true;
			}
		}

		private void CheckForOffScreen()
		{
			Rectangle workingArea;
			workingArea = System.Windows.Forms.SystemInformation.WorkingArea;

			// Only the horizontal direction is corrected. If the form is wider than the working
			// area, the right-edge branch wins and the left edge can still end up off screen.
			// Example: working-area right 1280 and form right 1330 move the form 50 pixels left.
			if (this.Right > workingArea.Right)				
			{
				int offScreen = this.Right - workingArea.Right;
				Point loc = new Point(this.Left - offScreen, this.Top);
				this.Location = loc;
			}
			else if (this.Left < workingArea.Left)
			{
				int offScreen = workingArea.Left - this.Left;
				Point loc = new Point(this.Left + offScreen, this.Top);
				this.Location = loc;
			}

		}

		private void RuleDialog_Load(object sender, System.EventArgs e)
		{
			if (myForm != null)
			{
				// The handler is attached on each Load. The baseline is read again here so the
				// first move is measured from the owner's current place.
				myForm.LocationChanged += new EventHandler(this.OwnerForm_Move);
				myFormX = myForm.Location.X;
				myFormY = myForm.Location.Y;
			}
			
			CheckForOffScreen();
		}

		private void OwnerForm_Move(object sender, System.EventArgs e)
		{
			int left;
			int top;
			left = this.myForm.Location.X;
			top = this.myForm.Location.Y;
			// Moves the popup by the owner's displacement. Example: an owner move from (100, 100)
			// to (130, 90) shifts the popup by (+30, -10). The baseline is then updated so the
			// next event adds only the new change.
			int relativeX = left - myFormX;
			int relativeY = top - myFormY;
			this.myFormX = left;
			this.myFormY = top;

			this.Location = new Point(this.Location.X + relativeX, this.Location.Y + relativeY);
			this.CheckForOffScreen();
		}

		private void RuleDialog_VisibleChanged(object sender, System.EventArgs e)
		{
			// Resets the baseline whenever the popup is shown or hidden, so the next owner move is
			// measured from the owner's position at that moment. Unlike Load, there is no null
			// check here, so myForm is assumed to be set.
			this.myFormX = myForm.Location.X;
			this.myFormY = myForm.Location.Y;
			CheckForOffScreen();
		}
	}
}
