/*
 * A designer window for free-form print layouts. On the left the user sets paper, orientation,
 * margins and the header, footer and data sizes; on the zPBData canvas they place data fields,
 * labels, lines and images. A layout is saved as one print_design row with one print_meisai row
 * per item. FPrint_design_no ties the window to a stored layout: 0 means new, so saving asks for a
 * name and inserts; a positive number makes saving update that row and rewrite its items.
 * pageSettings and the four size fields form the page model read by the diagram, the text boxes
 * and the database code. Layouts also go to and from XML files.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;
using Npgsql;
using FenroZa.com.Zebra5.UserControls;
using FenroZa.com.Zebra5.Utils;
namespace FenroZa.com.Zebra5.Print.FreeDesign {
	public partial class FormFreeDesign: System.Windows.Forms.Form {
		
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.ToolBar toolBar1;
		private System.Windows.Forms.ToolBarButton toolBarButtonData;
		private System.Windows.Forms.ToolBarButton toolBarButtonArrow;
		private System.Windows.Forms.ImageList imageList1;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Splitter splitter1;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.PictureBox PBImgOverView;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.TextBox textBoxMTop;
		private System.Windows.Forms.TextBox textBoxMBottom;
		private System.Windows.Forms.TextBox textBoxMLeft;
		private System.Windows.Forms.TextBox textBoxMRight;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox textBoxHeaderH;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.TextBox textBoxFooterH;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.TextBox textBoxDataH;
		private System.Windows.Forms.TextBox textBoxDataW;
		private System.Windows.Forms.Panel panel3;
		private System.Windows.Forms.Splitter splitter2;
		private System.Windows.Forms.MenuItem menuItem3;
		private System.Windows.Forms.MenuItem menuItem4;
		private System.Windows.Forms.MenuItem menuItem5;
		private System.Windows.Forms.MenuItem menuItem6;
		private System.Windows.Forms.MenuItem menuItem7;
		private System.Windows.Forms.TextBox textBoxPrint_design_name;
		private System.Windows.Forms.ComboBox comboPaperSize;
		private System.Windows.Forms.Panel panel4;
		private System.Windows.Forms.RadioButton RBPortrait;
		private System.Windows.Forms.RadioButton RBLandscape;
		private System.Windows.Forms.PageSetupDialog pageSetupDialog1;
		private System.Windows.Forms.MenuItem menuItem10;
		private System.Windows.Forms.MenuItem menuItem8;
		private System.Windows.Forms.MenuItem menuItem9;
		private System.Windows.Forms.ToolBarButton toolBarButtonLabel;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.ToolBarButton toolBarButtonLine;
		private System.Windows.Forms.FontDialog fontDialog1;
		private System.Windows.Forms.MenuItem menuItem11;
		private System.Windows.Forms.MenuItem menuItem12;
		private System.Windows.Forms.ColorDialog colorDialog1;
		private System.Windows.Forms.MenuItem menuItem13;
		private System.Windows.Forms.ToolBarButton toolBarButtonImage;
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Created in MyInitializeComponent rather than in the designer code; its DataArray is the
		/// item list that saving, loading and preview all use.
		/// </summary>
		private FenroZa.com.Zebra5.UserControls.zPictureBox zPBData;
		/// <summary>
		/// NewDocument replaces this document; its PrinterSettings supply the paper list and the
		/// default page settings.
		/// </summary>
		private System.Drawing.Printing.PrintDocument printDocument;
		/// <summary>
		/// DataHeight and DataWidth are the size of one data block, in the same 1/100 inch units as
		/// the margins.
		/// </summary>
		private int DataHeight;
		private int DataWidth;
		/// <summary>
		/// Taken from the default page settings in NewDocument, then changed by the paper,
		/// orientation and margin controls.
		/// </summary>
		private System.Drawing.Printing.PageSettings pageSettings;
		/// <summary>
		/// Pixel rectangles in the overview diagram, set by RedrawPBImgOverView;
		/// PBImgOverView_MouseDown tests clicks against them.
		/// </summary>
		private System.Drawing.Rectangle HeaderRect;
		private System.Drawing.Rectangle DataRect;
		private System.Drawing.Rectangle FooterRect;
		private System.Windows.Forms.MenuItem menuItem14;
		private System.Windows.Forms.MenuItem menuItem15;
		/// <summary>
		/// 0 while the layout is not stored yet; opening, saving and save-as set it.
		/// </summary>
		private int FPrint_design_no = 0;
		private System.Windows.Forms.MenuItem menuItem16;
		private System.Windows.Forms.MenuItem menuItem17;
		private System.Windows.Forms.MenuItem menuItem18;
		private System.Windows.Forms.SaveFileDialog saveFileDialog1;
		private System.Windows.Forms.OpenFileDialog openFileDialog1;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.ToolBar toolBar2;
		private System.Windows.Forms.ToolBarButton toolBarButton4;
		private System.Windows.Forms.ToolBarButton toolBarButtonLeft;
		private System.Windows.Forms.ToolBarButton toolBarButtonLR;
		private System.Windows.Forms.ToolBarButton toolBarButtonRight;
		private System.Windows.Forms.ToolBarButton toolBarButtonTop;
		private System.Windows.Forms.ToolBarButton toolBarButtonTB;
		private System.Windows.Forms.ToolBarButton toolBarButtonBottom;
		private System.Windows.Forms.TextBox textBoxP1;
		private System.Windows.Forms.TextBox textBoxP2;
		private System.Windows.Forms.TextBox textBoxP3;
		private System.Windows.Forms.TextBox textBoxP4;
		private System.Windows.Forms.PictureBox pictureBoxP1;
		private System.Windows.Forms.PictureBox pictureBoxP2;
		private System.Windows.Forms.PictureBox pictureBoxP3;
		private System.Windows.Forms.PictureBox pictureBoxP4;
		/// <summary>
		/// Starting sizes, which NewDocument restores.
		/// </summary>
		private int HeaderHeight = 100;
		private int FooterHeight = 100;
		/// <summary>
		/// Page width and height for the current orientation, refreshed on every diagram redraw and
		/// used to size the header and footer canvases.
		/// </summary>
		private int s_w = 0;
		private int s_h = 0;
		/// <summary>
		/// The band being edited, "header", "data" or "footer"; RedrawDataArea passes it to zPBData
		/// as Draw_area.
		/// </summary>
		private string FDraw_area = "data";
		private System.Windows.Forms.MenuItem menuItem19;
		private System.Windows.Forms.MenuItem menuItem20;
		
		/// <summary>
		/// MyInitializeComponent must run second because it adds zPBData into panel3, which the
		/// designer code creates.
		/// </summary>
		public FormFreeDesign()
		{
			InitializeComponent();
			MyInitializeComponent();
		}
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Lays out a toolbar on top, a settings panel docked left, a name and position bar docked
        /// top, and a scrolling canvas panel that fills the rest.
        /// </summary>
        private void InitializeComponent()
        {
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FormFreeDesign));
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuItem10 = new System.Windows.Forms.MenuItem();
			this.menuItem5 = new System.Windows.Forms.MenuItem();
			this.menuItem3 = new System.Windows.Forms.MenuItem();
			this.menuItem6 = new System.Windows.Forms.MenuItem();
			this.menuItem7 = new System.Windows.Forms.MenuItem();
			this.menuItem4 = new System.Windows.Forms.MenuItem();
			this.menuItem16 = new System.Windows.Forms.MenuItem();
			this.menuItem17 = new System.Windows.Forms.MenuItem();
			this.menuItem18 = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.menuItem8 = new System.Windows.Forms.MenuItem();
			this.menuItem14 = new System.Windows.Forms.MenuItem();
			this.menuItem15 = new System.Windows.Forms.MenuItem();
			this.menuItem9 = new System.Windows.Forms.MenuItem();
			this.menuItem19 = new System.Windows.Forms.MenuItem();
			this.menuItem20 = new System.Windows.Forms.MenuItem();
			this.menuItem11 = new System.Windows.Forms.MenuItem();
			this.menuItem12 = new System.Windows.Forms.MenuItem();
			this.menuItem13 = new System.Windows.Forms.MenuItem();
			this.toolBar1 = new System.Windows.Forms.ToolBar();
			this.toolBarButtonArrow = new System.Windows.Forms.ToolBarButton();
			this.toolBarButtonData = new System.Windows.Forms.ToolBarButton();
			this.toolBarButtonLabel = new System.Windows.Forms.ToolBarButton();
			this.toolBarButtonLine = new System.Windows.Forms.ToolBarButton();
			this.toolBarButtonImage = new System.Windows.Forms.ToolBarButton();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.panel1 = new System.Windows.Forms.Panel();
			this.panel4 = new System.Windows.Forms.Panel();
			this.RBPortrait = new System.Windows.Forms.RadioButton();
			this.RBLandscape = new System.Windows.Forms.RadioButton();
			this.comboPaperSize = new System.Windows.Forms.ComboBox();
			this.textBoxFooterH = new System.Windows.Forms.TextBox();
			this.textBoxHeaderH = new System.Windows.Forms.TextBox();
			this.textBoxDataH = new System.Windows.Forms.TextBox();
			this.textBoxDataW = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.textBoxMTop = new System.Windows.Forms.TextBox();
			this.textBoxMBottom = new System.Windows.Forms.TextBox();
			this.textBoxMLeft = new System.Windows.Forms.TextBox();
			this.textBoxMRight = new System.Windows.Forms.TextBox();
			this.PBImgOverView = new System.Windows.Forms.PictureBox();
			this.label2 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.label7 = new System.Windows.Forms.Label();
			this.label8 = new System.Windows.Forms.Label();
			this.splitter1 = new System.Windows.Forms.Splitter();
			this.panel2 = new System.Windows.Forms.Panel();
			this.pictureBoxP1 = new System.Windows.Forms.PictureBox();
			this.textBoxP1 = new System.Windows.Forms.TextBox();
			this.toolBar2 = new System.Windows.Forms.ToolBar();
			this.toolBarButtonLeft = new System.Windows.Forms.ToolBarButton();
			this.toolBarButtonLR = new System.Windows.Forms.ToolBarButton();
			this.toolBarButtonRight = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton4 = new System.Windows.Forms.ToolBarButton();
			this.toolBarButtonTop = new System.Windows.Forms.ToolBarButton();
			this.toolBarButtonTB = new System.Windows.Forms.ToolBarButton();
			this.toolBarButtonBottom = new System.Windows.Forms.ToolBarButton();
			this.label9 = new System.Windows.Forms.Label();
			this.textBoxPrint_design_name = new System.Windows.Forms.TextBox();
			this.splitter2 = new System.Windows.Forms.Splitter();
			this.textBoxP2 = new System.Windows.Forms.TextBox();
			this.textBoxP3 = new System.Windows.Forms.TextBox();
			this.textBoxP4 = new System.Windows.Forms.TextBox();
			this.pictureBoxP2 = new System.Windows.Forms.PictureBox();
			this.pictureBoxP3 = new System.Windows.Forms.PictureBox();
			this.pictureBoxP4 = new System.Windows.Forms.PictureBox();
			this.panel3 = new System.Windows.Forms.Panel();
			this.pageSetupDialog1 = new System.Windows.Forms.PageSetupDialog();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.fontDialog1 = new System.Windows.Forms.FontDialog();
			this.colorDialog1 = new System.Windows.Forms.ColorDialog();
			this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
			this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
			this.panel1.SuspendLayout();
			this.panel4.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.panel2.SuspendLayout();
			this.SuspendLayout();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
        this.menuItem1,
        this.menuItem8,
        this.menuItem11
        });
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 0;
			this.menuItem1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
        this.menuItem10,
        this.menuItem5,
        this.menuItem3,
        this.menuItem6,
        this.menuItem7,
        this.menuItem4,
        this.menuItem16,
        this.menuItem17,
        this.menuItem18,
        this.menuItem2
        });
			this.menuItem1.Text = "ファイル(&F)";
			// 
			// menuItem10
			// 
			this.menuItem10.Index = 0;
			this.menuItem10.Text = "新規作成(&N)";
			this.menuItem10.Click += new System.EventHandler(this.menuItem10_Click);
			// 
			// menuItem5
			// 
			this.menuItem5.Index = 1;
			this.menuItem5.Text = "レイアウトを開く(&O)";
			this.menuItem5.Click += new System.EventHandler(this.menuItem5_Click);
			// 
			// menuItem3
			// 
			this.menuItem3.Index = 2;
			this.menuItem3.Text = "レイアウトを保存(&S)";
			this.menuItem3.Click += new System.EventHandler(this.menuItem3_Click);
			// 
			// menuItem6
			// 
			this.menuItem6.Index = 3;
			this.menuItem6.Text = "別名でレイアウトを保存(&A)";
			this.menuItem6.Click += new System.EventHandler(this.menuItem6_Click);
			// 
			// menuItem7
			// 
			this.menuItem7.Index = 4;
			this.menuItem7.Text = "レイアウトを削除(&D)";
			this.menuItem7.Click += new System.EventHandler(this.menuItem7_Click);
			// 
			// menuItem4
			// 
			this.menuItem4.Index = 5;
			this.menuItem4.Text = "-";
			// 
			// menuItem16
			// 
			this.menuItem16.Index = 6;
			this.menuItem16.Text = "レイアウトをエクスポート(&E)";
			this.menuItem16.Click += new System.EventHandler(this.menuItem16_Click);
			// 
			// menuItem17
			// 
			this.menuItem17.Index = 7;
			this.menuItem17.Text = "レイアウトをインポート(&I)";
			this.menuItem17.Click += new System.EventHandler(this.menuItem17_Click);
			// 
			// menuItem18
			// 
			this.menuItem18.Index = 8;
			this.menuItem18.Text = "-";
			// 
			// menuItem2
			// 
			this.menuItem2.Index = 9;
			this.menuItem2.Text = "閉じる(&X)";
			this.menuItem2.Click += new System.EventHandler(this.menuItem2_Click);
			// 
			// menuItem8
			// 
			this.menuItem8.Index = 1;
			this.menuItem8.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
        this.menuItem14,
        this.menuItem15,
        this.menuItem9,
        this.menuItem19,
        this.menuItem20
        });
			this.menuItem8.Text = "編集(&E)";
			// 
			// menuItem14
			// 
			this.menuItem14.Index = 0;
			this.menuItem14.Text = "選択項目の編集(&E)...";
			this.menuItem14.Click += new System.EventHandler(this.menuItem14_Click);
			// 
			// menuItem15
			// 
			this.menuItem15.Index = 1;
			this.menuItem15.Text = "-";
			// 
			// menuItem9
			// 
			this.menuItem9.Index = 2;
			this.menuItem9.Text = "選択項目の削除(&D)";
			this.menuItem9.Click += new System.EventHandler(this.menuItem9_Click);
			// 
			// menuItem19
			// 
			this.menuItem19.Index = 3;
			this.menuItem19.Text = "-";
			this.menuItem19.Visible = false;
			// 
			// menuItem20
			// 
			this.menuItem20.Index = 4;
			this.menuItem20.Text = "ソートの指定(&S)...";
			this.menuItem20.Visible = false;
			this.menuItem20.Click += new System.EventHandler(this.menuItem20_Click);
			// 
			// menuItem11
			// 
			this.menuItem11.Index = 2;
			this.menuItem11.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
        this.menuItem12,
        this.menuItem13
        });
			this.menuItem11.Text = "表示(&V)";
			// 
			// menuItem12
			// 
			this.menuItem12.Index = 0;
			this.menuItem12.Text = "フォント(&F)...";
			this.menuItem12.Click += new System.EventHandler(this.menuItem12_Click);
			// 
			// menuItem13
			// 
			this.menuItem13.Index = 1;
			this.menuItem13.Text = "色(&C)...";
			this.menuItem13.Click += new System.EventHandler(this.menuItem13_Click);
			// 
			// toolBar1
			// 
			this.toolBar1.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
        this.toolBarButtonArrow,
        this.toolBarButtonData,
        this.toolBarButtonLabel,
        this.toolBarButtonLine,
        this.toolBarButtonImage});
			this.toolBar1.DropDownArrows = true;
			this.toolBar1.ImageList = this.imageList1;
			this.toolBar1.Location = new System.Drawing.Point(0, 0);
			this.toolBar1.Name = "toolBar1";
			this.toolBar1.ShowToolTips = true;
			this.toolBar1.Size = new System.Drawing.Size(992, 28);
			this.toolBar1.TabIndex = 0;
			this.toolBar1.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBar1_ButtonClick);
			this.toolBarButtonArrow.ImageIndex = 1;
			this.toolBarButtonArrow.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.toolBarButtonData.ImageIndex = 0;
			this.toolBarButtonData.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.toolBarButtonLabel.ImageIndex = 2;
			this.toolBarButtonLabel.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.toolBarButtonLine.ImageIndex = 3;
			this.toolBarButtonLine.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.toolBarButtonImage.ImageIndex = 4;
			this.toolBarButtonImage.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			// 
			// imageList1
			// 
			this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
			this.imageList1.ImageStream = (System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream"));
			this.imageList1.TransparentColor = System.Drawing.Color.White;
			// 
			// panel1
			// 
			this.panel1.AutoScroll = true;
			this.panel1.Controls.Add(this.panel4);
			this.panel1.Controls.Add(this.comboPaperSize);
			this.panel1.Controls.Add(this.textBoxFooterH);
			this.panel1.Controls.Add(this.textBoxHeaderH);
			this.panel1.Controls.Add(this.textBoxDataH);
			this.panel1.Controls.Add(this.textBoxDataW);
			this.panel1.Controls.Add(this.label3);
			this.panel1.Controls.Add(this.label1);
			this.panel1.Controls.Add(this.groupBox1);
			this.panel1.Controls.Add(this.PBImgOverView);
			this.panel1.Controls.Add(this.label2);
			this.panel1.Controls.Add(this.label4);
			this.panel1.Controls.Add(this.label5);
			this.panel1.Controls.Add(this.label6);
			this.panel1.Controls.Add(this.label7);
			this.panel1.Controls.Add(this.label8);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Left;
			this.panel1.Location = new System.Drawing.Point(0, 28);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(328, 653);
			this.panel1.TabIndex = 1;
			// 
			// panel4
			// 
			this.panel4.Controls.Add(this.RBPortrait);
			this.panel4.Controls.Add(this.RBLandscape);
			this.panel4.Location = new System.Drawing.Point(24, 328);
			this.panel4.Name = "panel4";
			this.panel4.Size = new System.Drawing.Size(248, 32);
			this.panel4.TabIndex = 7;
			// 
			// RBPortrait
			// 
			this.RBPortrait.Location = new System.Drawing.Point(56, 4);
			this.RBPortrait.Name = "RBPortrait";
			this.RBPortrait.Size = new System.Drawing.Size(48, 24);
			this.RBPortrait.TabIndex = 0;
			this.RBPortrait.Text = "縦";
			this.RBPortrait.Click += new System.EventHandler(this.RBPortrait_Click);
			// 
			// RBLandscape
			// 
			this.RBLandscape.Location = new System.Drawing.Point(128, 4);
			this.RBLandscape.Name = "RBLandscape";
			this.RBLandscape.Size = new System.Drawing.Size(48, 24);
			this.RBLandscape.TabIndex = 0;
			this.RBLandscape.Text = "横";
			this.RBLandscape.Click += new System.EventHandler(this.RBLandscape_Click);
			// 
			// comboPaperSize
			// 
			this.comboPaperSize.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboPaperSize.Location = new System.Drawing.Point(24, 296);
			this.comboPaperSize.Name = "comboPaperSize";
			this.comboPaperSize.Size = new System.Drawing.Size(256, 24);
			this.comboPaperSize.TabIndex = 6;
			this.comboPaperSize.SelectedIndexChanged += new System.EventHandler(this.comboPaperSize_SelectedIndexChanged);
			// 
			// textBoxFooterH
			// 
			this.textBoxFooterH.Location = new System.Drawing.Point(176, 544);
			this.textBoxFooterH.Name = "textBoxFooterH";
			this.textBoxFooterH.Size = new System.Drawing.Size(56, 23);
			this.textBoxFooterH.TabIndex = 4;
			this.textBoxFooterH.Text = "textBox1";
			this.textBoxFooterH.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.textBoxFooterH.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxMTop_KeyDown);
			// 
			// textBoxHeaderH
			// 
			this.textBoxHeaderH.Location = new System.Drawing.Point(176, 512);
			this.textBoxHeaderH.Name = "textBoxHeaderH";
			this.textBoxHeaderH.Size = new System.Drawing.Size(56, 23);
			this.textBoxHeaderH.TabIndex = 4;
			this.textBoxHeaderH.Text = "textBox1";
			this.textBoxHeaderH.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.textBoxHeaderH.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxMTop_KeyDown);
			// 
			// textBoxDataH
			// 
			this.textBoxDataH.Location = new System.Drawing.Point(176, 576);
			this.textBoxDataH.Name = "textBoxDataH";
			this.textBoxDataH.Size = new System.Drawing.Size(56, 23);
			this.textBoxDataH.TabIndex = 4;
			this.textBoxDataH.Text = "textBox1";
			this.textBoxDataH.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.textBoxDataH.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxMTop_KeyDown);
			// 
			// textBoxDataW
			// 
			this.textBoxDataW.Location = new System.Drawing.Point(176, 608);
			this.textBoxDataW.Name = "textBoxDataW";
			this.textBoxDataW.Size = new System.Drawing.Size(56, 23);
			this.textBoxDataW.TabIndex = 4;
			this.textBoxDataW.Text = "textBox1";
			this.textBoxDataW.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.textBoxDataW.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxMTop_KeyDown);
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(232, 512);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(22, 19);
			this.label3.TabIndex = 5;
			this.label3.Text = "mm";
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(40, 512);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(138, 19);
			this.label1.TabIndex = 3;
			this.label1.Text = "ヘッダー部の高さ";
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.textBoxMTop);
			this.groupBox1.Controls.Add(this.textBoxMBottom);
			this.groupBox1.Controls.Add(this.textBoxMLeft);
			this.groupBox1.Controls.Add(this.textBoxMRight);
			this.groupBox1.Location = new System.Drawing.Point(40, 368);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(200, 120);
			this.groupBox1.TabIndex = 2;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "余白 mm";
			// 
			// textBoxMTop
			// 
			this.textBoxMTop.Location = new System.Drawing.Point(72, 24);
			this.textBoxMTop.Name = "textBoxMTop";
			this.textBoxMTop.Size = new System.Drawing.Size(64, 23);
			this.textBoxMTop.TabIndex = 0;
			this.textBoxMTop.Text = "textBox1";
			this.textBoxMTop.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.textBoxMTop.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxMTop_KeyDown);
			// 
			// textBoxMBottom
			// 
			this.textBoxMBottom.Location = new System.Drawing.Point(72, 88);
			this.textBoxMBottom.Name = "textBoxMBottom";
			this.textBoxMBottom.Size = new System.Drawing.Size(64, 23);
			this.textBoxMBottom.TabIndex = 0;
			this.textBoxMBottom.Text = "textBox1";
			this.textBoxMBottom.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.textBoxMBottom.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxMTop_KeyDown);
			// 
			// textBoxMLeft
			// 
			this.textBoxMLeft.Location = new System.Drawing.Point(8, 56);
			this.textBoxMLeft.Name = "textBoxMLeft";
			this.textBoxMLeft.Size = new System.Drawing.Size(64, 23);
			this.textBoxMLeft.TabIndex = 0;
			this.textBoxMLeft.Text = "textBox1";
			this.textBoxMLeft.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.textBoxMLeft.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxMTop_KeyDown);
			// 
			// textBoxMRight
			// 
			this.textBoxMRight.Location = new System.Drawing.Point(128, 56);
			this.textBoxMRight.Name = "textBoxMRight";
			this.textBoxMRight.Size = new System.Drawing.Size(64, 23);
			this.textBoxMRight.TabIndex = 0;
			this.textBoxMRight.Text = "textBox1";
			this.textBoxMRight.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.textBoxMRight.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxMTop_KeyDown);
			// 
			// PBImgOverView
			// 
			this.PBImgOverView.BackColor = System.Drawing.Color.White;
			this.PBImgOverView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.PBImgOverView.Location = new System.Drawing.Point(24, 32);
			this.PBImgOverView.Name = "PBImgOverView";
			this.PBImgOverView.Size = new System.Drawing.Size(256, 256);
			this.PBImgOverView.TabIndex = 0;
			this.PBImgOverView.TabStop = false;
			this.PBImgOverView.Paint += new System.Windows.Forms.PaintEventHandler(this.PBImgOverView_Paint);
			this.PBImgOverView.MouseDown += new System.Windows.Forms.MouseEventHandler(this.PBImgOverView_MouseDown);
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(40, 544);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(138, 19);
			this.label2.TabIndex = 3;
			this.label2.Text = "フッター部の高さ";
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(232, 544);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(22, 19);
			this.label4.TabIndex = 5;
			this.label4.Text = "mm";
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point(57, 576);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(121, 19);
			this.label5.TabIndex = 3;
			this.label5.Text = "データ部の高さ";
			// 
			// label6
			// 
			this.label6.AutoSize = true;
			this.label6.Location = new System.Drawing.Point(70, 608);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(105, 19);
			this.label6.TabIndex = 3;
			this.label6.Text = "データ部の幅";
			// 
			// label7
			// 
			this.label7.AutoSize = true;
			this.label7.Location = new System.Drawing.Point(232, 608);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(22, 19);
			this.label7.TabIndex = 5;
			this.label7.Text = "mm";
			// 
			// label8
			// 
			this.label8.AutoSize = true;
			this.label8.Location = new System.Drawing.Point(232, 576);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(22, 19);
			this.label8.TabIndex = 5;
			this.label8.Text = "mm";
			// 
			// splitter1
			// 
			this.splitter1.BackColor = System.Drawing.SystemColors.ControlDarkDark;
			this.splitter1.Location = new System.Drawing.Point(328, 28);
			this.splitter1.Name = "splitter1";
			this.splitter1.Size = new System.Drawing.Size(3, 653);
			this.splitter1.TabIndex = 2;
			this.splitter1.TabStop = false;
			// 
			// panel2
			// 
			this.panel2.AutoScroll = true;
			this.panel2.Controls.Add(this.pictureBoxP1);
			this.panel2.Controls.Add(this.textBoxP1);
			this.panel2.Controls.Add(this.toolBar2);
			this.panel2.Controls.Add(this.label9);
			this.panel2.Controls.Add(this.textBoxPrint_design_name);
			this.panel2.Controls.Add(this.splitter2);
			this.panel2.Controls.Add(this.textBoxP2);
			this.panel2.Controls.Add(this.textBoxP3);
			this.panel2.Controls.Add(this.textBoxP4);
			this.panel2.Controls.Add(this.pictureBoxP2);
			this.panel2.Controls.Add(this.pictureBoxP3);
			this.panel2.Controls.Add(this.pictureBoxP4);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel2.Location = new System.Drawing.Point(331, 28);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(661, 84);
			this.panel2.TabIndex = 3;
			// 
			// pictureBoxP1
			// 
			this.pictureBoxP1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxP1.Image")));
			this.pictureBoxP1.Location = new System.Drawing.Point(184, 48);
			this.pictureBoxP1.Name = "pictureBoxP1";
			this.pictureBoxP1.Size = new System.Drawing.Size(16, 16);
			this.pictureBoxP1.TabIndex = 5;
			this.pictureBoxP1.TabStop = false;
			// 
			// textBoxP1
			// 
			this.textBoxP1.Location = new System.Drawing.Point(200, 45);
			this.textBoxP1.Name = "textBoxP1";
			this.textBoxP1.Size = new System.Drawing.Size(48, 23);
			this.textBoxP1.TabIndex = 4;
			this.textBoxP1.Text = "";
			this.textBoxP1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxP4_KeyDown);
			// 
			// toolBar2
			// 
			this.toolBar2.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
        this.toolBarButtonLeft,
        this.toolBarButtonLR,
        this.toolBarButtonRight,
        this.toolBarButton4,
        this.toolBarButtonTop,
        this.toolBarButtonTB,
        this.toolBarButtonBottom});
			this.toolBar2.Dock = System.Windows.Forms.DockStyle.None;
			this.toolBar2.DropDownArrows = true;
			this.toolBar2.ImageList = this.imageList1;
			this.toolBar2.Location = new System.Drawing.Point(16, 40);
			this.toolBar2.Name = "toolBar2";
			this.toolBar2.ShowToolTips = true;
			this.toolBar2.Size = new System.Drawing.Size(152, 28);
			this.toolBar2.TabIndex = 3;
			this.toolBar2.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBar2_ButtonClick);
			this.toolBarButtonLeft.ImageIndex = 6;
			this.toolBarButtonLR.ImageIndex = 7;
			this.toolBarButtonLR.Visible = false;
			this.toolBarButtonRight.ImageIndex = 8;
			this.toolBarButton4.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			this.toolBarButtonTop.ImageIndex = 10;
			this.toolBarButtonTB.ImageIndex = 9;
			this.toolBarButtonTB.Visible = false;
			this.toolBarButtonBottom.ImageIndex = 5;
			// 
			// label9
			// 
			this.label9.AutoSize = true;
			this.label9.Location = new System.Drawing.Point(16, 10);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(105, 19);
			this.label9.TabIndex = 2;
			this.label9.Text = "レイアウト名";
			// 
			// textBoxPrint_design_name
			// 
			this.textBoxPrint_design_name.Location = new System.Drawing.Point(120, 8);
			this.textBoxPrint_design_name.Name = "textBoxPrint_design_name";
			this.textBoxPrint_design_name.ReadOnly = true;
			this.textBoxPrint_design_name.Size = new System.Drawing.Size(256, 23);
			this.textBoxPrint_design_name.TabIndex = 1;
			this.textBoxPrint_design_name.Text = "";
			// 
			// splitter2
			// 
			this.splitter2.BackColor = System.Drawing.SystemColors.ControlDarkDark;
			this.splitter2.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.splitter2.Location = new System.Drawing.Point(0, 81);
			this.splitter2.Name = "splitter2";
			this.splitter2.Size = new System.Drawing.Size(661, 3);
			this.splitter2.TabIndex = 0;
			this.splitter2.TabStop = false;
			// 
			// textBoxP2
			// 
			this.textBoxP2.Location = new System.Drawing.Point(272, 45);
			this.textBoxP2.Name = "textBoxP2";
			this.textBoxP2.Size = new System.Drawing.Size(48, 23);
			this.textBoxP2.TabIndex = 4;
			this.textBoxP2.Text = "";
			this.textBoxP2.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxP4_KeyDown);
			// 
			// textBoxP3
			// 
			this.textBoxP3.Location = new System.Drawing.Point(344, 45);
			this.textBoxP3.Name = "textBoxP3";
			this.textBoxP3.Size = new System.Drawing.Size(48, 23);
			this.textBoxP3.TabIndex = 4;
			this.textBoxP3.Text = "";
			this.textBoxP3.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxP4_KeyDown);
			// 
			// textBoxP4
			// 
			this.textBoxP4.Location = new System.Drawing.Point(416, 45);
			this.textBoxP4.Name = "textBoxP4";
			this.textBoxP4.Size = new System.Drawing.Size(48, 23);
			this.textBoxP4.TabIndex = 4;
			this.textBoxP4.Text = "";
			this.textBoxP4.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxP4_KeyDown);
			// 
			// pictureBoxP2
			// 
			this.pictureBoxP2.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxP2.Image")));
			this.pictureBoxP2.Location = new System.Drawing.Point(256, 48);
			this.pictureBoxP2.Name = "pictureBoxP2";
			this.pictureBoxP2.Size = new System.Drawing.Size(16, 16);
			this.pictureBoxP2.TabIndex = 5;
			this.pictureBoxP2.TabStop = false;
			// 
			// pictureBoxP3
			// 
			this.pictureBoxP3.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxP3.Image")));
			this.pictureBoxP3.Location = new System.Drawing.Point(328, 48);
			this.pictureBoxP3.Name = "pictureBoxP3";
			this.pictureBoxP3.Size = new System.Drawing.Size(16, 16);
			this.pictureBoxP3.TabIndex = 5;
			this.pictureBoxP3.TabStop = false;
			// 
			// pictureBoxP4
			// 
			this.pictureBoxP4.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxP4.Image")));
			this.pictureBoxP4.Location = new System.Drawing.Point(400, 48);
			this.pictureBoxP4.Name = "pictureBoxP4";
			this.pictureBoxP4.Size = new System.Drawing.Size(16, 16);
			this.pictureBoxP4.TabIndex = 5;
			this.pictureBoxP4.TabStop = false;
			// 
			// panel3
			// 
			this.panel3.AutoScroll = true;
			this.panel3.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel3.Location = new System.Drawing.Point(331, 112);
			this.panel3.Name = "panel3";
			this.panel3.Size = new System.Drawing.Size(661, 569);
			this.panel3.TabIndex = 4;
			// 
			// saveFileDialog1
			// 
			this.saveFileDialog1.DefaultExt = "xml";
			// 
			// FormFreeDesign
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(8, 16);
			this.ClientSize = new System.Drawing.Size(992, 681);
			this.Controls.Add(this.panel3);
			this.Controls.Add(this.panel2);
			this.Controls.Add(this.splitter1);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.toolBar1);
			this.Font = new System.Drawing.Font("ＭＳ ゴシック", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.Menu = this.mainMenu1;
			this.Name = "FormFreeDesign";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "帳票設計";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.FormFreeDesign_Closing);
			this.Load += new System.EventHandler(this.FormFreeDesign_Load);
			this.panel1.ResumeLayout(false);
			this.panel4.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		/// <summary>
		/// Adds the canvas by hand and subscribes to MarkObject, so marking an item fills the four
		/// position boxes.
		/// </summary>
		private void MyInitializeComponent()
		{
			// zPictureBox
			this.zPBData = new FenroZa.com.Zebra5.UserControls.zPictureBox();
			this.panel3.Controls.AddRange(new System.Windows.Forms.Control[] {
				this.zPBData});
			this.zPBData.BackColor = System.Drawing.Color.White;
			this.zPBData.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.zPBData.Location = new System.Drawing.Point(64, 48);
			this.zPBData.Name = "PBData";
			this.zPBData.TabIndex = 0;
			this.zPBData.TabStop = false;
			this.zPBData.MarkObject += new FenroZa.com.Zebra5.UserControls.zPictureBox.DataEventHandler(this.zPBData_MarkObject);
		}
		/// <summary>
		/// Closing still goes through FormFreeDesign_Closing, so unsaved changes are offered for
		/// saving.
		/// </summary>
		void menuItem2_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}
		/// <summary>
		/// Fills the paper combo box from the printer's paper list, selects the entry whose name
		/// matches pageSettings and sets the orientation buttons to match. If no name matches,
		/// defIndex stays -1 and nothing is selected.
		/// </summary>
		private void GetPaperInfo()
		{
			int defIndex = -1;
			this.comboPaperSize.DisplayMember = "PaperName";
			for(int i=0; i<(this.printDocument.PrinterSettings.PaperSizes.Count); i++) {
				PaperSize ps = this.printDocument.PrinterSettings.PaperSizes[i];
				// The printer's papers are listed once; later calls only select the current one.
				if(i >= this.comboPaperSize.Items.Count) {
					this.comboPaperSize.Items.Add(ps);
				}
				// Matches by PaperName, since pageSettings can hold a PaperSize object other than
				// the list entry.
				if (ps.PaperName == this.pageSettings.PaperSize.PaperName) {
					defIndex = i;
				}
			}
			// When the index changes this raises comboPaperSize_SelectedIndexChanged, which calls
			// this method again; the second pass selects the same index, so no further event
			// follows.
			this.comboPaperSize.SelectedIndex = defIndex;
			if(this.pageSettings.Landscape) {
				this.RBLandscape.Checked = true;
			} else {
				this.RBPortrait.Checked = true;
			}
		}
		/// <summary>
		/// Sizes the canvas to the chosen band in page units times 0.96 and moves it to the panel's
		/// top-left, e.g. a band 650 by 100 gives a canvas 624 by 96.
		/// </summary>
		private void RedrawDataArea(int w, int h)
		{
			// Set before Refresh so the canvas repaints the band just chosen.
			this.zPBData.Draw_area = this.FDraw_area;
			this.zPBData.Location = new System.Drawing.Point(0,0);
			this.zPBData.Size = new Size((int)(w*0.96),(int)(h*0.96));
			this.zPBData.Refresh();
		}
		private void PBImgOverView_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			RedrawPBImgOverView(e.Graphics);
		}
		/// <summary>
		/// One Enter handler for all eight size boxes, and it reads every box, not only the sender.
		/// On a FormatException the fields assigned before the bad box keep their new values and
		/// the later ones stay unchanged; the diagram is redrawn either way.
		/// </summary>
		private void textBoxMTop_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if(e.KeyCode == Keys.Enter) {
				try {
					this.pageSettings.Margins.Top = (int)(ClassUtils.mm2Paper(Convert.ToDouble(this.textBoxMTop.Text)));
					this.pageSettings.Margins.Bottom = (int)(ClassUtils.mm2Paper(Convert.ToDouble(this.textBoxMBottom.Text)));
					this.pageSettings.Margins.Left = (int)(ClassUtils.mm2Paper(Convert.ToDouble(this.textBoxMLeft.Text)));
					this.pageSettings.Margins.Right = (int)(ClassUtils.mm2Paper(Convert.ToDouble(this.textBoxMRight.Text)));
					this.HeaderHeight = (int)ClassUtils.mm2Paper(Convert.ToDouble(this.textBoxHeaderH.Text));
					this.FooterHeight = (int)ClassUtils.mm2Paper(Convert.ToDouble(this.textBoxFooterH.Text));
					this.DataWidth = (int)ClassUtils.mm2Paper(Convert.ToDouble(this.textBoxDataW.Text));
					this.DataHeight = (int)ClassUtils.mm2Paper(Convert.ToDouble(this.textBoxDataH.Text));
				}
				catch (FormatException) {
					MessageBox.Show("数値を入力してください");
				}
				// The redraw also writes the values back into the boxes with one decimal, so a
				// rejected entry is replaced by the value in effect.
				this.RedrawPBImgOverView(this.PBImgOverView.CreateGraphics());
			}
		}
		/// <summary>
		/// The five tool buttons work like radio buttons: the clicked one sets the canvas mouse
		/// mode and the other four are released. Clicking a pushed button again releases it through
		/// its ToggleButton style, but the mouse mode stays as set.
		/// </summary>
		private void toolBar1_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			if(e.Button == this.toolBarButtonData) {
				this.zPBData.MouseMode = zMouseMode.Data;
				this.toolBarButtonArrow.Pushed = false;
				this.toolBarButtonLabel.Pushed = false;
				this.toolBarButtonLine.Pushed = false;
				this.toolBarButtonImage.Pushed = false;
			} else if(e.Button == this.toolBarButtonArrow) {
				this.zPBData.MouseMode = zMouseMode.Arrow;
				this.toolBarButtonData.Pushed = false;
				this.toolBarButtonLabel.Pushed = false;
				this.toolBarButtonLine.Pushed = false;
				this.toolBarButtonImage.Pushed = false;
			} else if(e.Button == this.toolBarButtonLabel) {
				this.zPBData.MouseMode = zMouseMode.Label;
				this.toolBarButtonArrow.Pushed = false;
				this.toolBarButtonData.Pushed = false;
				this.toolBarButtonLine.Pushed = false;
				this.toolBarButtonImage.Pushed = false;
			} else if(e.Button == this.toolBarButtonLine) {
				this.zPBData.MouseMode = zMouseMode.Line;
				this.toolBarButtonArrow.Pushed = false;
				this.toolBarButtonData.Pushed = false;
				this.toolBarButtonLabel.Pushed = false;
				this.toolBarButtonImage.Pushed = false;
			} else if(e.Button == this.toolBarButtonImage) {
				this.zPBData.MouseMode = zMouseMode.Image;
				this.toolBarButtonArrow.Pushed = false;
				this.toolBarButtonData.Pushed = false;
				this.toolBarButtonLabel.Pushed = false;
				this.toolBarButtonLine.Pushed = false;
			}
		}
		/// <summary>
		/// Builds the insert for one print_design row with named, typed parameters that have no
		/// values yet. SaveInsert fills them by name; ImportData binds them to DataSet columns by
		/// index, so the order of the Add calls must match the SourceColumn indexes there.
		/// </summary>
		private NpgsqlCommand MakeInsertCommand()
		{
			string strSQL;
			strSQL = "insert into print_design ";
			strSQL += "( ";
			strSQL += "print_design_name, ";
			strSQL += "user_id, ";
			strSQL += "paper_kind, ";
			strSQL += "landscape, ";
			strSQL += "margin_top, ";
			strSQL += "margin_bottom, ";
			strSQL += "margin_left, ";
			strSQL += "margin_right, ";
			strSQL += "header_height, ";
			strSQL += "footer_height, ";
			strSQL += "data_width, ";
			strSQL += "data_height ";
			strSQL += ") values ( ";
			strSQL += ":print_design_name, ";
			strSQL += ":user_id, ";
			strSQL += ":paper_kind, ";
			strSQL += ":landscape, ";
			strSQL += ":margin_top, ";
			strSQL += ":margin_bottom, ";
			strSQL += ":margin_left, ";
			strSQL += ":margin_right, ";
			strSQL += ":header_height, ";
			strSQL += ":footer_height, ";
			strSQL += ":data_width, ";
			strSQL += ":data_height ";
			strSQL += ") ";
			// Runs on the shared FormMain.GlobalCon connection, like every command in this form.
			NpgsqlCommand cmInsert = new NpgsqlCommand(strSQL,FormMain.GlobalCon);
			cmInsert.Parameters.Add(new NpgsqlParameter("print_design_name",System.Data.DbType.String));
			cmInsert.Parameters.Add(new NpgsqlParameter("user_id",System.Data.DbType.String));
			cmInsert.Parameters.Add(new NpgsqlParameter("paper_kind",System.Data.DbType.String));
			cmInsert.Parameters.Add(new NpgsqlParameter("landscape",System.Data.DbType.Boolean));
			cmInsert.Parameters.Add(new NpgsqlParameter("margin_top",System.Data.DbType.Decimal));
			cmInsert.Parameters.Add(new NpgsqlParameter("margin_bottom",System.Data.DbType.Decimal));
			cmInsert.Parameters.Add(new NpgsqlParameter("margin_left",System.Data.DbType.Decimal));
			cmInsert.Parameters.Add(new NpgsqlParameter("margin_right",System.Data.DbType.Decimal));
			cmInsert.Parameters.Add(new NpgsqlParameter("header_height",System.Data.DbType.Decimal));
			cmInsert.Parameters.Add(new NpgsqlParameter("footer_height",System.Data.DbType.Decimal));
			cmInsert.Parameters.Add(new NpgsqlParameter("data_width",System.Data.DbType.Decimal));
			cmInsert.Parameters.Add(new NpgsqlParameter("data_height",System.Data.DbType.Decimal));
			return cmInsert;
		}
		/// <summary>
		/// Inserts the layout row, reads its new key on the same connection, writes all items under
		/// that key and binds the window to the new layout.
		/// </summary>
		private void SaveInsert(string print_design_name)
		{
			NpgsqlCommand cmInsert;
			cmInsert = MakeInsertCommand();
			cmInsert.Parameters["print_design_name"].Value = print_design_name;
			cmInsert.Parameters["user_id"].Value = FormMain.User_id;
			cmInsert.Parameters["paper_kind"].Value = this.pageSettings.PaperSize.PaperName;
			cmInsert.Parameters["landscape"].Value = this.pageSettings.Landscape;
			cmInsert.Parameters["margin_top"].Value = this.pageSettings.Margins.Top;
			cmInsert.Parameters["margin_bottom"].Value = this.pageSettings.Margins.Bottom;
			cmInsert.Parameters["margin_left"].Value = this.pageSettings.Margins.Left;
			cmInsert.Parameters["margin_right"].Value = this.pageSettings.Margins.Right;
			cmInsert.Parameters["header_height"].Value = this.HeaderHeight;
			cmInsert.Parameters["footer_height"].Value = this.FooterHeight;
			cmInsert.Parameters["data_width"].Value = this.DataWidth;
			cmInsert.Parameters["data_height"].Value = this.DataHeight;
			cmInsert.ExecuteNonQuery();

			string strSQL;
			// currval returns the value this session last drew from the sequence, which is the key
			// the insert above just made.
			strSQL = "select currval('print_design_print_design_no_seq')";
			cmInsert = new NpgsqlCommand(strSQL,FormMain.GlobalCon);
			// Convert.ToInt32 narrows the bigint that currval returns.
			int newnum = Convert.ToInt32(cmInsert.ExecuteScalar());
			InsertMeisai(newnum);
			// Later saves update the layout saved here.
			this.FPrint_design_no = newnum;
			System.Windows.Forms.MessageBox.Show("保存されました");
			// Clears the unsaved flag so closing no longer asks to save.
			this.zPBData.DataArrayChanged = false;
		}
		/// <summary>
		/// Builds the insert for one item row in the same way; ImportData relies on the order of
		/// its 25 parameters.
		/// </summary>
		private NpgsqlCommand MakeInsertCommandMeisai()
		{
			string strSQL;
			strSQL = "insert into print_meisai ";
			strSQL += "( ";
			strSQL += "print_design_no, ";
			strSQL += "data_row_no, ";
			strSQL += "data_type, ";
			strSQL += "table_no, ";
			strSQL += "field_no, ";
			strSQL += "format, ";
			strSQL += "data_string, ";
			strSQL += "data_rect_x, ";
			strSQL += "data_rect_y, ";
			strSQL += "data_rect_width, ";
			strSQL += "data_rect_height, ";
			strSQL += "data_font_name, ";
			strSQL += "data_font_size, ";
			strSQL += "data_color, ";
			strSQL += "data_line_width, ";
			strSQL += "data_line_type, ";
			strSQL += "data_point_x1, ";
			strSQL += "data_point_y1, ";
			strSQL += "data_point_x2, ";
			strSQL += "data_point_y2, ";
			strSQL += "selected, ";
			strSQL += "rireki, ";
			strSQL += "draw_area, ";
			strSQL += "orderby, ";
			strSQL += "resizable ";
			strSQL += ") values ( ";
			strSQL += ":print_design_no, ";
			strSQL += ":data_row_no, ";
			strSQL += ":data_type, ";
			strSQL += ":table_no, ";
			strSQL += ":field_no, ";
			strSQL += ":format, ";
			strSQL += ":data_string, ";
			strSQL += ":data_rect_x, ";
			strSQL += ":data_rect_y, ";
			strSQL += ":data_rect_width, ";
			strSQL += ":data_rect_height, ";
			strSQL += ":data_font_name, ";
			strSQL += ":data_font_size, ";
			strSQL += ":data_color, ";
			strSQL += ":data_line_width, ";
			strSQL += ":data_line_type, ";
			strSQL += ":data_point_x1, ";
			strSQL += ":data_point_y1, ";
			strSQL += ":data_point_x2, ";
			strSQL += ":data_point_y2, ";
			strSQL += ":selected, ";
			strSQL += ":rireki, ";
			strSQL += ":draw_area, ";
			strSQL += ":orderby, ";
			strSQL += ":resizable ";
			strSQL += ") ";
			NpgsqlCommand cmInsert = new NpgsqlCommand(strSQL,FormMain.GlobalCon);
			cmInsert.Parameters.Add(new NpgsqlParameter("print_design_no",System.Data.DbType.Int32));
			cmInsert.Parameters.Add(new NpgsqlParameter("data_row_no",System.Data.DbType.Int32));
			cmInsert.Parameters.Add(new NpgsqlParameter("data_type",System.Data.DbType.Int32));
			cmInsert.Parameters.Add(new NpgsqlParameter("table_no",System.Data.DbType.Int32));
			cmInsert.Parameters.Add(new NpgsqlParameter("field_no",System.Data.DbType.Int32));
			cmInsert.Parameters.Add(new NpgsqlParameter("format",System.Data.DbType.String));
			cmInsert.Parameters.Add(new NpgsqlParameter("data_string",System.Data.DbType.String));
			cmInsert.Parameters.Add(new NpgsqlParameter("data_rect_x",System.Data.DbType.Double));
			cmInsert.Parameters.Add(new NpgsqlParameter("data_rect_y",System.Data.DbType.Double));
			cmInsert.Parameters.Add(new NpgsqlParameter("data_rect_width",System.Data.DbType.Double));
			cmInsert.Parameters.Add(new NpgsqlParameter("data_rect_height",System.Data.DbType.Double));
			cmInsert.Parameters.Add(new NpgsqlParameter("data_font_name",System.Data.DbType.String));
			cmInsert.Parameters.Add(new NpgsqlParameter("data_font_size",System.Data.DbType.Double));
			cmInsert.Parameters.Add(new NpgsqlParameter("data_color",System.Data.DbType.String));
			cmInsert.Parameters.Add(new NpgsqlParameter("data_line_width",System.Data.DbType.Int32));
			cmInsert.Parameters.Add(new NpgsqlParameter("data_line_type",System.Data.DbType.String));
			cmInsert.Parameters.Add(new NpgsqlParameter("data_point_x1",System.Data.DbType.Double));
			cmInsert.Parameters.Add(new NpgsqlParameter("data_point_y1",System.Data.DbType.Double));
			cmInsert.Parameters.Add(new NpgsqlParameter("data_point_x2",System.Data.DbType.Double));
			cmInsert.Parameters.Add(new NpgsqlParameter("data_point_y2",System.Data.DbType.Double));
			cmInsert.Parameters.Add(new NpgsqlParameter("selected",System.Data.DbType.Boolean));
			cmInsert.Parameters.Add(new NpgsqlParameter("rireki",System.Data.DbType.String));
			cmInsert.Parameters.Add(new NpgsqlParameter("draw_area",System.Data.DbType.String));
			cmInsert.Parameters.Add(new NpgsqlParameter("orderby",System.Data.DbType.Int32));
			cmInsert.Parameters.Add(new NpgsqlParameter("resizable",System.Data.DbType.Boolean));
			return cmInsert;
		}
		/// <summary>
		/// Writes one print_meisai row per item in DataArray, building a new command for each row.
		/// </summary>
		private void InsertMeisai(int print_design_no)
		{
			NpgsqlCommand cmInsert;
			foreach(zDataRow d in this.zPBData.DataArray) {
				cmInsert = MakeInsertCommandMeisai();
				cmInsert.Parameters["print_design_no"].Value = print_design_no;
				cmInsert.Parameters["data_row_no"].Value = d.DataRowNo;
				cmInsert.Parameters["data_type"].Value = (int)d.DataType;
				cmInsert.Parameters["table_no"].Value = d.Table_no;
				cmInsert.Parameters["field_no"].Value = d.Field_no;
				cmInsert.Parameters["format"].Value = d.Format;
				cmInsert.Parameters["data_string"].Value = d.DataString;
				cmInsert.Parameters["data_rect_x"].Value = d.DataRect.X;
				cmInsert.Parameters["data_rect_y"].Value = d.DataRect.Y;
				cmInsert.Parameters["data_rect_width"].Value = d.DataRect.Width;
				cmInsert.Parameters["data_rect_height"].Value = d.DataRect.Height;
				// Items without a font are stored with an empty name and size 0; GetData turns an
				// empty name back into a null font.
				if(d.DataFont != null) {
					cmInsert.Parameters["data_font_name"].Value = d.DataFont.Name;
					cmInsert.Parameters["data_font_size"].Value = d.DataFont.Size;
				} else {
					cmInsert.Parameters["data_font_name"].Value = "";
					cmInsert.Parameters["data_font_size"].Value = 0;
				}
				// Only the colour name is stored; GetData rebuilds the colour with Color.FromName.
				cmInsert.Parameters["data_color"].Value = d.DataColor.Name;
				cmInsert.Parameters["data_line_width"].Value = d.LineWidth;
				cmInsert.Parameters["data_line_type"].Value = d.LineType;
				cmInsert.Parameters["data_point_x1"].Value = d.DataPoint1.X;
				cmInsert.Parameters["data_point_y1"].Value = d.DataPoint1.Y;
				cmInsert.Parameters["data_point_x2"].Value = d.DataPoint2.X;
				cmInsert.Parameters["data_point_y2"].Value = d.DataPoint2.Y;
				cmInsert.Parameters["selected"].Value = d.Selected;
				cmInsert.Parameters["rireki"].Value = d.Rireki;
				cmInsert.Parameters["draw_area"].Value = d.Draw_area;
				cmInsert.Parameters["orderby"].Value = d.OrderBy;
				cmInsert.Parameters["resizable"].Value = d.Resizable;
				// float8 の列には double で渡す
				foreach (NpgsqlParameter p in cmInsert.Parameters)
					if (p.DbType == System.Data.DbType.Double) p.Value = Convert.ToDouble(p.Value);
				cmInsert.ExecuteNonQuery();
			}
		}
		/// <summary>
		/// Overwrites stored layout FPrint_design_no, then replaces its items by deleting every
		/// print_meisai row for it and inserting the current list. Items removed on the canvas
		/// therefore disappear from the table as well. The layout name is left unchanged.
		/// </summary>
		private void SaveUpdate()
		{
			string strSQL;
			strSQL = "update print_design set ";
			strSQL += "paper_kind = :paper_kind, ";
			strSQL += "landscape = :landscape, ";
			strSQL += "margin_top = :margin_top, ";
			strSQL += "margin_bottom = :margin_bottom, ";
			strSQL += "margin_left = :margin_left, ";
			strSQL += "margin_right = :margin_right, ";
			strSQL += "header_height = :header_height, ";
			strSQL += "footer_height = :footer_height, ";
			strSQL += "data_width = :data_width, ";
			strSQL += "data_height = :data_height ";
			strSQL += "where ";
			strSQL += "print_design_no = :print_design_no ";
			NpgsqlCommand cmUpdate = new NpgsqlCommand(strSQL,FormMain.GlobalCon);
			cmUpdate.Parameters.Add(new NpgsqlParameter("print_design_no",System.Data.DbType.Int32));
			cmUpdate.Parameters.Add(new NpgsqlParameter("paper_kind",System.Data.DbType.String));
			cmUpdate.Parameters.Add(new NpgsqlParameter("landscape",System.Data.DbType.Boolean));
			cmUpdate.Parameters.Add(new NpgsqlParameter("margin_top",System.Data.DbType.Int32));
			cmUpdate.Parameters.Add(new NpgsqlParameter("margin_bottom",System.Data.DbType.Int32));
			cmUpdate.Parameters.Add(new NpgsqlParameter("margin_left",System.Data.DbType.Int32));
			cmUpdate.Parameters.Add(new NpgsqlParameter("margin_right",System.Data.DbType.Int32));
			cmUpdate.Parameters.Add(new NpgsqlParameter("header_height",System.Data.DbType.Int32));
			cmUpdate.Parameters.Add(new NpgsqlParameter("footer_height",System.Data.DbType.Int32));
			cmUpdate.Parameters.Add(new NpgsqlParameter("data_width",System.Data.DbType.Int32));
			cmUpdate.Parameters.Add(new NpgsqlParameter("data_height",System.Data.DbType.Int32));
			cmUpdate.Parameters["print_design_no"].Value = this.FPrint_design_no;
			cmUpdate.Parameters["paper_kind"].Value = this.pageSettings.PaperSize.PaperName;
			cmUpdate.Parameters["landscape"].Value = this.pageSettings.Landscape;
			cmUpdate.Parameters["margin_top"].Value = this.pageSettings.Margins.Top;
			cmUpdate.Parameters["margin_bottom"].Value = this.pageSettings.Margins.Bottom;
			cmUpdate.Parameters["margin_left"].Value = this.pageSettings.Margins.Left;
			cmUpdate.Parameters["margin_right"].Value = this.pageSettings.Margins.Right;
			cmUpdate.Parameters["header_height"].Value = this.HeaderHeight;
			cmUpdate.Parameters["footer_height"].Value = this.FooterHeight;
			cmUpdate.Parameters["data_width"].Value = this.DataWidth;
			cmUpdate.Parameters["data_height"].Value = this.DataHeight;
			cmUpdate.ExecuteNonQuery();
			strSQL = "delete from print_meisai where print_design_no = :print_design_no ";
			cmUpdate = new NpgsqlCommand(strSQL,FormMain.GlobalCon);
			cmUpdate.Parameters.Add(new NpgsqlParameter("print_design_no",System.Data.DbType.Int32));
			cmUpdate.Parameters["print_design_no"].Value = this.FPrint_design_no;
			cmUpdate.ExecuteNonQuery();
			InsertMeisai(this.FPrint_design_no);
			this.zPBData.DataArrayChanged = false;
		}
		private void menuItem3_Click(object sender, System.EventArgs e)
		{
			// An empty canvas is refused. A stored layout is updated without asking; a new one
			// asks for a name through FormSaveDialog and is inserted.
			if(this.zPBData.DataArray.Count > 0) {
				using (FormSaveDialog fsd = new FormSaveDialog()) {
					if(this.FPrint_design_no > 0) {
						SaveUpdate();
					} else {
						if (fsd.ShowDialog() == DialogResult.OK) {
							SaveInsert(fsd.PrintDesignName);
						}
					}
				}
			} else {
				System.Windows.Forms.MessageBox.Show("保存するデータがありません");
			}
		}
		private void menuItem6_Click(object sender, System.EventArgs e)
		{
			// Save-as always inserts a new row; SaveInsert then points FPrint_design_no at the new
			// copy.
			if(this.zPBData.DataArray.Count > 0) {
				using(FormSaveDialog fsd = new FormSaveDialog()) {
					if (fsd.ShowDialog() == DialogResult.OK) {
						SaveInsert(fsd.PrintDesignName);
					}
				}
			} else {
				System.Windows.Forms.MessageBox.Show("保存するデータがありません");
			}
		}
		private void menuItem5_Click(object sender, System.EventArgs e)
		{
			using (FormOpenDialog f = new FormOpenDialog()) {
				if (f.ShowDialog() == DialogResult.OK) {
					// Loads the chosen layout and then binds the window to it, so later saves
					// update that layout.
					GetData(f.Print_design_no);
					this.FPrint_design_no = f.Print_design_no;
				}
			}
		}
		private void menuItem7_Click(object sender, System.EventArgs e)
		{
			using (FormOpenDialog f = new FormOpenDialog()) {
				// The same picker in delete mode; the chosen layout is removed from the database.
				f.Mode = "delete";
				if (f.ShowDialog() == DialogResult.OK) {
					DeleteData(f.Print_design_no);
				}
			}
		}
		/// <summary>
		/// Runs both deletes between "begin" and "end" on the shared connection, so the layout row
		/// and its items are removed in one transaction.
		/// </summary>
		private void DeleteData(int print_design_no)
		{
			string strSQL;
			strSQL = "begin";
			NpgsqlCommand cmDelete;
			cmDelete = new NpgsqlCommand(strSQL,FormMain.GlobalCon);
			cmDelete.ExecuteNonQuery();
			strSQL = "delete from print_design where print_design_no = :print_design_no";
			cmDelete = new NpgsqlCommand(strSQL,FormMain.GlobalCon);
			cmDelete.Parameters.Add(new NpgsqlParameter("print_design_no",System.Data.DbType.Int32));
			cmDelete.Parameters["print_design_no"].Value = print_design_no;
			cmDelete.ExecuteNonQuery();
			strSQL = "delete from print_meisai where print_design_no = :print_design_no";
			cmDelete = new NpgsqlCommand(strSQL,FormMain.GlobalCon);
			cmDelete.Parameters.Add(new NpgsqlParameter("print_design_no",System.Data.DbType.Int32));
			cmDelete.Parameters["print_design_no"].Value = print_design_no;
			cmDelete.ExecuteNonQuery();
			strSQL = "end";
			cmDelete = new NpgsqlCommand(strSQL,FormMain.GlobalCon);
			cmDelete.ExecuteNonQuery();
		}
		/// <summary>
		/// Reads the layout row into pageSettings and the size fields, then reloads the canvas
		/// items in data_row_no order. It also resets the band to data and refreshes the paper
		/// controls and the diagram. A number with no stored row leaves the page settings as they
		/// were but still clears the canvas.
		/// </summary>
		private void GetData(int print_design_no)
		{
			string strSQL;
			strSQL = "select * from print_design where print_design_no = :print_design_no";
			NpgsqlCommand nc = new NpgsqlCommand(strSQL,FormMain.GlobalCon);
			nc.Parameters.Add(new NpgsqlParameter("print_design_no",System.Data.DbType.Int32));
			nc.Parameters["print_design_no"].Value = print_design_no;
			// The DataTableReader reads rows from an in-memory table.
			System.Data.DataTableReader npdr = ClassKojinData.ReadAll(nc);
			while(npdr.Read()) {
				this.textBoxPrint_design_name.Text = npdr["print_design_name"].ToString();
				// このプリンタにない用紙なら今の用紙のまま
				PaperSize ps = this.pageSettings.PaperSize;
				for(int i=0; i<(this.printDocument.PrinterSettings.PaperSizes.Count); i++) {
					PaperSize p = this.printDocument.PrinterSettings.PaperSizes[i];
					// Mono は一覧の用紙の Kind をほとんど Custom にするので、名前でも探す
					if(p.Kind.ToString() == npdr["paper_kind"].ToString() || p.PaperName == npdr["paper_kind"].ToString()) {
						ps = p;
						break;
					}
				}
				this.pageSettings.PaperSize = ps;
				this.pageSettings.Margins.Top = Convert.ToInt32(npdr["margin_top"]);
				this.pageSettings.Margins.Bottom = Convert.ToInt32(npdr["margin_bottom"]);
				this.pageSettings.Margins.Left = Convert.ToInt32(npdr["margin_left"]);
				this.pageSettings.Margins.Right = Convert.ToInt32(npdr["margin_right"]);
				this.pageSettings.Landscape = Convert.ToBoolean(npdr["landscape"]);
				this.HeaderHeight = Convert.ToInt32(npdr["header_height"]);
				this.FooterHeight = Convert.ToInt32(npdr["footer_height"]);
				this.DataWidth = Convert.ToInt32(npdr["data_width"]);
				this.DataHeight = Convert.ToInt32(npdr["data_height"]);
			}
			this.zPBData.Clear();
			strSQL = "select * from print_meisai where print_design_no = :print_design_no order by data_row_no";
			nc = new NpgsqlCommand(strSQL,FormMain.GlobalCon);
			nc.Parameters.Add(new NpgsqlParameter("print_design_no",System.Data.DbType.Int32));
			nc.Parameters["print_design_no"].Value = print_design_no;
			npdr = ClassKojinData.ReadAll(nc);
			while(npdr.Read()) {
				zDataRow datarow = new zDataRow();
				datarow.DataRowNo = Convert.ToInt32(npdr["data_row_no"]);
				// data_type holds the enum's integer, which Enum.Parse accepts as a numeric
				// string, e.g. "2".
				datarow.DataType = (zDataRow.zPrintDataType)System.Enum.Parse(typeof(zDataRow.zPrintDataType),npdr["data_type"].ToString());
				datarow.Table_no = Convert.ToInt32(npdr["table_no"]);
				datarow.Field_no = Convert.ToInt32(npdr["field_no"]);
				datarow.Format = npdr["format"].ToString();
				datarow.DataString = npdr["data_string"].ToString();
				// float.Parse reads the column text with the current culture.
				datarow.DataRect = new System.Drawing.RectangleF(
					float.Parse(npdr["data_rect_x"].ToString()),
					float.Parse(npdr["data_rect_y"].ToString()),
					float.Parse(npdr["data_rect_width"].ToString()),
					float.Parse(npdr["data_rect_height"].ToString())
				);
				// An empty font name, as InsertMeisai writes for items without a font, gives a
				// null font.
				if(npdr["data_font_name"].ToString() != "") {
					datarow.DataFont = new System.Drawing.Font(npdr["data_font_name"].ToString(),
					Convert.ToSingle(npdr["data_font_size"]));
				} else {
					datarow.DataFont = null;
				}
				datarow.DataColor = Color.FromName(npdr["data_color"].ToString());
				datarow.LineWidth = Convert.ToInt32(npdr["data_line_width"]);
				datarow.LineType = npdr["data_line_type"].ToString();
				datarow.DataPoint1 = new System.Drawing.PointF(
					float.Parse(npdr["data_point_x1"].ToString()),
					float.Parse(npdr["data_point_y1"].ToString())
				);
				datarow.DataPoint2 = new System.Drawing.PointF(
					float.Parse(npdr["data_point_x2"].ToString()),
					float.Parse(npdr["data_point_y2"].ToString())
				);
				datarow.Selected = Convert.ToBoolean(npdr["selected"]);
				datarow.Rireki = npdr["rireki"].ToString();
				datarow.Draw_area = npdr["draw_area"].ToString();
				datarow.OrderBy = ClassUtils.Int32Val(npdr["orderby"]);
				try {
					// Convert.ToBoolean throws on DBNull, which the catch turns into false.
					datarow.Resizable = Convert.ToBoolean(npdr["resizable"]);
				}
				catch { //null値が入っている
					datarow.Resizable = false;
				}
				// Items are added in data_row_no order, the order of the query.
				this.zPBData.DataArray.Add(datarow);
			}
			// Loading always switches back to the data band.
			this.FDraw_area = "data";
			// Selects the loaded paper in the combo box and sets the orientation buttons.
			this.GetPaperInfo();
			this.RedrawPBImgOverView(this.PBImgOverView.CreateGraphics());
			this.Refresh();
		}
		private void RBPortrait_Click(object sender, System.EventArgs e)
		{
			// Only Landscape changes here; RedrawPBImgOverView swaps width and height, so margins
			// and band sizes stay as they were.
			this.pageSettings.Landscape = false;
			this.GetPaperInfo();
			this.RedrawPBImgOverView(this.PBImgOverView.CreateGraphics());
		}
		private void RBLandscape_Click(object sender, System.EventArgs e)
		{
			this.pageSettings.Landscape = true;
			this.GetPaperInfo();
			this.RedrawPBImgOverView(this.PBImgOverView.CreateGraphics());
		}
		private void comboPaperSize_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Takes the PaperSize object itself from the list GetPaperInfo filled; GetPaperInfo
			// then selects it again by name.
			this.pageSettings.PaperSize = ((PaperSize)(this.comboPaperSize.SelectedItem));
			this.GetPaperInfo();
			this.RedrawPBImgOverView(this.PBImgOverView.CreateGraphics());
		}

		/// <summary>
		/// Resets the page model to the printer's default page settings. Header and footer become
		/// 100, the data width half the inner width, and the data height a fifth of the height left
		/// between header and footer, using integer division. E.g. width 850 and margins of 100
		/// give DataWidth (850-100-100)/2 = 325; height 1100 gives DataHeight
		/// (1100-100-100-100-100)/5 = 140.
		/// </summary>
		private void NewDocument()
		{
			this.HeaderHeight = 100;
			this.FooterHeight = 100;

			// A new PrintDocument each time; its printer settings give the paper list and the
			// default page setup.
			this.printDocument = new PrintDocument();
			this.pageSettings = printDocument.PrinterSettings.DefaultPageSettings;
			this.DataWidth = (pageSettings.PaperSize.Width - pageSettings.Margins.Left - pageSettings.Margins.Right)/2;
			this.DataHeight = (pageSettings.PaperSize.Height - pageSettings.Margins.Top -pageSettings.Margins.Bottom - HeaderHeight - FooterHeight)/5;
			this.zPBData.Clear();
			// The window is no longer bound to a stored layout, so the next save asks for a name.
			this.FPrint_design_no = 0;
			this.textBoxPrint_design_name.Text = "";
			// Starts in arrow mode, with the arrow button shown pushed.
			this.zPBData.MouseMode = zMouseMode.Arrow;
			this.toolBarButtonArrow.Pushed = true;

		}

		private void FormFreeDesign_Load(object sender, System.EventArgs e)
		{
			// The previous cursor is kept so that finally can put it back even if setup throws.
			Cursor crnow = Cursor.Current;
			Cursor.Current = Cursors.WaitCursor;
			try {
				NewDocument();
				this.GetPaperInfo();
			}
			finally {
				Cursor.Current = crnow;
			}
		}

		private void menuItem10_Click(object sender, System.EventArgs e)
		{
			// The same reset as on load, followed by an explicit repaint, since the form is
			// already showing.
			this.NewDocument();
			this.GetPaperInfo();
			this.RedrawPBImgOverView(this.PBImgOverView.CreateGraphics());
			this.Refresh();
		}

		private void menuItem9_Click(object sender, System.EventArgs e)
		{
			// Removes the selected canvas items from DataArray, so the next save leaves them out.
			this.zPBData.DeleteSelection();
			this.Refresh();
		}

		/// <summary>
		/// Whites out the three band rectangles and redraws their dashed outlines, which removes
		/// the highlight of a band chosen earlier without redrawing the whole diagram.
		/// </summary>
		private void ResetImg()
		{
			Graphics g = this.PBImgOverView.CreateGraphics();
			SolidBrush sb = new SolidBrush(Color.White);
			g.FillRectangle(sb, this.HeaderRect);
			g.FillRectangle(sb, this.DataRect);
			g.FillRectangle(sb, this.FooterRect);
			Pen p = new Pen(Color.Black);
			p.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
			g.DrawRectangle(p, this.HeaderRect);
			g.DrawRectangle(p, this.DataRect);
			g.DrawRectangle(p, this.FooterRect);

		}

		/// <summary>
		/// Tests the click against the band rectangles from the last diagram redraw, header first.
		/// The band hit is highlighted and the canvas resized to it; clicks outside all three bands
		/// change nothing.
		/// </summary>
		private void PBImgOverView_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			Graphics g = this.PBImgOverView.CreateGraphics();
			SolidBrush mb = new SolidBrush(Color.PaleTurquoise),sb = new SolidBrush(Color.White);
			Pen p = new Pen(Color.Black);
			p.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
			if (this.HeaderRect.Contains(e.X, e.Y)) {
				this.FDraw_area = "header";
				this.ResetImg();
				g.FillRectangle(mb, this.HeaderRect);
				g.DrawRectangle(p, this.HeaderRect);
				// Header and footer canvases span the inner page width for the current
				// orientation, s_w minus both margins; the data band uses DataWidth instead.
				this.RedrawDataArea(s_w - pageSettings.Margins.Left - pageSettings.Margins.Right, this.HeaderHeight);
			} else if (this.DataRect.Contains(e.X, e.Y)) {
				this.FDraw_area = "data";
				this.ResetImg();
				g.FillRectangle(mb, this.DataRect);
				g.DrawRectangle(p, this.DataRect);
				this.RedrawDataArea(this.DataWidth, this.DataHeight);
			} else if (this.FooterRect.Contains(e.X, e.Y)) {
				this.FDraw_area = "footer";
				this.ResetImg();
				g.FillRectangle(mb, this.FooterRect);
				g.DrawRectangle(p, this.FooterRect);
				this.RedrawDataArea(s_w - pageSettings.Margins.Left - pageSettings.Margins.Right, this.FooterHeight);
			}
		}

		/// <summary>
		/// Edits SelectedFont when it is not null, otherwise CurrFont; the same test decides where
		/// the chosen font is stored.
		/// </summary>
		private void menuItem12_Click(object sender, System.EventArgs e)
		{
			if(this.zPBData.SelectedFont != null) {
				this.fontDialog1.Font = this.zPBData.SelectedFont;
			} else {
				this.fontDialog1.Font = this.zPBData.CurrFont;
			}
			if (this.fontDialog1.ShowDialog() == DialogResult.OK) {
				if(this.zPBData.SelectedFont != null) {
					this.zPBData.SelectedFont = this.fontDialog1.Font;
				} else {
					this.zPBData.CurrFont = this.fontDialog1.Font;
				}
			}
		}

		/// <summary>
		/// The same pattern for colour, with Color.Empty meaning no selected colour; the canvas is
		/// refreshed to show the result.
		/// </summary>
		private void menuItem13_Click(object sender, System.EventArgs e)
		{
			if(this.zPBData.SelectedColor != System.Drawing.Color.Empty) {
				this.colorDialog1.Color = this.zPBData.SelectedColor;
			} else {
				this.colorDialog1.Color = this.zPBData.CurrColor;
			}
			if (this.colorDialog1.ShowDialog() == DialogResult.OK) {
				if(this.zPBData.SelectedColor != System.Drawing.Color.Empty) {
					this.zPBData.SelectedColor = this.colorDialog1.Color;
				} else {
					this.zPBData.CurrColor = this.colorDialog1.Color;
				}
				this.zPBData.Refresh();
			}
		}

		private void menuItem14_Click(object sender, System.EventArgs e)
		{
			// Opens the canvas's editor for the selection, then repaints the whole form.
			this.zPBData.EditSelection();
			this.Refresh();
		}
		/// <summary>
		/// Fills one DataSet with the layout row as table print_design and its items as table
		/// print_meisai, then writes it as XML without schema. ImportData reads these two table
		/// names back.
		/// </summary>
		private void ExportData(int print_design_no, string filename)
		{
			string strSQL;
			strSQL = "select * from print_design where print_design_no = :print_design_no";
			NpgsqlDataAdapter nda = new NpgsqlDataAdapter(strSQL,FormMain.GlobalCon);
			nda.SelectCommand.Parameters.Add(new NpgsqlParameter("print_design_no",System.Data.DbType.Int32));
			nda.SelectCommand.Parameters["print_design_no"].Value = print_design_no;
			System.Data.DataSet ds = new System.Data.DataSet();
			nda.Fill(ds,"print_design");
			strSQL = "select * from print_meisai where print_design_no = :print_design_no";
			NpgsqlDataAdapter ndadata = new NpgsqlDataAdapter(strSQL,FormMain.GlobalCon);
			ndadata.SelectCommand.Parameters.Add(new NpgsqlParameter("print_design_no",System.Data.DbType.Int32));
			ndadata.SelectCommand.Parameters["print_design_no"].Value = print_design_no;
			ndadata.Fill(ds,"print_meisai");
			ds.WriteXml(filename);
		}
		private void menuItem16_Click(object sender, System.EventArgs e)
		{
			// Asks for the layout first and then the file; cancelling either step writes nothing.
			using (FormOpenDialog f = new FormOpenDialog()) {
				if (f.ShowDialog() == DialogResult.OK) {
					if (this.saveFileDialog1.ShowDialog() == DialogResult.OK) {
						ExportData(f.Print_design_no,this.saveFileDialog1.FileName);
					}
				}
			}
		}
		/// <summary>
		/// Inserts the layout in an exported XML file as a new layout of the current user. The
		/// print_design row goes in through ndata, its new key is read from the sequence and
		/// written into every item row, and the items go in through ndatadetail. Parameters are
		/// bound by index, so indexes 0-11 and 0-24 must follow the Add order in MakeInsertCommand
		/// and MakeInsertCommandMeisai.
		/// </summary>
		private void ImportData(string filename)
		{
			NpgsqlDataAdapter ndata = new NpgsqlDataAdapter();
			ndata.InsertCommand = this.MakeInsertCommand();
			ndata.InsertCommand.Parameters["print_design_name"].Direction = System.Data.ParameterDirection.Input;
			ndata.InsertCommand.Parameters["user_id"].Direction = System.Data.ParameterDirection.Input;
			ndata.InsertCommand.Parameters["paper_kind"].Direction = System.Data.ParameterDirection.Input;
			ndata.InsertCommand.Parameters["landscape"].Direction = System.Data.ParameterDirection.Input;
			ndata.InsertCommand.Parameters["margin_top"].Direction = System.Data.ParameterDirection.Input;
			ndata.InsertCommand.Parameters["margin_bottom"].Direction = System.Data.ParameterDirection.Input;
			ndata.InsertCommand.Parameters["margin_left"].Direction = System.Data.ParameterDirection.Input;
			ndata.InsertCommand.Parameters["margin_right"].Direction = System.Data.ParameterDirection.Input;
			ndata.InsertCommand.Parameters["header_height"].Direction = System.Data.ParameterDirection.Input;
			ndata.InsertCommand.Parameters["footer_height"].Direction = System.Data.ParameterDirection.Input;
			ndata.InsertCommand.Parameters["data_width"].Direction = System.Data.ParameterDirection.Input;
			ndata.InsertCommand.Parameters["data_height"].Direction = System.Data.ParameterDirection.Input;
			// With SourceColumn set, DataAdapter.Update copies each DataRow field into the
			// matching parameter.
			ndata.InsertCommand.Parameters[0].SourceColumn = "print_design_name";
			ndata.InsertCommand.Parameters[1].SourceColumn = "user_id";
			ndata.InsertCommand.Parameters[2].SourceColumn = "paper_kind";
			ndata.InsertCommand.Parameters[3].SourceColumn = "landscape";
			ndata.InsertCommand.Parameters[4].SourceColumn = "margin_top";
			ndata.InsertCommand.Parameters[5].SourceColumn = "margin_bottom";
			ndata.InsertCommand.Parameters[6].SourceColumn = "margin_left";
			ndata.InsertCommand.Parameters[7].SourceColumn = "margin_right";
			ndata.InsertCommand.Parameters[8].SourceColumn = "header_height";
			ndata.InsertCommand.Parameters[9].SourceColumn = "footer_height";
			ndata.InsertCommand.Parameters[10].SourceColumn = "data_width";
			ndata.InsertCommand.Parameters[11].SourceColumn = "data_height";
			NpgsqlDataAdapter ndatadetail = new NpgsqlDataAdapter();
			ndatadetail.InsertCommand = this.MakeInsertCommandMeisai();
			ndatadetail.InsertCommand.Parameters["print_design_no"].Direction = System.Data.ParameterDirection.Input;
			ndatadetail.InsertCommand.Parameters["data_row_no"].Direction = System.Data.ParameterDirection.Input;
			ndatadetail.InsertCommand.Parameters["data_type"].Direction = System.Data.ParameterDirection.Input;
			ndatadetail.InsertCommand.Parameters["table_no"].Direction = System.Data.ParameterDirection.Input;
			ndatadetail.InsertCommand.Parameters["field_no"].Direction = System.Data.ParameterDirection.Input;
			ndatadetail.InsertCommand.Parameters["format"].Direction = System.Data.ParameterDirection.Input;
			ndatadetail.InsertCommand.Parameters["data_string"].Direction = System.Data.ParameterDirection.Input;
			ndatadetail.InsertCommand.Parameters["data_rect_x"].Direction = System.Data.ParameterDirection.Input;
			ndatadetail.InsertCommand.Parameters["data_rect_y"].Direction = System.Data.ParameterDirection.Input;
			ndatadetail.InsertCommand.Parameters["data_rect_width"].Direction = System.Data.ParameterDirection.Input;
			ndatadetail.InsertCommand.Parameters["data_rect_height"].Direction = System.Data.ParameterDirection.Input;
			ndatadetail.InsertCommand.Parameters["data_font_name"].Direction = System.Data.ParameterDirection.Input;
			ndatadetail.InsertCommand.Parameters["data_font_size"].Direction = System.Data.ParameterDirection.Input;
			ndatadetail.InsertCommand.Parameters["data_color"].Direction = System.Data.ParameterDirection.Input;
			ndatadetail.InsertCommand.Parameters["data_line_width"].Direction = System.Data.ParameterDirection.Input;
			ndatadetail.InsertCommand.Parameters["data_line_type"].Direction = System.Data.ParameterDirection.Input;
			ndatadetail.InsertCommand.Parameters["data_point_x1"].Direction = System.Data.ParameterDirection.Input;
			ndatadetail.InsertCommand.Parameters["data_point_y1"].Direction = System.Data.ParameterDirection.Input;
			ndatadetail.InsertCommand.Parameters["data_point_x2"].Direction = System.Data.ParameterDirection.Input;
			ndatadetail.InsertCommand.Parameters["data_point_y2"].Direction = System.Data.ParameterDirection.Input;
			ndatadetail.InsertCommand.Parameters["selected"].Direction = System.Data.ParameterDirection.Input;
			ndatadetail.InsertCommand.Parameters["rireki"].Direction = System.Data.ParameterDirection.Input;
			ndatadetail.InsertCommand.Parameters["draw_area"].Direction = System.Data.ParameterDirection.Input;
			ndatadetail.InsertCommand.Parameters["orderby"].Direction = System.Data.ParameterDirection.Input;
			ndatadetail.InsertCommand.Parameters[0].SourceColumn = "print_design_no";
			ndatadetail.InsertCommand.Parameters[1].SourceColumn = "data_row_no";
			ndatadetail.InsertCommand.Parameters[2].SourceColumn = "data_type";
			ndatadetail.InsertCommand.Parameters[3].SourceColumn = "table_no";
			ndatadetail.InsertCommand.Parameters[4].SourceColumn = "field_no";
			ndatadetail.InsertCommand.Parameters[5].SourceColumn = "format";
			ndatadetail.InsertCommand.Parameters[6].SourceColumn = "data_string";
			ndatadetail.InsertCommand.Parameters[7].SourceColumn = "data_rect_x";
			ndatadetail.InsertCommand.Parameters[8].SourceColumn = "data_rect_y";
			ndatadetail.InsertCommand.Parameters[9].SourceColumn = "data_rect_width";
			ndatadetail.InsertCommand.Parameters[10].SourceColumn = "data_rect_height";
			ndatadetail.InsertCommand.Parameters[11].SourceColumn = "data_font_name";
			ndatadetail.InsertCommand.Parameters[12].SourceColumn = "data_font_size";
			ndatadetail.InsertCommand.Parameters[13].SourceColumn = "data_color";
			ndatadetail.InsertCommand.Parameters[14].SourceColumn = "data_line_width";
			ndatadetail.InsertCommand.Parameters[15].SourceColumn = "data_line_type";
			ndatadetail.InsertCommand.Parameters[16].SourceColumn = "data_point_x1";
			ndatadetail.InsertCommand.Parameters[17].SourceColumn = "data_point_y1";
			ndatadetail.InsertCommand.Parameters[18].SourceColumn = "data_point_x2";
			ndatadetail.InsertCommand.Parameters[19].SourceColumn = "data_point_y2";
			ndatadetail.InsertCommand.Parameters[20].SourceColumn = "selected";
			ndatadetail.InsertCommand.Parameters[21].SourceColumn = "rireki";
			ndatadetail.InsertCommand.Parameters[22].SourceColumn = "draw_area";
			ndatadetail.InsertCommand.Parameters[23].SourceColumn = "orderby";
			ndatadetail.InsertCommand.Parameters[24].SourceColumn = "resizable";

			System.Data.DataSet ds = new System.Data.DataSet();
			// スキーマのない XML は全て文字列で読まれるので、表の型を先に読み込んでおく
			new NpgsqlDataAdapter("select * from print_design where false", FormMain.GlobalCon).Fill(ds, "print_design");
			// The "where false" queries return no rows, only the columns with their types; ReadXml
			// then adds the file's rows into these typed tables.
			new NpgsqlDataAdapter("select * from print_meisai where false", FormMain.GlobalCon).Fill(ds, "print_meisai");
			System.Xml.XmlReaderSettings xrs = new System.Xml.XmlReaderSettings();
			// The reader refuses DTDs and resolves no external references while reading the file.
			xrs.DtdProcessing = System.Xml.DtdProcessing.Prohibit;
			xrs.XmlResolver = null;
			using (System.Xml.XmlReader xr = System.Xml.XmlReader.Create(filename, xrs)) {
				ds.ReadXml(xr);
			}
			// A file without a print_design row is rejected before anything is written.
			if(ds.Tables["print_design"].Rows.Count == 0) {
				System.Windows.Forms.MessageBox.Show("読み込んだファイルが不適切です");
				return;
			}
			System.Data.DataTable tbl = ds.Tables["print_design"];
			System.Data.DataRow dr = tbl.Rows[0];
			// The user_id read from the file is replaced by the current user.
			dr["user_id"] = FormMain.User_id;
			// Inserts the layout row first, so the sequence has produced the new key before
			// currval reads it.
			ndata.Update(ds, "print_design");
			string strSQL;
			strSQL = "select currval('print_design_print_design_no_seq')";
			NpgsqlCommand cmInsert = new NpgsqlCommand(strSQL,FormMain.GlobalCon);
			// currval gives the key that the print_design insert just made on this connection.
			int newnum = Convert.ToInt32(cmInsert.ExecuteScalar());
			System.Data.DataTable tbldetail = ds.Tables["print_meisai"];
			foreach(System.Data.DataRow dr1 in tbldetail.Rows) {
				// Every item is pointed at the new layout, whatever number the exported file
				// carried.
				dr1["print_design_no"] = newnum;
			}
			// The items go in only after their print_design_no values have been rewritten.
			ndatadetail.Update(ds, "print_meisai");
		}
		private void menuItem17_Click(object sender, System.EventArgs e)
		{
			if (this.openFileDialog1.ShowDialog() == DialogResult.OK) {
				ImportData(this.openFileDialog1.FileName);
			}
		}

		/// <summary>
		/// Each visible edge button calls the matching Line method on zPBData.
		/// </summary>
		private void toolBar2_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			if(e.Button == this.toolBarButtonLeft) {
				this.zPBData.LineLeft();
			} else if (e.Button == this.toolBarButtonLR) {
			} else if (e.Button == this.toolBarButtonRight) {
				this.zPBData.LineRight();
			} else if (e.Button == this.toolBarButtonTop) {
				this.zPBData.LineTop();
			} else if (e.Button == this.toolBarButtonTB) {
			} else if (e.Button == this.toolBarButtonBottom) {
				this.zPBData.LineBottom();
			}
		}

		/// <summary>
		/// Shows the marked item's position in the four boxes with one decimal: X, Y, width and
		/// height for data, label and image items, and the two end points for lines. E.g. an X of
		/// 1234.56 shows as "1,234.6".
		/// </summary>
		private void zPBData_MarkObject(object sender, FenroZa.com.Zebra5.UserControls.zPictureBox.DataEventArgs e)
		{
			// A fixed ja-JP format makes the separators independent of the user's settings;
			// NumberDecimalDigits 1 sets the one decimal of the "N" format.
			System.Globalization.NumberFormatInfo nfi = new System.Globalization.CultureInfo("ja-JP",false).NumberFormat;
			nfi.NumberDecimalDigits = 1;
			if((e.dataRow.DataType == zDataRow.zPrintDataType.Data)
				|| (e.dataRow.DataType == zDataRow.zPrintDataType.Label)
				|| (e.dataRow.DataType == zDataRow.zPrintDataType.Image)) {
				this.textBoxP1.Text = e.dataRow.DataRect.X.ToString("N",nfi);
				this.textBoxP2.Text = e.dataRow.DataRect.Y.ToString("N",nfi);
				this.textBoxP3.Text = e.dataRow.DataRect.Width.ToString("N",nfi);
				this.textBoxP4.Text = e.dataRow.DataRect.Height.ToString("N",nfi);
			} else if(e.dataRow.DataType == zDataRow.zPrintDataType.Line) {
				this.textBoxP1.Text = e.dataRow.DataPoint1.X.ToString("N",nfi);
				this.textBoxP2.Text = e.dataRow.DataPoint1.Y.ToString("N",nfi);
				this.textBoxP3.Text = e.dataRow.DataPoint2.X.ToString("N",nfi);
				this.textBoxP4.Text = e.dataRow.DataPoint2.Y.ToString("N",nfi);
			}
		}

		/// <summary>
		/// Enter in any of the four boxes sends all four values. They fill both a rectangle (X, Y,
		/// width, height) and two points (x1, y1, x2, y2), in the same box order zPBData_MarkObject
		/// uses to show them.
		/// </summary>
		private void textBoxP4_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Enter) {
				System.Drawing.RectangleF selectedRect = new RectangleF();
				System.Drawing.PointF p1 = new PointF();
				System.Drawing.PointF p2 = new PointF();
				selectedRect.X = ClassUtils.FloatVal(textBoxP1.Text);
				selectedRect.Y = ClassUtils.FloatVal(textBoxP2.Text);
				selectedRect.Width = ClassUtils.FloatVal(textBoxP3.Text);
				selectedRect.Height = ClassUtils.FloatVal(textBoxP4.Text);
				p1.X = ClassUtils.FloatVal(textBoxP1.Text);
				p1.Y = ClassUtils.FloatVal(textBoxP2.Text);
				p2.X = ClassUtils.FloatVal(textBoxP3.Text);
				p2.Y = ClassUtils.FloatVal(textBoxP4.Text);
				// The canvas is refreshed so the moved item is redrawn at once.
				this.zPBData.ChangeSelectedLocation(selectedRect,p1,p2);
				this.zPBData.Refresh();
			}
		}

		private void FormFreeDesign_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// The question comes only when DataArrayChanged is set. Yes saves the way the Save
			// menu does, and cancelling the name dialog also cancels closing. No closes without
			// saving; Cancel keeps the window open.
			if (this.zPBData.DataArrayChanged) {
				switch (MessageBox.Show("閉じる前にデータを保存しますか？", "確認", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Exclamation)) {
					case DialogResult.Yes:
						using (FormSaveDialog fsd = new FormSaveDialog()) {
							if (this.FPrint_design_no > 0) {
								SaveUpdate();
							} else {
								if (fsd.ShowDialog() == DialogResult.OK) {
									SaveInsert(fsd.PrintDesignName);
								} else {
									e.Cancel = true;
								}
							}
						}
						break;
					case DialogResult.Cancel:
						e.Cancel = true;
						break;
				}
			}
		}

		private void menuItem20_Click(object sender, System.EventArgs e)
		{
			using (FormSort f = new FormSort()) {
				// The sort dialog works on the list, and the canvas takes it back only on OK.
				f.DataArray = this.zPBData.DataArray;
				if (f.ShowDialog() == DialogResult.OK) {
					this.zPBData.DataArray = f.DataArray;
				}
			}
		}

	}
}
