// Stand-in for Microsoft SQL Server: the small T-SQL to SQLite rewrite applied to each statement
// before SQLite runs it. Only what the suite's own SQL uses.
using System.Text;

namespace SqlServerStandIn
{
	public enum Tk { Word, Number, String, Ident, Punct, Space }

	public class Token
	{
		public Tk Kind;
		public string Text;
		public Token(Tk k, string t) { Kind = k; Text = t; }
		public bool Is(string word) { return (Kind == Tk.Word || Kind == Tk.Punct) && string.Equals(Text, word, StringComparison.OrdinalIgnoreCase); }
		public override string ToString() { return Text; }
	}

	public static class TSql
	{
		public static List<Token> Tokenize(string s)
		{
			var list = new List<Token>();
			int i = 0;
			while (i < s.Length)
			{
				char c = s[i];
				int start = i;
				if (char.IsWhiteSpace(c))
				{
					while (i < s.Length && char.IsWhiteSpace(s[i])) i++;
					list.Add(new Token(Tk.Space, " "));
				}
				else if (c == '-' && i + 1 < s.Length && s[i + 1] == '-')
				{
					while (i < s.Length && s[i] != '\n') i++;
					list.Add(new Token(Tk.Space, " "));
				}
				else if (c == '/' && i + 1 < s.Length && s[i + 1] == '*')
				{
					int end = s.IndexOf("*/", i + 2, StringComparison.Ordinal);
					i = end < 0 ? s.Length : end + 2;
					list.Add(new Token(Tk.Space, " "));
				}
				else if (c == '\'' || ((c == 'N' || c == 'n') && i + 1 < s.Length && s[i + 1] == '\''))
				{
					if (c != '\'') i++;
					var sb = new StringBuilder("'");
					i++;
					while (i < s.Length)
					{
						if (s[i] == '\'')
						{
							if (i + 1 < s.Length && s[i + 1] == '\'') { sb.Append("''"); i += 2; continue; }
							i++;
							break;
						}
						sb.Append(s[i++]);
					}
					list.Add(new Token(Tk.String, sb.Append('\'').ToString()));
				}
				else if (c == '[' || c == '"')
				{
					char close = c == '[' ? ']' : '"';
					// A bracketed or quoted identifier ends at the first closing ] or ", so a
					// doubled ]] or "" inside the name ends it; SQL Server reads a doubled closer
					// as one literal character of the name.
					int end = s.IndexOf(close, i + 1);
					if (end < 0) end = s.Length - 1;
					list.Add(new Token(Tk.Ident, s.Substring(i + 1, end - i - 1)));
					i = end + 1;
				}
				else if (char.IsDigit(c) || (c == '.' && i + 1 < s.Length && char.IsDigit(s[i + 1])))
				{
					while (i < s.Length && (char.IsDigit(s[i]) || s[i] == '.')) i++;
					if (i < s.Length && (s[i] == 'e' || s[i] == 'E')) { i++; if (i < s.Length && (s[i] == '+' || s[i] == '-')) i++; while (i < s.Length && char.IsDigit(s[i])) i++; }
					list.Add(new Token(Tk.Number, s.Substring(start, i - start)));
				}
				else if (char.IsLetter(c) || c == '_' || c == '@' || c == '#')
				{
					while (i < s.Length && (char.IsLetterOrDigit(s[i]) || s[i] == '_' || s[i] == '@' || s[i] == '#' || s[i] == '$')) i++;
					list.Add(new Token(Tk.Word, s.Substring(start, i - start)));
				}
				else
				{
					string two = i + 1 < s.Length ? s.Substring(i, 2) : "";
					if (two == "<>" || two == "<=" || two == ">=" || two == "!=" || two == "||" || two == "!<" || two == "!>")
					{
						list.Add(new Token(Tk.Punct, two));
						i += 2;
					}
					else
					{
						list.Add(new Token(Tk.Punct, c.ToString()));
						i++;
					}
				}
			}
			return list;
		}

		/// <summary>Splits a batch into statements at top-level semicolons; blank statements are dropped.</summary>
		public static List<List<Token>> Split(List<Token> tokens)
		{
			var result = new List<List<Token>>();
			var cur = new List<Token>();
			int depth = 0;
			foreach (Token t in tokens)
			{
				if (t.Is("(")) depth++;
				if (t.Is(")")) depth--;
				// Only a semicolon outside parentheses ends a statement, so statements written one
				// after another with no semicolon between them stay one statement here; SQL Server
				// accepts them without the semicolon.
				if (t.Is(";") && depth == 0)
				{
					result.Add(cur);
					cur = new List<Token>();
				}
				else
					cur.Add(t);
			}
			result.Add(cur);
			return result.Where(s => s.Any(t => t.Kind != Tk.Space)).Select(Trim).ToList();
		}

		public static List<Token> Trim(List<Token> s)
		{
			int a = 0, b = s.Count;
			while (a < b && s[a].Kind == Tk.Space) a++;
			while (b > a && s[b - 1].Kind == Tk.Space) b--;
			return s.GetRange(a, b - a);
		}

		/// <summary>The non-space tokens.</summary>
		public static List<Token> Words(List<Token> s) { return s.Where(t => t.Kind != Tk.Space).ToList(); }

		public static string Text(IEnumerable<Token> tokens)
		{
			var sb = new StringBuilder();
			foreach (Token t in tokens)
				sb.Append(t.Kind == Tk.Ident ? "\"" + t.Text.Replace("\"", "\"\"") + "\"" : t.Text);
			return sb.ToString();
		}

		private static int Next(List<Token> s, int i)
		{
			i++;
			while (i < s.Count && s[i].Kind == Tk.Space) i++;
			return i;
		}

		private static bool At(List<Token> s, int i, string word) { return i < s.Count && s[i].Is(word); }

		/// <summary>Index of the token that closes the parenthesis opened at open.</summary>
		private static int Close(List<Token> s, int open)
		{
			int depth = 0;
			for (int i = open; i < s.Count; i++)
			{
				if (s[i].Is("(")) depth++;
				if (s[i].Is(")") && --depth == 0) return i;
			}
			return s.Count;
		}

		private static readonly Dictionary<string, string> Renamed = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
		{
			{ "ISNULL", "ifnull" }, { "LEN", "tsql_len" }, { "RIGHT", "tsql_right" },
			{ "GETDATE", "tsql_getdate" }, { "STUFF", "tsql_stuff" }, { "HOST_NAME", "tsql_host_name" },
			{ "DB_ID", "tsql_db_id" }, { "SERVERPROPERTY", "tsql_serverproperty" },
		};

		/// <summary>Functions whose first argument is a type or date part name, handed on as a string.</summary>
		private static readonly Dictionary<string, string> NamedFirst = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
		{
			{ "CONVERT", "tsql_convert" }, { "DATEDIFF", "tsql_datediff" },
		};

		public static readonly HashSet<string> StringTypes = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
			{ "char", "varchar", "nchar", "nvarchar", "text", "ntext", "sysname" };
		public static readonly HashSet<string> DateTypes = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
			{ "datetime", "smalldatetime", "date", "datetime2" };

		/// <summary>
		/// CREATE TABLE's column definitions: the type name in lower case, text
		/// compared without regard to case and dates through the TSQLDATE collation, and
		/// IDENTITY(1,1) made the rowid (integer PRIMARY KEY AUTOINCREMENT).
		/// </summary>
		private static void RewriteColumns(List<Token> s)
		{
			int open = s.FindIndex(t => t.Is("("));
			if (open < 0) return;
			int depth = 0, defStart = open + 1;
			for (int i = open; i < s.Count; i++)
			{
				if (s[i].Is("(")) { depth++; continue; }
				if (s[i].Is(")")) { depth--; if (depth > 0) continue; }
				if (depth != 0 && !(depth == 1 && s[i].Is(","))) continue;
				// s[defStart .. i) is one definition
				int name = defStart;
				while (name < i && s[name].Kind == Tk.Space) name++;
				int type = Next(s, name);
				if (name < i && type < i)
				{
					Token t = s[type];
					t.Text = t.Text.ToLowerInvariant();
					int end = type;
					int n = Next(s, type);
					if (At(s, n, "("))
						end = Close(s, n);
					int identity = -1;
					for (int k = end + 1; k < i; k++)
						if (s[k].Is("IDENTITY")) identity = k;
					if (identity >= 0)
					{
						int e = At(s, Next(s, identity), "(") ? Close(s, Next(s, identity)) : identity;
						// The seed and increment inside IDENTITY(...) are dropped with it, so
						// numbering follows SQLite's AUTOINCREMENT from 1 by 1; SQL Server starts
						// at the given seed and steps by the given increment.
						s.RemoveRange(identity, e - identity + 1);
						s.Insert(identity, new Token(Tk.Word, "PRIMARY KEY AUTOINCREMENT"));
						i -= e - identity;
						t.Text = "integer";
					}
					else if (StringTypes.Contains(t.Text) || DateTypes.Contains(t.Text))
					{
						s.Insert(end + 1, new Token(Tk.Word, StringTypes.Contains(t.Text) ? " COLLATE NOCASE" : " COLLATE TSQLDATE"));
						i++;
					}
				}
				defStart = i + 1;
				if (depth == 0) break;
			}
		}

		/// <summary>Rewrites one statement for SQLite.</summary>
		public static string Rewrite(List<Token> input)
		{
			var s = new List<Token>(input);
			bool createTable = Words(s).Take(2).Select(t => t.Text.ToUpperInvariant()).SequenceEqual(new[] { "CREATE", "TABLE" });
			for (int i = 0; i < s.Count; i++)
			{
				Token t = s[i];
				int n = Next(s, i);
				if (t.Kind == Tk.Word && t.Text.StartsWith("@@"))
				{
					// Only @@IDENTITY and @@SPID are mapped; any other @@ name is passed to SQLite
					// unchanged, although SQL Server defines many more such functions.
					if (t.Is("@@IDENTITY")) t.Text = "last_insert_rowid()";
					else if (t.Is("@@SPID")) t.Text = "tsql_spid()";
					continue;
				}
				// db..name, db.dbo.name and dbo.name lose their qualifiers
				if (t.Kind == Tk.Word && At(s, i + 1, ".") && At(s, i + 2, "."))
				{
					s.RemoveRange(i, 3);
					i--;
					continue;
				}
				// the catalog views: sys.databases -> sys_databases, which Catalog fills
				if (t.Is("sys") && At(s, i + 1, ".") && i + 2 < s.Count && s[i + 2].Kind == Tk.Word)
				{
					t.Text = "sys_" + s[i + 2].Text;
					s.RemoveRange(i + 1, 2);
					continue;
				}
				if (t.Is("dbo") && At(s, i + 1, "."))
				{
					s.RemoveRange(i, 2);
					i--;
					continue;
				}
				if ((t.Kind == Tk.Word || t.Kind == Tk.Ident) && At(s, i + 1, ".") && i + 3 < s.Count && s[i + 2].Is("dbo") && s[i + 3].Is("."))
				{
					s.RemoveRange(i, 4);
					i--;
					continue;
				}
				if (t.Kind != Tk.Word)
					continue;
				if (At(s, n, "(") && Renamed.TryGetValue(t.Text, out string fn) && !(i > 0 && s[i - 1].Is(".")))
				{
					t.Text = fn;
					continue;
				}
				if (At(s, n, "(") && NamedFirst.TryGetValue(t.Text, out string named))
				{
					t.Text = named;
					int a = Next(s, n), depth = 0, b = a;
					while (b < s.Count && !(depth == 0 && s[b].Is(",")))
					{
						if (s[b].Is("(")) depth++;
						if (s[b].Is(")")) depth--;
						b++;
					}
					string name = string.Concat(s.GetRange(a, b - a).Select(x => x.Text)).Trim().Replace("'", "");
					s.RemoveRange(a, b - a);
					s.Insert(a, new Token(Tk.String, "'" + name + "'"));
					continue;
				}
				if (t.Is("TOP") && i > 0)
				{
					// SELECT [DISTINCT] TOP n ... : the limit goes at the end of this SELECT
					int p = i - 1;
					while (p > 0 && s[p].Kind == Tk.Space) p--;
					if (!(s[p].Is("SELECT") || s[p].Is("DISTINCT")))
						continue;
					int e = n;
					string count;
					// Only the count of TOP n or TOP (expr) is taken; a PERCENT or WITH TIES after
					// it is left where it stands, while SQL Server reads both as part of TOP.
					if (At(s, n, "(")) { e = Close(s, n); count = Text(s.GetRange(n + 1, e - n - 1)); }
					else count = s[n].Text;
					s.RemoveRange(i, e - i + 1);
					// find the end of the enclosing parenthesis level
					int depth = 0, end = i;
					for (; end < s.Count; end++)
					{
						if (s[end].Is("(")) depth++;
						if (s[end].Is(")")) { if (depth == 0) break; depth--; }
					}
					s.Insert(end, new Token(Tk.Word, " LIMIT " + count + " "));
					i--;
					continue;
				}
				if ((t.Is("INSERT") && !At(s, n, "INTO")) || (t.Is("DELETE") && !At(s, n, "FROM")))
				{
					s.Insert(i + 1, new Token(Tk.Word, t.Is("INSERT") ? " INTO" : " FROM"));
					continue;
				}
			}
			if (createTable)
				RewriteColumns(s);
			return Text(s);
		}
	}
}
