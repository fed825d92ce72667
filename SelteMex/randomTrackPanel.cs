/*
 * Panel of four localised message lines plus a random-track row, for when no recommendations are
 * available. It listens to the controller. It becomes visible only after a recommendation update
 * that leaves DataManager with no recommendations but with a random track. A new fetch or a stop
 * hides it.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using WelriRia;

namespace SelteMex
{
	public class randomTrackPanel : System.Windows.Forms.Panel
	{
		private System.Windows.Forms.Label	noRecLabel1;
		private System.Windows.Forms.Label	noRecLabel2;
		private System.Windows.Forms.Label	noRecLabel4;
		private System.Windows.Forms.Label	noRecLabel3;
		private SelteMexRandomTrackRow		randomTrackRow;
		private System.Windows.Forms.Label	label1;
		private System.Windows.Forms.Label	label2;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		protected SelteMexController		myController = null;
		protected DataManager				myDataMan = null;

		/// <summary>
		/// Overrides the designer positions, stacking the seven children in 16-pixel steps from y 2
		/// to y 98, with noRecLabel3 placed above noRecLabel4.
		/// </summary>
		public randomTrackPanel()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			noRecLabel1.Location = new System.Drawing.Point(0,2);						
			noRecLabel2.Location = new System.Drawing.Point(0,18);						
			noRecLabel3.Location = new System.Drawing.Point(0,34);						
			noRecLabel4.Location = new System.Drawing.Point(0,50);						
			label1.Location = new System.Drawing.Point(0,66);						
			randomTrackRow.Location = new System.Drawing.Point(0,82);			
			label2.Location = new System.Drawing.Point(0,98);						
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
        /// Initialises the random-track row first, then fills the message labels; if any resource
        /// lookup throws, the remaining labels keep their designer placeholder text. Event handlers
        /// are attached last.
        /// </summary>
        public void InitControl (DataManager data, SelteMexController controller)
        {
			myDataMan = data;
			myController = controller;

			randomTrackRow.InitControl (data, controller);
			
			try
			{
				noRecLabel1.Text = data.ResManager.GetString ("No_Recs_1", data.CurrentCulture);
				noRecLabel2.Text = data.ResManager.GetString ("No_Recs_2", data.CurrentCulture);
				noRecLabel3.Text = data.ResManager.GetString ("No_Recs_3", data.CurrentCulture);
				noRecLabel4.Text = data.ResManager.GetString ("No_Recs_4", data.CurrentCulture);
			}
			catch
			{}

			myController.CurrentTrackRecsUpdated += new CurrentTrackRecsUpdated (myController_CurrentTrackRecsUpdated); 
			myController.PlayerStateChange += new PlayerStateChange(myController_PlayerStateChange);
			myController.BeginningToFetchRecs += new BeginningToFetchRecs (myController_BeginningToFetchRecs);
        }

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.randomTrackRow = new SelteMex.SelteMexRandomTrackRow();
			this.noRecLabel1 = new System.Windows.Forms.Label();
			this.noRecLabel2 = new System.Windows.Forms.Label();
			this.noRecLabel4 = new System.Windows.Forms.Label();
			this.noRecLabel3 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// randomTrackRow
			// 
			this.randomTrackRow.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(238)), ((System.Byte)(238)), ((System.Byte)(238)));
			this.randomTrackRow.Location = new System.Drawing.Point(0, 103);
			this.randomTrackRow.Name = "randomTrackRow";
			this.randomTrackRow.Size = new System.Drawing.Size(264, 16);
			this.randomTrackRow.TabIndex = 0;
			// 
			// noRecLabel1
			// 
			this.noRecLabel1.BackColor = System.Drawing.Color.White;
			this.noRecLabel1.Location = new System.Drawing.Point(17, 17);
			this.noRecLabel1.Name = "noRecLabel1";
			this.noRecLabel1.Size = new System.Drawing.Size(268, 16);
			this.noRecLabel1.TabIndex = 1;
			this.noRecLabel1.Text = "label1";
			// 
			// noRecLabel2
			// 
			this.noRecLabel2.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(238)), ((System.Byte)(238)), ((System.Byte)(238)));
			this.noRecLabel2.Location = new System.Drawing.Point(17, 17);
			this.noRecLabel2.Name = "noRecLabel2";
			this.noRecLabel2.Size = new System.Drawing.Size(268, 16);
			this.noRecLabel2.TabIndex = 2;
			this.noRecLabel2.Text = "label2";
			// 
			// noRecLabel4
			// 
			this.noRecLabel4.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(238)), ((System.Byte)(238)), ((System.Byte)(238)));
			this.noRecLabel4.Location = new System.Drawing.Point(131, 17);
			this.noRecLabel4.Name = "noRecLabel4";
			this.noRecLabel4.Size = new System.Drawing.Size(268, 16);
			this.noRecLabel4.TabIndex = 4;
			this.noRecLabel4.Text = "label3";
			// 
			// noRecLabel3
			// 
			this.noRecLabel3.BackColor = System.Drawing.Color.White;
			this.noRecLabel3.Location = new System.Drawing.Point(245, 17);
			this.noRecLabel3.Name = "noRecLabel3";
			this.noRecLabel3.Size = new System.Drawing.Size(268, 16);
			this.noRecLabel3.TabIndex = 3;
			this.noRecLabel3.Text = "label4";
			// 
			// label1
			// 
			this.label1.BackColor = System.Drawing.Color.White;
			this.label1.Location = new System.Drawing.Point(114, 71);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(268, 16);
			this.label1.TabIndex = 4;
			// 
			// label2
			// 
			this.label2.BackColor = System.Drawing.Color.White;
			this.label2.Location = new System.Drawing.Point(195, 70);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(268, 16);
			this.label2.TabIndex = 0;
			// 
			// randomTrackPanel
			// 
			this.Controls.Add(this.noRecLabel4);
			this.Controls.Add(this.noRecLabel3);
			this.Controls.Add(this.noRecLabel2);
			this.Controls.Add(this.noRecLabel1);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.randomTrackRow);
			this.BackColor = System.Drawing.Color.White;
			this.Size = new System.Drawing.Size(268, 114);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Visible only when there is no recommendation and a random track exists. For example, an
		/// empty or null RecTracks with a RandomTrack shows the panel, while any recommendation, or
		/// no random track, hides it.
		/// </summary>
		private void myController_CurrentTrackRecsUpdated()
		{
			if (myDataMan.RecTracks != null)
			{
				if (myDataMan.RecTracks.Count > 0)
					this.Visible = false;
				else if (myDataMan.RandomTrack == null)
					this.Visible = false;
				else
					this.Visible = true;
			}
			else
			{
				if (myDataMan.RandomTrack == null)
					this.Visible = false;
				else
					this.Visible = true;
			}
		}

		/// <summary>
		/// Only STOPPED hides the panel; other states leave it as it is.
		/// </summary>
		private void myController_PlayerStateChange()
		{
			if (myDataMan.PlayerState == PlayingState.STOPPED)
			{
				this.Visible = false;
			}
		}

		/// <summary>
		/// A new fetch hides the panel until the next recommendation update decides again.
		/// </summary>
		private void myController_BeginningToFetchRecs()
		{
			this.Visible = false;
		}
	}
}
