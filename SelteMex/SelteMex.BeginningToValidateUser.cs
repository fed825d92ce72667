namespace SelteMex
{
	/// <summary>
	/// Summary description for SelteMex.BeginningToValidateUser.
	/// </summary>
	public delegate void BeginningToValidateUser();
}
