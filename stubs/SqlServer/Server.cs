// Stand-in for Microsoft SQL Server: the databases (one SQLite file each in the data folder) and
// the open sessions.
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn
{
	public class Server
	{
		public const string Version = "11.0.2100.60";
		public static readonly string Name = Environment.MachineName;
		public readonly string DataDir;
		private readonly List<Session> sessions = new List<Session>();

		public Server(string dataDir)
		{
			DataDir = Path.GetFullPath(dataDir);
			Directory.CreateDirectory(DataDir);
			if (FindDatabase("master") == null)
				Open("master").Dispose();
		}

		/// <summary>The file of a database, its name compared without regard to case; null when none.</summary>
		public string FindDatabase(string name)
		{
			foreach (string f in Directory.GetFiles(DataDir, "*.db"))
				if (string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase))
					return f;
			return null;
		}

		public string DatabaseName(string name)
		{
			string f = FindDatabase(name);
			return f == null ? name : Path.GetFileNameWithoutExtension(f);
		}

		public List<string> DatabaseNames()
		{
			return Directory.GetFiles(DataDir, "*.db").Select(Path.GetFileNameWithoutExtension).OrderBy(n => n).ToList();
		}

		/// <summary>Opens (creating when missing) a database with the T-SQL functions registered.</summary>
		public SqliteConnection Open(string name, Session session = null)
		{
			string file = FindDatabase(name) ?? Path.Combine(DataDir, name + ".db");
			var c = new SqliteConnection("Data Source=" + file + ";Default Timeout=30");
			c.Open();
			Functions.Register(c);
			c.CreateFunction("tsql_db_id", (string db) => DatabaseId(db));
			c.CreateFunction("tsql_serverproperty", (string p) =>
				p.Equals("productversion", StringComparison.OrdinalIgnoreCase) ? Version : null);
			if (session != null)
			{
				c.CreateFunction("tsql_spid", () => (long)session.Spid);
				c.CreateFunction("tsql_host_name", () => session.HostName);
			}
			return c;
		}

		/// <summary>master is 1; the other databases follow from 5, in name order, as on SQL Server.</summary>
		public object DatabaseId(string name)
		{
			if (name == null) return null;
			if (name.Equals("master", StringComparison.OrdinalIgnoreCase)) return 1L;
			int i = DatabaseNames().Where(n => !n.Equals("master", StringComparison.OrdinalIgnoreCase)).ToList()
				.FindIndex(n => n.Equals(name, StringComparison.OrdinalIgnoreCase));
			return i < 0 ? null : (object)(long)(i + 5);
		}

		public string FileOf(string name) { return FindDatabase(name) ?? Path.Combine(DataDir, name + ".db"); }

		public void Add(Session s) { lock (sessions) sessions.Add(s); }
		public void Remove(Session s) { lock (sessions) sessions.Remove(s); }
		public List<Session> Sessions { get { lock (sessions) return sessions.ToList(); } }

		/// <summary>Creates a database from a T-SQL script (batches split by GO) unless its file exists.</summary>
		public void CreateFromScript(string name, string script)
		{
			if (FindDatabase(name) != null)
				return;
			var session = new Session(this, null) { Database = name, Connection = Open(name) };
			var batch = new System.Text.StringBuilder();
			foreach (string line in File.ReadAllLines(script).Append("GO"))
			{
				if (line.Trim().Equals("GO", StringComparison.OrdinalIgnoreCase))
				{
					var ex = new Executor(this, session, null, false);
					ex.Run(batch.ToString(), new Dictionary<string, object>());
					if (ex.LastError != null)
					{
						session.Connection.Dispose();
						SqliteConnection.ClearAllPools();
						File.Delete(FileOf(name));
						throw new InvalidOperationException(script + ": " + ex.LastError);
					}
					batch.Clear();
				}
				else
					batch.AppendLine(line);
			}
			session.Connection.Dispose();
			Console.WriteLine("Created database " + name + " from " + script);
		}
	}
}
