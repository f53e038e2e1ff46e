// Stand-in for Microsoft SQL Server: runs one batch or RPC call on the session's SQLite database
// and writes the results as TDS tokens.
using System.Globalization;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn
{
	public class Executor
	{
		private readonly Server server;
		private readonly Session session;
		private readonly TdsWriter w;
		private readonly bool rpc;
		private int[] pending;
		public string LastError;

		public Executor(Server s, Session se, TdsWriter writer, bool isRpc)
		{
			server = s; session = se; w = writer; rpc = isRpc;
		}

		private void Done(int status, int curCmd, long rows)
		{
			FlushPending(true);
			pending = new[] { status, curCmd, (int)rows };
		}

		private void FlushPending(bool more)
		{
			if (pending != null && w != null)
				w.Done(rpc ? 0xFF : 0xFD, pending[0] | (more ? TdsWriter.DoneMore : 0), pending[1], pending[2]);
			pending = null;
		}

		public void Error(int number, string text)
		{
			LastError = text;
			FlushPending(true);
			w?.Message(true, number, 16, text, Server.Name);
			pending = new[] { TdsWriter.DoneError, 0, 0 };
		}

		public void Info(string text)
		{
			FlushPending(true);
			w?.Message(false, 0, 0, text, Server.Name);
		}

		private void Finish()
		{
			if (w == null) return;
			if (rpc)
			{
				bool error = pending != null && (pending[0] & TdsWriter.DoneError) != 0;
				FlushPending(true);
				w.Byte(0x79); w.Int(0);
				w.Done(0xFE, error ? TdsWriter.DoneError : 0, 0, 0);
			}
			else if (pending != null)
				FlushPending(false);
			else
				w.Done(0xFD, 0, 0, 0);
		}

		public void Run(string sql, Dictionary<string, object> args)
		{
			foreach (List<Token> stmt in TSql.Split(TSql.Tokenize(sql)))
			{
				try
				{
					Statement(stmt, args);
				}
				catch (SqliteException e) { Error(50000, Message(e)); break; }
				catch (ProcedureException e) { Error(e.Number, e.Message); break; }
				catch (Exception e) { Error(50000, e.Message); break; }
			}
			Finish();
		}

		/// <summary>SQLite's own message, without the "SQLite Error n: '...'." around it.</summary>
		private static string Message(SqliteException e)
		{
			return Regex.Replace(e.Message, @"^SQLite Error \d+: '(.*)'\.$", "$1", RegexOptions.Singleline);
		}

		public void Procedure(string name, List<string> names, List<object> values)
		{
			try
			{
				CallProcedure(name, names, values);
			}
			catch (SqliteException e) { Error(50000, Message(e)); }
			catch (ProcedureException e) { Error(e.Number, e.Message); }
			catch (Exception e) { Error(50000, e.Message); }
			Finish();
		}

		private void Statement(List<Token> stmt, Dictionary<string, object> args)
		{
			List<Token> words = TSql.Words(stmt);
			string first = words[0].Text.ToUpperInvariant();
			string second = words.Count > 1 ? words[1].Text.ToUpperInvariant() : "";
			switch (first)
			{
				case "CREATE":
					if (second == "DATABASE")
					{
						if (server.FindDatabase(words[2].Text) != null)
							throw new ProcedureException(1801, "Database '" + words[2].Text + "' already exists. Choose a different database name.");
						server.Open(words[2].Text).Dispose();
						Done(0, 0, 0);
						return;
					}
					break;
				case "EXEC": case "EXECUTE":
					Exec(stmt, words, args);
					return;
				case "BACKUP": case "RESTORE":
					if (second == "DATABASE")
					{
						BackupRestore(first == "BACKUP", words, args);
						return;
					}
					break;
			}
			int cmd = first == "INSERT" ? 0xC3 : first == "DELETE" ? 0xC4 : first == "UPDATE" ? 0xC5 : first == "SELECT" ? 0xC1 : 0;
			Query(TSql.Rewrite(stmt), args, cmd);
		}

		/// <summary>EXEC name value, ...: the arguments evaluated, then the procedure called.</summary>
		private void Exec(List<Token> stmt, List<Token> words, Dictionary<string, object> args)
		{
			int i = stmt.IndexOf(words[1]);
			string name = "";
			while (i < stmt.Count && stmt[i].Kind != Tk.Space) name += stmt[i++].Text;
			var names = new List<string>();
			var values = new List<object>();
			var rest = TSql.Trim(stmt.Skip(i).ToList());
			foreach (List<Token> arg in SplitArgs(rest))
			{
				names.Add("");
				values.Add(Scalar("SELECT " + TSql.Rewrite(arg), args));
			}
			CallProcedure(name, names, values);
		}

		private static List<List<Token>> SplitArgs(List<Token> s)
		{
			var result = new List<List<Token>>();
			if (s.Count == 0) return result;
			var cur = new List<Token>();
			int depth = 0;
			foreach (Token t in s)
			{
				if (t.Is("(")) depth++;
				if (t.Is(")")) depth--;
				if (t.Is(",") && depth == 0) { result.Add(cur); cur = new List<Token>(); }
				else cur.Add(t);
			}
			result.Add(cur);
			return result;
		}

		/// <summary>The procedures the suite calls, by name without its database and owner.</summary>
		private void CallProcedure(string name, List<string> names, List<object> values)
		{
			string bare = name.Replace("[", "").Replace("]", "");
			bare = bare.Substring(bare.LastIndexOf('.') + 1);
			switch (bare.ToLowerInvariant())
			{
				case "sp_who2":
					Who2();
					return;
				case "sp_help":
					Help(values.Count > 0 ? Convert.ToString(values[0]) : null);
					return;
				default:
					// This stub knows only sp_who2 and sp_help, and every other procedure name
					// gives error 2812. SQL Server would run the other system procedures and any
					// user procedure.
					throw new ProcedureException(2812, "Could not find stored procedure '" + name + "'.");
			}
		}

		/// <summary>sp_who2: one row per open connection, with the columns SQL Server gives.</summary>
		private void Who2()
		{
			// CPUTime and DiskIO are always "0" and BlkBy is always "  .", whereas SQL Server
			// reports each session's real CPU time, I/O and blocking session.
			string[] names = { "SPID", "Status", "Login", "HostName", "BlkBy", "DBName", "Command", "CPUTime", "DiskIO", "LastBatch", "ProgramName", "SPID", "REQUESTID" };
			var cols = names.Select(n => new Column { Name = n, Type = ColType.NVarChar }).ToList();
			var rows = new List<object[]>();
			foreach (Session s in server.Sessions.OrderBy(x => x.Spid))
			{
				bool self = s == session;
				string spid = s.Spid.ToString().PadLeft(5);
				// Every session other than the caller shows "sleeping" and "AWAITING COMMAND",
				// even if it is running a batch. SQL Server shows what each session is actually
				// doing.
				rows.Add(new object[] { spid, self ? "RUNNABLE" : "sleeping", s.LoginName, s.HostName, "  .", s.Database,
					self ? "SELECT INTO" : "AWAITING COMMAND", "0", "0", s.LoginTime.ToString("MM/dd HH:mm:ss", CultureInfo.InvariantCulture),
					s.ProgramName, spid, "0" });
			}
			Send(cols, rows);
		}

		/// <summary>sp_help @objname: the object, then its columns (Column_name, Type, Length, Prec, Scale, Nullable).</summary>
		private void Help(string name)
		{
			var columns = new List<object[]>();
			string kind = null;
			using (SqliteCommand cmd = session.Connection.CreateCommand())
			{
				cmd.CommandText = "SELECT type FROM sqlite_master WHERE name = @n COLLATE NOCASE";
				cmd.Parameters.AddWithValue("@n", name ?? "");
				kind = cmd.ExecuteScalar() as string;
				if (kind == null)
					throw new ProcedureException(15009, "The object '" + name + "' does not exist in database '" + session.Database + "' or is invalid for this operation.");
				cmd.CommandText = "SELECT name, type, \"notnull\" FROM pragma_table_info(@n)";
				using (SqliteDataReader r = cmd.ExecuteReader())
					while (r.Read())
					{
						string decl = r.GetString(1).ToLowerInvariant();
						var m = Regex.Match(decl, @"^\s*(\w+)\s*(?:\(\s*(\w+)\s*(?:,\s*(\d+))?\s*\))?");
						string type = m.Groups[1].Value == "integer" ? "int" : m.Groups[1].Value;
						string length = m.Groups[2].Success ? m.Groups[2].Value : "";
						// Computed, TrimTrailingBlanks and FixedLenNullInSource are always "no"
						// and Prec is always empty. SQL Server fills these from each column's
						// definition.
						columns.Add(new object[] { r.GetString(0), type, "no", length, "", m.Groups[3].Success ? m.Groups[3].Value : "",
							r.GetInt64(2) == 0 ? "yes" : "no", "no", "no", TSql.StringTypes.Contains(type) ? "SQL_Latin1_General_CP1_CI_AS" : null });
					}
			}
			string[] first = { "Name", "Owner", "Type", "Created_datetime" };
			Send(first.Select(n => new Column { Name = n, Type = ColType.NVarChar }).ToList(),
				new List<object[]> { new object[] { name, "dbo", kind == "view" ? "view" : "user table", Dates.Format(DateTime.Now) } });
			string[] names = { "Column_name", "Type", "Computed", "Length", "Prec", "Scale", "Nullable", "TrimTrailingBlanks", "FixedLenNullInSource", "Collation" };
			Send(names.Select(n => new Column { Name = n, Type = ColType.NVarChar }).ToList(), columns);
		}

		private object Scalar(string sql, Dictionary<string, object> args)
		{
			using (SqliteCommand cmd = Command(sql, args))
				return cmd.ExecuteScalar();
		}

		private static readonly Regex ParamRx = new Regex(@"@[\w#$@]+");

		private SqliteCommand Command(string sql, Dictionary<string, object> args)
		{
			SqliteCommand cmd = session.Connection.CreateCommand();
			cmd.CommandText = sql;
			foreach (Match m in ParamRx.Matches(sql))
			{
				if (cmd.Parameters.Contains(m.Value))
					continue;
				if (!args.TryGetValue(m.Value, out object v))
					throw new ProcedureException(137, "Must declare the scalar variable \"" + m.Value + "\".");
				cmd.Parameters.AddWithValue(m.Value, Bind(v));
			}
			return cmd;
		}

		public static object Bind(object v)
		{
			switch (v)
			{
				case null: return DBNull.Value;
				case DateTime d: return Dates.Format(d);
				case TimeSpan t: return Dates.Format(new DateTime(1900, 1, 1) + t);
				case bool b: return b ? 1L : 0L;
				case decimal m: return (double)m;
				case float f: return (double)f;
				case Guid g: return g.ToString().ToUpperInvariant();
				case byte _: case short _: case int _: return Convert.ToInt64(v);
				default: return v;
			}
		}

		private static readonly Regex CatalogRx = new Regex(@"\b(sys_databases|sys_master_files|sysdatabases|sysprocesses)\b", RegexOptions.IgnoreCase);

		/// <summary>
		/// The catalog views that the suite reads (sys.databases, sys.master_files,
		/// master..sysdatabases, master..sysprocesses), made as temporary tables of this connection.
		/// </summary>
		private void Catalog()
		{
			var sql = new System.Text.StringBuilder(
				"DROP TABLE IF EXISTS temp.sys_databases; DROP TABLE IF EXISTS temp.sys_master_files; " +
				"DROP TABLE IF EXISTS temp.sysdatabases; DROP TABLE IF EXISTS temp.sysprocesses; " +
				"CREATE TEMP TABLE sys_databases (database_id int, name nvarchar COLLATE NOCASE, state int); " +
				"CREATE TEMP TABLE sys_master_files (database_id int, file_id int, type int, data_space_id int, name nvarchar COLLATE NOCASE, physical_name nvarchar); " +
				"CREATE TEMP TABLE sysdatabases (dbid int, name nvarchar COLLATE NOCASE, filename nvarchar); " +
				"CREATE TEMP TABLE sysprocesses (spid int, dbid int, hostname nvarchar, program_name nvarchar, loginame nvarchar, status nvarchar);");
			using (SqliteCommand cmd = session.Connection.CreateCommand())
			{
				cmd.CommandText = sql.ToString();
				cmd.ExecuteNonQuery();
				foreach (string db in server.DatabaseNames())
				{
					cmd.Parameters.Clear();
					cmd.Parameters.AddWithValue("@id", server.DatabaseId(db));
					cmd.Parameters.AddWithValue("@name", db);
					cmd.Parameters.AddWithValue("@file", server.FileOf(db));
					cmd.Parameters.AddWithValue("@log", db + "_log");
					cmd.CommandText = "INSERT INTO sys_databases VALUES (@id, @name, 0); " +
						"INSERT INTO sys_master_files VALUES (@id, 1, 0, 1, @name, @file); " +
						"INSERT INTO sys_master_files VALUES (@id, 2, 1, 0, @log, @file); " +
						"INSERT INTO sysdatabases VALUES (@id, @name, @file);";
					cmd.ExecuteNonQuery();
				}
				foreach (Session s in server.Sessions)
				{
					cmd.Parameters.Clear();
					cmd.Parameters.AddWithValue("@spid", s.Spid);
					cmd.Parameters.AddWithValue("@dbid", server.DatabaseId(s.Database) ?? DBNull.Value);
					cmd.Parameters.AddWithValue("@host", s.HostName);
					cmd.Parameters.AddWithValue("@prog", s.ProgramName);
					cmd.Parameters.AddWithValue("@login", s.LoginName);
					cmd.Parameters.AddWithValue("@status", s == session ? "runnable" : "sleeping");
					cmd.CommandText = "INSERT INTO sysprocesses VALUES (@spid, @dbid, @host, @prog, @login, @status)";
					cmd.ExecuteNonQuery();
				}
			}
		}

		/// <summary>A database or file named by identifier, string or @variable.</summary>
		private static string NameOrValue(Token t, Dictionary<string, object> args)
		{
			if (t.Kind == Tk.String) return t.Text.Substring(1, t.Text.Length - 2).Replace("''", "'");
			if (t.Kind == Tk.Word && t.Text.StartsWith("@"))
			{
				if (!args.TryGetValue(t.Text, out object v))
					throw new ProcedureException(137, "Must declare the scalar variable \"" + t.Text + "\".");
				return Convert.ToString(v, CultureInfo.InvariantCulture);
			}
			return t.Text;
		}

		/// <summary>
		/// BACKUP DATABASE d TO DISK = f and RESTORE DATABASE d FROM DISK = f: copies of the
		/// database file through SQLite's backup, with the progress messages of WITH STATS = n.
		/// </summary>
		private void BackupRestore(bool backup, List<Token> words, Dictionary<string, object> args)
		{
			string db = NameOrValue(words[2], args);
			int eq = words.FindIndex(t => t.Is("="));
			if (words.Count < 6 || !words[4].Is("DISK") || eq != 5)
				throw new ProcedureException(102, "Incorrect syntax near '" + words[Math.Min(4, words.Count - 1)].Text + "'.");
			string path = NameOrValue(words[6], args);
			int stats = 0;
			int st = words.FindIndex(t => t.Is("STATS"));
			if (st >= 0)
				stats = st + 2 < words.Count && words[st + 1].Is("=") ? int.Parse(words[st + 2].Text) : 10;
			string file = server.FindDatabase(db);
			if (backup && file == null)
				throw new ProcedureException(911, "Database '" + db + "' does not exist. Make sure that the name is entered correctly.");
			if (!backup && !File.Exists(path))
				throw new ProcedureException(3201, "Cannot open backup device '" + path + "'. Operating system error 2(The system cannot find the file specified.).");
			string from = backup ? file : path, to = backup ? path : server.FileOf(db);
			var started = DateTime.Now;
			using (var src = new SqliteConnection("Data Source=" + from + ";Pooling=False;Mode=ReadOnly"))
			using (var dst = new SqliteConnection("Data Source=" + to + ";Pooling=False"))
			{
				src.Open();
				dst.Open();
				// The whole copy finishes before any "n percent processed." message is sent, so a
				// client receives them all at once at the end. SQL Server sends each one as the
				// work reaches it. WITH options such as INIT, REPLACE and DESCRIPTION are not
				// read, and the target is always replaced whole, whereas a SQL Server backup
				// without INIT appends a backup set to the file.
				src.BackupDatabase(dst);
			}
			for (int p = stats; stats > 0 && p <= 100; p += stats)
				Info(p + " percent processed.");
			// Pages are counted as the copied file's length divided by 4096, while SQL Server
			// pages are 8 KB. The logical file name in the message is the database name.
			long pages = new FileInfo(to).Length / 4096;
			string what = backup ? "BACKUP" : "RESTORE";
			Info("Processed " + pages + " pages for database '" + server.DatabaseName(db) + "', file '" + server.DatabaseName(db) + "' on file 1.");
			Info(what + " DATABASE successfully processed " + pages + " pages in " + (DateTime.Now - started).TotalSeconds.ToString("0.000", CultureInfo.InvariantCulture) + " seconds.");
			Done(0, 0, 0);
		}

		private void Query(string sql, Dictionary<string, object> args, int curCmd)
		{
			if (CatalogRx.IsMatch(sql))
				Catalog();
			using (SqliteCommand cmd = Command(sql, args))
			using (SqliteDataReader r = cmd.ExecuteReader())
			{
				if (r.FieldCount == 0)
				{
					Done(curCmd == 0 || curCmd == 0xC1 ? 0 : TdsWriter.DoneCount, curCmd, Math.Max(0, r.RecordsAffected));
					return;
				}
				var decl = new string[r.FieldCount];
				var rows = new List<object[]>();
				for (int i = 0; i < r.FieldCount; i++)
					try { decl[i] = r.GetDataTypeName(i); } catch (Exception) { }
				while (r.Read())
				{
					var row = new object[r.FieldCount];
					r.GetValues(row);
					rows.Add(row);
				}
				var cols = new List<Column>();
				for (int i = 0; i < r.FieldCount; i++)
				{
					// SQLite may name a column by its qualified reference (C.client_id), and tells
					// apart columns of the same name (client_id:1)
					string n = Regex.Replace(r.GetName(i), @"^""?\w+""?\.""?([\w@#$]+)""?$", "$1");
					n = Regex.Replace(n, @"^([\w@#$]+):\d+$", "$1");
					cols.Add(Columns.Make(Regex.IsMatch(n, @"^[\w@#$]+$") ? n : "", decl[i], rows, i));
				}
				Send(cols, rows);
			}
		}

		/// <summary>Writes a result set whose rows hold SQLite's values, converted to the columns' types.</summary>
		public void Send(List<Column> cols, List<object[]> rows)
		{
			var converted = new List<object[]>();
			foreach (object[] row in rows)
			{
				var values = new object[cols.Count];
				for (int i = 0; i < cols.Count; i++)
					values[i] = Columns.ToClr(row[i], cols[i]);
				converted.Add(values);
			}
			FlushPending(true);
			if (w != null)
			{
				w.ColMetadata(cols);
				foreach (object[] values in converted)
					w.Row(cols, values);
			}
			pending = new[] { TdsWriter.DoneCount, 0xC1, rows.Count };
		}
	}

	public class ProcedureException : Exception
	{
		public readonly int Number;
		public ProcedureException(int number, string message) : base(message) { Number = number; }
	}

	/// <summary>Result column types: from the declared type where SQLite knows it, else from the values.</summary>
	public static class Columns
	{
		public static Column Make(string name, string decl, List<object[]> rows, int index)
		{
			var c = new Column { Name = name };
			if (FromDecl(decl, c))
				return c;
			bool any = false, allLong = true, numeric = true, dates = true, blobs = true;
			long min = 0, max = 0;
			foreach (object[] row in rows)
			{
				object v = row[index];
				if (v == null || v is DBNull) continue;
				any = true;
				if (v is long l) { min = Math.Min(min, l); max = Math.Max(max, l); } else allLong = false;
				if (!(v is long || v is double)) numeric = false;
				if (!(v is string s && Dates.IsCanonical(s))) dates = false;
				if (!(v is byte[])) blobs = false;
			}
			if (!any) c.Type = ColType.NVarChar;
			else if (allLong) c.Type = min < int.MinValue || max > int.MaxValue ? ColType.BigInt : ColType.Int;
			else if (numeric) c.Type = ColType.Float;
			else if (dates) c.Type = ColType.DateTime;
			else if (blobs) c.Type = ColType.VarBinary;
			else c.Type = ColType.NVarChar;
			return c;
		}

		/// <summary>
		/// The T-SQL type a column was declared with. SQLite's own storage names in upper case
		/// (INTEGER, REAL, TEXT, BLOB) mean that no type was declared.
		/// </summary>
		public static bool FromDecl(string decl, Column c)
		{
			if (string.IsNullOrEmpty(decl) || decl == "INTEGER" || decl == "REAL" || decl == "TEXT" || decl == "BLOB")
				return false;
			string t = decl.ToLowerInvariant().Trim();
			int paren = t.IndexOf('(');
			if (paren >= 0)
			{
				string[] ps = t.Substring(paren + 1).TrimEnd(')').Split(',');
				if (ps.Length > 1) int.TryParse(ps[1], out c.Scale);
				t = t.Substring(0, paren).Trim();
			}
			if (TSql.StringTypes.Contains(t)) { c.Type = ColType.NVarChar; return true; }
			if (TSql.DateTypes.Contains(t)) { c.Type = ColType.DateTime; return true; }
			switch (t)
			{
				case "int": case "integer": c.Type = ColType.Int; return true;
				case "smallint": c.Type = ColType.SmallInt; return true;
				case "tinyint": c.Type = ColType.TinyInt; return true;
				case "bigint": c.Type = ColType.BigInt; return true;
				case "bit": c.Type = ColType.Bit; return true;
				case "float": c.Type = ColType.Float; return true;
				case "real": c.Type = ColType.Real; return true;
				case "money": case "smallmoney": c.Type = ColType.Money; return true;
				case "decimal": case "numeric": c.Type = ColType.Decimal; return true;
				case "image": case "varbinary": case "binary": case "timestamp": c.Type = ColType.VarBinary; return true;
				case "uniqueidentifier": c.Type = ColType.Guid; return true;
				default: return false;
			}
		}

		private static long ToLong(object v)
		{
			if (v is long l) return l;
			if (v is double d) return (long)Math.Truncate(d);
			if (v is string s)
			{
				if (long.TryParse(s.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out l)) return l;
				return (long)Math.Truncate(double.Parse(s.Trim(), CultureInfo.InvariantCulture));
			}
			return Convert.ToInt64(v, CultureInfo.InvariantCulture);
		}

		public static object ToClr(object v, Column c)
		{
			if (v == null || v is DBNull) return null;
			var ci = CultureInfo.InvariantCulture;
			switch (c.Type)
			{
				case ColType.Int: return (int)ToLong(v);
				case ColType.SmallInt: return (short)ToLong(v);
				case ColType.TinyInt: return (byte)ToLong(v);
				case ColType.BigInt: return ToLong(v);
				case ColType.Bit:
					if (v is string sb && (sb.Equals("true", StringComparison.OrdinalIgnoreCase) || sb.Equals("false", StringComparison.OrdinalIgnoreCase)))
						return sb.Equals("true", StringComparison.OrdinalIgnoreCase);
					return ToLong(v) != 0;
				case ColType.Float: return Convert.ToDouble(v, ci);
				case ColType.Real: return (float)Convert.ToDouble(v, ci);
				case ColType.Money:
				case ColType.Decimal: return Convert.ToDecimal(v is string ds ? ds.Trim() : v, ci);
				case ColType.DateTime:
					if (Dates.TryParse(v, out DateTime d)) return d;
					throw new FormatException("Conversion failed when converting date and/or time from character string.");
				case ColType.NVarChar:
					if (v is byte[] b) return System.Text.Encoding.UTF8.GetString(b);
					if (v is double f) return f.ToString("R", ci);
					return Convert.ToString(v, ci);
				case ColType.VarBinary:
					return v as byte[] ?? System.Text.Encoding.UTF8.GetBytes(Convert.ToString(v, ci));
				case ColType.Guid:
					return v is byte[] g ? new Guid(g) : Guid.Parse(Convert.ToString(v, ci));
			}
			return v;
		}
	}
}
