// Stand-in for Stimulsoft Reports: the report's dictionary (databases, SQL data sources, columns
// and parameters).
using System;
using System.Collections;
using System.Collections.Generic;

namespace Stimulsoft.Report.Dictionary
{
	/// <summary>A list of named items, found by name (null when none has it) or position.</summary>
	public class StiNamedList<T> : IEnumerable, IStiList where T : class
	{
		private readonly List<T> items = new List<T>();
		private readonly Func<T, string> nameOf;

		public StiNamedList(Func<T, string> nameOf)
		{
			this.nameOf = nameOf;
		}

		public int Count { get { return items.Count; } }
		public T this[int index] { get { return items[index]; } }
		public T this[string name] { get { return items.Find(i => string.Equals(nameOf(i), name, StringComparison.OrdinalIgnoreCase)); } }
		/// <summary>
		/// The alias argument is ignored in this stub, which keeps only the name and connection
		/// string, whereas Stimulsoft's database also stores the alias it is given.
		/// </summary>
		public void Add(T item) { items.Add(item); }
		public bool Contains(string name) { return this[name] != null; }
		public IEnumerator GetEnumerator() { return items.GetEnumerator(); }

		IEnumerable IStiList.Items { get { return items; } }
		void IStiList.AddItem(object item) { Add((T)item); }
	}

	public class StiDatabase
	{
		public string Name { get; set; }
	}

	public class StiSqlDatabase : StiDatabase
	{
		public string ConnectionString { get; set; }

		public StiSqlDatabase()
		{
		}

		public StiSqlDatabase(string name, string alias, string connectionString)
		{
			Name = name;
			ConnectionString = connectionString;
		}
	}

	public class StiDatabaseCollection : StiNamedList<StiDatabase>
	{
		public StiDatabaseCollection() : base(d => d.Name) { }
	}

	public class StiDataColumn
	{
		public string Name { get; set; }
		public string Alias { get; set; }
		public string NameInSource { get; set; }
		public Type Type { get; set; }

		public StiDataColumn()
		{
		}

		public StiDataColumn(string name, Type type)
		{
			Name = Alias = NameInSource = name;
			Type = type;
		}
	}

	public class StiDataColumnsCollection : StiNamedList<StiDataColumn>
	{
		public StiDataColumnsCollection() : base(c => c.Name) { }

		public void Add(string name, Type type)
		{
			Add(new StiDataColumn(name, type));
		}
	}

	public class StiDataParameter
	{
		public string Name { get; set; }
		/// <summary>A System.Data.SqlDbType value.</summary>
		public int Type { get; set; }
		public int Size { get; set; }
		/// <summary>How the parameter's value is found when the report renders.</summary>
		public string Expression { get; set; }
		[StiNonSerialized] public object ParameterValue { get; set; }
	}

	public class StiDataParametersCollection : StiNamedList<StiDataParameter>
	{
		public StiDataParametersCollection() : base(p => p.Name) { }
	}

	public class StiDataSource
	{
		public string Name { get; set; }
		public string Alias { get; set; }
		public string NameInSource { get; set; }
		public StiDataColumnsCollection Columns { get; private set; }
		public StiDataParametersCollection Parameters { get; private set; }

		public StiDataSource()
		{
			Columns = new StiDataColumnsCollection();
			Parameters = new StiDataParametersCollection();
		}
	}

	public class StiSqlSource : StiDataSource
	{
		public string SqlCommand { get; set; }
		public bool ConnectOnStart { get; set; }

		public StiSqlSource()
		{
		}

		/// <param name="nameInSource">the name of the database the source reads</param>
		public StiSqlSource(string nameInSource, string name, string alias, string sqlCommand, bool connectOnStart)
		{
			NameInSource = nameInSource;
			Name = name;
			Alias = alias;
			SqlCommand = sqlCommand;
			ConnectOnStart = connectOnStart;
		}
	}

	public class StiDataSourcesCollection : StiNamedList<StiDataSource>
	{
		public StiDataSourcesCollection() : base(s => s.Name) { }
	}

	public class StiDictionary
	{
		public StiDatabaseCollection Databases { get; private set; }
		public StiDataSourcesCollection DataSources { get; private set; }

		public StiDictionary()
		{
			Databases = new StiDatabaseCollection();
			DataSources = new StiDataSourcesCollection();
		}

		/// <summary>Gives every source column an alias and a name in source where it has none.</summary>
		public void Synchronize()
		{
			foreach (StiDataSource s in DataSources)
				foreach (StiDataColumn c in s.Columns)
				{
					if (string.IsNullOrEmpty(c.Alias)) c.Alias = c.Name;
					if (string.IsNullOrEmpty(c.NameInSource)) c.NameInSource = c.Name;
				}
		}
	}
}
