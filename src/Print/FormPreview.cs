/*
 * Shows a preview of pages that a derived form draws, with buttons to page through, print and
 * close. Preview and printer both send every page through printDocument_Page, which calls the
 * overridable printDocument_PrintPage with the usual PrintPageEventArgs. BeginPrint first sets
 * curr_page back to 1 and dataPos back to 0, so each preview or print pass starts from the
 * beginning. Derived code moves these two fields forward and sets HasMorePages itself.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace FenroZa.com.Zebra5.Print
{
	/// <summary>
	/// 印刷プレビューの共通画面です。派生クラスが printDocument_PrintPage でページを描きます。
	/// </summary>
	public class FormPreview : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Button buttonPrint;
		private System.Windows.Forms.Button buttonClose;
		private System.Windows.Forms.Button buttonPrev;
		private System.Windows.Forms.Button buttonNext;
		private System.Windows.Forms.Label labelPage;
		private System.Windows.Forms.PrintPreviewControl printPreviewControl1;
		private System.Windows.Forms.PrintDialog printDialog1;
		/// <summary>
		/// The preview control and the print dialog both use this one document, so both render
		/// through the same PrintPage handler.
		/// </summary>
		protected System.Drawing.Printing.PrintDocument printDocument;
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// 印刷中のページ番号（１から）
		/// </summary>
		protected int curr_page = 1;
		/// <summary>
		/// 印刷中のデータ位置
		/// </summary>
		protected int dataPos = 0;

		public FormPreview()
		{
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows フォーム デザイナで生成されたコード
		private void InitializeComponent()
		{
			this.panel1 = new System.Windows.Forms.Panel();
			this.buttonPrint = new System.Windows.Forms.Button();
			this.buttonClose = new System.Windows.Forms.Button();
			this.buttonPrev = new System.Windows.Forms.Button();
			this.buttonNext = new System.Windows.Forms.Button();
			this.labelPage = new System.Windows.Forms.Label();
			this.printPreviewControl1 = new System.Windows.Forms.PrintPreviewControl();
			this.printDialog1 = new System.Windows.Forms.PrintDialog();
			this.printDocument = new System.Drawing.Printing.PrintDocument();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			//
			// panel1
			//
			this.panel1.Controls.Add(this.buttonPrint);
			this.panel1.Controls.Add(this.buttonPrev);
			this.panel1.Controls.Add(this.labelPage);
			this.panel1.Controls.Add(this.buttonNext);
			this.panel1.Controls.Add(this.buttonClose);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(792, 44);
			//
			// buttonPrint
			//
			this.buttonPrint.Location = new System.Drawing.Point(8, 8);
			this.buttonPrint.Name = "buttonPrint";
			this.buttonPrint.Size = new System.Drawing.Size(80, 28);
			this.buttonPrint.Text = "印刷";
			this.buttonPrint.Click += new System.EventHandler(this.buttonPrint_Click);
			//
			// buttonPrev
			//
			this.buttonPrev.Location = new System.Drawing.Point(112, 8);
			this.buttonPrev.Name = "buttonPrev";
			this.buttonPrev.Size = new System.Drawing.Size(80, 28);
			this.buttonPrev.Text = "前頁";
			this.buttonPrev.Click += new System.EventHandler(this.buttonPrev_Click);
			//
			// labelPage
			//
			this.labelPage.Location = new System.Drawing.Point(200, 12);
			this.labelPage.Name = "labelPage";
			this.labelPage.Size = new System.Drawing.Size(80, 20);
			this.labelPage.Text = "1 頁";
			//
			// buttonNext
			//
			this.buttonNext.Location = new System.Drawing.Point(288, 8);
			this.buttonNext.Name = "buttonNext";
			this.buttonNext.Size = new System.Drawing.Size(80, 28);
			this.buttonNext.Text = "次頁";
			this.buttonNext.Click += new System.EventHandler(this.buttonNext_Click);
			//
			// buttonClose
			//
			this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonClose.Location = new System.Drawing.Point(392, 8);
			this.buttonClose.Name = "buttonClose";
			this.buttonClose.Size = new System.Drawing.Size(80, 28);
			this.buttonClose.Text = "閉じる";
			this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
			//
			// printPreviewControl1
			//
			this.printPreviewControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.printPreviewControl1.Document = this.printDocument;
			this.printPreviewControl1.Name = "printPreviewControl1";
			this.printPreviewControl1.UseAntiAlias = true;
			//
			// printDialog1
			//
			this.printDialog1.AllowSomePages = true;
			this.printDialog1.AllowCurrentPage = true;
			this.printDialog1.Document = this.printDocument;
			//
			// printDocument
			//
			this.printDocument.BeginPrint += new System.Drawing.Printing.PrintEventHandler(this.printDocument_BeginPrint);
			this.printDocument.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(this.printDocument_Page);
			//
			// FormPreview
			//
			this.AutoScaleBaseSize = new System.Drawing.Size(8, 16);
			this.ClientSize = new System.Drawing.Size(792, 566);
			this.Controls.Add(this.printPreviewControl1);
			this.Controls.Add(this.panel1);
			this.Font = new System.Drawing.Font("ＭＳ ゴシック", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.Name = "FormPreview";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "プレビュー";
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// 印刷・プレビューの開始ごとに位置を戻す
		/// </summary>
		private void printDocument_BeginPrint(object sender, PrintEventArgs e)
		{
			curr_page = 1;
			dataPos = 0;
		}

		/// <summary>
		/// プレビューはそのまま描く。印刷は、Mono が印刷先では文字を線と違う尺度で描くので、
		/// ページを画像（1/100 インチ単位、200dpi）に描いてからその画像を印刷する
		/// </summary>
		private void printDocument_Page(object sender, PrintPageEventArgs e)
		{
			// The preview controller has the page drawn straight onto its own Graphics; only real
			// printing goes through the bitmap below.
			if (printDocument.PrintController is PreviewPrintController)
			{
				printDocument_PrintPage(sender, e);
				return;
			}
			// The bitmap is twice the page bounds in each direction, e.g. a page 850 units wide
			// gives a bitmap 1700 pixels wide.
			using (Bitmap bmp = new Bitmap(e.PageBounds.Width * 2, e.PageBounds.Height * 2))
			{
				bmp.SetResolution(100, 100);
				using (Graphics g = Graphics.FromImage(bmp))
				{
					// Fills the bitmap with white so the page background is opaque white rather
					// than the bitmap's empty pixels.
					g.Clear(Color.White);
					// With the 2x scale, derived drawing code keeps using page coordinates while
					// each unit covers two pixels.
					g.ScaleTransform(2, 2);
					// Margin and page bounds pass through unchanged, so derived code sees the same
					// layout as in preview.
					PrintPageEventArgs page = new PrintPageEventArgs(g, e.MarginBounds, e.PageBounds, e.PageSettings);
					printDocument_PrintPage(sender, page);
					// The print engine reads HasMorePages only from the original event args;
					// without this copy, printing stops after the first page.
					e.HasMorePages = page.HasMorePages;
				}
				// Draws the whole bitmap scaled down into the page bounds.
				e.Graphics.DrawImage(bmp, e.PageBounds);
			}
		}

		/// <summary>
		/// １ページを描く（派生クラスで実装する）
		/// </summary>
		protected virtual void printDocument_PrintPage(object sender, PrintPageEventArgs e)
		{
		}

		private void buttonPrint_Click(object sender, System.EventArgs e)
		{
			// Printing starts only after OK; any page range chosen in the dialog lands on
			// printDocument, because it is the dialog's Document.
			if (printDialog1.ShowDialog() == DialogResult.OK)
			{
				// プレビューが差し替えた PrintController を印刷用に戻す
				printDocument.PrintController = new StandardPrintController();
				printDocument.Print();
			}
		}

		private void buttonPrev_Click(object sender, System.EventArgs e)
		{
			// StartPage is zero-based and is kept from going below 0; the label shows it plus one.
			if (printPreviewControl1.StartPage > 0) printPreviewControl1.StartPage--;
			labelPage.Text = (printPreviewControl1.StartPage + 1).ToString() + " 頁";
		}

		private void buttonNext_Click(object sender, System.EventArgs e)
		{
			printPreviewControl1.StartPage++;
			labelPage.Text = (printPreviewControl1.StartPage + 1).ToString() + " 頁";
		}

		private void buttonClose_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}
	}
}
