using System.Windows.Forms;

namespace SelteMex
{
	/// <summary>
	/// Summary description for NumericTextBox.
	/// </summary>
	public class NumericTextBox : System.Windows.Forms.TextBox
	{
		public NumericTextBox()
		{
			KeyPress += new KeyPressEventHandler(NumericTextBox_KeyPress);
		}

		private void NumericTextBox_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			//If is not number ignore the key
			if ((e.KeyChar < '0' || e.KeyChar > '9')  && e.KeyChar != (char)Keys.Back && e.KeyChar != (char)Keys.Delete)// Allow backspace and delete
			{
				e.Handled = true;
			}  
		}
	}
}
