/*
 * Runs the program's entry point and main menu window, with every query here going through one
 * shared static PostgreSQL connection. Main opens that connection, refuses to start when a session
 * row already exists for this host, runs the login dialog unless IsGentei is true, and loads the
 * user id and level into static fields before running the form. On load the form records a session
 * row in curr_user, checks the remaining usage period, shows the base date and table names, and
 * prunes tabs and menus by user level. Closing deletes the session row. Most buttons and menu
 * items open one modal dialog, and backup runs pg_dump as a child process.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using System.Text;
using System.Net;
using Npgsql;
using System.IO;
using Microsoft.Win32;

using FenroZa.com.Zebra5.Utils;
using FenroZa.com.Zebra5.KankyouSettei;
using FenroZa.com.Zebra5.Kanrisya;
using FenroZa.com.Zebra5.EditData.KojinDataMente;


namespace FenroZa.com.Zebra5
{
	/// <summary>
	/// FormMain の概要の説明です。
	/// </summary>
	public class FormMain : System.Windows.Forms.Form
	{
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem menuItem3;
		private System.Windows.Forms.MenuItem menuItem4;
		private System.Windows.Forms.MenuItem menuItem5;
		private System.Windows.Forms.SaveFileDialog saveFileDialog1;
		private System.Windows.Forms.MenuItem menuItem6;
		private System.Windows.Forms.MenuItem menuItem7;
		private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Button buttonKojinDataMente;
		private System.Windows.Forms.Button buttonUserList;
		private System.Windows.Forms.TabPage TPKojinDataMente;
		private System.Windows.Forms.TabPage TPAdmin;
		private System.Windows.Forms.Button buttonInfoTableField;
		private System.Windows.Forms.Button buttonTableLevel;
		private System.Windows.Forms.Button button2;
		private System.Windows.Forms.Button buttonChangePW;
		private System.Windows.Forms.Button buttonHaizokuEdit;
		private System.Windows.Forms.TabPage TPDaily;
		private System.Windows.Forms.Button buttonChangeKijyunbi;
		private System.Windows.Forms.MenuItem menuItem8;
		private System.Windows.Forms.MenuItem menuItem9;
		private System.Windows.Forms.Button button3;
		private System.Windows.Forms.TabPage TPPrint;
		private System.Windows.Forms.Button button4;
		private System.Windows.Forms.Button buttonFreeDesign;
		private System.Windows.Forms.Button button5;
		private System.Windows.Forms.Button button6;
		private System.Windows.Forms.Button button7;
		private System.Windows.Forms.TabPage TPAnalyze;
		private System.Windows.Forms.Button button8;
		private System.Windows.Forms.Button button9;
		private System.Windows.Forms.Button button10;
		private System.Windows.Forms.Button button11;
		/// <summary>
		/// Opened by DbConnect and shared by every query in this class; Main closes it after the
		/// main form has closed.
		/// </summary>
		public static NpgsqlConnection GlobalCon;
		/// <summary>
		/// Created in MyInitializeComponent rather than by the designer; shows the base date read
		/// by GetKijyunbi.
		/// </summary>
		private FenroZa.com.Zebra5.UserControls.zTextBox zTextBox1;
		/// <summary>
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Starts empty and is filled only in menuItem6_Click, so makePasswdFile and DoBackup rely
		/// on that handler having loaded it first.
		/// </summary>
		private Hashtable hash_ini = new Hashtable();

		/// <summary>
		/// These static fields are filled before or during form load and read by other forms
		/// through the static properties below.
		/// </summary>
		private static string FKojinCdName = "";
		private static string FHaizokuName = "";
		private static string FUser_id = "";
		private static int FUser_level = 0;

		public FormMain()
		{
			//
			// Windows フォーム デザイナ サポートに必要です。
			//
			InitializeComponent();
			// Must run after InitializeComponent, because it adds its text box to panel1, which
			// the designer code creates.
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
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.menuItem3 = new System.Windows.Forms.MenuItem();
			this.menuItem4 = new System.Windows.Forms.MenuItem();
			this.menuItem5 = new System.Windows.Forms.MenuItem();
			this.menuItem6 = new System.Windows.Forms.MenuItem();
			this.menuItem7 = new System.Windows.Forms.MenuItem();
			this.menuItem8 = new System.Windows.Forms.MenuItem();
			this.menuItem9 = new System.Windows.Forms.MenuItem();
			this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
			this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
			this.panel1 = new System.Windows.Forms.Panel();
			this.label1 = new System.Windows.Forms.Label();
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.TPDaily = new System.Windows.Forms.TabPage();
			this.buttonChangeKijyunbi = new System.Windows.Forms.Button();
			this.button3 = new System.Windows.Forms.Button();
			this.TPPrint = new System.Windows.Forms.TabPage();
			this.buttonFreeDesign = new System.Windows.Forms.Button();
			this.button4 = new System.Windows.Forms.Button();
			this.button5 = new System.Windows.Forms.Button();
			this.TPAnalyze = new System.Windows.Forms.TabPage();
			this.button8 = new System.Windows.Forms.Button();
			this.button9 = new System.Windows.Forms.Button();
			this.button10 = new System.Windows.Forms.Button();
			this.TPKojinDataMente = new System.Windows.Forms.TabPage();
			this.buttonKojinDataMente = new System.Windows.Forms.Button();
			this.buttonChangePW = new System.Windows.Forms.Button();
			this.button6 = new System.Windows.Forms.Button();
			this.button7 = new System.Windows.Forms.Button();
			this.TPAdmin = new System.Windows.Forms.TabPage();
			this.button2 = new System.Windows.Forms.Button();
			this.buttonTableLevel = new System.Windows.Forms.Button();
			this.buttonUserList = new System.Windows.Forms.Button();
			this.button1 = new System.Windows.Forms.Button();
			this.buttonInfoTableField = new System.Windows.Forms.Button();
			this.buttonHaizokuEdit = new System.Windows.Forms.Button();
			this.button11 = new System.Windows.Forms.Button();
			this.panel1.SuspendLayout();
			this.tabControl1.SuspendLayout();
			this.TPDaily.SuspendLayout();
			this.TPPrint.SuspendLayout();
			this.TPAnalyze.SuspendLayout();
			this.TPKojinDataMente.SuspendLayout();
			this.TPAdmin.SuspendLayout();
			this.SuspendLayout();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menuItem1,
																					  this.menuItem3,
																					  this.menuItem8});
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 0;
			this.menuItem1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					   this.menuItem2});
			this.menuItem1.Text = "ファイル(&F)";
			// 
			// menuItem2
			// 
			this.menuItem2.Index = 0;
			this.menuItem2.Text = "終了(&X)";
			this.menuItem2.Click += new System.EventHandler(this.menuItem2_Click);
			// 
			// menuItem3
			// 
			this.menuItem3.Index = 1;
			this.menuItem3.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					   this.menuItem4,
																					   this.menuItem5,
																					   this.menuItem6,
																					   this.menuItem7});
			this.menuItem3.Text = "ツール(&T)";
			// 
			// menuItem4
			// 
			this.menuItem4.Index = 0;
			this.menuItem4.Text = "環境設定(&E)...";
			this.menuItem4.Click += new System.EventHandler(this.menuItem4_Click);
			// 
			// menuItem5
			// 
			this.menuItem5.Index = 1;
			this.menuItem5.Text = "利用者登録(&R)...";
			this.menuItem5.Click += new System.EventHandler(this.menuItem5_Click);
			// 
			// menuItem6
			// 
			this.menuItem6.Index = 2;
			this.menuItem6.Text = "バックアップ(&B)...";
			this.menuItem6.Click += new System.EventHandler(this.menuItem6_Click);
			// 
			// menuItem7
			// 
			this.menuItem7.Index = 3;
			this.menuItem7.Text = "リストア(&S)...";
			this.menuItem7.Click += new System.EventHandler(this.menuItem7_Click);
			// 
			// menuItem8
			// 
			this.menuItem8.Index = 2;
			this.menuItem8.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					   this.menuItem9});
			this.menuItem8.Text = "ヘルプ(&H)";
			// 
			// menuItem9
			// 
			this.menuItem9.Index = 0;
			this.menuItem9.Text = "バージョン情報(&A)";
			this.menuItem9.Click += new System.EventHandler(this.menuItem9_Click);
			// 
			// panel1
			// 
			this.panel1.BackColor = System.Drawing.SystemColors.Control;
			this.panel1.Controls.Add(this.label1);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(792, 40);
			this.panel1.TabIndex = 0;
			// 
			// label1
			// 
			this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right) 
				| System.Windows.Forms.AnchorStyles.Top)));
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(632, 12);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(55, 19);
			this.label1.TabIndex = 0;
			this.label1.Text = "基準日";
			// 
			// tabControl1
			// 
			this.tabControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.tabControl1.Controls.Add(this.TPDaily);
			this.tabControl1.Controls.Add(this.TPPrint);
			this.tabControl1.Controls.Add(this.TPAnalyze);
			this.tabControl1.Controls.Add(this.TPKojinDataMente);
			this.tabControl1.Controls.Add(this.TPAdmin);
			this.tabControl1.Font = new System.Drawing.Font("ＭＳ ゴシック", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.tabControl1.HotTrack = true;
			this.tabControl1.Location = new System.Drawing.Point(56, 72);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new System.Drawing.Size(680, 408);
			this.tabControl1.TabIndex = 2;
			// 
			// TPDaily
			// 
			this.TPDaily.Controls.Add(this.buttonChangeKijyunbi);
			this.TPDaily.Controls.Add(this.button3);
			this.TPDaily.Location = new System.Drawing.Point(4, 33);
			this.TPDaily.Name = "TPDaily";
			this.TPDaily.Size = new System.Drawing.Size(672, 371);
			this.TPDaily.TabIndex = 2;
			this.TPDaily.Text = "日常業務";
			// 
			// buttonChangeKijyunbi
			// 
			this.buttonChangeKijyunbi.Font = new System.Drawing.Font("ＭＳ ゴシック", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.buttonChangeKijyunbi.Location = new System.Drawing.Point(256, 112);
			this.buttonChangeKijyunbi.Name = "buttonChangeKijyunbi";
			this.buttonChangeKijyunbi.Size = new System.Drawing.Size(160, 40);
			this.buttonChangeKijyunbi.TabIndex = 0;
			this.buttonChangeKijyunbi.Text = "基準日の変更";
			this.buttonChangeKijyunbi.Click += new System.EventHandler(this.buttonChangeKijyunbi_Click);
			// 
			// button3
			// 
			this.button3.Font = new System.Drawing.Font("ＭＳ ゴシック", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.button3.Location = new System.Drawing.Point(256, 184);
			this.button3.Name = "button3";
			this.button3.Size = new System.Drawing.Size(160, 40);
			this.button3.TabIndex = 0;
			this.button3.Text = "個人の検索";
			this.button3.Click += new System.EventHandler(this.button3_Click);
			// 
			// TPPrint
			// 
			this.TPPrint.Controls.Add(this.buttonFreeDesign);
			this.TPPrint.Controls.Add(this.button4);
			this.TPPrint.Controls.Add(this.button5);
			this.TPPrint.Location = new System.Drawing.Point(4, 33);
			this.TPPrint.Name = "TPPrint";
			this.TPPrint.Size = new System.Drawing.Size(672, 371);
			this.TPPrint.TabIndex = 3;
			this.TPPrint.Text = "印刷";
			// 
			// buttonFreeDesign
			// 
			this.buttonFreeDesign.Font = new System.Drawing.Font("ＭＳ ゴシック", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.buttonFreeDesign.Location = new System.Drawing.Point(100, 120);
			this.buttonFreeDesign.Name = "buttonFreeDesign";
			this.buttonFreeDesign.Size = new System.Drawing.Size(192, 40);
			this.buttonFreeDesign.TabIndex = 1;
			this.buttonFreeDesign.Text = "帳票設計";
			this.buttonFreeDesign.Click += new System.EventHandler(this.buttonFreeDesign_Click);
			// 
			// button4
			// 
			this.button4.Font = new System.Drawing.Font("ＭＳ ゴシック", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.button4.Location = new System.Drawing.Point(216, 296);
			this.button4.Name = "button4";
			this.button4.Size = new System.Drawing.Size(192, 40);
			this.button4.TabIndex = 0;
			this.button4.Text = "一覧印刷";
			this.button4.Visible = false;
			this.button4.Click += new System.EventHandler(this.button4_Click);
			// 
			// button5
			// 
			this.button5.Font = new System.Drawing.Font("ＭＳ ゴシック", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.button5.Location = new System.Drawing.Point(380, 120);
			this.button5.Name = "button5";
			this.button5.Size = new System.Drawing.Size(192, 40);
			this.button5.TabIndex = 1;
			this.button5.Text = "帳票印刷";
			this.button5.Click += new System.EventHandler(this.button5_Click);
			// 
			// TPAnalyze
			// 
			this.TPAnalyze.Controls.Add(this.button8);
			this.TPAnalyze.Controls.Add(this.button9);
			this.TPAnalyze.Controls.Add(this.button10);
			this.TPAnalyze.Location = new System.Drawing.Point(4, 33);
			this.TPAnalyze.Name = "TPAnalyze";
			this.TPAnalyze.Size = new System.Drawing.Size(672, 371);
			this.TPAnalyze.TabIndex = 4;
			this.TPAnalyze.Text = "分析";
			// 
			// button8
			// 
			this.button8.Font = new System.Drawing.Font("ＭＳ ゴシック", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.button8.Location = new System.Drawing.Point(92, 120);
			this.button8.Name = "button8";
			this.button8.Size = new System.Drawing.Size(184, 32);
			this.button8.TabIndex = 0;
			this.button8.Text = "分布ピラミッド";
			this.button8.Click += new System.EventHandler(this.button8_Click);
			// 
			// button9
			// 
			this.button9.Font = new System.Drawing.Font("ＭＳ ゴシック", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.button9.Location = new System.Drawing.Point(396, 120);
			this.button9.Name = "button9";
			this.button9.Size = new System.Drawing.Size(184, 32);
			this.button9.TabIndex = 0;
			this.button9.Text = "人員配置表";
			this.button9.Click += new System.EventHandler(this.button9_Click);
			// 
			// button10
			// 
			this.button10.Font = new System.Drawing.Font("ＭＳ ゴシック", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.button10.Location = new System.Drawing.Point(92, 200);
			this.button10.Name = "button10";
			this.button10.Size = new System.Drawing.Size(184, 32);
			this.button10.TabIndex = 0;
			this.button10.Text = "配属別平均";
			this.button10.Click += new System.EventHandler(this.button10_Click);
			// 
			// TPKojinDataMente
			// 
			this.TPKojinDataMente.Controls.Add(this.buttonKojinDataMente);
			this.TPKojinDataMente.Controls.Add(this.buttonChangePW);
			this.TPKojinDataMente.Controls.Add(this.button6);
			this.TPKojinDataMente.Controls.Add(this.button7);
			this.TPKojinDataMente.Controls.Add(this.button11);
			this.TPKojinDataMente.Location = new System.Drawing.Point(4, 33);
			this.TPKojinDataMente.Name = "TPKojinDataMente";
			this.TPKojinDataMente.Size = new System.Drawing.Size(672, 371);
			this.TPKojinDataMente.TabIndex = 0;
			this.TPKojinDataMente.Text = "個人データ管理";
			// 
			// buttonKojinDataMente
			// 
			this.buttonKojinDataMente.Font = new System.Drawing.Font("ＭＳ ゴシック", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.buttonKojinDataMente.Location = new System.Drawing.Point(92, 120);
			this.buttonKojinDataMente.Name = "buttonKojinDataMente";
			this.buttonKojinDataMente.Size = new System.Drawing.Size(208, 40);
			this.buttonKojinDataMente.TabIndex = 0;
			this.buttonKojinDataMente.Text = "個人データメンテナンス";
			this.buttonKojinDataMente.Click += new System.EventHandler(this.buttonKojinDataMente_Click);
			// 
			// buttonChangePW
			// 
			this.buttonChangePW.Font = new System.Drawing.Font("ＭＳ ゴシック", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.buttonChangePW.Location = new System.Drawing.Point(92, 192);
			this.buttonChangePW.Name = "buttonChangePW";
			this.buttonChangePW.Size = new System.Drawing.Size(208, 40);
			this.buttonChangePW.TabIndex = 0;
			this.buttonChangePW.Text = "パスワード変更";
			this.buttonChangePW.Click += new System.EventHandler(this.buttonChangePW_Click);
			// 
			// button6
			// 
			this.button6.Font = new System.Drawing.Font("ＭＳ ゴシック", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.button6.Location = new System.Drawing.Point(372, 120);
			this.button6.Name = "button6";
			this.button6.Size = new System.Drawing.Size(208, 40);
			this.button6.TabIndex = 0;
			this.button6.Text = "計算式の編集";
			this.button6.Click += new System.EventHandler(this.button6_Click);
			// 
			// button7
			// 
			this.button7.Font = new System.Drawing.Font("ＭＳ ゴシック", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.button7.Location = new System.Drawing.Point(368, 192);
			this.button7.Name = "button7";
			this.button7.Size = new System.Drawing.Size(208, 40);
			this.button7.TabIndex = 0;
			this.button7.Text = "計算式を計算";
			this.button7.Click += new System.EventHandler(this.button7_Click);
			// 
			// TPAdmin
			// 
			this.TPAdmin.Controls.Add(this.button2);
			this.TPAdmin.Controls.Add(this.buttonTableLevel);
			this.TPAdmin.Controls.Add(this.buttonUserList);
			this.TPAdmin.Controls.Add(this.button1);
			this.TPAdmin.Controls.Add(this.buttonInfoTableField);
			this.TPAdmin.Controls.Add(this.buttonHaizokuEdit);
			this.TPAdmin.Location = new System.Drawing.Point(4, 33);
			this.TPAdmin.Name = "TPAdmin";
			this.TPAdmin.Size = new System.Drawing.Size(672, 371);
			this.TPAdmin.TabIndex = 1;
			this.TPAdmin.Text = "管理者";
			// 
			// button2
			// 
			this.button2.Font = new System.Drawing.Font("ＭＳ ゴシック", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.button2.Location = new System.Drawing.Point(392, 136);
			this.button2.Name = "button2";
			this.button2.Size = new System.Drawing.Size(160, 40);
			this.button2.TabIndex = 5;
			this.button2.Text = "既定値の編集";
			this.button2.Click += new System.EventHandler(this.button2_Click);
			// 
			// buttonTableLevel
			// 
			this.buttonTableLevel.Font = new System.Drawing.Font("ＭＳ ゴシック", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.buttonTableLevel.Location = new System.Drawing.Point(392, 56);
			this.buttonTableLevel.Name = "buttonTableLevel";
			this.buttonTableLevel.Size = new System.Drawing.Size(160, 40);
			this.buttonTableLevel.TabIndex = 4;
			this.buttonTableLevel.Text = "表レベル";
			this.buttonTableLevel.Click += new System.EventHandler(this.buttonTableLevel_Click);
			// 
			// buttonUserList
			// 
			this.buttonUserList.Font = new System.Drawing.Font("ＭＳ ゴシック", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.buttonUserList.Location = new System.Drawing.Point(120, 208);
			this.buttonUserList.Name = "buttonUserList";
			this.buttonUserList.Size = new System.Drawing.Size(160, 40);
			this.buttonUserList.TabIndex = 3;
			this.buttonUserList.Text = "利用者管理";
			this.buttonUserList.Click += new System.EventHandler(this.buttonUserList_Click);
			// 
			// button1
			// 
			this.button1.Font = new System.Drawing.Font("ＭＳ ゴシック", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.button1.Location = new System.Drawing.Point(120, 136);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(168, 40);
			this.button1.TabIndex = 2;
			this.button1.Text = "データ入出力";
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// buttonInfoTableField
			// 
			this.buttonInfoTableField.Font = new System.Drawing.Font("ＭＳ ゴシック", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.buttonInfoTableField.Location = new System.Drawing.Point(120, 56);
			this.buttonInfoTableField.Name = "buttonInfoTableField";
			this.buttonInfoTableField.Size = new System.Drawing.Size(168, 40);
			this.buttonInfoTableField.TabIndex = 2;
			this.buttonInfoTableField.Text = "表・項目情報";
			this.buttonInfoTableField.Click += new System.EventHandler(this.buttonInfoTableField_Click);
			// 
			// buttonHaizokuEdit
			// 
			this.buttonHaizokuEdit.Font = new System.Drawing.Font("ＭＳ ゴシック", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.buttonHaizokuEdit.Location = new System.Drawing.Point(392, 208);
			this.buttonHaizokuEdit.Name = "buttonHaizokuEdit";
			this.buttonHaizokuEdit.Size = new System.Drawing.Size(160, 40);
			this.buttonHaizokuEdit.TabIndex = 5;
			this.buttonHaizokuEdit.Text = "配属名称の設定";
			this.buttonHaizokuEdit.Click += new System.EventHandler(this.buttonHaizokuEdit_Click);
			// 
			// button11
			// 
			this.button11.Font = new System.Drawing.Font("ＭＳ ゴシック", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.button11.Location = new System.Drawing.Point(92, 264);
			this.button11.Name = "button11";
			this.button11.Size = new System.Drawing.Size(208, 40);
			this.button11.TabIndex = 0;
			this.button11.Text = "一括更新";
			this.button11.Click += new System.EventHandler(this.button11_Click);
			// 
			// FormMain
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(8, 16);
			this.ClientSize = new System.Drawing.Size(792, 545);
			this.Controls.Add(this.tabControl1);
			this.Controls.Add(this.panel1);
			this.Font = new System.Drawing.Font("ＭＳ ゴシック", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.Menu = this.mainMenu1;
			this.Name = "FormMain";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Zebra5 メインメニュー";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.FormMain_Closing);
			this.Load += new System.EventHandler(this.FormMain_Load);
			this.panel1.ResumeLayout(false);
			this.tabControl1.ResumeLayout(false);
			this.TPDaily.ResumeLayout(false);
			this.TPPrint.ResumeLayout(false);
			this.TPAnalyze.ResumeLayout(false);
			this.TPKojinDataMente.ResumeLayout(false);
			this.TPAdmin.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// アプリケーションのメイン エントリ ポイントです。
		/// </summary>
		[STAThread]
		static void Main() 
		{
			// Both branches below assign login_user before GetUserLevel reads it.
			string login_user;

            // Without an open connection the program ends here, because DbConnect returns false
            // only when the user cancels setup.
            if (!DbConnect()) return;
                        
            // Counts the session rows that Logon inserted under this machine's host name,
            // whichever user made them.
            string sql = "select count(*) from curr_user where login_computer = :login_computer";            
            NpgsqlCommand cmd = new NpgsqlCommand(sql,GlobalCon);
			cmd.Parameters.Add(new NpgsqlParameter("login_computer", DbType.String) );
			cmd.Parameters["login_computer"].Value = Dns.GetHostName();
            int count = Convert.ToInt32(cmd.ExecuteScalar().ToString());
            // When IsGentei is true this check is skipped, so several copies may run on one host.
            if (count > 0 && !ClassKojinData.IsGentei())             
			{
                MessageBox.Show("プログラムの二重起動はできません。");
				return;
			}
            if (!ClassKojinData.IsGentei())             
			{
				// Cancelling the login closes the connection and ends the program before any form
				// is shown.
				using (FormLogin frm = new FormLogin()) 
				{
					if (frm.ShowDialog() != DialogResult.OK) 
					{
						GlobalCon.Close();
						return;
					}
					login_user = frm.User_id;
				}
			} else {
				// With IsGentei no login happens, and GetUserLevel then sets level 1 without
				// querying user_main.
				login_user = "";
			}
            // Must run before Application.Run, because FormMain_Load's Logon and SetVisibleLevel
            // read FUser_id and FUser_level.
            GetUserLevel(login_user);

            Application.Run(new FormMain());
            // Reached only after the main form has closed, so FormMain_Closing has already used
            // the connection for Logoff.
            GlobalCon.Close();			
		}

		private void menuItem2_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void menuItem4_Click(object sender, System.EventArgs e)
		{
			// The settings dialog is given the current user id before it is shown.
			using (FormMenu frm = new FormMenu()) 
			{
				frm.User_id = FUser_id;
				frm.ShowDialog();
			}
		}

		/// <summary>
		/// データベースに接続する
		/// </summary>
		/// <returns></returns>
		public static bool DbConnect() 
		{
			string dbHost = "";
            // Settings come back as a Hashtable; only the DatabaseAddress entry is used here.
            Hashtable hash_ini = ClassUtils.GetIniFile();
			if (hash_ini.Contains("DatabaseAddress")) 
			{
				dbHost = hash_ini["DatabaseAddress"].ToString();
			}
			// Replaces any earlier GlobalCon. Pooling is off, so each Open starts a new server
			// session on port 5432.
			GlobalCon = new NpgsqlConnection("Server=" + dbHost + ";Port=5432;User Id=zebra5;Database=zebra5;Encoding=UTF8;Password=zebra01234;Pooling=False;");
			try
			{
				GlobalCon.Open();
				return true;
			}
			catch 
			{
				// Any exception from Open, whatever its cause, leads to the setup dialog.
				using (FenroZa.com.Zebra5.Setup.FormSetup frm = new FenroZa.com.Zebra5.Setup.FormSetup())
				{
                    // A file named withpostgresql.txt in the current working directory sets the
                    // dialog's WithPostgreSQL flag.
                    if (File.Exists("withpostgresql.txt")) 
                    {
                        frm.WithPostgreSQL = true;
                    }
					if (frm.ShowDialog() == DialogResult.OK) 
					{
						// After OK, DbConnect calls itself and rereads the ini file. A failed open
						// therefore shows setup again, and the loop ends only on success or
						// Cancel.
						if (DbConnect()) 
						{
							return true;
						} 
						else 
						{
							return false;
						}
					} 
					else 
					{
						return false;
					}
				}
			}
		}

        /// <summary>
        /// データベースの接続を解除する
        /// </summary>
		public static void DisConnect() 
		{
			// Every later query through GlobalCon fails until the connection is reopened.
			GlobalCon.Close();
		}

		/// <summary>
		/// ログオン状態にする
		/// </summary>
		private void Logon() 
		{
			// This is the row that Main counts on the next start on this host; it stays until
			// Logoff deletes it.
			string sql = "insert into curr_user (user_id, login_computer, login_time) values (:user_id, :login_computer, :login_time)";
			NpgsqlCommand cmd = new NpgsqlCommand(sql, GlobalCon);
			cmd.Parameters.Add(new NpgsqlParameter("user_id", DbType.String) );
			cmd.Parameters.Add(new NpgsqlParameter("login_computer", DbType.String) );
			cmd.Parameters.Add(new NpgsqlParameter("login_time", DbType.DateTime) );
			cmd.Parameters["user_id"].Value = FUser_id;
			cmd.Parameters["login_computer"].Value = Dns.GetHostName();
			cmd.Parameters["login_time"].Value = DateTime.Now;
			cmd.ExecuteNonQuery();
		}

		/// <summary>
		/// ログオフ状態にする
		/// </summary>
		private void Logoff() 
		{
			// Deletes by user_id only, so it removes this user's session rows for every host, not
			// just this one.
			string sql = "delete from curr_user where user_id = :user_id";
			NpgsqlCommand cmd = new NpgsqlCommand(sql, GlobalCon);
			cmd.Parameters.Add(new NpgsqlParameter("user_id", DbType.String) );
			cmd.Parameters["user_id"].Value = FUser_id;
			cmd.ExecuteNonQuery();
            // The logout entry is written before vacuum runs, on the same shared connection.
            ClassLog.Write(GlobalCon, FUser_id, Dns.GetHostName(), "ログアウト");
			// Runs as a plain command on the shared connection; PostgreSQL accepts VACUUM only
			// outside a transaction block, and none is opened here.
			cmd = new NpgsqlCommand("vacuum", GlobalCon);
			cmd.ExecuteNonQuery();
		}

		/// <summary>
		/// 終了時にログオフ状態にする
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void FormMain_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// The close is never cancelled, so every close path, including the exit menu item,
			// runs Logoff.
			Logoff();
		}

		/// <summary>
		/// データベース操作を許可しない
		/// </summary>
		private void CannotUse() 
		{
			// Leaves exit, user registration and version info usable, so the user can still
			// complete registration.
			tabControl1.Enabled = false;
			this.menuItem4.Enabled = false;
			this.menuItem6.Enabled = false;
			this.menuItem7.Enabled = false;
		}

		/// <summary>
		/// 利用者レベルによる表示構成にする
		/// </summary>
		private void SetVisibleLevel() 
		{
			// Removing every page and adding them back fixes the tab order as daily, print,
			// analysis, personal data, then admin.
			tabControl1.Controls.Remove(this.TPKojinDataMente);
			tabControl1.Controls.Remove(this.TPAdmin);
			tabControl1.Controls.Remove(this.TPDaily);
			tabControl1.Controls.Remove(this.TPPrint);
			tabControl1.Controls.Remove(this.TPAnalyze);
			tabControl1.Controls.Add(this.TPDaily);
			tabControl1.Controls.Add(this.TPPrint);
			tabControl1.Controls.Add(this.TPAnalyze);
			tabControl1.Controls.Add(this.TPKojinDataMente);
			// Only level 1 gets the admin tab; any other level loses the whole Tools menu,
			// including settings, registration, backup and restore.
			if (FUser_level == 1) 
			{
				tabControl1.Controls.Add(this.TPAdmin);
			}
			else
			{
				this.mainMenu1.MenuItems.Remove(this.menuItem3);
			}
		}

		private void FormMain_Load(object sender, System.EventArgs e)
		{
			// Logon runs before the usage check, so the session row is recorded even when the
			// check then disables the form.
			Logon();
			int nokori = 0;
			// The registration form is created only to read Nokori and is never shown.
			using (FormRiyousyaTouroku frm = new FormRiyousyaTouroku()) 
			{
				nokori = frm.Nokori;
			}
			// Worked cases: int.MaxValue hides the registration item; 31 up to int.MaxValue-1
			// shows nothing; 12 shows "あと 12 日…"; -1 reports a password mismatch; 0 or any other
			// negative reports expiry. The last two both call CannotUse.
			if (nokori > 30) 
			{
				if (nokori == int.MaxValue) 
				{
					this.menuItem5.Visible = false;
				}
			}
			else if (nokori <= 30 && nokori > 0) 
			{
				MessageBox.Show("あと " + nokori.ToString() + " 日で利用期限が切れます。\r\n続けて利用される場合は利用手続きをしてください。", "Zebra5", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			else if (nokori == -1)
			{
				MessageBox.Show("登録されているパスワードが、環境と一致しません");
				CannotUse();
			} else 
			{
				MessageBox.Show("利用期限が過ぎています。新たに利用手続きをしてください。");
				CannotUse();
			}
            // These database steps run even when CannotUse has disabled the form.
            ClassLog.DeleteAuto(GlobalCon);
            GetKijyunbi();
			GetMeisyou();
			SetVisibleLevel();
			// Each startup object is created and its Add called on every launch, in this fixed
			// order.
			new FenroZa.com.Zebra5.StartUp.AddOrderByField().Add();
			new FenroZa.com.Zebra5.StartUp.AddQuitReason().Add();
			new FenroZa.com.Zebra5.StartUp.AddGyoumuSyurui().Add();
			new FenroZa.com.Zebra5.StartUp.AddKensakuMeisaiAtaiNo().Add();
			new FenroZa.com.Zebra5.StartUp.AddPrintMeisaiOrder().Add();
            new FenroZa.com.Zebra5.StartUp.AddFPrintFontResize().Add();
		}

		/// <summary>
		/// ログイン日を登録する
		/// </summary>
		private void SetKijyunbi() 
		{
			// Inserts a row holding today's date as the base date for the current user.
			string sql = "insert into kijyunbi (user_id, kijyunbi) values (:user_id, :kijyunbi)";
			NpgsqlCommand cmd = new NpgsqlCommand(sql, GlobalCon);
			cmd.Parameters.Add(new NpgsqlParameter("user_id", DbType.String) );
			cmd.Parameters.Add(new NpgsqlParameter("kijyunbi", DbType.DateTime) );
			cmd.Parameters["user_id"].Value = FUser_id;
			cmd.Parameters["kijyunbi"].Value = DateTime.Today;
			cmd.ExecuteNonQuery();
		}

		/// <summary>
		/// ログイン日を取得する
		/// </summary>
		private void GetKijyunbi () 
		{
			// ExecuteScalar returns the first column of the first row for this user, which is
			// converted and put in the text box.
			string sql = "select kijyunbi from kijyunbi where user_id = :user_id";
			NpgsqlCommand cmd = new NpgsqlCommand(sql, GlobalCon);
			cmd.Parameters.Add(new NpgsqlParameter("user_id", DbType.String) );
			cmd.Parameters["user_id"].Value = FUser_id;
			zTextBox1.Value = Convert.ToDateTime(cmd.ExecuteScalar ());
			// When the text box reports no value, a row with today's date is inserted and today is
			// shown.
			if (zTextBox1.Value == null) 
			{
				SetKijyunbi();
				zTextBox1.Value = DateTime.Today;
			}
		}

		/// <summary>
		/// Empty until GetMeisyou has run during form load.
		/// </summary>
		public static string KojinCdName 
		{
			get 
			{
				return FKojinCdName;
			}
		}

		/// <summary>
		/// 表・項目の名称を取得する
		/// </summary>
		private void GetMeisyou() 
		{
			// Field 1 of table 1 supplies KojinCdName, and table 3's name becomes a caption
			// prefix. For a name X the captions become X名称の設定 and X別平均.
			string sql = "select name_j from info_field where table_no = 1 and field_no = 1";
			NpgsqlCommand cmd = new NpgsqlCommand(sql, GlobalCon);
			FKojinCdName = cmd.ExecuteScalar().ToString();
			cmd.CommandText = "select name_j from info_table where table_no = 3";
			FHaizokuName = cmd.ExecuteScalar().ToString();
			this.buttonHaizokuEdit.Text = FHaizokuName + "名称の設定";
			this.button10.Text = FHaizokuName + "別平均";
		}

		public static string HaizokuName 
		{
			get 
			{
				return FHaizokuName;
			}
		}

		/// <summary>
		/// 利用者登録画面を表示する
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void menuItem5_Click(object sender, System.EventArgs e)
		{
			// This item is hidden in FormMain_Load when Nokori equals int.MaxValue.
			using (FormRiyousyaTouroku frm = new FormRiyousyaTouroku()) 
			{
				frm.ShowDialog();
			}
		}

		/// <summary>
		/// pgpass.conf に書きこむ
		/// </summary>
		private void makePasswdFile() 
		{
			// Builds one pgpass line in the form host:port:database:user:password, with the host
			// taken from the instance hash_ini.
			string pValue = hash_ini["DatabaseAddress"].ToString() + ":5432:zebra5:zebra5:zebra01234";
			string filename = System.Windows.Forms.Application.UserAppDataPath;
			// UserAppDataPath is cut at "FenroZa" to get the per-user application data root.
			// postgresql\pgpass.conf under that root is where libpq looks for the file on Windows.
			filename = filename.Substring(0, filename.IndexOf("FenroZa")) + @"postgresql\pgpass.conf";
			// An existing file gets the line appended only when no line contains zebra5 past its
			// first character. IndexOf must be greater than 0, so a line starting with zebra5 does
			// not count.
			if (System.IO.File.Exists(filename)) 
			{
				bool isThere = false;
				using (System.IO.StreamReader sr = new System.IO.StreamReader(filename)) 
				{
					string line;
					while ((line = sr.ReadLine()) != null) 
					{
						if (line.IndexOf("zebra5")>0) 
						{
							isThere = true;
						}
					}
				}
				if (!isThere) 
				{
					using (System.IO.StreamWriter sw = System.IO.File.AppendText(filename)) 
					{
						sw.WriteLine(pValue);
					}
				}
			} 
			else 
			{
				// Creates the file; StreamWriter needs the postgresql folder to exist already.
				using (System.IO.StreamWriter sw = new System.IO.StreamWriter(filename)) 
				{
					sw.WriteLine(pValue);
				}
			}
		}

		/// <summary>
		/// バックアップの実行
		/// </summary>
		private bool DoBackup(string out_file) 
		{
			// pg_dump gets no password on its command line, so the pgpass file must be in place
			// before it starts.
			makePasswdFile();
			// Double quotes are stripped from the host and the output path before each is wrapped
			// in quotes. -Fc writes a custom-format archive to the file given by -f.
			string arguments = "-h \"" + hash_ini["DatabaseAddress"].ToString().Replace("\"", "") + "\" -U zebra5 -Fc -f \"" + out_file.Replace("\"", "") + "\" zebra5";
			System.Diagnostics.Process pro = new System.Diagnostics.Process();
			// menuItem6_Click makes sure this key is set and the file exists before calling here.
			pro.StartInfo.FileName=hash_ini["pg_dump_path"].ToString();
			pro.StartInfo.Arguments=arguments;
			pro.StartInfo.RedirectStandardOutput=true;
			pro.StartInfo.UseShellExecute=false;
			try 
			{
				pro.Start();
				// This blocks the UI thread until pg_dump exits. The message is shown after the
				// process ends, and tells whether pg_dump succeeded.
				pro.WaitForExit();
				// A nonzero exit code from pg_dump is reported as a failed backup.
				if (pro.ExitCode != 0)
				{
					MessageBox.Show("バックアップに失敗しました");
					return false;
				}
				MessageBox.Show("バックアップを取りました");
				return true;
			}
			catch(Exception ex) 
			{
				// Failures to start the process end up here rather than in the exit-code check.
				MessageBox.Show("pg_dump の起動に失敗しました" + ex.Message);
				return false;
			}
		}

		/// <summary>
		/// バックアップ
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void menuItem6_Click(object sender, System.EventArgs e)
		{
			if (saveFileDialog1.ShowDialog() == DialogResult.OK) // 保存先を指定させる
			{
				// The settings are reloaded on every backup and replace the instance hash_ini that
				// makePasswdFile and DoBackup read.
				hash_ini = ClassUtils.GetIniFile();
				try 
				{
					// This is a probe: a missing key yields null, and ToString then throws, which
					// sends control to the catch to ask for the folder.
					hash_ini["pg_dump_path"].ToString();
				} 
				catch 
				{
                    folderBrowserDialog1.Description = "PostgreSQL Windows 版もしくは pgAdminIII をインストールしたフォルダ";
                    if (folderBrowserDialog1.ShowDialog() == DialogResult.OK) 
                    {
                        // SearchDirectorySub looks for pg_dump.exe under the chosen folder, and
                        // its result is stored as the tool path.
                        hash_ini["pg_dump_path"] = ClassUtils.SearchDirectorySub(folderBrowserDialog1.SelectedPath, @"pg_dump.exe"); 
                    }	else 
					{
						return;
					}
				}
				// The settings are written back whether or not the path changed.
				ClassUtils.SetIniFile(hash_ini);
				// A folder without pg_dump.exe ends the backup here, before anything runs.
				if (!File.Exists(hash_ini["pg_dump_path"].ToString())) 
				{
					MessageBox.Show("バックアップツールが見つかりません。");
					return;
				}
				// The saved cursor is restored in finally, even if DoBackup throws.
				Cursor cursor = this.Cursor;
				bool done;
				try 
				{
					done = DoBackup(saveFileDialog1.FileName);
				}
				finally 
				{
					this.Cursor = cursor;
				}
				// The log entry is written only when pg_dump exited with code zero.
				if (done)
					ClassLog.Write(GlobalCon, FUser_id, Dns.GetHostName(), "バックアップ");
			}
		}

		/// <summary>
		/// リストアの実行
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void menuItem7_Click(object sender, System.EventArgs e)
		{
			using (FormRestore frm = new FormRestore()) 
			{
				// The restore dialog receives the current user id.
				frm.User_id = FUser_id;
				frm.ShowDialog();
			}
		}

		/// <summary>
		/// ファイル入出力を実行
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void button1_Click(object sender, System.EventArgs e)
		{
			using (FormTextIO frm = new FormTextIO()) 
			{
				frm.ShowDialog();
			}
		}

		/// <summary>
		/// 利用者IDを取得・設定する
		/// </summary>
		public static string User_id 
		{
			get 
			{
				return FUser_id;
			}
			// The setter does not store the value itself; GetUserLevel stores the id and reloads
			// the level, so setting User_id also changes User_level.
			set 
			{
				GetUserLevel(value);
			}
		}

		/// <summary>
		/// 利用者のレベルを取得する
		/// </summary>
		public static int User_level 
		{
			get 
			{
				return FUser_level;
			}
		}

		/// <summary>
		/// ログインしたユーザのレベルを取得する
		/// </summary>
		/// <param name="user_id"></param>
		private static void GetUserLevel(string user_id) 
		{
            // The id is stored before the IsGentei check, so both branches keep it.
            FUser_id = user_id;

            // With IsGentei the level is 1 without a query. The admin tab appears, but the user
            // list and table level buttons refuse to open.
            if (ClassKojinData.IsGentei())             
			{
			    FUser_level = 1;
				return;
			}
			string sql = "select level from user_main where user_id = :user_id";
			NpgsqlCommand cmd = new NpgsqlCommand(sql, GlobalCon);
			cmd.Parameters.Add(new NpgsqlParameter("user_id", DbType.String) );
			cmd.Parameters["user_id"].Value = FUser_id;
			// The level is parsed from text. A user id with no row makes ExecuteScalar return
			// null, and ToString then throws.
			FUser_level = int.Parse(cmd.ExecuteScalar().ToString());
		}

		/// <summary>
		/// Places a read-only zTextBox in the top panel beside the base-date label; GetKijyunbi
		/// fills its value.
		/// </summary>
		private void MyInitializeComponent() 
		{
			this.zTextBox1 = new UserControls.zTextBox();
			this.panel1.Controls.Add(this.zTextBox1);
			this.zTextBox1.Location = new System.Drawing.Point(688, 8);
			this.zTextBox1.Name = "textBox1";
			this.zTextBox1.Size = new System.Drawing.Size(88, 23);
			this.zTextBox1.TabIndex = 1;
			this.zTextBox1.ReadOnly = true;
		}

		/// <summary>
		/// 個人データメンテナンス画面を表示する
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void buttonKojinDataMente_Click(object sender, System.EventArgs e)
		{
			using (FormKojinDataMente frm = new FormKojinDataMente()) 
			{
				frm.ShowDialog();
			}
		}

		/// <summary>
		/// 利用者リスト表示画面を表示する
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void buttonUserList_Click(object sender, System.EventArgs e)
		{
			// The same IsGentei check guards the user list, table level and password change
			// buttons.
			if (ClassKojinData.IsGentei())             
			{
				MessageBox.Show("この機能は Zebra5 フル機能版でご利用いただけます。");
				return;
			}
			using (FormUserList frm = new FormUserList()) 
			{
				frm.ShowDialog();
			}
		}

		/// <summary>
		/// 表を表示する
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void buttonInfoTableField_Click(object sender, System.EventArgs e)
		{
			using (FormInfoTableField frm = new FormInfoTableField()) 
			{
				frm.ShowDialog();
			}
			// Names are reread after the dialog closes, because button captions depend on the
			// table and field names it can edit.
			GetMeisyou();
		}

		/// <summary>
		/// "表に対するレベル"編集画面を表示する
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void buttonTableLevel_Click(object sender, System.EventArgs e)
		{
			if (ClassKojinData.IsGentei())             
			{
				MessageBox.Show("この機能は Zebra5 フル機能版でご利用いただけます。");
				return;
			}
			using (FormTableLevel frm = new FormTableLevel()) 
			{
				frm.ShowDialog();
			}
		}

		/// <summary>
		/// 規定値編集を表示する
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void button2_Click(object sender, System.EventArgs e)
		{
			using (FormKiteichiList frm = new FormKiteichiList()) 
			{
				frm.ShowDialog();
			}
		}

		/// <summary>
		/// パスワード変更を表示する
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void buttonChangePW_Click(object sender, System.EventArgs e)
		{
			if (ClassKojinData.IsGentei())             
			{
				MessageBox.Show("この機能は Zebra5 フル機能版でご利用いただけます。");
				return;
			}
			using (FenroZa.com.Zebra5.EditData.ChangePW.FormChangePW frm = new FenroZa.com.Zebra5.EditData.ChangePW.FormChangePW ()) 
			{
				frm.ShowDialog();
			}
		}

		/// <summary>
		/// 配属名称設定画面を表示する
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void buttonHaizokuEdit_Click(object sender, System.EventArgs e)
		{
			using (FormHaizokuEdit frm = new FormHaizokuEdit()) 
			{
				frm.ShowDialog();
			}
		}

		/// <summary>
		/// 基準日の変更を表示する
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void buttonChangeKijyunbi_Click(object sender, System.EventArgs e)
		{
			using (FenroZa.com.Zebra5.Daily.FormChangeKijyunbi frm = new FenroZa.com.Zebra5.Daily.FormChangeKijyunbi ()) 
			{
				if (frm.ShowDialog() == DialogResult.OK) 
				{
					// The displayed base date is refreshed only when the dialog returns OK.
					GetKijyunbi();
				}
			}
		}

		private void menuItem9_Click(object sender, System.EventArgs e)
		{
			using (FormAboutZebra frm = new FormAboutZebra()) 
			{
				frm.ShowDialog();
			}
		}

		/// <summary>
		/// 個人の検索を表示する
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void button3_Click(object sender, System.EventArgs e)
		{
			using (FenroZa.com.Zebra5.Daily.Kensaku.FormSettei frm = new FenroZa.com.Zebra5.Daily.Kensaku.FormSettei ()) 
			{
				frm.ShowDialog();
			}
		}

		/// <summary>
		/// 一覧印刷
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void button4_Click(object sender, System.EventArgs e)
		{
			using (FenroZa.com.Zebra5.Print.FreeList.FormFreeList frm = new FenroZa.com.Zebra5.Print.FreeList.FormFreeList ()) 
			{
				frm.ShowDialog();
			}
		}

		/// <summary>
		/// 帳票設計
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void buttonFreeDesign_Click(object sender, System.EventArgs e)
		{
			using (FenroZa.com.Zebra5.Print.FreeDesign.FormFreeDesign frm = new FenroZa.com.Zebra5.Print.FreeDesign.FormFreeDesign ()) 
			{
				frm.ShowDialog();
			}
		}

		/// <summary>
		/// 帳票印刷
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void button5_Click(object sender, System.EventArgs e)
		{
			using (FenroZa.com.Zebra5.Print.FreePrint.FormFreePrint frm = new FenroZa.com.Zebra5.Print.FreePrint.FormFreePrint ()) 
			{
				frm.ShowDialog();
			}
		}

		/// <summary>
		/// 計算式編集
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void button6_Click(object sender, System.EventArgs e)
		{
			using (FenroZa.com.Zebra5.EditData.Keisan.FormKeisanList frm = new FenroZa.com.Zebra5.EditData.Keisan.FormKeisanList ()) 
			{
				frm.ShowDialog();
			}
		}

		/// <summary>
		/// 計算式の計算
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void button7_Click(object sender, System.EventArgs e)
		{
			using (FenroZa.com.Zebra5.EditData.Keisan.FormDoIt frm = new FenroZa.com.Zebra5.EditData.Keisan.FormDoIt ()) 
			{
				frm.ShowDialog();
			}
		}

		/// <summary>
		/// 分布ピラミッド
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void button8_Click(object sender, System.EventArgs e)
		{
			using (FenroZa.com.Zebra5.Analyze.Graph.FormBunpuGraph frm = new FenroZa.com.Zebra5.Analyze.Graph.FormBunpuGraph ()) 
			{
				frm.ShowDialog();
			}
		}

		/// <summary>
		/// 人員配置表
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void button9_Click(object sender, System.EventArgs e)
		{
			using (FenroZa.com.Zebra5.Analyze.Haichi.FormJininHaichihyo frm = new FenroZa.com.Zebra5.Analyze.Haichi.FormJininHaichihyo ()) 
			{
				frm.ShowDialog();
			}
		}

		/// <summary>
		/// 配属別平均
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void button10_Click(object sender, System.EventArgs e)
		{
			using (FenroZa.com.Zebra5.Analyze.Haizokubetsu.FormHeikin frm = new FenroZa.com.Zebra5.Analyze.Haizokubetsu.FormHeikin ()) 
			{
				frm.ShowDialog();
			}
		}

		/// <summary>
		/// 一括更新
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void button11_Click(object sender, System.EventArgs e)
		{
			using (FenroZa.com.Zebra5.EditData.Ikkatsu.FormIkkatsu frm = new FenroZa.com.Zebra5.EditData.Ikkatsu.FormIkkatsu ()) 
			{
				frm.ShowDialog();
			}
		}
	}
}
