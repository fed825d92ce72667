namespace SelteMex
{
	/// <summary>
	/// Summary description for SelteMex.PlayerType.
	/// </summary>
	public enum PlayerType { ITUNES, WMP, ALL };
}
