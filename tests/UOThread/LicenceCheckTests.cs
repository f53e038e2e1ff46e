using System;
using System.Configuration;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Tests.StandIns;
using Xunit;

namespace Tests.UOThread
{
	public class LicenceServerFixture : IDisposable
	{
		/// <summary>The port of the licence web service's address in UOThread's settings.</summary>
		public readonly int Port = 8085;
		private readonly Process process;

		public LicenceServerFixture()
		{
			process = StandIn.Start("LicenceServer", Port.ToString(), Port);
		}

		public void Dispose()
		{
			if (!process.HasExited)
				process.Kill();
		}
	}

	[Collection("SqlServer")]
	public class LicenceCheckTests : IClassFixture<LicenceServerFixture>
	{
		private readonly SqlServerFixture sql;
		private readonly LicenceServerFixture licence;

		public LicenceCheckTests(SqlServerFixture sql, LicenceServerFixture licence)
		{
			this.sql = sql;
			this.licence = licence;
			File.Delete("UOThread.log");
		}

		/// <summary>
		/// Runs Program.Main as the program does, in an application domain of its own (its web
		/// service client changes the domain's configuration system under Mono); returns the
		/// splash's text (null when none), closing it.
		/// </summary>
		private static string RunMain(string arg, string config = "UOThread.exe.config")
		{
			AppDomainSetup setup = new AppDomainSetup();
			setup.ApplicationBase = AppDomain.CurrentDomain.BaseDirectory;
			setup.ConfigurationFile = System.IO.Path.Combine(setup.ApplicationBase, config);
			AppDomain domain = AppDomain.CreateDomain("UOThread", null, setup);
			try
			{
				// MainRunner derives from MarshalByRefObject, so Run executes inside the new
				// domain and only the returned string crosses back.
				MainRunner runner = (MainRunner)domain.CreateInstanceAndUnwrap(typeof(MainRunner).Assembly.FullName, typeof(MainRunner).FullName);
				return runner.Run(arg);
			}
			finally
			{
				// Unloaded even when Run throws, so no domain outlives its test.
				AppDomain.Unload(domain);
			}
		}

		public class MainRunner : MarshalByRefObject
		{
			public string Run(string arg)
			{
				MethodInfo main = typeof(global::UOThread.Program).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
				// Main is private and static and takes a string array, so the single argument is
				// wrapped in an array, which is itself the one element of Invoke's argument array.
				Thread t = new Thread(() => main.Invoke(null, new object[] { new[] { arg } }));
				t.SetApartmentState(ApartmentState.STA);
				t.Start();
				string shown = null;
				// Checks every 200 ms until Main's thread ends. Each visible splash found has its
				// label taken and a close queued on its thread, so the last splash seen is the one
				// returned.
				while (!t.Join(200))
				{
					Form splash = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f is global::UOThread.SplashForm);
					if (splash != null && splash.Visible)
					{
						shown = ((global::UOThread.SplashForm)splash).lblDays.Text;
						splash.BeginInvoke((Action)splash.Close);
					}
				}
				return shown;
			}
		}

		private static string Log()
		{
			return File.Exists("UOThread.log") ? File.ReadAllText("UOThread.log") : "";
		}

		[Fact]
		public void RefusedCheckStoresWhatCameBackAndBlocks()
		{
			// The run starts with no stored limit and no web id.
			sql.Scalar("UPDATE Business_Center SET UZ = '', WebID = NULL");

			string splash = RunMain(sql.Server + ";0;UniversalCPR");

			Assert.Equal("The maximum number of licensed users has been reached!", splash);
			// the refusal's limit of 0, stored encrypted
			string uz = (string)sql.Scalar("SELECT UZ FROM Business_Center");
			// Decrypting the stored value with these parameters must give 0.
			Assert.Equal("0", global::UOThread.RijndaelSimple.Decrypt(uz, "PASSPHRASE", "SALT_VALUE", "SHA1", 2, "INIT_VECTOR_0000", 256));
			// Main stores a GUID as the WebID.
			Assert.True(Guid.TryParse((string)sql.Scalar("SELECT WebID FROM Business_Center"), out Guid webId));
			// no new date came back: the expired licence stays as it was
			Assert.Equal("AKBZAKBZCYAKCYAK", sql.Scalar("SELECT EZ FROM Business_Center"));
			Assert.Equal("01010101010101010101", sql.Scalar("SELECT LZ FROM Business_Center"));
		}

		[Fact]
		public void HostCountLeavesOutThisHostAndSqlTools()
		{
			string cs = sql.ConnectionString();
			// Four connections: another host of the app, a SQL tool's host, this host (no
			// Workstation ID, so SqlClient sends the machine name), and another host on master.
			// The expected count of 1, naming FrontDesk, shows that only the first is counted.
			using (SqlConnection other = new SqlConnection(cs + ";Workstation ID=FrontDesk;Application Name=Universal Scheduling"))
			using (SqlConnection tool = new SqlConnection(cs + ";Workstation ID=AdminPC;Application Name=SQL Server Management Studio"))
			using (SqlConnection self = new SqlConnection(cs + ";Application Name=Universal Scheduling"))
			using (SqlConnection elsewhere = new SqlConnection(sql.ConnectionString("master") + ";Workstation ID=Lab;Application Name=Universal Scheduling"))
			{
				other.Open(); tool.Open(); self.Open(); elsewhere.Open();
				RunMain(sql.Server + ";0;UniversalCPR");
			}

			string log = Log();
			Assert.Contains("counting hosts", log);
			// The newline after 1 keeps a count such as 10 or 12 from matching.
			Assert.Contains("hosts:1" + Environment.NewLine, log);
			Assert.Contains("host: FrontDesk", log);
		}

		[Fact]
		public void WithoutAServerTheConfiguredConnectionIsUsed()
		{
			string dir = AppDomain.CurrentDomain.BaseDirectory;
			File.WriteAllText(Path.Combine(dir, "UOThread.configured.config"), File.ReadAllText(Path.Combine(dir, "UOThread.exe.config"))
				.Replace("<appSettings>", "<appSettings><add key=\"ConnectionString\" value=\"Server=" + sql.Server + ";Database=UniversalCPR;User ID=sa;Password=sa\" />"));

			// An empty argument gives Main no server, so it has only the configured connection to
			// use.
			RunMain("", "UOThread.configured.config");

			Assert.Contains("Connection succesfull", Log());
		}

		[Fact]
		public void MissingDatabaseIsLoggedAndEnds()
		{
			string splash = RunMain(sql.Server + ";0;NoSuchDatabase");

			// Null means no splash was seen before Main returned.
			Assert.Null(splash);
			Assert.Contains("exception: Cannot open database \"NoSuchDatabase\"", Log());
		}
	}
}
