namespace SelteMex
{
	/// <summary>
	/// Summary description for SelteMex.ReachedServerChange.
	/// </summary>
	public delegate void ReachedServerChange();
}
