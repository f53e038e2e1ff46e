using System;
using System.Drawing;
using DataGrid;

namespace Reportus
{
	/// <summary>
	/// What every report of Reportus has besides its layout: the table style, the fonts of its
	/// parts, the column details, grouping and sorting, and which page parts it shows. Lengths
	/// are in the report unit, inches; K is the quarter inch the layout is measured in.
	/// </summary>
	public class ReportBase
	{
		public const double K = 0.25;

		/// <summary>The colours of a table: header, the two row colours and the lines.</summary>
		public class TableStyle
		{
			public Color BackColor;
			public Color EvenRowColor;
			public Color OddRowColor;
			public Color LinesColor;
			public bool DrawBorder;

			public TableStyle(Color backColor, Color evenRowColor, Color oddRowColor, Color linesColor,
				bool drawBorder, bool drawHeader, bool drawGroups, bool drawFooter)
			{
				BackColor = backColor;
				EvenRowColor = evenRowColor;
				OddRowColor = oddRowColor;
				LinesColor = linesColor;
				DrawBorder = drawBorder;
			}
		}

		public Font HeaderFont = new Font("Arial", 16, FontStyle.Bold);
		public Font PageHeaderFont = new Font("Arial", 12, FontStyle.Bold);
		public Font TableHeaderFont = new Font("Arial", 9, FontStyle.Bold);
		public Font TableDetailsFont = new Font("Arial", 8);
		public Font TableGroupsFont = new Font("Arial", 9, FontStyle.Bold);
		public Font TableFooterFont = new Font("Arial", 9, FontStyle.Bold);

		/// <summary>The report's columns: field, title, print and screen flags, control, order, width, totals.</summary>
		public dsMeta.ColumnDetailsDataTable ColumnDetails = new dsMeta.ColumnDetailsDataTable();

		/// <summary>The field the rows are grouped by; "None" or empty for no grouping.</summary>
		public string GroupBy = "";

		/// <summary>Sort tokens in pairs: order (ASC or DESC), then field.</summary>
		public string[] OrderBy = new string[0];

		public bool ShowBusinessInfo = true;
		public bool ShowBusinessLogo = false;
		public bool ShowDateTime = true;
		public bool ShowPageNumber = true;

		/// <summary>The printable width of the page.</summary>
		public double Width;
	}
}
