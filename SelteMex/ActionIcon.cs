/*
 * A small clickable picture icon that changes image with mouse and enabled state, for subclasses
 * to give a behaviour through ActionIcon_Click. Subclasses supply default, clicked, disabled and
 * highlighted images and tooltip text through the protected setters, and receive a DataManager and
 * SelteMexController through InitControl for their click logic. The mouse handlers swap the shown
 * image: clicked while pressed, highlighted while hovered, default after release or exit. A
 * right-button press raises IgnoreClick until the button is released.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SelteMex
{
	/// <summary>
	/// Provides a library of simple action icons.
	/// </summary>
	public abstract class ActionIcon : PictureBox
	{
        private Image defaultImage = null;
        private Image clickedImage = null;
        private Image disabledImage = null;
        private Image highlightedImage = null;

        private ToolTip toolTip = null;

        /// <summary>
        /// Set by a right-button MouseDown and cleared on MouseUp; Windows Forms raises Click
        /// before MouseUp, so a subclass click handler sees this as true during a right-click.
        /// </summary>
        protected bool ignoreClick = false;

        private string toolTipText = String.Empty;

        protected DataManager myDataMan = null;
        protected SelteMexController myController = null;

		/// <summary>
		/// Constructor: Creates a blank ActionIcon object.
		/// </summary>
		public ActionIcon()
		{
            // Placeholder size until DefaultImage is assigned, which resizes the control to that
            // image.
            this.Size = new Size(12, 12); 

            toolTip = new ToolTip();

            // Wire up our custom event handlers.
            this.Click += new System.EventHandler(this.ActionIcon_Click);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ActionIcon_MouseDown);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ActionIcon_MouseUp);
            this.EnabledChanged += new System.EventHandler(this.ActionIcon_EnabledChanged);
            this.MouseEnter += new EventHandler(ActionIcon_MouseEnter);
            this.MouseLeave += new EventHandler(ActionIcon_MouseLeave);
		}

        /// <summary>
        /// Initialization function for an action icon.
        /// </summary>
        /// <param name="data">Stores important data available to all objects in the UI layer.</param>
        /// <param name="controller">The object that handles all communication between the UI layer and SelteMexSDK.</param>
        public virtual void InitControl(DataManager data, SelteMexController controller)
		{
			// Stored for subclasses, whose click handlers use them; they stay null until this is
			// called.
			myDataMan = data;
            myController = controller;
        }

        protected Image DefaultImage
        {
            get { return defaultImage; }
            set
            {
                defaultImage = value;
                // The control takes the image's size, so the value must be non-null or reading
                // Size throws.
                this.Size = defaultImage.Size;
            }
        }

        protected Image ClickedImage
        {
            set { clickedImage = value; }
        }

        protected Image DisabledImage
        {
            get { return disabledImage; }
            set { disabledImage = value; }
        }

        protected Image HighlightedImage
        {
            set { highlightedImage = value; }
        }

        protected string ToolTipText
        {
            set { toolTipText = value; }
        }

        public bool IgnoreClick { get { return ignoreClick; } }

        protected abstract void ActionIcon_Click(object sender, EventArgs e);

        private void ActionIcon_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                ignoreClick = true;
            }
            // A disabled icon keeps its disabled image even while pressed.
            if (this.Enabled && clickedImage != null)
            {
                this.Image = clickedImage;
            }
        }

        private void ActionIcon_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            ignoreClick = false;

            if (this.Enabled && defaultImage != null)
            {
                this.Image = defaultImage;
            }
        }


        /// <summary>
        /// The image set here may be null if the matching image was never assigned; Refresh
        /// repaints at once rather than waiting for the next paint.
        /// </summary>
        protected virtual void ActionIcon_EnabledChanged(object sender, System.EventArgs e)
        {
            if (this.Enabled)
            {
                this.Image = defaultImage;
            }
            else
            {
                this.Image = disabledImage;
            }

            this.Refresh();
        }

        private void ActionIcon_MouseEnter(object sender, EventArgs e)
        {
            if (this.Enabled && highlightedImage != null)
            {
                this.Image = highlightedImage;
            }
            // The tooltip text is applied on each entry, so a change to ToolTipText shows on the
            // next hover.
            toolTip.SetToolTip(this, toolTipText);
        }

        private void ActionIcon_MouseLeave(object sender, EventArgs e)
        {
            // Mirrors MouseEnter: an icon with no highlighted image keeps whatever image it has on
            // exit.
            if (this.Enabled && highlightedImage != null)
            {
                this.Image = defaultImage;
            }
            toolTip.SetToolTip(this, String.Empty);
        }
	}
}
