using System;
using System.Windows.Forms;

namespace FenroZa.com.Zebra5.Print.FreeDesign
{
	/// <summary>
	/// イメージの選択
	/// </summary>
	public class FormSelectImage : System.Windows.Forms.Form
	{
		public FormSelectImage()
		{
			this.Text = "イメージの選択";
		}
		public class Selection
		{
			public string Name_j = "";
			public int Table_no = 0;
			public int Field_no = 0;
			public System.Drawing.Size ImageSize;
		}
		public Selection GetSelection { get { return null; } }
	}
}
