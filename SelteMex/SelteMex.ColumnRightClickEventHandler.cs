using System;
namespace SelteMex
{
	/// <summary>
	/// Summary description for SelteMex.ColumnRightClickEventHandler.
	/// </summary>
	public delegate void ColumnRightClickEventHandler(Object sender, ColumnEventArgs e);
}
