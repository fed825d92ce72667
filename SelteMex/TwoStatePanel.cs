/*
 * Panel that switches between two heights, minHeight when contracted and maxHeight when expanded,
 * and holds one client panel for content. The client panel keeps maxHeight, so contracting only
 * clips what is shown and leaves its layout alone; isExpanded records which height was set last.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace SelteMex
{
	/// <summary>
	/// Summary description for TwoStatePanel.
	/// </summary>
	public class TwoStatePanel : System.Windows.Forms.Panel
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		//-----
		public bool IsExpanded
		{
			get{return isExpanded;}
		}

		public Panel ClientPanel
		{
			get{return clientPanel;}
		}
		//-----

		protected int minHeight = 32;
		/// <summary>
		/// Defaults for the height pair; the constructor overwrites both.
		/// </summary>
		protected int maxHeight = 96;
		protected Panel clientPanel = null;
		protected bool isExpanded = false;

		public TwoStatePanel(int minHeight,int maxHeight,int width)
		{
			InitializeComponent();
			this.minHeight = minHeight;
			this.maxHeight = maxHeight;
			// Starts contracted, so IsExpanded stays false until Expand is called.
			this.Height = minHeight;
			this.Width = width;

			clientPanel = new Panel();
			clientPanel.Location = new Point(0,0);
			clientPanel.Size = this.Size;
			// The client panel takes the full expanded height while the outer panel is at
			// minHeight; anchoring to left, top and right makes it follow width changes only.
			clientPanel.Height = maxHeight;
			clientPanel.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
			this.SuspendLayout();
			this.Controls.Add(clientPanel);

			this.ResumeLayout(false);
		}

		public virtual void Expand()
		{
			this.Height = maxHeight;
			isExpanded = true;
		}
		//------------------------
		private void InitializeComponent()
		{

		}
		//------------------------

		public virtual void Contract()
		{
			this.Height = minHeight;
			isExpanded = false;
		}
	}
}
