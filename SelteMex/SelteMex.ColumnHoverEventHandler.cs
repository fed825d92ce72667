using System;
namespace SelteMex
{
	/// <summary>
	/// Summary description for SelteMex.ColumnHoverEventHandler.
	/// </summary>
	public delegate void ColumnHoverEventHandler(Object sender, ColumnEventArgs e);
}
