using System;
using System.Windows.Forms;

namespace FenroZa.com.Zebra5.Print.FreeDesign
{
	/// <summary>
	/// レイアウトを開く
	/// </summary>
	public class FormOpenDialog : System.Windows.Forms.Form
	{
		public FormOpenDialog()
		{
			this.Text = "レイアウトを開く";
		}
		public string Mode { set { } }
		public int Print_design_no { get { return 0; } }
	}
}
