/*
 * Prints a list view's visible columns and rows under a title giving the table's name and the
 * person's code, continuing on further pages as needed. Table_no, Kojin_cd and DataListView must
 * be set before printing. Each page recomputes column widths, redraws the title and header, and
 * resumes from the row position kept in dataPos.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using FenroZa.com.Zebra5.Utils;

namespace FenroZa.com.Zebra5.EditData.KojinDataMente
{
	/// <summary>
	/// 個人データメンテナンスの一覧のプレビュー・印刷
	/// </summary>
	public class FormPreviewPrint : FenroZa.com.Zebra5.Print.FormPreview
	{
		private int FTable_no = 0;
		private string FKojin_cd = "";
		private ListView FDataListView = null;

		public FormPreviewPrint()
		{
			this.Text = "一覧印刷プレビュー";
		}

		public int Table_no
		{
			set { FTable_no = value; }
		}

		public string Kojin_cd
		{
			set { FKojin_cd = value; }
		}

		public ListView DataListView
		{
			set { FDataListView = value; }
		}

		/// <summary>
		/// 表名・個人・一覧の列と行を印刷する（入りきらない行は次のページへ）
		/// </summary>
		protected override void printDocument_PrintPage(object sender, PrintPageEventArgs e)
		{
			Font f = new Font("ＭＳ ゴシック", 10);
			Brush b = Brushes.Black;
			float x = e.MarginBounds.Left;
			float y = e.MarginBounds.Top;
			float h = f.GetHeight(e.Graphics) + 4;

			e.Graphics.DrawString(ClassKojinData.GetTableNameJ(FTable_no) + "　" + FormMain.KojinCdName + "：" + FKojin_cd, new Font("ＭＳ ゴシック", 14), b, x, y);
			y += h * 2;
			float[] w = ColumnWidths(e.Graphics, f, e.MarginBounds.Width);
			float cx = x;
			for (int i = 0; i < w.Length; i++)
			{
				if (w[i] == 0) continue;
				e.Graphics.DrawString(FDataListView.Columns[i].Text, f, b, new RectangleF(cx, y, w[i], h));
				cx += w[i];
			}
			y += h;
			e.Graphics.DrawLine(Pens.Black, x, y, cx, y);
			// A row is drawn only if it fits wholly above the bottom margin; the rest wait for the
			// next page, and HasMorePages stays true while rows remain.
			while (dataPos < FDataListView.Items.Count && y + h <= e.MarginBounds.Bottom)
			{
				ListViewItem item = FDataListView.Items[dataPos];
				cx = x;
				for (int i = 0; i < w.Length && i < item.SubItems.Count; i++)
				{
					if (w[i] == 0) continue;
					e.Graphics.DrawString(item.SubItems[i].Text, f, b, new RectangleF(cx, y, w[i], h));
					cx += w[i];
				}
				y += h;
				dataPos++;
			}
			curr_page++;
			e.HasMorePages = dataPos < FDataListView.Items.Count;
		}

		/// <summary>
		/// 列の幅：画面で隠れている列（幅 0）は 0、ほかは見出しと値の一番長い文字列の幅と半文字の間隔（ページに入らなければ同じ割合で縮める）
		/// </summary>
		private float[] ColumnWidths(Graphics g, Font f, float pageWidth)
		{
			float[] w = new float[FDataListView.Columns.Count];
			float total = 0;
			for (int i = 0; i < w.Length; i++)
			{
				if (FDataListView.Columns[i].Width == 0) continue;
				w[i] = g.MeasureString(FDataListView.Columns[i].Text, f).Width;
				foreach (ListViewItem item in FDataListView.Items)
					if (i < item.SubItems.Count) w[i] = Math.Max(w[i], g.MeasureString(item.SubItems[i].Text, f).Width);
				// Half the font height is added as spacing between columns.
				w[i] += f.GetHeight(g) / 2;
				total += w[i];
			}
			// When the sum exceeds the page, every width is scaled by the same ratio: widths 300
			// and 500 on a 600 page become 225 and 375.
			for (int i = 0; i < w.Length && total > pageWidth; i++)
				w[i] = w[i] * pageWidth / total;
			return w;
		}
	}
}
