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
			float[] w = new float[FDataListView.Columns.Count];
			float total = 0;
			for (int i = 0; i < w.Length; i++)
			{
				w[i] = Math.Max(FDataListView.Columns[i].Width, 20);
				total += w[i];
			}
			float scale = e.MarginBounds.Width / total;
			float cx = x;
			for (int i = 0; i < w.Length; i++)
			{
				e.Graphics.DrawString(FDataListView.Columns[i].Text, f, b, new RectangleF(cx, y, w[i] * scale, h));
				cx += w[i] * scale;
			}
			y += h;
			e.Graphics.DrawLine(Pens.Black, x, y, x + total * scale, y);
			while (dataPos < FDataListView.Items.Count && y + h <= e.MarginBounds.Bottom)
			{
				ListViewItem item = FDataListView.Items[dataPos];
				cx = x;
				for (int i = 0; i < w.Length && i < item.SubItems.Count; i++)
				{
					e.Graphics.DrawString(item.SubItems[i].Text, f, b, new RectangleF(cx, y, w[i] * scale, h));
					cx += w[i] * scale;
				}
				y += h;
				dataPos++;
			}
			curr_page++;
			e.HasMorePages = dataPos < FDataListView.Items.Count;
		}
	}
}
