namespace SelteMex
{
	/// <summary>
	/// Summary description for SelteMex.ControllerHasShutDown.
	/// </summary>
	public delegate void ControllerHasShutDown();
}
