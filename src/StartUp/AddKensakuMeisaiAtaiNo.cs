/*
 * Adds the integer atai_no column to kensaku_meisai once; on later starts the column exists and
 * nothing happens.
 */
using System;
using Npgsql;

namespace FenroZa.com.Zebra5.StartUp
{
	/// <summary>
	/// 検索条件の明細に値の番号を追加する
	/// </summary>
	public class AddKensakuMeisaiAtaiNo
	{
		public void Add()
		{
			StartUpUtils.AddColumn("kensaku_meisai", "atai_no", "integer");
		}
	}
}
