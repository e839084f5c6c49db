/*
 * Lists every image item (data type oid) and lets the user pick one to place on a layout. The
 * constructor reads these items over FormMain.GlobalCon, so that connection must be open before
 * the form is built. Each row becomes an ImageField. After ShowDialog returns OK, GetSelection
 * gives the chosen one.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Npgsql;
using FenroZa.com.Zebra5.Utils;

namespace FenroZa.com.Zebra5.Print.FreeDesign
{
	/// <summary>
	/// 帳票に置くイメージ項目（データ型 oid の項目）を選ぶ画面です。
	/// </summary>
	public class FormSelectImage : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ListBox listBox1;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// 選ばれたイメージ項目
		/// </summary>
		public class ImageField
		{
			public string Name_j = "";
			public int Table_no = 0;
			public int Field_no = 0;
			public Size ImageSize;

			/// <summary>
			/// The list box shows each item through this text: the table's name from
			/// ClassKojinData, a dot, then Name_j.
			/// </summary>
			public override string ToString()
			{
				return ClassKojinData.GetTableNameJ(Table_no) + "." + Name_j;
			}
		}

		public FormSelectImage()
		{
			InitializeComponent();
			DataTableReader dr = ClassKojinData.ReadAll(new NpgsqlCommand("select table_no, field_no, name_j from info_field where data_type = 'oid' order by table_no, field_no", FormMain.GlobalCon));
			while (dr.Read())
			{
				ImageField f = new ImageField();
				f.Name_j = dr["name_j"].ToString();
				f.Table_no = Convert.ToInt32(dr["table_no"]);
				f.Field_no = Convert.ToInt32(dr["field_no"]);
				// The size is looked up once per item, when the list is filled, and travels with
				// the selection.
				f.ImageSize = ClassKojinData.GetImageSize(f.Table_no, f.Field_no);
				listBox1.Items.Add(f);
			}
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
			this.listBox1 = new System.Windows.Forms.ListBox();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			//
			// listBox1
			//
			this.listBox1.Location = new System.Drawing.Point(8, 8);
			this.listBox1.Name = "listBox1";
			this.listBox1.Size = new System.Drawing.Size(304, 148);
			this.listBox1.TabIndex = 0;
			this.listBox1.DoubleClick += new System.EventHandler(this.buttonOK_Click);
			//
			// buttonOK
			//
			this.buttonOK.Location = new System.Drawing.Point(112, 168);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(96, 32);
			this.buttonOK.TabIndex = 1;
			this.buttonOK.Text = "ＯＫ";
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			//
			// buttonCancel
			//
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(216, 168);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(96, 32);
			this.buttonCancel.TabIndex = 2;
			this.buttonCancel.Text = "キャンセル";
			//
			// FormSelectImage
			//
			this.AutoScaleBaseSize = new System.Drawing.Size(8, 16);
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(320, 208);
			this.Controls.Add(this.listBox1);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCancel);
			this.Font = new System.Drawing.Font("ＭＳ ゴシック", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormSelectImage";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "イメージの選択";
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// 選ばれたイメージ項目
		/// </summary>
		public ImageField GetSelection
		{
			// Null when nothing is selected, as after Cancel.
			get { return (ImageField)listBox1.SelectedItem; }
		}

		/// <summary>
		/// Both the OK button and a double click on the list run this. With no selection the dialog
		/// stays open; otherwise setting DialogResult closes the modal form with OK.
		/// </summary>
		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			if (listBox1.SelectedItem == null)
			{
				MessageBox.Show("一覧から選択してください");
				return;
			}
			this.DialogResult = DialogResult.OK;
		}
	}
}
