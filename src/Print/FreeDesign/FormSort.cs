/*
 * Lets the user pick which data items sort the people for printing, and in what order. Setting
 * DataArray splits its Data rows into two lists: unranked rows on the left, ranked rows on the
 * right in OrderBy order. The arrows only move the same zDataRow objects between the lists.
 * Nothing changes until OK rewrites OrderBy on those objects, so the caller's list sees the new
 * order and Cancel leaves it untouched.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace FenroZa.com.Zebra5.Print.FreeDesign
{
	/// <summary>
	/// 帳票印刷で人を並べる順（データ項目の OrderBy）を指定する画面です。
	/// </summary>
	public class FormSort : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.ListBox listBoxItems;
		private System.Windows.Forms.ListBox listBoxSort;
		private System.Windows.Forms.Button buttonAdd;
		private System.Windows.Forms.Button buttonRemove;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// The list the caller passed in; OK changes its rows in place.
		/// </summary>
		private ArrayList FDataArray = new ArrayList();

		public FormSort()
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
			this.label2 = new System.Windows.Forms.Label();
			this.listBoxItems = new System.Windows.Forms.ListBox();
			this.listBoxSort = new System.Windows.Forms.ListBox();
			this.buttonAdd = new System.Windows.Forms.Button();
			this.buttonRemove = new System.Windows.Forms.Button();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			//
			// label1
			//
			this.label1.Location = new System.Drawing.Point(8, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(200, 24);
			this.label1.Text = "データ項目";
			//
			// label2
			//
			this.label2.Location = new System.Drawing.Point(280, 8);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(200, 24);
			this.label2.Text = "並べる順";
			//
			// listBoxItems
			//
			this.listBoxItems.DisplayMember = "DataString";
			this.listBoxItems.Location = new System.Drawing.Point(8, 32);
			this.listBoxItems.Name = "listBoxItems";
			this.listBoxItems.Size = new System.Drawing.Size(200, 196);
			this.listBoxItems.TabIndex = 0;
			//
			// listBoxSort
			//
			this.listBoxSort.DisplayMember = "DataString";
			this.listBoxSort.Location = new System.Drawing.Point(280, 32);
			this.listBoxSort.Name = "listBoxSort";
			this.listBoxSort.Size = new System.Drawing.Size(200, 196);
			this.listBoxSort.TabIndex = 3;
			//
			// buttonAdd
			//
			this.buttonAdd.Location = new System.Drawing.Point(216, 88);
			this.buttonAdd.Name = "buttonAdd";
			this.buttonAdd.Size = new System.Drawing.Size(56, 32);
			this.buttonAdd.TabIndex = 1;
			this.buttonAdd.Text = "→";
			this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
			//
			// buttonRemove
			//
			this.buttonRemove.Location = new System.Drawing.Point(216, 136);
			this.buttonRemove.Name = "buttonRemove";
			this.buttonRemove.Size = new System.Drawing.Size(56, 32);
			this.buttonRemove.TabIndex = 2;
			this.buttonRemove.Text = "←";
			this.buttonRemove.Click += new System.EventHandler(this.buttonRemove_Click);
			//
			// buttonOK
			//
			this.buttonOK.Location = new System.Drawing.Point(280, 240);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(96, 32);
			this.buttonOK.TabIndex = 4;
			this.buttonOK.Text = "ＯＫ";
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			//
			// buttonCancel
			//
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(384, 240);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(96, 32);
			this.buttonCancel.TabIndex = 5;
			this.buttonCancel.Text = "キャンセル";
			//
			// FormSort
			//
			this.AutoScaleBaseSize = new System.Drawing.Size(8, 16);
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(488, 280);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.listBoxItems);
			this.Controls.Add(this.listBoxSort);
			this.Controls.Add(this.buttonAdd);
			this.Controls.Add(this.buttonRemove);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCancel);
			this.Font = new System.Drawing.Font("ＭＳ ゴシック", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormSort";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "ソートの指定";
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// 帳票の項目（データ項目の OrderBy を OK で書き換える）
		/// </summary>
		public ArrayList DataArray
		{
			get { return FDataArray; }
			set
			{
				FDataArray = value;
				listBoxItems.Items.Clear();
				listBoxSort.Items.Clear();
				ArrayList keys = new ArrayList();
				foreach (zDataRow d in FDataArray)
				{
					// Labels, lines and images are never sort keys, so they stay out of both
					// lists.
					if (d.DataType != zDataRow.zPrintDataType.Data) continue;
					if (d.OrderBy > 0) keys.Add(d);
					else listBoxItems.Items.Add(d);
				}
				// 並べる順は OrderBy の小さいものから
				keys.Sort(new zDataRow.OrderByComparer());
				foreach (zDataRow d in keys) listBoxSort.Items.Add(d);
			}
		}

		private void buttonAdd_Click(object sender, System.EventArgs e)
		{
			if (listBoxItems.SelectedItem == null) return;
			listBoxSort.Items.Add(listBoxItems.SelectedItem);
			listBoxItems.Items.Remove(listBoxItems.SelectedItem);
		}

		private void buttonRemove_Click(object sender, System.EventArgs e)
		{
			if (listBoxSort.SelectedItem == null) return;
			listBoxItems.Items.Add(listBoxSort.SelectedItem);
			listBoxSort.Items.Remove(listBoxSort.SelectedItem);
		}

		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			// 0 marks an item as not a sort key.
			foreach (zDataRow d in listBoxItems.Items) d.OrderBy = 0;
			for (int i = 0; i < listBoxSort.Items.Count; i++)
				((zDataRow)listBoxSort.Items[i]).OrderBy = i + 1;
			this.DialogResult = DialogResult.OK;
		}
	}
}
