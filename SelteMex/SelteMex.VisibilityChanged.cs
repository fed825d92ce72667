namespace SelteMex
{
	/// <summary>
	/// Summary description for SelteMex.VisibilityChanged.
	/// </summary>
	public delegate void VisibilityChanged();
}
