using System;
namespace SelteMex
{
	/// <summary>
	/// Summary description for SelteMex.ColumnDoubleClickEventHandler.
	/// </summary>
	public delegate void ColumnDoubleClickEventHandler(Object sender, ColumnEventArgs e);
}
