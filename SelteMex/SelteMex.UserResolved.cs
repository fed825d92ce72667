using WelriRia;

namespace SelteMex
{
	/// <summary>
	/// Summary description for SelteMex.UserResolved.
	/// </summary>
	public delegate void UserResolved(MSUser user);
}
