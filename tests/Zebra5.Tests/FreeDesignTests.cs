/*
 * Drives the free layout designer through its private handlers, as a user would with the mouse,
 * menus and dialogs, and checks what reaches print_design and print_meisai. Open shows the form
 * and paints its overview, which sets the area rectangles that ShowArea presses in. Place and
 * Mouse feed mouse events to the layout's zPictureBox. DesignCard builds and saves a four-item
 * card, which the other tests reopen, export, import, delete or move around. Modal dialogs are
 * answered by callbacks handed to Ui.CloseModals.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using FenroZa.com.Zebra5.Print.FreeDesign;
using FenroZa.com.Zebra5.UserControls;
using Xunit;

namespace Zebra5.Tests
{
	public class FreeDesignTests
	{
		public FreeDesignTests() { Db.Ensure(); }

		public static FormFreeDesign Open()
		{
			FormFreeDesign f = new FormFreeDesign();
			// Show runs inside CloseModals so that any dialog the form opens while showing is
			// closed instead of blocking.
			Ui.CloseModals(() => f.Show());
			PictureBox overview = Ui.Get<PictureBox>(f, "PBImgOverView");
			using (Graphics g = overview.CreateGraphics())
				Ui.Call(f, "PBImgOverView_Paint", overview, new PaintEventArgs(g, overview.ClientRectangle));
			return f;
		}

		static void Mouse(zPictureBox pb, string handler, int x, int y)
		{
			Ui.Call(pb, handler, pb, new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
		}

		/// <summary>Places an item with the tool bar's mouse mode, answering the dialog it opens.</summary>
		static void Place(zPictureBox pb, zMouseMode mode, int x, int y, Func<Form, bool> answer)
		{
			pb.MouseMode = mode;
			// The press in the chosen mode opens a dialog; answer returns true only for the dialog
			// it filled in and confirmed, and false for any other.
			Ui.CloseModals(() => Mouse(pb, "zPictureBox_MouseDown", x, y), answer);
		}

		/// <summary>A press inside that area of the overview, which shows the area for editing.</summary>
		static void ShowArea(FormFreeDesign f, string rect)
		{
			// Pressing 2 pixels inside the rectangle's top-left corner selects that area.
			Ui.Call(f, "PBImgOverView_MouseDown", f, new MouseEventArgs(MouseButtons.Left, 1, Ui.Get<Rectangle>(f, rect).X + 2, Ui.Get<Rectangle>(f, rect).Y + 2, 0));
		}

		/// <summary>A card with a name field, a label, a line and the face photo in the data area.</summary>
		public static int DesignCard(string name)
		{
			using (FormFreeDesign f = Open())
			{
				ShowArea(f, "DataRect");
				zPictureBox pb = Ui.Get<zPictureBox>(f, "zPBData");
				Assert.Equal("data", pb.Draw_area);
				// A data field for 個人マスタ.姓, marked resizable; reopened, it is described as Data,
				// table 1, field 2.
				Place(pb, zMouseMode.Data, 10, 10, dlg =>
				{
					if (!(dlg is FormSelectKoumoku)) return false;
					FormSelectKoumoku k = (FormSelectKoumoku)dlg;
					k.TableNameJ = "個人マスタ";
					k.FieldNameJ = "姓";
					k.Resizable = true;
					Ui.Click(dlg, "buttonOK_Click");
					return true;
				});
				Place(pb, zMouseMode.Label, 10, 60, dlg =>
				{
					if (!(dlg is FormEditLabel)) return false;
					((FormEditLabel)dlg).Label = "社員証";
					Ui.Press(dlg, "ＯＫ");
					return true;
				});
				// The first image in the list, which the reopened card lists as 顔写真, table 1,
				// field 18.
				Place(pb, zMouseMode.Image, 150, 10, dlg =>
				{
					if (!(dlg is FormSelectImage)) return false;
					Ui.Get<ListBox>(dlg, "listBox1").SelectedIndex = 0;
					Ui.Click(dlg, "buttonOK_Click");
					return true;
				});
				// A line is drawn by a press, move and release, and no dialog opens.
				pb.MouseMode = zMouseMode.Line;
				Mouse(pb, "zPictureBox_MouseDown", 5, 50);
				Mouse(pb, "zPictureBox_MouseMove", 100, 50);
				Mouse(pb, "zPictureBox_MouseUp", 100, 50);
				// The field, label, image and line make four items.
				Assert.Equal(4, pb.DataArray.Count);

				Ui.CloseModals(() => Ui.Click(f, "menuItem6_Click"), dlg =>
				{
					if (!(dlg is FormSaveDialog)) return false;
					Ui.Get<TextBox>(dlg, "textBox1").Text = name;
					Ui.Press(dlg, "ＯＫ");
					return true;
				});
			}
			// Names may repeat, so the highest number with this name is the design just saved.
			return Convert.ToInt32(Db.Scalar("select max(print_design_no) from print_design where print_design_name = :p0", name));
		}

		static FormFreeDesign Reopen(int no)
		{
			FormFreeDesign f = Open();
			Ui.CloseModals(() => Ui.Click(f, "menuItem5_Click"), dlg =>
			{
				if (!(dlg is FormOpenDialog)) return false;
				// Selects only the row whose Tag equals the wanted design number.
				foreach (ListViewItem i in Ui.Get<ListView>(dlg, "listView1").Items) i.Selected = (int)i.Tag == no;
				Ui.Click(dlg, "buttonOK_Click");
				return true;
			});
			return f;
		}

		/// <summary>
		/// One line per item, with its properties joined by |, so two layouts compare as strings
		/// and asserts can look for a sequence such as |Label|0|0|.
		/// </summary>
		static string Describe(ArrayList items)
		{
			string s = "";
			foreach (zDataRow d in items)
				s += string.Join("|", d.DataRowNo, d.DataType, d.Table_no, d.Field_no, d.DataString, d.DataRect, d.DataPoint1, d.DataPoint2,
					d.DataFont == null ? "" : d.DataFont.Name + d.DataFont.Size, d.LineType, d.LineWidth, d.Rireki, d.Draw_area, d.Resizable) + "\n";
			return s;
		}

		[Fact]
		public void LayoutWithEveryItemKindIsSavedAndReopenedAsLeft()
		{
			string name = "カード" + Guid.NewGuid().ToString("N").Substring(0, 6);
			string before;
			using (FormFreeDesign f = Open())
			{
				int no = DesignCard(name);
				using (FormFreeDesign g = Reopen(no))
				{
					ArrayList items = Ui.Get<zPictureBox>(g, "zPBData").DataArray;
					before = Describe(items);
					Assert.Equal(name, Ui.Get<TextBox>(g, "textBoxPrint_design_name").Text);
					Assert.Equal("A4", Ui.Get<System.Drawing.Printing.PageSettings>(g, "pageSettings").PaperSize.PaperName);
					// |Data|1|2| is the data type followed by table 1 and field 2; the label has
					// table and field 0.
					Assert.Contains("|Data|1|2|個人マスタ.姓|", before);
					Assert.Contains("|Label|0|0|社員証|", before);
					Assert.Contains("|Image|1|18|顔写真|", before);
					Assert.Contains("|Line|", before);

					// 名前を付けて保存, then 保存: the second save updates the copy, not the layout opened
					string copy = name + "写";
					Ui.CloseModals(() => Ui.Click(g, "menuItem6_Click"), dlg =>
					{
						if (!(dlg is FormSaveDialog)) return false;
						Ui.Get<TextBox>(dlg, "textBox1").Text = copy;
						Ui.Press(dlg, "ＯＫ");
						return true;
					});
					// menuItem3 must now save to the copy's number, which FPrint_design_no holds
					// after the save-as.
					Ui.CloseModals(() => Ui.Click(g, "menuItem3_Click"));
					Assert.Equal(Db.Scalar("select max(print_design_no) from print_design where print_design_name = :p0", copy), Ui.Get<int>(g, "FPrint_design_no"));
				}
				// a layout on a paper this printer lacks opens on the current paper
				int odd = Convert.ToInt32(Db.Scalar("insert into print_design (print_design_name, user_id, paper_kind, landscape, margin_top, margin_bottom, margin_left, margin_right, header_height, footer_height, data_width, data_height) values (:p0, '', 'NoSuchPaper', false, 100, 100, 100, 100, 100, 100, 300, 200) returning print_design_no", name + "紙"));
				using (FormFreeDesign g = Reopen(odd))
					Assert.Equal("A4", Ui.Get<System.Drawing.Printing.PageSettings>(g, "pageSettings").PaperSize.PaperName);
			}
		}

		[Fact]
		public void MouseSelectsFramesAndMovesOnlyItemsOfTheShownArea()
		{
			int no = DesignCard("マウス" + Guid.NewGuid().ToString("N").Substring(0, 6));
			using (FormFreeDesign f = Reopen(no))
			{
				zPictureBox pb = Ui.Get<zPictureBox>(f, "zPBData");
				Func<int> selected = () => { int n = 0; foreach (zDataRow d in pb.DataArray) if (d.Selected) n++; return n; };
				// the header area shows none of the card's items: a click or a frame there selects nothing
				ShowArea(f, "HeaderRect");
				Mouse(pb, "zPictureBox_MouseDown", 12, 62);
				Mouse(pb, "zPictureBox_MouseUp", 12, 62);
				// A frame from (1, 1) to (400, 400) would cover every item if the items belonged
				// to this area.
				Mouse(pb, "zPictureBox_MouseDown", 1, 1);
				Mouse(pb, "zPictureBox_MouseMove", 400, 400);
				Mouse(pb, "zPictureBox_MouseUp", 400, 400);
				Assert.Equal(0, selected());

				// in the data area a press on the label selects it; dragging on frames from the press point
				ShowArea(f, "DataRect");
				Mouse(pb, "zPictureBox_MouseDown", 12, 62);
				Mouse(pb, "zPictureBox_MouseMove", 400, 400);
				Mouse(pb, "zPictureBox_MouseUp", 400, 400);
				Assert.Equal(1, selected());
				// Selecting an item is not counted as a change.
				Assert.False(pb.DataArrayChanged);

				// a second press on it moves it, which is a change to save
				Mouse(pb, "zPictureBox_MouseDown", 12, 62);
				Mouse(pb, "zPictureBox_MouseMove", 32, 82);
				Mouse(pb, "zPictureBox_MouseUp", 32, 82);
				Assert.True(pb.DataArrayChanged);
			}
		}

		[Fact]
		public void ExportThenImportGivesAnEqualLayoutUnderANewNumberAndDeleteRemovesIt()
		{
			string name = "輸出" + Guid.NewGuid().ToString("N").Substring(0, 6);
			int no = DesignCard(name);
			// GetTempFileName creates the file, and ExportData then writes the layout into it.
			string file = Path.GetTempFileName();
			string original, copy;
			int copyNo;
			using (FormFreeDesign f = Open())
			{
				Ui.Call(f, "ExportData", no, file);
				Ui.CloseModals(() => Ui.Call(f, "ImportData", file));
			}
			// The import saves under the same name, so the highest number with that name is the
			// copy, which the next assert checks.
			copyNo = Convert.ToInt32(Db.Scalar("select max(print_design_no) from print_design where print_design_name = :p0", name));
			Assert.NotEqual(no, copyNo);
			using (FormFreeDesign f = Reopen(no)) original = Describe(Ui.Get<zPictureBox>(f, "zPBData").DataArray);
			using (FormFreeDesign f = Reopen(copyNo)) copy = Describe(Ui.Get<zPictureBox>(f, "zPBData").DataArray);
			Assert.Equal(original, copy);

			using (FormFreeDesign f = Open())
			{
				// menuItem7 removes the design chosen in the open dialog.
				Ui.CloseModals(() => Ui.Click(f, "menuItem7_Click"), dlg =>
				{
					if (!(dlg is FormOpenDialog)) return false;
					foreach (ListViewItem i in Ui.Get<ListView>(dlg, "listView1").Items) i.Selected = (int)i.Tag == copyNo;
					Ui.Click(dlg, "buttonOK_Click");
					return true;
				});
			}
			// count(*) comes back as a bigint, hence 0L; both the design row and its items must be
			// gone.
			Assert.Equal(0L, Db.Scalar("select count(*) from print_design where print_design_no = :p0", copyNo));
			Assert.Equal(0L, Db.Scalar("select count(*) from print_meisai where print_design_no = :p0", copyNo));
		}

		[Fact]
		public void OverviewRectanglesFollowMarginsAndOrientation()
		{
			using (FormFreeDesign f = Open())
			{
				System.Drawing.Printing.PageSettings ps = Ui.Get<System.Drawing.Printing.PageSettings>(f, "pageSettings");
				// Margins take left, right, top and bottom in hundredths of an inch; the overview
				// draws them at one fifth scale.
				ps.Margins = new System.Drawing.Printing.Margins(50, 100, 200, 150);
				using (Graphics g = f.CreateGraphics()) Ui.Call(f, "RedrawPBImgOverView", g);
				Rectangle header = Ui.Get<Rectangle>(f, "HeaderRect"), footer = Ui.Get<Rectangle>(f, "FooterRect");
				// Left 50 and top 200 divided by 5 put the header at (10, 40).
				Assert.Equal(new Point(10, 40), header.Location);
				// The header spans the paper width less the side margins 50 and 100, divided by 5.
				Assert.Equal((ps.PaperSize.Width - 150) / 5, header.Width);
				Assert.Equal((ps.PaperSize.Height - 150 - 100) / 5, footer.Y);
				// A left margin of 50 hundredths of an inch is 0.5 inch, shown as 12.7 mm.
				Assert.Equal("12.7", Ui.Get<TextBox>(f, "textBoxMLeft").Text);

				ps.Landscape = true;
				using (Graphics g = f.CreateGraphics()) Ui.Call(f, "RedrawPBImgOverView", g);
				// In landscape the paper's sides swap, so the width now comes from
				// PaperSize.Height.
				Assert.Equal((ps.PaperSize.Height - 150) / 5, Ui.Get<Rectangle>(f, "HeaderRect").Width);
				Assert.Equal((ps.PaperSize.Width - 150 - 100) / 5, Ui.Get<Rectangle>(f, "FooterRect").Y);

				// turning the paper lists its papers once; a margin that is no number is refused
				ComboBox papers = Ui.Get<ComboBox>(f, "comboPaperSize");
				int count = papers.Items.Count;
				Ui.Get<RadioButton>(f, "RBPortrait").PerformClick();
				Ui.Get<RadioButton>(f, "RBLandscape").PerformClick();
				// Switching to portrait and back does not add the paper list a second time.
				Assert.Equal(count, papers.Items.Count);
				Ui.Get<TextBox>(f, "textBoxMTop").Text = "x";
				// Earlier messages are cleared so that only the message for this input is checked.
				Ui.Messages.Clear();
				Ui.CloseModals(() => Ui.Call(f, "textBoxMTop_KeyDown", f, new KeyEventArgs(Keys.Enter)));
				Assert.Equal(new[] { "数値を入力してください" }, Ui.Messages.ToArray());
			}
		}

		[Fact]
		public void ClosingWithChangesStaysOpenWhenTheSaveIsCancelled()
		{
			using (FormFreeDesign f = Open())
			{
				zPictureBox pb = Ui.Get<zPictureBox>(f, "zPBData");
				Place(pb, zMouseMode.Label, 10, 60, dlg =>
				{
					if (!(dlg is FormEditLabel)) return false;
					((FormEditLabel)dlg).Label = "未保存";
					Ui.Press(dlg, "ＯＫ");
					return true;
				});
				System.ComponentModel.CancelEventArgs closing = new System.ComponentModel.CancelEventArgs();
				// 保存しますか？ はい, then キャンセル in the name dialog
				Ui.CloseModals(() => Ui.Call(f, "FormFreeDesign_Closing", f, closing), dlg =>
				{
					// Only the 保存しますか？ question gets a result (Yes); the name dialog gets none, so
					// the save does not happen.
					if (!(dlg is FormSaveDialog)) dlg.DialogResult = DialogResult.Yes;
					return false;
				});
				Assert.True(closing.Cancel);
				// Resets the flag that the unsaved label set, so the form ends with no pending
				// change.
				pb.DataArrayChanged = false;
			}
		}

		[Fact]
		public void SortGivesDataItemsTheirRank()
		{
			zDataRow a = new zDataRow(), b = new zDataRow(), label = new zDataRow();
			a.DataString = "A"; b.DataString = "B"; label.DataType = zDataRow.zPrintDataType.Label;
			using (FormSort f = new FormSort())
			{
				f.DataArray = new ArrayList { a, b, label };
				ListBox items = Ui.Get<ListBox>(f, "listBoxItems");
				// Labels are left out of the sort list, so only a and b appear.
				Assert.Equal(2, items.Items.Count);
				items.SelectedItem = b;
				Ui.Click(f, "buttonAdd_Click");
				items.SelectedItem = a;
				Ui.Click(f, "buttonAdd_Click");
				Ui.Click(f, "buttonOK_Click");
			}
			// b was added first and gets rank 1, a gets rank 2, and the label keeps 0.
			Assert.Equal(new[] { 2, 1, 0 }, new[] { a.OrderBy, b.OrderBy, label.OrderBy });
		}
	}
}
