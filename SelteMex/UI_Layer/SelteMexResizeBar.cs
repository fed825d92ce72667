/*
 * Builds a grip strip for resizing: three 1 px rules at y 4, 7 and 10 across its width, with a
 * vertical-resize cursor over the strip. Side panels at both edges show a horizontal-resize
 * cursor, and a 10x10 square at the bottom corner of each shows a diagonal cursor. A press on the
 * strip caches the containing form, marks vertical resizing and records the press point; release
 * clears both resize flags.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace SelteMex.UI_Layer
{
	/// <summary>
	/// Summary description for SelteMexResizeBar.
	/// </summary>
	public class SelteMexResizeBar : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.Panel leftPanel;
		/// <summary>
		/// The right panel starts at x 289 = 304 - 15 and is anchored Right, so it follows the
		/// right edge.
		/// </summary>
		private System.Windows.Forms.Panel rightPanel;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private HorizontalRule horizontalRule = null;
		private HorizontalRule horizontalRule2 = null;
		private HorizontalRule horizontalRule3 = null;
		private System.Windows.Forms.Form containerForm = null;
		protected bool resizingX = false;
		protected bool resizingY = false;
		protected int xStartResizing = 0;
		protected int yStartResizing = 0;
		private System.Windows.Forms.Panel rightCornerPanel;
		private System.Windows.Forms.Panel leftCornerPanel;

		public SelteMexResizeBar()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			
			// The rules are added after the designer code, outside the designer region.
			this.SuspendLayout();
			//
			// horizontalRule
			//
			horizontalRule = new HorizontalRule();
			// Reads the width at construction time, 304 from InitializeComponent.
			horizontalRule.Width = this.Width;
			horizontalRule.Height = 1;
			horizontalRule.Location = new Point(0,4);
			horizontalRule.Inset = 4;
			this.Controls.Add(horizontalRule);
			//
			// horizontalRule2
			//
			horizontalRule2 = new HorizontalRule();
			horizontalRule2.Width = this.Width;
			horizontalRule2.Height = 1;
			horizontalRule2.Location = new Point(0,7);
			horizontalRule2.Inset = 4;
			this.Controls.Add(horizontalRule2);
			//
			// horizontalRule3
			//
			horizontalRule3 = new HorizontalRule();
			horizontalRule3.Width = this.Width;
			horizontalRule3.Height = 1;
			horizontalRule3.Location = new Point(0,10);
			// Unlike the two rules above, this one has Inset 0.
			horizontalRule3.Inset = 0;
			this.Controls.Add(horizontalRule3);
			this.ResumeLayout(false);
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only managed components are released, and only on an explicit Dispose.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.leftPanel = new System.Windows.Forms.Panel();
			this.rightPanel = new System.Windows.Forms.Panel();
			this.rightCornerPanel = new System.Windows.Forms.Panel();
			this.leftCornerPanel = new System.Windows.Forms.Panel();
			this.leftPanel.SuspendLayout();
			this.rightPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// leftPanel
			// 
			this.leftPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left)));
			this.leftPanel.Controls.Add(this.leftCornerPanel);
			this.leftPanel.Cursor = System.Windows.Forms.Cursors.SizeWE;
			this.leftPanel.Location = new System.Drawing.Point(0, 0);
			this.leftPanel.Name = "leftPanel";
			this.leftPanel.Size = new System.Drawing.Size(15, 24);
			this.leftPanel.TabIndex = 0;
			// 
			// rightPanel
			// 
			this.rightPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.rightPanel.Controls.Add(this.rightCornerPanel);
			this.rightPanel.Cursor = System.Windows.Forms.Cursors.SizeWE;
			this.rightPanel.Location = new System.Drawing.Point(289, 0);
			this.rightPanel.Name = "rightPanel";
			this.rightPanel.Size = new System.Drawing.Size(15, 24);
			this.rightPanel.TabIndex = 1;
			// 
			// rightCornerPanel
			// 
			this.rightCornerPanel.Anchor = (System.Windows.Forms.AnchorStyles.Right | System.Windows.Forms.AnchorStyles.Bottom);
			this.rightCornerPanel.Cursor = System.Windows.Forms.Cursors.SizeNWSE;
			this.rightCornerPanel.Location = new System.Drawing.Point(5, 14);
			this.rightCornerPanel.Name = "rightCornerPanel";
			this.rightCornerPanel.Size = new System.Drawing.Size(10, 10);
			this.rightCornerPanel.TabIndex = 0;
			// 
			// leftCornerPanel
			// 
			this.leftCornerPanel.Anchor = (System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Bottom);
			this.leftCornerPanel.Cursor = System.Windows.Forms.Cursors.SizeNESW;
			this.leftCornerPanel.Location = new System.Drawing.Point(0, 14);
			this.leftCornerPanel.Name = "leftCornerPanel";
			this.leftCornerPanel.Size = new System.Drawing.Size(10, 10);
			this.leftCornerPanel.TabIndex = 0;
			// 
			// SelteMexResizeBar
			// 
			this.Controls.Add(this.rightPanel);
			this.Controls.Add(this.leftPanel);
			this.Cursor = System.Windows.Forms.Cursors.SizeNS;
			this.Name = "SelteMexResizeBar";
			this.Size = new System.Drawing.Size(304, 24);
			this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.SelteMexResizeBar_MouseUp);
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.SelteMexResizeBar_MouseMove);
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.SelteMexResizeBar_MouseDown);
			this.leftPanel.ResumeLayout(false);
			this.rightPanel.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void SelteMexResizeBar_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (containerForm == null)
			{
				// Looked up on the first press and then reused.
				containerForm = this.FindForm();
			}
			resizingY = true;
			// The coordinates are relative to this control.
			this.xStartResizing = e.X;
			this.yStartResizing = e.Y;
		}

		private void SelteMexResizeBar_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Release ends resizing in both directions.
			resizingX = false;
			resizingY = false;
		}

		private void SelteMexResizeBar_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
		}
	}

	
}
