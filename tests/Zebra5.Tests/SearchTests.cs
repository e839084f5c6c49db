/*
 * Builds search conditions in FormSettei as a user would, runs them and checks the codes FormKekka
 * lists, the kensaku_kekka rows, and condition sets saved in kensaku_master and kensaku_meisai.
 * Each instance adds persons A, B and C whose sei is the tag, so a sei = tag condition narrows any
 * search to them. AddCondition fills one condition and adds it to the list; Start runs the list
 * and collects the listed codes, giving an empty list when FormKekka never opens.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using FenroZa.com.Zebra5.Daily.Kensaku;
using FenroZa.com.Zebra5.UserControls;
using Xunit;

namespace Zebra5.Tests
{
	public class SearchTests
	{
		string tag = "S" + Guid.NewGuid().ToString("N").Substring(0, 6);

		public SearchTests()
		{
			Db.Ensure();
			// three persons with a department row each: A (営業, 男性), B (営業, 女性), C (総務, 男性)
			foreach (string[] p in new[] { new[] { "A", "1", "営業" }, new[] { "B", "2", "営業" }, new[] { "C", "1", "総務" } })
			{
				// Codes are the tag plus the letter; sei is the tag, mei the letter and sex the
				// number given.
				Db.Exec("insert into kmaster (kojin_cd, sei, mei, sex) values (:p0, :p1, :p2, :p3)", tag + p[0], tag, p[0], int.Parse(p[1]));
				// Department names end with the tag, so 含む on 営業 plus the tag matches only A and
				// B.
				Db.Exec("insert into khaizoku (kojin_cd, eda, hatsureibi, haizokus) values (:p0, 1, '2000-01-01', :p1)", tag + p[0], p[2] + tag);
			}
		}

		static FormSettei Open()
		{
			FormSettei f = new FormSettei();
			Ui.CloseModals(() => f.Show());
			return f;
		}

		/// <summary>Picks table, field, sign, value and link as a user does, then リストに追加.</summary>
		static void AddCondition(FormSettei f, string table, string field, string sign, string value, string link)
		{
			ComboBox t = Ui.Get<ComboBox>(f, "CBTable"), fl = Ui.Get<ComboBox>(f, "CBField");
			t.SelectedItem = table;
			Ui.Click(f, "CBTable_SelectedIndexChanged");
			fl.SelectedItem = field;
			Ui.Click(f, "CBField_SelectedIndexChanged");
			Ui.Get<ComboBox>(f, "CBKigou").Text = sign;
			zComboBoxTableFieldAtai atai = Ui.Get<zComboBoxTableFieldAtai>(f, "zComboBoxTableFieldAtai1");
			// A value is matched by its text or its NoName.Name; when nothing matches it is typed
			// as free text, as the codes, tag and date are.
			foreach (object item in atai.Items)
				if (item.ToString() == value || (item is NoName && ((NoName)item).Name == value)) atai.SelectedItem = item;
			if (atai.SelectedItem == null) atai.Text = value;
			Ui.Get<ComboBox>(f, "CBRenketsu").Text = link;
			Ui.CloseModals(() => Ui.Click(f, "buttonAdd2List_Click"));
		}

		static List<string> Start(FormSettei f)
		{
			List<string> found = new List<string>();
			Ui.CloseModals(() => Ui.Click(f, "buttonStart_Click"), dlg =>
			{
				if (!(dlg is FormKekka)) return false;
				// Only FormKekka is read; false is returned for it as for every other dialog.
				foreach (ListViewItem i in Ui.Get<ListView>(dlg, "listView1").Items) found.Add(i.Text);
				return false;
			});
			return found;
		}

		[Fact]
		public void TwoConditionSearchFindsExactlyThoseAndFillsSearchResult()
		{
			using (FormSettei f = Open())
			{
				AddCondition(f, "配属", "配属名", "含む", "営業" + tag, "ＡＮＤ");
				AddCondition(f, "個人マスタ", "性別", "＝", "男性", "ＥＮＤ");
				// B is excluded as female and C by its 総務 department.
				Assert.Equal(new List<string> { tag + "A" }, Start(f));
			}
			// The hits are also stored as the search result of user ''.
			Assert.Equal(tag + "A", Db.Scalar("select string_agg(kojin_cd, ',') from kensaku_kekka where user_id = ''"));
			using (var mente = KojinDataMenteTests.Open())
			{
				TextBox pos = Ui.Get<TextBox>(mente, "textBoxCurrPos");
				// Position 99999 lies past the end; after switching to the search-result list,
				// which holds only A, the form is expected to show A at position 1.
				pos.Text = "99999";
				Ui.Call(mente, "textBoxCurrPos_KeyDown", pos, new KeyEventArgs(Keys.Return));
				Ui.Get<RadioButton>(mente, "RBKensaku").Checked = true;
				Assert.Single(Ui.Get<System.Collections.ArrayList>(mente, "FKojinList"));
				Assert.Equal(tag + "A", Ui.Get<TextBox>(mente, "textBoxKojinCd").Text);
				Assert.Equal("1", pos.Text);
			}
		}

		[Fact]
		public void IncompleteConditionIsRefusedWithItsMessage()
		{
			using (FormSettei f = Open())
			{
				Ui.Messages.Clear();
				Ui.Get<ComboBox>(f, "CBTable").SelectedItem = "個人マスタ";
				// Adding with only the table chosen must be refused with exactly one message.
				Ui.CloseModals(() => Ui.Click(f, "buttonAdd2List_Click"));
				Assert.Equal(new List<string> { "項目名を選んでください" }, Ui.Messages);
				AddCondition(f, "個人マスタ", "姓", "＝", tag, "ＡＮＤ");
				Ui.Messages.Clear();
				// The last link is ＡＮＤ, so the search must not run and must give exactly that one
				// message.
				Assert.Empty(Start(f));
				Assert.Equal(new List<string> { "条件式がＥＮＤで終わっていません" }, Ui.Messages);
			}
		}

		[Fact]
		public void NotContainsReverseAndBooleanSignsSelectTheRightPersons()
		{
			// B has kousin true and C false; A has no kshikaku row.
			Db.Exec("insert into kshikaku (kojin_cd, eda, syutokubi, kousin) values (:p0, 1, '2001-01-01', true), (:p1, 1, '2001-01-01', false)", tag + "B", tag + "C");
			using (FormSettei f = Open())
			{
				AddCondition(f, "個人マスタ", "姓", "＝", tag, "ＡＮＤ");
				AddCondition(f, "配属", "配属名", "含まない", "総務", "ＥＮＤ");
				// C is excluded by 含まない 総務.
				Assert.Equal(new List<string> { tag + "A", tag + "B" }, Start(f));

				// Clearing the list starts a fresh set of conditions on the same form.
				Ui.Get<ListView>(f, "listView1").Items.Clear();
				AddCondition(f, "個人マスタ", "姓", "＝", tag, "ＡＮＤ");
				AddCondition(f, "資格", "更新要", "＝", "○", "ＥＮＤ");
				Assert.Equal(new List<string> { tag + "B" }, Start(f));

				// cbHanten reverses the result, so B drops out and C comes in.
				Ui.Get<CheckBox>(f, "cbHanten").Checked = true;
				Assert.DoesNotContain(tag + "B", Start(f));
				Assert.Contains(tag + "C", Start(f));
			}
		}

		[Fact]
		public void OrSearchWithTheBaseDateMatchesEachPersonOnTheRowValidThenAndCloseMenuCloses()
		{
			// on 2015-01-01 B is in 営業 (row of 2000; 総務 from 2020); D's only row is of 2020
			Db.Exec("update kijyunbi set kijyunbi = '2015-01-01' where user_id = ''");
			Db.Exec("insert into kmaster (kojin_cd, sei, mei, sex) values (:p0, :p1, 'D', 2)", tag + "D", tag);
			Db.Exec("insert into khaizoku (kojin_cd, eda, hatsureibi, haizokus) values (:p0, 2, '2020-04-01', :p1), (:p2, 1, '2020-04-01', :p3)", tag + "B", "総務" + tag, tag + "D", "営業" + tag);
			using (FormSettei f = Open())
			{
				AddCondition(f, "個人マスタ", "個人番号", "＝", tag + "D", "ＯＲ");
				AddCondition(f, "個人マスタ", "個人番号", "＝", tag + "B", "ＥＮＤ");
				// Only B is expected even though both codes are named.
				Assert.Equal(new List<string> { tag + "B" }, Start(f));
				Ui.Get<MenuItem>(f, "menuItem2").PerformClick();
				Assert.False(f.Visible);
			}
		}

		[Fact]
		public void SavedConditionsOpenBackAndDelete()
		{
			int no;
			List<string> found;
			Db.Exec("update kmaster set birthday = '1985-01-01' where kojin_cd = :p0", tag + "B");
			using (FormSettei f = Open())
			{
				AddCondition(f, "個人マスタ", "性別", "＝", "女性", "ＡＮＤ");
				AddCondition(f, "個人マスタ", "生年月日", "＜", "1990-01-01", "ＥＮＤ");
				found = Start(f);
				Assert.Contains(tag + "B", found);
				Ui.CloseModals(() => Ui.Click(f, "menuItem4_Click"), dlg =>
				{
					if (!(dlg is FormJyoukenSave)) return false;
					Ui.Get<TextBox>(dlg, "textBox1").Text = "女性" + tag;
					Ui.Get<CheckBox>(dlg, "checkBoxShare").Checked = true;
					Ui.Click(dlg, "buttonOK_Click");
					return true;
				});
				// FKensaku_no holds the number of the set just saved.
				no = Ui.Get<int>(f, "FKensaku_no");
			}
			Assert.Equal(true, Db.Scalar("select share from kensaku_master where kensaku_no = :p0 and kensaku_mei = :p1", no, "女性" + tag));

			// choose builds a dialog action for FormJyoukenOpen that selects the row whose Tag
			// equals n and presses OK.
			Func<int, Func<Form, bool>> choose = n => dlg =>
			{
				if (!(dlg is FormJyoukenOpen)) return false;
				foreach (ListViewItem i in Ui.Get<ListView>(dlg, "listView1").Items)
					i.Selected = (int)i.Tag == n;
				Ui.Click(dlg, "buttonOK_Click");
				return true;
			};
			using (FormSettei f = Open())
			{
				Ui.CloseModals(() => Ui.Click(f, "menuItem6_Click"), choose(no));
				ListView list = Ui.Get<ListView>(f, "listView1");
				// The opened set gives back its two conditions, with the value shown by name in
				// column 3, and the same codes when run.
				Assert.Equal(2, list.Items.Count);
				Assert.Equal("女性", list.Items[0].SubItems[3].Text);
				Assert.Equal(found, Start(f));

				// deleting another set leaves this one open; deleting this one closes it
				int other = Convert.ToInt32(Db.Scalar("insert into kensaku_master (kensaku_mei, user_id, share) values (:p0, '', true) returning kensaku_no", "別" + tag));
				Ui.CloseModals(() => Ui.Click(f, "menuItem7_Click"), choose(other));
				Assert.Equal(no, Ui.Get<int>(f, "FKensaku_no"));
				Ui.CloseModals(() => Ui.Click(f, "menuItem7_Click"), choose(no));
				// 0 in FKensaku_no means no set is open.
				Assert.Equal(0, Ui.Get<int>(f, "FKensaku_no"));
			}
			// Both the set's row and its condition rows must be gone.
			Assert.Equal(0L, Db.Scalar("select count(*) from kensaku_master where kensaku_no = :p0", no));
			Assert.Equal(0L, Db.Scalar("select count(*) from kensaku_meisai where kensaku_no = :p0", no));
		}
	}
}
