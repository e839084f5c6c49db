/*
 * A PictureBox that edits a print layout held as a list of zDataRow items (data fields, labels,
 * images and lines), each tagged with the print area it belongs to. Only items whose Draw_area
 * matches the control's own are painted, hit-tested or frame-selected. The mouse handlers share
 * state: MouseDown picks an action from MouseMode and from where the press lands (a resize handle,
 * a selected item, an unselected item or empty space) and records start points. MouseMove then
 * draws XOR rubber-band frames or lines in screen coordinates, and MouseUp writes the result into
 * the item and resets the shared points to -1. Public methods let the host delete, edit, recolour,
 * change the font of, align and reposition the selected items. Most changes repaint by refreshing
 * Parent, so the control must already sit inside a parent.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using FenroZa.com.Zebra5.Utils;
using FenroZa.com.Zebra5.Print.FreeDesign;

namespace FenroZa.com.Zebra5.UserControls
{
	public class zPictureBox : PictureBox
	{
		/// <summary>
		/// Created once in MyInitialize from CreateGraphics and kept; used only to measure label
		/// and data text with MeasureString when sizing an item.
		/// </summary>
		private Graphics gg=null;
		/// <summary>
		/// Layout items of all print areas, stored as zDataRow; MovingIndex and the results of
		/// enterObject and onTheAnchor are positions in this list.
		/// </summary>
		private ArrayList FDataArray;
		/// <summary>
		/// Set true by each add, delete, move and resize made here; cleared when a list is assigned
		/// through DataArray, and the host can also set it through DataArrayChanged.
		/// </summary>
		private bool FDataArrayChanged=false;
		private ContextMenu contextMenu1;
		/// <summary>
		/// Name of the print area shown; items are compared with it by string equality, and new
		/// items are stamped with it.
		/// </summary>
		private string FDraw_area = "";
		
		public zPictureBox():base()
		{
			MyInitialize();
		}
		
		public ArrayList DataArray
		{
			get{return FDataArray;}
			// Assigning a list counts as a fresh, unedited layout, so the flag goes back to false;
			// the list is held by reference, so edits here change the caller's list.
			set{
				this.FDataArray=value;
				this.FDataArrayChanged = false;
			}
		}
		
		public bool DataArrayChanged
		{
			get{return FDataArrayChanged;}
			set{this.FDataArrayChanged=value;}
		}
		
		/// <summary>
		/// Empties the items of every print area at once, leaves DataArrayChanged as it was and
		/// requests no repaint.
		/// </summary>
		public void Clear()
		{
			FDataArray.Clear();
		}
		public void DeleteSelection()
		{
			// Walks backwards so that removing an item does not shift the ones still to be
			// visited; selected items of every print area are removed, not only those of the shown
			// one.
			for (int i=FDataArray.Count-1; i>=0; i--)
			{
				zDataRow dr=(zDataRow)FDataArray[i];
				if (dr.Selected)
				{
					FDataArray.Remove(dr);
					this.FDataArrayChanged=true;
				}
			}
		}
		public void EditSelection()
		{
			// Walking backwards and returning after the first hit means only the selected item
			// latest in the list is edited; a selected Image or Line also ends the loop, without a
			// dialog.
			for (int i=FDataArray.Count-1; i>=0; i--)
			{
				zDataRow dr=(zDataRow)FDataArray[i];
				if (dr.Selected)
				{
					if (dr.DataType==zDataRow.zPrintDataType.Data)
					{
						using (FormSelectKoumoku frm = new FormSelectKoumoku())
						{
							// The dialog is prefilled with the item's table and field names,
							// looked up from their stored numbers.
							frm.TableNameJ = FenroZa.com.Zebra5.Utils.ClassKojinData.GetTableNameJ(dr.Table_no);
							frm.FieldNameJ = FenroZa.com.Zebra5.Utils.ClassKojinData.GetFieldNameJ2(dr.Table_no,dr.Field_no);
							frm.Rireki = dr.Rireki;
							frm.DateFormat = dr.Format;
							frm.Resizable = dr.Resizable;
							if (frm.ShowDialog()==DialogResult.OK)
							{
								// The text is rebuilt as table name, a dot and field name, and the
								// numbers are looked up again from it: d[0] is the table number,
								// d[1] the field number.
								dr.DataString = frm.TableNameJ + "." + frm.FieldNameJ;
								
								int[] d = FenroZa.com.Zebra5.Utils.ClassKojinData.GetTableFieldNoJ(dr.DataString);
								dr.Table_no = d[0];
								dr.Field_no = d[1];
								// Format
								dr.Format = frm.DateFormat;
								// Rireki
								dr.Rireki = frm.Rireki;
								// Resizable
								dr.Resizable = frm.Resizable;
							}
						}
					}
					else if (dr.DataType==zDataRow.zPrintDataType.Label)
					{
						using (FormEditLabel frm=new FormEditLabel())
						{
							frm.Label = dr.DataString;
							if (frm.ShowDialog()==DialogResult.OK)
							{
								dr.DataString = frm.Label;
								// Only labels are re-measured; the size comes from the control's
								// current font, not the label's own DataFont, and the top-left
								// corner stays put.
								dr.DataRect = new RectangleF(dr.DataRect.X,dr.DataRect.Y,gg.MeasureString(dr.DataString,FCurrFont).Width,gg.MeasureString(dr.DataString,FCurrFont).Height);
							}
						}
						this.Parent.Refresh();
					}
					return;
				}
			}
		}

		public string Draw_area 
		{
			get { return FDraw_area; }
			set { FDraw_area = value; }
		}
		
		/// <summary>
		/// Wires the mouse and paint handlers that drive all editing and creates the measuring
		/// Graphics; field initializers have already run, so sb_black exists and takes the current
		/// colour.
		/// </summary>
		private void MyInitialize()
		{
			contextMenu1 = new ContextMenu();
			contextMenu1.Popup += new EventHandler(contextMenu1_Popup);
			this.MouseDown+=new MouseEventHandler(this.zPictureBox_MouseDown);
			this.MouseMove+=new MouseEventHandler(this.zPictureBox_MouseMove);
			this.MouseUp+=new MouseEventHandler(this.zPictureBox_MouseUp);
			this.Paint+=new PaintEventHandler(this.zPictureBox_Paint);
			this.gg = this.CreateGraphics();
			this.FDataArray=new ArrayList();
			this.FDataArrayChanged=false;
			this.sb_black.Color=this.CurrColor;
		}

		/// <summary>
		/// Write-only tool mode; MouseDown, MouseMove and MouseUp branch on it.
		/// </summary>
		zMouseMode FMouseMode=zMouseMode.Arrow;
		public zMouseMode MouseMode
		{
			set{this.FMouseMode=value;}
		}
		
		Color FCurrColor=Color.Black;
		public Color CurrColor 
		{
			get{return this.FCurrColor;}
			set{this.FCurrColor=value;}
		}
		/// <summary>
		/// Reads and writes go to the first selected item in list order only.
		/// </summary>
		public Color SelectedColor
		{
			get{return this.GetSelectedColor();}
			set{SetSelectedColor(value);}
		}
		/// <summary>
		/// Only the first selected item gets the colour, whereas SetSelectedFont changes every
		/// selected item.
		/// </summary>
		public void SetSelectedColor(Color color)
		{
			foreach (zDataRow dr in this.DataArray)
			{
				if (dr.Selected)
				{
					dr.DataColor=color;
					break;
				}
			}
		}
		/// <summary>
		/// Returns Color.Empty when nothing is selected.
		/// </summary>
		public Color GetSelectedColor()
		{
			Color c=Color.Empty;
			foreach (zDataRow dr in this.DataArray)
			{
				if (dr.Selected)
				{
					c=dr.DataColor;
					break;
				}
			}
			return c;
		}

		bool FMouseLeftDown=false;
		SolidBrush sb_black=new SolidBrush(Color.Black);
		/// <summary>
		/// Action of the current drag: "move", "resize", or empty for a frame selection or no drag;
		/// set in MouseDown, read in MouseMove and MouseUp.
		/// </summary>
		string FObjectMode="";
		/// <summary>
		/// Font given to new Data and Label items and used to measure their text.
		/// </summary>
		Font FCurrFont=new Font("ＭＳ ゴシック", 12f);
		public Font CurrFont
		{
			get{return FCurrFont;}
			set{FCurrFont=value;}
		}
		public Font SelectedFont
		{
			get{return this.GetSelectedFont();}
			set{SetSelectedFont(value);}
		}
		private void SetSelectedFont(Font font)
		{
			foreach (zDataRow dr in this.DataArray)
			{
				if (dr.Selected)
				{
					dr.DataFont=font;
				}
			}
		}
		/// <summary>
		/// Returns null when nothing is selected.
		/// </summary>
		private Font GetSelectedFont()
		{
			Font font=null;
			foreach (zDataRow dr in this.DataArray)
			{
				if (dr.Selected)
				{
					font=dr.DataFont;
					break;
				}
			}
			return font;
		}
		
		/// <summary>
		/// Returns the index of the first item of the shown print area under (x,y), or -1. Items
		/// earlier in the list win when shapes overlap, even though later items are drawn on top.
		/// </summary>
		private int enterObject(float x,float y)
		{
			int c=-1;
			for (int i=0; i<FDataArray.Count; i++)
			{
				zDataRow dr=(zDataRow)FDataArray[i];
				if (dr.Draw_area != this.FDraw_area) continue;
				
				// Images are hit-tested by their rectangle, just like text items.
				if (dr.DataType==zDataRow.zPrintDataType.Data ||
				    dr.DataType==zDataRow.zPrintDataType.Label ||
				    dr.DataType==zDataRow.zPrintDataType.Image)
				{
					PointF[] pt={
						new PointF(dr.DataRect.X,                    dr.DataRect.Y),
						new PointF(dr.DataRect.X+dr.DataRect.Width,  dr.DataRect.Y),
						new PointF(dr.DataRect.X+dr.DataRect.Width,  dr.DataRect.Y+dr.DataRect.Height),
						new PointF(dr.DataRect.X,                    dr.DataRect.Y+dr.DataRect.Height)};
					if (ClassUtils.IsInclude(pt,new PointF(x,y)))
					{
						c=i;
						break;
					}
				}
				else if (dr.DataType==zDataRow.zPrintDataType.Line)
				{
					// For lines the test area is the quadrilateral made by shifting both endpoints
					// 3 pixels down-right and 3 up-left; for a line from (0,0) to (100,0) the
					// corners are (3,3), (103,3), (97,-3) and (-3,-3), a band from y -3 to 3.
					float margin=3f;
					PointF[] pt={
						new PointF(dr.DataPoint1.X+margin,       dr.DataPoint1.Y+margin),
						new PointF(dr.DataPoint2.X+margin,       dr.DataPoint2.Y+margin),
						new PointF(dr.DataPoint2.X-margin,       dr.DataPoint2.Y-margin),
						new PointF(dr.DataPoint1.X-margin,       dr.DataPoint1.Y-margin)};
					if (ClassUtils.IsInclude(pt,new PointF(x,y)))
					{
						c=i;
						break;
					}					
				}
			}
			return c;
		}

		/// <summary>
		/// Clears the selection on items of every print area, then repaints through the parent.
		/// </summary>
		private void unmarkAllObject()
		{
			foreach (zDataRow dr in this.FDataArray)
			{
				dr.Selected=false;
			}
			this.Parent.Refresh();
		}
		
		/// <summary>
		/// Raised after markObject selects an item, carrying that item; frame selection and
		/// unselecting do not raise it.
		/// </summary>
		public event DataEventHandler MarkObject;
		protected virtual void OnMarkObject(DataEventArgs e)
		{
			if (MarkObject!=null)
			{
				MarkObject(this, e);
			}
		}
		
		/// <summary>
		/// Plain payload class, not derived from EventArgs; handlers read the chosen item from
		/// dataRow.
		/// </summary>
		public class DataEventArgs
		{
			public zDataRow dataRow;
		}
		
		public delegate void DataEventHandler(object sender, DataEventArgs e);
		
		/// <summary>
		/// The flag is set before the repaint so the item is drawn with its selection frame, and
		/// listeners are told only after that.
		/// </summary>
		private void markObject(int index)
		{
			zDataRow dr=(zDataRow)FDataArray[index];
			dr.Selected=true;
			this.Parent.Refresh();
			DataEventArgs eargs=new DataEventArgs();
			eargs.dataRow=dr;
			this.OnMarkObject(eargs);
		}
		
		/// <summary>
		/// True when (x,y) lies in the square reaching anchorSize to each side of (x0,y0); with
		/// anchorSize 3 and a handle at (100,50) that is 97 to 103 across and 47 to 53 down.
		/// </summary>
		private bool inIt(float x,float y,float x0,float y0)
		{
			PointF[] point={
				new PointF(x0-anchorSize,  y0-anchorSize),
				new PointF(x0+anchorSize,  y0-anchorSize),
				new PointF(x0+anchorSize,  y0+anchorSize),
				new PointF(x0-anchorSize,  y0+anchorSize)
			};
			if (ClassUtils.IsInclude(point,new PointF(x,y)))
			{
				return true;
			}
			return false;
		}

		float anchorSize=3f;
		/// <summary>
		/// Handles exist only when exactly one item in the whole list is selected. Data and Label
		/// items have one handle at the bottom-right corner and lines one at each end, while images
		/// have none and always give -1.
		/// </summary>
		private int onTheAnchor(float x,float y)
		{
			int count=0;
			int index=-1;
			for (int i=0; i<this.DataArray.Count; i++)
			{
				zDataRow dr1=(zDataRow)this.DataArray[i];
				if (dr1.Selected)
				{
					index=i;
					count++;
				}
			}
			if (count!=1)
			{
				return -1;
			}
			zDataRow dr=(zDataRow)this.DataArray[index];

  			float x0=0f, y0=0f;
			if (dr.DataType==zDataRow.zPrintDataType.Data ||dr.DataType==zDataRow.zPrintDataType.Label)
			{
				x0=dr.DataRect.X+dr.DataRect.Width;
				y0=dr.DataRect.Y+dr.DataRect.Height;
				if (inIt(x,y,x0,y0))
				{
					return index;
				}
				return -1;
			}
			else if (dr.DataType==zDataRow.zPrintDataType.Line)
			{
				x0=dr.DataPoint1.X;
				y0=dr.DataPoint1.Y;
				if (inIt(x,y,x0,y0))
				{
					return index;
				}
				x0=dr.DataPoint2.X;
				y0=dr.DataPoint2.Y;
				if (inIt(x,y,x0,y0))
				{
					return index;
				}
				return -1;
			}
			return -1;
		}

		/// <summary>
		/// Returns the endpoint farther from (x,y), the end that stays fixed while the other is
		/// dragged; with P1 (0,0), P2 (10,0) and a press at (9,1), dist1 is 82 and dist2 is 2, so
		/// P1 comes back, as it also does on a tie.
		/// </summary>
		private PointF AnotherSide(int index,int x,int y)
		{
			zDataRow dr=(zDataRow)this.DataArray[index];
			int dist1=
				((int)dr.DataPoint1.X - x)*((int)dr.DataPoint1.X - x)+			
				((int)dr.DataPoint1.Y - y)*((int)dr.DataPoint1.Y - y);
			int dist2=
				((int)dr.DataPoint2.X - x)*((int)dr.DataPoint2.X - x)+			
				((int)dr.DataPoint2.Y - y)*((int)dr.DataPoint2.Y - y);
			if (dist1<dist2)
			{
				return dr.DataPoint2;
			}
			else
			{
				return dr.DataPoint1;
			}
		}

		/// <summary>
		/// Gives 0 for an empty list, so the first item gets number 1; for numbers 1, 4 and 2 the
		/// next is 5. Items of every print area count.
		/// </summary>
		private int MaxDataRowNo()
		{
			int mx=0;
			foreach(zDataRow dr in FDataArray)
			{
				mx=Math.Max(dr.DataRowNo,mx);
			}
			return mx;
		}

		/// <summary>
		/// True only when the first hit under (x,y) in the shown area is a Data item; an earlier
		/// label or line over the same spot hides it.
		/// </summary>
		private bool onDataArea(float x,float y)
		{
			int i=enterObject(x,y);
			if (i<0) return false;
			zDataRow dr=(zDataRow)FDataArray[i];
			if (dr.DataType==zDataRow.zPrintDataType.Data) return true;
			return false;
		}

		/// <summary>
		/// List position of the item being moved or resized, set in MouseDown and read in MouseMove
		/// and MouseUp.
		/// </summary>
		private int MovingIndex=-1;
		/// <summary>
		/// Start of the drag: the press point for a move or frame selection, the top-left corner
		/// for a text resize, or the fixed end of a line.
		/// </summary>
		Point ptOriginal=new Point();
		/// <summary>
		/// Bottom-right corner of a text item when a resize starts; MouseUp grows the size by the
		/// release point's distance from it.
		/// </summary>
		Point ptOriginal2=new Point();
		/// <summary>
		/// Last mouse position, where the previous XOR shape was drawn; an X of -1 means nothing is
		/// drawn yet, so nothing is erased.
		/// </summary>
		Point ptLast=new Point();
		/// <summary>
		/// Offset from the cursor to the moved item's top-left corner, so the item keeps its place
		/// relative to the cursor.
		/// </summary>
		Point Dist=new Point();
		private void zPictureBox_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Cleared on every press, so the mode of the last drag never carries over.
			FObjectMode="";
			if (e.Button==MouseButtons.Left)
			{
				if (this.FMouseMode==zMouseMode.Arrow)
				{
					FMouseLeftDown=true;

					// Handles are checked before the item body, so a press on a handle resizes
					// even though it also lies inside the item.
					int index=onTheAnchor(e.X,e.Y);
					if (index>-1)
					{
						if ((this.DataArray[index] as zDataRow).DataType==zDataRow.zPrintDataType.Data ||
						    ((zDataRow)this.DataArray[index]).DataType==zDataRow.zPrintDataType.Label)
						{
							// For text items the top-left corner becomes the fixed corner of the
							// rubber band and the bottom-right corner is kept for MouseUp.
							ptOriginal.X=(int)((zDataRow)this.DataArray[index]).DataRect.X;
							ptOriginal.Y=(int)((zDataRow)this.DataArray[index]).DataRect.Y;
							ptOriginal2.X=(int)(((zDataRow)this.DataArray[index]).DataRect.X+((zDataRow)this.DataArray[index]).DataRect.Width);
							ptOriginal2.Y=(int)(((zDataRow)this.DataArray[index]).DataRect.Y+((zDataRow)this.DataArray[index]).DataRect.Height);
						}
						else if ((this.DataArray[index] as zDataRow).DataType==zDataRow.zPrintDataType.Line)
						{
							// For a line the end farther from the press stays fixed and the other
							// follows the cursor.
							PointF pt=AnotherSide(index,e.X,e.Y);
							ptOriginal.X=(int)pt.X;
							ptOriginal.Y=(int)pt.Y;
						}
						FObjectMode="resize";
						MovingIndex=index;
					}
					else 
					{
						int j=enterObject(e.X,e.Y);
						if (j>-1)
						{
							// A press on an already selected item starts a move of that one item,
							// even when others are selected too.
							if ((this.DataArray[j] as zDataRow).Selected)
							{
								FObjectMode="move";
								ptOriginal.X=e.X;
								ptOriginal.Y=e.Y;
								Dist.X=(int)(this.DataArray[j] as zDataRow).DataRect.X-e.X;
								Dist.Y=(int)(this.DataArray[j] as zDataRow).DataRect.Y-e.Y;
							}
							else
							{
								// Only Ctrl on its own keeps the existing selection; no modifier,
								// or Ctrl with Shift or Alt, replaces it.
								if (Control.ModifierKeys!=Keys.Control)
								{
									this.unmarkAllObject();
								}
								this.markObject(j);
								// A drag from here draws the selection frame from the press point.
								ptOriginal.X=e.X;
								ptOriginal.Y=e.Y;
							}
							MovingIndex=j;
						}
						else
						{
							// A press on empty space drops the whole selection and starts a frame
							// selection from the press point.
							this.unmarkAllObject();
							ptOriginal.X=e.X;
							ptOriginal.Y=e.Y;
						}
					}
					// Resets the XOR bookkeeping so the first MouseMove draws without erasing.
					ptLast.X=-1;
					ptLast.Y=-1;
				}
				else if (this.FMouseMode==zMouseMode.Data)
				{
					// Data mode adds a field at the press point once the dialog returns OK;
					// FMouseLeftDown stays false, so the release does nothing more.
					using (FormSelectKoumoku frm1 = new FormSelectKoumoku())
					{
						if (frm1.ShowDialog()==DialogResult.OK)
						{
							zDataRow dr = new zDataRow();
							dr.DataType=zDataRow.zPrintDataType.Data;
							dr.DataString=frm1.TableNameJ + "." + frm1.FieldNameJ;
							int[] d=FenroZa.com.Zebra5.Utils.ClassKojinData.GetTableFieldNoJ(dr.DataString);
							dr.Table_no=d[0];
							dr.Field_no=d[1];
							dr.DataFont=FCurrFont;
							dr.DataColor=FCurrColor;
							// Sized to the text measured in the current font, so at creation the
							// box fits its text.
							dr.DataRowNo=MaxDataRowNo()+1;
							dr.DataRect=new RectangleF(e.X,e.Y,
							                           gg.MeasureString(dr.DataString,this.FCurrFont).Width,
							                           gg.MeasureString(dr.DataString,this.FCurrFont).Height);
							dr.Format=frm1.DateFormat;
							dr.Draw_area = this.FDraw_area;
							dr.Rireki=frm1.Rireki;
							dr.Resizable=frm1.Resizable;
							this.FDataArray.Add(dr);
							this.FDataArrayChanged=true;
						}
					}
					this.Parent.Refresh();
				} 
				else if (this.FMouseMode==zMouseMode.Label)
				{
					using (FormEditLabel frm1 = new FormEditLabel())
					{
						if (frm1.ShowDialog()==DialogResult.OK)
						{
							zDataRow dr = new zDataRow();
							dr.DataType=zDataRow.zPrintDataType.Label;
							dr.DataString=frm1.Label;
							dr.Table_no=0;
							dr.Field_no=0;
							dr.DataFont=FCurrFont;
							dr.DataColor=FCurrColor;
							dr.DataRowNo=MaxDataRowNo()+1;
							dr.DataRect=new RectangleF(e.X,e.Y,
							                           gg.MeasureString(dr.DataString,this.FCurrFont).Width,
							                           gg.MeasureString(dr.DataString,this.FCurrFont).Height);
							dr.Format="";
							dr.Rireki="";
							dr.Draw_area = this.FDraw_area;
							this.FDataArray.Add(dr);
							this.FDataArrayChanged=true;
						}
					}
					this.Parent.Refresh();
				}
				else if (this.FMouseMode==zMouseMode.Line)
				{
					// Line mode drops any selection and keeps the start point; MouseMove shows a
					// preview and MouseUp creates the line.
					FMouseLeftDown=true;
					
					this.unmarkAllObject();
					ptOriginal.X=e.X;
					ptOriginal.Y=e.Y;
					
					ptLast.X=-1;
					ptLast.Y=-1;
					
				}
				else if (this.FMouseMode==zMouseMode.Image)
				{
					using (FormSelectImage frm1 = new FormSelectImage())
					{
						if (frm1.ShowDialog()==DialogResult.OK)
						{
							zDataRow dr = new zDataRow();
							dr.DataType=zDataRow.zPrintDataType.Image;
							dr.DataString=frm1.GetSelection.Name_j;
							dr.Table_no=frm1.GetSelection.Table_no;
							dr.Field_no=frm1.GetSelection.Field_no;
							dr.DataFont=FCurrFont;
							dr.DataColor=FCurrColor;
							dr.DataRowNo=MaxDataRowNo()+1;
							// Images take their box size from the chosen entry rather than from
							// measured text.
							dr.DataRect=new RectangleF(e.X,e.Y,
							                           frm1.GetSelection.ImageSize.Width,
							                           frm1.GetSelection.ImageSize.Height);
							dr.Format="";
							dr.Rireki="";
							dr.Draw_area = this.FDraw_area;
							this.FDataArray.Add(dr);
							this.FDataArrayChanged=true;
						}
					}
				}
			}
			else if (e.Button== MouseButtons.Right)
			{
				// The context menu opens only over a Data item of the shown area.
				if (this.onDataArea(e.X,e.Y))
				{
					// ここでポップアップを開く
					contextMenu1.Show(this,new Point(e.X,e.Y));
				}
			}
		}

		/// <summary>
		/// Shapes here are drawn with XOR (reversible) calls in screen coordinates, and drawing the
		/// same shape twice restores the screen, so each step erases the shape at ptLast and then
		/// draws one at the cursor.
		/// </summary>
		private void zPictureBox_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			Point ptCurrent=new Point(e.X,e.Y);
			if (this.FMouseMode==zMouseMode.Arrow)
			{
				if (this.FMouseLeftDown)
				{
					if (this.FObjectMode=="move")
					{
						zDataRow dr=(zDataRow)this.FDataArray[MovingIndex];
						Rectangle rct=new Rectangle();
						// The frame keeps the item's size and sits at the cursor plus Dist, the
						// spot MouseUp will move the item to.
						rct.X=ptLast.X+Dist.X;
						rct.Y=ptLast.Y+Dist.Y;
						rct.Width=(int)dr.DataRect.Width;
						rct.Height=(int)dr.DataRect.Height;
						if (ptLast.X!=-1)
						{
							ControlPaint.DrawReversibleFrame(RectangleToScreen(rct),Color.White,FrameStyle.Dashed);
						}
						rct.X=ptCurrent.X+Dist.X;
						rct.Y=ptCurrent.Y+Dist.Y;
						ControlPaint.DrawReversibleFrame(RectangleToScreen(rct),Color.White,FrameStyle.Dashed);
					}
					else if (this.FObjectMode=="resize")
					{
						zDataRow dr=(zDataRow)this.FDataArray[MovingIndex];
						if (dr.DataType == zDataRow.zPrintDataType.Data || dr.DataType == zDataRow.zPrintDataType.Label)
						{
							if (ptLast.X!=-1)
							{
								this.MyDrawReversibleRectangle(ptOriginal,ptLast);
							}
							this.MyDrawReversibleRectangle(ptOriginal,ptCurrent);
						}
						else if (dr.DataType==zDataRow.zPrintDataType.Line)
						{
							DrawReversLine(ptCurrent);
						}
					}
					else 
					{
						// No object mode: a selection frame from the press point to the cursor.
						if (ptLast.X!=-1)
						{
							this.MyDrawReversibleRectangle(ptOriginal,ptLast);
						}
						this.MyDrawReversibleRectangle(ptOriginal,ptCurrent);
				  }
				}
			}
			else if (this.FMouseMode==zMouseMode.Line)
			{
				if (this.FMouseLeftDown)
				{
					DrawReversLine(ptCurrent);
				}
			}
			// Updated on every move, even with no button down; MouseDown resets it to -1 before a
			// drag so that hover positions are never erased.
			ptLast=ptCurrent;
		}

		/// <summary>
		/// Commits what the drag showed, then resets the shared drag state; FObjectMode itself is
		/// cleared only by the next MouseDown.
		/// </summary>
		private void zPictureBox_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (this.FObjectMode=="move")
			{
				// An item at (40,30) pressed at (50,35) gives Dist (-10,-5); a release at (120,80)
				// puts its top-left corner at (110,75) with the size unchanged.
				zDataRow dr=(zDataRow)this.FDataArray[MovingIndex];
				(FDataArray[MovingIndex] as zDataRow).DataRect=new RectangleF(
					e.X + Dist.X, 
					e.Y + Dist.Y, 
					dr.DataRect.Width, 
					dr.DataRect.Height);
				this.FDataArrayChanged=true;
				this.Parent.Refresh();
			}
			else if (this.FObjectMode=="resize")
			{
				// Text items keep their top-left corner while the bottom-right moves to the
				// release point: rect (10,10,50,20) has ptOriginal2 (60,30), and a release at
				// (80,45) gives width 70 and height 35. A line gets its fixed end as DataPoint1
				// and the release point as DataPoint2.
				zDataRow dr=(zDataRow)this.FDataArray[MovingIndex];
				if (dr.DataType == zDataRow.zPrintDataType.Data || dr.DataType == zDataRow.zPrintDataType.Label)
				{
					(FDataArray[MovingIndex] as zDataRow).DataRect=new RectangleF(
						dr.DataRect.X,
						dr.DataRect.Y,
						dr.DataRect.Width+e.X-ptOriginal2.X,
						dr.DataRect.Height+e.Y-ptOriginal2.Y);
				}
				else if (dr.DataType==zDataRow.zPrintDataType.Line)
				{
					(FDataArray[MovingIndex] as zDataRow).DataPoint1=ptOriginal;
					(FDataArray[MovingIndex] as zDataRow).DataPoint2=new PointF(e.X,e.Y);
				}
				this.FDataArrayChanged=true;
				this.Parent.Refresh();
			}
			else
			{
				if (this.FMouseLeftDown)
				{
					if (this.FMouseMode==zMouseMode.Line)
					{
						// The last preview is erased at ptLast and a line to the release point is
						// drawn with the same XOR call.
						if (ptLast.X!=-1)
						{
							ControlPaint.DrawReversibleLine(this.PointToScreen(ptOriginal),this.PointToScreen(ptLast),Color.White);
						}
						Point ptCurr=new Point(e.X,e.Y);
						ControlPaint.DrawReversibleLine(this.PointToScreen(ptOriginal),this.PointToScreen(ptCurr),Color.White);
						
						zDataRow dr=new zDataRow();
						dr.DataType=zDataRow.zPrintDataType.Line;
						dr.DataColor=FCurrColor;
						dr.DataRowNo=MaxDataRowNo()+1;
						dr.Draw_area = this.FDraw_area;
						// LineType holds a DashStyle member name, which DrawAll turns back into
						// the enum with Enum.Parse.
						dr.LineType="Solid";
						dr.LineWidth=1;
						dr.DataPoint1=ptOriginal;
						dr.DataPoint2=ptCurr;
						dr.DataFont=null;
						this.FDataArray.Add(dr);
						this.FDataArrayChanged=true;
					}
					else
					{
						if (ptLast.X!=-1)
						{
							this.MyDrawReversibleRectangle(ptOriginal,ptLast);
						}
						// The frame used is the one last drawn, ending at ptLast, not at the
						// release point.
						SelectInsideObject(ptOriginal,ptLast);
					}
				}
			}
				// Back to -1 so the next drag starts with no XOR shape to erase.
				FMouseLeftDown=false;
				ptLast.X=-1;
				ptLast.Y=-1;
				ptOriginal.X=-1;
				ptOriginal.Y=-1;
			}
			
			/// <summary>
			/// The frame check needs both opposite corners inside the dragged area, so partly
			/// covered items stay unselected; items of other print areas are not shown and stay
			/// unselected too. Selection is added to, and nothing is cleared here.
			/// </summary>
			void SelectInsideObject(Point pt0,Point pt1)
			{
				// ptLast is -1 when the mouse did not move between press and release, so a plain
				// click adds nothing; the four corners come from the two opposite points whatever
				// the drag direction.
				if (ptLast.X==-1) return;
				PointF[] pt={
					new PointF(pt0.X,pt0.Y),
					new PointF(pt1.X,pt0.Y),
					new PointF(pt1.X,pt1.Y),
					new PointF(pt0.X,pt1.Y)};
				foreach (zDataRow dr in this.FDataArray)
				{
					if (dr.Draw_area != this.FDraw_area) continue;
					if (dr.DataType==zDataRow.zPrintDataType.Line)
					{
						if (ClassUtils.IsInclude(pt,new PointF(dr.DataPoint1.X,dr.DataPoint1.Y)))
						{
							if (ClassUtils.IsInclude(pt,new PointF(dr.DataPoint2.X,dr.DataPoint2.Y)))
							{
								dr.Selected=true;
							}
						}
					}
					else
					{
						// Images and text items alike are tested by their top-left and
						// bottom-right corners.
						if (ClassUtils.IsInclude(pt,new PointF(dr.DataRect.X,dr.DataRect.Y)))
						{
							if (ClassUtils.IsInclude(pt,new PointF(dr.DataRect.X+dr.DataRect.Width,dr.DataRect.Y+dr.DataRect.Height)))
							{
								dr.Selected=true;
							}
						}
					}
				}
				this.Parent.Refresh();
			}

			/// <summary>
			/// Same erase-then-draw XOR step as for rectangles, always from ptOriginal.
			/// </summary>
			void DrawReversLine(Point ptCurrent)
			{
				if (ptLast.X!=-1)
				{
					ControlPaint.DrawReversibleLine(this.PointToScreen(ptOriginal),this.PointToScreen(ptLast),Color.White);
				}
				ControlPaint.DrawReversibleLine(this.PointToScreen(ptOriginal),this.PointToScreen(ptCurrent),Color.White);
			}
			/// <summary>
			/// Converts to screen coordinates and orders the corners, since the drag can run in any
			/// direction: p1 (50,40) and p2 (20,60) give X 20, width 30, Y 40 and height 20.
			/// </summary>
			private void MyDrawReversibleRectangle(Point p1,Point p2)
			{
				Rectangle rect=new Rectangle();
				p1=PointToScreen(p1);
				p2=PointToScreen(p2);
				if (p1.X<p2.X)
				{
					rect.X=p1.X;
					rect.Width=p2.X-p1.X;
				}
				else
				{
					rect.X=p2.X;
					rect.Width=p1.X-p2.X;
				}
				if (p1.Y<p2.Y)
				{
					rect.Y=p1.Y;
					rect.Height=p2.Y-p1.Y;
				}
				else
				{
					rect.Y=p2.Y;
					rect.Height=p1.Y-p2.Y;
				}
				ControlPaint.DrawReversibleFrame(rect,Color.White,FrameStyle.Dashed);
			}
			/// <summary>
			/// Clears to white over whatever the base PictureBox drew, then draws only items of the
			/// shown area in list order, so later items end up on top.
			/// </summary>
			private void DrawAll(Graphics graphics)
			{
				graphics.Clear(Color.White);
				foreach (zDataRow dr in FDataArray)
				{
					if (dr.Draw_area == this.FDraw_area)
					{
						if (dr.DataType==zDataRow.zPrintDataType.Data ||
						    dr.DataType==zDataRow.zPrintDataType.Label)
						{
							// Text is laid out inside DataRect, so that rectangle bounds where the
							// string appears.
							graphics.DrawString(dr.DataString,dr.DataFont,
							                    new SolidBrush(dr.DataColor),dr.DataRect);
							if (dr.Selected)
							{
								Rectangle rect=new Rectangle((int)dr.DataRect.X,(int)dr.DataRect.Y,(int)dr.DataRect.Width,(int)dr.DataRect.Height);
								Pen p = new Pen(Color.Black);
								p.DashStyle=System.Drawing.Drawing2D.DashStyle.Dash;
								graphics.DrawRectangle(p,rect);
								p.DashStyle=System.Drawing.Drawing2D.DashStyle.Solid;
								float xx=dr.DataRect.X+dr.DataRect.Width;
								float yy=dr.DataRect.Y+dr.DataRect.Height;
								// The solid handle square covers the same area inIt tests,
								// anchorSize on each side of the bottom-right corner.
								graphics.DrawRectangle(p,xx-anchorSize,yy-anchorSize,anchorSize*2,anchorSize*2);
							}
						}
						else if (dr.DataType==zDataRow.zPrintDataType.Image)
						{
							// An image is shown as its name in a dash-dot box, two pixels wide
							// when selected, with no handle.
							graphics.DrawString(dr.DataString,dr.DataFont,
							                    new SolidBrush(dr.DataColor),dr.DataRect);
							Rectangle rect=new Rectangle((int)dr.DataRect.X,(int)dr.DataRect.Y,(int)dr.DataRect.Width,(int)dr.DataRect.Height);
							Pen p = new Pen(Color.Black);
							p.DashStyle=System.Drawing.Drawing2D.DashStyle.DashDot;
							if (dr.Selected)
							{
								p.Width = 2.0f;
							}
							graphics.DrawRectangle(p,rect);
						}
						else if (dr.DataType==zDataRow.zPrintDataType.Line)
						{
							Pen p = new Pen(dr.DataColor);
							p.Width=dr.LineWidth;
							// Enum.Parse throws when LineType is not a DashStyle member name.
							p.DashStyle=(System.Drawing.Drawing2D.DashStyle)Enum.Parse(typeof(System.Drawing.Drawing2D.DashStyle), dr.LineType);
							graphics.DrawLine(p,dr.DataPoint1,dr.DataPoint2);
							if (dr.Selected)
							{
								p.DashStyle=System.Drawing.Drawing2D.DashStyle.Solid;
								float xx=dr.DataPoint1.X;
								float yy=dr.DataPoint1.Y;
								// Handles at both ends use the line's colour and width and match
								// the two points onTheAnchor tests.
								graphics.DrawRectangle(p,xx-anchorSize,yy-anchorSize,anchorSize*2,anchorSize*2);
								xx=dr.DataPoint2.X;
								yy=dr.DataPoint2.Y;
								graphics.DrawRectangle(p,xx-anchorSize,yy-anchorSize,anchorSize*2,anchorSize*2);
							}
						}
					}
				}
			}
			
			private void zPictureBox_Paint(object sender, PaintEventArgs e)
			{
				this.DrawAll(e.Graphics);
			}
			private void contextMenu1_Popup(object sender, EventArgs e)
			{
			}
			
			/// <summary>
			/// Aligns the selected items to the leftmost edge among them: boxes take that X, and
			/// lines move as a whole until their left end reaches it. With a label at X 40 and a
			/// line from X 25 to 90, the label moves to 25 and the line stays; with nothing
			/// selected the second pass changes nothing.
			/// </summary>
			public void LineLeft()
			{
				float left=float.MaxValue;
				foreach (zDataRow dr in this.DataArray)
				{
				    if (dr.Selected)
				    {
						if (dr.DataType==zDataRow.zPrintDataType.Line)
						{
							left = Math.Min(dr.DataPoint1.X,left);
							left = Math.Min(dr.DataPoint2.X,left);
						}
						else
						{
							left = Math.Min(dr.DataRect.X,left);
						}
				    }
				}
				foreach (zDataRow dr in this.DataArray)
				{
				    if (dr.Selected)
				    {
						float d;
						if (dr.DataType==zDataRow.zPrintDataType.Line)
						{
							d = Math.Min(dr.DataPoint1.X,dr.DataPoint2.X)-left;
							dr.DataPoint1=new PointF(dr.DataPoint1.X-d,dr.DataPoint1.Y);
							dr.DataPoint2=new PointF(dr.DataPoint2.X-d,dr.DataPoint2.Y);
						}
						else
						{
							dr.DataRect=new RectangleF(left,dr.DataRect.Y,dr.DataRect.Width,dr.DataRect.Height);
						}
				    }
				}
				this.Parent.Refresh();
			}
			
			/// <summary>
			/// Mirror of LineLeft on the right edge: boxes are placed so X plus Width equals the
			/// largest right edge, and lines shift until their right end lands there; with right
			/// edges at 120 and 140, a box 30 wide ending at 120 moves to X 110.
			/// </summary>
			public void LineRight()
			{
				float right=float.MinValue;
				foreach (zDataRow dr in this.DataArray)
				{
				    if (dr.Selected)
				    {
						if (dr.DataType==zDataRow.zPrintDataType.Line)
						{
							right = Math.Max(dr.DataPoint1.X,right);
							right = Math.Max(dr.DataPoint2.X,right);
						}
						else
						{
							right = Math.Max(dr.DataRect.X + dr.DataRect.Width,right);
						}
				    }
				}
				foreach (zDataRow dr in this.DataArray)
				{
				    if (dr.Selected)
				    {
						float d;
						if (dr.DataType==zDataRow.zPrintDataType.Line)
						{
							d = right-Math.Max(dr.DataPoint1.X,dr.DataPoint2.X);
							dr.DataPoint1=new PointF(dr.DataPoint1.X+d,dr.DataPoint1.Y);
							dr.DataPoint2=new PointF(dr.DataPoint2.X+d,dr.DataPoint2.Y);
						}
						else
						{
							dr.DataRect=new RectangleF(right-dr.DataRect.Width,dr.DataRect.Y,dr.DataRect.Width,dr.DataRect.Height);
						}
				    }
				}
				this.Parent.Refresh();
			}
			
			/// <summary>
			/// LineLeft's rule applied to Y: boxes take the smallest top, and lines shift until
			/// their upper end reaches it.
			/// </summary>
			public void LineTop()
			{
				float top=float.MaxValue;
				foreach (zDataRow dr in this.DataArray)
				{
				    if (dr.Selected)
				    {
						if (dr.DataType==zDataRow.zPrintDataType.Line)
						{
							top = Math.Min(dr.DataPoint1.Y,top);
							top = Math.Min(dr.DataPoint2.Y,top);
						}
						else
						{
							top = Math.Min(dr.DataRect.Y,top);
						}
				    }
				}
				foreach (zDataRow dr in this.DataArray)
				{
				    if (dr.Selected)
				    {
						float d;
						if (dr.DataType==zDataRow.zPrintDataType.Line)
						{
							d = Math.Min(dr.DataPoint1.Y,dr.DataPoint2.Y)-top;
							dr.DataPoint1=new PointF(dr.DataPoint1.X,dr.DataPoint1.Y-d);
							dr.DataPoint2=new PointF(dr.DataPoint2.X,dr.DataPoint2.Y-d);
						}
						else
						{
							dr.DataRect=new RectangleF(dr.DataRect.X,top,dr.DataRect.Width,dr.DataRect.Height);
						}
				    }
				}
				this.Parent.Refresh();
			}
			
			/// <summary>
			/// LineRight's rule applied to Y: boxes get Y equal to the largest bottom minus their
			/// Height, and lines shift until their lower end reaches that bottom.
			/// </summary>
			public void LineBottom()
			{
				float bottom=float.MinValue;
				foreach (zDataRow dr in this.DataArray)
				{
				    if (dr.Selected)
				    {
						if (dr.DataType==zDataRow.zPrintDataType.Line)
						{
							bottom = Math.Max(dr.DataPoint1.Y,bottom);
							bottom = Math.Max(dr.DataPoint2.Y,bottom);
						}
						else
						{
							bottom = Math.Max(dr.DataRect.Y + dr.DataRect.Height,bottom);
						}
				    }
				}
				foreach (zDataRow dr in this.DataArray)
				{
				    if (dr.Selected)
				    {
						float d;
						if (dr.DataType==zDataRow.zPrintDataType.Line)
						{
							d = bottom-Math.Max(dr.DataPoint1.Y,dr.DataPoint2.Y);
							dr.DataPoint1=new PointF(dr.DataPoint1.X,dr.DataPoint1.Y+d);
							dr.DataPoint2=new PointF(dr.DataPoint2.X,dr.DataPoint2.Y+d);
						}
						else
						{
							dr.DataRect=new RectangleF(dr.DataRect.X,bottom-dr.DataRect.Height,dr.DataRect.Width,dr.DataRect.Height);
						}
				    }
				}
				this.Parent.Refresh();
			}

			/// <summary>
			/// Only the first selected item in list order changes: boxes take DataRect and ignore
			/// the points, while lines take P1 and P2 and ignore the rectangle.
			/// </summary>
			public void ChangeSelectedLocation(RectangleF DataRect,PointF P1,PointF P2)
			{
				foreach (zDataRow dr in this.DataArray)
				{
				    if (dr.Selected)
				    {
						if (dr.DataType==zDataRow.zPrintDataType.Data ||
						    dr.DataType==zDataRow.zPrintDataType.Label ||
						    dr.DataType==zDataRow.zPrintDataType.Image)
						{
							dr.DataRect = DataRect;
						}
						else if (dr.DataType==zDataRow.zPrintDataType.Line)
						{
							dr.DataPoint1=P1;
							dr.DataPoint2=P2;
						}
						break; // 複数の位置変更は、とりあえずナシ
				    }
				}
			}
			
		}
	}
