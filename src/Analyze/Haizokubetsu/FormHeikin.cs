/*
 * For each haizoku number, plus 0 for people without one, selects the in-service people with that
 * number and adds a list row with their count, mean age and mean length of service. HaizokuPath
 * builds each name by walking ClassKojinData.GetParentNo upward, and Heikin turns the year and
 * month columns into fractional years. Numbers with nobody in them get no row.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Npgsql;
using FenroZa.com.Zebra5.Utils;

namespace FenroZa.com.Zebra5.Analyze.Haizokubetsu
{
	/// <summary>
	/// 基準日に在職している人の、配属ごとの人数・平均年齢・平均勤続年数を表示する画面です。
	/// </summary>
	public class FormHeikin : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ListView listView1;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private System.Windows.Forms.ColumnHeader columnHeader3;
		private System.Windows.Forms.ColumnHeader columnHeader4;
		private System.Windows.Forms.Button buttonClose;
		private System.ComponentModel.Container components = null;

		public FormHeikin()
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
			this.listView1 = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
			this.buttonClose = new System.Windows.Forms.Button();
			this.SuspendLayout();
			//
			// label1
			//
			this.label1.Location = new System.Drawing.Point(8, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(560, 24);
			//
			// listView1
			//
			this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
				this.columnHeader1,
				this.columnHeader2,
				this.columnHeader3,
				this.columnHeader4});
			this.listView1.FullRowSelect = true;
			this.listView1.GridLines = true;
			this.listView1.Location = new System.Drawing.Point(8, 40);
			this.listView1.Name = "listView1";
			this.listView1.Size = new System.Drawing.Size(560, 320);
			this.listView1.TabIndex = 0;
			this.listView1.View = System.Windows.Forms.View.Details;
			//
			// columnHeader1
			//
			this.columnHeader1.Text = "配属";
			this.columnHeader1.Width = 240;
			//
			// columnHeader2
			//
			this.columnHeader2.Text = "人数";
			this.columnHeader2.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.columnHeader2.Width = 80;
			//
			// columnHeader3
			//
			this.columnHeader3.Text = "平均年齢";
			this.columnHeader3.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.columnHeader3.Width = 110;
			//
			// columnHeader4
			//
			this.columnHeader4.Text = "平均勤続年数";
			this.columnHeader4.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.columnHeader4.Width = 110;
			//
			// buttonClose
			//
			this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonClose.Location = new System.Drawing.Point(472, 368);
			this.buttonClose.Name = "buttonClose";
			this.buttonClose.Size = new System.Drawing.Size(96, 32);
			this.buttonClose.TabIndex = 1;
			this.buttonClose.Text = "閉じる";
			//
			// FormHeikin
			//
			this.AutoScaleBaseSize = new System.Drawing.Size(8, 16);
			this.CancelButton = this.buttonClose;
			this.ClientSize = new System.Drawing.Size(576, 408);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.listView1);
			this.Controls.Add(this.buttonClose);
			this.Font = new System.Drawing.Font("ＭＳ ゴシック", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.Name = "FormHeikin";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "配属別平均";
			this.Load += new System.EventHandler(this.FormHeikin_Load);
			this.ResumeLayout(false);
		}
		#endregion

		private void FormHeikin_Load(object sender, System.EventArgs e)
		{
			// The title and the first column follow FormMain.HaizokuName.
			this.Text = FormMain.HaizokuName + "別平均";
			columnHeader1.Text = FormMain.HaizokuName;
			label1.Text = "基準日 " + ClassKojinData.GetKijyunbi(FormMain.User_id, "yyyy年MM月dd日") + "（年齢と勤続年数は年）";

			DataTable kojin = ClassKojinData.GetZaisyokusya(FormMain.User_id);
			DataTable haizoku = new DataTable();
			new NpgsqlDataAdapter("select haizoku_no from haizoku_master order by haizoku_no", FormMain.GlobalCon).Fill(haizoku);
			// Appends 0 as the last row, so people without a haizoku are listed after all real
			// numbers.
			haizoku.Rows.Add(0);
			foreach (DataRow h in haizoku.Rows)
			{
				int haizoku_no = Convert.ToInt32(h["haizoku_no"]);
				DataRow[] rows = kojin.Select("haizoku_no = " + haizoku_no);
				// Haizoku with nobody in them are left out of the list.
				if (rows.Length == 0) continue;
				ListViewItem itm = new ListViewItem(haizoku_no == 0 ? "（配属なし）" : HaizokuPath(haizoku_no));
				itm.SubItems.Add(rows.Length.ToString());
				itm.SubItems.Add(Heikin(rows, "ageyy", "agemm"));
				itm.SubItems.Add(Heikin(rows, "keizokuyy", "keizokumm"));
				listView1.Items.Add(itm);
			}
		}

		/// <summary>
		/// 配属の名前を上位から「\」でつなぐ
		/// </summary>
		private static string HaizokuPath(int haizoku_no)
		{
			string path = ClassKojinData.GetHaizokuName(haizoku_no);
			// Stops once the parent number is 0 or below; each step puts the parent name in front,
			// so parent A over child B gives A\B.
			for (int no = ClassKojinData.GetParentNo(haizoku_no); no > 0; no = ClassKojinData.GetParentNo(no))
			{
				path = ClassKojinData.GetHaizokuName(no) + "\\" + path;
			}
			return path;
		}

		/// <summary>
		/// 年と月の平均を年で小数１桁にする（日付のない人は除く）
		/// </summary>
		private static string Heikin(DataRow[] rows, string yy, string mm)
		{
			decimal sum = 0;
			int n = 0;
			foreach (DataRow dr in rows)
			{
				// Rows missing the year value are left out of both sum and n; the month value is
				// not checked.
				if (dr[yy] == DBNull.Value) continue;
				// E.g. 40 years 6 months adds 40 + 6 / 12 = 40.5; values 40.5, 35.0 and 30.0
				// average to 35.1666… and are shown as 35.2.
				sum += ClassUtils.DecimalVal(dr[yy]) + ClassUtils.DecimalVal(dr[mm]) / 12;
				n++;
			}
			// Returns an empty string when nobody has a value, which also avoids dividing by zero.
			return n == 0 ? "" : (sum / n).ToString("0.0");
		}
	}
}
