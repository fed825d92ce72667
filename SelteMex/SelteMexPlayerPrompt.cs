/*
 * Shows a borderless dialog that asks which music player to launch and whether to remember the
 * choice. The constructor builds the controls and fills in English texts. InitUI can then swap
 * those texts for localized resource strings and set the window icon. OK is both the accept button
 * and a DialogResult.OK button. Its click handler copies the radio buttons into PlayerChoice and
 * the check box into SaveChoice, and the caller reads both after the dialog closes.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;
using WelriRia;

namespace SelteMex
{
	/// <summary>
	/// Summary description for SelteMexPlayerPrompt.
	/// </summary>
	public class SelteMexPlayerPrompt : BorderlessForm
	{
		// Member controls
		private System.Windows.Forms.RadioButton iTunesButton;
		private System.Windows.Forms.RadioButton WMPButton;
		private System.Windows.Forms.Button OkBtn;
		private System.Windows.Forms.CheckBox SaveCheckBox;
		private SelteMexTitleBar TitleBar;
		/// <summary>
		/// Set to ALL by the constructor; OkBtn_Click overwrites it only when one of the two radio
		/// buttons is checked.
		/// </summary>
		private PlayerType playerChoice;
		private System.Windows.Forms.Label InstructionsLabel;
		private bool saveChoice;
	    
		public PlayerType PlayerChoice
		{
			get { return this.playerChoice; }
			set { this.playerChoice = value; }
		}
		public bool SaveChoice
		{
			get { return this.saveChoice; }
			set { this.saveChoice = value; }
		}

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Constructor for a standard (English) SelteMex player selector
		/// </summary>
		public SelteMexPlayerPrompt()
		{
			// Must run before the text assignments below, because it creates the controls they
			// write to.
			InitializeComponent();
			this.SetupForm();
			
			// Set default choice as each player
			this.playerChoice = PlayerType.ALL; 
			// These English texts replace the designer placeholders such as "ITUNES" and "PROMPT";
			// InitUI may replace them again.
			this.Text = "SelteMex™ :: Select Player";
			this.InstructionsLabel.Text = "Choose which music player you would like to launch:";
			this.iTunesButton.Text = "iTunes";
			this.WMPButton.Text = "Windows Media Player";
			this.SaveCheckBox.Text = "Remember my selection";
			this.OkBtn.Text = "OK";
			// The custom title bar draws its own caption, so it copies the form's Text.
			TitleBar.TitleText = this.Text;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Initialize UI strings and graphics based on user choice of language
		/// </summary>
		/// <param name="settings">settings holding the chosen language</param>
		public void InitUI(SelteMexSettings settings)
		{
			// With null settings, the constructor's English texts stay and no icon is loaded.
			if (settings != null)
			{
				SelteMexResourceManager res = null;
				System.Globalization.CultureInfo locale = null;

				// Any language without its own case falls back to en-US, the same as ENGLISH.
				switch (settings.Language)
				{
					case SupportedLang.ENGLISH:
						locale = new System.Globalization.CultureInfo("en-US");
						break;
					case SupportedLang.SPANISH:
						locale = new System.Globalization.CultureInfo("es-ES");
						break;
					case SupportedLang.GERMAN:
						locale = new System.Globalization.CultureInfo("de-DE");
						break;
					case SupportedLang.FRENCH:
						locale = new System.Globalization.CultureInfo("fr-FR");
						break;
					default:
						locale = new System.Globalization.CultureInfo("en-US");
						break;
				}
				res = new SelteMexResourceManager("SelteMex.res.SelteMex", Assembly.GetExecutingAssembly());

				this.Text = res.GetString("PlayerPrompt_Title", locale);
				this.InstructionsLabel.Text = res.GetString("PlayerPrompt_Prompt", locale);
				this.iTunesButton.Text = res.GetString("PlayerPrefs_iTunes", locale);
				this.WMPButton.Text = res.GetString("PlayerPrefs_WMP", locale);
				this.SaveCheckBox.Text = res.GetString("PlayerPrompt_Save", locale);
				this.OkBtn.Text = res.GetString("PlayerPrompt_OK", locale);
				// Copied after the localized title is set, so the title bar shows the translated
				// text.
				TitleBar.TitleText = this.Text;

				System.IO.Stream icoStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("SelteMex.UI_Layer.img.application_icon.ico");
				
				base.Icon = new Icon(icoStream);
			}
		}

		#region Windows Forms Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.iTunesButton = new System.Windows.Forms.RadioButton();
			this.WMPButton = new System.Windows.Forms.RadioButton();
			this.OkBtn = new System.Windows.Forms.Button();
			this.SaveCheckBox = new System.Windows.Forms.CheckBox();
			this.TitleBar = new SelteMexTitleBar();
			this.InstructionsLabel = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// iTunesButton
			// 
			this.iTunesButton.BackColor = System.Drawing.Color.Transparent;
			this.iTunesButton.Checked = true;
			this.iTunesButton.Location = new System.Drawing.Point(64, 64);
			this.iTunesButton.Name = "iTunesButton";
			this.iTunesButton.TabIndex = 0;
			this.iTunesButton.TabStop = true;
			this.iTunesButton.Text = "ITUNES";
			// 
			// WMPButton
			// 
			this.WMPButton.BackColor = System.Drawing.Color.Transparent;
			this.WMPButton.Location = new System.Drawing.Point(64, 88);
			this.WMPButton.Name = "WMPButton";
			this.WMPButton.Size = new System.Drawing.Size(184, 24);
			this.WMPButton.TabIndex = 1;
			this.WMPButton.Text = "WMP";
			// 
			// OkBtn
			// 
			this.OkBtn.Anchor = ((AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Right));
			this.OkBtn.BackColor = System.Drawing.Color.Transparent;
			this.OkBtn.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.OkBtn.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.OkBtn.Location = new System.Drawing.Point(215, 121);
			this.OkBtn.Name = "OkBtn";
			this.OkBtn.TabIndex = 2;
			this.OkBtn.Text = "OK";
			this.OkBtn.Click += new System.EventHandler(this.OkBtn_Click);
			// 
			// SaveCheckBox
			// 
			this.SaveCheckBox.BackColor = System.Drawing.Color.Transparent;
			this.SaveCheckBox.Location = new System.Drawing.Point(13, 122);
			this.SaveCheckBox.Name = "SaveCheckBox";
			this.SaveCheckBox.Size = new System.Drawing.Size(152, 24);
			this.SaveCheckBox.TabIndex = 4;
			this.SaveCheckBox.Text = "SAVE";
			// 
			// TitleBar
			// 
			this.TitleBar.BackColor = System.Drawing.Color.Transparent;
			this.TitleBar.Dock = ((DockStyle)(DockStyle.Top));
			this.TitleBar.Location = new System.Drawing.Point(0, 0);
			this.TitleBar.Name = "TitleBar";
			this.TitleBar.ShowClose = false;
			this.TitleBar.ShowMinimize = false;
			this.TitleBar.Size = new System.Drawing.Size(297, 22);
			this.TitleBar.TabIndex = 5;
			this.TitleBar.TitleText = null;
			// 
			// InstructionsLabel
			// 
			this.InstructionsLabel.BackColor = System.Drawing.Color.Transparent;
			this.InstructionsLabel.Location = new System.Drawing.Point(32, 32);
			this.InstructionsLabel.Name = "InstructionsLabel";
			this.InstructionsLabel.Size = new System.Drawing.Size(240, 32);
			this.InstructionsLabel.TabIndex = 6;
			this.InstructionsLabel.Text = "PROMPT";
			this.InstructionsLabel.TextAlign = ((ContentAlignment)(ContentAlignment.MiddleLeft));
			// 
			// SelteMexPlayerPrompt
			// 
			this.AcceptButton = this.OkBtn;
			this.AutoScale = false;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.SystemColors.ControlLight;
			this.ClientSize = new System.Drawing.Size(297, 152);
			this.Controls.Add(this.InstructionsLabel);
			this.Controls.Add(this.TitleBar);
			this.Controls.Add(this.SaveCheckBox);
			this.Controls.Add(this.OkBtn);
			this.Controls.Add(this.WMPButton);
			this.Controls.Add(this.iTunesButton);
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(0)));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SelteMexPlayerPrompt";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "SelteMex";
			this.ResumeLayout(false);

		}
		#endregion

		private void OkBtn_Click(object sender, System.EventArgs e)
		{
			// Both radio buttons share the form as container, so at most one is checked; if
			// neither is, playerChoice keeps its earlier value.
			if (this.iTunesButton.Checked)
			{
				this.playerChoice = PlayerType.ITUNES;
			}
			else if (this.WMPButton.Checked)
			{
				this.playerChoice = PlayerType.WMP;
			}
			// Recorded on every OK click, whichever branch ran above.
			this.saveChoice = this.SaveCheckBox.Checked;
		}
	} // class SelteMexPlayerPrompt
} // namespace SelteMex
