/*
 * Lists the tables in info_table that have a non-empty name_j, each with the levels 2 to 5 allowed
 * to read and to write it, and opens FormTableLevelDetail for the chosen row. GetList runs on Load
 * and again after every detail dialog closes, so the list always reflects what the dialog saved.
 * Each item's Tag holds table_no, which the edit handler passes to the dialog.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Npgsql;
using FenroZa.com.Zebra5.Utils;

namespace FenroZa.com.Zebra5.Kanrisya
{
	/// <summary>
	/// 表ごとに、利用者レベル 2～5 が参照・更新できるかを一覧にし、FormTableLevelDetail で設定する画面です。
	/// </summary>
	public class FormTableLevel : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ListView listView1;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private System.Windows.Forms.ColumnHeader columnHeader3;
		private System.Windows.Forms.Button buttonEdit;
		private System.Windows.Forms.Button buttonClose;
		private System.ComponentModel.Container components = null;

		public FormTableLevel()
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
			this.buttonEdit = new System.Windows.Forms.Button();
			this.buttonClose = new System.Windows.Forms.Button();
			this.SuspendLayout();
			//
			// listView1
			//
			this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
				this.columnHeader1,
				this.columnHeader2,
				this.columnHeader3});
			this.listView1.FullRowSelect = true;
			this.listView1.HideSelection = false;
			this.listView1.Location = new System.Drawing.Point(8, 8);
			this.listView1.MultiSelect = false;
			this.listView1.Name = "listView1";
			this.listView1.Size = new System.Drawing.Size(480, 320);
			this.listView1.TabIndex = 0;
			this.listView1.View = System.Windows.Forms.View.Details;
			this.listView1.DoubleClick += new System.EventHandler(this.buttonEdit_Click);
			//
			// columnHeader1
			//
			this.columnHeader1.Text = "表";
			this.columnHeader1.Width = 160;
			//
			// columnHeader2
			//
			this.columnHeader2.Text = "参照できるレベル";
			this.columnHeader2.Width = 150;
			//
			// columnHeader3
			//
			this.columnHeader3.Text = "更新できるレベル";
			this.columnHeader3.Width = 150;
			//
			// buttonEdit
			//
			this.buttonEdit.Location = new System.Drawing.Point(288, 336);
			this.buttonEdit.Name = "buttonEdit";
			this.buttonEdit.Size = new System.Drawing.Size(96, 32);
			this.buttonEdit.TabIndex = 1;
			this.buttonEdit.Text = "設定";
			this.buttonEdit.Click += new System.EventHandler(this.buttonEdit_Click);
			//
			// buttonClose
			//
			this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonClose.Location = new System.Drawing.Point(392, 336);
			this.buttonClose.Name = "buttonClose";
			this.buttonClose.Size = new System.Drawing.Size(96, 32);
			this.buttonClose.TabIndex = 2;
			this.buttonClose.Text = "閉じる";
			//
			// FormTableLevel
			//
			this.AutoScaleBaseSize = new System.Drawing.Size(8, 16);
			this.CancelButton = this.buttonClose;
			this.ClientSize = new System.Drawing.Size(496, 376);
			this.Controls.Add(this.listView1);
			this.Controls.Add(this.buttonEdit);
			this.Controls.Add(this.buttonClose);
			this.Font = new System.Drawing.Font("ＭＳ ゴシック", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.Name = "FormTableLevel";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "表レベル";
			this.Load += new System.EventHandler(this.FormTableLevel_Load);
			this.ResumeLayout(false);
		}
		#endregion

		private void FormTableLevel_Load(object sender, System.EventArgs e)
		{
			GetList();
		}

		private void GetList()
		{
			listView1.Items.Clear();
			DataTableReader dr = ClassKojinData.ReadAll(new NpgsqlCommand("select * from info_table where name_j <> '' order by table_no", FormMain.GlobalCon));
			// Each row's level flags are joined into text, so with level_2_r and level_4_r true
			// and the rest false the read column shows "2 4 " with a trailing space.
			while (dr.Read())
			{
				string r = "", w = "";
				for (int level = 2; level <= 5; level++)
				{
					if (Convert.ToBoolean(dr["level_" + level + "_r"])) r += level.ToString() + " ";
					if (Convert.ToBoolean(dr["level_" + level + "_w"])) w += level.ToString() + " ";
				}
				ListViewItem itm = new ListViewItem(dr["name_j"].ToString());
				itm.SubItems.Add(r);
				itm.SubItems.Add(w);
				// The Tag is boxed as int, which is what the (int) cast in buttonEdit_Click
				// expects.
				itm.Tag = Convert.ToInt32(dr["table_no"]);
				listView1.Items.Add(itm);
			}
		}

		/// <summary>
		/// Double-clicking the list also runs this handler, so the same check on selection applies
		/// to both.
		/// </summary>
		private void buttonEdit_Click(object sender, System.EventArgs e)
		{
			if (listView1.SelectedItems.Count == 0)
			{
				MessageBox.Show("一覧から選択してください");
				return;
			}
			using (FormTableLevelDetail frm = new FormTableLevelDetail())
			{
				frm.Table_no = (int)listView1.SelectedItems[0].Tag;
				frm.ShowDialog();
			}
			// Reloads whatever the dialog result was, since the dialog may have changed the flags.
			GetList();
		}
	}
}
