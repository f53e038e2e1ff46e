/*
 * Runs the SQL that QueryBuilder writes against the SQL Server test database and checks both the
 * query text and the rows it returns. The constructor points Settings at the fixture's server and
 * seeds three clients, two cases and three invoices. Builder adds ObjectsTree rows from
 * Settings.MetaData to a new builder, Param registers a parameter on it, and each test calls
 * GetSelectQuery and runs the result through Query with parameter values.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using Reportus;
using Tests.StandIns;
using Xunit;

namespace Tests.Reportus
{
	/// <summary>The SQL the Report Builder's QueryBuilder writes, run as the viewer runs it.</summary>
	[Collection("SqlServer")]
	public class QueryBuilderTests
	{
		private readonly SqlServerFixture sql;

		public QueryBuilderTests(SqlServerFixture sql)
		{
			this.sql = sql;
			Settings.BuildConnectionString(sql.Server, "UniversalCPR");
			// Seeding is skipped when client 7201 already exists, so the rows go in once per
			// database however often the class is built. The invoices give case QA-1 (Ames) 10 +
			// 30 = 40 and QB-1 (Bell) 50, and Cole has no case at all.
			if (Convert.ToInt32(Query("SELECT COUNT(*) AS n FROM Client WHERE client_id = 7201").Rows[0][0]) == 0)
				Query("INSERT Client VALUES (7201, 'Ames', 'Al'); INSERT Client VALUES (7202, 'Bell', 'Bo'); INSERT Client VALUES (7203, 'Cole', 'Cy');"
					+ "INSERT Client_Case VALUES ('QA-1', 7201); INSERT Client_Case VALUES ('QB-1', 7202);"
					+ "INSERT InvoceGeneralInfo VALUES (9201, 'QA-1', 10); INSERT InvoceGeneralInfo VALUES (9202, 'QA-1', 30); INSERT InvoceGeneralInfo VALUES (9203, 'QB-1', 50)");
		}

		/// <summary>
		/// args are flat name/value pairs, with args[0] a parameter name, args[1] its value, and so
		/// on. A null value is sent as DBNull.Value, which is what the query's IS NULL branches
		/// test for.
		/// </summary>
		private DataTable Query(string text, params object[] args)
		{
			using (SqlConnection c = new SqlConnection(sql.ConnectionString()))
			using (SqlCommand cmd = new SqlCommand(text, c))
			{
				for (int i = 0; i < args.Length; i += 2)
					cmd.Parameters.AddWithValue((string)args[i], args[i + 1] ?? DBNull.Value);
				DataTable t = new DataTable();
				new SqlDataAdapter(cmd).Fill(t);
				return t;
			}
		}

		private static DataRow Object(string name)
		{
			// The filter is built by concatenation, so the name must be an existing ObjectName
			// without quotes; First throws when nothing matches.
			return Settings.MetaData.Tables["ObjectsTree"].Select("ObjectName='" + name + "'").First();
		}

		private static QueryBuilder Builder(params string[] objects)
		{
			QueryBuilder qb = new QueryBuilder();
			foreach (string o in objects)
				qb.AddObject(Object(o));
			return qb;
		}

		private static QueryBuilder.Parameter Param(QueryBuilder qb, string obj, string field, string type, string op)
		{
			QueryBuilder.Parameter p = new QueryBuilder.Parameter { Name = field, ObjectName = obj, Type = type, Operator = op };
			qb.Parameters.Add(p);
			return p;
		}

		[Fact]
		public void JoinsFollowTheLinkTypes()
		{
			QueryBuilder qb = Builder("Client", "Client_Case", "InvoceGeneralInfo", "InvoiceItemDetails");
			qb.AddField("Client", "last_name", "varchar");
			string text = qb.GetSelectQuery();
			Assert.Contains("FROM  Client INNER JOIN Client_Case ON Client_Case.client_id = Client.client_id INNER JOIN InvoceGeneralInfo ON", text);
			// The item details are outer-joined, so invoices with no items still produce rows.
			Assert.Contains(" LEFT OUTER JOIN InvoiceItemDetails ON InvoiceItemDetails.InvoiceID = InvoceGeneralInfo.InvoiceID", text);
			Assert.Contains("Ames", Query(text).Rows.Cast<DataRow>().Select(r => r["last_name"].ToString()));
		}

		[Fact]
		public void BlankParametersDoNotFilterAndGivenOnesDo()
		{
			QueryBuilder qb = Builder("Client");
			qb.AddField("Client", "last_name", "varchar");
			QueryBuilder.Parameter p = Param(qb, "Client", "client_id", "float", ">=");
			string text = qb.GetSelectQuery();
			Assert.Contains("CASE WHEN @" + p.Name + " IS NULL", text);

			// With the parameter null the condition does not filter and Ames (7201) is returned.
			// With "7202" and the >= operator, only ids from 7202 up remain: Bell and Cole, but
			// not Ames.
			string[] all = Query(text, "@" + p.Name, null).Rows.Cast<DataRow>().Select(r => r[0].ToString()).ToArray();
			Assert.Contains("Ames", all);
			string[] some = Query(text, "@" + p.Name, "7202").Rows.Cast<DataRow>().Select(r => r[0].ToString()).ToArray();
			Assert.DoesNotContain("Ames", some);
			Assert.Contains("Bell", some);
			Assert.Contains("Cole", some);
		}

		[Fact]
		public void BetweenTakesTwoBoundsEachBlankable()
		{
			QueryBuilder qb = Builder("Client");
			qb.AddField("Client", "last_name", "varchar");
			QueryBuilder.Parameter p = Param(qb, "Client", "client_id", "float", "Between");
			string text = qb.GetSelectQuery();
			Assert.Contains(" BETWEEN CASE WHEN @" + p.Name + " IS NULL", text);
			Assert.Contains("CASE WHEN @" + p.Name + "_1 IS NULL", text);

			// Runs the query with the lower bound in @name and the upper bound in @name_1. It
			// keeps only the three seeded names, because the database may hold other clients, and
			// sorts them. For example, 7202..7202 gives Bell, 7202..null gives Bell and Cole, and
			// null..7202 gives Ames and Bell.
			Func<object, object, string[]> names = (lo, hi) => Query(text, "@" + p.Name, lo, "@" + p.Name + "_1", hi)
				.Rows.Cast<DataRow>().Select(r => r[0].ToString()).Where(n => n == "Ames" || n == "Bell" || n == "Cole").OrderBy(n => n).ToArray();
			Assert.Equal(new[] { "Bell" }, names("7202", "7202"));
			Assert.Equal(new[] { "Bell", "Cole" }, names("7202", null));
			Assert.Equal(new[] { "Ames", "Bell" }, names(null, "7202"));
		}

		[Fact]
		public void TotalledFieldsAreSummedOverTheOthersGroups()
		{
			QueryBuilder qb = Builder("Client", "Client_Case", "InvoceGeneralInfo");
			qb.AddField("Client", "last_name", "varchar");
			QueryBuilder.Field total = qb.AddField("InvoceGeneralInfo", "MVATotal", "float");
			total.AddGrandTotal = "Yes";
			qb.AddSort("last_name", "DESC");
			// the same sort again is not a second ORDER BY column, which SQL Server refuses
			qb.AddSort("last_name", "DESC");
			string text = qb.GetSelectQuery();
			Assert.EndsWith(" ORDER BY [last_name] DESC", text);
			Assert.Contains("SUM(InvoceGeneralInfo.[MVATotal]) as [MVATotal]", text);
			Assert.Contains("GROUP BY Client.[last_name]", text);

			// Cole has no case, so the inner joins leave him out; the descending sort puts Bell
			// before Ames, with sums of 50 and 40.
			DataRow[] rows = Query(text).Rows.Cast<DataRow>().Where(r => r["last_name"].ToString() == "Ames" || r["last_name"].ToString() == "Bell").ToArray();
			Assert.Equal(new[] { "Bell", "Ames" }, rows.Select(r => r["last_name"].ToString()));
			Assert.Equal(40.0, Convert.ToDouble(rows[1]["MVATotal"]));
			Assert.Equal(50.0, Convert.ToDouble(rows[0]["MVATotal"]));
		}
	}
}
