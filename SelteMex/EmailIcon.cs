/*
 * Builds an icon that opens the user's mail client with a message about the current track. The
 * message holds the track title, artist and content link. The icon is switched off when the player
 * stops. It is switched back on only when track info arrives that carries a non-empty content URI.
 */
using System;
using System.Text;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using System.Web;

namespace SelteMex
{
	public class EmailIcon : ActionIcon
	{
		public EmailIcon() : base()
		{
			System.Reflection.Assembly thisExe;
			thisExe = System.Reflection.Assembly.GetExecutingAssembly();
			
			if(thisExe != null)
			{
				DefaultImage = Image.FromStream(thisExe.GetManifestResourceStream("SelteMex.UI_Layer.img.main_email_track.png"));
				ClickedImage = Image.FromStream(thisExe.GetManifestResourceStream("SelteMex.UI_Layer.img.main_email_track_clicked.png"));
				HighlightedImage = Image.FromStream(thisExe.GetManifestResourceStream("SelteMex.UI_Layer.img.main_email_track_rollover.png"));				
			}

			this.Image = DefaultImage;
		}

		public override void InitControl(DataManager data, SelteMexController controller)
		{
			base.InitControl(data, controller);

			// Both subscriptions dereference myController, so InitControl must be given a non-null
			// controller.
			myController.PlayerStateChange += new PlayerStateChange(myController_PlayerStateChange);
			myController.CurrentTrackInfoUpdated += new CurrentTrackInfoUpdated(myController_CurrentTrackInfoUpdated);

			ToolTipText = data.ResManager.GetString("Email_This_Track", data.CurrentCulture);
		}

		protected override void ActionIcon_Click(object sender, EventArgs e)
		{
			// While ignoreClick is set, clicks are dropped; with no current track nothing happens
			// either.
			if (!ignoreClick)
			{
				if (myDataMan.CurrentTrack != null)
				{
					StringBuilder sb = new StringBuilder(1000);
					WelriRia.MSTrack track = myDataMan.CurrentTrack;
					SelteMexResourceManager resMan = myDataMan.ResManager;
					CultureInfo current = myDataMan.CurrentCulture;

					string title = WelriRia.MSUtility.MailtoEncode(track.Name);
					string artist = WelriRia.MSUtility.MailtoEncode(track.Artist.Name);
					string cs = WelriRia.MSUtility.MailtoEncode(resMan.GetString("Email_Sep", current));

					// %22 is an encoded double quote, so the subject reads "Title" sep "Artist",
					// with the localized separator between the two quoted parts.
					sb.Append("mailto:?subject=%22");
					sb.Append(title);
					sb.Append("%22 ");
					sb.Append(cs);
					sb.Append(" %22");
					sb.Append(artist);
					sb.Append("%22&body=");
					sb.Append(WelriRia.MSUtility.MailtoEncode(resMan.GetString("Email_Listen", current)));
					// %0A%0D encode a line feed and carriage return, putting each part of the body
					// on its own line.
					sb.Append("%0A%0D%22");
					sb.Append(title);
					sb.Append("%22 ");
					sb.Append(cs);
					sb.Append(" %22");
					sb.Append(artist);
					sb.Append("%22%0A%0D");

					sb.Append(WelriRia.MSUtility.MailtoEncode(resMan.GetString("Email_Look", current)));
					sb.Append("%0A%0D");
					// The link is URL-encoded with the Windows-1252 code page rather than passed
					// through MailtoEncode like the other parts.
					sb.Append(HttpUtility.UrlEncode(track.ContentURI, Encoding.GetEncoding(1252)));
					WelriRia.MSUtility.LaunchUrl(sb.ToString());
				}
			}
		}

		private void myController_PlayerStateChange()
		{
			// Only the STOPPED state disables the icon; every other state leaves Enabled as it
			// was.
			if(myDataMan.PlayerState == PlayingState.STOPPED)
			{
				this.Enabled = false;
			}
		}

		private void myController_CurrentTrackInfoUpdated()
		{
			// email this track only works if we have a valid ContentURI
			if ((myDataMan.CurrentTrack != null) && (!myDataMan.CurrentTrack.ContentURI.Equals(String.Empty)))
			{
				this.Enabled = true;
			}
		}
	}
}
