using System;
namespace SelteMex
{
	/// <summary>
	/// Summary description for SelteMex.ColumnEnterEventHandler.
	/// </summary>
	public delegate void ColumnEnterEventHandler(Object sender, ColumnEventArgs e);
}
