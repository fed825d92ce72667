/*
 * Builds an action icon whose four state images come from embedded resources and whose tooltip is
 * a localized "Community" string; clicking it does nothing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SelteMex
{
	public class CommunityIcon : ActionIcon
	{
		public CommunityIcon() : base()
		{
			System.Reflection.Assembly thisExe;
			thisExe = System.Reflection.Assembly.GetExecutingAssembly();
			
			if(thisExe != null)
			{
				DefaultImage = Image.FromStream(thisExe.GetManifestResourceStream("SelteMex.UI_Layer.img.main_community.png"));
				ClickedImage = Image.FromStream(thisExe.GetManifestResourceStream("SelteMex.UI_Layer.img.main_community_clicked.png"));
				HighlightedImage = Image.FromStream(thisExe.GetManifestResourceStream("SelteMex.UI_Layer.img.main_community_rollover.png"));
				DisabledImage = Image.FromStream(thisExe.GetManifestResourceStream("SelteMex.UI_Layer.img.main_community_disabled.png"));
			}
			// The icon starts out showing the default image.
			this.Image = DefaultImage;
		}

		public override void InitControl(DataManager data, SelteMexController controller)
		{
			base.InitControl(data, controller);

			// The tooltip can only be set once data is supplied, so it is filled in here after the
			// base setup rather than in the constructor.
			ToolTipText = data.ResManager.GetString("Community", data.CurrentCulture);
		}

		/// <summary>
		/// Left empty on purpose, so a click on this icon performs no action.
		/// </summary>
		protected override void ActionIcon_Click(object sender, EventArgs e)
		{
		}

	}
}
