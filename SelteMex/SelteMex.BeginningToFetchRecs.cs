namespace SelteMex
{
	/// <summary>
	/// Summary description for SelteMex.BeginningToFetchRecs.
	/// </summary>
	public delegate void BeginningToFetchRecs();
}
