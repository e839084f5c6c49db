/*
 * Wraps one docked TextBox so that a typed value (date, decimal, int or string) can be shown as
 * text and read back from it. The Value setter stores the object in FValue, and SetValue formats
 * it and sets FType from the value's runtime type. The Value getter runs GetValue, which parses
 * the current text using FType. So whatever was last assigned, through DBType or Value, decides
 * how the text is read. Koyomi "wa" switches dates to an era-letter form in both directions.
 * Setting Koyomi does not reformat text already shown; it takes effect on the next Value set or
 * read.
 */
using System;
using System.Globalization;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.Text.RegularExpressions;

namespace FenroZa.com.Zebra5.UserControls
{
	/// <summary>
	/// zTextBox の概要の説明です。
	/// </summary>
	public class zTextBox : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.TextBox textBox1;
		/// <summary>
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Decides how GetValue parses the text. While it is still null, GetValue returns the raw
		/// text and GetDBType reports String.
		/// </summary>
		private System.Type FType = null;
		private object FValue = null;
		/// <summary>
		/// Only the exact value "wa" changes behaviour. Any other value, including the empty
		/// default, gives Western dates.
		/// </summary>
		private string FKoyomi = "";
		public zTextBox()
		{
			// この呼び出しはデザイナ用です。
			InitializeComponent();
		}

		/// <summary>
		/// 使用されているリソースに後処理を実行します。
		/// </summary>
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

		#region コンポーネント デザイナで生成されたコード
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this.textBox1 = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// textBox1
			// 
			this.textBox1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.textBox1.Location = new System.Drawing.Point(0, 0);
			this.textBox1.Name = "textBox1";
			this.textBox1.Size = new System.Drawing.Size(150, 19);
			this.textBox1.TabIndex = 0;
			this.textBox1.Text = "";
			// 
			// zTextBox
			// 
			this.Controls.Add(this.textBox1);
			this.Name = "zTextBox";
			this.Size = new System.Drawing.Size(150, 19);
			this.ResumeLayout(false);

		}
		#endregion

		public System.Data.DbType DBType
		{
			get
			{
				return this.GetDBType();
			}
			set
			{
				this.SetDBType(value);
			}
		}

		/// <summary>
		/// Assigning replaces FType with the runtime type of the assigned object. A value of
		/// another type, such as long, therefore switches the control to plain string handling.
		/// </summary>
		public object Value
		{
			get
			{
				return this.GetValue();
			}
			set
			{
				this.FValue = value;
				this.SetValue();
			}
		}

		public string Koyomi
		{
			set
			{
				this.FKoyomi = value;
			}
		}

		public bool ReadOnly
		{
			set
			{
				this.textBox1.ReadOnly = value;
			}
		}

		/// <summary>
		/// Reads and writes the inner box directly, without going through formatting or FType. Text
		/// written here is still parsed on the next Value read.
		/// </summary>
		public string Text
		{
			get
			{
				return this.textBox1.Text;
			}
			set
			{
				this.textBox1.Text = value;
			}
		}

		private void SetDBType(System.Data.DbType type)
		{
			if(type == System.Data.DbType.DateTime)
			{
				this.FType = typeof(System.DateTime);
			}
			else if(type == System.Data.DbType.Decimal)
			{
				this.FType = typeof(decimal);
			}
			else if(type == System.Data.DbType.Int32)
			{
				this.FType = typeof(int);
			}
			else
			{
				// Every DbType other than DateTime, Decimal and Int32 (Int64 or Boolean, for
				// example) is handled as plain string.
				this.FType = typeof(string);
			}
		}

		private System.Data.DbType GetDBType()
		{
			if(this.FType == typeof(System.DateTime))
			{
				return System.Data.DbType.DateTime;
			}
			else if(this.FType == typeof(decimal))
			{
				return System.Data.DbType.Decimal;
			}
			else if(this.FType == typeof(int))
			{
				return System.Data.DbType.Int32;
			}
			else
			{
				return System.Data.DbType.String;
			}
		}

		private object GetValue()
		{
			object value = null;
			
			// Empty or whitespace-only text yields null for every type. This lets the caller tell
			// an empty field from unparseable input.
			if(this.textBox1.Text.Trim().Length!=0)
			{
				if(this.FType == typeof(System.DateTime))
				{
					try
					{
						// In "wa" mode the text is read back in the era form SetValue writes.
						Match wa = Regex.Match(this.textBox1.Text, "^([MTSHR])([0-9]+)-([0-9]+)-([0-9]+)$");
						if(this.FKoyomi == "wa" && wa.Success)
						{
							// The letter's position in "MTSHR" plus one is the era number. For
							// "H2-04-01", H is at index 3, so the era is 4 and the date is year 2,
							// month 4, day 1. An impossible day such as "H2-02-30" throws and
							// gives DBNull.
							value = new JapaneseCalendar().ToDateTime(System.Convert.ToInt32(wa.Groups[2].Value), System.Convert.ToInt32(wa.Groups[3].Value), System.Convert.ToInt32(wa.Groups[4].Value), 0, 0, 0, 0, "MTSHR".IndexOf(wa.Groups[1].Value) + 1);
						}
						else
						{
							// Uses the current culture. Unparseable dates give DBNull, whereas a
							// bad int or decimal gives 0.
							value = System.DateTime.Parse(this.textBox1.Text);
						}
					}
					catch
					{
						value = System.DBNull.Value;
					}
				}
				else if(this.FType == typeof(decimal))
				{
					// Currency text written by SetValue reads back with its decimal point and
					// sign, "($12.34)" as -12.34.
					decimal d;
					if(System.Decimal.TryParse(this.textBox1.Text, NumberStyles.Currency, null, out d))
					{
						return d;
					}
					// Other text keeps only minus signs and digits and joins the matches;
					// "1,234円" becomes 1234.
					Regex ex = new Regex("-*[0-9]*");

					MatchCollection mc;
					string tmp_str = "";
					mc = ex.Matches(this.textBox1.Text);
					for(int i=0;i<mc.Count;i++)
					{
						tmp_str += mc[i].Value;
					}
					try
					{
						// If the text has no digits, tmp_str is empty and the conversion throws,
						// so the value becomes 0. The same happens for joins such as "1-2".
						value = System.Convert.ToDecimal(tmp_str);
					}
					catch
					{
						value = System.Convert.ToDecimal(0);
					}
				}
				else if(this.FType == typeof(int))
				{
					try
					{
						// Non-numeric text, or a number outside the int range, gives 0 instead of
						// DBNull.
						value = System.Convert.ToInt32(this.textBox1.Text);
					}
					catch
					{
						value = 0;
					}
				}
				else
				{
					value = this.textBox1.Text;
				}
			}
			return value;
		}

		private void SetValue()
		{
			if(this.FValue==null)
			{
				this.textBox1.Text = "";
			}
			else
			{
				if(this.FValue.GetType() == typeof(System.DateTime))
				{
					// In "wa" mode eras 1 to 5 get the letters M, T, S, H and R. 1990-04-01 shows
					// as "H2-04-01". A date before the first era, such as the empty-date marker,
					// shows in the Western form.
					JapaneseCalendar jp = new JapaneseCalendar();
					string c = "";
					// Dates before the calendar's first supported date would make GetEra throw, so
					// they take the Western branch.
					if(this.FKoyomi == "wa" && System.Convert.ToDateTime(this.FValue) >= jp.MinSupportedDateTime)
					{
						if(jp.GetEra(System.Convert.ToDateTime(this.FValue))==1)
						{
							c = "M";
						}
						else if(jp.GetEra(System.Convert.ToDateTime(this.FValue))==2)
						{
							c = "T";
						}
						else if(jp.GetEra(System.Convert.ToDateTime(this.FValue))==3)
						{
							c = "S";
						}
						else if(jp.GetEra(System.Convert.ToDateTime(this.FValue))==4)
						{
							c = "H";
						}
						else if(jp.GetEra(System.Convert.ToDateTime(this.FValue))==5)
						{
							c = "R";
						}
						
						this.textBox1.Text = System.Convert.ToDateTime(this.FValue).ToString("'"+c+"'"+jp.GetYear(System.Convert.ToDateTime(this.FValue))+"-MM-dd");
					}
					else
					{
						this.textBox1.Text = System.Convert.ToDateTime(this.FValue).ToString("yyyy-MM-dd");
                        // Both dates are shown as blank text, so a later read through Value
                        // returns null for them.
                        if (this.textBox1.Text == "1899-12-30" || this.textBox1.Text == "0001-01-01")
                        {
                            this.textBox1.Text = "";
                        }
					}
					this.FType = typeof(System.DateTime);
				}
				else if(this.FValue.GetType() == typeof(decimal))
				{
					// The "c" format uses the current culture, and GetValue reads it back under
					// that same culture with NumberStyles.Currency. The right alignment set here
					// is not undone by the string or date branches.
					this.textBox1.Text = System.Convert.ToDecimal(this.FValue).ToString("c");
					textBox1.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
					this.FType = typeof(decimal);
				}
				else if(this.FValue.GetType() == typeof(int))
				{
					this.textBox1.Text = System.Convert.ToInt32(this.FValue).ToString();
					textBox1.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
					this.FType = typeof(int);
				}
				else
				{
					this.textBox1.Text = this.FValue.ToString();
					this.FType = typeof(string);
				}
			}
		}
	}
}
