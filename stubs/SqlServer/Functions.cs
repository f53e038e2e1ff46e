// Stand-in for Microsoft SQL Server: the T-SQL functions and date handling that SQLite lacks,
// registered on every connection. Dates are stored as text "yyyy-MM-dd HH:mm:ss.fff".
using System.Globalization;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn
{
	public static class Dates
	{
		public const string Canonical = "yyyy-MM-dd HH:mm:ss.fff";
		private static readonly Regex CanonicalRx = new Regex(@"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d\.\d{3}$");
		private static readonly Regex TimeOnly = new Regex(@"^\s*\d{1,2}:\d\d");
		private static readonly string[] Formats =
		{
			Canonical, "yyyy-MM-dd HH:mm:ss", "yyyy-MM-dd HH:mm", "yyyy-MM-dd", "yyyy-MM-ddTHH:mm:ss", "yyyy-MM-ddTHH:mm:ss.fff",
			"yyyyMMdd", "M/d/yyyy", "M/d/yyyy H:mm:ss", "M/d/yyyy h:mm:ss tt", "M/d/yyyy H:mm", "M/d/yyyy h:mm tt", "M-d-yyyy",
			"MMM d yyyy h:mmtt", "MMM d yyyy", "h:mm tt", "h:mmtt", "H:mm:ss", "H:mm", "h:mm:ss tt", "H:mm:ss.fff",
		};

		public static string Format(DateTime d) { return d.ToString(Canonical, CultureInfo.InvariantCulture); }
		public static bool IsCanonical(string s) { return s != null && CanonicalRx.IsMatch(s); }

		public static bool TryParse(object v, out DateTime d)
		{
			d = default(DateTime);
			if (v is DateTime dt) { d = dt; return true; }
			if (v is long l) { d = new DateTime(1900, 1, 1).AddDays(l); return true; }
			if (v is double f) { d = new DateTime(1900, 1, 1).AddDays(f); return true; }
			string s = v as string;
			if (s == null) return false;
			s = Regex.Replace(s.Trim(), @"\s+", " ");
			if (!DateTime.TryParseExact(s, Formats, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out d))
				return false;
			if (TimeOnly.IsMatch(s))
				d = new DateTime(1900, 1, 1) + d.TimeOfDay;
			return true;
		}

		/// <summary>The TSQLDATE collation: dates compared as dates, anything else as text without case.</summary>
		public static int Compare(string a, string b)
		{
			if (IsCanonical(a) && IsCanonical(b))
				return string.CompareOrdinal(a, b);
			if (TryParse(a, out DateTime x) && TryParse(b, out DateTime y))
				return x.CompareTo(y);
			return string.Compare(a, b, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>A date written as CONVERT(varchar, date, style) writes it.</summary>
		public static string Style(DateTime d, int style)
		{
			var ci = CultureInfo.InvariantCulture;
			// Only style 101 is honoured. Every other style, such as 120 or 112, falls back to the
			// style 100 form here, unlike SQL Server, which writes each style its own way.
			if (style == 101)
				return d.ToString("MM/dd/yyyy", ci);
			// 0 and 100: "mon dd yyyy hh:miAM", day and hour padded with a space
			return d.ToString("MMM", ci) + " " + d.Day.ToString().PadLeft(2) + " " + d.Year + " "
				+ d.ToString("%h", ci).PadLeft(2) + d.ToString(":mmtt", ci);
		}
	}

	public static class Functions
	{
		private static object Null = DBNull.Value;

		private static bool IsNull(object v) { return v == null || v is DBNull; }

		private static string Str(object v)
		{
			if (v is double d) return d.ToString("R", CultureInfo.InvariantCulture);
			return Convert.ToString(v, CultureInfo.InvariantCulture);
		}

		public static void Register(SqliteConnection c)
		{
			c.CreateCollation("TSQLDATE", Dates.Compare);
			c.CreateFunction("tsql_getdate", () => Dates.Format(DateTime.Now));
			c.CreateFunction("tsql_len", (object[] a) => IsNull(a[0]) ? Null : (object)(long)Str(a[0]).TrimEnd(' ').Length);
			c.CreateFunction("tsql_right", (object[] a) =>
			{
				if (IsNull(a[0]) || IsNull(a[1])) return Null;
				string s = Str(a[0]);
				// A negative length is clamped to 0 and gives an empty string, where SQL Server
				// raises an invalid length error.
				int n = (int)Math.Min(s.Length, Math.Max(0, Convert.ToInt64(a[1])));
				return s.Substring(s.Length - n);
			});
			c.CreateFunction("tsql_stuff", (object[] a) =>
			{
				if (IsNull(a[0])) return Null;
				string s = Str(a[0]);
				int start = Convert.ToInt32(a[1]), len = Convert.ToInt32(a[2]);
				if (start < 1 || start > s.Length + 1 || len < 0) return Null;
				len = Math.Min(len, s.Length - start + 1);
				return s.Substring(0, start - 1) + Str(a[3]) + s.Substring(start - 1 + len);
			});
			c.CreateFunction("tsql_convert", (object[] a) => ConvertTo((string)a[0], a[1], a.Length > 2 && !IsNull(a[2]) ? Convert.ToInt32(a[2]) : 0));
			// DATEDIFF(day, a, b): day is the only part the suite's SQL asks for
			c.CreateFunction("tsql_datediff", (object[] a) =>
			{
				if (!Dates.TryParse(a[1], out DateTime x) || !Dates.TryParse(a[2], out DateTime y)) return Null;
				return (object)(long)(y.Date - x.Date).TotalDays;
			});
		}

		/// <summary>CONVERT(type, value, style).</summary>
		public static object ConvertTo(string type, object v, int style)
		{
			if (IsNull(v)) return Null;
			string t = type.ToLowerInvariant().Replace(" ", "");
			int paren = t.IndexOf('(');
			int len = 30;
			if (paren >= 0)
			{
				int.TryParse(t.Substring(paren + 1).TrimEnd(')').Split(',')[0], out len);
				t = t.Substring(0, paren);
			}
			var ci = CultureInfo.InvariantCulture;
			if (TSql.StringTypes.Contains(t))
			{
				string s;
				if (v is string str && Dates.IsCanonical(str) && Dates.TryParse(str, out DateTime d))
					s = Dates.Style(d, style);
				else
					s = Str(v);
				return len > 0 && s.Length > len ? s.Substring(0, len) : s;
			}
			if (TSql.DateTypes.Contains(t))
			{
				if (!Dates.TryParse(v, out DateTime d))
					throw new FormatException("Conversion failed when converting date and/or time from character string.");
				return Dates.Format(t == "date" ? d.Date : d);
			}
			switch (t)
			{
				case "int": case "smallint": case "tinyint": case "bigint":
					if (v is string si) return long.Parse(si.Trim(), ci);
					return Convert.ToInt64(Math.Truncate(Convert.ToDouble(v, ci)));
				// These come back as double with precision and scale ignored, unlike SQL Server,
				// which keeps exact decimal and money values rounded to the declared scale.
				case "float": case "real": case "money": case "smallmoney": case "decimal": case "numeric":
					return Convert.ToDouble(v is string sf ? sf.Trim() : v, ci);
				case "bit":
					// Any text but 0 or false gives 1 here, where SQL Server fails on text other
					// than numbers, true and false.
					if (v is string sb) return sb.Equals("true", StringComparison.OrdinalIgnoreCase) || (sb != "0" && !sb.Equals("false", StringComparison.OrdinalIgnoreCase)) ? 1L : 0L;
					return Convert.ToDouble(v, ci) != 0 ? 1L : 0L;
				default:
					return v;
			}
		}
	}
}
