/*
 * Changes the logged-in user's password in user_main. The OK handler first counts rows matching
 * the user id and the MD5 hash of the old password. It then checks the new password's format and
 * that it was typed the same twice. Only when all checks pass does it update the stored hash,
 * write a log entry and close the dialog with OK. Any failed check shows a message and leaves the
 * dialog open.
 */
using System;
using System.Data;
using System.Net;
using System.Text.RegularExpressions;
using System.Web.Security;
using System.Windows.Forms;
using Npgsql;
using FenroZa.com.Zebra5.Utils;

namespace FenroZa.com.Zebra5.EditData.ChangePW
{
	/// <summary>
	/// ログインしている利用者のパスワードを変更する画面です。
	/// </summary>
	public class FormChangePW : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox textBoxOld;
		private System.Windows.Forms.TextBox textBoxNew;
		private System.Windows.Forms.TextBox textBoxNew2;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;
		private System.ComponentModel.Container components = null;

		public FormChangePW()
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
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.textBoxOld = new System.Windows.Forms.TextBox();
			this.textBoxNew = new System.Windows.Forms.TextBox();
			this.textBoxNew2 = new System.Windows.Forms.TextBox();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			//
			// label1
			//
			this.label1.Location = new System.Drawing.Point(16, 20);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(176, 24);
			this.label1.Text = "今のパスワード";
			//
			// textBoxOld
			//
			this.textBoxOld.Location = new System.Drawing.Point(192, 16);
			this.textBoxOld.Name = "textBoxOld";
			this.textBoxOld.PasswordChar = '*';
			this.textBoxOld.Size = new System.Drawing.Size(160, 23);
			this.textBoxOld.TabIndex = 0;
			//
			// label2
			//
			this.label2.Location = new System.Drawing.Point(16, 52);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(176, 24);
			this.label2.Text = "新しいパスワード";
			//
			// textBoxNew
			//
			this.textBoxNew.Location = new System.Drawing.Point(192, 48);
			this.textBoxNew.Name = "textBoxNew";
			this.textBoxNew.PasswordChar = '*';
			this.textBoxNew.Size = new System.Drawing.Size(160, 23);
			this.textBoxNew.TabIndex = 1;
			//
			// label3
			//
			this.label3.Location = new System.Drawing.Point(16, 84);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(176, 24);
			this.label3.Text = "パスワードをもう一度";
			//
			// textBoxNew2
			//
			this.textBoxNew2.Location = new System.Drawing.Point(192, 80);
			this.textBoxNew2.Name = "textBoxNew2";
			this.textBoxNew2.PasswordChar = '*';
			this.textBoxNew2.Size = new System.Drawing.Size(160, 23);
			this.textBoxNew2.TabIndex = 2;
			//
			// buttonOK
			//
			this.buttonOK.Location = new System.Drawing.Point(152, 120);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(96, 32);
			this.buttonOK.TabIndex = 3;
			this.buttonOK.Text = "ＯＫ";
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			//
			// buttonCancel
			//
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(256, 120);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(96, 32);
			this.buttonCancel.TabIndex = 4;
			this.buttonCancel.Text = "キャンセル";
			//
			// FormChangePW
			//
			this.AcceptButton = this.buttonOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(8, 16);
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(368, 168);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.textBoxOld);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.textBoxNew);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.textBoxNew2);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCancel);
			this.Font = new System.Drawing.Font("ＭＳ ゴシック", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormChangePW";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "パスワード変更";
			this.ResumeLayout(false);
		}
		#endregion

		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			NpgsqlCommand cmd = new NpgsqlCommand("select count(*) from user_main where user_id = :user_id and passwd = :passwd", FormMain.GlobalCon);
			cmd.Parameters.Add(new NpgsqlParameter("user_id", DbType.String));
			cmd.Parameters.Add(new NpgsqlParameter("passwd", DbType.String));
			cmd.Parameters["user_id"].Value = FormMain.User_id;
			cmd.Parameters["passwd"].Value = FormsAuthentication.HashPasswordForStoringInConfigFile(textBoxOld.Text, "md5");
			// Exactly one matching row is required; zero means the old password is wrong.
			if (Convert.ToInt32(cmd.ExecuteScalar()) != 1)
			{
				MessageBox.Show("今のパスワードが違います");
				return;
			}
			// Letters and digits only, at least six: "abc12" fails on length, "abcdef" passes.
			if (!new Regex("^[a-zA-Z0-9]{6,}$").IsMatch(textBoxNew.Text))
			{
				MessageBox.Show("パスワードは英数字で６文字以上です。");
				return;
			}
			if (textBoxNew.Text != textBoxNew2.Text)
			{
				MessageBox.Show("パスワードが一致しません");
				return;
			}
			// The same command is reused, so user_id keeps the value bound for the check and only
			// passwd is rebound.
			cmd.CommandText = "update user_main set passwd = :passwd where user_id = :user_id";
			cmd.Parameters["passwd"].Value = FormsAuthentication.HashPasswordForStoringInConfigFile(textBoxNew.Text, "md5");
			cmd.ExecuteNonQuery();
			ClassLog.Write(FormMain.GlobalCon, FormMain.User_id, Dns.GetHostName(), "パスワード変更");
			MessageBox.Show("パスワードを変更しました");
			this.DialogResult = DialogResult.OK;
		}
	}
}
