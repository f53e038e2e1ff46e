using System;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Reportus;
using Stimulsoft.Report;
using Tests.StandIns;
using Xunit;

namespace Tests.Reportus
{
	/// <summary>Reportus's start, login and report explorer.</summary>
	[Collection("SqlServer")]
	public class ExplorerTests : UiTests
	{
		private readonly SqlServerFixture sql;

		public ExplorerTests(SqlServerFixture sql)
		{
			this.sql = sql;
		}

		private static void RunMain(params string[] args)
		{
			MethodInfo main = typeof(StimulReport).Assembly.GetType("Reportus.Program").GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
			UiThread.Start(() => main.Invoke(null, new object[] { args }));
		}

		private static string[] Groups(TreeView tree)
		{
			return tree.Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray();
		}

		[Fact]
		public void CommandLineLoginOpensTheExplorer()
		{
			RunMain("admin", "admin", sql.Server, "UniversalCPR");
			MainForm main = UiThread.WaitFor<MainForm>();
			try
			{
				Assert.Contains("General", Groups(main.repTree));
				Assert.Contains(sql.Server, Settings.ConnectionString);
				Assert.True(Settings.Access_ReportBuilder && Settings.Access_ImportExport && Settings.Access_OrganizeRep && Settings.Access_AccessControl);
			}
			finally
			{
				UiThread.On(main, main.Close);
			}
		}

		/// <summary>
		/// Runs the program as the user starts it, in an application domain of its own whose
		/// configuration is the program's own Reportus.exe.config, and answers its login window
		/// with admin/admin on each server in turn. Gives the message boxes seen, the connection
		/// string and the groups that the explorer opened with.
		/// </summary>
		public class LoginRunner : MarshalByRefObject
		{
			public string[][] Run(string[] args, string[] servers)
			{
				using (DialogAnswerer boxes = new DialogAnswerer(t => DialogResult.OK))
				{
					try
					{
						RunMain(args);
						foreach (string server in servers)
						{
							FormLogin login = UiThread.WaitFor<FormLogin>();
							UiThread.On(login, () =>
							{
								login.cbServer.Text = server + " (UniversalCPR)";
								login.tbUser.Text = "admin";
								login.tbPassword.Text = "admin";
								login.btnOK.PerformClick();
							});
						}
						MainForm main = UiThread.WaitFor<MainForm>();
						lock (boxes.Seen)
							return new[] { boxes.Seen.ToArray(), new[] { Settings.ConnectionString }, Groups(main.repTree) };
					}
					finally
					{
						UiThread.CloseAll();
					}
				}
			}
		}

		[Fact]
		public void WrongPasswordFallsBackToTheLoginFormWhichTakesTheServerChosenThere()
		{
			AppDomainSetup setup = new AppDomainSetup();
			setup.ApplicationBase = AppDomain.CurrentDomain.BaseDirectory;
			setup.ConfigurationFile = Path.Combine(setup.ApplicationBase, "Reportus.exe.config");
			AppDomain domain = AppDomain.CreateDomain("Reportus", null, setup);
			try
			{
				LoginRunner runner = (LoginRunner)domain.CreateInstanceAndUnwrap(typeof(LoginRunner).Assembly.FullName, typeof(LoginRunner).FullName);
				// a server with nothing there first, then the right one
				string[][] seen = runner.Run(new[] { "admin", "wrong", sql.Server, "UniversalCPR" }, new[] { "127.0.0.1," + StandIn.FreePort(), sql.Server });
				Assert.Equal("Invalid user name or password!", seen[0][0]);
				Assert.Equal(2, seen[0].Length);   // the second is the Connection Error of the first server
				Assert.Contains("Server=" + sql.Server + ";", seen[1][0]);
				Assert.Contains("General", seen[2]);
			}
			finally
			{
				AppDomain.Unload(domain);
			}
		}

		[Fact]
		public void ConnectionStringTakesTheChosenServerAndDatabase()
		{
			Settings.BuildConnectionString("other,1433", "UniversalCPR2");
			Assert.Equal("Server=other,1433;Database=UniversalCPR2;Integrated Security=False;User ID=sa;Password=sa", Settings.ConnectionString);
			Settings.BuildConnectionString(sql.Server, "UniversalCPR");
		}
	}
}
