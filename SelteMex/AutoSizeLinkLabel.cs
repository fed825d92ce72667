/*
 * Provides a self-sizing label that behaves as a hyperlink once a non-empty Url is set. Hovering
 * swaps in the rollover colour and a hand cursor, and leaving restores both. A click opens the Url
 * through MSUtility.LaunchUrl unless a right-button press has set ignoreClick.
 */
using System;
using WelriRia;
using System.Windows.Forms;
using System.Drawing;

namespace SelteMex
{
    public class AutoSizeLinkLabel : Label
    {
        private string url = string.Empty;
        private bool ignoreClick = false;
        private Color defaultColor = Color.Black;
        private Color rolloverColor = Color.Black;

        public AutoSizeLinkLabel()
        {
            this.AutoSize = true;
            this.defaultColor = Color.Black;
            this.rolloverColor = Color.Blue;
            this.MouseEnter += new EventHandler(AutoSizeLinkLabel_MouseEnter);
            this.MouseLeave += new EventHandler(AutoSizeLinkLabel_MouseLeave);
            this.MouseDown += new MouseEventHandler(AutoSizeLinkLabel_MouseDown);
            this.MouseUp += new MouseEventHandler(AutoSizeLinkLabel_MouseUp);
            this.Click += new EventHandler(AutoSizeLinkLabel_Click);
        }

        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                // Ampersands are doubled so the label shows them literally instead of treating
                // them as mnemonic prefixes, for example "A&B" is stored as "A&&B" and displayed
                // as A&B.
                base.Text = value.Replace("&","&&");
            }
        }

        void AutoSizeLinkLabel_MouseEnter(object sender, EventArgs e)
        {
            if (url != null && !url.Equals(string.Empty))
            {
                // The current ForeColor is captured on every enter so MouseLeave can put back
                // whatever colour was set from outside.
                this.defaultColor = this.ForeColor;
                this.ForeColor = this.rolloverColor;
                this.Cursor = Cursors.Hand;
            }
        }

        void AutoSizeLinkLabel_MouseLeave(object sender, EventArgs e)
        {
            // Restores colour and cursor even when no Url is set, in which case defaultColor still
            // holds the Black set in the constructor.
            this.ForeColor = this.defaultColor;
            this.Cursor = Cursors.Default;
        }

        void AutoSizeLinkLabel_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                // The flag stays set until MouseUp clears it, so a Click raised while it is set
                // launches nothing.
                this.ignoreClick = true;
            }         
        }

        void AutoSizeLinkLabel_MouseUp(object sender, MouseEventArgs e)
        {
            this.ignoreClick = false;
        }

        void AutoSizeLinkLabel_Click(object sender, EventArgs e)
        {
            if (!this.ignoreClick && url != null && !url.Equals(string.Empty))
            {
                MSUtility.LaunchUrl(url);
            }
            
        }

        /// <summary>
        /// Write-only; a null or empty value disables rollover and clicking.
        /// </summary>
        public string Url
        {
            set
            {
                this.url = value;
            }
        }

        private Color RooloverColor
        {
            set
            {
                this.rolloverColor = value;
            }
        }

    }
}
