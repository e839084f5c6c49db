/*
 * Counts in-service people from ClassKojinData.GetZaisyokusya into five-year age bands per sex
 * when the form loads, then draws them on every paint as a pyramid with the youngest band at the
 * bottom. FBands is the only state that Load and Paint share: Load fills it once, and Paint only
 * reads it. Resize invalidates the form so that bar widths and heights are recomputed from the new
 * client size.
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using FenroZa.com.Zebra5.Utils;

namespace FenroZa.com.Zebra5.Analyze.Graph
{
	/// <summary>
	/// 基準日に在職している人の年齢分布（５歳きざみ、左が男性、右が女性）を描く画面です。
	/// </summary>
	public class FormBunpuGraph : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button buttonClose;
		private System.ComponentModel.Container components = null;

		// 年齢帯の下限 → { 男性の人数, 女性の人数 }（年齢の若い順）
		private SortedList FBands = new SortedList();
		/// <summary>
		/// Filled once on load in year-month-day form; Paint prints it in the header even when no
		/// bands exist.
		/// </summary>
		private string FKijyunbi = "";

		public FormBunpuGraph()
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
			this.buttonClose = new System.Windows.Forms.Button();
			this.SuspendLayout();
			//
			// buttonClose
			//
			this.buttonClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonClose.Location = new System.Drawing.Point(528, 480);
			this.buttonClose.Name = "buttonClose";
			this.buttonClose.Size = new System.Drawing.Size(96, 32);
			this.buttonClose.TabIndex = 0;
			this.buttonClose.Text = "閉じる";
			//
			// FormBunpuGraph
			//
			this.AutoScaleBaseSize = new System.Drawing.Size(8, 16);
			this.BackColor = System.Drawing.Color.White;
			this.CancelButton = this.buttonClose;
			this.ClientSize = new System.Drawing.Size(640, 520);
			this.Controls.Add(this.buttonClose);
			this.Font = new System.Drawing.Font("ＭＳ ゴシック", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.Name = "FormBunpuGraph";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "分布ピラミッド";
			this.Load += new System.EventHandler(this.FormBunpuGraph_Load);
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.FormBunpuGraph_Paint);
			this.Resize += new System.EventHandler(this.FormBunpuGraph_Resize);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// 在職者を年齢帯と性別で数える（生年月日のない人は数えない）
		/// </summary>
		private void FormBunpuGraph_Load(object sender, System.EventArgs e)
		{
			FKijyunbi = ClassKojinData.GetKijyunbi(FormMain.User_id, "yyyy年MM月dd日");
			foreach (DataRow dr in ClassKojinData.GetZaisyokusya(FormMain.User_id).Rows)
			{
				if (dr["ageyy"] == DBNull.Value) continue;
				int sex = ClassUtils.Int32Val(dr["sex"]);
				// Rows with any sex value other than 1 or 2 are skipped, so the index sex - 1
				// below is always 0 or 1.
				if (sex != 1 && sex != 2) continue;
				// Integer division floors the age to the start of its band, e.g. 37 / 5 * 5 = 35,
				// so ages 35 to 39 share one key.
				int band = ClassUtils.Int32Val(dr["ageyy"]) / 5 * 5;
				// A band is created with both counts at zero the first time it is seen; the next
				// line then increments one of them.
				if (!FBands.Contains(band)) FBands.Add(band, new int[2]);
				((int[])FBands[band])[sex - 1]++;
			}
			// 間の年齢帯も０人として並べる
			for (int band = FBands.Count == 0 ? 0 : (int)FBands.GetKey(0); FBands.Count > 0 && band < (int)FBands.GetKey(FBands.Count - 1); band += 5)
			{
				// The loop runs from the smallest key up to, but not including, the largest, so
				// keys 20 and 35 gain 25 and 30 and the gaps draw as empty rows; the inserts land
				// in sorted order, and the last key does not change.
				if (!FBands.Contains(band)) FBands.Add(band, new int[2]);
			}
		}

		private void FormBunpuGraph_Resize(object sender, System.EventArgs e)
		{
			this.Invalidate();
		}

		/// <summary>
		/// 若い年齢帯を下に、中央に年齢帯、左に男性、右に女性の棒と人数を描く
		/// </summary>
		private void FormBunpuGraph_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			g.DrawString("基準日 " + FKijyunbi + "　　男性 ◀　　▶ 女性", this.Font, Brushes.Black, 8, 8);
			if (FBands.Count == 0) return;

			// Starting at 1 keeps the divisor in unit above zero.
			int max = 1;
			foreach (int[] c in FBands.Values) max = Math.Max(max, Math.Max(c[0], c[1]));
			int top = 40, bottom = this.ClientSize.Height - 56;
			int center = this.ClientSize.Width / 2, label_w = 80;
			// Every band gets an equal share of the height, e.g. a 520-high client gives bottom
			// 464, an area of 424 and 53 per band for 8 bands.
			float bar_h = (float)(bottom - top) / FBands.Count;
			// Pixels per person, chosen so the largest count stops 48 px short of the form edge;
			// e.g. width 640 and max 10 give (320 - 40 - 48) / 10 = 23.2.
			float unit = (center - label_w / 2 - 48) / (float)max;
			for (int i = 0; i < FBands.Count; i++)
			{
				int band = (int)FBands.GetKey(i);
				int[] c = (int[])FBands.GetByIndex(i);
				// Index 0 is the smallest key, so it sits at the bottom; y is the top of row i.
				float y = bottom - bar_h * (i + 1);
				g.DrawString(band.ToString() + "～" + (band + 4).ToString(), this.Font, Brushes.Black, center - label_w / 2 + 4, y + bar_h / 2 - 8);
				float w_m = unit * c[0], w_f = unit * c[1];
				// The left bar ends at the left edge of the label column and grows leftward, so it
				// starts at x = center - 40 - w_m.
				g.FillRectangle(Brushes.SteelBlue, center - label_w / 2 - w_m, y + 2, w_m, bar_h - 4);
				g.FillRectangle(Brushes.LightCoral, center + label_w / 2, y + 2, w_f, bar_h - 4);
				// Zero counts get no number; the left count is placed 40 px beyond the end of its
				// bar.
				if (c[0] > 0) g.DrawString(c[0].ToString(), this.Font, Brushes.Black, center - label_w / 2 - w_m - 40, y + bar_h / 2 - 8);
				if (c[1] > 0) g.DrawString(c[1].ToString(), this.Font, Brushes.Black, center + label_w / 2 + w_f + 4, y + bar_h / 2 - 8);
			}
		}
	}
}
