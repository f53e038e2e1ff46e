/*
 * Saves a schedule of five rows through BackupManager, runs BackupAgent.Execute on a background
 * thread and checks that the pass backs up only the row that is due. The test polls the saved
 * schedule until the due row carries today's date, then stops the agent. It restores the one file
 * written under a new database name, reads a known value from it, and then checks the last backup
 * dates and the empty folders of the skipped rows.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Threading;
using BackupManagerLib;
using BackupService;
using Tests.StandIns;
using Xunit;

namespace Tests.Backup
{
	[Collection("SqlServer")]
	public class BackupServiceTests
	{
		private readonly SqlServerFixture sql;
		/// <summary>
		/// A fresh folder per test instance, so files from earlier runs cannot land in Files(...)
		/// and break the Single or Empty checks.
		/// </summary>
		private readonly string root = Path.Combine(Path.GetTempPath(), "backups-" + Guid.NewGuid().ToString("N"));

		public BackupServiceTests(SqlServerFixture sql)
		{
			this.sql = sql;
		}

		private BackupScheduleDs.ScheduleRow Row(BackupScheduleDs ds, string name, bool enabled, DateTime last, object today)
		{
			var row = (BackupScheduleDs.ScheduleRow)ds.Schedule.NewRow();
			row.ServerName = sql.Server;
			row.DbName = "UniversalCPR";
			row.DbDescription = name;
			row.DestinationFolder = Path.Combine(root, name);
			row.IsEnabled = enabled;
			row.LastBackupDate = last;
			// Only today's weekday column is set: a time of day on the 1900-01-01 date means a
			// backup is due from that time on, and DBNull means none is due today.
			row[DateTime.Today.DayOfWeek.ToString()] = today;
			ds.Schedule.Rows.Add(row);
			return row;
		}

		private static string[] Files(string folder)
		{
			return Directory.Exists(folder) ? Directory.GetFiles(folder) : new string[0];
		}

		private static bool BackedUpToday(string name)
		{
			try
			{
				return BackupManager.LoadSchedule().Schedule.Rows.Cast<BackupScheduleDs.ScheduleRow>().Single(r => r.DbDescription == name).LastBackupDate.Date == DateTime.Today;
			}
			catch (Exception e) when (e is System.Xml.XmlException || e is IOException)
			{
				// False means "not yet", so the polling loop simply tries again.
				return false;   // read while the service writes it
			}
		}

		[Fact]
		public void ServicePassBacksUpWhatIsDueOnceADay()
		{
			DateTime midnight = new DateTime(1900, 1, 1, 0, 0, 0);
			DateTime yesterday = DateTime.Today.AddDays(-1);
			BackupScheduleDs ds = new BackupScheduleDs();
			Row(ds, "due", true, yesterday, midnight);
			Row(ds, "doneToday", true, DateTime.Today.AddMinutes(1), midnight);
			// 23:59:59 is not reached during the test, so this row must stay at NullDate.
			Row(ds, "laterToday", true, BackupManager.NullDate, new DateTime(1900, 1, 1, 23, 59, 59));
			Row(ds, "notToday", true, BackupManager.NullDate, DBNull.Value);
			Row(ds, "disabled", false, BackupManager.NullDate, midnight);
			BackupManager.SaveSchedule(ds);

			// IsBackground keeps a hung agent from holding the test process open.
			Thread agent = new Thread(BackupAgent.Execute) { IsBackground = true };
			agent.Start();
			string due = Path.Combine(root, "due");
			// the pass stores the row's date once the backup file is written
			for (int i = 0; i < 300 && !BackedUpToday("due"); i++)
				Thread.Sleep(100);
			BackupAgent.Stop();

			string backup = Files(due).Single();
			Assert.StartsWith("UniversalCPR_" + DateTime.Now.ToString("yyyyMMdd"), Path.GetFileName(backup));
			Assert.True(new FileInfo(backup).Length > 0);
			// a copy of the database: it opens as one
			using (SqlConnection c = new SqlConnection(sql.ConnectionString("master") + ";Pooling=false"))
			{
				c.Open();
				new SqlCommand("RESTORE DATABASE UniversalCPR3 FROM DISK = '" + backup + "'", c).ExecuteNonQuery();
			}
			using (SqlConnection c = new SqlConnection(sql.ConnectionString("UniversalCPR3") + ";Pooling=false"))
			{
				c.Open();
				Assert.Equal("Sample Clinic", new SqlCommand("SELECT BusinessName FROM Business_Center", c).ExecuteScalar());
			}

			// Gives any schedule write still under way time to finish before the final read, which
			// does not catch read errors.
			Thread.Sleep(500);
			BackupScheduleDs saved = BackupManager.LoadSchedule();
			var rows = saved.Schedule.Rows.Cast<BackupScheduleDs.ScheduleRow>().ToDictionary(r => r.DbDescription);
			Assert.Equal(DateTime.Today, rows["due"].LastBackupDate.Date);
			Assert.Equal(DateTime.Today.AddMinutes(1), rows["doneToday"].LastBackupDate);
			Assert.Equal(BackupManager.NullDate, rows["laterToday"].LastBackupDate);
			foreach (string skipped in new[] { "doneToday", "laterToday", "notToday", "disabled" })
				Assert.Empty(Files(Path.Combine(root, skipped)));
		}
	}
}
