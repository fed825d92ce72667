using System;
namespace SelteMex
{
	/// <summary>
	/// Summary description for SelteMex.ColumnMouseUpEventHandler.
	/// </summary>
	public delegate void ColumnMouseUpEventHandler(Object sender, ColumnEventArgs e);
}
