/*
 * Shows a topmost borderless popup asking the user to accept or reject a contact request. The
 * constructor builds the designer controls, wires both buttons and adds a title bar with no close
 * or minimize. InitControl should run before showing, since it stores the data manager and
 * controller and loads the localized texts, including the **NAME** template that SetName fills.
 * With a controller present, Contact must be set before a button is clicked, because the handlers
 * write its status and pass its MsId on.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;

using WelriRia;

namespace SelteMex
{
	public class AlertPopup : BorderlessForm
	{
		private SelteMexController myController = null;
		private DataManager myDataMan = null;
		private SelteMexTitleBar titleBar = null;
		private System.Windows.Forms.Label messageLabel;
		private System.Windows.Forms.Button AcceptBtn;
		private System.Windows.Forms.Button RejectButton;
		/// <summary>
		/// Filled by InitLang; if loading fails it stays empty, and SetName then produces an empty
		/// label.
		/// </summary>
		private string titleMessage = string.Empty;

		private WelriRia.MSContact contact = null;
		public WelriRia.MSContact Contact
		{
			set{ contact = value;}
			get{ return contact;}
		}

		private System.Windows.Forms.Label nameLabel;
		private System.ComponentModel.Container components = null;
		public AlertPopup()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			this.AcceptBtn.Click +=new EventHandler(AcceptBtn_Click);
			this.RejectButton.Click +=new EventHandler(RejectButton_Click);

			titleBar = new SelteMexTitleBar();
			titleBar.ShowClose = false;
			titleBar.ShowMinimize = false;

			this.SuspendLayout();

			// titleBar
			this.titleBar.BackColor = System.Drawing.Color.Transparent;
			this.titleBar.Location = new System.Drawing.Point(0, 0);
			this.titleBar.Name = "TitleBar";
			// Uses the form width set by InitializeComponent, so the bar spans the 416-pixel
			// client area.
			this.titleBar.Size = new System.Drawing.Size(this.Width, 22);
			this.titleBar.TitleText = "";
			this.Controls.Add(this.titleBar);

			this.ResumeLayout(false);

			SetupForm();
		}

		public void InitControl(DataManager data, SelteMexController controller)
		{
			myDataMan = data;
			myController = controller;
			// InitLang reads myDataMan.CurrentCulture, so the data manager is assigned first.
			InitLang();
			this.Icon = new System.Drawing.Icon(Assembly.GetExecutingAssembly().GetManifestResourceStream("SelteMex.UI_Layer.img.application_icon.ico"));
		}
		private void InitLang()
		{
			// Any failure, such as a missing resource or null data manager, is swallowed and
			// leaves the designer texts in place.
			try
			{
				Assembly _assembly = Assembly.GetExecutingAssembly();
				SelteMexResourceManager languageResManager = new SelteMexResourceManager("SelteMex.res.SelteMex", _assembly);		

				AcceptBtn.Text = languageResManager.GetString("Accept", myDataMan.CurrentCulture);
				RejectButton.Text = languageResManager.GetString("Reject", myDataMan.CurrentCulture);
				this.titleBar.TitleText = languageResManager.GetString("Alert_Title", myDataMan.CurrentCulture);
				titleMessage = languageResManager.GetString("Contact_Request", myDataMan.CurrentCulture);
			}
			catch
			{
			}
		}

		public void SetMessage(string message)
		{
			messageLabel.Text = message;
		}
		public void SetName(string name)
		{
			// For example, a name "Ann" replaces every **NAME** in the template.
			nameLabel.Text = titleMessage.Replace("**NAME**", name);
		}
		public void SetPageLink(string pageLink)
		{
			// Stored for nameLabel_Click to open later.
			nameLabel.Tag = pageLink;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.messageLabel = new System.Windows.Forms.Label();
			this.AcceptBtn = new System.Windows.Forms.Button();
			this.RejectButton = new System.Windows.Forms.Button();
			this.nameLabel = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// messageLabel
			// 
			this.messageLabel.BackColor = System.Drawing.Color.White;
			this.messageLabel.Location = new System.Drawing.Point(114, 64);
			this.messageLabel.Name = "messageLabel";
			this.messageLabel.Size = new System.Drawing.Size(288, 80);
			this.messageLabel.TabIndex = 0;
			this.messageLabel.Text = "We have a limit of 150 characters, so we\'d better make sure that 150 characters w" +
				"ill really fit; We have a limit of 150 characters, so we\'d better make sure that " +
				"150 characters will really fit; We have a limit of 150 characters, so we\'d better" +
				" make sure that 150 characters will really fit;";
			// 
			// AcceptBtn
			// 
			this.AcceptBtn.BackColor = System.Drawing.Color.Transparent;
			this.AcceptBtn.DialogResult = System.Windows.Forms.DialogResult.Yes;
			this.AcceptBtn.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.AcceptBtn.Location = new System.Drawing.Point(16, 64);
			this.AcceptBtn.Name = "AcceptBtn";
			this.AcceptBtn.Size = new System.Drawing.Size(72, 23);
			this.AcceptBtn.TabIndex = 1;
			this.AcceptBtn.Text = "&Accept";
			// 
			// RejectButton
			// 
			this.RejectButton.BackColor = System.Drawing.Color.Transparent;
			this.RejectButton.DialogResult = System.Windows.Forms.DialogResult.No;
			this.RejectButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.RejectButton.Location = new System.Drawing.Point(16, 96);
			this.RejectButton.Name = "RejectButton";
			this.RejectButton.Size = new System.Drawing.Size(72, 23);
			this.RejectButton.TabIndex = 2;
			this.RejectButton.Text = "&Reject";
			// 
			// nameLabel
			// 
			this.nameLabel.BackColor = System.Drawing.Color.Transparent;
			this.nameLabel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.nameLabel.Location = new System.Drawing.Point(120, 26);
			this.nameLabel.Name = "nameLabel";
			this.nameLabel.Size = new System.Drawing.Size(264, 24);
			this.nameLabel.TabIndex = 3;
			this.nameLabel.Click += new System.EventHandler(this.nameLabel_Click);
			// 
			// AlertPopup
			// 
			this.AutoScale = false;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(416, 150);
			this.Controls.Add(this.nameLabel);
			this.Controls.Add(this.RejectButton);
			this.Controls.Add(this.AcceptBtn);
			this.Controls.Add(this.messageLabel);
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(0)));
			this.Name = "AlertPopup";
			this.ShowInTaskbar = false;
			this.Text = "AlertPopup";
			this.TopMost = true;
			this.ResumeLayout(false);

		}
		#endregion

		private void nameLabel_Click(object sender, System.EventArgs e)
		{
			
			// A null Tag converts to an empty string, so an unset link does nothing.
			string link = Convert.ToString(nameLabel.Tag);
			if (link != null && link!=string.Empty)
			{
				Uri pageUri;
				// Only absolute http or https addresses are launched; anything else returns
				// silently.
				if (!Uri.TryCreate(link, UriKind.Absolute, out pageUri)
					|| (pageUri.Scheme != Uri.UriSchemeHttp && pageUri.Scheme != Uri.UriSchemeHttps))
				{
					return;
				}
				try
				{
					System.Diagnostics.Process.Start(pageUri.AbsoluteUri);
				}
				catch{}
			}
		}
		private void AcceptBtn_Click(object sender, System.EventArgs e)
		{
			// Without a controller the popup only hides, leaving the contact status unchanged.
			if (myController!=null)
			{
				contact.ContactStatus = MSContact.Status.APPROVED;
				myController.AcceptContact(contact.MsId);
			}
			// Hide keeps the form undisposed so it can be shown again.
			this.Hide();		
		}

		private void RejectButton_Click(object sender, System.EventArgs e)
		{
			if (myController!=null)
			{
				contact.ContactStatus = MSContact.Status.REJECTED;
				myController.DenyContact(contact.MsId);
			}

			this.Hide();		
		}
	}
}
