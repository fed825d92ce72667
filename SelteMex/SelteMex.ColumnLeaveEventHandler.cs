using System;
namespace SelteMex
{
	/// <summary>
	/// Summary description for SelteMex.ColumnLeaveEventHandler.
	/// </summary>
	public delegate void ColumnLeaveEventHandler(Object sender, ColumnEventArgs e);
}
