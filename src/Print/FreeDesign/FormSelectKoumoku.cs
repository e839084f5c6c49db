using System;
using System.Windows.Forms;

namespace FenroZa.com.Zebra5.Print.FreeDesign
{
	/// <summary>
	/// 項目の選択
	/// </summary>
	public class FormSelectKoumoku : System.Windows.Forms.Form
	{
		public FormSelectKoumoku()
		{
			this.Text = "項目の選択";
		}
		public string TableNameJ { get { return ""; } set { } }
		public string FieldNameJ { get { return ""; } set { } }
		public string Rireki { get { return ""; } set { } }
		public string DateFormat { get { return ""; } set { } }
		public bool Resizable { get { return false; } set { } }
	}
}
