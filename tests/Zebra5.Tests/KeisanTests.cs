/*
 * Checks the formula forms against the kcalc and kmaster tables: formulas saved in FormKeisanList
 * are run by FormDoIt over a range of person codes, Okikae is called directly to see references
 * replaced by values, and FormIkkatsu sets one field only for persons in kensaku_kekka. The
 * constructor adds two persons, codes tag+1 and tag+2, whose ages give the expected numbers.
 */
using System;
using System.Windows.Forms;
using FenroZa.com.Zebra5.EditData.Ikkatsu;
using FenroZa.com.Zebra5.EditData.Keisan;
using FenroZa.com.Zebra5.UserControls;
using Xunit;

namespace Zebra5.Tests
{
	public class KeisanTests
	{
		string tag = "K" + Guid.NewGuid().ToString("N").Substring(0, 6);

		public KeisanTests()
		{
			Db.Ensure();
			Db.Exec("insert into kmaster (kojin_cd, sei, mei, ageyy, agemm, birthday, syain_kubun) values (:p0, '山田', '太郎', 40, 3, '1985-09-01', 1), (:p1, '鈴木', '花子', 25, 11, '2000-01-02', 1)", tag + "1", tag + "2");
		}

		/// <summary>計算式の編集: choose the kcalc field, write its formula, tick 計算する, 更新.</summary>
		static void WriteFormula(FormKeisanList f, int field_no, string shiki)
		{
			ListView list = Ui.Get<ListView>(f, "listView1");
			// Items are matched by their text against field_no, so the list is expected to show
			// field numbers as item text.
			foreach (ListViewItem i in list.Items) i.Selected = i.Text == field_no.ToString();
			Ui.Click(f, "listView1_SelectedIndexChanged");
			Ui.Get<TextBox>(f, "textBoxShiki").Text = shiki;
			Ui.Get<CheckBox>(f, "checkBoxDoit").Checked = true;
			Ui.Click(f, "buttonUpdate_Click");
		}

		[Fact]
		public void NumericAndTextFormulasAreComputedIntoKcalc()
		{
			using (FormKeisanList f = new FormKeisanList())
			{
				Ui.CloseModals(() => f.Show());
				WriteFormula(f, 33, "個人マスタ.年齢 * 12 + 個人マスタ.年齢月");
				WriteFormula(f, 3, "個人マスタ.姓 個人マスタ.名");
				Assert.Equal("個人マスタ.年齢 * 12 + 個人マスタ.年齢月", Db.Scalar("select shiki from keisanshiki where field_no = 33"));
			}
			// 既存の計算結果を削除して登録する deletes the results of the persons in the range only
			Db.Exec("insert into kcalc (kojin_cd, eda, field3) values (:p0, 1, 'outside'), (:p1, 1, 'old')", tag + "3", tag + "1");
			using (FormDoIt f = new FormDoIt())
			{
				Ui.CloseModals(() => f.Show());
				Ui.Get<RadioButton>(f, "rbShitei").Checked = true;
				Ui.Get<TextBox>(f, "tbFrom").Text = tag + "1";
				Ui.Get<TextBox>(f, "tbTo").Text = tag + "2";
				Ui.CloseModals(() => Ui.Click(f, "button1_Click"));
			}
			// Code tag+3 lies outside the range, so its row is left as it was.
			Assert.Equal("outside", Db.Scalar("select string_agg(field3, ',') from kcalc where kojin_cd = :p0", tag + "3"));
			// Only one row is left for tag+1: its old row was removed before the new result was
			// stored.
			Assert.Equal(1L, Db.Scalar("select count(*) from kcalc where kojin_cd = :p0", tag + "1"));
			// 483 is 40 * 12 + 3 and 311 is 25 * 12 + 11, taken from each person's ageyy and
			// agemm.
			Assert.Equal(483m, Db.Scalar("select field33 from kcalc where kojin_cd = :p0", tag + "1"));
			Assert.Equal(311m, Db.Scalar("select field33 from kcalc where kojin_cd = :p0", tag + "2"));
			// The text formula joins sei and mei without a space between them.
			Assert.Equal("鈴木花子", Db.Scalar("select field3 from kcalc where kojin_cd = :p0", tag + "2"));
		}

		[Fact]
		public void OkikaeReplacesFieldReferencesByTheirTypedValues()
		{
			Db.Exec("insert into kshikaku (kojin_cd, eda, kousin) values (:p0, 1, true)", tag + "1");
			using (FormDoIt f = new FormDoIt())
			{
				string s = (string)Ui.Call(f, "Okikae", "資格.更新要 個人マスタ.生年月日 ( 個人マスタ.年齢 + 1 )", tag + "1");
				// Each reference becomes its value followed by a space: a boolean as True, a date
				// as DateTime.ToString in the current culture, while other tokens stay as typed.
				Assert.Equal("True " + new DateTime(1985, 9, 1) + " ( 40 + 1 ) ", s);
			}
		}

		[Fact]
		public void BulkUpdateSetsTheFieldForTheSearchResultOnly()
		{
			Db.Exec("delete from kensaku_kekka where user_id = ''");
			// Only tag+2 is in the search result of user '', so only its syain_kubun may change.
			Db.Exec("insert into kensaku_kekka (user_id, kojin_cd) values ('', :p0)", tag + "2");
			using (FormIkkatsu f = new FormIkkatsu())
			{
				Ui.CloseModals(() => f.Show());
				ComboBox table = Ui.Get<ComboBox>(f, "CBTable"), field = Ui.Get<ComboBox>(f, "CBField");
				table.SelectedItem = "個人マスタ";
				Ui.Click(f, "CBTable_SelectedIndexChanged");
				field.SelectedItem = "社員区分";
				Ui.Click(f, "CBField_SelectedIndexChanged");
				zComboBoxTableFieldAtai atai = Ui.Get<zComboBoxTableFieldAtai>(f, "zComboBoxTableFieldAtai1");
				foreach (NoName n in atai.Items) if (n.Name == "契約社員") atai.SelectedItem = n;
				Ui.Get<RadioButton>(f, "rbKensaku").Checked = true;
				Ui.CloseModals(() => Ui.Click(f, "buttonUpdate_Click"), dlg => { dlg.DialogResult = DialogResult.OK; return false; });
			}
			Assert.Equal(1, Db.Scalar("select syain_kubun from kmaster where kojin_cd = :p0", tag + "1"));
			Assert.Equal(2, Db.Scalar("select syain_kubun from kmaster where kojin_cd = :p0", tag + "2"));
		}
	}
}
