/*
 * Builds a custom title bar: a bold title label filling the bar and a right-docked panel holding
 * minimize and close picture-box buttons. The six button images are loaded once into static fields
 * that every instance shares, and this must happen before InitializeComponent assigns them.
 * Dragging the title label moves the containing form: a left press records the offset from the
 * cursor to the form origin, and each move puts the form at cursor plus offset. Each button swaps
 * between regular, rollover and pressed images, then minimizes or closes its form.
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
	/// Summary description for SelteMexTitleBar.
	/// </summary>
	public partial class SelteMexTitleBar : System.Windows.Forms.Panel
	{
		private System.Windows.Forms.Label TitleLabel;
		private System.Windows.Forms.Panel ButtonPanel;
		/// <summary>
		/// True from a left press on the title to a left release; only then do moves reposition the
		/// form.
		/// </summary>
		private bool isMouseDown = false;
		private System.Drawing.Point mouseOffset;
		/// <summary>
		/// Static, so one set of images serves every title bar in the process.
		/// </summary>
		private static System.Drawing.Image minimizeReg = null;
		private static System.Drawing.Image minimizeHighlight = null;
		private static System.Drawing.Image minimizePush = null;
		private static System.Drawing.Image closeReg = null;
		private static System.Drawing.Image closeHighlight = null;
		private static System.Drawing.Image closePush = null;
		/// <summary>
		/// Set only after all six images load, so a failed load is tried again by the next
		/// constructor.
		/// </summary>
		private static bool loadedImages = false;
		private System.Windows.Forms.PictureBox MinimizeBtn;
		private System.Windows.Forms.PictureBox CloseBtn;
		private string titleText;
		private bool showMinimize = false;
		private bool showClose = true;

		public string TitleText
		{
			get
			{
				return titleText;
			}
			set
			{
				titleText = value;
				// The two leading spaces are for display only; the getter returns the value as
				// given.
				TitleLabel.Text = "  " + value;
			}
		}

		public bool ShowMinimize
		{
			get 
			{
				return showMinimize; 
			}
			set 
			{
				showMinimize = value; 
				MinimizeBtn.Visible = value; 
				// The button panel is hidden once neither button is shown.
				ButtonPanel.Visible = showMinimize || showClose;
			}
		}

		public bool ShowClose
		{
			get 
			{
				return showClose; 
			}
			set 
			{
				showClose = value; 
				CloseBtn.Visible = value; 
				ButtonPanel.Visible = showMinimize || showClose;
			}
		}

		public SelteMexTitleBar()
		{
			// Must run before InitializeComponent, which copies minimizeReg and closeReg into the
			// buttons.
			if (!loadedImages)
			{
				LoadImages();
			}

			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			this.BackColor = Color.Transparent;
		}

		/// <summary>
		/// Both buttons are 14x15 at x 0 and x 18 inside the 40 px right-docked panel.
		/// </summary>
		private void InitializeComponent()
		{
			this.TitleLabel = new Label();
			this.ButtonPanel = new Panel();
			this.MinimizeBtn = new System.Windows.Forms.PictureBox();
			this.CloseBtn = new System.Windows.Forms.PictureBox();

			this.TitleLabel.Location = new Point(0,0);
			this.TitleLabel.Dock = DockStyle.Fill;
			this.TitleLabel.BackColor = Color.Transparent;
			this.TitleLabel.FlatStyle = FlatStyle.Flat;
			this.TitleLabel.Font = new System.Drawing.Font("Trebuchet MS", 13F, ((System.Drawing.FontStyle)(System.Drawing.FontStyle.Bold)), System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(0)));
			this.TitleLabel.Name = "TitleLabel";
			this.TitleLabel.Text = "TITLE";
			this.TitleLabel.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			this.TitleLabel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.handler_MouseUp);
			this.TitleLabel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.handler_MouseMove);
			this.TitleLabel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.handler_MouseDown);
			this.Controls.Add(this.TitleLabel);

			this.ButtonPanel.Size = new Size(40, 20);
			this.ButtonPanel.BackColor = Color.Transparent;
			this.ButtonPanel.Dock = DockStyle.Right;
			this.Controls.Add(this.ButtonPanel);

			this.MinimizeBtn.Location = new System.Drawing.Point(0, 5);
			this.MinimizeBtn.Size = new System.Drawing.Size(14, 15);
			this.MinimizeBtn.BackColor = Color.Transparent;
			this.MinimizeBtn.Image = minimizeReg;
			this.MinimizeBtn.Name = "MinimizeBtn";
			this.MinimizeBtn.Click += new System.EventHandler(this.MinimizeBtn_Click);
			this.MinimizeBtn.MouseEnter += new System.EventHandler(this.MinimizeBtn_MouseEnter);
			this.MinimizeBtn.MouseUp += new System.Windows.Forms.MouseEventHandler(this.MinimizeBtn_MouseUp);
			this.MinimizeBtn.MouseLeave += new System.EventHandler(this.MinimizeBtn_MouseLeave);
			this.MinimizeBtn.MouseDown += new System.Windows.Forms.MouseEventHandler(this.MinimizeBtn_MouseDown);
			this.ButtonPanel.Controls.Add(this.MinimizeBtn);

			this.CloseBtn.Location = new System.Drawing.Point(18, 5);
			this.CloseBtn.Size = new System.Drawing.Size(14, 15);
			this.CloseBtn.BackColor = Color.Transparent;
			this.CloseBtn.Image = closeReg;
			this.CloseBtn.Name = "CloseBtn";
			this.CloseBtn.Click += new System.EventHandler(this.CloseBtn_Click);
			this.CloseBtn.MouseEnter += new System.EventHandler(this.CloseBtn_MouseEnter);
			this.CloseBtn.MouseUp += new System.Windows.Forms.MouseEventHandler(this.CloseBtn_MouseUp);
			this.CloseBtn.MouseLeave += new System.EventHandler(this.CloseBtn_MouseLeave);
			this.CloseBtn.MouseDown += new System.Windows.Forms.MouseEventHandler(this.CloseBtn_MouseDown);
			this.ButtonPanel.Controls.Add(this.CloseBtn);
		}

		private static void LoadImages()
		{
			try
			{
				// Load our embedded resources
				Assembly _assembly = Assembly.GetExecutingAssembly();
				minimizeReg = Image.FromStream(_assembly.GetManifestResourceStream("SelteMex.UI_Layer.img.window_minimize.png"));
				minimizeHighlight = Image.FromStream   (_assembly.GetManifestResourceStream("SelteMex.UI_Layer.img.window_minimize_rollover.png"));
				minimizePush = Image.FromStream(_assembly.GetManifestResourceStream("SelteMex.UI_Layer.img.window_minimize_clicked.png"));
				closeReg = Image.FromStream(_assembly.GetManifestResourceStream("SelteMex.UI_Layer.img.window_close.png"));
				closeHighlight = Image.FromStream(_assembly.GetManifestResourceStream("SelteMex.UI_Layer.img.window_close_rollover.png"));
				closePush = Image.FromStream(_assembly.GetManifestResourceStream("SelteMex.UI_Layer.img.window_close_clicked.png"));
				loadedImages = true;
			}
			catch(Exception exp)
			{
				MSLogger.error("SelteMexTitleBar.LoadImages", exp);
				// Rethrows so the constructor fails after logging, and loadedImages stays false.
				throw;
			}
		}

		/// <summary>
		/// A left press starts dragging the form; the offset is from the cursor to the form origin.
		/// </summary>
		public void handler_MouseDown(Object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				Form ourForm=FindForm();
				// Example: form at (100, 50) and cursor at (130, 60) give an offset of (-30, -10).
				mouseOffset = new Point(ourForm.Left - Control.MousePosition.X, ourForm.Top - Control.MousePosition.Y);
				isMouseDown = true;
			}
		}

		public void handler_MouseMove(Object sender, MouseEventArgs e)
		{
			if (isMouseDown == true)
			{
				Form ourForm=FindForm();
				Point newPos = System.Windows.Forms.Control.MousePosition;
				// Continuing the example, a cursor at (200, 80) moves the form to (170, 70),
				// keeping the grab point under the cursor.
				newPos.Offset(mouseOffset.X, mouseOffset.Y);
				ourForm.Location = newPos;
			}
		}

		public void handler_MouseUp(Object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				isMouseDown = false;
			}
		}

		private void MinimizeBtn_Click(object sender, System.EventArgs e)
		{
			this.FindForm().WindowState = FormWindowState.Minimized;
		}

		private void MinimizeBtn_MouseEnter(object sender, System.EventArgs e)
		{
			MinimizeBtn.Image = minimizeHighlight;
		}

		private void MinimizeBtn_MouseLeave(object sender, System.EventArgs e)
		{
			MinimizeBtn.Image = minimizeReg;
		}

		private void MinimizeBtn_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			MinimizeBtn.Image = minimizePush;
		}

		private void MinimizeBtn_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Release shows the regular image even if the cursor is still over the button.
			MinimizeBtn.Image = minimizeReg;
		}

		private void CloseBtn_Click(object sender, System.EventArgs e)
		{
			this.FindForm().Close();
		}

		private void CloseBtn_MouseEnter(object sender, System.EventArgs e)
		{
			CloseBtn.Image = closeHighlight;
		}

		private void CloseBtn_MouseLeave(object sender, System.EventArgs e)
		{
			CloseBtn.Image = closeReg;
		}

		private void CloseBtn_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			CloseBtn.Image = closePush;
		}

		private void CloseBtn_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Same image sequence as the minimize button.
			CloseBtn.Image = closeReg;
		}
	}
}
