/*
 * Delegate types used to signal network failure, finished or cancelled builds, and finished
 * updates.
 */
namespace SelroTra
{
	public delegate void NetworkFailure();

	public delegate void FinishedBuilding();

	public delegate void CancelledBuilding();
	
	public delegate void FinishedUpdating();
}
