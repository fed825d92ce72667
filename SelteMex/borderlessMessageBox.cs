/*
 * Shows a modal borderless message box whose static Show overloads mirror MessageBox.Show and
 * return the DialogResult of ShowDialog. Each constructor with a DataManager builds the designer
 * controls, wraps and measures the message with ResizeLabel, and then widens the form in turn for
 * the caption, an optional icon and the button row. After that it rounds the width up to even,
 * calls the base SetupForm, and only then adds a title bar sized to the final width. Button texts
 * come from the DataManager's resource manager in its current culture. SetUpButtons creates any
 * extra buttons, and each button closes the dialog with its own DialogResult.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using System.Text;
using System.ComponentModel;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;



namespace SelteMex
{
	/// <summary>
	/// Summary description for borderlessMessageBox.
	/// </summary>
	public class borderlessMessageBox : BorderlessForm
	{
		/// <summary>
		/// Placed at (8, 40) and 32 px square; stays hidden unless an icon other than None is
		/// passed.
		/// </summary>
		private System.Windows.Forms.PictureBox iconPB;
		private System.Windows.Forms.Label messageLabel;
		private System.Windows.Forms.Button approveButton;
		/// <summary>
		/// Created only by SetUpButtons for AbortRetryIgnore, YesNo and YesNoCancel, so it is null
		/// in every other style.
		/// </summary>
		private System.Windows.Forms.Button denyButton;
		/// <summary>
		/// Created only by SetUpButtons for AbortRetryIgnore, OKCancel, RetryCancel and
		/// YesNoCancel, so it is null in every other style.
		/// </summary>
		private System.Windows.Forms.Button ignoreButton;

		/// <summary>
		/// Built after all width changes so that its width matches the final form width.
		/// </summary>
		private SelteMexTitleBar titleBar;

		private Container components = null;

		/// <summary>
		/// Empty until a constructor that takes a caption stores it; the title bar text and
		/// ResizeCaption both read this field.
		/// </summary>
		private string caption = string.Empty;
		private string message = string.Empty;

		/// <summary>
		/// Overwritten by ResizeLabel with the widest measured line plus one, within 101 to 281.
		/// </summary>
		private int messageWidth = 192;
		/// <summary>
		/// Label height in px: one measured line height (13 for the 11 px font) per line, never below 16.
		/// </summary>
		private int messageHeight = 16;
		/// <summary>
		/// No measured line width is allowed above this value; a longer line is rebroken at spaces
		/// in ResizeLabel.
		/// </summary>
		private const int maxWidth = 280;

		private MessageBoxButtons buttons = MessageBoxButtons.OK;
		/// <summary>
		/// Minimum form width the button row needs, raised by SetUpButtons to 170 for two buttons
		/// or 250 for three.
		/// </summary>
		private int buttonWidth = 72;

		private MessageBoxIcon icon = MessageBoxIcon.None;
		private Image questionIcon = null;
		private Image exclamationIcon = null;
		private Image stopIcon = null;
		private Image infoIcon = null;

		private string cancelText = string.Empty;
		private string abortText = string.Empty;
		private string yesText = string.Empty;
		private string noText = string.Empty;

#region Constructors

		/// <summary>
		/// Builds only the designer layout, with no measuring, resizing or title bar.
		/// </summary>
		public borderlessMessageBox()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Each Show overload builds a box with the matching constructor and blocks until a button
		/// closes it; dataman must supply ResManager and CurrentCulture for the button texts.
		/// </summary>
		public static DialogResult Show(DataManager dataman, string message)
		{
			borderlessMessageBox MsgBox = new borderlessMessageBox(dataman, message);
			return MsgBox.ShowDialog();
		}
		public static DialogResult Show(DataManager dataman, string message, string caption)
		{
			borderlessMessageBox MsgBox = new borderlessMessageBox(dataman, message, caption);
			return MsgBox.ShowDialog();
		}
		public static DialogResult Show(DataManager dataman, string message, string caption, MessageBoxButtons buttons)
		{
			borderlessMessageBox MsgBox = new borderlessMessageBox(dataman, message, caption, buttons);
			return MsgBox.ShowDialog();
		}
		public static DialogResult Show(DataManager dataman, string message, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
		{
			borderlessMessageBox MsgBox = new borderlessMessageBox(dataman, message, caption, buttons, icon);
			return MsgBox.ShowDialog();
		}
		public static DialogResult Show(DataManager dataman, string message, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
		{
			borderlessMessageBox MsgBox = new borderlessMessageBox(dataman, message, caption, buttons, icon, defaultButton);
			return MsgBox.ShowDialog();
		}
		/// <summary>
		/// Unlike the overloads that take a caption, this one never sets the width from
		/// messageWidth or calls ResizeCaption, so the form keeps its designer width and the title
		/// bar gets an empty title.
		/// </summary>
		public borderlessMessageBox(DataManager dataman, string message)
		{
			InitializeComponent();

			this.message = message;
			// Must follow InitializeComponent, because it measures in the form font and reads
			// Handle, which creates the window; it also rewrites message with the inserted line
			// breaks that the label shows next.
			ResizeLabel();

			messageLabel.Text = this.message;
			// x = 5 gives the 5 px left margin that matches the messageWidth + 10 form width in
			// the other constructors.
			messageLabel.Location = new Point(5, messageLabel.Location.Y);

			iconPB.Visible = false;

			approveButton.Text = dataman.ResManager.GetString("PlayerPrompt_OK", dataman.CurrentCulture);

			// Resize the message box
			this.Height += (messageHeight - 16);

			// Resize the label
			messageLabel.Width = messageWidth;
			// The label is anchored on all four sides, so growing the form also stretches it; this
			// explicit size replaces the stretched one.
			messageLabel.Height = messageHeight;

			// Fix odd width issue
			if (this.Width % 2 != 0)
			{
				// Turns an odd width into the next even one, for example 203 into 204. It runs
				// after every width change so that the title bar picks up the even value.
				this.Width += 1;
			}

			// Fix up the formatting
			this.SetupForm();

			// Set up the caption
			this.titleBar = new SelteMexTitleBar();

			// ResumeLayout(false) ends the suspension without forcing an immediate layout pass.
			this.SuspendLayout();

			this.titleBar.BackColor = Color.Transparent;
			this.titleBar.Location = new System.Drawing.Point(0, 0);
			this.titleBar.Name = "TitleBar";
			this.titleBar.ShowMinimize = false;
			// Reads this.Width as it is now, so this line must stay after every step that changes
			// the width.
			this.titleBar.Size = new System.Drawing.Size(this.Width, 22);
			this.titleBar.TitleText = this.caption;
			this.Controls.Add(this.titleBar);

			this.ResumeLayout(false);

			Assembly assembly = Assembly.GetExecutingAssembly();
			// Sets the window icon from an embedded resource; the icon-taking constructors set it
			// inside LoadImages instead.
			this.Icon = new Icon(assembly.GetManifestResourceStream("SelteMex.UI_Layer.img.application_icon.ico"));
		}
		public borderlessMessageBox(DataManager dataman, string message, string caption)
		{
			InitializeComponent();

			this.message = message;
			ResizeLabel();

			messageLabel.Text = this.message;
			// Sets the form Text; the visible title comes from this.caption via the title bar.
			this.Text = caption;

			messageLabel.Location = new Point(5, messageLabel.Location.Y);

			iconPB.Visible = false;

			approveButton.Text = dataman.ResManager.GetString("PlayerPrompt_OK", dataman.CurrentCulture);

			// Resize the message box
			this.Width = messageWidth + 10;
			// The width is the label width plus 5 px on each side, for example 151 + 10 = 161. The
			// designer label is 16 px tall, so the height grows only by the extra label height:
			// three lines at 13 px give 39, which adds 23 px, while one line adds nothing.
			this.Height += (messageHeight - 16);

			// Resize the label
			messageLabel.Width = messageWidth;
			messageLabel.Height = messageHeight;

			// Save the caption and resize the box if needed
			this.caption = caption;
			// ResizeCaption can only widen the form, so it has to come after the width is set from
			// the message; putting it first would let that assignment shrink the form below the
			// caption.
			this.ResizeCaption();

			// Fix odd width issue
			if (this.Width % 2 != 0)
			{
				this.Width += 1;
			}

			// Fix up the formatting
			this.SetupForm();

			// Set up the caption
			this.titleBar = new SelteMexTitleBar();

			this.SuspendLayout();

			this.titleBar.BackColor = Color.Transparent;
			this.titleBar.Location = new System.Drawing.Point(0, 0);
			this.titleBar.Name = "TitleBar";
			this.titleBar.ShowMinimize = false;
			this.titleBar.Size = new System.Drawing.Size(this.Width, 22);
			this.titleBar.TitleText = this.caption;
			this.Controls.Add(this.titleBar);

			this.ResumeLayout(false);

			Assembly assembly = Assembly.GetExecutingAssembly();
			this.Icon = new Icon(assembly.GetManifestResourceStream("SelteMex.UI_Layer.img.application_icon.ico"));
		}
		public borderlessMessageBox(DataManager dataman, string message, string caption, MessageBoxButtons buttons)
		{
			InitializeComponent();

			this.message = message;
			ResizeLabel();

			messageLabel.Text = this.message;
			this.Text = caption;

			messageLabel.Location = new Point(5, messageLabel.Location.Y);

			iconPB.Visible = false;

			approveButton.Text = dataman.ResManager.GetString("PlayerPrompt_OK", dataman.CurrentCulture);

			// Resize the message box
			this.Width = messageWidth + 10;
			this.Height += (messageHeight - 16);

			// Resize the label
			messageLabel.Width = messageWidth;
			messageLabel.Height = messageHeight;

			// Save the caption and resize the box if needed
			this.caption = caption;
			this.ResizeCaption();

			// Save the button style and size the form as needed
			this.buttons = buttons;
			// The OK style keeps the designer button. Any other style goes through SetUpButtons,
			// which may widen the form again and places its buttons relative to the width at that
			// moment.
			if (this.buttons != MessageBoxButtons.OK)
			{
				// Custom buttons, fix them
				SetUpButtons(dataman);
			}

			// Fix odd width issue
			if (this.Width % 2 != 0)
			{
				this.Width += 1;
			}

			// Fix up the formatting
			this.SetupForm();

			// Set up the caption
			this.titleBar = new SelteMexTitleBar();

			this.SuspendLayout();

			this.titleBar.BackColor = Color.Transparent;
			this.titleBar.Location = new System.Drawing.Point(0, 0);
			this.titleBar.Name = "TitleBar";
			this.titleBar.ShowMinimize = false;
			this.titleBar.Size = new System.Drawing.Size(this.Width, 22);
			this.titleBar.TitleText = this.caption;
			this.Controls.Add(this.titleBar);

			this.ResumeLayout(false);

			Assembly assembly = Assembly.GetExecutingAssembly();
			this.Icon = new Icon(assembly.GetManifestResourceStream("SelteMex.UI_Layer.img.application_icon.ico"));
		}
		public borderlessMessageBox(DataManager dataman, string message, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
		{
			InitializeComponent();

			this.message = message;
			ResizeLabel();

			messageLabel.Text = this.message;
			this.Text = caption;

			messageLabel.Location = new Point(5, messageLabel.Location.Y);

			iconPB.Visible = false;

			approveButton.Text = dataman.ResManager.GetString("PlayerPrompt_OK", dataman.CurrentCulture);

			// Resize the message box
			this.Width = messageWidth + 10;
			this.Height += (messageHeight - 16);

			// Resize the label
			messageLabel.Width = messageWidth;
			messageLabel.Height = messageHeight;

			// Save the caption and resize the box if needed
			this.caption = caption;
			this.ResizeCaption();

			// Load the needed images and strings
			LoadStrings();
			// Must run before the icon switch below, because the switch reads the image fields
			// that this call fills.
			LoadImages();

			// Save the icon passed and load it (and resize the form and label if needed)
			this.icon = icon;
			// Asterisk and Information are aliases in the MessageBoxIcon enum, as are Error, Hand
			// and Stop, and Warning and Exclamation, so each group maps to a single image.
			if ((this.icon == MessageBoxIcon.Asterisk) || (this.icon == MessageBoxIcon.Information))
			{
				this.iconPB.Image = infoIcon;
			}
			else if ((this.icon == MessageBoxIcon.Error) || (this.icon == MessageBoxIcon.Hand) || (this.icon == MessageBoxIcon.Stop))
			{
				this.iconPB.Image = stopIcon;
			}
			else if ((this.icon == MessageBoxIcon.Warning) || (this.icon == MessageBoxIcon.Exclamation))
			{
				this.iconPB.Image = exclamationIcon;
			}
			else if (this.icon == MessageBoxIcon.Question)
			{
				this.iconPB.Image = questionIcon;
			}
			// A message icon needs room: the label moves to x = 45, which is 5 px past the 32 px
			// box at x = 8. The form is widened to at least messageWidth + 45, so a 151 px message
			// needs a form at least 196 px wide.
			if (this.icon != MessageBoxIcon.None)
			{
				// An icon was passed, scoot over the message to make room for it
				if (this.Width < this.messageWidth + 45)
				{
					this.Width = this.messageWidth + 45;
				}

				iconPB.Visible = true;
				messageLabel.Width = messageWidth;
				messageLabel.Location = new Point(45, messageLabel.Location.Y);
			}

			// Save the button style and size the form as needed
			this.buttons = buttons;
			if (this.buttons != MessageBoxButtons.OK)
			{
				// Custom buttons, fix them
				SetUpButtons(dataman);
			}

			// Fix odd width issue
			if (this.Width % 2 != 0)
			{
				this.Width += 1;
			}

			// Fix up the formatting
			this.SetupForm();

			// Set up the caption
			this.titleBar = new SelteMexTitleBar();

			this.SuspendLayout();

			this.titleBar.BackColor = Color.Transparent;
			this.titleBar.Location = new System.Drawing.Point(0, 0);
			this.titleBar.Name = "TitleBar";
			this.titleBar.ShowMinimize = false;
			this.titleBar.Size = new System.Drawing.Size(this.Width, 22);
			this.titleBar.TitleText = this.caption;
			this.Controls.Add(this.titleBar);

			this.ResumeLayout(false);
		}
		public borderlessMessageBox(DataManager dataman, string message, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
		{
			InitializeComponent();

			this.message = message;
			ResizeLabel();

			messageLabel.Text = this.message;
			this.Text = caption;

			messageLabel.Location = new Point(5, messageLabel.Location.Y);

			iconPB.Visible = false;

			approveButton.Text = dataman.ResManager.GetString("PlayerPrompt_OK", dataman.CurrentCulture);

			// Resize the message box
			this.Width = messageWidth + 10;
			this.Height += (messageHeight - 16);

			// Resize the label
			messageLabel.Width = messageWidth;
			messageLabel.Height = messageHeight;

			// Save the caption and resize the box if needed
			this.caption = caption;
			// Same sizing order as the other constructors: message first, then caption, then icon,
			// then buttons, each able only to widen what came before.
			this.ResizeCaption();

			// Load the needed images
			LoadImages();

			// Save the icon passed and load it (and resize the form and label if needed)
			this.icon = icon;
			if ((this.icon == MessageBoxIcon.Asterisk) || (this.icon == MessageBoxIcon.Information))
			{
				this.iconPB.Image = infoIcon;
			}
			else if ((this.icon == MessageBoxIcon.Error) || (this.icon == MessageBoxIcon.Hand) || (this.icon == MessageBoxIcon.Stop))
			{
				this.iconPB.Image = stopIcon;
			}
			else if ((this.icon == MessageBoxIcon.Warning) || (this.icon == MessageBoxIcon.Exclamation))
			{
				this.iconPB.Image = exclamationIcon;
			}
			else if (this.icon == MessageBoxIcon.Question)
			{
				this.iconPB.Image = questionIcon;
			}
			if (this.icon != MessageBoxIcon.None)
			{
				// An icon was passed, scoot over the message to make room for it
				if (this.Width < this.messageWidth + 45)
				{
					this.Width = this.messageWidth + 45;
				}

				iconPB.Visible = true;
				messageLabel.Width = messageWidth;
				messageLabel.Location = new Point(45, messageLabel.Location.Y);
			}

			// Save the button style and size the form as needed
			this.buttons = buttons;
			if (this.buttons != MessageBoxButtons.OK)
			{
				// Custom buttons, fix them
				SetUpButtons(dataman);
			}

			// Set the default button for the style
			switch (defaultButton)
			{
				// Must follow SetUpButtons, because denyButton and ignoreButton are null until it
				// creates them. Button1 to Button3 count buttons from left to right as
				// SetUpButtons places them: in AbortRetryIgnore the first is denyButton (Abort),
				// while in the other styles approveButton comes first.
				case MessageBoxDefaultButton.Button1:
					switch (this.buttons)
					{
						case MessageBoxButtons.AbortRetryIgnore:
							// AcceptButton makes Enter click this button, NotifyDefault(true)
							// draws it as the default, and Select gives it focus.
							this.AcceptButton = denyButton;
							denyButton.NotifyDefault(true);
							denyButton.Select();
							break;
						case MessageBoxButtons.OK:
							this.AcceptButton = approveButton;
							approveButton.NotifyDefault(true);
							approveButton.Select();
							break;
						case MessageBoxButtons.OKCancel:
							this.AcceptButton = approveButton;
							approveButton.NotifyDefault(true);
							approveButton.Select();
							break;
						case MessageBoxButtons.RetryCancel:
							this.AcceptButton = approveButton;
							approveButton.NotifyDefault(true);
							approveButton.Select();
							break;
						case MessageBoxButtons.YesNo:
							this.AcceptButton = approveButton;
							approveButton.NotifyDefault(true);
							approveButton.Select();
							break;
						case MessageBoxButtons.YesNoCancel:
							this.AcceptButton = approveButton;
							approveButton.NotifyDefault(true);
							approveButton.Select();
							break;
					} // switch (buttons)
					break; // case MessageBoxDefaultButton.Button1
				// Combinations with no case here, such as Button2 with OK or Button3 with a
				// two-button style, leave AcceptButton unset.
				case MessageBoxDefaultButton.Button2:
					switch (this.buttons)
					{
						case MessageBoxButtons.AbortRetryIgnore:
							this.AcceptButton = approveButton;
							approveButton.NotifyDefault(true);
							approveButton.Select();
							break;
						case MessageBoxButtons.OKCancel:
							// In OKCancel and RetryCancel the second button is ignoreButton; in
							// YesNo and YesNoCancel it is denyButton.
							this.AcceptButton = ignoreButton;
							ignoreButton.NotifyDefault(true);
							ignoreButton.Select();
							break;
						case MessageBoxButtons.RetryCancel:
							this.AcceptButton = ignoreButton;
							ignoreButton.NotifyDefault(true);
							ignoreButton.Select();
							break;
						case MessageBoxButtons.YesNo:
							this.AcceptButton = denyButton;
							denyButton.NotifyDefault(true);
							denyButton.Select();
							break;
						case MessageBoxButtons.YesNoCancel:
							this.AcceptButton = denyButton;
							denyButton.NotifyDefault(true);
							denyButton.Select();
							break;
					} // switch (buttons)
					break; // case MessageBoxDefaultButton.Button2
				case MessageBoxDefaultButton.Button3:
					switch (this.buttons)
					{
						case MessageBoxButtons.AbortRetryIgnore:
							this.AcceptButton = ignoreButton;
							ignoreButton.NotifyDefault(true);
							ignoreButton.Select();
							break;
						case MessageBoxButtons.YesNoCancel:
							this.AcceptButton = ignoreButton;
							ignoreButton.NotifyDefault(true);
							ignoreButton.Select();
							break;
					} // switch (buttons)
					break; // case MessageBoxDefaultButton.Button3
			} // switch (defaultButton)

			// Fix odd width issue
			if (this.Width % 2 != 0)
			{
				this.Width += 1;
			}

			// Fix up the formatting
			this.SetupForm();

			// Set up the caption
			this.titleBar = new SelteMexTitleBar();

			this.SuspendLayout();

			this.titleBar.BackColor = Color.Transparent;
			this.titleBar.Location = new System.Drawing.Point(0, 0);
			this.titleBar.Name = "TitleBar";
			this.titleBar.ShowMinimize = false;
			this.titleBar.Size = new System.Drawing.Size(this.Width, 22);
			this.titleBar.TitleText = this.caption;
			this.Controls.Add(this.titleBar);

			this.ResumeLayout(false);
		}

		/// <summary>
		/// Disposes the component container only on an explicit Dispose, and always passes the call
		/// on to the base form.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if (disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// The constructors build on these fixed numbers: a 16 px label at y = 40, the OK button at
		/// (200, 72) anchored bottom-right, the icon box at (8, 40), a 292 by 104 client area, and
		/// the 11 px font that ResizeLabel measures with.
		/// </summary>
		private void InitializeComponent()
		{
			ResourceManager resources = new ResourceManager(typeof(borderlessMessageBox));
			this.messageLabel = new System.Windows.Forms.Label();
			this.approveButton = new System.Windows.Forms.Button();
			this.iconPB = new System.Windows.Forms.PictureBox();
			this.SuspendLayout();

			this.messageLabel.Anchor = (AnchorStyles.Top |
				AnchorStyles.Bottom |
				AnchorStyles.Left |
				AnchorStyles.Right);
			this.messageLabel.BackColor = Color.Transparent;
			this.messageLabel.Location = new System.Drawing.Point(64, 40);
			this.messageLabel.Name = "messageLabel";
			this.messageLabel.Size = new System.Drawing.Size(216, 16);
			this.messageLabel.TabIndex = 0;

			this.approveButton.Anchor = (AnchorStyles.Bottom |
				AnchorStyles.Right);
			this.approveButton.BackColor = Color.Transparent;
			this.approveButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.approveButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.approveButton.Location = new System.Drawing.Point(200, 72);
			this.approveButton.Name = "approveButton";
			this.approveButton.Size = new System.Drawing.Size(72, 23);
			this.approveButton.TabIndex = 1;
			this.approveButton.Text = "OK";
			this.approveButton.Click += new EventHandler(approveButton_Click);

			this.iconPB.BackColor = Color.Transparent;
			this.iconPB.Location = new System.Drawing.Point(8, 40);
			this.iconPB.Name = "iconPB";
			this.iconPB.Size = new System.Drawing.Size(32, 32);
			this.iconPB.SizeMode = PictureBoxSizeMode.StretchImage;
			this.iconPB.TabIndex = 2;
			this.iconPB.TabStop = false;
			this.iconPB.Visible = false;

			this.AutoScale			= false;
			this.ClientSize			= new Size(292, 104);
			this.Controls.Add(this.iconPB);
			this.Controls.Add (this.approveButton);
			this.Controls.Add (this.messageLabel);
			this.Font				= new Font("Microsoft Sans Serif", 11F, FontStyle.Regular, GraphicsUnit.Pixel);
			this.Name				= "borderlessMessageBox";
			this.StartPosition		= FormStartPosition.CenterScreen;

			this.ResumeLayout (false);
		}

		/// <summary>
		/// Loads the four message icons and the window icon from embedded resources. Any exception
		/// is swallowed, so images loaded before the failure stay set, later ones stay null, and a
		/// picture box given a null image shows nothing.
		/// </summary>
		private void LoadImages()
		{
			try
			{
				Assembly assembly = Assembly.GetExecutingAssembly();
				infoIcon = Image.FromStream(assembly.GetManifestResourceStream("SelteMex.UI_Layer.img.message_info.ico"));
				questionIcon = Image.FromStream(assembly.GetManifestResourceStream("SelteMex.UI_Layer.img.message_question.ico"));
				exclamationIcon = Image.FromStream(assembly.GetManifestResourceStream("SelteMex.UI_Layer.img.message_exclamation.ico"));
				stopIcon = Image.FromStream(assembly.GetManifestResourceStream("SelteMex.UI_Layer.img.message_stop.ico"));
				this.Icon = new Icon(assembly.GetManifestResourceStream("SelteMex.UI_Layer.img.application_icon.ico"));
			}
			catch (System.Exception)
			{
			}
		}

		/// <summary>
		/// Wraps the message to fit maxWidth and sets messageWidth and messageHeight. Each '\n'
		/// line is measured in the form font. A line wider than maxWidth is re-broken at spaces,
		/// and a single word wider than maxWidth is never split. Height is the font's measured line
		/// height per output line, at least 16: at 13 px, three lines give 39, and one line gives 13, raised to 16.
		/// </summary>
		private void ResizeLabel()
		{
			// Determine the amount of space needed for the label
			int messageCount = 1;
			// Acts as a 100 px floor: a message whose lines are all narrower still gets a 101 px
			// label.
			float desiredWidth = 100f;

			string [] lines = message.Split('\n');
			// Starts at one line per '\n' piece and grows by one for each break that wrapping
			// inserts. message must not be null, since Split on null throws.
			messageCount = lines.Length;
			StringBuilder DisplayMessage = new StringBuilder();
			// Reading Handle creates the window handle if it does not exist yet; the Graphics is
			// disposed once measuring ends.
			Graphics gr = Graphics.FromHwnd(this.Handle);
			for (int Pos = 0; Pos < lines.Length; Pos++)
			{
				SizeF size = gr.MeasureString(lines[Pos], this.Font);
				if (size.Width > desiredWidth)
				{
					desiredWidth = size.Width;
				}

				// The width is capped before the overflow test, so the label never asks for more
				// than maxWidth even while the line is being rebroken.
				if (desiredWidth > maxWidth)
				{
					desiredWidth = maxWidth;
				}

				if (size.Width > maxWidth)
				{
					// Need to break up the line
					String[] words = lines[Pos].Split(' ');

					StringBuilder tempStr = new StringBuilder();
					for (int i = 0; i < words.Length; i++)
					{
						// Measures the text gathered so far plus the next word, including the
						// trailing space left after the previous word.
						size = gr.MeasureString(tempStr.ToString() + words[i], this.Font);
						if (size.Width > maxWidth)
						{
							// The flushed line keeps its trailing space; the word that did not fit
							// then starts the next line.
							DisplayMessage.Append(tempStr.ToString());
							DisplayMessage.Append('\n');
							messageCount ++;
							tempStr.Length = 0;
							tempStr.Append(words[i]);
							// Only the last word of a line gets no trailing space.
							if (i < words.Length - 1)
							{
								tempStr.Append(' ');
							}
						}
						else
						{
							tempStr.Append(words[i]);
							if (i < words.Length - 1)
							{
								tempStr.Append(' ');
							}
						}
					}

					DisplayMessage.Append(tempStr.ToString());
					// No break follows the final line, so the message gains no empty last line.
					if (Pos < lines.Length - 1)
					{
						DisplayMessage.Append('\n');
					}
				}
				else
				{
					DisplayMessage.Append(lines[Pos]);
					if (Pos < lines.Length - 1)
					{
						DisplayMessage.Append('\n');
					}
				}
			}
			// The height of "X", rounded up, serves as the height of every line.
			int lineHeight = (int)Math.Ceiling(gr.MeasureString("X", this.Font).Height);
			gr.Dispose();

			message = DisplayMessage.ToString();
			messageHeight = lineHeight * messageCount;
			if (messageHeight < 16)
			{
				messageHeight = 16;
			}

			// The cast truncates before adding one: a widest line of 150.4 gives 151, and a capped
			// 280 gives 281.
			messageWidth = (int)desiredWidth + 1;
		}
		/// <summary>
		/// Measures the caption in 13 pt bold Trebuchet MS and widens the form to that width plus
		/// 50 px when it is narrower. For example, a 120.6 px caption makes the form at least 170
		/// px wide. The form is never narrowed.
		/// </summary>
		private void ResizeCaption()
		{
			Graphics gr = Graphics.FromHwnd(this.Handle);
			Font cFont = new Font("Trebuchet MS", 13F, FontStyle.Bold);
			SizeF size = gr.MeasureString(this.caption, cFont);
			if ((int)size.Width + 50 > this.Width)
			{
				this.Width = (int)size.Width + 50;
			}
			gr.Dispose();
		}

		private void SetUpButtons(DataManager dataman)
		{
			switch (this.buttons)
			{
				case MessageBoxButtons.AbortRetryIgnore: // 3 buttons
					// Buttons are 72 px wide on an 80 px pitch from the right edge, so the
					// leftmost of three sits at Width - 240; a width of 250 leaves it 10 px from
					// the left. Two buttons at 170 put the leftmost at 10 as well.
					this.buttonWidth = 250;
					break;
				case MessageBoxButtons.OKCancel: // 2 buttons
					this.buttonWidth = 170;
					break;
				case MessageBoxButtons.RetryCancel: // 2 buttons
					this.buttonWidth = 170;
					break;
				case MessageBoxButtons.YesNo: // 2 buttons
					this.buttonWidth = 170;
					break;
				case MessageBoxButtons.YesNoCancel: // 3 buttons
					this.buttonWidth = 250;
					break;
				default: // a singular OK button
					break;
			} // switch (buttons)

			// Only widens, so a form already wider than the button row keeps its width.
			if (this.Width < this.buttonWidth)
			{
				this.Width = this.buttonWidth;
			}

			switch (this.buttons)
			{
				case MessageBoxButtons.AbortRetryIgnore: // 3 buttons
					// Change the approveButton to "Retry"
					this.approveButton.Text = dataman.ResManager.GetString("Retry", dataman.CurrentCulture);

					// Add the denyButton for "Abort"
					denyButton = new Button();
					this.denyButton.Height = 23;
					this.denyButton.Width = 72;
					this.denyButton.Text = dataman.ResManager.GetString("Abort", dataman.CurrentCulture);
					this.denyButton.FlatStyle = System.Windows.Forms.FlatStyle.System;

					// Add the ignoreButton for "Ignore"
					ignoreButton = new Button();
					this.ignoreButton.Height = 23;
					this.ignoreButton.Width = 72;
					this.ignoreButton.Text = dataman.ResManager.GetString("Ignore", dataman.CurrentCulture);
					this.ignoreButton.FlatStyle = System.Windows.Forms.FlatStyle.System;

					// Relocate all buttons
					ignoreButton.Location = new System.Drawing.Point(this.Width - 80, this.approveButton.Location.Y);
					approveButton.Location = new System.Drawing.Point(this.Width - (80 * 2), this.approveButton.Location.Y);
					denyButton.Location = new System.Drawing.Point(this.Width - (80 * 3), this.approveButton.Location.Y);

					this.SuspendLayout();
					this.Controls.Add(this.approveButton);
					this.Controls.Add(this.denyButton);
					this.Controls.Add(this.ignoreButton);
					this.ResumeLayout();

					// These values become the form's DialogResult when the button is clicked, and
					// so the value that Show returns.
					this.approveButton.DialogResult = DialogResult.Retry;
					this.denyButton.DialogResult = DialogResult.Abort;
					this.ignoreButton.DialogResult = DialogResult.Ignore;

					// Every button shares the same handler, which just closes the form; the result
					// comes from each button's DialogResult.
					this.denyButton.Click += new EventHandler(approveButton_Click);
					this.ignoreButton.Click += new EventHandler(approveButton_Click);
					break;
				case MessageBoxButtons.OKCancel: // 2 buttons
					// Change the approveButton to "OK"
					this.approveButton.Text = dataman.ResManager.GetString("PlayerPrompt_OK", dataman.CurrentCulture);

					// Add the ignoreButton for "Cancel"
					ignoreButton = new Button();
					this.ignoreButton.Height = 23;
					this.ignoreButton.Width = 72;
					this.ignoreButton.Text = dataman.ResManager.GetString("Cancel", dataman.CurrentCulture);
					this.ignoreButton.FlatStyle = System.Windows.Forms.FlatStyle.System;

					// Relocate all buttons
					this.approveButton.Location = new System.Drawing.Point(this.Width - (80 * 2), this.approveButton.Location.Y);
					this.ignoreButton.Location = new System.Drawing.Point(this.Width - 80, this.approveButton.Location.Y);

					this.SuspendLayout();
					this.Controls.Add(this.approveButton);
					this.Controls.Add(this.ignoreButton);
					this.ResumeLayout();

					this.approveButton.DialogResult = DialogResult.OK;
					this.ignoreButton.DialogResult = DialogResult.Cancel;

					this.ignoreButton.Click += new EventHandler(approveButton_Click);
					break;
				case MessageBoxButtons.RetryCancel: // 2 buttons
					// Change the approveButton to "Retry"
					this.approveButton.Text = dataman.ResManager.GetString("Retry", dataman.CurrentCulture);

					// Add the ignoreButton for "Cancel"
					ignoreButton = new Button();
					this.ignoreButton.Height = 23;
					this.ignoreButton.Width = 72;
					this.ignoreButton.Text = dataman.ResManager.GetString("Cancel", dataman.CurrentCulture);
					this.ignoreButton.FlatStyle = System.Windows.Forms.FlatStyle.System;

					// Relocate all buttons
					this.approveButton.Location = new System.Drawing.Point(this.Width - (80 * 2), this.approveButton.Location.Y);
					this.ignoreButton.Location = new System.Drawing.Point(this.Width - 80, this.approveButton.Location.Y);

					this.SuspendLayout();
					this.Controls.Add(this.approveButton);
					this.Controls.Add(this.ignoreButton);
					this.ResumeLayout();

					this.approveButton.DialogResult = DialogResult.Retry;
					this.ignoreButton.DialogResult = DialogResult.Cancel;

					this.ignoreButton.Click += new EventHandler(approveButton_Click);
					break;
				case MessageBoxButtons.YesNo: // 2 buttons
					// Change the approveButton to "Yes"
					this.approveButton.Text = dataman.ResManager.GetString("Yes", dataman.CurrentCulture);

					// Add the denyButton for "No"
					denyButton = new Button();
					this.denyButton.Height = 23;
					this.denyButton.Width = 72;
					this.denyButton.Text = dataman.ResManager.GetString("No", dataman.CurrentCulture);
					this.denyButton.FlatStyle = System.Windows.Forms.FlatStyle.System;

					// Relocate all buttons
					this.approveButton.Location = new System.Drawing.Point(this.Width - (80 * 2), this.approveButton.Location.Y);
					this.denyButton.Location = new System.Drawing.Point(this.Width - 80, this.approveButton.Location.Y);

					this.SuspendLayout();
					this.Controls.Add(this.approveButton);
					this.Controls.Add(this.denyButton);
					this.ResumeLayout();

					this.approveButton.DialogResult = DialogResult.Yes;
					this.denyButton.DialogResult = DialogResult.No;

					this.denyButton.Click += new EventHandler(approveButton_Click);
					break;
				case MessageBoxButtons.YesNoCancel: // 3 buttons
					// Change the approveButton to "Yes"
					this.approveButton.Text = dataman.ResManager.GetString("Yes", dataman.CurrentCulture);

					// Add the denyButton for "No"
					denyButton = new Button();
					this.denyButton.Height = 23;
					this.denyButton.Width = 72;
					this.denyButton.Text = dataman.ResManager.GetString("No", dataman.CurrentCulture);
					this.denyButton.FlatStyle = System.Windows.Forms.FlatStyle.System;

					// Add the ignoreButton for "Cancel"
					ignoreButton = new Button();
					this.ignoreButton.Height = 23;
					this.ignoreButton.Width = 72;
					this.ignoreButton.Text = dataman.ResManager.GetString("Cancel", dataman.CurrentCulture);
					this.ignoreButton.FlatStyle = System.Windows.Forms.FlatStyle.System;

					// Relocate all buttons
					this.approveButton.Location = new System.Drawing.Point(this.Width - (80 * 3), this.approveButton.Location.Y);
					this.denyButton.Location = new System.Drawing.Point(this.Width - (80 * 2), this.approveButton.Location.Y);
					this.ignoreButton.Location = new System.Drawing.Point(this.Width - 80, this.approveButton.Location.Y);

					this.SuspendLayout();
					this.Controls.Add(this.approveButton);
					this.Controls.Add(this.denyButton);
					this.Controls.Add(this.ignoreButton);
					this.ResumeLayout();

					this.approveButton.DialogResult = DialogResult.Yes;
					this.denyButton.DialogResult = DialogResult.No;
					this.ignoreButton.DialogResult = DialogResult.Cancel;

					this.denyButton.Click += new EventHandler(approveButton_Click);
					this.ignoreButton.Click += new EventHandler(approveButton_Click);
					break;
				default: // a singular OK button
					break;
			} // switch (buttons)
		}

		/// <summary>
		/// Shared by every button. The button applies its DialogResult to the form before Click is
		/// raised, so Close ends ShowDialog with that value.
		/// </summary>
		private void approveButton_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}


#endregion

		private void LoadStrings()
		{
		}

	}
}
