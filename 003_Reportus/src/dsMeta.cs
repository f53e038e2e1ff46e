/*
 * Declares a DataSet holding one typed table whose eleven columns are created in a fixed order.
 * The table's overrides make the rows it creates and its clones typed, so the typed properties
 * work on rows from NewRow, AddColumnDetailsRow and copies. Each property reads through Get, which
 * turns a DBNull cell into a default instead of throwing.
 */
using System;
using System.Data;

namespace DataGrid
{
	/// <summary>
	/// The typed data set of a report's column details: one row per column, as the Customize
	/// form's grid shows them.
	/// </summary>
	[Serializable]
	public class dsMeta : DataSet
	{
		public ColumnDetailsDataTable ColumnDetails { get; private set; }

		public dsMeta()
		{
			DataSetName = "dsMeta";
			ColumnDetails = new ColumnDetailsDataTable();
			// Adding the table to Tables makes it part of the set, where it is found by the name
			// "ColumnDetails".
			Tables.Add(ColumnDetails);
		}

		public class ColumnDetailsDataTable : DataTable
		{
			/// <summary>
			/// AddColumnDetailsRow's ItemArray follows this column order, so changing one means
			/// changing the other.
			/// </summary>
			public ColumnDetailsDataTable() : base("ColumnDetails")
			{
				Columns.Add("Title", typeof(string));
				Columns.Add("Field", typeof(string));
				Columns.Add("IsForPrint", typeof(bool));
				Columns.Add("IsForScreen", typeof(bool));
				Columns.Add("ControlName", typeof(string));
				Columns.Add("ColumnID", typeof(int));
				Columns.Add("Width", typeof(double));
				Columns.Add("ShowInGrandTotal", typeof(bool));
				Columns.Add("ShowInGroupTotal", typeof(bool));
				Columns.Add("CanGroup", typeof(bool));
				Columns.Add("CanSort", typeof(bool));
			}

			public ColumnDetailsRow NewColumnDetailsRow()
			{
				// The cast holds because NewRowFromBuilder creates a ColumnDetailsRow for each new
				// row.
				return (ColumnDetailsRow)NewRow();
			}

			public ColumnDetailsRow AddColumnDetailsRow(string title, string field, bool isForPrint, bool isForScreen,
				string controlName, int columnID, double width, bool showInGrandTotal, bool showInGroupTotal, bool canGroup, bool canSort)
			{
				ColumnDetailsRow row = NewColumnDetailsRow();
				// Values go in by position: for example, width lands in the seventh column, Width.
				row.ItemArray = new object[] { title, field, isForPrint, isForScreen, controlName, columnID, width,
					showInGrandTotal, showInGroupTotal, canGroup, canSort };
				Rows.Add(row);
				return row;
			}

			/// <summary>
			/// Makes Clone and Copy produce a ColumnDetailsDataTable rather than a plain DataTable.
			/// </summary>
			protected override DataTable CreateInstance()
			{
				return new ColumnDetailsDataTable();
			}

			protected override Type GetRowType()
			{
				return typeof(ColumnDetailsRow);
			}

			protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
			{
				return new ColumnDetailsRow(builder);
			}

		}

		public class ColumnDetailsRow : DataRow
		{
			internal ColumnDetailsRow(DataRowBuilder builder) : base(builder)
			{
			}

			private T Get<T>(string column, T otherwise)
			{
				// Example: a new row whose Width was never set holds DBNull, so Width returns 0.0.
				// A set cell is cast to T, which must be the column's own type.
				return IsNull(column) ? otherwise : (T)this[column];
			}

			/// <summary>
			/// The setters write straight to the cell; a getter's default applies only while its
			/// cell is DBNull.
			/// </summary>
			public string Field { get { return Get("Field", ""); } set { this["Field"] = value; } }
			public string Title { get { return Get("Title", ""); } set { this["Title"] = value; } }
			public bool IsForPrint { get { return Get("IsForPrint", false); } set { this["IsForPrint"] = value; } }
			public bool IsForScreen { get { return Get("IsForScreen", false); } set { this["IsForScreen"] = value; } }
			public string ControlName { get { return Get("ControlName", ""); } set { this["ControlName"] = value; } }
			public int ColumnID { get { return Get("ColumnID", 0); } set { this["ColumnID"] = value; } }
			public double Width { get { return Get("Width", 0.0); } set { this["Width"] = value; } }
			public bool ShowInGrandTotal { get { return Get("ShowInGrandTotal", false); } set { this["ShowInGrandTotal"] = value; } }
			public bool ShowInGroupTotal { get { return Get("ShowInGroupTotal", false); } set { this["ShowInGroupTotal"] = value; } }
			public bool CanGroup { get { return Get("CanGroup", false); } set { this["CanGroup"] = value; } }
			public bool CanSort { get { return Get("CanSort", false); } set { this["CanSort"] = value; } }
		}
	}
}
