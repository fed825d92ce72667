/*
 * An ActionIcon for preferences loads its default, clicked, rollover and disabled images from
 * embedded resources. After InitControl it disables itself while the controller validates the
 * user, between BeginningToValidateUser and FinishedValidatingUser. It also sets a localized
 * tooltip. The click override is empty, so this class adds no click action.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data; 
using System.Text;
using System.IO;
using System.Reflection;
using WelriRia;

namespace SelteMex
{
	/// <summary>
	/// Summary description for PreferencesIcon.
	/// </summary>
	public class PreferencesIcon : ActionIcon
	{
		public PreferencesIcon()
		{
			Assembly MainAssembly=Assembly.GetExecutingAssembly();
			if(MainAssembly!=null)
			{
				Stream ImageStream=MainAssembly.GetManifestResourceStream("SelteMex.UI_Layer.img.main_preferences.png");
				DefaultImage=Image.FromStream(ImageStream);

				ImageStream=MainAssembly.GetManifestResourceStream("SelteMex.UI_Layer.img.main_preferences_clicked.png");
				ClickedImage=Image.FromStream(ImageStream);

				ImageStream=MainAssembly.GetManifestResourceStream("SelteMex.UI_Layer.img.main_preferences_rollover.png");
				HighlightedImage=Image.FromStream(ImageStream);

				ImageStream=MainAssembly.GetManifestResourceStream("SelteMex.UI_Layer.img.main_preferences_disabled.png");
				DisabledImage=Image.FromStream(ImageStream);
			}
			Image=DefaultImage;
		}
 
		public override void InitControl(DataManager data, SelteMexController controller)
		{
			base.InitControl(data,controller);
			
			// These subscribe through the inherited myController field rather than the controller
			// argument. They rely on that field already referring to the controller, so keep them
			// after the base call.
			myController.BeginningToValidateUser+=new BeginningToValidateUser(myController_BeginningToValidateUser);
			myController.FinishedValidatingUser+=new FinishedValidatingUser(myController_FinishedValidatingUser);

			ToolTipText = data.ResManager.GetString("Preferences",data.CurrentCulture);
		}
			
		private void myController_BeginningToValidateUser()
		{
			// Keeps preferences from being opened while a user validation is in progress.
			Enabled=false;
		}

		private void myController_FinishedValidatingUser()
		{
			// Re-enables the icon when validation finishes; this handler does not check whether
			// validation succeeded.
			Enabled=true;
		}

		protected override void ActionIcon_Click(object sender, System.EventArgs e)
		{
		}	
	}
}
