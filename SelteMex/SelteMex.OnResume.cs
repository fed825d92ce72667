using WelriRia;

namespace SelteMex
{
	/// <summary>
	/// Summary description for SelteMex.OnResume.
	/// </summary>
	public delegate void OnResume(MSPlayedTrack t);
}
