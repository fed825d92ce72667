/*
 * Shows a header label above a white box that holds a tag scroll area and a track-tag button.
 * InitControl must be called after construction: it stores the data manager that the update
 * handler reads and subscribes to the controller. From then on the scroll area follows the current
 * track's personal and community tags.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;
using System.Reflection;
using WelriRia;


namespace SelteMex
{	
	public class TagDisplay : Panel
	{
		#region Variables
		DataManager myDataMan = null;
		SelteMexController myController = null;
		
		Panel WhiteBox = null;
		TagScroll TagArea = null;
		TrackTagIcon TrackTagBtn;
		Label Header = null;
		#endregion
		
		public TagDisplay ()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			// Layout is redone here because InitializeComponent placed WhiteBox from Header.Bottom
			// before Header had its final position.
			Header.Location = new Point(0, 4);
			WhiteBox.Location =new Point(2, Header.Bottom);
			TrackTagBtn.Location = new Point(TagArea.Right + 4, TagArea.Top);
			Assembly assembly = Assembly.GetExecutingAssembly();
			if (assembly != null)
			{
				WhiteBox.BackgroundImage = Image.FromStream(
					assembly.GetManifestResourceStream("SelteMex.UI_Layer.img.main_tags_background.png"));
			}
		}

		
		#region Component Designer generated code
		private void InitializeComponent()
		{			 
			ResourceManager resources = new System.Resources.ResourceManager(typeof(TagDisplay));

			WhiteBox = new System.Windows.Forms.Panel();
				
			WhiteBox.BackColor = System.Drawing.Color.White;
			// Add children

			TagArea = new TagScroll();
			TrackTagBtn = new TrackTagIcon();
			Header = new System.Windows.Forms.Label();
			WhiteBox.SuspendLayout();
			this.SuspendLayout();
			
			// WhiteBox
			WhiteBox.Controls.Add(TagArea);
			WhiteBox.Controls.Add(TrackTagBtn);
			WhiteBox.Location = new System.Drawing.Point(0, Header.Bottom + 2);
			WhiteBox.Name = "WhiteBox";
			WhiteBox.Size = new System.Drawing.Size(268, 24);
			WhiteBox.TabIndex = 1;

			TagArea.BackColor = Color.Transparent;
			TagArea.Location = new System.Drawing.Point(4, 4);
			TagArea.Name = "TagArea";
			TagArea.Size = new System.Drawing.Size(235, 14);
			TagArea.TabIndex = 0;
			
			
			// TrackTagBtn
			TrackTagBtn.Enabled = false;
			TrackTagBtn.Location = new System.Drawing.Point(17, 17);
			TrackTagBtn.Name = "TrackTagBtn";
			TrackTagBtn.Size = new System.Drawing.Size(20, 14);
			TrackTagBtn.TabIndex = 1;
			TrackTagBtn.TabStop = false;
			
			// Header
			Header.AutoSize = true;
			Header.Location = new System.Drawing.Point(17, 17);
			Header.Name = "Header";
			Header.Size = new System.Drawing.Size(35, 16);
			Header.TabIndex = 0;
			Header.Text = "TAGS";

			// This
			this.BackColor = Color.Transparent;
			this.Controls.Add(Header);
			this.Controls.Add(WhiteBox);
			this.WhiteBox.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
		
		
		public void InitControl(DataManager data, SelteMexController controller)
		{
			myDataMan = data;
			myController = controller;
			
			TrackTagBtn.InitControl(data, controller);

			Header.Text = data.ResManager.GetString("Tags", data.CurrentCulture);
			myController.CurrentTrackAllTagsUpdated += new CurrentTrackAllTagsUpdated(myController_CurrentTrackAllTagsUpdated);
		}
		
		private void myController_CurrentTrackAllTagsUpdated()
		{
			// Without a current track the area is emptied instead of keeping the previous track's
			// tags.
			if (myDataMan.CurrentTrack != null)
				TagArea.SetTags(myDataMan.CurrentTrack.PersonalTags, myDataMan.CurrentTrack.CommunityTags);
			else
				TagArea.ClearTags();
			
		}
	}
}
