/*
 * Builds a tree from haizoku_master by following parent_haizoku_no downward from 0, hangs each
 * in-service person under the node whose haizoku_no matches theirs, and appends a head count to
 * every node. Load fills FHaizoku and FKojin before AddNodes and AddKojin read them. People with
 * haizoku_no 0 are gathered into an extra root node, which is added only when it holds at least
 * one person.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Npgsql;
using FenroZa.com.Zebra5.Utils;

namespace FenroZa.com.Zebra5.Analyze.Haichi
{
	/// <summary>
	/// 配属の木と、基準日に各配属にいる人（個人番号と氏名）と人数を表示する画面です。
	/// </summary>
	public class FormJininHaichihyo : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TreeView treeView1;
		private System.Windows.Forms.Button buttonClose;
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Every haizoku row, read once; AddNodes filters it by parent on each recursion.
		/// </summary>
		private DataTable FHaizoku;
		private DataTable FKojin;

		public FormJininHaichihyo()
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
			this.treeView1 = new System.Windows.Forms.TreeView();
			this.buttonClose = new System.Windows.Forms.Button();
			this.SuspendLayout();
			//
			// label1
			//
			this.label1.Location = new System.Drawing.Point(8, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(480, 24);
			//
			// treeView1
			//
			this.treeView1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.treeView1.Location = new System.Drawing.Point(8, 40);
			this.treeView1.Name = "treeView1";
			this.treeView1.Size = new System.Drawing.Size(480, 400);
			this.treeView1.TabIndex = 0;
			//
			// buttonClose
			//
			this.buttonClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonClose.Location = new System.Drawing.Point(392, 448);
			this.buttonClose.Name = "buttonClose";
			this.buttonClose.Size = new System.Drawing.Size(96, 32);
			this.buttonClose.TabIndex = 1;
			this.buttonClose.Text = "閉じる";
			//
			// FormJininHaichihyo
			//
			this.AutoScaleBaseSize = new System.Drawing.Size(8, 16);
			this.CancelButton = this.buttonClose;
			this.ClientSize = new System.Drawing.Size(496, 488);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.treeView1);
			this.Controls.Add(this.buttonClose);
			this.Font = new System.Drawing.Font("ＭＳ ゴシック", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.Name = "FormJininHaichihyo";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "人員配置表";
			this.Load += new System.EventHandler(this.FormJininHaichihyo_Load);
			this.ResumeLayout(false);
		}
		#endregion

		private void FormJininHaichihyo_Load(object sender, System.EventArgs e)
		{
			label1.Text = "基準日 " + ClassKojinData.GetKijyunbi(FormMain.User_id, "yyyy年MM月dd日");
			FHaizoku = new DataTable();
			new NpgsqlDataAdapter("select haizoku_no, parent_haizoku_no, haizoku_name from haizoku_master order by haizoku_no", FormMain.GlobalCon).Fill(FHaizoku);
			FKojin = ClassKojinData.GetZaisyokusya(FormMain.User_id);

			// Roots are the rows whose parent_haizoku_no is 0.
			AddNodes(treeView1.Nodes, 0);
			TreeNode none = new TreeNode();
			// AddKojin sets the count as the node text, so the label is prefixed after the call.
			if (AddKojin(none, 0) > 0)
			{
				none.Text = "（配属なし）" + none.Text;
				treeView1.Nodes.Add(none);
			}
			treeView1.ExpandAll();
		}

		/// <summary>
		/// 親の下の配属を木に加える
		/// </summary>
		private void AddNodes(TreeNodeCollection nodes, int parent_haizoku_no)
		{
			foreach (DataRow dr in FHaizoku.Select("parent_haizoku_no = " + parent_haizoku_no))
			{
				int haizoku_no = Convert.ToInt32(dr["haizoku_no"]);
				TreeNode node = new TreeNode();
				AddKojin(node, haizoku_no);
				// The name is put in front of the count; the count covers only people placed
				// directly on this node, not those under its child nodes.
				node.Text = dr["haizoku_name"].ToString() + node.Text;
				nodes.Add(node);
				AddNodes(node.Nodes, haizoku_no);
			}
		}

		/// <summary>
		/// 配属にいる人を節に加え、人数を節の名前の後に付ける
		/// </summary>
		private int AddKojin(TreeNode node, int haizoku_no)
		{
			DataRow[] rows = FKojin.Select("haizoku_no = " + haizoku_no);
			foreach (DataRow dr in rows)
			{
				node.Nodes.Add(dr["kojin_cd"].ToString() + " " + dr["sei"].ToString() + "　" + dr["mei"].ToString());
			}
			// This overwrites any earlier text, so callers must add the name afterwards; the
			// returned count lets the caller skip empty nodes.
			node.Text = "（" + rows.Length.ToString() + "人）";
			return rows.Length;
		}
	}
}
