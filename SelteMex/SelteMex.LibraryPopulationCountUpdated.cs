namespace SelteMex
{
	/// <summary>
	/// Summary description for SelteMex.LibraryPopulationCountUpdated.
	/// </summary>
	public delegate void LibraryPopulationCountUpdated();
}
