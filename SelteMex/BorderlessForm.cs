/*
 * Makes a window with no system frame, shaped as a rounded rectangle and moved by dragging
 * anywhere on it with the left mouse button. SetupForm attaches the three mouse handlers, can
 * paint a gradient background with a border, and clips the window to a path from CreatePath. It
 * reads Width and Height once, so the size should be set before it is called. The resize handler
 * repeats the painting and clipping at the current size. The press, move and release handlers
 * share the offset and the pressed flag.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Resources;

namespace SelteMex
{
    public partial class BorderlessForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Form position minus cursor position, in screen coordinates, taken at the last left
        /// press.
        /// </summary>
        private System.Drawing.Point mouseOffset;
        /// <summary>
        /// Set by a left press and cleared by a left release; MouseMove moves the form only while
        /// it is true.
        /// </summary>
        private bool isMouseDown = false;

        private const int DEFAULT_CORNER_DIAMETER = 7;
        private int cornerDiameter = DEFAULT_CORNER_DIAMETER;

        public BorderlessForm()
        {
            // Without the system frame there is no title bar to drag, so the mouse handlers
            // provide moving.
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
        }

        public void SetupForm()
        {
            SetupForm(true, DEFAULT_CORNER_DIAMETER);
        }

        public void SetupForm(bool renderBackground, int cDiameter)
        {
            // Stored before setup so that the border and the region both use this diameter.
            cornerDiameter = cDiameter;
            SetupForm(renderBackground);
        }

        public void SetupForm(bool renderBackground)
        {
            this.MouseDown += new MouseEventHandler(handler_MouseDown);
            this.MouseUp += new MouseEventHandler(handler_MouseUp);
            this.MouseMove += new MouseEventHandler(handler_MouseMove);
            if (renderBackground)
            {
                Bitmap bmp = CreateBackground(this.Width, this.Height);
                this.BackgroundImage = bmp;
            }
            GraphicsPath path;
            // On Windows version 5.0 the path is shifted 3 pixels right and 22 down; on other
            // versions it starts at the origin.
            if ((System.Environment.OSVersion.Version.Major == 5) && (System.Environment.OSVersion.Version.Minor == 0))
            {
                path = BorderlessForm.CreatePath(3, 22, this.Width, this.Height, cornerDiameter);
            }
            else
            {
                path = BorderlessForm.CreatePath(0, 0, this.Width, this.Height, cornerDiameter);
            }
            // The region clips the window to the rounded path, so pixels outside it are neither
            // drawn nor hit by the mouse.
            Region = new Region(path);
        }

        public Bitmap CreateBackground(int width, int height)
        {
            Bitmap bmp = new Bitmap(width, height);

            using (Graphics g = Graphics.FromImage(bmp))
            {

                LinearGradientBrush linearGB = new LinearGradientBrush(new Point(0, 0), new Point(0, height), SelteMexBranding.COLOR_WINDOW_GRADIENT_TOP, SelteMexBranding.COLOR_WINDOW_GRADIENT_BOTTOM);
                g.FillRectangle(linearGB, 0, 0, width, height);
                linearGB.Dispose();

                Pen borderPen = new Pen(SelteMexBranding.COLOR_WINDOW_BORDER, 2);
                // The border path is inset by 1 pixel and uses the form's own size rather than the
                // arguments, which keeps the 2-pixel pen inside the bitmap when the two match.
                GraphicsPath gp = BorderlessForm.CreatePath(1, 1, (this.Width - 2), (this.Height - 2), this.cornerDiameter);
                g.DrawPath(borderPen, gp);

                borderPen.Dispose();
                gp.Dispose();
            }
            return bmp;
        }

        /// <summary>
        /// Traces a closed path clockwise from the top-left, with quarter arcs of the given
        /// diameter at the corners joined by straight edges. The right and bottom arcs sit 1 pixel
        /// further in. For example, with left 0, width 100 and diameter 7, the top edge runs from x
        /// 3 to 97 because 7/2 is 3, and the top-right arc's box starts at x 92.
        /// </summary>
        public static GraphicsPath CreatePath(int left, int top, int width, int height, int cDiameter)
        {
            GraphicsPath gp = new GraphicsPath();

            gp.AddArc(left, top, cDiameter, cDiameter, 180, 90);
            gp.AddLine((left + (cDiameter / 2)), top, ((left + width) - (cDiameter / 2)), top);
            gp.AddArc(((left + width) - cDiameter) - 1, top, cDiameter, cDiameter, 270, 90);
            gp.AddLine((left + width), (top + (cDiameter / 2)), (left + width), ((top + height) - (cDiameter / 2)));
            gp.AddArc(((left + width) - cDiameter) - 1, ((top + height) - cDiameter) - 1, cDiameter, cDiameter, 0, 90);
            gp.AddLine(((left + width) - (cDiameter / 2)), (top + height), (left + (cDiameter / 2)), (top + height));
            gp.AddArc(left, ((top + height) - cDiameter) - 1, cDiameter, cDiameter, 90, 90);
            gp.AddLine(left, ((top + height) - (cDiameter / 2)), left, (top + (cDiameter / 2)));
            gp.CloseFigure();

            return gp;
        }

        /// <summary>
        /// A left press starts the drag; the offset keeps the grabbed point under the cursor.
        /// </summary>
        public void handler_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                Control form = FindForm();
                mouseOffset = new System.Drawing.Point(form.Left - Control.MousePosition.X, form.Top - Control.MousePosition.Y);
                isMouseDown = true;
            }
        }

        public void handler_MouseMove(object sender, MouseEventArgs e)
        {
            if (isMouseDown)
            {
                // Cursor plus offset gives the new top-left. With the form at (100,100) and a
                // press at (150,120), the offset is (-50,-20), so a cursor at (200,200) puts the
                // form at (150,180).
                System.Drawing.Point ptSnap = Control.MousePosition;
                ptSnap.Offset(mouseOffset.X, mouseOffset.Y);  
                (FindForm() as Control).Location = ptSnap;
            }
        }

        public void handler_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                // A release of any other button leaves the drag running.
                isMouseDown = false;
            }
        }

        private void InitializeComponent()
        {
            ResourceManager resources = new ResourceManager(typeof(BorderlessForm));
            this.AutoScale = false;
            this.ClientSize = new System.Drawing.Size(292, 266);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, System.Byte.MinValue);
            this.Name = "BorderlessForm";
        }

        /// <summary>
        /// Repeats SetupForm's painting and clipping at the current size without attaching the
        /// mouse handlers again.
        /// </summary>
        protected void BorderlessForm_Resize(object sender, System.EventArgs e)
        {
            Bitmap bmp = CreateBackground(this.Width, this.Height);
            this.BackgroundImage = bmp;

            GraphicsPath path;
            if ((System.Environment.OSVersion.Version.Major == 5) && (System.Environment.OSVersion.Version.Minor == 0))
            {
                path = BorderlessForm.CreatePath(3, 22, this.Width, this.Height, cornerDiameter);
            }
            else
            {
                path = BorderlessForm.CreatePath(0, 0, this.Width, this.Height, cornerDiameter);
            }

            Region = new Region(path);
        }
    }
}
