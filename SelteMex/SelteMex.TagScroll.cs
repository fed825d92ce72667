/*
 * Shows tag names as link labels in a row inside a panel. When the row is wider than the panel, a
 * timer scrolls every label left one pixel per tick and moves each label that leaves the left edge
 * to the end of the row, so the tags loop. SetTags rebuilds the row from personal tags in black,
 * then community tags in gray, and skips repeated names. Hovering over the panel or any label
 * pauses scrolling, and leaving resumes it. A separate comparer orders labels by their text,
 * ignoring case.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using WelriRia;

namespace SelteMex
{
	public class TagScroll : Panel
	{
		System.Timers.Timer tmr = null;
		
		bool scrolling = false;
		
		/// <summary>
		/// Index in Controls of the label that is leftmost on screen, which is the next one to wrap
		/// to the end.
		/// </summary>
		int leftLblIdx = 0;
		
		ArrayList tagStrings = null;
		
		public TagScroll() : base()
		{	
			SetStyle(ControlStyles.DoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint,true);

			tagStrings = new ArrayList();
						
			tmr = new System.Timers.Timer();
			// One pixel every 45 ms is roughly 22 pixels per second.
			tmr.Interval = 45;
			// Raises Elapsed on the panel's UI thread, so the handler can move child controls
			// directly.
			tmr.SynchronizingObject = this;
			tmr.Elapsed += new System.Timers.ElapsedEventHandler(tmr_Elapsed);
			
			this.MouseEnter += new EventHandler(TagScroll_MouseEnter);
			this.MouseLeave += new EventHandler(TagScroll_MouseLeave);
		}//end TagScroll()
		
		public void SetTags(System.Collections.ArrayList personalTags, System.Collections.ArrayList communityTags)
		{
			ClearTags();
			
			foreach (MSPersonalTag tag in personalTags)
			{
				AddTagToDisplay(tag.Name, tag.ContentURI, Color.Black);
			}//end foreach
			
			foreach (MSCommunityTag tag in communityTags)
			{
				AddTagToDisplay(tag.Name, tag.ContentURI, Color.Gray);
			}//end foreach
			
			if (Controls.Count > 0)
			{
				// Labels are laid out left to right, so the last label's right edge is the row
				// width; for example, 300 against a 250-wide panel turns scrolling on.
				if (Controls[Controls.Count-1].Right > this.Width)
				{
					scrolling = true;
					tmr.Start();
				}//end if
			}//end if
			
			this.Refresh();
		}//end SetTags
		
		public void ClearTags()
		{			
			// Resetting leftLblIdx in the same step that removes the controls keeps it a valid
			// index for the timer.
			tagStrings.Clear();
			leftLblIdx = 0;
			scrolling = false;
			tmr.Stop();
			this.Controls.Clear();

		}//end ClearTags
		
		private void AddTagToDisplay(string name, string uri, Color textColor)
		{
			// Don't add duplicates
			if (tagStrings.Contains(name)) 
				return;
			
			AutoSizeLinkLabel ll = new AutoSizeLinkLabel(); 
			ll.BackColor = Color.Transparent;
			ll.Url = uri;
			ll.Text = name;
			ll.ForeColor = textColor;
			ll.MouseEnter += new EventHandler(TagScroll_MouseEnter);
			ll.MouseLeave += new EventHandler(TagScroll_MouseLeave);
			
			if (this.Controls.Count == 0)
			{
				ll.Location = new Point(0,0);
			}//end if
			else
			{
				// Each new label starts 2 pixels after the previous label's right edge.
				ll.Location = new Point(this.Controls[this.Controls.Count-1].Right+2, 0);
			}//end else	
			
			
			this.Controls.Add(ll);
			tagStrings.Add(name);
		}//end AddTagToDisplay
		
		// ===================================================
		// ==============	Private Methods	======================
		// ===================================================
		private void tmr_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			SuspendLayout();
				
			for (int i = 0; i < Controls.Count; i++)
			{
				Controls[i].Left -= 1;
			}//end for
					
			// Once the leftmost label has fully left the view, it moves to 2 pixels past the label
			// before it in cycle order. With 3 labels, label 0 goes behind label 2, and leftLblIdx
			// then becomes 1 and wraps back to 0 after 2.
			if (Controls[leftLblIdx].Right <= 0)
			{
				int idx = 0;
				
				if (leftLblIdx == 0)
				{
					idx = Controls.Count-1;
				}//end if
				else 
				{
					idx = leftLblIdx - 1;
				}//end else
				
				Controls[leftLblIdx].Left = Controls[idx].Right + 2;
				
				leftLblIdx++;
				
				if (leftLblIdx == Controls.Count)
				{
					leftLblIdx = 0;
				}//end if
			}//end if
			
			ResumeLayout(false);
		}//end tmr_Elapsed
		
		
		private void TagScroll_MouseEnter(object sender, EventArgs e)
		{
			if (scrolling)
			{
				tmr.Stop();
			}//end if
		}//end TagScroll_MouseEnter
		
		private void TagScroll_MouseLeave(object sender, EventArgs e)
		{
			// Guarded by scrolling, so leaving a row that fits never starts the timer.
			if (scrolling)
			{
				tmr.Start();
			}//end if
		}//end TagScroll_MouseLeave
	}
}

namespace SelteMex
{
	/// <summary>
	/// Summary description for LabelAlphaCompare.
	/// </summary>
	public class LabelAlphaCompare : IComparer
	{
		public int Compare(object x, object y)
		{
			// Compares label texts without regard to case; both arguments must be Labels or the
			// casts throw.
			return new CaseInsensitiveComparer().Compare(((Label)x).Text, ((Label)y).Text);
		}
	}

}
