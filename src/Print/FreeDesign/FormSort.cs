using System;
using System.Windows.Forms;

namespace FenroZa.com.Zebra5.Print.FreeDesign
{
	/// <summary>
	/// ソートの指定
	/// </summary>
	public class FormSort : System.Windows.Forms.Form
	{
		public FormSort()
		{
			this.Text = "ソートの指定";
		}
		public System.Collections.ArrayList DataArray { get { return null; } set { } }
	}
}
