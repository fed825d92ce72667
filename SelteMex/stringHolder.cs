/*
 * Lays out clickable text labels in rows that wrap, like a tag cloud. AddString places each label
 * after the last one and keeps the next insertion point in nextX and nextY between calls;
 * ClearStrings removes every label and resets that point. Labels change color on hover and press
 * and are underlined while hovered, and a click is raised again as TagClicked. The control widens
 * by scrollBarWidth when rows first reach the bottom edge, and ClearStrings can undo that.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace SelteMex
{
	public class stringHolder : System.Windows.Forms.UserControl
	{
		private System.ComponentModel.Container components = null;

		private int scrollBarWidth = 20;
		/// <summary>
		/// -1 means the wrap width has not been read yet; ClearStrings does not reset it, so the
		/// first width read stays in use.
		/// </summary>
		private int originalWidth = -1;
		private int rowHeight = 22;
		private int spacing = 4;

		private int nextX = 0;
		private int nextY = 0;
		
		private int nameCounter = 0;

		private ArrayList myTagLabels = null;
		
		private Color rolloverColor = Color.Blue;
		private Color clickColor = Color.LightSteelBlue;

		public stringHolder()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			myTagLabels = new ArrayList();

			//Create a font of the largest string size
			stringHolder.StringSize temp = StringSize.extraBig;
			// Rows are sized for the largest enum size (24), so every StringSize fits in one row
			// height.
			Font tempFont = new Font(this.Font.FontFamily, (int)temp, this.Font.Style, this.Font.Unit);

			//Calc the rowheight from that
			rowHeight = (int)System.Math.Ceiling(tempFont.GetHeight());
		}

		#region Accessors
		public int ScrollBarWidth 
		{ 
			get { return scrollBarWidth; } 
			set { scrollBarWidth = value; } 
		}

		public int RowHeight 
		{
			get { return rowHeight; }
			set { rowHeight = value; }
		}

		public int Spacing 
		{
			get { return spacing; }
			set { spacing = value; }
		}

		public ArrayList MyTagLabels 
		{
			get{return myTagLabels;}
		}
		
		public Color RolloverColor 
		{
			get { return rolloverColor; }
			set { rolloverColor = value; }
		}

		public Color ClickColor 
		{
			get { return clickColor; }
			set { clickColor = value; }
		}
		#endregion
		/********* Dispose & Remove *********/
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		public virtual void AddString(string aString, string tagLink, StringSize stringSize)
		{
			TightLabel2 tempLabel = new TightLabel2(this.rowHeight);
			tempLabel.Height = this.rowHeight;
			tempLabel.TextAlign = ContentAlignment.MiddleLeft;
			// The enum value is used directly as the font size, while the label height stays
			// rowHeight for every size.
			tempLabel.Font = new Font(this.Font.FontFamily, (float)stringSize, this.Font.Style, this.Font.Unit);
			tempLabel.AutoSize = true;
			tempLabel.Text = aString;
			tempLabel.Tag = tagLink;

			//Try to find the width if not yet assigned
			if (this.originalWidth < 0)
			{
				this.originalWidth = this.ClientSize.Width;
			}

			// Example: with originalWidth 200, nextX 150 and a label 60 wide, 210 is not below
			// 200, so the label starts a new row at x 0.
			if ( (this.nextX + tempLabel.CalculatedWidth) < this.originalWidth )
			{
				//Draw
				tempLabel.Location = new Point(this.nextX, this.nextY);
			}
			else
			{
				//Draw
				this.nextX = 0;
				this.nextY += this.rowHeight;

				tempLabel.Location = new Point(this.nextX, this.nextY);

				//Check if we've suddenly become big enough for a scrollbar
				if (this.nextY <= this.Height - 1 && this.nextY + this.rowHeight >= this.Height)
				{
					this.Width = this.Width + this.scrollBarWidth;
				}
			}

			tempLabel.BackColor = this.BackColor;
			tempLabel.ForeColor = this.ForeColor;

			// nameCounter is not reset by ClearStrings, so names stay unique across clears.
			tempLabel.Name = "tagLabel" + this.nameCounter.ToString();
			this.nameCounter++;
			tempLabel.Click += new EventHandler(this.tagLabel_Click);
			tempLabel.MouseDown += new MouseEventHandler(this.tagLabel_MouseDown);
			tempLabel.MouseUp += new MouseEventHandler(this.tagLabel_MouseUp);
			tempLabel.MouseEnter += new EventHandler(this.tagLabel_MouseEnter);
			tempLabel.MouseLeave += new EventHandler(this.tagLabel_MouseLeave);

			this.myTagLabels.Add(tempLabel);

			this.SuspendLayout();
			this.Controls.Add(tempLabel);
			this.ResumeLayout(true);
			this.Refresh();

			//Update nexts
			this.nextX += tempLabel.CalculatedWidth + this.spacing;
		}

		public enum StringSize : int
		{
			small = 13,
			medium = 16,
			big = 19,
			veryBig = 22,
			extraBig = 24
		}

		public virtual void ClearStrings()
		{
			bool nowHasVScroll = false;

			// The same test as in AddString, run before nextY is reset, decides whether the
			// earlier widening is undone.
			if (this.nextY + rowHeight >= this.Height)
			{
				nowHasVScroll = true;
			}

			this.SuspendLayout();

			// The loop runs backwards so RemoveAt does not shift the children still to be visited;
			// the cast expects every child control to be a TightLabel2.
			for (int i = this.Controls.Count - 1; i >= 0; i--)
			{
				TightLabel2 tl = (TightLabel2)this.Controls[i];

				// Removing with new delegates works because delegates compare equal by target and
				// method.
				tl.Click -= new EventHandler(this.tagLabel_Click);
				tl.MouseDown -= new MouseEventHandler(this.tagLabel_MouseDown);
				tl.MouseUp -= new MouseEventHandler(this.tagLabel_MouseUp);
				tl.MouseEnter -= new EventHandler(this.tagLabel_MouseEnter);
				tl.MouseLeave -= new EventHandler(this.tagLabel_MouseLeave);

				this.Controls.RemoveAt(i);
			}

			this.myTagLabels.Clear();

			this.ResumeLayout(true);
			this.Refresh();

			this.nextX = 0;
			this.nextY = 0;

			if( nowHasVScroll )
				this.Width = this.Width - this.scrollBarWidth;
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.AutoScroll = true;
		}
		#endregion

		#region Event Handler Stuff

		public event EventHandler TagClicked;

		/**** Mouse Events ****/

		private void tagLabel_MouseLeave(object sender, EventArgs e)
		{
			//Change color back to regular
			((TightLabel2)sender).ForeColor = this.ForeColor;
			((TightLabel2)sender).Font = new Font(this.Font.FontFamily, (float) ((TightLabel2)sender).Font.Size, this.Font.Style , this.Font.Unit); //font, fontsize, fontstyle, fontunit
		}

		private void tagLabel_Click(object sender, EventArgs e)
		{
			if (this.TagClicked != null)
			{
				// The sender is the clicked label, whose Tag holds the tagLink given to AddString.
				this.TagClicked(sender, e);		
			}
		}

		private void tagLabel_MouseDown(object sender, MouseEventArgs e)
		{
			((TightLabel2)sender).ForeColor = this.clickColor;
		}

		private void tagLabel_MouseUp(object sender, MouseEventArgs e)
		{
			((TightLabel2)sender).ForeColor = this.ForeColor;
		}

		/// <summary>
		/// MouseEnter and MouseLeave keep the label's own font size and change only the style, so
		/// labels of different sizes keep their size when hovered.
		/// </summary>
		private void tagLabel_MouseEnter(object sender, EventArgs e)
		{
			//Change color for this guy
			((TightLabel2)sender).ForeColor = this.rolloverColor;
			FontStyle fs = new FontStyle();
			fs = ( (FontStyle)this.Font.Style | FontStyle.Underline );
			((TightLabel2)sender).Font = new Font(this.Font.FontFamily, (float) ((TightLabel2)sender).Font.Size, fs, this.Font.Unit); //font, fontsize, fontstyle, fontunit
		}

		#endregion
	}
}
