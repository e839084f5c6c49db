namespace FenroZa.com.Zebra5.UserControls
{
	/// <summary>
	/// ID(番号）と名称のセットです。
	/// </summary>
	public class NoName
	{
		/// <summary>
		/// 番号のプロパティーです。
		/// </summary>
		public int No
		{
			get { return this.FNo; }
			set { this.FNo = value; }
		}
		/// <summary>
		/// -1 marks an item with no number, such as the "none" entry; Name starts empty rather than
		/// null.
		/// </summary>
		int FNo = -1;

		/// <summary>
		/// 名前のプロパティーです。
		/// </summary>
		public string Name
		{
			get { return this.FName; }
			set { this.FName = value; }
		}
		string FName = "";
	}
}
