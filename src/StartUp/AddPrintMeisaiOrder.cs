/*
 * Adds the integer orderby column to print_meisai when it is absent; a second start leaves it
 * alone.
 */
using System;
using Npgsql;

namespace FenroZa.com.Zebra5.StartUp
{
	/// <summary>
	/// 帳票の明細にソート順を追加する
	/// </summary>
	public class AddPrintMeisaiOrder
	{
		public void Add()
		{
			StartUpUtils.AddColumn("print_meisai", "orderby", "integer");
		}
	}
}
