/*
 * Tests for printing saved free layouts. The constructor stores an A4 design whose only item is
 * the family name field, plus seven tagged persons. Print drives FormFreePrint to preview that
 * design over the tagged code range, renders the preview's document into page images, and returns
 * them together with the person order the preview used. The remaining tests check the grid
 * arithmetic, page ranges and era date formats on FormPreviewFreePrint directly.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using FenroZa.com.Zebra5.Print.FreeDesign;
using FenroZa.com.Zebra5.Print.FreePrint;
using FenroZa.com.Zebra5.UserControls;
using Xunit;

namespace Zebra5.Tests
{
	public class FreePrintTests
	{
		string tag = "P" + Guid.NewGuid().ToString("N").Substring(0, 6);
		int design;

		public FreePrintTests()
		{
			Db.Ensure();
			// A4, margins 1 inch, header and footer 1 inch, cells 3 x 2 inches: 2 columns, 3 rows, 6 persons a page
			design = Convert.ToInt32(Db.Scalar("insert into print_design (print_design_name, user_id, paper_kind, landscape, margin_top, margin_bottom, margin_left, margin_right, header_height, footer_height, data_width, data_height) values (:p0, '', 'A4', false, 100, 100, 100, 100, 100, 100, 300, 200) returning print_design_no", tag));
			// One data item, 個人マスタ.姓, at (10, 10) and 280 by 100 inside each cell, with orderby 1,
			// so the print is sorted by family name.
			Db.Exec("insert into print_meisai (print_design_no, data_row_no, data_type, table_no, field_no, format, data_string, data_rect_x, data_rect_y, data_rect_width, data_rect_height, data_font_name, data_font_size, data_color, data_line_width, data_line_type, data_point_x1, data_point_y1, data_point_x2, data_point_y2, selected, rireki, draw_area, orderby, resizable) values (:p0, 1, 0, 1, 2, '', '個人マスタ.姓', 10, 10, 280, 100, 'IPAGothic', 40, 'Black', 1, 'Solid', 0, 0, 0, 0, false, 'all', 'data', 1, false)", design);
			// seven persons whose family names run against their codes
			for (int i = 1; i <= 7; i++)
				Db.Exec("insert into kmaster (kojin_cd, sei) values (:p0, :p1)", tag + i, "姓" + (char)('H' - i));
		}

		/// <summary>帳票印刷 for the code range, as a user does; the preview renders its pages into a PreviewPrintController.</summary>
		PreviewPageInfo[] Print(Action<FormPreviewFreePrint, PrintDocument> before, out ArrayList order)
		{
			PreviewPageInfo[] pages = null;
			ArrayList kojin = null;
			using (FormFreePrint f = new FormFreePrint())
			{
				Ui.CloseModals(() => f.Show());
				ComboBox designs = Ui.Get<ComboBox>(f, "comboBoxDesign");
				foreach (NoName n in designs.Items) if (n.No == design) designs.SelectedItem = n;
				Ui.Get<RadioButton>(f, "radioButtonRange").Checked = true;
				Ui.Get<TextBox>(f, "textBoxFrom").Text = tag + "1";
				Ui.Get<TextBox>(f, "textBoxTo").Text = tag + "9";
				Ui.CloseModals(() => Ui.Click(f, "buttonPreview_Click"), dlg =>
				{
					if (!(dlg is FormPreviewFreePrint)) return false;
					PrintDocument doc = Ui.Get<PrintDocument>(dlg, "printDocument");
					// Pages are collected as images instead of being sent to a printer; before may
					// change the document first.
					PreviewPrintController controller = new PreviewPrintController();
					doc.PrintController = controller;
					before((FormPreviewFreePrint)dlg, doc);
					doc.Print();
					pages = controller.GetPreviewPageInfo();
					kojin = Ui.Get<ArrayList>(dlg, "FKojinList");
					return false;
				});
			}
			order = kojin;
			return pages;
		}

		[Fact]
		public void SavedLayoutPrintsEveryPersonInSortOrderOnGridPages()
		{
			ArrayList order;
			PreviewPageInfo[] pages = Print((p, doc) => { }, out order);
			// Sorted by family name, the tagged codes come out from 7 down to 1.
			Assert.Equal(new ArrayList { tag + 7, tag + 6, tag + 5, tag + 4, tag + 3, tag + 2, tag + 1 }, order);
			// Seven persons at six a page take two pages.
			Assert.Equal(2, pages.Length);
			// the first page has a value in each of its six cells, the second one in its first cell only
			Bitmap first = new Bitmap(pages[0].Image), second = new Bitmap(pages[1].Image);
			for (int cell = 0; cell < 6; cell++)
				Assert.True(Ink(first, 100 + 300 * (cell % 2) + 10, 200 + 200 * (cell / 2) + 10), "cell " + cell);
			Assert.True(Ink(second, 110, 210));
			Assert.False(Ink(second, 410, 210));
		}

		/// <summary>Whether the text box at (x, y) in 1/100 inch holds any dark pixel.</summary>
		static bool Ink(Bitmap page, int x, int y)
		{
			// The A4 page is 827 hundredths of an inch wide, so k converts those units to pixels
			// of the rendered image.
			float k = page.Width / 827f;
			// Scans a 280 by 60 box at every second pixel; any pixel darker than half brightness
			// counts as ink.
			for (int i = (int)(x * k); i < (x + 280) * k; i += 2)
				for (int j = (int)(y * k); j < (y + 60) * k; j += 2)
					if (page.GetPixel(i, j).GetBrightness() < 0.5) return true;
			return false;
		}

		[Fact]
		public void GridFollowsPageMarginsAndOrientation()
		{
			using (FormPreviewFreePrint p = new FormPreviewFreePrint())
			{
				PageSettings ps = new PageSettings();
				ps.PaperSize = new PaperSize("A4", 827, 1169);
				ps.Margins = new Margins(50, 50, 100, 100);
				ps.Landscape = true;
				p.PageSettings = ps;
				p.HeaderHeight = 100;
				p.FooterHeight = 50;
				p.DataWidth = 250;
				p.DataHeight = 200;
				p.KojinList = new ArrayList();
				Ui.Click(p, "FormPreviewFreePrint_Load");
				Assert.Equal(4, Ui.Get<int>(p, "col"));          // (1169 - 100) / 250
				Assert.Equal(2, Ui.Get<int>(p, "row"));          // (827 - 200 - 150) / 200
				Assert.Equal(8, Ui.Get<int>(p, "personPpage"));
				// Data starts at the left margin 50, and at the top margin 100 plus the header
				// height 100.
				Assert.Equal(new PointF(50, 200), Ui.Get<PointF>(p, "OriginData"));
				// The landscape page is 827 high; less the bottom margin 100 and the footer 50,
				// the footer starts at 677.
				Assert.Equal(new PointF(50, 827 - 100 - 50), Ui.Get<PointF>(p, "OriginFooter"));
			}
		}

		[Fact]
		public void PageRangePrintsOnlyTheChosenPages()
		{
			// the header shows the name of the page's first person
			Db.Exec("insert into print_meisai (print_design_no, data_row_no, data_type, table_no, field_no, format, data_string, data_rect_x, data_rect_y, data_rect_width, data_rect_height, data_font_name, data_font_size, data_color, data_line_width, data_line_type, data_point_x1, data_point_y1, data_point_x2, data_point_y2, selected, rireki, draw_area, orderby, resizable) values (:p0, 2, 0, 1, 2, '', '個人マスタ.姓', 10, 10, 280, 60, 'IPAGothic', 40, 'Black', 1, 'Solid', 0, 0, 0, 0, false, 'all', 'header', 0, false)", design);
			ArrayList order;
			// The second page of a full print, kept for comparison with the range print.
			Bitmap all = new Bitmap(Print((p, doc) => { }, out order)[1].Image);
			PreviewPageInfo[] pages = Print((p, doc) =>
			{
				doc.PrinterSettings.PrintRange = PrintRange.SomePages;
				doc.PrinterSettings.FromPage = 2;
				doc.PrinterSettings.ToPage = 2;
			}, out order);
			// From page 2 to page 2 prints a single page.
			Assert.Single(pages);
			Bitmap page = new Bitmap(pages[0].Image);
			// That page is the second one: a person in the first cell and none in the second.
			Assert.True(Ink(page, 110, 210));
			Assert.False(Ink(page, 410, 210));
			Assert.True(Ink(page, 110, 110));
			// Its top sixth, which includes the header, matches the full print's second page pixel
			// for pixel.
			for (int x = 0; x < page.Width; x += 2)
				for (int y = 0; y < page.Height / 6; y += 2)
					Assert.Equal(all.GetPixel(x, y), page.GetPixel(x, y));
		}

		[Fact]
		public void EraFormatsPrintTheEraNameOrLetter()
		{
			// Looks up the birthday field number, which myFormat takes together with table 1.
			int birthday = (int)Db.Scalar("select field_no from info_field where table_no = 1 and name_e = 'birthday'");
			using (FormPreviewFreePrint p = new FormPreviewFreePrint())
			{
				// 1990-04-01 is Heisei 2 and 1912-07-01 is still Meiji 45, shown by letter; the
				// format without a slash gives the full era name, 令和2年.
				Assert.Equal("H2/04/01", Ui.Call(p, "myFormat", 1, birthday, new DateTime(1990, 4, 1).ToString(), "JapaneseCalendar/MM/dd"));
				Assert.Equal("M45/07/01", Ui.Call(p, "myFormat", 1, birthday, new DateTime(1912, 7, 1).ToString(), "JapaneseCalendar/MM/dd"));
				Assert.Equal("令和2年05月01日", Ui.Call(p, "myFormat", 1, birthday, new DateTime(2020, 5, 1).ToString(), "JapaneseCalendar年MM月dd日"));
			}
		}
	}
}
