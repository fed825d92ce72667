namespace SelteMex
{
	/// <summary>
	/// Summary description for SelteMex.StartupFinished.
	/// </summary>
	public delegate void StartupFinished();
}
