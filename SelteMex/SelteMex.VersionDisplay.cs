/*
 * Panel that shows a small label and, once the controller reports a different client version, an
 * update icon beside it that links to the client download page. InitControl must run before the
 * version event can fire, since it stores the data manager and controller, builds the tooltip text
 * and loads the icon. On such a version change the panel switches to update mode, resizes to fit
 * the icon and label, and asks through a yes/no box whether to open the download page. After that,
 * clicking the icon or the label opens the page, unless the right button was used.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Reflection;
using WelriRia;

namespace SelteMex
{
	public class VersionDisplay : Panel
	{
		private PictureBox updateAvailablePic;
		private Label updateAvailableLabel;

		private DataManager myDataMan = null;
		private SelteMexController myController = null;

		private ToolTip tooltip = null;
		private string tooltipText = String.Empty;
		
		/// <summary>
		/// Set when an update is found and never cleared here; it gates the tooltips and
		/// click-to-download.
		/// </summary>
		private bool updateAvail = false;

		/// <summary>
		/// True from a right-button press until the next mouse up; Click fires before MouseUp, so a
		/// right click never opens the download page.
		/// </summary>
		private bool ignoreClick = false;
		
		public VersionDisplay() : base()
		{
			InitializeComponent();	
			
			updateAvailableLabel.Text = "ßeta";
			
			tooltip = new ToolTip();
			// Tooltips start empty; MouseEnter fills them only in update mode.
			tooltip.SetToolTip(updateAvailableLabel, String.Empty);
			tooltip.SetToolTip(updateAvailablePic, String.Empty);
			
			updateAvailableLabel.MouseDown += new MouseEventHandler(VersionDisplay_MouseDown);
			updateAvailableLabel.MouseUp += new MouseEventHandler(VersionDisplay_MouseUp);

			updateAvailableLabel.Click += new EventHandler(VersionDisplay_Click);
			updateAvailablePic.MouseDown += new MouseEventHandler(VersionDisplay_MouseDown);
			updateAvailablePic.MouseUp += new MouseEventHandler(VersionDisplay_MouseUp);

			updateAvailablePic.Click += new EventHandler(VersionDisplay_Click);
			updateAvailableLabel.MouseEnter += new EventHandler(VersionDisplay_MouseEnter);
			updateAvailablePic.MouseEnter += new EventHandler(VersionDisplay_MouseEnter);
			updateAvailableLabel.MouseLeave += new EventHandler(VersionDisplay_MouseLeave);
			updateAvailablePic.MouseLeave += new EventHandler(VersionDisplay_MouseLeave);
		}
		
		public void InitControl(DataManager data, SelteMexController controller)
		{
			myDataMan = data;
			myController = controller;
			myController.ClientVersionAvailableChange += new ClientVersionAvailableChange(myController_ClientVersionAvailableChange);
			
			tooltipText = myDataMan.ResManager.GetString ("New_Version", myDataMan.CurrentCulture);
			tooltipText += " " + myDataMan.ResManager.GetString ("New_Version_Click", myDataMan.CurrentCulture);
			
			Assembly thisExe = System.Reflection.Assembly.GetExecutingAssembly();
			Image i = Image.FromStream(thisExe.GetManifestResourceStream("SelteMex.UI_Layer.img.main_update_available.png"));
			updateAvailablePic.Image = i;
			// Sizing the picture box to its image lets the update layout place the label just past
			// it.
			updateAvailablePic.Size = i.Size;
		}//end InitControl
		
		private void myController_ClientVersionAvailableChange()
		{
			SelteMexSettings settings = myController.Settings;
			
			// Any difference from the current version counts as an update, since this is a plain
			// equality test; equal values leave the display unchanged.
			if (!settings.CurrentVersion.Equals(myDataMan.NewestVersion))
			{
				updateAvail = true;
				
				updateAvailableLabel.Text = myDataMan.ResManager.GetString ("UPD_AVAIL", myDataMan.CurrentCulture);
				
				tooltip.SetToolTip(updateAvailableLabel, tooltipText);
				tooltip.SetToolTip(updateAvailablePic, tooltipText);
				
				updateAvailablePic.Visible = true;
				// Puts the label just past the icon; with a 16-wide icon and a 60-wide label, the
				// panel becomes 16 + 2 + 60 = 78 wide and as tall as the icon.
				updateAvailableLabel.Location = 
					new Point(updateAvailablePic.Width + 2, updateAvailableLabel.Location.Y);
				Height = updateAvailablePic.Height;
				Width = updateAvailablePic.Width + 2 + updateAvailableLabel.Width;
				
				DialogResult dr = borderlessMessageBox.Show (myDataMan, 
					myDataMan.ResManager.GetString ("New_Version", myDataMan.CurrentCulture) + " " +
					myDataMan.ResManager.GetString ("New_Version_Prompt", myDataMan.CurrentCulture),
					myDataMan.ResManager.GetString ("UPD_AVAIL", myDataMan.CurrentCulture), 
					MessageBoxButtons.YesNo, MessageBoxIcon.Information);
				//if they don't want to update, tough luck
				if (dr == DialogResult.Yes)
				{
					// Only Yes opens the download page; otherwise the update indicator stays for a
					// later click.
					WelriRia.MSUtility.LaunchUrl(myDataMan.URLs.DownloadClientUrl);
				}//end if(dr)
			}//end if
		}
		
		private void VersionDisplay_MouseEnter(object sender, EventArgs e)
		{
			if (updateAvail)
			{		
				tooltip.SetToolTip(updateAvailableLabel, tooltipText);
				tooltip.SetToolTip(updateAvailablePic, tooltipText);
			}
		}
		
		private void VersionDisplay_MouseLeave(object sender, EventArgs e)
		{
			// Clearing the tooltips on leave means text appears only while the pointer is over a
			// child in update mode.
			tooltip.SetToolTip(updateAvailableLabel,String.Empty);
			tooltip.SetToolTip(updateAvailablePic,String.Empty);
		}

		//this stuff isn't really necessary, but it's here just in case
		//because it's probably better to pretend to support right click than to not
		#region right clicks
		private void VersionDisplay_MouseDown(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				ignoreClick = true;
			}
		}//end VersionDisplay_MouseDown
		
		private void VersionDisplay_MouseUp(object sender, MouseEventArgs e)
		{
			// Releasing any button clears the flag, so the next left click works normally.
			ignoreClick = false;
		}//end VersionDisplay_MouseUp
		#endregion		
		
		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.updateAvailablePic = new System.Windows.Forms.PictureBox();
			this.updateAvailableLabel = new System.Windows.Forms.Label();
			// 
			// updateAvailablePic
			// 
			this.updateAvailablePic.Location = new System.Drawing.Point(0, 0);
			this.updateAvailablePic.Name = "updateAvailablePic";
			this.updateAvailablePic.TabIndex = 0;
			this.updateAvailablePic.TabStop = false;
			this.updateAvailablePic.Visible = false;
			// 
			// updateAvailableLabel
			// 
			this.updateAvailableLabel.Location = new System.Drawing.Point(0, 0);
			this.updateAvailableLabel.AutoSize = true;
			this.updateAvailableLabel.Name = "updateAvailableLabel";
			this.updateAvailableLabel.TabIndex = 0;
			this.updateAvailableLabel.Text = "ßeta";
			// 
			// VersionDisplay
			// 
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 9, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(0)));
			this.Size = this.updateAvailableLabel.Size;
			this.Controls.Add(this.updateAvailablePic);
			this.Controls.Add(this.updateAvailableLabel);
			this.ResumeLayout(false);
		}
		#endregion
		
		private void VersionDisplay_Click(object sender, EventArgs e)
		{
			// Ignores right-button clicks and does nothing until an update has been found.
			if ((!ignoreClick) && updateAvail)
			{
				WelriRia.MSUtility.LaunchUrl(myDataMan.URLs.DownloadClientUrl);
			}//end if
		}//end VersionDisplay_Click
	}//end VersionDisplay
}//end SelteMex
