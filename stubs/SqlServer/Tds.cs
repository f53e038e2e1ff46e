// Stand-in for Microsoft SQL Server: TDS 7.4 packets and tokens (the part of the protocol that
// System.Data.SqlClient uses).
using System.Net.Sockets;
using System.Text;

namespace SqlServerStandIn
{
	/// <summary>One column of a result set as TDS describes it.</summary>
	public enum ColType { Int, SmallInt, TinyInt, BigInt, Bit, Float, Real, Money, Decimal, DateTime, NVarChar, VarBinary, Guid }

	public class Column
	{
		public string Name;
		public ColType Type;
		public int Scale;
	}

	/// <summary>Reads whole client messages (one or more packets up to end-of-message).</summary>
	public class TdsReader
	{
		private readonly NetworkStream stream;
		public TdsReader(NetworkStream s) { stream = s; }

		public byte Type;

		private void Fill(byte[] buf, int len)
		{
			int got = 0;
			while (got < len)
			{
				int n = stream.Read(buf, got, len - got);
				if (n <= 0) throw new EndOfStreamException();
				got += n;
			}
		}

		/// <summary>Returns the message body, or null when the client closed the connection.</summary>
		public byte[] ReadMessage()
		{
			var body = new MemoryStream();
			byte[] head = new byte[8];
			while (true)
			{
				try { Fill(head, 8); }
				catch (Exception) { return null; }
				Type = head[0];
				int len = (head[2] << 8) | head[3];
				byte[] part = new byte[len - 8];
				Fill(part, part.Length);
				body.Write(part, 0, part.Length);
				if ((head[1] & 1) != 0)
					return body.ToArray();
			}
		}
	}

	/// <summary>Builds a server response and sends it as packets of type 4 (tabular result).</summary>
	public class TdsWriter
	{
		private readonly NetworkStream stream;
		private MemoryStream buf = new MemoryStream();
		public int PacketSize = 4096;

		public TdsWriter(NetworkStream s) { stream = s; }

		public void Byte(int b) { buf.WriteByte((byte)b); }
		public void Bytes(byte[] b) { buf.Write(b, 0, b.Length); }
		public void UShort(int v) { Byte(v); Byte(v >> 8); }
		public void Int(int v) { Bytes(BitConverter.GetBytes(v)); }
		public void Long(long v) { Bytes(BitConverter.GetBytes(v)); }
		public void BVarChar(string s) { s = s ?? ""; Byte(s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }
		public void UsVarChar(string s) { s = s ?? ""; UShort(s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }

		public static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

		public void Flush()
		{
			byte[] data = buf.ToArray();
			buf = new MemoryStream();
			int max = PacketSize - 8, pos = 0, id = 1;
			do
			{
				int n = Math.Min(max, data.Length - pos);
				byte[] packet = new byte[n + 8];
				packet[0] = 4;
				packet[1] = (byte)(pos + n >= data.Length ? 1 : 0);
				packet[2] = (byte)((n + 8) >> 8);
				packet[3] = (byte)(n + 8);
				// Bytes 4 and 5 of the header, the SPID, stay zero in each packet sent, whereas
				// SQL Server puts the session's process id there.
				packet[6] = (byte)id++;
				Array.Copy(data, pos, packet, 8, n);
				stream.Write(packet, 0, packet.Length);
				pos += n;
			} while (pos < data.Length);
		}

		public void EnvChange(int type, string newValue, string oldValue)
		{
			byte[] nv = Encoding.Unicode.GetBytes(newValue), ov = Encoding.Unicode.GetBytes(oldValue);
			Byte(0xE3);
			UShort(3 + nv.Length + ov.Length);
			Byte(type);
			BVarChar(newValue);
			BVarChar(oldValue);
		}

		public void CollationChange()
		{
			Byte(0xE3);
			UShort(1 + 1 + Collation.Length + 1);
			Byte(7);
			Byte(Collation.Length);
			Bytes(Collation);
			Byte(0);
		}

		/// <summary>INFO (class 0) or ERROR token.</summary>
		public void Message(bool error, int number, int cls, string text, string serverName)
		{
			int len = 4 + 1 + 1 + 2 + text.Length * 2 + 1 + serverName.Length * 2 + 1 + 4;
			Byte(error ? 0xAA : 0xAB);
			UShort(len);
			Int(number);
			Byte(1);
			Byte(cls);
			UsVarChar(text);
			BVarChar(serverName);
			Byte(0);
			// The line number is always 1 and the procedure name always empty; SQL Server reports
			// the batch line where the message arose and the procedure's name when there is one.
			Int(1);
		}

		public void LoginAck(string progName)
		{
			Byte(0xAD);
			UShort(1 + 4 + 1 + progName.Length * 2 + 4);
			Byte(1);
			Bytes(new byte[] { 0x74, 0x00, 0x00, 0x04 });
			BVarChar(progName);
			Bytes(new byte[] { 11, 0, 0x08, 0x34 });
		}

		public const int DoneMore = 0x1, DoneError = 0x2, DoneCount = 0x10, DoneAttn = 0x20;

		public void Done(int token, int status, int curCmd, long rows)
		{
			Byte(token);
			UShort(status);
			UShort(curCmd);
			Long(rows);
		}

		public void ColMetadata(List<Column> cols)
		{
			Byte(0x81);
			UShort(cols.Count);
			foreach (Column c in cols)
			{
				Int(0);
				// Every column is flagged nullable whatever its source; SQL Server sets this flag
				// from the column's own definition.
				UShort(0x0001 | 0x0008);   // nullable, updateable unknown
				switch (c.Type)
				{
					case ColType.Int: Byte(0x26); Byte(4); break;
					case ColType.SmallInt: Byte(0x26); Byte(2); break;
					case ColType.TinyInt: Byte(0x26); Byte(1); break;
					case ColType.BigInt: Byte(0x26); Byte(8); break;
					case ColType.Bit: Byte(0x68); Byte(1); break;
					case ColType.Float: Byte(0x6D); Byte(8); break;
					case ColType.Real: Byte(0x6D); Byte(4); break;
					case ColType.Money: Byte(0x6E); Byte(8); break;
					// Precision is always sent as 38 and only the scale comes from the column; SQL
					// Server sends the column's declared precision.
					case ColType.Decimal: Byte(0x6A); Byte(17); Byte(38); Byte(c.Scale); break;
					case ColType.DateTime: Byte(0x6F); Byte(8); break;
					// Every string column is described as nvarchar(max) and every binary one,
					// below, as varbinary(max), so their values go out as PLP chunks; SQL Server
					// sends a declared length for shorter columns and length-prefixed values for
					// them.
					case ColType.NVarChar: Byte(0xE7); UShort(0xFFFF); Bytes(Collation); break;
					case ColType.VarBinary: Byte(0xA5); UShort(0xFFFF); break;
					case ColType.Guid: Byte(0x24); Byte(16); break;
				}
				BVarChar(c.Name);
			}
		}

		private static readonly DateTime Base = new DateTime(1900, 1, 1);

		/// <summary>One ROW token; values are already of the .NET type the column's type gives.</summary>
		public void Row(List<Column> cols, object[] values)
		{
			Byte(0xD1);
			for (int i = 0; i < cols.Count; i++)
			{
				object v = values[i];
				ColType t = cols[i].Type;
				if (v == null || v is DBNull)
				{
					if (t == ColType.NVarChar || t == ColType.VarBinary)
						Long(-1);
					else
						Byte(0);
					continue;
				}
				switch (t)
				{
					case ColType.Int: Byte(4); Int((int)v); break;
					case ColType.SmallInt: Byte(2); UShort((short)v); break;
					case ColType.TinyInt: Byte(1); Byte((byte)v); break;
					case ColType.BigInt: Byte(8); Long((long)v); break;
					case ColType.Bit: Byte(1); Byte((bool)v ? 1 : 0); break;
					case ColType.Float: Byte(8); Bytes(BitConverter.GetBytes((double)v)); break;
					case ColType.Real: Byte(4); Bytes(BitConverter.GetBytes((float)v)); break;
					case ColType.Money:
						long m = (long)decimal.Round((decimal)v * 10000m);
						Byte(8); Int((int)(m >> 32)); Int((int)m);
						break;
					case ColType.Decimal:
						decimal d = decimal.Round((decimal)v, cols[i].Scale);
						decimal scaled = decimal.Truncate(Math.Abs(d) * Pow10(cols[i].Scale));
						int[] bits = decimal.GetBits(scaled);
						Byte(17); Byte(d < 0 ? 0 : 1);
						Int(bits[0]); Int(bits[1]); Int(bits[2]); Int(0);
						break;
					case ColType.DateTime:
						DateTime dt = (DateTime)v;
						int days = (int)(dt.Date - Base).TotalDays;
						uint ticks = (uint)Math.Round((dt - dt.Date).TotalMilliseconds * 0.3);
						Byte(8); Int(days); Int((int)ticks);
						break;
					case ColType.NVarChar: Plp(Encoding.Unicode.GetBytes((string)v)); break;
					case ColType.VarBinary: Plp((byte[])v); break;
					case ColType.Guid: Byte(16); Bytes(((Guid)v).ToByteArray()); break;
				}
			}
		}

		private static decimal Pow10(int n) { decimal r = 1; while (n-- > 0) r *= 10; return r; }

		private void Plp(byte[] data)
		{
			Long(data.Length);
			if (data.Length > 0)
			{
				Int(data.Length);
				Bytes(data);
			}
			Int(0);
		}
	}
}
