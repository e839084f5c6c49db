/*
 * Upgrades an older database at startup through the shared FormMain.GlobalCon connection.
 * HasColumn asks information_schema whether a column exists, and AddColumn runs alter table only
 * when it does not, reporting whether it added anything. AddField builds on AddColumn: it adds a
 * column to one of the person data tables and then registers it in info_field. Each step is
 * skipped once its column exists, so the Add classes can run on every start without repeating
 * work.
 */
using System;
using System.Data;
using Npgsql;

namespace FenroZa.com.Zebra5.StartUp
{
	/// <summary>
	/// 古いデータベースを起動時に更新するための共通処理です。
	/// </summary>
	internal class StartUpUtils
	{
		/// <summary>
		/// 表に列があるか
		/// </summary>
		public static bool HasColumn(string table_name, string column_name)
		{
			// Only the connection's current schema is searched, so a table of the same name in
			// another schema does not count.
			string sql = "select count(*) from information_schema.columns where table_schema = current_schema() and table_name = :table_name and column_name = :column_name";
			NpgsqlCommand cmd = new NpgsqlCommand(sql, FormMain.GlobalCon);
			cmd.Parameters.Add(new NpgsqlParameter("table_name", DbType.String));
			cmd.Parameters.Add(new NpgsqlParameter("column_name", DbType.String));
			cmd.Parameters["table_name"].Value = table_name;
			cmd.Parameters["column_name"].Value = column_name;
			return Convert.ToInt32(cmd.ExecuteScalar()) > 0;
		}

		/// <summary>
		/// 列がなければ追加する。追加したときは true
		/// </summary>
		public static bool AddColumn(string table_name, string column_name, string data_type)
		{
			if (HasColumn(table_name, column_name)) return false;
			// The table name, column name and type are concatenated into the statement because
			// identifiers cannot be bound as parameters.
			NpgsqlCommand cmd = new NpgsqlCommand("alter table " + table_name + " add " + column_name + " " + data_type, FormMain.GlobalCon);
			cmd.ExecuteNonQuery();
			return true;
		}

		/// <summary>
		/// 個人データの表に項目を追加し、info_field に登録する
		/// </summary>
		public static void AddField(int table_no, string name_e, string name_j, string data_type, string sansyou_table)
		{
			// The field is registered only when the column was really added, so an existing column
			// never gets a second info_field row.
			if (!AddColumn(Utils.ClassKojinData.GetTableNameE(table_no), name_e, data_type)) return;
			// The new field_no is one past the table's highest: with fields 1 to 17 it becomes 18,
			// and a table with no rows gets 1 because max is null there.
			string sql = "insert into info_field (table_no, field_no, name_e, name_j, data_type, is_keyfield, sansyou_table, ime_on) " +
				"select :table_no, coalesce(max(field_no), 0) + 1, :name_e, :name_j, :data_type, false, :sansyou_table, false from info_field where table_no = :table_no";
			NpgsqlCommand cmd = new NpgsqlCommand(sql, FormMain.GlobalCon);
			cmd.Parameters.Add(new NpgsqlParameter("table_no", DbType.Int32));
			cmd.Parameters.Add(new NpgsqlParameter("name_e", DbType.String));
			cmd.Parameters.Add(new NpgsqlParameter("name_j", DbType.String));
			cmd.Parameters.Add(new NpgsqlParameter("data_type", DbType.String));
			cmd.Parameters.Add(new NpgsqlParameter("sansyou_table", DbType.String));
			cmd.Parameters["table_no"].Value = table_no;
			cmd.Parameters["name_e"].Value = name_e;
			cmd.Parameters["name_j"].Value = name_j;
			cmd.Parameters["data_type"].Value = data_type;
			cmd.Parameters["sansyou_table"].Value = sansyou_table;
			cmd.ExecuteNonQuery();
		}
	}
}
