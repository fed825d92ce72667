/*
 * Tag-cloud action icon built on ActionIcon. The constructor loads default, clicked, rollover and
 * disabled images from resources embedded in this assembly and starts with the default image.
 * InitControl adds a localised tooltip after the base setup, and clicks are overridden with an
 * empty handler.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;

namespace SelteMex
{
	//:::
	//::: ================================================================================
	//:::  TAG CLOUD ACTION
	//::: ================================================================================
	
	public class TagCloudIcon : ActionIcon
	{
		public TagCloudIcon()
		{
			Assembly	print_utility = Assembly.GetExecutingAssembly ();

			if(!( print_utility == null ))
			{
				DefaultImage = Image.FromStream ( print_utility.GetManifestResourceStream ("SelteMex.UI_Layer.img.main_tag_cloud.png") ); 
				ClickedImage = Image.FromStream ( print_utility.GetManifestResourceStream ("SelteMex.UI_Layer.img.main_tag_cloud_clicked.png") ); 
				HighlightedImage = Image.FromStream ( print_utility.GetManifestResourceStream ("SelteMex.UI_Layer.img.main_tag_cloud_rollover.png") ); 
				DisabledImage = Image.FromStream ( print_utility.GetManifestResourceStream ("SelteMex.UI_Layer.img.main_tag_cloud_disabled.png") ); 
			}

			Image = DefaultImage;
		}

		/// <summary>
		/// Runs the base initialisation first, then reads the "TagCloud" string for
		/// DataManager.CurrentCulture.
		/// </summary>
		public override void InitControl (DataManager data, SelteMexController controller)
		{
			base.InitControl (data, controller);
			ToolTipText = data.ResManager.GetString ("TagCloud", data.CurrentCulture);
		}

		protected override void ActionIcon_Click(object sender, EventArgs e)
		{
		}
	}
}
