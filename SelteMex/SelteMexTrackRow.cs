/*
 * Abstract panel row that shows a track name and its artist as link labels, with a clip playback
 * button at the right edge. Subclasses supply GetTrack and InitHandlers. InitControl must be
 * called after the row is sized, because it stores the DataManager and controller and then splits
 * the row width into title and artist budgets. DoUpdate lays out and fills the labels for a given
 * track or hides everything on null, and myController_TrackUpdated refreshes the row from
 * GetTrack. Hover and leave on either label are raised again as the row's own events, with the row
 * as sender.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using WelriRia;



namespace SelteMex
{
	/// <summary>
	/// Summary description for SelteMexTrackRow.
	/// </summary>
	public abstract class SelteMexTrackRow: Panel
	{
		/// <summary>
		/// Backing delegates for the four custom events; their add and remove accessors combine
		/// them while holding a lock on the row.
		/// </summary>
		private EventHandler trackLabelHoverHandlers;
		private EventHandler trackLabelMouseLeaveHandlers;
		private EventHandler artistLabelHoverHandlers;
		private EventHandler artistLabelMouseLeaveHandlers;


		protected DataManager myDataMan = null;
		protected SelteMexController myController = null;

		/// <summary>
		/// Row position from the constructor; subclasses use it to choose which track to show.
		/// </summary>
		protected int index;

		protected abstract void InitHandlers();
		protected abstract MSTrack GetTrack();

		private LinkLabel trackLabel;
		private LinkLabel artistLabel;
		private ClipPlaybackButton clipButton;
		/// <summary>
		/// Default width budgets in pixels; InitControl replaces them using the row's width.
		/// </summary>
		private int MaxTitleWidth = 100;
		private int MaxTrackWidth = 230;
		private int MaxArtistWidth = 130;
		//--------------------------------------------
		public event EventHandler trackLabelHoverEvent
		{
			add
			{
				lock(this){ trackLabelHoverHandlers += value; }
			}
			remove
			{
				lock(this){ trackLabelHoverHandlers -= value; }
			}
		}

		public event EventHandler trackLabelMouseLeave
		{
			add
			{
				lock(this){ trackLabelMouseLeaveHandlers += value; }
			}
			remove
			{
				lock(this){ trackLabelMouseLeaveHandlers -= value; }
			}
		}
		//-----------------------------------
		public event EventHandler artistLabelHoverEvent
		{
			add
			{
				lock(this){ artistLabelHoverHandlers += value; }
			}
			remove
			{
				lock(this){ artistLabelHoverHandlers -= value; }
			}
		}

		public event EventHandler artistLabelMouseLeave
		{
			add
			{
				lock(this){ artistLabelMouseLeaveHandlers += value; }
			}
			remove
			{
				lock(this){ artistLabelMouseLeaveHandlers -= value; }
			}
		}

		//------------------------------------
		public SelteMexTrackRow(int row)
		{
			index = row;




			trackLabel = new LinkLabel();
			trackLabel.Text = String.Empty;
			trackLabel.Left = 0;
			trackLabel.MouseHover += new EventHandler(trackLabel_MouseHover);
			trackLabel.MouseLeave += new EventHandler(trackLabel_MouseLeave);
			this.Controls.Add( trackLabel );

			artistLabel = new LinkLabel();
			artistLabel.Text = String.Empty;
			artistLabel.Left = trackLabel.Right;
			artistLabel.MouseHover+=new EventHandler(artistLabel_MouseHover);
			artistLabel.MouseLeave+=new EventHandler(artistLabel_MouseLeave);
			this.Controls.Add( artistLabel );
			// Adds italic to whatever style the label's current font already has.
			artistLabel.Font = new Font(artistLabel.Font,artistLabel.Font.Style | FontStyle.Italic);
			clipButton = new ClipPlaybackButton();
			// Placed 15 pixels from the right edge of the width at construction; InitControl and
			// DoUpdate place it again once the row is sized.
			clipButton.Left = this.Width - 15;
			clipButton.Top = 2;
			this.Controls.Add( clipButton );
		}
		//--------------------------------------------
		public void InitControl( DataManager data, SelteMexController controller )
		{
			myDataMan = data;
			myController = controller;
			// Subclass handlers are set up after the data manager and controller are stored, so
			// they can use both.
			InitHandlers();
			clipButton.InitControl(myDataMan,myController);
			// Keeps 15 pixels on the right for the clip button, and the title budget is capped at
			// 100 or else half. Width 245 gives MaxTrackWidth 230, MaxTitleWidth 100 and
			// MaxArtistWidth 130; Width 80 gives 65, 32 and 33.
			MaxTrackWidth = this.Width - 15;
			if(MaxTrackWidth>100)
			{
				MaxTitleWidth = 100;
			}
			else
			{
				MaxTitleWidth = (MaxTrackWidth/2);
			}
			MaxArtistWidth = MaxTrackWidth - MaxTitleWidth;
			clipButton.Left = this.Width - 15;
		}
		//---------------------------------------------
		public void DoUpdate(MSTrack track)
		{
			// A null track hides all three controls and repaints the row.
			if(track==null)
			{
				trackLabel.Visible = false;
				artistLabel.Visible = false;
				clipButton.Visible = false;
				this.Refresh();
				return;
			}

			int feedTitleWidth = MaxTitleWidth;

			// Unused artist space goes to the title: with a title budget of 100, an artist budget
			// of 130 and an artist name measuring 80, the title may use 150.
			int artistWidth = artistLabel.GetExtent(track.Artist.Name);
			if(artistWidth<MaxArtistWidth)
			{
				feedTitleWidth = feedTitleWidth + (MaxArtistWidth-artistWidth);
			}


			trackLabel.SetText(track.Name,feedTitleWidth);

			//why don't these underline better? 
			trackLabel.Text = trackLabel.Text+",";//underline comma after track name
			//and add an extra space after comma...
			//hacky, but it works
			trackLabel.Width = trackLabel.Width+2;
			trackLabel.URL = track.ContentURI;

			//adjust artist label to be flush with track label
			artistLabel.Left = trackLabel.Right;
			// The artist label starts where the track label ends and gets what remains of
			// MaxTrackWidth after the track label's width, including its extra 2 pixels.
			artistLabel.SetText(track.Artist.Name,MaxTrackWidth-trackLabel.Width);
			artistLabel.URL = track.Artist.ContentURI;
			clipButton.Left = this.Width - 15;
			clipButton.ClipURL=track.ClipURI;
			trackLabel.Visible = true;
			artistLabel.Visible = true;
			// The clip button is shown only when the data manager reports WMP as available;
			// reading myDataMan here requires InitControl to have run.
			if(myDataMan.WMPAvailable)
			{
				clipButton.Visible = true;
			}
			else
			{
				//dont show clip button
				clipButton.Visible = false;
			}
			//need to refresh becuase the track label doesn't 
			//seem to be resized...
			this.Refresh();
		}

		//useful for updating the track history list from the Controller
		public void myController_TrackUpdated()
		{
			// Asks the subclass which track belongs to this row; a null result hides the controls
			// the same way DoUpdate does.
			MSTrack track = GetTrack();

			if(track!=null)
			{
				DoUpdate(track);
			}
			else
			{
				//redundant, but whatever
				trackLabel.Visible = false;
				artistLabel.Visible = false;
				//safe to say if there ain't no track, then there is also no clip...
				clipButton.Visible = false;
				this.Refresh();
			}
		}


		private void trackLabel_MouseHover(object sender, EventArgs e)
		{
			// Raised again with the row as sender, not the label, and with new EventArgs; nothing
			// happens when there are no subscribers.
			if(trackLabelHoverHandlers!=null)
				trackLabelHoverHandlers(this,new EventArgs());
		}

		private void artistLabel_MouseHover(object sender, EventArgs e)
		{
			if(artistLabelHoverHandlers!=null)
				artistLabelHoverHandlers(this,new EventArgs());
		}

		private void trackLabel_MouseLeave(object sender, EventArgs e)
		{
			if(trackLabelMouseLeaveHandlers!=null)
				trackLabelMouseLeaveHandlers(this,new EventArgs());
		}

		private void artistLabel_MouseLeave(object sender, EventArgs e)
		{
			if(artistLabelMouseLeaveHandlers!=null)
				artistLabelMouseLeaveHandlers(this,new EventArgs());
		}
	}
}
