/*
 * Shows and records the licence for this PC. The C: volume serial number identifies the PC. The
 * constructor reads that serial into FHdd_id. On load, GetNokori works out the days left: from the
 * ninsyou row for this serial when its stored password matches, or from a thirty-day trial counted
 * from the earliest user_main creation date. It also fills the number and password boxes. The OK
 * button inserts or updates the ninsyou row from the boxes and asks the user to restart.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using System.Management;
using Npgsql;
using FenroZa.com.Zebra5.Utils;

namespace FenroZa.com.Zebra5
{
	/// <summary>
	/// FormRiyousyaTouroku の概要の説明です。
	/// </summary>
	public class FormRiyousyaTouroku : System.Windows.Forms.Form
	{
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Button buttonUpdate;
		private System.Windows.Forms.Button buttonClose;
		private System.Windows.Forms.TextBox textBoxHdd_id;
		private System.Windows.Forms.TextBox textBoxRiyousya_no;
		private System.Windows.Forms.TextBox textBoxPW;
		private System.Windows.Forms.TextBox textBoxLimit;
		private System.Windows.Forms.Label label6;
		/// <summary>
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.Container components = null;

		private string FHdd_id = "";

		public FormRiyousyaTouroku()
		{
			//
			// Windows フォーム デザイナサポートに必要です
			//
			InitializeComponent();
			MyInitializeComponent();
		}

		/// <summary>
		/// 使用されているリソースに後処理を実行します。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows フォーム デザイナで生成されたコード
		/// <summary>
		/// デザイナ作成時のサポートに必要なメソッドです。
		/// このメソッドの内容をコード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.textBoxHdd_id = new System.Windows.Forms.TextBox();
            this.textBoxRiyousya_no = new System.Windows.Forms.TextBox();
            this.textBoxPW = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.textBoxLimit = new System.Windows.Forms.TextBox();
            this.buttonUpdate = new System.Windows.Forms.Button();
            this.buttonClose = new System.Windows.Forms.Button();
            this.label6 = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.textBoxPW);
            this.groupBox1.Controls.Add(this.textBoxRiyousya_no);
            this.groupBox1.Controls.Add(this.textBoxHdd_id);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Location = new System.Drawing.Point(24, 16);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(320, 136);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(32, 32);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(138, 19);
            this.label1.TabIndex = 0;
            this.label1.Text = "コンピュータ番号";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(80, 64);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(88, 19);
            this.label2.TabIndex = 0;
            this.label2.Text = "利用者番号";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(80, 96);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(88, 19);
            this.label3.TabIndex = 0;
            this.label3.Text = "パスワード";
            // 
            // textBoxHdd_id
            // 
            this.textBoxHdd_id.Location = new System.Drawing.Point(176, 30);
            this.textBoxHdd_id.Name = "textBoxHdd_id";
            this.textBoxHdd_id.TabIndex = 1;
            this.textBoxHdd_id.Text = "textBox1";
            // 
            // textBoxRiyousya_no
            // 
            this.textBoxRiyousya_no.Location = new System.Drawing.Point(176, 62);
            this.textBoxRiyousya_no.Name = "textBoxRiyousya_no";
            this.textBoxRiyousya_no.TabIndex = 2;
            this.textBoxRiyousya_no.Text = "textBox2";
            // 
            // textBoxPW
            // 
            this.textBoxPW.Location = new System.Drawing.Point(176, 94);
            this.textBoxPW.Name = "textBoxPW";
            this.textBoxPW.PasswordChar = '*';
            this.textBoxPW.TabIndex = 3;
            this.textBoxPW.Text = "textBox3";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(40, 170);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(138, 19);
            this.label4.TabIndex = 1;
            this.label4.Text = "利用期限まであと";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(224, 170);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(55, 19);
            this.label5.TabIndex = 1;
            this.label5.Text = "日です";
            // 
            // textBoxLimit
            // 
            this.textBoxLimit.Location = new System.Drawing.Point(176, 168);
            this.textBoxLimit.Name = "textBoxLimit";
            this.textBoxLimit.Size = new System.Drawing.Size(40, 23);
            this.textBoxLimit.TabIndex = 2;
            this.textBoxLimit.Text = "999";
            this.textBoxLimit.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // buttonUpdate
            // 
            this.buttonUpdate.Location = new System.Drawing.Point(168, 208);
            this.buttonUpdate.Name = "buttonUpdate";
            this.buttonUpdate.Size = new System.Drawing.Size(75, 32);
            this.buttonUpdate.TabIndex = 3;
            this.buttonUpdate.Text = "ＯＫ";
            this.buttonUpdate.Click += new System.EventHandler(this.buttonUpdate_Click);
            // 
            // buttonClose
            // 
            this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonClose.Location = new System.Drawing.Point(248, 208);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new System.Drawing.Size(96, 32);
            this.buttonClose.TabIndex = 3;
            this.buttonClose.Text = "キャンセル";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Font = new System.Drawing.Font("ＭＳ ゴシック", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(128)));
            this.label6.ForeColor = System.Drawing.Color.Red;
            this.label6.Location = new System.Drawing.Point(64, 176);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(204, 19);
            this.label6.TabIndex = 1;
            this.label6.Text = "利用期限が切れています。";
            // 
            // FormRiyousyaTouroku
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(8, 16);
            this.ClientSize = new System.Drawing.Size(376, 262);
            this.Controls.Add(this.buttonUpdate);
            this.Controls.Add(this.textBoxLimit);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.buttonClose);
            this.Controls.Add(this.label6);
            this.Font = new System.Drawing.Font("ＭＳ ゴシック", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(128)));
            this.Name = "FormRiyousyaTouroku";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "利用者登録";
            this.Load += new System.EventHandler(this.FormRiyousyaTouroku_Load);
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion
		/// <summary>
		/// Queries WMI for logical disk C: and keeps its VolumeSerialNumber as the key for
		/// ninsyou.tanmatsu. Any WMI failure throws out of the constructor.
		/// </summary>
		private void MyInitializeComponent()
		{
			ManagementObject mgt = new ManagementObject("win32_logicaldisk.deviceid=\"c:\"");
			mgt.Get();
			FHdd_id = mgt["VolumeSerialNumber"].ToString();
		}


		#region プロパティ
		/// <summary>
		/// 利用期限が切れるまでの日数を返す
		/// </summary>
		public int Nokori
		{
			get
			{
				// Each read queries the database again and overwrites the number and password
				// boxes.
				return this.GetNokori();
			}
		}

		#endregion


		/// <summary>
		/// 無制限版かどうかを返す
		/// </summary>
		private bool NoLicenseVersion()
		{
			NpgsqlCommand com = new NpgsqlCommand("select count(*) from licensed", FormMain.GlobalCon);
			try
			{
				// Any successful count, even zero, means unlimited. Any failure, such as the table
				// not existing, returns false.
				Convert.ToInt32(com.ExecuteScalar());
				return true;
			}
			catch
			{
				return false;
			}
		}
		/// <summary>
		/// あと何日使えるか
		/// </summary>
		private int GetNokori()
		{
			if(this.NoLicenseVersion())
			{
				// The maximum int keeps the load handler on the days-remaining branch.
				return int.MaxValue;
			}
			int oInt = 0;
			double riyou=0;
			string pw="";
			DateTime todayy = DateTime.Today;
			double today = todayy.ToOADate();
			NpgsqlCommand com = new NpgsqlCommand("select riyousya, pw from ninsyou where tanmatsu = :tanmatsu ", FormMain.GlobalCon);
			com.Parameters.Add(new NpgsqlParameter("tanmatsu", DbType.String));
			com.Parameters["tanmatsu"].Value = ClassUtils.Sanitize(FHdd_id);
			NpgsqlDataReader dr = com.ExecuteReader();
			if(dr.HasRows)
			{
				// 利用者がいる
				while(dr.Read())
				{
					// When several rows match, the loop keeps only the last row's values. A
					// riyousya value that does not parse as a number becomes 0.
					try
					{
						riyou = Convert.ToDouble(dr["riyousya"].ToString());
					}
					catch
					{
						riyou = 0;
					}
					pw = dr["pw"].ToString();
				}
				dr.Close();
				// The stored password must equal one derived from this PC's serial and the number.
				// If it matches, the number is an expiry OLE Automation date: for example, riyou
				// 45010 with today 45000 gives 10 days.
				string new_pw = ClassUtils.MakePassword(this.FHdd_id, riyou.ToString());
				if(new_pw == pw)
				{
					oInt = (int)(riyou - today);
				}
				else
				{
					// A password mismatch is reported as -1, which the load handler treats as
					// expired.
					oInt = -1;
				}
				this.textBoxRiyousya_no.Text = riyou.ToString();
				this.textBoxPW.Text = pw;
			}
			else
			{
				dr.Close();
				// 利用者がいない
				com = new NpgsqlCommand("select min(create_date) from user_main", FormMain.GlobalCon);
				// If user_main is empty, min returns NULL and Convert.ToDateTime throws.
				DateTime mindate = Convert.ToDateTime(com.ExecuteScalar());
				double min = mindate.ToOADate();
				// For example, a first user created 12 days ago gives 30 - 12 = 18 days of trial
				// left.
				oInt = (int)(30 -((double)(today - min)));
				this.textBoxRiyousya_no.Clear();
				this.textBoxPW.Clear();
			}
			return oInt;
		}

		private void FormRiyousyaTouroku_Load(object sender, System.EventArgs e)
		{
			textBoxHdd_id.Text=this.FHdd_id;


			int nokori_days = this.GetNokori();
			// Zero days left counts as expired, the same as a negative result.
			if(nokori_days>0)
			{
				textBoxLimit.Text=nokori_days.ToString();
				textBoxLimit.Visible=true;
				label4.Visible=true;
				label5.Visible=true;
				label6.Visible=false;
			}
			else
			{
				textBoxLimit.Visible=false;
				label4.Visible=false;
				label5.Visible=false;
				label6.Visible=true;
			}
		}

		private void buttonUpdate_Click(object sender, System.EventArgs e)
		{
			string sStr = "select count(*) from ninsyou where tanmatsu = :tanmatsu";
			NpgsqlCommand com = new NpgsqlCommand(sStr, FormMain.GlobalCon);
			com.Parameters.Add(new NpgsqlParameter("tanmatsu", DbType.String));
			com.Parameters["tanmatsu"].Value = ClassUtils.Sanitize(this.textBoxHdd_id.Text);
			// Exactly one row updates. Zero rows, or more than one, takes the insert branch.
			int okazu = Convert.ToInt32(com.ExecuteScalar().ToString());
			if(okazu == 1)
			{
				sStr = "update ninsyou set riyousya = :riyousya, pw = :pw where tanmatsu = :tanmatsu";
			}
			else
			{
				sStr = "insert into ninsyou (tanmatsu, riyousya, pw) values (:tanmatsu, :riyousya, :pw)";
			}
			com = new NpgsqlCommand(sStr, FormMain.GlobalCon);
			com.Parameters.Add(new NpgsqlParameter("tanmatsu", DbType.String));
			com.Parameters.Add(new NpgsqlParameter("riyousya", DbType.String));
			com.Parameters.Add(new NpgsqlParameter("pw", DbType.String));
			// Uses the editable box text rather than FHdd_id, so a changed serial is stored as
			// typed.
			com.Parameters["tanmatsu"].Value = ClassUtils.Sanitize(this.textBoxHdd_id.Text);
			com.Parameters["riyousya"].Value = ClassUtils.Sanitize(this.textBoxRiyousya_no.Text);
			com.Parameters["pw"].Value = ClassUtils.Sanitize(this.textBoxPW.Text);
			com.ExecuteNonQuery();
			// On a modal form this closes the dialog once the handler returns, which happens after
			// the message box is dismissed.
			this.DialogResult = DialogResult.OK;
			MessageBox.Show("一旦 Zebra5 を終了させてください");
		}
	}
}
