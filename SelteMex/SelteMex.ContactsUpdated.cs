namespace SelteMex
{
	/// <summary>
	/// Summary description for SelteMex.ContactsUpdated.
	/// </summary>
	public delegate void ContactsUpdated();
}
