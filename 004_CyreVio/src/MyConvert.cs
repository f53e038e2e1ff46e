/*
 * Static helpers that turn loosely formatted text into numbers or dates, returning 0 or an empty
 * string instead of throwing, plus helpers for SQL text and data readers.
 */
using System;
using System.Data.SqlClient;
using System.Globalization;

namespace CyreVio
{
	public class MyConvert
	{
		public static bool IsNumeric(string n )
		{
			if ( n == null || n == "" )
				return (false);

			try
			{
				string tempStr = n.Replace("$","").Replace(" ","");
				Convert.ToDouble(tempStr);
				return (true);
			}
			catch ( Exception  )
			{
				return (false);
			}
		}

		/// <summary>
		/// Text that passes IsNumeric can still fail Convert.ToInt32: "12.5" raises a
		/// FormatException and a value past the int range an OverflowException, and both end as 0.
		/// </summary>
		public static int ConvertStrToInt( string tStr )
		{
			int retVal;

			if ( IsNumeric(tStr) )
			{
				try
				{
					string tStrVal = tStr.Replace("$","").Replace(" ","");
					retVal = Convert.ToInt32( tStrVal );
				}
				catch ( Exception  )
				{
					retVal = 0;	
				}
			}
			else
				return (0);

			return (retVal);
		}

		public static long ConvertStrToLong( string tStr )
		{
			long retVal;

			if ( IsNumeric(tStr) )
			{
				try
				{
					string tStrVal = tStr.Replace("$","").Replace(" ","");
					retVal = Convert.ToInt64( tStrVal );
				}
				catch ( Exception  )
				{
					retVal = 0;	
				}
			}
			else
				return (0);

			return (retVal);
		}

		public static double ConvertStrToDouble( string tStr )
		{
			double retVal;

			if ( IsNumeric(tStr) )
			{
				try
				{
					string tStrVal = tStr.Replace("$","").Replace(" ","");
					retVal = Convert.ToDouble( tStrVal );
				}
				catch ( Exception  )
				{
					retVal = 0;
				}
			}
			else
				return (0);

			return (retVal);
		}

		public static float ConvertStrToFloat( string tStr )
		{
			float retVal;
		
			if ( IsNumeric(tStr) )
			{
				try
				{
					string tStrVal = tStr.Replace("$","").Replace(" ","");
					retVal = Convert.ToSingle( tStrVal );
				}
				catch ( Exception  )
				{
					retVal = 0;
				}
			}
			else
				return (0);

			return (retVal);
		}

		/// <summary>
		/// Any date that DateTime.Parse accepts with the invariant culture comes out as eight
		/// digits, year then month then day; empty or unparseable input gives an empty string.
		/// </summary>
		public static string ConvertToHCAIDateFormat( string tDate )
		{
			string tRetStr = "";
			
			if ( tDate == null || tDate == "" )
				return ("");

			try
			{
				DateTime tDateObj = DateTime.Parse(tDate, CultureInfo.InvariantCulture);
				tRetStr = tDateObj.ToString("yyyyMMdd");
			}
			catch ( Exception  )
			{
				tRetStr = "";
			}
			
			return (tRetStr);
		}

		/// <summary>
		/// Doubles each single quote, so it's becomes it''s; null becomes an empty string.
		/// </summary>
		public static string MyReplace(string str)
		{
			if (str == null)
				return "";
			return str.Replace("'", "''");
		}
		/// <summary>
		/// A DBNull value converts to an empty string, and a field name the reader lacks throws
		/// inside the try and also yields an empty string.
		/// </summary>
		public static string MyReaderFldToString(SqlDataReader reader, string fldName)
		{
			try 
			{
				if (reader[fldName] != null && reader[fldName].ToString() != "")
					return reader[fldName].ToString();
				else
					return "";
			}
			catch (Exception) 
			{
				return "";
			}
		}
	}
}
