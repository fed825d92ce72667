/*
 * Action icon that opens a tagging dialog for the current track. The constructor loads the
 * default, clicked and rollover images from embedded resources. InitControl must run next to
 * subscribe to controller events and set the localized tooltip. The icon disables itself when
 * playback stops, and it re-enables when all tags are updated while a track is current.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using System.Drawing;

namespace SelteMex
{
	/// <summary>
	/// Summary description for TrackTagIcon.
	/// </summary>
	public class TrackTagIcon : ActionIcon
	{
		public TrackTagIcon() : base()
		{
			Assembly a = Assembly.GetExecutingAssembly();
			if (a != null)
			{
				DefaultImage = Image.FromStream
					(a.GetManifestResourceStream("SelteMex.UI_Layer.img.main_tag_track.png"));
				ClickedImage = Image.FromStream
					(a.GetManifestResourceStream("SelteMex.UI_Layer.img.main_tag_track_clicked.png"));
				HighlightedImage = Image.FromStream
					(a.GetManifestResourceStream("SelteMex.UI_Layer.img.main_tag_track_rollover.png"));
			}
			this.Image = DefaultImage;
		}

		public override void InitControl(DataManager data, SelteMexController controller)
		{
			base.InitControl (data, controller);

			myController.PlayerStateChange += new PlayerStateChange(myController_PlayerStateChange);
			myController.CurrentTrackAllTagsUpdated +=new CurrentTrackAllTagsUpdated(myController_CurrentTrackAllTagsUpdated);
		
			ToolTipText = data.ResManager.GetString("Tag_This_Track", data.CurrentCulture);
		}

		//opens the "tag track" window
		protected override void ActionIcon_Click(object sender, EventArgs e)
		{
			// Skips clicks flagged by ignoreClick and does nothing while no track is current; the
			// dialog is shown modally over the parent.
			if (!ignoreClick && myDataMan.CurrentTrack != null)
			{
				TaggingDialog td = new TaggingDialog(myDataMan, myController);
				td.ShowDialog(Parent);
			}
		}

		private void myController_PlayerStateChange() 
		{
			if (myDataMan.PlayerState == PlayingState.STOPPED) 
			{
				this.Enabled = false;
			}
		}
		private void myController_CurrentTrackAllTagsUpdated() 
		{
			if (myDataMan.CurrentTrack != null) 
			{
				this.Enabled = true;
			}
		}
	}
}
