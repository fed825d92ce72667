namespace SelteMex
{
	/// <summary>
	/// Summary description for SelteMex.FinishedPopulatingLibrary.
	/// </summary>
	public delegate void FinishedPopulatingLibrary();
}
