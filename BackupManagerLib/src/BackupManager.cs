using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.ServiceProcess;
using System.Text;

namespace BackupManagerLib
{
	/// <summary>
	/// Backup and restore of the business databases (UniversalCPR*) of a SQL server, the backup
	/// schedule, and the stop and start of the QuabeVan service around a restore.
	/// </summary>
	public abstract class BackupManager
	{
		/// <summary>A business database of a server.</summary>
		public class DbInfo
		{
			public string ServerName { get; set; }
			public string DbName { get; set; }
			/// <summary>The database's logical file name, which the wizard shows.</summary>
			public string Description { get; set; }
			public string Status { get; set; }
		}

		public class MyPercentCompleteEventArgs : EventArgs
		{
			public int Percent { get; set; }
		}

		public delegate void PercentCompleteHandler(object sender, MyPercentCompleteEventArgs e);

		/// <summary>Raised with the server's "n percent processed." messages of a backup or restore.</summary>
		public event PercentCompleteHandler PercentComplete;

		/// <summary>The value of a schedule date that holds no date.</summary>
		public static readonly DateTime NullDate = DateTime.MinValue;

		/// <summary>The service of 005_QuabeVan, which holds connections to the business databases.</summary>
		public const string QuabeVanServiceName = "UOService";

		protected void OnPercentComplete(int percent)
		{
			if (PercentComplete != null)
				PercentComplete(this, new MyPercentCompleteEventArgs { Percent = percent });
		}

		public abstract int GetNumberOfConnections(DbInfo db);

		public abstract bool RestoreDataBase(string serverName, string dbName, string fileName);

		/// <summary>
		/// Backs the database up into the folder; a scheduled backup (automatic) gets the date and
		/// time in its file name, so that one does not overwrite the other. Returns the file.
		/// </summary>
		public abstract string BackupDataBase(string serverName, string dbName, string description, string folder, bool automatic);

		protected static string MasterConnectionString(string serverName)
		{
			return "Server=" + serverName + ";Database=master;User ID=uouser;Password=PLACEHOLDER_PASSWORD";
		}

		#region Servers and databases

		/// <summary>
		/// The SQL servers that answer the SQL Browser request (UDP 1434), a row each with Name
		/// (HOST\INSTANCE, or HOST for the default instance) and Version. The request goes to the
		/// address of the setting "SqlBrowserAddress", the broadcast address when unset.
		/// </summary>
		public static DataTable GetServerList()
		{
			DataTable servers = new DataTable("Servers");
			servers.Columns.Add("Name", typeof(string));
			servers.Columns.Add("Version", typeof(string));

			string address = ConfigurationManager.AppSettings["SqlBrowserAddress"];
			IPAddress target = string.IsNullOrEmpty(address) ? IPAddress.Broadcast : IPAddress.Parse(address);
			using (UdpClient udp = new UdpClient())
			{
				udp.EnableBroadcast = true;
				udp.Client.ReceiveTimeout = 2000;
				udp.Send(new byte[] { 0x02 }, 1, new IPEndPoint(target, 1434));
				try
				{
					while (true)
					{
						IPEndPoint from = new IPEndPoint(IPAddress.Any, 0);
						byte[] answer = udp.Receive(ref from);
						if (answer.Length < 3 || answer[0] != 0x05)
							continue;
						string text = Encoding.ASCII.GetString(answer, 3, Math.Min(answer.Length - 3, BitConverter.ToUInt16(answer, 1)));
						foreach (string instance in text.Split(new[] { ";;" }, StringSplitOptions.RemoveEmptyEntries))
						{
							string[] parts = instance.Split(';');
							string server = "", name = "", version = "";
							for (int i = 0; i + 1 < parts.Length; i += 2)
							{
								switch (parts[i].ToLowerInvariant())
								{
									case "servername": server = parts[i + 1]; break;
									case "instancename": name = parts[i + 1]; break;
									case "version": version = parts[i + 1]; break;
								}
							}
							if (server == "")
								continue;
							string full = name == "" || name.Equals("MSSQLSERVER", StringComparison.OrdinalIgnoreCase) ? server : server + "\\" + name;
							if (servers.Select("Name = '" + full.Replace("'", "''") + "'").Length == 0)
								servers.Rows.Add(full, version);
						}
					}
				}
				catch (SocketException)
				{
					// no more answers within the timeout
				}
			}
			return servers;
		}

		/// <summary>The business databases (UniversalCPR*) of a server, as 005's UOService finds them.</summary>
		public static List<DbInfo> GetDbList(string serverName)
		{
			List<DbInfo> dbs = new List<DbInfo>();
			using (SqlConnection conn = new SqlConnection(MasterConnectionString(serverName)))
			{
				conn.Open();
				SqlCommand cmd = conn.CreateCommand();
				cmd.CommandText = @"SELECT d.name as dbname, mf.name as logicalname
					FROM sys.master_files mf inner join sys.databases d on mf.database_id=d.database_id
					where (d.name like @pattern or d.name=@name) and mf.data_space_id=1
					order by d.name";
				cmd.Parameters.AddWithValue("@pattern", "UniversalCPR%");
				cmd.Parameters.AddWithValue("@name", "UniversalCPR");
				using (SqlDataReader r = cmd.ExecuteReader())
				{
					while (r.Read())
					{
						DbInfo db = new DbInfo();
						db.ServerName = serverName;
						db.DbName = r.GetString(0);
						db.Description = r.GetString(1);
						dbs.Add(db);
					}
				}
			}
			return dbs;
		}

		#endregion

		#region QuabeVan service

		public void StopQuabeVan()
		{
			ChangeQuabeVan(false);
		}

		public void StartQuabeVan()
		{
			ChangeQuabeVan(true);
		}

		private static void ChangeQuabeVan(bool start)
		{
			try
			{
				using (ServiceController sc = new ServiceController(QuabeVanServiceName))
				{
					if (start && sc.Status == ServiceControllerStatus.Stopped)
					{
						sc.Start();
						sc.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(30));
					}
					else if (!start && sc.Status == ServiceControllerStatus.Running)
					{
						sc.Stop();
						sc.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(30));
					}
				}
			}
			catch (NotImplementedException)
			{
				// Mono has no service control manager.
				Log((start ? "Start" : "Stop") + " of the service " + QuabeVanServiceName + " skipped: service control is not implemented on this platform.");
			}
		}

		#endregion

		#region Schedule

		/// <summary>
		/// The schedule file, shared by the service and the wizard: the setting "BackupScheduleFile",
		/// else BackupSchedule.xml in the common application data folder.
		/// </summary>
		public static string ScheduleFile
		{
			get
			{
				string file = ConfigurationManager.AppSettings["BackupScheduleFile"];
				if (string.IsNullOrEmpty(file))
					file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
						"Pelterel", "Universal CPR", "BackupSchedule.xml");
				return file;
			}
		}

		public static BackupScheduleDs LoadSchedule()
		{
			BackupScheduleDs ds = new BackupScheduleDs();
			if (File.Exists(ScheduleFile))
				ds.ReadXml(ScheduleFile, XmlReadMode.IgnoreSchema);
			return ds;
		}

		public static void SaveSchedule(BackupScheduleDs schedule)
		{
			string folder = Path.GetDirectoryName(Path.GetFullPath(ScheduleFile));
			Directory.CreateDirectory(folder);
			schedule.WriteXml(ScheduleFile, XmlWriteMode.IgnoreSchema);
		}

		#endregion

		/// <summary>The library's log, BackupManager.log in the working folder.</summary>
		protected static void Log(string message)
		{
			try
			{
				File.AppendAllText("BackupManager.log", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + message + Environment.NewLine);
			}
			catch (IOException)
			{
			}
		}
	}
}
