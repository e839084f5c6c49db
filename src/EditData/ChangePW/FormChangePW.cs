using System;
using System.Windows.Forms;

namespace FenroZa.com.Zebra5.EditData.ChangePW
{
	/// <summary>
	/// パスワード変更
	/// </summary>
	public class FormChangePW : System.Windows.Forms.Form
	{
		public FormChangePW()
		{
			this.Text = "パスワード変更";
		}

	}
}
