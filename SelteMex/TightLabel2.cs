/*
 * Draws a single string on a Panel with GDI+ and positions it in the client area by one of nine
 * alignments. The Text, AutoSize and TextAlign setters invalidate the control, and resize,
 * size-change and fore-color-change events force an immediate Refresh, so all drawing happens in
 * the Paint handler. When AutoSize is on, both painting and CalculatedWidth measure the string and
 * set Width to the measured width plus one. In that mode the text is drawn at x = 0, and alignment
 * only chooses the vertical position.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace SelteMex
{
	/// <summary>
	/// Summary description for TightLabel.
	/// </summary>
    public class TightLabel2 : Panel
    {
        /// <summary>
        /// ContentAlignment values start at TopLeft = 1, so this field starts at 0. That value
        /// matches no case in the paint switches, so drawing falls to their default branch until
        /// TextAlign is set.
        /// </summary>
        private ContentAlignment textAlign;
        /// <summary>
        /// Measuring and drawing both read this field rather than the base Text; starting empty
        /// keeps MeasureString and DrawString from receiving null.
        /// </summary>
        private string text = "";
        private bool autoSize = false;
        private object tag = null;

        //graphics
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Holds the last result of CalculateWidth; the initial 100 matches the designer width but
        /// is overwritten on every CalculatedWidth read.
        /// </summary>
        private int calculatedWidth = 100;

        //constructors
        public TightLabel2() : base()
        {
            InitializeComponent();
        }
        public TightLabel2(int height) : base()
        {
            InitializeComponent();
            this.Height = height;
        }
        /// <summary>
        /// InitializeComponent sets a 100x16 size first, so the values assigned after it override
        /// that default.
        /// </summary>
        public TightLabel2(int height, int width)
        {
            InitializeComponent();
            this.Height = height;
            this.Width = width;
        }

        //properties

        public override String Text
        {
            get
            {
                return text;
            }
            set
            {
                // Invalidate only queues a repaint, so several property changes made together lead
                // to a single Paint.
                this.text = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// This property has no override keyword, so it hides any inherited AutoSize; code holding
        /// the control as a Control or Panel does not reach this field.
        /// </summary>
        public bool AutoSize
        {
            get
            {
                return autoSize;
            }
            set
            {
                autoSize = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// This property is declared without override, so it hides the inherited Tag. Code that
        /// uses the control as a Control or Panel reads and writes the base value, not this field.
        /// </summary>
        public object Tag
        {
            get
            {
                return tag;
            }
            set
            {
                tag = value;
            }
        }

        public ContentAlignment TextAlign
        {
            get
            {
                return textAlign;
            }
            set
            {
                this.textAlign = value;
                this.Invalidate();
            }
        }

        //methods

        protected override void Dispose(bool disposing)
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
        /// Each read recomputes the width from the current text and font. With AutoSize on, reading
        /// it also resizes the control as a side effect.
        /// </summary>
        public int CalculatedWidth {
            get {
                CalculateWidth();
                return calculatedWidth;
            }
        }

        protected void CalculateWidth()
        {
            // Without AutoSize nothing is measured, and the result is just the current Width.
            if (autoSize == false)
            {
                calculatedWidth = this.Width;
                return;
            }

            // Reading Handle creates the window if it does not exist yet, so measuring also works
            // before the control is shown.
            System.Drawing.Graphics g = System.Drawing.Graphics.FromHwnd(this.Handle);
            SizeF textSize = g.MeasureString(this.text, this.Font);
            // The cast truncates and the +1 covers the dropped fraction, so a measured width of
            // 60.4 gives 61.
            this.calculatedWidth = (int)textSize.Width + 1;
            g.Dispose();

            // Changing Width raises Resize and SizeChanged, whose handlers call Refresh.
            this.Width = calculatedWidth;
        }

        //eventhandlers
		
		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.Name = "TightLabel";
			this.Size = new System.Drawing.Size(100,16);
			this.Resize += new System.EventHandler(this.TightLabel_Resize);
			this.SizeChanged += new System.EventHandler(this.TightLabel2_SizeChanged);
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.TightLabel_Paint);
			this.ForeColorChanged += new System.EventHandler(this.TightLabel2_ForeColorChanged);

		}
		#endregion

		private void TightLabel_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
            SolidBrush backBrush = new SolidBrush(this.BackColor);
            // The whole client area is filled with BackColor on every paint, so text from an
            // earlier paint never remains.
            e.Graphics.FillRectangle(backBrush, base.ClientRectangle);
            backBrush.Dispose();

            SolidBrush foreBrush = new SolidBrush(this.ForeColor);

            // Measuring with the paint Graphics keeps the size in the same units DrawString uses
            // below.
            SizeF textSize = e.Graphics.MeasureString(this.text, this.Font);

            if(this.autoSize) 
            {
                // This uses the same truncate-plus-one rule as CalculateWidth. A changed width
                // fires Resize and SizeChanged, which refresh and paint again; that second paint
                // measures the same width.
                this.Width = (int)textSize.Width + 1;
                // Because the width equals the text width, the horizontal part of the alignment
                // has no effect here.
                switch(textAlign)
                {
                    case ContentAlignment.TopLeft:
                    case ContentAlignment.TopCenter:
                    case ContentAlignment.TopRight:
                        e.Graphics.DrawString(this.text, this.Font, foreBrush, new Point(0, base.ClientRectangle.Top));
                        break;
                    case ContentAlignment.MiddleLeft:
                    case ContentAlignment.MiddleCenter:
                    case ContentAlignment.MiddleRight:
                        // For example, a height of 16 and a text height of 13 give (16-13)/2 =
                        // 1.5, which truncates to an offset of 1.
                        e.Graphics.DrawString(this.text, this.Font, foreBrush, new Point(0, base.ClientRectangle.Top + (int)((base.ClientRectangle.Height - textSize.Height)/2)));
                        break;
                    case ContentAlignment.BottomLeft:
                    case ContentAlignment.BottomCenter:
                    case ContentAlignment.BottomRight:
                        // Here the bottom of the text sits on the client bottom. If the text is
                        // taller than the control, the offset goes negative and the top of the
                        // text is clipped.
                        e.Graphics.DrawString(this.text, this.Font, foreBrush, new Point(0, base.ClientRectangle.Top + (int)(base.ClientRectangle.Height - textSize.Height)));
                        break;
                    default:
                        e.Graphics.DrawString(this.text, this.Font, foreBrush, new Point(0, base.ClientRectangle.Top));
                        break;
                }
            } 
            else 
            {
                switch(textAlign)
                {
                    case ContentAlignment.TopLeft:
                        e.Graphics.DrawString(this.text, this.Font, foreBrush, new Point(base.ClientRectangle.Left, base.ClientRectangle.Top));
                        break;
                    case ContentAlignment.TopCenter:
                        // Centering a 60.4-wide text in a width of 100 gives 19.8, truncated to
                        // 19. Text wider than the control gets a negative offset and is clipped on
                        // both sides.
                        e.Graphics.DrawString(this.text, this.Font, foreBrush, new Point(base.ClientRectangle.Left + (int)((base.ClientRectangle.Width - textSize.Width)/2), base.ClientRectangle.Top));
                        break;
                    case ContentAlignment.TopRight:
                        // For right alignment, 100 - 60.4 = 39.6 truncates to x = 39.
                        e.Graphics.DrawString(this.text, this.Font, foreBrush, new Point(base.ClientRectangle.Left + (int)(base.ClientRectangle.Width - textSize.Width), base.ClientRectangle.Top));
                        break;
                    case ContentAlignment.MiddleLeft:
                        e.Graphics.DrawString(this.text, this.Font, foreBrush, new Point(base.ClientRectangle.Left, base.ClientRectangle.Top + (int)((base.ClientRectangle.Height - textSize.Height)/2)));
                        break;
                    case ContentAlignment.MiddleCenter:
                        e.Graphics.DrawString(this.text, this.Font, foreBrush, new Point(base.ClientRectangle.Left + (int)((base.ClientRectangle.Width - textSize.Width)/2), base.ClientRectangle.Top + (int)((base.ClientRectangle.Height - textSize.Height)/2)));
                        break;
                    case ContentAlignment.MiddleRight:
                        e.Graphics.DrawString(this.text, this.Font, foreBrush, new Point(base.ClientRectangle.Left + (int)(base.ClientRectangle.Width - textSize.Width), base.ClientRectangle.Top + (int)((base.ClientRectangle.Height - textSize.Height)/2)));
                        break;
                    case ContentAlignment.BottomLeft:
                        e.Graphics.DrawString(this.text, this.Font, foreBrush, new Point(base.ClientRectangle.Left, base.ClientRectangle.Top + (int)(base.ClientRectangle.Height - textSize.Height)));
                        break;
                    case ContentAlignment.BottomCenter:
                        e.Graphics.DrawString(this.text, this.Font, foreBrush, new Point(base.ClientRectangle.Left + (int)((base.ClientRectangle.Width - textSize.Width)/2), base.ClientRectangle.Top + (int)(base.ClientRectangle.Height - textSize.Height)));
                        break;
                    case ContentAlignment.BottomRight:
                        e.Graphics.DrawString(this.text, this.Font, foreBrush, new Point(base.ClientRectangle.Left + (int)(base.ClientRectangle.Width - textSize.Width), base.ClientRectangle.Top + (int)(base.ClientRectangle.Height - textSize.Height)));
                        break;
                    default:
                        // This branch is reached while textAlign still holds its initial 0.
                        e.Graphics.DrawString(this.text, this.Font, foreBrush, new Point(0, base.ClientRectangle.Top));
                        break;
                }
            }
            // The brush is shared by every branch above, so it is disposed only once drawing is
            // done.
            foreBrush.Dispose();
		}

        private void TightLabel_Resize(object sender, System.EventArgs e)
        {
            // Refresh repaints at once, unlike the Invalidate calls in the property setters.
            this.Refresh();
        }

        private void TightLabel2_ForeColorChanged(object sender, System.EventArgs e)
        {
            this.Refresh();
        }

        private void TightLabel2_SizeChanged(object sender, System.EventArgs e)
        {
            this.Refresh();
        }
    }
}
