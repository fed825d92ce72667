using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace SelteMex
{
	/// <summary>
	/// Panel that fills itself with the embedded main logo, sized 60 by 60 by default.
	/// </summary>
	public class BrandingDisplay : System.Windows.Forms.Panel
	{

		private System.Windows.Forms.PictureBox LogoDisplay;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public BrandingDisplay()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			System.Reflection.Assembly thisExe;
    
			thisExe = System.Reflection.Assembly.GetExecutingAssembly();

			// The logo is read from a resource embedded in this assembly, so the name must match
			// the embedded file's namespace-qualified path; a missing resource makes construction
			// fail.
			LogoDisplay.Image = Image.FromStream(thisExe.GetManifestResourceStream("SelteMex.UI_Layer.img.main_logo.png"));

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
			this.LogoDisplay = new System.Windows.Forms.PictureBox();
			this.SuspendLayout();
			// 
			// LogoDisplay
			// 
			this.LogoDisplay.Dock = System.Windows.Forms.DockStyle.Fill;
			this.LogoDisplay.Location = new System.Drawing.Point(0, 0);
			this.LogoDisplay.Name = "LogoDisplay";
			this.LogoDisplay.Size = new System.Drawing.Size(60, 60);
			this.LogoDisplay.TabIndex = 0;
			this.LogoDisplay.TabStop = false;
			this.Controls.Add(this.LogoDisplay);
			// 
			// BrandingDisplay
			// 
			this.Name = "BrandingDisplay";
			this.Size = new System.Drawing.Size(60, 60);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
