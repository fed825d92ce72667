namespace SelteMex
{
	/// <summary>
	/// Summary description for CurrentTrackRecsUpdated.
	/// </summary>
	public delegate void CurrentTrackRecsUpdated();
}
