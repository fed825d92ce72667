/*
 * Builds a fixed-size dialog by hand with a user name box, a masked password box, and OK and
 * Cancel buttons placed through SetBounds. The caller shows it and then reads userName and
 * password, which the Closed handler copies from the two boxes once the form has closed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BelleTra
{
	/// <summary>
	/// Asks for the user name and password of a proxy that answered 407.
	/// </summary>
	public class ProxyAuth : Form
	{
		public string userName = String.Empty;
		public string password = String.Empty;
		private TextBox userText = new TextBox();
		private TextBox passwordText = new TextBox();

		public ProxyAuth()
		{
			Label userLabel = new Label();
			userLabel.Text = "User name:";
			userLabel.SetBounds(10, 14, 80, 20);
			userText.SetBounds(95, 10, 170, 20);
			Label passwordLabel = new Label();
			passwordLabel.Text = "Password:";
			passwordLabel.SetBounds(10, 44, 80, 20);
			passwordText.SetBounds(95, 40, 170, 20);
			passwordText.PasswordChar = '*';
			Button okButton = new Button();
			okButton.Text = "OK";
			okButton.DialogResult = DialogResult.OK;
			okButton.SetBounds(110, 75, 75, 23);
			Button cancelButton = new Button();
			cancelButton.Text = "Cancel";
			cancelButton.DialogResult = DialogResult.Cancel;
			cancelButton.SetBounds(190, 75, 75, 23);
			this.AcceptButton = okButton;
			this.CancelButton = cancelButton;
			this.ClientSize = new Size(280, 110);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Controls.AddRange(new Control[] { userLabel, userText, passwordLabel, passwordText, okButton, cancelButton });
			// Closed fires for OK, Cancel, Escape and the close box alike, so the two fields hold
			// the typed text whatever the DialogResult was; the caller has to tell these cases
			// apart by the result.
			this.Closed += new EventHandler(ProxyAuth_Closed);
		}

		private void ProxyAuth_Closed(object sender, EventArgs e)
		{
			userName = userText.Text;
			password = passwordText.Text;
		}
	}
}
