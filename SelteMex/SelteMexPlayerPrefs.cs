/*
 * A transparent panel with three radio buttons that map to PlayerType ITUNES, WMP and ALL. Setting
 * PreferredPlayer stores the value and selects the matching button, and SaveData copies the
 * checked button back into the stored value, so a user's click only reaches the property after
 * SaveData runs. The constructor sets fixed English texts, which InitControl replaces with
 * localized strings when a resource manager exists.
 */
using System.Data;
using System.Drawing;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using WelriRia;

namespace SelteMex
{
	public class SelteMexPlayerPrefs : System.Windows.Forms.Panel
	{
		private System.Windows.Forms.Label InstructionsLabel;
		private System.Windows.Forms.RadioButton iTunesRadio;
		private System.Windows.Forms.RadioButton WMPRadio;
		private System.Windows.Forms.RadioButton BothRadio;

		private PlayerType preferredPlayer;
		public PlayerType PreferredPlayer
		{
			get{ return preferredPlayer; }
			set
			{
				preferredPlayer = value;
				// A value outside these three cases is still stored, but no button is selected.
				switch ( value )
				{
					case PlayerType.ITUNES:
						iTunesRadio.Select();
						break;
					case PlayerType.WMP:
						WMPRadio.Select();
						break;
					case PlayerType.ALL:
						BothRadio.Select();
						break;
				}
			}
		}

		public SelteMexPlayerPrefs()
		{
			this.Width = 300;
			this.Height = 150;

			this.BackColor = Color.Transparent;

			InstructionsLabel = new Label();
			InstructionsLabel.Left = 40;
			InstructionsLabel.Top = 10;
			InstructionsLabel.Width = 270;
			InstructionsLabel.Height = 30;
			InstructionsLabel.Text = "PROMPT";

			this.Controls.Add( InstructionsLabel );

			iTunesRadio = new RadioButton();
			iTunesRadio.Location = new Point( 100, 45 );
			iTunesRadio.Width = 100;
			iTunesRadio.Text = "ITUNES";

			this.Controls.Add( iTunesRadio );

			WMPRadio = new RadioButton();
			WMPRadio.Location = new Point( 100, 70 );
			WMPRadio.Width = 200;
			WMPRadio.Text = "WMP";

			this.Controls.Add( WMPRadio );

			BothRadio = new RadioButton();
			BothRadio.Location = new Point( 100, 95 );
			BothRadio.Width = 150;
			BothRadio.Text = "BOTH";

			this.Controls.Add( BothRadio );

			// These English texts overwrite the placeholders set above, and they stay only if
			// InitControl finds no resource manager.
			InstructionsLabel.Text = "Select which music player you would like to open when SelteMex starts:";
			iTunesRadio.Text = "iTunes";
			WMPRadio.Text = "Windows Media Player";
			BothRadio.Text = "Always ask";
		}

		public void InitControl( DataManager dataMan, SelteMexController controller )
		{
			if ( dataMan.ResManager != null )
			{
				InstructionsLabel.Text = dataMan.ResManager.GetString( "PlayerPrefs_Prompt", dataMan.CurrentCulture );
				iTunesRadio.Text = dataMan.ResManager.GetString( "PlayerPrefs_iTunes", dataMan.CurrentCulture );
				WMPRadio.Text = dataMan.ResManager.GetString( "PlayerPrefs_WMP", dataMan.CurrentCulture );
				BothRadio.Text = dataMan.ResManager.GetString( "PlayerPrefs_Both", dataMan.CurrentCulture );
			}
		}

		/// <summary>
		/// Save the values the user has entered 
		/// </summary>
		public void SaveData()
		{
			// If no button is checked, preferredPlayer keeps its earlier value.
			if ( iTunesRadio.Checked )
			{
				preferredPlayer = PlayerType.ITUNES;
			}
			else if ( WMPRadio.Checked )
			{
				preferredPlayer = PlayerType.WMP;
			}
			else if ( BothRadio.Checked )
			{
				preferredPlayer = PlayerType.ALL;
			}
		}
	}
}
