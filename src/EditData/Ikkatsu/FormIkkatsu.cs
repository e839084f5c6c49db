using System;
using System.Windows.Forms;

namespace FenroZa.com.Zebra5.EditData.Ikkatsu
{
	/// <summary>
	/// 一括更新
	/// </summary>
	public class FormIkkatsu : System.Windows.Forms.Form
	{
		public FormIkkatsu()
		{
			this.Text = "一括更新";
		}

	}
}
