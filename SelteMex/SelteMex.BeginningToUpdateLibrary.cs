namespace SelteMex
{
	/// <summary>
	/// Summary description for SelteMex.BeginningToUpdateLibrary.
	/// </summary>
	public delegate void BeginningToUpdateLibrary();
}
