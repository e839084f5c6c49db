/*
 * Shows the user's current kijyunbi in yyyy/MM/dd form. On OK it parses the text, writes the date
 * to the kijyunbi table for FormMain.User_id, logs the change and closes with OK. Text that does
 * not parse keeps the dialog open.
 */
using System;
using System.Data;
using System.Net;
using System.Windows.Forms;
using Npgsql;
using FenroZa.com.Zebra5.Utils;

namespace FenroZa.com.Zebra5.Daily
{
	/// <summary>
	/// 利用者の基準日（年齢や勤続年数を計算する日）を変更する画面です。
	/// </summary>
	public class FormChangeKijyunbi : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox textBoxKijyunbi;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;
		private System.ComponentModel.Container components = null;

		public FormChangeKijyunbi()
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
			this.textBoxKijyunbi = new System.Windows.Forms.TextBox();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			//
			// label1
			//
			this.label1.Location = new System.Drawing.Point(16, 20);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(80, 24);
			this.label1.Text = "基準日";
			//
			// textBoxKijyunbi
			//
			this.textBoxKijyunbi.ImeMode = System.Windows.Forms.ImeMode.Alpha;
			this.textBoxKijyunbi.Location = new System.Drawing.Point(96, 16);
			this.textBoxKijyunbi.Name = "textBoxKijyunbi";
			this.textBoxKijyunbi.Size = new System.Drawing.Size(120, 23);
			this.textBoxKijyunbi.TabIndex = 0;
			//
			// buttonOK
			//
			this.buttonOK.Location = new System.Drawing.Point(16, 56);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(96, 32);
			this.buttonOK.TabIndex = 1;
			this.buttonOK.Text = "ＯＫ";
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			//
			// buttonCancel
			//
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(120, 56);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(96, 32);
			this.buttonCancel.TabIndex = 2;
			this.buttonCancel.Text = "キャンセル";
			//
			// FormChangeKijyunbi
			//
			this.AcceptButton = this.buttonOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(8, 16);
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(232, 104);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.textBoxKijyunbi);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCancel);
			this.Font = new System.Drawing.Font("ＭＳ ゴシック", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormChangeKijyunbi";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "基準日の変更";
			this.Load += new System.EventHandler(this.FormChangeKijyunbi_Load);
			this.ResumeLayout(false);
		}
		#endregion

		private void FormChangeKijyunbi_Load(object sender, System.EventArgs e)
		{
			textBoxKijyunbi.Text = ClassKojinData.GetKijyunbi(FormMain.User_id, "yyyy/MM/dd");
		}

		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			DateTime kijyunbi;
			// The parse follows the current culture; when it fails, DialogResult is left unchanged
			// and the dialog stays open.
			if (!DateTime.TryParse(textBoxKijyunbi.Text, out kijyunbi))
			{
				MessageBox.Show("日付を 2024/04/01 のように入力してください");
				return;
			}
			NpgsqlCommand cmd = new NpgsqlCommand("update kijyunbi set kijyunbi = :kijyunbi where user_id = :user_id", FormMain.GlobalCon);
			cmd.Parameters.Add(new NpgsqlParameter("kijyunbi", DbType.Date));
			cmd.Parameters.Add(new NpgsqlParameter("user_id", DbType.String));
			// Only the date part is stored; any time in the text is dropped.
			cmd.Parameters["kijyunbi"].Value = kijyunbi.Date;
			cmd.Parameters["user_id"].Value = FormMain.User_id;
			// Tries an update first; zero affected rows means the user has no row yet, so the same
			// command is reused for the insert with its parameters still bound.
			if (cmd.ExecuteNonQuery() == 0)
			{
				cmd.CommandText = "insert into kijyunbi (user_id, kijyunbi) values (:user_id, :kijyunbi)";
				cmd.ExecuteNonQuery();
			}
			// The log records the local host name and the new date.
			ClassLog.Write(FormMain.GlobalCon, FormMain.User_id, Dns.GetHostName(), "基準日の変更 : " + kijyunbi.ToString("yyyy/MM/dd"));
			this.DialogResult = DialogResult.OK;
		}
	}
}
