using System;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests.StandIns
{
	/// <summary>Starts the stand-ins of stubs/ (built by the solution) for the tests.</summary>
	public static class StandIn
	{
		public static string Root
		{
			get
			{
				string dir = AppDomain.CurrentDomain.BaseDirectory;
				// Walks up from the test binaries until a folder holds All.sln, so the solution
				// file must lie above the test output folder.
				while (!File.Exists(Path.Combine(dir, "All.sln")))
					dir = Path.GetDirectoryName(dir);
				return dir;
			}
		}

		public static int FreePort()
		{
			// Port 0 lets the operating system choose a free port. The listener stops at once, so
			// the port is only known to be free at that moment.
			TcpListener l = new TcpListener(IPAddress.Loopback, 0);
			l.Start();
			int port = ((IPEndPoint)l.LocalEndpoint).Port;
			l.Stop();
			return port;
		}

		/// <summary>Runs stubs/name's program with dotnet and waits until it listens on port.</summary>
		public static Process Start(string name, string arguments, int port)
		{
			string dll = Path.Combine(Root, "stubs", name, "bin", "Debug", "net10.0", name + ".dll");
			ProcessStartInfo psi = new ProcessStartInfo("dotnet", "\"" + dll + "\" " + arguments);
			psi.UseShellExecute = false;
			psi.RedirectStandardOutput = true;
			psi.RedirectStandardError = true;
			psi.WorkingDirectory = Root;
			Process p = Process.Start(psi);
			p.OutputDataReceived += delegate { };
			p.ErrorDataReceived += delegate(object s, DataReceivedEventArgs e) { if (e.Data != null) Console.Error.WriteLine(name + ": " + e.Data); };
			p.BeginOutputReadLine();
			p.BeginErrorReadLine();
			// Up to 300 connect tries, 100 ms apart (about 30 seconds). A child that has exited
			// fails at once with its exit code.
			for (int i = 0; i < 300; i++)
			{
				try
				{
					using (TcpClient c = new TcpClient("127.0.0.1", port))
						return p;
				}
				catch (SocketException)
				{
					if (p.HasExited)
						throw new InvalidOperationException(name + " stand-in ended with " + p.ExitCode);
					Thread.Sleep(100);
				}
			}
			throw new TimeoutException(name + " stand-in does not listen on " + port);
		}
	}

	/// <summary>The SQL Server stand-in with a fresh UniversalCPR made from db/UniversalCPR.sql.</summary>
	public class SqlServerFixture : IDisposable
	{
		public readonly int Port = StandIn.FreePort();
		// SqlClient asks the SQL Browser on UDP 1434 for named instances
	public readonly int BrowserPort = 1434;
		public readonly string DataDir = Path.Combine(Path.GetTempPath(), "sqlstandin-" + Guid.NewGuid().ToString("N"));
		private readonly Process process;

		public SqlServerFixture()
		{
			process = StandIn.Start("SqlServer", "--port " + Port + " --browser-port " + BrowserPort + " --data \"" + DataDir
				+ "\" --create UniversalCPR=db/UniversalCPR.sql", Port);
		}

		public string Server { get { return "127.0.0.1," + Port; } }

		public string ConnectionString(string database = "UniversalCPR")
		{
			return "Server=" + Server + ";Database=" + database + ";User ID=sa;Password=sa";
		}

		/// <summary>The first value the SQL gives on UniversalCPR; args are @p0, @p1...</summary>
		public object Scalar(string text, params object[] args)
		{
			using (SqlConnection c = new SqlConnection(ConnectionString()))
			using (SqlCommand cmd = new SqlCommand(text, c))
			{
				c.Open();
				// Parameters are named by position: Scalar("... WHERE ReportID = @p0", 501) binds
				// @p0 to 501.
				for (int i = 0; i < args.Length; i++)
					cmd.Parameters.AddWithValue("@p" + i, args[i]);
				return cmd.ExecuteScalar();
			}
		}

		public void Dispose()
		{
			if (!process.HasExited)
				process.Kill();
			// The killed process may still hold the data files, so an IOException here is ignored.
			try { Directory.Delete(DataDir, true); } catch (IOException) { }
		}
	}

	[CollectionDefinition("SqlServer")]
	public class SqlServerCollection : ICollectionFixture<SqlServerFixture>
	{
	}
}
