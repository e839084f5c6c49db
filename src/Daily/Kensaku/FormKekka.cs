using System;
using System.Windows.Forms;

namespace FenroZa.com.Zebra5.Daily.Kensaku
{
	/// <summary>
	/// 検索結果
	/// </summary>
	public class FormKekka : System.Windows.Forms.Form
	{
		public FormKekka()
		{
			this.Text = "検索結果";
		}
		public string Sql { set { } }
	}
}
