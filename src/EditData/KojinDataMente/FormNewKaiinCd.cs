/*
 * Asks for a new personal code and closes with OK only when the trimmed code is non-empty and not
 * yet present in kmaster. Otherwise a message is shown and the dialog stays open. The caller reads
 * the code through Kojin_cd.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Npgsql;

namespace FenroZa.com.Zebra5.EditData.KojinDataMente
{
	/// <summary>
	/// 新しい個人番号を入力する画面です。
	/// </summary>
	public class FormNewKaiinCd : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox textBoxKojinCd;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;
		private System.ComponentModel.Container components = null;

		public FormNewKaiinCd()
		{
			InitializeComponent();
			// Replaces the designer's label text with the configured name for the code.
			label1.Text = "新しい" + FormMain.KojinCdName;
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
			this.textBoxKojinCd = new System.Windows.Forms.TextBox();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			//
			// label1
			//
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(16, 20);
			this.label1.Name = "label1";
			this.label1.Text = "新しい個人番号";
			//
			// textBoxKojinCd
			//
			this.textBoxKojinCd.ImeMode = System.Windows.Forms.ImeMode.Alpha;
			this.textBoxKojinCd.Location = new System.Drawing.Point(160, 16);
			this.textBoxKojinCd.Name = "textBoxKojinCd";
			this.textBoxKojinCd.Size = new System.Drawing.Size(160, 23);
			this.textBoxKojinCd.TabIndex = 0;
			//
			// buttonOK
			//
			this.buttonOK.Location = new System.Drawing.Point(120, 56);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(96, 28);
			this.buttonOK.TabIndex = 1;
			this.buttonOK.Text = "ＯＫ";
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			//
			// buttonCancel
			//
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(224, 56);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(96, 28);
			this.buttonCancel.TabIndex = 2;
			this.buttonCancel.Text = "キャンセル";
			//
			// FormNewKaiinCd
			//
			this.AcceptButton = this.buttonOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(8, 16);
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(336, 96);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.textBoxKojinCd);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCancel);
			this.Font = new System.Drawing.Font("ＭＳ ゴシック", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormNewKaiinCd";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "新規登録";
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// 入力された個人番号
		/// </summary>
		public string Kojin_cd
		{
			// Trimmed on every read, so "  A01 " is checked and returned as "A01", and blanks
			// alone count as empty.
			get { return textBoxKojinCd.Text.Trim(); }
		}

		/// <summary>
		/// 空でなく、まだ使われていない番号のときだけ閉じる
		/// </summary>
		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			if (Kojin_cd.Length == 0)
			{
				MessageBox.Show(FormMain.KojinCdName + "を入力してください。");
				return;
			}
			string sql = "select count(*) from kmaster where kojin_cd = :kojin_cd";
			NpgsqlCommand cmd = new NpgsqlCommand(sql, FormMain.GlobalCon);
			cmd.Parameters.Add(new NpgsqlParameter("kojin_cd", DbType.String));
			cmd.Parameters["kojin_cd"].Value = Kojin_cd;
			if (Convert.ToInt32(cmd.ExecuteScalar()) > 0)
			{
				MessageBox.Show("この" + FormMain.KojinCdName + "は既に登録されています。");
				return;
			}
			this.DialogResult = DialogResult.OK;
		}
	}
}
