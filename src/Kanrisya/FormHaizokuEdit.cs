/*
 * Editing dialog for the haizoku_master tree. GetTree reloads every row into FHaizoku. AddNodes
 * then builds the TreeView from it by recursion, starting from parent number 0 and keeping each
 * haizoku_no in its node's Tag. Add, change and delete each run one parameterised statement built
 * by Command, then go through Log. Log passes a message to ClassLog.Write and calls GetTree, so
 * after each change the tree shows the table as it is now and the selection is lost.
 */
using System;
using System.Data;
using System.Net;
using System.Windows.Forms;
using Npgsql;
using FenroZa.com.Zebra5.Utils;

namespace FenroZa.com.Zebra5.Kanrisya
{
	/// <summary>
	/// 配属の木（haizoku_master）を編集する画面です。選んだ配属の下に追加し、名前を変え、下のない配属を削除します。
	/// </summary>
	public class FormHaizokuEdit : System.Windows.Forms.Form
	{
		private System.Windows.Forms.TreeView treeView1;
		private System.Windows.Forms.TextBox textBoxName;
		private System.Windows.Forms.Button buttonAdd;
		private System.Windows.Forms.Button buttonChange;
		private System.Windows.Forms.Button buttonDelete;
		private System.Windows.Forms.Button buttonClose;
		private System.ComponentModel.Container components = null;

		public FormHaizokuEdit()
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
			this.treeView1 = new System.Windows.Forms.TreeView();
			this.textBoxName = new System.Windows.Forms.TextBox();
			this.buttonAdd = new System.Windows.Forms.Button();
			this.buttonChange = new System.Windows.Forms.Button();
			this.buttonDelete = new System.Windows.Forms.Button();
			this.buttonClose = new System.Windows.Forms.Button();
			this.SuspendLayout();
			//
			// treeView1
			//
			this.treeView1.HideSelection = false;
			this.treeView1.Location = new System.Drawing.Point(8, 8);
			this.treeView1.Name = "treeView1";
			this.treeView1.Size = new System.Drawing.Size(368, 296);
			this.treeView1.TabIndex = 0;
			this.treeView1.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView1_AfterSelect);
			//
			// textBoxName
			//
			this.textBoxName.Location = new System.Drawing.Point(8, 312);
			this.textBoxName.Name = "textBoxName";
			this.textBoxName.Size = new System.Drawing.Size(368, 23);
			this.textBoxName.TabIndex = 1;
			//
			// buttonAdd
			//
			this.buttonAdd.Location = new System.Drawing.Point(8, 344);
			this.buttonAdd.Name = "buttonAdd";
			this.buttonAdd.Size = new System.Drawing.Size(88, 32);
			this.buttonAdd.TabIndex = 2;
			this.buttonAdd.Text = "下に追加";
			this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
			//
			// buttonChange
			//
			this.buttonChange.Location = new System.Drawing.Point(100, 344);
			this.buttonChange.Name = "buttonChange";
			this.buttonChange.Size = new System.Drawing.Size(88, 32);
			this.buttonChange.TabIndex = 3;
			this.buttonChange.Text = "変更";
			this.buttonChange.Click += new System.EventHandler(this.buttonChange_Click);
			//
			// buttonDelete
			//
			this.buttonDelete.Location = new System.Drawing.Point(192, 344);
			this.buttonDelete.Name = "buttonDelete";
			this.buttonDelete.Size = new System.Drawing.Size(88, 32);
			this.buttonDelete.TabIndex = 4;
			this.buttonDelete.Text = "削除";
			this.buttonDelete.Click += new System.EventHandler(this.buttonDelete_Click);
			//
			// buttonClose
			//
			this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonClose.Location = new System.Drawing.Point(288, 344);
			this.buttonClose.Name = "buttonClose";
			this.buttonClose.Size = new System.Drawing.Size(88, 32);
			this.buttonClose.TabIndex = 5;
			this.buttonClose.Text = "閉じる";
			//
			// FormHaizokuEdit
			//
			this.AutoScaleBaseSize = new System.Drawing.Size(8, 16);
			this.CancelButton = this.buttonClose;
			this.ClientSize = new System.Drawing.Size(384, 384);
			this.Controls.Add(this.treeView1);
			this.Controls.Add(this.textBoxName);
			this.Controls.Add(this.buttonAdd);
			this.Controls.Add(this.buttonChange);
			this.Controls.Add(this.buttonDelete);
			this.Controls.Add(this.buttonClose);
			this.Font = new System.Drawing.Font("ＭＳ ゴシック", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormHaizokuEdit";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "配属名称の設定";
			this.Load += new System.EventHandler(this.FormHaizokuEdit_Load);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// The whole haizoku_master table as last read; AddNodes filters it in memory, so it must
		/// be filled before AddNodes runs.
		/// </summary>
		private DataTable FHaizoku;

		private void FormHaizokuEdit_Load(object sender, System.EventArgs e)
		{
			// The title joins FormMain.HaizokuName with the rest of the caption, replacing the
			// designer text.
			this.Text = FormMain.HaizokuName + "名称の設定";
			GetTree();
		}

		private void GetTree()
		{
			treeView1.Nodes.Clear();
			FHaizoku = new DataTable();
			new NpgsqlDataAdapter("select haizoku_no, parent_haizoku_no, haizoku_name from haizoku_master order by haizoku_no", FormMain.GlobalCon).Fill(FHaizoku);
			AddNodes(treeView1.Nodes, 0);
			treeView1.ExpandAll();
		}

		private void AddNodes(TreeNodeCollection nodes, int parent_haizoku_no)
		{
			// Rows with parent 0 form the top level. Each row's children are added under its own
			// node by the recursive call, so a tree three levels deep nests three calls. A row
			// whose parent number matches no row is never shown.
			foreach (DataRow dr in FHaizoku.Select("parent_haizoku_no = " + parent_haizoku_no))
			{
				TreeNode node = new TreeNode(dr["haizoku_name"].ToString());
				// Tag holds the number as an int; the button handlers cast it back with (int).
				node.Tag = Convert.ToInt32(dr["haizoku_no"]);
				nodes.Add(node);
				AddNodes(node.Nodes, (int)node.Tag);
			}
		}

		private void treeView1_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			textBoxName.Text = e.Node.Text;
		}

		/// <summary>
		/// Both parameters are always attached. The insert binds the parent number to haizoku_no,
		/// and the delete passes an empty name that its SQL does not use.
		/// </summary>
		private NpgsqlCommand Command(string sql, string name, int no)
		{
			NpgsqlCommand cmd = new NpgsqlCommand(sql, FormMain.GlobalCon);
			cmd.Parameters.Add(new NpgsqlParameter("haizoku_name", DbType.String));
			cmd.Parameters.Add(new NpgsqlParameter("haizoku_no", DbType.Int32));
			cmd.Parameters["haizoku_name"].Value = name;
			cmd.Parameters["haizoku_no"].Value = no;
			return cmd;
		}

		/// <summary>
		/// 選んだ配属の下に（選んでいなければ一番上に）追加する
		/// </summary>
		private void buttonAdd_Click(object sender, System.EventArgs e)
		{
			string name = textBoxName.Text.Trim();
			// A blank name, or one containing a backslash, is refused before any database call.
			if (name == "" || name.IndexOf('\\') >= 0)
			{
				MessageBox.Show("名称を入力してください（「\\」は使えません）");
				return;
			}
			// With nothing selected the parent is 0, the root level AddNodes starts from.
			// haizoku_no is not given in the insert, so the table supplies it.
			int parent = treeView1.SelectedNode == null ? 0 : (int)treeView1.SelectedNode.Tag;
			Command("insert into haizoku_master (parent_haizoku_no, haizoku_name) values (:haizoku_no, :haizoku_name)", name, parent).ExecuteNonQuery();
			// The log records the parent number, not the new row's number.
			Log("add", parent);
		}

		private void buttonChange_Click(object sender, System.EventArgs e)
		{
			string name = textBoxName.Text.Trim();
			if (treeView1.SelectedNode == null || name == "" || name.IndexOf('\\') >= 0)
			{
				MessageBox.Show("配属を選び、名称を入力してください（「\\」は使えません）");
				return;
			}
			int no = (int)treeView1.SelectedNode.Tag;
			Command("update haizoku_master set haizoku_name = :haizoku_name where haizoku_no = :haizoku_no", name, no).ExecuteNonQuery();
			Log("change", no);
		}

		private void buttonDelete_Click(object sender, System.EventArgs e)
		{
			if (treeView1.SelectedNode == null)
			{
				MessageBox.Show("配属を選んでください");
				return;
			}
			// Only nodes without children in the loaded tree may be removed.
			if (treeView1.SelectedNode.Nodes.Count > 0)
			{
				MessageBox.Show("下に配属がある配属は削除できません");
				return;
			}
			if (MessageBox.Show("「" + treeView1.SelectedNode.Text + "」を削除します。", "確認", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) != DialogResult.OK) return;
			int no = (int)treeView1.SelectedNode.Tag;
			Command("delete from haizoku_master where haizoku_no = :haizoku_no", "", no).ExecuteNonQuery();
			Log("delete", no);
		}

		/// <summary>
		/// Every change ends here. The message gives the table, the mode and the number, e.g.
		/// "haizoku_master : delete at 12", and then the tree is rebuilt.
		/// </summary>
		private void Log(string mode, int no)
		{
			ClassLog.Write(FormMain.GlobalCon, FormMain.User_id, Dns.GetHostName(), "haizoku_master : " + mode + " at " + no.ToString());
			GetTree();
		}
	}
}
