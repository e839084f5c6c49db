/*
 * Two-list editor for info_table and info_field. The left list shows every table with its name_j
 * and use flag, and the right list shows the fields of the selected table. Selecting a table
 * reloads its fields and copies its name and flag into the edit controls; selecting a field copies
 * its name. Each update button checks the name with okName, writes one row with parameters and
 * passes a message to ClassLog.Write. A table update reloads the left list and reselects by
 * position. A field update only patches the shown text.
 */
using System;
using System.Data;
using System.Net;
using System.Windows.Forms;
using Npgsql;
using FenroZa.com.Zebra5.Utils;

namespace FenroZa.com.Zebra5.Kanrisya
{
	/// <summary>
	/// 表の名前と使用、項目の名前（各画面に出る名前）を編集する画面です。名前を空にすると表示しません。
	/// </summary>
	public class FormInfoTableField : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ListView listViewTable;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private System.Windows.Forms.ColumnHeader columnHeader3;
		private System.Windows.Forms.ListView listViewField;
		private System.Windows.Forms.ColumnHeader columnHeader4;
		private System.Windows.Forms.ColumnHeader columnHeader5;
		private System.Windows.Forms.TextBox textBoxTable;
		private System.Windows.Forms.CheckBox checkBoxUse;
		private System.Windows.Forms.Button buttonTable;
		private System.Windows.Forms.TextBox textBoxField;
		private System.Windows.Forms.Button buttonField;
		private System.Windows.Forms.Button buttonClose;
		private System.ComponentModel.Container components = null;

		public FormInfoTableField()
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
			this.listViewTable = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
			this.listViewField = new System.Windows.Forms.ListView();
			this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
			this.textBoxTable = new System.Windows.Forms.TextBox();
			this.checkBoxUse = new System.Windows.Forms.CheckBox();
			this.buttonTable = new System.Windows.Forms.Button();
			this.textBoxField = new System.Windows.Forms.TextBox();
			this.buttonField = new System.Windows.Forms.Button();
			this.buttonClose = new System.Windows.Forms.Button();
			this.SuspendLayout();
			//
			// listViewTable
			//
			this.listViewTable.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
				this.columnHeader1,
				this.columnHeader2,
				this.columnHeader3});
			this.listViewTable.FullRowSelect = true;
			this.listViewTable.HideSelection = false;
			this.listViewTable.Location = new System.Drawing.Point(8, 8);
			this.listViewTable.MultiSelect = false;
			this.listViewTable.Name = "listViewTable";
			this.listViewTable.Size = new System.Drawing.Size(336, 360);
			this.listViewTable.TabIndex = 0;
			this.listViewTable.View = System.Windows.Forms.View.Details;
			this.listViewTable.SelectedIndexChanged += new System.EventHandler(this.listViewTable_SelectedIndexChanged);
			//
			// columnHeader1
			//
			this.columnHeader1.Text = "表";
			this.columnHeader1.Width = 110;
			//
			// columnHeader2
			//
			this.columnHeader2.Text = "名前";
			this.columnHeader2.Width = 150;
			//
			// columnHeader3
			//
			this.columnHeader3.Text = "使用";
			this.columnHeader3.Width = 50;
			//
			// listViewField
			//
			this.listViewField.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
				this.columnHeader4,
				this.columnHeader5});
			this.listViewField.FullRowSelect = true;
			this.listViewField.HideSelection = false;
			this.listViewField.Location = new System.Drawing.Point(352, 8);
			this.listViewField.MultiSelect = false;
			this.listViewField.Name = "listViewField";
			this.listViewField.Size = new System.Drawing.Size(336, 360);
			this.listViewField.TabIndex = 4;
			this.listViewField.View = System.Windows.Forms.View.Details;
			this.listViewField.SelectedIndexChanged += new System.EventHandler(this.listViewField_SelectedIndexChanged);
			//
			// columnHeader4
			//
			this.columnHeader4.Text = "項目";
			this.columnHeader4.Width = 130;
			//
			// columnHeader5
			//
			this.columnHeader5.Text = "名前";
			this.columnHeader5.Width = 180;
			//
			// textBoxTable
			//
			this.textBoxTable.Location = new System.Drawing.Point(8, 376);
			this.textBoxTable.Name = "textBoxTable";
			this.textBoxTable.Size = new System.Drawing.Size(152, 23);
			this.textBoxTable.TabIndex = 1;
			//
			// checkBoxUse
			//
			this.checkBoxUse.Location = new System.Drawing.Point(168, 376);
			this.checkBoxUse.Name = "checkBoxUse";
			this.checkBoxUse.Size = new System.Drawing.Size(72, 24);
			this.checkBoxUse.TabIndex = 2;
			this.checkBoxUse.Text = "使用";
			//
			// buttonTable
			//
			this.buttonTable.Location = new System.Drawing.Point(248, 372);
			this.buttonTable.Name = "buttonTable";
			this.buttonTable.Size = new System.Drawing.Size(96, 32);
			this.buttonTable.TabIndex = 3;
			this.buttonTable.Text = "表を更新";
			this.buttonTable.Click += new System.EventHandler(this.buttonTable_Click);
			//
			// textBoxField
			//
			this.textBoxField.Location = new System.Drawing.Point(352, 376);
			this.textBoxField.Name = "textBoxField";
			this.textBoxField.Size = new System.Drawing.Size(224, 23);
			this.textBoxField.TabIndex = 5;
			//
			// buttonField
			//
			this.buttonField.Location = new System.Drawing.Point(584, 372);
			this.buttonField.Name = "buttonField";
			this.buttonField.Size = new System.Drawing.Size(104, 32);
			this.buttonField.TabIndex = 6;
			this.buttonField.Text = "項目を更新";
			this.buttonField.Click += new System.EventHandler(this.buttonField_Click);
			//
			// buttonClose
			//
			this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonClose.Location = new System.Drawing.Point(592, 416);
			this.buttonClose.Name = "buttonClose";
			this.buttonClose.Size = new System.Drawing.Size(96, 32);
			this.buttonClose.TabIndex = 7;
			this.buttonClose.Text = "閉じる";
			//
			// FormInfoTableField
			//
			this.AutoScaleBaseSize = new System.Drawing.Size(8, 16);
			this.CancelButton = this.buttonClose;
			this.ClientSize = new System.Drawing.Size(696, 456);
			this.Controls.Add(this.listViewTable);
			this.Controls.Add(this.listViewField);
			this.Controls.Add(this.textBoxTable);
			this.Controls.Add(this.checkBoxUse);
			this.Controls.Add(this.buttonTable);
			this.Controls.Add(this.textBoxField);
			this.Controls.Add(this.buttonField);
			this.Controls.Add(this.buttonClose);
			this.Font = new System.Drawing.Font("ＭＳ ゴシック", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.Name = "FormInfoTableField";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "表・項目情報";
			this.Load += new System.EventHandler(this.FormInfoTableField_Load);
			this.ResumeLayout(false);
		}
		#endregion

		private void FormInfoTableField_Load(object sender, System.EventArgs e)
		{
			GetTables();
		}

		private void GetTables()
		{
			listViewTable.Items.Clear();
			DataTableReader dr = ClassKojinData.ReadAll(new NpgsqlCommand("select table_no, name_e, name_j, use from info_table order by table_no", FormMain.GlobalCon));
			while (dr.Read())
			{
				ListViewItem itm = new ListViewItem(dr["name_e"].ToString());
				itm.SubItems.Add(dr["name_j"].ToString());
				// The use flag is kept only as the mark ○ or ×. listViewTable_SelectedIndexChanged
				// turns it back into the check box state by comparing it with ○.
				itm.SubItems.Add(Convert.ToBoolean(dr["use"]) ? "○" : "×");
				// table_no is kept in Tag, so the field query and the updates need no lookup.
				itm.Tag = Convert.ToInt32(dr["table_no"]);
				listViewTable.Items.Add(itm);
			}
		}

		private void listViewTable_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// The field list is cleared first. When a table is deselected this event also fires,
			// and the list stays empty while the text box and check box keep their last values.
			listViewField.Items.Clear();
			if (listViewTable.SelectedItems.Count == 0) return;
			ListViewItem t = listViewTable.SelectedItems[0];
			textBoxTable.Text = t.SubItems[1].Text;
			checkBoxUse.Checked = t.SubItems[2].Text == "○";
			NpgsqlCommand cmd = new NpgsqlCommand("select field_no, name_e, name_j from info_field where table_no = :table_no order by field_no", FormMain.GlobalCon);
			cmd.Parameters.Add(new NpgsqlParameter("table_no", DbType.Int32));
			// The cast relies on GetTables having stored an int in Tag.
			cmd.Parameters["table_no"].Value = (int)t.Tag;
			DataTableReader dr = ClassKojinData.ReadAll(cmd);
			while (dr.Read())
			{
				ListViewItem itm = new ListViewItem(dr["name_e"].ToString());
				itm.SubItems.Add(dr["name_j"].ToString());
				itm.Tag = Convert.ToInt32(dr["field_no"]);
				listViewField.Items.Add(itm);
			}
		}

		private void listViewField_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Deselection also fires this event; the text box then keeps its old text.
			if (listViewField.SelectedItems.Count == 0) return;
			textBoxField.Text = listViewField.SelectedItems[0].SubItems[1].Text;
		}

		/// <summary>
		/// 名前は「表名.項目名」で使うので、「.」と空白は使えない
		/// </summary>
		private static bool okName(string name)
		{
			// Checks for the ASCII period, the ASCII space and the full-width space; tabs and
			// other whitespace pass. An empty name passes too, so a name can be cleared.
			if (name.IndexOf('.') >= 0 || name.IndexOf(' ') >= 0 || name.IndexOf('　') >= 0)
			{
				MessageBox.Show("名前に「.」や空白は使えません");
				return false;
			}
			return true;
		}

		private void buttonTable_Click(object sender, System.EventArgs e)
		{
			if (listViewTable.SelectedItems.Count == 0)
			{
				MessageBox.Show("一覧から選択してください");
				return;
			}
			// The text is not trimmed, so a leading space is refused here rather than removed.
			if (!okName(textBoxTable.Text)) return;
			int table_no = (int)listViewTable.SelectedItems[0].Tag;
			NpgsqlCommand cmd = new NpgsqlCommand("update info_table set name_j = :name_j, use = :use where table_no = :table_no", FormMain.GlobalCon);
			cmd.Parameters.Add(new NpgsqlParameter("name_j", DbType.String));
			cmd.Parameters.Add(new NpgsqlParameter("use", DbType.Boolean));
			cmd.Parameters.Add(new NpgsqlParameter("table_no", DbType.Int32));
			cmd.Parameters["name_j"].Value = textBoxTable.Text;
			cmd.Parameters["use"].Value = checkBoxUse.Checked;
			cmd.Parameters["table_no"].Value = table_no;
			cmd.ExecuteNonQuery();
			ClassLog.Write(FormMain.GlobalCon, FormMain.User_id, Dns.GetHostName(), "info_table : update at " + table_no.ToString());
			// The index is read before GetTables clears the list. Rows are reloaded in table_no
			// order, so the same position finds the same table, and selecting it again reloads its
			// fields.
			int index = listViewTable.SelectedIndices[0];
			GetTables();
			listViewTable.Items[index].Selected = true;
		}

		private void buttonField_Click(object sender, System.EventArgs e)
		{
			if (listViewTable.SelectedItems.Count == 0 || listViewField.SelectedItems.Count == 0)
			{
				MessageBox.Show("一覧から選択してください");
				return;
			}
			if (!okName(textBoxField.Text)) return;
			int table_no = (int)listViewTable.SelectedItems[0].Tag;
			int field_no = (int)listViewField.SelectedItems[0].Tag;
			NpgsqlCommand cmd = new NpgsqlCommand("update info_field set name_j = :name_j where table_no = :table_no and field_no = :field_no", FormMain.GlobalCon);
			cmd.Parameters.Add(new NpgsqlParameter("name_j", DbType.String));
			cmd.Parameters.Add(new NpgsqlParameter("table_no", DbType.Int32));
			cmd.Parameters.Add(new NpgsqlParameter("field_no", DbType.Int32));
			cmd.Parameters["name_j"].Value = textBoxField.Text;
			cmd.Parameters["table_no"].Value = table_no;
			cmd.Parameters["field_no"].Value = field_no;
			cmd.ExecuteNonQuery();
			// For table 3, field 7 the message ends "update at 3.7".
			ClassLog.Write(FormMain.GlobalCon, FormMain.User_id, Dns.GetHostName(), "info_field : update at " + table_no.ToString() + "." + field_no.ToString());
			// Only the shown text is patched instead of reloading, which keeps the current field
			// selection.
			listViewField.SelectedItems[0].SubItems[1].Text = textBoxField.Text;
		}
	}
}
