/*
 * Prints people with a saved layout. Load lists the layouts. Preview gathers the chosen people,
 * loads the layout, sorts the people by the layout's sort items and shows the preview.
 * GetKojinList picks all people, the current user's search results or a range of codes, depending
 * on the radio button, always ordered by kojin_cd. SortKojinList then reorders that list by the
 * values of the layout's ranked data items, and KeyComparer compares those values key by key in
 * rank order.
 */
using System;
using System.Collections;
using System.Data;
using System.Windows.Forms;
using Npgsql;
using FenroZa.com.Zebra5.UserControls;
using FenroZa.com.Zebra5.Utils;
using FenroZa.com.Zebra5.Print.FreeDesign;

namespace FenroZa.com.Zebra5.Print.FreePrint
{
	/// <summary>
	/// 保存されたレイアウトで、選んだ人を印刷する画面です。
	/// </summary>
	public class FormFreePrint : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ComboBox comboBoxDesign;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.RadioButton radioButtonAll;
		private System.Windows.Forms.RadioButton radioButtonKensaku;
		private System.Windows.Forms.RadioButton radioButtonRange;
		private System.Windows.Forms.TextBox textBoxFrom;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox textBoxTo;
		private System.Windows.Forms.Button buttonPreview;
		private System.Windows.Forms.Button buttonClose;
		private System.ComponentModel.Container components = null;

		public FormFreePrint()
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
			this.comboBoxDesign = new System.Windows.Forms.ComboBox();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.radioButtonAll = new System.Windows.Forms.RadioButton();
			this.radioButtonKensaku = new System.Windows.Forms.RadioButton();
			this.radioButtonRange = new System.Windows.Forms.RadioButton();
			this.textBoxFrom = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.textBoxTo = new System.Windows.Forms.TextBox();
			this.buttonPreview = new System.Windows.Forms.Button();
			this.buttonClose = new System.Windows.Forms.Button();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			//
			// label1
			//
			this.label1.Location = new System.Drawing.Point(16, 16);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(96, 24);
			this.label1.Text = "レイアウト";
			//
			// comboBoxDesign
			//
			this.comboBoxDesign.DisplayMember = "Name";
			this.comboBoxDesign.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxDesign.Location = new System.Drawing.Point(120, 16);
			this.comboBoxDesign.Name = "comboBoxDesign";
			this.comboBoxDesign.Size = new System.Drawing.Size(280, 24);
			this.comboBoxDesign.TabIndex = 0;
			//
			// groupBox1
			//
			this.groupBox1.Controls.Add(this.radioButtonAll);
			this.groupBox1.Controls.Add(this.radioButtonKensaku);
			this.groupBox1.Controls.Add(this.radioButtonRange);
			this.groupBox1.Controls.Add(this.textBoxFrom);
			this.groupBox1.Controls.Add(this.label2);
			this.groupBox1.Controls.Add(this.textBoxTo);
			this.groupBox1.Location = new System.Drawing.Point(16, 56);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(384, 128);
			this.groupBox1.TabIndex = 1;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "印刷する人";
			//
			// radioButtonAll
			//
			this.radioButtonAll.Checked = true;
			this.radioButtonAll.Location = new System.Drawing.Point(16, 24);
			this.radioButtonAll.Name = "radioButtonAll";
			this.radioButtonAll.Size = new System.Drawing.Size(200, 24);
			this.radioButtonAll.Text = "全員";
			//
			// radioButtonKensaku
			//
			this.radioButtonKensaku.Location = new System.Drawing.Point(16, 56);
			this.radioButtonKensaku.Name = "radioButtonKensaku";
			this.radioButtonKensaku.Size = new System.Drawing.Size(200, 24);
			this.radioButtonKensaku.Text = "検索された人";
			//
			// radioButtonRange
			//
			this.radioButtonRange.Location = new System.Drawing.Point(16, 88);
			this.radioButtonRange.Name = "radioButtonRange";
			this.radioButtonRange.Size = new System.Drawing.Size(112, 24);
			this.radioButtonRange.Text = "範囲指定";
			//
			// textBoxFrom
			//
			this.textBoxFrom.ImeMode = System.Windows.Forms.ImeMode.Alpha;
			this.textBoxFrom.Location = new System.Drawing.Point(128, 88);
			this.textBoxFrom.Name = "textBoxFrom";
			this.textBoxFrom.Size = new System.Drawing.Size(104, 23);
			//
			// label2
			//
			this.label2.Location = new System.Drawing.Point(240, 88);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(24, 24);
			this.label2.Text = "～";
			//
			// textBoxTo
			//
			this.textBoxTo.ImeMode = System.Windows.Forms.ImeMode.Alpha;
			this.textBoxTo.Location = new System.Drawing.Point(264, 88);
			this.textBoxTo.Name = "textBoxTo";
			this.textBoxTo.Size = new System.Drawing.Size(104, 23);
			//
			// buttonPreview
			//
			this.buttonPreview.Location = new System.Drawing.Point(184, 200);
			this.buttonPreview.Name = "buttonPreview";
			this.buttonPreview.Size = new System.Drawing.Size(104, 32);
			this.buttonPreview.TabIndex = 2;
			this.buttonPreview.Text = "プレビュー";
			this.buttonPreview.Click += new System.EventHandler(this.buttonPreview_Click);
			//
			// buttonClose
			//
			this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonClose.Location = new System.Drawing.Point(296, 200);
			this.buttonClose.Name = "buttonClose";
			this.buttonClose.Size = new System.Drawing.Size(104, 32);
			this.buttonClose.TabIndex = 3;
			this.buttonClose.Text = "閉じる";
			//
			// FormFreePrint
			//
			this.AutoScaleBaseSize = new System.Drawing.Size(8, 16);
			this.CancelButton = this.buttonClose;
			this.ClientSize = new System.Drawing.Size(416, 248);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.comboBoxDesign);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.buttonPreview);
			this.Controls.Add(this.buttonClose);
			this.Font = new System.Drawing.Font("ＭＳ ゴシック", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormFreePrint";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "帳票印刷";
			this.Load += new System.EventHandler(this.FormFreePrint_Load);
			this.groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		private void FormFreePrint_Load(object sender, System.EventArgs e)
		{
			string sql = "select print_design_no, print_design_name from print_design order by print_design_no";
			DataTableReader dr = ClassKojinData.ReadAll(new NpgsqlCommand(sql, FormMain.GlobalCon));
			while (dr.Read())
			{
				// Each layout is kept as its number and name: the combo shows Name through
				// DisplayMember, and Preview reads No.
				NoName design = new NoName();
				design.No = Convert.ToInt32(dr["print_design_no"]);
				design.Name = dr["print_design_name"].ToString();
				comboBoxDesign.Items.Add(design);
			}
		}

		/// <summary>
		/// 選ばれた人の個人番号（個人番号の順）
		/// </summary>
		private ArrayList GetKojinList()
		{
			// This all-people query stays when neither of the other choices is checked; those
			// choices replace the text.
			NpgsqlCommand cmd = new NpgsqlCommand("select kojin_cd from kmaster order by kojin_cd", FormMain.GlobalCon);
			if (radioButtonKensaku.Checked)
			{
				cmd.CommandText = "select kojin_cd from kensaku_kekka where user_id = :user_id order by kojin_cd";
				cmd.Parameters.Add(new NpgsqlParameter("user_id", DbType.String));
				cmd.Parameters["user_id"].Value = FormMain.User_id;
			}
			else if (radioButtonRange.Checked)
			{
				// between includes both ends, so the people at textBoxFrom and textBoxTo are
				// printed too.
				cmd.CommandText = "select kojin_cd from kmaster where kojin_cd between :kojin_cd_from and :kojin_cd_to order by kojin_cd";
				cmd.Parameters.Add(new NpgsqlParameter("kojin_cd_from", DbType.String));
				cmd.Parameters.Add(new NpgsqlParameter("kojin_cd_to", DbType.String));
				cmd.Parameters["kojin_cd_from"].Value = textBoxFrom.Text;
				cmd.Parameters["kojin_cd_to"].Value = textBoxTo.Text;
			}
			ArrayList list = new ArrayList();
			DataTableReader dr = ClassKojinData.ReadAll(cmd);
			while (dr.Read())
			{
				list.Add(dr["kojin_cd"].ToString());
			}
			return list;
		}

		/// <summary>
		/// レイアウトのソート項目（OrderBy の順）の値で人を並べ替える
		/// </summary>
		private static ArrayList SortKojinList(ArrayList kojin_list, ArrayList data_array)
		{
			ArrayList keys = new ArrayList();
			foreach (zDataRow d in data_array)
			{
				if (d.DataType == zDataRow.zPrintDataType.Data && d.OrderBy > 0) keys.Add(d);
			}
			// With no sort items the list keeps its kojin_cd order.
			if (keys.Count == 0) return kojin_list;
			keys.Sort(new zDataRow.OrderByComparer());

			ArrayList rows = new ArrayList();
			foreach (string kojin_cd in kojin_list)
			{
				// One row per person: the key values in rank order, then kojin_cd as the last
				// element. That element breaks ties and is read back after sorting.
				string[] row = new string[keys.Count + 1];
				for (int i = 0; i < keys.Count; i++)
				{
					zDataRow d = (zDataRow)keys[i];
					ArrayList values = ClassKojinData.GetFieldData(d.Table_no, d.Field_no, kojin_cd, d.Rireki);
					// Only the first value returned counts, and a person with no value gets an
					// empty key.
					row[i] = values.Count > 0 ? values[0].ToString() : "";
				}
				row[keys.Count] = kojin_cd;
				rows.Add(row);
			}
			rows.Sort(new KeyComparer());
			ArrayList sorted = new ArrayList();
			foreach (string[] row in rows) sorted.Add(row[row.Length - 1]);
			return sorted;
		}

		/// <summary>
		/// ソート項目の値を順に比べる（数値は数値として、最後は個人番号）
		/// </summary>
		private class KeyComparer : IComparer
		{
			public int Compare(object x, object y)
			{
				string[] a = (string[])x, b = (string[])y;
				for (int i = 0; i < a.Length; i++)
				{
					decimal da, db;
					// Values compare as numbers only when both sides parse, so "9" sorts before
					// "10". If either side is not a number, for example "9" against "abc", ordinal
					// string order decides.
					int c = decimal.TryParse(a[i], out da) && decimal.TryParse(b[i], out db) ? da.CompareTo(db) : string.CompareOrdinal(a[i], b[i]);
					// The first key that differs decides the order, and the kojin_cd at the end is
					// compared last.
					if (c != 0) return c;
				}
				return 0;
			}
		}

		private void buttonPreview_Click(object sender, System.EventArgs e)
		{
			if (comboBoxDesign.SelectedItem == null)
			{
				MessageBox.Show("レイアウトを選んでください");
				return;
			}
			ArrayList kojin_list = GetKojinList();
			if (kojin_list.Count == 0)
			{
				MessageBox.Show("印刷する人がいません");
				return;
			}
			using (FormPreviewFreePrint frm = new FormPreviewFreePrint())
			{
				ArrayList data_array;
				using (FormFreeDesign design = new FormFreeDesign())
				{
					// SetPreview takes the layout number and the preview form and returns the
					// layout's rows, which the sort below needs. The design form is disposed
					// before the preview opens.
					data_array = design.SetPreview(((NoName)comboBoxDesign.SelectedItem).No, frm);
				}
				// KojinList must be set before ShowDialog so that the preview gets its people
				// already in sorted order.
				frm.KojinList = SortKojinList(kojin_list, data_array);
				frm.ShowDialog();
			}
		}
	}
}
