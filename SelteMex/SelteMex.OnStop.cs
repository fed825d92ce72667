using WelriRia;

namespace SelteMex
{
	/// <summary>
	/// Summary description for SelteMex.OnStop.
	/// </summary>
	public delegate void OnStop(MSPlayedTrack t);
}
