/*
 * Keeps an audit trail in the user_log table. Write inserts a row stamped with the database's
 * now(), Delete removes rows at or before a cutoff, DeleteAuto derives that cutoff from the ini
 * file, and CSVOut dumps the table in time order as comma-separated lines. Every method runs on
 * the connection the caller passes in and leaves that connection open.
 */
using System;
using System.Data;
using Npgsql;
using NpgsqlTypes;
using System.IO;
using System.Text;

//-------------------------------------------------------------------------------------------
//
//
//  ログ
//
//
//-------------------------------------------------------------------------------------------
namespace FenroZa.com.Zebra5.Utils
{
	/// <summary>
	/// ClassLog の概要の説明です。
	/// </summary>
	public class ClassLog
	{
		//---初期化---
		public ClassLog() 
		{
		}
		//---処理---
		public static void Write(NpgsqlConnection con, string user_id, string tanmatsu, string koui) 
		{
			// In the limited edition nothing is logged, so callers such as the login form need no
			// edition check of their own.
			if (ClassKojinData.IsGentei())
				return;
			string sql = "insert into user_log (nichiji, user_id, tanmatsu, koui) values (now(), :user_id, :tanmatsu, :koui)";
			NpgsqlCommand com = new NpgsqlCommand(sql, con);
			com.Parameters.Add(new NpgsqlParameter("user_id",DbType.String));
			com.Parameters.Add(new NpgsqlParameter("tanmatsu",DbType.String));
			com.Parameters.Add(new NpgsqlParameter("koui",DbType.String));
			com.Parameters["user_id"].Value = user_id;
			com.Parameters["tanmatsu"].Value = tanmatsu;
			com.Parameters["koui"].Value = koui;
			com.ExecuteNonQuery();
		}

		public static void Delete(NpgsqlConnection con, System.DateTime nichiji) 
		{
			string sql = "delete from user_log where nichiji <= :nichiji";
			NpgsqlCommand com = new NpgsqlCommand(sql, con);
			com.Parameters.Add(new NpgsqlParameter("nichiji",DbType.DateTime));
			com.Parameters["nichiji"].Value = nichiji;
			com.ExecuteNonQuery();
		}
		public static void DeleteAuto(NpgsqlConnection con)
		{
			System.Collections.Hashtable inihash = ClassUtils.GetIniFile();

			// A missing or unreadable LogDeleteAuto keeps the default of 30 days, and 0 turns the
			// purge off. The sign is dropped, so both 7 and -7 delete every row dated at or before
			// midnight seven days ago.
			int n = 30;
			try
			{
				n = Convert.ToInt32(inihash["LogDeleteAuto"].ToString());
			}
			catch{}

			if (n != 0)
			{
				System.DateTime dt = System.DateTime.Today;
				dt = dt.AddDays(-1 * System.Math.Abs(n));
				//削除
				Delete(con, dt);
			}
		}
		public static void CSVOut(NpgsqlConnection con, string file_name) 
		{
			using (System.IO.StreamWriter sw = new System.IO.StreamWriter(file_name))
			{
				string sql = "select * from user_log order by nichiji";
				NpgsqlCommand com = new NpgsqlCommand(sql, con);
				NpgsqlDataReader dr = com.ExecuteReader();
				while(dr.Read())
				{
					StringBuilder sb = new StringBuilder();
					sb.Append(dr["nichiji"].ToString());
					sb.Append(",");
					sb.Append(dr["user_id"].ToString());
					sb.Append(",");
					sb.Append(dr["tanmatsu"].ToString());
					sb.Append(",");
					sb.Append(dr["koui"].ToString());
					sw.WriteLine(sb);
				}
				dr.Close();
			}
		}
	}
}
