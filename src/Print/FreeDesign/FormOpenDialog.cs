/*
 * Loads every saved layout from the print_design table, sorted by number, into a one-selection
 * list and lets the user pick one. The list is filled on Load through the shared
 * FormMain.GlobalCon connection, and each row keeps its number as an int in the item's Tag. Both
 * the OK button and a double-click on the list read that number back, and callers then read
 * Print_design_no. Setting Mode to "delete" before showing the dialog only changes the title and
 * button caption.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Npgsql;
using FenroZa.com.Zebra5.Utils;

namespace FenroZa.com.Zebra5.Print.FreeDesign
{
	/// <summary>
	/// 保存されたレイアウトを選ぶ画面です。
	/// </summary>
	public class FormOpenDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ListView listView1;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Stays 0 unless OK succeeds with a row selected, so callers should check DialogResult
		/// before using it.
		/// </summary>
		private int FPrint_design_no = 0;

		public FormOpenDialog()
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
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			//
			// listView1
			//
			this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
				this.columnHeader1,
				this.columnHeader2});
			this.listView1.FullRowSelect = true;
			this.listView1.HideSelection = false;
			this.listView1.Location = new System.Drawing.Point(8, 8);
			this.listView1.MultiSelect = false;
			this.listView1.Name = "listView1";
			this.listView1.Size = new System.Drawing.Size(400, 264);
			this.listView1.TabIndex = 0;
			this.listView1.View = System.Windows.Forms.View.Details;
			this.listView1.DoubleClick += new System.EventHandler(this.buttonOK_Click);
			//
			// columnHeader1
			//
			this.columnHeader1.Text = "番号";
			this.columnHeader1.Width = 60;
			//
			// columnHeader2
			//
			this.columnHeader2.Text = "レイアウト名";
			this.columnHeader2.Width = 320;
			//
			// buttonOK
			//
			this.buttonOK.Location = new System.Drawing.Point(208, 280);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(96, 32);
			this.buttonOK.TabIndex = 1;
			this.buttonOK.Text = "開く";
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			//
			// buttonCancel
			//
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(312, 280);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(96, 32);
			this.buttonCancel.TabIndex = 2;
			this.buttonCancel.Text = "キャンセル";
			//
			// FormOpenDialog
			//
			this.AutoScaleBaseSize = new System.Drawing.Size(8, 16);
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(416, 320);
			this.Controls.Add(this.listView1);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCancel);
			this.Font = new System.Drawing.Font("ＭＳ ゴシック", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormOpenDialog";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "レイアウトを開く";
			this.Load += new System.EventHandler(this.FormOpenDialog_Load);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// "delete" なら削除するレイアウトを選ぶ画面にする
		/// </summary>
		public string Mode
		{
			set
			{
				// Any other value leaves the open-layout captions unchanged, and nothing changes
				// them back.
				if (value == "delete")
				{
					this.Text = "レイアウトを削除";
					this.buttonOK.Text = "削除";
				}
			}
		}

		/// <summary>
		/// 選ばれたレイアウトの番号
		/// </summary>
		public int Print_design_no
		{
			get { return FPrint_design_no; }
		}

		private void FormOpenDialog_Load(object sender, System.EventArgs e)
		{
			string sql = "select print_design_no, print_design_name from print_design order by print_design_no";
			DataTableReader dr = ClassKojinData.ReadAll(new NpgsqlCommand(sql, FormMain.GlobalCon));
			while (dr.Read())
			{
				ListViewItem itm = new ListViewItem(dr["print_design_no"].ToString());
				itm.SubItems.Add(dr["print_design_name"].ToString());
				// The number is stored as an int so the click handler can cast the Tag directly
				// instead of parsing the displayed text.
				itm.Tag = Convert.ToInt32(dr["print_design_no"]);
				listView1.Items.Add(itm);
			}
		}

		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			// A double-click on empty space also reaches this handler; with nothing selected the
			// dialog stays open.
			if (listView1.SelectedItems.Count == 0)
			{
				MessageBox.Show("一覧から選択してください");
				return;
			}
			FPrint_design_no = (int)listView1.SelectedItems[0].Tag;
			// Assigning DialogResult closes the modal dialog.
			this.DialogResult = DialogResult.OK;
		}
	}
}
