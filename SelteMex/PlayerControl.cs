// The music-playing controls in the main dialog
using System;
using System.Windows.Forms;
using System.IO;
using System.Reflection;
using System.Drawing;
using WelriRia;


namespace SelteMex
{
	/// <summary>
	/// Summary description for PlayerControl.
	/// </summary>
	public class PlayerControl : System.Windows.Forms.Panel
	{
		#region Members
		/// <summary>
		/// The three picture boxes act as the back, play/pause and skip buttons. Each one's Click
		/// event forwards a command to the controller, and its MouseDown/MouseUp events swap
		/// between its two images.
		/// </summary>
		private System.Windows.Forms.PictureBox BackBtn;
		private System.Windows.Forms.PictureBox PlayBtn;
		private System.Windows.Forms.PictureBox SkipBtn;

		/// <summary>
		/// Null until InitControl stores them. The click and state handlers dereference these
		/// without checking, so InitControl must run before the user can press a button.
		/// </summary>
		private DataManager myDataMan=null; 
		private SelteMexController myController=null; 

		// Images
		Image BackReg=null;
		/// <summary>
		/// Each Reg image is the resting look and its Blue partner is shown while the mouse is held
		/// down. The play button draws from either the Play pair or the Pause pair, depending on
		/// the player state.
		/// </summary>
		Image BackBlue=null;
		Image PlayReg=null;
		Image PlayBlue=null;
		Image PauseReg=null;
		Image PauseBlue=null;
		Image SkipReg=null;
		Image SkipBlue=null;
		
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		#endregion


		#region Constructors


		/// <summary>
		/// Constructors
		/// </summary>
		/// 
		public PlayerControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// load main player buttons
			Assembly MainAssembly=Assembly.GetExecutingAssembly();
			// The one stream variable is reused for each embedded resource in turn.
			Stream ImageStream;

			// The resource name must exactly match the embedded file's manifest name. If it does
			// not, GetManifestResourceStream returns null and Image.FromStream throws, so
			// construction fails.
			ImageStream=MainAssembly.GetManifestResourceStream("SelteMex.UI_Layer.img.main_controls_back.png");
			BackReg=Image.FromStream(ImageStream);

			ImageStream=MainAssembly.GetManifestResourceStream("SelteMex.UI_Layer.img.main_controls_back_clicked.png");
			BackBlue=Image.FromStream(ImageStream);

			ImageStream=MainAssembly.GetManifestResourceStream("SelteMex.UI_Layer.img.main_controls_play.png");
			PlayReg=Image.FromStream(ImageStream);

			ImageStream=MainAssembly.GetManifestResourceStream("SelteMex.UI_Layer.img.main_controls_play_clicked.png");
			PlayBlue=Image.FromStream(ImageStream);

			ImageStream=MainAssembly.GetManifestResourceStream("SelteMex.UI_Layer.img.main_controls_pause.png");
			PauseReg=Image.FromStream(ImageStream);

			ImageStream=MainAssembly.GetManifestResourceStream("SelteMex.UI_Layer.img.main_controls_pause_clicked.png");
			PauseBlue=Image.FromStream(ImageStream);

			ImageStream=MainAssembly.GetManifestResourceStream("SelteMex.UI_Layer.img.main_controls_next.png");
			SkipReg=Image.FromStream(ImageStream);
	
			ImageStream=MainAssembly.GetManifestResourceStream("SelteMex.UI_Layer.img.main_controls_next_clicked.png");
			SkipBlue=Image.FromStream(ImageStream);
	
			// These replace the images that InitializeComponent loaded from the .resx. The play
			// button starts as "play" whatever the real state is, until the first
			// PlayerStateChange corrects it.
			BackBtn.Image = BackReg;
			PlayBtn.Image = PlayReg;
			SkipBtn.Image = SkipReg;
		}
		#endregion


		#region Member functions
		#region 'Housekeeping'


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

		#region Component Designer generated code
		
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(PlayerControl));
			this.BackBtn = new System.Windows.Forms.PictureBox();
			this.PlayBtn = new System.Windows.Forms.PictureBox();
			this.SkipBtn = new System.Windows.Forms.PictureBox();
			this.SuspendLayout();
			// 
			// BackBtn
			// 
			this.BackBtn.BackColor = System.Drawing.Color.Transparent;
			this.BackBtn.Image = ((System.Drawing.Image)(resources.GetObject("BackBtn.Image")));
			this.BackBtn.Location = new System.Drawing.Point(2, 2);
			this.BackBtn.Name = "BackBtn";
			this.BackBtn.Size = new System.Drawing.Size(36, 36);
			this.BackBtn.TabIndex = 0;
			this.BackBtn.TabStop = false;
			this.BackBtn.Click += new System.EventHandler(this.BackBtn_Click);
			this.BackBtn.MouseUp += new System.Windows.Forms.MouseEventHandler(this.BackBtn_MouseUp);
			this.BackBtn.MouseDown += new System.Windows.Forms.MouseEventHandler(this.BackBtn_MouseDown);
			// 
			// PlayBtn
			// 
			this.PlayBtn.BackColor = System.Drawing.Color.Transparent;
			this.PlayBtn.Image = ((System.Drawing.Image)(resources.GetObject("PlayBtn.Image")));
			this.PlayBtn.Location = new System.Drawing.Point(40, 2);
			this.PlayBtn.Name = "PlayBtn";
			this.PlayBtn.Size = new System.Drawing.Size(36, 36);
			this.PlayBtn.TabIndex = 1;
			this.PlayBtn.TabStop = false;
			this.PlayBtn.Click += new System.EventHandler(this.PlayBtn_Click);
			this.PlayBtn.MouseUp += new System.Windows.Forms.MouseEventHandler(this.PlayBtn_MouseUp);
			this.PlayBtn.MouseDown += new System.Windows.Forms.MouseEventHandler(this.PlayBtn_MouseDown);
			// 
			// SkipBtn
			// 
			this.SkipBtn.BackColor = System.Drawing.Color.Transparent;
			this.SkipBtn.Image = ((System.Drawing.Image)(resources.GetObject("SkipBtn.Image")));
			this.SkipBtn.Location = new System.Drawing.Point(78, 2);
			this.SkipBtn.Name = "SkipBtn";
			this.SkipBtn.Size = new System.Drawing.Size(36, 36);
			this.SkipBtn.TabIndex = 2;
			this.SkipBtn.TabStop = false;
			this.SkipBtn.Click += new System.EventHandler(this.SkipBtn_Click);
			this.SkipBtn.MouseUp += new System.Windows.Forms.MouseEventHandler(this.SkipBtn_MouseUp);
			this.SkipBtn.MouseDown += new System.Windows.Forms.MouseEventHandler(this.SkipBtn_MouseDown);
			// 
			// PlayerControl
			// 
			this.Controls.Add(this.SkipBtn);
			this.Controls.Add(this.PlayBtn);
			this.Controls.Add(this.BackBtn);
			this.Size = new System.Drawing.Size(106, 34);
			this.ResumeLayout(false);

		}
		#endregion


		#endregion
		/// <summary>
		/// Call once after construction to attach the shared data manager and controller. Calling
		/// it again would subscribe both handlers a second time.
		/// </summary>
		public void InitControl(DataManager data, SelteMexController controller)
		{
			 myDataMan=data;
			 myController=controller;
			
			 // we need to know when the playstate changes so we can flip the play/pause button
			 controller.PlayerStateChange+=new PlayerStateChange(myController_PlayerStateChange);
			
			 // we need to know when the safe to play state changes so we can disable ourselves if need be
			 controller.PlayerAvailabilityChange+=new PlayerAvailabilityChange(myController_PlayerAvailabilityChange);
		}
		#endregion

		#region Event functions
		/// <summary>
		/// While PLAYING the button shows the pause icon, because a click will pause. Any other
		/// state, including stopped, shows the play icon.
		/// </summary>
		private void myController_PlayerStateChange()
		{
			if(myDataMan.PlayerState == PlayingState.PLAYING)
				PlayBtn.Image = PauseReg;
			else
				PlayBtn.Image = PlayReg;
		}

		/// <summary>
		/// Setting the panel's Enabled also disables the child picture boxes, so no clicks reach
		/// the controller while the player is unavailable.
		/// </summary>
		private void myController_PlayerAvailabilityChange()
		{
			if(myDataMan.PlayerAvailable == true)
				Enabled=true;
			else  
				Enabled=false;
		}
		
		private void BackBtn_Click(object sender, System.EventArgs e)
		{
			myController.PlayerBackButtonClick();
		}
		
		private void BackBtn_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			BackBtn.Image = BackBlue;
		}

		private void BackBtn_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			BackBtn.Image = BackReg;
		}

		/// <summary>
		/// The command is chosen from the state at click time. For example, PLAYING sends pause and
		/// anything else sends play. The icon is not changed here; it flips only when the
		/// controller later raises PlayerStateChange.
		/// </summary>
		private void PlayBtn_Click(object sender, System.EventArgs e)
		{
			// go ahead and send a command to the player
			// we don't know right away whether it succeeded or not
			// so we will set the button image accordingly
			if(myDataMan.PlayerState==PlayingState.PLAYING)
				myController.PlayerPauseButtonClick();
			else
				myController.PlayerPlayButtonClick();
		}
		
		/// <summary>
		/// Shows the pressed version of whichever icon the current state calls for.
		/// </summary>
		private void PlayBtn_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(myDataMan.PlayerState==PlayingState.PLAYING)
				PlayBtn.Image = PauseBlue;
			else
				PlayBtn.Image = PlayBlue;
		}
		
		/// <summary>
		/// The state is re-read on release, so if it changed during the press, the resting icon
		/// matches the new state.
		/// </summary>
		private void PlayBtn_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(myDataMan.PlayerState==PlayingState.PLAYING)
				PlayBtn.Image = PauseReg;
			else
				PlayBtn.Image = PlayReg;
		}

		private void SkipBtn_Click(object sender, System.EventArgs e)
		{
			myController.PlayerSkipButtonClick();
		}

		private void SkipBtn_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			SkipBtn.Image = SkipBlue;
		}

		private void SkipBtn_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			SkipBtn.Image = SkipReg;
		}
		#endregion

	}
}
