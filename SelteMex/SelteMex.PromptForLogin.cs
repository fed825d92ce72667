namespace SelteMex
{
	/// <summary>
	/// Summary description for SelteMex.PromptForLogin.
	/// </summary>
	public delegate void PromptForLogin();
}
