/*
 * Settings dialog that loads the LogDeleteAuto value from the ini hashtable into a day counter,
 * writes it back on OK, and can export the log to a CSV file. Load and OK each read the whole
 * hashtable afresh. OK changes only the one key and hands the full table to ClassUtils.SetIniFile,
 * so every other key goes back as it was read. User_id is meant to be set before OK is pressed,
 * because it is passed to ClassLog.Write.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using FenroZa.com.Zebra5.Utils;

namespace FenroZa.com.Zebra5.KankyouSettei
{
	/// <summary>
	/// 環境設定：Zebra5.ini の設定（ログを残す日数）と、利用者ログの CSV への保存の画面です。
	/// </summary>
	public class FormMenu : System.Windows.Forms.Form
	{
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.NumericUpDown numericUpDownLogDays;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Button buttonCSV;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.SaveFileDialog saveFileDialog1;
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Set only through User_id; it starts empty so the log call gets an empty string rather
		/// than null when nothing was set.
		/// </summary>
		private string FUser_id = "";

		public FormMenu()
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
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.label1 = new System.Windows.Forms.Label();
			this.numericUpDownLogDays = new System.Windows.Forms.NumericUpDown();
			this.label2 = new System.Windows.Forms.Label();
			this.buttonCSV = new System.Windows.Forms.Button();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
			this.groupBox1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownLogDays)).BeginInit();
			this.SuspendLayout();
			//
			// groupBox1
			//
			this.groupBox1.Controls.Add(this.label1);
			this.groupBox1.Controls.Add(this.numericUpDownLogDays);
			this.groupBox1.Controls.Add(this.label2);
			this.groupBox1.Controls.Add(this.buttonCSV);
			this.groupBox1.Location = new System.Drawing.Point(8, 8);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(392, 104);
			this.groupBox1.TabIndex = 0;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "利用者ログ";
			//
			// label1
			//
			this.label1.Location = new System.Drawing.Point(16, 28);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(120, 24);
			this.label1.Text = "ログを残す日数";
			//
			// numericUpDownLogDays
			//
			this.numericUpDownLogDays.Location = new System.Drawing.Point(136, 24);
			this.numericUpDownLogDays.Maximum = new decimal(new int[] { 36500, 0, 0, 0 });
			this.numericUpDownLogDays.Name = "numericUpDownLogDays";
			this.numericUpDownLogDays.Size = new System.Drawing.Size(80, 23);
			this.numericUpDownLogDays.TabIndex = 0;
			this.numericUpDownLogDays.Value = new decimal(new int[] { 30, 0, 0, 0 });
			//
			// label2
			//
			this.label2.Location = new System.Drawing.Point(224, 28);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(160, 24);
			this.label2.Text = "日（0 は全て残す）";
			//
			// buttonCSV
			//
			this.buttonCSV.Location = new System.Drawing.Point(16, 60);
			this.buttonCSV.Name = "buttonCSV";
			this.buttonCSV.Size = new System.Drawing.Size(200, 32);
			this.buttonCSV.TabIndex = 1;
			this.buttonCSV.Text = "ログを CSV に保存...";
			this.buttonCSV.Click += new System.EventHandler(this.buttonCSV_Click);
			//
			// buttonOK
			//
			this.buttonOK.Location = new System.Drawing.Point(200, 120);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(96, 32);
			this.buttonOK.TabIndex = 1;
			this.buttonOK.Text = "ＯＫ";
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			//
			// buttonCancel
			//
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(304, 120);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(96, 32);
			this.buttonCancel.TabIndex = 2;
			this.buttonCancel.Text = "キャンセル";
			//
			// saveFileDialog1
			//
			this.saveFileDialog1.DefaultExt = "csv";
			this.saveFileDialog1.Filter = "CSV ファイル (*.csv)|*.csv";
			//
			// FormMenu
			//
			this.AutoScaleBaseSize = new System.Drawing.Size(8, 16);
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(408, 160);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCancel);
			this.Font = new System.Drawing.Font("ＭＳ ゴシック", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormMenu";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "環境設定";
			this.Load += new System.EventHandler(this.FormMenu_Load);
			this.groupBox1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownLogDays)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// 利用者番号（ログに残す）
		/// </summary>
		public string User_id
		{
			set { FUser_id = value; }
		}

		/// <summary>
		/// ClassLog.DeleteAuto と同じく、設定がなければ 30 日
		/// </summary>
		private void FormMenu_Load(object sender, System.EventArgs e)
		{
			Hashtable hash_ini = ClassUtils.GetIniFile();
			// A missing key gives 30. Math.Abs turns a stored negative into its size, so "-7"
			// shows as 7.
			numericUpDownLogDays.Value = hash_ini.Contains("LogDeleteAuto") ? Math.Abs(ClassUtils.Int32Val(hash_ini["LogDeleteAuto"])) : 30;
		}

		private void buttonCSV_Click(object sender, System.EventArgs e)
		{
			// Any result but OK, such as closing the save dialog, returns before anything is
			// written.
			if (saveFileDialog1.ShowDialog() != DialogResult.OK) return;
			ClassLog.CSVOut(FormMain.GlobalCon, saveFileDialog1.FileName);
			MessageBox.Show("ログを保存しました");
		}

		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			Hashtable hash_ini = ClassUtils.GetIniFile();
			// The control shows no decimal places, so the cast keeps the shown whole number; 45 is
			// stored as "45".
			hash_ini["LogDeleteAuto"] = ((int)numericUpDownLogDays.Value).ToString();
			ClassUtils.SetIniFile(hash_ini);
			ClassLog.Write(FormMain.GlobalCon, FUser_id, System.Net.Dns.GetHostName(), "環境設定");
			// Setting DialogResult closes the modal form and reports OK. Cancel needs no handler
			// because buttonCancel carries DialogResult.Cancel.
			this.DialogResult = DialogResult.OK;
		}
	}
}
