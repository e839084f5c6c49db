using System;
using System.Windows.Forms;

namespace FenroZa.com.Zebra5.EditData.Keisan
{
	/// <summary>
	/// 計算式の編集
	/// </summary>
	public class FormKeisanList : System.Windows.Forms.Form
	{
		public FormKeisanList()
		{
			this.Text = "計算式の編集";
		}

	}
}
