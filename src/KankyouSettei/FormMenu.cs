using System;
using System.Windows.Forms;

namespace FenroZa.com.Zebra5.KankyouSettei
{
	/// <summary>
	/// 環境設定
	/// </summary>
	public class FormMenu : System.Windows.Forms.Form
	{
		public FormMenu()
		{
			this.Text = "環境設定";
		}
		public string User_id { set { } }
	}
}
