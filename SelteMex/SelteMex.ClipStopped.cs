namespace SelteMex
{
	/// <summary>
	/// Summary description for SelteMex.ClipStopped.
	/// </summary>
	public delegate void ClipStopped();
}
