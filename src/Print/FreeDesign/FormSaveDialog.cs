/*
 * Asks for a layout name. Enter presses OK and Escape cancels, and PrintDesignName returns the
 * trimmed text.
 */
using System;
using System.Windows.Forms;

namespace FenroZa.com.Zebra5.Print.FreeDesign
{
	/// <summary>
	/// レイアウトの保存
	/// </summary>
	public class FormSaveDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox textBox1;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;
		private System.ComponentModel.Container components = null;

		public FormSaveDialog()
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
			this.label1 = new System.Windows.Forms.Label();
			this.textBox1 = new System.Windows.Forms.TextBox();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			//
			// label1
			//
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(16, 20);
			this.label1.Name = "label1";
			this.label1.Text = "レイアウト名";
			//
			// textBox1
			//
			this.textBox1.Location = new System.Drawing.Point(120, 16);
			this.textBox1.Name = "textBox1";
			this.textBox1.Size = new System.Drawing.Size(280, 23);
			this.textBox1.TabIndex = 0;
			//
			// buttonOK
			//
			this.buttonOK.Location = new System.Drawing.Point(224, 88);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(80, 28);
			this.buttonOK.TabIndex = 2;
			this.buttonOK.Text = "ＯＫ";
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			//
			// buttonCancel
			//
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(320, 88);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(80, 28);
			this.buttonCancel.TabIndex = 3;
			this.buttonCancel.Text = "キャンセル";
			//
			// FormSaveDialog
			//
			this.AcceptButton = this.buttonOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(8, 16);
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(416, 128);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.textBox1);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCancel);
			this.Font = new System.Drawing.Font("ＭＳ ゴシック", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormSaveDialog";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "レイアウトの保存";
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// 入力されたレイアウト名
		/// </summary>
		public string PrintDesignName
		{
			get { return textBox1.Text.Trim(); }
		}
		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			// Input that is only whitespace counts as empty, which matches the trimmed value
			// PrintDesignName returns.
			if (textBox1.Text.Trim().Length == 0)
			{
				MessageBox.Show("レイアウト名を入力してください。");
				return;
			}
			// Closes the modal dialog with OK, while Cancel closes it through its own DialogResult
			// without this check.
			this.DialogResult = DialogResult.OK;
		}
	}
}
