namespace SelteMex
{
	/// <summary>
	/// Summary description for SelteMex.OnDisabled.
	/// </summary>
	public delegate void OnDisabled();
}
