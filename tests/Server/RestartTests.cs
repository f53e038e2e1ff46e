/*
 * Starts the QuabeVan service as a separate mono-service process, with its own config on a free
 * port, and connects two GalneVo clients named FrontDesk and Billing. FrontDesk then sends
 * RestartServer. The test expects the process to exit with code 1, a "QuabeVan Stopped" entry in
 * the local event log, and a DISCONNECT notice on Billing. Whether it passes or fails, a
 * still-running service is killed and the temp directory is removed.
 */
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
		/// <param name="sql">the SQL Server stand-in that the service finds</param>
		public RestartTests(SqlServerFixture sql)
		{
		}

		[Fact]
		public void RestartServerEndsTheServiceAndTellsTheOtherClients()
		{
			// A unique temp directory holds the config, the lock file and the event-log files, so
			// separate runs do not share them.
			string dir = Path.Combine(Path.GetTempPath(), "quabevan-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			int port = StandIn.FreePort();
			QuabeVanFixture.WriteConfig(Path.Combine(dir, QuabeVanFixture.ConfigFile), port);
			ProcessStartInfo psi = new ProcessStartInfo("mono-service", "--no-daemon -l:\"" + Path.Combine(dir, "service.lock") + "\" -d:\"" + dir + "\" \""
				+ Path.Combine(StandIn.Root, "005_QuabeVan", "bin", "Debug", "net48", "QuabeVan.exe") + "\"");
			psi.UseShellExecute = false;
			// Mono's local event log writes entries as files under this folder, which the
			// assertion after the exit searches.
			psi.EnvironmentVariables["MONO_EVENTLOG_TYPE"] = "local:" + Path.Combine(dir, "events");
			using (Process service = Process.Start(psi))
			{
				try
				{
					GalneVo frontDesk = null, billing = null;
					// Allows the service time to start listening: up to 150 tries 200 ms apart,
					// about 30 seconds, until FrontDesk connects. Billing must then connect on its
					// first try.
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
					ManualResetEvent told = new ManualResetEvent(false);
					billing.NetEvent += delegate(string s) { if (s == Commands.DISCONNECT) told.Set(); };

					frontDesk.RestartServer();

					Assert.True(service.WaitForExit(30000), "the service did not end");
					Assert.Equal(1, service.ExitCode);
					Assert.Contains(Directory.GetFiles(Path.Combine(dir, "events"), "*", SearchOption.AllDirectories), f => File.ReadAllText(f).Contains("QuabeVan Stopped"));
					// the service's stop says DISCONNECT to each client before it ends
					Assert.True(told.WaitOne(30000));
				}
				finally
				{
					// Kill only a process still running, for example when an assertion failed
					// before the restart ended it.
					if (!service.HasExited)
						service.Kill();
					Directory.Delete(dir, true);
				}
			}
		}
	}
}
