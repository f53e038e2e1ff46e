/*
 * A DataSet built in code with one Schedule table, which holds one row per database. Each row has
 * the server, the database name, a description, a destination folder, an enabled flag, the last
 * backup date and one time column per weekday. The overrides in ScheduleDataTable make every row
 * the table creates a ScheduleRow, whose properties read and write the named columns.
 */
using System;
using System.Data;

namespace BackupManagerLib
{
	/// <summary>
	/// The backup schedule: a row per database, with one time per weekday (a column named after
	/// the day, "Monday" to "Sunday"; DBNull or NullDate for no backup that day).
	/// </summary>
	[Serializable]
	public class BackupScheduleDs : DataSet
	{
		private static readonly string[] Days = { "Monday", "Tuesday", "Wednesday", "Thursday", "Friday", "Saturday", "Sunday" };

		public BackupScheduleDs()
		{
			DataSetName = "BackupScheduleDs";
			Schedule = new ScheduleDataTable();
			Tables.Add(Schedule);
		}

		public ScheduleDataTable Schedule { get; private set; }

		public class ScheduleDataTable : DataTable
		{
			public ScheduleDataTable() : base("Schedule")
			{
				Columns.Add("ServerName", typeof(string));
				Columns.Add("DbName", typeof(string));
				Columns.Add("DbDescription", typeof(string));
				Columns.Add("DestinationFolder", typeof(string));
				// These defaults fill rows added without the values, so the IsEnabled and
				// LastBackupDate casts never meet DBNull on such rows. LastBackupDate starts at
				// BackupManager.NullDate.
				Columns.Add("IsEnabled", typeof(bool)).DefaultValue = true;
				Columns.Add("LastBackupDate", typeof(DateTime)).DefaultValue = NullDate;
				// The day columns have no default, so a day that was never set reads as DBNull.
				// The column names match the member names of DayOfWeek.
				foreach (string day in Days)
					Columns.Add(day, typeof(DateTime));
			}

			private static DateTime NullDate { get { return BackupManager.NullDate; } }

			protected override Type GetRowType()
			{
				return typeof(ScheduleRow);
			}

			/// <summary>
			/// NewRow builds its rows through this method, so casting any row of this table to
			/// ScheduleRow succeeds.
			/// </summary>
			protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
			{
				return new ScheduleRow(builder);
			}
		}

		public class ScheduleRow : DataRow
		{
			internal ScheduleRow(DataRowBuilder builder) : base(builder)
			{
			}

			public string ServerName { get { return (string)this["ServerName"]; } set { this["ServerName"] = value; } }
			public string DbName { get { return (string)this["DbName"]; } set { this["DbName"] = value; } }
			/// <summary>
			/// The other getters cast directly and throw on DBNull; this one uses as and returns
			/// null instead.
			/// </summary>
			public string DbDescription { get { return this["DbDescription"] as string; } set { this["DbDescription"] = value; } }
			public string DestinationFolder { get { return (string)this["DestinationFolder"]; } set { this["DestinationFolder"] = value; } }
			public bool IsEnabled { get { return (bool)this["IsEnabled"]; } set { this["IsEnabled"] = value; } }
			public DateTime LastBackupDate { get { return (DateTime)this["LastBackupDate"]; } set { this["LastBackupDate"] = value; } }
		}
	}
}
