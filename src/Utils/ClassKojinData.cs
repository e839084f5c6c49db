/*
 * Provides static helpers that run SQL against the shared connection FormMain.GlobalCon. They
 * cover four areas: metadata in info_table and info_field (table and field names, types, sort
 * field, read/write flags), the parent/child tree in haizoku_master, per-person data keyed by
 * kojin_cd, and PostgreSQL large-object images. Data queries first look up physical table and
 * column names from the metadata, then concatenate them into the SQL text; only values travel as
 * parameters. Lookups through ExecuteScalar behave differently on a missing row: Convert.ToInt32
 * of a null result gives 0, while calling ToString on it throws NullReferenceException. Readers
 * are opened on the one shared connection, so a method that runs other commands while iterating
 * loads its rows first through ReadAll.
 */
using System;
using System.IO;
using System.Collections;
using System.Drawing;
using System.Data;
using Npgsql;
using System.Globalization;
using NpgsqlTypes;
using System.Windows.Forms;

namespace FenroZa.com.Zebra5.Utils
{
	/// <summary>
	/// ClassKojinData の概要の説明です。
	/// </summary>
	public class ClassKojinData
	{
		public ClassKojinData()
		{
		}

        /// <summary>
        /// 結果をすべて読み込んでから返す（読みながら別のコマンドを実行できるように）
        /// </summary>
        public static DataTableReader ReadAll(NpgsqlCommand cmd)
        {
            DataTable table = new DataTable();
            // The adapter has read every row before the reader is returned. Iterating the returned
            // DataTableReader therefore needs nothing further from the connection.
            new NpgsqlDataAdapter(cmd).Fill(table);
            return table.CreateDataReader();
        }

        /// <summary>
        /// [2012/12/25] kfree1フィールドが存在するかどうか
        /// </summary>
        /// <returns></returns>
        public static bool IsGentei()
        {
            string sql = "select count(*) from info_table where name_e = 'kfree1'";
            NpgsqlCommand cmd = new NpgsqlCommand(sql, FormMain.GlobalCon);
            // Returns false only when exactly one kfree1 row exists; zero rows, or more than one,
            // give true.
            if (Convert.ToInt32(cmd.ExecuteScalar()) == 1)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

		/// <summary>
		/// 基準日を取得する
		/// </summary>
		/// <returns></returns>
		public static string GetKijyunbi(string user_id,string format)
		{
			string return_str = "";
			string sql = "select kijyunbi from kijyunbi where user_id = :user_id";
			NpgsqlCommand cmd = new NpgsqlCommand(sql,FormMain.GlobalCon);
			cmd.Parameters.Add(new NpgsqlParameter("user_id",DbType.String));
			
			cmd.Parameters["user_id"].Value = user_id;
			DateTime tmp_dt = ClassUtils.DateTimeVal(cmd.ExecuteScalar());
			// Only these four format strings are recognised. Any other format returns an empty
			// string.
			if(format == "JapaneseCalendar年MM月dd日" || format == "JapaneseCalendar/MM/dd")
			{
				try
				{
				JapaneseCalendar jp = new JapaneseCalendar();
				string c = "";
				string d = "";
				// An era number above 5 leaves c and d empty, so only the year number is printed.
				// For 1990-04-01 (era 4, year 2), the 年 form gives "平成2年04月01日" and the slash form
				// gives "H2/04/01". In the slash form, "/" is the culture's date separator.
				if(jp.GetEra(tmp_dt) ==1)
				{
					c = "M";
					d = "明治";
				}
				else if(jp.GetEra(tmp_dt) ==2)
				{
					c = "T";
					d = "大正";
				}
				else if(jp.GetEra(tmp_dt) ==3)
				{
					c = "S";
					d = "昭和";
				}
				else if(jp.GetEra(tmp_dt)==4)
				{
					c = "H";
					d = "平成";
				}
				else if(jp.GetEra(tmp_dt)==5)
				{
					c = "R";
					d = "令和";
				}
				
				if(format == "JapaneseCalendar年MM月dd日")
				{
					return_str = tmp_dt.ToString(d+jp.GetYear(tmp_dt)+"年MM月dd日");
				}
				else
				{
					return_str = tmp_dt.ToString("'"+c+"'"+jp.GetYear(tmp_dt)+"/MM/dd");
				}
				}
				catch
				{
					return_str = "";
				}
			}
			else if(format == "yyyy年MM月dd日"  || format == "yyyy/MM/dd")
			{
				// Only DateTime.MinValue is blanked here; every other date is formatted with the
				// given pattern.
				if(tmp_dt==DateTime.MinValue) 
				{
					return_str = "";
				}
				else
				{
					return_str = tmp_dt.ToString(format);
				}
			}
			return return_str;
		}

		/// <summary>
		/// パスで指定された経路の配属先番号配列を取得します。
		/// </summary>
		/// <param name="names">配属先名称(\で区切る)</param>
		/// <returns></returns>
		public static int[] GetHaizokuNos(string names)
		{
			char[] splitter = "\\".ToCharArray(); 
			string[] ary_name = names.Split( splitter );
			
			// Each level is looked up under the number found for the previous level, starting from
			// parent 0. For "A\B", A is found under 0 and B under A's number. An unknown name
			// gives 0, so the next level is searched under parent 0 again.
			int[] ary_haizoku = new int[ary_name.Length];
			for(int i=0;i<ary_name.Length;i++)
			{
				if(i==0)
				{
					ary_haizoku[i] = GetHaizokuNo(ary_name[i],0);
				}
				else
				{
					ary_haizoku[i] = GetHaizokuNo(ary_name[i],ary_haizoku[i-1]);
				}
			}

			return ary_haizoku;
		}

		/// <summary>
		/// 配属先の配属先Noを取得する
		/// </summary>
		/// <param name="name"></param>
		/// <param name="parent_haizoku_no"></param>
		/// <returns></returns>
		public static int GetHaizokuNo(string name,int parent_haizoku_no)
		{
			string sql = "select haizoku_no from haizoku_master where parent_haizoku_no = :parent_haizoku_no and haizoku_name = :haizoku_name";
			NpgsqlCommand cmd = new NpgsqlCommand(sql,FormMain.GlobalCon);
			cmd.Parameters.Add(new NpgsqlParameter("parent_haizoku_no",DbType.Int32));
			cmd.Parameters.Add(new NpgsqlParameter("haizoku_name",DbType.String));

			cmd.Parameters["parent_haizoku_no"].Value = parent_haizoku_no;
			cmd.Parameters["haizoku_name"].Value = name;
			// No matching row gives 0, because Convert.ToInt32 of a null result is 0.
			return Convert.ToInt32(cmd.ExecuteScalar());
		}

		public static string GetTableNameE(int table_no)
		{
			string sql = "select name_e from info_table where table_no = :table_no";
			NpgsqlCommand cmd = new NpgsqlCommand(sql,FormMain.GlobalCon);
			cmd.Parameters.Add(new NpgsqlParameter("table_no",DbType.Int32));
			
			cmd.Parameters["table_no"].Value = table_no;
			
			// An unknown table_no makes ExecuteScalar return null, and ToString then throws. The
			// other name lookups below, apart from GetFieldNameJ, behave the same way.
			return cmd.ExecuteScalar().ToString();
		}
		public static string GetTableNameE2(string name_j)
		{
			string sql = "select name_e from info_table where name_j = :name_j";
			NpgsqlCommand cmd = new NpgsqlCommand(sql,FormMain.GlobalCon);
			cmd.Parameters.Add(new NpgsqlParameter("name_j",DbType.String));
			
			cmd.Parameters["name_j"].Value = name_j;
			
			return cmd.ExecuteScalar().ToString();
		}
		public static string GetTableNameJ(int table_no)
		{
			string sql = "select name_j from info_table where table_no = :table_no";
			NpgsqlCommand cmd = new NpgsqlCommand(sql,FormMain.GlobalCon);
			cmd.Parameters.Add(new NpgsqlParameter("table_no",DbType.Int32));
			
			cmd.Parameters["table_no"].Value = table_no;
			
			return cmd.ExecuteScalar().ToString();
		}
		public static int GetTableNo(string table_name)
		{
			string sql = "select table_no from info_table where name_j = :name_j";
			NpgsqlCommand cmd = new NpgsqlCommand(sql,FormMain.GlobalCon);
			cmd.Parameters.Add(new NpgsqlParameter("name_j",DbType.String));
			
			cmd.Parameters["name_j"].Value = table_name;
			
			// An unknown name gives 0.
			return Convert.ToInt32(cmd.ExecuteScalar());
		}
		public static int[] GetTableFieldNoJ(string names)
		{
			int[] tf_nos = new int[2];
		
			// 検索項目が指定されているか
			char[] splitter = ".".ToCharArray(); 
			string[] names2 = names.Split( splitter );
			// The input must be "table.field" with exactly one dot. Anything else returns {0, 0}
			// without querying.
			if(names2.Length!=2)
			{
				return tf_nos;
			}

			string sql = "select table_no from info_table where name_j = :name_j";
			NpgsqlCommand cmd = new NpgsqlCommand(sql,FormMain.GlobalCon);
			cmd.Parameters.Add(new NpgsqlParameter("name_j",DbType.String));
			
			cmd.Parameters["name_j"].Value = names2[0];
			
			tf_nos[0] = Convert.ToInt32(cmd.ExecuteScalar());

			sql = "select field_no from info_field where table_no = :table_no and name_j = :name_j";
			cmd = new NpgsqlCommand(sql,FormMain.GlobalCon);
			cmd.Parameters.Add(new NpgsqlParameter("table_no",DbType.Int32));
			cmd.Parameters.Add(new NpgsqlParameter("name_j",DbType.String));
			
			cmd.Parameters["table_no"].Value = tf_nos[0];
			cmd.Parameters["name_j"].Value = names2[1];
			
			// The field is looked up within the table number just found. If the table is unknown,
			// that number is 0 and the field number usually comes back as 0 as well.
			tf_nos[1] = Convert.ToInt32(cmd.ExecuteScalar());
			
			return tf_nos;
		}
		public static Hashtable GetFieldType(int table_no)
		{
			Hashtable val = new Hashtable();

			string sql = "select name_e, data_type from info_field where table_no = :table_no";
			NpgsqlCommand cmd = new NpgsqlCommand(sql,FormMain.GlobalCon);
			cmd.Parameters.Add(new NpgsqlParameter("table_no",DbType.Int32));
			
			cmd.Parameters["table_no"].Value = table_no;
			NpgsqlDataReader dr = cmd.ExecuteReader();

			while(dr.Read())
			{
				// Keys are physical column names and values are data_type text. Hashtable.Add
				// throws if two fields of the table share a name_e.
				val.Add(dr["name_e"].ToString(),dr["data_type"].ToString());
			}
			dr.Close();

			return val;
		}

		public static string GetFieldType2(int table_no,int field_no)
		{
			string sql = "select data_type from info_field where table_no = :table_no and field_no = :field_no";
			NpgsqlCommand cmd = new NpgsqlCommand(sql,FormMain.GlobalCon);
			cmd.Parameters.Add(new NpgsqlParameter("table_no",DbType.Int32));
			cmd.Parameters.Add(new NpgsqlParameter("field_no",DbType.Int32));
			
			cmd.Parameters["table_no"].Value = table_no;
			cmd.Parameters["field_no"].Value = field_no;

			return cmd.ExecuteScalar().ToString();
		}
		public static string GetFieldNameJ(int table_no,string field_name)
		{
			string sql = "select name_j from info_field where table_no = :table_no and name_e = :name_e";
			NpgsqlCommand cmd = new NpgsqlCommand(sql,FormMain.GlobalCon);
			cmd.Parameters.Add(new NpgsqlParameter("table_no",DbType.Int32));
			cmd.Parameters.Add(new NpgsqlParameter("name_e",DbType.String));
			
			cmd.Parameters["table_no"].Value = table_no;
			cmd.Parameters["name_e"].Value = field_name;

			using (NpgsqlDataReader dr = cmd.ExecuteReader())
			{
			// A missing field gives an empty string here, unlike GetFieldNameJ2, which throws.
			if(dr.HasRows)
			{
				dr.Read();
				return dr["name_j"].ToString();
			}
			else
			{
				return "";
			}
			}
		}
		public static string GetFieldNameJ2(int table_no,int field_no)
		{
			string sql = "select name_j from info_field where table_no = :table_no and field_no = :field_no";
			NpgsqlCommand cmd = new NpgsqlCommand(sql,FormMain.GlobalCon);
			cmd.Parameters.Add(new NpgsqlParameter("table_no",DbType.Int32));
			cmd.Parameters.Add(new NpgsqlParameter("field_no",DbType.Int32));
			
			cmd.Parameters["table_no"].Value = table_no;
			cmd.Parameters["field_no"].Value = field_no;

			return cmd.ExecuteScalar().ToString();
		}
		public static string GetFieldNameE(int table_no,int field_no)
		{
			string sql = "select name_e from info_field where table_no = :table_no and field_no = :field_no";
			NpgsqlCommand cmd = new NpgsqlCommand(sql,FormMain.GlobalCon);
			cmd.Parameters.Add(new NpgsqlParameter("table_no",DbType.Int32));
			cmd.Parameters.Add(new NpgsqlParameter("field_no",DbType.Int32));
			
			cmd.Parameters["table_no"].Value = table_no;
			cmd.Parameters["field_no"].Value = field_no;

			return cmd.ExecuteScalar().ToString();
		}
		public static string GetOrderFieldNameE(int table_no)
		{
			string name_e = "";
			
			string sql = "select field_no, name_e from info_field where table_no = :table_no and orderby = 1";
			NpgsqlCommand cmd = new NpgsqlCommand(sql,FormMain.GlobalCon);
			cmd.Parameters.Add(new NpgsqlParameter("table_no",DbType.Int32));
			
			cmd.Parameters["table_no"].Value = table_no;

			NpgsqlDataReader dr = cmd.ExecuteReader();
			while(dr.Read())
			{
				// If several fields are marked orderby = 1, the last row read wins. If none is
				// marked, the result is empty.
				name_e = dr["name_e"].ToString();
			}
			dr.Close();

			return name_e;
		}
		public static void DoDelete(string kojin_cd,int table_no,int eda)
		{
            // Removes only the one row with this eda from the person's rows in the resolved table.
            string sql = "delete from "+ ClassKojinData.GetTableNameE(table_no) + " where kojin_cd = :kojin_cd and eda = :eda";
			NpgsqlCommand cmd = new NpgsqlCommand(sql,FormMain.GlobalCon);
			cmd.Parameters.Add(new NpgsqlParameter("kojin_cd",DbType.String));
			cmd.Parameters.Add(new NpgsqlParameter("eda",DbType.Int32));
			
			cmd.Parameters["kojin_cd"].Value = kojin_cd;
			cmd.Parameters["eda"].Value = eda;
			cmd.ExecuteNonQuery();
		}
		public static void DoDeleteAll(string kojin_cd)
		{
			// The plain "begin" and "end" statements put every per-table delete into one
			// transaction on the shared connection.
			NpgsqlCommand cmd = new NpgsqlCommand("begin",FormMain.GlobalCon);
			cmd.ExecuteNonQuery();
			string sql = "select name_e from info_table";
			cmd = new NpgsqlCommand(sql,FormMain.GlobalCon);
			// The table list is fully loaded first, so the delete commands can run on the same
			// connection while it is read.
			DataTableReader dr = ReadAll(cmd);
			while(dr.Read())
			{
				try
				{
					sql = "delete from "+ dr["name_e"].ToString() + " where kojin_cd = :kojin_cd";
					NpgsqlCommand cmd2 = new NpgsqlCommand(sql,FormMain.GlobalCon);
					cmd2.Parameters.Add(new NpgsqlParameter("kojin_cd",DbType.String));
					cmd2.Parameters["kojin_cd"].Value = kojin_cd;
					cmd2.ExecuteNonQuery();
				}
				catch
				{
					// Nothing of the person is deleted, and the caller sees the error.
					cmd = new NpgsqlCommand("rollback",FormMain.GlobalCon);
					cmd.ExecuteNonQuery();
					throw;
				}
			}
			// Commits once all tables have been cleared. If any delete fails, the rollback above
			// runs instead and execution never reaches this line.
			cmd = new NpgsqlCommand("end",FormMain.GlobalCon);
			cmd.ExecuteNonQuery();
		}
		public static bool UseTable(int table_no)
		{
			string sql = "select name_j, use from info_table where table_no = :table_no";
			NpgsqlCommand cmd = new NpgsqlCommand(sql,FormMain.GlobalCon);
			cmd.Parameters.Add(new NpgsqlParameter("table_no",DbType.Int32));
			cmd.Parameters["table_no"].Value = table_no;
			using (NpgsqlDataReader dr = cmd.ExecuteReader())
			{

			// Returns false if a matching row has a blank name_j or a use value printing as
			// "False". No matching row gives true.
			while(dr.Read())
			{
				if(dr["name_j"].ToString().Trim().Length==0)
				{
					return false;
				}

				if(dr["use"].ToString()=="False")
				{
					return false;
				}
			}
			}
			return true;
		}
		public static bool Readable(int table_no,int level)
		{
			bool val = false;
			string level_str = "";

			// システム管理者は無条件で参照可能
			if(level==1)
			{
				val = true;
			}
			// 参照権限のチェック
			else
			{
				// Levels 2 to 4 read their own column; any other level except 1, including 0 or 6,
				// reads level_5_r. If no row matches, Convert.ToBoolean of null gives false.
				switch(level)
				{
					case 2:
						level_str = "level_2_r";
						break;
					case 3:
						level_str = "level_3_r";
						break;
					case 4:
						level_str = "level_4_r";
						break;
					default:
						level_str = "level_5_r";
						break;
				}
				
				string sql = "select "+level_str+" from info_table where table_no = :table_no";
				NpgsqlCommand cmd = new NpgsqlCommand(sql,FormMain.GlobalCon);
				cmd.Parameters.Add(new NpgsqlParameter("table_no",DbType.Int32));
				cmd.Parameters["table_no"].Value = table_no;
				val = Convert.ToBoolean(cmd.ExecuteScalar());
			}
			return val;
		}
		public static bool Writable(int table_no,int level)
		{
			bool val = false;
			string level_str = "";

			// システム管理者は無条件で更新可能
			if(level==1)
			{
				val = true;
			}
			// 更新権限のチェック
			else
			{
				// Same level mapping as Readable, using the _w columns.
				switch(level)
				{
					case 2:
						level_str = "level_2_w";
						break;
					case 3:
						level_str = "level_3_w";
						break;
					case 4:
						level_str = "level_4_w";
						break;
					default:
						level_str = "level_5_w";
						break;
				}
				
				string sql = "select "+level_str+" from info_table where table_no = :table_no";
				NpgsqlCommand cmd = new NpgsqlCommand(sql,FormMain.GlobalCon);
				cmd.Parameters.Add(new NpgsqlParameter("table_no",DbType.Int32));
				cmd.Parameters["table_no"].Value = table_no;
				val = Convert.ToBoolean(cmd.ExecuteScalar());
			}
			return val;
		}
		public static string GetHaizokuName(int haizoku_no)
		{
			string sql = "select haizoku_name from haizoku_master where haizoku_no = :haizoku_no";
			NpgsqlCommand cmd = new NpgsqlCommand(sql,FormMain.GlobalCon);
			cmd.Parameters.Add(new NpgsqlParameter("haizoku_no",DbType.Int32));
			
			cmd.Parameters["haizoku_no"].Value = haizoku_no;
			
			return cmd.ExecuteScalar().ToString();
		}
		public static int GetParentNo(int haizoku_no)
		{
			string sql = "select parent_haizoku_no from haizoku_master where haizoku_no = :haizoku_no";
			NpgsqlCommand cmd = new NpgsqlCommand(sql,FormMain.GlobalCon);
			cmd.Parameters.Add(new NpgsqlParameter("haizoku_no",DbType.Int32));
			
			cmd.Parameters["haizoku_no"].Value = haizoku_no;
			
			// An unknown haizoku_no gives 0.
			return Convert.ToInt32(cmd.ExecuteScalar());
		}
		public static Size GetImageSize(int table_no,int field_no)
		{
			Size val = new Size(0,0);
			string sql = "select width, height from info_field where table_no = :table_no and field_no = :field_no";
			NpgsqlCommand cmd = new NpgsqlCommand(sql,FormMain.GlobalCon);
			cmd.Parameters.Add(new NpgsqlParameter("table_no",DbType.Int32));
			cmd.Parameters.Add(new NpgsqlParameter("field_no",DbType.Int32));
			
			cmd.Parameters["table_no"].Value = table_no;
			cmd.Parameters["field_no"].Value = field_no;

			NpgsqlDataReader dr = cmd.ExecuteReader();
			// No matching row leaves the size at 0 by 0.
			while(dr.Read())
			{
                //null に対応
                val.Width = ClassUtils.Int32Val(dr["width"]);
				val.Height = ClassUtils.Int32Val(dr["height"]);
			}
			dr.Close();
			return val;
		}
		public static object GetFieldData(int table_no,int field_no,string kojin_cd)
		{
			string tablee = GetTableNameE(table_no);
			string fielde = GetFieldNameE(table_no,field_no);

			// Returns the first row's column value. With no row for the person, the result is
			// null.
			string sql = "select "+fielde+" from "+tablee+" where kojin_cd = :kojin_cd";
			
			NpgsqlCommand cmd = new NpgsqlCommand(sql,FormMain.GlobalCon);
			cmd.Parameters.Add(new NpgsqlParameter("kojin_cd",DbType.String));
			
			cmd.Parameters["kojin_cd"].Value = kojin_cd;

			return cmd.ExecuteScalar();
		}
		public static ArrayList GetFieldData(int table_no,int field_no,string kojin_cd,string rireki)
		{
			string tablee = GetTableNameE(table_no);
			string fielde = GetFieldNameE(table_no,field_no);
			string type = GetFieldType2(table_no,field_no);
			
			// 参照先テーブルのタイプを確認する
			string sql = "select sansyou_table from info_field where table_no = :table_no and field_no = :field_no";
			NpgsqlCommand cmd = new NpgsqlCommand(sql,FormMain.GlobalCon);
			cmd.Parameters.Add(new NpgsqlParameter("table_no",DbType.Int32));
			cmd.Parameters.Add(new NpgsqlParameter("field_no",DbType.Int32));
			cmd.Parameters["table_no"].Value = table_no;
			cmd.Parameters["field_no"].Value = field_no;
			
			string sansyou_table = cmd.ExecuteScalar().ToString();
			
			// A fresh command is used so that table_no and field_no are added only when the
			// meisyou_master join needs them.
			cmd = new NpgsqlCommand();
			cmd.Connection = FormMain.GlobalCon;
			
			string join = "";
			if(sansyou_table=="meisyou_master")
			{
				// Replaces the stored code with item_name from the entry whose item_no matches and
				// which belongs to the same table and field. The left join keeps rows that have no
				// entry; for these the value reads back as an empty string.
				join = " left outer join meisyou_master on ("+tablee+"."+fielde+" = meisyou_master.item_no and meisyou_master.table_no = :table_no and meisyou_master.field_no = :field_no) ";
				cmd.Parameters.Add(new NpgsqlParameter("table_no",DbType.Int32));
				cmd.Parameters.Add(new NpgsqlParameter("field_no",DbType.Int32));
				cmd.Parameters["table_no"].Value = table_no;
				cmd.Parameters["field_no"].Value = field_no;
				fielde = "meisyou_master.item_name";
			}
			else if(sansyou_table=="haizoku_master")
			{
				join = " left outer join haizoku_master on ("+tablee+"."+fielde+" = haizoku_master.haizoku_no) ";
				fielde = "haizoku_master.haizoku_name";
			}
			
			ArrayList val = new ArrayList();

			string orderby_str = "";
			
			// 2007/2/28 履歴管理テーブルの場合の取得設定を新設フィールドによるOrderBy制御に対応
			if(table_no!=1)
			{
				string order = GetOrderFieldNameE(table_no);
				if(rireki=="all")
				{
					orderby_str = " order by "+order+" ";
				}
				else if(rireki=="first")
				{
					// "first" keeps the row with the lowest sort-field value, and "last" keeps the
					// row with the highest.
					orderby_str = " order by "+order+" limit 1 ";
				}
				else if(rireki=="last")
				{
					orderby_str = " order by "+order+" desc limit 1 ";
				}
			}

			sql = "select "+fielde+" from "+tablee +join+" where kojin_cd = :kojin_cd"+orderby_str;

			cmd.CommandText = sql;
			cmd.Parameters.Add(new NpgsqlParameter("kojin_cd",DbType.String));
			cmd.Parameters["kojin_cd"].Value = kojin_cd;
			
			NpgsqlDataReader dr = cmd.ExecuteReader();

			while(dr.Read())
			{
				// Only the first column is read; a DBNull value becomes an empty string. For
				// boolean fields, "True" becomes ○ and "False" becomes ×, and other text, such as
				// an empty string, stays unchanged.
				string tmp_str = dr.GetValue(0).ToString();
				// タイプboolean(チェックボックス)
				if(type == "boolean")
				{
					if(tmp_str == "True")
					{
						tmp_str = "○";
					}
					else if(tmp_str == "False")
					{
						tmp_str = "×";
					}
				}
				val.Add(tmp_str);
			}
			dr.Close();
			return val;
		}

		/// <summary>
		/// Image型のイメージを取得する
		/// </summary>
		/// <param name="table_no"></param>
		/// <param name="field_no"></param>
		/// <param name="kojin_cd"></param>
		/// <returns></returns>
		public static Image GetImageData(int table_no,int field_no,string kojin_cd)
		{
			// The field is expected to hold a large-object OID. A missing row or null goes through
			// ClassUtils.Int32Val before the lookup.
			int oid = ClassUtils.Int32Val(GetFieldData(table_no,field_no,kojin_cd));

			return GetImageData(oid);
		}
		public static Image GetImageData(int oid)
		{
			Image img = null;
			// OID 0 means no image, so nothing is queried.
			if(oid == 0)
			{
				return img;
			}

			// 指定されたOIDのLOが存在せず取得不可能
			if(ExistsOid(oid)==false)
			{
				return img;
			}

			// PostgreSQL opens large objects only inside a transaction. The finally block commits
			// it even when reading or decoding fails.
			NpgsqlTransaction trans = FormMain.GlobalCon.BeginTransaction();
			NpgsqlLargeObjectManager lbm = new NpgsqlLargeObjectManager(FormMain.GlobalCon);
			try
			{
				NpgsqlLargeObjectStream lo = lbm.OpenRead((uint)oid);
				byte[] buf = new byte[lo.Length];
				lo.Read(buf, 0, buf.Length);
				MemoryStream ms = new MemoryStream(buf);
				// Any read or decode error leaves img null, so callers receive null for a corrupt
				// or non-image object.
				img = Image.FromStream(ms);
				lo.Close();
			}
			catch{img = null;}
			finally
			{
				trans.Commit();	
			}
			return img;
		}
		/// <summary>
		/// POSTGRESQL の System Catalog を参照し、指定された OID の LO が存在しているかどうかを判別する。
		/// </summary>
		/// <param name="oid"></param>
		/// <returns></returns>
		public static bool ExistsOid(int oid)
		{
			// Checks the catalog first, so that opening a missing OID is never attempted.
			string sql = "select count(*) from pg_catalog.pg_largeobject_metadata where oid = :loid";
			NpgsqlCommand cmd = new NpgsqlCommand(sql,FormMain.GlobalCon);
			cmd.Parameters.Add(new NpgsqlParameter("loid",DbType.Int32));
			cmd.Parameters["loid"].Value = oid;
			int ret = Convert.ToInt32(cmd.ExecuteScalar());
			if(ret > 0)
			{
				return true;
			}
			else
			{
				return false;
			}
		}
		/// <summary>
		/// 利用者の基準日に在職している人（入社日が基準日以前か、ない人で、退職日が基準日より後か、ない人）の一覧。
		/// 年齢・勤続（年と月）は基準日現在、配属は基準日以前の最新の配属の行の、
		/// 設定されている一番深い配属（項目 6～8）。列: kojin_cd, sei, mei, sex, ageyy, agemm, keizokuyy, keizokumm, haizoku_no
		/// </summary>
		public static DataTable GetZaisyokusya(string user_id)
		{
			// In the subquery, the CASE takes the first of the three columns, in h3, h2, h1 order,
			// that is above 0. For h1 = 10, h2 = 25, h3 = 0, the result is 25. If none is
			// positive, or the person has no khaizoku row on or before the base date, coalesce
			// gives 0.
			string h1 = GetFieldNameE(3, 6), h2 = GetFieldNameE(3, 7), h3 = GetFieldNameE(3, 8);
			string sql = "select k.kojin_cd, k.sei, k.mei, k.sex, " +
				"extract(year from age(b.kijyunbi, k.birthday)) as ageyy, extract(month from age(b.kijyunbi, k.birthday)) as agemm, " +
				"extract(year from age(b.kijyunbi, k.joindate)) as keizokuyy, extract(month from age(b.kijyunbi, k.joindate)) as keizokumm, " +
				"coalesce((select case when h." + h3 + " > 0 then h." + h3 + " when h." + h2 + " > 0 then h." + h2 + " when h." + h1 + " > 0 then h." + h1 + " end " +
				"from khaizoku h where h.kojin_cd = k.kojin_cd and h.hatsureibi <= b.kijyunbi order by h.hatsureibi desc, h.eda desc limit 1), 0) as haizoku_no " +
				"from kmaster k, kijyunbi b where b.user_id = :user_id and (k.joindate is null or k.joindate <= b.kijyunbi) " +
				"and (k.quitdate is null or k.quitdate > b.kijyunbi) order by k.kojin_cd";
			NpgsqlCommand cmd = new NpgsqlCommand(sql, FormMain.GlobalCon);
			cmd.Parameters.Add(new NpgsqlParameter("user_id", DbType.String));
			cmd.Parameters["user_id"].Value = user_id;
			DataTable table = new DataTable();
			new NpgsqlDataAdapter(cmd).Fill(table);
			return table;
		}

		public static int GetMaxEda(int table_no,string kojin_cd)
		{
			string tablee = GetTableNameE(table_no);
			// The table name comes from GetTableNameE, so an unknown table_no throws before this
			// query runs.
			string sql = "select max(eda) from "+tablee+" where kojin_cd = :kojin_cd";
			
			NpgsqlCommand cmd = new NpgsqlCommand(sql,FormMain.GlobalCon);
			cmd.Parameters.Add(new NpgsqlParameter("kojin_cd",DbType.String));
			cmd.Parameters["kojin_cd"].Value = kojin_cd;
			return ClassUtils.Int32Val(cmd.ExecuteScalar());
		}
	}
}
