namespace SelteMex
{
	/// <summary>
	/// Summary description for SelteMex.ClientVersionAvailableChange.
	/// </summary>
	public delegate void ClientVersionAvailableChange();
}
