// Stand-in for Microsoft SQL Server: one client connection (PRELOGIN, LOGIN7, SQL batches, RPC).
using System.Net.Sockets;
using System.Text;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn
{
	public class Session
	{
		private readonly Server server;
		private readonly TcpClient client;
		private TdsWriter w;
		private static int nextSpid = 51;

		public readonly int Spid = Interlocked.Increment(ref nextSpid);
		public string HostName = "", ProgramName = "", LoginName = "", Database = "master";
		public DateTime LoginTime = DateTime.Now;
		public SqliteConnection Connection;

		public Session(Server s, TcpClient c) { server = s; client = c; }

		public void Run()
		{
			NetworkStream stream = client.GetStream();
			var r = new TdsReader(stream);
			w = new TdsWriter(stream);
			try
			{
				byte[] msg;
				while ((msg = r.ReadMessage()) != null)
				{
					switch (r.Type)
					{
						// The client's PRELOGIN contents are not read, so the same fixed answer
						// goes back whatever options it sent, where SQL Server answers the options
						// the client asked for.
						case 0x12: PreLogin(); break;
						case 0x10: if (!Login(msg)) return; break;
						case 0x01: SqlBatch(msg); break;
						case 0x03: Rpc(msg); break;
						case 0x06: w.Done(0xFD, TdsWriter.DoneAttn, 0, 0); w.Flush(); break;
						default: Console.Error.WriteLine("unhandled packet type " + r.Type); break;
					}
				}
			}
			catch (IOException) { }
			catch (Exception e) { Console.Error.WriteLine(e); }
			finally
			{
				server.Remove(this);
				Connection?.Dispose();
				client.Close();
			}
		}

		private void PreLogin()
		{
			// VERSION, ENCRYPTION (2 = not supported), INSTOPT, THREADID, MARS
			byte[][] values = { new byte[] { 11, 0, 0x08, 0x34, 0, 0 }, new byte[] { 2 }, new byte[] { 0 }, new byte[0], new byte[] { 0 } };
			int offset = values.Length * 5 + 1;
			for (int i = 0; i < values.Length; i++)
			{
				w.Byte(i);
				w.Byte(offset >> 8); w.Byte(offset);
				w.Byte(values[i].Length >> 8); w.Byte(values[i].Length);
				offset += values[i].Length;
			}
			w.Byte(0xFF);
			foreach (byte[] v in values) w.Bytes(v);
			w.Flush();
		}

		private static string LoginString(byte[] m, int at)
		{
			int off = BitConverter.ToUInt16(m, at), len = BitConverter.ToUInt16(m, at + 2);
			return Encoding.Unicode.GetString(m, off, len * 2);
		}

		private bool Login(byte[] m)
		{
			// No password is read or checked, and any login name is accepted once the database
			// file exists, unlike SQL Server, which authenticates the login first.
			HostName = LoginString(m, 36);
			LoginName = LoginString(m, 40);
			ProgramName = LoginString(m, 48);
			string db = LoginString(m, 68);
			if (db == "") db = "master";
			string file = server.FindDatabase(db);
			if (file == null)
			{
				w.Message(true, 4060, 11, "Cannot open database \"" + db + "\" requested by the login. The login failed.", Server.Name);
				w.Done(0xFD, TdsWriter.DoneError, 0, 0);
				w.Flush();
				return false;
			}
			Database = server.DatabaseName(db);
			Connection = server.Open(Database, this);
			server.Add(this);
			w.EnvChange(1, Database, "master");
			w.Message(false, 5701, 0, "Changed database context to '" + Database + "'.", Server.Name);
			w.CollationChange();
			w.EnvChange(2, "us_english", "");
			w.Message(false, 5703, 0, "Changed language setting to us_english.", Server.Name);
			w.LoginAck("Microsoft SQL Server");
			// The packet size is always reported as 4096, whatever size the login requested.
			w.EnvChange(4, "4096", "4096");
			w.Done(0xFD, 0, 0, 0);
			w.Flush();
			return true;
		}

		private static int SkipHeaders(byte[] m)
		{
			return (int)BitConverter.ToUInt32(m, 0);
		}

		private void SqlBatch(byte[] m)
		{
			int start = SkipHeaders(m);
			string sql = Encoding.Unicode.GetString(m, start, m.Length - start);
			new Executor(server, this, w, false).Run(sql, new Dictionary<string, object>());
			w.Flush();
		}

		private void Rpc(byte[] m)
		{
			var p = new ParamReader(m, SkipHeaders(m));
			int nameLen = p.UShort();
			string proc;
			if (nameLen == 0xFFFF)
			{
				int id = p.UShort();
				// Only procedure id 10 is known. Other ids, such as those of sp_prepare and
				// sp_execute, become names like proc12, unlike SQL Server, which runs each
				// built-in procedure.
				proc = id == 10 ? "sp_executesql" : "proc" + id;
			}
			else
				proc = p.Chars(nameLen);
			p.UShort();   // option flags
			var names = new List<string>();
			var values = new List<object>();
			while (p.More)
			{
				string name = p.Chars(p.Byte());
				p.Byte();   // status flags
				names.Add(name);
				values.Add(p.Value());
			}
			var ex = new Executor(server, this, w, true);
			if (proc.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
			{
				var args = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
				// The parameter definition list at index 1 is skipped, so declared types play no
				// part, where SQL Server converts each value to its declared type.
				for (int i = 2; i < names.Count; i++)
					args[names[i]] = values[i];
				ex.Run((string)values[0], args);
			}
			else
				ex.Procedure(proc, names, values);
			w.Flush();
		}
	}

	/// <summary>Reads RPC parameters: name, flags, TYPE_INFO and value.</summary>
	public class ParamReader
	{
		private readonly byte[] m;
		private int pos;
		public ParamReader(byte[] msg, int start) { m = msg; pos = start; }
		public bool More { get { return pos < m.Length && m[pos] != 0xFF && m[pos] != 0x80; } }
		public int Byte() { return m[pos++]; }
		public int UShort() { int v = BitConverter.ToUInt16(m, pos); pos += 2; return v; }
		public int Int() { int v = BitConverter.ToInt32(m, pos); pos += 4; return v; }
		public string Chars(int n) { string s = Encoding.Unicode.GetString(m, pos, n * 2); pos += n * 2; return s; }
		private byte[] Take(int n) { byte[] b = new byte[n]; Array.Copy(m, pos, b, 0, n); pos += n; return b; }

		private byte[] Plp()
		{
			long total = BitConverter.ToInt64(m, pos); pos += 8;
			if (total == -1) return null;
			var ms = new MemoryStream();
			int chunk;
			while ((chunk = Int()) != 0)
				ms.Write(Take(chunk), 0, chunk);
			return ms.ToArray();
		}

		public object Value()
		{
			int type = Byte();
			switch (type)
			{
				case 0x26: case 0x68: case 0x6D: case 0x6E: case 0x6F: case 0x24:
				{
					Byte();
					int len = Byte();
					if (len == 0) return null;
					return Fixed(type, Take(len));
				}
				case 0x30: return (long)Byte();
				case 0x34: return (long)(short)UShort();
				case 0x38: return (long)Int();
				case 0x7F: { long v = BitConverter.ToInt64(m, pos); pos += 8; return v; }
				case 0x32: return Byte() != 0;
				case 0x3E: return Fixed(0x6D, Take(8));
				case 0x3D: return Fixed(0x6F, Take(8));
				case 0x6A: case 0x6C:
				{
					Byte(); Byte();
					int scale = Byte();
					int len = Byte();
					if (len == 0) return null;
					int sign = Byte();
					byte[] b = new byte[16];
					Array.Copy(m, pos, b, 0, len - 1); pos += len - 1;
					decimal d = new decimal(BitConverter.ToInt32(b, 0), BitConverter.ToInt32(b, 4), BitConverter.ToInt32(b, 8), sign == 0, (byte)scale);
					return d;
				}
				case 0x28:
				{
					int len = Byte();
					if (len == 0) return null;
					byte[] b = Take(3);
					return new DateTime(1, 1, 1).AddDays(b[0] | b[1] << 8 | b[2] << 16);
				}
				case 0x29: case 0x2A: case 0x2B:
				{
					int scale = Byte();
					int len = Byte();
					if (len == 0) return null;
					byte[] b = Take(len);
					int tlen = type == 0x28 ? 0 : len - (type == 0x2A ? 3 : type == 0x2B ? 5 : 0);
					long t = 0;
					for (int i = tlen - 1; i >= 0; i--) t = (t << 8) | b[i];
					for (int i = scale; i < 7; i++) t *= 10;
					if (type == 0x29) return new TimeSpan(t);
					int days = b[tlen] | b[tlen + 1] << 8 | b[tlen + 2] << 16;
					return new DateTime(1, 1, 1).AddDays(days).AddTicks(t);
				}
				case 0xE7: case 0xA7: case 0xEF: case 0xAF: case 0xA5: case 0xAD:
				{
					int max = UShort();
					bool text = type != 0xA5 && type != 0xAD;
					if (text) Take(5);
					byte[] data;
					if (max == 0xFFFF)
						data = Plp();
					else
					{
						int len = UShort();
						data = len == 0xFFFF ? null : Take(len);
					}
					if (data == null) return null;
					if (!text) return data;
					return type == 0xE7 || type == 0xEF ? Encoding.Unicode.GetString(data) : Encoding.Latin1.GetString(data);
				}
				case 0x63: case 0x23: case 0x22:
				{
					Int();
					if (type != 0x22) Take(5);
					int len = Int();
					if (len == -1) return null;
					byte[] data = Take(len);
					return type == 0x63 ? Encoding.Unicode.GetString(data) : type == 0x23 ? (object)Encoding.Latin1.GetString(data) : data;
				}
				// Types not listed, such as xml and table-valued parameters, are refused here,
				// though SQL Server accepts them.
				default:
					throw new NotSupportedException("parameter type 0x" + type.ToString("X2"));
			}
		}

		private static object Fixed(int type, byte[] b)
		{
			switch (type)
			{
				case 0x26:
					return b.Length == 1 ? b[0] : b.Length == 2 ? BitConverter.ToInt16(b, 0) : b.Length == 4 ? BitConverter.ToInt32(b, 0) : BitConverter.ToInt64(b, 0);
				case 0x68: return b[0] != 0;
				case 0x6D: return b.Length == 4 ? (double)BitConverter.ToSingle(b, 0) : BitConverter.ToDouble(b, 0);
				case 0x6E:
					long v = b.Length == 4 ? BitConverter.ToInt32(b, 0) : ((long)BitConverter.ToInt32(b, 0) << 32) | BitConverter.ToUInt32(b, 4);
					return v / 10000m;
				case 0x6F:
					if (b.Length == 4)
						return new DateTime(1900, 1, 1).AddDays(BitConverter.ToUInt16(b, 0)).AddMinutes(BitConverter.ToUInt16(b, 2));
					return new DateTime(1900, 1, 1).AddDays(BitConverter.ToInt32(b, 0)).AddMilliseconds(Math.Round(BitConverter.ToUInt32(b, 4) / 0.3));
				default: return new Guid(b);
			}
		}
	}
}
