/*
 * Limits a text box to 15 characters and lets only digits, dots, backspace and the DEL character
 * through.
 */
using System.Windows.Forms;

namespace SelteMex
{
	public class IPAddressBox : TextBox
	{
		public IPAddressBox ()
		{
			this.MaxLength = 15;
			this.KeyPress += new KeyPressEventHandler(IPAddressBox_KeyPress);
		}

		//Check for valid input (periods and numbers)
		private void IPAddressBox_KeyPress(object sender, KeyPressEventArgs e) 
		{

			if((e.KeyChar < '0' || e.KeyChar > '9') && e.KeyChar != '\b' && e.KeyChar != '.' && e.KeyChar != '\x7F')
			{
				// Any other character is marked handled, so it never reaches the text.
				e.Handled = true;
			}
		}


	}
}
