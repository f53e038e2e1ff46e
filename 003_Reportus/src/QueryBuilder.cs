/*
 * Builds SQL SELECT text for a report from selected fields, data objects (rows of the ObjectsTree
 * metadata table), filter parameters and sort pairs, or rebuilds those lists by parsing an
 * existing query. Callers either fill the lists through the Add and Remove methods, or pass SQL to
 * the constructor, which runs parseSqlCommand against Settings.MetaData and keeps the query's own
 * FROM and WHERE text. GetSelectQuery then joins these into one statement with SUM totals, GROUP
 * BY and ORDER BY, and GetSelectLENQuery asks for each field's longest value. Parameter names come
 * from a static counter shared by all instances and reset by each constructor.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Collections;
using System.Text.RegularExpressions;
using Rsdn.Framework.Data;    

namespace Reportus
{
	/// <summary>
	/// Summary description for QueryBuilder.
	/// </summary>
	public class QueryBuilder
	{
		/// <summary>
		/// Static, so parameter numbers keep rising across every QueryBuilder until a constructor
		/// sets it back to 1.
		/// </summary>
		private static int paramCounter = 1;
		private string selectSub = "";
		private string fromSub = "";
		private string whereSub = "";
		private string groupSub = "";
		private ArrayList fields = new ArrayList();
		private ArrayList objects = new ArrayList();
		public ArrayList Parameters = new ArrayList();
		public string GroupBy = string.Empty;
		public ArrayList OrderBy = new ArrayList();
		/// <summary>
		/// Set only by the parsing constructor; when true, GetSelectQuery reuses the parsed FROM
		/// and WHERE text instead of building it from objects and Parameters.
		/// </summary>
		private bool parsed = false;

		public ArrayList Fields
		{
			get
			{
				return this.fields;
			}
		}

		public ArrayList Objects 
		{
			get 
			{
				return this.objects;
			}
		}

		public class Parameter
		{
			private string name;
			private string type;         
			private string prompt;
			private string oper;
			private string sql;
			private string dataField;
			public DataTable ValuesTable;
			private bool allowBlank;
			private string objectName;

			public string Name
			{
				get
				{
					return this.name;
				}
				set
				{
					// The assigned value is not stored as the name: the name becomes Param1,
					// Param2 and so on from the shared counter, and the value goes to DataField.
					// Setting Name twice uses up two numbers.
					this.name = "Param" + paramCounter;
					paramCounter++;
					this.dataField = value;
				}
			}

			public bool AllowNull
			{
				get
				{
					return this.allowBlank;
				}
				set
				{
					this.allowBlank = value;
				}
			}

			public string Prompt
			{
				get
				{
					return this.prompt;
				}
				set
				{
					this.prompt = value;
				}
			}


			public string Type
			{
				get
				{
					return this.type;
				}

				set
				{
					this.type = value;
				}
			}

			public string Operator
			{
				get
				{
					return (this.oper);
				}
				set
				{
					oper = value;
				}
			}

            public string Sql
			{
				get
				{
					return this.sql;
				}
				set
				{ 
					sql = value;
					// Each assignment runs the query at once and replaces ValuesTable; on failure
					// a message box is shown and the table stays empty.
					this.populateValues();
				}
			}

			public string DataField
			{
				get
				{
					return (this.dataField);
				}
				set
				{
					this.dataField =  value;
				}
			}

			public string ObjectName
			{
				get
				{
					return (this.objectName);
				}
				set
				{
					this.objectName =  value;
				}
			}

			private void populateValues()
			{
					this.ValuesTable = new DataTable();
					// Opens the connection configured as DbConn; Dispose runs after the catch, so
					// it also runs when the query fails.
					Rsdn.Framework.Data.DbManager dam = new DbManager("DbConn");					
					try
					{				
						dam.SetCommand(System.Data.CommandType.Text, this.sql)
						.ExecuteDataTable(this.ValuesTable);
					}
					catch(Exception ex)
					{
						System.Windows.Forms.MessageBox.Show(ex.Message, "Error", System.Windows.Forms.MessageBoxButtons.OK,
							System.Windows.Forms.MessageBoxIcon.Error);
					}                  
				    dam.Dispose();     
			}
        
		}

		public class Field
		{
			private string name;
			private string datafield;
			private string type;
			private string objName;
			private bool grpTot = false;
			private bool grandTot = false;

			private bool canGroup = true;
			private bool canSort = true;
			private bool canCustomize = true;

			public bool CanCustomize
			{
				get
				{
					return this.canCustomize;
				}
				set
				{
					this.canCustomize = value;
				}
			}

			public string Name
			{
				get
				{
					return this.name;
				}
				set
				{
					this.name = value;
				}
			}

			public string DataField
			{
				get
				{
					return this.datafield;
				}
				set
				{
					this.datafield = value;
				}
			}

			public string Type
			{
				get
				{
					return this.type;
				}
				set
				{
					this.type = value;
				}
			}

			public string ObjName
			{
				get
				{
					return this.objName;
				}
				set
				{
					this.objName = value;
				}
			}

			public Field(string ObjName, string Name, string Type)
			{
				this.ObjName = ObjName;
				this.Name = Name;
				// DataField starts equal to Name; GetSelectQuery uses DataField both as the column
				// and as the alias.
				this.DataField = Name;
				this.Type = Type;
			}

			public string AddGroupTotal
			{
				get
				{
					if (this.grpTot)
						return "Yes";
					else
						return "No";
				}
				set
				{
					// Any string other than exactly "Yes" clears the flag, so "yes" or "true"
					// count as No.
					grpTot = (value == "Yes");
				}
			}



			public string AddGrandTotal
			{
				get
				{
					if (this.grandTot)
						return "Yes";
					else
						return "No";
				}
				set
				{
					grandTot = (value == "Yes");
				}
			}

			public bool CanGroup
			{
				get
				{
					return this.canGroup;
				}
				set
				{
					this.canGroup = value;
				}
			}

			public bool CanSort
			{
				get
				{
					return this.canSort;
				}
				set
				{
					this.canSort = value;
				}
			}
            
		}

		public QueryBuilder()
		{
			paramCounter = 1;
		}

		public QueryBuilder(string sql)
		{         
			paramCounter = 1;
			this.parseSqlCommand(sql);
			this.parsed = true;
		}

		public void AddField(Field f)
		{
			bool found = false;
			foreach(Field f1 in this.fields)
			{
				if(f1.Name == f.Name && f1.ObjName == f.ObjName)
				{
					found = true;
					break;
				}
			}
			if(!found)
				this.fields.Add(f);
		}

		/// <summary>
		/// Returns the Field built here in every case; when a field with the same Name and ObjName
		/// already exists, that returned object is not the one kept in the list.
		/// </summary>
		public Field AddField(string obj, string field, string type)
		{
			Field newField;
			newField = new Field(obj, field, type);
			bool found = false;
			foreach(Field f1 in this.fields)
			{
				if(f1.Name == newField.Name && f1.ObjName == newField.ObjName)
				{
					found = true;
					break;
				}
			}
			if(!found)
				this.fields.Add(newField);
			return newField;
		}

		public void RemoveField(string obj, string field, string type)
		{
			// Runs from the end so that removing an item does not shift the ones still to be
			// checked. The type argument plays no part in the match.
			for(int i = this.fields.Count; i > 0; i--)
			{
				Field f = (Field)this.fields[i - 1];
				if(f.Name == field && f.ObjName == obj)
					this.fields.Remove(f);
			}
		}

		public void AddObject(DataRow dr)
		{
			this.objects.Add(dr);
		}

		public void RemoveObject(DataRow dr)
		{
			this.objects.Remove(dr);
		}

		public void RemoveParameter(string name)
		{
			for(int i = this.Parameters.Count; i > 0; i--)
			{
				Parameter p = (Parameter)this.Parameters[i - 1];
				// Matches DataField, which holds the column name given to Parameter.Name, not the
				// generated Param name.
				if(p.DataField == name)
					this.Parameters.Remove(p);
			}
		}

		public void AddSort(string field, string direction)
		{
			string[] s = {field, direction};
			// A pair already there, by its field and direction, is not added again.
			foreach(string[] o in OrderBy)
				if(o[0] == field && o[1] == direction)
					return;
			OrderBy.Add(s);
		}

		public string GetFieldList()
		{
			string fl = "";
			if(this.fields.Count == 0) return fl;
			foreach (Field f in this.fields)
			{
				fl += f.Name + ", ";
			}
			// Drops the trailing ", " added after the last name.
			return fl.Remove(fl.Length-2, 2);
		}


		public string GetSelectQuery()
		{
			string SelectSql =  "SELECT ";
			string joinType;
			string defParam;

            foreach (Field f in this.fields)
			{
				// A field with either total flag is summed and left out of GROUP BY below, while
				// every other field is grouped.
				if(f.AddGrandTotal == "Yes" || f.AddGroupTotal == "Yes")
					SelectSql += "SUM(" + f.ObjName + ".[" + f.DataField + "]) as [" + f.DataField + "],";
				else
					SelectSql += f.ObjName + ".[" + f.DataField + "] as [" + f.DataField + "],";
			}
			SelectSql = SelectSql.Remove(SelectSql.Length - 1, 1);
			if(this.parsed)
				SelectSql += " " + fromSub + " " + whereSub;
			else
			{
				SelectSql += " FROM ";
				foreach (DataRow dr in this.objects)
				{
					joinType = " INNER JOIN ";
					// LinkType 2 gives an outer join; a null or any other value gives an inner
					// join.
					if(dr["LinkType"] != System.DBNull.Value && (Convert.ToInt32(dr["LinkType"]) == 2))
						joinType = " LEFT OUTER JOIN ";
					// A row with no parent is written as the bare first table, and every child row
					// adds a join with its LinkExpression as the ON condition, so objects must be
					// in parent-before-child order.
					if(dr["ParentName"] == System.DBNull.Value || dr["ParentName"].ToString() == "")
						SelectSql += " " + dr["ObjectName"].ToString();
					else
						SelectSql += joinType + dr["ObjectName"].ToString() + " ON " + dr["LinkExpression"].ToString();
				}

				if(this.Parameters.Count > 0)
				{
					SelectSql += " WHERE ";

			
					foreach (Parameter p in this.Parameters)
					{                   
						defParam = "'99999999'";
						// Each parameter needs Type and Operator set on this path. The default
						// replaces a NULL column value so the row still passes the filter; for
						// example a DATETIME with ">=" compares ISNULL(col,'1900/01/01') against
						// the parameter.
						switch (p.Type.ToUpper())
						{
							case "DATETIME":
								if (p.Operator == ">=" || p.Operator == ">")
									defParam = "'1900/01/01'";
								else
									defParam = "'2200/01/01'";
								break;

							case "BIT":
								if (p.Operator == ">=" || p.Operator == ">")
									defParam = "0";
								else
									defParam = "1";
								break;
							default:
								if (p.Operator == ">=" || p.Operator == ">")
									defParam = "'-10000'";
								else
									defParam = "'999999999'";
								break;
						}

						// When @Name (or @Name_1 for the upper bound) is NULL, the CASE yields the
						// column's own value, so the condition is true and that filter is skipped.
						if(p.Operator.ToUpper() == "BETWEEN")
							SelectSql += " (ISNULL(" + p.ObjectName + ".[" + p.DataField + "]," + defParam + ") BETWEEN CASE WHEN @" + p.Name + " IS NULL THEN ISNULL(" + p.ObjectName + ".[" + p.DataField + "], " + defParam + ") ELSE Convert(" + p.Type + ",@" + p.Name + ") END AND  CASE WHEN @" + p.Name + "_1 IS NULL THEN ISNULL(" + p.ObjectName + ".[" + p.DataField + "], " + defParam + ") ELSE Convert(" + p.Type + ",@" + p.Name + "_1) END) AND";
						else
							SelectSql += " ISNULL(" + p.ObjectName + ".[" + p.DataField + "], " + defParam + ")" + p.Operator + "CASE WHEN @" + p.Name + " IS NULL THEN ISNULL(" + p.ObjectName + ".[" + p.DataField + "], " + defParam + ") ELSE Convert(" + p.Type + ",@" + p.Name + ") END AND";
					}
					// Removes the final " AND" (four characters) left by the last parameter.
					SelectSql = SelectSql.Remove(SelectSql.Length - 4, 4);
				}
			}
			
			// GROUP BY is always written, since SUM totals and plain columns share one select
			// list.
			SelectSql += " GROUP BY ";
			foreach(Field f in this.fields)
            {
				if(f.AddGrandTotal != "Yes" && f.AddGroupTotal != "Yes")
					SelectSql += f.ObjName + ".[" + f.DataField + "],";
			}
			SelectSql = SelectSql.Remove(SelectSql.Length - 1, 1);
			if(this.OrderBy.Count > 0)
			{
				SelectSql += " ORDER BY ";
				foreach(string[] s in this.OrderBy)
				{
					SelectSql += "[" + s[0] + "] " + s[1] + ",";
				}
				SelectSql = SelectSql.Remove(SelectSql.Length - 1, 1);
			}

			return SelectSql;
		}

		public string GetSelectLENQuery()
		{
			string SelectSql =  "SELECT ";
			string joinType;            

			foreach (Field f in this.fields)
			{				
				// Converts each value to varchar and returns the longest length per field, over
				// the same joins as GetSelectQuery but with no filter or grouping.
				SelectSql += "MAX(LEN(CONVERT(Varchar, " + f.ObjName + ".[" + f.DataField + "]))) as [" + f.DataField + "],";
			}
			SelectSql = SelectSql.Remove(SelectSql.Length - 1, 1);
				SelectSql += " FROM ";
				foreach (DataRow dr in this.objects)
				{
					joinType = " INNER JOIN ";
					if(dr["LinkType"] != System.DBNull.Value && (Convert.ToInt32(dr["LinkType"]) == 2))
						joinType = " LEFT OUTER JOIN ";
					if(dr["ParentName"] == System.DBNull.Value || dr["ParentName"].ToString() == "")
						SelectSql += " " + dr["ObjectName"].ToString();
					else
						SelectSql += joinType + dr["ObjectName"].ToString() + " ON " + dr["LinkExpression"].ToString();
				}
			return SelectSql;
		}

		public void parseSqlCommand(string sql)
		{
			bool parseError = true;
			Regex r;			
			string f;
			int fromStart;
			int whereStart;
			int groupStart;

           
			// Matches select items after whitespace or a comma: optional count or sum, then table,
			// column and alias, for example "sum(Orders.[Qty]) as [Qty]" gives sum, Orders, [Qty],
			// [Qty].
			r = new Regex(@"[\s\,]+(count|sum)*\(*([\w\.\[\]\s]+)\.([\[\]\w\s]+)\)*\sas\s([\w\[\]\s]+)", RegexOptions.IgnoreCase);		

			MatchCollection mc = r.Matches(sql);
            
			foreach (Match m in mc)
			{
				string funct = m.Groups[1].ToString();
				string table = m.Groups[2].ToString();
				string field = m.Groups[3].Value.Replace("[", "").Replace("]", "");
				// The table name found in the SQL must also name a table in Settings.MetaData; the
				// column is added only when exactly one metadata row matches.
				DataRow[] metarow = Settings.MetaData.Tables[table].Select("Column_name='" + field + "'");
				if(metarow.Length == 1)
				{
					Field addField = this.AddField(table, field, metarow[0]["Type"].ToString());
					if(funct.ToUpper() == "SUM")
						addField.AddGrandTotal = addField.AddGroupTotal = "Yes";
				}
                
			}

			// Uses the first occurrence of each keyword in the upper-cased text, so the same words
			// inside a column or table name would move the split points.
			fromStart = sql.ToUpper().IndexOf("FROM");
			whereStart = sql.ToUpper().IndexOf("WHERE");
			groupStart = sql.ToUpper().IndexOf("GROUP BY");

			// The -1 drops the character just before each keyword, normally the separating space.
			selectSub = sql.Substring(0, fromStart - 1);
			if((groupStart > 0) && (whereStart > 0))
			{
				fromSub = sql.Substring(fromStart, whereStart - fromStart - 1);
				whereSub = sql.Substring(whereStart, groupStart - whereStart-1);
				groupSub = sql.Substring(groupStart);
			}
			else if(whereStart > 0)
			{
				fromSub = sql.Substring(fromStart, whereStart - fromStart - 1);
				whereSub = sql.Substring(whereStart);
			}
			else if(groupStart > 0)
			{
				fromSub = sql.Substring(fromStart, groupStart - fromStart - 1);
				groupSub = sql.Substring(groupStart);
			}
			else
			{
				fromSub = sql.Substring(fromStart);
			}



			// Case-sensitive and needs "FROM " then whitespace; the first table found must be a
			// root row (no parent) in ObjectsTree, since dr[0] is read without a length check.
			r = new Regex(@"FROM \s+([\w]+)");
			Match m1 = r.Match(sql);
			DataRow[] dr = Settings.MetaData.Tables["ObjectsTree"].Select("ParentName IS NULL AND ObjectName='" + m1.Groups[1].Value + "'");
			this.AddObject(dr[0]);
			int id = Convert.ToInt32(dr[0]["ObjectID"]);
			r = new Regex(@"\sJOIN\s+([\w\s]+)\s+ON");
			mc = r.Matches(sql);
            
			foreach (Match m in mc)
			{
				// Each joined object is searched among the children of the object added last, so
				// joins are followed as one chain down ObjectsTree.
				dr = Settings.MetaData.Tables["ObjectsTree"].Select("ParentID='" + id + "' AND ObjectName='" + m.Groups[1].Value + "'");
				if(dr.Length == 1)
					if(!this.Objects.Contains(dr[0]))
					{
						this.AddObject(dr[0]);
						id = Convert.ToInt32(dr[0]["ObjectID"]);
					}
			}

			r = new Regex(@"\sJOIN\s+([\w\s]+)\s+ON");

			if(whereStart > 0 )
			{
				// Each WHERE or AND condition gives one Parameter: group 2 is the column, group 3
				// the operator, such as ">=" or between.
				r = new Regex(@"(WHERE|AND)\s+\(*([\[\]\s\w]+)([=<>!]+|between)[\s\w]+([@\w]+)",RegexOptions.IgnoreCase);		
				mc = r.Matches(sql.Substring(whereStart));
				foreach(Match m in mc)
				{
					Parameter  addParam = new Parameter();
					f = m.Groups[2].Value.Replace("[", "").Replace("]", "").Trim();
					addParam.Name = f;
					addParam.Operator = m.Groups[3].Value;
					// Type stays unset when no metadata row matches the column.
					DataRow prow = this.getParamRow(f);
					if(prow != null)
						addParam.Type = prow["Type"].ToString();
					this.Parameters.Add(addParam);
				}
			}

			if(!parseError)
				throw new Exception("Cannot parse report Data source");            
		}

		private DataRow getParamRow(string field)
		{
			// Checks every metadata table that has a Column_name column and returns the first row
			// that is the only match in its table; null when none is found.
			foreach(DataTable dt in Settings.MetaData.Tables)
			{
				if(dt.Columns.Contains("Column_name"))
				{
					DataRow[] metarow = Settings.MetaData.Tables[dt.TableName].Select("Column_name='" + field + "'");
					if(metarow.Length == 1)
						return (metarow[0]);
				}
			}
			return null;
		}

	
	}
}
