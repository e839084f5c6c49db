using System;
using System.Windows.Forms;

namespace FenroZa.com.Zebra5.Kanrisya
{
	/// <summary>
	/// 表レベル
	/// </summary>
	public class FormTableLevel : System.Windows.Forms.Form
	{
		public FormTableLevel()
		{
			this.Text = "表レベル";
		}

	}
}
