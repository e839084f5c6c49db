/*
 * Maintains per-person records in a PostgreSQL database through a tabbed Windows Forms screen. On
 * load, tab pages get their captions and table numbers from info_table. Only the tabs that are in
 * use and readable for the user are shown, and the person list is read into FKojinList: either all
 * of kmaster or the current user's search results. GetData then shows the person at FCurrPos. The
 * master tab fills edit boxes from one row, and every other tab shows its table's rows in one
 * shared ListView, using a SELECT that MakeSQL builds at run time from info_field. FCurrMode,
 * switched by CurrMode, decides whether OK inserts or updates the master row.
 */
using System;
using System.IO;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using Npgsql;
using NpgsqlTypes;
using System.Net;
using FenroZa.com.Zebra5.UserControls;
using FenroZa.com.Zebra5.Utils;

namespace FenroZa.com.Zebra5.EditData.KojinDataMente
{
	/// <summary>
	/// Summary description for FormKojinDataMente.
	/// </summary>
	public class FormKojinDataMente : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button buttonClose;
		private System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TabPage TPKMaster;
		private System.Windows.Forms.TabPage TPKAddr;
		private System.Windows.Forms.TabPage TPKHaizoku;
		private Label label_sei;
		private Label label_mei;
		private Label label_kmei;
		private Label label_ksei;
		private Label label_rmei;
		private Label label_rsei;
		private Label label_sex;
		private Label label_birthday;
		private Label label_ageyy;
		private Label label_agemm;
		private Label label_joindate;
		private Label label_keizokuyy;
		private Label label_keizokumm;
		private Label label_quitdate;
		private Button buttonAdd;
		private Button buttonChange;
		private Button buttonDelete;
		private Button buttonPrev;
		private Panel panel2;
		private Label labelTotal;
		private RadioButton RBFemale;
		private RadioButton RBMale;
		private TextBox textBoxCurrPos;
		private TextBox textBoxShimei;
		private Panel panelSex;
		private Button buttonNext;
		private Button buttonKMasterOK;
		private Button buttonKMasterCancel;
		private zTextBox ZTBSei;
		private zTextBox ZTBMei;
		private zTextBox ZTBKSei;
		private zTextBox ZTBKMei;
		private zTextBox ZTBRSei;
		private zTextBox ZTBRMei;
		private zTextBox ZTBBirthday;
		private zTextBox ZTBJoinDate;
		private zTextBox ZTBQuitDate;
		private zTextBox ZTBAgeYY;
		private zTextBox ZTBAgeMM;
		private zTextBox ZTBKeizokuYY;
		private zTextBox ZTBKeizokuMM;
		private TextBox textBoxKojinCd;
		private Label labelKojin_no;
		private Label label_syain_kubun;
		private Label label_join_kibun;
		private TabPage TPKyakusyoku;
		private TabPage TPKshikaku;
		private TabPage TPKkazoku;
		private TabPage TPKmenkyo;
		private TabPage TPKgakureki;
		private TabPage TPKkenshin;
		private TabPage TPKbangou;
		private TabPage TPKshinkoku;
		private TabPage TPKkouka;
		private TabPage TPKmoney;		
		private RadioButton RBKensaku;
		private RadioButton RBAll;
		private PictureBox pictureBoxFace;
		private GroupBox groupBox1;
		private TextBox textBoxFace;
		private Button button1;
		private OpenFileDialog openFileDialog1;
		private Label label1;
		/// <summary>
		/// Person code set by the caller before the form is shown; when it is not empty, Load jumps
		/// to that person after the first display.
		/// </summary>
		private string FKojin_cd = "";
		/// <summary>
		/// Every tab page the form may show, in display order. MyInitializeComponent fills it after
		/// emptying the tab control, and SetTabPages adds back only the permitted pages.
		/// </summary>
		private System.Collections.ArrayList tabs = null;
		private CheckBox CBFaceDelete;
		private TabPage TPKFree1;
		private TabPage TPKFree2;
		private TabPage TPKFree3;
		private TabPage TPKFree4;
		private TabPage TPKFree5;
		private TabPage TPKFree6;
		private TabPage TPKFree7;
		private TabPage TPKFree8;
		private TabPage TPKCalc;
		private zTextBox ZTBQuitReason;
		private ListView myListView;
		private zComboBox ZCB_syain_kubun;
		private Label label_quitreason;
		private zComboBox ZCB_join_kubun;

		/// <summary>
		/// One Hashtable per person with the string keys kojin_cd, sei and mei, in kojin_cd order.
		/// It stays null until Load gets past the tab check.
		/// </summary>
		private ArrayList FKojinList = null;
		/// <summary>
		/// Zero-based index into FKojinList of the person on screen; the position box shows it plus
		/// one, so index 0 appears as 1.
		/// </summary>
		private int FCurrPos = 0;
		/// <summary>
		/// Holds "browse", "add" or "change". UpdateData reads it to choose between insert and
		/// update, and it is written into the log line.
		/// </summary>
		private string FCurrMode = "browse";
		private Button button2;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// InitializeComponent must run first, because MyInitializeComponent adds controls to
		/// TPKMaster and rebuilds the tab list from the designer-created pages.
		/// </summary>
		public FormKojinDataMente()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			MyInitializeComponent();

		}


		/// <summary>
		/// Clean up any resources being used.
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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.buttonClose = new System.Windows.Forms.Button();
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.TPKMaster = new System.Windows.Forms.TabPage();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.CBFaceDelete = new System.Windows.Forms.CheckBox();
			this.label1 = new System.Windows.Forms.Label();
			this.button1 = new System.Windows.Forms.Button();
			this.textBoxFace = new System.Windows.Forms.TextBox();
			this.pictureBoxFace = new System.Windows.Forms.PictureBox();
			this.buttonKMasterOK = new System.Windows.Forms.Button();
			this.panelSex = new System.Windows.Forms.Panel();
			this.RBFemale = new System.Windows.Forms.RadioButton();
			this.RBMale = new System.Windows.Forms.RadioButton();
			this.label_quitdate = new System.Windows.Forms.Label();
			this.label_keizokumm = new System.Windows.Forms.Label();
			this.label_keizokuyy = new System.Windows.Forms.Label();
			this.label_joindate = new System.Windows.Forms.Label();
			this.label_agemm = new System.Windows.Forms.Label();
			this.label_ageyy = new System.Windows.Forms.Label();
			this.label_birthday = new System.Windows.Forms.Label();
			this.label_sex = new System.Windows.Forms.Label();
			this.label_rmei = new System.Windows.Forms.Label();
			this.label_rsei = new System.Windows.Forms.Label();
			this.label_kmei = new System.Windows.Forms.Label();
			this.label_ksei = new System.Windows.Forms.Label();
			this.label_mei = new System.Windows.Forms.Label();
			this.label_sei = new System.Windows.Forms.Label();
			this.buttonKMasterCancel = new System.Windows.Forms.Button();
			this.label_syain_kubun = new System.Windows.Forms.Label();
			this.label_join_kibun = new System.Windows.Forms.Label();
			this.label_quitreason = new System.Windows.Forms.Label();
			this.TPKHaizoku = new System.Windows.Forms.TabPage();
			this.TPKshikaku = new System.Windows.Forms.TabPage();
			this.TPKmenkyo = new System.Windows.Forms.TabPage();
			this.TPKkenshin = new System.Windows.Forms.TabPage();
			this.TPKshinkoku = new System.Windows.Forms.TabPage();
			this.TPKmoney = new System.Windows.Forms.TabPage();
			this.TPKFree2 = new System.Windows.Forms.TabPage();
			this.TPKFree4 = new System.Windows.Forms.TabPage();
			this.TPKFree6 = new System.Windows.Forms.TabPage();
			this.TPKFree8 = new System.Windows.Forms.TabPage();
			this.TPKAddr = new System.Windows.Forms.TabPage();
			this.TPKyakusyoku = new System.Windows.Forms.TabPage();
			this.TPKkazoku = new System.Windows.Forms.TabPage();
			this.TPKgakureki = new System.Windows.Forms.TabPage();
			this.TPKbangou = new System.Windows.Forms.TabPage();
			this.TPKkouka = new System.Windows.Forms.TabPage();
			this.TPKFree1 = new System.Windows.Forms.TabPage();
			this.TPKFree3 = new System.Windows.Forms.TabPage();
			this.TPKFree5 = new System.Windows.Forms.TabPage();
			this.TPKFree7 = new System.Windows.Forms.TabPage();
			this.TPKCalc = new System.Windows.Forms.TabPage();
			this.labelKojin_no = new System.Windows.Forms.Label();
			this.textBoxKojinCd = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.textBoxShimei = new System.Windows.Forms.TextBox();
			this.buttonAdd = new System.Windows.Forms.Button();
			this.buttonChange = new System.Windows.Forms.Button();
			this.buttonDelete = new System.Windows.Forms.Button();
			this.buttonPrev = new System.Windows.Forms.Button();
			this.buttonNext = new System.Windows.Forms.Button();
			this.textBoxCurrPos = new System.Windows.Forms.TextBox();
			this.labelTotal = new System.Windows.Forms.Label();
			this.panel2 = new System.Windows.Forms.Panel();
			this.RBKensaku = new System.Windows.Forms.RadioButton();
			this.RBAll = new System.Windows.Forms.RadioButton();
			this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
			this.button2 = new System.Windows.Forms.Button();
			this.tabControl1.SuspendLayout();
			this.TPKMaster.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.panelSex.SuspendLayout();
			this.panel2.SuspendLayout();
			this.SuspendLayout();
			// 
			// buttonClose
			// 
			this.buttonClose.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
			this.buttonClose.Location = new System.Drawing.Point(928, 688);
			this.buttonClose.Name = "buttonClose";
			this.buttonClose.Size = new System.Drawing.Size(75, 32);
			this.buttonClose.TabIndex = 0;
			this.buttonClose.Text = "閉じる";
			this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
			// 
			// tabControl1
			// 
			this.tabControl1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
			this.tabControl1.Controls.Add(this.TPKMaster);
			this.tabControl1.Controls.Add(this.TPKHaizoku);
			this.tabControl1.Controls.Add(this.TPKshikaku);
			this.tabControl1.Controls.Add(this.TPKmenkyo);
			this.tabControl1.Controls.Add(this.TPKkenshin);
			this.tabControl1.Controls.Add(this.TPKshinkoku);
			this.tabControl1.Controls.Add(this.TPKmoney);
			this.tabControl1.Controls.Add(this.TPKFree2);
			this.tabControl1.Controls.Add(this.TPKFree4);
			this.tabControl1.Controls.Add(this.TPKFree6);
			this.tabControl1.Controls.Add(this.TPKFree8);
			this.tabControl1.Controls.Add(this.TPKAddr);
			this.tabControl1.Controls.Add(this.TPKyakusyoku);
			this.tabControl1.Controls.Add(this.TPKkazoku);
			this.tabControl1.Controls.Add(this.TPKgakureki);
			this.tabControl1.Controls.Add(this.TPKbangou);
			this.tabControl1.Controls.Add(this.TPKkouka);
			this.tabControl1.Controls.Add(this.TPKFree1);
			this.tabControl1.Controls.Add(this.TPKFree3);
			this.tabControl1.Controls.Add(this.TPKFree5);
			this.tabControl1.Controls.Add(this.TPKFree7);
			this.tabControl1.Controls.Add(this.TPKCalc);
			this.tabControl1.Location = new System.Drawing.Point(32, 56);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new System.Drawing.Size(960, 616);
			this.tabControl1.TabIndex = 1;
			// 
			// TPKMaster
			// 
			this.TPKMaster.AutoScroll = true;
			this.TPKMaster.Controls.Add(this.groupBox1);
			this.TPKMaster.Controls.Add(this.pictureBoxFace);
			this.TPKMaster.Controls.Add(this.buttonKMasterOK);
			this.TPKMaster.Controls.Add(this.panelSex);
			this.TPKMaster.Controls.Add(this.label_quitdate);
			this.TPKMaster.Controls.Add(this.label_keizokumm);
			this.TPKMaster.Controls.Add(this.label_keizokuyy);
			this.TPKMaster.Controls.Add(this.label_joindate);
			this.TPKMaster.Controls.Add(this.label_agemm);
			this.TPKMaster.Controls.Add(this.label_ageyy);
			this.TPKMaster.Controls.Add(this.label_birthday);
			this.TPKMaster.Controls.Add(this.label_sex);
			this.TPKMaster.Controls.Add(this.label_rmei);
			this.TPKMaster.Controls.Add(this.label_rsei);
			this.TPKMaster.Controls.Add(this.label_kmei);
			this.TPKMaster.Controls.Add(this.label_ksei);
			this.TPKMaster.Controls.Add(this.label_mei);
			this.TPKMaster.Controls.Add(this.label_sei);
			this.TPKMaster.Controls.Add(this.buttonKMasterCancel);
			this.TPKMaster.Controls.Add(this.label_syain_kubun);
			this.TPKMaster.Controls.Add(this.label_join_kibun);
			this.TPKMaster.Controls.Add(this.label_quitreason);
			this.TPKMaster.Location = new System.Drawing.Point(4, 25);
			this.TPKMaster.Name = "TPKMaster";
			this.TPKMaster.Size = new System.Drawing.Size(952, 587);
			this.TPKMaster.TabIndex = 0;
			this.TPKMaster.Validating += new System.ComponentModel.CancelEventHandler(this.TPKMaster_Validating);
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.CBFaceDelete);
			this.groupBox1.Controls.Add(this.label1);
			this.groupBox1.Controls.Add(this.button1);
			this.groupBox1.Controls.Add(this.textBoxFace);
			this.groupBox1.Location = new System.Drawing.Point(80, 416);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(544, 112);
			this.groupBox1.TabIndex = 12;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "顔写真";
			this.groupBox1.Visible = false;
			// 
			// CBFaceDelete
			// 
			this.CBFaceDelete.Location = new System.Drawing.Point(24, 80);
			this.CBFaceDelete.Name = "CBFaceDelete";
			this.CBFaceDelete.Size = new System.Drawing.Size(264, 24);
			this.CBFaceDelete.TabIndex = 3;
			this.CBFaceDelete.Text = "登録しているイメージの削除";
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(24, 24);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(269, 19);
			this.label1.TabIndex = 2;
			this.label1.Text = "登録・差換えするイメージファイル";
			// 
			// button1
			// 
			this.button1.Location = new System.Drawing.Point(488, 44);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(40, 23);
			this.button1.TabIndex = 1;
			this.button1.Text = "...";
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// textBoxFace
			// 
			this.textBoxFace.Location = new System.Drawing.Point(16, 44);
			this.textBoxFace.Name = "textBoxFace";
			this.textBoxFace.Size = new System.Drawing.Size(464, 23);
			this.textBoxFace.TabIndex = 0;
			this.textBoxFace.Text = "";
			// 
			// pictureBoxFace
			// 
			this.pictureBoxFace.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pictureBoxFace.Location = new System.Drawing.Point(720, 32);
			this.pictureBoxFace.Name = "pictureBoxFace";
			this.pictureBoxFace.Size = new System.Drawing.Size(120, 120);
			this.pictureBoxFace.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pictureBoxFace.TabIndex = 18;
			this.pictureBoxFace.TabStop = false;
			// 
			// buttonKMasterOK
			// 
			this.buttonKMasterOK.Location = new System.Drawing.Point(760, 544);
			this.buttonKMasterOK.Name = "buttonKMasterOK";
			this.buttonKMasterOK.Size = new System.Drawing.Size(75, 32);
			this.buttonKMasterOK.TabIndex = 13;
			this.buttonKMasterOK.Text = "更新";
			this.buttonKMasterOK.Click += new System.EventHandler(this.buttonKMasterOK_Click);
			// 
			// panelSex
			// 
			this.panelSex.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelSex.Controls.Add(this.RBFemale);
			this.panelSex.Controls.Add(this.RBMale);
			this.panelSex.Location = new System.Drawing.Point(168, 162);
			this.panelSex.Name = "panelSex";
			this.panelSex.Size = new System.Drawing.Size(192, 40);
			this.panelSex.TabIndex = 6;
			// 
			// RBFemale
			// 
			this.RBFemale.Location = new System.Drawing.Point(112, 8);
			this.RBFemale.Name = "RBFemale";
			this.RBFemale.Size = new System.Drawing.Size(64, 24);
			this.RBFemale.TabIndex = 1;
			this.RBFemale.Text = "女性";
			// 
			// RBMale
			// 
			this.RBMale.Location = new System.Drawing.Point(24, 8);
			this.RBMale.Name = "RBMale";
			this.RBMale.Size = new System.Drawing.Size(72, 24);
			this.RBMale.TabIndex = 0;
			this.RBMale.Text = "男性";
			// 
			// label_quitdate
			// 
			this.label_quitdate.Location = new System.Drawing.Point(28, 304);
			this.label_quitdate.Name = "label_quitdate";
			this.label_quitdate.Size = new System.Drawing.Size(136, 23);
			this.label_quitdate.TabIndex = 13;
			this.label_quitdate.Text = "退職日";
			this.label_quitdate.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label_keizokumm
			// 
			this.label_keizokumm.Location = new System.Drawing.Point(480, 260);
			this.label_keizokumm.Name = "label_keizokumm";
			this.label_keizokumm.Size = new System.Drawing.Size(136, 23);
			this.label_keizokumm.TabIndex = 12;
			this.label_keizokumm.Text = "勤続年数・月";
			this.label_keizokumm.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label_keizokuyy
			// 
			this.label_keizokuyy.Location = new System.Drawing.Point(280, 260);
			this.label_keizokuyy.Name = "label_keizokuyy";
			this.label_keizokuyy.Size = new System.Drawing.Size(136, 23);
			this.label_keizokuyy.TabIndex = 11;
			this.label_keizokuyy.Text = "勤続年数・年";
			this.label_keizokuyy.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label_joindate
			// 
			this.label_joindate.Location = new System.Drawing.Point(28, 260);
			this.label_joindate.Name = "label_joindate";
			this.label_joindate.Size = new System.Drawing.Size(136, 23);
			this.label_joindate.TabIndex = 10;
			this.label_joindate.Text = "入社日";
			this.label_joindate.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label_agemm
			// 
			this.label_agemm.Location = new System.Drawing.Point(480, 216);
			this.label_agemm.Name = "label_agemm";
			this.label_agemm.Size = new System.Drawing.Size(136, 23);
			this.label_agemm.TabIndex = 9;
			this.label_agemm.Text = "年齢・月";
			this.label_agemm.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label_ageyy
			// 
			this.label_ageyy.Location = new System.Drawing.Point(280, 216);
			this.label_ageyy.Name = "label_ageyy";
			this.label_ageyy.Size = new System.Drawing.Size(136, 23);
			this.label_ageyy.TabIndex = 8;
			this.label_ageyy.Text = "年齢・年";
			this.label_ageyy.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label_birthday
			// 
			this.label_birthday.Location = new System.Drawing.Point(28, 216);
			this.label_birthday.Name = "label_birthday";
			this.label_birthday.Size = new System.Drawing.Size(136, 23);
			this.label_birthday.TabIndex = 7;
			this.label_birthday.Text = "生年月日";
			this.label_birthday.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label_sex
			// 
			this.label_sex.Location = new System.Drawing.Point(28, 172);
			this.label_sex.Name = "label_sex";
			this.label_sex.Size = new System.Drawing.Size(136, 23);
			this.label_sex.TabIndex = 6;
			this.label_sex.Text = "性別";
			this.label_sex.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label_rmei
			// 
			this.label_rmei.Location = new System.Drawing.Point(368, 128);
			this.label_rmei.Name = "label_rmei";
			this.label_rmei.Size = new System.Drawing.Size(124, 23);
			this.label_rmei.TabIndex = 5;
			this.label_rmei.Text = "ローマ字名";
			this.label_rmei.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label_rsei
			// 
			this.label_rsei.Location = new System.Drawing.Point(28, 128);
			this.label_rsei.Name = "label_rsei";
			this.label_rsei.Size = new System.Drawing.Size(136, 23);
			this.label_rsei.TabIndex = 4;
			this.label_rsei.Text = "ローマ字姓";
			this.label_rsei.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label_kmei
			// 
			this.label_kmei.Location = new System.Drawing.Point(368, 84);
			this.label_kmei.Name = "label_kmei";
			this.label_kmei.Size = new System.Drawing.Size(124, 23);
			this.label_kmei.TabIndex = 3;
			this.label_kmei.Text = "カナ名";
			this.label_kmei.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label_ksei
			// 
			this.label_ksei.Location = new System.Drawing.Point(28, 84);
			this.label_ksei.Name = "label_ksei";
			this.label_ksei.Size = new System.Drawing.Size(136, 23);
			this.label_ksei.TabIndex = 2;
			this.label_ksei.Text = "カナ姓";
			this.label_ksei.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label_mei
			// 
			this.label_mei.Location = new System.Drawing.Point(368, 40);
			this.label_mei.Name = "label_mei";
			this.label_mei.Size = new System.Drawing.Size(124, 23);
			this.label_mei.TabIndex = 1;
			this.label_mei.Text = "名";
			this.label_mei.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label_sei
			// 
			this.label_sei.Location = new System.Drawing.Point(28, 40);
			this.label_sei.Name = "label_sei";
			this.label_sei.Size = new System.Drawing.Size(136, 23);
			this.label_sei.TabIndex = 0;
			this.label_sei.Text = "姓";
			this.label_sei.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// buttonKMasterCancel
			// 
			this.buttonKMasterCancel.Location = new System.Drawing.Point(840, 544);
			this.buttonKMasterCancel.Name = "buttonKMasterCancel";
			this.buttonKMasterCancel.Size = new System.Drawing.Size(96, 32);
			this.buttonKMasterCancel.TabIndex = 14;
			this.buttonKMasterCancel.Text = "キャンセル";
			this.buttonKMasterCancel.Click += new System.EventHandler(this.buttonKMasterCancel_Click);
			// 
			// label_syain_kubun
			// 
			this.label_syain_kubun.Location = new System.Drawing.Point(28, 348);
			this.label_syain_kubun.Name = "label_syain_kubun";
			this.label_syain_kubun.Size = new System.Drawing.Size(136, 23);
			this.label_syain_kubun.TabIndex = 13;
			this.label_syain_kubun.Text = "社員区分";
			this.label_syain_kubun.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label_join_kibun
			// 
			this.label_join_kibun.Location = new System.Drawing.Point(288, 348);
			this.label_join_kibun.Name = "label_join_kibun";
			this.label_join_kibun.Size = new System.Drawing.Size(128, 23);
			this.label_join_kibun.TabIndex = 13;
			this.label_join_kibun.Text = "採用区分";
			this.label_join_kibun.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label_quitreason
			// 
			this.label_quitreason.Location = new System.Drawing.Point(280, 304);
			this.label_quitreason.Name = "label_quitreason";
			this.label_quitreason.Size = new System.Drawing.Size(136, 23);
			this.label_quitreason.TabIndex = 11;
			this.label_quitreason.Text = "退職事由";
			this.label_quitreason.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// TPKHaizoku
			// 
			this.TPKHaizoku.Location = new System.Drawing.Point(4, 21);
			this.TPKHaizoku.Name = "TPKHaizoku";
			this.TPKHaizoku.Size = new System.Drawing.Size(952, 591);
			this.TPKHaizoku.TabIndex = 2;
			this.TPKHaizoku.Leave += new System.EventHandler(this.TPKAddr_Leave);
			// 
			// TPKshikaku
			// 
			this.TPKshikaku.Location = new System.Drawing.Point(4, 21);
			this.TPKshikaku.Name = "TPKshikaku";
			this.TPKshikaku.Size = new System.Drawing.Size(952, 591);
			this.TPKshikaku.TabIndex = 4;
			// 
			// TPKmenkyo
			// 
			this.TPKmenkyo.Location = new System.Drawing.Point(4, 21);
			this.TPKmenkyo.Name = "TPKmenkyo";
			this.TPKmenkyo.Size = new System.Drawing.Size(952, 591);
			this.TPKmenkyo.TabIndex = 6;
			// 
			// TPKkenshin
			// 
			this.TPKkenshin.Location = new System.Drawing.Point(4, 21);
			this.TPKkenshin.Name = "TPKkenshin";
			this.TPKkenshin.Size = new System.Drawing.Size(952, 591);
			this.TPKkenshin.TabIndex = 8;
			// 
			// TPKshinkoku
			// 
			this.TPKshinkoku.Location = new System.Drawing.Point(4, 21);
			this.TPKshinkoku.Name = "TPKshinkoku";
			this.TPKshinkoku.Size = new System.Drawing.Size(952, 591);
			this.TPKshinkoku.TabIndex = 10;
			// 
			// TPKmoney
			// 
			this.TPKmoney.Location = new System.Drawing.Point(4, 21);
			this.TPKmoney.Name = "TPKmoney";
			this.TPKmoney.Size = new System.Drawing.Size(952, 591);
			this.TPKmoney.TabIndex = 12;
			// 
			// TPKFree2
			// 
			this.TPKFree2.Location = new System.Drawing.Point(4, 21);
			this.TPKFree2.Name = "TPKFree2";
			this.TPKFree2.Size = new System.Drawing.Size(952, 591);
			this.TPKFree2.TabIndex = 14;
			// 
			// TPKFree4
			// 
			this.TPKFree4.Location = new System.Drawing.Point(4, 21);
			this.TPKFree4.Name = "TPKFree4";
			this.TPKFree4.Size = new System.Drawing.Size(952, 591);
			this.TPKFree4.TabIndex = 16;
			// 
			// TPKFree6
			// 
			this.TPKFree6.Location = new System.Drawing.Point(4, 21);
			this.TPKFree6.Name = "TPKFree6";
			this.TPKFree6.Size = new System.Drawing.Size(952, 591);
			this.TPKFree6.TabIndex = 18;
			// 
			// TPKFree8
			// 
			this.TPKFree8.Location = new System.Drawing.Point(4, 21);
			this.TPKFree8.Name = "TPKFree8";
			this.TPKFree8.Size = new System.Drawing.Size(952, 591);
			this.TPKFree8.TabIndex = 20;
			// 
			// TPKAddr
			// 
			this.TPKAddr.Location = new System.Drawing.Point(4, 21);
			this.TPKAddr.Name = "TPKAddr";
			this.TPKAddr.Size = new System.Drawing.Size(952, 591);
			this.TPKAddr.TabIndex = 1;
			this.TPKAddr.Leave += new System.EventHandler(this.TPKAddr_Leave);
			// 
			// TPKyakusyoku
			// 
			this.TPKyakusyoku.Location = new System.Drawing.Point(4, 21);
			this.TPKyakusyoku.Name = "TPKyakusyoku";
			this.TPKyakusyoku.Size = new System.Drawing.Size(952, 591);
			this.TPKyakusyoku.TabIndex = 3;
			// 
			// TPKkazoku
			// 
			this.TPKkazoku.Location = new System.Drawing.Point(4, 21);
			this.TPKkazoku.Name = "TPKkazoku";
			this.TPKkazoku.Size = new System.Drawing.Size(952, 591);
			this.TPKkazoku.TabIndex = 5;
			// 
			// TPKgakureki
			// 
			this.TPKgakureki.Location = new System.Drawing.Point(4, 21);
			this.TPKgakureki.Name = "TPKgakureki";
			this.TPKgakureki.Size = new System.Drawing.Size(952, 591);
			this.TPKgakureki.TabIndex = 7;
			// 
			// TPKbangou
			// 
			this.TPKbangou.Location = new System.Drawing.Point(4, 21);
			this.TPKbangou.Name = "TPKbangou";
			this.TPKbangou.Size = new System.Drawing.Size(952, 591);
			this.TPKbangou.TabIndex = 9;
			// 
			// TPKkouka
			// 
			this.TPKkouka.Location = new System.Drawing.Point(4, 21);
			this.TPKkouka.Name = "TPKkouka";
			this.TPKkouka.Size = new System.Drawing.Size(952, 591);
			this.TPKkouka.TabIndex = 11;
			// 
			// TPKFree1
			// 
			this.TPKFree1.Location = new System.Drawing.Point(4, 21);
			this.TPKFree1.Name = "TPKFree1";
			this.TPKFree1.Size = new System.Drawing.Size(952, 591);
			this.TPKFree1.TabIndex = 13;
			// 
			// TPKFree3
			// 
			this.TPKFree3.Location = new System.Drawing.Point(4, 21);
			this.TPKFree3.Name = "TPKFree3";
			this.TPKFree3.Size = new System.Drawing.Size(952, 591);
			this.TPKFree3.TabIndex = 15;
			// 
			// TPKFree5
			// 
			this.TPKFree5.Location = new System.Drawing.Point(4, 21);
			this.TPKFree5.Name = "TPKFree5";
			this.TPKFree5.Size = new System.Drawing.Size(952, 591);
			this.TPKFree5.TabIndex = 17;
			// 
			// TPKFree7
			// 
			this.TPKFree7.Location = new System.Drawing.Point(4, 21);
			this.TPKFree7.Name = "TPKFree7";
			this.TPKFree7.Size = new System.Drawing.Size(952, 591);
			this.TPKFree7.TabIndex = 19;
			// 
			// TPKCalc
			// 
			this.TPKCalc.Location = new System.Drawing.Point(4, 21);
			this.TPKCalc.Name = "TPKCalc";
			this.TPKCalc.Size = new System.Drawing.Size(952, 591);
			this.TPKCalc.TabIndex = 21;
			// 
			// labelKojin_no
			// 
			this.labelKojin_no.Location = new System.Drawing.Point(8, 18);
			this.labelKojin_no.Name = "labelKojin_no";
			this.labelKojin_no.Size = new System.Drawing.Size(136, 19);
			this.labelKojin_no.TabIndex = 2;
			this.labelKojin_no.Text = "個人番号";
			this.labelKojin_no.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// textBoxKojinCd
			// 
			this.textBoxKojinCd.Location = new System.Drawing.Point(152, 16);
			this.textBoxKojinCd.Name = "textBoxKojinCd";
			this.textBoxKojinCd.TabIndex = 3;
			this.textBoxKojinCd.Text = "textBox1";
			this.textBoxKojinCd.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxKojinCd_KeyDown);
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(264, 18);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(39, 19);
			this.label2.TabIndex = 2;
			this.label2.Text = "氏名";
			// 
			// textBoxShimei
			// 
			this.textBoxShimei.Location = new System.Drawing.Point(312, 16);
			this.textBoxShimei.Name = "textBoxShimei";
			this.textBoxShimei.Size = new System.Drawing.Size(328, 23);
			this.textBoxShimei.TabIndex = 3;
			this.textBoxShimei.Text = "textBox1";
			// 
			// buttonAdd
			// 
			this.buttonAdd.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
			this.buttonAdd.Location = new System.Drawing.Point(16, 688);
			this.buttonAdd.Name = "buttonAdd";
			this.buttonAdd.Size = new System.Drawing.Size(75, 32);
			this.buttonAdd.TabIndex = 0;
			this.buttonAdd.Text = "追加";
			this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
			// 
			// buttonChange
			// 
			this.buttonChange.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
			this.buttonChange.Location = new System.Drawing.Point(96, 688);
			this.buttonChange.Name = "buttonChange";
			this.buttonChange.Size = new System.Drawing.Size(75, 32);
			this.buttonChange.TabIndex = 0;
			this.buttonChange.Text = "修正";
			this.buttonChange.Click += new System.EventHandler(this.buttonChange_Click);
			// 
			// buttonDelete
			// 
			this.buttonDelete.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
			this.buttonDelete.Location = new System.Drawing.Point(176, 688);
			this.buttonDelete.Name = "buttonDelete";
			this.buttonDelete.Size = new System.Drawing.Size(75, 32);
			this.buttonDelete.TabIndex = 0;
			this.buttonDelete.Text = "削除";
			this.buttonDelete.Click += new System.EventHandler(this.buttonDelete_Click);
			// 
			// buttonPrev
			// 
			this.buttonPrev.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
			this.buttonPrev.Location = new System.Drawing.Point(272, 688);
			this.buttonPrev.Name = "buttonPrev";
			this.buttonPrev.Size = new System.Drawing.Size(32, 32);
			this.buttonPrev.TabIndex = 0;
			this.buttonPrev.Text = "≪";
			this.buttonPrev.Click += new System.EventHandler(this.buttonPrev_Click);
			// 
			// buttonNext
			// 
			this.buttonNext.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
			this.buttonNext.Location = new System.Drawing.Point(408, 688);
			this.buttonNext.Name = "buttonNext";
			this.buttonNext.Size = new System.Drawing.Size(32, 32);
			this.buttonNext.TabIndex = 0;
			this.buttonNext.Text = "≫";
			this.buttonNext.Click += new System.EventHandler(this.buttonNext_Click);
			// 
			// textBoxCurrPos
			// 
			this.textBoxCurrPos.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
			this.textBoxCurrPos.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.textBoxCurrPos.Location = new System.Drawing.Point(304, 692);
			this.textBoxCurrPos.Name = "textBoxCurrPos";
			this.textBoxCurrPos.Size = new System.Drawing.Size(56, 23);
			this.textBoxCurrPos.TabIndex = 4;
			this.textBoxCurrPos.Text = "999";
			this.textBoxCurrPos.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.textBoxCurrPos.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxCurrPos_KeyDown);
			// 
			// labelTotal
			// 
			this.labelTotal.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
			this.labelTotal.AutoSize = true;
			this.labelTotal.Location = new System.Drawing.Point(360, 694);
			this.labelTotal.Name = "labelTotal";
			this.labelTotal.Size = new System.Drawing.Size(47, 19);
			this.labelTotal.TabIndex = 5;
			this.labelTotal.Text = "/ 999";
			// 
			// panel2
			// 
			this.panel2.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
			this.panel2.Controls.Add(this.RBKensaku);
			this.panel2.Controls.Add(this.RBAll);
			this.panel2.Location = new System.Drawing.Point(448, 672);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(152, 64);
			this.panel2.TabIndex = 6;
			// 
			// RBKensaku
			// 
			this.RBKensaku.Location = new System.Drawing.Point(8, 32);
			this.RBKensaku.Name = "RBKensaku";
			this.RBKensaku.Size = new System.Drawing.Size(128, 24);
			this.RBKensaku.TabIndex = 1;
			this.RBKensaku.Text = "検索された人";
			this.RBKensaku.CheckedChanged += new System.EventHandler(this.RBKensaku_CheckedChanged);
			// 
			// RBAll
			// 
			this.RBAll.Checked = true;
			this.RBAll.Location = new System.Drawing.Point(8, 8);
			this.RBAll.Name = "RBAll";
			this.RBAll.Size = new System.Drawing.Size(64, 24);
			this.RBAll.TabIndex = 0;
			this.RBAll.TabStop = true;
			this.RBAll.Text = "全員";
			this.RBAll.CheckedChanged += new System.EventHandler(this.RBKensaku_CheckedChanged);
			// 
			// button2
			// 
			this.button2.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
			this.button2.Location = new System.Drawing.Point(616, 688);
			this.button2.Name = "button2";
			this.button2.Size = new System.Drawing.Size(75, 32);
			this.button2.TabIndex = 0;
			this.button2.Text = "印刷";
			this.button2.Click += new System.EventHandler(this.button2_Click);
			// 
			// FormKojinDataMente
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(8, 16);
			this.ClientSize = new System.Drawing.Size(1016, 734);
			this.Controls.Add(this.panel2);
			this.Controls.Add(this.labelTotal);
			this.Controls.Add(this.textBoxCurrPos);
			this.Controls.Add(this.textBoxKojinCd);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.textBoxShimei);
			this.Controls.Add(this.labelKojin_no);
			this.Controls.Add(this.tabControl1);
			this.Controls.Add(this.buttonClose);
			this.Controls.Add(this.buttonAdd);
			this.Controls.Add(this.buttonChange);
			this.Controls.Add(this.buttonDelete);
			this.Controls.Add(this.buttonPrev);
			this.Controls.Add(this.buttonNext);
            this.Controls.Add(this.button2);
            this.Font = new System.Drawing.Font("ＭＳ ゴシック", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.Name = "FormKojinDataMente";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "個人データメンテナンス";
			this.Load += new System.EventHandler(this.FormKojinDataMente_Load);
			this.tabControl1.ResumeLayout(false);
			this.TPKMaster.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this.panelSex.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Write-only; read once in Load, after the list has been fetched.
		/// </summary>
		public string Kojin_cd
		{
			set
			{
				this.FKojin_cd = value;
			}
		}

		private void buttonClose_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// Creates the zTextBox and zComboBox fields on the master tab, then empties tabControl1
		/// and records the candidate pages in tabs. The eight free pages are included only when
		/// ClassKojinData.IsGentei() returns false, and TPKCalc always comes last. The ListView is
		/// created here but is placed on a page only by GetData.
		/// </summary>
		private void MyInitializeComponent()
		{
			ZTBSei = new zTextBox();
			ZTBMei = new zTextBox();
			ZTBKSei = new zTextBox();
			ZTBKMei = new zTextBox();
			ZTBRSei = new zTextBox();
			ZTBRMei = new zTextBox();
			ZTBBirthday = new zTextBox();
			ZTBJoinDate = new zTextBox();
			ZTBQuitDate = new zTextBox();
			ZTBQuitReason = new zTextBox();
			ZTBAgeYY = new zTextBox();
			ZTBAgeMM = new zTextBox();
			ZTBKeizokuYY = new zTextBox();
			ZTBKeizokuMM = new zTextBox();
			myListView = new System.Windows.Forms.ListView();
			ZCB_syain_kubun = new zComboBox();
			ZCB_join_kubun = new zComboBox();

			this.TPKMaster.Controls.Add(ZTBSei);
			this.TPKMaster.Controls.Add(ZTBMei);
			this.TPKMaster.Controls.Add(ZTBKSei);
			this.TPKMaster.Controls.Add(ZTBKMei);
			this.TPKMaster.Controls.Add(ZTBRSei);
			this.TPKMaster.Controls.Add(ZTBRMei);
			this.TPKMaster.Controls.Add(ZTBBirthday);
			this.TPKMaster.Controls.Add(ZTBJoinDate);
			this.TPKMaster.Controls.Add(ZTBQuitDate);
			this.TPKMaster.Controls.Add(ZTBQuitReason);
			this.TPKMaster.Controls.Add(ZTBAgeYY);
			this.TPKMaster.Controls.Add(ZTBAgeMM);
			this.TPKMaster.Controls.Add(ZTBKeizokuYY);
			this.TPKMaster.Controls.Add(ZTBKeizokuMM);
			this.TPKMaster.Controls.Add(ZCB_syain_kubun);
			this.TPKMaster.Controls.Add(ZCB_join_kubun);

			#region 共通部分
			ZTBSei.Location = new System.Drawing.Point(168, 40);
			ZTBSei.Name = "ZTBSei";
			ZTBSei.Size = new System.Drawing.Size(180, 23);
			ZTBSei.TabIndex = 0;
			ZTBSei.Text = "ZTBSei";
			ZTBSei.ImeMode = ImeMode.On;

			ZTBMei.Location = new System.Drawing.Point(496, 40);
			ZTBMei.Name = "ZTBMei";
			ZTBMei.Size = new System.Drawing.Size(180, 23);
			ZTBMei.TabIndex = 1;
			ZTBMei.Text = "ZTBMei";
			ZTBMei.ImeMode = ImeMode.On;

			ZTBKSei.Location = new System.Drawing.Point(168, 84);
			ZTBKSei.Name = "ZTBKSei";
			ZTBKSei.Size = new System.Drawing.Size(180, 23);
			ZTBKSei.TabIndex = 2;
			ZTBKSei.Text = "ZTBKSei";
			ZTBKSei.ImeMode = ImeMode.On;

			ZTBKMei.Location = new System.Drawing.Point(496, 84);
			ZTBKMei.Name = "ZTBKMei";
			ZTBKMei.Size = new System.Drawing.Size(180, 23);
			ZTBKMei.TabIndex = 3;
			ZTBKMei.Text = "ZTBKMei";
			ZTBKMei.ImeMode = ImeMode.On;

			ZTBRSei.Location = new System.Drawing.Point(168, 128);
			ZTBRSei.Name = "ZTBRSei";
			ZTBRSei.Size = new System.Drawing.Size(180, 23);
			ZTBRSei.TabIndex = 4;
			ZTBRSei.Text = "ZTBRSei";
			ZTBRSei.ImeMode = ImeMode.Off;

			ZTBRMei.Location = new System.Drawing.Point(496, 128);
			ZTBRMei.Name = "ZTBRMei";
			ZTBRMei.Size = new System.Drawing.Size(180, 23);
			ZTBRMei.TabIndex = 5;
			ZTBRMei.Text = "ZTBRMei";
			ZTBRMei.ImeMode = ImeMode.Off;

			ZTBBirthday.Location = new System.Drawing.Point(168, 216);
			ZTBBirthday.Name = "ZTBBirthday";
			ZTBBirthday.Size = new System.Drawing.Size(88, 23);
			ZTBBirthday.TabIndex = 7;
			ZTBBirthday.Text = "ZTBBirthday";
			ZTBBirthday.ImeMode = ImeMode.Off;
			ZTBBirthday.Validated += new System.EventHandler(this.ZTBBirthday_Validated);
			ZTBJoinDate.Location = new System.Drawing.Point(168, 260);
			ZTBJoinDate.Name = "ZTBJoinDate";
			ZTBJoinDate.Size = new System.Drawing.Size(88, 23);
			ZTBJoinDate.TabIndex = 8;
			ZTBJoinDate.Text = "ZTBJoinDate";
			ZTBJoinDate.ImeMode = ImeMode.Off;
			ZTBJoinDate.Validated += new System.EventHandler(this.ZTBJoinDate_Validated);
			ZTBQuitDate.Location = new System.Drawing.Point(168, 304);
			ZTBQuitDate.Name = "ZTBQuitDate";
			ZTBQuitDate.Size = new System.Drawing.Size(88, 23);
			ZTBQuitDate.TabIndex = 9;
			ZTBQuitDate.Text = "ZTBQuitDate";
			ZTBQuitDate.ImeMode = ImeMode.Off;
			ZTBQuitDate.Validated += new System.EventHandler(this.ZTBQuitDate_Validated);

			ZTBQuitReason.Location = new System.Drawing.Point(421, 304);
			ZTBQuitReason.Name = "ZTBQuitReason";
			ZTBQuitReason.Size = new System.Drawing.Size(400, 23);
			ZTBQuitReason.TabIndex = 9;
			ZTBQuitReason.Text = "ZTBQuitReason";
			ZTBQuitReason.ImeMode = ImeMode.On;

			ZTBAgeYY.Location = new System.Drawing.Point(421, 216);
			ZTBAgeYY.Name = "ZTBAgeYY";
			ZTBAgeYY.Size = new System.Drawing.Size(48, 23);
			ZTBAgeYY.TabStop = false;
			ZTBAgeYY.Text = "ZTBAgeYY";

			ZTBAgeMM.Location = new System.Drawing.Point(616, 216);
			ZTBAgeMM.Name = "ZTBAgeMM";
			ZTBAgeMM.Size = new System.Drawing.Size(48, 23);
			ZTBAgeMM.TabStop = false;
			ZTBAgeMM.Text = "ZTBAgeMM";

			ZTBKeizokuYY.Location = new System.Drawing.Point(421, 260);
			ZTBKeizokuYY.Name = "textBox14";
			ZTBKeizokuYY.Size = new System.Drawing.Size(48, 23);
			ZTBKeizokuYY.TabStop = false;
			ZTBKeizokuYY.Text = "textBox3";

			ZTBKeizokuMM.Location = new System.Drawing.Point(616, 260);
			ZTBKeizokuMM.Name = "ZTBKeizokuMM";
			ZTBKeizokuMM.Size = new System.Drawing.Size(48, 23);
			ZTBKeizokuMM.TabStop = false;
			ZTBKeizokuMM.Text = "ZTBKeizokuMM";

			#endregion
			this.tabControl1.Controls.Clear();

			tabs = new System.Collections.ArrayList();
			tabs.Add(TPKMaster);
			tabs.Add(TPKAddr);
			tabs.Add(TPKHaizoku);
			tabs.Add(TPKyakusyoku);
			tabs.Add(TPKshikaku);
			tabs.Add(TPKkazoku);
			tabs.Add(TPKmenkyo);
			tabs.Add(TPKgakureki);
			tabs.Add(TPKkenshin);
			tabs.Add(TPKbangou);
			tabs.Add(TPKshinkoku);
			tabs.Add(TPKkouka);
			tabs.Add(TPKmoney);

			if (!ClassKojinData.IsGentei())
			{
				tabs.Add(TPKFree1);
				tabs.Add(TPKFree2);
				tabs.Add(TPKFree3);
				tabs.Add(TPKFree4);
				tabs.Add(TPKFree5);
				tabs.Add(TPKFree6);
				tabs.Add(TPKFree7);
				tabs.Add(TPKFree8);

			}
			tabs.Add(this.TPKCalc);

			myListView.Dock = System.Windows.Forms.DockStyle.Fill;
			myListView.Location = new System.Drawing.Point(0, 0);
			myListView.Name = "myListView";
			myListView.Size = new System.Drawing.Size(728, 387);
			myListView.TabIndex = 0;
			myListView.View = System.Windows.Forms.View.Details;
			myListView.FullRowSelect = true;
			// 
			// ZCB_syain_kubun
			// 
			ZCB_syain_kubun.DropDownStyle = ComboBoxStyle.DropDownList;
			ZCB_syain_kubun.Location = new System.Drawing.Point(168, 348);
			ZCB_syain_kubun.Name = "ZCB_syain_kubun";
			ZCB_syain_kubun.Size = new System.Drawing.Size(121, 24);
			ZCB_syain_kubun.TabIndex = 10;

			// 雇用区分
			// ZCB_join_kubun
			// 
			ZCB_join_kubun.DropDownStyle = ComboBoxStyle.DropDownList;
			ZCB_join_kubun.Location = new System.Drawing.Point(421, 344);
			ZCB_join_kubun.Name = "cb_join_kubun";
			ZCB_join_kubun.Size = new System.Drawing.Size(121, 24);
			ZCB_join_kubun.TabIndex = 11;

		}

		/// <summary>
		/// Reloads FKojinList for the chosen radio button and clamps FCurrPos to the new size. For
		/// example, a position of 7 with 5 people becomes 4. In search mode the join runs from
		/// kensaku_kekka outward, so a search hit with no kmaster row still appears, with empty
		/// names.
		/// </summary>
		private void GetKojinList()
		{
			// Requires FKojinList to exist, which Load ensures before the first call; clearing
			// first makes every call a full reload.
			FKojinList.Clear();

			string sql_get_kojinlist = "";

			if (RBAll.Checked)
				sql_get_kojinlist =
					"select kojin_cd, sei, mei from kmaster order by kojin_cd";
			else if (RBKensaku.Checked)
				sql_get_kojinlist = 
					"select kensaku_kekka.kojin_cd, kmaster.sei, kmaster.mei from kensaku_kekka left outer join kmaster using (kojin_cd) where kensaku_kekka.user_id = :user_id order by kojin_cd";
			NpgsqlCommand nCom = new NpgsqlCommand(sql_get_kojinlist, FormMain.GlobalCon);
			// The parameter is added only for the search query, the only one that refers to
			// :user_id.
			if (!RBAll.Checked && RBKensaku.Checked)
			{
				nCom.Parameters.Add(new NpgsqlParameter("user_id", System.Data.DbType.String));
				nCom.Parameters["user_id"].Value = FormMain.User_id;
			}
			System.Data.DataTableReader myReader = ClassKojinData.ReadAll(nCom);
			while (myReader.Read())
			{
				Hashtable ht = new Hashtable();
				for (int i = 0; i < myReader.FieldCount ; i++)
				{
					// Each column name becomes a key and each value is stored as a string, so a
					// NULL name is kept as an empty string.
					ht.Add(myReader.GetName(i), myReader[i].ToString());
				}
				FKojinList.Add(ht);
			}
			labelTotal.Text = "/ " + this.FKojinList.Count.ToString();

			// With an empty list the second check sets FCurrPos to -1; GetData and the print
			// button test Count before they index the list.
			if (FCurrPos < 0)
				FCurrPos = 0;
			if (FCurrPos >= FKojinList.Count)
				FCurrPos = FKojinList.Count - 1;

		}

		/// <summary>
		/// Empties every zTextBox on the master tab by setting Value to null, along with the code,
		/// the name and the photo. Radio buttons and combo boxes keep their previous state.
		/// </summary>
		private void ClearWindow()
		{
			for (int i = 0; i < this.TPKMaster.Controls.Count; i++)
				if (this.TPKMaster.Controls[i] is zTextBox)
					(this.TPKMaster.Controls[i] as zTextBox).Value = null;
			this.textBoxKojinCd.Text = "";
			this.textBoxShimei.Text = "";
			this.pictureBoxFace.Image = null;

		}

		/// <summary>
		/// Builds a SELECT for one table number from its info_field rows in field_no order. For
		/// example, fields eda (plain) and kbn (a meisyou_master lookup at field_no 2) give "select
		/// eda,san_2.item_name as kbn,san_2.item_no as kbn_no from &lt;table&gt; left outer join
		/// meisyou_master san_2 on (...) where kojin_cd = :kojin_cd order by ...". A table number
		/// of zero or less returns an empty string.
		/// </summary>
		private string MakeSQL(int table_no)
		{
			// A tab whose Tag was never set converts to 0 and ends here with an empty string.
			if (table_no > 0)
			{
				string name_e = ClassKojinData.GetTableNameE(table_no);

				string sql_make = "select ";

				string sql_sel_field = "select name_e, sansyou_table, field_no, data_type from info_field where table_no = :table_no order by field_no";
				NpgsqlCommand nCom_sf = new NpgsqlCommand(sql_sel_field, FormMain.GlobalCon);
				nCom_sf.Parameters.Add(new NpgsqlParameter("table_no", System.Data.DbType.Int32));
				nCom_sf.Parameters["table_no"].Value = table_no;
				System.Data.DataTableReader nDr_sf = ClassKojinData.ReadAll(nCom_sf);
				string myList = "";
				System.Collections.ArrayList myJoins = new System.Collections.ArrayList();

				while (nDr_sf.Read())
				{
					// Each lookup gets the alias san_<field_no>, so two lookups into the same
					// master stay distinct. The join also matches table_no and field_no, because
					// one meisyou_master holds items for many fields.
					if (nDr_sf["sansyou_table"].ToString() == "meisyou_master")
					{
						// 参照先の表は名称マスタ

						string myjoin =
							" left outer join " + nDr_sf["sansyou_table"].ToString() + " san_" +
										nDr_sf["field_no"].ToString() +
										" on (" +
											name_e + "." + nDr_sf["name_e"].ToString() +
											" = san_" + nDr_sf["field_no"].ToString() + ".item_no" + 
											" and san_" + nDr_sf["field_no"].ToString() + ".table_no = " + table_no +
											" and san_" + nDr_sf["field_no"].ToString() + ".field_no = " + nDr_sf["field_no"].ToString() + 
										") ";
						// Selects both the item name, under the column's own name, and the raw
						// item number, under name_e plus "_no".
						myList = myList +
							",san_" + nDr_sf["field_no"].ToString() +
							".item_name as " + nDr_sf["name_e"].ToString() +
							",san_" + nDr_sf["field_no"].ToString() +
							".item_no as " + nDr_sf["name_e"].ToString() + "_no " ;

						myJoins.Add(myjoin);
					}
					else if (nDr_sf["sansyou_table"].ToString() == "haizoku_master")
					{
						// 参照先の表は配属マスタ
						string myjoin = " left outer join :sansyou_table san_:field_no on ( :table_name.:name_e = san_:field_no.haizoku_no )";
						// These placeholders are filled by String.Replace, not bound as
						// parameters. A haizoku lookup yields only haizoku_name under the column's
						// name, with no "_no" column.
						myjoin = myjoin.Replace(":sansyou_table", "haizoku_master");
						myjoin = myjoin.Replace(":field_no", nDr_sf["field_no"].ToString());
						myjoin = myjoin.Replace(":table_name", name_e);
						myjoin = myjoin.Replace(":name_e", nDr_sf["name_e"].ToString());

						string myFields = ",san_:field_no.haizoku_name as :name_e";
						myFields = myFields.Replace(":field_no", nDr_sf["field_no"].ToString());
						myFields = myFields.Replace(":name_e", nDr_sf["name_e"].ToString());

						myList = myList + myFields;
						myJoins.Add(myjoin);

					}
					else if (nDr_sf["data_type"].ToString() == "boolean")
					{
						// Boolean columns are turned into display marks in SQL, so the list
						// receives them as text.
						myList = myList +
							",case " + nDr_sf["name_e"].ToString() + " when true then '○' else '×' end as " + nDr_sf["name_e"].ToString();
					}
					else
					{
						myList = myList + "," + nDr_sf["name_e"].ToString();
					}
				}

				// Substring(1) drops the comma that each field fragment starts with. The table
				// needs at least one info_field row, since Substring(1) of an empty string throws.
				sql_make = sql_make + myList.Substring(1) + " from " + name_e;

				for (int i = 0 ; i < myJoins.Count ; i++)
				{
					sql_make += myJoins[i].ToString();
				}
			
				sql_make = sql_make + " where kojin_cd = :kojin_cd ";

				// Table 1 holds one row per person, so it needs no ordering; other tables sort by
				// the field name that GetOrderFieldNameE returns.
				if (table_no == 1)
				{
					// 個人マスタなら並び順不要
				}
				else
				{
					sql_make = sql_make + " order by " + ClassKojinData.GetOrderFieldNameE(table_no);
				}
				return sql_make;
			}
			return "";
		}

		/// <summary>
		/// An oid of 0 clears the picture without touching the database.
		/// </summary>
		private void GetImageFace(int oid)
		{
			if (oid == 0)
			{
				this.pictureBoxFace.Image = null;
				return;
			}
			this.pictureBoxFace.Image = ClassKojinData.GetImageData(oid);

		}

		/// <summary>
		/// Redraws the current person for the selected tab inside SuspendLayout/ResumeLayout. Each
		/// early return resumes layout too, so the form is never left suspended. It returns early
		/// while FKojinList is still null or empty.
		/// </summary>
		private void GetData()
		{
			this.SuspendLayout();
			ClearWindow();

			// The shown position is one-based; with an empty list FCurrPos is -1, so the box shows
			// 0.
			this.textBoxCurrPos.Text = Convert.ToString(FCurrPos + 1);

			if (FKojinList == null)
			{
				this.ResumeLayout();
				return;
			}
			if (FKojinList.Count == 0)
			{
				this.ResumeLayout();
				return;
			}

			Hashtable ht = (Hashtable)FKojinList[FCurrPos];
			textBoxKojinCd.Text = ht["kojin_cd"].ToString();
			// The family and given names are joined with a full-width space.
			textBoxShimei.Text = ht["sei"].ToString() + "　" + ht["mei"].ToString();

			myListView.Items.Clear();
			myListView.Columns.Clear();

			string myKojinCd = ht["kojin_cd"].ToString();

			// The selected tab's Tag holds its table number, which SetHyoumei set.
			string sql_select_kojin = this.MakeSQL(Convert.ToInt32(this.tabControl1.SelectedTab.Tag));
			NpgsqlCommand nCom = new NpgsqlCommand(sql_select_kojin, FormMain.GlobalCon);
			nCom.Parameters.Add(new NpgsqlParameter("kojin_cd", System.Data.DbType.String));
			nCom.Parameters["kojin_cd"].Value = myKojinCd;
			System.Data.DataTableReader nDr = ClassKojinData.ReadAll(nCom);

			if (tabControl1.SelectedTab != TPKMaster)
			{
				// A control has one parent, so adding the shared ListView here moves it off the
				// previously selected page.
				this.tabControl1.SelectedTab.Controls.Add(myListView);
				// 表が変わるとき、カラム情報を表示する
				for (int i = 0; i < nDr.FieldCount; i++)
				{
					// kojin_cd is skipped both in the headers and in the cells, so they stay
					// aligned with each other.
					if (nDr.GetName(i) == "kojin_cd")
						continue;
					ColumnHeader mch = new ColumnHeader();
					mch.Text = ClassKojinData.GetFieldNameJ((int)this.tabControl1.SelectedTab.Tag, nDr.GetName(i));
					myListView.Columns.Add(mch);
				}
			}

			while (nDr.Read())
			{
				// 個人マスタは（レコードが複数ないので）直接表示
				if (tabControl1.SelectedTab == TPKMaster)
				{
					this.ZTBSei.Value = nDr["sei"].ToString();
					this.ZTBMei.Value = nDr["mei"].ToString();
					this.ZTBKSei.Value = nDr["ksei"].ToString();
					this.ZTBKMei.Value = nDr["kmei"].ToString();
					this.ZTBRSei.Value = nDr["rsei"].ToString();
					this.ZTBRMei.Value = nDr["rmei"].ToString();
					this.ZTBBirthday.Value = ClassUtils.DateTimeVal(nDr["birthday"]);
					this.ZTBAgeYY.Value = ClassUtils.Int32Val(nDr["ageyy"]);
					this.ZTBAgeMM.Value = ClassUtils.Int32Val(nDr["agemm"]);
					this.ZTBJoinDate.Value = ClassUtils.DateTimeVal(nDr["joindate"]);
					this.ZTBKeizokuYY.Value = ClassUtils.Int32Val(nDr["keizokuyy"]);
					this.ZTBKeizokuMM.Value = ClassUtils.Int32Val(nDr["keizokumm"]);
					this.ZTBQuitDate.Value = ClassUtils.DateTimeVal(nDr["quitdate"]);
					this.ZTBQuitReason.Value = nDr["quitreason"].ToString();
					this.ZCB_syain_kubun.Selected_item_name = nDr["syain_kubun"].ToString();
					this.ZCB_join_kubun.Selected_item_name = nDr["join_kubun"].ToString();
					// sex comes back as text matching the radio captions. Any other value leaves
					// both buttons as they were, because ClearWindow does not reset them.
					if (nDr["sex"].ToString() == "男性")
						this.RBMale.Checked = true;
					else if (nDr["sex"].ToString() == "女性")
						this.RBFemale.Checked = true;
					GetImageFace(ClassUtils.Int32Val(nDr["image_face"]));
				}
				// 個人マスタ以外は複数レコード対応の為リストビュー表示
				else
				{
					// The first "eda" column becomes the item's main text, so change and delete
					// can read the branch number from SubItems[0]. This relies on eda being the
					// first column after kojin_cd, because lvi is created only there.
					bool fEda = false;
					ListViewItem lvi = null;
					for (int i = 0; i < nDr.FieldCount; i++)
					{
						if (nDr.GetName(i) == "kojin_cd")
							continue;

						if (!fEda && nDr.GetName(i) == "eda")
						{
							lvi = new ListViewItem(nDr[i].ToString());
							fEda = true;
							continue;
						}

						// Formats each value by its column's CLR type: DateTime as a date, int as
						// an integer, anything else as text.
						lvi.SubItems.Add(ClassUtils.AutoFormat(nDr[i].ToString(), nDr.GetFieldType(i) == typeof(DateTime) ? NpgsqlDbType.Date : nDr.GetFieldType(i) == typeof(int) ? NpgsqlDbType.Integer : NpgsqlDbType.Text));
					}

					myListView.Items.Add(lvi);
				}
			}

			// Columns with an empty header get width 0 and are hidden; -2 makes the ListView size
			// a column to fit its header.
			foreach (ColumnHeader mch in myListView.Columns)
				mch.Width = mch.Text == "" ? 0 : -2;

			this.ResumeLayout();
		}

		/// <summary>
		/// true is the browse layout: navigation, change, delete and close are on, while OK, Cancel
		/// and the photo group are off. false reverses this for editing. buttonAdd is left to
		/// SetUpdateButtons.
		/// </summary>
		private void EnableButtons(bool ff)
		{
			this.buttonChange.Enabled = ff;
			this.buttonDelete.Enabled = ff;
			this.buttonPrev.Enabled = ff;
			this.textBoxCurrPos.Enabled = ff;
			this.buttonNext.Enabled = ff;
			this.buttonKMasterOK.Enabled = !ff;
			this.buttonKMasterCancel.Enabled = !ff;
			this.buttonClose.Enabled = ff;
			groupBox1.Visible = !ff;
		}

		/// <summary>
		/// Only zTextBox children of the master tab are affected, so the age and service boxes lock
		/// and unlock together with the others.
		/// </summary>
		private void ZTextBoxReadOnly(bool flg)
		{
			for (int i = 0; i < this.TPKMaster.Controls.Count; i++)
				if (this.TPKMaster.Controls[i] is zTextBox)
					(this.TPKMaster.Controls[i] as zTextBox).ReadOnly = flg;
		}

		/// <summary>
		/// Any mode string other than the three named ones changes nothing. Add and change differ
		/// only in the value stored in FCurrMode.
		/// </summary>
		private void CurrMode(string mode)
		{
			// 一覧表示モード
			if (mode == "browse")
			{
				FCurrMode = "browse";
				this.ZTextBoxReadOnly(true);
				this.textBoxShimei.ReadOnly = true;
				this.EnableButtons(true);
				// The code box stays editable in browse mode because Enter in it seeks a person;
				// in edit modes it is locked so the key being saved cannot change.
				this.textBoxKojinCd.ReadOnly = false;
			}
			// 追加モード
			else if (mode == "add")
			{
				FCurrMode = "add";
				this.ZTextBoxReadOnly(false);
				this.EnableButtons(false);
				this.ZTBSei.Focus();
				this.textBoxKojinCd.ReadOnly = true;
			}
			// 修正モード
			else if (mode == "change")
			{
				FCurrMode = "change";
				this.ZTextBoxReadOnly(false);
				this.EnableButtons(false);
				this.ZTBSei.Focus();
				this.textBoxKojinCd.ReadOnly = true;
			}

		}

		/// <summary>
		/// For table 1, the master-tab label named "label_" + name_e is given that field's name_j.
		/// For example, the row with name_e "sei" relabels label_sei. The picture box is then
		/// resized from the width and height of the oid field named image_face.
		/// </summary>
		private void SetKoumokumei()
		{
			this.labelKojin_no.Text = FormMain.KojinCdName;

			string sql_get_name_j = "select name_j, name_e from info_field where table_no = 1";
			NpgsqlCommand nCom = new NpgsqlCommand(sql_get_name_j, FormMain.GlobalCon);
			System.Data.DataTableReader nDr = ClassKojinData.ReadAll(nCom);
			while (nDr.Read())
			{
				for (int i = 0; i < this.TPKMaster.Controls.Count; i++)
				{
					if (this.TPKMaster.Controls[i] is Label
						&& (this.TPKMaster.Controls[i] as Label).Name == "label_" + nDr["name_e"].ToString())
					{
						(this.TPKMaster.Controls[i] as Label).Text = nDr["name_j"].ToString();
					}
				}
				
			}

			// 顔写真
			sql_get_name_j = "select name_e, width, height from info_field where data_type = 'oid'";
			nCom = new NpgsqlCommand(sql_get_name_j, FormMain.GlobalCon);
			nDr = ClassKojinData.ReadAll(nCom);
			while (nDr.Read())
			{

				if (nDr["name_e"].ToString() == "image_face")
				{
					this.pictureBoxFace.Size = new Size(Convert.ToInt32(nDr["width"]), Convert.ToInt32(nDr["height"]));
				}
			}
		}

		/// <summary>
		/// Matches each info_table row to a page whose lowercased name equals "tp" + name_e; for
		/// example, TPKMaster matches name_e "kmaster". The page gets its caption and its table
		/// number as Tag, and unmatched pages keep a null Tag.
		/// </summary>
		private void SetHyoumei()
		{
			string sql_get_info_table = "select table_no, name_j, name_e from info_table";
			NpgsqlCommand nCom = new NpgsqlCommand(sql_get_info_table, FormMain.GlobalCon);
			System.Data.DataTableReader nDr = ClassKojinData.ReadAll(nCom);
			while (nDr.Read())
			{
				foreach (TabPage tp in tabs)
				{
					if (tp.Name.ToLower() == "tp" + nDr["name_e"].ToString())
					{
						tp.Text = nDr["name_j"].ToString();
						tp.Tag = ClassUtils.Int32Val(nDr["table_no"]);
						break;
					}
				}
			}
		}

		/// <summary>
		/// Adds back each page whose table is in use and readable at the user's level, and returns
		/// the count; Load treats 0 as nothing to show.
		/// </summary>
		private int SetTabPages()
		{
			foreach (TabPage tp in tabs)
			{
				if (ClassKojinData.UseTable(Convert.ToInt32(tp.Tag)) 
					&& ClassKojinData.Readable(Convert.ToInt32(tp.Tag), FormMain.User_level))
					this.tabControl1.Controls.Add(tp);
			}
			return this.tabControl1.Controls.Count;
		}

		/// <summary>
		/// Disables every top-level control except Close, so the form can still be dismissed.
		/// </summary>
		private void NoUse()
		{
			for (int i = 0; i < this.Controls.Count; i++)
				this.Controls[i].Enabled = false;

			buttonClose.Enabled = true;
		}
		/// <summary>
		/// Order matters here. Tags must exist before SetTabPages checks them, the list must exist
		/// before GetData, and the combo boxes must be initialised before GetData selects items in
		/// them.
		/// </summary>
		private void FormKojinDataMente_Load(object sender, System.EventArgs e)
		{
			this.tabControl1.SelectedIndexChanged += new EventHandler(tabControl1_SelectedIndexChanged);

			SetHyoumei();

			if (SetTabPages() == 0)
			{
				MessageBox.Show("表示できる表がありません" + "\r\n" + "Zebra5 の管理者に連絡して閲覧できる表を設定してください");
				NoUse();
				return;
			}

			FKojinList = new ArrayList();

			this.ZCB_syain_kubun.Init(1, 16);
			this.ZCB_join_kubun.Init(1, 17);

			GetKojinList();

			this.tabControl1.SelectedTab = this.TPKMaster;
			CurrMode("browse");

			SetKoumokumei();
			GetData();
			SetUpdateButtons(Convert.ToInt32(this.tabControl1.SelectedTab.Tag));

			// Runs after the first display; when the code is absent, SeekKojinList reports it and
			// keeps the current person.
			if (FKojin_cd != "")
			{
				SeekKojinList(FKojin_cd);
			}
		}

		#region 一覧移動
		/// <summary>
		/// Clamped at the first person; with an empty list it becomes 0 and GetData then returns
		/// early on the count check.
		/// </summary>
		private void buttonPrev_Click(object sender, System.EventArgs e)
		{
			FCurrPos--;
			if (FCurrPos < 0)
				FCurrPos = 0;
			GetData();
		}

		/// <summary>
		/// Clamped at the last person; with an empty list this sets -1, which GetData tolerates.
		/// </summary>
		private void buttonNext_Click(object sender, System.EventArgs e)
		{
			FCurrPos++;
			if (FCurrPos >= FKojinList.Count)
				FCurrPos = FKojinList.Count - 1;
			GetData();
		}

		/// <summary>
		/// The typed number is one-based, so "3" selects index 2. Values of 0 or below go to the
		/// first person, and values above the count go to the last.
		/// </summary>
		private void textBoxCurrPos_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Return)
			{
				FCurrPos = ClassUtils.Int32Val(textBoxCurrPos.Text) - 1;
				if (FCurrPos < 0)
					FCurrPos = 0;
				if (FCurrPos >= FKojinList.Count)
					FCurrPos = FKojinList.Count - 1;

				GetData();
			}

		}

		#endregion

		private void TPKAddr_Leave(object sender, System.EventArgs e)
		{

		}

		/// <summary>
		/// Add, change and delete follow the write permission for this table at the user's level;
		/// this is called on load and on every tab switch.
		/// </summary>
		private void SetUpdateButtons(int table_no)
		{
			if (ClassKojinData.Writable(table_no, FormMain.User_level))
			{
				this.buttonAdd.Enabled = true;
				this.buttonChange.Enabled = true;
				this.buttonDelete.Enabled = true;
			}
			else
			{
				this.buttonAdd.Enabled = false;
				this.buttonChange.Enabled = false;
				this.buttonDelete.Enabled = false;
			}
		}

		/// <summary>
		/// A tab switch reloads the same person's data for the new table and rechecks write
		/// permission for it.
		/// </summary>
		private void tabControl1_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			this.GetData();
			SetUpdateButtons(Convert.ToInt32(this.tabControl1.SelectedTab.Tag));
		}

		/// <summary>
		/// textBoxFace is cleared first so that an earlier path is not uploaded. On the master tab
		/// a new code comes from FormNewKaiinCd; Cancel returns to browse, and otherwise the screen
		/// is cleared and stays in add mode until OK. Detail tabs edit through FormDetail in add
		/// mode and then reload.
		/// </summary>
		private void buttonAdd_Click(object sender, System.EventArgs e)
		{
			textBoxFace.Text = "";
			CurrMode("add");
			// 新規登録の場合は会員No発行モードを表示
			if (this.tabControl1.SelectedTab == TPKMaster)
			{
				using (FormNewKaiinCd frmNewKaiinCd = new FormNewKaiinCd())
				{
					DialogResult res = frmNewKaiinCd.ShowDialog();
					if (res == DialogResult.Cancel)
					{
						CurrMode("browse");
						return;
					}
					ClearWindow();
					textBoxKojinCd.Text = frmNewKaiinCd.Kojin_cd;
				}
			}

			else
			{
				using (FormDetail frmDetail = new FormDetail())
				{
					frmDetail.Table_no = (int)this.tabControl1.SelectedTab.Tag;
					frmDetail.Mode = "add";
					frmDetail.Kojin_cd = this.textBoxKojinCd.Text;
					frmDetail.ShowDialog();
					CurrMode("browse");
				}
				GetData();
			}
		}

		/// <summary>
		/// On the master tab this only unlocks the boxes, and OK saves them. Detail tabs need a
		/// selected row, whose branch number is taken from its first column.
		/// </summary>
		private void buttonChange_Click(object sender, System.EventArgs e)
		{
			textBoxFace.Text = "";
			if (this.tabControl1.SelectedTab == TPKMaster)
				CurrMode("change");
			else
			{
				// 詳細テーブルは一覧で選択された行を修正する
				if (myListView.SelectedItems.Count > 0)
				{
					this.CurrMode("change");
					using (FormDetail frmDetail = new FormDetail())
					{
						frmDetail.Table_no = (int)this.tabControl1.SelectedTab.Tag;
						frmDetail.Mode = "change";
						frmDetail.Kojin_cd = this.textBoxKojinCd.Text;
						frmDetail.Eda = Convert.ToInt32(myListView.SelectedItems[0].SubItems[0].Text);
						frmDetail.ShowDialog();
						this.GetData();
						CurrMode("browse");
					}
				}
				else
				{
					MessageBox.Show("一覧から選択してください");
				}
			}
		}

		/// <summary>
		/// Deleting on the master tab removes all of the person's data, then reloads the list and
		/// redraws. A detail deletion removes only the selected row, identified by table number and
		/// branch number.
		/// </summary>
		private void buttonDelete_Click(object sender, System.EventArgs e)
		{
			// 個人マスタ
			if (this.tabControl1.SelectedTab == TPKMaster)
			{
				DialogResult dr = MessageBox.Show(
					"表示中の" + FormMain.KojinCdName + "の人のデータを全て削除します。"
					+ "\r\n" + "いったん削除すると元には戻せません。" + "\r\n" + "削除しますか？"
					, "確認",
					MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
				if (dr == DialogResult.OK)
				{
					// The deleted code is kept for the log, because GetData below clears
					// textBoxKojinCd and refills it with the person shown next.
					string kojin_cd = this.textBoxKojinCd.Text;
					ClassKojinData.DoDeleteAll(kojin_cd);
					this.GetKojinList();
					this.GetData();

					ClassLog.Write(FormMain.GlobalCon, 
						FormMain.User_id, 
						Dns.GetHostName(), 
						"KMaster : Delete at " + kojin_cd);

				}
			}
			// 個人の詳細テーブルの場合
			else
			{
				if (myListView.SelectedItems.Count > 0)
				{
					DialogResult dr = MessageBox.Show(
						"選択されたデータを削除します。"
						, "確認",
						MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);

					if (dr == DialogResult.OK)
					{
						// The branch number comes from SubItems[0], which GetData filled from the
						// eda column.
						ClassKojinData.DoDelete(this.textBoxKojinCd.Text, Convert.ToInt32(tabControl1.SelectedTab.Tag), Convert.ToInt32(myListView.SelectedItems[0].SubItems[0].Text));
						this.GetData();
						// GetData keeps the same FCurrPos after a detail deletion, so
						// textBoxKojinCd still holds the person the row belonged to.
						ClassLog.Write(FormMain.GlobalCon, 
							FormMain.User_id, 
							Dns.GetHostName(), 
							ClassKojinData.GetTableNameE(int.Parse(tabControl1.SelectedTab.Tag.ToString())) + " : Delete at " + this.textBoxKojinCd.Text);
					}
				}
				else
				{
					MessageBox.Show("一覧から選択してください");
				}
			}
		}

		#region 個人マスタの更新

		/// <summary>
		/// While the master tab is in add or change mode, leaving it asks the user first. Yes only
		/// returns to browse mode and nothing is written here; No cancels the move. Focus on OK or
		/// Cancel skips the prompt, so their clicks proceed.
		/// </summary>
		private void TPKMaster_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (this.buttonKMasterOK.Focused)
				return;
			if (this.buttonKMasterCancel.Focused)
				return;

			if (FCurrMode != "browse")
			{
				if (MessageBox.Show(
					"データが更新されていません。" + "\r\n" +
					"更新してタブを切り替えますか？"
					, "",
					MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
					this.CurrMode("browse");
				else
					e.Cancel = true;
			}
		}

		/// <summary>
		/// Acts only on the master tab. In add mode it inserts a kmaster row; in change mode it
		/// updates the row matching textBoxKojinCd.
		/// </summary>
		private void UpdateData()
		{
			string sql_upd = "";

			if (this.tabControl1.SelectedTab == TPKMaster)
			{
				if (this.FCurrMode == "add")
				{
					sql_upd = 
						"insert into kmaster ( " +
						"kojin_cd, sei, mei, ksei, kmei, rsei, rmei, " +
						"sex, birthday, ageyy, agemm, joindate, keizokuyy, keizokumm, quitdate, quitreason, syain_kubun, join_kubun " + 
						") values ( " +
						":kojin_cd, :sei, :mei, :ksei, :kmei, :rsei, :rmei, " +
						":sex, :birthday, :ageyy, :agemm, :joindate, :keizokuyy, :keizokumm, :quitdate, :quitreason, :syain_kubun, :join_kubun " +
						") ";
				}
				else if (this.FCurrMode == "change")
				{
					sql_upd =
						"update kmaster set " +
							"sei = :sei, " +
							"mei = :mei, " +
							"ksei = :ksei, " +
							"kmei = :kmei, " +
							"rsei = :rsei, " +
							"rmei = :rmei, " +
							"sex = :sex, " +
							"birthday = :birthday, " +
							"ageyy = :ageyy, " +
							"agemm = :agemm, " +
							"joindate = :joindate, " +
							"keizokuyy = :keizokuyy, " +
							"keizokumm = :keizokumm, " +
							"quitdate = :quitdate, " +
							"quitreason = :quitreason, " +
							"syain_kubun = :syain_kubun, " +
							"join_kubun = :join_kubun " +
						"where kojin_cd = :kojin_cd " ;
				}
				NpgsqlCommand nCom_add = new NpgsqlCommand(sql_upd, FormMain.GlobalCon);

				nCom_add.Parameters.Add(new NpgsqlParameter("kojin_cd", System.Data.DbType.String));
				nCom_add.Parameters.Add(new NpgsqlParameter("sei", System.Data.DbType.String));
				nCom_add.Parameters.Add(new NpgsqlParameter("mei", System.Data.DbType.String));
				nCom_add.Parameters.Add(new NpgsqlParameter("ksei", System.Data.DbType.String));
				nCom_add.Parameters.Add(new NpgsqlParameter("kmei", System.Data.DbType.String));
				nCom_add.Parameters.Add(new NpgsqlParameter("rsei", System.Data.DbType.String));
				nCom_add.Parameters.Add(new NpgsqlParameter("rmei", System.Data.DbType.String));
				nCom_add.Parameters.Add(new NpgsqlParameter("sex", System.Data.DbType.Int32));
				nCom_add.Parameters.Add(new NpgsqlParameter("birthday", System.Data.DbType.Date));
				nCom_add.Parameters.Add(new NpgsqlParameter("ageyy", System.Data.DbType.Int32));
				nCom_add.Parameters.Add(new NpgsqlParameter("agemm", System.Data.DbType.Int32));
				nCom_add.Parameters.Add(new NpgsqlParameter("joindate", System.Data.DbType.Date));
				nCom_add.Parameters.Add(new NpgsqlParameter("keizokuyy", System.Data.DbType.Int32));
				nCom_add.Parameters.Add(new NpgsqlParameter("keizokumm", System.Data.DbType.Int32));
				nCom_add.Parameters.Add(new NpgsqlParameter("quitdate", System.Data.DbType.Date));
				nCom_add.Parameters.Add(new NpgsqlParameter("quitreason", System.Data.DbType.String));
				nCom_add.Parameters.Add(new NpgsqlParameter("syain_kubun", System.Data.DbType.Int32));
				nCom_add.Parameters.Add(new NpgsqlParameter("join_kubun", System.Data.DbType.Int32));

				nCom_add.Parameters["kojin_cd"].Value = this.textBoxKojinCd.Text;
				nCom_add.Parameters["sei"].Value = this.ZTBSei.Value;
				nCom_add.Parameters["mei"].Value = this.ZTBMei.Value;
				nCom_add.Parameters["ksei"].Value = this.ZTBKSei.Value;
				nCom_add.Parameters["kmei"].Value = this.ZTBKMei.Value;
				nCom_add.Parameters["rsei"].Value = this.ZTBRSei.Value;
				nCom_add.Parameters["rmei"].Value = this.ZTBRMei.Value;

				// sex is stored as 1 when Male is checked and as 2 otherwise, which includes the
				// case where neither button is checked.
				if (this.RBMale.Checked)
					nCom_add.Parameters["sex"].Value = 1;
				else
					nCom_add.Parameters["sex"].Value = 2;
				nCom_add.Parameters["birthday"].Value = this.ZTBBirthday.Value;
				nCom_add.Parameters["ageyy"].Value = this.ZTBAgeYY.Value;
				nCom_add.Parameters["agemm"].Value = this.ZTBAgeMM.Value;
				nCom_add.Parameters["joindate"].Value = this.ZTBJoinDate.Value;
				nCom_add.Parameters["keizokuyy"].Value = this.ZTBKeizokuYY.Value;
				nCom_add.Parameters["keizokumm"].Value = this.ZTBKeizokuMM.Value;
				nCom_add.Parameters["quitdate"].Value = this.ZTBQuitDate.Value;
				nCom_add.Parameters["quitreason"].Value = this.ZTBQuitReason.Value;
				// The combo boxes save item numbers, while GetData selects them by item name.
				nCom_add.Parameters["syain_kubun"].Value = this.ZCB_syain_kubun.Selected_item_no;
				nCom_add.Parameters["join_kubun"].Value = this.ZCB_join_kubun.Selected_item_no;
				// 空の項目は NULL で登録する
				foreach (NpgsqlParameter p in nCom_add.Parameters)
					if (p.Value == null) p.Value = DBNull.Value;

				nCom_add.ExecuteNonQuery();
			}

		}

		/// <summary>
		/// Does nothing unless a file path is given or the delete box is checked. Otherwise it
		/// unlinks the old large object if one exists, then stores the file as a new large object
		/// or writes 0. It runs after UpdateData, so in add mode the kmaster row already exists to
		/// be updated.
		/// </summary>
		private void UpdateImage()
		{
			if (textBoxFace.Text == "" && CBFaceDelete.Checked == false)
				return;
			// 既存データの削除
			// 顔写真をデータベースから削除
			string sql = "select image_face from kmaster where kojin_cd = :kojin_cd";
			NpgsqlCommand nc = new NpgsqlCommand(sql, FormMain.GlobalCon);
			nc.Parameters.Add(new NpgsqlParameter("kojin_cd", System.Data.DbType.String));
			nc.Parameters["kojin_cd"].Value = this.textBoxKojinCd.Text;
			int oid_old = ClassUtils.Int32Val(nc.ExecuteScalar());
			if (oid_old > 0)
			{
				// 存在チェック
				if (ClassKojinData.ExistsOid(oid_old))
				{
					// PostgreSQL large object calls must run inside a transaction, so each unlink
					// and each write is wrapped in one.
					NpgsqlTransaction tn = FormMain.GlobalCon.BeginTransaction();
					NpgsqlLargeObjectManager lm = new NpgsqlLargeObjectManager(FormMain.GlobalCon);

					lm.Unlink((uint)oid_old);

					tn.Commit();
				}

			}

			int newoid;

			// イメージを登録
			if (!CBFaceDelete.Checked)
			{
				NpgsqlTransaction tn = FormMain.GlobalCon.BeginTransaction();
				NpgsqlLargeObjectManager lm = new NpgsqlLargeObjectManager(FormMain.GlobalCon);

				// Create returns an unsigned oid, which is cast to int to fit the int parameter
				// used for image_face.
				newoid = (int)lm.Create();
				NpgsqlLargeObjectStream obj = lm.OpenReadWrite((uint)newoid);

				// The whole file is read into one buffer sized from its length before it is
				// written to the large object.
				FileStream bmpFile = File.OpenRead(this.textBoxFace.Text);
				byte[] buf = new Byte[bmpFile.Length];
				bmpFile.Read(buf, 0, (int)bmpFile.Length);
				obj.Write(buf, 0, buf.Length);

				obj.Close();
				tn.Commit();
			}
			else
			{
				// 0 means no photo, the value that GetImageFace treats as empty.
				newoid = 0;
			}

			sql = "update kmaster set image_face = :image_face where kojin_cd = :kojin_cd";
			nc = new NpgsqlCommand(sql, FormMain.GlobalCon);
			nc.Parameters.Add(new NpgsqlParameter("kojin_cd", System.Data.DbType.String));
			nc.Parameters.Add(new NpgsqlParameter("image_face", System.Data.DbType.Int32));
			nc.Parameters["kojin_cd"].Value = this.textBoxKojinCd.Text;
			nc.Parameters["image_face"].Value = newoid;
			nc.ExecuteNonQuery();

		}

		/// <summary>
		/// Checks that the path exists before any write, because UpdateImage opens that file. The
		/// code is captured first so the record can be found again after the list reloads.
		/// </summary>
		private void buttonKMasterOK_Click(object sender, System.EventArgs e)
		{
			// ファイル名チェック
			if (textBoxFace.Text != "" && !File.Exists(textBoxFace.Text))
			{
				MessageBox.Show("イメージファイルが見つかりません");
				return;
			}

			string kojin_cd = this.textBoxKojinCd.Text;

			this.UpdateData();
			this.UpdateImage();

			// FCurrMode still holds "add" or "change" here; CurrMode below resets it to browse.
			ClassLog.Write(FormMain.GlobalCon, 
				FormMain.User_id, 
				Dns.GetHostName(), 
				"KMaster : " + FCurrMode + " at " + kojin_cd);

			GetKojinList();

			CurrMode("browse");
			// 登録済の個人を表示
			SeekKojinList(kojin_cd);
		}

		private void buttonKMasterCancel_Click(object sender, System.EventArgs e)
		{
			CurrMode("browse");
		}

		/// <summary>
		/// Parses the typed text and falls back to DateTime.MinValue when parsing fails. It then
		/// asks the database for the years and months between the birthday and the user's kijyunbi
		/// row. For example, a birthday 30 years and 5 months before that date gives 30 and 5.
		/// </summary>
		private void ZTBBirthday_Validated(object sender, EventArgs e)
		{
			try
			{
				ZTBBirthday.Value = Convert.ToDateTime(ZTBBirthday.Text);
			}
			catch
			{
				ZTBBirthday.Value = DateTime.MinValue;
			}

			string sql_get_age = "select extract(year from age((select kijyunbi from kijyunbi where user_id = :user_id), :birthday)) as year, extract(month from age((select kijyunbi from kijyunbi where user_id = :user_id), :birthday)) as month";
			NpgsqlCommand nCom_get_age = new NpgsqlCommand(sql_get_age, FormMain.GlobalCon);
			nCom_get_age.Parameters.Add(new NpgsqlParameter("birthday", System.Data.DbType.Date));
			nCom_get_age.Parameters.Add(new NpgsqlParameter("user_id", System.Data.DbType.String));

			// A null Value is sent as DBNull.
			nCom_get_age.Parameters["birthday"].Value = ZTBBirthday.Value ?? DBNull.Value;
			nCom_get_age.Parameters["user_id"].Value  = FormMain.User_id;

			System.Data.DataTableReader nDr_get_age = ClassKojinData.ReadAll(nCom_get_age);
			while (nDr_get_age.Read())
			{
				ZTBAgeYY.Value = ClassUtils.Int32Val(nDr_get_age["year"]);
				ZTBAgeMM.Value = ClassUtils.Int32Val(nDr_get_age["month"]);
			}
		}

		/// <summary>
		/// Same pattern as the birthday handler, but it converts the box's Value and fills the
		/// service-length boxes from the join date.
		/// </summary>
		private void ZTBJoinDate_Validated(object sender, EventArgs e)
		{
			try
			{
				ZTBJoinDate.Value = Convert.ToDateTime(ZTBJoinDate.Value);
			}
			catch
			{
				ZTBJoinDate.Value = DateTime.MinValue;
			}

			string sql_get_keizoku = "select extract(year from age((select kijyunbi from kijyunbi where user_id = :user_id), :joindate)) as year, extract(month from age((select kijyunbi from kijyunbi where user_id = :user_id), :joindate)) as month";
			NpgsqlCommand nCom_get_keizoku = new NpgsqlCommand(sql_get_keizoku, FormMain.GlobalCon);

			nCom_get_keizoku.Parameters.Add(new NpgsqlParameter("joindate", System.Data.DbType.Date));
			nCom_get_keizoku.Parameters.Add(new NpgsqlParameter("user_id", System.Data.DbType.String));

			nCom_get_keizoku.Parameters["joindate"].Value = ZTBJoinDate.Value ?? DBNull.Value;
			nCom_get_keizoku.Parameters["user_id"].Value = FormMain.User_id;

			System.Data.DataTableReader nDr_get_keizoku = ClassKojinData.ReadAll(nCom_get_keizoku);
			while (nDr_get_keizoku.Read())
			{
				ZTBKeizokuYY.Value = ClassUtils.Int32Val(nDr_get_keizoku["year"]);
				ZTBKeizokuMM.Value = ClassUtils.Int32Val(nDr_get_keizoku["month"]);
			}
		}

		/// <summary>
		/// Only normalises the quit date; no other box is derived from it.
		/// </summary>
		private void ZTBQuitDate_Validated(object sender, EventArgs e)
		{
			try
			{
				ZTBQuitDate.Value = Convert.ToDateTime(ZTBQuitDate.Value);
			}
			catch
			{
				ZTBQuitDate.Value = DateTime.MinValue;
			}		
		}

		#endregion

		/// <summary>
		/// Searches FKojinList linearly for an exact code match. If none is found it shows a
		/// message and redraws the current person, which also puts that person's code back into the
		/// code box.
		/// </summary>
		private void SeekKojinList(string kojin_cd)
		{
			bool fSeek = false;
			// 指定された人を表示
			for (int i = 0; i < FKojinList.Count; i++)
			{
				Hashtable ht = (Hashtable)FKojinList[i];
				if (ht["kojin_cd"].ToString() == kojin_cd)
				{
					FCurrPos = i;

					GetData();

					fSeek = true;
					break;
				}
			}
			if (!fSeek)
			{
				MessageBox.Show("見つかりませんでした。");
				GetData();
			}
		}

		/// <summary>
		/// Enter in the code box jumps to the person with that code.
		/// </summary>
		private void textBoxKojinCd_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Return)
			{
				SeekKojinList(this.textBoxKojinCd.Text);
			}
		}

		/// <summary>
		/// Both radio buttons share this handler, so one switch fires it twice (once for the button
		/// losing its check and once for the one gaining it) and reloads each time.
		/// </summary>
		private void RBKensaku_CheckedChanged(object sender, System.EventArgs e)
		{
			GetKojinList();
			GetData();
		}

		/// <summary>
		/// Only fills in the path; the file is stored when OK is pressed.
		/// </summary>
		private void button1_Click(object sender, System.EventArgs e)
		{
			if (openFileDialog1.ShowDialog() == DialogResult.OK)
				textBoxFace.Text = openFileDialog1.FileName;
		}

		/// <summary>
		/// Opens a preview for the current person and the selected table, handing over the shared
		/// ListView as it is currently filled.
		/// </summary>
		private void button2_Click(object sender, System.EventArgs e)
		{
			using (FormPreviewPrint frm = new FormPreviewPrint())
			{
				frm.Table_no = Convert.ToInt32(tabControl1.SelectedTab.Tag);
				// With an empty list there is nobody to print.
				if (FKojinList.Count == 0)
					return;
				Hashtable ht = (Hashtable)FKojinList[FCurrPos];
				frm.Kojin_cd = ht["kojin_cd"].ToString();
				frm.DataListView = myListView;
				frm.ShowDialog();
			}
		}



	}
}
