namespace SelteMex
{
	/// <summary>
	/// Summary description for SelteMex.OnlineStatusChange.
	/// </summary>
	public delegate void OnlineStatusChange();
}
