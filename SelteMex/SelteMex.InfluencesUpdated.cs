namespace SelteMex
{
	/// <summary>
	/// Summary description for SelteMex.InfluencesUpdated.
	/// </summary>
	public delegate void InfluencesUpdated();
}
