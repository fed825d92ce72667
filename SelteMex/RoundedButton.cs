/*
 * Draws a Button with rounded corners whose fill, border and text colour follow a private visual
 * state. The mouse, visibility and enabled-change handlers set buttonState. They choose the
 * default-button variants when the containing form's AcceptButton is this button. OnPaint rebuilds
 * the rounded outline and assigns it as the control's Region, which clips the corners. It then
 * fills the outline by state, draws a border along a slightly smaller outline, and centres the
 * text.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace SelteMex
{
	public class RoundedButton : Button
	{
		/// <summary>
		/// The states the handlers switch between; OnPaint maps each one to a fill brush and a
		/// border pen.
		/// </summary>
		enum ButtonState
		{
			normal,
			normalFocus,
			normalPressed,
			hover,
			theDefault,
			defaultFocus,
			defaultPressed,
			disabled
		}
		
		/// <summary>
		/// Outline of the whole control; RefreshPath disposes it and replaces it with one sized to
		/// the current Width and Height.
		/// </summary>
		GraphicsPath path;
		ButtonState buttonState = ButtonState.normal;

		public RoundedButton()
		{
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.RoundedRectButton_MouseDown);
			this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.RoundedRectButton_MouseUp);
			this.MouseEnter += new System.EventHandler(this.RoundedRectButton_MouseEnter);
			this.MouseLeave += new System.EventHandler(this.RoundedRectButton_MouseLeave);
			this.VisibleChanged += new System.EventHandler(this.RoundedRectButton_VisibleChanged);
			this.EnabledChanged += new System.EventHandler(this.RoundedButton_EnabledChanged);

			path = new System.Drawing.Drawing2D.GraphicsPath();
			buttonState = ButtonState.normal;
		}
			
		private void RefreshPath()
		{
			path.Dispose();
			// A corner diameter of 3 gives small corners; the Region built from this path clips
			// both painting and mouse hits to the rounded shape.
			path = CreatePath(0, 0, this.Width, this.Height, 3);
			this.Region = new Region(path);
		}

		/// <summary>
		/// Traces a closed rounded rectangle clockwise from the top-left, with an arc at each
		/// corner joined by straight edges. cDiameter / 2 is integer division, so with 3 the edges
		/// start 1 pixel in from each corner. For width 75 and height 23, the right-hand arcs sit
		/// at x 71 (75 - 3 - 1) and the bottom arcs at y 19.
		/// </summary>
		public GraphicsPath CreatePath(int left, int top, int width, int height, int cDiameter)
		{
			GraphicsPath path = new GraphicsPath();
			path.AddArc(left, top, cDiameter, cDiameter, 180, 90); // ARC 0
			path.AddLine(left + cDiameter / 2, top, left + width - cDiameter / 2, top); // HORIZONTAL TOP
			path.AddArc(left + width - cDiameter - 1, top, cDiameter, cDiameter, 270, 90); // ARC 1
			path.AddLine(left + width, top + cDiameter / 2, left + width, top + height - cDiameter / 2); // VERITCAL RIGHT
			path.AddArc(left + width - cDiameter - 1, top + height - cDiameter - 1, cDiameter, cDiameter, 0, 90); // ARC 2
			path.AddLine(left + width - cDiameter / 2, top + height, left + cDiameter / 2, top + height); // HORIZONTAL BOTTON
			path.AddArc(left, top + height - cDiameter - 1, cDiameter, cDiameter, 90, 90); // ARC 4
			path.AddLine(left, top + height - cDiameter / 2, left, top + cDiameter / 2); // VERTICAL LEFT
			path.CloseFigure();
			return path;
		}
		
		#region Overrides
			
		/// <summary>
		/// A new size needs a new outline and Region, followed by a full repaint.
		/// </summary>
		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			RefreshPath();
			this.Invalidate();
		}
		
		protected override void OnPaint(PaintEventArgs pe)
		{
			// The path is also rebuilt on every paint, so the Region always matches the current
			// size. base.OnPaint is not called, so the standard Button face is not drawn and
			// everything below is the whole look.
			RefreshPath();

			// A vertical gradient from white at the top to light gray at the bottom, used by most
			// states.
			LinearGradientBrush normalBrush = new LinearGradientBrush(new Point(0, 0), new Point(0, Height), Color.White, Color.FromArgb(220,220,220));
			
			SolidBrush pressedBrush = new SolidBrush(Color.LightGray);
			pe.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
			
			SolidBrush normalFocusBrush = new SolidBrush(Color.FromArgb(250,250,250));
			
			Pen borderPen = null;
	
			// Each branch fills the outline and picks a border. The pressed states use a flat gray
			// fill, the default button a 2-pixel blue border, hover a 2-pixel dark golden border,
			// and disabled a gray one.
			switch(buttonState)
			{
				case ButtonState.normal:
					pe.Graphics.FillPath(normalBrush, path);
					borderPen = new Pen(Color.FromArgb(30, 30, 30), 1);
					break;
				case ButtonState.normalPressed:
				case ButtonState.defaultPressed:
					pe.Graphics.FillPath(pressedBrush, path);
	
					borderPen = new Pen(Color.FromArgb(30, 30, 30), 1);
					break;
				case ButtonState.defaultFocus:
					pe.Graphics.FillPath(normalBrush, path);
					borderPen = new Pen(Color.FromArgb(30, 30, 30), 1);
					break;
				case ButtonState.theDefault:
					pe.Graphics.FillPath(normalBrush, path);
	
					borderPen = new Pen(Color.FromArgb(75, 120, 199), 2);
					break;
				case ButtonState.hover:
					pe.Graphics.FillPath(normalBrush, path);
					borderPen = new Pen(Color.DarkGoldenrod, 2);
					break;
				case ButtonState.normalFocus:
					pe.Graphics.FillPath(normalFocusBrush, path);
	
					borderPen = new Pen(Color.FromArgb(30, 30, 30), 1);
					break;
				case ButtonState.disabled:
					pe.Graphics.FillPath(normalBrush, path);
					borderPen = new Pen(Color.Gray, 1);
					break;
				default:
					pe.Graphics.FillPath(normalBrush, path);
	
					borderPen = new Pen(Color.FromArgb(30, 30, 30), 1);
					break;
			}
			
			// The border follows a second outline, one pixel narrower and two pixels shorter than
			// the filled one.
			GraphicsPath path2 = CreatePath(0, 0, Width-1, Height - 2, 3);
			pe.Graphics.DrawPath(borderPen, path2);
	
			if (Text != "")
			{
				SizeF sizef = pe.Graphics.MeasureString(Text, Font);
				// Text is centred vertically by hand. For a client height of 23 and a measured
				// text height of 13.4, the rounded-up 14 gives a top of (23 - 14) / 2 = 4 and a
				// box 13 pixels high; StringFormat centres the text horizontally.
				Rectangle rect = new Rectangle(ClientRectangle.Left, ClientRectangle.Top + (ClientRectangle.Height-(int)Math.Ceiling(sizef.Height))/2, ClientRectangle.Width, (int)sizef.Height);
				SolidBrush textBrush = null;
				// Disabled buttons draw their text in gray instead of ForeColor.
				if (this.Enabled == true)
					textBrush = new SolidBrush(ForeColor);
				else
					textBrush = new SolidBrush(Color.Gray);
	
				StringFormat format = new StringFormat();
				format.Alignment= StringAlignment.Center;
				
				pe.Graphics.DrawString(Text, Font, textBrush, rect, format);
				textBrush.Dispose();
			}
			
			// All brushes and the pen are created on every paint and disposed here, whichever
			// branch ran.
			pressedBrush.Dispose();
			normalFocusBrush.Dispose();
			normalBrush.Dispose();
			borderPen.Dispose();
		}
		#endregion
		
#region EventHandlers
		/// <summary>
		/// Pressing sets a pressed state, using the default variant when this button is the form's
		/// AcceptButton.
		/// </summary>
		void RoundedRectButton_MouseDown(object sender, MouseEventArgs e)
		{
			buttonState = ButtonState.normalPressed;
			
			if (this.FindForm() != null)
			{
				Form form = this.FindForm();
				if (form.AcceptButton == this)
				{
					buttonState = ButtonState.defaultPressed;
				}
			}
			
		}
		/// <summary>
		/// Releasing returns to normal, or to the default state for the form's AcceptButton, and
		/// then repaints.
		/// </summary>
		void RoundedRectButton_MouseUp(object sender, MouseEventArgs e)
		{
			buttonState = ButtonState.normal;

			if (this.FindForm() != null)
			{
				Form form = this.FindForm();
				if (form.AcceptButton == this)
				{
					buttonState = ButtonState.theDefault;
				}
			}
			
			Invalidate();
		}
		void RoundedRectButton_MouseEnter(object sender, EventArgs e)
		{
			buttonState = ButtonState.hover;
			Invalidate();
		}
		void RoundedRectButton_MouseLeave(object sender, EventArgs e)
		{
			buttonState = ButtonState.normal;
			if (this.FindForm() != null)
			{
				Form form = this.FindForm();
				if (form.AcceptButton == this)
				{
					buttonState = ButtonState.theDefault;
				}
			}
			Invalidate();
		}
		/// <summary>
		/// Recomputes the resting state on show or hide. A disabled button ends as disabled even
		/// when it is the AcceptButton, because that check runs last.
		/// </summary>
		void RoundedRectButton_VisibleChanged(object sender, EventArgs e)
		{
			buttonState = ButtonState.normal;
			
			if (this.FindForm() != null)
			{
				Form form = this.FindForm();
				if (form.AcceptButton == this)
				{
					buttonState = ButtonState.theDefault;
				}
			}

			if (this.Enabled == false)
			{
				buttonState = ButtonState.disabled;
			}

			Invalidate();
		}
		
		/// <summary>
		/// Reacts only to becoming disabled, setting the disabled state and repainting.
		/// </summary>
		void RoundedButton_EnabledChanged(object sender, EventArgs e)
		{
			if (this.Enabled == false)
			{
				buttonState = ButtonState.disabled;
				Invalidate();
			}
		}
		#endregion
	}
}
