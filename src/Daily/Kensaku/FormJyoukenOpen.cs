/*
 * Lists kensaku_master rows that belong to the current user or are marked shared, and returns the
 * number of the chosen row through Kensaku_no after OK or a double-click. Mode only relabels the
 * title and button for deletion; the caller acts on the number. Kensaku_no stays 0 unless the
 * dialog ends with OK.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Npgsql;
using FenroZa.com.Zebra5.Utils;

namespace FenroZa.com.Zebra5.Daily.Kensaku
{
	/// <summary>
	/// 保存された条件式（自分のものと共有のもの）を選ぶ画面です。
	/// </summary>
	public class FormJyoukenOpen : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ListView listView1;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private System.Windows.Forms.ColumnHeader columnHeader3;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Stays 0 until a row is chosen.
		/// </summary>
		private int FKensaku_no = 0;

		public FormJyoukenOpen()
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
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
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
			this.listView1.Size = new System.Drawing.Size(464, 264);
			this.listView1.TabIndex = 0;
			this.listView1.View = System.Windows.Forms.View.Details;
			this.listView1.DoubleClick += new System.EventHandler(this.buttonOK_Click);
			//
			// columnHeader1
			//
			this.columnHeader1.Text = "条件式名";
			this.columnHeader1.Width = 240;
			//
			// columnHeader2
			//
			this.columnHeader2.Text = "作成者";
			this.columnHeader2.Width = 120;
			//
			// columnHeader3
			//
			this.columnHeader3.Text = "共有";
			this.columnHeader3.Width = 60;
			//
			// buttonOK
			//
			this.buttonOK.Location = new System.Drawing.Point(272, 280);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(96, 32);
			this.buttonOK.TabIndex = 1;
			this.buttonOK.Text = "開く";
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			//
			// buttonCancel
			//
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(376, 280);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(96, 32);
			this.buttonCancel.TabIndex = 2;
			this.buttonCancel.Text = "キャンセル";
			//
			// FormJyoukenOpen
			//
			this.AutoScaleBaseSize = new System.Drawing.Size(8, 16);
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(480, 320);
			this.Controls.Add(this.listView1);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCancel);
			this.Font = new System.Drawing.Font("ＭＳ ゴシック", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormJyoukenOpen";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "条件式を開く";
			this.Load += new System.EventHandler(this.FormJyoukenOpen_Load);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// "delete" なら削除する条件式を選ぶ画面にする
		/// </summary>
		public string Mode
		{
			set
			{
				// Any other value keeps the default open labels; the property has no getter.
				if (value == "delete")
				{
					this.Text = "条件式を削除";
					this.buttonOK.Text = "削除";
				}
			}
		}

		/// <summary>
		/// 選ばれた条件式の番号
		/// </summary>
		public int Kensaku_no
		{
			get { return FKensaku_no; }
		}

		private void FormJyoukenOpen_Load(object sender, System.EventArgs e)
		{
			string sql = "select kensaku_no, kensaku_mei, user_id, share from kensaku_master where user_id = :user_id or share = true order by kensaku_no";
			NpgsqlCommand cmd = new NpgsqlCommand(sql, FormMain.GlobalCon);
			cmd.Parameters.Add(new NpgsqlParameter("user_id", DbType.String));
			cmd.Parameters["user_id"].Value = FormMain.User_id;
			DataTableReader dr = ClassKojinData.ReadAll(cmd);
			while (dr.Read())
			{
				ListViewItem itm = new ListViewItem(dr["kensaku_mei"].ToString());
				itm.SubItems.Add(dr["user_id"].ToString());
				// The share value is compared as text with "True"; only rows where it matches get
				// a mark.
				itm.SubItems.Add(dr["share"].ToString() == "True" ? "○" : "");
				// The number is kept in Tag, so rows with the same name are still told apart.
				itm.Tag = Convert.ToInt32(dr["kensaku_no"]);
				listView1.Items.Add(itm);
			}
		}

		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			// A double-click on an empty area of the list also arrives here, so this check covers
			// both the button and the list.
			if (listView1.SelectedItems.Count == 0)
			{
				MessageBox.Show("一覧から選択してください");
				return;
			}
			FKensaku_no = (int)listView1.SelectedItems[0].Tag;
			this.DialogResult = DialogResult.OK;
		}
	}
}
