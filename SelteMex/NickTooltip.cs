/*
 * Implements a small borderless, always-on-top popup that shows a picture and three labels for a
 * nick, and appears only after a hover delay. Show starts a timer, and each tick adds the timer's
 * interval to timePassed. Once the delay is reached, the form is made visible and the timer stops.
 * Mouse enter, mouse leave and deactivation all call StopShow, which hides the form and resets the
 * counter so the next Show counts from zero.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SelteMex
{
    public class NickTooltip : BorderlessForm
    {
        private int mouseX = 0;
        private int mouseY = 0;
        private int enterCount = 0;
        public Panel nickPanel;
        public Label countryLabel;
        public Label nameLabel;
        public Label lastActivityLabel;
        public EventHandler NickTooltipHideEvent;
        public PictureBox nickPic;

        /// <summary>
        /// Milliseconds to wait before appearing, compared against timePassed in timer1_Tick.
        /// </summary>
        protected int delay = 400;
        protected int showTime = 800;
        protected int timePassed = 0;
        /// <summary>
        /// Becomes true once the popup is visible, which keeps the tick from showing it again until
        /// StopShow clears it.
        /// </summary>
        protected bool showingPic = false;

        private System.Windows.Forms.Timer timer1;
        private System.ComponentModel.IContainer components;

        public NickTooltip()
        {
            InitializeComponent();
            SetupForm();
            // Detaches handler_MouseDown, handler_MouseUp and handler_MouseMove from this form's
            // mouse events, so those handlers don't act on the tooltip.
            this.MouseDown -= new System.Windows.Forms.MouseEventHandler(this.handler_MouseDown);
            this.MouseUp -= new System.Windows.Forms.MouseEventHandler(this.handler_MouseUp);
            this.MouseMove -= new System.Windows.Forms.MouseEventHandler(this.handler_MouseMove);
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(NickTooltip));
            this.nickPanel = new System.Windows.Forms.Panel();
            this.lastActivityLabel = new System.Windows.Forms.Label();
            this.countryLabel = new System.Windows.Forms.Label();
            this.nameLabel = new System.Windows.Forms.Label();
            this.nickPic = new System.Windows.Forms.PictureBox();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.nickPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // nickPanel
            // 
            this.nickPanel.BackColor = System.Drawing.Color.White;
            this.nickPanel.Controls.Add(this.lastActivityLabel);
            this.nickPanel.Controls.Add(this.countryLabel);
            this.nickPanel.Controls.Add(this.nameLabel);
            this.nickPanel.Location = new System.Drawing.Point(54, 8);
            this.nickPanel.Name = "nickPanel";
            this.nickPanel.Size = new System.Drawing.Size(204, 44);
            this.nickPanel.TabIndex = 5;
            // 
            // lastActivityLabel
            // 
            this.lastActivityLabel.BackColor = System.Drawing.Color.Transparent;
            this.lastActivityLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lastActivityLabel.Location = new System.Drawing.Point(4, 30);
            this.lastActivityLabel.Name = "lastActivityLabel";
            this.lastActivityLabel.Size = new System.Drawing.Size(200, 12);
            this.lastActivityLabel.TabIndex = 2;
            this.lastActivityLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // countryLabel
            // 
            this.countryLabel.BackColor = System.Drawing.Color.Transparent;
            this.countryLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.countryLabel.Location = new System.Drawing.Point(4, 16);
            this.countryLabel.Name = "countryLabel";
            this.countryLabel.Size = new System.Drawing.Size(166, 12);
            this.countryLabel.TabIndex = 1;
            this.countryLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // nameLabel
            // 
            this.nameLabel.BackColor = System.Drawing.Color.Transparent;
            this.nameLabel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.nameLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.nameLabel.Location = new System.Drawing.Point(4, 2);
            this.nameLabel.Name = "nameLabel";
            this.nameLabel.Size = new System.Drawing.Size(166, 12);
            this.nameLabel.TabIndex = 0;
            this.nameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.nameLabel.Click += new System.EventHandler(this.nameLabel_Click);
            // 
            // nickPic
            // 
            this.nickPic.BackColor = System.Drawing.Color.Transparent;
            this.nickPic.Image = ((System.Drawing.Image)(resources.GetObject("nickPic.Image")));
            this.nickPic.Location = new System.Drawing.Point(8, 8);
            this.nickPic.Name = "nickPic";
            this.nickPic.Size = new System.Drawing.Size(44, 44);
            this.nickPic.TabIndex = 4;
            this.nickPic.TabStop = false;
            // 
            // timer1
            // 
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // NickTooltip
            // 
            this.AutoScale = false;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(264, 60);
            this.Controls.Add(this.nickPanel);
            this.Controls.Add(this.nickPic);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.Name = "NickTooltip";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "NickTooltip";
            this.TopMost = true;
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.NickTooltip_MouseMove);
            this.MouseEnter += new System.EventHandler(this.NickTooltip_MouseEnter);
            this.MouseLeave += new System.EventHandler(this.NickTooltip_MouseLeave);
            this.Deactivate += new System.EventHandler(this.NickTooltip_Deactivate);
            this.nickPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Only starts the timer and records the timing values; the form becomes visible later, in
        /// timer1_Tick.
        /// </summary>
        public void Show(int delay, int showTime)
        {
            timer1.Enabled = true;
            this.delay = delay;
            this.showTime = showTime;
        }

        public void StopShow()
        {
            timer1.Enabled = false;
            timePassed = 0;
            this.Visible = false;
            this.Enabled = false;
            showingPic = false;
        }

        private void NickTooltip_MouseLeave(object sender, EventArgs e)
        {
            this.StopShow();
        }

        private void NickTooltip_MouseEnter(object sender, EventArgs e)
        {
            this.StopShow();
        }

        private void nickPanel_Paint(object sender, PaintEventArgs e)
        {
            using (System.Drawing.Drawing2D.LinearGradientBrush brush = new System.Drawing.Drawing2D.LinearGradientBrush(nickPanel.ClientRectangle, System.Drawing.Color.CadetBlue, System.Drawing.Color.Wheat, 35))
            {
                e.Graphics.FillRectangle(brush, 0, 0, nickPanel.ClientRectangle.Width, nickPanel.ClientRectangle.Height);
            }
        }

        private void NickTooltip_MouseMove(object sender, MouseEventArgs e)
        {
            mouseX = e.X;
            mouseY = e.Y;
        }

        private void nameLabel_Click(object sender, EventArgs e)
        {
            try
            {
                // Tag holds the string passed to Process.Start. A null or empty Tag does nothing,
                // and any exception from the launch is caught and ignored.
                if (nameLabel.Tag != null && nameLabel.Tag.ToString() != string.Empty)
                {
                    System.Diagnostics.Process.Start((string)nameLabel.Tag);
                }
            }
            catch { }
        }

        private void NickTooltip_Deactivate(object sender, EventArgs e)
        {
            this.StopShow();
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            // The interval is never assigned in this class, so it keeps the Windows Forms default
            // of 100 ms. With a delay of 400, the popup appears on the fourth tick, when
            // timePassed goes 100, 200, 300, 400.
            timePassed += timer1.Interval;
            if (!showingPic && timePassed >= delay)
            {
                // Visible and Enabled are set together, and StopShow clears both, so the form
                // stays hidden and disabled between shows.
                this.Visible = true;
                this.Enabled = true;
                timePassed = 0;
                showingPic = true;
                timer1.Enabled = false;
            }
        }
    }
}
