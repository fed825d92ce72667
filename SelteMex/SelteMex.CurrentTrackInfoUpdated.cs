namespace SelteMex
{
	/// <summary>
	/// Summary description for SelteMex.CurrentTrackInfoUpdated.
	/// </summary>
	public delegate void CurrentTrackInfoUpdated();
}
