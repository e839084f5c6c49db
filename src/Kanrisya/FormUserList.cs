using System;
using System.Windows.Forms;

namespace FenroZa.com.Zebra5.Kanrisya
{
	/// <summary>
	/// 利用者管理
	/// </summary>
	public class FormUserList : System.Windows.Forms.Form
	{
		public FormUserList()
		{
			this.Text = "利用者管理";
		}

	}
}
