namespace SelteMex
{
	/// <summary>
	/// Summary description for SelteMex.OnExit.
	/// </summary>
	public delegate void OnExit();
}
