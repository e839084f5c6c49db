/*
 * Lists the fields of table 22 with the formula and flag stored for each in keisanshiki, and saves
 * an edited formula and flag for the selected field. Selecting a row copies its formula and flag
 * into the edit boxes. The update button replaces the stored row for that field, logs the change,
 * reloads the list and selects the same row again.
 */
using System;
using System.Data;
using System.Net;
using System.Windows.Forms;
using Npgsql;
using FenroZa.com.Zebra5.Utils;

namespace FenroZa.com.Zebra5.EditData.Keisan
{
	/// <summary>
	/// 計算の表（表 22）の項目ごとに計算式と「計算する」を編集する画面です。
	/// 計算式は空白で区切った数値、+ - * / ( )、表名.項目名 で書きます。
	/// 文字の項目（項目番号 33 未満）は各部分をつなぎ、数値の項目は計算します。
	/// </summary>
	public class FormKeisanList : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ListView listView1;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private System.Windows.Forms.ColumnHeader columnHeader3;
		private System.Windows.Forms.ColumnHeader columnHeader4;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox textBoxShiki;
		private System.Windows.Forms.CheckBox checkBoxDoit;
		private System.Windows.Forms.Button buttonUpdate;
		private System.Windows.Forms.Button buttonClose;
		private System.ComponentModel.Container components = null;

		public FormKeisanList()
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
			this.listView1 = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
			this.label1 = new System.Windows.Forms.Label();
			this.textBoxShiki = new System.Windows.Forms.TextBox();
			this.checkBoxDoit = new System.Windows.Forms.CheckBox();
			this.buttonUpdate = new System.Windows.Forms.Button();
			this.buttonClose = new System.Windows.Forms.Button();
			this.SuspendLayout();
			//
			// listView1
			//
			this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
				this.columnHeader1,
				this.columnHeader2,
				this.columnHeader3,
				this.columnHeader4});
			this.listView1.FullRowSelect = true;
			this.listView1.HideSelection = false;
			this.listView1.Location = new System.Drawing.Point(8, 8);
			this.listView1.MultiSelect = false;
			this.listView1.Name = "listView1";
			this.listView1.Size = new System.Drawing.Size(616, 320);
			this.listView1.TabIndex = 0;
			this.listView1.View = System.Windows.Forms.View.Details;
			this.listView1.SelectedIndexChanged += new System.EventHandler(this.listView1_SelectedIndexChanged);
			//
			// columnHeader1
			//
			this.columnHeader1.Text = "番号";
			this.columnHeader1.Width = 48;
			//
			// columnHeader2
			//
			this.columnHeader2.Text = "項目名";
			this.columnHeader2.Width = 120;
			//
			// columnHeader3
			//
			this.columnHeader3.Text = "計算式";
			this.columnHeader3.Width = 360;
			//
			// columnHeader4
			//
			this.columnHeader4.Text = "計算する";
			this.columnHeader4.Width = 72;
			//
			// label1
			//
			this.label1.Location = new System.Drawing.Point(8, 340);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(64, 24);
			this.label1.Text = "計算式";
			//
			// textBoxShiki
			//
			this.textBoxShiki.Location = new System.Drawing.Point(72, 338);
			this.textBoxShiki.Name = "textBoxShiki";
			this.textBoxShiki.Size = new System.Drawing.Size(552, 23);
			this.textBoxShiki.TabIndex = 1;
			//
			// checkBoxDoit
			//
			this.checkBoxDoit.Location = new System.Drawing.Point(72, 370);
			this.checkBoxDoit.Name = "checkBoxDoit";
			this.checkBoxDoit.Size = new System.Drawing.Size(160, 24);
			this.checkBoxDoit.TabIndex = 2;
			this.checkBoxDoit.Text = "計算する";
			//
			// buttonUpdate
			//
			this.buttonUpdate.Location = new System.Drawing.Point(416, 368);
			this.buttonUpdate.Name = "buttonUpdate";
			this.buttonUpdate.Size = new System.Drawing.Size(96, 32);
			this.buttonUpdate.TabIndex = 3;
			this.buttonUpdate.Text = "更新";
			this.buttonUpdate.Click += new System.EventHandler(this.buttonUpdate_Click);
			//
			// buttonClose
			//
			this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonClose.Location = new System.Drawing.Point(528, 368);
			this.buttonClose.Name = "buttonClose";
			this.buttonClose.Size = new System.Drawing.Size(96, 32);
			this.buttonClose.TabIndex = 4;
			this.buttonClose.Text = "閉じる";
			//
			// FormKeisanList
			//
			this.AutoScaleBaseSize = new System.Drawing.Size(8, 16);
			this.CancelButton = this.buttonClose;
			this.ClientSize = new System.Drawing.Size(632, 408);
			this.Controls.Add(this.listView1);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.textBoxShiki);
			this.Controls.Add(this.checkBoxDoit);
			this.Controls.Add(this.buttonUpdate);
			this.Controls.Add(this.buttonClose);
			this.Font = new System.Drawing.Font("ＭＳ ゴシック", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.Name = "FormKeisanList";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "計算式の編集";
			this.Load += new System.EventHandler(this.FormKeisanList_Load);
			this.ResumeLayout(false);
		}
		#endregion

		private void FormKeisanList_Load(object sender, System.EventArgs e)
		{
			GetList();
		}

		/// <summary>
		/// 計算の表の項目と、その計算式を一覧にする
		/// </summary>
		private void GetList()
		{
			listView1.Items.Clear();
			// The left outer join keeps fields with no stored formula, showing them with an empty
			// formula and no mark.
			string sql = "select info_field.field_no, info_field.name_j, keisanshiki.shiki, keisanshiki.doit from info_field " +
				"left outer join keisanshiki on (info_field.field_no = keisanshiki.field_no) " +
				"where info_field.table_no = 22 and info_field.is_keyfield = false and info_field.name_j <> '' order by info_field.field_no";
			DataTableReader dr = ClassKojinData.ReadAll(new NpgsqlCommand(sql, FormMain.GlobalCon));
			while (dr.Read())
			{
				ListViewItem itm = new ListViewItem(dr["field_no"].ToString());
				itm.SubItems.Add(dr["name_j"].ToString());
				itm.SubItems.Add(dr["shiki"].ToString());
				// The flag is compared as text, so only a stored true shows "○"; false or a
				// missing row shows blank.
				itm.SubItems.Add(dr["doit"].ToString() == "True" ? "○" : "");
				listView1.Items.Add(itm);
			}
		}

		private void listView1_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (listView1.SelectedItems.Count == 0) return;
			textBoxShiki.Text = listView1.SelectedItems[0].SubItems[2].Text;
			checkBoxDoit.Checked = listView1.SelectedItems[0].SubItems[3].Text == "○";
		}

		/// <summary>
		/// 選んだ項目の計算式を保存する
		/// </summary>
		private void buttonUpdate_Click(object sender, System.EventArgs e)
		{
			if (listView1.SelectedItems.Count == 0)
			{
				MessageBox.Show("一覧から選択してください");
				return;
			}
			int field_no = Convert.ToInt32(listView1.SelectedItems[0].Text);
			// Deleting before inserting keeps at most one keisanshiki row per field from this
			// screen, whether or not one existed before.
			NpgsqlCommand cmd = new NpgsqlCommand("delete from keisanshiki where field_no = :field_no", FormMain.GlobalCon);
			cmd.Parameters.Add(new NpgsqlParameter("field_no", DbType.Int32));
			cmd.Parameters["field_no"].Value = field_no;
			cmd.ExecuteNonQuery();

			// The field_no parameter bound for the delete carries over to the insert.
			cmd.CommandText = "insert into keisanshiki (field_no, shiki, doit) values (:field_no, :shiki, :doit)";
			cmd.Parameters.Add(new NpgsqlParameter("shiki", DbType.String));
			cmd.Parameters.Add(new NpgsqlParameter("doit", DbType.Boolean));
			// The formula is stored trimmed; an empty one is still saved.
			cmd.Parameters["shiki"].Value = textBoxShiki.Text.Trim();
			cmd.Parameters["doit"].Value = checkBoxDoit.Checked;
			cmd.ExecuteNonQuery();
			ClassLog.Write(FormMain.GlobalCon, FormMain.User_id, Dns.GetHostName(), "keisanshiki : update at " + field_no.ToString());

			// The index is read before GetList clears the list; because the reload is ordered by
			// field_no, the same index points to the same field again.
			int index = listView1.SelectedIndices[0];
			GetList();
			listView1.Items[index].Selected = true;
		}
	}
}
