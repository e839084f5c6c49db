/*
 * Runs a modal login dialog. The user ID and password are checked against user_main over the
 * shared FormMain.GlobalCon connection, and a second query against curr_user rejects a user
 * already listed there. Each outcome is written through ClassLog.Write together with the host
 * name. Success sets DialogResult to OK, which closes the dialog, while the quit button returns
 * Cancel through its designer setting. Enter in the ID box moves to the password box, and Enter
 * there runs the same login as the button.
 */
using System;
using System.Data;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Npgsql;
using NpgsqlTypes;
using System.Web.Security;
using System.Net;

using FenroZa.com.Zebra5.Utils;

//-------------------------------------------------------------------------------------------
//
//
//  ログイン機能
//
// 入出力                   なし
//
//-------------------------------------------------------------------------------------------
namespace FenroZa.com.Zebra5
{
	/// <summary>
	/// FormLogin の概要の説明です。
	/// </summary>
	public class FormLogin : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox textBoxUserID;
		private System.Windows.Forms.TextBox textBoxPassword;
		private System.Windows.Forms.Button buttonLogin;
		private System.Windows.Forms.Button buttonQuit;
		/// <summary>
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.Container components = null;
		//----------------------------------------------------------------------------------------
		//
		// 初期化
		//
		//----------------------------------------------------------------------------------------
		public FormLogin()
		{
			InitializeComponent();
		}

		/// <summary>
		/// 使用されているリソースに後処理を実行します。
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows フォーム デザイナで生成されたコード
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.textBoxUserID = new System.Windows.Forms.TextBox();
			this.textBoxPassword = new System.Windows.Forms.TextBox();
			this.buttonLogin = new System.Windows.Forms.Button();
			this.buttonQuit = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(40, 24);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(88, 19);
			this.label1.TabIndex = 0;
			this.label1.Text = "ユーザＩＤ";
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(40, 58);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(88, 19);
			this.label2.TabIndex = 0;
			this.label2.Text = "パスワード";
			// 
			// textBoxUserID
			// 
			this.textBoxUserID.Location = new System.Drawing.Point(144, 22);
			this.textBoxUserID.Name = "textBoxUserID";
			this.textBoxUserID.TabIndex = 1;
			this.textBoxUserID.Text = "";
			this.textBoxUserID.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxUserID_KeyDown);
			this.textBoxUserID.Enter += new System.EventHandler(this.textBoxUserID_Enter);
			// 
			// textBoxPassword
			// 
			this.textBoxPassword.Location = new System.Drawing.Point(144, 56);
			this.textBoxPassword.Name = "textBoxPassword";
			this.textBoxPassword.PasswordChar = '*';
			this.textBoxPassword.TabIndex = 2;
			this.textBoxPassword.Text = "";
			this.textBoxPassword.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxPassword_KeyDown);
			this.textBoxPassword.Enter += new System.EventHandler(this.textBoxUserID_Enter);
			// 
			// buttonLogin
			// 
			this.buttonLogin.Location = new System.Drawing.Point(280, 48);
			this.buttonLogin.Name = "buttonLogin";
			this.buttonLogin.Size = new System.Drawing.Size(112, 32);
			this.buttonLogin.TabIndex = 3;
			this.buttonLogin.Text = "ログイン";
			this.buttonLogin.Click += new System.EventHandler(this.buttonLogin_Click);
			// 
			// buttonQuit
			// 
			this.buttonQuit.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonQuit.Location = new System.Drawing.Point(400, 48);
			this.buttonQuit.Name = "buttonQuit";
			this.buttonQuit.Size = new System.Drawing.Size(72, 32);
			this.buttonQuit.TabIndex = 3;
			this.buttonQuit.Text = "終了";
			// 
			// FormLogin
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(8, 16);
			this.ClientSize = new System.Drawing.Size(496, 102);
			this.Controls.Add(this.buttonLogin);
			this.Controls.Add(this.textBoxPassword);
			this.Controls.Add(this.textBoxUserID);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.buttonQuit);
			this.Font = new System.Drawing.Font("ＭＳ ゴシック", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(128)));
			this.Name = "FormLogin";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Zebra5 Login";
			this.ResumeLayout(false);

		}
		#endregion
		//----------------------------------------------------------------------------------------
		//
		// ログイン認証
		//
		//----------------------------------------------------------------------------------------
		private bool CheckLogin()
		{
			// The password is compared as its MD5 hex string, so user_main must hold passwords
			// hashed the same way; only a count of exactly 1 succeeds, so both no row and
			// duplicate rows fail.
			string sql = "select count(*) from user_main where user_id = :user_id and passwd = :passwd";
			NpgsqlCommand com = new NpgsqlCommand(sql, FormMain.GlobalCon);
			com.Parameters.Add(new NpgsqlParameter("user_id",DbType.String));
			com.Parameters.Add(new NpgsqlParameter("passwd",DbType.String));
			// The ID is first cut by Sanitize, so typing "abc def" looks up "abc".
			com.Parameters["user_id"].Value = ClassUtils.Sanitize(textBoxUserID.Text);
			com.Parameters["passwd"].Value = FormsAuthentication.HashPasswordForStoringInConfigFile(textBoxPassword.Text,"md5");
			int count = Convert.ToInt32(com.ExecuteScalar().ToString());
			if (count == 1)
			{
				return true;
			}
			return false;
		}

		public string User_id
		{
			get
			{
				// Returns the raw box text, not the sanitized value that the queries used.
				return textBoxUserID.Text;
			}
		}
		private bool DupLogin()
		{
			string sql = "select count(*) from curr_user where user_id = :user_id";
			NpgsqlCommand com = new NpgsqlCommand(sql, FormMain.GlobalCon);
			com.Parameters.Add(new NpgsqlParameter("user_id",DbType.String));
			com.Parameters["user_id"].Value = ClassUtils.Sanitize(textBoxUserID.Text);
			int count = Convert.ToInt32(com.ExecuteScalar().ToString());
			if (count > 0)
			{
				return true;
			}
			return false;
		}
		//----------------------------------------------------------------------------------------
		//
		// ログインボタンのメソッド
		//
		//----------------------------------------------------------------------------------------
		private void buttonLogin_Click(object sender, System.EventArgs e)
		{
			if (this.CheckLogin() == true)
			{
				if (this.DupLogin() == false)
				{
					// The log insert runs before DialogResult is set, so if the insert throws, the
					// dialog stays open without an OK result.
					ClassLog.Write(FormMain.GlobalCon, this.textBoxUserID.Text, Dns.GetHostName(), "ログイン");
					this.DialogResult = DialogResult.OK;
				}
				else
				{
					MessageBox.Show("ログイン失敗", "", MessageBoxButtons.OK, MessageBoxIcon.Stop);			
					ClassLog.Write(FormMain.GlobalCon, this.textBoxUserID.Text, Dns.GetHostName(), "ログイン失敗、二重ログイン");
				}
				
			}
			else
			{
				MessageBox.Show("ログイン失敗", "", MessageBoxButtons.OK, MessageBoxIcon.Stop);			
				ClassLog.Write(FormMain.GlobalCon, this.textBoxUserID.Text, Dns.GetHostName(), "ログイン失敗、該当なし");
			}
		}

		private void textBoxUserID_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Return)
			{
				this.textBoxPassword.Focus();
			}
		}

		private void textBoxPassword_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Return)
			{
				// Calls the click handler directly; the null sender and arguments are never read
				// there.
				this.buttonLogin_Click(null, null);
			}
		}

		/// <summary>
		/// Both text boxes share this Enter handler, which is why sender is cast to TextBox;
		/// selecting all lets the user overwrite the old entry.
		/// </summary>
		private void textBoxUserID_Enter(object sender, System.EventArgs e)
		{
			((TextBox)sender).SelectAll();
		}
	}
}
