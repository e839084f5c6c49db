/*
 * Adds the boolean resizable column to print_meisai only when the column is missing.
 */
using System;
using Npgsql;

namespace FenroZa.com.Zebra5.StartUp
{
	/// <summary>
	/// 帳票の明細にフォントの縮小を追加する
	/// </summary>
	public class AddFPrintFontResize
	{
		public void Add()
		{
			StartUpUtils.AddColumn("print_meisai", "resizable", "boolean");
		}
	}
}
