/*
 * Maintains the user_main table: the list shows every user, choosing one copies it into the input
 * boxes, and the Add, Change and Delete buttons act on whatever is in those boxes. Every write
 * goes through Command, which always binds all five parameters from the boxes, and then through
 * Log, which records the action and reloads the list. Adding or deleting a user also adds or
 * removes that user's row in kijyunbi.
 */
using System;
using System.Data;
using System.Net;
using System.Text.RegularExpressions;
using System.Web.Security;
using System.Windows.Forms;
using Npgsql;
using FenroZa.com.Zebra5.Utils;

namespace FenroZa.com.Zebra5.Kanrisya
{
	/// <summary>
	/// 利用者（user_main）の一覧と追加・変更・削除の画面です。レベル 1 は管理者、2～5 は表レベルで参照・更新が決まります。
	/// </summary>
	public class FormUserList : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ListView listView1;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private System.Windows.Forms.ColumnHeader columnHeader3;
		private System.Windows.Forms.ColumnHeader columnHeader4;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.TextBox textBoxUserID;
		private System.Windows.Forms.TextBox textBoxShimei;
		private System.Windows.Forms.TextBox textBoxPW;
		private System.Windows.Forms.TextBox textBoxPW2;
		private System.Windows.Forms.ComboBox comboBoxLevel;
		private System.Windows.Forms.TextBox textBoxBikou;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Button buttonAdd;
		private System.Windows.Forms.Button buttonChange;
		private System.Windows.Forms.Button buttonDelete;
		private System.Windows.Forms.Button buttonClose;
		private System.ComponentModel.Container components = null;

		public FormUserList()
		{
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows フォーム デザイナで生成されたコード
		private void InitializeComponent()
		{
			this.listView1 = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.textBoxUserID = new System.Windows.Forms.TextBox();
			this.textBoxShimei = new System.Windows.Forms.TextBox();
			this.textBoxPW = new System.Windows.Forms.TextBox();
			this.textBoxPW2 = new System.Windows.Forms.TextBox();
			this.comboBoxLevel = new System.Windows.Forms.ComboBox();
			this.textBoxBikou = new System.Windows.Forms.TextBox();
			this.buttonAdd = new System.Windows.Forms.Button();
			this.buttonChange = new System.Windows.Forms.Button();
			this.buttonDelete = new System.Windows.Forms.Button();
			this.buttonClose = new System.Windows.Forms.Button();
			this.SuspendLayout();
			//
			// listView1
			//
			this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
				this.columnHeader1,
				this.columnHeader2,
				this.columnHeader3,
				this.columnHeader4});
			this.listView1.FullRowSelect = true;
			this.listView1.HideSelection = false;
			this.listView1.Location = new System.Drawing.Point(8, 8);
			this.listView1.MultiSelect = false;
			this.listView1.Name = "listView1";
			this.listView1.Size = new System.Drawing.Size(512, 208);
			this.listView1.TabIndex = 0;
			this.listView1.View = System.Windows.Forms.View.Details;
			this.listView1.SelectedIndexChanged += new System.EventHandler(this.listView1_SelectedIndexChanged);
			//
			// columnHeader1
			//
			this.columnHeader1.Text = "ユーザＩＤ";
			this.columnHeader1.Width = 120;
			//
			// columnHeader2
			//
			this.columnHeader2.Text = "氏名";
			this.columnHeader2.Width = 140;
			//
			// columnHeader3
			//
			this.columnHeader3.Text = "レベル";
			this.columnHeader3.Width = 60;
			//
			// columnHeader4
			//
			this.columnHeader4.Text = "備考";
			this.columnHeader4.Width = 170;
			//
			// label1
			//
			this.label1.Location = new System.Drawing.Point(8, 228);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(144, 24);
			this.label1.Text = "ユーザＩＤ";
			//
			// textBoxUserID
			//
			this.textBoxUserID.ImeMode = System.Windows.Forms.ImeMode.Alpha;
			this.textBoxUserID.Location = new System.Drawing.Point(152, 224);
			this.textBoxUserID.Name = "textBoxUserID";
			this.textBoxUserID.Size = new System.Drawing.Size(160, 23);
			this.textBoxUserID.TabIndex = 1;
			//
			// label2
			//
			this.label2.Location = new System.Drawing.Point(8, 256);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(144, 24);
			this.label2.Text = "氏名";
			//
			// textBoxShimei
			//
			this.textBoxShimei.Location = new System.Drawing.Point(152, 252);
			this.textBoxShimei.Name = "textBoxShimei";
			this.textBoxShimei.Size = new System.Drawing.Size(240, 23);
			this.textBoxShimei.TabIndex = 2;
			//
			// label3
			//
			this.label3.Location = new System.Drawing.Point(8, 284);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(144, 24);
			this.label3.Text = "パスワード";
			//
			// textBoxPW
			//
			this.textBoxPW.Location = new System.Drawing.Point(152, 280);
			this.textBoxPW.Name = "textBoxPW";
			this.textBoxPW.PasswordChar = '*';
			this.textBoxPW.Size = new System.Drawing.Size(160, 23);
			this.textBoxPW.TabIndex = 3;
			//
			// textBoxPW2
			//
			this.textBoxPW2.Location = new System.Drawing.Point(320, 280);
			this.textBoxPW2.Name = "textBoxPW2";
			this.textBoxPW2.PasswordChar = '*';
			this.textBoxPW2.Size = new System.Drawing.Size(160, 23);
			this.textBoxPW2.TabIndex = 4;
			//
			// label4
			//
			this.label4.Location = new System.Drawing.Point(8, 312);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(144, 24);
			this.label4.Text = "レベル";
			//
			// comboBoxLevel
			//
			this.comboBoxLevel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxLevel.Items.AddRange(new object[] { "1", "2", "3", "4", "5" });
			this.comboBoxLevel.Location = new System.Drawing.Point(152, 308);
			this.comboBoxLevel.Name = "comboBoxLevel";
			this.comboBoxLevel.Size = new System.Drawing.Size(64, 24);
			this.comboBoxLevel.TabIndex = 5;
			//
			// label6
			//
			this.label6.Location = new System.Drawing.Point(224, 312);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(296, 24);
			this.label6.Text = "（1 は管理者）";
			//
			// label5
			//
			this.label5.Location = new System.Drawing.Point(8, 340);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(144, 24);
			this.label5.Text = "備考";
			//
			// textBoxBikou
			//
			this.textBoxBikou.Location = new System.Drawing.Point(152, 336);
			this.textBoxBikou.Name = "textBoxBikou";
			this.textBoxBikou.Size = new System.Drawing.Size(368, 23);
			this.textBoxBikou.TabIndex = 6;
			//
			// buttonAdd
			//
			this.buttonAdd.Location = new System.Drawing.Point(152, 372);
			this.buttonAdd.Name = "buttonAdd";
			this.buttonAdd.Size = new System.Drawing.Size(88, 32);
			this.buttonAdd.TabIndex = 7;
			this.buttonAdd.Text = "追加";
			this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
			//
			// buttonChange
			//
			this.buttonChange.Location = new System.Drawing.Point(244, 372);
			this.buttonChange.Name = "buttonChange";
			this.buttonChange.Size = new System.Drawing.Size(88, 32);
			this.buttonChange.TabIndex = 8;
			this.buttonChange.Text = "変更";
			this.buttonChange.Click += new System.EventHandler(this.buttonChange_Click);
			//
			// buttonDelete
			//
			this.buttonDelete.Location = new System.Drawing.Point(336, 372);
			this.buttonDelete.Name = "buttonDelete";
			this.buttonDelete.Size = new System.Drawing.Size(88, 32);
			this.buttonDelete.TabIndex = 9;
			this.buttonDelete.Text = "削除";
			this.buttonDelete.Click += new System.EventHandler(this.buttonDelete_Click);
			//
			// buttonClose
			//
			this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonClose.Location = new System.Drawing.Point(432, 372);
			this.buttonClose.Name = "buttonClose";
			this.buttonClose.Size = new System.Drawing.Size(88, 32);
			this.buttonClose.TabIndex = 10;
			this.buttonClose.Text = "閉じる";
			//
			// FormUserList
			//
			this.AutoScaleBaseSize = new System.Drawing.Size(8, 16);
			this.CancelButton = this.buttonClose;
			this.ClientSize = new System.Drawing.Size(528, 416);
			this.Controls.Add(this.listView1);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.textBoxUserID);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.textBoxShimei);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.textBoxPW);
			this.Controls.Add(this.textBoxPW2);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.comboBoxLevel);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.textBoxBikou);
			this.Controls.Add(this.buttonAdd);
			this.Controls.Add(this.buttonChange);
			this.Controls.Add(this.buttonDelete);
			this.Controls.Add(this.buttonClose);
			this.Font = new System.Drawing.Font("ＭＳ ゴシック", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormUserList";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "利用者管理";
			this.Load += new System.EventHandler(this.FormUserList_Load);
			this.ResumeLayout(false);
		}
		#endregion

		private void FormUserList_Load(object sender, System.EventArgs e)
		{
			GetList();
		}

		private void GetList()
		{
			listView1.Items.Clear();
			DataTableReader dr = ClassKojinData.ReadAll(new NpgsqlCommand("select user_id, shimei, level, bikou from user_main order by user_id", FormMain.GlobalCon));
			while (dr.Read())
			{
				ListViewItem itm = new ListViewItem(dr["user_id"].ToString());
				itm.SubItems.Add(dr["shimei"].ToString());
				itm.SubItems.Add(dr["level"].ToString());
				itm.SubItems.Add(dr["bikou"].ToString());
				listView1.Items.Add(itm);
			}
		}

		private void listView1_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (listView1.SelectedItems.Count == 0) return;
			ListViewItem itm = listView1.SelectedItems[0];
			textBoxUserID.Text = itm.Text;
			textBoxShimei.Text = itm.SubItems[1].Text;
			// Selects the level by matching the listed text against the combo box's string items
			// "1" to "5".
			comboBoxLevel.SelectedItem = itm.SubItems[2].Text;
			textBoxBikou.Text = itm.SubItems[3].Text;
			// The stored password is never shown, so both password boxes are cleared; leaving them
			// blank keeps it on Change.
			textBoxPW.Text = "";
			textBoxPW2.Text = "";
		}

		/// <summary>
		/// 初期設定と同じ規則（英数字で６文字以上）で確かめる。変更ではパスワードを空にすると元のまま
		/// </summary>
		private bool okInput(bool add)
		{
			Regex reg = new Regex("^[a-zA-Z0-9]{6,}$");
			if (!reg.IsMatch(textBoxUserID.Text))
			{
				MessageBox.Show("ユーザＩＤは英数字で６文字以上です。");
				return false;
			}
			// On Change a blank password skips the rule, but the check below still requires the
			// confirmation box to match, so both must be blank.
			if ((add || textBoxPW.Text != "") && !reg.IsMatch(textBoxPW.Text))
			{
				MessageBox.Show("パスワードは英数字で６文字以上です。");
				return false;
			}
			if (textBoxPW.Text != textBoxPW2.Text)
			{
				MessageBox.Show("パスワードが一致しません");
				return false;
			}
			if (comboBoxLevel.SelectedItem == null)
			{
				MessageBox.Show("レベルを選んでください");
				return false;
			}
			return true;
		}

		/// <summary>
		/// All five parameters are bound whatever the SQL uses, so one command can be reused by
		/// changing CommandText. The password is stored as an MD5 hash of the box text.
		/// </summary>
		private NpgsqlCommand Command(string sql)
		{
			NpgsqlCommand cmd = new NpgsqlCommand(sql, FormMain.GlobalCon);
			cmd.Parameters.Add(new NpgsqlParameter("user_id", DbType.String));
			cmd.Parameters.Add(new NpgsqlParameter("passwd", DbType.String));
			cmd.Parameters.Add(new NpgsqlParameter("shimei", DbType.String));
			cmd.Parameters.Add(new NpgsqlParameter("level", DbType.Int16));
			cmd.Parameters.Add(new NpgsqlParameter("bikou", DbType.String));
			cmd.Parameters["user_id"].Value = textBoxUserID.Text;
			cmd.Parameters["passwd"].Value = FormsAuthentication.HashPasswordForStoringInConfigFile(textBoxPW.Text, "md5");
			cmd.Parameters["shimei"].Value = textBoxShimei.Text;
			// okInput ensures a level is selected before this conversion runs.
			cmd.Parameters["level"].Value = Convert.ToInt16(comboBoxLevel.SelectedItem);
			cmd.Parameters["bikou"].Value = textBoxBikou.Text;
			return cmd;
		}

		private void buttonAdd_Click(object sender, System.EventArgs e)
		{
			if (!okInput(true)) return;
			// The user ID is checked for a duplicate before the insert; the same command and its
			// bound values are reused for both inserts that follow.
			NpgsqlCommand cmd = Command("select count(*) from user_main where user_id = :user_id");
			if (Convert.ToInt32(cmd.ExecuteScalar()) > 0)
			{
				MessageBox.Show("このユーザＩＤは既に登録されています。");
				return;
			}
			cmd.CommandText = "insert into user_main (user_id, passwd, shimei, level, bikou, create_date) values (:user_id, :passwd, :shimei, :level, :bikou, now())";
			cmd.ExecuteNonQuery();
			// Each new user also gets a kijyunbi row set to today's date.
			cmd.CommandText = "insert into kijyunbi (user_id, kijyunbi) values (:user_id, current_date)";
			cmd.ExecuteNonQuery();
			Log("add");
		}

		private void buttonChange_Click(object sender, System.EventArgs e)
		{
			if (!okInput(false)) return;
			// The passwd assignment is added only when a new password was typed, so a blank box
			// leaves the stored hash unchanged.
			string passwd = textBoxPW.Text == "" ? "" : "passwd = :passwd, ";
			// The row is found by the user ID in the text box, so editing that box targets a
			// different user; if no row matches, nothing changes and no message is shown.
			Command("update user_main set " + passwd + "shimei = :shimei, level = :level, bikou = :bikou where user_id = :user_id").ExecuteNonQuery();
			Log("change");
		}

		private void buttonDelete_Click(object sender, System.EventArgs e)
		{
			// Compares with the signed-in user's ID so the current user cannot delete their own
			// account.
			if (textBoxUserID.Text == FormMain.User_id)
			{
				MessageBox.Show("ログインしている利用者は削除できません");
				return;
			}
			if (MessageBox.Show("「" + textBoxUserID.Text + "」を削除します。", "確認", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) != DialogResult.OK) return;
			NpgsqlCommand cmd = Command("delete from user_main where user_id = :user_id");
			cmd.ExecuteNonQuery();
			// The kijyunbi row for the same user is removed after the user_main row, reusing the
			// bound user_id.
			cmd.CommandText = "delete from kijyunbi where user_id = :user_id";
			cmd.ExecuteNonQuery();
			Log("delete");
		}

		/// <summary>
		/// Called after every successful write; the log line names the action and the user ID, and
		/// the list is then reloaded to show the change.
		/// </summary>
		private void Log(string mode)
		{
			ClassLog.Write(FormMain.GlobalCon, FormMain.User_id, Dns.GetHostName(), "user_main : " + mode + " at " + textBoxUserID.Text);
			GetList();
		}
	}
}
