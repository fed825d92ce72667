using WelriRia;

namespace SelteMex
{
	/// <summary>
	/// Summary description for SelteMex.OnPlay.
	/// </summary>
	public delegate void OnPlay(MSPlayedTrack t);
}
