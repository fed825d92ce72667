namespace SelteMex
{
	/// <summary>
	/// Summary description for SelteMex.PlayerAvailabilityChange.
	/// </summary>
	public delegate void PlayerAvailabilityChange();
}
