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

		[Fact]
		public void WrongPasswordFallsBackToTheLoginForm()
		{
			using (DialogAnswerer boxes = new DialogAnswerer(t => DialogResult.OK))
			{
				RunMain("admin", "wrong", sql.Server, "UniversalCPR");
				FormLogin login = UiThread.WaitFor<FormLogin>();
				Assert.Contains("Invalid user name or password!", boxes.Seen);
				UiThread.On(login, () =>
				{
					login.cbServer.Text = sql.Server + " (UniversalCPR)";
					login.tbUser.Text = "admin";
					login.tbPassword.Text = "admin";
					login.btnOK.PerformClick();
				});
				MainForm main = UiThread.WaitFor<MainForm>();
				Assert.Contains("General", Groups(main.repTree));
				UiThread.On(main, main.Close);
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
