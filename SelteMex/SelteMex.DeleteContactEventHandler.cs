using System;
using WelriRia;
namespace SelteMex
{
	/// <summary>
	/// Summary description for SelteMex.DeleteContactEventHandler.
	/// </summary>
	public delegate void DeleteContactEventHandler(Object sender, MSUser user);
}
