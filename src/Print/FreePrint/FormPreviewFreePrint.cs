/*
 * Previews and prints a free-layout page format in which each person in a list of IDs fills one
 * cell of a grid, with a shared header and footer band on each page. The caller sets the page
 * settings, band heights, cell size, layout items and person list before the form loads. On Load
 * the page settings are copied onto printDocument and SetGrid works out the band origins and how
 * many cells fit on a page. Each PrintPage event draws the header and footer, then one cell per
 * person, advancing dataPos. DrawOneData renders the layout items of one area as field text (dates
 * passed through myFormat), an image, a fixed label or a line.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Globalization;
using System.Windows.Forms;
using FenroZa.com.Zebra5.Utils;
using FenroZa.com.Zebra5.Print.FreeDesign;

namespace FenroZa.com.Zebra5.Print.FreePrint
{
	/// <summary>
	/// フリーページフォーマットのプレビュー・印刷
	/// </summary>
	public class FormPreviewFreePrint : FormPreview
	{
		private System.ComponentModel.IContainer components = null;

		private System.Drawing.Printing.PageSettings FPageSettings;
		private int FHeaderHeight = 0;
		private int FFooterHeight = 0;
		private int FDataHeight = 0;
		private int FDataWidth = 0;
		private ArrayList FDataArray;
		private ArrayList FKojinList;
		/// <summary>
		/// Starts at 1 and is replaced by col × row in SetGrid, so it is the number of people
		/// printed per page.
		/// </summary>
		private int personPpage = 1;
		/// <summary>
		/// Page width and height after orientation, in the units of PaperSize.
		/// </summary>
		private int s_w = 0;
		private int s_h = 0;
		private int col = 0;
		private int row = 0;
		/// <summary>
		/// Top-left corners of the three bands; every layout item's coordinates are offsets from
		/// its band's origin.
		/// </summary>
		private PointF OriginHeader;
		private PointF OriginData;
		private PointF OriginFooter;

		public FormPreviewFreePrint()
		{
			// この呼び出しは、Windows フォーム デザイナで必要です。
			InitializeComponent();
		}

		/// <summary>
		/// 使用されているリソースに後処理を実行します。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows フォーム デザイナで生成されたコード 
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this.AutoScaleBaseSize = new System.Drawing.Size(8, 16);
			this.ClientSize = new System.Drawing.Size(792, 566);
			this.Name = "FormPreviewFreePrint";
			this.Text = "プレビュー";
			this.Load += new System.EventHandler(this.FormPreviewFreePrint_Load);
		}
		#endregion

		/// <summary>
		/// PageSettings を セットします
		/// </summary>
		public System.Drawing.Printing.PageSettings PageSettings
		{
			// Must be set before the form loads, because Load and SetGrid read it.
			set
			{
				FPageSettings = value;
			}
		}

		/// <summary>
		/// ヘッダの高さ
		/// </summary>
		public int HeaderHeight
		{
			set
			{
				FHeaderHeight = value;
			}
		}

		/// <summary>
		/// フッタの高さ
		/// </summary>
		public int FooterHeight
		{
			set
			{
				FFooterHeight = value;
			}
		}

		/// <summary>
		/// データエリアの高さ
		/// </summary>
		public int DataHeight
		{
			set
			{
				FDataHeight = value;
			}
		}

		/// <summary>
		/// データエリアの幅
		/// </summary>
		public int DataWidth
		{
			set
			{
				FDataWidth = value;
			}
		}

		/// <summary>
		/// フォーマット データ セット
		/// </summary>
		public ArrayList DataArray
		{
			set
			{
				FDataArray = value;
			}
		}
		
		/// <summary>
		///  対象者ID ArrayList
		/// </summary>
		public ArrayList KojinList
		{
			set { FKojinList = value; }
		}

		/// <summary>
		/// Returns the text unchanged unless the field is a date and the format is one of the two
		/// era formats or the two Western formats handled below.
		/// </summary>
		private string myFormat(int table_no, int field_no, string in_string, string f_string)
		{
			string OutText = in_string;
			string field_type = ClassKojinData.GetFieldType2(table_no, field_no);

			//日付項目の場合、フォーマットをする。
			if (field_type == "date")
			{
				DateTime d = ClassUtils.DateTimeVal(in_string);
				// Only these four format strings are treated as era formats. Eras 1 to 5 give
				// Meiji to Reiwa.
				if (f_string == "JapaneseCalendar年MM月dd日" ||
					f_string == "JapaneseCalendar/MM/dd")
				{
					try
					{
						JapaneseCalendar j_cal = new JapaneseCalendar();
						string jchar = "";
						string gename = "";
						if (j_cal.GetEra(d) == 1)
						{
							jchar = "M";
							gename = "明治";
						}
						else if (j_cal.GetEra(d) == 2)
						{
							jchar = "T";
							gename = "大正";
						}
						else if (j_cal.GetEra(d) == 3)
						{
							jchar = "S";
							gename = "昭和";
						}
						else if (j_cal.GetEra(d) == 4)
						{
							jchar = "H";
							gename = "平成";
						}
						else if (j_cal.GetEra(d) == 5)
						{
							jchar = "R";
							gename = "令和";
						}
				
						if (f_string == "JapaneseCalendar年MM月dd日")
						{
							// The era name and year are inserted as literal text, e.g. 2019-05-01
							// with era 5 and year 1 gives "令和1年05月01日"; an era outside 1 to 5
							// leaves only the year number.
							OutText = d.ToString(gename + j_cal.GetYear(d) + "年MM月dd日");
						}
						else
						{
							// The letter is quoted so that M and H are not read as month and hour.
							OutText = d.ToString("'" + jchar + "'" + j_cal.GetYear(d) + "/MM/dd");
						}
					}
					catch
					{
						// Any failure while building the era text prints the field as empty.
						OutText = "";
					}
				}
				else if (f_string == "yyyy年MM月dd日" ||
						 f_string == "yyyy/MM/dd")
				{
					// A DateTime.MinValue date prints as empty.
					if (d != System.DateTime.MinValue)
					{
						OutText = d.ToString(f_string);
					}
					else
					{
						OutText = "";
					}
				}
			}

			return OutText;
		}

		/// <summary>
		/// 1つのデータを印刷する
		/// </summary>
		/// <param name="e">PageEventArgs</param>
		/// <param name="pos_x">開始Ｘ位置</param>
		/// <param name="pos_y">開始Ｙ位置</param>
		/// <param name="area">印刷するエリア"data","header","footer"</param>
		private void DrawOneData(PrintPageEventArgs e, int pos_x, int pos_y, string area)
		{
			// Once every person has been used, nothing is drawn for any area, header and footer
			// included.
			if (dataPos >= FKojinList.Count)
			{
				return;
			}

			float start_x = 0;
			float start_y = 0;

			//印刷するデータ項目数分ループ
			foreach (zDataRow r in FDataArray)
			{
				if (r.Draw_area == area)
				{
					//データ座標を加算
					if (area == "data")
					{
						// Data cells are offset by their grid index, e.g. pos_x 2 with FDataWidth
						// 300 puts the cell 600 units right of OriginData.
						start_x = OriginData.X + (FDataWidth * pos_x);
						start_y = OriginData.Y + (FDataHeight * pos_y);
					}
					else if (area == "header")
					{
						start_x = OriginHeader.X;
						start_y = OriginHeader.Y;
					}
					else if (area == "footer")
					{
						start_x = OriginFooter.X;
						start_y = OriginFooter.Y;
					}
					//テキストを描く
					if (r.DataType == zDataRow.zPrintDataType.Data)
					{
						//テキスト領域のサイズ
						RectangleF DrawRectW = new RectangleF();
						DrawRectW.X = r.DataRect.X + start_x;
						DrawRectW.Y = r.DataRect.Y + start_y;
						DrawRectW.Width = r.DataRect.Width;
						DrawRectW.Height= r.DataRect.Height;

						//フォント（指定されたフォントの４％縮小）
						Font f = new System.Drawing.Font(r.DataFont.Name, (float)(r.DataFont.Size * 0.96));

						//フィールドのデータを取得（複数件の場合は改行で連結）
						ArrayList values = ClassKojinData.GetFieldData(r.Table_no, r.Field_no, FKojinList[dataPos].ToString(), r.Rireki);
						// Each value gets a leading line break, so several records stack
						// vertically; the Trim below removes the first break.
						string str = "";
						for (int k = 0; k < values.Count; k++)
						{
							str = str + "\r\n" + myFormat(r.Table_no, r.Field_no, values[k].ToString(), r.Format);
						}

						//文字列を印刷
						if (str.Trim().Length > 0)
						{
							// The size is fitted to the trimmed text and the box width, and the 4%
							// reduction is applied to the fitted size as well.
							if (r.Resizable)
							{
								//可変の場合は文字数でリサイズ
								float sz = ClassUtils.ResizeFontSize(e, str.Trim(), r.DataFont.Name, r.DataFont.Size, DrawRectW.Width);
								f = new System.Drawing.Font(r.DataFont.Name, (float)(sz * 0.96));
							}
							e.Graphics.DrawString(str.Trim(), f, new SolidBrush(r.DataColor), DrawRectW);
						}
					}
					//イメージを描く
					else if (r.DataType == zDataRow.zPrintDataType.Image)
					{
						//フィールドのイメージを取得
						Image img = ClassKojinData.GetImageData(r.Table_no, r.Field_no, FKojinList[dataPos].ToString());
						// A field with no image leaves its box blank.
						if (img != null)
						{
							//イメージ領域のサイズ
							RectangleF DrawRectI = new RectangleF();
							DrawRectI.X = r.DataRect.X + start_x;
							DrawRectI.Y = r.DataRect.Y + start_y;
							DrawRectI.Width = r.DataRect.Width;
							DrawRectI.Height = r.DataRect.Height;

							//印刷
							e.Graphics.DrawImage(img, DrawRectI);
						}

					}
					//ラベルを描く
					else if (r.DataType == zDataRow.zPrintDataType.Label)
					{
						//テキスト領域のサイズ
						RectangleF DrawRectL = new RectangleF();
						DrawRectL.X = r.DataRect.X + start_x;
						DrawRectL.Y = r.DataRect.Y + start_y;
						DrawRectL.Width = r.DataRect.Width;
						DrawRectL.Height = r.DataRect.Height;

						//フォント（指定されたフォントの４％縮小）
						Font f = new System.Drawing.Font(r.DataFont.Name, (float)(r.DataFont.Size * 0.96));
						e.Graphics.DrawString(r.DataString, f, new SolidBrush(r.DataColor), DrawRectL);

					}
					//線を描く
					else if (r.DataType == zDataRow.zPrintDataType.Line)
					{
						// PointF is a struct, so these are copies and the offsets do not alter the
						// stored layout item.
						PointF startPos = r.DataPoint1;
						PointF endPos = r.DataPoint2;

						startPos.X += start_x;
						startPos.Y += start_y;

						endPos.X += start_x;
						endPos.Y += start_y;

						Pen p = new Pen(r.DataColor);
						p.Width = r.LineWidth;
						// The dash style is parsed by name from LineType; a name that is not a
						// DashStyle member makes Enum.Parse throw.
						p.DashStyle = (System.Drawing.Drawing2D.DashStyle)Enum.Parse(typeof(System.Drawing.Drawing2D.DashStyle), r.LineType);

						e.Graphics.DrawLine(p, startPos, endPos);
					}
				}
			}
		}

		/// <summary>
		/// ヘッダ部描画
		/// </summary>
		private void DrawHeader(PrintPageEventArgs e)
		{
			DrawOneData(e, 0, 0, "header");
		}

		/// <summary>
		/// フッタ部描画
		/// </summary>
		private void DrawFooter(PrintPageEventArgs e)
		{
			DrawOneData(e, 0, 0, "footer");
		}

		/// <summary>
		/// Prints one page per call, with dataPos and curr_page carrying progress from page to
		/// page.
		/// </summary>
		protected override void printDocument_PrintPage(object sender, System.Drawing.Printing.PrintPageEventArgs e)
		{
			int i = 0;

			//指定ページまでのデータを読み飛ばす
			if (FKojinList != null && e.PageSettings.PrinterSettings.PrintRange == System.Drawing.Printing.PrintRange.SomePages)
			{
				// Each pass skips one page's worth of people, e.g. with personPpage 6 and
				// curr_page two below FromPage, dataPos advances by 12 before anything is drawn.
				while (curr_page < e.PageSettings.PrinterSettings.FromPage)
				{
					while (i < personPpage && dataPos < FKojinList.Count)
					{
						i++;
						dataPos++;
					}
					curr_page++;
					// i is reset so the data loop below starts counting this page from zero.
					i = 0;
				}
			}

			// The header and footer are drawn before the data loop. Any field they show therefore
			// comes from the first person of the page.
			DrawHeader(e);
			DrawFooter(e);

			// The three branches draw the grid in the same way; the range only affects the
			// skipping above and the stop test below.
			if (FKojinList != null)
			{
				//ページ印刷範囲チェック
				if (e.PageSettings.PrinterSettings.PrintRange == System.Drawing.Printing.PrintRange.SomePages)
				{
					//指定ページからの印刷
					while (i < personPpage && dataPos < FKojinList.Count)
					{
						// Cells fill left to right, then top to bottom, so with col 3 the fourth
						// person starts the second row; one pass makes i equal personPpage and
						// ends the while loop.
						for (int y = 0; y < row; y++)
						{
							for (int x = 0; x < col; x++)
							{
								i++;
								DrawOneData(e, x, y, "data");
								// dataPos keeps rising past the end of the list in the last
								// partial grid; DrawOneData draws nothing for those cells.
								dataPos++;
							}
						}
					}
					curr_page++;
				}
				//１ページ（現在表示してるページのみ）
				else if (e.PageSettings.PrinterSettings.PrintRange == System.Drawing.Printing.PrintRange.CurrentPage)
				{
					//カレントページの印刷
					while (i < personPpage && dataPos < FKojinList.Count)
					{
						for (int y = 0; y < row; y++)
						{
							for (int x = 0; x < col; x++)
							{
								i++;
								DrawOneData(e, x, y, "data");
								dataPos++;
							}
						}
					}
					curr_page++;
				}
				//全てのページ
				else
				{
					//オール印刷
					while (i < personPpage && dataPos < FKojinList.Count)
					{
						for (int y = 0; y < row; y++)
						{
							for (int x = 0; x < col; x++)
							{
								i++;
								DrawOneData(e, x, y, "data");
								dataPos++;
							}
						}
					}
					curr_page++;
				}
			}
			//次のページがあるか
			if (curr_page > e.PageSettings.PrinterSettings.ToPage &&
				e.PageSettings.PrinterSettings.PrintRange == System.Drawing.Printing.PrintRange.SomePages)
			{
				e.HasMorePages = false;
			}
			else
			{
				if (dataPos < FKojinList.Count)
				{
					e.HasMorePages = true;
				}
				else
				{
					e.HasMorePages = false;
				}
			}
		}

		/// <summary>
		/// Copies paper size, orientation and margins onto printDocument so printing and preview
		/// match the layout, then builds the grid.
		/// </summary>
		private void FormPreviewFreePrint_Load(object sender, System.EventArgs e)
		{
			//PageSettingを設定し直す
			printDocument.DefaultPageSettings.PaperSize = FPageSettings.PaperSize;
			printDocument.DefaultPageSettings.Landscape = FPageSettings.Landscape;
			printDocument.DefaultPageSettings.Margins = FPageSettings.Margins;
			SetGrid();
		}

		/// <summary>
		/// 用紙の大きさ（横向きなら幅と高さを入れ替える）と余白から、ヘッダ・データ・フッタの原点と、
		/// １ページに入るデータの列数・行数を決める
		/// </summary>
		private void SetGrid()
		{
			// PaperSize is given portrait-wise, so width and height are swapped for landscape.
			s_w = FPageSettings.PaperSize.Width;
			s_h = FPageSettings.PaperSize.Height;
			if (FPageSettings.Landscape)
			{
				s_w = FPageSettings.PaperSize.Height;
				s_h = FPageSettings.PaperSize.Width;
			}
			System.Drawing.Printing.Margins m = FPageSettings.Margins;
			OriginHeader = new PointF(m.Left, m.Top);
			OriginData = new PointF(m.Left, m.Top + FHeaderHeight);
			// The footer band sits directly above the bottom margin.
			OriginFooter = new PointF(m.Left, s_h - m.Bottom - FFooterHeight);
			// Integer division drops any leftover space, and both Max calls keep at least one cell
			// and avoid dividing by zero. Example: landscape A4 (1169 × 827) with margins of 100,
			// header and footer 50, and a 300 × 200 cell gives col 969/300 = 3, row 527/200 = 2.
			col = Math.Max(1, (s_w - m.Left - m.Right) / Math.Max(1, FDataWidth));
			row = Math.Max(1, (s_h - m.Top - m.Bottom - FHeaderHeight - FFooterHeight) / Math.Max(1, FDataHeight));
			personPpage = col * row;
		}
	}
}
