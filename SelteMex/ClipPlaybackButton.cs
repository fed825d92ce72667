using System;
using System.Drawing;
using System.Windows.Forms;

namespace SelteMex
{
	/// <summary>
	/// Abstract class representing a play clip or a stop clip event
	/// </summary>
	public abstract class ClipEvent
	{
		public string URL
		{
			get
			{
				return uRL;
			}
		}
		protected string uRL = String.Empty;
		protected ClipEvent()
		{
		}
	}

	/// <summary>
	/// class for the play clip event
	/// </summary>
	public class PlayClipEvent : ClipEvent
	{
		public PlayClipEvent(string clipURL) : base()
		{
			uRL = clipURL;
		}
	}

	/// <summary>
	/// class for the stop clip event
	/// </summary>
	public class StopClipEvent : ClipEvent
	{
		public StopClipEvent(string clipURL) : base()
		{
			uRL = clipURL;
		}
	}

	/// <summary>
	/// Picture button showing one of four states (loading, play, stop, no clip) for its contextual
	/// clip, driven by controller events rather than by its own clicks.
	/// </summary>
	public class ClipPlaybackButton : PictureBox
	{
		/// <summary>
		/// Images and tooltip strings are static, loaded once and shared by every instance.
		/// </summary>
		private static Image loadingClipImage = null;
		private static Image playClipImage = null;
		private static Image stopClipImage = null;
		private static Image noClipImage = null;
		private static string loadingClipString = String.Empty;
		private static string playClipString = String.Empty;
		private static string stopClipString = String.Empty;
		private static string noClipString = String.Empty;
		private static bool loadedResources = false;

		private DataManager myDataMan = null;
		private SelteMexController myController = null;
		private ToolTip toolTip = null;

		/// <summary>Tracks the current context clip for this clip control.</summary>
		/// <remarks>
		/// NOTE: this is not one of the album tracks, but rather the contextual track (which
		/// may be different depending on where this button is displayed).
		/// </remarks>
		private string clipURL = String.Empty;

		/// <summary>
		/// tracks whether or not this button is currently attempting to play a clip
		/// </summary>
		private bool playing = false;

		public ClipPlaybackButton() : base()
		{
			this.Image = null;
			this.Size = new Size(12, 12);

			toolTip = new ToolTip();
			toolTip.SetToolTip(this, " ");

			this.Click += new EventHandler(this.handler_Click);
		}

		/// <summary>
		/// initialize the control's dependencies
		/// </summary>
		public void InitControl(DataManager data, SelteMexController controller)
		{
			myDataMan = data;
			myController = controller;

			// Only the first successful call loads resources; the flag is set after all loads
			// succeed, so a failure leaves it false and a later call retries.
			if (ClipPlaybackButton.loadedResources == false)
			{
				LoadResources(myDataMan);
			}

			// Without a controller the button never changes state from events, and clicks or URL
			// changes while playing would need a controller to be set.
			if (myController != null)
			{
				myController.ClipLoading += new ClipLoading(myController_ClipLoading);
				myController.ClipPlaying += new ClipPlaying(myController_ClipPlaying);
				myController.ClipStopped += new ClipStopped(myController_ClipStopped);
			}
		}

		/// <summary>
		/// Load resources needed for the clip playback buttons
		/// </summary>
		private static void LoadResources(DataManager dataMan)
		{
			try
			{
                System.Reflection.Assembly thisExe;
                thisExe = System.Reflection.Assembly.GetExecutingAssembly();

				ClipPlaybackButton.loadingClipImage = Image.FromStream(thisExe.GetManifestResourceStream("SelteMex.UI_Layer.img.clip_wait.gif"));
				ClipPlaybackButton.playClipImage = Image.FromStream(thisExe.GetManifestResourceStream("SelteMex.UI_Layer.img.clip_play.png"));
				ClipPlaybackButton.stopClipImage = Image.FromStream(thisExe.GetManifestResourceStream("SelteMex.UI_Layer.img.clip_stop.png"));
				ClipPlaybackButton.noClipImage = Image.FromStream(thisExe.GetManifestResourceStream("SelteMex.UI_Layer.img.clip_disabled.png"));

				ClipPlaybackButton.loadingClipString = dataMan.ResManager.GetString("Clip_Loading", dataMan.CurrentCulture);
				ClipPlaybackButton.playClipString = dataMan.ResManager.GetString("Clip_Play", dataMan.CurrentCulture);
				ClipPlaybackButton.stopClipString = dataMan.ResManager.GetString("Clip_Stop", dataMan.CurrentCulture);
				ClipPlaybackButton.noClipString = dataMan.ResManager.GetString("Clip_No", dataMan.CurrentCulture);



                ClipPlaybackButton.loadedResources = true;
			}
			catch (Exception ex)
			{
				WelriRia.MSLogger.error("ClipPlaybackButton.LoadImages", ex);
				// Logged and rethrown so a missing resource or string stops initialisation instead
				// of leaving null images.
				throw;
			}
		}

		public string ClipURL
		{
			get
			{
				return clipURL;
			}
			set
			{
				// set the button back to it's default state if we're going to a new clip
				// while the current one is playing
				if (playing == true)
				{
					// Stops the old clip before the URL changes, since the stop event must carry
					// the URL that is playing.
					myController.StopClip(new StopClipEvent(clipURL));
				}

				this.clipURL = value;

				// An empty URL shows the disabled image; any other value resets to the play image,
				// even if the new URL is already playing.
				if (clipURL.Equals(String.Empty))
				{
					noClip();
				}
				else
				{
					playClip();
				}
			}
		}

		/// <summary>
		/// event handler for mouse or spacebar (of whatever in the parent) clicked
		/// </summary>
		public void handler_Click(object sender, EventArgs e)
		{
			// click has no meaning if there is no clip URL
			if (!ClipURL.Equals(String.Empty))
			{
				// The button only requests play or stop; its image and playing flag change when
				// the controller raises its events.
				if (playing == true)
				{
					myController.StopClip(new StopClipEvent(ClipURL));
				}
				else
				{
					myController.PlayClip(new PlayClipEvent(ClipURL));
				}
			}
		}


		/// <summary>
		/// Triggerd when the controller is ready to play the clip
		/// plays if the current clip URL matches the stream URL
		/// </summary>
		public void myController_ClipLoading()
		{
			// Every button receives the event, so only the one whose URL matches the data
			// manager's current clip switches to loading.
			if (myDataMan.CurrentClipUri.Equals(clipURL))
			{
				loadingClip();
				playing = true;
				this.Refresh();
			}
		}

		/// <summary>
		/// Triggerd when the controller starts playing the clip
		/// plays if the current clip URL matches the stream URL
		/// </summary>
		public void myController_ClipPlaying()
		{
			if (myDataMan.CurrentClipUri.Equals(clipURL))
			{
				// Once playing, the stop image is shown so the next click stops the clip.
				stopClip();
				playing = true;
				this.Refresh();
			}
		}

		/// <summary>
		/// Triggerd when the controller stops playing the clip
		/// </summary>
		/// <remarks>
		/// part of states for ClipPlaybackButton instance change here and in myController_ClipPlaying, don't have a state for "assume anyone receiving this event attempted to stop the clip and IF they were playing it, they will stop, so set to stop state regardless"
		/// </remarks>
		public void myController_ClipStopped()
		{
			// Every button resets on stop whether or not it was the one playing, as described
			// above.
			playing = false;

			if(clipURL != String.Empty)
			{
				playClip();
			}
			else
			{
				noClip();
			}
			this.Refresh();
		}

		protected void loadingClip()
		{
			this.Image = ClipPlaybackButton.loadingClipImage;
			toolTip.SetToolTip(this, ClipPlaybackButton.loadingClipString);
		}

		protected void playClip()
		{
			this.Image = ClipPlaybackButton.playClipImage;
			toolTip.SetToolTip(this, ClipPlaybackButton.playClipString);
		}

		protected void stopClip()
		{
			this.Image = ClipPlaybackButton.stopClipImage;
			toolTip.SetToolTip(this, ClipPlaybackButton.stopClipString);
		}

		protected void noClip()
		{
			this.Image = ClipPlaybackButton.noClipImage;
			toolTip.SetToolTip(this, ClipPlaybackButton.noClipString);
		}
	}
}
