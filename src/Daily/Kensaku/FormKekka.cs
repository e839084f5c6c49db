/*
 * Runs the query passed in through Sql, lists each kojin_cd once, then replaces the current user's
 * rows in kensaku_kekka with those codes and logs the count. Sql must be set before the form
 * loads, because Load runs it once. Double-clicking a row opens FormKojinDataMente for that
 * person.
 */
using System;
using System.Collections;
using System.Data;
using System.Windows.Forms;
using Npgsql;
using FenroZa.com.Zebra5.Utils;
using FenroZa.com.Zebra5.EditData.KojinDataMente;

namespace FenroZa.com.Zebra5.Daily.Kensaku
{
	/// <summary>
	/// 検索結果を表示し、利用者の検索結果（kensaku_kekka）として登録する画面です。
	/// </summary>
	public class FormKekka : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ListView listView1;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private System.Windows.Forms.ColumnHeader columnHeader3;
		private System.Windows.Forms.Label labelCount;
		private System.Windows.Forms.Button buttonClose;
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Run as given; the reader expects kojin_cd, shimei and haizokus columns.
		/// </summary>
		private string FSql = "";

		public FormKekka()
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
			this.labelCount = new System.Windows.Forms.Label();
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
			this.listView1.GridLines = true;
			this.listView1.Location = new System.Drawing.Point(8, 8);
			this.listView1.MultiSelect = false;
			this.listView1.Name = "listView1";
			this.listView1.Size = new System.Drawing.Size(576, 360);
			this.listView1.TabIndex = 0;
			this.listView1.View = System.Windows.Forms.View.Details;
			this.listView1.DoubleClick += new System.EventHandler(this.listView1_DoubleClick);
			//
			// columnHeader1
			//
			this.columnHeader1.Text = "個人番号";
			this.columnHeader1.Width = 120;
			//
			// columnHeader2
			//
			this.columnHeader2.Text = "氏名";
			this.columnHeader2.Width = 200;
			//
			// columnHeader3
			//
			this.columnHeader3.Text = "配属";
			this.columnHeader3.Width = 240;
			//
			// labelCount
			//
			this.labelCount.AutoSize = true;
			this.labelCount.Location = new System.Drawing.Point(8, 384);
			this.labelCount.Name = "labelCount";
			this.labelCount.Text = "0 人";
			//
			// buttonClose
			//
			this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonClose.Location = new System.Drawing.Point(488, 376);
			this.buttonClose.Name = "buttonClose";
			this.buttonClose.Size = new System.Drawing.Size(96, 32);
			this.buttonClose.TabIndex = 1;
			this.buttonClose.Text = "閉じる";
			//
			// FormKekka
			//
			this.AutoScaleBaseSize = new System.Drawing.Size(8, 16);
			this.CancelButton = this.buttonClose;
			this.ClientSize = new System.Drawing.Size(592, 416);
			this.Controls.Add(this.listView1);
			this.Controls.Add(this.labelCount);
			this.Controls.Add(this.buttonClose);
			this.Font = new System.Drawing.Font("ＭＳ ゴシック", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.Name = "FormKekka";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "検索結果";
			this.Load += new System.EventHandler(this.FormKekka_Load);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// 検索のＳＱＬ文（個人番号・氏名・配属名を返す）
		/// </summary>
		public string Sql
		{
			set { FSql = value; }
		}

		/// <summary>
		/// 検索して一覧にし、この利用者の検索結果を置き換える（一人につき最新の配属の一行）
		/// </summary>
		private void FormKekka_Load(object sender, System.EventArgs e)
		{
			columnHeader1.Text = FormMain.KojinCdName;
			columnHeader3.Text = FormMain.HaizokuName;

			ArrayList list = new ArrayList();
			DataTableReader dr = ClassKojinData.ReadAll(new NpgsqlCommand(FSql, FormMain.GlobalCon));
			while (dr.Read())
			{
				// Only the first row returned for each kojin_cd is kept, so the query's order
				// decides which haizoku is shown.
				if (list.Contains(dr["kojin_cd"].ToString())) continue;
				list.Add(dr["kojin_cd"].ToString());
				ListViewItem itm = new ListViewItem(dr["kojin_cd"].ToString());
				itm.SubItems.Add(dr["shimei"].ToString());
				itm.SubItems.Add(dr["haizokus"].ToString());
				listView1.Items.Add(itm);
			}
			labelCount.Text = list.Count.ToString() + " 人";

			// Deleting before inserting leaves kensaku_kekka holding exactly this search's codes
			// for the user; an empty result leaves the user with none.
			NpgsqlCommand cmd = new NpgsqlCommand("delete from kensaku_kekka where user_id = :user_id", FormMain.GlobalCon);
			cmd.Parameters.Add(new NpgsqlParameter("user_id", DbType.String));
			cmd.Parameters["user_id"].Value = FormMain.User_id;
			cmd.ExecuteNonQuery();

			// One command is reused, and only kojin_cd changes on each pass.
			cmd = new NpgsqlCommand("insert into kensaku_kekka (user_id, kojin_cd) values (:user_id, :kojin_cd)", FormMain.GlobalCon);
			cmd.Parameters.Add(new NpgsqlParameter("user_id", DbType.String));
			cmd.Parameters.Add(new NpgsqlParameter("kojin_cd", DbType.String));
			cmd.Parameters["user_id"].Value = FormMain.User_id;
			foreach (string kojin_cd in list)
			{
				cmd.Parameters["kojin_cd"].Value = kojin_cd;
				cmd.ExecuteNonQuery();
			}
			// The log records how many people were found.
			ClassLog.Write(FormMain.GlobalCon, FormMain.User_id, System.Net.Dns.GetHostName(), "検索 : " + list.Count.ToString());
		}

		/// <summary>
		/// 選んだ人を個人データメンテナンスで表示する
		/// </summary>
		private void listView1_DoubleClick(object sender, System.EventArgs e)
		{
			if (listView1.SelectedItems.Count == 0) return;
			using (FormKojinDataMente frm = new FormKojinDataMente())
			{
				// The item text is the kojin_cd from the first column.
				frm.Kojin_cd = listView1.SelectedItems[0].Text;
				frm.ShowDialog();
			}
		}
	}
}
