/*
 * Restores a backup into the zebra5 database. The user picks a backup file and enters
 * administrator credentials. The start handler then releases the app's shared connection, drops
 * and recreates the database as administrator, and runs pg_restore through cmd.exe. StartRestore
 * finds pg_restore from the settings returned by ClassUtils.GetIniFile, asking for an install
 * folder when no path is stored, and DoRestore builds and runs the command. FormMain.DbConnect
 * reopens the main connection on both the admin-failure return and the normal end, and a log entry
 * is written only when the restore reports success.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using Npgsql;
using System.Diagnostics;
using FenroZa.com.Zebra5.Utils;

namespace FenroZa.com.Zebra5
{
    /// <summary>
    /// データベースの再登録
    /// </summary>
    public class FormRestore : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button buttonOpenDialog;
        private System.Windows.Forms.TextBox textBoxDBAdminUID;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox textBoxDBAdminPW;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox textBoxDBAdminDB;
        private System.Windows.Forms.Button buttonStart;
        private System.Windows.Forms.Button buttonClose;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.TextBox textBoxFile;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
		/// <summary>
		/// Settings table loaded by StartRestore and read by DoRestore, so DoRestore must only run
		/// after StartRestore has filled it.
		/// </summary>
		private Hashtable hash_ini;
		/// <summary>
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.Container components = null;

        /// <summary>
        /// Written only through User_id and used as the user for the log entry after a successful
        /// restore.
        /// </summary>
        private string FUser_id = "";

        /// <summary>
        /// FormRestore の新しいインスタンスを初期化します
        /// </summary>
		public FormRestore()
		{
			//
			// Windows フォーム デザイナ サポートに必要です。
			//
			InitializeComponent();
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
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
            this.label1 = new System.Windows.Forms.Label();
            this.textBoxFile = new System.Windows.Forms.TextBox();
            this.buttonOpenDialog = new System.Windows.Forms.Button();
            this.textBoxDBAdminUID = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.textBoxDBAdminPW = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.textBoxDBAdminDB = new System.Windows.Forms.TextBox();
            this.buttonStart = new System.Windows.Forms.Button();
            this.buttonClose = new System.Windows.Forms.Button();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(56, 64);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(368, 19);
            this.label1.TabIndex = 0;
            this.label1.Text = "バックアップしたファイルを指定してください。";
            // 
            // textBoxFile
            // 
            this.textBoxFile.Location = new System.Drawing.Point(48, 88);
            this.textBoxFile.Name = "textBoxFile";
            this.textBoxFile.Size = new System.Drawing.Size(496, 23);
            this.textBoxFile.TabIndex = 1;
            this.textBoxFile.Text = "";
            // 
            // buttonOpenDialog
            // 
            this.buttonOpenDialog.Location = new System.Drawing.Point(552, 88);
            this.buttonOpenDialog.Name = "buttonOpenDialog";
            this.buttonOpenDialog.Size = new System.Drawing.Size(40, 23);
            this.buttonOpenDialog.TabIndex = 2;
            this.buttonOpenDialog.Text = "...";
            this.buttonOpenDialog.Click += new System.EventHandler(this.buttonOpenDialog_Click);
            // 
            // textBoxDBAdminUID
            // 
            this.textBoxDBAdminUID.Location = new System.Drawing.Point(406, 158);
            this.textBoxDBAdminUID.Name = "textBoxDBAdminUID";
            this.textBoxDBAdminUID.TabIndex = 8;
            this.textBoxDBAdminUID.Tag = "1";
            this.textBoxDBAdminUID.Text = "";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(126, 160);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(253, 19);
            this.label3.TabIndex = 13;
            this.label3.Tag = "1";
            this.label3.Text = "データベース管理者のユーザＩＤ";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(126, 200);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(253, 19);
            this.label4.TabIndex = 12;
            this.label4.Tag = "1";
            this.label4.Text = "データベース管理者のパスワード";
            // 
            // textBoxDBAdminPW
            // 
            this.textBoxDBAdminPW.Location = new System.Drawing.Point(406, 198);
            this.textBoxDBAdminPW.Name = "textBoxDBAdminPW";
            this.textBoxDBAdminPW.PasswordChar = '*';
            this.textBoxDBAdminPW.TabIndex = 9;
            this.textBoxDBAdminPW.Tag = "1";
            this.textBoxDBAdminPW.Text = "";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(126, 240);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(269, 19);
            this.label6.TabIndex = 11;
            this.label6.Tag = "1";
            this.label6.Text = "データベース管理者のデータベース";
            // 
            // textBoxDBAdminDB
            // 
            this.textBoxDBAdminDB.Location = new System.Drawing.Point(406, 238);
            this.textBoxDBAdminDB.Name = "textBoxDBAdminDB";
            this.textBoxDBAdminDB.TabIndex = 10;
            this.textBoxDBAdminDB.Tag = "1";
            this.textBoxDBAdminDB.Text = "";
            // 
            // buttonStart
            // 
            this.buttonStart.Location = new System.Drawing.Point(228, 304);
            this.buttonStart.Name = "buttonStart";
            this.buttonStart.Size = new System.Drawing.Size(176, 40);
            this.buttonStart.TabIndex = 14;
            this.buttonStart.Text = "リストア、開始";
            this.buttonStart.Click += new System.EventHandler(this.buttonStart_Click);
            // 
            // buttonClose
            // 
            this.buttonClose.Location = new System.Drawing.Point(544, 400);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new System.Drawing.Size(75, 32);
            this.buttonClose.TabIndex = 15;
            this.buttonClose.Text = "閉じる";
            this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
            // 
            // FormRestore
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(8, 16);
            this.ClientSize = new System.Drawing.Size(632, 446);
            this.Controls.Add(this.buttonClose);
            this.Controls.Add(this.buttonStart);
            this.Controls.Add(this.textBoxDBAdminUID);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.textBoxDBAdminPW);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.textBoxDBAdminDB);
            this.Controls.Add(this.buttonOpenDialog);
            this.Controls.Add(this.textBoxFile);
            this.Controls.Add(this.label1);
            this.Font = new System.Drawing.Font("ＭＳ ゴシック", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(128)));
            this.Name = "FormRestore";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "リストア";
            this.ResumeLayout(false);

        }
		#endregion

        #region プロパティ
        /// <summary>
        /// 利用者番号を表します
        /// </summary>
        public string User_id
        {
            set
            {
                FUser_id = value;
            }
        }

        #endregion

        /// <summary>
        /// 閉じるボタンクリックイベント
        /// </summary>
        /// <param name="sender">イベント発生元オブジェクトを表します</param>
        /// <param name="e">イベントのデータを格納しています</param>
        private void buttonClose_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// 開くボタンクリックイベント
        /// </summary>
        /// <param name="sender">イベント発生元オブジェクトを表します</param>
        /// <param name="e">イベントのデータを格納しています</param>
        private void buttonOpenDialog_Click(object sender, System.EventArgs e)
        {
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                textBoxFile.Text = openFileDialog1.FileName;
            }
        }

        /// <summary>
        /// 開始ボタンクリックイベント
        /// </summary>
        /// <param name="sender">イベント発生元オブジェクトを表します</param>
        /// <param name="e">イベントのデータを格納しています</param>
        private void buttonStart_Click(object sender, System.EventArgs e)
        {
            if(File.Exists(textBoxFile.Text) == false)
            {
                MessageBox.Show("バックアップファイルが見つかりませんでした。");
                return;
            }
            // Local table, separate from the hash_ini field, used only to build the two connection
            // strings here.
            Hashtable hash_ini = ClassUtils.GetIniFile();

            // データベースへのコネクションを解放
            FormMain.DisConnect();

            // データベースを再度作成
            GC.Collect();

            // With pooling off, Close really ends the server session. No pooled connection is left
            // attached to the database that is about to be dropped.
            string constr = "Pooling=False;Port=5432;Server=" + hash_ini["DatabaseAddress"].ToString() +";";

            // DBAのユーザＩＤ 
            if (textBoxDBAdminUID.Text != "")
            {
                constr += "User Id=" + textBoxDBAdminUID.Text + ";";
            }

            // DBAのパスワード
            if (textBoxDBAdminPW.Text != "")
            {
                constr += "Password=" + textBoxDBAdminPW.Text + ";";
            }

            // DBAの初期データベース 
            if (textBoxDBAdminDB.Text != "")
            {
                constr +="Database=" + textBoxDBAdminDB.Text + ";";
            }

            // Blank credential boxes are simply left out of the string, so the connection falls
            // back to whatever the provider uses by default.
            NpgsqlConnection con = new NpgsqlConnection(constr);
            NpgsqlCommand com;
            try
            {
                con.Open();
                // The drop runs before the create; if it throws, for example because the database
                // does not exist, the create is skipped and the catch below returns.
                com = new NpgsqlCommand("drop database zebra5", con);
                com.ExecuteNonQuery();
                com = new NpgsqlCommand("create database zebra5 owner zebra5", con);
                com.ExecuteNonQuery();
            }
            catch (NpgsqlException ee)
            {
                MessageBox.Show(ee.Message + "管理者でのコマンドに失敗しました");
                // Reconnects the main connection before returning, because it was released above
                // and the rest of the app depends on it.
                FormMain.DbConnect();
                return;
            }
            finally
            {
                con.Close();
            }

            bool done = false;
            // Opens as the zebra5 user to check that the recreated database accepts connections.
            // StartRestore does not use this connection, and any exception from either call is
            // caught below, leaving done false.
            NpgsqlConnection new_con = new NpgsqlConnection("Server=" + hash_ini["DatabaseAddress"].ToString() + ";Port=5432;User Id=zebra5;Database=zebra5;Encoding=UTF8;Password=zebra01234;Pooling=False");
            try
            {
                new_con.Open();
                done = this.StartRestore(textBoxFile.Text);
            }
            catch
            {
                MessageBox.Show("再オープン失敗");
            }
            finally
            {
                new_con.Close();
            }

            // Always reconnects, whether or not the restore succeeded, and logs only when
            // DoRestore returned true.
            FormMain.DbConnect();
            if (done)
                ClassLog.Write(FormMain.GlobalCon, this.FUser_id, System.Net.Dns.GetHostName() , "リストア");
        }


        /// <summary>
        /// リストアを開始する
        /// </summary>
        /// <param name="in_file">リストアファイル</param>
        private bool StartRestore(string in_file)
        {
			hash_ini = ClassUtils.GetIniFile();

			// pg_restore へのパスを指定
			try
			{
				// A missing key makes the Hashtable indexer return null, so ToString throws. The
				// catch then asks for the install folder instead.
				hash_ini["pg_restore_path"].ToString();
			}
			catch
			{
				folderBrowserDialog1.Description = "PostgreSQL Windows 版もしくは pgAdminIII をインストールしたフォルダ";
				if(folderBrowserDialog1.ShowDialog() == DialogResult.OK)
				{
					// The search result is stored as the path. The existence check below rejects
					// it if no file was found there.
					hash_ini["pg_restore_path"] = ClassUtils.SearchDirectorySub(folderBrowserDialog1.SelectedPath, "pg_restore.exe");
				}
				else
				{
					return false;
				}
			}
            // Runs on both paths, so a newly chosen folder is saved for the next restore.
            ClassUtils.SetIniFile(hash_ini); // 指定したフォルダを保存

            if(File.Exists(hash_ini["pg_restore_path"].ToString())==false)
            {
                MessageBox.Show("バックアップツールが見つかりません。");
                return false;

            }
            
            Cursor cr = this.Cursor;
			try
			{
				return this.DoRestore(in_file);
			}
			finally
			{
				this.Cursor = cr;
			}
        }



        /// <summary>
        /// リストアを実行する
        /// </summary>
        /// <param name="in_file">リストアファイル</param>
        private bool DoRestore(string in_file)
        {
            // Both paths go through ClassUtils.Long2Short. -W makes pg_restore prompt for a
            // password, which DoRestore supplies as the next line of standard input.
            string command = "cmd.exe /C " + ClassUtils.Long2Short(hash_ini["pg_restore_path"].ToString()) + " -i -h \"" + hash_ini["DatabaseAddress"].ToString() + "\" -U zebra5 -d zebra5 \"" + ClassUtils.Long2Short(in_file) + "\" -W ";

            Process pro = new Process();
            pro.StartInfo.FileName = "cmd.exe";
            pro.StartInfo.RedirectStandardInput =true;
            pro.StartInfo.RedirectStandardOutput =true;
            pro.StartInfo.UseShellExecute =false;
            try
            {
                pro.Start();
                // The command goes in as the first line and the password as the second. Closing
                // stdin afterwards lets cmd.exe reach end of input and exit, so WaitForExit can
                // return.
                pro.StandardInput.WriteLine(command);
                pro.StandardInput.WriteLine("zebra01234");
                pro.StandardInput.Close();
                // Blocks the UI thread until the whole restore finishes.
                pro.WaitForExit();
                // A nonzero exit code from the cmd.exe process counts as failure.
                if (pro.ExitCode != 0)
                {
                    MessageBox.Show("リストアに失敗しました");
                    return false;
                }
                MessageBox.Show("リストアしました");
                return true;
            }
            catch
            {
                // Also catches any other exception raised after Start, not only a failed launch.
                MessageBox.Show("pg_restore の起動に失敗しました");
                return false;
            }
        }
    }
}
