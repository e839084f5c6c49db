using System;
using System.Windows.Forms;

namespace FenroZa.com.Zebra5.Kanrisya
{
	/// <summary>
	/// 表・項目情報
	/// </summary>
	public class FormInfoTableField : System.Windows.Forms.Form
	{
		public FormInfoTableField()
		{
			this.Text = "表・項目情報";
		}

	}
}
