using System;
using System.Reflection;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Resources;
using System.Configuration;
using WelriRia;


namespace SelteMex
{
	/// <summary>
	/// Summary description for SelteMexAbout
	/// </summary>
    public class SelteMexAbout : BorderlessForm
	{
        private System.Windows.Forms.PictureBox LogoBox;
        private System.Windows.Forms.Label Company;
        private System.Windows.Forms.Label Product;
        private System.Windows.Forms.Label Copyright;
        private System.Windows.Forms.Label Rights;
        /// <summary>
        /// Holds a fixed notice set in InitializeComponent; InitUI does not localize it.
        /// </summary>
        private System.Windows.Forms.Label label1;
        /// <summary>
        /// Sits at (0,0) across the full 266-pixel client width; its TitleText stays null until
        /// InitUI copies the form's Text into it.
        /// </summary>
        private SelteMexTitleBar TitleBar;
        
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

        public SelteMexAbout()
		{

			try 
			{
                // Support for transparent backgrounds on labels
                SetStyle(ControlStyles.SupportsTransparentBackColor, true);

                //
				// Required for Windows Form Designer support
				//
				InitializeComponent();

                // Custom UI initialization
                SetupForm();
            }
			catch (Exception ex)
			{
				MSLogger.error("SelteMexAbout.Construct", ex);
				// A bare throw rethrows the logged exception with its original stack trace, so the
				// caller still sees the failure.
				throw;
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Owned components are released only on an explicit Dispose, not from a finalizer, and
			// only if the container exists.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
        /// <summary>
        /// Set loc strings using desired culture value.
        /// </summary>
        /// <param name="dataMan">Data Manager includes representation of current culture info.</param>
        public void InitUI(DataManager dataMan)
        {
            // Set title text for this form
            this.Text = dataMan.ResManager.GetString("About_Title", dataMan.CurrentCulture);

            // Set label text
            Company.Text = dataMan.ResManager.GetString("Company", dataMan.CurrentCulture);
            // The version suffix is appended to this value below, so it must be set first or the
            // version would be lost.
            Product.Text = dataMan.ResManager.GetString("Product", dataMan.CurrentCulture);
            Copyright.Text = dataMan.ResManager.GetString("Copyright", dataMan.CurrentCulture);
            Rights.Text = dataMan.ResManager.GetString("Rights", dataMan.CurrentCulture);

            // Version info
            string clientVersion = ConfigurationSettings.AppSettings["ClientVersion"];
            // If the ClientVersion key is absent, the product name is shown alone; with a value of
            // "2.1" the label becomes the product name followed by " 2.1".
            if (clientVersion != null)
                Product.Text = Product.Text + " " + clientVersion;

            // Set title bar text
            TitleBar.TitleText = this.Text;

            // Set form icon
            Assembly a = System.Reflection.Assembly.GetExecutingAssembly();
            // Embedded resource names are the default namespace plus the folder path, joined by
            // dots.
            Icon = new Icon(a.GetManifestResourceStream("SelteMex.UI_Layer.img.application_icon.ico"));

            // Set logo box image
            LogoBox.Image = Image.FromStream(a.GetManifestResourceStream("SelteMex.UI_Layer.img.about_box_logo.png"));
       }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.Company = new System.Windows.Forms.Label();
            this.Product = new System.Windows.Forms.Label();
            this.Copyright = new System.Windows.Forms.Label();
            this.Rights = new System.Windows.Forms.Label();
            this.LogoBox = new System.Windows.Forms.PictureBox();
            this.TitleBar = new SelteMexTitleBar();
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // Company
            // 
            this.Company.BackColor = System.Drawing.Color.Transparent;
            this.Company.Location = new System.Drawing.Point(8, 32);
            this.Company.Name = "Company";
            this.Company.Size = new System.Drawing.Size(184, 14);
            this.Company.TabIndex = 2;
            this.Company.Text = "COMPANY";
            // 
            // Product
            // 
            this.Product.BackColor = System.Drawing.Color.Transparent;
            this.Product.Location = new System.Drawing.Point(8, 48);
            this.Product.Name = "Product";
            this.Product.Size = new System.Drawing.Size(184, 14);
            this.Product.TabIndex = 3;
            this.Product.Text = "PRODUCT";
            // 
            // Copyright
            // 
            this.Copyright.BackColor = System.Drawing.Color.Transparent;
            this.Copyright.Location = new System.Drawing.Point(8, 64);
            this.Copyright.Name = "Copyright";
            this.Copyright.Size = new System.Drawing.Size(184, 14);
            this.Copyright.TabIndex = 4;
            this.Copyright.Text = "COPYRIGHT";
            // 
            // Rights
            // 
            this.Rights.BackColor = System.Drawing.Color.Transparent;
            this.Rights.Location = new System.Drawing.Point(8, 80);
            this.Rights.Name = "Rights";
            this.Rights.Size = new System.Drawing.Size(184, 14);
            this.Rights.TabIndex = 5;
            this.Rights.Text = "RIGHTS";
            // 
            // LogoBox
            // 
            this.LogoBox.BackColor = System.Drawing.Color.Transparent;
            this.LogoBox.Location = new System.Drawing.Point(208, 32);
            this.LogoBox.Name = "LogoBox";
            this.LogoBox.Size = new System.Drawing.Size(48, 50);
            this.LogoBox.TabIndex = 6;
            this.LogoBox.TabStop = false;
            // 
            // TitleBar
            // 
            this.TitleBar.BackColor = System.Drawing.Color.Transparent;
            this.TitleBar.Location = new System.Drawing.Point(0, 0);
            this.TitleBar.Name = "TitleBar";
            this.TitleBar.ShowClose = true;
            this.TitleBar.ShowMinimize = false;
            this.TitleBar.Size = new System.Drawing.Size(266, 22);
            this.TitleBar.TabIndex = 0;
            this.TitleBar.TitleText = null;
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Location = new System.Drawing.Point(8, 104);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(256, 40);
            this.label1.TabIndex = 7;
            this.label1.Text = "Portions utilize Microsoft Windows Media Technologies.  Copyright (c) 1999-2006 M" +
                "icrosoft Corporation.  All Rights Reserved";
            // 
            // SelteMexAbout
            // 
            this.AutoScale = false;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.BackColor = System.Drawing.SystemColors.ControlLight;
            this.ClientSize = new System.Drawing.Size(266, 152);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.TitleBar);
            this.Controls.Add(this.LogoBox);
            this.Controls.Add(this.Rights);
            this.Controls.Add(this.Copyright);
            this.Controls.Add(this.Product);
            this.Controls.Add(this.Company);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SelteMexAbout";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "TITLE";
            this.ResumeLayout(false);

        }
		#endregion

    }
}
