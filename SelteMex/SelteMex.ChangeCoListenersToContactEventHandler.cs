using System;
namespace SelteMex
{
	/// <summary>
	/// Summary description for SelteMex.ChangeCoListenerToContactEventHandler.
	/// </summary>
	public delegate void ChangeCoListenerToContactEventHandler(Object sender, CommunityContactEventArgs e);
}
