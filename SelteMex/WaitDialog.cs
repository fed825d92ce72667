using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using WelriRia;

namespace SelteMex
{
	/// <summary>
	/// Borderless window with a title, a waiting animation and a one-line message, shown while a
	/// request runs. It has no buttons: whoever shows it closes it, or hands
	/// WaitDialog_closeEvent to the request as its callback.
	/// </summary>
	public class WaitDialog : BorderlessForm
	{
		private SelteMexTitleBar TitleBar;
		private System.Windows.Forms.PictureBox WaitPic;
		private System.Windows.Forms.Label MessageLbl;

		protected DataManager myDataMan = null;
		protected SelteMexController myController = null;

		public WaitDialog(string message, string title)
		{
			InitializeComponent();

			SetText(message, title);
		}

		/// <summary>
		/// Shows the title and message. The dialog widens for a message longer than the label, the
		/// way borderlessMessageBox sizes itself from its message. Reading Handle creates the
		/// window here, on the thread that builds the dialog, so a close arriving from another
		/// thread before Show can still be marshalled to it.
		/// </summary>
		protected void SetText(string message, string title)
		{
			this.Text = title;
			TitleBar.TitleText = title;
			MessageLbl.Text = message;

			Graphics gr = Graphics.FromHwnd(this.Handle);
			int textWidth = (int)gr.MeasureString(message, MessageLbl.Font).Width + 1;
			gr.Dispose();
			// The label is anchored left and right, so it grows with the form.
			this.Width = Math.Max(320, MessageLbl.Left + textWidth + 12);
		}

		/// <summary>
		/// Builds the background and rounded shape at the final size, so subclasses that resize
		/// the dialog in their constructor get the right shape.
		/// </summary>
		public virtual void InitControl(DataManager data, SelteMexController controller)
		{
			myDataMan = data;
			myController = controller;

			SetupForm();

			Assembly assembly = Assembly.GetExecutingAssembly();
			this.Icon = new Icon(assembly.GetManifestResourceStream("SelteMex.UI_Layer.img.application_icon.ico"));
			WaitPic.Image = Image.FromStream(assembly.GetManifestResourceStream("SelteMex.UI_Layer.img.wait_large.gif"));
			WaitPic.Size = WaitPic.Image.Size;
			// Centred in the space below the title bar, e.g. a 28 px image in a 95 px dialog sits
			// at y = 22 + (73 - 28) / 2 = 44.
			WaitPic.Location = new Point(12, TitleBar.Bottom + (this.Height - TitleBar.Bottom - WaitPic.Height) / 2);
		}

		/// <summary>
		/// Client of the request the dialog waits for. It is called on the command's thread, so the
		/// close is posted to the dialog's own thread.
		/// </summary>
		public void WaitDialog_closeEvent(CommandStatus status)
		{
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new CommandClient(WaitDialog_closeEvent), new object[] { status });
			}
			else
			{
				this.Close();
			}
		}

		private void InitializeComponent()
		{
			this.TitleBar = new SelteMex.SelteMexTitleBar();
			this.WaitPic = new System.Windows.Forms.PictureBox();
			this.MessageLbl = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// TitleBar
			// 
			this.TitleBar.BackColor = System.Drawing.Color.Transparent;
			this.TitleBar.Dock = System.Windows.Forms.DockStyle.Top;
			this.TitleBar.Location = new System.Drawing.Point(0, 0);
			this.TitleBar.Name = "TitleBar";
			this.TitleBar.ShowClose = false;
			this.TitleBar.ShowMinimize = false;
			this.TitleBar.Size = new System.Drawing.Size(320, 22);
			this.TitleBar.TabIndex = 0;
			this.TitleBar.TitleText = null;
			// 
			// WaitPic
			// 
			this.WaitPic.BackColor = System.Drawing.Color.Transparent;
			this.WaitPic.Location = new System.Drawing.Point(12, 44);
			this.WaitPic.Name = "WaitPic";
			this.WaitPic.Size = new System.Drawing.Size(28, 28);
			this.WaitPic.TabIndex = 1;
			this.WaitPic.TabStop = false;
			// 
			// MessageLbl
			// 
			this.MessageLbl.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom
				| System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.MessageLbl.BackColor = System.Drawing.Color.Transparent;
			this.MessageLbl.Location = new System.Drawing.Point(48, 22);
			this.MessageLbl.Name = "MessageLbl";
			this.MessageLbl.Size = new System.Drawing.Size(260, 73);
			this.MessageLbl.TabIndex = 2;
			this.MessageLbl.Text = "MESSAGE";
			this.MessageLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// WaitDialog
			// 
			this.AutoScale = false;
			this.ClientSize = new System.Drawing.Size(320, 95);
			this.Controls.Add(this.MessageLbl);
			this.Controls.Add(this.WaitPic);
			this.Controls.Add(this.TitleBar);
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(0)));
			this.Name = "WaitDialog";
			this.ShowInTaskbar = false;
			this.Text = "TITLE";
			this.ResumeLayout(false);
		}
	}
}
