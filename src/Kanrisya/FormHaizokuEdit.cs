using System;
using System.Windows.Forms;

namespace FenroZa.com.Zebra5.Kanrisya
{
	/// <summary>
	/// 配属名称の設定
	/// </summary>
	public class FormHaizokuEdit : System.Windows.Forms.Form
	{
		public FormHaizokuEdit()
		{
			this.Text = "配属名称の設定";
		}

	}
}
