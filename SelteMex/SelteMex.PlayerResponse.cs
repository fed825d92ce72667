namespace SelteMex
{
	/// <summary>
	/// Summary description for PlayerResponse.
	/// </summary>
	public enum PlayerResponse { SUCCESS, PLAYERDISABLED, ERROR };
}
