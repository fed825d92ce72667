/*
 * Shows a borderless progress dialog while a library is filled from the player's files, driven
 * entirely by controller events. After construction, InitControl must be called: it stores the
 * data manager and controller, subscribes four controller events, localizes the texts, reflows the
 * bulleted explanation labels with breakLines, and redraws the panel outline to the resized panel.
 * The handlers run in order: the begin handler sets the progress range and a first time estimate
 * and shows the form. Count updates refresh the bar, the status line and the estimate. Finishing
 * hides the form, and completion shows a summary box.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;

namespace SelteMex
{
    /// <summary>
    /// Dialog that appears to indicate that a library is being created.
    /// 
    /// Listens for events from the Controller, and updates it's UI accordingly.
    /// </summary>
    public class LibraryCreationDialog : BorderlessForm
    {
        System.ComponentModel.IContainer components = null;
        #region Class Variables

        /// <summary>
        /// Set only by InitControl, and every controller handler below reads it without a null
        /// check, so InitControl must run before the controller raises any event.
        /// </summary>
        private DataManager myDataMan = null;
        private SelteMexController myController = null;

        #endregion

        private SelteMex.SelteMexTitleBar TitleBar;
        private System.Windows.Forms.Label gettingTracksLabel;
        private System.Windows.Forms.ProgressBar progressBar1;
        private System.Windows.Forms.Label estTimeLabel;
        private System.Windows.Forms.Label estTimeValueLabel;

        /// <summary>
        /// Tracks per hour used only for the first estimate, before any real rate is known; it
        /// becomes 1000 tracks per minute in the begin handler.
        /// </summary>
        int ratePerHour = 60000; //based on guesses. It is a conservative estimate.
        double ratePerMinute = 0;

        /// <summary>
        /// Start time is taken once, when population begins, and every later estimate measures
        /// elapsed time from it.
        /// </summary>
        long startTimeInMillSecs = 0;
        long currentTimeInMillSecs = 0;
        /// <summary>
        /// Carried between count updates, because CalcTimeRemaining may only adjust the previous
        /// value rather than recompute it.
        /// </summary>
        int minutesRemaining = 0;
        /// <summary>
        /// Client track count at the start, subtracted later so the measured rate counts only
        /// tracks synced during this run.
        /// </summary>
        int initialTrackCount = 0;
        private System.Windows.Forms.Label otherFeatureLabel;
        private System.Windows.Forms.Label status2Label;
        private System.Windows.Forms.Label ExplanationLabel;
        private System.Windows.Forms.Panel frontPanel;
        private TightLabel2 ExplanationLabel3;
        private TightLabel2 ExplanationLabel4;
        private TightLabel2 ExplanationLabel5;
        private TightLabel2 ExplanationLabel2;
        private TightLabel2 ExplanationLabel6;
        private Label bulletLabel6;
        private Label bulletLabel5;
        private Label bulletLabel4;
        private Label bulletLabel3;

        /// <summary>
        /// Constructor
        /// </summary>
        public LibraryCreationDialog()
            : base()
        {
            InitializeComponent();
            // Draws a first outline at the designer size; InitControl draws it again after it
            // changes the panel height.
            this.frontPanel.BackgroundImage = CreateBackground(frontPanel.Width, frontPanel.Height, 7);
        }

        /// <summary>
        /// Returns a new width-by-height bitmap that is transparent except for a 2-pixel white
        /// outline. The outline path is sized from frontPanel's current size, not from the
        /// arguments, so both calls here pass the panel's own size.
        /// </summary>
        public Bitmap CreateBackground(int width, int height, int cornerDiameter)
        {
            Bitmap image = new Bitmap(width, height);
            using (Graphics g = Graphics.FromImage(image))
            {
                // Alpha 0 makes this fill fully transparent, so only the outline drawn next is
                // visible over the form.
                using (SolidBrush background = new SolidBrush(Color.FromArgb(0, Color.Red)))
                {
                    g.FillRectangle(background, 0, 0, width, height);   //fills image with solid color--RED
                }
                using (Pen myPen = new Pen(Color.FromArgb(255, 255, 255, 255), 2))
                {
                    // The path is inset by 1 pixel on each side, so the 2-pixel pen, centred on
                    // the path, stays inside the bitmap.
                    using (System.Drawing.Drawing2D.GraphicsPath path = CreatePath(1, 1,
                        this.frontPanel.Width - 2, this.frontPanel.Height - 2, cornerDiameter))
                    {
                        g.DrawPath(myPen, path);
                    }
                }
            }

            return image;
        }


        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Init controls based on resources loaded from Data
        /// </summary>
        /// <param name="data"></param>
        /// <param name="controller"></param>
        public void InitControl(DataManager data, SelteMexController controller)
        {
            // Each call adds another subscription to every event, so calling this twice would run
            // each handler twice per event.
            myDataMan = data;
            myController = controller;

            myController.BeginningToPopulateLibrary += new BeginningToPopulateLibrary(myController_BeginningToPopulateLibrary);
            myController.LibraryPopulationCountUpdated += new LibraryPopulationCountUpdated(myController_LibraryPopulationCountUpdated);
            myController.FinishedPopulatingLibrary += new FinishedPopulatingLibrary(myController_FinishedPopulatingLibrary);
            myController.LibraryBuildCompleted += new LibraryBuildCompleted(myController_LibraryBuildCompleted);


            // With null data, only the icon, the closing handler, SetupForm and the background
            // run, and the labels keep their designer placeholder texts.
            if (data != null)
            {
                this.Text = data.ResManager.GetString("LibraryCreationDialogTitle", data.CurrentCulture);
                this.TitleBar.TitleText = this.Text;
                gettingTracksLabel.Text = data.ResManager.GetString("LibraryCreationDialogMessage", data.CurrentCulture);
                status2Label.Text = "";

                ArrayList explanationLines = new ArrayList();
                string explanation = string.Empty;
                int height1 = this.Height;
                int height2 = this.frontPanel.Height;
                int explanationWidth = ExplanationLabel2.Width;
                // Running vertical offset: the sum of all height changes of the explanation labels
                // processed so far.
                int extraHeight = 0;

                ExplanationLabel.Text = data.ResManager.GetString("LibraryCreationDialogExplanation_Line1", data.CurrentCulture);

                //Explanation2
                explanation = data.ResManager.GetString("LibraryCreationDialogExplanation_Line2", data.CurrentCulture);
                // Each explanation label is laid out for two 14-pixel lines. One wrapped line
                // shrinks it by 14, and each line beyond two grows it by 14; for example, four
                // lines add 28.
                explanationLines = breakLines(this, explanationWidth, explanation, this.ExplanationLabel2.Font);
                if (explanationLines.Count < 2)
                {
                    ExplanationLabel2.Height -= 14;
                    extraHeight -= 14;
                }
                else if (explanationLines.Count > 2)
                {
                    ExplanationLabel2.Height += (explanationLines.Count - 2) * 14;
                    extraHeight += (explanationLines.Count - 2) * 14;
                }

                // Lines are joined with CRLF and no trailing break. Wrapped lines keep the
                // trailing space that breakLines leaves on them.
                ExplanationLabel2.Text = "";
                for (int i = 0; i < explanationLines.Count; i++)
                {
                    this.ExplanationLabel2.Text += (string)explanationLines[i];
                    if (i < explanationLines.Count - 1)
                        this.ExplanationLabel2.Text += "\r\n";
                }
                // The next label and its bullet move by the total offset so far, not by this
                // label's change alone. For example, if label 2 grows by 14 and label 3 shrinks by
                // 14, label 3 moves down 14 and label 4 does not move.
                this.ExplanationLabel3.Top += extraHeight;
                this.bulletLabel3.Top += extraHeight;

                //Explanation3
                explanation = data.ResManager.GetString("LibraryCreationDialogExplanation_Line3", data.CurrentCulture);
                explanationLines.Clear();
                // breakLines returns a new list, so the Clear above only empties the list already
                // used for the previous label.
                explanationLines = breakLines(this, explanationWidth, explanation, this.ExplanationLabel3.Font);
                if (explanationLines.Count < 2)
                {
                    ExplanationLabel3.Height -= 14;
                    extraHeight -= 14;
                }
                else if (explanationLines.Count > 2)
                {
                    ExplanationLabel3.Height += (explanationLines.Count - 2) * 14;
                    extraHeight += (explanationLines.Count - 2) * 14;
                }
                ExplanationLabel3.Text = "";
                for (int i = 0; i < explanationLines.Count; i++)
                {
                    this.ExplanationLabel3.Text += (string)explanationLines[i];
                    if (i < explanationLines.Count - 1)
                        this.ExplanationLabel3.Text += "\r\n";
                }
                this.ExplanationLabel4.Top += extraHeight;
                this.bulletLabel4.Top += extraHeight;

                //Explanation4
                explanation = data.ResManager.GetString("LibraryCreationDialogExplanation_Line4", data.CurrentCulture);
                explanationLines.Clear();
                explanationLines = breakLines(this, explanationWidth, explanation, this.ExplanationLabel4.Font);
                if (explanationLines.Count < 2)
                {
                    ExplanationLabel4.Height -= 14;
                    extraHeight -= 14;
                }
                else if (explanationLines.Count > 2)
                {
                    ExplanationLabel4.Height += (explanationLines.Count - 2) * 14;
                    extraHeight += (explanationLines.Count - 2) * 14;
                }
                ExplanationLabel4.Text = "";
                for (int i = 0; i < explanationLines.Count; i++)
                {
                    this.ExplanationLabel4.Text += (string)explanationLines[i];
                    if (i < explanationLines.Count - 1)
                        this.ExplanationLabel4.Text += "\r\n";
                }
                this.ExplanationLabel5.Top += extraHeight;
                this.bulletLabel5.Top += extraHeight;

                //Explanation5
                explanation = data.ResManager.GetString("LibraryCreationDialogExplanation_Line5", data.CurrentCulture);
                explanationLines.Clear();
                explanationLines = breakLines(this, explanationWidth, explanation, this.ExplanationLabel5.Font);
                if (explanationLines.Count < 2)
                {
                    ExplanationLabel5.Height -= 14;
                    extraHeight -= 14;
                }
                else if (explanationLines.Count > 2)
                {
                    ExplanationLabel5.Height += (explanationLines.Count - 2) * 14;
                    extraHeight += (explanationLines.Count - 2) * 14;
                }
                ExplanationLabel5.Text = "";
                for (int i = 0; i < explanationLines.Count; i++)
                {
                    this.ExplanationLabel5.Text += (string)explanationLines[i];
                    if (i < explanationLines.Count - 1)
                        this.ExplanationLabel5.Text += "\r\n";
                }
                this.ExplanationLabel6.Top += extraHeight;
                this.bulletLabel6.Top += extraHeight;

                //Explanation6
                explanation = data.ResManager.GetString("LibraryCreationDialogExplanation_Line6", data.CurrentCulture);
                explanationLines.Clear();
                explanationLines = breakLines(this, explanationWidth, explanation, this.ExplanationLabel6.Font);
                if (explanationLines.Count < 2)
                {
                    ExplanationLabel6.Height -= 14;
                    extraHeight -= 14;
                }
                else if (explanationLines.Count > 2)
                {
                    ExplanationLabel6.Height += (explanationLines.Count - 2) * 14;
                    extraHeight += (explanationLines.Count - 2) * 14;
                }
                ExplanationLabel6.Text = "";
                for (int i = 0; i < explanationLines.Count; i++)
                {
                    this.ExplanationLabel6.Text += (string)explanationLines[i];
                    if (i < explanationLines.Count - 1)
                        this.ExplanationLabel6.Text += "\r\n";
                }

                // Applied once, after all five labels, so the panel and the form grow or shrink by
                // the combined change.
                this.frontPanel.Height += extraHeight;
                this.Height += extraHeight;

                extraHeight = 0;
                // Builds a status line in the same word order the count handler writes, using
                // four-digit counts, and measures it in a 10-pixel explanation font. If it wraps,
                // the status label gets a second 14-pixel row.
                explanation = "2000 " + myDataMan.ResManager.GetString("Of", myDataMan.CurrentCulture) + " 5000 " + myDataMan.ResManager.GetString("Tracks_Synchronized2", myDataMan.CurrentCulture) + " 1997 " + myDataMan.ResManager.GetString("Tracks_Recognized", myDataMan.CurrentCulture);
                explanationLines = breakLines(this, explanationWidth, explanation, this.ExplanationLabel2.Font);
                if (explanationLines.Count > 1)
                {
                    this.status2Label.Height += 14;
                    extraHeight += 14;
                }
                status2Label.Text = "";
                // The panel is moved down instead of resized, because the extra row belongs to the
                // status label that sits above it.
                this.frontPanel.Top += extraHeight;
                this.Height += extraHeight;

                otherFeatureLabel.Text = data.ResManager.GetString("Other_Features_OK", data.CurrentCulture);
            }
            //get the icon from the resource
            System.Reflection.Assembly _assembly = System.Reflection.Assembly.GetExecutingAssembly();
            // The icon is read from a resource embedded in the running assembly, by its manifest
            // name.
            this.Icon = new Icon(_assembly.GetManifestResourceStream("SelteMex.UI_Layer.img.application_icon.ico"));

            //Add in some event handlers
            this.Closing += new CancelEventHandler(LibraryCreationDialog_Closing);
            SetupForm();

            // Redrawn because the panel height may have changed above, and an outline at the old
            // size would no longer fit the panel.
            this.frontPanel.BackgroundImage = CreateBackground(frontPanel.Width, frontPanel.Height, 7);
        }

        /// <summary>
        /// Places every control at fixed pixel positions. The explanation labels start at 30-pixel
        /// steps from top 62, and InitControl later shifts them by its computed offsets.
        /// </summary>
        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(LibraryCreationDialog));
            this.gettingTracksLabel = new System.Windows.Forms.Label();
            this.TitleBar = new SelteMex.SelteMexTitleBar();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.estTimeLabel = new System.Windows.Forms.Label();
            this.estTimeValueLabel = new System.Windows.Forms.Label();
            this.otherFeatureLabel = new System.Windows.Forms.Label();
            this.status2Label = new System.Windows.Forms.Label();
            this.frontPanel = new System.Windows.Forms.Panel();
            this.ExplanationLabel6 = new SelteMex.TightLabel2();
            this.bulletLabel6 = new System.Windows.Forms.Label();
            this.ExplanationLabel2 = new SelteMex.TightLabel2();
            this.ExplanationLabel5 = new SelteMex.TightLabel2();
            this.bulletLabel5 = new System.Windows.Forms.Label();
            this.ExplanationLabel4 = new SelteMex.TightLabel2();
            this.bulletLabel4 = new System.Windows.Forms.Label();
            this.ExplanationLabel3 = new SelteMex.TightLabel2();
            this.bulletLabel3 = new System.Windows.Forms.Label();
            this.ExplanationLabel = new System.Windows.Forms.Label();
            this.frontPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // gettingTracksLabel
            // 
            this.gettingTracksLabel.BackColor = System.Drawing.Color.Transparent;
            this.gettingTracksLabel.Location = new System.Drawing.Point(6, 27);
            this.gettingTracksLabel.Name = "gettingTracksLabel";
            this.gettingTracksLabel.Size = new System.Drawing.Size(353, 20);
            this.gettingTracksLabel.TabIndex = 0;
            this.gettingTracksLabel.Text = "STATUS";
            // 
            // TitleBar
            // 
            this.TitleBar.BackColor = System.Drawing.Color.Transparent;
            this.TitleBar.Dock = System.Windows.Forms.DockStyle.Top;
            this.TitleBar.Location = new System.Drawing.Point(0, 0);
            this.TitleBar.Name = "TitleBar";
            this.TitleBar.ShowClose = true;
            this.TitleBar.ShowMinimize = true;
            this.TitleBar.Size = new System.Drawing.Size(380, 22);
            this.TitleBar.TabIndex = 3;
            this.TitleBar.TitleText = null;
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new System.Drawing.Point(31, 61);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(300, 17);
            this.progressBar1.TabIndex = 6;
            // 
            // estTimeLabel
            // 
            this.estTimeLabel.BackColor = System.Drawing.Color.Transparent;
            this.estTimeLabel.Location = new System.Drawing.Point(32, 79);
            this.estTimeLabel.Name = "estTimeLabel";
            this.estTimeLabel.Size = new System.Drawing.Size(173, 20);
            this.estTimeLabel.TabIndex = 7;
            this.estTimeLabel.Text = "ESTIMATED TIME REMAINING: ";
            // 
            // estTimeValueLabel
            // 
            this.estTimeValueLabel.BackColor = System.Drawing.Color.Transparent;
            this.estTimeValueLabel.Location = new System.Drawing.Point(175, 79);
            this.estTimeValueLabel.Name = "estTimeValueLabel";
            this.estTimeValueLabel.Size = new System.Drawing.Size(191, 20);
            this.estTimeValueLabel.TabIndex = 8;
            // 
            // otherFeatureLabel
            // 
            this.otherFeatureLabel.BackColor = System.Drawing.Color.Transparent;
            this.otherFeatureLabel.Location = new System.Drawing.Point(6, 42);
            this.otherFeatureLabel.Name = "otherFeatureLabel";
            this.otherFeatureLabel.Size = new System.Drawing.Size(369, 20);
            this.otherFeatureLabel.TabIndex = 9;
            this.otherFeatureLabel.Text = "OTHER FEATURES CAN BE USED";
            // 
            // status2Label
            // 
            this.status2Label.BackColor = System.Drawing.Color.Transparent;
            this.status2Label.Location = new System.Drawing.Point(32, 95);
            this.status2Label.Name = "status2Label";
            this.status2Label.Size = new System.Drawing.Size(340, 23);
            this.status2Label.TabIndex = 10;
            this.status2Label.Text = "STATS";
            // 
            // frontPanel
            // 
            this.frontPanel.BackColor = System.Drawing.Color.Transparent;
            this.frontPanel.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("frontPanel.BackgroundImage")));
            this.frontPanel.Controls.Add(this.ExplanationLabel6);
            this.frontPanel.Controls.Add(this.bulletLabel6);
            this.frontPanel.Controls.Add(this.ExplanationLabel2);
            this.frontPanel.Controls.Add(this.ExplanationLabel5);
            this.frontPanel.Controls.Add(this.bulletLabel5);
            this.frontPanel.Controls.Add(this.ExplanationLabel4);
            this.frontPanel.Controls.Add(this.bulletLabel4);
            this.frontPanel.Controls.Add(this.ExplanationLabel3);
            this.frontPanel.Controls.Add(this.bulletLabel3);
            this.frontPanel.Controls.Add(this.ExplanationLabel);
            this.frontPanel.ForeColor = System.Drawing.Color.Black;
            this.frontPanel.Location = new System.Drawing.Point(15, 118);
            this.frontPanel.Name = "frontPanel";
            this.frontPanel.Size = new System.Drawing.Size(353, 185);
            this.frontPanel.TabIndex = 11;
            // 
            // ExplanationLabel6
            // 
            this.ExplanationLabel6.BackColor = System.Drawing.Color.Transparent;
            this.ExplanationLabel6.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.ExplanationLabel6.ForeColor = System.Drawing.Color.Black;
            this.ExplanationLabel6.Location = new System.Drawing.Point(28, 152);
            this.ExplanationLabel6.Name = "ExplanationLabel6";
            this.ExplanationLabel6.Size = new System.Drawing.Size(314, 27);
            this.ExplanationLabel6.TabIndex = 16;
            this.ExplanationLabel6.Text = "EXPLANATION6";
            // 
            // bulletLabel6
            // 
            this.bulletLabel6.Font = new System.Drawing.Font("Wingdings", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(2)));
            this.bulletLabel6.Location = new System.Drawing.Point(10, 152);
            this.bulletLabel6.Name = "bulletLabel6";
            this.bulletLabel6.Size = new System.Drawing.Size(11, 12);
            this.bulletLabel6.TabIndex = 15;
            this.bulletLabel6.Text = "l";
            this.bulletLabel6.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // ExplanationLabel2
            // 
            this.ExplanationLabel2.BackColor = System.Drawing.Color.Transparent;
            this.ExplanationLabel2.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.ExplanationLabel2.ForeColor = System.Drawing.Color.Black;
            this.ExplanationLabel2.Location = new System.Drawing.Point(8, 29);
            this.ExplanationLabel2.Name = "ExplanationLabel2";
            this.ExplanationLabel2.Size = new System.Drawing.Size(321, 28);
            this.ExplanationLabel2.TabIndex = 14;
            this.ExplanationLabel2.Text = "EXPLANATION2";
            // 
            // ExplanationLabel5
            // 
            this.ExplanationLabel5.BackColor = System.Drawing.Color.Transparent;
            this.ExplanationLabel5.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.ExplanationLabel5.ForeColor = System.Drawing.Color.Black;
            this.ExplanationLabel5.Location = new System.Drawing.Point(28, 122);
            this.ExplanationLabel5.Name = "ExplanationLabel5";
            this.ExplanationLabel5.Size = new System.Drawing.Size(314, 27);
            this.ExplanationLabel5.TabIndex = 13;
            this.ExplanationLabel5.Text = "EXPLANATION5";
            // 
            // bulletLabel5
            // 
            this.bulletLabel5.Font = new System.Drawing.Font("Wingdings", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(2)));
            this.bulletLabel5.Location = new System.Drawing.Point(10, 122);
            this.bulletLabel5.Name = "bulletLabel5";
            this.bulletLabel5.Size = new System.Drawing.Size(11, 12);
            this.bulletLabel5.TabIndex = 12;
            this.bulletLabel5.Text = "l";
            this.bulletLabel5.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // ExplanationLabel4
            // 
            this.ExplanationLabel4.BackColor = System.Drawing.Color.Transparent;
            this.ExplanationLabel4.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.ExplanationLabel4.ForeColor = System.Drawing.Color.Black;
            this.ExplanationLabel4.Location = new System.Drawing.Point(28, 92);
            this.ExplanationLabel4.Name = "ExplanationLabel4";
            this.ExplanationLabel4.Size = new System.Drawing.Size(314, 27);
            this.ExplanationLabel4.TabIndex = 11;
            this.ExplanationLabel4.Text = "EXPLANATION4";
            // 
            // bulletLabel4
            // 
            this.bulletLabel4.Font = new System.Drawing.Font("Wingdings", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(2)));
            this.bulletLabel4.Location = new System.Drawing.Point(10, 92);
            this.bulletLabel4.Name = "bulletLabel4";
            this.bulletLabel4.Size = new System.Drawing.Size(11, 12);
            this.bulletLabel4.TabIndex = 10;
            this.bulletLabel4.Text = "l";
            this.bulletLabel4.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // ExplanationLabel3
            // 
            this.ExplanationLabel3.BackColor = System.Drawing.Color.Transparent;
            this.ExplanationLabel3.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.ExplanationLabel3.ForeColor = System.Drawing.Color.Black;
            this.ExplanationLabel3.Location = new System.Drawing.Point(28, 62);
            this.ExplanationLabel3.Name = "ExplanationLabel3";
            this.ExplanationLabel3.Size = new System.Drawing.Size(314, 27);
            this.ExplanationLabel3.TabIndex = 9;
            this.ExplanationLabel3.Text = "EXPLANATION3";
            // 
            // bulletLabel3
            // 
            this.bulletLabel3.Font = new System.Drawing.Font("Wingdings", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(2)));
            this.bulletLabel3.Location = new System.Drawing.Point(10, 62);
            this.bulletLabel3.Name = "bulletLabel3";
            this.bulletLabel3.Size = new System.Drawing.Size(11, 12);
            this.bulletLabel3.TabIndex = 8;
            this.bulletLabel3.Text = "l";
            this.bulletLabel3.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // ExplanationLabel
            // 
            this.ExplanationLabel.BackColor = System.Drawing.Color.Transparent;
            this.ExplanationLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.ExplanationLabel.ForeColor = System.Drawing.Color.Black;
            this.ExplanationLabel.Location = new System.Drawing.Point(8, 8);
            this.ExplanationLabel.Name = "ExplanationLabel";
            this.ExplanationLabel.Size = new System.Drawing.Size(321, 25);
            this.ExplanationLabel.TabIndex = 6;
            this.ExplanationLabel.Text = "EXPLANATION1";
            // 
            // LibraryCreationDialog
            // 
            this.AutoScale = false;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(380, 311);
            this.Controls.Add(this.frontPanel);
            this.Controls.Add(this.status2Label);
            this.Controls.Add(this.otherFeatureLabel);
            this.Controls.Add(this.estTimeValueLabel);
            this.Controls.Add(this.estTimeLabel);
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.TitleBar);
            this.Controls.Add(this.gettingTracksLabel);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.Name = "LibraryCreationDialog";
            this.frontPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }


        #region Thread-related Event handlers

        private void myController_BeginningToPopulateLibrary()
        {
            // Set before Show at the end of this handler, so the placement applies when the form
            // appears.
            this.StartPosition = FormStartPosition.CenterScreen;
            this.progressBar1.Minimum = 0;
            // The progress range is the player's file count, and the bar value is the client's
            // track count.
            this.progressBar1.Maximum = myDataMan.PlayerLibraryFileCount;

            startTimeInMillSecs = WelriRia.MSUtility.GetMilliseconds(DateTime.Now);
            // Both timestamps start equal, so the first CalcTimeRemaining below sees zero elapsed
            // time.
            currentTimeInMillSecs = startTimeInMillSecs;

            this.initialTrackCount = myDataMan.ClientLibraryTrackCount;
            int numTracksLeftToProcess = (myDataMan.PlayerLibraryFileCount - this.initialTrackCount);
            this.ratePerMinute = this.ratePerHour / 60.0;
            // Tracks left divided by 1000 per minute, truncated. For example, 5000 files with 2000
            // already present gives 3000 / 1000 = 3 minutes. If the client already has more tracks
            // than the player, the result is negative until CalcTimeRemaining raises it to 1.
            this.minutesRemaining = (int)((double)numTracksLeftToProcess / ratePerMinute);
            // Called directly so the bar, the status line and the estimate are filled before the
            // form is shown.
            this.myController_LibraryPopulationCountUpdated();

            this.Show();
        }

        private void myController_LibraryPopulationCountUpdated()
        {
            // Clamped to Maximum because ProgressBar.Value throws when set above Maximum, which
            // happens whenever the client holds more tracks than the player reports.
            this.progressBar1.Value = Math.Min(myDataMan.ClientLibraryTrackCount, this.progressBar1.Maximum);
            string player;
            // With no player and no files, the total is shown as the localized unavailable text
            // and no estimate is computed, so the time labels keep whatever they last showed.
            if (!myDataMan.PlayerAvailable && myDataMan.PlayerLibraryFileCount == 0)
            {
                player = myDataMan.ResManager.GetString("Unavailable", myDataMan.CurrentCulture);
                this.status2Label.Text = (myDataMan.ClientLibraryTrackCount.ToString() + " " + myDataMan.ResManager.GetString("Of", myDataMan.CurrentCulture) + " " + player + " " + myDataMan.ResManager.GetString("Tracks_Synchronized2", myDataMan.CurrentCulture) + " " + myDataMan.ClientLibraryRecognizedTrackCount.ToString() + " " + myDataMan.ResManager.GetString("Tracks_Recognized", myDataMan.CurrentCulture));
            }
            else
            {
                this.status2Label.Text = (myDataMan.ClientLibraryTrackCount.ToString() + " " + myDataMan.ResManager.GetString("Of", myDataMan.CurrentCulture) + " " + myDataMan.PlayerLibraryFileCount.ToString() + " " + myDataMan.ResManager.GetString("Tracks_Synchronized2", myDataMan.CurrentCulture) + " " + myDataMan.ClientLibraryRecognizedTrackCount.ToString() + " " + myDataMan.ResManager.GetString("Tracks_Recognized", myDataMan.CurrentCulture));
                CalcTimeRemaining();
            }
        }

        private void CalcTimeRemaining()
        {
            currentTimeInMillSecs = WelriRia.MSUtility.GetMilliseconds(DateTime.Now);
            // Elapsed time since population began, not since the previous update.
            long diffInMillSecs = currentTimeInMillSecs - startTimeInMillSecs;
            double diffInSecs = diffInMillSecs / 1000.0;
            double diffInMin = diffInSecs / 60.0;
            
            // Within the first 30 seconds, (int)diffInMin is 0, so the start estimate is kept and
            // only raised to at least 1 minute.
            if (diffInSecs < 30) //assume the original estimate!
            {
                // Applied on each update: the stored value is lowered by the whole minutes elapsed
                // since the start, never below 1.
                this.minutesRemaining -= (int)diffInMin;
                if (this.minutesRemaining < 1)
                    this.minutesRemaining = 1;
            }
            else //based on the actual time it took to create the library, calculate the time remaining.
            {
                int numTracksSynced = myDataMan.ClientLibraryTrackCount - this.initialTrackCount;
                if (numTracksSynced > 0)
                {
                    // Measured minutes per newly synced track, projected over the tracks still
                    // missing and rounded up. For example, 1.5 minutes for 300 tracks is 0.005 per
                    // track; 2700 left gives 13.5, which rounds up to 14.
                    double timePerCount = (double)diffInMin / (double)numTracksSynced;
                    int numTracksLeftToSync = myDataMan.PlayerLibraryFileCount - myDataMan.ClientLibraryTrackCount;
                    this.minutesRemaining = (int)Math.Ceiling((double)numTracksLeftToSync * (double)timePerCount);
                }
                else //use the estimate so far...
                {
                    // No progress has been measured yet, so there is no rate to project, and the
                    // previous estimate is lowered the same way as in the first 30 seconds.
                    this.minutesRemaining -= (int)diffInMin;
                    if (this.minutesRemaining < 1)
                        this.minutesRemaining = 1;
                }
            }

            // Split for display. For example, 125 minutes shows as 2 hours 5 minutes, and below 60
            // the hours part is left out.
            int numHours = (int)(this.minutesRemaining / 60);
            int numMinutes = this.minutesRemaining % 60;
            this.estTimeLabel.Text = myDataMan.ResManager.GetString("Estimated_Time_Remaining", myDataMan.CurrentCulture);
            this.estTimeValueLabel.Text = "";
            if (numHours > 0)
                this.estTimeValueLabel.Text += (numHours.ToString() + " " + myDataMan.ResManager.GetString("Hours", myDataMan.CurrentCulture) + " ");
            this.estTimeValueLabel.Text += (numMinutes.ToString() + " " + myDataMan.ResManager.GetString("Minutes", myDataMan.CurrentCulture));

        }

        private void myController_FinishedPopulatingLibrary()
        {
            // Hidden rather than closed, so the same instance can be shown again by the next begin
            // event.
            this.Hide();
        }

        private void myController_LibraryBuildCompleted()
        {
            // When the player is unavailable and reported no files, the unavailable text appears
            // in parentheses where the library total would be.
            string player = "";
            if (!myDataMan.PlayerAvailable && myDataMan.PlayerLibraryFileCount == 0)
            {
                player = myDataMan.ResManager.GetString("Unavailable", myDataMan.CurrentCulture);
                borderlessMessageBox.Show(myDataMan, myDataMan.ResManager.GetString("Library_Complete", myDataMan.CurrentCulture) + "\n" + myDataMan.ResManager.GetString("Tracks_In_Library", myDataMan.CurrentCulture) + " (" + player + ")" + "\n" + myDataMan.ResManager.GetString("Tracks_Synchronized", myDataMan.CurrentCulture) + " " + myDataMan.ClientLibraryTrackCount.ToString() + "\n" + myDataMan.ResManager.GetString("Tracks_Recognized2", myDataMan.CurrentCulture) + " " + myDataMan.ClientLibraryRecognizedTrackCount.ToString(), myDataMan.ResManager.GetString("Library_Complete_Title", myDataMan.CurrentCulture));
            }
            else
            {
                borderlessMessageBox.Show(myDataMan, myDataMan.ResManager.GetString("Library_Complete", myDataMan.CurrentCulture) + "\n" + myDataMan.ResManager.GetString("Tracks_In_Library", myDataMan.CurrentCulture) + " " + myDataMan.PlayerLibraryFileCount.ToString() + "\n" + myDataMan.ResManager.GetString("Tracks_Synchronized", myDataMan.CurrentCulture) + " " + myDataMan.ClientLibraryTrackCount.ToString() + "\n" + myDataMan.ResManager.GetString("Tracks_Recognized2", myDataMan.CurrentCulture) + " " + myDataMan.ClientLibraryRecognizedTrackCount.ToString(), myDataMan.ResManager.GetString("Library_Complete_Title", myDataMan.CurrentCulture));
            }
        }

        #endregion

        #region Form Event handlers

        private void LibraryCreationDialog_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Set for every close request, whatever the answer, so only Hide ever removes the
            // dialog from view. With no controller, the close button does nothing.
            e.Cancel = true; //don't close the form.

            if (myController != null)
            {
                string message = myDataMan.ResManager.GetString("Cancel_LibBuild_Prompt", myDataMan.CurrentCulture);
                // The second button is the default, so pressing Enter keeps the build running.
                System.Windows.Forms.DialogResult dr = borderlessMessageBox.Show(myDataMan, message, this.Text,
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
                if (dr == System.Windows.Forms.DialogResult.Yes)
                {
                    // The build is stopped before the state is set to cancelled, and the dialog is
                    // hidden only after both calls.
                    this.myController.StopLibraryBuild();
                    this.myController.SetLibraryState(LibraryState.CANCELLED);
                    this.Hide();
                }
            }
        }

        #endregion

        #region Line Breaker Method

        /// <summary>
        /// Common method for breaking a string into lines that will fit on the specified form, at the specified font
        /// </summary>
        /// <param name="containerForm">The form that you want to fit the string in</param>
        /// <param name="maxWidth">The width of the client area of the form, factoring in whatever left and right margins you want to apply</param>
        /// <param name="stringToBreak">the string you wish to break</param>
        /// <param name="font">The Font for the string</param>
        /// <returns>An array of strings that can each fit onto the form at the specified font</returns>
        public static ArrayList breakLines(Form containerForm, int maxWidth, string stringToBreak, Font font)
        {
            // Margin in pixels taken off maxWidth in both width checks.
            int extraSpace = 10;
            // Reading Handle creates the form's window if it doesn't exist yet, so this works
            // before the form is shown.
            Graphics g = Graphics.FromHwnd(containerForm.Handle);
            ArrayList results = new ArrayList();

            //first check to see if the string will fit in it's entirety
            SizeF stringSize = g.MeasureString(stringToBreak, font);
            // Text that fits is returned as a single element. An empty string measures 0 wide, so
            // the result is never an empty list while maxWidth is at least 10.
            if (stringSize.Width <= (maxWidth - extraSpace))
            {
                results.Add(stringToBreak);
                g.Dispose();
                return results;
            }

            char[] splitC = { ' ' };
            // The text is split on single spaces only, so repeated spaces give empty words. A word
            // wider than the limit is never split and gets a line of its own.
            string[] stringWords = stringToBreak.Split(splitC);  //break string up into individual words

            StringBuilder line = new StringBuilder();
            for (int i = 0; i < stringWords.Length; i++)
            {
                stringSize = g.MeasureString(line.ToString() + stringWords[i], font);
                // The whole-string check above accepts a width equal to the limit, but this check
                // breaks at equal width. If the first word alone reaches the limit, an empty line
                // is added before it.
                if (stringSize.Width >= (maxWidth - extraSpace))
                {
                    results.Add(line.ToString()); //we found another line. add it to our results

                    //start a new line
                    line.Length = 0; //reset
                    line.Append(stringWords[i]);
                    // A space follows every word except the last, so each wrapped line ends with a
                    // space and the next measurement includes it.
                    if (i < (stringWords.Length - 1))
                        line.Append(' ');
                }
                else
                {
                    line.Append(stringWords[i]);
                    if (i < (stringWords.Length - 1))
                        line.Append(' ');
                }
            }

            // Adds the words left after the loop; without this step, the last line would be lost.
            if (line.Length > 0)
                results.Add(line.ToString());

            g.Dispose();
            return results;
        }

        #endregion

    }
}
