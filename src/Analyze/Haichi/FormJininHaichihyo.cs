using System;
using System.Windows.Forms;

namespace FenroZa.com.Zebra5.Analyze.Haichi
{
	/// <summary>
	/// 人員配置表
	/// </summary>
	public class FormJininHaichihyo : System.Windows.Forms.Form
	{
		public FormJininHaichihyo()
		{
			this.Text = "人員配置表";
		}

	}
}
