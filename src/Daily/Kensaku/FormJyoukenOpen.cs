using System;
using System.Windows.Forms;

namespace FenroZa.com.Zebra5.Daily.Kensaku
{
	/// <summary>
	/// 条件式を開く
	/// </summary>
	public class FormJyoukenOpen : System.Windows.Forms.Form
	{
		public FormJyoukenOpen()
		{
			this.Text = "条件式を開く";
		}
		public string Mode { set { } }
		public int Kensaku_no { get { return 0; } }
	}
}
