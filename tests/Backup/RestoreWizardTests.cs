/*
 * Each test backs up UniversalCPR2 while its Marker table holds 42 and then sets the value to 0.
 * It then opens the restore wizard at step 3 with a chosen path and clicks Finish. Success shows
 * as 42 coming back in Marker; refusal or cancellation leaves it at 0. The server name is written
 * to the registry before each window is created, so the wizard starts with that server already
 * chosen. Exec opens a fresh unpooled connection for every statement.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BackupManagerApp;
using BackupManagerLib;
using Microsoft.Win32;
using Tests.StandIns;
using Xunit;

namespace Tests.Backup
{
	/// <summary>
	/// xUnit shares the collection's fixture across its classes and does not run their tests in
	/// parallel, so the tests do not compete for the one server.
	/// </summary>
	[Collection("SqlServer")]
	public class RestoreWizardTests : UiTests
	{
		private readonly SqlServerFixture sql;
		/// <summary>
		/// The local SQLEXPRESS instance, which the server-list test expects to find on the list.
		/// </summary>
		private readonly string server = Environment.MachineName + "\\SQLEXPRESS";
		/// <summary>
		/// xUnit builds a new instance for each test, so each test writes its own backup file.
		/// </summary>
		private readonly string backupFile = Path.Combine(Path.GetTempPath(), "restore-" + Guid.NewGuid().ToString("N") + ".bak");

		public RestoreWizardTests(SqlServerFixture sql)
		{
			this.sql = sql;
		}

		private object Exec(string db, string text)
		{
			// With pooling off, closing the connection ends its session, so no idle session stays
			// open for the restore to find as another user.
			using (SqlConnection c = new SqlConnection(sql.ConnectionString(db) + ";Pooling=false"))
			{
				c.Open();
				using (SqlCommand cmd = new SqlCommand(text, c))
					return cmd.ExecuteScalar();
			}
		}

		/// <summary>UniversalCPR2 holding 42, backed up to the file, then changed to 0.</summary>
		private void MakeBackup()
		{
			// sys.databases returns the count as an int, so it is compared through its text "0".
			if (Exec("master", "SELECT COUNT(*) FROM sys.databases WHERE name = 'UniversalCPR2'").ToString() == "0")
				Exec("master", "CREATE DATABASE UniversalCPR2");
			Exec("UniversalCPR2", "CREATE TABLE IF NOT EXISTS Marker (Value int)");
			Exec("UniversalCPR2", "DELETE Marker; INSERT INTO Marker VALUES (42)");
			// The backup is taken while Marker holds 42, and the value is then changed, so a real
			// restore is the only way 42 can come back.
			Exec("master", "BACKUP DATABASE UniversalCPR2 TO DISK = '" + backupFile + "'");
			Exec("UniversalCPR2", "UPDATE Marker SET Value = 0");
		}

		private static T Field<T>(object o, string name)
		{
			// GetField returns null for an unknown name, so a mistyped field name fails here with
			// a NullReferenceException.
			return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
		}

		/// <summary>The window, with the server the user chose last time, moved to step 3 on UniversalCPR2.</summary>
		private WizardForm OpenAtFile(string path)
		{
			// The value is written before the form is constructed, so the wizard reads it as the
			// user's last choice.
			using (RegistryKey k = Registry.CurrentUser.CreateSubKey("Software\\Pelterel\\BackupManagerPlus"))
				k.SetValue("SqlServer", server);
			WizardForm form = new WizardForm();
			form.Show();
			// The first Next leaves the server step; the second, after the database is picked,
			// reaches step 3, where IsReady must be true before the path is typed.
			form.BtnNext.PerformClick();
			Assert.Equal(2, form.Wizard.StepNumber);
			ComboBox businesses = Field<ComboBox>(form.Wizard, "cbDatabases");
			businesses.SelectedItem = businesses.Items.Cast<BackupManager.DbInfo>().Single(d => d.DbName == "UniversalCPR2");
			form.BtnNext.PerformClick();
			Assert.True(form.Wizard.IsReady);
			Field<TextBox>(form.Wizard, "tbPath").Text = path;
			return form;
		}

		[Fact]
		public void ServerListHasTheStandIn()
		{
			var names = BackupManager.GetServerList().Rows.Cast<System.Data.DataRow>().Select(r => (string)r["Name"]).ToList();
			Assert.Contains(server, names);
			Assert.Contains(BackupManager.GetDbList(server), d => d.DbName == "UniversalCPR" && d.Description == "UniversalCPR");
		}

		[Fact]
		public void FinishRestoresTheFileWithProgress()
		{
			MakeBackup();
			using (DialogAnswerer boxes = new DialogAnswerer(t => DialogResult.OK))
			using (WizardForm form = OpenAtFile(backupFile))
			{
				form.BtnFinish.PerformClick();

				Assert.Equal("Restore completed.", form.LblResult.Text);
				Assert.Equal(4, form.Wizard.StepNumber);
				Assert.Equal(100, Field<ProgressBar>(form.Wizard, "progressBar1").Value);
				Assert.Contains("Restore of the database completed successfully!", boxes.Seen);
			}
			// Read after the form is disposed: 42 means the database was restored from the backup
			// taken before the change to 0.
			Assert.Equal(42, Convert.ToInt32(Exec("UniversalCPR2", "SELECT Value FROM Marker")));
			Assert.Equal(server, Registry.CurrentUser.OpenSubKey("Software\\Pelterel\\BackupManagerPlus").GetValue("SqlServer"));
		}

		[Fact]
		public void MissingOrEmptyPathIsRefused()
		{
			MakeBackup();
			// An empty path and a path to a file that does not exist are both expected to keep the
			// wizard on step 3 with a single message box.
			foreach (string path in new[] { "", backupFile + ".missing" })
			{
				using (DialogAnswerer boxes = new DialogAnswerer(t => DialogResult.OK))
				using (WizardForm form = OpenAtFile(path))
				{
					form.BtnFinish.PerformClick();

					Assert.Equal("Restore failed. ", form.LblResult.Text);
					Assert.Equal(3, form.Wizard.StepNumber);
					Assert.Equal(new[] { "Please select a valid backup file!" }, boxes.Seen);
				}
			}
		}

		[Fact]
		public void OtherUsersConnectedAsksAndNoCancels()
		{
			MakeBackup();
			using (SqlConnection other = new SqlConnection(sql.ConnectionString("UniversalCPR2") + ";Pooling=false"))
			using (DialogAnswerer boxes = new DialogAnswerer(t => t.StartsWith("Other users") ? DialogResult.No : DialogResult.OK))
			using (WizardForm form = OpenAtFile(backupFile))
			{
				// Opened after the wizard has been set up, so this connection is a session on
				// UniversalCPR2 when Finish is clicked.
				other.Open();
				form.BtnFinish.PerformClick();

				Assert.Equal("Restore failed. Restore database cancelled!", form.LblResult.Text);
				Assert.Equal("Other users connected to database! Do you want to continue?", boxes.Seen[0]);
			}
			// Marker still holds 0, so answering No restored nothing.
			Assert.Equal(0, Convert.ToInt32(Exec("UniversalCPR2", "SELECT Value FROM Marker")));
		}
	}
}
