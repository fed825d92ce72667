namespace SelteMex
{
	/// <summary>
	/// Summary description for SelteMex.FinishedValidatingUser.
	/// </summary>
	public delegate void FinishedValidatingUser();
}
