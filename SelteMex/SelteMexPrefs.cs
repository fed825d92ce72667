/*
 * A borderless preferences dialog that hosts a login panel and a player panel. Saving sends the
 * entered credentials through DataManager's temporary fields to the controller's ValidateUser. The
 * controller's begin and finish events disable and then re-enable both panels. On success the form
 * hides and, if the user name changed, clears the old user's library. InitControl must run before
 * the form is used, because the handlers depend on myDataMan and myController. The cancelClose
 * flag lets a declined warning stop the close that the Save button's DialogResult triggers.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using WelriRia;

namespace SelteMex
{
	public class SelteMexPrefs : BorderlessForm
	{
		// Sub-controls
		private DataManager myDataMan;
		private SelteMexController myController;
		private SelteMexLoginPrefs LoginPrefs;
		private SelteMexTitleBar TitleBar;
		private SelteMexPlayerPrefs PlayerPrefs;
		private Button CancelBtn;
		private Button SavePrefsBtn;
		private HorizontalRule Seperator1;
		private HorizontalRule Seperator2;

		/// <summary>
		/// Set only by the parameterized constructors; it makes VisibleChanged load the temporary
		/// credentials even when the server was not reached.
		/// </summary>
		private bool ignoreNetStatus = false;

		#region Properties

		public string UserName
		{
			get{ return LoginPrefs.UserName; }
			set{ LoginPrefs.UserName = value; }
		}

		public string Password
		{
			get{ return LoginPrefs.Password; }
			set{ LoginPrefs.Password = value; }
		}

		public PlayerType PreferredPlayer
		{
			get{ return PlayerPrefs.PreferredPlayer; }
			set{ PlayerPrefs.PreferredPlayer = value; }
		}

		#endregion

		#region Create, Initialize, and Save Data

		/// <summary>
		/// The credentials in effect before a confirmed user-name change, kept so
		/// FinishedValidatingUser can clear that user's library.
		/// </summary>
		private string oldUserName = String.Empty;
		private string oldPassword = String.Empty;

		private bool clearLibrary = false;
		private bool buildLibrary = false;

		/// <summary>
		/// Set when the user cancels the user-name warning; SelteMexPrefs_Closing consumes it once.
		/// </summary>
		private bool cancelClose = false;
		
		public SelteMexPrefs()
		{
			InitializeComponent();

			CancelBtn.Click += new System.EventHandler( CancelBtn_Click );
			SavePrefsBtn.Click += new System.EventHandler( SavePrefsBtn_Click );

			this.Closing += new System.ComponentModel.CancelEventHandler( SelteMexPrefs_Closing );
		}

		/// <summary>
		/// Defaults loginEnabled to true.
		/// </summary>
		public SelteMexPrefs( string userName, string password, PlayerType preferredPlayer ) : this( userName, password, preferredPlayer, true )
		{
		}

		public SelteMexPrefs( string userName, string password, PlayerType preferredPlayer, bool loginEnabled ) : this()
		{
			LoginPrefs.UserName = userName;
			LoginPrefs.Password = password;
			PlayerPrefs.PreferredPlayer = preferredPlayer;
			LoginPrefs.Enabled = loginEnabled;

			ignoreNetStatus = true;
		}

		public void InitControl( DataManager data, SelteMexController controller )
		{
			myDataMan = data;
			myController = controller;

			// With one player installed, the player panel is hidden and the form shrinks. Because
			// SavePrefsBtn_Click checks PlayerPrefs.Visible, no player preference is saved then.
			if ( !myDataMan.MultiplePlayersInstalled )
			{
				Seperator2.Visible = false;
				PlayerPrefs.Visible = false;
				PlayerPrefs.Enabled = false;

				this.Height = 205;
			}

			SetupForm();

			// Initialize Strings
			if ( data.ResManager != null )
			{
				this.Text = data.ResManager.GetString( "Prefs_Title", data.CurrentCulture );
				TitleBar.TitleText = this.Text;

				SavePrefsBtn.Text = data.ResManager.GetString( "Save", data.CurrentCulture );
				CancelBtn.Text = data.ResManager.GetString( "Cancel", data.CurrentCulture );
			}

			// Initialize Icon
			this.Icon = new Icon( System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream( "SelteMex.UI_Layer.img.application_icon.ico" ) );

			// Init Controls
			LoginPrefs.InitControl( data, controller );
			PlayerPrefs.InitControl( data, controller );

			// Controller Handlers
			if ( myController != null )
			{
				myController.BeginningToValidateUser += new BeginningToValidateUser( myController_BeginningToValidateUser );
				myController.FinishedValidatingUser += new FinishedValidatingUser( myController_FinishedValidatingUser );
				myController.PromptForLogin += new PromptForLogin( myController_PromptForLogin );
				myController.ShutDownSelteMex += new ShutDownSelteMex( myController_ShutDownSelteMex );
			}
		}

		/// <summary>
		/// Save the values the user has entered.
		/// </summary>
		public void SaveData()
		{
			PlayerPrefs.SaveData();
		}

		#endregion

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			this.PlayerPrefs = new SelteMexPlayerPrefs();
			this.LoginPrefs = new SelteMexLoginPrefs();
			this.TitleBar = new SelteMex.SelteMexTitleBar();
			this.CancelBtn = new System.Windows.Forms.Button();
			this.SavePrefsBtn = new System.Windows.Forms.Button();
			this.Seperator1 = new SelteMex.HorizontalRule();
			this.Seperator2 = new SelteMex.HorizontalRule();
			this.SuspendLayout();
			// 
			// PlayerPrefs
			// 
			this.PlayerPrefs.BackColor = System.Drawing.Color.Transparent;
			this.PlayerPrefs.Location = new System.Drawing.Point(0, 168);
			this.PlayerPrefs.Name = "PlayerPrefs";
			this.PlayerPrefs.PreferredPlayer = SelteMex.PlayerType.ITUNES;
			this.PlayerPrefs.Size = new System.Drawing.Size(314, 122);
			this.PlayerPrefs.TabIndex = 0;
			// 
			// LoginPrefs
			// 
			this.LoginPrefs.BackColor = System.Drawing.Color.Transparent;
			this.LoginPrefs.Location = new System.Drawing.Point(0, 24);
			this.LoginPrefs.Name = "LoginPrefs";
			this.LoginPrefs.Password = "";
			this.LoginPrefs.Size = new System.Drawing.Size(314, 128);
			this.LoginPrefs.TabIndex = 0;
			this.LoginPrefs.Text = "TITLE";
			this.LoginPrefs.UserName = "";
			// 
			// TitleBar
			// 
			this.TitleBar.BackColor = System.Drawing.Color.Transparent;
			this.TitleBar.Location = new System.Drawing.Point(0, 0);
			this.TitleBar.Name = "TitleBar";
			this.TitleBar.ShowClose = false;
			this.TitleBar.ShowMinimize = false;
			this.TitleBar.Size = new System.Drawing.Size(314, 22);
			this.TitleBar.TabIndex = 1;
			this.TitleBar.TitleText = null;
			// 
			// CancelBtn
			// 
			this.CancelBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.CancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.CancelBtn.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.CancelBtn.Location = new System.Drawing.Point(232, 320);
			this.CancelBtn.Name = "CancelBtn";
			this.CancelBtn.TabIndex = 2;
			this.CancelBtn.Text = "Cancel";
			// 
			// SavePrefsBtn
			// 
			this.SavePrefsBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.SavePrefsBtn.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.SavePrefsBtn.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.SavePrefsBtn.Location = new System.Drawing.Point(152, 320);
			this.SavePrefsBtn.Name = "SavePrefsBtn";
			this.SavePrefsBtn.TabIndex = 0;
			this.SavePrefsBtn.Text = "Save";
			// 
			// Seperator1
			// 
			this.Seperator1.Inset = 10;
			this.Seperator1.Location = new System.Drawing.Point(0, 152);
			this.Seperator1.Name = "Seperator1";
			this.Seperator1.Size = new System.Drawing.Size(314, 16);
			this.Seperator1.TabIndex = 5;
			// 
			// Seperator2
			// 
			this.Seperator2.Inset = 10;
			this.Seperator2.Location = new System.Drawing.Point(0, 290);
			this.Seperator2.Name = "Seperator2";
			this.Seperator2.Size = new System.Drawing.Size(314, 16);
			this.Seperator2.TabIndex = 6;
			// 
			// SelteMexPrefs
			// 
			this.AcceptButton = this.SavePrefsBtn;
			this.AutoScale = false;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.SystemColors.Control;
			this.CancelButton = this.CancelBtn;
			this.ClientSize = new System.Drawing.Size(314, 352);
			this.Controls.Add(this.SavePrefsBtn);
			this.Controls.Add(this.CancelBtn);
			this.Controls.Add(this.TitleBar);
			this.Controls.Add(this.LoginPrefs);
			this.Controls.Add(this.PlayerPrefs);
			this.Controls.Add(this.Seperator1);
			this.Controls.Add(this.Seperator2);
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(0)));
			this.Name = "SelteMexPrefs";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "TITLE";
			this.VisibleChanged += new System.EventHandler(this.SelteMexPrefs_VisibleChanged);
			this.ResumeLayout(false);

		}
		
		#endregion

		#region Event Handling

		/// <summary>
		/// Pending unvalidated credentials are discarded by copying the saved ones back into the
		/// temporary fields.
		/// </summary>
		private void CancelBtn_Click( object sender, System.EventArgs e )
		{
			if ( myDataMan != null )
			{
				// Hide the form
				this.Hide();

				// Set the temp information back
				myDataMan.TempUserName = myDataMan.UserName;
				myDataMan.TempPassword = myDataMan.Password;
			}
		}

		private void SavePrefsBtn_Click( object sender, System.EventArgs e )
		{
			// The login part runs only when the panel is visible, and validation only when the
			// server was reached.
			if ( LoginPrefs.Visible )
			{
				// Save the data
				LoginPrefs.SaveData();

				// Get them validated
				if ( myDataMan != null && myController != null && myDataMan.ReachedServer == true )
				{
					string oldUser, oldPass;

					// Determine which login values we are currently operating on
					if ( myDataMan.CurrentUserValidated )
					{
						// The current login values are the ones saved
						oldUser = myDataMan.UserName;
						oldPass = myDataMan.Password;
					}
					else
					{
						// The current login values are the ones we are testing
						oldUser = myDataMan.TempUserName;
						oldPass = myDataMan.TempPassword;
					}

					// An empty old name, as on a first login, skips the warning. Cancel returns
					// before the player preference is saved and marks the close to be stopped.
					if ( !oldUser.Equals(string.Empty) && !oldUser.Equals(LoginPrefs.UserName) )
					{
						DialogResult res = borderlessMessageBox.Show( myDataMan,
							myDataMan.ResManager.GetString( "Username_Changed_Message", myDataMan.CurrentCulture),
							myDataMan.ResManager.GetString( "Username_Changed_Title", myDataMan.CurrentCulture),
							MessageBoxButtons.OKCancel,
							MessageBoxIcon.Exclamation,
							MessageBoxDefaultButton.Button2);

						if ( res == DialogResult.Cancel )
						{
							this.cancelClose = true;
							return;
						}
												
						this.oldUserName = oldUser;
						this.oldPassword = oldPass;

						this.clearLibrary = true;
						this.buildLibrary = false;
					}

					// Save off the data
					myDataMan.TempUserName = LoginPrefs.UserName;
					myDataMan.TempPassword = LoginPrefs.Password;
					// Cleared before ValidateUser so that FinishedValidatingUser reads this call's
					// result from CurrentUserValidated.
					myDataMan.CurrentUserValidated = false;

					myController.ValidateUser();
				}
			}

			if ( PlayerPrefs.Visible )
			{
				PlayerPrefs.SaveData();
				myDataMan.PreferredPlayer = PlayerPrefs.PreferredPlayer;
			}

		}

		private void myController_BeginningToValidateUser()
		{
			LoginPrefs.Enabled = false;
			PlayerPrefs.Enabled = false;
		}

		private void myController_FinishedValidatingUser()
		{
			LoginPrefs.Enabled = true;
			PlayerPrefs.Enabled = true;

			if ( myDataMan.CurrentUserValidated )
			{
				// The login was successful
				this.Hide();

				if ( !myDataMan.UserName.Equals( oldUserName ) && clearLibrary )
				{
					// The library is cleared with the old credentials and its state is set to
					// CREATED; it is repopulated only if buildLibrary is set.
					myController.ClearLibrary( oldUserName, oldPassword );

					// Rebuild the Library
					myController.SetLibraryState( LibraryState.CREATED );

					if ( buildLibrary )
					{
						myController.PopulateLibrary();
					}	
				}

			}
			else
			{
				// The login failed, tell the user
				if ( !this.Visible )
					this.Show();

				// The failure branch shows the form again first, so the message appears over the
				// form.
				borderlessMessageBox.Show( myDataMan,
					myDataMan.ResManager.GetString( "Invalid_Login", myDataMan.CurrentCulture),
					myDataMan.ResManager.GetString( "Login_Error", myDataMan.CurrentCulture) );
			}

			// Reset after either outcome, so a later validation does not clear the library again.
			clearLibrary = false;
			buildLibrary = false;
		}

		private void myController_PromptForLogin()
		{
			// An already visible form is brought forward instead of opening a second modal loop.
			if ( this.Visible )
				this.BringToFront();
			else
				this.ShowDialog();
		}

		private void myController_ShutDownSelteMex()
		{
		}

		// Update the login information when the form becomes visible
		private void SelteMexPrefs_VisibleChanged(object sender, System.EventArgs e)
		{
			if (this.Visible && myDataMan!=null)
			{
				// Shown with Show after a refused login and hidden since, the form is still one of
				// Mono's open forms, and Mono's ShowDialog disables every open form, this one too.
				this.Enabled = true;

				// Without a server connection, and unless ignoreNetStatus is set, the login fields
				// are not refreshed and the panel is disabled.
				if (myDataMan.ReachedServer || ignoreNetStatus)
				{
					LoginPrefs.UserName = myDataMan.TempUserName;
					LoginPrefs.Password = myDataMan.TempPassword;
				}
				else
				{
					LoginPrefs.Enabled = false;
				}

				// The panel is reloaded from DataManager each time the form shows, so unsaved
				// radio changes are dropped.
				PlayerPrefs.PreferredPlayer = myDataMan.PreferredPlayer;
			}
		}

		// Check for having to cancel out of the form
		private void SelteMexPrefs_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Only one close is cancelled; the flag is reset so the next close goes ahead.
			if ( this.cancelClose )
			{
				e.Cancel = true;
				this.cancelClose = false;
			}
		}

		#endregion
	}
}
