namespace SelteMex
{
	/// <summary>
	/// Summary description for SelteMex.CurrentTrackAllTagsUpdated.
	/// </summary>
	public delegate void CurrentTrackAllTagsUpdated();
}
