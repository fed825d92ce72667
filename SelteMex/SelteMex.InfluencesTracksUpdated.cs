namespace SelteMex
{
	/// <summary>
	/// Summary description for SelteMex.InfluencesTracksUpdated.
	/// </summary>
	public delegate void InfluencesTracksUpdated();
}
