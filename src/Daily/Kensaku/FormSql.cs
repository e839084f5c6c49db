/*
 * Shows a search's SQL text in a read-only, scrollable multiline box; the caller assigns Sql
 * before showing the form, and the close button, which is also the cancel button, dismisses it.
 */
using System;
using System.Windows.Forms;

namespace FenroZa.com.Zebra5.Daily.Kensaku
{
	/// <summary>
	/// 検索のＳＱＬ文を表示する画面です。
	/// </summary>
	public class FormSql : System.Windows.Forms.Form
	{
		private System.Windows.Forms.TextBox textBoxSql;
		private System.Windows.Forms.Button buttonClose;
		private System.ComponentModel.Container components = null;

		public FormSql()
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
			this.textBoxSql = new System.Windows.Forms.TextBox();
			this.buttonClose = new System.Windows.Forms.Button();
			this.SuspendLayout();
			//
			// textBoxSql
			//
			this.textBoxSql.Location = new System.Drawing.Point(8, 8);
			this.textBoxSql.Multiline = true;
			this.textBoxSql.Name = "textBoxSql";
			this.textBoxSql.ReadOnly = true;
			this.textBoxSql.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.textBoxSql.Size = new System.Drawing.Size(576, 312);
			this.textBoxSql.TabIndex = 0;
			//
			// buttonClose
			//
			this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonClose.Location = new System.Drawing.Point(504, 328);
			this.buttonClose.Name = "buttonClose";
			this.buttonClose.Size = new System.Drawing.Size(80, 28);
			this.buttonClose.TabIndex = 1;
			this.buttonClose.Text = "閉じる";
			//
			// FormSql
			//
			this.AutoScaleBaseSize = new System.Drawing.Size(8, 16);
			this.CancelButton = this.buttonClose;
			this.ClientSize = new System.Drawing.Size(592, 364);
			this.Controls.Add(this.textBoxSql);
			this.Controls.Add(this.buttonClose);
			this.Font = new System.Drawing.Font("ＭＳ ゴシック", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.Name = "FormSql";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "ＳＱＬ";
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// 表示するＳＱＬ文
		/// </summary>
		public string Sql
		{
			// Set-only; each assignment replaces the whole text in the box.
			set { textBoxSql.Text = value; }
		}
	}
}
