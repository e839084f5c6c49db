/*
 * Static helpers shared across the program. They cover the key=value Zebra5.ini file beside the
 * executable, an eight-character code from an MD5 hash, trimming of lookup input, Win32 short
 * paths, and a recursive file search. There are also forgiving conversions that return defaults
 * instead of throwing, print unit conversions, a point-in-polygon test and font fitting. No state
 * is kept between calls.
 */
using NpgsqlTypes;
using System;
using System.Collections;
using System.Windows.Forms;
using System.IO;
using System.Web.Security;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Win32;

//-------------------------------------------------------------------------------------------
//
//
//  便利関数集
//
//
//-------------------------------------------------------------------------------------------
namespace FenroZa.com.Zebra5.Utils
{
	/// <summary>
	/// ClassUtils の概要の説明です。
	/// </summary>
	public class ClassUtils
	{
		//---初期化---
		public ClassUtils() {}
		//---処理---
		[DllImport("kernel32.dll", EntryPoint = "GetShortPathName")]
		private static extern int GetShortPathName(
			string s1, StringBuilder s2, int i1);
		//----------------------------------------------------
		// ini ファイルの読み込み(key=value)
		//
		//----------------------------------------------------
		public static Hashtable GetIniFile()
		{
			Hashtable inihash = new Hashtable();

			try 
			{
				// A missing or unreadable file is reported on the console and yields an empty
				// table, so callers such as ClassLog.DeleteAuto fall back to their own defaults.
				using (StreamReader sr = new StreamReader(Application.StartupPath + @"\Zebra5.ini")) 
				{
					//文字列は"="を含まないことが必要
					//"="のない行は読み飛ばし、同じキーは後の行の値になる
					string[] sarr = null;
					string s;

					while ((s = sr.ReadLine()) != null) 
					{
						// Keys and values are not trimmed, so a line "Key = 5" stores " 5" under
						// "Key ".
						sarr = s.Split('=');
						if (sarr.Length < 2) continue;
						inihash[sarr[0]] = sarr[1];
					}
				}
			}
			catch (Exception e) 
			{
				Console.WriteLine("The file could not be read:");
				Console.WriteLine(e.Message);
			}
			return inihash;
		}
		//----------------------------------------------------
		// ini ファイルの書き出し
		//
		//----------------------------------------------------
		public static void SetIniFile(Hashtable ha)
		{
			using (StreamWriter sw = new StreamWriter(Application.StartupPath + @"\Zebra5.ini"))
			{
				foreach (DictionaryEntry de in ha)
				{
					sw.WriteLine(de.Key + "=" + de.Value);
				}
			}
		}
		//----------------------------------------------------
		// パスワードの作成
		//
		// （使われているHDDのIDとユーザIDを適当に変更・追加して暗号化した
		// ハッシュ値を表示する）
		//----------------------------------------------------
		public static string MakePassword(string hdd_id, string riyousya_id)
		{
		
			//HDDのIDとユーザIDとパスワードの定数で。
			string p_word = hdd_id + riyousya_id + "YOUR_PASSWORD_SALT";
			//ハッシュに展開
			string hash_str = FormsAuthentication.HashPasswordForStoringInConfigFile(p_word,"md5").ToUpper();
			// Keeps the first four and the last four of the 32 upper-case hex digits.
			return hash_str.Substring(0, 4) + hash_str.Substring(28, 4);
		}

		//------------------------------------------------------------------------------
		//
		// 文字列サニタイズ
		//
		//------------------------------------------------------------------------------
		public static string Sanitize(string in_string)
		{
			// Drops every single quote, then keeps only the text before the first space or
			// semicolon, so "ab'c d;e" becomes "abc"; a null input throws.
			in_string = in_string.Replace("'", "");
			string sep = " ;";
			char[] spr = sep.ToCharArray();
			string[] out_string = in_string.Split(spr);

			return out_string[0];
		}
		//------------------------------------------------------------------------------
		//
		// ロングファイルネームをショートファイルネームに変換する
		//
		//------------------------------------------------------------------------------
		public static string Long2Short(string long_pass)
		{
			// GetShortPathName needs an existing path, so a missing file is first created empty;
			// the result is read from a 260-character buffer.
			if (!File.Exists(long_pass))
			{
				FileStream fs = File.Create(long_pass);
				if (fs != null) fs.Dispose();
			}
			StringBuilder objResult =
				new StringBuilder(260);
			GetShortPathName(long_pass, objResult, objResult.Capacity);
			return objResult.ToString();
		}
		//------------------------------------------------------------------------------
		//
		// ファイルを探す
		//
		//------------------------------------------------------------------------------
		public static string SearchDirectorySub(
			string dirPath, string target_file)
		{
			string target_path = "";

			// 指定ディレクトリ直下のファイルの処理
			string[] filePaths = Directory.GetFiles(dirPath);
			foreach(string filePath in filePaths)
			{
				// Compares file names case-sensitively and checks a folder's own files before its
				// subfolders, returning the first match or an empty string.
				if(Path.GetFileName(filePath) == target_file)
				{
					return filePath;
				}
			}

			//ディレクトリ配下の処理
			string[] dirs_sub = Directory.GetDirectories(dirPath);
			foreach(string dir_sub in dirs_sub)
			{
				target_path = SearchDirectorySub(dir_sub, target_file);
				if (target_path !="")
				{
					break;
				}
			}
			return target_path;
		}
		//------------------------------------------------------------------------------
		//
		// FLOAT型表示関数
		//
		//------------------------------------------------------------------------------
		public static float FloatVal(object obj)
		{
			// FloatVal, DecimalVal, Int32Val and DateTimeVal swallow every conversion error and
			// return 0 or DateTime.MinValue, so null or bad input looks the same as a real zero.
			float d=0;
			try
			{
				d = float.Parse(Convert.ToString(obj));
			}
			catch
			{
			}
			return d;
		}
		//------------------------------------------------------------------------------
		//
		// DECIMAL型表示関数
		//
		//------------------------------------------------------------------------------
		public static decimal DecimalVal(object obj)
		{
			decimal d=0;
			try
			{
				d = Convert.ToDecimal(obj);
			}
			catch
			{
			}
			return d;
		}
		//------------------------------------------------------------------------------
		//
		// int32型表示関数
		//
		//------------------------------------------------------------------------------
		public static int Int32Val(object obj)
		{
			int d=0;
			try
			{
				d = Convert.ToInt32(obj);
			}
			catch
			{
			}
			return d;
		}
		//------------------------------------------------------------------------------
		//
		// int32型呼び出し替え用関数
		//
		//------------------------------------------------------------------------------
		public static string Int32Val2(object obj)
		{
			string ss = "";
			try
			{
				ss = Convert.ToInt32(obj).ToString();
				// Zero and failed conversions both give an empty string; a double 2.5 rounds to
				// even and gives "2".
				if (ss == "0") ss = "";
			}
			catch
			{
			}
			return ss;
		}
		//------------------------------------------------------------------------------
		//
		// 時間型表示関数
		//
		//------------------------------------------------------------------------------
		public static System.DateTime DateTimeVal(object obj)
		{
			System.DateTime d=System.DateTime.MinValue;
			try
			{
				d = Convert.ToDateTime(obj);
			}
			catch
			{
			}
			return d;
		}
		public static string AutoFormat(string str, NpgsqlTypes.NpgsqlDbType type)
		{
			string strRet;
			// Date gives yyyy-MM-dd or an empty string, Integer gives the number or "0", and Money
			// gives the current culture's currency format or a null character; any other type
			// returns the input unchanged.
			if (type == NpgsqlTypes.NpgsqlDbType.Date)
			{
				try
				{
					System.DateTime d = System.DateTime.Parse(str);
					strRet = d.ToString("yyyy-MM-dd");
				}
				catch
				{
					strRet = "";
				}
			}
			else if (type == NpgsqlTypes.NpgsqlDbType.Integer)
			{
				try
				{
					int myInt = Convert.ToInt32(str);
					strRet = myInt.ToString();
				}
				catch
				{
					strRet = "0";
				}
			}
			else if (type == NpgsqlTypes.NpgsqlDbType.Money)
			{
				try
				{
					decimal myMoney = Convert.ToDecimal(str);
					strRet = myMoney.ToString("c");
				}
				catch
				{
					strRet = "\0";
				}
			}
			else
			{
				return str;
			}
			return strRet;
		}
		//
		// 単位変換関数
		//
		public static double Paper2mm(double paper)
		{
			// Paper units are hundredths of an inch, so 100 gives 25.4 mm; one overview unit
			// equals five paper units.
			return paper * 25.4 / 100.0;
		}
		public static double mm2Paper(double mm)
		{
			return mm * 100.0 / 25.4;
		}
		public static double PBImgOverView2Paper(double pb)
		{
			return pb * 5;
		}
		public static double Paper2PBImgOverView(double pp)
		{
			return pp / 5;
		}
		//------------------------------------------------------------------------------
		//
		// 点を含む判定
		//
		//------------------------------------------------------------------------------
		public static bool IsInclude(PointF[] line, PointF pt)
		{
			//最初の引数は格子の頂点のポインタ，第2引数は点
			int k,lp;
			int counter = 0;
			int n = line.Length;

			// Fewer than three vertices cannot enclose an area.
			if (n<3)
				return false;
			
			//y = pt.Y の直線状になったら回避する必要がある。
			if(line[counter].X == pt.X)
			{
				for (k=1; k<n; k++)
				{
					lp = counter++;
					if (line[counter].X != pt.X)
						break;
					if((line[counter].Y-pt.Y)*(pt.Y-line[lp].Y) >= 0)
					{
						return true;
					}
				}
				if(k==n)
					return false;
			}
			double vt;
			bool CurrX,LastX;
			bool flag = false;
			LastX = line[counter].X < pt.X;
			for (k=0; k<n; k++)
			{
				lp = counter++;
				if (counter == n)
					counter = 0;
				//ｘ軸が被ったら，前回のｘと同じ座標とする（反転させない）
				//引かれている判定はうまくいかなくなるので
				CurrX = line[counter].X==pt.X ? LastX : line[counter].X < pt.X;
				if(CurrX != LastX)
				{
					vt = line[counter].X - line[lp].X;
					// vt equals dx squared times the point's Y minus the edge's Y at the point's
					// X, which avoids division. Zero means the point is on the edge, and a
					// negative value toggles the even-odd flag.
					vt = (pt.Y-line[lp].Y) * vt * vt - 
						(line[counter].Y-line[lp].Y)*(pt.X-line[lp].X) * vt;
					if(vt==0)
					{
						//線上にあるという判定
						return true;
					}

					if(vt<0)
					{
						flag = !flag;
					}
					LastX = CurrX;
				}

			}
			return flag;
		}
		public static float ResizeFontSize(System.Drawing.Printing.PrintPageEventArgs e, 
			string draw_string, string fontname, float fontsize, float width)
		{
			// Steps down one point at a time and keeps the first size narrower than width; if none
			// fits, the requested size is returned.
			float f = fontsize;
			//幅に収まる最大のフォントサイズを採用する
			for(float i = fontsize;i > 0;i--)
			{
				Font fo = new Font(fontname,i);
				SizeF sf2 = e.Graphics.MeasureString(draw_string, fo);
				fo.Dispose();
				if (sf2.Width < width)
				{
					f = i;
					break;
				}
			}
			return f;
		}
	}

}
