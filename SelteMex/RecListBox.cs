/*
 * Shows a fixed list of seven recommendation rows, each pairing a kind icon with a track row.
 * RecListBox builds an owner-drawn ListBox. Once InitControl hands it the shared DataManager and
 * SelteMexController, it adds RecRow panels as child controls stacked 16 pixels apart. Each RecRow
 * subscribes to the controller's CurrentTrackRecsUpdated event; when that event fires, the row
 * reads the recommendation at its own index in DataManager.RecTracks and sets or hides its
 * RecTypeIcon. RecTypeIcon keeps its images and tooltip strings in static fields, so after one
 * successful load every icon shares them, and clicking an icon opens its URL.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;

using WelriRia;
using SelroTra;

namespace SelteMex
{
	public class RecListBox : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// The RecRow panels are both child controls of this list and its items, so the item count
		/// gives the next row index.
		/// </summary>
		private System.Windows.Forms.ListBox		listBox;

		private DataManager			myDataMan = null;
		private SelteMexController	myController = null;

		public RecListBox()
		{
			this.SuspendLayout();

			listBox = new System.Windows.Forms.ListBox ();
			listBox .BorderStyle = System.Windows.Forms.BorderStyle.None;
			// OwnerDrawFixed with ItemHeight 16 gives every item a fixed 16-pixel slot; AddRow
			// places rows using the same height, so changing it moves rows and items together.
			listBox .DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			listBox .ItemHeight = 16;
			listBox .TabIndex = 0;
			// Offset one pixel from the top; with the height set to Height-2 in InitControl, this
			// leaves a one-pixel strip of the white background above and below.
			listBox .Location = new System.Drawing.Point(0,1);

			listBox.DrawItem += new System.Windows.Forms.DrawItemEventHandler(listBox_DrawItem);
			
			Controls.Add (listBox);
			
			this.ResumeLayout();				
		}

        /// <summary>
        /// Must run after the control has its final size, because the list box is sized from Width
        /// and Height here. The fields must also be assigned before the loop, because AddRow passes
        /// myDataMan and myController to each new row.
        /// </summary>
        public void InitControl (DataManager data, SelteMexController controller)
        {
			myDataMan = data;
			myController = controller;

			this.BackColor = System.Drawing.Color.White;

			listBox.Size = new System.Drawing.Size (Width, Height-2);

			// add the rows
			for (int i=0; i<7; i++)
			{
				AddRow();
			}
        }

		public void listBox_DrawItem(object sender, System.Windows.Forms.DrawItemEventArgs e)
		{
		}

		private void AddRow()
		{
			// The current item count becomes the new row's index, so rows are numbered 0 to 6 in
			// the order they are added.
			int			num = listBox.Items.Count;
			RecRow		aRecRow = new RecRow (num);
			
			aRecRow.InitControl (myDataMan, myController);
			
			// Backgrounds alternate: even rows are white and odd rows light gray. For example, row
			// 3 is gray and sits at Top = 3 * 16 = 48.
			if (num%2 == 0)
			{
				aRecRow.BackColor = System.Drawing.Color.White;
			}
			else
			{
				aRecRow.BackColor = System.Drawing.Color.FromArgb(238, 238, 238);
			}
			
			aRecRow.Top = num * listBox.ItemHeight;
			aRecRow.Height = listBox.ItemHeight;
			aRecRow.Width = 264;
			
			SuspendLayout();
			
			// Added as a child control so the panel appears at its Top position, and as an item so
			// the next call sees the incremented count.
			listBox.Controls.Add (aRecRow);
			listBox.Items.Add (aRecRow);

			ResumeLayout();
		}
	}

	/// <summary>
	/// One 16-pixel row with a kind icon at the left and a SelteMexRecTrackRow starting at x 21,
	/// just past the 18-pixel-wide icon. index is the position in DataManager.RecTracks that this
	/// row shows.
	/// </summary>
	public class RecRow : System.Windows.Forms.Panel
	{
		private RecTypeIcon			recType;
		private SelteMexTrackRow	trackRow;
		private	int					index;

		private DataManager			myDataMan = null;
		private SelteMexController	myController = null;

		public RecRow (int row)
		{
			index = row;

			recType = new RecTypeIcon ();
			recType.Top = 1;
			Controls.Add (recType);

			trackRow = new SelteMexRecTrackRow (row);
			trackRow.Top = 0;
			trackRow.Left = 21;
			Controls.Add (trackRow);
		}

        /// <summary>
        /// Subscribes to the controller before initialising its children; every RecRow adds its own
        /// handler, so seven rows mean seven subscriptions.
        /// </summary>
        public void InitControl (DataManager data, SelteMexController controller)
        {
			myDataMan = data;
			myController = controller;

			myController.CurrentTrackRecsUpdated += new CurrentTrackRecsUpdated (myController_CurrentTrackRecsUpdated); 

			recType.InitControl (myDataMan, myController);
			trackRow.InitControl (myDataMan, myController);
        }

		/// <summary>
		/// Looks up the recommendation at this row's index; a null list, or an index at or beyond
		/// Count, leaves track null and hides the icon. For example, with 3 recommendations rows 0
		/// to 2 show their icon and rows 3 to 6 hide it.
		/// </summary>
		public void myController_CurrentTrackRecsUpdated()
		{
			MSRecTrack		track = null;
			
			if (myDataMan.RecTracks != null && index < myDataMan.RecTracks.Count)
			{
				track = (MSRecTrack)myDataMan.RecTracks[index];
			}

			if (track != null)
			{
				recType.URL = track.ContentURI;
				recType.Type = track.Kind;
				recType.Visible = true;
				recType.Refresh();
			}
			else
			{
				recType.Visible = false;
			}
		}
	}

	/// <summary>
	/// An 18 by 12 picture that shows which kind a recommendation is and opens its URL on click.
	/// Image and tooltip fields are static, so all icons share one loaded copy.
	/// </summary>
	public class RecTypeIcon : System.Windows.Forms.PictureBox
	{
		private static System.Drawing.Image					singleRec = null;
		private static System.Drawing.Image					multiRec = null;
		private static System.Drawing.Image					adRec = null;
		private static string								singleRecStr = string.Empty;
		private static string								multiRecStr = string.Empty;
		private static string								adRecStr = string.Empty;
		private static bool									loadedResources = false;
		
		private string										uRL;
		private MSRecTrack.RecKind							type;
		public string URL 
		{
			get {
				return uRL;
			}
			set {
				uRL = value;
			}
		}
		public MSRecTrack.RecKind Type
		{
			get {
				return type;
			}
			// Setting Type swaps the image and tooltip to match; a kind outside the three cases
			// keeps the previous image and tooltip.
			set {
				type = value;
				
				switch (value)
				{
					case MSRecTrack.RecKind.Regular:
					   	Image = singleRec;
						toolTip.SetToolTip (this, singleRecStr);
						break;
					case MSRecTrack.RecKind.Historical:
						Image = multiRec;
						toolTip.SetToolTip (this, multiRecStr);
						break;
					case MSRecTrack.RecKind.Sponsored:
					   	Image = adRec;
						toolTip.SetToolTip (this, adRecStr);
						break;
					default:
						break;
				}
			}
		}
		private DataManager			myDataMan = null;
		private SelteMexController	myController = null;
		private System.Windows.Forms.ToolTip toolTip = null;
			
		public RecTypeIcon()
		{
			Image = null;
			Size = new System.Drawing.Size(18, 12);

			toolTip = new System.Windows.Forms.ToolTip();
			toolTip.SetToolTip (this, "");

			this.Click += new EventHandler(handler_Click);
		}
		
        public void InitControl (DataManager data, SelteMexController controller)
        {
			myDataMan = data;
			myController = controller;

			// Only the first icon to initialise successfully loads the shared resources; later
			// icons reuse them.
			if (loadedResources == false)
				LoadResources (myDataMan);
        }

		/// <summary>
		/// Loads three embedded images and three localised tooltip strings for
		/// DataManager.CurrentCulture. loadedResources is set only after all six succeed. On any
		/// failure the error is logged and rethrown, and the flag stays false, so the next
		/// InitControl tries again.
		/// </summary>
		private static void LoadResources (DataManager dataMan)
		{
			try 
			{
				System.Reflection.Assembly		asmbly = System.Reflection.Assembly.GetExecutingAssembly();
				
				singleRec = System.Drawing.Image.FromStream (asmbly.GetManifestResourceStream ("SelteMex.UI_Layer.img.recommended_track.png"));
				multiRec = System.Drawing.Image.FromStream (asmbly.GetManifestResourceStream ("SelteMex.UI_Layer.img.recommended_track_historical.png"));
				adRec = System.Drawing.Image.FromStream (asmbly.GetManifestResourceStream ("SelteMex.UI_Layer.img.recommended_track_sponsored.png"));
				
				singleRecStr = dataMan.ResManager.GetString ("Rec_Curr", dataMan.CurrentCulture);
				multiRecStr = dataMan.ResManager.GetString ("Rec_Hist", dataMan.CurrentCulture);
				adRecStr = dataMan.ResManager.GetString ("Rec_Ad", dataMan.CurrentCulture);

				loadedResources = true;
			}
			catch(Exception e)
			{
				MSLogger.error("RecTypeIcon.LoadResources", e);
				throw;
			}
		}

		public void handler_Click (object sender, EventArgs e)
		{
			// Only a non-null, non-empty URL is launched; otherwise a click does nothing.
			if (URL != null && URL.Equals (string.Empty) == false)
			{
				MSUtility.LaunchUrl (URL.ToString());
			}
		}
	}
}
