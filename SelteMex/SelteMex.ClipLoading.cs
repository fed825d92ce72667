namespace SelteMex
{
	/// <summary>
	/// Summary description for SelteMex.ClipLoading.
	/// </summary>
	public delegate void ClipLoading();
}
