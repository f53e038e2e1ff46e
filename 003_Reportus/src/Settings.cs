/*
 * Holds the application's shared static state: the access mask, the connection string and the
 * server and database names, the report path, the user name and a lazily loaded metadata set.
 * BuildConnectionString registers the string under "DbConn", and Login, GetBusinessName and the
 * metadata load all open that name, so it must run first. Login fills the access mask that the
 * Access_ properties read, and it leaves them all false when it fails. TypeConvertor translates
 * between CLR types, DbType and SqlDbType using one ordered table.
 */
using System;
using System.Data;
using System.IO;
using System.Text.RegularExpressions;
using System.Configuration;
using System.Collections;
using System.Windows.Forms;
using Rsdn.Framework;
using Rsdn.Framework.Data;

namespace Reportus
{
	public static class Settings
	{
		private static string repPath;
		private static DataSet metaData = null;
		
		/// <summary>
		/// Bit mask taken from the Users.RmpAccess column: 0x01 report builder, 0x02 import/export,
		/// 0x04 organizing reports, 0x08 access control. For example, 5 (0x01|0x04) grants the
		/// report builder and organizing rights only.
		/// </summary>
		private static int rmpAccess = 0;

		public static bool Access_ImportExport
		{
			get{ return ((rmpAccess & 0x02) > 0); }			
		}

		public static bool Access_ReportBuilder
		{
			get{ return ((rmpAccess & 0x01) > 0); }			
		}

		public static bool Access_OrganizeRep
		{
			get{ return ((rmpAccess & 0x04) > 0); }			
		}

		public static bool Access_AccessControl
		{
			get{ return ((rmpAccess & 0x08) > 0); }			
		}

		/// <summary>
		/// Loaded on the first read, so BuildConnectionString must already have run. loadMetaData
		/// assigns the field before its queries run, so after a failed load later reads return the
		/// partly filled set and do not retry.
		/// </summary>
		public static DataSet MetaData
		{
			get
			{
				if (metaData == null)
				{
					loadMetaData();
				}
				return metaData;
			}
		}
		
		
		//---- application environment variables		
		public static string UserName = "";
		//---------------------------------------
		
		public static string ReportPath
		{
			get{ return repPath; }
			set{ repPath = value; }
		}

		//---- database environment variables
		public static string DbName
		{
			get;
			set;
		}

		public static string ServerName
		{
			get;
			set;
		}

		public static string ConnectionString = "";
		//----------------------------------
		
		/// <summary>
		/// Provides translation between SqlDbTypes, DbTypes
		/// and Types
		/// see http://www.sqlteam.com/item.asp?ItemID=11157
		/// </summary>
		public sealed class TypeConvertor
		{
			/// <summary>
			/// Every Find scans this list in insertion order and returns the first match. When a
			/// key appears more than once, the earlier entry wins.
			/// </summary>
			static ArrayList _DbTypeList = new ArrayList();

			struct DbTypeMapEntry
			{
				public Type	Type;
				public DbType	DbType;
				public SqlDbType SqlDbType;

				public DbTypeMapEntry(Type type, DbType dbType, SqlDbType sqlDbType)
				{
					this.Type = type;
					this.DbType = dbType;
					this.SqlDbType = sqlDbType;
				}
			}

			static TypeConvertor()
			{
				DbTypeMapEntry entry = new DbTypeMapEntry(typeof(bool), DbType.Boolean, SqlDbType.Bit);
				_DbTypeList.Add(entry);
				entry = new DbTypeMapEntry(typeof(Byte), DbType.Byte, SqlDbType.TinyInt);
				_DbTypeList.Add(entry);
				entry = new DbTypeMapEntry(typeof(Byte[]), DbType.Binary, SqlDbType.Image);
				_DbTypeList.Add(entry);
				entry = new DbTypeMapEntry(typeof(DateTime), DbType.DateTime, SqlDbType.DateTime);
				_DbTypeList.Add(entry);
				entry = new DbTypeMapEntry(typeof(Decimal), DbType.Decimal, SqlDbType.Decimal);
				_DbTypeList.Add(entry);			
				entry = new DbTypeMapEntry(typeof(double), DbType.Double, SqlDbType.Float);
				_DbTypeList.Add(entry);
				entry = new DbTypeMapEntry(typeof(Guid), DbType.Guid, SqlDbType.UniqueIdentifier);
				_DbTypeList.Add(entry);
				entry = new DbTypeMapEntry(typeof(Int16), DbType.Int16, SqlDbType.SmallInt);
				_DbTypeList.Add(entry);
				entry = new DbTypeMapEntry(typeof(Int32), DbType.Int32, SqlDbType.Int);
				_DbTypeList.Add(entry);
				entry = new DbTypeMapEntry(typeof(Int64), DbType.Int64, SqlDbType.BigInt);
				_DbTypeList.Add(entry);
				entry = new DbTypeMapEntry(typeof(Object), DbType.Object, SqlDbType.Variant);
				_DbTypeList.Add(entry);
				// String is listed with VarChar before NVarChar, so ToSqlDbType(typeof(string))
				// gives VarChar. Looking up NVarChar still finds its own entry.
				entry = new DbTypeMapEntry(typeof(String), DbType.String, SqlDbType.VarChar);
				_DbTypeList.Add(entry);		
				entry = new DbTypeMapEntry(typeof(String), DbType.String, SqlDbType.NVarChar);
				_DbTypeList.Add(entry);
				// Money shares Decimal and DbType.Decimal with the earlier entry, so only lookups
				// by SqlDbType.Money or by the name "money" reach it. ToSqlDbType(DbType.Decimal)
				// returns Decimal.
				entry = new DbTypeMapEntry(typeof(System.Decimal), DbType.Decimal, SqlDbType.Money);
				_DbTypeList.Add(entry);
			}
		
			private TypeConvertor()
			{        
			}
		
			public static System.Type ToNetType(System.Data.DbType dbType)
			{
				DbTypeMapEntry entry = Find(dbType);
				return entry.Type;
			}
		
			public static System.Type ToNetType(System.Data.SqlDbType sqlDbType)
			{
				DbTypeMapEntry entry = Find(sqlDbType);
				return entry.Type; 
			}
		
			/// <summary>
			/// Matches the name against the SqlDbType enum names without regard to case. For
			/// example, "nvarchar" finds the NVarChar entry and yields String.
			/// </summary>
			public static System.Type ToNetType(string dbTypeName)
			{
				DbTypeMapEntry entry = Find(dbTypeName);
				return entry.Type;
			}
		
			public static System.Data.DbType ToDbType(System.Type type)
			{
				DbTypeMapEntry entry = Find(type);
				return entry.DbType;
			}
		
			public static System.Data.DbType ToDbType(SqlDbType sqlDbType)
			{
				DbTypeMapEntry entry = Find(sqlDbType);
				return entry.DbType;
			}
		
			public static System.Data.SqlDbType ToSqlDbType(System.Type type)
			{
				DbTypeMapEntry entry = Find(type);
				return entry.SqlDbType;
			}
		
			public static System.Data.SqlDbType ToSqlDbType(DbType dbType)
			{
				DbTypeMapEntry entry = Find(dbType);
				return entry.SqlDbType;
			}
		
			/// <summary>
			/// The entry is a struct and cannot be null, so the match is held boxed in an object to
			/// tell "not found" from a hit. Every Find throws ApplicationException when nothing
			/// matches.
			/// </summary>
			private static DbTypeMapEntry Find(System.Type type)
			{
				object retObj = null;
				for (int i=0; i<_DbTypeList.Count; i++)
				{
					DbTypeMapEntry entry = (DbTypeMapEntry) _DbTypeList[i];
					if (entry.Type == type)
					{
						retObj = entry; 
						break; 
					} 
				}
				if (retObj == null)
				{
					throw new System.ApplicationException("Referenced an unsupported Type");
				}
				return (DbTypeMapEntry) retObj;
			}
		
			private static DbTypeMapEntry Find(DbType dbType)
			{ 
				object retObj = null;
				for (int i=0; i<_DbTypeList.Count; i++)
				{
					DbTypeMapEntry entry = (DbTypeMapEntry) _DbTypeList[i];
					if (entry.DbType == dbType) 
					{ 
						retObj = entry; 
						break; 
					} 
				}
				if (retObj == null) 
				{ 
					throw new System.ApplicationException("Referenced an unsupported DbType");
				}
				return (DbTypeMapEntry) retObj;
			}
		
			private static DbTypeMapEntry Find(string dbTypeName)
			{ 
				object retObj = null;
				for (int i=0; i<_DbTypeList.Count; i++)
				{
					DbTypeMapEntry entry = (DbTypeMapEntry) _DbTypeList[i];
					if (entry.SqlDbType.ToString().ToUpper() == dbTypeName.ToUpper()) 
					{ 
						retObj = entry; 
						break; 
					} 
				}
				if (retObj == null) 
				{ 
					throw new System.ApplicationException("Referenced an unsupported DbType");
				}
				return (DbTypeMapEntry) retObj;
			}
		
			private static DbTypeMapEntry Find(System.Data.SqlDbType sqlDbType)
			{
				object retObj = null;
				for (int i=0; i<_DbTypeList.Count; i++) { 
					DbTypeMapEntry entry = (DbTypeMapEntry) _DbTypeList[i];
					if (entry.SqlDbType == sqlDbType) 
					{ 
						retObj = entry; 
						break; 
					} 
				}
				if (retObj == null) 
				{ 
					throw new System.ApplicationException("Referenced an unsupported SqlDbType");
				}
				return (DbTypeMapEntry) retObj;
			}
		}
		
        public static string GetServerName()
        {
            //---- for Server Name ----
            string confFile = @"c:\Program Files\Pelterel\Universal CPR\DB_Path.ini";
            // Reads the whole file and uses the value only if "ServerName =" occurs exactly once.
            // Because "." stops at a line break, the capture runs to the end of that line, and
            // Trim drops a trailing carriage return. Zero or several matches, a missing file or a
            // read error all give "(local)".
            if (File.Exists(confFile))
            {
                try
                {
                    string text = "";
                    using (StreamReader sr = new StreamReader(confFile))
                    {
                        text = sr.ReadToEnd();
                    }
                    //---
                    Regex regex = new Regex(@"ServerName\s*=\s*(.+)", RegexOptions.IgnoreCase);
                    MatchCollection srvName = regex.Matches(text); 
                    if (srvName.Count == 1)
                    {
                        return srvName[0].Groups[1].ToString().Trim();
                    }
                }
                catch (Exception)
                {
                }
            }
            return "(local)";
        }
		
        /// <summary>
        /// Each tab-separated line with at least five fields becomes "field1 (field4)". For
        /// example, "True\tSRV1\tx\ty\tMain" gives "SRV1 (Main)". A read error is swallowed and the
        /// entries collected so far are returned.
        /// </summary>
        public static ArrayList GetServerList()
        {
            ArrayList retList = new ArrayList();
            //---- for Server Name ----
            string srvConn = @"c:\Program Files\Pelterel\Universal CPR\SrvConn.txt";
            if (File.Exists(srvConn))
            {
                try
                {
                    using (StreamReader sr = new StreamReader(srvConn))
                    {
                        while (!sr.EndOfStream)
                        {
                            string line = sr.ReadLine();
                            string[] components = line.Split('\t');
                            // A blank or short line names no server.
                            if (components.Length < 5)
                                continue;
                            // Lines flagged TRUE, in any case, are inserted at index 0, so the
                            // last flagged line ends up first in the list.
                            if (components[0].ToUpper() == "TRUE")
                            {
                                retList.Insert(0, components[1] + " (" + components[4] + ")");
                            }
                            else
                            {
                                retList.Add(components[1] + " (" + components[4] + ")");
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
            return retList;
        }
        
        public static void BuildConnectionString(string server, string dbName)
        {
            if (string.IsNullOrEmpty(server))
            {
                server = GetServerName();
            }
            //---- test original file
            try
            {	
                System.Configuration.Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                if (config.AppSettings.Settings["ConnectionString"] != null)
                {
                    ConnectionString = config.AppSettings.Settings["ConnectionString"].Value;
                    // The configured string is rewritten only where "Server=" is followed by
                    // ";Data". For example, with server S and database D,
                    // "Server=A;Database=B;Integrated Security=SSPI" becomes
                    // "Server=S;Database=B;..." and then, at the next regex,
                    // "Server=S;Database=D;Integrated Security=SSPI". Strings laid out differently
                    // are kept unchanged.
                    Regex regex = new Regex(@"Server\s*=\s*(.+);\s*Data", RegexOptions.IgnoreCase);
                    if (regex.IsMatch(ConnectionString) && server != "")
                        ConnectionString = regex.Replace(ConnectionString, "Server=" + server + ";Data");
                    regex = new Regex(@"Database\s*=\s*(.+);\s*Integrated", RegexOptions.IgnoreCase);
                    if (regex.IsMatch(ConnectionString) && server != "")
                        ConnectionString = regex.Replace(ConnectionString, "Database=" + dbName + ";Integrated");
                }
                
                // These are set only when reading the configuration succeeds. After a
                // ConfigurationErrorsException they keep their previous values.
                Settings.ServerName = server;
                Settings.DbName = dbName;
                
            }
            catch (ConfigurationErrorsException ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
            // When no configured string was read, one is built from the server and database with
            // its own user and password entries. Either way, the result is then registered as
            // "DbConn".
            if (ConnectionString == "")
            {
                ConnectionString = "Server=" + server + ";Database=" + dbName + ";User ID=<db-user>;Password=<db-password>";
            }
            //---------------------------------------------			
            Rsdn.Framework.Data.DbManager.AddConnectionString("DbConn", Settings.ConnectionString);			
        }
		
		/// <summary>
		/// Login on the system
		/// </summary>
		/// <param name="user">user name</param>
		/// <param name="pass">password</param>
		/// <returns>Login success or not</returns>
		public static bool Login(string user, string pass)
		{
			// UserName is stored before the query runs, so it holds the attempted name even when
			// the login fails.
			UserName = user;
			DataTable dt = new DataTable();
			string sql = "SELECT ReportManagerAccess, RmpAccess FROM Users WHERE UserName=@user AND Password=@pass AND Status=1";
			bool rc = false;
			using (DbManager db = new DbManager("DbConn"))
			{
				try
				{
					db.SetCommand(CommandType.Text, sql, db.Parameter("@user", user), db.Parameter("@pass", pass)).ExecuteDataTable(dt);
					// Success needs exactly one active row with matching credentials and
					// ReportManagerAccess equal to 1. Zero rows gives the invalid-credentials
					// message, and any other result gives the permission message. Every error is
					// shown in a box and the method returns false.
					if (dt.Rows.Count == 1 && Convert.ToInt16(dt.Rows[0]["ReportManagerAccess"]) == 1)
					{
						// This is an unboxing cast, so the column must come back as an int. Any
						// other value throws, and the catch below turns that into a failed login.
						rmpAccess = (int) dt.Rows[0]["RmpAccess"];
						rc = true;
					}
					else
					{
						if (dt.Rows.Count == 0)
						{
							throw new Exception("Invalid user name or password!");
						}
						else
						{
							throw new Exception("This user does not have permissions to aceess Report Manager!");
						}
					}
				}
				catch (Exception e)
				{
					System.Windows.Forms.MessageBox.Show(e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					rc = false;
				}				
			}
			return rc;
		}

		public static string GetBusinessName()
		{
			string bussName = "???";
			string sql = "SELECT TOP 1 BusinessName FROM Business_Center";
			using (DbManager db = new DbManager("DbConn"))
			{
				try
				{
					object val = db.SetCommand(CommandType.Text, sql).ExecuteScalar();
					// With no row the scalar is null and "???" is kept. A database NULL fails the
					// string cast, so after the error box "???" is returned as well.
					if (val != null)
					{
						bussName = (string)val;
					}
				}
				catch (Exception e)
				{
					System.Windows.Forms.MessageBox.Show(e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}				
			}
			return bussName;			
		}

		/// <summary>
		/// Builds tables named "ObjectsTree" (RM_Objects), "Parameters", one table per listed
		/// object holding its sp_help description, and "Fields", in that order.
		/// </summary>
		private static void loadMetaData()
		{
			metaData = new DataSet("MetaData");
			DataSet ds = new DataSet();
			using (DbManager db = new DbManager("DbConn"))
			{
				try 
				{
					DataTable dt = new DataTable();
					string sql = "SELECT * FROM RM_Objects";
					db.SetCommand(CommandType.Text, sql).ExecuteDataTable(dt);
					dt.TableName = "ObjectsTree";
					metaData.Tables.Add(dt);
					//---
					sql = "SELECT * FROM RM_Parameters";
					db.SetCommand(CommandType.Text, sql).ExecuteDataTable(metaData.Tables.Add("Parameters"));
					//---
					foreach (DataRow dr in dt.Rows)
					{
						// The loop enumerates the rows of the original ObjectsTree table.
						// Assigning dt inside the loop does not change what is enumerated.
						ds.Tables.Clear();
						string name = dr["ObjectName"].ToString();
						// Object names that are already present, whether repeated rows or names
						// equal to an earlier table, are skipped. This avoids adding a duplicate
						// table name to the set.
						if (!metaData.Tables.Contains(name))
						{
							sql = "EXEC sp_help @objname";
							db.SetCommand(CommandType.Text, sql, db.Parameter("@objname", name)).ExecuteDataSet(ds);
							// Index 1 takes sp_help's second result set, which for a table lists
							// its columns. The table is removed from ds first because a DataTable
							// can belong to only one DataSet.
							dt = ds.Tables[1];
							ds.Tables.Remove(dt.TableName);
							dt.TableName = name;
							metaData.Tables.Add(dt);						
						}
					}
					//---
					sql = "SELECT * FROM RM_Fields";
					db.SetCommand(CommandType.Text, sql).ExecuteDataTable(metaData.Tables.Add("Fields"));

				}
				catch (Exception e)
				{
					System.Windows.Forms.MessageBox.Show(e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					// The tables added so far stay in metaData, and any that come after the
					// failing query are missing.
					return;
				}				
			}
		}

	}
}
