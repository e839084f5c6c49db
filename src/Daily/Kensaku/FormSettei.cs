/*
 * Lets the user build a person search as a list of conditions (table, field, operator, value,
 * connector), turn that list into PostgreSQL text and either run it or show it. Each added row is
 * stored in listView1 with its subitems in the POS_* order. MakeSQL reads those subitems back,
 * maps the Japanese names to physical names through ClassKojinData and joins every used table to
 * kmaster on kojin_cd. The same list can be saved under a kensaku_master header with one
 * kensaku_meisai row per line, then reopened or deleted. FKensaku_no holds the number of the open
 * saved set and decides whether saving updates or inserts.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using FenroZa.com.Zebra5.Utils;
using Npgsql;


namespace FenroZa.com.Zebra5.Daily.Kensaku
{
    /// <summary>
    /// FormSettei の概要の説明です。
    /// </summary>
    public class FormSettei : System.Windows.Forms.Form
    {
        /// <summary>
        /// Subitem indexes of a list row; they must match the order in which buttonAdd2List_Click
        /// and JyoukenOpen add subitems, and index 5 sits in columnHeader6, whose width is 0, so
        /// the number is carried with the row but not shown.
        /// </summary>
        private const int POS_TABLE_NO = 0;
        private const int POS_FIELD_NO = 1;
        private const int POS_KIGOU = 2;
        private const int POS_ATAI = 3;
        private const int POS_RENKETSU = 4;
        private const int POS_ATAI_NO = 5;

        private System.Windows.Forms.Button buttonClose;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.ComboBox CBTable;
        private System.Windows.Forms.ComboBox CBField;
        private System.Windows.Forms.ComboBox CBKigou;
        private System.Windows.Forms.ComboBox CBRenketsu;
        private System.Windows.Forms.ListView listView1;
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.MenuItem menuItem1;
        private System.Windows.Forms.MenuItem menuItem2;
        private System.Windows.Forms.Button buttonAdd2List;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.ColumnHeader columnHeader3;
        private System.Windows.Forms.ColumnHeader columnHeader4;
        private System.Windows.Forms.ColumnHeader columnHeader5;
        private System.Windows.Forms.Button buttonStart;
        private System.Windows.Forms.CheckBox CBShowSQL;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.MenuItem menuItem3;
        private System.Windows.Forms.MenuItem menuItem4;
        private System.Windows.Forms.MenuItem menuItem5;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox textBoxJyoukenshikimei;
        private MenuItem menuItem6;
        private MenuItem menuItem7;
        private CheckBox cbHanten;
        private CheckBox cbKouryo;
        private FenroZa.com.Zebra5.UserControls.zComboBoxTableFieldAtai zComboBoxTableFieldAtai1;
        private ColumnHeader columnHeader6;
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Number of the saved condition set now open; 0 means none is open, and menuItem3_Click
        /// then treats saving as save-as.
        /// </summary>
        private int FKensaku_no = 0;
        /// <summary>
        /// Name and share flag taken from the save dialog and written by JyoukenSave or
        /// JyoukenSaveAs.
        /// </summary>
        private string FKensaku_mei = "";
        private bool FShare = false;

        public FormSettei()
        {
            //
            // Windows フォーム デザイナ サポートに必要です。
            //
            InitializeComponent();
            // Places zComboBoxTableFieldAtai1 in the value slot at x=496 under label4, between
            // CBKigou and CBRenketsu, after the designer controls exist.
            MyInitializeComponent();
        }
        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only a managed dispose releases the designer component container; the base class is
            // told either way.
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
            this.buttonClose = new System.Windows.Forms.Button();
            this.CBTable = new System.Windows.Forms.ComboBox();
            this.CBField = new System.Windows.Forms.ComboBox();
            this.CBKigou = new System.Windows.Forms.ComboBox();
            this.CBRenketsu = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.buttonAdd2List = new System.Windows.Forms.Button();
            this.listView1 = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader6 = new System.Windows.Forms.ColumnHeader();
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.menuItem6 = new System.Windows.Forms.MenuItem();
            this.menuItem3 = new System.Windows.Forms.MenuItem();
            this.menuItem4 = new System.Windows.Forms.MenuItem();
            this.menuItem7 = new System.Windows.Forms.MenuItem();
            this.menuItem5 = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.buttonStart = new System.Windows.Forms.Button();
            this.CBShowSQL = new System.Windows.Forms.CheckBox();
            this.button1 = new System.Windows.Forms.Button();
            this.label6 = new System.Windows.Forms.Label();
            this.textBoxJyoukenshikimei = new System.Windows.Forms.TextBox();
            this.cbHanten = new System.Windows.Forms.CheckBox();
            this.cbKouryo = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // buttonClose
            // 
            this.buttonClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonClose.Location = new System.Drawing.Point(696, 496);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new System.Drawing.Size(75, 32);
            this.buttonClose.TabIndex = 0;
            this.buttonClose.Text = "閉じる";
            // 
            // CBTable
            // 
            this.CBTable.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.CBTable.Location = new System.Drawing.Point(32, 80);
            this.CBTable.Name = "CBTable";
            this.CBTable.Size = new System.Drawing.Size(160, 24);
            this.CBTable.TabIndex = 1;
            this.CBTable.SelectedIndexChanged += new System.EventHandler(this.CBTable_SelectedIndexChanged);
            // 
            // CBField
            // 
            this.CBField.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.CBField.Location = new System.Drawing.Point(200, 80);
            this.CBField.Name = "CBField";
            this.CBField.Size = new System.Drawing.Size(160, 24);
            this.CBField.TabIndex = 1;
            this.CBField.SelectedIndexChanged += new System.EventHandler(this.CBField_SelectedIndexChanged);
            // 
            // CBKigou
            // 
            this.CBKigou.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.CBKigou.Items.AddRange(new object[] {
                                                         "＝",
                                                         "≠",
                                                         "＜",
                                                         "＞",
                                                         "≦",
                                                         "≧",
                                                         "含む",
                                                         "含まない"});
            this.CBKigou.Location = new System.Drawing.Point(368, 80);
            this.CBKigou.Name = "CBKigou";
            this.CBKigou.Size = new System.Drawing.Size(121, 24);
            this.CBKigou.TabIndex = 1;
            // 
            // CBRenketsu
            // 
            this.CBRenketsu.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.CBRenketsu.Items.AddRange(new object[] {
                                                            "ＡＮＤ",
                                                            "ＯＲ",
                                                            "ＥＮＤ"});
            this.CBRenketsu.Location = new System.Drawing.Point(664, 80);
            this.CBRenketsu.Name = "CBRenketsu";
            this.CBRenketsu.Size = new System.Drawing.Size(96, 24);
            this.CBRenketsu.TabIndex = 1;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(32, 56);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(39, 19);
            this.label1.TabIndex = 2;
            this.label1.Text = "表名";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(200, 56);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(55, 19);
            this.label2.TabIndex = 2;
            this.label2.Text = "項目名";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(368, 56);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(39, 19);
            this.label3.TabIndex = 2;
            this.label3.Text = "記号";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(496, 56);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(22, 19);
            this.label4.TabIndex = 2;
            this.label4.Text = "値";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(664, 56);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(39, 19);
            this.label5.TabIndex = 2;
            this.label5.Text = "連結";
            // 
            // buttonAdd2List
            // 
            this.buttonAdd2List.Location = new System.Drawing.Point(32, 112);
            this.buttonAdd2List.Name = "buttonAdd2List";
            this.buttonAdd2List.Size = new System.Drawing.Size(728, 32);
            this.buttonAdd2List.TabIndex = 3;
            this.buttonAdd2List.Text = "▼　リストに追加　▼";
            this.buttonAdd2List.Click += new System.EventHandler(this.buttonAdd2List_Click);
            // 
            // listView1
            // 
            this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
                                                                                        this.columnHeader1,
                                                                                        this.columnHeader2,
                                                                                        this.columnHeader3,
                                                                                        this.columnHeader4,
                                                                                        this.columnHeader5,
                        this.columnHeader6});
            this.listView1.FullRowSelect = true;
            this.listView1.Location = new System.Drawing.Point(30, 152);
            this.listView1.Name = "listView1";
            this.listView1.Size = new System.Drawing.Size(732, 288);
            this.listView1.TabIndex = 4;
            this.listView1.View = System.Windows.Forms.View.Details;
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "表名";
            this.columnHeader1.Width = 166;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "項目名";
            this.columnHeader2.Width = 166;
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "記号";
            this.columnHeader3.Width = 128;
            // 
            // columnHeader4
            // 
            this.columnHeader4.Text = "値";
            this.columnHeader4.Width = 172;
            // 
            // columnHeader5
            // 
            this.columnHeader5.Text = "連結";
            this.columnHeader5.Width = 72;
            // 
            // columnHeader6
            // 
            this.columnHeader6.Width = 0;
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                      this.menuItem1});
            // 
            // menuItem1
            // 
            this.menuItem1.Index = 0;
            this.menuItem1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                      this.menuItem6,
                                                                                      this.menuItem3,
                                                                                      this.menuItem4,
                                                                                      this.menuItem7,
                                                                                      this.menuItem5,
                                                                                      this.menuItem2});
            this.menuItem1.Text = "ファイル(&F)";
            // 
            // menuItem6
            // 
            this.menuItem6.Index = 0;
            this.menuItem6.Text = "条件式を開く(&O)";
            this.menuItem6.Click += new System.EventHandler(this.menuItem6_Click);
            // 
            // menuItem3
            // 
            this.menuItem3.Index = 1;
            this.menuItem3.Text = "条件式を保存(&S)";
            this.menuItem3.Click += new System.EventHandler(this.menuItem3_Click);
            // 
            // menuItem4
            // 
            this.menuItem4.Index = 2;
            this.menuItem4.Text = "別名で条件式を保存(&A)";
            this.menuItem4.Click += new System.EventHandler(this.menuItem4_Click);
            // 
            // menuItem7
            // 
            this.menuItem7.Index = 3;
            this.menuItem7.Text = "条件式を削除(&D)";
            this.menuItem7.Click += new System.EventHandler(this.menuItem7_Click);
            // 
            // menuItem5
            // 
            this.menuItem5.Index = 4;
            this.menuItem5.Text = "-";
            // 
            // menuItem2
            // 
            this.menuItem2.Index = 5;
            this.menuItem2.Text = "閉じる(&X)";
            this.menuItem2.Click += new System.EventHandler(this.menuItem2_Click);
            // 
            // buttonStart
            // 
            this.buttonStart.Font = new System.Drawing.Font("ＭＳ ゴシック", 24F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(128)));
            this.buttonStart.Location = new System.Drawing.Point(32, 448);
            this.buttonStart.Name = "buttonStart";
            this.buttonStart.Size = new System.Drawing.Size(248, 56);
            this.buttonStart.TabIndex = 5;
            this.buttonStart.Text = "検索開始";
            this.buttonStart.Click += new System.EventHandler(this.buttonStart_Click);
            // 
            // CBShowSQL
            // 
            this.CBShowSQL.Location = new System.Drawing.Point(296, 496);
            this.CBShowSQL.Name = "CBShowSQL";
            this.CBShowSQL.Size = new System.Drawing.Size(152, 24);
            this.CBShowSQL.TabIndex = 6;
            this.CBShowSQL.Text = "SQL文を表示する";
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(32, 504);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(152, 32);
            this.button1.TabIndex = 7;
            this.button1.Text = "リストから削除";
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(32, 16);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(72, 19);
            this.label6.TabIndex = 2;
            this.label6.Text = "条件式名";
            // 
            // textBoxJyoukenshikimei
            // 
            this.textBoxJyoukenshikimei.Location = new System.Drawing.Point(104, 14);
            this.textBoxJyoukenshikimei.Name = "textBoxJyoukenshikimei";
            this.textBoxJyoukenshikimei.ReadOnly = true;
            this.textBoxJyoukenshikimei.Size = new System.Drawing.Size(256, 23);
            this.textBoxJyoukenshikimei.TabIndex = 8;
            this.textBoxJyoukenshikimei.Text = "";
            // 
            // cbHanten
            // 
            this.cbHanten.Location = new System.Drawing.Point(296, 472);
            this.cbHanten.Name = "cbHanten";
            this.cbHanten.Size = new System.Drawing.Size(128, 24);
            this.cbHanten.TabIndex = 9;
            this.cbHanten.Text = "結果の反転";
            // 
            // cbKouryo
            // 
            this.cbKouryo.Checked = true;
            this.cbKouryo.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbKouryo.Location = new System.Drawing.Point(296, 448);
            this.cbKouryo.Name = "cbKouryo";
            this.cbKouryo.Size = new System.Drawing.Size(328, 24);
            this.cbKouryo.TabIndex = 10;
            this.cbKouryo.Text = "基準日と発令日との関連を考慮する";
            // 
            // FormSettei
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(8, 16);
            this.ClientSize = new System.Drawing.Size(792, 545);
            this.Controls.Add(this.cbKouryo);
            this.Controls.Add(this.cbHanten);
            this.Controls.Add(this.textBoxJyoukenshikimei);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.CBShowSQL);
            this.Controls.Add(this.buttonStart);
            this.Controls.Add(this.listView1);
            this.Controls.Add(this.buttonAdd2List);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.CBTable);
            this.Controls.Add(this.buttonClose);
            this.Controls.Add(this.CBField);
            this.Controls.Add(this.CBKigou);
            this.Controls.Add(this.CBRenketsu);
            this.Controls.Add(this.label6);
            this.Font = new System.Drawing.Font("ＭＳ ゴシック", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(128)));
            this.Menu = this.mainMenu1;
            this.Name = "FormSettei";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "検索条件の設定";
            this.Load += new System.EventHandler(this.FormSettei_Load);
            this.ResumeLayout(false);

        }
        #endregion

        private void MyInitializeComponent()
        {
            this.zComboBoxTableFieldAtai1 = new FenroZa.com.Zebra5.UserControls.zComboBoxTableFieldAtai();
            // 
            // zComboBoxTableFieldAtai1
            // 
            this.zComboBoxTableFieldAtai1.Location = new System.Drawing.Point(496, 80);
            this.zComboBoxTableFieldAtai1.Name = "zComboBoxTableFieldAtai1";
            this.zComboBoxTableFieldAtai1.Size = new System.Drawing.Size(160, 24);
            this.zComboBoxTableFieldAtai1.TabIndex = 1;

            this.Controls.Add(this.zComboBoxTableFieldAtai1);

        }

        /// <summary>
        /// Fills CBTable with the Japanese names of tables in info_table that are in use and have a
        /// name, keeping a table only when ClassKojinData allows it and the current User_level may
        /// read it; items are in table_no order.
        /// </summary>
        private void GetTable()
        {
            CBTable.Items.Clear();
            string sql = "select table_no, name_j from info_table where use = true and name_j != '' order by table_no";
            NpgsqlCommand cmd = new NpgsqlCommand(sql, FormMain.GlobalCon);
            DataTableReader dr = ClassKojinData.ReadAll(cmd);
            while (dr.Read())
            {
                if (ClassKojinData.UseTable(Convert.ToInt32(dr["table_no"])) == true &&
                    ClassKojinData.Readable(Convert.ToInt32(dr["table_no"]), FormMain.User_level) == true)
                {
                    CBTable.Items.Add(dr["name_j"].ToString());
                }
            }
        }

        /// <summary>
        /// Fills CBField with the Japanese field names of one table in field_no order; for every
        /// table except number 1 key fields are left out, so they can be chosen only for table 1.
        /// </summary>
        private void GetField(int table_no)
        {
            CBField.Items.Clear();

            string sqlKey = "";
            if (table_no != 1) sqlKey = " and is_keyfield = false ";

            string sql = "select name_j from info_field where table_no = :table_no " + sqlKey + "order by field_no";
            NpgsqlCommand cmd = new NpgsqlCommand(sql, FormMain.GlobalCon);
            cmd.Parameters.Add(new NpgsqlParameter("table_no", DbType.Int32));
            cmd.Parameters["table_no"].Value = table_no;
            DataTableReader dr = ClassKojinData.ReadAll(cmd);
            while (dr.Read())
            {
                CBField.Items.Add(dr["name_j"].ToString());
            }
        }

        private void FormSettei_Load(object sender, System.EventArgs e)
        {
            GetTable();
            // Only User_level 1 sees the option to show the SQL instead of running it.
            if (FormMain.User_level == 1)
            {
                CBShowSQL.Visible = true;
            }
            else
            {
                CBShowSQL.Visible = false;
            }
        }

        private void CBTable_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // The combo holds only display names, so the table number is looked up by name before
            // the field list is reloaded.
            GetField(ClassKojinData.GetTableNo(CBTable.Text));
        }

        /// <summary>
        /// Restores CBKigou to the eight operators that MakeSQL recognises; any other text would
        /// give an empty operator in the SQL.
        /// </summary>
        private void DefaultCBKigou()
        {
            CBKigou.Items.Clear();
            CBKigou.Items.AddRange(new object[] { "＝", "≠", "＜", "＞", "≦", "≧", "含む", "含まない" });
        }


        private void CBField_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // The lookup key is "table.field" in display names; item[0] is the table number and
            // item[1] the field number, which choose the values offered in
            // zComboBoxTableFieldAtai1.
            int[] item = ClassKojinData.GetTableFieldNoJ(CBTable.Text + "." + CBField.Text);
            zComboBoxTableFieldAtai1.GetAtai(item[0], item[1]);
        }

        /// <summary>
        /// Checks the five inputs in screen order and stops at the first empty one with a message,
        /// so only one message appears per click.
        /// </summary>
        private bool okInput()
        {
            if (CBTable.Text == "")
            {
                MessageBox.Show("表名を選んでください");
                return false;
            }
            if (CBField.Text == "")
            {
                MessageBox.Show("項目名を選んでください");
                return false;
            }
            if (CBKigou.Text == "")
            {
                MessageBox.Show("記号を選んでください");
                return false;
            }
            if (zComboBoxTableFieldAtai1.Text == "")
            {
                MessageBox.Show("値を設定してください");
                return false;
            }
            if (CBRenketsu.Text == "")
            {
                MessageBox.Show("連結を選んでください");
                return false;
            }
            return true;
        }

        //リストに追加
        private void buttonAdd2List_Click(object sender, System.EventArgs e)
        {
            //指定値が入力していなければ抜ける
            if (okInput() == false) return;

            //新規リストアイテムを生成
            ListViewItem itm = new ListViewItem(CBTable.Text);
            // The subitems follow the POS_* order; a row missing one would shift every later index
            // read by MakeSQL and SaveMeisai.
            itm.SubItems.Add(CBField.Text);
            itm.SubItems.Add(CBKigou.Text);
            itm.SubItems.Add(zComboBoxTableFieldAtai1.Text);
            itm.SubItems.Add(CBRenketsu.Text);
            // When the chosen value is a NoName entry its number goes into the hidden column, and
            // MakeSQL then compares with that number instead of the shown text; otherwise the
            // column holds "".
            if (zComboBoxTableFieldAtai1.SelectedItem is UserControls.NoName)
            {
                itm.SubItems.Add((zComboBoxTableFieldAtai1.SelectedItem as UserControls.NoName).No.ToString());
            }
            else
            {
                itm.SubItems.Add("");
            }

            //リストに追加
            listView1.Items.Add(itm);
        }

        //SQL文を生成する
        private string MakeSQL()
        {
            // Tables to join onto kmaster; khaizoku is always joined, because the select list and
            // the sort use khaizoku columns.
            ArrayList tableArray = new ArrayList();
            tableArray.Add("khaizoku");

            string strJyouken = "";

            for (int i = 0; i < listView1.Items.Count; i++)
            {
                //表名
                string strTable = ClassKojinData.GetTableNameE2(listView1.Items[i].SubItems[POS_TABLE_NO].Text);
                // kmaster is already the base of the FROM clause and is never joined again, and
                // Contains keeps each other table to one join however many rows use it.
                if (!tableArray.Contains(strTable) && strTable != "kmaster")
                {
                    tableArray.Add(strTable);
                }

                //項目名
                int[] noItem = ClassKojinData.GetTableFieldNoJ(listView1.Items[i].SubItems[POS_TABLE_NO].Text + "." + listView1.Items[i].SubItems[POS_FIELD_NO].Text);
                int table_no = noItem[0];
                int field_no = noItem[1];

                string strAtai = "";
                try
                {
                    // Prefers the hidden number over the shown text; if reading that column
                    // throws, the catch below falls back to the shown text.
                    if (listView1.Items[i].SubItems[POS_ATAI_NO].Text != "")
                    { 
                        strAtai = listView1.Items[i].SubItems[POS_ATAI_NO].Text;
                    }
                    else
                    {
                        strAtai = listView1.Items[i].SubItems[POS_ATAI].Text;
                    }
                }
                catch
                {
                    strAtai = listView1.Items[i].SubItems[POS_ATAI].Text;
                }
                // Backslashes are doubled and single quotes doubled, because the value is placed
                // inside an E'' string literal where both characters have special meaning.
                strAtai = strAtai.Replace("\\", "\\\\").Replace("'", "''");

                string strField = ClassKojinData.GetFieldNameE(table_no, field_no);
                string strFieldType = ClassKojinData.GetFieldType2(table_no, field_no);
                string strKugiriS = "";
                string strKugiriE = "";
                // Boolean fields take a bare true or false with no quotes; "○" becomes true and
                // every other value false.
                if (strFieldType == "boolean")
                {
                    if (strAtai == "○")
                    {
                        strAtai = "true";
                    }
                    else strAtai = "false";
                }
                else
                {
                    //date, integer, numeric, text はリテラルとして渡し、PostgreSQL側で型変換する
                    strKugiriS = "E'";
                    strKugiriE = "'";
                }

                // strKugiri wraps the value only for the two text-match operators; for example
                // field F of table T with value abc and 含む gives T.F::text like E'%abc%'.
                string strKugiri = "";
                string sg = "";
                if (listView1.Items[i].SubItems[POS_KIGOU].Text == "＝")
                {
                    sg = " = ";
                }
                else if (listView1.Items[i].SubItems[POS_KIGOU].Text == "≠")
                {
                    sg = " != ";
                }
                else if (listView1.Items[i].SubItems[POS_KIGOU].Text == "＜")
                {
                    sg = " < ";
                }
                else if (listView1.Items[i].SubItems[POS_KIGOU].Text == "＞")
                {
                    sg = " > ";
                }
                else if (listView1.Items[i].SubItems[POS_KIGOU].Text == "≦")
                {
                    sg = " <= ";
                }
                else if (listView1.Items[i].SubItems[POS_KIGOU].Text == "≧")
                {
                    sg = " >= ";
                }
                else if (listView1.Items[i].SubItems[POS_KIGOU].Text == "含む")
                {
                    // Casting to text lets like work on any column type, such as dates or numbers.
                    sg = "::text like ";
                    strKugiri = "%";
                }
                else if (listView1.Items[i].SubItems[POS_KIGOU].Text == "含まない")
                {
                    sg = "::text not like ";
                    strKugiri = "%";
                }

                // ＥＮＤ leaves renketu empty, so the last condition has no trailing connector;
                // okStart makes sure ＥＮＤ is present only on the last row.
                string renketu = "";
                if (listView1.Items[i].SubItems[POS_RENKETSU].Text == "ＡＮＤ")
                {
                    renketu = " and ";
                }
                else if (listView1.Items[i].SubItems[POS_RENKETSU].Text == "ＯＲ")
                {
                    renketu = " or ";
                }

                // Example: T, F, ＝, value 5, ＡＮＤ gives "T.F = E'5' and "; the rows are joined in
                // list order with no brackets, so and and or follow PostgreSQL precedence.
                strJyouken = strJyouken + strTable + "." + strField + sg + strKugiriS + strKugiri + strAtai + strKugiri + strKugiriE + renketu;
            }

            string strJoin = "";
            for (int i = 0; i < tableArray.Count; i++)
            {
                // Each entry becomes " left outer join X using (kojin_cd) ", so people with no row
                // in a joined table are kept until the WHERE clause filters them.
                strJoin = strJoin + " left outer join " + tableArray[i].ToString() + " using (kojin_cd) ";
            }

            //基準日と発令日
            if (cbKouryo.Checked == true)
            {
                // ttt holds, for each kojin_cd, the latest hatsureibi on or before the current
                // user's kijyunbi; User_id is escaped the same way as the condition values.
                strJoin = strJoin + ", (select kojin_cd, max(hatsureibi) as hatsureibi from khaizoku join kijyunbi on (khaizoku.hatsureibi <= kijyunbi.kijyunbi and kijyunbi.user_id = E'" + ("" + FormMain.User_id).Replace("\\", "\\\\").Replace("'", "''") + "')  group by kojin_cd) as ttt ";
                // The user's conditions are bracketed before the extra terms are added, so an or
                // inside them cannot escape the restriction to the one khaizoku row per person
                // that matches ttt.
                strJyouken = "(" + strJyouken + ") and khaizoku.kojin_cd = ttt.kojin_cd and khaizoku.hatsureibi = ttt.hatsureibi ";
            }

            string strSQL = "";
            // Inverted search: people whose kojin_cd is not returned by the normal search, listed
            // with every khaizoku row, since the outer query has no ttt restriction.
            if (cbHanten.Checked == true)
            {
                strSQL = "select kmaster.kojin_cd, kmaster.sei || '　' || kmaster.mei as shimei, khaizoku.haizokus from kmaster left outer join khaizoku using (kojin_cd) where kmaster.kojin_cd not in (select kmaster.kojin_cd from kmaster " + strJoin + " where " + strJyouken + ") order by kmaster.kojin_cd, khaizoku.hatsureibi desc ";
            }
            else
            {
                // Rows are sorted by person and then newest hatsureibi first.
                strSQL = "select kmaster.kojin_cd, kmaster.sei || '　' || kmaster.mei as shimei, khaizoku.haizokus from kmaster " + strJoin + " where " + strJyouken + " order by kmaster.kojin_cd, khaizoku.hatsureibi desc ";
            }

            return strSQL;
        }

        /// <summary>
        /// Reads the last row without checking Count, so the caller must make sure the list is not
        /// empty; it requires ＥＮＤ on the last row and on no earlier row.
        /// </summary>
        private bool okStart()
        {
            if (listView1.Items[listView1.Items.Count - 1].SubItems[POS_RENKETSU].Text != "ＥＮＤ")
            {
                MessageBox.Show("条件式がＥＮＤで終わっていません");
                return false;
            }
            else
            {
                for (int i = 0; i < listView1.Items.Count - 1; i++)
                {
                    if (listView1.Items[i].SubItems[POS_RENKETSU].Text == "ＥＮＤ")
                    {
                        MessageBox.Show("条件式の途中にＥＮＤがあります");
                        return false;
                    }
                }
                return true;
            }
        }

        //検索開始
        private void buttonStart_Click(object sender, System.EventArgs e)
        {
            // This empty check must come before okStart, which would index Count - 1 = -1 on an
            // empty list.
            if (listView1.Items.Count == 0)
            {
                MessageBox.Show("条件式がありません");
                return;
            }

            if (okStart() == false) return;

            string strSQL = MakeSQL();

            // With the box checked the SQL is only shown in FormSql and not run; otherwise
            // FormKekka receives it.
            if (CBShowSQL.Checked == true)
            {
                using (FormSql frmSql = new FormSql())
                {
                    frmSql.Sql = strSQL;
                    frmSql.ShowDialog();
                }
            }
            else
            {
                using (FormKekka frmKekka = new FormKekka())
                {
                    frmKekka.Sql = strSQL;
                    frmKekka.ShowDialog();
                }
            }
        }

        private void button1_Click(object sender, System.EventArgs e)
        {
            // Only the first selected row is removed, and the list does not allow several
            // selections to be acted on at once.
            if (listView1.SelectedItems.Count > 0) listView1.Items.RemoveAt(listView1.SelectedIndices[0]);
            else MessageBox.Show("リストから選択してください");
        }

        /// <summary>
        /// Replaces all detail rows of FKensaku_no: the old rows are deleted first and the list is
        /// written back in order, so rows removed from the list also disappear from the table.
        /// </summary>
        private void SaveMeisai()
        {
            string sql = "delete from kensaku_meisai where kensaku_no = :kensaku_no";
            NpgsqlCommand cmd = new NpgsqlCommand(sql, FormMain.GlobalCon);
            cmd.Parameters.Add(new NpgsqlParameter("kensaku_no", DbType.Int32));
            cmd.Parameters["kensaku_no"].Value = FKensaku_no;
            cmd.ExecuteNonQuery();

            for (int i = 0; i < listView1.Items.Count; i++)
            {
                int[] noItem = ClassKojinData.GetTableFieldNoJ(listView1.Items[i].SubItems[POS_TABLE_NO].Text + "." + listView1.Items[i].SubItems[POS_FIELD_NO].Text);

                sql = "insert into kensaku_meisai (kensaku_no, eda, table_no, field_no, kensaku_kigou, atai, renketsu, atai_no)"
                    + " values (:kensaku_no, :eda, :table_no, :field_no, :kensaku_kigou, :atai, :renketsu, :atai_no)";
                cmd = new NpgsqlCommand(sql, FormMain.GlobalCon);
                cmd.Parameters.Add(new NpgsqlParameter("kensaku_no", DbType.Int32));
                cmd.Parameters.Add(new NpgsqlParameter("eda", DbType.Int32));
                cmd.Parameters.Add(new NpgsqlParameter("table_no", DbType.Int32));
                cmd.Parameters.Add(new NpgsqlParameter("field_no", DbType.Int32));
                cmd.Parameters.Add(new NpgsqlParameter("kensaku_kigou", DbType.String));
                cmd.Parameters.Add(new NpgsqlParameter("atai", DbType.String));
                cmd.Parameters.Add(new NpgsqlParameter("renketsu", DbType.Int32));
                cmd.Parameters.Add(new NpgsqlParameter("atai_no", DbType.Int32));

                cmd.Parameters["kensaku_no"].Value = FKensaku_no;
                // eda is the 1-based position in the list; JyoukenOpen orders by eda to rebuild
                // the same order.
                cmd.Parameters["eda"].Value = i + 1;
                cmd.Parameters["table_no"].Value = noItem[0];
                cmd.Parameters["field_no"].Value = noItem[1];
                cmd.Parameters["kensaku_kigou"].Value = listView1.Items[i].SubItems[POS_KIGOU].Text;
                cmd.Parameters["atai"].Value = listView1.Items[i].SubItems[POS_ATAI].Text;
                // Connectors are stored as 1 for ＡＮＤ, 2 for ＯＲ and 3 for ＥＮＤ, the reverse of the
                // mapping in JyoukenOpen.
                if (listView1.Items[i].SubItems[POS_RENKETSU].Text == "ＡＮＤ")
                {
                    cmd.Parameters["renketsu"].Value = 1;
                }
                else if (listView1.Items[i].SubItems[POS_RENKETSU].Text == "ＯＲ")
                {
                    cmd.Parameters["renketsu"].Value = 2;
                }
                else if (listView1.Items[i].SubItems[POS_RENKETSU].Text == "ＥＮＤ")
                {
                    cmd.Parameters["renketsu"].Value = 3;
                }
                cmd.Parameters["atai_no"].Value = ClassUtils.Int32Val(listView1.Items[i].SubItems[POS_ATAI_NO].Text);
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Updates the name and share flag of the open set, then rewrites its detail rows;
        /// FKensaku_no must already be the number of a saved set.
        /// </summary>
        private void JyoukenSave()
        {
            string sql = "update kensaku_master set kensaku_mei = :kensaku_mei, share = :share where kensaku_no = :kensaku_no";
            NpgsqlCommand cmd = new NpgsqlCommand(sql, FormMain.GlobalCon);
            cmd.Parameters.Add(new NpgsqlParameter("kensaku_mei", DbType.String));
            cmd.Parameters.Add(new NpgsqlParameter("share", DbType.Boolean));
            cmd.Parameters.Add(new NpgsqlParameter("kensaku_no", DbType.Int32));
            cmd.Parameters["kensaku_mei"].Value = FKensaku_mei;
            cmd.Parameters["share"].Value = FShare;
            cmd.Parameters["kensaku_no"].Value = FKensaku_no;
            cmd.ExecuteNonQuery();

            SaveMeisai();
        }

        /// <summary>
        /// Inserts a new header owned by the current user and then saves the detail rows under the
        /// new number.
        /// </summary>
        private void JyoukenSaveAs()
        {
            string sql = "insert into kensaku_master (kensaku_mei, user_id, share) values (:kensaku_mei, :user_id, :share)";
            NpgsqlCommand cmd = new NpgsqlCommand(sql, FormMain.GlobalCon);
            cmd.Parameters.Add(new NpgsqlParameter("kensaku_mei", DbType.String));
            cmd.Parameters.Add(new NpgsqlParameter("share", DbType.Boolean));
            cmd.Parameters.Add(new NpgsqlParameter("user_id", DbType.String));
            cmd.Parameters["kensaku_mei"].Value = FKensaku_mei;
            cmd.Parameters["share"].Value = FShare;
            cmd.Parameters["user_id"].Value = FormMain.User_id;
            cmd.ExecuteNonQuery();

            // currval returns the value the sequence last gave in this session, which is the
            // number of the header just inserted; FKensaku_no must be set before SaveMeisai, or
            // the details would go under the previous number.
            sql = "select currval('kensaku_master_kensaku_no_seq')";
            cmd = new NpgsqlCommand(sql, FormMain.GlobalCon);
            FKensaku_no = Convert.ToInt32(cmd.ExecuteScalar());

            SaveMeisai();
        }

        /// <summary>
        /// Clears the form and rebuilds the list from the saved set FKensaku_no; if no header is
        /// found the name box stays empty.
        /// </summary>
        private void JyoukenOpen()
        {
            textBoxJyoukenshikimei.Text = "";
            listView1.Items.Clear();

            string sql = "select * from kensaku_master where kensaku_no = :kensaku_no";
            NpgsqlCommand cmd = new NpgsqlCommand(sql, FormMain.GlobalCon);
            cmd.Parameters.Add(new NpgsqlParameter("kensaku_no", DbType.Int32));
            cmd.Parameters["kensaku_no"].Value = FKensaku_no;
            DataTableReader dr = ClassKojinData.ReadAll(cmd);
            while (dr.Read())
            {
                FKensaku_mei = dr["kensaku_mei"].ToString();
                textBoxJyoukenshikimei.Text = FKensaku_mei;
            }

            sql = "select * from kensaku_meisai where kensaku_no = :kensaku_no order by eda";
            cmd = new NpgsqlCommand(sql, FormMain.GlobalCon);
            cmd.Parameters.Add(new NpgsqlParameter("kensaku_no", DbType.Int32));
            cmd.Parameters["kensaku_no"].Value = FKensaku_no;
            dr = ClassKojinData.ReadAll(cmd);
            while (dr.Read())
            {
                int table_no = Convert.ToInt32(dr["table_no"]);
                int field_no = Convert.ToInt32(dr["field_no"]);

                // Display names are looked up from the stored numbers, so the rebuilt row has the
                // same subitem order as one added by buttonAdd2List_Click.
                ListViewItem itm = new ListViewItem(ClassKojinData.GetTableNameJ(table_no));
                itm.SubItems.Add(ClassKojinData.GetFieldNameJ2(table_no, field_no));
                itm.SubItems.Add(dr["kensaku_kigou"].ToString());
                itm.SubItems.Add(dr["atai"].ToString());
                if (Convert.ToInt32(dr["renketsu"]) == 1)
                {
                    itm.SubItems.Add("ＡＮＤ");
                }
                else if (Convert.ToInt32(dr["renketsu"]) == 2)
                {
                    itm.SubItems.Add("ＯＲ");
                }
                else if (Convert.ToInt32(dr["renketsu"]) == 3)
                {
                    itm.SubItems.Add("ＥＮＤ");
                }
                // 項目番号のない行は atai_no が 0 で保存されている（名称・配属の番号は 1 から）
                itm.SubItems.Add(ClassUtils.Int32Val(dr["atai_no"]) > 0 ? dr["atai_no"].ToString() : "");
                listView1.Items.Add(itm);
            }
        }

        /// <summary>
        /// Deletes the detail rows before the header, so no detail rows remain under a number with
        /// no header.
        /// </summary>
        private void JyoukenDelete()
        {
            string sql = "delete from kensaku_meisai where kensaku_no = :kensaku_no";
            NpgsqlCommand cmd = new NpgsqlCommand(sql, FormMain.GlobalCon);
            cmd.Parameters.Add(new NpgsqlParameter("kensaku_no", DbType.Int32));
            cmd.Parameters["kensaku_no"].Value = FKensaku_no;
            cmd.ExecuteNonQuery();

            sql = "delete from kensaku_master where kensaku_no = :kensaku_no";
            cmd = new NpgsqlCommand(sql, FormMain.GlobalCon);
            cmd.Parameters.Add(new NpgsqlParameter("kensaku_no", DbType.Int32));
            cmd.Parameters["kensaku_no"].Value = FKensaku_no;
            cmd.ExecuteNonQuery();
        }

        private void menuItem3_Click(object sender, System.EventArgs e)
        {
            // A positive number means the set was opened or saved before, so it is overwritten
            // without asking for a name.
            if (FKensaku_no > 0)
            {
                JyoukenSave();
            }
            else
            {
                using (FormJyoukenSave frm = new FormJyoukenSave())
                {
                    if (frm.ShowDialog() == DialogResult.OK)
                    {
                        FKensaku_mei = frm.Kensaku_mei;
                        FShare = frm.Share;
                        JyoukenSaveAs();
                    }
                }
            }
        }

        /// <summary>
        /// Always asks for a name and creates a new set; afterwards FKensaku_no is the new number,
        /// so a later plain save updates the copy.
        /// </summary>
        private void menuItem4_Click(object sender, System.EventArgs e)
        {
            using (FormJyoukenSave frm = new FormJyoukenSave())
            {
                if (frm.ShowDialog() == DialogResult.OK)
                {
                    FKensaku_mei = frm.Kensaku_mei;
                    FShare = frm.Share;
                    JyoukenSaveAs();
                }
            }
        }

        private void menuItem6_Click(object sender, System.EventArgs e)
        {
            using (FormJyoukenOpen frm = new FormJyoukenOpen())
            {
                if (frm.ShowDialog() == DialogResult.OK)
                {
                    // The chosen number is stored first, because JyoukenOpen reads FKensaku_no
                    // rather than taking a parameter.
                    FKensaku_no = frm.Kensaku_no;
                    JyoukenOpen();
                }
            }
        }

        private void menuItem2_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }

        private void menuItem7_Click(object sender, System.EventArgs e)
        {
            using (FormJyoukenOpen frm = new FormJyoukenOpen())
            {
                frm.Mode = "delete";
                if (frm.ShowDialog() == DialogResult.OK)
                {
                    // The open set stays open, unless it is the one deleted.
                    int open_no = FKensaku_no;
                    // JyoukenDelete reads FKensaku_no, so the chosen number is put there for the
                    // call and the open number is restored afterwards, or 0 when that set was the
                    // one deleted.
                    FKensaku_no = frm.Kensaku_no;
                    JyoukenDelete();
                    FKensaku_no = open_no == frm.Kensaku_no ? 0 : open_no;
                }
            }
        }
    }
}
