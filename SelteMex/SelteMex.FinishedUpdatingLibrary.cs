namespace SelteMex
{
	/// <summary>
	/// Summary description for SelteMex.FinishedUpdatingLibrary.
	/// </summary>
	public delegate void FinishedUpdatingLibrary();
}
