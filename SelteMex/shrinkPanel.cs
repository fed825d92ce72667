using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using SelroTra;
using WelriRia;
using System.Threading;
using System.IO;
using System.IO.IsolatedStorage; 
using System.Reflection;
using System.Resources;
using System.Text;
using SelteMex;
using System.Collections.Generic;

namespace SelteMex
{
	/// <summary>
	/// Summary description for shrinkPanel.
	/// </summary>
	public class shrinkPanel : System.Windows.Forms.UserControl
	{

		private DataManager myDataMan = null;
		private SelteMexController myController = null;
		private string addBuddy1 = String.Empty;


		
		#region instance variables

		protected ArrayList communityContacts = null;
		protected ArrayList contactPanels = null;  

		protected Color oddRowBGColor = Color.Ivory;
		protected Color evenRowBGColor = Color.AliceBlue;  
		protected Font nameFont = null;  
		protected Font trackFont = null;  
		protected Color trackColor = Color.Blue;
		protected int minHeight = 18;		
		protected int maxHeight = 34;				
		protected Image arrowRight = null;
		protected Image arrowDown = null;
		protected Image addImage = null;
		protected DisplayState displayState = DisplayState.minimized;


		protected string title = string.Empty;
		protected string statusMessage = string.Empty;
		protected string noContactsMessage = string.Empty;		

		
		protected bool showAddButton = false;

		protected int line1Height = 16;
		protected int otherLineHeight = 16;

		private int nameCounter = 0;		

		private int contactPanelWidth = 296;
		#endregion

		private System.Windows.Forms.Panel basePanel;
		private System.Windows.Forms.Label statusMessageLabel;
		private System.Windows.Forms.PictureBox expandTrianglePicBox;
		private System.Windows.Forms.PictureBox addNodePicture;
		private System.Windows.Forms.Label titleLabel;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.Label emptyLabel;
		private System.ComponentModel.IContainer components;

		public shrinkPanel()
		{
			InitializeComponent();

			// position our picture boxes based on the title label
			this.expandTrianglePicBox.Top = this.titleLabel.Top + 1;
			this.addNodePicture.Top = this.titleLabel.Top;

			// Images must be loaded before the arrow bitmap is assigned below. The Height starts
			// at the title bar's height, so the section opens collapsed.
			this.LoadResources();			
			this.Height = this.minHeight;
			
			
			// set bitmap
			this.expandTrianglePicBox.Image = this.arrowRight;			

			// center title label
			this.titleLabel.Location = new Point((Width - titleLabel.Width) / 2, this.titleLabel.Top);
			
			this.communityContacts = new ArrayList();

			// Any font not given falls back to the control's own font, so it is never null.
			if(this.nameFont == null) this.nameFont = this.Font;
			if(this.trackFont == null) this.trackFont = this.Font;
			

			this.contactPanels = new ArrayList();

		} // end constructor


		public void InitControl(DataManager data, SelteMexController controller)
		{
			myDataMan = data;
			myController = controller;
			InitLang();

			// The tooltip is set here because the text only exists once InitLang has run with the
			// data manager's culture.
			if(this.showAddButton)
				toolTip1.SetToolTip(this.addNodePicture, addBuddy1);
		}

		private void InitLang()
		{
			try
			{
				// Changes the UI culture of the calling thread, not only this lookup. Any failure
				// leaves addBuddy1 empty, so the tooltip shows no text.
				Thread.CurrentThread.CurrentUICulture = myDataMan.CurrentCulture;
				Assembly assembly;
				assembly = System.Reflection.Assembly.GetExecutingAssembly();
				SelteMexResourceManager resMgr = new SelteMexResourceManager("SelteMex.res.SelteMex", assembly);
				addBuddy1 = resMgr.GetString("AddBuddy1",myDataMan.CurrentCulture);
			} // end try

			catch
			{
			} // end catch
		}

		// -----what to do when the contacts are minimized---
		public void Minimize()
		{			
			this.displayState = DisplayState.minimized;
			this.expandTrianglePicBox.Image = this.arrowRight;

			// tell the listening client that this shrink panel has minimized	
			if(MinimizeEvent != null)
			{
				MinimizeEvent(this, new System.EventArgs());
			}
			

		} // end Minimize
		
		// -----what to do when the contacts are expanded---
		public void Expand()
		{
			// maxHeight is recomputed before the host is told, so a handler reading MaxHeight
			// during ExpandEvent sees the current size.
			getNewMaxHeight();

			this.displayState = DisplayState.expanded;
			this.expandTrianglePicBox.Image = this.arrowDown;


			// tell the listening client that this shrink panel is expanded	
			if(ExpandEvent != null)
			{
				ExpandEvent(this, new System.EventArgs());
			}

		} // end Expand

		
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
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
			this.components = new System.ComponentModel.Container();
			this.basePanel = new System.Windows.Forms.Panel();
			this.statusMessageLabel = new System.Windows.Forms.Label();
			this.addNodePicture = new System.Windows.Forms.PictureBox();
			this.titleLabel = new System.Windows.Forms.Label();
			this.expandTrianglePicBox = new System.Windows.Forms.PictureBox();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.emptyLabel = new System.Windows.Forms.Label();
			this.basePanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// basePanel
			// 
			this.basePanel.BackColor = System.Drawing.Color.Silver;
			this.basePanel.Controls.Add(this.statusMessageLabel);
			this.basePanel.Controls.Add(this.addNodePicture);
			this.basePanel.Controls.Add(this.titleLabel);
			this.basePanel.Controls.Add(this.expandTrianglePicBox);
			this.basePanel.Dock = System.Windows.Forms.DockStyle.Top;
			this.basePanel.Location = new System.Drawing.Point(0, 0);
			this.basePanel.Name = "basePanel";
			this.basePanel.Size = new System.Drawing.Size(284, 18);
			this.basePanel.TabIndex = 0;
			this.basePanel.Click += new System.EventHandler(this.basePanel_Click);
			// 
			// statusMessageLabel
			// 
			this.statusMessageLabel.AutoSize = true;
			this.statusMessageLabel.Location = new System.Drawing.Point(112, -1);
			this.statusMessageLabel.Name = "statusMessageLabel";
			this.statusMessageLabel.Size = new System.Drawing.Size(91, 16);
			this.statusMessageLabel.TabIndex = 3;
			this.statusMessageLabel.Text = "Section Message";
	
			// 
			// addNodePicture
			// 
			this.addNodePicture.BackColor = System.Drawing.Color.Transparent;
			this.addNodePicture.Location = new System.Drawing.Point(251, 0);
			this.addNodePicture.Name = "addNodePicture";
			this.addNodePicture.Size = new System.Drawing.Size(27, 16);
			this.addNodePicture.TabIndex = 2;
			this.addNodePicture.TabStop = false;
			this.addNodePicture.Click += new System.EventHandler(this.addNodePicture_Click);
			this.addNodePicture.MouseEnter += new System.EventHandler(this.addNodePicture_MouseEnter);
			this.addNodePicture.MouseLeave += new System.EventHandler(this.addNodePicture_MouseLeave);
			// 
			// titleLabel
			// 
			this.titleLabel.AutoSize = true;
			this.titleLabel.Location = new System.Drawing.Point(32, 2);
			this.titleLabel.Name = "titleLabel";
			this.titleLabel.Size = new System.Drawing.Size(67, 16);
			this.titleLabel.TabIndex = 1;
			this.titleLabel.Text = "Section Title";
			// 
			// expandTrianglePicBox
			// 
			this.expandTrianglePicBox.BackColor = System.Drawing.Color.Transparent;
			this.expandTrianglePicBox.Location = new System.Drawing.Point(8, 2);
			this.expandTrianglePicBox.Name = "expandTrianglePicBox";
			this.expandTrianglePicBox.Size = new System.Drawing.Size(11, 11);
			this.expandTrianglePicBox.TabIndex = 0;
			this.expandTrianglePicBox.TabStop = false;
			this.expandTrianglePicBox.Click += new System.EventHandler(this.expandTrianglePicBox_Click);
			// 
			// emptyLabel
			// 
			this.emptyLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.emptyLabel.BackColor = System.Drawing.Color.White;
			this.emptyLabel.Location = new System.Drawing.Point(0, 18);
			this.emptyLabel.Name = "emptyLabel";
			this.emptyLabel.Size = new System.Drawing.Size(284, 16);
			this.emptyLabel.TabIndex = 1;
			this.emptyLabel.Text = "label1";
			this.emptyLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// shrinkPanel
			// 
			this.BackColor = System.Drawing.Color.Gainsboro;
			this.Controls.Add(this.emptyLabel);
			this.Controls.Add(this.basePanel);
			this.Name = "shrinkPanel";
			this.Size = new System.Drawing.Size(284, 150);
			this.Resize += new System.EventHandler(this.shrinkPanel_Resize);
			this.basePanel.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		// ---------------------------- protected methods ------------------------------

		protected void LoadResources()
		{
			// get path to exe
			Assembly	thisExe;
			thisExe = System.Reflection.Assembly.GetExecutingAssembly();

			// close switch button
			System.IO.Stream closeButtonBitmapStream = thisExe.GetManifestResourceStream("SelteMex.UI_Layer.img.community_contacts_contract.png");			
			// These readers are never used; the image is read straight from the resource stream.
			System.IO.StreamReader closeBitmapStreamReader = new System.IO.StreamReader(closeButtonBitmapStream);
			this.arrowDown = System.Drawing.Image.FromStream(closeButtonBitmapStream);

			// open button
			System.IO.Stream openButtonBitmapStream = thisExe.GetManifestResourceStream("SelteMex.UI_Layer.img.community_contacts_expand.png");
			System.IO.StreamReader openBitmapStreamReader = new System.IO.StreamReader(openButtonBitmapStream);
			this.arrowRight = System.Drawing.Image.FromStream(openButtonBitmapStream);


			// add button
			System.IO.Stream addImageBitmapStream = thisExe.GetManifestResourceStream("SelteMex.UI_Layer.img.community_add.png");
			System.IO.StreamReader addImageBitmapStreamReader = new System.IO.StreamReader(addImageBitmapStream);
			this.addImage = System.Drawing.Image.FromStream(addImageBitmapStream);

		} // end LoadResources


		// ---------------------------- private methods ------------------------------


		// mouse click on expand/minimize
		private void expandTrianglePicBox_Click(object sender, System.EventArgs e)
		{
			if(this.displayState == DisplayState.minimized)
			{				
				Expand();
				
			} // end if
			else
			{
				Minimize();
				
			} // end else

		} // end expandTrianglePicBox_Click

		private void basePanel_Click(object sender, System.EventArgs e)
		{
			expandTrianglePicBox_Click(sender, e);

		} // end basePanel_Click

		private void addNodePicture_Click(object sender, System.EventArgs e)
		{
			// pass to client
			if(this.AddNodeEvent != null)
			{
				this.AddNodeEvent(this, e);

			} // end if

		} // end addNodePicture_Click


		
		// called in AddContact()
		// adds a new panel
		protected virtual void AddNewPanel(MSUser contact)
		{
			// Collapsed rows show one line below the name line and expanded rows show five, so
			// with 16 pixel lines that gives 32 and 96.
			int contactPanelMinHeight = (this.line1Height + (this.otherLineHeight * 1));
			int contactPanelMaxHeight = (this.line1Height + (this.otherLineHeight * 5));


			// -----create new panel with default parameters, add to contactPanels
			ContactPanel myPanel = null;	
		
			myPanel = new ContactPanel(contact, contactPanelMinHeight, contactPanelMaxHeight, this.contactPanelWidth, this.line1Height, this.otherLineHeight);
			
			myPanel.InitControl(this.myDataMan, this.myController);
			myPanel.TrackColor = this.trackColor;				

			// another height will be added
			this.maxHeight += myPanel.MinHeight;

			myPanel.Name = "communityContactPanel" + this.nameCounter;		
			this.nameCounter++;

			myPanel.Parent = this;

			myPanel.ContactExpandEvent += new System.EventHandler(myPanel_ContactExpandContractEvent);
			myPanel.ContactMinimizeEvent += new System.EventHandler(myPanel_ContactExpandContractEvent);						
			myPanel.MinHeightChangedEvent +=new System.EventHandler(myPanel_MinOrMaxHeightChangedEvent);
			myPanel.MaxHeightChangedEvent +=new System.EventHandler(myPanel_MinOrMaxHeightChangedEvent);
			
			myPanel.ContactPanelNickTooltipShowEvent += new System.EventHandler(this.myPanel_ContactPanelNickTooltipShowEvent);
			myPanel.ContactPanelNickTooltipHideEvent += new System.EventHandler(this.myPanel_ContactPanelNickTooltipHideEvent);

			myPanel.ChangeCoListenerToContact += new ChangeCoListenerToContactEventHandler(ContactPanel_ChangeCoListenerToContact);
			myPanel.DeleteContactEvent += new DeleteContactEventHandler(ContactPanel_DeleteContactEvent);


			// offset to make numbering 1-x start with even, count start with zero, so add one
			if((communityContacts.Count + 1) % 2 == 0)
				myPanel.ClientPanel.BackColor = this.oddRowBGColor;
			else						
				myPanel.ClientPanel.BackColor = this.evenRowBGColor;
													
			myPanel.updateContact(contact);

			this.contactPanels.Add(myPanel);

			if (contact != null) {
				this.emptyLabel.Visible = false;
			}

			// The first row sits right under the title bar; every later row starts at the bottom
			// of the row added before it.
			if(this.contactPanels.Count == 1)
			{
				// set location 
				myPanel.Location = new Point(0, this.minHeight);
				
			} // end if
			else
			{
				// index - 2 = getting the last panel
				int contractedPanelHeight = ((ContactPanel)this.contactPanels[this.contactPanels.Count - 2]).Bottom; 
				
				myPanel.Location = new Point(0, contractedPanelHeight);

			} // end else

			// stick to top, left, right sides
			myPanel.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			

			// make sure to suspend layout before adding panel
			SuspendLayout();

			try 
			{
				Controls.Add(myPanel);
			} // end try
			catch (Exception)
			{
			} // end catch

			// resume layout after all controls added
			ResumeLayout(true);
			getNewMaxHeight();

		} // ebd AddNewPanel

		/// <summary>
		/// The contact is stored before its panel is built, because AddNewPanel reads
		/// communityContacts.Count to pick the row colour. The two lists stay parallel by index.
		/// </summary>
		public virtual void AddContact(MSUser contact)
		{
			this.communityContacts.Add(contact);

			this.AddNewPanel(contact);

			// if we're expanded, keep getting bigger...
			if(this.displayState == DisplayState.expanded)
			{
				// Calling Expand again recomputes the height and raises ExpandEvent so the host
				// can grow this section.
				this.Expand();
				
			} // end if
			

		} // end AddContact				


		public void RemoveAllContacts()

		{
			// don't remove title label
			this.communityContacts.Clear();

			// Walks backwards so RemoveAt does not shift controls that have not been checked yet.
			// Only exact ContactPanel types are removed; the title bar and the empty label stay.
			for(int i = (Controls.Count - 1); i >=0; i--)
			{
				Control control = Controls[i];
				
				if(control.GetType() == typeof(ContactPanel))
				{					
					Controls.RemoveAt(i);
				} // end if
				

			} // end foreach			

			// adjust to eliminate communityContacts
			this.getNewMaxHeight();

			// collapse on next log in
			this.Minimize();
			
			this.contactPanels.Clear();			

			this.emptyLabel.Visible = true;

		} // end RemoveAllContacts				


		/// <summary>
		/// Removing an id that is not present changes nothing. Only the first contact with a
		/// matching id is removed.
		/// </summary>
		public virtual void RemoveContact(long MsId)
		{
			// position in collections to delete
			int index = -1;

			for(int i = 0; i < this.communityContacts.Count; i++)
			{
				MSUser currContact = (MSUser)communityContacts[i];
				if(currContact.MsId == MsId)
				{
					index = i;
					break;
				} // end if
			} // end for

			// remove panel from base view
			if(index > -1 && index < this.contactPanels.Count)
				this.Controls.Remove((ContactPanel)this.contactPanels[index]);

			// if user not found, return
			if(index < 0)
				return;

			// base view already updated, update data
			this.communityContacts.RemoveAt(index);

			this.contactPanels.RemoveAt(index);

			// Passing index - 1 makes the loop restart at the slot the removed row left, so the
			// row that moved up is placed and recoloured; index 0 puts the new first row back
			// under the title bar.
			this.AdjustSucceedingContactPanels(index - 1);

			getNewMaxHeight();

			if(this.communityContacts.Count < 1)
			{
				this.emptyLabel.Visible = true;
			} // end if

			// if we're expanded, update view
			if(this.displayState == DisplayState.expanded)
			{
				this.Expand();

			} // end if

		} // end RemoveContact

		/// <summary>
		/// index must be valid for both lists. A bad index throws from the first assignment, which
		/// is outside the try block.
		/// </summary>
		public virtual void UpdateContact(MSUser contact, int index)
		{
			this.communityContacts[index] = contact;

			if (contact != null) {
				this.emptyLabel.Visible = false;
			}

			try
			{
				// tell the ContactPanel to load the contact
				((ContactPanel)contactPanels[index]).updateContact((MSUser)communityContacts[index]);
			} // end try

			catch(Exception)
			{
			} // end catch

			getNewMaxHeight();
		
		} // end UpdateContact

		public virtual void UpdateTracks(int index)
		{
			try
			{
				MSUser contact = (MSUser)communityContacts[index];
				((ContactPanel)contactPanels[index]).updateTracks(contact);
			} // end try

			catch(Exception)
			{
			} // end catch

			getNewMaxHeight();

		} // end UpdateTracks

		// called when the size of a member has changed, need to adjust all following panels
		protected void AdjustSucceedingContactPanels(ContactPanel contactPanel)
		{

			// don't need to move anything if there's one member
			if(contactPanels.Count < 2)
			{
				return;
			} // end if

			// If the panel is not found, index stays 0 and everything from the second row on is
			// repositioned.
			int index = 0;

			// find out which panel we're adjusting position for
			for(int i = 0; i < contactPanels.Count; i++)
			{
				ContactPanel myPanel  = (ContactPanel)contactPanels[i];

				// if this is our panel
				if(myPanel == contactPanel)
				{
					index = i;
					break;

				} // end if

			} // end for

			// parse all panels after this one
			for(int i = index + 1; i < this.contactPanels.Count; i++)							
			{				
				ContactPanel myCurrPanel = (ContactPanel)contactPanels[i];

				myCurrPanel.Parent = this;

				// Each row is placed at the bottom of the row before it, so the rows before the
				// changed one must already be in place.
				myCurrPanel.Location = new Point(myCurrPanel.Location.X, ((ContactPanel)contactPanels[i - 1]).Bottom);


				// Position i + 1 is one-based, so even positions get evenRowBGColor.
				if((i + 1) % 2 == 0)
					myCurrPanel.ClientPanel.BackColor = this.evenRowBGColor;
				else
					myCurrPanel.ClientPanel.BackColor = this.oddRowBGColor;

			} // end foreach

		} // end AdjustSucceedingContactPanels(ContactPanel contactPanel)

		protected void AdjustSucceedingContactPanels(int index)
		{

			// start is what you changed, go to succeeding panels
			if(index < -1)
			{
				return;
			} // end if

			for(int i = index + 1; i < contactPanels.Count; i++)
			{
				ContactPanel myCurrPanel = (ContactPanel)contactPanels[i];

				// The first row is anchored under the title bar instead of under another panel.
				if(i == 0)
				{
					myCurrPanel.Location = new Point(myCurrPanel.Location.X, this.minHeight);
					
				} // end if
				else
				{
					myCurrPanel.Location = new Point(myCurrPanel.Location.X, ((ContactPanel)contactPanels[i - 1]).Bottom);

				} // end else

				// add/rem, not size or expand
				if((i+1)%2 == 0)
					myCurrPanel.ClientPanel.BackColor = this.evenRowBGColor;
				else
					myCurrPanel.ClientPanel.BackColor = this.oddRowBGColor;

			} // end for

		} // end AdjustSucceedingContactPanels(int index)

		// called when expand/contract an ContactPanel
		private void myPanel_ContactExpandContractEvent(object sender, System.EventArgs e)
		{		
			// this is the expand/contract <picbox> in ContactPanel
			System.Windows.Forms.PictureBox triangle = (System.Windows.Forms.PictureBox)sender;
			// the ContactPanel
			ContactPanel panel = (ContactPanel)triangle.Parent.Parent;
		
			// adjusts succeeding panels as needed
			this.AdjustSucceedingContactPanels(panel);
		
			// set max to all expanded, tell parent we've expanded, adjust height
			this.Expand();
						
		} // end myPanel_ContactExpandContractEvent



		private void ContactPanel_ChangeCoListenerToContact(object sender, CommunityContactEventArgs e )
		{

		    
			if(ShrinkChangeCoListenerToContact!=null) ShrinkChangeCoListenerToContact( this, e);


		}

		private void ContactPanel_DeleteContactEvent(object sender, MSUser user)
		{
			// remove contact from shrink panel
			this.RemoveContact(user.MsId);

			// tell the trusted circle to remove
			if(ShrinkDeleteContactEvent != null) 
				ShrinkDeleteContactEvent( this, user);
		} // end ContactPanel_DeleteContactEvent

		// a parent should re-adjust the y pos of all following panels
		private void myPanel_MinOrMaxHeightChangedEvent(object sender, System.EventArgs e)
		{
			int index = -1;

			ContactPanel myPanel = (ContactPanel)sender;

			// Only panels this section still holds trigger a re-layout; unknown senders just
			// recompute the height.
			index = this.contactPanels.IndexOf(myPanel);
			
			// if member found
			if(index > -1)
				this.AdjustSucceedingContactPanels(index);

			getNewMaxHeight();

			// Raising Expand or Minimize again lets the host resize this section to the new total
			// height.
			if(this.displayState == DisplayState.expanded) 
				this.Expand();
			else
				this.Minimize();


		} // end myPanel_MinOrMaxHeightChangedEvent

		// send event to parent
		private void myPanel_ContactPanelNickTooltipHideEvent(object sender, System.EventArgs e)
		{
			if(this.ShrinkPanelNickTooltipHideEvent != null) this.ShrinkPanelNickTooltipHideEvent(this, e);
		} // end myPanel_ContactPanelNickTooltipHideEvent

		// send event to parent
		private void myPanel_ContactPanelNickTooltipShowEvent(object sender, System.EventArgs e)
		{
			if(this.ShrinkPanelNickTooltipShowEvent != null) this.ShrinkPanelNickTooltipShowEvent(this, e);
		} // end myPanel_ContactPanelNickTooltipShowEvent

		/// <summary>
		/// Recomputes maxHeight from scratch as the title bar plus each panel's current height
		/// (MaxHeight if expanded, else MinHeight). With 18 for the title bar and two collapsed
		/// panels of 32, the result is 82.
		/// </summary>
		protected void getNewMaxHeight()
		{

			this.maxHeight = this.minHeight;

			if(this.communityContacts != null)
			{
				if(this.communityContacts.Count < 1)
				{
					// An empty list still reserves one line under the title bar for the empty
					// message, e.g. 18 + 16 = 34.
					this.maxHeight = this.minHeight + this.line1Height;

					return;

				} // end if

				for(int i = 0; i < this.contactPanels.Count; i++)
				{
					ContactPanel myCurrPanel = (ContactPanel)contactPanels[i];

					// if mode is not selected
					if(!myCurrPanel.IsExpanded)
					{
						// use minHeight - contracted
						this.maxHeight += myCurrPanel.MinHeight;

					} // end if
					else if(myCurrPanel.IsExpanded)
					{
						// use maxHeight - expanded
						this.maxHeight += myCurrPanel.MaxHeight;

					} // end else

				} // end foreach

				// Guards against panels that report a height of zero, so the empty message keeps
				// its row.
				if(this.maxHeight < (this.minHeight + this.line1Height))
				{
					this.maxHeight = this.minHeight + this.line1Height;

					this.emptyLabel.Visible = true;


				} // end if
				
			} // end if
			else
			{
				this.maxHeight = this.minHeight + this.line1Height;

				this.emptyLabel.Visible = true;
			} // end else


		} // end getNewMaxHeight
		
		private void shrinkPanel_Load(object sender, System.EventArgs e)
		{

		}

		private void addNodePicture_MouseEnter(object sender, System.EventArgs e)
		{
			if(this.showAddButton)
				toolTip1.SetToolTip(this.addNodePicture, addBuddy1);
		}

		private void addNodePicture_MouseLeave(object sender, System.EventArgs e)
		{
			if(this.showAddButton)
				toolTip1.SetToolTip(this.addNodePicture, "");
		}

		public int MinHeight
		{
			get{return this.minHeight;}
			set	
			{
				// This also resizes the title bar, but rows already placed keep their old offset.
				this.minHeight = value;
				this.basePanel.Height = value;
			} // end set
		} // end prop MinHeight

		public int MaxHeight
		{
			// The getter recomputes the height on every read, so the value always matches the
			// current rows.
			get{
				getNewMaxHeight();

				return this.maxHeight;}
							
		} // end prop MaxHeight
		

		public Color BasePanelColor
		{
			get{return this.basePanel.BackColor;}
			set{this.basePanel.BackColor = value;}

		} // end prop BasePanelColor

		public DisplayState DisplayState
		{
			get{return this.displayState;}
		} // end prop DisplayState

		public string Title
		{
			get{return this.title;}
			set
			{
				this.title = value;
				this.titleLabel.Text = this.title;
				
				// Title places the label right after the triangle, overriding the centring done in
				// the constructor.
				this.titleLabel.Location = new Point(this.expandTrianglePicBox.Width + 9, this.titleLabel.Top);

			} // end set

		} // end prop Title

		public string StatusMessage
		{
			set
			{
				this.statusMessage = value;
				// Status text starts 5 pixels after the title and stops 7 pixels short of the add
				// icon. Set Title first so its width is already final.
				this.statusMessageLabel.Location = new Point(this.expandTrianglePicBox.Width + 5 + this.titleLabel.Width + 5, this.titleLabel.Top);
				this.statusMessageLabel.Size = new Size(this.addNodePicture.Left - this.statusMessageLabel.Left - 7, this.statusMessageLabel.Height);
				this.statusMessageLabel.Text = this.statusMessage;	
			} // end set
			
		} // end StatusMessage prop

		public ArrayList CommunityContacts
		{
			get
			{
				return this.communityContacts;
			}
		} // end CommunityContacts prop

		public ArrayList ContactPanels
		{
			get
			{
				return this.contactPanels;
			}
		} // end ContactPanels prop

		public Color OddRowBGColor
		{
			get
			{
				return this.oddRowBGColor;
			}
			set
			{
				this.oddRowBGColor = value;
			}

		} // end OddRowBGColor prop

		public Color EvenRowBGColor
		{
			get
			{
				return this.evenRowBGColor;
			}
			set
			{
				this.evenRowBGColor = value;
			}

		} // end EvenRowBGColor prop

		public Font NameFont
		{
			get
			{
				return this.nameFont;

			} // end getter

			set
			{
				this.nameFont = value;
			
			} // end setter

		} // end NameFont

		public Font TrackFont
		{
			get
			{
				return this.trackFont;

			} // end getter

			set
			{
				this.trackFont = value;
			
			} // end setter

		} // end TrackFont

		public string NoContactsMessage
		{
			get{return this.noContactsMessage;}
			set 
			{
				this.noContactsMessage = value;
				this.emptyLabel.Text = this.noContactsMessage;				
			} // end set

		} // end NoContactsMessage prop

		public bool ShowAddButton
		{
			get{return this.showAddButton;}
			set 
			{
				this.showAddButton = value;

				if(this.showAddButton)
				{
					this.addNodePicture.Image = this.addImage;
					// Turning the button on needs addImage loaded, which the constructor does
					// through LoadResources.
					this.addNodePicture.Size = this.addImage.Size;
					this.addNodePicture.Enabled = true;
					this.addNodePicture.Visible = true;
				} // end if
				else
				{
					this.addNodePicture.Image = null;
					this.addNodePicture.Enabled = false;
					this.addNodePicture.Visible = false;
				} // end else
			
			} // end set

		} // end ShowAddButton prop

		public int Line1Height
		{
			get
			{
				return this.line1Height;
			}
			set
			{
				this.line1Height = value;
			}

		} // end Line1Height

		public int OtherLineHeight
		{
			get
			{
				return this.otherLineHeight;
			}
		} // end OtherLineHeight

		public Color TrackColor
		{
			get
			{
				return this.trackColor;
			}
			set
			{

				this.trackColor = value;
			}
		} // end TrackColor

		private void shrinkPanel_Resize(object sender, System.EventArgs e)
		{
			// reposition the add icon
			this.addNodePicture.Location = new Point(251, this.addNodePicture.Location.Y);
		}


		#region events

		public event System.EventHandler MinimizeEvent;
		public event System.EventHandler ExpandEvent;
		public event System.EventHandler AddNodeEvent;

		public event ChangeCoListenerToContactEventHandler ShrinkChangeCoListenerToContact;
		
		/// <summary>
		/// These two are public delegate fields, not events, so outside code can also invoke or
		/// replace them.
		/// </summary>
		public System.EventHandler ShrinkPanelNickTooltipShowEvent;
		public System.EventHandler ShrinkPanelNickTooltipHideEvent;

		public event DeleteContactEventHandler ShrinkDeleteContactEvent;
		#endregion		
	}
}
