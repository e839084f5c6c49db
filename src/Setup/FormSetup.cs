/*
 * Collects database connection details and a first administrator account in a Windows Forms
 * dialog, then builds the application's PostgreSQL database through Npgsql. The OK handler
 * validates input and writes settings through ClassUtils.SetIniFile. Unless the
 * existing-installation box is ticked, it connects as the database administrator to create a fixed
 * role and database. It then reconnects as that role to run create_tables.sql, add the
 * administrator, run insert_data.sql and generate tables from info_table and info_field. Progress
 * goes to a read-only log box, repainted after each step because all work runs on the UI thread.
 * The Load handler can prefill and lock fields and, depending on the contents of insert_data.sql,
 * start the whole setup at once.
 */
using System;
using System.Collections;
using System.Data;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Drawing;
using Npgsql;
using System.Management;
using System.Text.RegularExpressions;
using FenroZa.com.Zebra5.Utils;

namespace FenroZa.com.Zebra5.Setup
{
    /// <summary>
    /// The dialog ends with OK only when setup finishes or an existing installation is declared;
    /// the cancel button closes it through its DialogResult.
    /// </summary>
    public class FormSetup : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.CheckBox checkBoxAlreadyUse;
        private System.Windows.Forms.TextBox textBoxLog;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Button button3;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
        private System.Windows.Forms.TextBox textBoxPg_dump_path;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.TextBox textBoxZebraAdminUID;
        private System.Windows.Forms.TextBox textBoxZebraAdminPW;
        private System.Windows.Forms.TextBox textBoxZebraAdminPW2;
        private System.Windows.Forms.TextBox textBoxDBAdminUID;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox textBoxDBAddr;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox textBoxDBAdminPW;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox textBoxDBAdminDB;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.TextBox textBoxShimei;
        private System.Windows.Forms.TextBox textBoxBikou;

        private System.ComponentModel.Container components = null;

        public FormSetup()
        {
            //
            // Windows フォーム デザイナ サポートに必要です。
            //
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
        /// Besides layout, this sets the Tag values that InputFieldEnable reads: "1" marks a
        /// control that follows the checkbox. The IP address box has "0", and untagged controls
        /// read as 0, so both stay enabled.
        /// </summary>
        private void InitializeComponent()
        {
            this.button1 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.textBoxDBAdminUID = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.textBoxDBAddr = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.textBoxDBAdminPW = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.textBoxDBAdminDB = new System.Windows.Forms.TextBox();
            this.panel2 = new System.Windows.Forms.Panel();
            this.label7 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.textBoxZebraAdminUID = new System.Windows.Forms.TextBox();
            this.textBoxZebraAdminPW = new System.Windows.Forms.TextBox();
            this.textBoxZebraAdminPW2 = new System.Windows.Forms.TextBox();
            this.label12 = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.textBoxShimei = new System.Windows.Forms.TextBox();
            this.textBoxBikou = new System.Windows.Forms.TextBox();
            this.checkBoxAlreadyUse = new System.Windows.Forms.CheckBox();
            this.textBoxLog = new System.Windows.Forms.TextBox();
            this.label10 = new System.Windows.Forms.Label();
            this.textBoxPg_dump_path = new System.Windows.Forms.TextBox();
            this.button3 = new System.Windows.Forms.Button();
            this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
            this.label11 = new System.Windows.Forms.Label();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(384, 576);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(75, 32);
            this.button1.TabIndex = 5;
            this.button1.Text = "ＯＫ";
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // button2
            // 
            this.button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button2.Location = new System.Drawing.Point(472, 576);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(96, 32);
            this.button2.TabIndex = 6;
            this.button2.Text = "キャンセル";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Font = new System.Drawing.Font("ＭＳ ゴシック", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
            this.label4.Location = new System.Drawing.Point(121, 16);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(359, 22);
            this.label4.TabIndex = 10;
            this.label4.Text = "Zebra5用のデータベースを構築します。";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(174, 48);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(253, 19);
            this.label5.TabIndex = 10;
            this.label5.Text = "以下の項目を入力してください。";
            // 
            // panel1
            // 
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.textBoxDBAdminUID);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.textBoxDBAddr);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.label3);
            this.panel1.Controls.Add(this.textBoxDBAdminPW);
            this.panel1.Controls.Add(this.label6);
            this.panel1.Controls.Add(this.textBoxDBAdminDB);
            this.panel1.Location = new System.Drawing.Point(16, 120);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(552, 152);
            this.panel1.TabIndex = 1;
            // 
            // textBoxDBAdminUID
            // 
            this.textBoxDBAdminUID.ImeMode = System.Windows.Forms.ImeMode.Alpha;
            this.textBoxDBAdminUID.Location = new System.Drawing.Point(304, 46);
            this.textBoxDBAdminUID.Name = "textBoxDBAdminUID";
            this.textBoxDBAdminUID.TabIndex = 1;
            this.textBoxDBAdminUID.Tag = "1";
            this.textBoxDBAdminUID.Text = "";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(24, 48);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(253, 19);
            this.label2.TabIndex = 15;
            this.label2.Tag = "1";
            this.label2.Text = "データベース管理者のユーザＩＤ";
            // 
            // textBoxDBAddr
            // 
            this.textBoxDBAddr.ImeMode = System.Windows.Forms.ImeMode.Alpha;
            this.textBoxDBAddr.Location = new System.Drawing.Point(400, 14);
            this.textBoxDBAddr.Name = "textBoxDBAddr";
            this.textBoxDBAddr.Size = new System.Drawing.Size(136, 23);
            this.textBoxDBAddr.TabIndex = 0;
            this.textBoxDBAddr.Tag = "0";
            this.textBoxDBAddr.Text = "";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(24, 16);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(368, 19);
            this.label1.TabIndex = 12;
            this.label1.Tag = "0";
            this.label1.Text = "データベースがあるコンピュータのＩＰアドレス";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(24, 80);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(253, 19);
            this.label3.TabIndex = 14;
            this.label3.Tag = "1";
            this.label3.Text = "データベース管理者のパスワード";
            // 
            // textBoxDBAdminPW
            // 
            this.textBoxDBAdminPW.ImeMode = System.Windows.Forms.ImeMode.Alpha;
            this.textBoxDBAdminPW.Location = new System.Drawing.Point(304, 78);
            this.textBoxDBAdminPW.Name = "textBoxDBAdminPW";
            this.textBoxDBAdminPW.PasswordChar = '*';
            this.textBoxDBAdminPW.TabIndex = 2;
            this.textBoxDBAdminPW.Tag = "1";
            this.textBoxDBAdminPW.Text = "";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(24, 112);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(269, 19);
            this.label6.TabIndex = 13;
            this.label6.Tag = "1";
            this.label6.Text = "データベース管理者のデータベース";
            // 
            // textBoxDBAdminDB
            // 
            this.textBoxDBAdminDB.ImeMode = System.Windows.Forms.ImeMode.Alpha;
            this.textBoxDBAdminDB.Location = new System.Drawing.Point(304, 110);
            this.textBoxDBAdminDB.Name = "textBoxDBAdminDB";
            this.textBoxDBAdminDB.TabIndex = 3;
            this.textBoxDBAdminDB.Tag = "1";
            this.textBoxDBAdminDB.Text = "";
            // 
            // panel2
            // 
            this.panel2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel2.Controls.Add(this.label7);
            this.panel2.Controls.Add(this.label8);
            this.panel2.Controls.Add(this.label9);
            this.panel2.Controls.Add(this.textBoxZebraAdminUID);
            this.panel2.Controls.Add(this.textBoxZebraAdminPW);
            this.panel2.Controls.Add(this.textBoxZebraAdminPW2);
            this.panel2.Controls.Add(this.label12);
            this.panel2.Controls.Add(this.label13);
            this.panel2.Controls.Add(this.textBoxShimei);
            this.panel2.Controls.Add(this.textBoxBikou);
            this.panel2.Location = new System.Drawing.Point(16, 288);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(552, 184);
            this.panel2.TabIndex = 2;
            this.panel2.Tag = "";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(24, 16);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(286, 19);
            this.label7.TabIndex = 10;
            this.label7.Tag = "1";
            this.label7.Text = "Zebra5の管理者となる人のユーザＩＤ";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(24, 48);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(286, 19);
            this.label8.TabIndex = 11;
            this.label8.Tag = "1";
            this.label8.Text = "Zebra5の管理者となる人のパスワード";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(24, 80);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(171, 19);
            this.label9.TabIndex = 12;
            this.label9.Tag = "1";
            this.label9.Text = "パスワードをもう一度";
            // 
            // textBoxZebraAdminUID
            // 
            this.textBoxZebraAdminUID.ImeMode = System.Windows.Forms.ImeMode.Alpha;
            this.textBoxZebraAdminUID.Location = new System.Drawing.Point(320, 14);
            this.textBoxZebraAdminUID.Name = "textBoxZebraAdminUID";
            this.textBoxZebraAdminUID.TabIndex = 0;
            this.textBoxZebraAdminUID.Tag = "1";
            this.textBoxZebraAdminUID.Text = "";
            // 
            // textBoxZebraAdminPW
            // 
            this.textBoxZebraAdminPW.Location = new System.Drawing.Point(320, 46);
            this.textBoxZebraAdminPW.Name = "textBoxZebraAdminPW";
            this.textBoxZebraAdminPW.PasswordChar = '*';
            this.textBoxZebraAdminPW.TabIndex = 1;
            this.textBoxZebraAdminPW.Tag = "1";
            this.textBoxZebraAdminPW.Text = "";
            // 
            // textBoxZebraAdminPW2
            // 
            this.textBoxZebraAdminPW2.Location = new System.Drawing.Point(320, 78);
            this.textBoxZebraAdminPW2.Name = "textBoxZebraAdminPW2";
            this.textBoxZebraAdminPW2.PasswordChar = '*';
            this.textBoxZebraAdminPW2.TabIndex = 2;
            this.textBoxZebraAdminPW2.Tag = "1";
            this.textBoxZebraAdminPW2.Text = "";
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(24, 112);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(237, 19);
            this.label12.TabIndex = 12;
            this.label12.Tag = "1";
            this.label12.Text = "Zebra5の管理者となる人の氏名";
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(24, 144);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(237, 19);
            this.label13.TabIndex = 12;
            this.label13.Tag = "1";
            this.label13.Text = "Zebra5の管理者となる人の備考";
            // 
            // textBoxShimei
            // 
            this.textBoxShimei.ImeMode = System.Windows.Forms.ImeMode.Hiragana;
            this.textBoxShimei.Location = new System.Drawing.Point(272, 110);
            this.textBoxShimei.Name = "textBoxShimei";
            this.textBoxShimei.Size = new System.Drawing.Size(264, 23);
            this.textBoxShimei.TabIndex = 3;
            this.textBoxShimei.Tag = "1";
            this.textBoxShimei.Text = "";
            // 
            // textBoxBikou
            // 
            this.textBoxBikou.ImeMode = System.Windows.Forms.ImeMode.Hiragana;
            this.textBoxBikou.Location = new System.Drawing.Point(272, 142);
            this.textBoxBikou.Name = "textBoxBikou";
            this.textBoxBikou.Size = new System.Drawing.Size(264, 23);
            this.textBoxBikou.TabIndex = 4;
            this.textBoxBikou.Tag = "1";
            this.textBoxBikou.Text = "";
            // 
            // checkBoxAlreadyUse
            // 
            this.checkBoxAlreadyUse.Location = new System.Drawing.Point(32, 88);
            this.checkBoxAlreadyUse.Name = "checkBoxAlreadyUse";
            this.checkBoxAlreadyUse.Size = new System.Drawing.Size(248, 24);
            this.checkBoxAlreadyUse.TabIndex = 0;
            this.checkBoxAlreadyUse.Text = "既に Zebra5 を使用している";
            this.checkBoxAlreadyUse.Click += new System.EventHandler(this.checkBox1_Click);
            // 
            // textBoxLog
            // 
            this.textBoxLog.Font = new System.Drawing.Font("ＭＳ ゴシック", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
            this.textBoxLog.Location = new System.Drawing.Point(24, 568);
            this.textBoxLog.Multiline = true;
            this.textBoxLog.Name = "textBoxLog";
            this.textBoxLog.ReadOnly = true;
            this.textBoxLog.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.textBoxLog.Size = new System.Drawing.Size(336, 48);
            this.textBoxLog.TabIndex = 14;
            this.textBoxLog.Text = "";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(16, 488);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(558, 19);
            this.label10.TabIndex = 6;
            this.label10.Tag = "1";
            this.label10.Text = "PostgreSQL Windows 版もしくは pgAdminIII をインストールしたフォルダ";
            // 
            // textBoxPg_dump_path
            // 
            this.textBoxPg_dump_path.ImeMode = System.Windows.Forms.ImeMode.Alpha;
            this.textBoxPg_dump_path.Location = new System.Drawing.Point(24, 512);
            this.textBoxPg_dump_path.Name = "textBoxPg_dump_path";
            this.textBoxPg_dump_path.Size = new System.Drawing.Size(488, 23);
            this.textBoxPg_dump_path.TabIndex = 3;
            this.textBoxPg_dump_path.Tag = "1";
            this.textBoxPg_dump_path.Text = "C:\\Program Files";
            // 
            // button3
            // 
            this.button3.Location = new System.Drawing.Point(528, 512);
            this.button3.Name = "button3";
            this.button3.Size = new System.Drawing.Size(40, 23);
            this.button3.TabIndex = 4;
            this.button3.Tag = "1";
            this.button3.Text = "...";
            this.button3.Click += new System.EventHandler(this.button3_Click);
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Font = new System.Drawing.Font("ＭＳ ゴシック", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
            this.label11.Location = new System.Drawing.Point(24, 540);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(400, 15);
            this.label11.TabIndex = 15;
            this.label11.Text = "（インストールしていない場合は、このままにしておいてください。）";
            // 
            // FormSetup
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(8, 16);
            this.ClientSize = new System.Drawing.Size(584, 630);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.label11);
            this.Controls.Add(this.textBoxPg_dump_path);
            this.Controls.Add(this.textBoxLog);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label10);
            this.Controls.Add(this.button3);
            this.Controls.Add(this.checkBoxAlreadyUse);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.button2);
            this.Font = new System.Drawing.Font("ＭＳ ゴシック", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
            this.Name = "FormSetup";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "初期設定";
            this.Load += new System.EventHandler(this.FormSetup_Load);
            this.panel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Read only by FormSetup_Load, so the setter must be called before the form is shown;
        /// there is no getter.
        /// </summary>
        private bool FWithPostgreSQL = false;
        public bool WithPostgreSQL
        {
            set { FWithPostgreSQL = value; }
        }

        /// <summary>
        /// Returns true when user_main already holds at least one row whose user_id equals the
        /// administrator ID after it passes through ClassUtils.Sanitize, so a rerun skips adding
        /// the administrator again.
        /// </summary>
        private bool dup(NpgsqlConnection con)
        {
            string sql = "select count(*) from user_main where user_id = :user_id";
            NpgsqlCommand selcmd = new NpgsqlCommand(sql, con);
            selcmd.Parameters.Add(new NpgsqlParameter("user_id", DbType.String));

            selcmd.Parameters["user_id"].Value = ClassUtils.Sanitize(textBoxZebraAdminUID.Text);
            int cnt = Convert.ToInt32(selcmd.ExecuteScalar());
            if (cnt > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Runs the whole create_tables.sql file as one command; a failure there is only logged, so
        /// a rerun against existing tables still reaches the administrator insert.
        /// </summary>
        private void CreateZebraDB(NpgsqlConnection con)
        {
            string create_sql = "";
            // The file name is relative to the current working directory; if the file is missing,
            // the exception leaves this method and lands in the caller's catch.
            using (StreamReader sr = new StreamReader("create_tables.sql"))
            {
                create_sql = sr.ReadToEnd();
                try
                {
                    textBoxLog.Text += "Create tables";

                    NpgsqlCommand insert = new NpgsqlCommand(create_sql, con);
                    insert.ExecuteNonQuery();
                    textBoxLog.Text += " success\r\n";
                }
                catch
                {
                    textBoxLog.Text += " fail\r\n";
                }
            }
            // 管理者（ユーザ）が重複していない場合のみ、登録を行います
            if (!dup(con))
            {
                // Exceptions from these inserts are not caught here; they reach button1_Click's
                // catch and leave the dialog open.
                create_sql = "insert into user_main " +
                    "( user_id, passwd, shimei, level, bikou, create_date ) " +
                    "values " +
                    "( :user_id, :passwd, :shimei, :level, :bikou, :create_date ) ";
                NpgsqlCommand insert = new NpgsqlCommand(create_sql, con);
                insert.Parameters.Add(new NpgsqlParameter("user_id", DbType.String));
                insert.Parameters.Add(new NpgsqlParameter("passwd", DbType.String));
                insert.Parameters.Add(new NpgsqlParameter("shimei", DbType.String));
                insert.Parameters.Add(new NpgsqlParameter("level", DbType.Int16));
                insert.Parameters.Add(new NpgsqlParameter("bikou", DbType.String));
                insert.Parameters.Add(new NpgsqlParameter("create_date", DbType.DateTime));

                insert.Parameters["user_id"].Value = ClassUtils.Sanitize(textBoxZebraAdminUID.Text);
                // The password is stored as the MD5 hex digest produced by FormsAuthentication,
                // never as the entered text; level is always 1.
                insert.Parameters["passwd"].Value = System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(textBoxZebraAdminPW.Text, "md5");
                insert.Parameters["shimei"].Value = ClassUtils.Sanitize(textBoxShimei.Text);
                insert.Parameters["level"].Value = 1;
                insert.Parameters["bikou"].Value = ClassUtils.Sanitize(textBoxBikou.Text);
                insert.Parameters["create_date"].Value = DateTime.Now;
                insert.ExecuteNonQuery();

                // Adds a kijyunbi row for the same user, stamped by the server's now(); it runs
                // only after the user_main insert above has succeeded.
                create_sql = "insert into kijyunbi (user_id, kijyunbi) values ( :user_id, now() )";
                insert = new NpgsqlCommand(create_sql, con);
                insert.Parameters.Add(new NpgsqlParameter("user_id", DbType.String));
                insert.Parameters["user_id"].Value = ClassUtils.Sanitize(textBoxZebraAdminUID.Text);
                insert.ExecuteNonQuery();
            }
            // Repaints so the appended log lines appear while the UI thread is still busy.
            Refresh();
        }

        /// <summary>
        /// Same pattern as CreateZebraDB, using insert_data.sql: the script runs as one command,
        /// and errors are logged rather than rethrown.
        /// </summary>
        private void InsertZebraData(NpgsqlConnection con)
        {
            string insert_sql = "";
            using (StreamReader sr = new StreamReader("insert_data.sql"))
            {
                insert_sql = sr.ReadToEnd();
                try
                {
                    textBoxLog.Text += "Insert datas";

                    NpgsqlCommand insert = new NpgsqlCommand(insert_sql, con);
                    insert.ExecuteNonQuery();
                    textBoxLog.Text += " success\r\n";
                }
                catch
                {
                    textBoxLog.Text += " fail\r\n";
                }
            }
            Refresh();
        }

        /// <summary>
        /// Stops at the first rule that fails, shows a message box and returns false.
        /// </summary>
        private bool CheckInput()
        {
            Regex reg;

            reg = new Regex("^[0-9]{1,3}\\.[0-9]{1,3}\\.[0-9]{1,3}\\.[0-9]{1,3}$");
            if (!reg.IsMatch(textBoxDBAddr.Text))
            {
                MessageBox.Show("IPアドレスは 192.168.1.1 のように設定してください。");
                return false;
            }

            // With the box ticked only the address is needed, because button1_Click then writes
            // just the address and closes.
            if (!checkBoxAlreadyUse.Checked)
            {
                // Requires six or more ASCII letters or digits: "abc123" passes, while "abc12"
                // (five characters) and "abc_123" (underscore) fail.
                reg = new Regex("^[a-zA-Z0-9]{6,}$");
                if (!reg.IsMatch(textBoxZebraAdminUID.Text))
                {
                    MessageBox.Show("Zebra の管理者のユーザＩＤは英数字で６文字以上です。");
                    return false;
                }
                if (!reg.IsMatch(textBoxZebraAdminPW.Text))
                {
                    MessageBox.Show("Zebra の管理者のパスワードは英数字で６文字以上です。");
                    return false;
                }
                // The confirmation must match exactly, including case.
                if (textBoxZebraAdminPW.Text != textBoxZebraAdminPW2.Text)
                {
                    MessageBox.Show("Zebra の管理者パスワードが一致しません");
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Order matters here: the settings file is written first, then the administrator
        /// connection runs, then the connection as the new role.
        /// </summary>
        private void button1_Click(object sender, System.EventArgs e)
        {
            textBoxLog.Clear();
            if (! CheckInput())
            {
                return;
            }

            Hashtable ht = new Hashtable();
            ht.Add("DatabaseAddress", textBoxDBAddr.Text);
            // The address is saved before the mode check, so an existing installation also records
            // it.
            ClassUtils.SetIniFile(ht);

            if (checkBoxAlreadyUse.Checked)
            {
                // 初期設定は終了
                DialogResult = DialogResult.OK;
                return;
            }

            // 既定の "C:\Program Files" がないマシンでは、pg_dump はバックアップのときに探す
            if (Directory.Exists(textBoxPg_dump_path.Text))
                ht.Add("pg_dump_path", ClassUtils.SearchDirectorySub(textBoxPg_dump_path.Text, "pg_dump.exe"));
            // The second write repeats DatabaseAddress and adds pg_dump_path only when the folder
            // exists; otherwise that key is left out.
            ClassUtils.SetIniFile(ht);

            string db_addr = "Pooling=False;Port=5432;";

            if (textBoxDBAddr.Text != "") { db_addr += "Server=" + textBoxDBAddr.Text + ";"; }
            if (textBoxDBAdminUID.Text != "") { db_addr += "User Id=" + textBoxDBAdminUID.Text + ";"; }
            if (textBoxDBAdminPW.Text != "") { db_addr += "Password=" + textBoxDBAdminPW.Text + ";"; }
            if (textBoxDBAdminDB.Text != "") { db_addr += "Database=" + textBoxDBAdminDB.Text + ";"; }

            NpgsqlConnection con = new NpgsqlConnection(db_addr);
            // Role and database creation share one try. If creating the role fails, for example
            // because it already exists, the database step is skipped too, " fail" is logged, and
            // setup still continues with the reconnect below.
            try
            {
                // 管理者のＰｏｓｔｇｒｅＳＱＬ接続を行います
                textBoxLog.Text += "Administrator open";
                this.Refresh();
                con.Open();
                textBoxLog.Text += " success\r\n";
                this.Refresh();

                // ユーザーの作成を行います
                textBoxLog.Text += "Create user zebra5";
                this.Refresh();
                // The role name and password here must stay identical to those in the second
                // connection string below, or the reconnect fails.
                NpgsqlCommand insert = new NpgsqlCommand("create user zebra5 createdb password 'zebra01234'", con);
                insert.ExecuteNonQuery();
                textBoxLog.Text += " success\r\n";
                this.Refresh();

                // データベースの作成を行います
                // encoding は同じものを指定しなければなりません
                textBoxLog.Text += "Create database zebra5";
                this.Refresh();
                // Reuses the command object on the same administrator connection; only its text
                // changes.
                insert.CommandText = "create database zebra5 owner zebra5 encoding 'EUC_JP'";
                insert.ExecuteNonQuery();
                textBoxLog.Text += " success\r\n";
                this.Refresh();
            }
            catch
            {
                textBoxLog.Text += " fail\r\n";
                this.Refresh();
            }
            finally
            {
                con.Close();
            }

            // zebra5ユーザで新たに接続します
            db_addr = "Pooling=False;Port=5432;Server=" + textBoxDBAddr.Text +";User Id=zebra5;Password=zebra01234;Encoding=UTF8;";
            // Every later step uses this connection as the new role. DialogResult becomes OK,
            // which closes the dialog, only if all three steps finish without an exception.
            try
            {
                // データベースのzebra用ユーザによる再接続を行います
                con.ConnectionString = db_addr;
                // create_zebra_tables reads info_table and info_field, so it must run after both
                // scripts.
                con.Open();

                // zebra5データベースの中にtableを作成します
                CreateZebraDB(con);

                // zebra5データベースに初期データを登録します
                InsertZebraData(con);

                // Zebra の基本テーブルを作成します
                create_zebra_tables(con);

                // 初期データの登録が終了したのでＯＫボタンクリックイベントを抜けます
                textBoxLog.Text += "Create Zebra5 System Success\r\n";
                this.Refresh();
                DialogResult = DialogResult.OK;
            }
            catch
            {
                textBoxLog.Text += "Zebra5 database open fail\r\n";
                this.Refresh();
            }
            finally
            {
                con.Close();
            }
            // Releases the one connection object that served both connection strings.
            con.Dispose();

        }

        /// <summary>
        /// Walks the top-level controls and one level into panels. Inside panels only TextBoxes are
        /// switched, and the checkbox is never touched because it matches none of the tested types.
        /// Convert.ToInt32 reads a null Tag as 0. For example, ticking the box disables the
        /// administrator user, password and database boxes and the account panel's text boxes, but
        /// leaves the IP address box (Tag "0") enabled.
        /// </summary>
        private void InputFieldEnable(bool ff)
        {
            for (int i = 0; i < this.Controls.Count; i++)
            {
                if (this.Controls[i] is Label)
                {
                    // タグが１の時だけ変更する
                    if (Convert.ToInt32(this.Controls[i].Tag) == 1)
                    {
                        this.Controls[i].Enabled = ff;
                    }
                }
                else if (this.Controls[i] is TextBox)
                {
                    // タグが１の時だけ変更する
                    if (Convert.ToInt32(this.Controls[i].Tag) == 1)
                    {
                        this.Controls[i].Enabled = ff;
                    }
                }
                else if (this.Controls[i] is Button)
                {
                    // タグが１の時だけ変更する
                    if (Convert.ToInt32(this.Controls[i].Tag) == 1)
                    {
                        this.Controls[i].Enabled = ff;
                    }
                }
                else if (this.Controls[i] is Panel)
                {
                    for (int j = 0; j < this.Controls[i].Controls.Count; j++)
                    {
                        if (this.Controls[i].Controls[j] is TextBox)
                        {
                            if (Convert.ToInt32(this.Controls[i].Controls[j].Tag) == 1)
                            {
                                this.Controls[i].Controls[j].Enabled = ff;
                            }
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Click fires after Checked has changed, so the handler sees the new state.
        /// </summary>
        private void checkBox1_Click(object sender, System.EventArgs e)
        {
            CheckBox ck = sender as CheckBox;
            if (ck.Checked)
            {
                InputFieldEnable(false);
            }
            else
            {
                InputFieldEnable(true);
            }
        }

        /// <summary>
        /// Cancelling the folder dialog leaves the current path unchanged.
        /// </summary>
        private void button3_Click(object sender, System.EventArgs e)
        {
            if (folderBrowserDialog1.ShowDialog() == DialogResult.OK)
            {
                textBoxPg_dump_path.Text = folderBrowserDialog1.SelectedPath;
            }
        }

        /// <summary>
        /// Builds one CREATE TABLE per info_table row from its info_field rows in field_no order.
        /// For example, table "t1" with fields id int4 (key) and nm text yields "create table t1 (
        /// id int4, nm text, primary key (id))".
        /// </summary>
        private void create_zebra_tables(NpgsqlConnection con)
        {
            string key_fields = "";
            string insert_sql = "";

            // 登録対象テーブルのメインキーを取り出す
            // 最初にキー属性をカンマ区切りで全て取り出す
            string sql = "select table_no, name_e from info_table";
            NpgsqlCommand tableSel = new NpgsqlCommand(sql, con);
            // The outer rows come from an in-memory DataTableReader, which leaves the connection
            // free for the per-table reader and command below.
            DataTableReader drTable = ClassKojinData.ReadAll(tableSel);
            while (drTable.Read())
            {
                insert_sql = "create table " + drTable["name_e"] + " ( ";
                key_fields = "";
                // テーブル毎の列毎のループを行います

                sql = "select name_e, data_type, is_keyfield from info_field where table_no = " +
                    drTable["table_no"] + " order by field_no";
                NpgsqlCommand fieldSel = new NpgsqlCommand(sql, con);
                NpgsqlDataReader drField = fieldSel.ExecuteReader();
                while (drField.Read())
                {
                    insert_sql += drField["name_e"] + " " + drField["data_type"] + ", ";
                    if ((bool)drField["is_keyfield"])
                    {
                        // Keys are gathered with a leading comma, e.g. ",a,b", which Substring(1)
                        // below trims to "a,b".
                        key_fields += "," + drField["name_e"];
                    }
                }
                // The field reader must be closed before ExecuteNonQuery runs on the same
                // connection.
                drField.Close();
                // キー属性を付与します
                if (key_fields != "")
                {
                    insert_sql += "primary key (" + key_fields.Substring(1) + "))";
                }
                else
                {
                    insert_sql += ")";
                }
                // コマンドを実行します
                NpgsqlCommand cmd = new NpgsqlCommand(insert_sql, con);
                // A failure here propagates to button1_Click's catch; tables already created
                // remain, and the dialog stays open.
                cmd.ExecuteNonQuery();

            }
        }

        /// <summary>
        /// The local-server defaults are applied first, so the automatic run further down uses
        /// them.
        /// </summary>
        private void FormSetup_Load(object sender, System.EventArgs e)
        {
            if (FWithPostgreSQL == true)
            {
                checkBoxAlreadyUse.Enabled = false;
                label1.Enabled = false;
                label2.Enabled = false;
                label3.Enabled = false;
                label6.Enabled = false;

                // Administrator connection values are fixed to a local server and the postgres
                // account and database. The fields are then disabled so they cannot be edited.
                textBoxDBAddr.Text = "127.0.0.1";
                textBoxDBAdminUID.Text = "postgres";
                textBoxDBAdminPW.Text = "VerySecret";
                textBoxDBAdminDB.Text = "postgres";

                textBoxDBAddr.Enabled = false;
                textBoxDBAdminUID.Enabled = false;
                textBoxDBAdminPW.Enabled = false;
                textBoxDBAdminDB.Enabled = false;

                label10.Enabled = false;
                label11.Enabled = false;
                textBoxPg_dump_path.Enabled = false;
                button3.Enabled = false;

            }

            // 限定版用に設定します
            if (isGentei())
            {
                // Fills the account fields and runs the OK handler directly during Load; that
                // handler never reads its sender or arguments, so null is passed for both.
                textBoxZebraAdminUID.Text = "Zebra5User";
                textBoxZebraAdminPW.Text = "VerySecret";
                textBoxZebraAdminPW2.Text = "VerySecret";
                button1_Click(null, null);
            }

        }

        /// <summary>
        /// Returns false only when insert_data.sql contains "kfree1", otherwise true; a missing
        /// file throws here, during Load.
        /// </summary>
        private bool isGentei()
        {
            using (StreamReader sr = new StreamReader("insert_data.sql"))
            {
                string query = sr.ReadToEnd();
                if (query.IndexOf("kfree1") > -1)
                {
                    return false;
                }
                return true;
            }
        }

    }
}
