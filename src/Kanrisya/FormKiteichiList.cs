using System;
using System.Windows.Forms;

namespace FenroZa.com.Zebra5.Kanrisya
{
	/// <summary>
	/// 既定値の編集
	/// </summary>
	public class FormKiteichiList : System.Windows.Forms.Form
	{
		public FormKiteichiList()
		{
			this.Text = "既定値の編集";
		}

	}
}
