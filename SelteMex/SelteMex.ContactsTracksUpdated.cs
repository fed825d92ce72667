namespace SelteMex
{
	/// <summary>
	/// Summary description for SelteMex.ContactsTracksUpdated.
	/// </summary>
	public delegate void ContactsTracksUpdated();
}
