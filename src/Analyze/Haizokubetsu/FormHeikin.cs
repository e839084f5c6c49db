using System;
using System.Windows.Forms;

namespace FenroZa.com.Zebra5.Analyze.Haizokubetsu
{
	/// <summary>
	/// 配属別平均
	/// </summary>
	public class FormHeikin : System.Windows.Forms.Form
	{
		public FormHeikin()
		{
			this.Text = "配属別平均";
		}

	}
}
