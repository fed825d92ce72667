namespace SelteMex
{
	/// <summary>
	/// Summary description for SelteMex.OnEnabled.
	/// </summary>
	public delegate void OnEnabled();
}
