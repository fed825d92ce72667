namespace SelteMex
{
	/// <summary>
	/// Summary description for SelteMex.ClipPlaying.
	/// </summary>
	public delegate void ClipPlaying();
}
