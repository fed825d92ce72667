/*
 * Builds and drives a Windows Forms panel that shows one community member: avatar, coloured name,
 * a relative "played" time, a contact status or chat and mail icons, and up to five recent tracks
 * in CommunityTrackRow rows. The constructor loads embedded images and computes the panel's
 * heights. InitControl must be called next: it loads localized strings, builds the child controls
 * that depend on those images and strings, and initializes the track rows. updateContact and
 * updateTracks later refill the panel from an MSUser, recompute the minimum and maximum heights,
 * resize according to the expanded state, and raise MinHeightChangedEvent or MaxHeightChangedEvent
 * only when the heights differ from those last recorded. The expand icon toggles between the two
 * heights through Expand and Contract.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using System.Net;
using System.Windows.Forms;
using System.Diagnostics;
using System.Reflection;
using WelriRia;

namespace SelteMex
{
	public class ContactPanel : SelteMex.TwoStatePanel
	{
		/// <summary>
		/// The first constructor adds SPACEONTOP plus 3 to both heights it passes to the base
		/// panel.
		/// </summary>
		public const int SPACEONTOP=4;
		public const int SPACEONBOTTOM=3;
		
		private DataManager myDataMan=null;
		private SelteMexController myController=null;
		
		protected NickTooltip nickTooltip;
		protected System.Windows.Forms.PictureBox expandPic;
		protected System.Windows.Forms.PictureBox addContactPic;
		protected System.Windows.Forms.PictureBox avatarPic;
		protected System.Windows.Forms.Panel CommunicationsPanel;
		protected System.Windows.Forms.PictureBox chatPic;
		protected System.Windows.Forms.PictureBox mailPic;
		protected SelteMex.TightLabel2 statusLabel;//chatThumbs
		protected SelteMex.TightLabel2 nameLabel;
		protected int line1Height=16;
		protected int otherLineHeight=16;
		protected SelteMex.TightLabel2 whenLabel;
		protected System.Windows.Forms.ContextMenu editContactsMenu;
		private System.Windows.Forms.MenuItem deleteMenuItem;
		/// <summary>
		/// Member being displayed; code that finds Type equal to CONTACT casts it to MSContact, so
		/// contacts of that type must be MSContact instances.
		/// </summary>
		protected MSUser contact=null;
		/// <summary>
		/// Always five rows once InitControls has run; row i shows the i-th entry of the member's
		/// track history.
		/// </summary>
		protected CommunityTrackRow[] communityTrackRows;
		protected System.Windows.Forms.ToolTip toolTip1;
		/// <summary>
		/// Set by a right-button press on the chat icon so chatPic_MouseEnter skips its highlight;
		/// cleared by the mouse-up handlers of the chat, mail and name controls.
		/// </summary>
		protected bool ignoreClick=false;
		
		protected string visitString=string.Empty;
		protected string chatToolTip=string.Empty;
		protected string fullchat=string.Empty;
		protected string emailToolTip=string.Empty;
		protected string statusPending=string.Empty;
		protected string statusRejected=string.Empty;
		protected string statusRemoved=string.Empty;
		protected string deleteContactString=string.Empty;
		protected string expandPicTooltip=string.Empty;

		protected Image addImage=null;
		protected Image expandImage=null;
		protected Image contractImage=null;

		protected Image chatImage=null;
		protected Image chatImageDisabled=null;
		protected Image chatImageHighlighted=null;
		protected Image chatImageClicked=null;

		protected Image mailImage=null;
		protected Image mailImageDisabled=null;
		protected Image mailImageHighlighted=null;
		protected Image mailImageClicked=null;

		protected Image defaultUserPic = null;
		
		protected string addBuddy2=string.Empty;

		protected Image avatar=null;
		protected Image defaultAvatar=null;
		
		protected Color trackColor=Color.Blue;
		protected Color disabledColor=Color.Gray;
		protected Color offlineColor=Color.Gray;
		protected Color onlineColor=SelteMexBranding.COLOR_CONTACT_ONLINE;
		protected Color rollOverColor=Color.Blue;
		

		/// <summary>
		/// Heights last recorded by the update methods; they are compared with freshly computed
		/// heights to decide whether a height-changed event is due.
		/// </summary>
		protected int oldMinHeight=32;
		protected int oldMaxHeight=96;

		/// <summary>
		/// Kept in step with contact by getMinHeight and getMaxHeight: true when there is no
		/// member. Expand and Contract use it to decide whether to resize or hide.
		/// </summary>
		protected bool isEmpty=true;
		protected int spaceOnTop=SPACEONTOP;
		/// <summary>
		/// Initialized to 2 rather than SPACEONBOTTOM, so the height examples below use 2.
		/// </summary>
		protected int spaceOnBottom=2;
		#region events
		public event System.EventHandler ContactMinimizeEvent;
		public event System.EventHandler ContactExpandEvent;
		public event System.EventHandler MinHeightChangedEvent;
		public event System.EventHandler MaxHeightChangedEvent;
		public event ChangeCoListenerToContactEventHandler ChangeCoListenerToContact;
		public event DeleteContactEventHandler DeleteContactEvent;
		public System.EventHandler ContactPanelNickTooltipShowEvent;
		public System.EventHandler ContactPanelNickTooltipHideEvent;
		#endregion
		#region properties
		public Color TrackColor
		{
			get
			{
				return trackColor;
			}
			set
			{
				trackColor=value;
			}
		}

		public Color DisabledColor
		{
			get
			{
				return disabledColor;
			}
			set
			{
				disabledColor=value;
			}
		}

		public Color OfflineColor
		{
			get
			{
				return offlineColor;
			}
			set
			{
				offlineColor=value;
			}
		}

		public Color OnlineColor
		{
			get
			{
				return onlineColor;
			}
			set
			{
				onlineColor=value;
			}
		}

		public Color RollOverColor
		{
			get
			{
				return rollOverColor;
			}
			set
			{
				rollOverColor=value;
			}
		}

		public bool IsEmpty
		{
			get
			{
				return isEmpty;
			}
			set
			{
				isEmpty=value;
			}
		}

		public int MaxHeight 
		{
			get
			{
				// Reading this property recomputes the height first, which also refreshes isEmpty
				// as a side effect.
				getMaxHeight();
				return maxHeight;
			}
		}

		public int MinHeight
		{
			get
			{
				// Recomputes before returning, so the value always reflects the current contact
				// and track count.
				getMinHeight();
				return minHeight;
			}
		}
		#endregion
		public ContactPanel(MSUser contact,int minHeight,int maxHeight,int width,int line1Height,int otherLineHeight)
			:base(minHeight+SPACEONTOP+3,maxHeight+SPACEONTOP+3,width)
		{

			// Images must be loaded before InitControls, which reads their sizes; a missing
			// embedded resource makes Bitmap.FromStream throw, so construction fails.
			LoadResources();
			this.contact=contact;
			this.Width = width;
			clientPanel.Width=width;

			this.line1Height=line1Height;
			this.otherLineHeight=otherLineHeight;

			// Heights are computed once here so the first update can tell whether they changed.
			getMinHeight();
			getMaxHeight();
			
			oldMinHeight=this.minHeight;
			oldMaxHeight=this.maxHeight;
			

		}
		// for the special case, for instance, the editcontacts pith it has 4px on top and bottom.
		public ContactPanel(MSUser contact,int minHeight, int maxHeight,int width,int line1Height,int otherLineHeight, int topSpacing)
			:base(minHeight,maxHeight,width)
		{

			LoadResources();
			this.contact=contact;
			this.Width = width;
			clientPanel.Width=width;

			this.line1Height=line1Height;
			this.otherLineHeight=otherLineHeight;
			// Set before the heights are computed and before InitControls, both of which read
			// spaceOnTop.
			this.spaceOnTop = topSpacing;

			getMinHeight();
			getMaxHeight();
			
			oldMinHeight=this.minHeight;
			oldMaxHeight=this.maxHeight;
		}

		public void InitControl(DataManager data,SelteMexController controller)
		{
			this.myDataMan = data;
			this.myController = controller;
	
			// InitLang runs before InitControls because the delete menu item takes its text from
			// deleteContactString.
			InitLang();
			InitControls();
			//register for NickToolTip hide event.
			nickTooltip = new NickTooltip();
			nickTooltip.NickTooltipHideEvent += new EventHandler(nickToolTip_NickToolTipHideEvent);
			// The rows only exist after InitControls, and the bound 5 matches the array size
			// created there.
			for(int i=0;i<5;i++)
			{
				communityTrackRows[i].InitControl(data,controller);
			}
		}

		private void InitLang()
		{
			// Any failure, such as a missing resource or an unset data manager, is swallowed;
			// strings assigned before the failure keep their text and the rest stay empty.
			try
			{
				Assembly myAssembly = Assembly.GetExecutingAssembly();			
				SelteMexResourceManager currentManager = new SelteMexResourceManager("SelteMex.res.SelteMex",myAssembly);				
				visitString = currentManager.GetString("visitWebPage",myDataMan.CurrentCulture);
				expandPicTooltip = currentManager.GetString("Expand_Tooltip",myDataMan.CurrentCulture);
				chatToolTip = currentManager.GetString("Chat_ToolTip",myDataMan.CurrentCulture);
				emailToolTip = currentManager.GetString("Email_ToolTip",myDataMan.CurrentCulture);
				statusPending=currentManager.GetString("Status_Pending",myDataMan.CurrentCulture);
				statusRejected=currentManager.GetString("Status_Rejected",myDataMan.CurrentCulture);
				statusRemoved=currentManager.GetString("Status_Removed",myDataMan.CurrentCulture);
				deleteContactString = currentManager.GetString("Delete_Contact",myDataMan.CurrentCulture);
				addBuddy2 = currentManager.GetString("AddBuddy2",myDataMan.CurrentCulture);
			}
			catch{}           
		}


		/// <summary>
		/// Creates and lays out every child control inside suspended layout; icons that depend on
		/// the member's type are left hidden here and shown later by BuildLine1.
		/// </summary>
		protected void InitControls()
		{
			this.toolTip1 = new System.Windows.Forms.ToolTip();
			this.CommunicationsPanel = new System.Windows.Forms.Panel();
			this.chatPic = new System.Windows.Forms.PictureBox();
			this.mailPic = new System.Windows.Forms.PictureBox();
			this.avatarPic = new System.Windows.Forms.PictureBox();
			this.statusLabel = new SelteMex.TightLabel2();//chatThumbs
			this.addContactPic = new System.Windows.Forms.PictureBox();
			this.expandPic = new System.Windows.Forms.PictureBox();
            this.addContactPic = new System.Windows.Forms.PictureBox();
            this.nameLabel = new SelteMex.TightLabel2();
			this.whenLabel = new SelteMex.TightLabel2();
			this.whenLabel.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            this.editContactsMenu = new System.Windows.Forms.ContextMenu();
			this.deleteMenuItem = new System.Windows.Forms.MenuItem();
			this.CommunicationsPanel.SuspendLayout();
			this.clientPanel.SuspendLayout();
			this.SuspendLayout();

			// CommunicationsPanel
			this.CommunicationsPanel.Anchor = AnchorStyles.Top | AnchorStyles.Left;//chat and mail
			this.CommunicationsPanel.Controls.Add(mailPic);
			this.CommunicationsPanel.Controls.Add(this.chatPic);
			this.CommunicationsPanel.Name = "CommunicationsPanel";
			this.CommunicationsPanel.Size = new System.Drawing.Size(38, 16);
			// Pins the chat and mail strip near the right edge: with a width of 300 it sits at x =
			// 300 - 38 - 15 = 247.
			this.CommunicationsPanel.Location=new Point(this.Width-CommunicationsPanel.Width-15,spaceOnTop);
			//mail Pic mailPic
			this.mailPic.Image = mailImage;
			this.mailPic.Location = new System.Drawing.Point(20, spaceOnTop);
			this.mailPic.Name = "mailPic";
			this.mailPic.Size = this.mailImage.Size;
			this.mailPic.TabIndex = 1;
			this.mailPic.TabStop = false;
			this.mailPic.Click += new System.EventHandler(mailPic_Click);
			this.mailPic.MouseEnter += new System.EventHandler(this.mailPic_MouseEnter);
			this.mailPic.MouseUp += new System.Windows.Forms.MouseEventHandler(this.mailPic_MouseUp);
			this.mailPic.MouseLeave += new System.EventHandler(this.mailPic_MouseLeave);
			this.mailPic.MouseDown += new System.Windows.Forms.MouseEventHandler(this.mailPic_MouseDown);
			//chat Pic chatPic
			this.chatPic.Image = this.chatImage;
			this.chatPic.Location = new System.Drawing.Point(0, spaceOnTop);
			this.chatPic.Name = "chatPic";
			this.chatPic.Size = this.chatImage.Size;
			this.chatPic.Click += new System.EventHandler(chatPic_Click);
			this.chatPic.MouseEnter += new System.EventHandler(this.chatPic_MouseEnter);
			this.chatPic.MouseLeave += new System.EventHandler(this.chatPic_MouseLeave);
			this.chatPic.MouseDown += new System.Windows.Forms.MouseEventHandler(this.chatPic_MouseDown);
			this.chatPic.MouseUp += new System.Windows.Forms.MouseEventHandler(this.chatPic_MouseUp);
			//statusLabel chatThumb
			this.statusLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left;//chatThumbs
			// Fixed x of 227 regardless of panel width; the label stays hidden until BuildLine1
			// finds a contact status to show.
			this.statusLabel.Location = new System.Drawing.Point(227, spaceOnTop);
			this.statusLabel.BackColor = System.Drawing.Color.Transparent;
			this.statusLabel.Name = "statusLabel";
			this.statusLabel.Size = new System.Drawing.Size(48, 16);
			this.statusLabel.TabIndex = 1;
			this.statusLabel.Text = "pending";//chatThumbs
			//add contact pic
			this.addContactPic.Anchor = AnchorStyles.Top | AnchorStyles.Left;

			this.addContactPic.Image = addImage;
			this.addContactPic.Name = "addContactPic";
			this.addContactPic.Size = this.addImage.Size;
			// This position is provisional; BuildLine1 moves the icon again for listening members,
			// using the client panel width and spaceOnTop.
			this.addContactPic.Location = new System.Drawing.Point(this.Width-this.addContactPic.Width-19,0);
			this.addContactPic.Click += new System.EventHandler(addContactPic_Click);
			this.addContactPic.MouseEnter += new System.EventHandler(this.addContactPic_MouseEnter);
			this.addContactPic.MouseLeave += new System.EventHandler(this.addContactPic_MouseLeave);
			//avatar pic
			this.avatarPic.Anchor = AnchorStyles.Top | AnchorStyles.Left;
			this.avatarPic.Image = defaultAvatar;
			this.avatarPic.Location = new System.Drawing.Point(6, spaceOnTop+3);
			this.avatarPic.Name = "avatarPic";
			this.avatarPic.Size = this.defaultAvatar.Size;
			//contextMenu
			this.editContactsMenu.MenuItems.AddRange(
			new System.Windows.Forms.MenuItem[]{this.deleteMenuItem});

			this.deleteMenuItem.Index = 0;
			this.deleteMenuItem.Text = deleteContactString;
			this.deleteMenuItem.Click += new System.EventHandler(this.deleteMenuItem_Click);
			//nameLabel
			this.nameLabel.BackColor = System.Drawing.Color.Transparent;
			this.nameLabel.Location = new System.Drawing.Point(36, spaceOnTop);
			this.nameLabel.Name = "nameLabel";
			this.nameLabel.Height = 16;
			this.nameLabel.Font=new System.Drawing.Font("Arial",(float)11.0,FontStyle.Bold,GraphicsUnit.Pixel,((System.Byte)(0)));

			// Initial name colour: disabled when there is no member, then offline or online;
			// BuildLine1 sets it again whenever the member is rebuilt.
			if(contact==null)
			{
				this.nameLabel.ForeColor = disabledColor;	
			}
			else if(contact.Online==false)
			{
				this.nameLabel.ForeColor = offlineColor;	
			}

			else
			{
				this.nameLabel.ForeColor = onlineColor;	
			}
			this.nameLabel.Size = new System.Drawing.Size(20,16);//new 9pt
			this.nameLabel.AutoSize = true;
			this.nameLabel.MouseHover += new System.EventHandler(this.nameLabel_MouseHover);
			this.nameLabel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.nameLabel_MouseUp);
			this.nameLabel.MouseEnter += new System.EventHandler(this.nameLabel_MouseEnter);
			this.nameLabel.MouseLeave += new System.EventHandler(this.nameLabel_MouseLeave);

			//whenLabel
			this.whenLabel.BackColor = System.Drawing.Color.Transparent;
			// Placed just right of the name; BuildLine1 repositions it using the label's
			// calculated width once the name text is known.
			this.whenLabel.Location = new System.Drawing.Point(this.nameLabel.Right+5, this.nameLabel.Top);
			this.whenLabel.Name = "whenLabel";
			this.whenLabel.Height = 16;
			this.whenLabel.Size = new System.Drawing.Size(80,16);
			this.whenLabel.AutoSize = true;
			this.whenLabel.TextAlign = System.Drawing.ContentAlignment.TopLeft;//chatThumbs
			this.whenLabel.Visible=false;
			
			//expand pic
			this.expandPic=new PictureBox();
			this.expandPic.Image=expandImage;
			// Sits just under the first line: with line1Height 16 and spaceOnTop 4 it is at y = 16
			// + 2 + 4 = 22.
			this.expandPic.Location=new Point(36,this.line1Height+2+spaceOnTop);
			this.expandPic.Size=expandImage.Size;
			this.expandPic.BackColor =System.Drawing.Color.Transparent;
			this.expandPic.Parent=clientPanel;
			this.expandPic.Click += new EventHandler(expandPic_Click);
			this.expandPic.MouseEnter += new EventHandler(this.expandPic_MouseEnter);
			this.expandPic.MouseLeave += new EventHandler(this.expandPic_MouseLeave);

			this.clientPanel.ContextMenu=this.editContactsMenu;
			// Leaving the client panel runs the same handler as leaving the name, so the nick
			// tooltip is also stopped when the pointer exits the whole panel.
			this.clientPanel.MouseLeave+=new EventHandler(this.nameLabel_MouseLeave);
			this.clientPanel.LostFocus+=new EventHandler(this.clientPanel_LostFocus);

			this.clientPanel.Controls.Add(this.expandPic);
			ClientPanel.Controls.Add(this.avatarPic);
			this.clientPanel.Controls.Add(this.nameLabel);
			this.clientPanel.Controls.Add(this.whenLabel);
			this.clientPanel.Controls.Add(this.addContactPic);
			this.clientPanel.Controls.Add(this.statusLabel);//chatThumbs
			this.clientPanel.Controls.Add(this.CommunicationsPanel);		
			communityTrackRows=new CommunityTrackRow[5];
			// Rows stack below the first line: with line1Height 16, spaceOnTop 4 and
			// otherLineHeight 16, row 0 is at y = 20 and row 1 at y = 36; each is 63 pixels
			// narrower than the panel.
			for(int i=0;i<5;i++)
			{
				communityTrackRows[i]=new CommunityTrackRow(contact,i);
				this.communityTrackRows[i].Location = 
						new System.Drawing.Point(48, line1Height+spaceOnTop +otherLineHeight*i);
				this.communityTrackRows[i].Size = new System.Drawing.Size(base.Width-63,otherLineHeight);
				ClientPanel.Controls.Add(communityTrackRows[i]);
				this.communityTrackRows[i].Name="listenerTrack"+i.ToString();
			}
			this.Name = "ContactPanel";
			this.CommunicationsPanel.ResumeLayout(false);
			this.clientPanel.ResumeLayout(false);
			this.ResumeLayout(false);
			// Hidden after layout resumes; BuildLine1 decides which of these three controls a
			// given member shows.
			this.CommunicationsPanel.Visible=false;
			statusLabel.Visible=false;//chatThumbs
			this.addContactPic.Visible=false;		
		}

		/// <summary>
		/// Reads every icon from images embedded in the executing assembly; avatar starts out as
		/// the default avatar.
		/// </summary>
		protected void LoadResources()
		{
			Assembly myAssembly = Assembly.GetExecutingAssembly();
			this.expandImage=Bitmap.FromStream(myAssembly.GetManifestResourceStream("SelteMex.UI_Layer.img.community_tracks_expand.png"));
			this.contractImage=Bitmap.FromStream(myAssembly.GetManifestResourceStream("SelteMex.UI_Layer.img.community_tracks_contract.png"));
			
			this.chatImage=Bitmap.FromStream(myAssembly.GetManifestResourceStream("SelteMex.UI_Layer.img.community_chat.png"));
			this.chatImageDisabled=Bitmap.FromStream(myAssembly.GetManifestResourceStream("SelteMex.UI_Layer.img.community_chat_disabled.png"));
			this.chatImageClicked=Bitmap.FromStream(myAssembly.GetManifestResourceStream("SelteMex.UI_Layer.img.community_chat_clicked.png"));
			this.chatImageHighlighted=Bitmap.FromStream(myAssembly.GetManifestResourceStream("SelteMex.UI_Layer.img.community_chat_rollover.png"));

			this.mailImage=Bitmap.FromStream(myAssembly.GetManifestResourceStream("SelteMex.UI_Layer.img.community_email.png"));
			this.mailImageDisabled=Bitmap.FromStream(myAssembly.GetManifestResourceStream("SelteMex.UI_Layer.img.community_email_disabled.png"));
			this.mailImageClicked=Bitmap.FromStream(myAssembly.GetManifestResourceStream("SelteMex.UI_Layer.img.community_email_clicked.png"));
			this.mailImageHighlighted=Bitmap.FromStream(myAssembly.GetManifestResourceStream("SelteMex.UI_Layer.img.community_email_rollover.png"));

			this.addImage=Bitmap.FromStream(myAssembly.GetManifestResourceStream("SelteMex.UI_Layer.img.community_add.png"));
			
			this.defaultUserPic = Bitmap.FromStream(myAssembly.GetManifestResourceStream("SelteMex.UI_Layer.img.main_logo.png"));
			this.defaultAvatar=Bitmap.FromStream(myAssembly.GetManifestResourceStream("SelteMex.UI_Layer.img.community_default_avatar.png"));
			this.avatar=defaultAvatar;
		}

		/// <summary>
		/// Shows the panel and, for a non-empty panel, grows it to the full track-history height;
		/// an empty panel is made visible with its height unchanged.
		/// </summary>
		public override void Expand()
		{
			this.getMaxHeight();
			if(isEmpty==false)
			{
				this.Visible=true;
				this.Height=this.maxHeight;
			}
			else
			{
				this.Visible=true;
			}
			this.isExpanded=true;

		}

		/// <summary>
		/// Shrinks a non-empty panel to its one-track height; an empty panel is hidden instead.
		/// </summary>
		public override void Contract()
		{
			this.getMinHeight();
			if(isEmpty==false)
			{
				this.Visible=true;
				this.Height=this.minHeight;
			}
			else
			{
				this.Visible=false;
				
			}
			this.isExpanded=false;
		}

		/// <summary>
		/// Height for the first line plus one line per track, capped at five tracks, never below
		/// the minimum. With line1Height 16, spaceOnTop 4, otherLineHeight 16 and spaceOnBottom 2:
		/// three tracks give 16 + 4 + 48 + 2 = 70; eight tracks are capped at 16 + 4 + 80 + 2 =
		/// 102; no tracks give 22, which is raised to the minimum of 38.
		/// </summary>
		public void getMaxHeight()
		{
			if(contact==null)
			{
				// No member: the panel is marked empty and collapses to zero height.
				isEmpty=true;
				maxHeight=0;
				return;
			}
			if(contact.TrackHistory.Count<6)
			{
				maxHeight=line1Height+spaceOnTop+otherLineHeight*contact.TrackHistory.Count+spaceOnBottom;
			}
			else
			{
				maxHeight=line1Height+spaceOnTop+otherLineHeight*5+spaceOnBottom;
			}
			// Also refreshes minHeight and isEmpty, so the clamp below compares against current
			// values.
			getMinHeight();
			if(maxHeight<minHeight)
			{
				maxHeight=minHeight;
			}
		}

		/// <summary>
		/// Height of the first line plus exactly one track line, whatever the history length; with
		/// the values above it is 16 + 4 + 2 + 16 = 38. A non-null member clears isEmpty here.
		/// </summary>
		public void getMinHeight()
		{
			if(contact==null)
			{
				isEmpty=true;
				minHeight=0;
				return;
			}
			else
			{
				isEmpty=false;
			}
			minHeight=line1Height+spaceOnTop+spaceOnBottom;
			minHeight+=otherLineHeight;
		}
		/// <summary>
		/// Turns a play time into a localized suffix beginning with " - ", picking the largest unit
		/// that applies and rounding to the nearest whole unit. Localized templates carry
		/// "**NUMBER**", which is replaced by the count, and a count of exactly 1 uses the singular
		/// resource.
		/// </summary>
		public string playingTimeToString(DateTime trackPlayingTime)
		{
			string timeAgo = string.Empty;
			string returnString = string.Empty;
			// DateTime.MinValue is treated as a track still playing and reported as "Now".
			if(trackPlayingTime==DateTime.MinValue)
			{
				return " - " + myDataMan.ResManager.GetString("Now",myDataMan.CurrentCulture);
			}
			
			DateTime currentTime = DateTime.Now;
			TimeSpan listenedFor = currentTime-trackPlayingTime;
			// A time later than the local clock returns this fixed text instead of a localized
			// one.
			if(currentTime < trackPlayingTime)
				return "future prediction";
			if(listenedFor.Days>0)
			{
				int num = listenedFor.Days;
				// More than 365 days counts in 365-day years, rounding up from a remainder of 183
				// days: 500 days is 1 rem 135, giving one year; 600 days is 1 rem 235, giving two.
				if(num>365)
				{										
					int numYears = num/365;					
					if(num%365 >= 183)
					{
						numYears += 1;
					}
					if(numYears > 1)
					{
						timeAgo = myDataMan.ResManager.GetString("Years_Ago",myDataMan.CurrentCulture);
						returnString = " - " + timeAgo.Replace("**NUMBER**",numYears.ToString());
						return returnString;
					}
					else
					{
						timeAgo = myDataMan.ResManager.GetString("Year_Ago",myDataMan.CurrentCulture);
						returnString = " - " + timeAgo.Replace("**NUMBER**",numYears.ToString());
						return returnString;
					}
				}
				else if(num>30)
				{
					int numMonths = num/30;
					if(num%30>=15)
					{
						numMonths += 1;
					}
					if(numMonths>1)
					{
						timeAgo = myDataMan.ResManager.GetString("Months_Ago",myDataMan.CurrentCulture);
						returnString = " - " + timeAgo.Replace("**NUMBER**",numMonths.ToString());
						return returnString;
					}
					else
					{
						timeAgo = myDataMan.ResManager.GetString("Month_Ago",myDataMan.CurrentCulture);
						returnString = " - " + timeAgo.Replace("**NUMBER**",numMonths.ToString());
						return returnString;
					}
				}
				else if (num>0)
				{
					// A day count is rounded up when 13 or more hours remain: 1 day 14 hours
					// reports two days.
					if(listenedFor.Hours>=13)
					{
						num += 1;
					}
					if(num>1)
					{
						timeAgo = myDataMan.ResManager.GetString("Days_Ago",myDataMan.CurrentCulture);
						returnString = " - " + timeAgo.Replace("**NUMBER**",num.ToString());
						return returnString;
					}
					else
					{
						timeAgo = myDataMan.ResManager.GetString("Day_Ago",myDataMan.CurrentCulture);
						returnString = " - " + timeAgo.Replace("**NUMBER**",num.ToString());
						return returnString;
					}
				}
			}

			// Reached only with less than a day elapsed. More than 30 leftover minutes rounds up,
			// so 1 h 45 min reports two hours while 1 h 30 min reports one.
			int hours = listenedFor.Hours;
			if(hours>0)
			{
				if(listenedFor.Minutes>30)
				{
					hours += 1;
				}
				if(hours>1)
				{
					timeAgo = myDataMan.ResManager.GetString("Hours_Ago",myDataMan.CurrentCulture);
					returnString = " - " + timeAgo.Replace("**NUMBER**",hours.ToString());
					return returnString;
				}
				else
				{
					timeAgo = myDataMan.ResManager.GetString("Hour_Ago",myDataMan.CurrentCulture);
					returnString = " - " + timeAgo.Replace("**NUMBER**",hours.ToString());
					return returnString;
				}
			}

			int minutes = listenedFor.Minutes;
			if(minutes>0)
			{
				// More than 30 leftover seconds rounds up: 5 min 40 s reports six minutes.
				if(listenedFor.Seconds>30)
				{
					minutes += 1;
				}
				if(minutes>1)
				{
					timeAgo = myDataMan.ResManager.GetString("Minutes_Ago",myDataMan.CurrentCulture);
					returnString = " - " + timeAgo.Replace("**NUMBER**",minutes.ToString());
					return returnString;
				}
				else
				{
					timeAgo = myDataMan.ResManager.GetString("Minute_Ago",myDataMan.CurrentCulture);
					returnString = " - " + timeAgo.Replace("**NUMBER**",minutes.ToString());
					return returnString;
				}
			}
			else
			{
				// Under a minute, more than 30 seconds is reported as one minute and anything
				// shorter as "Now".
				if(listenedFor.Seconds>30)
				{
					timeAgo = myDataMan.ResManager.GetString("Minute_Ago",myDataMan.CurrentCulture);
					returnString = " - " + timeAgo.Replace("**NUMBER**","1");//1 minute
					return returnString;
				}
				else
				{
					return " - " + myDataMan.ResManager.GetString("Now",myDataMan.CurrentCulture);
				}
			}
		}

		/// <summary>
		/// Fills the first line (avatar, name, colour, context menu, time) and chooses which of the
		/// add icon, status label or chat-and-mail strip is visible from the member's type and, for
		/// contacts, their status. Does nothing when there is no member.
		/// </summary>
		public virtual void BuildLine1()
		{

			if(contact==null)
				return;
			toolTip1.Active=true;
			if(contact.PictureThumbnailImage!=null)
			{
				avatarPic.Image=contact.PictureThumbnailImage;
			}
			else 
			{
				avatarPic.Image=defaultAvatar;
			}
			nameLabel.Text = contact.Alias;
			if (contact.Online == true)
			{
				nameLabel.ForeColor= onlineColor;
			}
			else
			{
				nameLabel.ForeColor= offlineColor;
			}

			// Only contacts and influence members get the delete menu; every other type loses the
			// menu and instead shows the time its current track was played.
			if(	contact.Type ==MSUser.UserType.CONTACT
				||
				contact.Type ==MSUser.UserType.INFLUENCE )
			{
				this.clientPanel.ContextMenu=this.editContactsMenu;//avatarPic
				this.nameLabel.ContextMenu=this.editContactsMenu;
			}
			else
			{
				nameLabel.ContextMenu=null;
				this.clientPanel.ContextMenu=null;//avatarPic
				whenLabel.Location = new System.Drawing.Point(this.nameLabel.Left+nameLabel.CalculatedWidth, this.nameLabel.Top);
				whenLabel.Text = playingTimeToString(contact.WhosListeningTrackPlayedTime);
				whenLabel.TextAlign = ContentAlignment.TopLeft;
				whenLabel.Visible=true;
			}

			// The tag holds country and picture path joined by "|".
			nameLabel.Tag = (object)(contact.Country+"|"+contact.PicturePath);
			avatarPic.Tag=(object)contact.MsId;

			if(contact.ContentURI!=string.Empty)
			{
				toolTip1.SetToolTip(nameLabel, visitString);
				nameLabel.Cursor = Cursors.Hand;
			}

			// A listening member gets the add icon only when they appear in neither the contact
			// list nor the influence list; the status label and chat strip are hidden.
			if(contact.Type==MSUser.UserType.LISTENING)
			{
				//addContactPic
				this.addContactPic.Location=new Point(this.clientPanel.Width-addContactPic.Width-19,spaceOnTop);
				addContactPic.Tag=(object)contact.Alias;
				this.toolTip1.SetToolTip(addContactPic, addBuddy2);
				ArrayList contactList=myDataMan.ContactList;
				ArrayList influenceList=myDataMan.InfluenceList;

				// IndexOfUser returns -1 when the person is absent. The add icon is offered only
				// when the person is in neither the contact list nor the influence list.
				bool containsInBuddi=(CommunityForm.IndexOfUser(contactList,contact)!=-1);
				bool containsInInfluence=(CommunityForm.IndexOfUser(influenceList,contact)!=-1);
				if(containsInBuddi==false && containsInInfluence==false)
				{	
					addContactPic.Visible=true;
				}
				else addContactPic.Visible=false;
				this.statusLabel.Visible=false;
				this.CommunicationsPanel.Visible=false;
				this.addContactPic.BringToFront();
			}
			else if(contact.Type==MSUser.UserType.CONTACT)
			{
				// This cast assumes that a member of type CONTACT is an MSContact.
				MSContact contactUser=(MSContact)contact;//login form type
				MSContact.Status status=contactUser.ContactStatus;

				switch(status)
				{
					case MSContact.Status.PENDING:
						statusLabel.Text=statusPending;
						this.addContactPic.Visible=false;
						statusLabel.Visible=true;
						CommunicationsPanel.Visible=false;
					break;
					case MSContact.Status.APPROVED:
						// The tooltip that includes the messenger id is only attached for AIM
						// users; for other clients fullchat is set but no chat tooltip is attached
						// here.
						chatPic.Tag= contactUser.MessengerId;
						if(chatPic.Tag!=null && chatPic.Tag.ToString()!="")
						{
							if(contactUser.MessengerClient==MSContact.MessengerType.AIM)
							{
								fullchat=chatToolTip + ", AIM id = "+ contactUser.MessengerId;
								this.toolTip1.SetToolTip(chatPic, fullchat);
							}
							else
							{
								fullchat=chatToolTip;
							}
						}
						// The chat icon is enabled only for an AIM user with a non-empty id,
						// matching the conditions under which chatPic_Click launches a chat.
						if(!(contactUser.MessengerClient==MSContact.MessengerType.AIM)||contactUser.MessengerId==null||contactUser.MessengerId==string.Empty)
						{
							chatPic.Image=chatImageDisabled;
						}
						else
						{
							chatPic.Image=chatImage;
						}
						mailPic.Tag=contactUser.Email;
						if(mailPic.Tag!=null && mailPic.Tag.ToString()!="")
						{
							this.toolTip1.SetToolTip(mailPic, emailToolTip);
						}
						// A null or empty address shows the disabled mail icon.
						if(contactUser.Email==null)
						{
							mailPic.Image=mailImageDisabled;
						}
						else if(contactUser.Email==string.Empty)
						{
							mailPic.Image=mailImageDisabled;
						}
						else
						{
							mailPic.Image=mailImage;
						}
						addContactPic.Visible=false;
						this.statusLabel.Visible=false;
						CommunicationsPanel.Visible=true;
						CommunicationsPanel.BringToFront();
					break;
					case MSContact.Status.REJECTED:
						this.statusLabel.Text=statusRejected;
						addContactPic.Visible=false;
						this.statusLabel.Visible=true;
						CommunicationsPanel.Visible=false;
					break;
					case MSContact.Status.REMOVED:
						statusLabel.Text=statusRemoved;
						this.addContactPic.Visible=false;
						this.statusLabel.Visible=true;
						CommunicationsPanel.Visible=false;
					break;
				}
			}else if(contact.Type==MSUser.UserType.INFLUENCE)
			{
				this.statusLabel.Visible=false;
				this.CommunicationsPanel.Visible=false;
				this.addContactPic.Visible=false;
			}
		}

		/// <summary>
		/// Refreshes the track rows from the member's history, shows the expand icon only when
		/// there is more than one track (one already fits in the minimum height), resizes for the
		/// current state and records the new heights. A null member is stored but nothing else
		/// changes.
		/// </summary>
		public void updateTrackLines(MSUser contact)
		{
			this.contact=contact;
			if(contact==null)
			{
				return;
			}
			// With an empty history row 0 is given a null track.
			if(contact.TrackHistory.Count <1)
			{				
				MSTrack track=null;
				communityTrackRows[0].DoUpdate(track);
			}
			// Only the first five entries are shown, and only rows at indexes below the history
			// count are refreshed by this call.
			for(int i=0;i<contact.TrackHistory.Count;i++)
			{
				MSTrack track=(MSTrack)contact.TrackHistory[i];
				if(i<5)
				{
					communityTrackRows[i].DoUpdate(track);
				}
			}
			if(contact.TrackHistory.Count<2)
			{
				this.expandPic.Visible=false;
			}
			else
			{
				this.expandPic.Visible=true;
			}
			getMinHeight();
			getMaxHeight();
			if(IsExpanded)
			{
				this.Height=this.maxHeight;
			}else
			{
                this.Height=this.minHeight;
			}

			// A minimum-height change takes precedence and records both heights, so only
			// MinHeightChangedEvent is raised even if the maximum changed too.
			if(this.minHeight!=this.oldMinHeight)
			{
				this.oldMinHeight=this.minHeight;
				this.oldMaxHeight=this.maxHeight;
				if(MinHeightChangedEvent!=null)
				{
					this.MinHeightChangedEvent(this,new EventArgs());
				}
			}else if(this.maxHeight!=this.oldMaxHeight)
			{
				this.oldMaxHeight=this.maxHeight;
				if(IsExpanded && MaxHeightChangedEvent!=null)
				{
				this.MaxHeightChangedEvent(this,new EventArgs());
				}
			}
			
		}

		/// <summary>
		/// Rebuilds the whole panel for a new member: first line and track rows, or hidden when
		/// null. For a non-null member, updateTrackLines has already recorded the new heights, so
		/// the comparisons below usually find nothing new; for null, both heights drop to zero and
		/// MinHeightChangedEvent fires if the recorded minimum was non-zero.
		/// </summary>
		public void updateContact(MSUser contact)
		{
			this.contact=contact;
			if(contact!=null)
			{
				this.isEmpty=false;
				this.Visible=true;
				this.BuildLine1();
				this.updateTrackLines(contact);
			}
			else 
			{
				this.isEmpty=true;
				this.Visible=false;
			}
			getMinHeight();
			getMaxHeight();

			if(IsExpanded)
			{
				this.Height=this.maxHeight;
			}else
			{
				this.Height=this.minHeight;
			}

			if(this.minHeight!=this.oldMinHeight)
			{
				this.oldMinHeight=this.minHeight;
				this.oldMaxHeight=this.maxHeight;
				if(MinHeightChangedEvent!=null)
				{
				this.MinHeightChangedEvent(this,new EventArgs());
				}
			}else if(this.maxHeight!=this.oldMaxHeight)
			{
				this.oldMaxHeight=this.maxHeight;
				if(IsExpanded && MaxHeightChangedEvent!=null)
				{
					this.MaxHeightChangedEvent(this,new EventArgs());
				}
			}

		}

		/// <summary>
		/// Same sequence as updateContact but without BuildLine1, so the name, avatar and status
		/// icons keep their previous content and only the track rows and heights change.
		/// </summary>
		public void updateTracks(MSUser contact)
		{
			this.contact=contact;
			if(contact!=null)
			{
				this.isEmpty=false;
				this.Visible=true;
				this.updateTrackLines(contact);
			}
			else 
			{
				this.isEmpty=true;
				this.Visible=false;
			}
			getMinHeight();
			getMaxHeight();

			if(IsExpanded)
			{
			this.Height=this.maxHeight;
			}else
			{
			this.Height=this.minHeight;
			}

			if(this.minHeight!=this.oldMinHeight)
			{
				this.oldMinHeight=this.minHeight;
				this.oldMaxHeight=this.maxHeight;
				if(MinHeightChangedEvent!=null)
				{
				this.MinHeightChangedEvent(this,new EventArgs());
				}
			}else if(this.maxHeight!=this.oldMaxHeight)
			{
				
				this.oldMaxHeight=this.maxHeight;
				if(IsExpanded && MaxHeightChangedEvent!=null)
				{
					this.MaxHeightChangedEvent(this,new EventArgs());
				}
			}

		}

		#region clicks

		/// <summary>
		/// Toggles the panel: swaps the icon image, expands or contracts, raises the matching event
		/// with the icon's own sender and arguments, and loads the tooltip text shown on the next
		/// mouse enter.
		/// </summary>
		protected void expandPic_Click(object sender, System.EventArgs e)
		{//+ click
			if(isExpanded==false)
			{
				this.expandPic.Image=this.contractImage;
				this.Expand();
				if(ContactExpandEvent!=null)
				{
					this.ContactExpandEvent(sender,e);
				}
				this.expandPicTooltip = myDataMan.ResManager.GetString("Contract_Tooltip",myDataMan.CurrentCulture);
			}
			else
			{
				this.expandPic.Image=this.expandImage;
				this.Contract();
				if(this.ContactMinimizeEvent!=null)
				{
					this.ContactMinimizeEvent(sender,e);
				}
				this.expandPicTooltip = myDataMan.ResManager.GetString("Expand_Tooltip",myDataMan.CurrentCulture);
			}
		}//end ExpandPic_Click

		/// <summary>
		/// Reports the member's alias to listeners of ChangeCoListenerToContact; the panel itself
		/// does not change any list.
		/// </summary>
		public void addContactPic_Click(object sender, System.EventArgs e)
		{//addContast
			if(contact==null)return;
			if(ChangeCoListenerToContact!=null)
			{
				ChangeCoListenerToContact(sender,new CommunityContactEventArgs(this.contact.Alias));
			}
		}//end addContactPic_Click

		/// <summary>
		/// For an AIM contact with a non-empty id, asks the shell to open an "aim:goim" link for
		/// that screen name; any error from the launch is ignored. Other messenger types do
		/// nothing.
		/// </summary>
		public void chatPic_Click(object sender, System.EventArgs e)
		{//chat
			if(contact==null)return;
			if(contact.Type==MSUser.UserType.CONTACT)
			{
				MSContact contactUser=(MSContact)contact;//login form type
				if(contactUser.MessengerClient==MSContact.MessengerType.AIM)
				{
					try
					{
						if(contactUser.MessengerId!=String.Empty)
						{
							//chatThumbs
							Process.Start("aim:goim?screenname="+(string)contactUser.MessengerId);//chat with screen name
						}
					}
					catch{}//end try
				}
			}//end if CONTACT
		}//end chatPic_Click

		/// <summary>
		/// Opens a mailto link for the contact's email, falling back to the member's Name when the
		/// email is empty; launch errors are ignored.
		/// </summary>
		public void mailPic_Click(object sender, System.EventArgs e)
		{//mail
			if(contact==null)return;
			if(contact.Type==MSUser.UserType.CONTACT)
			{			
				if(((MSContact)contact).Email!=String.Empty)
				{
					try
					{
						Process.Start("mailto:"+((MSContact)contact).Email);
					}
					catch{}//end try
				}
				else if(contact.Name!=String.Empty)	//end if not empty 
				{
					try
					{
						Process.Start("mailto:"+contact.Name);
					}
					catch{}//end try
				}
			}//end if CONTACT
		}//end mailPic_Click

		/// <summary>
		/// Passes the current member, possibly null, to the delete listeners; the panel does not
		/// remove anything itself.
		/// </summary>
		public void deleteMenuItem_Click(object sender, System.EventArgs e)
		{//delete
			if(DeleteContactEvent!=null)
			{
				this.DeleteContactEvent(sender,contact);
			}
		}//end deleteMenuItem_Click

		/// <summary>
		/// Adds the Left and Top of each ancestor up to and including the containing form, so the
		/// point ends up offset by the form's own position; it is used to place the nick tooltip.
		/// </summary>
		private Point FindPoint(int x, int y)
		{
			Control tempControl=this;
			Form f=this.FindForm();
			while(tempControl!=f)
			{
				tempControl=tempControl.Parent;
				x+=(tempControl.Left);
				y+=(tempControl.Top);
			}
			return new Point(x,y);
		}
		#endregion
		#region tooltip
		/// <summary>
		/// Downloads an image synchronously with a 10-second timeout and scales it to the given
		/// size; any failure, including a malformed address rejected by the Uri constructor,
		/// returns null.
		/// </summary>
		public System.Drawing.Image GetImageFromURI(string uri, System.Drawing.Size sz)
		{
			Image img = null;
			
			int nTimeOut = 10000;

			try
			{	
				new Uri(uri);

				WebRequest myRequest;
				myRequest = WebRequest.Create(uri);

				myRequest.Timeout = nTimeOut;
				WebResponse response = myRequest.GetResponse();
				Bitmap tmp=new Bitmap(100,100);
				tmp = (Bitmap)Image.FromStream(response.GetResponseStream());
				response.Close ();
				if(tmp!=null)
				{
					tmp = new Bitmap (tmp, sz);
				}
				img = tmp;
			}
			catch
			{				
			}

			return img;
		}		

		/// <summary>
		/// Fills the nick tooltip with picture, alias, country and last activity, then shows it
		/// just below the name. When the member has no thumbnail path the tooltip's picture is left
		/// as it was; a failed download shows the default user picture.
		/// </summary>
		public void nameLabel_MouseHover(object sender, System.EventArgs e)
		{//20050628
			if(contact==null) return;
			if(contact.ContentURI!=null && contact.ContentURI.ToString()!=string.Empty)
			{
				this.nameLabel.ForeColor=this.rollOverColor;
			}

			if(contact.PictureThumbnailPath!=string.Empty && contact.PictureThumbnailPath!=null)
			{
				Image img = null;
				try
				{
					// The download runs on the calling thread inside the hover handler, so the
					// interface waits for up to the request timeout.
					Size sz = new Size(nickTooltip.nickPic.Width,nickTooltip.nickPic.Height);
					img = GetImageFromURI(contact.PictureThumbnailPath, sz);
				}
				catch{}

				if (img != null)
				{
					nickTooltip.nickPic.Image = img;
				}
				else 
				{
					nickTooltip.nickPic.Image = defaultUserPic;
				}
			}			

			nickTooltip.nameLabel.Text = contact.Alias;
			// The content address is stored on the tooltip's name label for its own click
			// handling.
			nickTooltip.nameLabel.Tag =(object)contact.ContentURI;//click on the nickTooltip goto web

			string unavailable=myDataMan.ResManager.GetString("Unavailable",myDataMan.CurrentCulture);
			string countryString=myDataMan.ResManager.GetString("Country",myDataMan.CurrentCulture);
			if (contact.Country != string.Empty)
			{
				nickTooltip.countryLabel.Text = countryString + " " + contact.Country;
			}
			else 
			{
				nickTooltip.countryLabel.Text = countryString + " " + unavailable;
			}

			string lastActivityString=myDataMan.ResManager.GetString("Last_Activity",myDataMan.CurrentCulture);
			// A last-activity time of DateTime.MinValue means no value is known; online members
			// show "Now"; otherwise the time uses the general short date-and-time format.
			if(contact.LastActivityTime == DateTime.MinValue)
			{	
				nickTooltip.lastActivityLabel.Text = lastActivityString + " " + unavailable;
			}
			else if (contact.Online) 
			{
				nickTooltip.lastActivityLabel.Text = lastActivityString + 
					myDataMan.ResManager.GetString("Now",myDataMan.CurrentCulture);
			}
			else 
			{
				nickTooltip.lastActivityLabel.Text = lastActivityString + 
					contact.LastActivityTime.ToString("g");
			}	

			nickTooltip.Location=FindPoint(this.Left+10,this.Top+ spaceOnTop+nameLabel.Height);
			nickTooltip.Show(400,800);					
		}
				
		/// <summary>
		/// Runs when the pointer leaves the name or the client panel: stops the nick tooltip,
		/// restores the online or offline colour, notifies hide listeners when there is a member,
		/// and clears the name tooltip.
		/// </summary>
		public void nameLabel_MouseLeave(object sender, System.EventArgs e)
		{
			if (nickTooltip != null)
			{
				nickTooltip.StopShow();
			}
			if(contact!=null)
			{
				if (contact.Online == true)
				{
					nameLabel.ForeColor = onlineColor;
				}
				else
				{
					nameLabel.ForeColor = offlineColor;
				}
				if(this.ContactPanelNickTooltipHideEvent!=null)
				{
					this.ContactPanelNickTooltipHideEvent(this,e);
				}
			}
			this.toolTip1.SetToolTip(this.nameLabel, "");
		}
				
		/// <summary>
		/// Only names with a content address get the roll-over colour, the visit tooltip and a show
		/// notification.
		/// </summary>
		private void nameLabel_MouseEnter(object sender, System.EventArgs e)
		{//20050628
			if(contact==null) return;
			if(contact.ContentURI!=null && contact.ContentURI.ToString()!=string.Empty)
			{
				nameLabel.ForeColor = rollOverColor;
				this.toolTip1.SetToolTip(this.nameLabel, visitString);

				if(this.ContactPanelNickTooltipShowEvent!=null)
				{
					this.ContactPanelNickTooltipShowEvent(this,e);
				}
			}
		}
				
		/// <summary>
		/// A left click opens the content address only when it parses as an absolute http or https
		/// URI; any other scheme or an unparsable value is not launched, and launch errors are
		/// ignored.
		/// </summary>
		private void nameLabel_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			this.ignoreClick = false;//chatThumb
			if(contact==null)return;
			if(e.Button!= System.Windows.Forms.MouseButtons.Left)
			{
				return;
			}
			try
			{
				if(contact.ContentURI!=null && contact.ContentURI.ToString()!=string.Empty)
				{
					Uri link;
					if(Uri.TryCreate(contact.ContentURI, UriKind.Absolute, out link)
						&& (link.Scheme==Uri.UriSchemeHttp || link.Scheme==Uri.UriSchemeHttps))
					{
						Process.Start(contact.ContentURI); 
					}
				}                   
			}
			catch {}
		}
		#endregion
		/// <summary>
		/// Uses the tooltip text chosen by the last expand or contract click.
		/// </summary>
		private void expandPic_MouseEnter(object sender, System.EventArgs e)
		{
			this.toolTip1.SetToolTip(this.expandPic, this.expandPicTooltip);

		}

		private void expandPic_MouseLeave(object sender, System.EventArgs e)
		{
			this.toolTip1.SetToolTip(this.expandPic, "");
		}
		
		//just a hack to make it easier to handle mouse leave when the
		//tooltip is showing
		private void clientPanel_LostFocus(object sender, EventArgs e)
		{
			if (nickTooltip != null)
			{
				nickTooltip.StopShow();
			}
		}
		
		/**
         * chatThumb
         */		
		private void addContactPic_MouseEnter(object sender, System.EventArgs e)
		{
			this.toolTip1.SetToolTip(this.addContactPic, this.addBuddy2);
		}
				
		private void addContactPic_MouseLeave(object sender, System.EventArgs e)
		{
			this.toolTip1.SetToolTip(this.addContactPic, "");
		}
						
		/**
         * chatThumb chat
         */		
		private void chatPic_MouseEnter(object sender, System.EventArgs e)
		{
			// Skipped after a right-button press on this icon until a mouse-up clears ignoreClick.
			if(this.ignoreClick==true)
			{
				return;
			}
			if(contact==null)return;
			if(contact.Type==MSUser.UserType.CONTACT)
			{
				MSContact contactUser=(MSContact)contact;//login form type
				// Highlight and tooltip appear only when the chat icon is enabled, that is an AIM
				// contact with an id.
				if(contactUser.MessengerClient==MSContact.MessengerType.AIM)
				{
					if(contactUser.MessengerId!=String.Empty)
					{
						toolTip1.SetToolTip(this.chatPic, fullchat);
						this.chatPic.Image=this.chatImageHighlighted;
					}
				}
			}//end if CONTACT
		}
				
		private void chatPic_MouseLeave(object sender, System.EventArgs e)
		{
			toolTip1.SetToolTip(this.chatPic, "");
			if(contact==null)return;
			if(contact.Type==MSUser.UserType.CONTACT)
			{
				MSContact contactUser=(MSContact)contact;//login form type
				// Restores the normal image only in the enabled case, so a disabled icon keeps its
				// disabled image.
				if(contactUser.MessengerClient==MSContact.MessengerType.AIM && contactUser.MessengerId!=String.Empty)
				{
					this.chatPic.Image=chatImage;
				}
			}//end if CONTACT
		}
				
		private void mailPic_MouseEnter(object sender, System.EventArgs e)
		{
			if(contact==null)return;
			if(contact.Type==MSUser.UserType.CONTACT)
			{
				MSContact contactUser=(MSContact)contact;
				// These mail handlers treat the icon as active when either the email or the Name
				// is non-empty, the same fallback mailPic_Click uses.
				if(contactUser.Email!=String.Empty || contactUser.Name!=String.Empty)
				{
					toolTip1.SetToolTip(this.mailPic, emailToolTip);
					this.mailPic.Image=this.mailImageHighlighted;
				}
			}
		}
				
		private void mailPic_MouseLeave(object sender, System.EventArgs e)
		{
			toolTip1.SetToolTip(this.mailPic, "");
			if(contact==null)return;
			if(contact.Type==MSUser.UserType.CONTACT)
			{
				MSContact contactUser=(MSContact)contact;
				if(contactUser.Email!=String.Empty || contactUser.Name!=String.Empty)
				{
					this.mailPic.Image=this.mailImage;
				}
			}
		}
				
		private void mailPic_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Only the left button gives the pressed look.
			if(e.Button==System.Windows.Forms.MouseButtons.Left)
			{
				if(contact==null)return;
				if(contact.Type==MSUser.UserType.CONTACT)
				{
					MSContact contactUser=(MSContact)contact;
					if(contactUser.Email!=String.Empty || contactUser.Name!=String.Empty)
					{
						this.mailPic.Image=this.mailImageClicked;
					}
				}
			}
		}
				
		private void mailPic_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			this.ignoreClick = false;//chatThumbs
			if(contact==null)return;
			if(contact.Type==MSUser.UserType.CONTACT)
			{
				MSContact contactUser=(MSContact)contact;
				if(contactUser.Email!=String.Empty || contactUser.Name!=String.Empty)
				{
					this.mailPic.Image=this.mailImage;
				}
			}
		}
				
		private void chatPic_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{	
			// A right-button press marks the chat icon so the next mouse enter does not highlight
			// it.
			if(e.Button==System.Windows.Forms.MouseButtons.Right)
			{
				this.ignoreClick = true;//chatThumbs
				return;
			}
			if (e.Button==System.Windows.Forms.MouseButtons.Left)
			{
				if(contact==null)return;
				if(contact.Type==MSUser.UserType.CONTACT)
				{
					MSContact contactUser=(MSContact)contact;//login form type
					if(contactUser.MessengerClient==MSContact.MessengerType.AIM)
					{
						if(contactUser.MessengerId!=String.Empty)	//end if not empty 
						{
						    // The pressed look for chat reuses the highlighted image.
						    this.chatPic.Image=this.chatImageHighlighted;
						}
					}
				}//end if CONTACT
			}//end IF LEFT MOUSE BUTTON
		}
				
		private void chatPic_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Releasing clears the right-button mark and restores the normal image when chat is
			// enabled.
			this.ignoreClick = false;//chatThumbs
			if(contact==null)return;
			if(contact.Type==MSUser.UserType.CONTACT)
			{
				MSContact contactUser=(MSContact)contact;//login form type
				if(contactUser.MessengerClient==MSContact.MessengerType.AIM && contactUser.MessengerId!=String.Empty)
				{
					this.chatPic.Image=chatImage;
				}
			}//end if CONTACT
		}

		private void nickToolTip_NickToolTipHideEvent (object sender, System.EventArgs e)
		{
		}


		private void TrackRow_MouseHover(object sender, System.EventArgs e)
		{

		}

	}	
}
