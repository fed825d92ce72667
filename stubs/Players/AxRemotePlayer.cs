// Stand-in for the player's remoting ActiveX control (AxRemotePlayerLib.AxRemotePlayer of 001), which this
// platform cannot host: a plain control whose GetPlayerObject() gives the remoted player, one Windows Media Player
// stand-in for the whole process (the user's running player).
using System.Windows.Forms;
using Microsoft.MediaPlayer.Interop;

namespace AxRemotePlayerLib
{
	public class AxRemotePlayer : Control
	{
		private static readonly WindowsMediaPlayerClass player = new WindowsMediaPlayerClass();

		public virtual object GetPlayerObject()
		{
			return player;
		}
	}
}
