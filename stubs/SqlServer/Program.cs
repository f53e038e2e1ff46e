// Stand-in for Microsoft SQL Server (no package serves it here). It speaks TDS 7.4 on 127.0.0.1
// so that Mono's own System.Data.SqlClient connects to it unchanged, keeps one SQLite file per
// database in a data folder, and answers the SQL Browser request on UDP.
//
//   dotnet SqlServer.dll [--port 1433] [--browser-port 1434] [--data ./data]
//                        [--instance SQLEXPRESS] [--create NAME=script.sql]...
using System.Net;
using System.Net.Sockets;

namespace SqlServerStandIn
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			int port = 1433, browserPort = 1434;
			string data = "data", instance = "SQLEXPRESS";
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
			foreach (IPAddress address in LocalAddresses())
			{
				var listener = new TcpListener(address, port);
				listener.Start();
				new Thread(() => Accept(server, listener)) { IsBackground = true }.Start();
				Browser.Start(address, browserPort, instance, port);
			}
			Console.WriteLine("SQL Server stand-in listening on 127.0.0.1:" + port + ", data in " + Path.GetFullPath(data));
			Thread.Sleep(Timeout.Infinite);
			return 0;
		}

		/// <summary>
		/// 127.0.0.1 and this machine's own IPv4 addresses: Mono resolves the host name to the
		/// latter, so that "HOST\INSTANCE" and "HOST" reach the stand-in too.
		/// </summary>
		private static List<IPAddress> LocalAddresses()
		{
			var list = new List<IPAddress> { IPAddress.Loopback };
			foreach (var ni in System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces())
				foreach (var ua in ni.GetIPProperties().UnicastAddresses)
					if (ua.Address.AddressFamily == AddressFamily.InterNetwork && !list.Contains(ua.Address) && !IPAddress.IsLoopback(ua.Address))
						list.Add(ua.Address);
			return list;
		}

		private static void Accept(Server server, TcpListener listener)
		{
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
		public static void Start(IPAddress address, int udpPort, string instance, int tcpPort)
		{
			UdpClient udp;
			try
			{
				udp = new UdpClient(new IPEndPoint(address, udpPort));
			}
			catch (SocketException e)
			{
				Console.Error.WriteLine("SQL Browser not answered on " + address + ":" + udpPort + ": " + e.Message);
				return;
			}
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
					try { udp.Send(resp, resp.Length, from); }
					catch (SocketException e) { Console.Error.WriteLine("browser answer to " + from + ": " + e.Message); }
				}
			}) { IsBackground = true }.Start();
		}
	}
}
