namespace SelteMex
{
	/// <summary>
	/// Summary description for SelteMex.CurrentDisplayState.
	/// </summary>
	public enum DisplayState { minimized, expanded };
}
