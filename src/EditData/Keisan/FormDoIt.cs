/*
 * A Windows Forms dialog that works out stored formulas for a chosen group of people and writes
 * each person's results as a new row in kcalc. The start button first checks that at least one
 * active, non-empty formula exists. It then loads the formulas into ShikiArray and the person
 * codes into KojinArray, using the selected radio button to pick the people. It then loops over
 * every person and every formula. Each formula token that names a table field is swapped for that
 * person's value, and the result is stored as text or as a number, depending on the target field
 * number. All queries go through the shared FormMain.GlobalCon connection.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.Data;
using Npgsql;
using NpgsqlTypes;

using FenroZa.com.Zebra5.Utils;

namespace FenroZa.com.Zebra5.EditData.Keisan {
	/// <summary>
	/// Summary description for FormDoIt.
	/// </summary>
	public class FormDoIt : Form {
		private Button button1;
		private Button button2;
		private GroupBox groupBox1;
		private TextBox tbFrom;
		private TextBox tbTo;
		private Label label1;
		private RadioButton rbAll;
		private RadioButton rbKensaku;
		private RadioButton rbShitei;
		private Panel panel1;
		private RadioButton rbDel;
		private RadioButton rbAdd;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public FormDoIt() {
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if( disposing ) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.button1 = new System.Windows.Forms.Button();
			this.button2 = new System.Windows.Forms.Button();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.label1 = new System.Windows.Forms.Label();
			this.tbFrom = new System.Windows.Forms.TextBox();
			this.rbShitei = new System.Windows.Forms.RadioButton();
			this.rbKensaku = new System.Windows.Forms.RadioButton();
			this.rbAll = new System.Windows.Forms.RadioButton();
			this.tbTo = new System.Windows.Forms.TextBox();
			this.panel1 = new System.Windows.Forms.Panel();
			this.rbDel = new System.Windows.Forms.RadioButton();
			this.rbAdd = new System.Windows.Forms.RadioButton();
			this.groupBox1.SuspendLayout();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// button1
			// 
			this.button1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.button1.Location = new System.Drawing.Point(116, 260);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(104, 32);
			this.button1.TabIndex = 0;
			this.button1.Text = "計算開始";
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// button2
			// 
			this.button2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.button2.Location = new System.Drawing.Point(248, 260);
			this.button2.Name = "button2";
			this.button2.Size = new System.Drawing.Size(80, 32);
			this.button2.TabIndex = 0;
			this.button2.Text = "閉じる";
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.label1);
			this.groupBox1.Controls.Add(this.tbFrom);
			this.groupBox1.Controls.Add(this.rbShitei);
			this.groupBox1.Controls.Add(this.rbKensaku);
			this.groupBox1.Controls.Add(this.rbAll);
			this.groupBox1.Controls.Add(this.tbTo);
			this.groupBox1.Location = new System.Drawing.Point(20, 24);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(304, 144);
			this.groupBox1.TabIndex = 1;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "計算対象";
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(144, 106);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(22, 19);
			this.label1.TabIndex = 4;
			this.label1.Text = "～";
			// 
			// tbFrom
			// 
			this.tbFrom.Location = new System.Drawing.Point(32, 104);
			this.tbFrom.Name = "tbFrom";
			this.tbFrom.TabIndex = 3;
			this.tbFrom.Text = "";
			// 
			// rbShitei
			// 
			this.rbShitei.Location = new System.Drawing.Point(24, 72);
			this.rbShitei.Name = "rbShitei";
			this.rbShitei.Size = new System.Drawing.Size(256, 24);
			this.rbShitei.TabIndex = 2;
			this.rbShitei.Text = "範囲";
			// 
			// rbKensaku
			// 
			this.rbKensaku.Location = new System.Drawing.Point(24, 48);
			this.rbKensaku.Name = "rbKensaku";
			this.rbKensaku.Size = new System.Drawing.Size(136, 24);
			this.rbKensaku.TabIndex = 1;
			this.rbKensaku.Text = "検索された人";
			// 
			// rbAll
			// 
			this.rbAll.Checked = true;
			this.rbAll.Location = new System.Drawing.Point(24, 24);
			this.rbAll.Name = "rbAll";
			this.rbAll.TabIndex = 0;
			this.rbAll.TabStop = true;
			this.rbAll.Text = "全員";
			// 
			// tbTo
			// 
			this.tbTo.Location = new System.Drawing.Point(176, 104);
			this.tbTo.Name = "tbTo";
			this.tbTo.TabIndex = 3;
			this.tbTo.Text = "";
			// 
			// panel1
			// 
			this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panel1.Controls.Add(this.rbAdd);
			this.panel1.Controls.Add(this.rbDel);
			this.panel1.Location = new System.Drawing.Point(20, 184);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(304, 64);
			this.panel1.TabIndex = 2;
			// 
			// rbDel
			// 
			this.rbDel.Checked = true;
			this.rbDel.Location = new System.Drawing.Point(8, 8);
			this.rbDel.Name = "rbDel";
			this.rbDel.Size = new System.Drawing.Size(296, 24);
			this.rbDel.TabIndex = 0;
			this.rbDel.TabStop = true;
			this.rbDel.Text = "既存の計算結果を削除して登録する";
			// 
			// rbAdd
			// 
			this.rbAdd.Location = new System.Drawing.Point(8, 32);
			this.rbAdd.Name = "rbAdd";
			this.rbAdd.Size = new System.Drawing.Size(232, 24);
			this.rbAdd.TabIndex = 1;
			this.rbAdd.Text = "既存の計算結果に追加する";
			// 
			// FormDoIt
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(8, 16);
			this.ClientSize = new System.Drawing.Size(344, 302);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.button2);
			this.Font = new System.Drawing.Font("ＭＳ ゴシック", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.Name = "FormDoIt";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "計算式を計算";
			this.Load += new System.EventHandler(this.FormDoIt_Load);
			this.groupBox1.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
		#region 計算ロジック
		/// <summary>
		/// Both lists are rebuilt by GetShiki and GetKojin at the start of each run, and CalcLoop
		/// reads both of them, so they hold data only after DoCalc has called those two.
		/// </summary>
		private ArrayList ShikiArray;
		private ArrayList KojinArray;

		/// <summary>
		/// One active formula: the kcalc field number it writes to and its formula text, whose
		/// tokens are separated by single spaces.
		/// </summary>
		private class CShiki {
			private int FField_no = 0;
			private string FShiki = "";			

			public int Field_no {
				set {FField_no = value;}
				get {return FField_no;}
			}
			public string Shiki {
				set {FShiki = value;}
				get {return FShiki;}
			}
		}

		private void FormDoIt_Load(object sender, System.EventArgs e) {
			// The caption depends on FormMain.KojinCdName, so it is set at load time rather than
			// in the designer.
			rbShitei.Text = FormMain.KojinCdName + "を指定";
		}

		/// <summary>
		/// 計算式がひとつもないかチェック
		/// </summary>
		/// <returns></returns>
		private bool noShiki() {
			// Uses the same filter as GetShiki, so a count of zero means the loop would have no
			// formula to apply.
			string sql = "select count(*) from keisanshiki where doit = true and shiki != ''";
			NpgsqlCommand cmd = new NpgsqlCommand(sql, FormMain.GlobalCon);
			int rtn = Convert.ToInt32(cmd.ExecuteScalar());
			if (rtn > 0) {
				return false;
			} else {
				return true;
			}
		}

		/// <summary>
		/// 計算式の配列を作成する
		/// </summary>
		private void GetShiki() {
			ShikiArray = new ArrayList();
			string sql = "select field_no, shiki from keisanshiki where doit = true and shiki != ''";
			NpgsqlCommand cmd = new NpgsqlCommand(sql, FormMain.GlobalCon);
			DataTableReader dr = ClassKojinData.ReadAll(cmd);
			while (dr.Read()) {
				CShiki sh = new CShiki();
				sh.Field_no = Convert.ToInt32(dr["field_no"]);
				sh.Shiki = dr["shiki"].ToString();
				ShikiArray.Add(sh);
			}
		}

		/// <summary>
		/// 計算対象の人の配列を作る
		/// </summary>
		private void GetKojin() {
			KojinArray = new ArrayList();
			string sql = "";
			NpgsqlCommand cmd = new NpgsqlCommand();
			cmd.Connection = FormMain.GlobalCon;
			if (rbAll.Checked) {
				sql = "select kojin_cd from kmaster";
			} else if (rbKensaku.Checked) {
				sql = "select kojin_cd from kensaku_kekka where user_id = :user_id";
				cmd.Parameters.Add(new NpgsqlParameter("user_id", DbType.String));
				cmd.Parameters["user_id"].Value = FormMain.User_id;
			} else if (rbShitei.Checked) {
				// The codes are compared as text, so the range from "100" to "200" also takes in
				// "1500"; empty boxes are passed through as empty strings.
				sql = "select kojin_cd from kmaster where kojin_cd between :start and :end";
				cmd.Parameters.Add(new NpgsqlParameter("start", DbType.String));
				cmd.Parameters.Add(new NpgsqlParameter("end", DbType.String));
				cmd.Parameters["start"].Value = tbFrom.Text;
				cmd.Parameters["end"].Value = tbTo.Text;
			}
			cmd.CommandText = sql;
			DataTableReader dr = ClassKojinData.ReadAll(cmd);
			while(dr.Read()) {
				KojinArray.Add(dr["kojin_cd"].ToString());
			}
		}

		/// <summary>
		/// Splits on single spaces and swaps each token that resolves to a table and field for this
		/// person's value, formatted by the field type; other tokens are kept as they are. Every
		/// token is rejoined with a trailing space, so "A + 1" becomes "5 + 1 ", and the later
		/// Split in CalcLoop yields an empty last token.
		/// </summary>
		private string Okikae(string in_s, string kojin_cd) {
			//スペースで分割
			string[] strs = in_s.Split(' ');
			ArrayList al = new ArrayList();
			for (int i = 0; i < strs.Length; i++) {
				//テーブル＿フィールドだったら置換する
				int[] tabfld = ClassKojinData.GetTableFieldNoJ(strs[i]);
				// Both numbers must be positive; any other token is kept as a literal operator or
				// number.
				if (tabfld[0] > 0 && tabfld[1] > 0) {
					string t = ClassKojinData.GetFieldType2(tabfld[0], tabfld[1]);
					if (t == "boolean") {
						bool b = Convert.ToBoolean(ClassKojinData.GetFieldData(tabfld[0], tabfld[1], kojin_cd));
						al.Add(b.ToString());
					} else if (t == "date") {
						DateTime d = ClassUtils.DateTimeVal(ClassKojinData.GetFieldData(tabfld[0], tabfld[1], kojin_cd));
						// DateTime.ToString formats with the current culture, so the text depends
						// on the machine's settings.
						al.Add(d.ToString());
					} else if (t == "integer" || t == "oid") {
						int j = ClassUtils.Int32Val(ClassKojinData.GetFieldData(tabfld[0], tabfld[1], kojin_cd));
						al.Add(j.ToString());
					} else if(t == "numeric") {
						decimal j = ClassUtils.DecimalVal(ClassKojinData.GetFieldData(tabfld[0], tabfld[1], kojin_cd));
						al.Add(j.ToString());
					} else {
						al.Add(ClassKojinData.GetFieldData(tabfld[0], tabfld[1], kojin_cd).ToString());
					}
				} else {
					al.Add(strs[i]);
				}
			}
			string rtn = "";
			for (int i = 0; i < al.Count; i++) {
				rtn += al[i] + " ";
			}
			return rtn;
		}

		/// <summary>
		/// kcalcの行を作成した枝番を返す
		/// </summary>
		/// <param name="kojin_cd"></param>
		/// <returns></returns>
		private int CreateNewRow(string kojin_cd) {
			// The new branch number is the person's current maximum plus one, so a person with no
			// rows gets eda 1.
			string sql = "select coalesce(max(eda), 0) as max from kcalc where kojin_cd = :kojin_cd";
			NpgsqlCommand cmd = new NpgsqlCommand(sql, FormMain.GlobalCon);
			cmd.Parameters.Add(new NpgsqlParameter("kojin_cd", DbType.String));
			cmd.Parameters["kojin_cd"].Value = kojin_cd;
			int eda = Convert.ToInt32(cmd.ExecuteScalar()) + 1;
			sql = "insert into kcalc (kojin_cd, eda) values (:kojin_cd, :eda)";
			cmd = new NpgsqlCommand(sql, FormMain.GlobalCon);
			cmd.Parameters.Add(new NpgsqlParameter("kojin_cd", DbType.String));
			cmd.Parameters.Add(new NpgsqlParameter("eda", DbType.Int32));
			cmd.Parameters["kojin_cd"].Value = kojin_cd;
			cmd.Parameters["eda"].Value = eda;
			cmd.ExecuteNonQuery();

			return eda;
		}

		private void UpdateRow(string kojin_cd, int eda, int field_no, string atai) {
			// The column name comes from the field definitions of table 22 and is written into the
			// SQL text, because column names cannot be passed as parameters.
			string fname = ClassKojinData.GetFieldNameE(22, field_no);
			string sql = "update kcalc set " + fname + " = :atai where kojin_cd = :kojin_cd and eda = :eda";
			NpgsqlCommand cmd = new NpgsqlCommand(sql, FormMain.GlobalCon);
			cmd.Parameters.Add(new NpgsqlParameter("kojin_cd", DbType.String));
			cmd.Parameters.Add(new NpgsqlParameter("eda", DbType.Int32));
			cmd.Parameters["kojin_cd"].Value = kojin_cd;
			cmd.Parameters["eda"].Value = eda;
			// Fields below 33 are bound as strings; from 33 up the value is bound as a double, and
			// text that does not parse is stored as 0.
			if (field_no < 33) {
				cmd.Parameters.Add(new NpgsqlParameter("atai", DbType.String));
				cmd.Parameters["atai"].Value = atai;
			} else {
				cmd.Parameters.Add(new NpgsqlParameter("atai", DbType.Double));
				try {
					cmd.Parameters["atai"].Value = Convert.ToDouble(atai);
				} catch {
					cmd.Parameters["atai"].Value = 0d;
				}
			}
			cmd.ExecuteNonQuery();
		}

		/// <summary>
		/// 計算をする
		/// </summary>
		private void CalcLoop() {
			//計算対象の人のループ
			if (rbDel.Checked) {
				//まず計算する人の已存するものを削除
				string sql = "delete from kcalc where kojin_cd = any(:kojin_cd)";
				// In delete mode a single statement clears every selected person's kcalc rows
				// before any new row is made, so each person restarts at eda 1; in add mode the
				// new rows follow the existing ones.
				NpgsqlCommand cmd = new NpgsqlCommand(sql, FormMain.GlobalCon);
				cmd.Parameters.Add(new NpgsqlParameter("kojin_cd", NpgsqlDbType.Array | NpgsqlDbType.Varchar));
				cmd.Parameters["kojin_cd"].Value = KojinArray.ToArray(typeof(string));
				cmd.ExecuteNonQuery();
			}
			for (int i = 0; i < KojinArray.Count; i++) {
				//kcalcに行を増やす
				int eda = CreateNewRow(KojinArray[i].ToString());

				//計算式のループ
				foreach (CShiki sh in ShikiArray) {
					//文字列か数値かで処理をわける
					string atai = "";
					// Formulas are rewritten per person, because each field token must be swapped
					// for that person's own value.
					string newshiki= Okikae(sh.Shiki, KojinArray[i].ToString());
					string[] strs = newshiki.Split(' ');
					if (sh.Field_no < 33) {
						//テーブル＿フィールドにおきかえる
						//なかの演算子は抜く
						foreach (string s in strs) {
							// For text results, operator and bracket tokens are dropped and the
							// rest are joined with no separator: "A + B" with values "X" and "Y"
							// gives "XY", and the trailing empty token adds nothing.
							if (s == "/" || s == "*" || s == "-" || s == "+" || s == "(" || s == ")") {
								//pass
							} else {
								atai += s;
							}
						}
					} else {
						//計算
						ArrayList al = new ArrayList();
						// All tokens, including the empty last one left by the trailing space, are
						// handed on to the conversion to reverse Polish notation.
						for (int j = 0; j < strs.Length; j++) {
							al.Add(strs[j]);
						}
						//逆ポーランド記法へ
						ArrayList r = ReversePolishNotation.Infix2RP(al);
						//演算する
						atai = ReversePolishNotation.CalcRPN(r).ToString();
					}
					//kcalcを更新する
					UpdateRow(KojinArray[i].ToString(), eda, sh.Field_no, atai);
				}
			}
		}

		/// <summary>
		/// 計算を実行する
		/// </summary>
		private void DoCalc() {
			// The saved cursor is put back in the finally block, even if a query or the
			// calculation throws.
			Cursor sv = Cursor.Current;
			Cursor.Current = Cursors.WaitCursor;
			try {
				//計算式の配列を作る
				GetShiki();

				//計算対象の人の配列を作る
				GetKojin();

				//ループして計算する
				CalcLoop();
			} finally {
				Cursor.Current = sv;
			}
		}
		#endregion

		private void button1_Click(object sender, System.EventArgs e) {
			// Stops before any delete or insert when no active formula exists, so existing results
			// are left alone.
			if(noShiki()) {
				MessageBox.Show("有効な計算式がありません");
				return;
			}
			DoCalc();
			MessageBox.Show("計算終了");
		}
	}
}
