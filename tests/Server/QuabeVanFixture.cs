using System;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using QuabeVan;
using Tests.StandIns;

namespace Tests.Server
{
	/// <summary>
	/// The HCAI stand-in (on the port of the tests' HCAIUrl setting) and 005's service, started
	/// as mono-service starts it (OnStart) on rows the tests make first.
	/// </summary>
	public class QuabeVanFixture : IDisposable
	{
		public const string ConfigFile = "C:\\Program Files\\Pelterel\\Universal CPR\\ouserver_config.xml";
		public readonly string StateFile = Path.Combine(Path.GetTempPath(), "hcai-" + Guid.NewGuid().ToString("N") + ".xml");
		public UOService Service;
		public int Port;
		public SqlServerFixture Sql;
		private Process hcai;

		public string MapServer { get { return Environment.MachineName.ToUpper() + "\\SQLEXPRESS"; } }

		private static bool Free(int port)
		{
			try
			{
				TcpListener l = new TcpListener(IPAddress.Any, port);
				l.Start();
				l.Stop();
				return true;
			}
			catch (SocketException)
			{
				return false;
			}
		}

		public void Start(SqlServerFixture sql, Action makeRows)
		{
			if (Service != null)
				return;
			Sql = sql;
			makeRows();
			hcai = StandIn.Start("HCAI", "18090 \"" + StateFile + "\"", 18090);
			do Port = StandIn.FreePort(); while (!Free(Port + 1));
			WriteConfig(ConfigFile, Port);
			Service = new UOService();
			// the tests run the adjuster-response pass themselves, when they choose
			((Timer)typeof(UOService).GetField("mAdResTimer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Service)).Dispose();
			typeof(UOService).GetMethod("OnStart", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Service, new object[] { new string[0] });
			// its server thread opens the ports just after OnStart returns
			for (int i = 0; i < 100 && !System.Net.NetworkInformation.IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpListeners().Any(e => e.Port == Port + 1); i++)
				Thread.Sleep(100);
		}

		/// <summary>The service's config file: its two ports from port on, timers that wait an hour.</summary>
		public static void WriteConfig(string file, int port)
		{
			File.WriteAllText(file, "<root><settings MapReloadInterval=\"3600000\" AdjusterResponseInterval=\"3600000\" "
				+ "mPendingInterval=\"3600000\" Port1=\"" + port + "\" Port2=\"" + (port + 1) + "\" Sept2010=\"09/01/2010\" "
				+ "debug=\"False\" AdjResDuplicateMaxCounter=\"10000\" /></root>");
		}

		public global::CyreVio.GalneVo Connect(string name)
		{
			global::CyreVio.GalneVo client = new global::CyreVio.GalneVo();
			int result = client.Connect("localhost", Port, name, "(local)\\SQLEXPRESS", "UniversalCPR");
			if (result != 0)
				throw new InvalidOperationException("connect failed: " + result);
			return client;
		}

		/// <summary>The document's status in the service's map, -1 when it is not there.</summary>
		public int MapStatus(long id, string type)
		{
			HCAITableInfo map = Service.GetMap(MapServer, "UNIVERSALCPR");
			try
			{
				HCAITableLineItem li = map.FindLineItem(id, type);
				return li == null ? -1 : li.OCFStatus;
			}
			finally
			{
				Service.ReleaseMap(map);
			}
		}

		public object Scalar(string sql)
		{
			return Sql.Scalar(sql);
		}

		public void Dispose()
		{
			if (Service != null)
				typeof(UOService).GetMethod("OnStop", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Service, null);
			if (hcai != null && !hcai.HasExited)
				hcai.Kill();
			File.Delete(StateFile);
		}
	}
}
