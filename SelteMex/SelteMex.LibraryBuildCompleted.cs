using WelriRia;
namespace SelteMex
{
	/// <summary>
	/// Summary description for SelteMex.LibraryBuildCompleted.
	/// </summary>
	public delegate void LibraryBuildCompleted();
}
