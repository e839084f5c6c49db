/*
 * Lists the child records of one parent haizoku for selection. Assigning Parent_haizoku_no reloads
 * the items: first a "[ 指定しない ]" entry whose No keeps NoName's default of -1, then the child rows
 * ordered by haizoku_no. SetNo selects an entry by number, and Haizoku_no reads the number back,
 * so choosing the first entry yields -1.
 */
using System;
using System.Windows.Forms;
using Npgsql;
using System.Data;

namespace FenroZa.com.Zebra5.UserControls
{
	/// <summary>
	/// 配属を選択するためのドロップダウンリストです。
	/// </summary>
	public class zComboHaizoku : ComboBox
	{
		private int FParent_haizoku_no = 0;

		///<summary>
		///コンストラクタです
		///</summary>
		public zComboHaizoku()
		{
		}

		///<summary>
		///親配属番号のプロパティーです。
		///</summary>
		public int Parent_haizoku_no
		{
			get { return this.FParent_haizoku_no; }
			// The setter reloads the items from the database, not just the stored value.
			set { this.SetParent_haizoku_no(value); }
		}

		///<summary>
		///配属番号のプロパティーです。
		///</summary>
		public int Haizoku_no
		{
			get { return this.GetHaizoku_no(); }
		}
		int GetHaizoku_no()
		{
			// Needs a selected NoName; with no selection, SelectedItem is null and reading No
			// throws.
			return ((NoName)this.SelectedItem).No;
		}

		///<summary>
		///配属番号を設定します。
		///</summary>
		public void SetNo(int haizoku_no)
		{
			// Linear search where the first match wins; if nothing matches, the selection is left
			// unchanged. SetNo(-1) selects the leading unspecified entry.
			for (int i = 0; i < this.Items.Count; i++)
			{
				if (((NoName)this.Items[i]).No == haizoku_no)
				{
					this.SelectedIndex = i;
					return;
				}
			}
		}

		void SetParent_haizoku_no(int parent_haizoku_no)
		{
			 this.FParent_haizoku_no = parent_haizoku_no;

			// まず一旦クリア
			this.Items.Clear();
			this.DisplayMember = "Name";
			
			// A negative parent leaves the list empty, without even the unspecified entry.
			if (this.FParent_haizoku_no < 0)
			{
				return;
			}
			// 第一項目はNoを未設定にしておく
			NoName no_name = new NoName();
			no_name.Name = "[ 指定しない ]";
			this.Items.Add(no_name);

			// 親配属の下の配属をすべて追加する
			string sql = "select * from haizoku_master where parent_haizoku_no = :parent_haizoku_no order by haizoku_no";
            NpgsqlCommand cmd = new NpgsqlCommand(sql,FormMain.GlobalCon);
			cmd.Parameters.Add(new NpgsqlParameter("parent_haizoku_no",DbType.Int32));
			cmd.Parameters["parent_haizoku_no"].Value = this.FParent_haizoku_no;
			DataTableReader dr = Utils.ClassKojinData.ReadAll(cmd);
            
			// データがある限りぐりぐりまわっせばいいのは
			while (dr.Read())
			{
				NoName item = new NoName();
				item.No = Convert.ToInt32(dr["haizoku_no"]);
				item.Name = dr["haizoku_name"].ToString();
				this.Items.Add(item);
			}
		}

	}
}
