/*
 * Exports a chosen table to a CSV file and imports such a file into it, using info_field both to
 * pick the columns and to turn headings back into column names. Export writes the headings
 * (name_j, or name_e when that is blank), then one line per row in kojin_cd order. Import maps
 * each heading back to name_e, converts each value by the column type from
 * ClassKojinData.GetFieldType, and sets eda to the next free number. For table 3 it also fills the
 * fields numbered 6 to 8 from haizokus. Both handlers write a log line with the row count.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Net;
using System.Text;
using System.Windows.Forms;
using Npgsql;
using FenroZa.com.Zebra5.UserControls;
using FenroZa.com.Zebra5.Utils;

namespace FenroZa.com.Zebra5.Kanrisya
{
	/// <summary>
	/// 表を CSV ファイル（１行目は項目の名前）に書き出し、そのようなファイルを表に読み込む画面です。
	/// 読み込んだ行の枝番は続きの番号になり、配属の表の配属名（「本社\営業部」）は配属の番号（項目 6～8）になります。
	/// </summary>
	public class FormTextIO : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ComboBox comboBoxTable;
		private System.Windows.Forms.Button buttonExport;
		private System.Windows.Forms.Button buttonImport;
		private System.Windows.Forms.Button buttonClose;
		private System.Windows.Forms.SaveFileDialog saveFileDialog1;
		private System.Windows.Forms.OpenFileDialog openFileDialog1;
		private System.ComponentModel.Container components = null;

		public FormTextIO()
		{
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows フォーム デザイナで生成されたコード
		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.comboBoxTable = new System.Windows.Forms.ComboBox();
			this.buttonExport = new System.Windows.Forms.Button();
			this.buttonImport = new System.Windows.Forms.Button();
			this.buttonClose = new System.Windows.Forms.Button();
			this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
			this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
			this.SuspendLayout();
			//
			// label1
			//
			this.label1.Location = new System.Drawing.Point(16, 20);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(48, 24);
			this.label1.Text = "表";
			//
			// comboBoxTable
			//
			this.comboBoxTable.DisplayMember = "Name";
			this.comboBoxTable.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxTable.Location = new System.Drawing.Point(64, 16);
			this.comboBoxTable.Name = "comboBoxTable";
			this.comboBoxTable.Size = new System.Drawing.Size(232, 24);
			this.comboBoxTable.TabIndex = 0;
			//
			// buttonExport
			//
			this.buttonExport.Location = new System.Drawing.Point(16, 56);
			this.buttonExport.Name = "buttonExport";
			this.buttonExport.Size = new System.Drawing.Size(88, 32);
			this.buttonExport.TabIndex = 1;
			this.buttonExport.Text = "書き出し";
			this.buttonExport.Click += new System.EventHandler(this.buttonExport_Click);
			//
			// buttonImport
			//
			this.buttonImport.Location = new System.Drawing.Point(112, 56);
			this.buttonImport.Name = "buttonImport";
			this.buttonImport.Size = new System.Drawing.Size(88, 32);
			this.buttonImport.TabIndex = 2;
			this.buttonImport.Text = "読み込み";
			this.buttonImport.Click += new System.EventHandler(this.buttonImport_Click);
			//
			// buttonClose
			//
			this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonClose.Location = new System.Drawing.Point(208, 56);
			this.buttonClose.Name = "buttonClose";
			this.buttonClose.Size = new System.Drawing.Size(88, 32);
			this.buttonClose.TabIndex = 3;
			this.buttonClose.Text = "閉じる";
			//
			// saveFileDialog1
			//
			this.saveFileDialog1.DefaultExt = "csv";
			this.saveFileDialog1.Filter = "CSV ファイル (*.csv)|*.csv";
			//
			// openFileDialog1
			//
			this.openFileDialog1.Filter = "CSV ファイル (*.csv)|*.csv";
			//
			// FormTextIO
			//
			this.AutoScaleBaseSize = new System.Drawing.Size(8, 16);
			this.CancelButton = this.buttonClose;
			this.ClientSize = new System.Drawing.Size(312, 104);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.comboBoxTable);
			this.Controls.Add(this.buttonExport);
			this.Controls.Add(this.buttonImport);
			this.Controls.Add(this.buttonClose);
			this.Font = new System.Drawing.Font("ＭＳ ゴシック", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormTextIO";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "データ入出力";
			this.Load += new System.EventHandler(this.FormTextIO_Load);
			this.ResumeLayout(false);
		}
		#endregion

		private void FormTextIO_Load(object sender, System.EventArgs e)
		{
			DataTableReader dr = ClassKojinData.ReadAll(new NpgsqlCommand("select table_no, name_j from info_table where name_j <> '' order by table_no", FormMain.GlobalCon));
			while (dr.Read())
			{
				NoName table = new NoName();
				table.No = Convert.ToInt32(dr["table_no"]);
				table.Name = dr["name_j"].ToString();
				// Items are NoName objects, and the combo box shows their Name through
				// DisplayMember; the handlers read No back as table_no.
				comboBoxTable.Items.Add(table);
			}
		}

		/// <summary>
		/// 表の項目（イメージを除く）の name_e と見出し（name_j、空なら name_e）
		/// </summary>
		private static DataTable GetFields(int table_no)
		{
			NpgsqlCommand cmd = new NpgsqlCommand("select name_e, case when name_j = '' then name_e else name_j end as midashi from info_field where table_no = :table_no and data_type <> 'oid' order by field_no", FormMain.GlobalCon);
			cmd.Parameters.Add(new NpgsqlParameter("table_no", DbType.Int32));
			cmd.Parameters["table_no"].Value = table_no;
			DataTable fields = new DataTable();
			new NpgsqlDataAdapter(cmd).Fill(fields);
			return fields;
		}

		/// <summary>
		/// 表を CSV に書き出し、行数を返す
		/// </summary>
		public static int Export(int table_no, string file_name)
		{
			DataTable fields = GetFields(table_no);
			string names = "", midashi = "";
			foreach (DataRow f in fields.Rows)
			{
				names += "," + f["name_e"];
				midashi += "," + Quote(f["midashi"].ToString());
			}
			// Table 1 is sorted by kojin_cd alone and every other table also by eda. If the table
			// has no fields, names is empty and Substring(1) throws.
			string sql = "select " + names.Substring(1) + " from " + ClassKojinData.GetTableNameE(table_no) + " order by kojin_cd" + (table_no == 1 ? "" : ", eda");
			DataTable rows = new DataTable();
			new NpgsqlDataAdapter(sql, FormMain.GlobalCon).Fill(rows);
			using (StreamWriter sw = new StreamWriter(file_name))
			{
				sw.WriteLine(midashi.Substring(1));
				foreach (DataRow r in rows.Rows)
				{
					StringBuilder sb = new StringBuilder();
					for (int i = 0; i < rows.Columns.Count; i++)
					{
						if (i > 0) sb.Append(",");
						// Dates are written as yyyy/MM/dd without quotes. NULL values become empty
						// text through DBNull.ToString, which Import later reads back as NULL.
						// Booleans come out as True or False.
						sb.Append(r[i] is DateTime ? ((DateTime)r[i]).ToString("yyyy/MM/dd") : Quote(r[i].ToString()));
					}
					sw.WriteLine(sb);
				}
			}
			return rows.Rows.Count;
		}

		/// <summary>
		/// Quotes a value only when it holds a comma, a quote or a line break, doubling any inner
		/// quotes: a,b becomes "a,b" and say "hi" becomes "say ""hi""".
		/// </summary>
		private static string Quote(string s)
		{
			if (s.IndexOfAny(new char[] { ',', '"', '\r', '\n' }) < 0) return s;
			return "\"" + s.Replace("\"", "\"\"") + "\"";
		}

		/// <summary>
		/// CSV の１行を値に分ける（"" で囲んだ値の中の , と "" を扱う）
		/// </summary>
		private static ArrayList Split(string line)
		{
			ArrayList values = new ArrayList();
			StringBuilder sb = new StringBuilder();
			bool quoted = false;
			for (int i = 0; i < line.Length; i++)
			{
				char c = line[i];
				if (quoted)
				{
					// Inside quotes, a doubled quote adds one quote and skips the second; a single
					// quote closes the quoted part.
					if (c == '"' && i + 1 < line.Length && line[i + 1] == '"') { sb.Append('"'); i++; }
					else if (c == '"') quoted = false;
					else sb.Append(c);
				}
				else if (c == '"') quoted = true;
				else if (c == ',') { values.Add(sb.ToString()); sb.Length = 0; }
				else sb.Append(c);
			}
			// The last value is always added, so "1,,x" gives "1", "" and "x", a trailing comma
			// gives a final empty value, and an empty line gives one empty value.
			values.Add(sb.ToString());
			return values;
		}

		/// <summary>
		/// 項目の型の値にする（空は NULL）
		/// </summary>
		private static object ToValue(string s, string type)
		{
			if (s.Trim() == "") return DBNull.Value;
			switch (type)
			{
				case "integer": return Convert.ToInt32(s);
				case "numeric": return Convert.ToDecimal(s);
				case "date": return Convert.ToDateTime(s);
				// Only these four spellings count as true and any other text counts as false; this
				// accepts the True that Export writes.
				case "boolean": return s == "True" || s == "true" || s == "○" || s == "1";
				default: return s;
			}
		}

		/// <summary>
		/// CSV を表に読み込み、行数を返す。見出しで項目を決め、枝番は続きの番号にする
		/// </summary>
		public static int Import(int table_no, string file_name)
		{
			string table = ClassKojinData.GetTableNameE(table_no);
			Hashtable types = ClassKojinData.GetFieldType(table_no);
			Hashtable name_e = new Hashtable();
			// Keys are the same headings Export writes, so a file from Export maps straight back.
			// A heading that matches no field is ignored.
			foreach (DataRow f in GetFields(table_no).Rows) name_e[f["midashi"].ToString()] = f["name_e"].ToString();
			string h1 = "", h2 = "", h3 = "";
			if (table_no == 3)
			{
				h1 = ClassKojinData.GetFieldNameE(3, 6);
				h2 = ClassKojinData.GetFieldNameE(3, 7);
				h3 = ClassKojinData.GetFieldNameE(3, 8);
			}

			int count = 0;
			using (StreamReader sr = new StreamReader(file_name))
			{
				// On an empty file ReadLine returns null and Split throws, which
				// buttonImport_Click turns into a message.
				ArrayList header = Split(sr.ReadLine());
				string line;
				while ((line = sr.ReadLine()) != null)
				{
					if (line.Trim() == "") continue;
					ArrayList values = Split(line);
					Hashtable row = new Hashtable();
					// If a line has fewer values than there are headings, the missing columns are
					// left out of the insert rather than set to NULL.
					for (int i = 0; i < header.Count && i < values.Count; i++)
					{
						string e = (string)name_e[header[i]];
						if (e != null) row[e] = ToValue((string)values[i], (string)types[e]);
					}
					if (table_no != 1)
					{
						// Needs a column mapped to kojin_cd; without one, row["kojin_cd"] is null
						// and ToString throws.
						row["eda"] = ClassKojinData.GetMaxEda(table_no, row["kojin_cd"].ToString()) + 1;
					}
					if (table_no == 3 && row["haizokus"] is string)
					{
						int[] nos = ClassKojinData.GetHaizokuNos((string)row["haizokus"]);
						// Levels missing from the returned array are stored as -1; with two
						// numbers, the third field gets -1.
						row[h1] = nos.Length > 0 ? nos[0] : -1;
						row[h2] = nos.Length > 1 ? nos[1] : -1;
						row[h3] = nos.Length > 2 ? nos[2] : -1;
					}
					// The column list comes from the row's keys, so each insert names only the
					// columns this line supplied, and each value goes in as a parameter named
					// after its column.
					string cols = "", vals = "";
					NpgsqlCommand cmd = new NpgsqlCommand("", FormMain.GlobalCon);
					foreach (DictionaryEntry de in row)
					{
						cols += "," + de.Key;
						vals += ",:" + de.Key;
						cmd.Parameters.Add(new NpgsqlParameter(de.Key.ToString(), de.Value));
					}
					cmd.CommandText = "insert into " + table + " (" + cols.Substring(1) + ") values (" + vals.Substring(1) + ")";
					// Each row is inserted as soon as it is read, so when a later line throws, the
					// rows already inserted stay in the table and the count is not logged.
					cmd.ExecuteNonQuery();
					count++;
				}
			}
			return count;
		}

		private bool okTable()
		{
			if (comboBoxTable.SelectedItem == null)
			{
				MessageBox.Show("表を選んでください");
				return false;
			}
			return true;
		}

		private void buttonExport_Click(object sender, System.EventArgs e)
		{
			if (!okTable() || saveFileDialog1.ShowDialog() != DialogResult.OK) return;
			NoName table = (NoName)comboBoxTable.SelectedItem;
			int count = Export(table.No, saveFileDialog1.FileName);
			ClassLog.Write(FormMain.GlobalCon, FormMain.User_id, Dns.GetHostName(), "export : " + table.Name + " (" + count.ToString() + ")");
			MessageBox.Show(count.ToString() + " 件書き出しました");
		}

		private void buttonImport_Click(object sender, System.EventArgs e)
		{
			if (!okTable() || openFileDialog1.ShowDialog() != DialogResult.OK) return;
			NoName table = (NoName)comboBoxTable.SelectedItem;
			int count;
			try
			{
				count = Import(table.No, openFileDialog1.FileName);
			}
			catch (Exception ex)
			{
				MessageBox.Show("読み込めませんでした。" + ex.Message);
				return;
			}
			ClassLog.Write(FormMain.GlobalCon, FormMain.User_id, Dns.GetHostName(), "import : " + table.Name + " (" + count.ToString() + ")");
			MessageBox.Show(count.ToString() + " 件読み込みました");
		}
	}
}
