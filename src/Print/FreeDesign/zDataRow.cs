/*
 * Holds one element of a print layout, which can be a data item, a label, a line or an image. It
 * keeps its values as read-write properties over private fields that have defaults. The screens
 * share these objects by reference: FormSort rewrites OrderBy on them, and FormFreePrint reads
 * Table_no, Field_no, Rireki and OrderBy to sort people.
 */
using System;
using System.Collections;
using System.Drawing;

namespace FenroZa.com.Zebra5.Print.FreeDesign
{
	/// <summary>
	/// 帳票の１項目（データ・ラベル・線・イメージ）です。
	/// </summary>
	public class zDataRow
	{
		/// <summary>
		/// 項目の種類
		/// </summary>
		public enum zPrintDataType
		{
			Data, Label, Line, Image
		}

		/// <summary>
		/// OrderBy（ソートの順位）の小さい順に並べる（ソートの指定と帳票印刷で使う）
		/// </summary>
		internal class OrderByComparer : IComparer
		{
			/// <summary>
			/// Sorts ascending by OrderBy, so ranks 3, 1, 2 come out as 1, 2, 3. Each argument must
			/// be a zDataRow or the cast throws.
			/// </summary>
			public int Compare(object x, object y)
			{
				return ((zDataRow)x).OrderBy.CompareTo(((zDataRow)y).OrderBy);
			}
		}

		private int FDataRowNo = 0;
		/// <summary>
		/// New rows default to data items; other kinds need DataType set.
		/// </summary>
		private zPrintDataType FDataType = zPrintDataType.Data;
		/// <summary>
		/// Table_no together with Field_no names the database item a data row prints, as in
		/// FormSelectImage.ImageField.
		/// </summary>
		private int FTable_no = 0;
		private int FField_no = 0;
		private string FFormat = "";
		private string FDataString = "";
		private RectangleF FDataRect = new RectangleF();
		/// <summary>
		/// Null until a font is assigned.
		/// </summary>
		private Font FDataFont = null;
		private Color FDataColor = Color.Black;
		private int FLineWidth = 1;
		private string FLineType = "Solid";
		private PointF FDataPoint1 = new PointF();
		private PointF FDataPoint2 = new PointF();
		private bool FSelected = false;
		private string FRireki = "";
		private string FDraw_area = "";
		/// <summary>
		/// 0 means the row is not a sort key; 1 and up give its rank, lowest first.
		/// </summary>
		private int FOrderBy = 0;
		private bool FResizable = false;

		public int DataRowNo { get { return FDataRowNo; } set { FDataRowNo = value; } }
		public zPrintDataType DataType { get { return FDataType; } set { FDataType = value; } }
		public int Table_no { get { return FTable_no; } set { FTable_no = value; } }
		public int Field_no { get { return FField_no; } set { FField_no = value; } }
		public string Format { get { return FFormat; } set { FFormat = value; } }
		/// <summary>
		/// Also the text FormSort shows for each row through DisplayMember.
		/// </summary>
		public string DataString { get { return FDataString; } set { FDataString = value; } }
		public RectangleF DataRect { get { return FDataRect; } set { FDataRect = value; } }
		public Font DataFont { get { return FDataFont; } set { FDataFont = value; } }
		public Color DataColor { get { return FDataColor; } set { FDataColor = value; } }
		public int LineWidth { get { return FLineWidth; } set { FLineWidth = value; } }
		public string LineType { get { return FLineType; } set { FLineType = value; } }
		public PointF DataPoint1 { get { return FDataPoint1; } set { FDataPoint1 = value; } }
		public PointF DataPoint2 { get { return FDataPoint2; } set { FDataPoint2 = value; } }
		public bool Selected { get { return FSelected; } set { FSelected = value; } }
		public string Rireki { get { return FRireki; } set { FRireki = value; } }
		public string Draw_area { get { return FDraw_area; } set { FDraw_area = value; } }
		public int OrderBy { get { return FOrderBy; } set { FOrderBy = value; } }
		public bool Resizable { get { return FResizable; } set { FResizable = value; } }
	}
}
