namespace SelteMex
{
	/// <summary>
	/// Summary description for CommandStatus.
	/// </summary>
	public enum CommandStatus 
	{
		/// <summary>
		/// Values take the default numbering from 0, so reordering them changes any stored or
		/// compared integer.
		/// </summary>
		NETWORK_ERROR,
		ERROR,
		FAILURE,
		SUCCESS
	}
}
