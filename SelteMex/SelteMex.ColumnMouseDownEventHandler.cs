using System;
namespace SelteMex
{
	/// <summary>
	/// Summary description for SelteMex.ColumnMouseDownEventHandler.
	/// </summary>
	public delegate void ColumnMouseDownEventHandler(Object sender, ColumnEventArgs e);
}
