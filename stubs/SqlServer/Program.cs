// Stand-in for Microsoft SQL Server (no package serves it here). It speaks TDS 7.4 on 127.0.0.1
// so that Mono's own System.Data.SqlClient connects to it unchanged, keeps one SQLite file per
// database in a data folder, and answers the SQL Browser request on UDP.
//
//   dotnet SqlServer.dll [--port 1433] [--browser-port 1434] [--data ./data]
//                        [--instance MSSQLSERVER] [--create NAME=script.sql]...
using System.Net;
using System.Net.Sockets;

namespace SqlServerStandIn
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			int port = 1433, browserPort = 1434;
			string data = "data", instance = "MSSQLSERVER";
			var creates = new List<string>();
			for (int i = 0; i + 1 < args.Length; i += 2)
			{
				switch (args[i])
				{
					case "--port": port = int.Parse(args[i + 1]); break;
					case "--browser-port": browserPort = int.Parse(args[i + 1]); break;
					case "--data": data = args[i + 1]; break;
					case "--instance": instance = args[i + 1]; break;
					case "--create": creates.Add(args[i + 1]); break;
					default: Console.Error.WriteLine("unknown option " + args[i]); return 1;
				}
			}
			var server = new Server(data);
			foreach (string c in creates)
			{
				int eq = c.IndexOf('=');
				server.CreateFromScript(c.Substring(0, eq), c.Substring(eq + 1));
			}
			var listener = new TcpListener(IPAddress.Loopback, port);
			listener.Start();
			Browser.Start(browserPort, instance, port);
			Console.WriteLine("SQL Server stand-in listening on 127.0.0.1:" + port + ", data in " + Path.GetFullPath(data));
			while (true)
			{
				TcpClient client = listener.AcceptTcpClient();
				var session = new Session(server, client);
				new Thread(session.Run) { IsBackground = true }.Start();
			}
		}
	}

	/// <summary>Stand-in for the SQL Server Browser: answers the server and instance requests.</summary>
	public static class Browser
	{
		public static void Start(int udpPort, string instance, int tcpPort)
		{
			var udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, udpPort));
			new Thread(() =>
			{
				while (true)
				{
					IPEndPoint from = new IPEndPoint(IPAddress.Any, 0);
					byte[] req;
					try { req = udp.Receive(ref from); } catch (SocketException) { continue; }
					if (req.Length == 0 || req[0] < 2 || req[0] > 4)
						continue;
					string name = instance;
					if (req[0] == 4)
						name = System.Text.Encoding.ASCII.GetString(req, 1, req.Length - 1).TrimEnd('\0');
					string text = "ServerName;" + Environment.MachineName + ";InstanceName;" + name +
						";IsClustered;No;Version;" + Server.Version + ";tcp;" + tcpPort + ";;";
					byte[] body = System.Text.Encoding.ASCII.GetBytes(text);
					byte[] resp = new byte[3 + body.Length];
					resp[0] = 5;
					resp[1] = (byte)body.Length;
					resp[2] = (byte)(body.Length >> 8);
					body.CopyTo(resp, 3);
					udp.Send(resp, resp.Length, from);
				}
			}) { IsBackground = true }.Start();
		}
	}
}
