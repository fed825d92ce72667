using WelriRia;

namespace SelteMex
{
	/// <summary>
	/// Summary description for SelteMex.OnPause.
	/// </summary>
	public delegate void OnPause(MSPlayedTrack t);
}
