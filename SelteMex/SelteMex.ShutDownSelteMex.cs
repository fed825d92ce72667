namespace SelteMex
{
	/// <summary>
	/// Summary description for SelteMex.ShutDownSelteMex.
	/// </summary>
	public delegate void ShutDownSelteMex();
}
