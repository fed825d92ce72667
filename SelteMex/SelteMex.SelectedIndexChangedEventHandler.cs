using System;
namespace SelteMex
{
	/// <summary>
	/// Summary description for SelteMex.SelectedIndexChangedEventHandler.
	/// </summary>
	public delegate void SelectedIndexChangedEventHandler(Object sender, ColumnEventArgs e);
}
