/*
 * Adds the integer orderby column to info_field. Only on the start that creates the column, it
 * also marks one field per history table as that table's sort field.
 */
using System;
using Npgsql;

namespace FenroZa.com.Zebra5.StartUp
{
	/// <summary>
	/// 項目情報に並び順の項目を追加し、履歴の表ごとに並び順の項目を決める
	/// </summary>
	public class AddOrderByField
	{
		public void Add()
		{
			// Returning here when the column already existed means the update below runs exactly
			// once.
			if (!StartUpUtils.AddColumn("info_field", "orderby", "integer")) return;
			// 個人マスタ以外の表は、最初の日付項目（なければ枝番）で並べる
			string sql = "update info_field set orderby = 1 where table_no <> 1 and field_no = " +
				"coalesce((select min(f.field_no) from info_field f where f.table_no = info_field.table_no and f.data_type = 'date'), 2)";
			// For example, a table whose date fields are 4 and 6 gets orderby 1 on field 4, a
			// table with no date field gets it on field 2, and every field of table 1 keeps null.
			new NpgsqlCommand(sql, FormMain.GlobalCon).ExecuteNonQuery();
		}
	}
}
