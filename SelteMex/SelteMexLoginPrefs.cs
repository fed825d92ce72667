/*
 * Shows a fixed-size login panel with two labelled text boxes, and keeps the name and password in
 * fields apart from what the boxes show. The constructor lays out the controls with English label
 * text, and InitControl can replace that text with localized strings. Read UserName and Password
 * only after SaveData has copied the box text into the fields.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using WelriRia;

namespace SelteMex
{
	/// <summary>
	/// Panel holding the user name and password boxes; the stored login only changes through the
	/// setters or SaveData, not on each keystroke.
	/// </summary>
	public class SelteMexLoginPrefs : System.Windows.Forms.Panel
	{
		private System.Windows.Forms.Label InstructionsLabel;
		private System.Windows.Forms.Label UserNameLabel;
		private System.Windows.Forms.TextBox UserNameText;
		private System.Windows.Forms.Label PasswordLabel;
		private System.Windows.Forms.TextBox PasswordText;

		private string userName = String.Empty;
		public string UserName
		{
			get{ return userName; }
			// Writes both the field and the box, so the box starts out showing the stored value.
			set
			{
				userName = value;
				UserNameText.Text = value;
			}
		}

		private string password = String.Empty;
		public string Password
		{
			get{ return password; }
			set
			{
				password = value;
				PasswordText.Text = value;
			}
		}

		public SelteMexLoginPrefs()
		{
			this.Width = 314;
			this.Height = 128;

			this.BackColor = Color.Transparent;

			InstructionsLabel = new Label();
			InstructionsLabel.Left = 40;
			InstructionsLabel.Top = 10;
			InstructionsLabel.Width = 250;
			InstructionsLabel.Height = 30;
			InstructionsLabel.Text = "PROMPT";

			this.Controls.Add( InstructionsLabel );

			UserNameLabel = new Label();
			// Each label sits 3 px below its text box (53 against 50, 85 against 82), and the two
			// rows are 32 px apart.
			UserNameLabel.Location = new Point( 40, 53 );
			UserNameLabel.Width = 80;
			UserNameLabel.Text = "USERNAME";

			this.Controls.Add( UserNameLabel );

			UserNameText = new TextBox();
			UserNameText.Location = new Point( 125, 50 );
			UserNameText.Width = 150;
			UserNameText.TabIndex = 0;

			this.Controls.Add( UserNameText );

			PasswordLabel = new Label();
			PasswordLabel.Location = new Point( 40, 85 );
			PasswordLabel.Width = 80;
			PasswordLabel.Text = "PASSWORD";

			this.Controls.Add( PasswordLabel );

			PasswordText = new TextBox();
			PasswordText.Location = new Point( 125, 82 );
			PasswordText.Width = 150;
			// Only the display is masked: SaveData still reads the typed characters as they are.
			PasswordText.PasswordChar = '*';
			PasswordText.TabIndex = 1;

			this.Controls.Add( PasswordText );

			// Replaces the placeholder texts set above, which were never shown. These English
			// texts stay unless InitControl overwrites them.
			InstructionsLabel.Text = "Sign on with your " + SelteMexBranding.WEBSITE_NAME + " user name and password:";
			UserNameLabel.Text = "User name:";
			PasswordLabel.Text = "Password:";
		}

		public void InitControl( DataManager dataMan, SelteMexController controller )
		{
			// With no resource manager, the constructor's English labels are kept.
			if ( dataMan.ResManager != null )
			{
				InstructionsLabel.Text = dataMan.ResManager.GetString( "LoginPrefs_Prompt", dataMan.CurrentCulture );
				UserNameLabel.Text = dataMan.ResManager.GetString( "LoginPrefs_UserName", dataMan.CurrentCulture );
				PasswordLabel.Text = dataMan.ResManager.GetString( "LoginPrefs_Password", dataMan.CurrentCulture );
			}
		}

		/// <summary>
		/// Save the values the user has entered
		/// </summary>
		public void SaveData()
		{
			userName = UserNameText.Text;
			password = PasswordText.Text;
		}
	}
}
