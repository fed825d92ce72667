/*
 * An ActionIcon that opens the playlist upload dialog. It loads default, clicked and rollover
 * images from embedded resources and sets no disabled image. After InitControl, controller events
 * keep it enabled only when it makes sense: it is disabled when the player stops and re-enabled
 * when the current track's tags arrive and that track came from a playlist. A click that passes
 * the checks opens a new dialog.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using System.Text;
using System.IO;
using System.Reflection;
using System.Resources;

using WelriRia;

namespace SelteMex
{
	/// <summary>
	/// Summary description for PlaylistUploadIcon.
	/// </summary>
	public class PlaylistUploadIcon : ActionIcon
	{
		public PlaylistUploadIcon()
		{
			Assembly MainAssembly=Assembly.GetExecutingAssembly();
			if(MainAssembly!=null)
			{
				Stream ImageStream=MainAssembly.GetManifestResourceStream("SelteMex.UI_Layer.img.main_playlist_upload.png");
				DefaultImage=Image.FromStream(ImageStream);

				ImageStream=MainAssembly.GetManifestResourceStream("SelteMex.UI_Layer.img.main_playlist_upload_clicked.png");
				ClickedImage=Image.FromStream(ImageStream);

				ImageStream=MainAssembly.GetManifestResourceStream("SelteMex.UI_Layer.img.main_playlist_upload_rollover.png");
				HighlightedImage=Image.FromStream(ImageStream);
			}
			Image=DefaultImage;
		}

		public override void InitControl(DataManager data, SelteMexController controller)
		{
			base.InitControl(data,controller);

			// Both subscriptions use the controller argument. The base call above has already run,
			// so the inherited fields are in place for the handlers.
			controller.PlayerStateChange+=new PlayerStateChange(myController_PlayerStateChange);
			controller.CurrentTrackAllTagsUpdated+=new CurrentTrackAllTagsUpdated(controller_CurrentTrackAllTagsUpdated);
			
			ToolTipText = data.ResManager.GetString("Upload_This_Playlist",data.CurrentCulture);
		}

		/// <summary>
		/// Handler for Playlist Upload icon click
		/// </summary>
		protected override void ActionIcon_Click(object sender, System.EventArgs e)
		{			
			// if we are allowed to process this event
			if (!ignoreClick && myDataMan.CurrentTrack != null)
			{
				// create the dialog box and set its location
				PlaylistUpload pubAction = new PlaylistUpload(myDataMan, myController);
				// This overrides the CenterParent position set in the dialog's designer code.
				pubAction.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;		
 
                // Show is modeless, so every click that passes the check opens another dialog
                // alongside any already open.
                pubAction.Show();
            }
		}

		private void myController_PlayerStateChange()
		{
			// Only STOPPED disables the icon; other states leave Enabled as it is. Re-enabling
			// happens only in the tag-update handler below.
			if(myDataMan.PlayerState == PlayingState.STOPPED)
				this.Enabled = false;
		}
			
		private void controller_CurrentTrackAllTagsUpdated()
		{
			// A track from any source other than PLAYLIST leaves the icon in whatever state it
			// already has.
			if (myDataMan.CurrentTrack != null && myDataMan.CurrentTrack.Source == PlaySource.PLAYLIST)
			{
				// reenable button
				Enabled = true;
			}
		}
	}
}
