using System;
namespace SelteMex
{
	/// <summary>
	/// Summary description for SelteMex.ColumnClickEventHandler.
	/// </summary>
	public delegate void ColumnClickEventHandler(Object sender, ColumnEventArgs e);
}
