/*
 * Works the table-name, FormKiteichiList, department, text export/import and user forms through
 * their handlers, then checks the database and freshly built controls for the result. A random tag
 * or user name per test keeps rows apart in the shared database. FullEditionTests adds info_table
 * row 14 and table kfree1 in its constructor, and Dispose, which xUnit calls after every test,
 * removes them and clears the current user. Shared rows that a test changes are restored in
 * finally blocks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using FenroZa.com.Zebra5;
using FenroZa.com.Zebra5.EditData.ChangePW;
using FenroZa.com.Zebra5.EditData.KojinDataMente;
using FenroZa.com.Zebra5.Kanrisya;
using FenroZa.com.Zebra5.UserControls;
using Xunit;

namespace Zebra5.Tests
{
	public class KanrisyaTests
	{
		/// <summary>
		/// M and the first five hex digits of a new GUID; xUnit makes a new instance for every
		/// test, so each test gets a fresh tag.
		/// </summary>
		string tag = "M" + Guid.NewGuid().ToString("N").Substring(0, 5);

		public KanrisyaTests() { Db.Ensure(); }

		static void Select(ListView list, string text)
		{
			foreach (ListViewItem i in list.Items) i.Selected = i.Text == text;
		}

		[Fact]
		public void RenamedTableShowsItsNewNameInMainMenuCaptions()
		{
			using (FormInfoTableField f = new FormInfoTableField())
			{
				Ui.CloseModals(() => f.Show());
				ListView tables = Ui.Get<ListView>(f, "listViewTable");
				Select(tables, "khaizoku");
				Ui.Click(f, "listViewTable_SelectedIndexChanged");
				// A name with a dot must be refused with exactly that one message; the same name
				// without the dot is then saved.
				Ui.Get<TextBox>(f, "textBoxTable").Text = "部.署";
				Ui.Messages.Clear();
				Ui.CloseModals(() => Ui.Click(f, "buttonTable_Click"));
				Assert.Equal(new List<string> { "名前に「.」や空白は使えません" }, Ui.Messages);
				Ui.Get<TextBox>(f, "textBoxTable").Text = "部署";
				Ui.Click(f, "buttonTable_Click");
			}
			try
			{
				using (FormMain main = new FormMain())
				{
					// After GetMeisyou on a new FormMain, both captions are expected to start with
					// the new name.
					Ui.Call(main, "GetMeisyou");
					Assert.Equal("部署名称の設定", Ui.Get<Button>(main, "buttonHaizokuEdit").Text);
					Assert.Equal("部署別平均", Ui.Get<Button>(main, "button10").Text);
				}
			}
			finally
			{
				// Puts table 3's name back and runs GetMeisyou once more on a fresh FormMain, so
				// later tests see the original captions even after a failed assertion.
				Db.Exec("update info_table set name_j = '配属' where table_no = 3");
				using (FormMain main = new FormMain()) Ui.Call(main, "GetMeisyou");
			}
		}

		[Fact]
		public void ItemAddedInKiteichiAppearsInTheFieldsComboBox()
		{
			using (FormKiteichiList f = new FormKiteichiList())
			{
				Ui.CloseModals(() => f.Show());
				ComboBox fields = Ui.Get<ComboBox>(f, "comboBoxField");
				foreach (NoName n in fields.Items) if (n.Name == "個人マスタ.社員区分") fields.SelectedItem = n;
				Ui.Click(f, "comboBoxField_SelectedIndexChanged");
				Ui.Get<TextBox>(f, "textBoxName").Text = "嘱託" + tag;
				Ui.Click(f, "buttonAdd_Click");
			}
			zComboBox combo = new zComboBox();
			combo.Init(1, 16);
			combo.Selected_item_name = "嘱託" + tag;
			// A new zComboBox, built after the form is gone, must find the added name and give it
			// a number above 3.
			Assert.True(combo.Selected_item_no > 3);
		}

		[Fact]
		public void DepartmentAddedUnderAnotherAppearsInTheChainedComboBox()
		{
			int parent;
			using (FormHaizokuEdit f = new FormHaizokuEdit())
			{
				Ui.CloseModals(() => f.Show());
				TreeView tree = Ui.Get<TreeView>(f, "treeView1");
				// With no node selected, the first add makes a top-level node; that node is then
				// selected so the second add goes under it, and its Tag gives the number.
				tree.SelectedNode = null;
				Ui.Get<TextBox>(f, "textBoxName").Text = "本社" + tag;
				Ui.Click(f, "buttonAdd_Click");
				foreach (TreeNode n in tree.Nodes) if (n.Text == "本社" + tag) tree.SelectedNode = n;
				parent = (int)tree.SelectedNode.Tag;
				Ui.Get<TextBox>(f, "textBoxName").Text = "営業部";
				Ui.Click(f, "buttonAdd_Click");

				// Deleting the parent while it has a child must be refused with exactly one
				// message.
				foreach (TreeNode n in tree.Nodes) if (n.Text == "本社" + tag) tree.SelectedNode = n;
				Ui.Messages.Clear();
				Ui.CloseModals(() => Ui.Click(f, "buttonDelete_Click"));
				Assert.Equal(new List<string> { "下に配属がある配属は削除できません" }, Ui.Messages);
			}
			zComboHaizoku combo = new zComboHaizoku();
			// Setting the parent is expected to refill the items: the unset entry first, then the
			// one child.
			combo.Parent_haizoku_no = parent;
			Assert.Equal(new[] { "[ 指定しない ]", "営業部" }, new[] { ((NoName)combo.Items[0]).Name, ((NoName)combo.Items[1]).Name });
		}

		[Fact]
		public void ExportedTableImportsBackWithDepartmentPathsAsNumbers()
		{
			int honsya = Convert.ToInt32(Db.Scalar("insert into haizoku_master (parent_haizoku_no, haizoku_name) values (0, :p0) returning haizoku_no", "本社" + tag));
			int eigyou = Convert.ToInt32(Db.Scalar("insert into haizoku_master (parent_haizoku_no, haizoku_name) values (:p0, '営業部') returning haizoku_no", honsya));
			// The comma and double quotes in jyusyo and the null tel must survive the export and
			// import unchanged.
			Db.Exec("insert into kaddr (kojin_cd, eda, idoubi, jyusyo, tel) values (:p0, 1, '2001-02-03', '東京都, 千代田区', '03'), (:p0, 2, '2010-01-01', '\"大阪\"', null)", tag);
			// haizoku1 and haizoku2 start as 0, and haizokus holds the path with a backslash
			// between names; the import is expected to turn that path into numbers.
			Db.Exec("insert into khaizoku (kojin_cd, eda, hatsureibi, haizoku1, haizoku2, haizokus) values (:p0, 1, '2020-04-01', 0, 0, :p1)", tag, "本社" + tag + "\\営業部");
			string addr = Path.GetTempFileName(), haizoku = Path.GetTempFileName();
			string before = Db.Scalar("select string_agg(eda || '|' || idoubi || '|' || jyusyo || '|' || coalesce(tel, '-'), ';' order by eda) from kaddr where kojin_cd = :p0", tag).ToString();
			FormTextIO.Export(2, addr);
			FormTextIO.Export(3, haizoku);
			// keep only this test's rows in the files, then empty the tables for this person
			foreach (string file in new[] { addr, haizoku })
			{
				List<string> lines = new List<string>(File.ReadAllLines(file));
				// The first line is kept whatever it holds; any other line is kept only when it
				// starts with the tag and a comma.
				File.WriteAllLines(file, lines.FindAll(l => l == lines[0] || l.StartsWith(tag + ",")));
			}
			Db.Exec("delete from kaddr where kojin_cd = :p0", tag);
			Db.Exec("delete from khaizoku where kojin_cd = :p0", tag);

			// The counts are the rows kept in each file: two address rows and one department row.
			Assert.Equal(2, FormTextIO.Import(2, addr));
			Assert.Equal(1, FormTextIO.Import(3, haizoku));
			Assert.Equal(before, Db.Scalar("select string_agg(eda || '|' || idoubi || '|' || jyusyo || '|' || coalesce(tel, '-'), ';' order by eda) from kaddr where kojin_cd = :p0", tag).ToString());
			// The path names two levels, so the first two numbers are the inserted departments and
			// the third is expected as -1.
			Assert.Equal(honsya + "/" + eigyou + "/-1", Db.Scalar("select haizoku1 || '/' || haizoku2 || '/' || haizoku3 from khaizoku where kojin_cd = :p0", tag));
		}
	}

	/// <summary>
	/// The full edition: this test's database gets the kfree1 row, and its table, while each test runs.
	/// </summary>
	public class FullEditionTests : IDisposable
	{
		string user = "u" + Guid.NewGuid().ToString("N").Substring(0, 8);

		public FullEditionTests()
		{
			Db.Ensure();
			Db.Exec("insert into info_table (table_no, name_e, name_j, use) values (14, 'kfree1', '', false)");
			Db.Exec("create table if not exists kfree1 (kojin_cd varchar, eda integer)");
		}

		public void Dispose()
		{
			Db.Exec("delete from info_table where table_no = 14");
			Db.Exec("drop table kfree1");
			Db.Exec("delete from curr_user");
			FormMain.User_id = "";
		}

		void AddUser(string level)
		{
			using (FormUserList f = new FormUserList())
			{
				Ui.CloseModals(() => f.Show());
				Ui.Get<TextBox>(f, "textBoxUserID").Text = user;
				Ui.Get<TextBox>(f, "textBoxPW").Text = "secret123";
				Ui.Get<TextBox>(f, "textBoxPW2").Text = "secret123";
				Ui.Get<ComboBox>(f, "comboBoxLevel").SelectedItem = level;
				Ui.Click(f, "buttonAdd_Click");
			}
		}

		static bool Login(string user, string password)
		{
			using (FormLogin f = new FormLogin())
			{
				Ui.Get<TextBox>(f, "textBoxUserID").Text = user;
				Ui.Get<TextBox>(f, "textBoxPassword").Text = password;
				Ui.CloseModals(() => Ui.Click(f, "buttonLogin_Click"));
				return f.DialogResult == DialogResult.OK;
			}
		}

		[Fact]
		public void UserAddedLogsInWithItsLevelWrongPasswordIsRefusedChangedPasswordWorks()
		{
			AddUser("3");
			Assert.False(Login(user, "wrong123"));
			Assert.True(Login(user, "secret123"));
			FormMain.User_id = user;
			Assert.Equal(3, FormMain.User_level);
			// Two login attempts were made, but only the successful one is expected in user_log.
			Assert.Equal(1L, Db.Scalar("select count(*) from user_log where user_id = :p0 and koui = 'ログイン'", user));

			using (FormChangePW f = new FormChangePW())
			{
				Ui.Get<TextBox>(f, "textBoxOld").Text = "secret123";
				Ui.Get<TextBox>(f, "textBoxNew").Text = "newpass99";
				Ui.Get<TextBox>(f, "textBoxNew2").Text = "newpass99";
				Ui.CloseModals(() => Ui.Click(f, "buttonOK_Click"));
				Assert.Equal(DialogResult.OK, f.DialogResult);
			}
			// After the change, made while User_id is this user, the old password must fail and
			// the new one succeed.
			Assert.False(Login(user, "secret123"));
			Assert.True(Login(user, "newpass99"));
		}

		[Fact]
		public void DeletingAPersonLogsItsCode()
		{
			AddUser("1");
			FormMain.User_id = user;
			using (FormKojinDataMente f = KojinDataMenteTests.Open())
			{
				KojinDataMenteTests.AddPerson(f, user, "削除", "記録", true, "1980-01-01");
				Ui.CloseModals(() => Ui.Click(f, "buttonDelete_Click"), dlg => { dlg.DialogResult = DialogResult.OK; return false; });
			}
			// The log text names the deleting user, which is why User_id is set before the form
			// opens.
			Assert.Equal(1L, Db.Scalar("select count(*) from user_log where koui = :p0", "KMaster : Delete at " + user));
		}

		[Fact]
		public void LevelThreeUserSeesOnlyTheTablesTableLevelAllows()
		{
			AddUser("3");
			using (FormTableLevel f = new FormTableLevel())
			{
				Ui.CloseModals(() => f.Show());
				foreach (string table in new[] { "個人マスタ", "住所" })
				{
					foreach (ListViewItem i in Ui.Get<ListView>(f, "listView1").Items) i.Selected = i.Text == table;
					// The lambda ticks cb3r and saves only in FormTableLevelDetail and leaves
					// other dialogs alone.
					Ui.CloseModals(() => Ui.Click(f, "buttonEdit_Click"), dlg =>
					{
						if (!(dlg is FormTableLevelDetail)) return false;
						Ui.Get<CheckBox>(dlg, "cb3r").Checked = true;
						Ui.Click(dlg, "buttonOk_Click");
						return true;
					});
				}
			}
			try
			{
				FormMain.User_id = user;
				using (FormKojinDataMente f = KojinDataMenteTests.Open())
				{
					List<string> tabs = new List<string>();
					foreach (TabPage p in Ui.Get<TabControl>(f, "tabControl1").TabPages) tabs.Add(p.Text);
					// Signed in as the level-3 user, only the two tables granted above are
					// expected as tabs, in this order.
					Assert.Equal(new List<string> { "個人マスタ", "住所" }, tabs);
				}
			}
			finally
			{
				// Clears level_3_r on every table, not only the two set in this test.
				Db.Exec("update info_table set level_3_r = false");
			}
		}
	}
}
