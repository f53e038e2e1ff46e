/*
 * Provides lenient static conversions from strings to numbers, dates and display text. The numeric
 * helpers strip "$" and spaces and return a default value instead of throwing.
 */
using System;
using System.Globalization;

namespace QuabeVan
{
	/// <summary>
	/// Summary description for MyConvert.
	/// </summary>
	public class MyConvert
	{
		public static string ConvertToCurrencyFormat(string t)
		{
			if(IsNumeric(t) == true)
				return ConvertStrToDouble(t).ToString("F");
			else
				return "0.00";
		}

		public static bool IsNumeric(string n)
		{
			if((n == null) || (n == ""))
				return false;

			try
			{
				string numString = n.Replace("$", "").Replace(" ", "");
				Convert.ToDouble(numString);
				return true;
			}
			catch
			{
				return false;
			}
		}

		public static int ConvertStrToInt(string tStr)
		{
			return MyConvert.ConvertStrToInt(tStr, 0);
		}

		/// <summary>
		/// IsNumeric accepts decimals, but Convert.ToInt32 does not, so "12.5" passes the check
		/// here, then throws and returns defaultV.
		/// </summary>
		public static int ConvertStrToInt(string tStr, int defaultV)
		{
			if(! IsNumeric(tStr)) return defaultV;
			try
			{
				string numString = tStr.Replace("$", "").Replace(" ", "");
				return Convert.ToInt32(numString);
			}
			catch
			{
				return defaultV;
			}
		}

		public static long ConvertStrToLong(string tStr)
		{
			if(! IsNumeric(tStr)) return 0;
			try
			{
				string numString = tStr.Replace("$", "").Replace(" ", "");
				return Convert.ToInt64(numString);
			}
			catch
			{
				return 0;
			}
		}

		public static double ConvertStrToDouble(string tStr)
		{
			if(! IsNumeric(tStr)) return 0.0;
			try
			{
				string numString = tStr.Replace("$", "").Replace(" ", "");
				return Convert.ToDouble(numString);
			}
			catch
			{
				return 0.0;
			}
		}

		public static float ConvertStrToFloat(string tStr)
		{
			if(! IsNumeric(tStr)) return 0.0F;
			try
			{
				string numString = tStr.Replace("$", "").Replace(" ", "");
				return Convert.ToSingle(numString);
			}
			catch
			{
				return 0.0F;
			}
		}
	
		/// <summary>
		/// Parses with the invariant culture and returns compact yyyyMMdd text, or "" for empty
		/// input or input that will not parse.
		/// </summary>
		public static string ConvertToHCAIDateFormat(string tDate)
		{
			if((tDate == null) || (tDate == ""))
				return "";

			try
			{
				DateTime dt = DateTime.Parse(tDate, CultureInfo.InvariantCulture);
				return dt.ToString("yyyyMMdd");
			}
			catch
			{
				return "";
			}
		}

		/// <summary>
		/// Doubles every single quote so that the text can sit inside a quoted SQL literal; null
		/// becomes "".
		/// </summary>
		public static string MyReplace(string str)
		{
			if(str == null) return "";
			else return str.Replace("'", "''");
		}
		
		/// <summary>
		/// A missing column throws inside the try block, which logs the error and returns "".
		/// </summary>
		public static string MyReaderFldToString(System.Data.SqlClient.SqlDataReader reader, string fldName)
		{
			try
			{
				if((reader[fldName] != null) && (reader[fldName].ToString() != ""))
					return reader[fldName].ToString();
				else return "";
			}
			catch(System.Exception ex)
			{
				Debuger.WriteToFile("MyReaderFldToString Exception: " + ex.Message, false);
				return "";
			}
		}

		/// <summary>
		/// Needs at least five characters, with hours at positions 0 to 1 and minutes at 3 to 4.
		/// For example, "14:05" becomes "2:05 PM" and "00:30" becomes "12:30 AM".
		/// </summary>
		public static string GetMyTimeFormat(string t)
		{
			int hr = MyConvert.ConvertStrToInt(t.Substring(0, 2));
			int min = MyConvert.ConvertStrToInt(t.Substring(3, 2));
			
			string rt = "";
			string s = "";
			
			if(hr < 12)
				s = "AM";
			else
				s = "PM";

			if(hr == 12 || hr == 0)
				hr = 12;
			else
				hr = hr % 12;
			
			if(hr < 10)
				rt = hr.ToString();
			else
				rt = hr.ToString();

			if(min < 10)
				rt = rt + ":0" + min.ToString();
			else
				rt = rt + ":" + min.ToString();

			rt = rt + " " + s;

			return rt;
		}
	}
}
