/*
 * Builds a data-entry dialog at load time from the info_field rows of one table, then writes one
 * row of that table for one person. The caller sets Table_no, Mode, Eda and Kojin_cd before the
 * form loads. On load, GetKoumokumei lays out a label and an input control per field and collects
 * the SQL column fragments. GetData (change) or GetData2 (add) then fills those controls. The OK
 * click joins the fragments into an insert or update and binds one parameter per input control.
 * Each control's Tag holds the column name, and that Tag links the layout, the loading, the SQL
 * text and the parameter names.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using Npgsql;
using System.Net;
using FenroZa.com.Zebra5.Utils;
using FenroZa.com.Zebra5.UserControls;

namespace FenroZa.com.Zebra5.EditData.KojinDataMente
{
	public class FormDetail : System.Windows.Forms.Form
	{
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button button2;
        /// <summary> 
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// Values from the set-only properties below; they are read in Load and in the OK click, so
        /// they have to be set before the form is shown.
        /// </summary>
        private int FTable_no = 0;
        private String FMode = "";
        private int FEda = 0;
        private String FKojin_cd = "";

        /// <summary>
        /// Each fragment starts with a comma per field, for example ",tel" and ",:tel";
        /// button1_Click drops the first comma with Substring(1).
        /// </summary>
        private String sql_fld = "";
        private String sql_val = "";
        private String sql_update = "";

		public FormDetail()
		{
			InitializeComponent();
		}

		/// <summary> 
		/// 使用中のリソースをすべてクリーンアップします。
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
            base.Dispose(disposing);
		}

		#region Windows フォーム デザイナで生成されたコード
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
            this.button1 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // button1
            // 
            this.button1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.button1.Location = new System.Drawing.Point(344, 504);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(75, 32);
            this.button1.TabIndex = 99;
            this.button1.Text = "ＯＫ";
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // button2
            // 
            this.button2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button2.Location = new System.Drawing.Point(456, 504);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(128, 32);
            this.button2.TabIndex = 100;
            this.button2.Text = "キャンセル";
            // 
            // FormDetail
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(8, 16);
            this.ClientSize = new System.Drawing.Size(600, 550);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button1);
            this.Font = new System.Drawing.Font("ＭＳ ゴシック", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.Name = "FormDetail";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "詳細";
            this.Load += new System.EventHandler(this.FormDetail_Load);
            this.ResumeLayout(false);

		}
		#endregion

        /// <summary>
        /// Selects the info_field rows, the meisyou_master entries and, through GetTableNameE, the
        /// table that is read and written.
        /// </summary>
        public int Table_no
        {
            set
            {
                FTable_no = value;
                
            }
        }

        /// <summary>
        /// Compared with "add" and "change" in Load and in the OK click; any other value loads no
        /// data.
        /// </summary>
        public String Mode
        {
            set
            {
                FMode = value;
            }
        }

        /// <summary>
        /// Row key together with Kojin_cd in change mode; add mode ignores it and takes NextEda
        /// instead.
        /// </summary>
        public int Eda
        {
            set
            {
                FEda = value;
            }
        }

        public String Kojin_cd
        {
            set
            {
                FKojin_cd = value;
            }
        }

        /// <summary>
        /// Creates one label and at most one input control per non-key field, in field_no order. A
        /// row with an empty name_j is skipped entirely: it gets no control, no SQL fragment and no
        /// grid slot. The grid has 15 rows per column, with columns 300 px apart and rows 30 px
        /// apart. Example: the 17th visible field falls after one wrap (X=1, Y=1), so its label
        /// goes to (350, 80) and its control to (550, 80).
        /// </summary>
        private void GetKoumokumei()
        {
            // IndexOf compares boxed values with Equals, so a hit at the meisyou check needs
            // dr["field_no"] to come back as an Int32, like the ints stored in this list.
            ArrayList ArrListMeisyou = CheckMeisyouMaster();
            String strsql = "select * from info_field where table_no = :table_no and is_keyfield = false order by field_no";
            NpgsqlCommand cmd = new NpgsqlCommand(strsql, FormMain.GlobalCon);
            cmd.Parameters.Add(new NpgsqlParameter("table_no", DbType.Int32));
            cmd.Parameters["table_no"].Value = FTable_no;
            DataTableReader dr = ClassKojinData.ReadAll(cmd);
            int maxpage = 15;
            int MaxY = 0;
            int X = 0;
            int Y = 0;
            int numbers = 0;
            // Counts the haizoku combos in creation order; the count becomes each combo's Name so
            // zch_SelectedIndexChanged can find the next combo by Name + 1.
            int haizoku_no = 0;
            while (dr.Read())
            {
                if (dr["name_j"].ToString() != "")
                {
                    Label lb = new Label();
                    lb.Text = dr["name_j"].ToString();
                    // Labels sit at x = 50 + 300X and are right-aligned against the input control
                    // at x = 250 + 300X in the same row.
                    lb.Location = new Point(50 + 300 * X, 50 + 30 * Y);
                    lb.Size = new Size(200, 20);
                    lb.TextAlign = ContentAlignment.MiddleRight;
                    this.Controls.Add(lb);

                    //項目名指定なら==>Combo
                    if (dr["sansyou_table"].ToString() == "meisyou_master")
                    {
                        // A field that points at meisyou_master gets a drop-down only if
                        // meisyou_master holds entries for that field_no. Otherwise no input
                        // control is created, and the column stays out of the SQL below.
                        if (ArrListMeisyou.IndexOf(dr["field_no"]) > -1)
                        {
                            zComboBox zcb = new zComboBox();
                            zcb.Init(FTable_no, int.Parse(dr["field_no"].ToString()));
                            zcb.Name = "zcb" + dr["name_e"].ToString();
                            zcb.Location = new Point(250 + 300 * X, 50 + 30 * Y);
                            zcb.DropDownStyle = ComboBoxStyle.DropDownList;
                            zcb.Tag = dr["name_e"].ToString();
                            // TabIndex follows the count of visible fields, so tabbing walks the
                            // fields in field_no order.
                            zcb.TabIndex = numbers;
                            this.Controls.Add(zcb);
                        }
                    }
                    //配属情報 ＝＝＞ Combo
                    else if (dr["sansyou_table"].ToString() == "haizoku_master")
                    {
                        zComboHaizoku zch = new zComboHaizoku();
                        zch.Location = new Point(250 + 300 * X, 50 + 30 * Y);
                        zch.DropDownStyle = ComboBoxStyle.DropDownList;
                        zch.Tag = dr["name_e"].ToString();
                        // Here Name is a bare ordinal ("0", "1", ...), with no prefix, because the
                        // selection handler parses it back with Convert.ToInt32.
                        zch.Name = haizoku_no.ToString();
                        zch.TabIndex = numbers;
                        zch.Size = new Size(200, 24);
                        // Only the first combo starts under the root parent 0; each later one gets
                        // -1 until the combo before it has a selection.
                        if (haizoku_no == 0)
                        {
                            zch.Parent_haizoku_no = 0;
                        }
                        else
                        {
                            zch.Parent_haizoku_no = -1;
                        }
                        zch.SelectedIndexChanged += new EventHandler(zch_SelectedIndexChanged);
                        this.Controls.Add(zch);
                        haizoku_no++;
                    }
                    //Boolenなら＝＝＞ ラジオボタン
                    else if (dr["data_type"].ToString() == "boolean")
                    {
                        zPanelYesNo zpl = new zPanelYesNo();
                        // The yes/no panel sits 5 px higher than the other controls in its row.
                        zpl.Location = new Point(250 + 300 * X, 45 + 30 * Y);
                        zpl.Name = "zpl" + dr["name_e"].ToString();
                        zpl.Tag = dr["name_e"].ToString();
                        zpl.TabIndex = numbers;
                        this.Controls.Add(zpl);
                    }
                    else
                    {
                        zTextBox ztb = new zTextBox();
                        ztb.Name = "ztb" + dr["name_e"].ToString();
                        ztb.Location = new Point(250 + 300 * X, 50 + 30 * Y);
                        // Compares against "True", the ToString form of a boolean true.
                        if (dr["ime_on"].ToString() == "True")
                        {
                            ztb.ImeMode = ImeMode.On;
                        }
                        if (ClassUtils.Int32Val(dr["data_size"]) != 0)
                        {
                            // Width grows with data_size: 10 gives 10 * 8 + 8 = 88 px. A size of 0
                            // falls back to 200 px.
                            int ms = ClassUtils.Int32Val(dr["data_size"]) * 8 + 8;
                            ztb.Size = new Size(ms, 23);
                        }
                        else
                        {
                            ztb.Size = new Size(200, 23);
                        }
                        ztb.Tag = dr["name_e"].ToString();
                        ztb.TabIndex = numbers;


                        // Every text box gets this handler, but it only acts on the birthday field
                        // of table 6.
                        ztb.Validated += new EventHandler(ztb_Validated);
                        if (dr["data_type"].ToString() == "date")
                        {
                            // DBType is later used as the parameter type in button1_Click, so the
                            // value is sent to the database as this type.
                            ztb.DBType = DbType.DateTime;
                            this.Controls.Add(ztb);
                        }
                        else if (dr["data_type"].ToString() == "integer")
                        {
                            ztb.DBType = DbType.Int32;
                            this.Controls.Add(ztb);
                        }
                        else if (dr["data_type"].ToString() == "numeric")
                        {
                            ztb.DBType = DbType.Decimal;
                            this.Controls.Add(ztb);
                        }
                        else
                        {
                            ztb.DBType = DbType.String;
                            this.Controls.Add(ztb);
                        }

                    }
                    // These three fragments are built in field_no order. The insert column list
                    // and the value placeholders stay aligned because the same name_e is appended
                    // to both in the same step. A field whose label is the last control has no
                    // input control, and so no parameter.
                    if (this.Controls[this.Controls.Count - 1] != lb)
                    {
                        this.sql_fld = this.sql_fld + "," + dr["name_e"].ToString();
                        this.sql_val = this.sql_val + ",:" + dr["name_e"].ToString();
                        // For name_e "tel" this appends ",tel = :tel". The set list never names
                        // kojin_cd or eda, because those are bound separately in the where clause.
                        this.sql_update = this.sql_update + "," + dr["name_e"].ToString() + " = :" + dr["name_e"].ToString();
                    }

                    Y++;
                    // MaxY keeps the tallest column, so the form height is based on a full column
                    // even after Y resets on a wrap.
                    MaxY = Math.Max(Y, MaxY);
                    if (Y >= maxpage)
                    {
                        Y = 0;
                        X++;
                    }
                    numbers++;
                }
            }
            // Example: 17 fields end with X = 1 and MaxY = 15, giving a 900 x 600 form.
            this.Size = new Size(400 * (X + 1) + 100, 150 + 30 * MaxY);
        }

        /// <summary>
        /// Loads the row for kojin_cd and eda. Each column goes to the first control whose Tag
        /// equals the column name (case-sensitive), and the control type decides how the value is
        /// set. Columns with no such control, and controls whose Tag is null (labels, buttons), are
        /// skipped.
        /// </summary>
        private void GetData()
        {
            String strsql = "select * from " + ClassKojinData.GetTableNameE(FTable_no) + " where kojin_cd = :kojin_cd and eda = :eda";
            NpgsqlCommand cmd = new NpgsqlCommand(strsql, FormMain.GlobalCon);
            cmd.Parameters.Add(new NpgsqlParameter("kojin_cd", DbType.String));
            cmd.Parameters.Add(new NpgsqlParameter("eda", DbType.Int32));
            cmd.Parameters["kojin_cd"].Value = FKojin_cd;
            cmd.Parameters["eda"].Value = FEda;
            DataTableReader dr = ClassKojinData.ReadAll(cmd);
            while (dr.Read())
            {
                for (int i = 0; i < dr.FieldCount; i++)
                {
                    for (int j = 0; j < this.Controls.Count; j++)
                    {
                        if (this.Controls[j].Tag != null && this.Controls[j].Tag.ToString() == dr.GetName(i))
                        {
                            if(this.Controls[j] is zTextBox)
                            {
                                (this.Controls[j] as zTextBox).Value = dr.GetValue(i);
                                break;
                            }
                            if (this.Controls[j] is zComboBox)
                            {
                                (this.Controls[j] as zComboBox).Selected_item_no = ClassUtils.Int32Val(dr.GetValue(i));
                                break;
                            }
                            if (this.Controls[j] is zPanelYesNo)
                            {
                                if (System.Convert.ToBoolean(dr.GetValue(i)) == true)
                                {
                                    (this.Controls[j] as zPanelYesNo).CheckYes = true;
                                    break;
                                }
                                else if (System.Convert.ToBoolean(dr.GetValue(i)) == false)
                                {
                                    (this.Controls[j] as zPanelYesNo).CheckYes = false;
                                    break;
                                }
                            }
                            if (this.Controls[j] is zComboHaizoku)
                            {
                                // A stored -1 means no department; the combo is left as
                                // GetKoumokumei created it.
                                if (System.Convert.ToInt32(dr.GetValue(i)) == -1)
                                {
                                    break;
                                }
                                // The parent number is looked up from the stored number and
                                // assigned before SetNo is called with that number.
                                int parent_haizoku_no = ClassKojinData.GetParentNo(System.Convert.ToInt32(dr.GetValue(i)));
                                (this.Controls[j] as zComboHaizoku).Parent_haizoku_no = parent_haizoku_no;
                                (this.Controls[j] as zComboHaizoku).SetNo(System.Convert.ToInt32(dr.GetValue(i)));
                                break;
                            }
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Returns the distinct field_no values that have entries in meisyou_master for this table.
        /// Only positive numbers are kept, so field_no 0 or below never gets a drop-down.
        /// </summary>
        private ArrayList CheckMeisyouMaster()
        {
            ArrayList ArrListMeisyou = new ArrayList();
            String strsql = "select distinct field_no from meisyou_master where table_no = :table_no";
            NpgsqlCommand cmd = new NpgsqlCommand(strsql, FormMain.GlobalCon);
            cmd.Parameters.Add(new NpgsqlParameter("table_no", DbType.Int32));
            cmd.Parameters["table_no"].Value = FTable_no;
            DataTableReader dr = ClassKojinData.ReadAll(cmd);

            while (dr.Read())
            {
                if (int.Parse(dr["field_no"].ToString()) > 0)
                {
                    ArrListMeisyou.Add(int.Parse(dr["field_no"].ToString()));
                }
            }

            return ArrListMeisyou;
        }

        /// <summary>
        /// For table 6 only, prefills the sei and ksei text boxes from kmaster for the person. Only
        /// the first row read is used.
        /// </summary>
        private void GetData2()
        {
            if (FTable_no == 6)
            {
                String strsql = "select sei, ksei from kmaster where kojin_cd = :kojin_cd";
                NpgsqlCommand cmd = new NpgsqlCommand(strsql, FormMain.GlobalCon);
                cmd.Parameters.Add(new NpgsqlParameter("kojin_cd", DbType.String));
                cmd.Parameters["kojin_cd"].Value = FKojin_cd;
                DataTableReader dr = ClassKojinData.ReadAll(cmd);
                dr.Read();
                for (int j = 0; j < this.Controls.Count; j++)
                {
                    if (this.Controls[j] is zTextBox)
                    {
                        if ((this.Controls[j] as zTextBox).Tag.ToString() == "sei")
                        {
                            (this.Controls[j] as zTextBox).Value = dr["sei"].ToString();
                        }
                        else if ((this.Controls[j] as zTextBox).Tag.ToString() == "ksei")
                        {
                            (this.Controls[j] as zTextBox).Value = dr["ksei"].ToString();
                        }
                    }
                }
            }
        }


        private void FormDetail_Load(object sender, System.EventArgs e)
        {
            // The layout has to exist first, because GetData and GetData2 find their target
            // controls by Tag.
            GetKoumokumei();
            if (FMode == "add")
            {
                GetData2();
            }
            else if (FMode == "change")
            {
                GetData();
            }
        }

        /// <summary>
        /// Returns the largest eda stored for the person plus one. With eda values 1, 2 and 5 this
        /// gives 6, so gaps are not reused.
        /// </summary>
        private int NextEda()
        {
            String strsql = "select max(eda) from " + ClassKojinData.GetTableNameE(FTable_no) + " where kojin_cd = :kojin_cd";
            NpgsqlCommand cmd = new NpgsqlCommand(strsql, FormMain.GlobalCon);
            cmd.Parameters.Add(new NpgsqlParameter("kojin_cd", DbType.String));
            cmd.Parameters["kojin_cd"].Value = FKojin_cd;
            return  ClassUtils.Int32Val(cmd.ExecuteScalar())+1;
        }

        /// <summary>
        /// Picks the SQL by Mode and binds kojin_cd and eda. Then each input control adds a
        /// parameter named by its Tag, which matches a placeholder from the fragments because both
        /// come from name_e. Labels and buttons match none of the type checks and add nothing.
        /// </summary>
        private void button1_Click(object sender, System.EventArgs e)
        {
            String strsql = "";
            int neweda = 0;
            if (FMode == "add")//追加
            {              
                strsql = "insert into " + ClassKojinData.GetTableNameE(FTable_no) + " ( kojin_cd, eda, " + this.sql_fld.Substring(1)
                    + " ) values ( :kojin_cd, :eda, " + this.sql_val.Substring(1) + " ) ";
                // The new eda is computed at click time, right before the insert runs.
                neweda =NextEda();
            }
            else if (FMode == "change")//更新
            {
                strsql = "update " + ClassKojinData.GetTableNameE(FTable_no) + " set " + this.sql_update.Substring(1)
                     + " where kojin_cd = :kojin_cd and eda = :eda";
                neweda = FEda;
            }
            

            NpgsqlCommand cmd = new NpgsqlCommand(strsql, FormMain.GlobalCon);
            cmd.Parameters.Add(new NpgsqlParameter("kojin_cd", DbType.String));
            cmd.Parameters.Add(new NpgsqlParameter("eda", DbType.Int32));
            cmd.Parameters["kojin_cd"].Value = FKojin_cd;
            cmd.Parameters["eda"].Value = neweda;
            for (int i = 0; i < this.Controls.Count; i++)
            {
                if (this.Controls[i] is zTextBox)
                {
                    cmd.Parameters.Add(new NpgsqlParameter((this.Controls[i] as zTextBox).Tag.ToString(), (this.Controls[i] as zTextBox).DBType));
                    cmd.Parameters[(this.Controls[i] as zTextBox).Tag.ToString()].Value = (this.Controls[i] as zTextBox).Value;
                }
                else if (this.Controls[i] is zComboBox)
                {
                    cmd.Parameters.Add(new NpgsqlParameter((this.Controls[i] as zComboBox).Tag.ToString(), DbType.Int32));
                    cmd.Parameters[(this.Controls[i] as zComboBox).Tag.ToString()].Value = (this.Controls[i] as zComboBox).Selected_item_no;
                }
                else if (this.Controls[i] is zPanelYesNo)
                {
                    cmd.Parameters.Add(new NpgsqlParameter((this.Controls[i] as zPanelYesNo).Tag.ToString(), DbType.Boolean));
                    cmd.Parameters[(this.Controls[i] as zPanelYesNo).Tag.ToString()].Value = (this.Controls[i] as zPanelYesNo).CheckYes;
                }
                else if (this.Controls[i] is zComboHaizoku)
                {
                    cmd.Parameters.Add(new NpgsqlParameter((this.Controls[i] as zComboHaizoku).Tag.ToString(), DbType.Int32));
                    // Stays -1 when nothing is selected: a null SelectedItem, or one that is not a
                    // NoName, makes the access throw and the catch keeps -1. GetData reads -1 back
                    // as "no department".
                    int haizoku_no = -1;
                    try
                    {
                        haizoku_no = ((this.Controls[i] as zComboHaizoku).SelectedItem as NoName).No;
                    }
                    catch { }
                    cmd.Parameters[(this.Controls[i] as zComboHaizoku).Tag.ToString()].Value = haizoku_no;
                }
            }
            // 空の項目は NULL で登録する
            foreach (NpgsqlParameter p in cmd.Parameters)
                if (p.Value == null) p.Value = DBNull.Value;
            // Only the parameters named in the SQL text are used; the command runs on the shared
            // FormMain.GlobalCon connection.
            cmd.ExecuteNonQuery();
            // The log text has the form "<table> : add at <kojin_cd>" or "<table> : change at
            // <kojin_cd>", along with the user id and the local host name.
            ClassLog.Write(FormMain.GlobalCon, FormMain.User_id, Dns.GetHostName(), ClassKojinData.GetTableNameE(FTable_no) + " : " + FMode + " at " + FKojin_cd);
            this.Close();
        }

        /// <summary>
        /// Links the department combos as a chain: a selection in combo n becomes the parent number
        /// of combo n + 1. For example, choosing in combo "0" sets Parent_haizoku_no on combo "1".
        /// Only the next combo is touched, and the loop returns after it.
        /// </summary>
        private void zch_SelectedIndexChanged(object sender, EventArgs e)
        {
            for (int i = 0; i < this.Controls.Count; i++)
            {
                if (this.Controls[i] is zComboHaizoku)
                {
                    if (System.Convert.ToInt32((this.Controls[i] as zComboHaizoku).Name) == System.Convert.ToInt32((sender as zComboHaizoku).Name) + 1)
                    {
                        (this.Controls[i] as zComboHaizoku).Parent_haizoku_no = (sender as zComboHaizoku).Haizoku_no;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// When the birthday of table 6 loses focus, its text is parsed to a date, and text that
        /// fails to parse becomes DateTime.MinValue. PostgreSQL age() then measures from that date
        /// to the current user's kijyunbi, and the year and month parts go into the ageyy and agemm
        /// boxes. An interval of 33 years 9 months gives ageyy 33 and agemm 9.
        /// </summary>
        private void ztb_Validated(object sender, EventArgs e)
        {
            if (FTable_no == 6 && (sender as zTextBox).Tag.ToString() == "birthday")
            {
                try
                {
                    (sender as zTextBox).Value = System.Convert.ToDateTime((sender as zTextBox).Text);
                }
                catch
                {
                    (sender as zTextBox).Value = DateTime.MinValue;
                }
                // Both extracts use the same subquery, so :user_id and :birthday each appear twice
                // but are bound once.
                string strsql = "select extract(year from age((select kijyunbi from kijyunbi where user_id = :user_id), :birthday)) as year, " +
                    "extract(month from age((select kijyunbi from kijyunbi where user_id = :user_id), :birthday)) as month";
                NpgsqlCommand cmd = new NpgsqlCommand(strsql, FormMain.GlobalCon);
                cmd.Parameters.Add(new NpgsqlParameter("birthday", DbType.DateTime));
                cmd.Parameters.Add(new NpgsqlParameter("user_id", DbType.String));
                cmd.Parameters["birthday"].Value = (sender as zTextBox).Value ?? DBNull.Value;
                cmd.Parameters["user_id"].Value = FormMain.User_id;

                DataTableReader dr = ClassKojinData.ReadAll(cmd);
                // Normally one row comes back; each row overwrites ageyy and agemm.
                while (dr.Read())
                {
                    for (int i = 0; i < this.Controls.Count; i++)
                    {
                        if (this.Controls[i] is zTextBox)
                        {
                            if ((this.Controls[i] as zTextBox).Tag.ToString() == "ageyy")
                            {
                                (this.Controls[i] as zTextBox).Value = ClassUtils.Int32Val(dr["year"]);
                            }
                            else if ((this.Controls[i] as zTextBox).Tag.ToString() == "agemm")
                            {
                                (this.Controls[i] as zTextBox).Value = ClassUtils.Int32Val(dr["month"]);
                            }
                        }
                    }
                }
            }
        }
    }
}
