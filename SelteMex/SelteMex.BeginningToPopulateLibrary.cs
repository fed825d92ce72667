namespace SelteMex
{
	/// <summary>
	/// Summary description for SelteMex.BeginningToPopulateLibrary.
	/// </summary>
	public delegate void BeginningToPopulateLibrary();
}
