namespace SelteMex
{
	/// <summary>
	/// Summary description for SelteMex.ListenersUpdated.
	/// </summary>
	public delegate void ListenersUpdated();
}
