/*
 * Waiting panel for recommendations. It becomes visible when the controller starts fetching
 * recommendations and hides again when they arrive or playback stops.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SelteMex.UI_Layer
{
	public class RecWaitingPanel : SelteMex.waitingPanel
	{
		public RecWaitingPanel()
		{
		}
		
		/// <summary>
		/// Replaces the base InitControl rather than calling it. After subscribing to the three
		/// controller events that drive visibility, it repeats the spinner loading and centring
		/// itself.
		/// </summary>
		public override void InitControl (DataManager data, SelteMexController controller)
		{
			myDataMan = data;
			myController = controller;

			myController.PlayerStateChange += new PlayerStateChange(myController_PlayerStateChange);
			myController.CurrentTrackRecsUpdated += new CurrentTrackRecsUpdated (myController_CurrentTrackRecsUpdated); 
			myController.BeginningToFetchRecs += new BeginningToFetchRecs (myController_BeginningToFetchRecs);

			try 
			{
				System.Reflection.Assembly		asmbly = System.Reflection.Assembly.GetExecutingAssembly();
				waitBig = System.Drawing.Image.FromStream (asmbly.GetManifestResourceStream ("SelteMex.UI_Layer.img.wait_large.gif"));
			}
			catch (Exception )
			{}

			waitPic.Image = waitBig;
			waitPic.Size = waitBig.Size;

			waitPic.Location = new System.Drawing.Point ((Width - waitPic.Width)/2, (Height - waitPic.Height)/2);
		}

		/// <summary>
		/// Only a change to STOPPED hides the panel; other player states leave visibility
		/// unchanged.
		/// </summary>
		protected virtual void myController_PlayerStateChange()
		{
			if (myDataMan.PlayerState == PlayingState.STOPPED)
			{
				this.Visible = false;
			}
		}

		protected virtual void myController_CurrentTrackRecsUpdated()
		{
			this.Visible = false;
		}

		private void myController_BeginningToFetchRecs()
		{
			this.Visible = true;
		}
	}
}
