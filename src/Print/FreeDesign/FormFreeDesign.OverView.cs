/*
 * Draws the small whole-page diagram and hands a saved layout to a print preview.
 * RedrawPBImgOverView works out the page size for the current orientation and places the header,
 * data and footer bands inside the margins. It stores the bands as HeaderRect, DataRect and
 * FooterRect for the mouse hit tests and copies all sizes into the mm text boxes. SetPreview uses
 * the form's own loading path to fill a preview form.
 */
using System;
using System.Collections;
using System.Drawing;
using FenroZa.com.Zebra5.Utils;

namespace FenroZa.com.Zebra5.Print.FreeDesign
{
	public partial class FormFreeDesign
	{
		/// <summary>
		/// 用紙の全体図（ヘッダ・データ・フッタ）を描き、余白と大きさを mm で表示する
		/// </summary>
		private void RedrawPBImgOverView(Graphics g)
		{
			// 横向きなら幅と高さを入れ替える
			s_w = pageSettings.PaperSize.Width;
			s_h = pageSettings.PaperSize.Height;
			if (pageSettings.Landscape)
			{
				s_w = pageSettings.PaperSize.Height;
				s_h = pageSettings.PaperSize.Width;
			}
			int left = pageSettings.Margins.Left;
			int top = pageSettings.Margins.Top;
			int inner_w = s_w - left - pageSettings.Margins.Right;
			// The footer sits against the bottom margin, e.g. page height 1169, bottom margin 100
			// and footer 100 give footer_y 969.
			int footer_y = s_h - pageSettings.Margins.Bottom - FooterHeight;

			this.HeaderRect = ToOverView(left, top, inner_w, HeaderHeight);
			// The data band starts right under the header and uses its own DataWidth, not the full
			// inner width.
			this.DataRect = ToOverView(left, top + HeaderHeight, DataWidth, DataHeight);
			this.FooterRect = ToOverView(left, footer_y, inner_w, FooterHeight);

			// Clearing first matters when the caller passes CreateGraphics outside Paint;
			// otherwise earlier rectangles would stay visible.
			g.Clear(this.PBImgOverView.BackColor);
			g.FillRectangle(Brushes.White, ToOverView(0, 0, s_w, s_h));
			g.DrawRectangle(Pens.Black, ToOverView(0, 0, s_w, s_h));
			Pen p = new Pen(Color.Black);
			p.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
			g.DrawRectangle(p, this.HeaderRect);
			g.DrawRectangle(p, this.DataRect);
			g.DrawRectangle(p, this.FooterRect);

			// The boxes are rewritten from the stored values, so edits not yet applied with Enter
			// are replaced.
			this.textBoxMTop.Text = ClassUtils.Paper2mm(pageSettings.Margins.Top).ToString("0.0");
			this.textBoxMBottom.Text = ClassUtils.Paper2mm(pageSettings.Margins.Bottom).ToString("0.0");
			this.textBoxMLeft.Text = ClassUtils.Paper2mm(pageSettings.Margins.Left).ToString("0.0");
			this.textBoxMRight.Text = ClassUtils.Paper2mm(pageSettings.Margins.Right).ToString("0.0");
			this.textBoxHeaderH.Text = ClassUtils.Paper2mm(HeaderHeight).ToString("0.0");
			this.textBoxFooterH.Text = ClassUtils.Paper2mm(FooterHeight).ToString("0.0");
			this.textBoxDataW.Text = ClassUtils.Paper2mm(DataWidth).ToString("0.0");
			this.textBoxDataH.Text = ClassUtils.Paper2mm(DataHeight).ToString("0.0");
		}

		/// <summary>
		/// 保存されたレイアウトを GetData で読み込んで、帳票印刷のプレビューに渡す。項目の一覧を返す
		/// </summary>
		internal ArrayList SetPreview(int print_design_no, FenroZa.com.Zebra5.Print.FreePrint.FormPreviewFreePrint preview)
		{
			// NewDocument resets page settings and items before GetData fills them, so a number
			// with no stored row leaves the defaults in place.
			NewDocument();
			GetData(print_design_no);
			preview.PageSettings = this.pageSettings;
			preview.HeaderHeight = this.HeaderHeight;
			preview.FooterHeight = this.FooterHeight;
			preview.DataHeight = this.DataHeight;
			preview.DataWidth = this.DataWidth;
			// The preview gets the same list object that is returned, so both share it.
			preview.DataArray = this.zPBData.DataArray;
			return this.zPBData.DataArray;
		}

		/// <summary>
		/// 用紙上の矩形（1/100 インチ）を全体図の矩形にする
		/// </summary>
		private Rectangle ToOverView(int x, int y, int w, int h)
		{
			return new Rectangle((int)ClassUtils.Paper2PBImgOverView(x), (int)ClassUtils.Paper2PBImgOverView(y),
				(int)ClassUtils.Paper2PBImgOverView(w), (int)ClassUtils.Paper2PBImgOverView(h));
		}
	}
}
