/*
 * An ActionIcon loads its default, clicked, rollover and disabled images from embedded PNG
 * resources at construction and starts in the default image. InitControl lets the base class take
 * the data manager and controller, then sets a tooltip looked up in the resource manager for the
 * current culture. The click override is empty, so pressing this icon runs no action of its own.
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
	/// Summary description for PlaylistBuilderIcon.
	/// </summary>
	public class PlaylistBuilderIcon : ActionIcon
	{
		public PlaylistBuilderIcon()
		{
			Assembly MainAssembly=Assembly.GetExecutingAssembly();
			if(MainAssembly!=null)
			{
				Stream ImageStream=MainAssembly.GetManifestResourceStream("SelteMex.UI_Layer.img.main_playlist_builder.png");
				DefaultImage=Image.FromStream(ImageStream);

				ImageStream=MainAssembly.GetManifestResourceStream("SelteMex.UI_Layer.img.main_playlist_builder_clicked.png");
				ClickedImage=Image.FromStream(ImageStream);

				ImageStream=MainAssembly.GetManifestResourceStream("SelteMex.UI_Layer.img.main_playlist_builder_rollover.png");
				HighlightedImage=Image.FromStream(ImageStream);

				ImageStream=MainAssembly.GetManifestResourceStream("SelteMex.UI_Layer.img.main_playlist_builder_disabled.png");
				DisabledImage=Image.FromStream(ImageStream);
			}
			Image=DefaultImage;
		
		}

		public override void InitControl(DataManager data, SelteMexController controller)
		{
			base.InitControl(data,controller);
			// The "Playlist_Builder" key is resolved for data.CurrentCulture, so the tooltip
			// follows the selected language.
			ToolTipText = data.ResManager.GetString("Playlist_Builder",data.CurrentCulture);
		}		

		protected override void ActionIcon_Click(object sender, System.EventArgs e)
		{
		}
				
	}



	
}
