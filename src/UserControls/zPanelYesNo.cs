/*
 * A 160 by 30 panel holding two radio buttons side by side, はい at the left and いいえ at x 80.
 * CheckYes reads and sets the pair as a single boolean.
 */
using System;
using System.Windows.Forms;

namespace FenroZa.com.Zebra5.UserControls
{
	/// <summary>
	/// はい／いいえを選択するパネルです。
	/// </summary>
	public class zPanelYesNo : Panel
	{
		private RadioButton radioButtonYes;
		private RadioButton radioButtonNo;

		///<summary>
		///コンストラクタです
		///</summary>
		public zPanelYesNo()
		{
			this.radioButtonYes = new RadioButton();
			this.radioButtonNo = new RadioButton();
			this.radioButtonYes.Location = new System.Drawing.Point(0, 4);
			this.radioButtonYes.Size = new System.Drawing.Size(70, 24);
			this.radioButtonYes.Text = "はい";
			this.radioButtonNo.Location = new System.Drawing.Point(80, 4);
			this.radioButtonNo.Size = new System.Drawing.Size(70, 24);
			this.radioButtonNo.Text = "いいえ";
			// Starts on いいえ, so CheckYes reads false until it is set or the user clicks はい.
			this.radioButtonNo.Checked = true;
			this.Controls.Add(this.radioButtonYes);
			this.Controls.Add(this.radioButtonNo);
			this.Size = new System.Drawing.Size(160, 30);
		}

		///<summary>
		///「はい」が選択されているかのプロパティーです。
		///</summary>
		public bool CheckYes
		{
			get { return this.radioButtonYes.Checked; }
			set
			{
				this.radioButtonYes.Checked = value;
				// Unchecking はい alone would leave neither button checked, so いいえ is always set to
				// the opposite value.
				this.radioButtonNo.Checked = !value;
			}
		}
	}
}
