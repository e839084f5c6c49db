using System;
using System.Windows.Forms;

namespace FenroZa.com.Zebra5.Kanrisya
{
	/// <summary>
	/// データ入出力
	/// </summary>
	public class FormTextIO : System.Windows.Forms.Form
	{
		public FormTextIO()
		{
			this.Text = "データ入出力";
		}

	}
}
