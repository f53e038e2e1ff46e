/*
 * Backs up and restores SQL Server databases by sending BACKUP DATABASE and RESTORE DATABASE as
 * T-SQL over a connection made from MasterConnectionString, and counts a database's other
 * sessions. Both operations call OnPercentComplete(0) and then Execute, which sends the server's
 * info messages to OnInfoMessage; that handler turns each "n percent processed." line into a
 * further OnPercentComplete call. Log runs only after the command returns without an exception.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using System.Text.RegularExpressions;

namespace BackupManagerLib
{
	/// <summary>
	/// The backup manager of SQL Server's management objects. SMO needs Windows libraries, so this
	/// does the same work with T-SQL through System.Data.SqlClient: BACKUP DATABASE and RESTORE
	/// DATABASE WITH STATS, whose "n percent processed." messages are the progress.
	/// </summary>
	public class BackupManagerSMO : BackupManager
	{
		/// <summary>
		/// Anchored at the start of the message. With STATS = 10 the server sends "10 percent
		/// processed.", "20 percent processed." and so on, and group 1 captures the number.
		/// </summary>
		private static readonly Regex PercentRx = new Regex(@"^(\d+) percent processed\.");

		private void OnInfoMessage(object sender, SqlInfoMessageEventArgs e)
		{
			// One event can carry several messages, and only the matching ones report progress, so
			// lines such as the pages summary are skipped.
			foreach (SqlError error in e.Errors)
			{
				Match m = PercentRx.Match(error.Message);
				if (m.Success)
					OnPercentComplete(Math.Min(100, int.Parse(m.Groups[1].Value)));
			}
		}

		private void Execute(string serverName, string sql, params SqlParameter[] parameters)
		{
			using (SqlConnection conn = new SqlConnection(MasterConnectionString(serverName)))
			{
				// The handler is attached before the command runs so that its STATS messages reach
				// OnInfoMessage while ExecuteNonQuery waits.
				conn.InfoMessage += OnInfoMessage;
				conn.Open();
				using (SqlCommand cmd = new SqlCommand(sql, conn))
				{
					// A timeout of 0 means no time limit, so the 30-second default cannot cut off
					// a long backup or restore.
					cmd.CommandTimeout = 0;
					cmd.Parameters.AddRange(parameters);
					cmd.ExecuteNonQuery();
				}
			}
		}

		/// <summary>The connections to the database, other than this one.</summary>
		public override int GetNumberOfConnections(DbInfo db)
		{
			using (SqlConnection conn = new SqlConnection(MasterConnectionString(db.ServerName)))
			{
				conn.Open();
				// @@SPID leaves this counting connection out. A name that matches no database
				// makes DB_ID return NULL, so the count is 0.
				using (SqlCommand cmd = new SqlCommand(
					"SELECT COUNT(*) FROM master..sysprocesses WHERE dbid = DB_ID(@db) AND spid <> @@SPID", conn))
				{
					cmd.Parameters.AddWithValue("@db", db.DbName);
					return Convert.ToInt32(cmd.ExecuteScalar());
				}
			}
		}

		public override bool RestoreDataBase(string serverName, string dbName, string fileName)
		{
			OnPercentComplete(0);
			Execute(serverName, "RESTORE DATABASE @db FROM DISK = @file WITH REPLACE, STATS = 10",
				new SqlParameter("@db", dbName), new SqlParameter("@file", fileName));
			Log("Database " + dbName + " on " + serverName + " restored from " + fileName);
			return true;
		}

		public override string BackupDataBase(string serverName, string dbName, string description, string folder, bool automatic)
		{
			Directory.CreateDirectory(folder);
			// Automatic backups get a 24-hour yyyyMMdd_HHmmss stamp, so their file names sort by
			// time. Manual backups always reuse dbName.bak.
			string name = automatic ? dbName + "_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".bak" : dbName + ".bak";
			string file = Path.Combine(folder, name);
			OnPercentComplete(0);
			// INIT overwrites earlier backup sets in the file. A parameter whose value is null is
			// not sent, so a missing description is passed as DBNull.
			Execute(serverName, "BACKUP DATABASE @db TO DISK = @file WITH DESCRIPTION = @descr, INIT, STATS = 10",
				new SqlParameter("@db", dbName), new SqlParameter("@file", file),
				new SqlParameter("@descr", (object)description ?? DBNull.Value));
			Log("Database " + dbName + " on " + serverName + " backed up to " + file);
			return file;
		}
	}
}
