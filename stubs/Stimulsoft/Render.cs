// Stand-in for Stimulsoft Reports: rendering. A plain stand-in, not an engine: it runs the
// report's SQL sources and lists the enabled bands' texts with their expressions filled.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Stimulsoft.Report.Components;
using Stimulsoft.Report.Components.TextFormats;
using Stimulsoft.Report.Dialogs;
using Stimulsoft.Report.Dictionary;

namespace Stimulsoft.Report
{
	/// <summary>Options of the report engine; the stand-in has none that 003 sets.</summary>
	public static class StiOptions
	{
	}

	/// <summary>One rendered line: the band it comes from and the texts of its components.</summary>
	public class StiRenderedLine
	{
		public string Band;
		public List<string> Texts = new List<string>();
		public override string ToString() { return string.Join(" | ", Texts); }
	}

	public partial class StiReport
	{
		/// <summary>The lines of the last Render, page by page.</summary>
		[StiNonSerialized] public List<List<StiRenderedLine>> RenderedPages { get; private set; }


		/// <summary>Raised when a Render has laid the pages out, for the preview showing the report.</summary>
		public event EventHandler Rendered;

		/// <summary>Rows per rendered page.</summary>
		public const int LinesPerPage = 50;

		/// <summary>Nothing to compile here: expressions are read when rendering.</summary>
		public void Compile()
		{
		}

		private Dictionary<string, DataTable> data;

		private StiComponent FindControl(string name)
		{
			foreach (StiPage p in Pages)
				if (p is StiForm)
				{
					StiComponent c = p.Components[name];
					if (c != null) return c;
				}
			return null;
		}

		/// <summary>A parameter's value from its expression over the dialog's controls.</summary>
		public object ParameterValue(StiDataParameter p)
		{
			if (p.ParameterValue != null)
				return p.ParameterValue;
			if (string.IsNullOrEmpty(p.Expression))
				return DBNull.Value;
			object v = Eval(p.Expression);
			return v ?? DBNull.Value;
		}

		/// <summary>The arguments of a call, split at its top-level commas.</summary>
		private static List<string> SplitTop(string s, char separator)
		{
			List<string> parts = new List<string>();
			int depth = 0, start = 0;
			bool quoted = false;
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c == '"' && (i == 0 || s[i - 1] != '\\')) quoted = !quoted;
				if (quoted) continue;
				if (c == '(') depth++;
				else if (c == ')') depth--;
				else if (c == separator && depth == 0)
				{
					parts.Add(s.Substring(start, i - start).Trim());
					start = i + 1;
				}
			}
			parts.Add(s.Substring(start).Trim());
			return parts;
		}

		private static readonly Regex MemberRx = new Regex(@"^(\w+)\.(Text|SelectedItem|Enabled|Checked|Visible)$");
		private static readonly Regex DateRx = new Regex(@"^(\w+)\.Value\.ToString\(""([^""]*)""\)$");

		/// <summary>
		/// The expressions 003 writes over the dialog's controls: IIF(cond, a, b), !, ==, +,
		/// "strings", System.DBNull.Value and a control's Text, SelectedItem, Enabled, Checked,
		/// Visible or Value.ToString("format").
		/// </summary>
		public object Eval(string e)
		{
			e = e.Trim();
			List<string> sum = SplitTop(e, '+');
			if (sum.Count > 1)
				return string.Concat(sum.Select(t => Convert.ToString(Eval(t), CultureInfo.InvariantCulture)));
			if (e.StartsWith("!"))
				return !Truth(Eval(e.Substring(1)));
			int eq = e.IndexOf("==", StringComparison.Ordinal);
			if (eq > 0 && SplitTop(e, '=').Count > 1)
				return Equals(Convert.ToString(Eval(e.Substring(0, eq))), Convert.ToString(Eval(e.Substring(eq + 2))));
			if (e.StartsWith("IIF(", StringComparison.OrdinalIgnoreCase) && e.EndsWith(")"))
			{
				List<string> args = SplitTop(e.Substring(4, e.Length - 5), ',');
				return Truth(Eval(args[0])) ? Eval(args[1]) : Eval(args[2]);
			}
			if (e.StartsWith("(") && e.EndsWith(")"))
				return Eval(e.Substring(1, e.Length - 2));
			if (e.StartsWith("\"") && e.EndsWith("\"") && e.Length >= 2)
				return Regex.Unescape(e.Substring(1, e.Length - 2));
			if (e == "System.DBNull.Value")
				return DBNull.Value;
			Match d = DateRx.Match(e);
			if (d.Success)
			{
				StiDateTimePickerControl c = FindControl(d.Groups[1].Value) as StiDateTimePickerControl;
				return c == null ? (object)DBNull.Value : c.Value.ToString(d.Groups[2].Value, CultureInfo.InvariantCulture);
			}
			Match m = MemberRx.Match(e);
			if (m.Success)
			{
				StiComponent c = FindControl(m.Groups[1].Value);
				StiForm form = c == null ? Pages.Items.OfType<StiForm>().FirstOrDefault(f => f.Name == m.Groups[1].Value) : null;
				switch (m.Groups[2].Value)
				{
					case "Visible": return form != null ? form.Visible : c != null && c.Enabled;
					case "Enabled": return c != null && c.Enabled;
					case "Checked": return c is StiCheckBoxControl && ((StiCheckBoxControl)c).Checked;
					case "SelectedItem": return c is StiComboBoxControl ? ((StiComboBoxControl)c).SelectedItem ?? DBNull.Value : DBNull.Value;
					default: return c is StiReportControl ? ((StiReportControl)c).Text : "";
				}
			}
			// Text that matches none of the forms above comes back unchanged as its own value,
			// where Stimulsoft would compile and run it as C# code.
			return e;
		}

		private static bool Truth(object v)
		{
			return v is bool && (bool)v;
		}

		private DataTable Fill(StiSqlSource s)
		{
			StiSqlDatabase db = Dictionary.Databases[s.NameInSource] as StiSqlDatabase;
			DataTable t = new DataTable(s.Name);
			using (SqlConnection c = new SqlConnection(db.ConnectionString))
			using (SqlCommand cmd = new SqlCommand(s.SqlCommand, c))
			{
				foreach (StiDataParameter p in s.Parameters)
				{
					SqlParameter sp = cmd.Parameters.Add(p.Name, (SqlDbType)p.Type);
					if (p.Size > 0) sp.Size = p.Size;
					sp.Value = ParameterValue(p);
				}
				new SqlDataAdapter(cmd).Fill(t);
			}
			return t;
		}

		private static readonly Regex ExprRx = new Regex(@"\{([^{}]*)\}");
		private static readonly Regex FieldRx = new Regex(@"^(\w+)\.(\w+)$");
		private static readonly Regex SumRx = new Regex(@"^Sum\((?:(\w+),)?(\w+)\.(\w+)\)$");
		private static readonly Regex LowerRx = new Regex(@"^ToLowerCase\((\w+)\.(\w+)\)$");

		private object Field(string source, string column, DataRow row)
		{
			DataTable t;
			if (!data.TryGetValue(source, out t) || !t.Columns.Contains(column))
				return null;
			DataRow r = row != null && row.Table == t ? row : (t.Rows.Count > 0 ? t.Rows[0] : null);
			return r == null ? null : r[column];
		}

		/// <summary>Fills the {expressions} of a text: fields, sums over all rows or the group's, time and page.</summary>
		private string Fill(string text, StiFormatService format, DataRow row, List<DataRow> group, int page, int pages)
		{
			return ExprRx.Replace(text ?? "", m =>
			{
				string e = m.Groups[1].Value.Trim();
				Match f = FieldRx.Match(e);
				if (f.Success)
				{
					object v = Field(f.Groups[1].Value, f.Groups[2].Value, row);
					return v == null || v is DBNull ? "" : format != null ? format.Format(v) : Convert.ToString(v);
				}
				Match s = SumRx.Match(e);
				if (s.Success)
				{
					IEnumerable<DataRow> rows = s.Groups[1].Success ? (IEnumerable<DataRow>)group : (data.ContainsKey(s.Groups[2].Value) ? data[s.Groups[2].Value].Rows.Cast<DataRow>() : new DataRow[0]);
					decimal sum = 0;
					foreach (DataRow r in rows ?? new List<DataRow>())
						if (r.Table.Columns.Contains(s.Groups[3].Value) && !(r[s.Groups[3].Value] is DBNull))
							sum += Convert.ToDecimal(r[s.Groups[3].Value]);
					return format != null ? format.Format(sum) : sum.ToString(CultureInfo.CurrentCulture);
				}
				Match l = LowerRx.Match(e);
				if (l.Success)
					return Convert.ToString(Field(l.Groups[1].Value, l.Groups[2].Value, row)).ToLowerInvariant();
				if (e == "Time") return DateTime.Now.ToString("g", CultureInfo.CurrentCulture);
				if (e == "PageNofM") return "Page " + page + " of " + pages;
				if (e == "PageNumber") return page.ToString();
				try { return Convert.ToString(Eval(e), CultureInfo.CurrentCulture); }
				catch (Exception) { return ""; }
			});
		}

		private StiRenderedLine Line(StiContainer band, DataRow row, List<DataRow> group)
		{
			StiRenderedLine line = new StiRenderedLine { Band = band.Name };
			foreach (StiComponent c in band.Components)
			{
				StiText t = c as StiText;
				if (t != null && t.Enabled)
					line.Texts.Add(Fill(t.Text, t.TextFormat, row, group, 0, 0));
			}
			return line;
		}

		/// <summary>
		/// Runs the SQL sources and lays the first page's bands out: page header, headers, the
		/// data band per row with group headers and footers, the report footer, and the page footer
		/// on every page.
		/// </summary>
		public void Render()
		{
			data = new Dictionary<string, DataTable>(StringComparer.OrdinalIgnoreCase);
			foreach (StiDataSource s in Dictionary.DataSources)
			{
				StiSqlSource sql = s as StiSqlSource;
				// This stub also fills a source named dsMain when its ConnectOnStart is off, a
				// rule tied to one source name that Stimulsoft does not have.
				if (sql != null && (sql.ConnectOnStart || sql.Name == "dsMain"))
					data[s.Name] = Fill(sql);
			}
			StiPage page = Pages[0];
			List<StiRenderedLine> lines = new List<StiRenderedLine>();
			StiDataBand dataBand = null;
			StiGroupHeaderBand groupHeader = null;
			StiGroupFooterBand groupFooter = null;
			List<StiContainer> after = new List<StiContainer>();
			StiPageFooterBand pageFooter = null;
			foreach (StiComponent c in page.Components)
			{
				if (!c.Enabled) continue;
				if (c is StiDataBand) dataBand = (StiDataBand)c;
				else if (c is StiGroupHeaderBand) groupHeader = (StiGroupHeaderBand)c;
				else if (c is StiGroupFooterBand) groupFooter = (StiGroupFooterBand)c;
				else if (c is StiPageFooterBand) pageFooter = (StiPageFooterBand)c;
				else if (c is StiFooterBand) after.Add((StiContainer)c);
				else if (c is StiContainer) lines.Add(Line((StiContainer)c, null, null));
			}
			if (dataBand != null && data.ContainsKey(dataBand.DataSourceName ?? ""))
			{
				string last = null;
				List<DataRow> group = new List<DataRow>();
				DataRow previous = null;
				foreach (DataRow row in Sorted(data[dataBand.DataSourceName], dataBand.Sort))
				{
					if (groupHeader != null)
					{
						string key = Fill(groupHeader.Condition.Value, null, row, null, 0, 0);
						if (key != last)
						{
							if (last != null && groupFooter != null)
								lines.Add(Line(groupFooter, previous, group));
							group = new List<DataRow>();
							lines.Add(Line(groupHeader, row, null));
							last = key;
						}
					}
					group.Add(row);
					lines.Add(Line(dataBand, row, group));
					previous = row;
				}
				if (last != null && groupFooter != null)
					lines.Add(Line(groupFooter, previous, group));
			}
			foreach (StiContainer band in after)
				lines.Add(Line(band, null, null));

			// Pages break after a fixed number of lines here, not by page height and band sizes as
			// in Stimulsoft: 120 lines give (120 + 49) / 50 = 3 pages, and zero lines still give
			// one page, so the page footer always appears.
			int pages = Math.Max(1, (lines.Count + LinesPerPage - 1) / LinesPerPage);
			RenderedPages = new List<List<StiRenderedLine>>();
			for (int p = 0; p < pages; p++)
			{
				List<StiRenderedLine> onPage = lines.Skip(p * LinesPerPage).Take(LinesPerPage).ToList();
				if (pageFooter != null)
				{
					StiRenderedLine f = new StiRenderedLine { Band = pageFooter.Name };
					foreach (StiComponent c in pageFooter.Components)
						if (c is StiText && c.Enabled)
							f.Texts.Add(Fill(((StiText)c).Text, ((StiText)c).TextFormat, null, null, p + 1, pages));
					onPage.Add(f);
				}
				RenderedPages.Add(onPage);
			}
			if (Rendered != null)
				Rendered(this, EventArgs.Empty);
		}

		/// <summary>The rows in the data band's order: Sort holds pairs of direction (ASC or DESC) and column.</summary>
		private static IEnumerable<DataRow> Sorted(DataTable t, string[] sort)
		{
			List<string> keys = new List<string>();
			for (int i = 0; sort != null && i + 1 < sort.Length; i += 2)
				if (t.Columns.Contains(sort[i + 1]))
					keys.Add("[" + sort[i + 1] + "] " + (sort[i].Equals("DESC", StringComparison.OrdinalIgnoreCase) ? "DESC" : "ASC"));
			if (keys.Count == 0)
				return t.Rows.Cast<DataRow>();
			DataView v = new DataView(t);
			v.Sort = string.Join(", ", keys);
			return v.Cast<DataRowView>().Select(r => r.Row).ToList();
		}

		/// <summary>The rendered pages as plain text, a line per band line.</summary>
		public string RenderedText()
		{
			StringBuilder sb = new StringBuilder();
			if (RenderedPages != null)
				foreach (List<StiRenderedLine> p in RenderedPages)
				{
					foreach (StiRenderedLine l in p)
						sb.AppendLine(l.ToString());
					sb.AppendLine();
				}
			return sb.ToString();
		}
	}
}
