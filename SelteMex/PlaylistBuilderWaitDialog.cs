using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using WelriRia;

namespace SelteMex
{
	/// <summary>
	/// Summary description for PlaylistBuilderWaitDialog.
	/// </summary>
	public class PlaylistBuilderWaitDialog : WaitDialog
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public PlaylistBuilderWaitDialog(string message, string title)
			: base(message, title)
		{
			
			// InitializeComponent sets the size to 300x300, so the Height and Width below must be
			// assigned after it to take effect.
			InitializeComponent();

			// Before Simple Message Box this is same as base, overrite height and width
			Height=95;
			Width=320;
		}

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
			components = new System.ComponentModel.Container();
			//
			// PlaylistBuilderWaitDialog
			//
			this.Size = new System.Drawing.Size(300,300);
			this.Text = "PlaylistBuilderWaitDialog";
		}
		#endregion		
		#region Event functions

		/// <summary>
		/// This closes the dialog once the current playlist info arrives. The class never
		/// subscribes it itself, so whoever shows the dialog must hook it up.
		/// </summary>
		public void myController_CurrentPlaylistInfoUpdated()
		{
			Close();
		}
		#endregion
	}
}
