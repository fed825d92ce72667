namespace SelteMex
{
	/// <summary>
	/// Summary description for SelteMex.PlayingState.
	/// </summary>
	public enum PlayingState { PLAYING, PAUSED, STOPPED};
}
