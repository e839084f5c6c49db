/*
 * Shows an about dialog drawn over a background image from resources, with a link label that
 * launches its own text and a label that reports the edition on load according to
 * ClassKojinData.IsGentei().
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics;

using NpgsqlTypes;

using FenroZa.com.Zebra5.Utils;

//----------------------------------------------------------------------------------
//
//
//  このソフトウェアについて
//
//
//----------------------------------------------------------------------------------
namespace FenroZa.com.Zebra5
{
	/// <summary>
	/// FormAboutZebra の概要の説明です。
	/// </summary>
	public class FormAboutZebra : System.Windows.Forms.Form
	{
		private System.Windows.Forms.LinkLabel linkLabel1;
		private System.Windows.Forms.Label labelGentei;
		/// <summary>
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.Container components = null;

		public FormAboutZebra()
		{
			InitializeComponent();
		}

		/// <summary>
		/// 使用されているリソースに後処理を実行します。
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows フォーム デザイナで生成されたコード
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FormAboutZebra));
			this.linkLabel1 = new System.Windows.Forms.LinkLabel();
			this.labelGentei = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// linkLabel1
			// 
			this.linkLabel1.AutoSize = true;
			this.linkLabel1.BackColor = System.Drawing.Color.Transparent;
			this.linkLabel1.Location = new System.Drawing.Point(208, 98);
			this.linkLabel1.Name = "linkLabel1";
			this.linkLabel1.Size = new System.Drawing.Size(182, 15);
			this.linkLabel1.TabIndex = 0;
			this.linkLabel1.TabStop = true;
			this.linkLabel1.Text = "http://www.vendor.example/";
			this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
			// 
			// labelGentei
			// 
			this.labelGentei.AutoSize = true;
			this.labelGentei.BackColor = System.Drawing.Color.Transparent;
			this.labelGentei.Location = new System.Drawing.Point(352, 82);
			this.labelGentei.Name = "labelGentei";
			this.labelGentei.Size = new System.Drawing.Size(66, 15);
			this.labelGentei.TabIndex = 1;
			this.labelGentei.Text = "機能限定版";
			// 
			// FormAboutZebra
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.ClientSize = new System.Drawing.Size(472, 126);
			this.Controls.Add(this.labelGentei);
			this.Controls.Add(this.linkLabel1);
			this.Name = "FormAboutZebra";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Zebra5 について";
			this.Load += new System.EventHandler(this.FormAboutZebra_Load);
			this.ResumeLayout(false);

		}
		#endregion

		private void linkLabel1_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			// The label's text goes straight to Process.Start, so whatever text the link carries
			// is what gets opened.
			System.Diagnostics.Process.Start(linkLabel1.Text);
		}

		private void FormAboutZebra_Load(object sender, System.EventArgs e)
		{
			// The designer text is replaced on every load, so the label always follows IsGentei()
			// and not the designer default.
			if (ClassKojinData.IsGentei())
			{
				labelGentei.Text = "機能限定版";
			}
			else
			{
				labelGentei.Text = "フル機能版";
			}

		}
	}
}
