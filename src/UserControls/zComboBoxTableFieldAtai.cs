/*
 * Fills a combo box with the candidate values for one field of one table, chosen when GetAtai
 * runs. A boolean field gets two fixed marks. Otherwise, if meisyou_master has rows for the
 * table/field pair, those rows become NoName entries. For table 3, fields 6–8, the whole
 * haizoku_master tree is added recursively from parent 0, with indentation for each level. Any
 * other field leaves an editable drop-down with no items. Every query runs on the shared
 * FormMain.GlobalCon connection.
 */
using System;
using System.Windows.Forms;
using Npgsql;
using System.Data;
using FenroZa.com.Zebra5.Utils;

namespace FenroZa.com.Zebra5.UserControls
{
    /// <summary>
    /// 各テーブルの項目の値を選択するための、ドロップダウンリストです。名称マスタがある場合は、番号で選択します。
    /// </summary>
    public class zComboBoxTableFieldAtai : ComboBox
    {
        /// <summary>
        /// Holds the table number from the last GetAtai call or from Table_no; setting the property
        /// alone does not reload Items.
        /// </summary>
        private int FTable_no = 0; // テーブル、フィールドで値の内容が変わるので、そうしておく
        private int FField_no = 0; // テーブル、フィールドで値の内容が変わるので、そうしておく
        private int save_parent_no = 0;

        ///<summary>
        ///コンストラクタです
        ///</summary>
        public zComboBoxTableFieldAtai()
        {
        }

        ///<summary>
        ///テーブル番号のプロパティーです。
        ///</summary>
        public int Table_no
        {
            get { return this.FTable_no; }
            set { this.FTable_no = value; }
        }
        /// <summary>
        /// Setting this only stores the number; call GetAtai to refresh the list.
        /// </summary>
        public int Field_no
        {
            get { return this.FField_no; }
            set { this.FField_no = value; }
        }

        /// <summary>
        /// Any matching row means the pair has its own named items, which GetAtai then lists
        /// instead of the hierarchy or free text.
        /// </summary>
        private bool HasMeisyouMaster(int table_no, int field_no)
        {
            // テーブル、フィールドに名称マスタがあるかどうかを調べます。
            string sql = "select count(*) from meisyou_master where table_no = :table_no and field_no = :field_no";
            NpgsqlCommand cmd = new NpgsqlCommand(sql,FormMain.GlobalCon);
            cmd.Parameters.Add(new NpgsqlParameter("table_no",DbType.Int32));
            cmd.Parameters.Add(new NpgsqlParameter("field_no",DbType.Int32));
            cmd.Parameters["table_no"].Value = table_no;
            cmd.Parameters["field_no"].Value = field_no;
            // ExecuteScalar returns count(*) as an object, so it is converted before comparing.
            int count = Convert.ToInt32(cmd.ExecuteScalar());
            if (count > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Works depth first: each row is added, then its children immediately after it. The list
        /// is therefore in pre-order, with an empty prefix at the top level, one full-width space
        /// for children and two for grandchildren.
        /// </summary>
        private void ReadAndSet(int parent_haizoku_no,string prefix)
        {
            // parent_haizoku_no の下の配属をすべて追加する
            // 階層が深くなるごとにインデントをつけておく

            string sql = "select * from haizoku_master where parent_haizoku_no = :parent_haizoku_no";
            NpgsqlCommand cmd = new NpgsqlCommand(sql,FormMain.GlobalCon);
            cmd.Parameters.Add(new NpgsqlParameter("parent_haizoku_no",DbType.Int32));
            cmd.Parameters["parent_haizoku_no"].Value = parent_haizoku_no;
            // A DataTableReader walks an in-memory DataTable, so no database reader stays open
            // while the recursive call below runs its own query on the same connection.
            DataTableReader dr = ClassKojinData.ReadAll(cmd);
            
            // データがある限りぐりぐりまわっせばいいのは
            while (dr.Read())
            {
                // 見つけた配属を追加する（プレフィックスもつけとく）
                NoName item = new NoName();
                // haizoku_no is both the item's number and the parent key passed into the
                // recursion.
                item.No = Convert.ToInt32(dr["haizoku_no"]);
                item.Name = prefix + dr["haizoku_name"].ToString();
                this.Items.Add(item);
                save_parent_no = Convert.ToInt32(dr["parent_haizoku_no"]);

                // 再帰的に呼んでみる
                ReadAndSet(Convert.ToInt32(dr["haizoku_no"]),prefix+"　");
            }
        }

        /// <summary>
        /// 指定したテーブル、フィールドに応じて項目のリストを読み込みます。
        /// </summary>
        public void GetAtai(int table_no,int field_no)
        {
            // Stored first, so the properties match the loaded list even when a branch returns
            // early.
            this.FTable_no = table_no;
            this.FField_no = field_no;
                
            // Clearing first makes repeated calls replace the list rather than append to it.
            this.Items.Clear();

            // booleanは○×、それ以外は名称マスタがあればその項目です
            string ftype = ClassKojinData.GetFieldType2(this.FTable_no, this.FField_no);
            if (ftype == "boolean") 
            {
                // These choices are plain strings, not NoName, and DisplayMember is not set here,
                // so the marks are shown as they are.
                this.Items.Add("○");
                this.Items.Add("×");
                this.DropDownStyle = ComboBoxStyle.DropDownList;
            }
            else
            {
                if (HasMeisyouMaster(this.FTable_no, this.FField_no))
                {
                    string sql = "select item_no, item_name from meisyou_master where table_no = :table_no and field_no = :field_no order by item_no";
                    NpgsqlCommand cmd = new NpgsqlCommand(sql,FormMain.GlobalCon);
                    cmd.Parameters.Add(new NpgsqlParameter("table_no",DbType.Int32));
                    cmd.Parameters.Add(new NpgsqlParameter("field_no",DbType.Int32));
                    cmd.Parameters["table_no"].Value = this.FTable_no;
                    cmd.Parameters["field_no"].Value = this.FField_no;
                    DataTableReader dr = ClassKojinData.ReadAll(cmd);
                
                    // データがある限りぐりぐりまわっせばいいのは
                    while (dr.Read())
                    {
                        NoName item = new NoName();
                        item.No = Convert.ToInt32(dr["item_no"]);
                        item.Name = dr["item_name"].ToString();
                        this.Items.Add(item);
                    }

                    // Shows NoName.Name in the list, while SelectedItem still carries the number.
                    this.DisplayMember = "Name";
                    this.DropDownStyle = ComboBoxStyle.DropDownList;
                    
                    // Returning here keeps the DropDown fallback at the end from overriding the
                    // fixed list.
                    return;
                }

                // 配属の項目
                if (this.FTable_no == 3) // 個人情報テーブル
                {
                    if (this.FField_no == 6 || this.FField_no == 7 || this.FField_no == 8) // 3つの配属
                    {
                        // Starting from parent number 0 adds the top-level records and,
                        // recursively, all of their descendants.
                        ReadAndSet(0,"");
                        this.DisplayMember = "Name";
                        this.DropDownStyle = ComboBoxStyle.DropDownList;
                        return;
                    }
                }

                // Fallback when there are no fixed choices: Items stays empty and DropDown lets
                // the user type any value.
                this.DropDownStyle = ComboBoxStyle.DropDown;
            }
        }
    }
}
