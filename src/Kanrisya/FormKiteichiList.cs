/*
 * Editor for meisyou_master entries, which are the choice lists of fields whose sansyou_table is
 * meisyou_master. Load fills the combo box with NoName items whose No packs the table and field
 * numbers together. Choosing one unpacks them into FTable_no and FField_no, which Command binds to
 * every statement. Add, change and delete each check input with okInput, run one statement and go
 * through Log, which passes a message to ClassLog.Write and reloads the list with GetItems.
 * Nothing can be edited until a field is chosen, because FTable_no stays 0 until then.
 */
using System;
using System.Data;
using System.Net;
using System.Windows.Forms;
using Npgsql;
using FenroZa.com.Zebra5.UserControls;
using FenroZa.com.Zebra5.Utils;

namespace FenroZa.com.Zebra5.Kanrisya
{
	/// <summary>
	/// 選択する項目（名称マスタを参照する項目）の選択肢を編集する画面です。
	/// </summary>
	public class FormKiteichiList : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ComboBox comboBoxField;
		private System.Windows.Forms.ListView listView1;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private System.Windows.Forms.TextBox textBoxName;
		private System.Windows.Forms.Button buttonAdd;
		private System.Windows.Forms.Button buttonChange;
		private System.Windows.Forms.Button buttonDelete;
		private System.Windows.Forms.Button buttonClose;
		private System.ComponentModel.Container components = null;

		public FormKiteichiList()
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
			this.comboBoxField = new System.Windows.Forms.ComboBox();
			this.listView1 = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
			this.textBoxName = new System.Windows.Forms.TextBox();
			this.buttonAdd = new System.Windows.Forms.Button();
			this.buttonChange = new System.Windows.Forms.Button();
			this.buttonDelete = new System.Windows.Forms.Button();
			this.buttonClose = new System.Windows.Forms.Button();
			this.SuspendLayout();
			//
			// label1
			//
			this.label1.Location = new System.Drawing.Point(8, 12);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(56, 24);
			this.label1.Text = "項目";
			//
			// comboBoxField
			//
			this.comboBoxField.DisplayMember = "Name";
			this.comboBoxField.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxField.Location = new System.Drawing.Point(64, 8);
			this.comboBoxField.Name = "comboBoxField";
			this.comboBoxField.Size = new System.Drawing.Size(312, 24);
			this.comboBoxField.TabIndex = 0;
			this.comboBoxField.SelectedIndexChanged += new System.EventHandler(this.comboBoxField_SelectedIndexChanged);
			//
			// listView1
			//
			this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
				this.columnHeader1,
				this.columnHeader2});
			this.listView1.FullRowSelect = true;
			this.listView1.HideSelection = false;
			this.listView1.Location = new System.Drawing.Point(8, 40);
			this.listView1.MultiSelect = false;
			this.listView1.Name = "listView1";
			this.listView1.Size = new System.Drawing.Size(368, 264);
			this.listView1.TabIndex = 1;
			this.listView1.View = System.Windows.Forms.View.Details;
			this.listView1.SelectedIndexChanged += new System.EventHandler(this.listView1_SelectedIndexChanged);
			//
			// columnHeader1
			//
			this.columnHeader1.Text = "番号";
			this.columnHeader1.Width = 60;
			//
			// columnHeader2
			//
			this.columnHeader2.Text = "名称";
			this.columnHeader2.Width = 280;
			//
			// textBoxName
			//
			this.textBoxName.Location = new System.Drawing.Point(8, 312);
			this.textBoxName.Name = "textBoxName";
			this.textBoxName.Size = new System.Drawing.Size(368, 23);
			this.textBoxName.TabIndex = 2;
			//
			// buttonAdd
			//
			this.buttonAdd.Location = new System.Drawing.Point(8, 344);
			this.buttonAdd.Name = "buttonAdd";
			this.buttonAdd.Size = new System.Drawing.Size(88, 32);
			this.buttonAdd.TabIndex = 3;
			this.buttonAdd.Text = "追加";
			this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
			//
			// buttonChange
			//
			this.buttonChange.Location = new System.Drawing.Point(100, 344);
			this.buttonChange.Name = "buttonChange";
			this.buttonChange.Size = new System.Drawing.Size(88, 32);
			this.buttonChange.TabIndex = 4;
			this.buttonChange.Text = "変更";
			this.buttonChange.Click += new System.EventHandler(this.buttonChange_Click);
			//
			// buttonDelete
			//
			this.buttonDelete.Location = new System.Drawing.Point(192, 344);
			this.buttonDelete.Name = "buttonDelete";
			this.buttonDelete.Size = new System.Drawing.Size(88, 32);
			this.buttonDelete.TabIndex = 5;
			this.buttonDelete.Text = "削除";
			this.buttonDelete.Click += new System.EventHandler(this.buttonDelete_Click);
			//
			// buttonClose
			//
			this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonClose.Location = new System.Drawing.Point(288, 344);
			this.buttonClose.Name = "buttonClose";
			this.buttonClose.Size = new System.Drawing.Size(88, 32);
			this.buttonClose.TabIndex = 6;
			this.buttonClose.Text = "閉じる";
			//
			// FormKiteichiList
			//
			this.AutoScaleBaseSize = new System.Drawing.Size(8, 16);
			this.CancelButton = this.buttonClose;
			this.ClientSize = new System.Drawing.Size(384, 384);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.comboBoxField);
			this.Controls.Add(this.listView1);
			this.Controls.Add(this.textBoxName);
			this.Controls.Add(this.buttonAdd);
			this.Controls.Add(this.buttonChange);
			this.Controls.Add(this.buttonDelete);
			this.Controls.Add(this.buttonClose);
			this.Font = new System.Drawing.Font("ＭＳ ゴシック", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormKiteichiList";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "既定値の編集";
			this.Load += new System.EventHandler(this.FormKiteichiList_Load);
			this.ResumeLayout(false);
		}
		#endregion

		// 選んでいる項目の表番号と項目番号
		private int FTable_no = 0;
		/// <summary>
		/// Both stay 0 until the combo box first changes; okInput treats a table number of 0 as
		/// nothing chosen.
		/// </summary>
		private int FField_no = 0;

		/// <summary>
		/// 名称マスタを参照する項目を「表名.項目名」で並べる（番号は 表番号 * 1000 + 項目番号）
		/// </summary>
		private void FormKiteichiList_Load(object sender, System.EventArgs e)
		{
			// Fields with an empty name_j are left out, so hidden fields offer no list. The join
			// on table_no supplies the table's name_j as table_name.
			string sql = "select info_field.table_no, info_field.field_no, info_table.name_j as table_name, info_field.name_j " +
				"from info_field join info_table using (table_no) where info_field.sansyou_table = 'meisyou_master' and info_field.name_j <> '' " +
				"order by info_field.table_no, info_field.field_no";
			DataTableReader dr = ClassKojinData.ReadAll(new NpgsqlCommand(sql, FormMain.GlobalCon));
			while (dr.Read())
			{
				NoName item = new NoName();
				// comboBoxField_SelectedIndexChanged undoes this with / 1000 and % 1000, so the
				// numbers come back intact only while field_no is under 1000. For example, table
				// 3, field 12 gives 3012.
				item.No = Convert.ToInt32(dr["table_no"]) * 1000 + Convert.ToInt32(dr["field_no"]);
				item.Name = dr["table_name"].ToString() + "." + dr["name_j"].ToString();
				// DisplayMember is "Name", so the list shows the table name, a period and the
				// field name.
				comboBoxField.Items.Add(item);
			}
		}

		private void comboBoxField_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			NoName item = (NoName)comboBoxField.SelectedItem;
			// For 3012, / 1000 gives 3 and % 1000 gives 12.
			FTable_no = item.No / 1000;
			FField_no = item.No % 1000;
			GetItems();
		}

		private void GetItems()
		{
			listView1.Items.Clear();
			// Rows come in item_no order. The first column shows item_no as text, which change and
			// delete turn back into a number with Convert.ToInt32.
			NpgsqlCommand cmd = Command("select item_no, item_name from meisyou_master where table_no = :table_no and field_no = :field_no order by item_no");
			DataTableReader dr = ClassKojinData.ReadAll(cmd);
			while (dr.Read())
			{
				ListViewItem itm = new ListViewItem(dr["item_no"].ToString());
				itm.SubItems.Add(dr["item_name"].ToString());
				listView1.Items.Add(itm);
			}
		}

		/// <summary>
		/// 選んでいる項目の表番号・項目番号を持つコマンド
		/// </summary>
		private NpgsqlCommand Command(string sql)
		{
			NpgsqlCommand cmd = new NpgsqlCommand(sql, FormMain.GlobalCon);
			cmd.Parameters.Add(new NpgsqlParameter("table_no", DbType.Int32));
			cmd.Parameters.Add(new NpgsqlParameter("field_no", DbType.Int32));
			cmd.Parameters["table_no"].Value = FTable_no;
			cmd.Parameters["field_no"].Value = FField_no;
			return cmd;
		}

		private void listView1_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (listView1.SelectedItems.Count > 0) textBoxName.Text = listView1.SelectedItems[0].SubItems[1].Text;
		}

		/// <summary>
		/// selected requires a row to be chosen in the list, and name requires text that is not
		/// blank after trimming. The field check always runs first, and only the first failure is
		/// shown.
		/// </summary>
		private bool okInput(bool selected, bool name)
		{
			if (FTable_no == 0)
			{
				MessageBox.Show("項目を選んでください");
				return false;
			}
			if (selected && listView1.SelectedItems.Count == 0)
			{
				MessageBox.Show("一覧から選択してください");
				return false;
			}
			if (name && textBoxName.Text.Trim() == "")
			{
				MessageBox.Show("名称を入力してください");
				return false;
			}
			return true;
		}

		private void buttonAdd_Click(object sender, System.EventArgs e)
		{
			if (!okInput(false, true)) return;
			// The new item_no is one more than the field's current maximum, or 1 when the field
			// has no items. With items 1, 2 and 5 the next is 6. Gaps left by deletes are filled
			// only when the highest number was deleted.
			NpgsqlCommand cmd = Command("insert into meisyou_master (table_no, field_no, item_no, item_name) " +
				"select :table_no, :field_no, coalesce(max(item_no), 0) + 1, :item_name from meisyou_master where table_no = :table_no and field_no = :field_no");
			// item_name is added after Command's two parameters. :table_no and :field_no each
			// appear twice in the SQL and take the same bound values.
			cmd.Parameters.Add(new NpgsqlParameter("item_name", DbType.String));
			cmd.Parameters["item_name"].Value = textBoxName.Text.Trim();
			cmd.ExecuteNonQuery();
			Log("add");
		}

		private void buttonChange_Click(object sender, System.EventArgs e)
		{
			if (!okInput(true, true)) return;
			NpgsqlCommand cmd = Command("update meisyou_master set item_name = :item_name where table_no = :table_no and field_no = :field_no and item_no = :item_no");
			cmd.Parameters.Add(new NpgsqlParameter("item_name", DbType.String));
			cmd.Parameters.Add(new NpgsqlParameter("item_no", DbType.Int32));
			cmd.Parameters["item_name"].Value = textBoxName.Text.Trim();
			// The item number comes from the list's first column, the item_no loaded by GetItems.
			cmd.Parameters["item_no"].Value = Convert.ToInt32(listView1.SelectedItems[0].Text);
			cmd.ExecuteNonQuery();
			Log("change");
		}

		private void buttonDelete_Click(object sender, System.EventArgs e)
		{
			if (!okInput(true, false)) return;
			// Cancelling the confirmation stops before any statement is built.
			if (MessageBox.Show("「" + listView1.SelectedItems[0].SubItems[1].Text + "」を削除します。", "確認", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) != DialogResult.OK) return;
			NpgsqlCommand cmd = Command("delete from meisyou_master where table_no = :table_no and field_no = :field_no and item_no = :item_no");
			cmd.Parameters.Add(new NpgsqlParameter("item_no", DbType.Int32));
			cmd.Parameters["item_no"].Value = Convert.ToInt32(listView1.SelectedItems[0].Text);
			cmd.ExecuteNonQuery();
			Log("delete");
		}

		private void Log(string mode)
		{
			// For table 3, field 12 an add is logged as "meisyou_master : add at 3.12". The list
			// is then reloaded so new numbers and names show.
			ClassLog.Write(FormMain.GlobalCon, FormMain.User_id, Dns.GetHostName(), "meisyou_master : " + mode + " at " + FTable_no.ToString() + "." + FField_no.ToString());
			GetItems();
		}
	}
}
