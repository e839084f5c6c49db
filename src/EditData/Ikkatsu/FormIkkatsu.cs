/*
 * Sets one field to one value for many people at once. Loading fills the table list with the
 * tables in use that the user's level may write. Choosing a table lists its editable fields, and
 * choosing a field makes the value box load its choices. The update button converts the value to
 * the field's type and asks for confirmation. It then runs a single UPDATE on the whole table, or
 * only on the people in this user's search results, and logs and reports the row count.
 */
using System;
using System.Data;
using System.Net;
using System.Windows.Forms;
using Npgsql;
using FenroZa.com.Zebra5.UserControls;
using FenroZa.com.Zebra5.Utils;

namespace FenroZa.com.Zebra5.EditData.Ikkatsu
{
	/// <summary>
	/// 選んだ人の表の項目に、同じ値を一度に設定する画面です。
	/// </summary>
	public class FormIkkatsu : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.ComboBox CBTable;
		private System.Windows.Forms.ComboBox CBField;
		private FenroZa.com.Zebra5.UserControls.zComboBoxTableFieldAtai zComboBoxTableFieldAtai1;
		private System.Windows.Forms.RadioButton rbAll;
		private System.Windows.Forms.RadioButton rbKensaku;
		private System.Windows.Forms.Button buttonUpdate;
		private System.Windows.Forms.Button buttonClose;
		private System.ComponentModel.Container components = null;

		public FormIkkatsu()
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
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.CBTable = new System.Windows.Forms.ComboBox();
			this.CBField = new System.Windows.Forms.ComboBox();
			this.zComboBoxTableFieldAtai1 = new FenroZa.com.Zebra5.UserControls.zComboBoxTableFieldAtai();
			this.rbAll = new System.Windows.Forms.RadioButton();
			this.rbKensaku = new System.Windows.Forms.RadioButton();
			this.buttonUpdate = new System.Windows.Forms.Button();
			this.buttonClose = new System.Windows.Forms.Button();
			this.SuspendLayout();
			//
			// label1
			//
			this.label1.Location = new System.Drawing.Point(16, 16);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(72, 24);
			this.label1.Text = "表名";
			//
			// CBTable
			//
			this.CBTable.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.CBTable.Location = new System.Drawing.Point(96, 16);
			this.CBTable.Name = "CBTable";
			this.CBTable.Size = new System.Drawing.Size(200, 24);
			this.CBTable.TabIndex = 0;
			this.CBTable.SelectedIndexChanged += new System.EventHandler(this.CBTable_SelectedIndexChanged);
			//
			// label2
			//
			this.label2.Location = new System.Drawing.Point(16, 52);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(72, 24);
			this.label2.Text = "項目名";
			//
			// CBField
			//
			this.CBField.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.CBField.Location = new System.Drawing.Point(96, 52);
			this.CBField.Name = "CBField";
			this.CBField.Size = new System.Drawing.Size(200, 24);
			this.CBField.TabIndex = 1;
			this.CBField.SelectedIndexChanged += new System.EventHandler(this.CBField_SelectedIndexChanged);
			//
			// label3
			//
			this.label3.Location = new System.Drawing.Point(16, 88);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(72, 24);
			this.label3.Text = "値";
			//
			// zComboBoxTableFieldAtai1
			//
			this.zComboBoxTableFieldAtai1.Location = new System.Drawing.Point(96, 88);
			this.zComboBoxTableFieldAtai1.Name = "zComboBoxTableFieldAtai1";
			this.zComboBoxTableFieldAtai1.Size = new System.Drawing.Size(200, 24);
			this.zComboBoxTableFieldAtai1.TabIndex = 2;
			//
			// rbAll
			//
			this.rbAll.Checked = true;
			this.rbAll.Location = new System.Drawing.Point(96, 124);
			this.rbAll.Name = "rbAll";
			this.rbAll.Size = new System.Drawing.Size(200, 24);
			this.rbAll.TabIndex = 3;
			this.rbAll.Text = "全員";
			//
			// rbKensaku
			//
			this.rbKensaku.Location = new System.Drawing.Point(96, 152);
			this.rbKensaku.Name = "rbKensaku";
			this.rbKensaku.Size = new System.Drawing.Size(200, 24);
			this.rbKensaku.TabIndex = 4;
			this.rbKensaku.Text = "検索された人";
			//
			// buttonUpdate
			//
			this.buttonUpdate.Location = new System.Drawing.Point(96, 192);
			this.buttonUpdate.Name = "buttonUpdate";
			this.buttonUpdate.Size = new System.Drawing.Size(96, 32);
			this.buttonUpdate.TabIndex = 5;
			this.buttonUpdate.Text = "更新";
			this.buttonUpdate.Click += new System.EventHandler(this.buttonUpdate_Click);
			//
			// buttonClose
			//
			this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonClose.Location = new System.Drawing.Point(200, 192);
			this.buttonClose.Name = "buttonClose";
			this.buttonClose.Size = new System.Drawing.Size(96, 32);
			this.buttonClose.TabIndex = 6;
			this.buttonClose.Text = "閉じる";
			//
			// FormIkkatsu
			//
			this.AutoScaleBaseSize = new System.Drawing.Size(8, 16);
			this.CancelButton = this.buttonClose;
			this.ClientSize = new System.Drawing.Size(320, 240);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.CBTable);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.CBField);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.zComboBoxTableFieldAtai1);
			this.Controls.Add(this.rbAll);
			this.Controls.Add(this.rbKensaku);
			this.Controls.Add(this.buttonUpdate);
			this.Controls.Add(this.buttonClose);
			this.Font = new System.Drawing.Font("ＭＳ ゴシック", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormIkkatsu";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "一括更新";
			this.Load += new System.EventHandler(this.FormIkkatsu_Load);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// 使用中で、この利用者が更新できる表だけを選べるようにする
		/// </summary>
		private void FormIkkatsu_Load(object sender, System.EventArgs e)
		{
			string sql = "select table_no, name_j from info_table where use = true and name_j <> '' order by table_no";
			DataTableReader dr = ClassKojinData.ReadAll(new NpgsqlCommand(sql, FormMain.GlobalCon));
			while (dr.Read())
			{
				if (ClassKojinData.Writable(Convert.ToInt32(dr["table_no"]), FormMain.User_level))
				{
					CBTable.Items.Add(dr["name_j"].ToString());
				}
			}
		}

		private void CBTable_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			CBField.Items.Clear();
			// Key fields, unnamed fields and oid fields are left out, so they can never be chosen
			// for a bulk update.
			string sql = "select name_j from info_field where table_no = :table_no and is_keyfield = false and name_j <> '' and data_type <> 'oid' order by field_no";
			NpgsqlCommand cmd = new NpgsqlCommand(sql, FormMain.GlobalCon);
			cmd.Parameters.Add(new NpgsqlParameter("table_no", DbType.Int32));
			cmd.Parameters["table_no"].Value = ClassKojinData.GetTableNo(CBTable.Text);
			DataTableReader dr = ClassKojinData.ReadAll(cmd);
			while (dr.Read())
			{
				CBField.Items.Add(dr["name_j"].ToString());
			}
		}

		private void CBField_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// The lookup key is "table.field" in display names; the first element is used as the
			// table number and the second as the field number.
			int[] item = ClassKojinData.GetTableFieldNoJ(CBTable.Text + "." + CBField.Text);
			zComboBoxTableFieldAtai1.GetAtai(item[0], item[1]);
		}

		/// <summary>
		/// 選んだ値を項目の型の値にする（選択肢は番号、○×は真偽）
		/// </summary>
		private object GetAtai(string type)
		{
			// A choice item yields its number whatever the field type.
			if (zComboBoxTableFieldAtai1.SelectedItem is NoName)
				return ((NoName)zComboBoxTableFieldAtai1.SelectedItem).No;
			string text = zComboBoxTableFieldAtai1.Text;
			// Any text other than "○" becomes false. A conversion that fails throws, and the
			// caller turns that into a message; for an integer field, "12a" ends up there.
			if (type == "boolean") return text == "○";
			if (type == "integer") return Convert.ToInt32(text);
			if (type == "numeric") return Convert.ToDecimal(text);
			if (type == "date") return Convert.ToDateTime(text);
			return text;
		}

		private void buttonUpdate_Click(object sender, System.EventArgs e)
		{
			if (CBTable.Text == "" || CBField.Text == "" || zComboBoxTableFieldAtai1.Text == "")
			{
				MessageBox.Show("表名・項目名・値を選んでください");
				return;
			}
			int[] item = ClassKojinData.GetTableFieldNoJ(CBTable.Text + "." + CBField.Text);
			object atai;
			try
			{
				atai = GetAtai(ClassKojinData.GetFieldType2(item[0], item[1]));
			}
			catch
			{
				MessageBox.Show("値が項目の型に合いません");
				return;
			}
			string target = rbAll.Checked ? "全員" : "検索された人";
			if (MessageBox.Show(target + "の「" + CBTable.Text + "." + CBField.Text + "」を「" + zComboBoxTableFieldAtai1.Text + "」にします。よろしいですか？",
				"確認", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) != DialogResult.OK)
			{
				return;
			}

			string table = ClassKojinData.GetTableNameE(item[0]);
			string sql = "update " + table + " set " + ClassKojinData.GetFieldNameE(item[0], item[1]) + " = :atai";
			NpgsqlCommand cmd = new NpgsqlCommand(sql, FormMain.GlobalCon);
			cmd.Parameters.Add(new NpgsqlParameter("atai", atai));
			// Without a where clause every row of the table is updated; with it, only rows whose
			// kojin_cd is among this user's kensaku_kekka rows.
			if (rbKensaku.Checked)
			{
				cmd.CommandText += " where kojin_cd in (select kojin_cd from kensaku_kekka where user_id = :user_id)";
				cmd.Parameters.Add(new NpgsqlParameter("user_id", DbType.String));
				cmd.Parameters["user_id"].Value = FormMain.User_id;
			}
			// The count is the number of rows the update reported as changed, used in both the log
			// and the message.
			int count = cmd.ExecuteNonQuery();
			ClassLog.Write(FormMain.GlobalCon, FormMain.User_id, Dns.GetHostName(), table + " : ikkatsu " + CBField.Text + " (" + count.ToString() + ")");
			MessageBox.Show(count.ToString() + " 件更新しました");
		}
	}
}
