using System;
using System.Windows.Forms;

namespace FenroZa.com.Zebra5.Print.FreePrint
{
	/// <summary>
	/// 帳票印刷
	/// </summary>
	public class FormFreePrint : System.Windows.Forms.Form
	{
		public FormFreePrint()
		{
			this.Text = "帳票印刷";
		}

	}
}
