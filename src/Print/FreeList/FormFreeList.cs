/*
 * Shows an otherwise empty form titled for list printing.
 */
using System;
using System.Windows.Forms;

namespace FenroZa.com.Zebra5.Print.FreeList
{
	/// <summary>
	/// 一覧印刷
	/// </summary>
	public class FormFreeList : System.Windows.Forms.Form
	{
		public FormFreeList()
		{
			this.Text = "一覧印刷";
		}

	}
}
