/*
 * A drop-down filled from meisyou_master for one table and field. Init reads the rows in item_no
 * order into NoName items displayed by their Name. Selected_item_no and Selected_item_name then
 * pick an item by its number or by its text, leaving nothing selected when no item matches. Init
 * must run before those setters, because they search only the items already loaded.
 */
using System;
using System.Windows.Forms;
using Npgsql;
using System.Data;

namespace FenroZa.com.Zebra5.UserControls
{
	/// <summary>
	/// 名称マスタの項目を選択するためのドロップダウンリストです。
	/// </summary>
	public class zComboBox : ComboBox
	{
		///<summary>
		///コンストラクタです
		///</summary>
		public zComboBox()
		{
		}

		///<summary>
		///表・項目の名称マスタを読み込みます。
		///</summary>
		public void Init(int table_no, int field_no)
		{
			this.Items.Clear();
			// The items are NoName objects, so DisplayMember makes the list show their Name text.
			this.DisplayMember = "Name";

			string sql = "select item_no, item_name from meisyou_master where table_no = :table_no and field_no = :field_no order by item_no";
			NpgsqlCommand cmd = new NpgsqlCommand(sql, FormMain.GlobalCon);
			cmd.Parameters.Add(new NpgsqlParameter("table_no", DbType.Int32));
			cmd.Parameters.Add(new NpgsqlParameter("field_no", DbType.Int32));
			cmd.Parameters["table_no"].Value = table_no;
			cmd.Parameters["field_no"].Value = field_no;
			using (NpgsqlDataReader dr = cmd.ExecuteReader())
			{
				while (dr.Read())
				{
					NoName weida = new NoName();
					weida.No = Convert.ToInt32(dr["item_no"]);
					weida.Name = dr["item_name"].ToString();
					this.Items.Add(weida);
				}
			}
		}

		///<summary>
		///選択された項目番号のプロパティーです。（未選択は 0）
		///</summary>
		public int Selected_item_no
		{
			get
			{
				// 0 stands for no selection, so an item numbered 0 cannot be told apart from none.
				if (this.SelectedItem == null) return 0;
				return ((NoName)this.SelectedItem).No;
			}
			set
			{
				// Clearing first leaves nothing selected when no number matches; the loop does not
				// stop at a match, so if several items match, the last one wins.
				this.SelectedIndex = -1;
				for (int i = 0; i < this.Items.Count; i++)
				{
					if (((NoName)this.Items[i]).No == value)
					{
						this.SelectedIndex = i;
					}
				}
			}
		}

		///<summary>
		///選択された項目名のプロパティーです。
		///</summary>
		public string Selected_item_name
		{
			set
			{
				// Same search by name; a name not in the list clears the selection.
				this.SelectedIndex = -1;
				for (int i = 0; i < this.Items.Count; i++)
				{
					if (((NoName)this.Items[i]).Name == value)
					{
						this.SelectedIndex = i;
					}
				}
			}
		}
	}
}
