using System;
using System.Drawing;
using System.Windows.Forms;
using WelriRia;

namespace SelteMex
{
	/// <summary>
	/// A one-line AutoSizeLinkLabel that its owner sizes itself: SetText cuts the text to a width
	/// and shrinks the label to what the text needs, so the next label can sit flush against it.
	/// A click opens URL, as in AutoSizeLinkLabel.
	/// </summary>
	public class LinkLabel : AutoSizeLinkLabel
	{
		public LinkLabel()
		{
			this.AutoSize = false;
		}

		public string URL
		{
			set { this.Url = value; }
		}

		/// <summary>
		/// Width in pixels the text needs in this label's font, e.g. 58 for text measured at 57.6.
		/// </summary>
		public int GetExtent(string text)
		{
			using (Graphics g = this.CreateGraphics())
			{
				return (int)g.MeasureString(text, this.Font).Width + 1;
			}
		}

		/// <summary>
		/// Text wider than maxWidth is cut and ends in "..."; the label then takes the width of
		/// the text shown, never more than maxWidth.
		/// </summary>
		public void SetText(string text, int maxWidth)
		{
			this.Width = maxWidth;
			MSUtility.AddAndTruncateText(this, text);
			// Where the measuring keeps no room for the "...", the cut text is wider than maxWidth
			// and would wrap; it is then cut again in a width that leaves that room.
			if (GetExtent(this.Text) > maxWidth)
			{
				this.Width = maxWidth - GetExtent("...");
				MSUtility.AddAndTruncateText(this, text);
			}
			this.Width = Math.Min(GetExtent(this.Text), maxWidth);
		}
	}
}
