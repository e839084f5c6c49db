using System;
using System.Windows.Forms;

namespace FenroZa.com.Zebra5.Analyze.Graph
{
	/// <summary>
	/// 分布ピラミッド
	/// </summary>
	public class FormBunpuGraph : System.Windows.Forms.Form
	{
		public FormBunpuGraph()
		{
			this.Text = "分布ピラミッド";
		}

	}
}
