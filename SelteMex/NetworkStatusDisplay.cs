/*
 * Shows either a clickable sign-on label or the user's alias in the same spot, switching between
 * them when the controller reports an online status change. InitControl must be called after
 * construction; the handlers read the data manager and controller it stores. A click on sign-on
 * subscribes a one-shot handler and asks the controller to ping the server. That handler detaches
 * itself and, if the server was not reached, shows a localized error box.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Drawing;
using WelriRia;

namespace SelteMex
{
	/// <summary>
	/// Summary description for NetworkStatusDisplay.
	/// </summary>
	public class NetworkStatusDisplay : System.Windows.Forms.Panel
	{
		private DataManager myDataMan = null;
		private SelteMexController myController = null;
		private System.Windows.Forms.Label aliasDisplay = null;
		private System.Windows.Forms.Label signOn = null;
		/// <summary>
		/// Keeps the exact delegate added in signOn_Click so the handler can remove that same
		/// instance.
		/// </summary>
		private ReachedServerChange reachedServerChange;
		private bool ignoreClick = false;

		public NetworkStatusDisplay()
		{
			InitializeComponent();
		}

		private void InitializeComponent() 
		{
			this.SuspendLayout();

			aliasDisplay = new Label();
			signOn = new Label();

			this.Size = new Size(148, 12);
			
			aliasDisplay.Dock = System.Windows.Forms.DockStyle.Fill;
			aliasDisplay.Location = new System.Drawing.Point(0, 0);
			aliasDisplay.Name = "aliasDisplay";
			aliasDisplay.Visible = false;
			aliasDisplay.TextAlign = System.Drawing.ContentAlignment.MiddleRight;

			signOn.Dock = System.Windows.Forms.DockStyle.Fill;
			signOn.Location = new System.Drawing.Point(0, 0);
			signOn.Name = "signOn";
			signOn.Visible = true;
			signOn.TextAlign = System.Drawing.ContentAlignment.MiddleRight;

			signOn.MouseEnter +=new EventHandler(signOn_MouseEnter);
			signOn.MouseLeave +=new EventHandler(signOn_MouseLeave);
			signOn.MouseDown += new MouseEventHandler(signOn_MouseDown);
			signOn.MouseUp += new MouseEventHandler(signOn_MouseUp);
			signOn.Click +=new EventHandler(signOn_Click);

			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(0)));
			
			this.Controls.Add(aliasDisplay);
			this.Controls.Add(signOn);
			this.ResumeLayout(false);
		}

		public void InitControl(DataManager data, SelteMexController controller)
		{
			myDataMan = data;
			myController = controller;
			signOn.Text = data.ResManager.GetString("Sign_On", data.CurrentCulture);
			// The alias text is refreshed once validation finishes, even while the label is still
			// hidden.
			myController.FinishedValidatingUser +=new FinishedValidatingUser(myController_FinishedValidatingUser);
			myController.OnlineStatusChange += new OnlineStatusChange(myController_OnlineStatusChange);
		}


		private void myController_FinishedValidatingUser()
		{
			aliasDisplay.Text = myDataMan.UserAlias;
			aliasDisplay.Refresh();
		}

		private void myController_OnlineStatusChange()
		{
			if (myDataMan.Online == true)
			{
				SwitchToOnline();
			}
			else
			{
				SwitchToOffline();
			}
		}

		private void SwitchToOnline()
		{
			aliasDisplay.Text = myDataMan.UserAlias;
			signOn.Visible = false;
			aliasDisplay.Visible = true;
		}

		private void SwitchToOffline()
		{
			aliasDisplay.Visible = false;
			signOn.Visible = true;
		}

		private void signOn_MouseEnter(object sender, EventArgs e)
		{
			signOn.ForeColor = Color.Blue;
		}

		private void signOn_MouseLeave(object sender, EventArgs e)
		{
			// Restores the panel's own color, which the label inherits.
			signOn.ForeColor = this.ForeColor;
		}

		private void signOn_Click(object sender, EventArgs e)
		{
			if (!ignoreClick)
			{
				reachedServerChange = new ReachedServerChange(this.myController_ReachedServerChange);
				// Subscribing before PingServer means a change raised during that call is still
				// caught.
				myController.ReachedServerChange += reachedServerChange;
				myController.PingServer();
			}
		}

		private void signOn_MouseDown(object sender, MouseEventArgs e) 
		{
			if (e.Button == MouseButtons.Right) 
			{
				// WinForms raises Click between MouseDown and MouseUp, so this flag blocks the
				// click from a right press.
				ignoreClick = true;
			} 
		}

		private void signOn_MouseUp(object sender, MouseEventArgs e) 
		{
			// Clears the flag after Click has already fired.
			ignoreClick = false;
		}


		private void myController_ReachedServerChange() 
		{ 
			if (reachedServerChange != null)
			{
				// Unsubscribes at once, so each sign-on click gets a single response.
				myController.ReachedServerChange -= reachedServerChange;
				reachedServerChange = null;
			}

			if (myDataMan.ReachedServer == false)
			{

				borderlessMessageBox.Show(
					myDataMan, 
					myDataMan.ResManager.GetString("Server_Not_Available", myDataMan.CurrentCulture), 
					myDataMan.ResManager.GetString("Login_Error", myDataMan.CurrentCulture), 
					MessageBoxButtons.OK, 
					MessageBoxIcon.Exclamation);
			}
		}

	}
}
