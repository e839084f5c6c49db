/*
 * Drives FormKojinDataMente through its handlers to add, change and delete persons and their
 * detail rows, and checks kmaster and the detail tables afterwards. Open and AddPerson are public
 * so the user and search tests reuse them. Detail tabs are worked in order: SelectTab loads the
 * tab, then Detail opens FormDetail and saves it after a fill action that finds zTextBox controls
 * by Tag through Field and picks departments through Choose. KojinDataRuleTests calls
 * ClassKojinData.GetFieldData directly on rows inserted by SQL.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using FenroZa.com.Zebra5.EditData.KojinDataMente;
using FenroZa.com.Zebra5.UserControls;
using FenroZa.com.Zebra5.Utils;
using Xunit;

namespace Zebra5.Tests
{
	public class KojinDataMenteTests
	{
		public KojinDataMenteTests() { Db.Ensure(); }

		/// <summary>Opens 個人データメンテナンス as the main menu does.</summary>
		public static FormKojinDataMente Open()
		{
			// The form is returned still shown; the caller disposes it, as the using blocks do.
			FormKojinDataMente f = new FormKojinDataMente();
			Ui.CloseModals(() => f.Show());
			return f;
		}

		/// <summary>追加 on the master tab: the new code in FormNewKaiinCd, then the fields, then OK.</summary>
		public static void AddPerson(FormKojinDataMente f, string code, string sei, string mei, bool male, string birthday, string photo = null)
		{
			Ui.CloseModals(() => Ui.Click(f, "buttonAdd_Click"), dlg =>
			{
				// Acts only on FormNewKaiinCd: it types the code, presses OK and closes the dialog
				// itself, leaving other dialogs alone.
				if (!(dlg is FormNewKaiinCd)) return false;
				Ui.Get<TextBox>(dlg, "textBoxKojinCd").Text = code;
				Ui.Click(dlg, "buttonOK_Click");
				dlg.Close();
				return true;
			});
			Ui.Get<zTextBox>(f, "ZTBSei").Value = sei;
			Ui.Get<zTextBox>(f, "ZTBMei").Value = mei;
			Ui.Get<RadioButton>(f, male ? "RBMale" : "RBFemale").Checked = true;
			Ui.Get<zTextBox>(f, "ZTBBirthday").Text = birthday;
			// Date fields take text and their Validated handlers are called by hand; an empty
			// birthday goes through the same way and is stored as null.
			Ui.Click(f, "ZTBBirthday_Validated");
			Ui.Get<zTextBox>(f, "ZTBJoinDate").Text = "2010-04-01";
			Ui.Click(f, "ZTBJoinDate_Validated");
			// syain_kubun is always 1, which AddPersonWithPhotoAndReadItBack checks.
			Ui.Get<zComboBox>(f, "ZCB_syain_kubun").Selected_item_no = 1;
			if (photo != null) Ui.Get<TextBox>(f, "textBoxFace").Text = photo;
			Ui.CloseModals(() => Ui.Click(f, "buttonKMasterOK_Click"));
		}

		static string Code() { return "T" + Guid.NewGuid().ToString("N").Substring(0, 8); }

		[Fact]
		public void AddPersonWithPhotoAndReadItBack()
		{
			// GetTempFileName creates an empty file; the picture goes to that name with .png
			// added, which is a second file.
			string photo = Path.GetTempFileName() + ".png";
			using (Bitmap bmp = new Bitmap(30, 40)) bmp.Save(photo, System.Drawing.Imaging.ImageFormat.Png);
			string code = Code();
			using (FormKojinDataMente f = Open())
			{
				AddPerson(f, code, "山田", "太郎", true, "1990-01-15", photo);
				Assert.Equal(code, Ui.Get<TextBox>(f, "textBoxKojinCd").Text);
				// sei and mei are expected joined by a full-width space.
				Assert.Equal("山田　太郎", Ui.Get<TextBox>(f, "textBoxShimei").Text);
				Assert.NotNull(Ui.Get<PictureBox>(f, "pictureBoxFace").Image);
			}
			// RBMale stores sex 1; the empty-fields test shows that RBFemale stores 2.
			Assert.Equal(1, Db.Scalar("select sex from kmaster where kojin_cd = :p0", code));
			Assert.Equal(1, Db.Scalar("select syain_kubun from kmaster where kojin_cd = :p0", code));
			int age = (int)Db.Scalar("select extract(year from age(kijyunbi, date '1990-01-15'))::int from kijyunbi where user_id = ''");
			// ageyy must equal the whole years from the birthday to the kijyunbi of user '',
			// computed here in SQL the same way.
			Assert.Equal(age, Db.Scalar("select ageyy from kmaster where kojin_cd = :p0", code));
			Image img = ClassKojinData.GetImageData(1, 18, code);
			Assert.Equal(new Size(30, 40), img.Size);

			// The oid in image_face is read now so its removal can be checked after the delete.
			int oid = (int)Db.Scalar("select image_face::int from kmaster where kojin_cd = :p0", code);
			using (FormKojinDataMente f = Open())
			{
				// SeekKojinList brings the form to the person before 変更.
				Ui.CloseModals(() => Ui.Call(f, "SeekKojinList", code));
				Ui.Click(f, "buttonChange_Click");
				Ui.Get<CheckBox>(f, "CBFaceDelete").Checked = true;
				Ui.CloseModals(() => Ui.Click(f, "buttonKMasterOK_Click"));
				Assert.Null(Ui.Get<PictureBox>(f, "pictureBoxFace").Image);
			}
			Assert.Equal(0, Db.Scalar("select image_face::int from kmaster where kojin_cd = :p0", code));
			// Ticking CBFaceDelete sets image_face to 0, and the object under the old oid must be
			// gone too.
			Assert.False(ClassKojinData.ExistsOid(oid));
		}

		[Fact]
		public void AddPersonWithEmptyOptionalFieldsStoresNulls()
		{
			string code = Code();
			using (FormKojinDataMente f = Open())
				AddPerson(f, code, "空欄", "", false, "");
			Assert.Equal(2, Db.Scalar("select sex from kmaster where kojin_cd = :p0", code));
			// Empty mei and birthday are expected as null, not as empty text.
			Assert.Equal(DBNull.Value, Db.Scalar("select mei from kmaster where kojin_cd = :p0", code));
			Assert.Equal(DBNull.Value, Db.Scalar("select birthday from kmaster where kojin_cd = :p0", code));
		}

		[Fact]
		public void NewCodeIsRefusedWhenEmptyOrTaken()
		{
			string code = Code();
			Db.Exec("insert into kmaster (kojin_cd, sei) values (:p0, '既存')", code);
			// Both the empty code and one already in kmaster must leave the dialog without OK and
			// give exactly one message each.
			foreach (string c in new[] { "", code })
			{
				using (FormNewKaiinCd dlg = new FormNewKaiinCd())
				{
					Ui.Messages.Clear();
					Ui.Get<TextBox>(dlg, "textBoxKojinCd").Text = c;
					Ui.CloseModals(() => Ui.Click(dlg, "buttonOK_Click"));
					Assert.NotEqual(DialogResult.OK, dlg.DialogResult);
					Assert.Single(Ui.Messages);
				}
			}
		}

		[Fact]
		public void ChangeMasterField()
		{
			string code = Code();
			using (FormKojinDataMente f = Open())
			{
				AddPerson(f, code, "佐藤", "花子", false, "1985-05-05");
				Ui.Click(f, "buttonChange_Click");
				Ui.Get<zTextBox>(f, "ZTBSei").Value = "鈴木";
				Ui.CloseModals(() => Ui.Click(f, "buttonKMasterOK_Click"));
			}
			Assert.Equal("鈴木", Db.Scalar("select sei from kmaster where kojin_cd = :p0", code));
		}

		static void SelectTab(FormKojinDataMente f, string name)
		{
			TabControl tabs = Ui.Get<TabControl>(f, "tabControl1");
			tabs.SelectedTab = Ui.Get<TabPage>(f, name);
			// The handler is called after the tab change so myListView holds that tab's rows
			// before rows are added or selected.
			Ui.Click(f, "tabControl1_SelectedIndexChanged");
		}

		/// <summary>追加/変更 on a detail tab: FormDetail is filled by its controls' Tags, then saved.</summary>
		static void Detail(FormKojinDataMente f, string button, Action<FormDetail> fill)
		{
			Ui.CloseModals(() => Ui.Click(f, button), dlg =>
			{
				// Other dialogs are passed over; FormDetail is filled, then saved with
				// button1_Click.
				if (!(dlg is FormDetail)) return false;
				fill((FormDetail)dlg);
				Ui.Click(dlg, "button1_Click");
				return true;
			});
		}

		static zTextBox Field(Form dlg, string tag)
		{
			// Only direct children of the dialog are searched; an unknown tag throws
			// ArgumentException carrying the tag.
			foreach (Control c in dlg.Controls)
				if (c is zTextBox && (string)c.Tag == tag) return (zTextBox)c;
			throw new ArgumentException(tag);
		}

		[Fact]
		public void FamilyRowIsAddedWithAgeChangedAndDeleted()
		{
			string code = Code();
			using (FormKojinDataMente f = Open())
			{
				AddPerson(f, code, "田中", "一郎", true, "1970-03-03");
				SelectTab(f, "TPKkazoku");
				Detail(f, "buttonAdd_Click", dlg =>
				{
					// The new family row is expected to start with the person's sei.
					Assert.Equal("田中", Field(dlg, "sei").Value);
					Field(dlg, "mei").Value = "次郎";
					Field(dlg, "birthday").Text = "2000-02-01";
					// ztb_Validated with the birthday box as sender triggers the age, which is
					// checked below with the same SQL rule as for kmaster.
					Ui.Call(dlg, "ztb_Validated", Field(dlg, "birthday"), EventArgs.Empty);
				});
				ListView list = Ui.Get<ListView>(f, "myListView");
				Assert.Single(list.Items);
				int age = (int)Db.Scalar("select extract(year from age(kijyunbi, date '2000-02-01'))::int from kijyunbi where user_id = ''");
				Assert.Equal(age, Db.Scalar("select ageyy from kkazoku where kojin_cd = :p0 and eda = 1", code));

				// A row is selected before each of 変更 and 削除.
				list.Items[0].Selected = true;
				Detail(f, "buttonChange_Click", dlg => Field(dlg, "zokugara").Value = "長男");
				Assert.Equal("長男", Db.Scalar("select zokugara from kkazoku where kojin_cd = :p0 and eda = 1", code));

				list.Items[0].Selected = true;
				Ui.CloseModals(() => Ui.Click(f, "buttonDelete_Click"), dlg => { dlg.DialogResult = DialogResult.OK; return false; });
				Assert.Equal(0L, Db.Scalar("select count(*) from kkazoku where kojin_cd = :p0", code));
			}
		}

		[Fact]
		public void DepartmentRowTakesTheChainedDropDownsAndReadsThemBack()
		{
			string code = Code();
			int honsya = Convert.ToInt32(Db.Scalar("insert into haizoku_master (parent_haizoku_no, haizoku_name) values (0, :p0) returning haizoku_no", "本社" + code));
			int eigyou = Convert.ToInt32(Db.Scalar("insert into haizoku_master (parent_haizoku_no, haizoku_name) values (:p0, '営業部') returning haizoku_no", honsya));
			using (FormKojinDataMente f = Open())
			{
				AddPerson(f, code, "配属", "太郎", true, "1980-01-01");
				SelectTab(f, "TPKHaizoku");
				// a selection field without any name in meisyou_master gets no drop-down and is left out of the row
				Db.Exec("update meisyou_master set table_no = -3 where table_no = 3 and field_no = 10");
				try
				{
					Detail(f, "buttonAdd_Click", dlg =>
					{
						Field(dlg, "hatsureibi").Text = "2020-04-01";
						// The places 0 and 1 are the names of the first two drop-downs of the
						// chain.
						Choose(dlg, "0", honsya);
						Choose(dlg, "1", eigyou);
					});
				}
				finally
				{
					Db.Exec("update meisyou_master set table_no = 3 where table_no = -3");
				}
				// Only two levels were chosen, so the third is expected as -1.
				Assert.Equal(honsya + "/" + eigyou + "/-1", Db.Scalar("select haizoku1 || '/' || haizoku2 || '/' || haizoku3 from khaizoku where kojin_cd = :p0", code));

				Ui.Get<ListView>(f, "myListView").Items[0].Selected = true;
				Detail(f, "buttonChange_Click", dlg =>
				{
					// On 変更 the second drop-down must show the saved child again.
					Assert.Equal(eigyou, ((zComboHaizoku)dlg.Controls["1"]).Haizoku_no);
					Field(dlg, "bikou").Value = "異動";
				});
				Assert.Equal(eigyou, Db.Scalar("select haizoku2 from khaizoku where kojin_cd = :p0", code));
			}
		}

		/// <summary>Picks a department in the drop-down at that place of the chain, which fills the next one.</summary>
		static void Choose(Form dlg, string place, int haizoku_no)
		{
			zComboHaizoku combo = (zComboHaizoku)dlg.Controls[place];
			combo.SetNo(haizoku_no);
			Ui.Call(dlg, "zch_SelectedIndexChanged", combo, EventArgs.Empty);
		}

		[Fact]
		public void DeletePersonRemovesEveryTable()
		{
			string code = Code();
			using (FormKojinDataMente f = Open())
			{
				AddPerson(f, code, "削除", "対象", true, "1980-01-01");
				Db.Exec("insert into kaddr (kojin_cd, eda, jyusyo) values (:p0, 1, '東京')", code);
				// a table that cannot be deleted from: the error shows and nothing of the person is deleted
				Db.Exec("insert into info_table (table_no, name_e, name_j, use) values (99, 'knone', '', false)");
				try
				{
					Assert.ThrowsAny<Npgsql.PostgresException>(() => Ui.CloseModals(() => Ui.Click(f, "buttonDelete_Click"), dlg => { dlg.DialogResult = DialogResult.OK; return false; }));
				}
				finally
				{
					Db.Exec("delete from info_table where table_no = 99");
				}
				Assert.Equal(1L, Db.Scalar("select count(*) from kaddr where kojin_cd = :p0", code));
				// With row 99 removed, the same delete must now clear kmaster and kaddr.
				Ui.CloseModals(() => Ui.Click(f, "buttonDelete_Click"), dlg => { dlg.DialogResult = DialogResult.OK; return false; });
			}
			Assert.Equal(0L, Db.Scalar("select count(*) from kmaster where kojin_cd = :p0", code));
			Assert.Equal(0L, Db.Scalar("select count(*) from kaddr where kojin_cd = :p0", code));
		}
	
		[Fact]
		public void ListPrintRendersPagesWithEveryRowInTheVisibleColumnsWhole()
		{
			string code = Code();
			using (FormKojinDataMente f = Open())
			{
				AddPerson(f, code, "印刷", "対象", true, "1975-07-07");
				// 80 rows are more than one printed page holds, as the page count below requires.
				for (int i = 1; i <= 80; i++)
					Db.Exec("insert into khaizoku (kojin_cd, eda, hatsureibi, hatsurei_kubun, haizokus) values (:p0, :p1, '2008-04-01', 1, :p2)", code, i, "営業第" + i + "課");
				SelectTab(f, "TPKHaizoku");
				ListView list = Ui.Get<ListView>(f, "myListView");
				Assert.Equal(80, list.Items.Count);
				using (FormPreviewPrint preview = new FormPreviewPrint())
				{
					preview.Table_no = 3;
					preview.Kojin_cd = code;
					preview.DataListView = list;
					System.Drawing.Printing.PrintDocument doc = Ui.Get<System.Drawing.Printing.PrintDocument>(preview, "printDocument");
					System.Drawing.Printing.PreviewPrintController pages = new System.Drawing.Printing.PreviewPrintController();
					doc.PrintController = pages;
					// PreviewPrintController renders the pages into memory instead of to a
					// printer; GetPreviewPageInfo then has one entry per page.
					doc.Print();
					Assert.True(pages.GetPreviewPageInfo().Length > 1);
					// dataPos ending at 80 shows every row was drawn across the pages.
					Assert.Equal(80, Ui.Get<int>(preview, "dataPos"));

					// the hidden code-number columns get no room; the others hold their widest text
					using (Bitmap bmp = new Bitmap(10, 10))
					using (Graphics g = Graphics.FromImage(bmp))
					using (Font font = new Font("ＭＳ ゴシック", 10))
					{
						// ColumnWidths takes the total width: at 10000 each visible column must
						// fit its header and its text in the last row, and at 100 the widths must
						// still add up to 100.
						float[] w = (float[])Ui.Call(preview, "ColumnWidths", g, font, 10000f);
						Assert.Contains(list.Columns.Cast<ColumnHeader>(), c => c.Width == 0);
						for (int i = 0; i < w.Length; i++)
							if (list.Columns[i].Width == 0) Assert.Equal(0, w[i]);
							else Assert.True(w[i] >= g.MeasureString(list.Items[79].SubItems[i].Text, font).Width && w[i] >= g.MeasureString(list.Columns[i].Text, font).Width);
						Assert.Equal(100, Math.Round(((float[])Ui.Call(preview, "ColumnWidths", g, font, 100f)).Sum()));
					}
				}
				// 検索された人 with nobody found: 印刷 has nobody to print
				Db.Exec("delete from kensaku_kekka where user_id = ''");
				Ui.Get<RadioButton>(f, "RBKensaku").Checked = true;
				// No assertion follows: with RBKensaku and nobody in kensaku_kekka, the click must
				// just complete without an exception.
				Ui.Click(f, "button2_Click");
			}
		}
	}

	public class KojinDataRuleTests
	{
		public KojinDataRuleTests() { Db.Ensure(); }

		[Fact]
		public void GetFieldDataTakesFirstLastOrAllByTheOrderField()
		{
			string code = "R" + Guid.NewGuid().ToString("N").Substring(0, 8);
			// Rows are inserted out of date order: 旧 has eda 2 but the earliest idoubi, so first,
			// last and all follow idoubi, not eda.
			Db.Exec("insert into kaddr (kojin_cd, eda, idoubi, jyusyo) values (:p0, 1, '2020-01-01', '新'), (:p0, 2, '2001-01-01', '旧'), (:p0, 3, '2010-01-01', '中')", code);
			Assert.Equal(new ArrayList { "旧" }, ClassKojinData.GetFieldData(2, 5, code, "first"));
			Assert.Equal(new ArrayList { "新" }, ClassKojinData.GetFieldData(2, 5, code, "last"));
			Assert.Equal(new ArrayList { "旧", "中", "新" }, ClassKojinData.GetFieldData(2, 5, code, "all"));
		}

		[Fact]
		public void GetFieldDataShowsSelectionNamesAndBooleanMarks()
		{
			string code = "R" + Guid.NewGuid().ToString("N").Substring(0, 8);
			Db.Exec("insert into kmaster (kojin_cd, sex) values (:p0, 2)", code);
			Db.Exec("insert into kshikaku (kojin_cd, eda, kousin) values (:p0, 1, true)", code);
			// A selection field returns its name and a true boolean returns a mark, not the stored
			// values.
			Assert.Equal(new ArrayList { "女性" }, ClassKojinData.GetFieldData(1, 8, code, "all"));
			Assert.Equal(new ArrayList { "○" }, ClassKojinData.GetFieldData(5, 5, code, "all"));
		}
	}
}
