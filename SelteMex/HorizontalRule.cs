/*
 * Paints one horizontal line through the panel's vertical middle in ForeColor over a transparent
 * background, inset from both ends by Inset pixels.
 */
using System.Windows.Forms;
using System.Drawing;

namespace SelteMex
{
	public class HorizontalRule : Panel
	{
		private int inset = 10;
		public int Inset 
		{
			get
			{
				return inset;
			}
			set
			{
				inset = value;
			}
		}

		public HorizontalRule()
		{
				this.ForeColor = SelteMexBranding.COLOR_WINDOW_BORDER;
				this.BackColor = Color.Transparent;
				this.Paint += new PaintEventHandler(this.HorizontalRule_Paint);
		}
	        
		public void HorizontalRule_Paint(object sender, PaintEventArgs e)
		{
			using (Pen foreColorPen = new Pen(this.ForeColor))
			{
				// With Width 200, Height 9 and inset 10, the line runs from (10,4) to (190,4).
				e.Graphics.DrawLine(foreColorPen, inset, this.Height / 2, this.Width - inset, this.Height / 2);
			}
		}
	}
}
