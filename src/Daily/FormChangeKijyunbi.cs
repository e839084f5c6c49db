using System;
using System.Windows.Forms;

namespace FenroZa.com.Zebra5.Daily
{
	/// <summary>
	/// 基準日の変更
	/// </summary>
	public class FormChangeKijyunbi : System.Windows.Forms.Form
	{
		public FormChangeKijyunbi()
		{
			this.Text = "基準日の変更";
		}

	}
}
