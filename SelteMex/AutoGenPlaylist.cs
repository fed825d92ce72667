/*
 * A dialog that asks for a playlist count and a tracks-per-playlist count, then has the controller
 * build track lists and turns each one into a playlist. The OK handler checks both fields, sends
 * the request with a callback, and locks the form behind a wait message. When the controller calls
 * back, each returned track list becomes a named playlist, stopping at the first failure. On
 * success the user is told and the dialog closes; otherwise every input is re-enabled for another
 * try.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using System.Collections;

namespace SelteMex
{
    public class AutoGenPlaylist : BorderlessForm
	{
        private SelteMexTitleBar TitleBar;
        private Label PlistNumLbl;
        private Label TrackNumLbl;
        private NumericTextBox PlistNumTxt;
        private NumericTextBox TrackNumTxt;
        private Button CancelBtn;
        private Button OkBtn;
        private Label WaitLbl;

        private DataManager myDataMan = null;
        private SelteMexController myController = null;

        public AutoGenPlaylist(DataManager data, SelteMexController controller)
        {
            // Must run first, since the localisation lines below write to the controls it creates.
            InitializeComponent();

            myDataMan = data;
            myController = controller;

            // With no DataManager the designer's placeholder captions stay on the controls.
            if (data != null)
            {
                this.Text = data.ResManager.GetString("Auto_Gen_Plists", data.CurrentCulture);
                TitleBar.TitleText = this.Text;
                PlistNumLbl.Text = data.ResManager.GetString("Auto_Gen_Plist_Num", data.CurrentCulture);
                TrackNumLbl.Text = data.ResManager.GetString("Auto_Gen_Track_Num", data.CurrentCulture);
                CancelBtn.Text = data.ResManager.GetString("Cancel", data.CurrentCulture);
                OkBtn.Text = data.ResManager.GetString("PlayerPrompt_OK", data.CurrentCulture);
                WaitLbl.Text = data.ResManager.GetString("Auto_Gen_Wait_Message", data.CurrentCulture);
            }

            this.Icon = new Icon(Assembly.GetExecutingAssembly().GetManifestResourceStream("SelteMex.UI_Layer.img.application_icon.ico"));

            SetupForm();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.TitleBar = new SelteMex.SelteMexTitleBar();
            this.PlistNumLbl = new System.Windows.Forms.Label();
            this.TrackNumLbl = new System.Windows.Forms.Label();
            this.PlistNumTxt = new NumericTextBox();
            this.TrackNumTxt = new NumericTextBox();
            this.CancelBtn = new System.Windows.Forms.Button();
            this.OkBtn = new System.Windows.Forms.Button();
            this.WaitLbl = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // TitleBar
            // 
            this.TitleBar.BackColor = System.Drawing.Color.Transparent;
            this.TitleBar.Dock = System.Windows.Forms.DockStyle.Top;
            this.TitleBar.Location = new System.Drawing.Point(0, 0);
            this.TitleBar.Name = "TitleBar";
            this.TitleBar.ShowClose = true;
            this.TitleBar.ShowMinimize = false;
            this.TitleBar.Size = new System.Drawing.Size(280, 22);
            this.TitleBar.TabIndex = 0;
            this.TitleBar.TitleText = null;
            // 
            // PlistNumLbl
            // 
            this.PlistNumLbl.AutoSize = true;
            this.PlistNumLbl.BackColor = System.Drawing.Color.Transparent;
            this.PlistNumLbl.Location = new System.Drawing.Point(16, 40);
            this.PlistNumLbl.Name = "PlistNumLbl";
            this.PlistNumLbl.Size = new System.Drawing.Size(110, 16);
            this.PlistNumLbl.TabIndex = 1;
            this.PlistNumLbl.Text = "HOW MANY PLISTS";
            this.PlistNumLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // TrackNumLbl
            // 
            this.TrackNumLbl.AutoSize = true;
            this.TrackNumLbl.BackColor = System.Drawing.Color.Transparent;
            this.TrackNumLbl.Location = new System.Drawing.Point(16, 66);
            this.TrackNumLbl.Name = "TrackNumLbl";
            this.TrackNumLbl.Size = new System.Drawing.Size(117, 16);
            this.TrackNumLbl.TabIndex = 2;
            this.TrackNumLbl.Text = "HOW MANY TRACKS";
            this.TrackNumLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // PlistNumTxt
            // 
            this.PlistNumTxt.Location = new System.Drawing.Point(208, 38);
            this.PlistNumTxt.MaxLength = 2;
            this.PlistNumTxt.Name = "PlistNumTxt";
            this.PlistNumTxt.Size = new System.Drawing.Size(48, 20);
            this.PlistNumTxt.TabIndex = 3;
            this.PlistNumTxt.Text = "10";
            // 
            // TrackNumTxt
            // 
            this.TrackNumTxt.Location = new System.Drawing.Point(208, 64);
            this.TrackNumTxt.MaxLength = 3;
            this.TrackNumTxt.Name = "TrackNumTxt";
            this.TrackNumTxt.Size = new System.Drawing.Size(48, 20);
            this.TrackNumTxt.TabIndex = 4;
            this.TrackNumTxt.Text = "25";
            // 
            // CancelBtn
            // 
            this.CancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.CancelBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.CancelBtn.Location = new System.Drawing.Point(16, 120);
            this.CancelBtn.Name = "CancelBtn";
            this.CancelBtn.TabIndex = 5;
            this.CancelBtn.Text = "CANCEL";
            this.CancelBtn.Click += new System.EventHandler(this.CancelBtn_Click);
            // 
            // OkBtn
            // 
            this.OkBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.OkBtn.Location = new System.Drawing.Point(181, 120);
            this.OkBtn.Name = "OkBtn";
            this.OkBtn.TabIndex = 6;
            this.OkBtn.Text = "OK";
            this.OkBtn.Click += new System.EventHandler(this.OkBtn_Click);
            // 
            // WaitLbl
            // 
            this.WaitLbl.AutoSize = true;
            this.WaitLbl.BackColor = System.Drawing.Color.Transparent;
            this.WaitLbl.Location = new System.Drawing.Point(16, 96);
            this.WaitLbl.Name = "WaitLbl";
            this.WaitLbl.Size = new System.Drawing.Size(32, 16);
            this.WaitLbl.TabIndex = 7;
            this.WaitLbl.Text = "WAIT";
            this.WaitLbl.Visible = false;
            // 
            // AutoGenPlaylist
            // 
            this.AcceptButton = this.OkBtn;
            this.AutoScale = false;
            this.CancelButton = this.CancelBtn;
            this.ClientSize = new System.Drawing.Size(280, 160);
            this.Controls.Add(this.WaitLbl);
            this.Controls.Add(this.OkBtn);
            this.Controls.Add(this.CancelBtn);
            this.Controls.Add(this.TrackNumTxt);
            this.Controls.Add(this.PlistNumTxt);
            this.Controls.Add(this.TrackNumLbl);
            this.Controls.Add(this.PlistNumLbl);
            this.Controls.Add(this.TitleBar);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.Name = "AutoGenPlaylist";
            this.ResumeLayout(false);

        }
        #endregion

        private void CancelBtn_Click(object sender, System.EventArgs e)
        {
            // CancelBtn is also the form's CancelButton, so pressing Escape reaches this handler
            // too.
            this.Close();
        }

        private void OkBtn_Click(object sender, System.EventArgs e)
        {
            int playlistNum = 0;
            int tracksPerPlaylist = 0;

            // Only emptiness is checked here; the designer limits this field to two characters and
            // the track field to three before Convert.ToInt32 parses them.
            if (PlistNumTxt.Text.Equals(String.Empty))
            {
                borderlessMessageBox.Show(myDataMan, myDataMan.ResManager.GetString("Auto_Gen_Invalid_Plist_Num", myDataMan.CurrentCulture), TitleBar.TitleText, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                return;
            }
            else
            {
                playlistNum = System.Convert.ToInt32(PlistNumTxt.Text);
            }

            if (TrackNumTxt.Text.Equals(String.Empty))
            {
                borderlessMessageBox.Show(myDataMan, myDataMan.ResManager.GetString("Auto_Gen_Invalid_Track_Num", myDataMan.CurrentCulture), TitleBar.TitleText, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                return;
            }
            else
            {
                tracksPerPlaylist = System.Convert.ToInt32(TrackNumTxt.Text);
            }

            // The form is locked only after the request has been sent;
            // myController_AutoGenPlaylistsBuilt then decides whether it closes or is unlocked
            // again.
            myController.AutoGenPlaylists(new CommandClientMSTrackListList(this.myController_AutoGenPlaylistsBuilt), playlistNum, tracksPerPlaylist);

            OkBtn.Enabled = false;
            // Cancel is disabled too, so the dialog cannot be dismissed by its button while the
            // callback is pending.
            CancelBtn.Enabled = false;
            PlistNumTxt.Enabled = false;
            PlistNumLbl.Enabled = false;
            TrackNumTxt.Enabled = false;
            TrackNumLbl.Enabled = false;
            WaitLbl.Visible = true;
        }

        private void myController_AutoGenPlaylistsBuilt(CommandStatus status, ArrayList lists)
        {
            // Starts from the command status; when lists is null this is false and no playlists
            // are created.
            bool retVal = (status == CommandStatus.SUCCESS) && (lists != null);
            if (lists != null)
            {
                int plistIndex = 0;
                foreach (ArrayList track_list in lists)
                {
                    // Each playlist is named by the current time to the second plus its position
                    // in this batch, so lists created within the same second get distinct names,
                    // e.g. "SelteMex Auto 2024-01-05 9:07:03 1".
                    plistIndex++;
                    // retVal is replaced by each CreatePlaylist result, so with three lists where
                    // the second fails, the loop stops there and retVal ends false; an empty lists
                    // collection leaves the status-based value.
                    retVal = myController.CreatePlaylist(track_list, "SelteMex Auto " + DateTime.Now.ToString("yyyy-MM-dd H:mm:ss") + " " + plistIndex);
                    if (!retVal) { break; }
                }
            }

            // Success shows a message and closes; failure shows no message and restores every
            // control disabled in OkBtn_Click so the user can edit the numbers and retry.
            if (retVal)
            {
                borderlessMessageBox.Show(myDataMan, myDataMan.ResManager.GetString("Auto_Gen_Success_Message", myDataMan.CurrentCulture), TitleBar.TitleText, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
                this.Close();
            }
            else
            {
                OkBtn.Enabled = true;
                CancelBtn.Enabled = true;
                PlistNumTxt.Enabled = true;
                PlistNumLbl.Enabled = true;
                TrackNumTxt.Enabled = true;
                TrackNumLbl.Enabled = true;
                WaitLbl.Visible = false;
            }
        }
    }
}
