// Stand-in for Rsdn.Framework.Data's DbManager (the library is not served): only the members that
// 003_Reportus and 006_UOThread call, handing on to System.Data.SqlClient.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace Rsdn.Framework.Data
{
	public class DbManager : IDisposable
	{
		private static readonly Dictionary<string, string> connectionStrings = new Dictionary<string, string>();

		private readonly SqlConnection connection;
		private SqlCommand command;

		/// <summary>The connection string of the default configuration.</summary>
		public static void AddConnectionString(string connectionString)
		{
			AddConnectionString("", connectionString);
		}

		public static void AddConnectionString(string configurationString, string connectionString)
		{
			lock (connectionStrings)
				connectionStrings[configurationString] = connectionString;
		}

		public DbManager() : this("")
		{
		}

		/// <summary>Opens a connection with the connection string added under that name.</summary>
		public DbManager(string configurationString)
		{
			string cs;
			lock (connectionStrings)
				if (!connectionStrings.TryGetValue(configurationString, out cs))
					throw new InvalidOperationException("No connection string was added for '" + configurationString + "'.");
			connection = new SqlConnection(cs);
			connection.Open();
		}

		public DbManager SetCommand(string commandText, params IDbDataParameter[] commandParameters)
		{
			return SetCommand(CommandType.Text, commandText, commandParameters);
		}

		public DbManager SetCommand(CommandType commandType, string commandText, params IDbDataParameter[] commandParameters)
		{
			if (command != null)
				command.Dispose();
			command = connection.CreateCommand();
			command.CommandType = commandType;
			command.CommandText = commandText;
			if (commandParameters != null)
				foreach (IDbDataParameter p in commandParameters)
					command.Parameters.Add(p);
			return this;
		}

		public IDbDataParameter Parameter(string parameterName, object value)
		{
			return new SqlParameter(parameterName, value ?? DBNull.Value);
		}

		public DataTable ExecuteDataTable(DataTable dataTable)
		{
			using (SqlDataAdapter adapter = new SqlDataAdapter(command))
				adapter.Fill(dataTable);
			return dataTable;
		}

		/// <summary>Fills the data set with every result set of the command.</summary>
		public DataSet ExecuteDataSet(DataSet dataSet)
		{
			using (SqlDataAdapter adapter = new SqlDataAdapter(command))
				adapter.Fill(dataSet);
			return dataSet;
		}

		public object ExecuteScalar()
		{
			return command.ExecuteScalar();
		}

		public int ExecuteNonQuery()
		{
			return command.ExecuteNonQuery();
		}

		public void Dispose()
		{
			if (command != null)
				command.Dispose();
			connection.Dispose();
		}
	}
}
