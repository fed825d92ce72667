/*
 * A borderless dialog that takes an alias, asks the controller to resolve it to a user, and
 * returns either that user or a pending-contact copy of it through User. InitControl must be
 * called after construction and before the dialog is used, because the localisation, the title
 * text and every handler read the data manager and controller it supplies. Pressing Add rejects
 * the user's own alias, shows the wait picture and text, and passes a callback to ResolveUser.
 * That callback either sets DialogResult to OK, fills User and closes, or shows one of two failure
 * messages. The single waitText label carries progress, errors and the no-contact notice, so each
 * path sets its width and position again.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;
using System.Reflection;
using System.Web;
using System.Data;

using WelriRia;

namespace SelteMex
{
	public class AddBuddyDialog : BorderlessForm
	{
		// toolbar
		private SelteMexTitleBar titleBar=null;

		private DataManager myDataMan=null;
		private SelteMexController myController=null;
		
		/// <summary>
		/// Stays null unless a resolution succeeds, so a caller reading User after Cancel gets
		/// null.
		/// </summary>
		private MSUser user = null;
		public MSUser User 
		{
			get { return user;}
		}
		/// <summary>
		/// These stay empty until InitLang fills them from the resource manager.
		/// </summary>
		private string selfAsBuddyMessage = string.Empty;
		private string unableToResolveMessage = string.Empty;
		private string unableToResolveMessage2 = string.Empty;
		private string resolving = string.Empty;
		private string noContactMessage = string.Empty;
 

		public System.Windows.Forms.TextBox nickText;
		public System.Windows.Forms.TextBox messageText;
		public System.Windows.Forms.RadioButton radAddAsInfluence;
		public System.Windows.Forms.RadioButton radAddAsContact;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.Button addButton;
		private System.Windows.Forms.Label messageLabel;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Label waitText;
		private System.Windows.Forms.ErrorProvider errorProvider1;
		private System.Windows.Forms.PictureBox waitPic;
		private System.Windows.Forms.Label loginLabel;
		private System.ComponentModel.Container components = null;

		public AddBuddyDialog()
		{
			InitializeComponent();
			this.myController = this.myController;
			
			this.SetupForm();

			// create the toolbars
			titleBar = new SelteMex.SelteMexTitleBar();
			
			// The title bar is sized from the form's Width as set by InitializeComponent and
			// SetupForm, so it spans the top of the dialog.
			this.SuspendLayout();

			// 
			// titleBar
			// 
			this.titleBar.BackColor = System.Drawing.Color.Transparent;
			this.titleBar.Location = new System.Drawing.Point(0, 0);
			this.titleBar.Name = "TitleBar";
			this.titleBar.ShowMinimize = true;

			this.titleBar.Size = new System.Drawing.Size(this.Width, 22);

			this.Controls.Add(this.titleBar);

			this.ResumeLayout(false);
		}

		/// <summary>
		/// When ShareProfile is false, the contact option is disabled and the no-contact notice is
		/// shown, so only the follow choice remains.
		/// </summary>
		public void InitControl(DataManager data, SelteMexController controller)
		{
			this.myDataMan = data;
			this.myController = controller;

			this.InitLang();
			this.Icon = new System.Drawing.Icon(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("SelteMex.UI_Layer.img.application_icon.ico"));
			this.titleBar.TitleText = myDataMan.ResManager.GetString("Add_Contact_Title",myDataMan.CurrentCulture);
			if (!data.ShareProfile)
			{
				this.radAddAsContact.Enabled = false;
				this.waitText.Text = this.noContactMessage;
				this.waitText.Width = this.Width-16;
				this.waitText.Location = new Point(8,this.waitText.Location.Y);
				this.waitText.Visible=true;			
			}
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

		/// <summary>
		/// The empty catch means a failure part way through keeps the strings already loaded,
		/// leaves the rest empty, and leaves the remaining labels at their designer defaults.
		/// </summary>
		private void InitLang()
		{
			try
			{
				Assembly a = System.Reflection.Assembly.GetExecutingAssembly();
				SelteMexResourceManager resManager = new SelteMexResourceManager("SelteMex.res.SelteMex",a);
				
				this.loginLabel.Text = resManager.GetString("Alias",myDataMan.CurrentCulture);
				this.radAddAsInfluence.Text = resManager.GetString("FollowThem",myDataMan.CurrentCulture);
				this.radAddAsContact.Text = resManager.GetString("ContactThem",myDataMan.CurrentCulture);
				this.messageLabel.Text = resManager.GetString("ShortMessage",myDataMan.CurrentCulture);
				
				this.resolving = resManager.GetString("Resolving",myDataMan.CurrentCulture);
				this.cancelButton.Text = resManager.GetString("Cancel",myDataMan.CurrentCulture);
				this.addButton.Text = resManager.GetString("Add",myDataMan.CurrentCulture);

				this.selfAsBuddyMessage = resManager.GetString("SelfAsBuddyMessage",myDataMan.CurrentCulture);
				this.unableToResolveMessage = resManager.GetString("UnresolvedNickMessage",myDataMan.CurrentCulture);
				this.unableToResolveMessage2 = resManager.GetString("UnresolvedNickMessage2",myDataMan.CurrentCulture);
				this.noContactMessage = resManager.GetString("Add_Buddy_No_Contact",myDataMan.CurrentCulture);
			}
			catch{}
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(AddBuddyDialog));
			this.nickText = new System.Windows.Forms.TextBox();
			this.messageText = new System.Windows.Forms.TextBox();
			this.cancelButton = new System.Windows.Forms.Button();
			this.addButton = new System.Windows.Forms.Button();
			this.loginLabel = new System.Windows.Forms.Label();
			this.messageLabel = new System.Windows.Forms.Label();
			this.panel1 = new System.Windows.Forms.Panel();
			this.radAddAsContact = new System.Windows.Forms.RadioButton();
			this.radAddAsInfluence = new System.Windows.Forms.RadioButton();
			this.waitText = new System.Windows.Forms.Label();
			this.errorProvider1 = new System.Windows.Forms.ErrorProvider();
			this.waitPic = new System.Windows.Forms.PictureBox();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// nickText
			// 
			this.nickText.Location = new System.Drawing.Point(8, 53);
			this.nickText.Name = "nickText";
			this.nickText.Size = new System.Drawing.Size(224, 20);
			this.nickText.TabIndex = 0;
			this.nickText.Text = "";
			this.nickText.TextChanged += new System.EventHandler(this.nickText_TextChanged);
			// 
			// messageText
			// 
			this.messageText.AcceptsReturn = true;
			this.messageText.Enabled = false;
			this.messageText.Location = new System.Drawing.Point(8, 161);
			this.messageText.MaxLength = 150;
			this.messageText.Multiline = true;
			this.messageText.Name = "messageText";
			this.messageText.Size = new System.Drawing.Size(224, 72);
			this.messageText.TabIndex = 1;
			this.messageText.Text = "";
			// 
			// cancelButton
			// 
			this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.cancelButton.BackColor = System.Drawing.Color.Transparent;
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cancelButton.Location = new System.Drawing.Point(160, 308);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(72, 23);
			this.cancelButton.TabIndex = 2;
			this.cancelButton.Text = "Cancel";
			this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
			// 
			// addButton
			// 
			this.addButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.addButton.BackColor = System.Drawing.Color.Transparent;
			this.addButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.addButton.Location = new System.Drawing.Point(72, 308);
			this.addButton.Name = "addButton";
			this.addButton.Size = new System.Drawing.Size(72, 23);
			this.addButton.TabIndex = 3;
			this.addButton.Text = "Add";
			this.addButton.Click += new System.EventHandler(this.addButton_Click);
			// 
			// loginLabel
			// 
			this.loginLabel.BackColor = System.Drawing.Color.Transparent;
			this.loginLabel.Location = new System.Drawing.Point(8, 32);
			this.loginLabel.Name = "loginLabel";
			this.loginLabel.Size = new System.Drawing.Size(224, 16);
			this.loginLabel.TabIndex = 4;
			this.loginLabel.Text = "ALIAS:";
			// 
			// messageLabel
			// 
			this.messageLabel.BackColor = System.Drawing.Color.Transparent;
			this.messageLabel.Location = new System.Drawing.Point(8, 142);
			this.messageLabel.Name = "messageLabel";
			this.messageLabel.Size = new System.Drawing.Size(224, 16);
			this.messageLabel.TabIndex = 5;
			this.messageLabel.Text = "Short Message (150 char max)";
			// 
			// panel1
			// 
			this.panel1.BackColor = System.Drawing.Color.Transparent;
			this.panel1.Controls.Add(this.radAddAsContact);
			this.panel1.Controls.Add(this.radAddAsInfluence);
			this.panel1.Location = new System.Drawing.Point(8, 77);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(224, 59);
			this.panel1.TabIndex = 6;
			// 
			// radAddAsContact
			// 
			this.radAddAsContact.Location = new System.Drawing.Point(8, 23);
			this.radAddAsContact.Name = "radAddAsContact";
			this.radAddAsContact.Size = new System.Drawing.Size(208, 32);
			this.radAddAsContact.TabIndex = 1;
			this.radAddAsContact.Text = "Contact them";
			this.radAddAsContact.CheckedChanged += new System.EventHandler(this.radAddAsContact_CheckedChanged);
			// 
			// radAddAsInfluence
			// 
			this.radAddAsInfluence.Checked = true;
			this.radAddAsInfluence.Location = new System.Drawing.Point(8, 6);
			this.radAddAsInfluence.Name = "radAddAsInfluence";
			this.radAddAsInfluence.Size = new System.Drawing.Size(120, 16);
			this.radAddAsInfluence.TabIndex = 0;
			this.radAddAsInfluence.TabStop = true;
			this.radAddAsInfluence.Text = "Follow their music";
			// 
			// waitText
			// 
			this.waitText.BackColor = System.Drawing.Color.Transparent;
			this.waitText.Location = new System.Drawing.Point(48, 240);
			this.waitText.Name = "waitText";
			this.waitText.Size = new System.Drawing.Size(184, 64);
			this.waitText.TabIndex = 8;
			this.waitText.Text = "RESOLVING";
			this.waitText.Visible = false;
			// 
			// errorProvider1
			// 
			this.errorProvider1.ContainerControl = this;
			// 
			// waitPic
			// 
			this.waitPic.BackColor = System.Drawing.Color.Transparent;
			this.waitPic.Image = ((System.Drawing.Image)(resources.GetObject("waitPic.Image")));
			this.waitPic.Location = new System.Drawing.Point(8, 239);
			this.waitPic.Name = "waitPic";
			this.waitPic.Size = new System.Drawing.Size(28, 28);
			this.waitPic.TabIndex = 9;
			this.waitPic.TabStop = false;
			this.waitPic.Visible = false;
			// 
			// AddBuddyDialog
			// 
			this.AcceptButton = this.addButton;
			this.AutoScale = false;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(248, 336);
			this.Controls.Add(this.waitPic);
			this.Controls.Add(this.waitText);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.messageLabel);
			this.Controls.Add(this.loginLabel);
			this.Controls.Add(this.addButton);
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.messageText);
			this.Controls.Add(this.nickText);
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
			this.Name = "AddBuddyDialog";
			this.Text = "Add Contact";
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#region Event Handlers

		private void cancelButton_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void addButton_Click(object sender, System.EventArgs e)
		{
			// This is an exact, case-sensitive comparison with the signed-in alias; on a match no
			// resolution is requested.
			if (this.nickText.Text==this.myDataMan.UserAlias)
			{
				this.waitText.Width = this.Width-10;
 				this.waitText.Location = new Point(5,this.waitText.Location.Y);
				this.waitText.Text=this.selfAsBuddyMessage;
				this.waitText.Visible=true;
				waitPic.Visible=false;
				return;				
			}
			// A width of 192 at x 48 leaves room for the 28-pixel waitPic at x 8, whereas the
			// error paths hide the picture and widen the label to Width-10 at x 5.
			this.waitText.Width = 192;
 			this.waitText.Location = new Point(48,this.waitText.Location.Y);
			waitPic.Visible=true;
			this.waitText.Visible=true;
			this.myController.ResolveUser(new CommandClientMSUser(this.myController_UserResolved),this.nickText.Text);
			this.waitText.Text = this.resolving;
		}

		/// <summary>
		/// The status argument is ignored. A null user shows the second unresolved message, and an
		/// MsId of -1 shows the first.
		/// </summary>
		private void myController_UserResolved(CommandStatus status, MSUser user)
		{
			if (user != null)
			{
				if(user.MsId != -1 ) 
				{
					// DialogResult is set before Close so the caller sees OK and then reads User.
					this.DialogResult = DialogResult.OK;
					this.waitPic.Visible = false;
					if (this.radAddAsContact.Checked)
					{
						// A new MSContact is built rather than the resolved object being changed.
						// TrackHistory gets a fresh ArrayList, so adding to it leaves the original
						// list unchanged, though the items themselves are shared.
						this.user = new MSContact();
						this.user.Alias = user.Alias;
						this.user.ContentURI = user.ContentURI;
						this.user.Country = user.Country;
						this.user.MsId = user.MsId;
						this.user.Name = user.Name;
						this.user.Online = user.Online;
						this.user.PicturePath = user.PicturePath;
						this.user.TrackHistory = new ArrayList();
						
						for (int i = 0; i<user.TrackHistory.Count; i++)
							this.user.TrackHistory.Add(user.TrackHistory[i]);
					
						this.user.Type = MSUser.UserType.CONTACT;
						
						((MSContact)this.user).ContactStatus = MSContact.Status.PENDING;
						((MSContact)this.user).RequestMessage = this.messageText.Text;
						this.waitText.Visible=false;
					}
					else
					{
						// In the follow case, the resolved object itself is returned unchanged.
						this.user = user;
						this.waitText.Visible=false;
					}
					this.Close();
				}
				else
				{
					this.waitText.Width = this.Width-10;
					this.waitText.Location = new Point(5,this.waitText.Location.Y);
					this.waitPic.Visible=false;
					this.waitText.Visible=true;
					this.waitText.Text=this.unableToResolveMessage;
				}
			}
			else
			{
				this.waitText.Width = this.Width-10;
				this.waitText.Location = new Point(5,this.waitText.Location.Y);
				this.waitPic.Visible=false;
				this.waitText.Visible=true;
				this.waitText.Text=this.unableToResolveMessage2;
			}
		}

		/// <summary>
		/// The message box is editable only for a contact request, because only that path copies
		/// messageText into RequestMessage.
		/// </summary>
		private void radAddAsContact_CheckedChanged(object sender, System.EventArgs e)
		{
			if (this.radAddAsContact.Checked)
				this.messageText.Enabled = true;
			else
				this.messageText.Enabled = false;
		}

		/// <summary>
		/// Any edit hides the previous error or progress text. When the profile is not shared, the
		/// no-contact notice is shown again at once, so it remains visible while typing.
		/// </summary>
		private void nickText_TextChanged(object sender, System.EventArgs e)
		{
			this.waitText.Visible = false;
			if (!this.myDataMan.ShareProfile)
			{
				this.waitText.Text = this.noContactMessage;
				this.waitText.Width = this.Width-16;
				this.waitText.Location = new Point(8,this.waitText.Location.Y);
				this.waitText.Visible=true;			
			}
		}
		#endregion
	}
}
