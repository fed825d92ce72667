/*
 * Base panel that shows a waiting animation centred within itself; subclasses such as
 * RecWaitingPanel add the logic that shows and hides it. InitControl must run after the panel has
 * its final size, because the centring uses Width and Height.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace SelteMex
{
	public class waitingPanel : System.Windows.Forms.Panel
	{
		/// <summary>
		/// Protected so subclasses can load and place the animation themselves.
		/// </summary>
		protected System.Windows.Forms.PictureBox	waitPic;
		protected System.Drawing.Image				waitBig = null;
		protected SelteMexController				myController = null;
		protected DataManager						myDataMan = null;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public waitingPanel()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}
		
		/// <summary>
		/// Loads the embedded GIF, sizes the picture box to it and centres it; errors while loading
		/// are caught and ignored. For example, a 268 by 116 panel with a 32 by 32 image puts the
		/// picture at (118, 42).
		/// </summary>
		public virtual void InitControl (DataManager data, SelteMexController controller)
		{
			myDataMan = data;
			myController = controller;

			try 
			{
				System.Reflection.Assembly		asmbly = System.Reflection.Assembly.GetExecutingAssembly();
				waitBig = System.Drawing.Image.FromStream (asmbly.GetManifestResourceStream ("SelteMex.UI_Layer.img.wait_large.gif"));
			}
			catch (Exception )
			{}

			waitPic.Image = waitBig;
			waitPic.Size = waitBig.Size;

			waitPic.Location = new System.Drawing.Point ((Width - waitPic.Width)/2, (Height - waitPic.Height)/2);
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

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.waitPic = new System.Windows.Forms.PictureBox();
			this.SuspendLayout();
			// 
			// waitPic
			// 
			this.waitPic.Location = new System.Drawing.Point(120, 40);
			this.waitPic.Name = "waitPic";
			this.waitPic.Size = new System.Drawing.Size(28, 28);
			this.waitPic.TabIndex = 0;
			this.waitPic.TabStop = false;
			// 
			// waitingPanel
			// 
			this.Controls.Add(this.waitPic);
			this.Name = "waitingPanel";
			this.Size = new System.Drawing.Size(268, 116);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
