/*
 * Hosts a shrinkPanel inside this panel with a vertical scroll bar, animates the inner panel's
 * height toward a target, and scrolls by moving the inner panel upward. Expand and minimize events
 * from the inner panel set targetHeight and start a 5 ms timer. Each tick, run on the UI thread,
 * steps the height by 10 pixels; once the height is within 10 pixels of the target it snaps to the
 * target and recomputes the scroll range through SetUpScroll. Scroll events, whether they come
 * from the bar or are built in code, place the inner panel at minus the scroll value and raise
 * ScrollBarChanged.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Timers;
using System.Threading;
using System.Diagnostics;
using WelriRia;

namespace SelteMex
{
	/// <summary>
	/// Summary description for SrollingShrinkPanel.
	/// </summary>
	public partial class ScrollingShrinkPanel : Panel
	{
		private shrinkPanel shrinkPanel1;
		private static object resizeLockObj = new object();
		private VScrollBar vScrollBar1;
		private int lastScrollPosition = 0;

		/// <summary>
		/// Backing delegate for ScrollPanelMaxSizeChanged. It is raised on every timer step and
		/// once when the panel is minimized.
		/// </summary>
		event EventHandler ScrolPanelMaxSizeChanged;
		public event EventHandler ScrollPanelMaxSizeChanged
		{
			add
			{
				ScrolPanelMaxSizeChanged += value;
			}
			remove
			{
				ScrolPanelMaxSizeChanged -= value;
			}
		}

		public VScrollBar VScrollBar
		{
			get { return vScrollBar1; }
		}

		/// <summary>
		/// A System.Timers timer fires Elapsed on a worker thread, so growTimer_Tick has to marshal
		/// its work to the control's thread.
		/// </summary>
		private System.Timers.Timer growTimer;
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Height the inner panel is animated toward: MaxHeight when expanding, MinHeight when
		/// minimizing.
		/// </summary>
		private int targetHeight;
		private Rectangle visibleRectangle;
		private bool listeningToTimer = false;

		event ScrollEventHandler scrollBarChanged;
		public event ScrollEventHandler ScrollBarChanged
		{
			add
			{
				scrollBarChanged += value;
			}
			remove
			{
				scrollBarChanged -= value;
			}
		}

		private delegate void doGrowTimerTasksDelegate(object sender, EventArgs e);

		public shrinkPanel ShrinkPanel
		{
			get
			{
				return shrinkPanel1;
			}
		}

		/// <summary>
		/// Extra pixels the outer panel may exceed the inner panel by during resize. It stays 0 in
		/// this class, so the outer panel is clamped to exactly the inner panel's height.
		/// </summary>
		int fudge = 0;

		public ScrollingShrinkPanel()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			
			growTimer = new System.Timers.Timer(5);
			growTimer.Interval = 5;
			growTimer.Elapsed +=new ElapsedEventHandler(growTimer_Tick);
			growTimer.Enabled = false;
			vScrollBar1.Location = new Point(shrinkPanel1.Right, 0);
			if(!this.DesignMode)
			{
				SetUpScroll();
				Debug.Listeners.Add(new TextWriterTraceListener(Console.Out));
				Debug.AutoFlush = true;
			}
		}

		public int TargetHeight
		{
			get { return targetHeight; }
			set { targetHeight = value; }
		}

		public int scrollValue
		{
			get{return vScrollBar1.Value;}
		}

		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows-Generated Code
		/// <summary>
		/// Required method for Designer support; do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.shrinkPanel1 = new SelteMex.shrinkPanel();
			this.vScrollBar1 = new System.Windows.Forms.VScrollBar();
			this.SuspendLayout();
			// 
			// shrinkPanel1
			// 
			this.shrinkPanel1.BackColor = System.Drawing.Color.Gainsboro;
			this.shrinkPanel1.BasePanelColor = System.Drawing.Color.Silver;
			this.shrinkPanel1.EvenRowBGColor = System.Drawing.Color.AliceBlue;
			this.shrinkPanel1.Line1Height = 16;
			this.shrinkPanel1.Location = new System.Drawing.Point(498, 0);
			this.shrinkPanel1.MinHeight = 18;
			this.shrinkPanel1.Name = "shrinkPanel1";
			this.shrinkPanel1.NameFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.shrinkPanel1.NoContactsMessage = "";
			this.shrinkPanel1.OddRowBGColor = System.Drawing.Color.White;
			this.shrinkPanel1.ShowAddButton = true;
			this.shrinkPanel1.Size = new System.Drawing.Size(284, 18);
			this.shrinkPanel1.TabIndex = 2;
			this.shrinkPanel1.Title = "Contacts";
			this.shrinkPanel1.TrackColor = System.Drawing.Color.Blue;
			this.shrinkPanel1.TrackFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.shrinkPanel1.AddNodeEvent += new System.EventHandler(this.shrinkPanel1_AddNodeEvent);
			this.shrinkPanel1.ExpandEvent += new System.EventHandler(this.shrinkPanel1_ExpandEvent);
			this.shrinkPanel1.MinimizeEvent += new System.EventHandler(this.shrinkPanel1_MinimizeEvent);
			// 
			// vScrollBar1
			// 
			this.vScrollBar1.Dock = System.Windows.Forms.DockStyle.Right;
			this.vScrollBar1.Enabled = false;
			this.vScrollBar1.LargeChange = 16;
			this.vScrollBar1.Location = new System.Drawing.Point(284, 0);
			this.vScrollBar1.Name = "vScrollBar1";
			this.vScrollBar1.Size = new System.Drawing.Size(16, 100);
			this.vScrollBar1.SmallChange = 16;
			this.vScrollBar1.TabIndex = 1;
			this.vScrollBar1.Scroll += new System.Windows.Forms.ScrollEventHandler(this.vScrollBar1_Scroll);
			// 
			// ScrollingShrinkPanel
			// 
			this.Controls.Add(this.shrinkPanel1);
			this.Controls.Add(this.vScrollBar1);
			this.Size = new System.Drawing.Size(302, 100);
			this.Resize += new System.EventHandler(this.ScrollingShrinkPanel_Resize);
			this.ResumeLayout(false);

		}
		#endregion

		private void shrinkPanel1_AddNodeEvent(object sender, EventArgs e)
		{
		}

		private void shrinkPanel1_ExpandEvent(object sender, EventArgs e)
		{
			// The bar is left as it is here; doGrowTimerTasks enables it once the animation ends
			// taller than the view.
			targetHeight = shrinkPanel1.MaxHeight;
				growTimer.Enabled = true;
		}

		private void shrinkPanel1_MinimizeEvent(object sender, EventArgs e)
		{
			targetHeight = shrinkPanel1.MinHeight;
			growTimer.Enabled = true;
			vScrollBar1.Enabled = false;
			if(ScrolPanelMaxSizeChanged != null)
			{
				ScrolPanelMaxSizeChanged(sender, e);
			}
		}

		private void shrinkPanel1_ShrinkChangeCoListenerToContact(object sender, 
			CommunityContactEventArgs  e)
		{
		}

		private void shrinkPanel1_ShrinkDeleteContactEvent(object sender, 
			MSUser user)
		{
		}

		private void SetUpScroll()
		{
			vScrollBar1.Minimum = 0;
			// The last Value the bar can reach is Maximum - LargeChange + 1, which works out to
			// inner height minus outer height. Example: inner 300, outer 100, line height under
			// 100: LargeChange 100, Maximum 299, so the top scroll value is 200.
			vScrollBar1.Maximum = shrinkPanel1.Height - 1;
			vScrollBar1.LargeChange = Math.Max(this.Height,
				shrinkPanel1.OtherLineHeight);
			vScrollBar1.SmallChange = shrinkPanel1.OtherLineHeight;
			vScrollBar1.Maximum = shrinkPanel1.Height - this.Height +
				vScrollBar1.LargeChange - 1;
			
			ScrollEventArgs e = null;
			// If the content fits in the view, scroll back to the top.
			if(this.Height >= shrinkPanel1.Height)
			{
				e = new 
					ScrollEventArgs(ScrollEventType.First ,0);
				vScrollBar1_Scroll(this, e);
			}
			else if(vScrollBar1.Value >= shrinkPanel1.Height - this.Height)
			{
				// If the current value is past the new end, as happens after the view grows, clamp
				// it to the last valid offset. Otherwise the current value is reapplied so the
				// inner panel's position matches the bar.
				int newValue = shrinkPanel1.Height - this.Height;
				e = new 
					ScrollEventArgs(ScrollEventType.ThumbPosition, 
					newValue);
				vScrollBar1_Scroll(this, e);
			}
			else
			{
				e = new 
					ScrollEventArgs(ScrollEventType.ThumbPosition, 
					vScrollBar1.Value);
				vScrollBar1_Scroll(this, e);
			}
		}

		/// <summary>
		/// Moves the shrink panel up by the scroll offset. SetUpScroll also calls this with made-up
		/// arguments, so the bar is set to the new value too when its range holds it (a panel
		/// shorter than the view can leave Maximum below 0).
		/// </summary>
		private void vScrollBar1_Scroll(object sender, ScrollEventArgs e)
		{
			shrinkPanel1.Location = new Point(0, -e.NewValue);
			if(vScrollBar1.Value != e.NewValue && e.NewValue >= vScrollBar1.Minimum && e.NewValue <= vScrollBar1.Maximum)
			{
				vScrollBar1.Value = e.NewValue;
			}
			lastScrollPosition = e.NewValue;
			// Listeners also receive the events built in code by SetUpScroll and doGrowTimerTasks,
			// not only user scrolls.
			if(scrollBarChanged != null)
			{
				scrollBarChanged(this, e);
			}
		}

		/// <summary>
		/// Each call adds one more handler; TurnOffResizeEvent removes one.
		/// </summary>
		public void TurnOnResizeEvent()
		{
			this.Resize += 
				new EventHandler(ScrollingShrinkPanel_Resize);
		}
		public void TurnOffResizeEvent()
		{
			this.Resize -= 
				new EventHandler(ScrollingShrinkPanel_Resize);
		}
		private void doGrowTimerTasks(object sender, EventArgs e)
		{
			// Example: height 18, target 60 goes 28, 38, 48, 58; the gap is then 2, so the height
			// snaps to 60 and the timer stops.
			if(targetHeight > shrinkPanel1.Height)
			{
				shrinkPanel1.Height += 10;
			}
			else if(shrinkPanel1.Height > targetHeight)
			{
				shrinkPanel1.Height -= 10;
			}
			
			if(Math.Abs(targetHeight - shrinkPanel1.Height) < 10)
			{
				shrinkPanel1.Height = targetHeight;
				growTimer.Enabled = false;
				// After the snap, a taller inner panel enables the bar, an equal height disables
				// it, and a taller view is shrunk to fit and then scrolled to the top.
				if(shrinkPanel1.Height > this.Height)
				{
					vScrollBar1.Enabled = true;
					SetUpScroll();
				}
	
				if(this.Height == shrinkPanel1.Height)
				{
					vScrollBar1.Enabled = false;
					SetUpScroll();
				}

				if(this.Height > shrinkPanel1.Height)
				{
					this.Height = shrinkPanel1.Height;
				}

				if(this.Height == shrinkPanel1.Height)
				{
					ScrollEventArgs eventArgs = 
						new ScrollEventArgs(ScrollEventType.ThumbPosition, 0);
					vScrollBar1_Scroll(this, eventArgs);
				}
			}
			if(ScrolPanelMaxSizeChanged != null)
			{
				ScrolPanelMaxSizeChanged(sender, e);
			}
		}

		private void growTimer_Tick(object sender, ElapsedEventArgs e)
		{
			// BeginInvoke queues the step on the control's thread without blocking the timer
			// thread.
			if (this.InvokeRequired)
			{
				doGrowTimerTasksDelegate SetControlValueCallback = 
					new doGrowTimerTasksDelegate(doGrowTimerTasks);
				this.BeginInvoke(SetControlValueCallback, 
					new object[] { sender, new EventArgs() });
			}
			else
			{
				doGrowTimerTasks(sender, new EventArgs());
			}
		}

		private void ScrollingShrinkPanel_Resize(object sender, EventArgs e)
		{
			try
			{
				// Setting this.Height below raises Resize again on the same thread. Monitor is
				// reentrant, so the nested call gets through and takes the equal-height branch.
				Monitor.Enter(resizeLockObj);
				if(this.Height >= shrinkPanel1.Height)
				{
					if(this.Height > shrinkPanel1.Height + fudge)
					{
						this.Height = shrinkPanel1.Height + fudge;
					}
					vScrollBar1.Enabled = false;
					SetUpScroll();
				}
				else
				{
					vScrollBar1.Enabled = true;
					SetUpScroll();
				}
			}
			catch{}
			finally
			{
				Monitor.Exit(resizeLockObj);
			}
		}
	}
}
