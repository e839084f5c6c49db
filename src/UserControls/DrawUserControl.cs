using System;
using System.Windows.Forms;

namespace FenroZa.com.Zebra5.UserControls
{
	/// <summary>
	/// デレゲート
	/// </summary>
	public delegate void EventHandler(object sender, EventArgs e);
}
