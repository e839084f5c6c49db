/*
 * A dialog that shows and edits one row of info_table, picked by a table number set before the
 * form loads. It shows the row's name read-only and read and write check boxes for levels 2 to 5.
 * On load it queries the row over the shared FormMain connection and copies each boolean column
 * into its check box. OK writes all eight check box states back in one parameterized update, then
 * closes with an OK result. Cancel closes through its DialogResult without writing.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace FenroZa.com.Zebra5.Kanrisya
{
	public class FormTableLevelDetail : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox textBox_table_name;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.CheckBox cb2r;
		private System.Windows.Forms.CheckBox cb2w;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.CheckBox cb3r;
		private System.Windows.Forms.CheckBox cb3w;
		private System.Windows.Forms.GroupBox groupBox3;
		private System.Windows.Forms.CheckBox cb4r;
		private System.Windows.Forms.CheckBox cb4w;
		private System.Windows.Forms.GroupBox groupBox4;
		private System.Windows.Forms.CheckBox cb5r;
		private System.Windows.Forms.CheckBox cb5w;
		private System.Windows.Forms.Button buttonOk;
		private System.Windows.Forms.Button buttonCancel;
		/// <summary>
		/// Row key used by both the select and the update; stays 0 if Table_no is never set.
		/// </summary>
		private int FTable_no;
		/// <summary>
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.Container components = null;

		public FormTableLevelDetail()
		{
			//
			// Windows Form デザイナ サポートに必要です。
			//
			InitializeComponent();
		}

		/// <summary>
		/// 使用中のリソースをすべてクリーンアップします。
		/// </summary>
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

		#region Windows Form デザイナで生成されたコード
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.textBox_table_name = new System.Windows.Forms.TextBox();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.cb2r = new System.Windows.Forms.CheckBox();
			this.cb2w = new System.Windows.Forms.CheckBox();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.cb3r = new System.Windows.Forms.CheckBox();
			this.cb3w = new System.Windows.Forms.CheckBox();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.cb4r = new System.Windows.Forms.CheckBox();
			this.cb4w = new System.Windows.Forms.CheckBox();
			this.groupBox4 = new System.Windows.Forms.GroupBox();
			this.cb5r = new System.Windows.Forms.CheckBox();
			this.cb5w = new System.Windows.Forms.CheckBox();
			this.buttonOk = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.groupBox1.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.groupBox3.SuspendLayout();
			this.groupBox4.SuspendLayout();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(24, 32);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(39, 19);
			this.label1.TabIndex = 0;
			this.label1.Text = "表名";
			// 
			// textBox_table_name
			// 
			this.textBox_table_name.Location = new System.Drawing.Point(80, 30);
			this.textBox_table_name.Name = "textBox_table_name";
			this.textBox_table_name.ReadOnly = true;
			this.textBox_table_name.Size = new System.Drawing.Size(152, 23);
			this.textBox_table_name.TabIndex = 1;
			this.textBox_table_name.Text = "textBox1";
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.cb2r);
			this.groupBox1.Controls.Add(this.cb2w);
			this.groupBox1.Location = new System.Drawing.Point(72, 72);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(128, 72);
			this.groupBox1.TabIndex = 2;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "レベル２";
			// 
			// cb2r
			// 
			this.cb2r.Location = new System.Drawing.Point(12, 32);
			this.cb2r.Name = "cb2r";
			this.cb2r.Size = new System.Drawing.Size(48, 24);
			this.cb2r.TabIndex = 0;
			this.cb2r.Text = "Ｒ";
			// 
			// cb2w
			// 
			this.cb2w.Location = new System.Drawing.Point(68, 32);
			this.cb2w.Name = "cb2w";
			this.cb2w.Size = new System.Drawing.Size(48, 24);
			this.cb2w.TabIndex = 0;
			this.cb2w.Text = "Ｗ";
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.cb3r);
			this.groupBox2.Controls.Add(this.cb3w);
			this.groupBox2.Location = new System.Drawing.Point(208, 72);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(128, 72);
			this.groupBox2.TabIndex = 2;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "レベル３";
			// 
			// cb3r
			// 
			this.cb3r.Location = new System.Drawing.Point(12, 32);
			this.cb3r.Name = "cb3r";
			this.cb3r.Size = new System.Drawing.Size(48, 24);
			this.cb3r.TabIndex = 0;
			this.cb3r.Text = "Ｒ";
			// 
			// cb3w
			// 
			this.cb3w.Location = new System.Drawing.Point(68, 32);
			this.cb3w.Name = "cb3w";
			this.cb3w.Size = new System.Drawing.Size(48, 24);
			this.cb3w.TabIndex = 0;
			this.cb3w.Text = "Ｗ";
			// 
			// groupBox3
			// 
			this.groupBox3.Controls.Add(this.cb4r);
			this.groupBox3.Controls.Add(this.cb4w);
			this.groupBox3.Location = new System.Drawing.Point(344, 72);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new System.Drawing.Size(128, 72);
			this.groupBox3.TabIndex = 2;
			this.groupBox3.TabStop = false;
			this.groupBox3.Text = "レベル４";
			// 
			// cb4r
			// 
			this.cb4r.Location = new System.Drawing.Point(12, 32);
			this.cb4r.Name = "cb4r";
			this.cb4r.Size = new System.Drawing.Size(48, 24);
			this.cb4r.TabIndex = 0;
			this.cb4r.Text = "Ｒ";
			// 
			// cb4w
			// 
			this.cb4w.Location = new System.Drawing.Point(68, 32);
			this.cb4w.Name = "cb4w";
			this.cb4w.Size = new System.Drawing.Size(48, 24);
			this.cb4w.TabIndex = 0;
			this.cb4w.Text = "Ｗ";
			// 
			// groupBox4
			// 
			this.groupBox4.Controls.Add(this.cb5r);
			this.groupBox4.Controls.Add(this.cb5w);
			this.groupBox4.Location = new System.Drawing.Point(480, 72);
			this.groupBox4.Name = "groupBox4";
			this.groupBox4.Size = new System.Drawing.Size(128, 72);
			this.groupBox4.TabIndex = 2;
			this.groupBox4.TabStop = false;
			this.groupBox4.Text = "レベル５";
			// 
			// cb5r
			// 
			this.cb5r.Location = new System.Drawing.Point(12, 32);
			this.cb5r.Name = "cb5r";
			this.cb5r.Size = new System.Drawing.Size(48, 24);
			this.cb5r.TabIndex = 0;
			this.cb5r.Text = "Ｒ";
			// 
			// cb5w
			// 
			this.cb5w.Location = new System.Drawing.Point(68, 32);
			this.cb5w.Name = "cb5w";
			this.cb5w.Size = new System.Drawing.Size(48, 24);
			this.cb5w.TabIndex = 0;
			this.cb5w.Text = "Ｗ";
			// 
			// buttonOk
			// 
			this.buttonOk.Location = new System.Drawing.Point(392, 168);
			this.buttonOk.Name = "buttonOk";
			this.buttonOk.Size = new System.Drawing.Size(75, 32);
			this.buttonOk.TabIndex = 3;
			this.buttonOk.Text = "ＯＫ";
			this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(488, 168);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(120, 32);
			this.buttonCancel.TabIndex = 3;
			this.buttonCancel.Text = "キャンセル";
			// 
			// FormTableLevelDetail
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(8, 16);
			this.ClientSize = new System.Drawing.Size(624, 222);
			this.Controls.Add(this.buttonOk);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.textBox_table_name);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.groupBox3);
			this.Controls.Add(this.groupBox4);
			this.Controls.Add(this.buttonCancel);
			this.Font = new System.Drawing.Font("ＭＳ ゴシック", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.Name = "FormTableLevelDetail";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "FormTableLevelDetail";
			this.Load += new System.EventHandler(this.FormTableLevelDetail_Load);
			this.groupBox1.ResumeLayout(false);
			this.groupBox2.ResumeLayout(false);
			this.groupBox3.ResumeLayout(false);
			this.groupBox4.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
		/// <summary>
		/// Write-only: callers must set it before showing the form, because the Load handler reads
		/// it once.
		/// </summary>
		public int Table_no{
			set{FTable_no = value;}
		}

		private void FormTableLevelDetail_Load(object sender, System.EventArgs e)
		
		{
			GetData();
		}
		/// <summary>
		/// If no row matches, the loop never runs and the controls keep their designer defaults:
		/// the name box reads "textBox1" and every box is unchecked. If several rows matched, the
		/// last one read wins. A null level column would make Convert.ToBoolean throw, since DBNull
		/// cannot convert.
		/// </summary>
		private void GetData(){
			string sql = "select * from info_table where table_no = :table_no";
			Npgsql.NpgsqlCommand cmd = new Npgsql.NpgsqlCommand(sql,FormMain.GlobalCon);
			cmd.Parameters.Add(new Npgsql.NpgsqlParameter("table_no", System.Data.DbType.Int32));
			cmd.Parameters["table_no"].Value = FTable_no;
			System.Data.DataTableReader dr = FenroZa.com.Zebra5.Utils.ClassKojinData.ReadAll(cmd);
			while(dr.Read()){
				textBox_table_name.Text = dr["name_j"].ToString();
				cb2r.Checked=System.Convert.ToBoolean(dr["level_2_r"]);
				cb2w.Checked=System.Convert.ToBoolean(dr["level_2_w"]);
				cb3r.Checked=System.Convert.ToBoolean(dr["level_3_r"]);
				cb3w.Checked=System.Convert.ToBoolean(dr["level_3_w"]);
				cb4r.Checked=System.Convert.ToBoolean(dr["level_4_r"]);
				cb4w.Checked=System.Convert.ToBoolean(dr["level_4_w"]);
				cb5r.Checked=System.Convert.ToBoolean(dr["level_5_r"]);
				cb5w.Checked=System.Convert.ToBoolean(dr["level_5_w"]);
			}
		}

		private void buttonOk_Click(object sender, System.EventArgs e)

		{
			SetData();
		}

		/// <summary>
		/// Each ":name" placeholder is bound to the parameter of the same name, so the order of the
		/// Add calls does not matter. An exception from ExecuteNonQuery leaves DialogResult unset,
		/// so the dialog stays open.
		/// </summary>
		private void SetData(){
			string sql = "update info_table set level_2_r = :level_2_r, level_2_w = :level_2_w, level_3_r = :level_3_r, level_3_w = :level_3_w, level_4_r = :level_4_r, level_4_w = :level_4_w, level_5_r = :level_5_r, level_5_w = :level_5_w where table_no = :table_no ";

			Npgsql.NpgsqlCommand cmd = new Npgsql.NpgsqlCommand(sql,FormMain.GlobalCon);
			cmd.Parameters.Add(new Npgsql.NpgsqlParameter("table_no", System.Data.DbType.Int32));
			cmd.Parameters.Add(new Npgsql.NpgsqlParameter("level_2_r", System.Data.DbType.Boolean));
			cmd.Parameters.Add(new Npgsql.NpgsqlParameter("level_2_w", System.Data.DbType.Boolean));
			cmd.Parameters.Add(new Npgsql.NpgsqlParameter("level_3_r", System.Data.DbType.Boolean));
			cmd.Parameters.Add(new Npgsql.NpgsqlParameter("level_3_w", System.Data.DbType.Boolean));
			cmd.Parameters.Add(new Npgsql.NpgsqlParameter("level_4_r", System.Data.DbType.Boolean));
			cmd.Parameters.Add(new Npgsql.NpgsqlParameter("level_4_w", System.Data.DbType.Boolean));
			cmd.Parameters.Add(new Npgsql.NpgsqlParameter("level_5_r", System.Data.DbType.Boolean));
			cmd.Parameters.Add(new Npgsql.NpgsqlParameter("level_5_w", System.Data.DbType.Boolean));
			cmd.Parameters["table_no"].Value = FTable_no;
			cmd.Parameters["level_2_r"].Value = cb2r.Checked;
			cmd.Parameters["level_2_w"].Value = cb2w.Checked;
			cmd.Parameters["level_3_r"].Value = cb3r.Checked;
			cmd.Parameters["level_3_w"].Value = cb3w.Checked;
			cmd.Parameters["level_4_r"].Value = cb4r.Checked;
			cmd.Parameters["level_4_w"].Value = cb4w.Checked;
			cmd.Parameters["level_5_r"].Value = cb5r.Checked;
			cmd.Parameters["level_5_w"].Value = cb5w.Checked;
			cmd.ExecuteNonQuery();
			// Reached only after the update returns; on a form shown with ShowDialog this closes
			// it and returns OK to the caller.
			DialogResult = DialogResult.OK;
			
		}

	}
}
