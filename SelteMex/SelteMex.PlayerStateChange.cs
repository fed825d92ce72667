namespace SelteMex
{
	/// <summary>
	/// Summary description for SelteMex.PlayerStateChange.
	/// </summary>
	public delegate void PlayerStateChange();
}
