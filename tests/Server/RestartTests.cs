using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using CyreVio;
using Tests.StandIns;
using Xunit;

namespace Tests.Server
{
	/// <summary>RESTART_SERVER ends the service's process (it calls Environment.Exit), so the service runs under mono-service here.</summary>
	[Collection("SqlServer")]
	public class RestartTests
	{
		private readonly SqlServerFixture sql;

		public RestartTests(SqlServerFixture sql)
		{
			this.sql = sql;
		}

		[Fact]
		public void RestartServerEndsTheServiceAndOtherClientsLoseTheirConnection()
		{
			string dir = Path.Combine(Path.GetTempPath(), "quabevan-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			int port = StandIn.FreePort();
			File.WriteAllText(Path.Combine(dir, QuabeVanFixture.ConfigFile), "<root><settings MapReloadInterval=\"3600000\" AdjusterResponseInterval=\"3600000\" "
				+ "mPendingInterval=\"3600000\" Port1=\"" + port + "\" Port2=\"" + (port + 1) + "\" Sept2010=\"09/01/2010\" "
				+ "debug=\"False\" AdjResDuplicateMaxCounter=\"10000\" /></root>");
			ProcessStartInfo psi = new ProcessStartInfo("mono-service", "--no-daemon -l:\"" + Path.Combine(dir, "service.lock") + "\" -d:\"" + dir + "\" \""
				+ Path.Combine(StandIn.Root, "005_QuabeVan", "bin", "Debug", "net48", "QuabeVan.exe") + "\"");
			psi.UseShellExecute = false;
			psi.EnvironmentVariables["MONO_EVENTLOG_TYPE"] = "local:" + Path.Combine(dir, "events");
			using (Process service = Process.Start(psi))
			{
				try
				{
					GalneVo frontDesk = null, billing = null;
					for (int i = 0; i < 150 && billing == null; i++)
					{
						Thread.Sleep(200);
						frontDesk = new GalneVo();
						if (frontDesk.Connect("localhost", port, "FrontDesk", "(local)\\SQLEXPRESS", "UniversalCPR") == 0)
						{
							billing = new GalneVo();
							Assert.Equal(0, billing.Connect("localhost", port, "Billing", "(local)\\SQLEXPRESS", "UniversalCPR"));
						}
					}
					ManualResetEvent lost = new ManualResetEvent(false);
					billing.ConnectionLostEvent += delegate { lost.Set(); };

					frontDesk.RestartServer();

					Assert.True(service.WaitForExit(30000), "the service did not end");
					Assert.Equal(1, service.ExitCode);
					Assert.Contains(Directory.GetFiles(Path.Combine(dir, "events"), "*", SearchOption.AllDirectories), f => File.ReadAllText(f).Contains("QuabeVan Stopped"));
					billing.TestConnection("anyone there?");
					Assert.True(lost.WaitOne(30000));
				}
				finally
				{
					if (!service.HasExited)
						service.Kill();
					Directory.Delete(dir, true);
				}
			}
		}
	}
}
