namespace SelteMex
{
	/// <summary>
	/// Summary description for SelteMex.LibraryState.
	/// </summary>
	public enum LibraryState { UNKNOWN, CREATED, PARTIAL, BUILT, CANCELLED, PARTIAL_REBUILD};
}
