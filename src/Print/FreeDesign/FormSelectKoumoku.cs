/*
 * Lets the user choose a table, one of its non-image items, which history rows to print, a date
 * format and whether text shrinks to fit, and exposes each choice as a property. The constructor
 * fills the fixed choices and the tables the current user level may read. Picking a table refills
 * the item list, and picking an item turns the date format on only for date items. When presetting
 * an existing item, set TableNameJ before FieldNameJ, because changing the table clears the item
 * list.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Npgsql;
using FenroZa.com.Zebra5.Utils;

namespace FenroZa.com.Zebra5.Print.FreeDesign
{
	/// <summary>
	/// 帳票に置くデータ項目（表・項目・履歴・日付の書式・縮小）を選ぶ画面です。
	/// </summary>
	public class FormSelectKoumoku : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.ComboBox comboBoxTable;
		private System.Windows.Forms.ComboBox comboBoxField;
		private System.Windows.Forms.ComboBox comboBoxRireki;
		private System.Windows.Forms.ComboBox comboBoxFormat;
		private System.Windows.Forms.CheckBox checkBoxResizable;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;
		private System.ComponentModel.Container components = null;

		// 履歴の選択肢（表示名と値）
		private static readonly string[] RirekiNames = { "全て", "最初", "最後" };
		/// <summary>
		/// Kept parallel to RirekiNames: the name shown at index i stands for the value at the same
		/// index, so index 2 is "last".
		/// </summary>
		private static readonly string[] RirekiValues = { "all", "first", "last" };

		public FormSelectKoumoku()
		{
			InitializeComponent();
			comboBoxRireki.Items.AddRange(RirekiNames);
			comboBoxRireki.SelectedIndex = 0;
			comboBoxFormat.Items.AddRange(new object[] { "yyyy/MM/dd", "yyyy年MM月dd日", "JapaneseCalendar/MM/dd", "JapaneseCalendar年MM月dd日" });
			comboBoxFormat.SelectedIndex = 0;
			// 表は使用中で参照できるものだけ
			DataTableReader dr = ClassKojinData.ReadAll(new NpgsqlCommand("select table_no, name_j from info_table where name_j <> '' order by table_no", FormMain.GlobalCon));
			while (dr.Read())
			{
				int table_no = Convert.ToInt32(dr["table_no"]);
				// A table is listed only when both checks pass, so tables the user may not read
				// never appear.
				if (ClassKojinData.UseTable(table_no) && ClassKojinData.Readable(table_no, FormMain.User_level))
					comboBoxTable.Items.Add(dr["name_j"].ToString());
			}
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
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.comboBoxTable = new System.Windows.Forms.ComboBox();
			this.comboBoxField = new System.Windows.Forms.ComboBox();
			this.comboBoxRireki = new System.Windows.Forms.ComboBox();
			this.comboBoxFormat = new System.Windows.Forms.ComboBox();
			this.checkBoxResizable = new System.Windows.Forms.CheckBox();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			//
			// label1
			//
			this.label1.Location = new System.Drawing.Point(8, 16);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(96, 24);
			this.label1.Text = "表";
			//
			// comboBoxTable
			//
			this.comboBoxTable.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxTable.Location = new System.Drawing.Point(112, 16);
			this.comboBoxTable.Name = "comboBoxTable";
			this.comboBoxTable.Size = new System.Drawing.Size(240, 24);
			this.comboBoxTable.TabIndex = 0;
			this.comboBoxTable.SelectedIndexChanged += new System.EventHandler(this.comboBoxTable_SelectedIndexChanged);
			//
			// label2
			//
			this.label2.Location = new System.Drawing.Point(8, 52);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(96, 24);
			this.label2.Text = "項目";
			//
			// comboBoxField
			//
			this.comboBoxField.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxField.Location = new System.Drawing.Point(112, 52);
			this.comboBoxField.Name = "comboBoxField";
			this.comboBoxField.Size = new System.Drawing.Size(240, 24);
			this.comboBoxField.TabIndex = 1;
			this.comboBoxField.SelectedIndexChanged += new System.EventHandler(this.comboBoxField_SelectedIndexChanged);
			//
			// label3
			//
			this.label3.Location = new System.Drawing.Point(8, 88);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(96, 24);
			this.label3.Text = "履歴";
			//
			// comboBoxRireki
			//
			this.comboBoxRireki.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxRireki.Location = new System.Drawing.Point(112, 88);
			this.comboBoxRireki.Name = "comboBoxRireki";
			this.comboBoxRireki.Size = new System.Drawing.Size(120, 24);
			this.comboBoxRireki.TabIndex = 2;
			//
			// label4
			//
			this.label4.Location = new System.Drawing.Point(8, 124);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(96, 24);
			this.label4.Text = "日付の書式";
			//
			// comboBoxFormat
			//
			this.comboBoxFormat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxFormat.Location = new System.Drawing.Point(112, 124);
			this.comboBoxFormat.Name = "comboBoxFormat";
			this.comboBoxFormat.Size = new System.Drawing.Size(240, 24);
			this.comboBoxFormat.TabIndex = 3;
			//
			// checkBoxResizable
			//
			this.checkBoxResizable.Location = new System.Drawing.Point(112, 160);
			this.checkBoxResizable.Name = "checkBoxResizable";
			this.checkBoxResizable.Size = new System.Drawing.Size(240, 24);
			this.checkBoxResizable.TabIndex = 4;
			this.checkBoxResizable.Text = "幅に合わせて文字を縮小する";
			//
			// buttonOK
			//
			this.buttonOK.Location = new System.Drawing.Point(152, 200);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(96, 32);
			this.buttonOK.TabIndex = 5;
			this.buttonOK.Text = "ＯＫ";
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			//
			// buttonCancel
			//
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(256, 200);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(96, 32);
			this.buttonCancel.TabIndex = 6;
			this.buttonCancel.Text = "キャンセル";
			//
			// FormSelectKoumoku
			//
			this.AcceptButton = this.buttonOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(8, 16);
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(368, 244);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.comboBoxTable);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.comboBoxField);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.comboBoxRireki);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.comboBoxFormat);
			this.Controls.Add(this.checkBoxResizable);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCancel);
			this.Font = new System.Drawing.Font("ＭＳ ゴシック", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormSelectKoumoku";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "項目の選択";
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// 表の名前
		/// </summary>
		public string TableNameJ
		{
			get { return comboBoxTable.Text; }
			// Selecting a table fires comboBoxTable_SelectedIndexChanged, which rebuilds the item
			// list.
			set { comboBoxTable.SelectedItem = value; }
		}

		/// <summary>
		/// 項目の名前
		/// </summary>
		public string FieldNameJ
		{
			get { return comboBoxField.Text; }
			set { comboBoxField.SelectedItem = value; }
		}

		/// <summary>
		/// 履歴のどれを印刷するか（"all"、"first"、"last"）
		/// </summary>
		public string Rireki
		{
			get { return RirekiValues[comboBoxRireki.SelectedIndex]; }
			// An unknown value gives IndexOf -1, which Math.Max turns into 0, so it falls back to
			// "all".
			set { comboBoxRireki.SelectedIndex = Math.Max(0, Array.IndexOf(RirekiValues, value)); }
		}

		/// <summary>
		/// 日付項目の書式（日付以外の項目は ""）
		/// </summary>
		public string DateFormat
		{
			// The combo is disabled for non-date items, so they report an empty format.
			get { return comboBoxFormat.Enabled ? comboBoxFormat.Text : ""; }
			// A value not in the list is ignored and the current format stays.
			set { if (comboBoxFormat.Items.Contains(value)) comboBoxFormat.SelectedItem = value; }
		}

		/// <summary>
		/// 幅に合わせて文字を縮小するか
		/// </summary>
		public bool Resizable
		{
			get { return checkBoxResizable.Checked; }
			set { checkBoxResizable.Checked = value; }
		}

		private void comboBoxTable_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			int table_no = ClassKojinData.GetTableNo(comboBoxTable.Text);
			comboBoxField.Items.Clear();
			// Image (oid) items are left out here; FormSelectImage offers those.
			NpgsqlCommand cmd = new NpgsqlCommand("select name_j from info_field where table_no = :table_no and name_j <> '' and data_type <> 'oid' order by field_no", FormMain.GlobalCon);
			cmd.Parameters.Add(new NpgsqlParameter("table_no", DbType.Int32));
			cmd.Parameters["table_no"].Value = table_no;
			DataTableReader dr = ClassKojinData.ReadAll(cmd);
			while (dr.Read())
			{
				comboBoxField.Items.Add(dr["name_j"].ToString());
			}
			// 個人マスタは一人一行なので履歴を選べない
			comboBoxRireki.Enabled = table_no != 1;
		}

		private void comboBoxField_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			int[] nos = ClassKojinData.GetTableFieldNoJ(TableNameJ + "." + FieldNameJ);
			// The joined "table.item" name is looked up as a number pair, and GetFieldType2
			// decides from it whether the format applies.
			comboBoxFormat.Enabled = ClassKojinData.GetFieldType2(nos[0], nos[1]) == "date";
		}

		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			// A DropDownList combo with nothing selected has empty Text, so this catches a missing
			// table, or an item list that a table change has cleared.
			if (TableNameJ == "" || FieldNameJ == "")
			{
				MessageBox.Show("表と項目を選んでください");
				return;
			}
			this.DialogResult = DialogResult.OK;
		}
	}
}
