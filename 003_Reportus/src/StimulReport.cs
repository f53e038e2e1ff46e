/*
 * Builds, edits and stores a Stimulsoft report layout for a tabular report. The layout is driven
 * by a QueryBuilder, the ColumnDetails metadata table and display flags inherited from ReportBase.
 * A new report is put together by CreateHeader and then CreateBody. CreateBody adds the data
 * sources, a parameter dialog page and the table bands, then runs CreateTable, CreateGroup and
 * FitTable, and places its bands relative to HeaderBand. An existing report is loaded from an XML
 * file or the RM_Report table, and ParseDefinition reads its bands back into ColumnDetails,
 * GroupBy, OrderBy and the Show flags so the same Create methods can edit it. Bands and text boxes
 * are found by fixed names, and a column's header, detail and total boxes share one numeric
 * suffix, as in TextBoxHDR3, TextBoxDTL3 and TextBoxTTL3.
 */
using Rsdn.Framework.Data;
using System;
using System.Data;
using System.Windows.Forms;
using System.Drawing;
using System.IO;

using Stimulsoft.Report;
using Stimulsoft.Report.Components;
using Stimulsoft.Report.Dictionary;
using Stimulsoft.Report.Dialogs;
using Stimulsoft.Report.Events;
using Stimulsoft.Base.Drawing;
using DataGrid;
using System.Drawing.Printing;
using Stimulsoft.Report.Components.TextFormats;

namespace Reportus
{
    public class StimulReport : ReportBase
    {
        /// <summary>
        /// Used only to measure strings for column and label widths; the small bitmap just supplies
        /// something to measure against and is never drawn on.
        /// </summary>
        private Graphics graphics = Graphics.FromImage(new Bitmap(10, 10));
        /// <summary>
        /// Set by CreateBody or rebuilt by ParseQuery; CreateTable and CreateDataSet read its field
        /// list, and CreateTable compares its field count with ColumnDetails only when it is set.
        /// </summary>
        private QueryBuilder qb;
        /// <summary>
        /// The report being edited; the Create methods and FitTable all work on its first page,
        /// Pages[0], even after CreateBody appends the dialog page.
        /// </summary>
        private StiReport rpt;

        public string HeaderText;
        public string FileName = "";
        /// <summary>
        /// Key of the RM_Report row read by the loading constructor when no file is given, and
        /// updated by Save.
        /// </summary>
        public int ReportID;

        /// <summary>
        /// Packed report text read by the constructor from the Content column of the XML file or of
        /// the database row, then handed to LoadPackedReportFromString.
        /// </summary>
        private string template = "";
        /// <summary>
        /// Colors and flags used while building components; CreateBody replaces this default with
        /// the caller's style, and DrawBorder decides whether new text boxes get solid borders.
        /// </summary>
        private ReportBase.TableStyle style = new ReportBase.TableStyle(Color.SkyBlue, Color.White,
            Color.AliceBlue, Color.Black, true, true, false, true);

        /// <summary>
        /// Set by ParseDefinition: true when the loaded layout could be read back into
        /// ColumnDetails, false when any step of that parsing threw.
        /// </summary>
        public bool Customizeable = true;
        /// <summary>
        /// Layout version kept with the definition: loaded together with the template, set to 1.1
        /// by CreateBody, and written back by Save.
        /// </summary>
        private string version = "1.0";



        #region Constructors
        /// <summary>
        /// Starts an empty report measured in inches, for building a layout from scratch with
        /// CreateHeader and CreateBody.
        /// </summary>
        public StimulReport()
		{
            rpt = new StiReport();
            rpt.ReportUnit = StiReportUnitType.Inches;
		}

        /// <summary>
        /// Loads an existing definition into the given report, from fileName when it names an
        /// existing file and otherwise from the RM_Report row for reportID. Any failure, such as a
        /// missing row or an unreadable file, is shown in a message box, and the object keeps
        /// whatever state was set before the failure.
        /// </summary>
        public StimulReport(StiReport report, string fileName, int reportID)
        {
            FileName = fileName;
            rpt = report;
            ReportID = reportID;
            try
            {
                // if not specified read from db        
                if (fileName != "" && File.Exists(fileName))
                {
                    // Read xml file
                    DataTable dt = new DataTable("ReportDef");
                    // ReadXml fills the table from the file; the definition is taken only when the
                    // file holds exactly one row, otherwise template and version keep their
                    // defaults.
                    dt.ReadXml(fileName);
                    if (dt.Rows.Count == 1)
                    {
                        template = dt.Rows[0]["Content"].ToString();
                        version = dt.Rows[0]["Version"].ToString();
                    }
                }
                else
                {
                    DataTable table = new DataTable();
                    using (DbManager db = new DbManager("DbConn"))
                    {
                        db.SetCommand(CommandType.Text, "SELECT Content, Version FROM RM_Report WHERE ReportID=@id",
                            db.Parameter("@id", ReportID)).ExecuteDataTable(table);
                        // Rows[0] throws when no row matches ReportID, and that exception reaches
                        // the catch below.
                        template = table.Rows[0]["Content"].ToString();
                        version = table.Rows[0]["Version"].ToString();
                    }
                }

                // Replaces the report's contents with the packed template, so the report passed in
                // only serves as the container.
                rpt.LoadPackedReportFromString(template);

                // Runs after loading because it looks up the Connection database and the
                // dsBusiness source inside the loaded definition.
                setConnectionString();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        #endregion Constructors

        #region Properties
        /// <summary>
        /// Setting a report re-parses it at once, so ColumnDetails, GroupBy, OrderBy and the Show
        /// flags describe the report last assigned. A layout that cannot be parsed only sets
        /// Customizeable to false.
        /// </summary>
        public StiReport Report
        {
            get { return this.rpt; }
            set
            {
                rpt = value;
                ParseDefinition();
            }            
        }

        public string Version
        {
            get { return this.version; }
            set { this.version = value; }
        }
        #endregion Properties
                
        /// <summary>
        /// Points the report's Connection database at the current application connection string, so
        /// a stored definition runs against whatever database Settings names. The casts throw if
        /// Connection or dsBusiness is missing or of another kind.
        /// </summary>
        private void setConnectionString()
        {
            StiSqlDatabase con = (StiSqlDatabase)rpt.Dictionary.Databases["Connection"];
            con.ConnectionString = Settings.ConnectionString;

            string dsCmd = ((StiSqlSource)rpt.DataSources["dsBusiness"]).SqlCommand;
            // When a definition's business query lacks LogoImage, it gets a query and a column for
            // it, so the siLogo image in the page header has a column to bind to.
            if (!dsCmd.Contains("LogoImage"))
            {
                ((StiSqlSource)rpt.DataSources["dsBusiness"]).SqlCommand = "SELECT TOP 1 BusinessName, LogoImage FROM Business_Center";
                ((StiSqlSource)rpt.DataSources["dsBusiness"]).Columns.Add(new StiDataColumn("LogoImage", typeof(int[])));
            }
        }

        #region Create Components
        /// <summary>
        /// Sets the first page to Letter with top and bottom margins of 2 K, then finds or creates
        /// HeaderBand at the top of the page and its centered tbHeader box. Later calls only
        /// reapply text, font and color, so an existing box keeps its size and position.
        /// </summary>
        public void CreateHeader(string hText)
        {
            HeaderText = hText;
            
            StiPage p = rpt.Pages[0];
            p.Margins.Top = p.Margins.Bottom = 2 * K;
            p.PaperSize = PaperKind.Letter;
            StiHeaderBand hb = (StiHeaderBand)rpt.Pages[0].Components["HeaderBand"];
            if (hb == null)
            {
                hb = new StiHeaderBand();
                hb.Height = 1.1 * K;
                hb.Name = "HeaderBand";
                hb.PrintIfEmpty = true;
                p.Components.Insert(0, hb);                
            }
            StiText tb = (StiText)hb.Components["tbHeader"];
            if (tb == null)
            {
                tb = new StiText(new RectangleD(0, 0, p.Width, 0.9 * K));
                tb.HorAlignment = StiTextHorAlignment.Center;
                tb.Name = "tbHeader";
                hb.Components.Add(tb);
                tb.CanGrow = true;
            }
            tb.Text = hText;
            tb.Font = HeaderFont;
            tb.TextBrush = new StiSolidBrush(Color.DeepSkyBlue);
        }
        /// <summary>
        /// Brings the table header and data bands in line with ColumnDetails. Columns of deleted
        /// rows are removed, kept columns are shown or hidden and laid out left to right, and query
        /// fields without controls get header, detail and optional grand total boxes. It expects
        /// TableHeaderBand and DataBand to exist and ends with FitTable.
        /// </summary>
        public void CreateTable()
        {
            StiHeaderBand hb = (StiHeaderBand)rpt.Pages[0].Components["TableHeaderBand"];
            StiDataBand db = (StiDataBand)rpt.Pages[0].Components["DataBand"];
            StiGroupHeaderBand gb = (StiGroupHeaderBand)rpt.Pages[0].Components["GroupBand"];
            StiGroupFooterBand gf = (StiGroupFooterBand)rpt.Pages[0].Components["GroupFooter"];
            // Get main Data Set
            StiSqlSource ds = (StiSqlSource)rpt.Dictionary.DataSources[0];

            float x;
            double offset = 0;
            int i = 0; // Column index
            // New columns are needed when the query has more fields than ColumnDetails has rows,
            // or, as the loop finds, when a row still carries the placeholder ColumnID 999.
            bool needToAdd = qb != null && qb.Fields.Count > ColumnDetails.Rows.Count;

            // Sorting by ColumnID makes the visible columns receive their Left offsets in column
            // order.
            DataView dv = ColumnDetails.DefaultView;
            dv.Sort = "ColumnID";
            StiText f, c;
            // the view holds the deleted rows too, whose columns go here
            foreach (DataRowView dr in new DataView(ColumnDetails, dv.RowFilter, dv.Sort, DataViewRowState.CurrentRows | DataViewRowState.Deleted))
            {
                // Remove Deleted and unused Columns
                dsMeta.ColumnDetailsRow r = (dsMeta.ColumnDetailsRow)dr.Row;
                // A deleted row only exposes its original values, so the control suffix comes from
                // the original ColumnID plus one; ColumnID 2, for example, maps to TextBoxHDR3 and
                // TextBoxDTL3.
                if (r.RowState == DataRowState.Deleted)
                {
                    hb.Components.Remove((StiText)hb.Components["TextBoxHDR" + (Convert.ToInt32(r["ColumnID", DataRowVersion.Original]) + 1)]);
                    db.Components.Remove((StiText)db.Components["TextBoxDTL" + (Convert.ToInt32(r["ColumnID", DataRowVersion.Original]) + 1)]);
                }
                else if (r.ColumnID == 999)
                {
                    // Rows with ColumnID 999 have no controls yet; they are skipped here and get
                    // an ID and a control name in the add loop below.
                    needToAdd = true;
                    continue;
                }
                else
                {
                    f = (StiText)hb.Components[r.ControlName];
                    // The detail box shares the header box's numeric suffix, so swapping the
                    // prefix finds it.
                    c = (StiText)db.Components[r.ControlName.Replace("TextBoxHDR", "TextBoxDTL")];

                    // Set print state for current column
                    if (r.IsForPrint)
                    {
                        // Printed columns are packed from the left edge by the running offset,
                        // while hidden ones are disabled and take no space; widths 1.5 and 2 give
                        // Left values 0 and 1.5 and leave offset at 3.5.
                        f.Left = c.Left = offset;
                        offset += f.Width;
                        f.Enabled = c.Enabled = true;
                        f.Text = r.Title;
                    }
                    else
                    {
                        f.Enabled = c.Enabled = false;
                    }

                    // Track the number of columns for calculating new columns
                    if (i <= r.ColumnID)
                    {
                        // i ends one past the highest ColumnID seen, so IDs 0, 1 and 4 leave it at
                        // 5.
                        i = r.ColumnID + 1;
                    }
                }
            }
            // Committing here drops the deleted rows from ColumnDetails, so later Select calls no
            // longer see them and their controls are not removed twice.
            ColumnDetails.AcceptChanges();

            // Add new columns if needed
            if (needToAdd)
            {
                // Control numbers are ColumnID plus one, so after this bump new controls are named
                // TextBoxHDR(i) with ColumnID i-1. With existing IDs 0 to 2, i goes from 3 to 4,
                // giving TextBoxHDR4 and ColumnID 3; with no rows it goes from 0 to 1.
                i++;
                DataTable dt = new DataTable("MaxLength");

                using (DbManager db1 = new DbManager("DbConn"))
                {
                    try
                    {
                        // The query's single result row has a column per DataField holding a
                        // character count used only to size columns; on a database error the
                        // method returns here and FitTable is not run.
                        db1.SetCommand(CommandType.Text, qb.GetSelectLENQuery()).ExecuteDataTable(dt);
                    }
                    catch (Exception exc)
                    {
                        MessageBox.Show(exc.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                }
                
                foreach (QueryBuilder.Field qF in qb.Fields)
                {
                    // size stays empty when no count is known, and the column is then sized by its
                    // title alone.
                    string size = "";
                    if (dt.Rows.Count == 1 && dt.Rows[0][qF.DataField] != DBNull.Value)
                    {
                        // A count of N becomes N spaces through the alignment format and then N W
                        // characters as wide sample text, so 5 gives WWWWW. Datetime columns use a
                        // fixed sample date instead, and money columns get a leading dollar sign.
                        size = String.Format("{0," + dt.Rows[0][qF.DataField].ToString() + "}", "");
                        size = size.Replace(" ", "W");
                        switch (qF.Type)
                        {
                            case "datetime":
                                size = "28-Feb-2008";
                                break;
                            case "money":
                                size = "$" + size;
                                break;
                        }
                    }
                    // The width is the larger of the measured title and the measured sample; see
                    // CalculateColumnWidth.
                    x = CalculateColumnWidth(qF.DataField, size, TableHeaderFont, TableDetailsFont, "Text");


                    // Field values in ColumnDetails use underscores in place of spaces, matching
                    // the dsMain column names used in detail expressions.
                    dsMeta.ColumnDetailsRow[] rows = (dsMeta.ColumnDetailsRow[])ColumnDetails.Select("Field='" + qF.DataField.Replace(" ", "_") + "'");
                    string controlName = "";
                    if (rows.Length == 0)
                    {
                        // A field with no row gets a new printed row placed after all existing
                        // columns, with the total flags taken from the field's Yes/No strings.
                        ColumnDetails.AddColumnDetailsRow(qF.DataField.Replace(" ", "_"), qF.DataField, true, true,
                        "TextBoxHDR" + i.ToString(), i - 1, x, qF.AddGrandTotal == "Yes", qF.AddGroupTotal == "Yes",
                        qF.CanGroup, qF.CanSort);

                        controlName = "TextBoxHDR" + i.ToString();
                        
                    }
                    else
                    {
                        // columns not yet assigned
                        if (rows[0].ColumnID == 999)
                        {
                            // Gives the placeholder row the next free ID and control number,
                            // keeping the rule that ColumnID is the suffix minus one.
                            rows[0].ColumnID = i - 1;
                            rows[0].ControlName = "TextBoxHDR" + i.ToString();
                        }
                        controlName = rows[0].ControlName;
                    }
                    
                    // Creating header text
                    StiText tb = (StiText)hb.Components[controlName];
                    // Controls are created only when the header box is missing; a column that
                    // already has boxes keeps them and only moves the offset on.
                    if (tb == null)
                    {
                        tb = new StiText(new RectangleD(0, 0, x, 1.0 * K));
                        tb.Text = qF.Name;
                        tb.Name = controlName;
                        tb.Font = TableHeaderFont;
                        tb.Left = offset;
                        if (style.DrawBorder)
                        {
                            tb.Border.Side = StiBorderSides.All;
                            tb.Border.Style = StiPenStyle.Solid;
                        }
                        tb.VertAlignment = StiVertAlignment.Center;
                        tb.WordWrap = true;
                        hb.Components.Add(tb);
                        // The header band background comes from the style's BackColor and is set
                        // again for each new column.
                        hb.Brush = new StiSolidBrush(style.BackColor);
                    
                        // Creating details text
                        controlName = controlName.Replace("TextBoxHDR", "TextBoxDTL");
                        StiText df = new StiText(new RectangleD(0, 0, x, 0.5 * K));
                        // The detail text is a dsMain column expression, so a field Order Date
                        // becomes {dsMain.Order_Date}.
                        df.Text = "{dsMain." + qF.DataField.Replace(" ", "_") + "}";
                        df.Name = controlName;
                        df.Font = TableDetailsFont;
                        df.Left = offset;
                        if (style.DrawBorder)
                        {
                            df.Border.Side = StiBorderSides.All;
                            df.Border.Style = StiPenStyle.Solid;
                        }
                        df.VertAlignment = StiVertAlignment.Center;
                        df.Margins.Left = df.Margins.Right = 2;

                        // Only datetime and money fields get a text format; other types print as
                        // the query returns them.
                        switch (qF.Type)
                        {
                            case "datetime":
                                {
                                    StiCustomFormatService format = new StiCustomFormatService("dd-MMM-yyyy");
                                    df.TextFormat = format;
                                }
                                break;
                            case "money":
                                {
                                    StiCurrencyFormatService format = new StiCurrencyFormatService();
                                    df.TextFormat = format;
                                }
                                break;
                        }
                        db.Components.Add(df);

                        // Adding Total to Footer
                        if (qF.AddGrandTotal == "Yes")
                        {
                            // ReportFooter is created with the first grand total. Its boxes reuse
                            // the detail suffix with a TTL prefix, so TextBoxDTL3 gives
                            // TextBoxTTL3, the name FitTable and parseDefinition look up.
                            StiFooterBand fb = (StiFooterBand)rpt.Pages[0].Components["ReportFooter"];
                            if (fb == null)
                            {
                                fb = new StiFooterBand();
                                fb.Name = "ReportFooter";
                                fb.Height = 0.6 * K;
                                rpt.Pages[0].Components.Add(fb);
                            }
                            StiText total = new StiText();
                            total.Left = offset;
                            total.Font = TableFooterFont;
                            // Sums the field over the whole dsMain source and shows it with the
                            // currency format, whatever the field type.
                            total.Text = "{Sum(dsMain." + qF.DataField.Replace(" ", "_") + ")}";
                            total.VertAlignment = StiVertAlignment.Center;
                            total.Name = controlName.Replace("TextBoxDTL", "TextBoxTTL");
                            total.HorAlignment = df.HorAlignment;
                            total.Height = 0.6 * K;
                            total.Width = df.Width;
                            total.TextFormat = new StiCurrencyFormatService();
                            fb.Components.Add(total);
                        }
                        // i advances only when controls were created, so fields that already have
                        // controls use up no control numbers.
                        i++;
                    }
                    // The offset grows for every field, including ones whose controls already
                    // existed; FitTable then resizes the columns to the page.
                    offset += x;
                }
            }
            FitTable();
        }
        /// <summary>
        /// Adds or updates grouping by GroupBy: a group header after TableHeaderBand that shows the
        /// group value, and a group footer after DataBand with per-group sums for rows flagged
        /// ShowInGroupTotal. With GroupBy None or empty, both bands stay in the layout but are
        /// disabled, so a later call can enable them again.
        /// </summary>
        public void CreateGroup()
        {
            StiGroupHeaderBand gb = (StiGroupHeaderBand)rpt.Pages[0].Components["GroupBand"];
            if (gb == null)
            {
                gb = new StiGroupHeaderBand();
                rpt.Pages[0].Components.Insert(rpt.Pages[0].Components.IndexOf("TableHeaderBand") + 1, gb);
                gb.Name = "GroupBand";
            }
            StiGroupFooterBand gf = (StiGroupFooterBand)rpt.Pages[0].Components["GroupFooter"];
            if (gf == null)
            {
                gf = new StiGroupFooterBand();
                gf.Name = "GroupFooter";
                gf.Height = 0.6 * K;
                rpt.Pages[0].Components.Insert(rpt.Pages[0].Components.IndexOf("DataBand") + 1, gf);
            }

            if (GroupBy == "None" || GroupBy == "")
            {
                gf.Enabled = gb.Enabled = false;
                return;
            }
            // The condition lower-cases the value, so group values that differ only in letter case
            // fall into one group; parseDefinition strips this wrapper to read GroupBy back.
            gb.Condition.Value = "{ToLowerCase(dsMain." + GroupBy.Replace(" ", "_") + ")}";
            gb.Height = 0.6 * K;
            StiText t = (StiText)gb.Components["GroupTextBox"];
            if (t == null)
            {
                t = new StiText(new RectangleD(0, 0, rpt.Pages[0].Width, 0.6 * K));                
                gb.Components.Add(t);
                t.Name = "GroupTextBox";
                t.Font = TableGroupsFont;
                t.VertAlignment = StiVertAlignment.Center;
                t.HorAlignment = StiTextHorAlignment.Left;
                t.Left = 0;
                if (style.DrawBorder)
                {
                    t.Border.Side = StiBorderSides.All;
                    t.Border.Style = StiPenStyle.Solid;
                }
            }
            // The group header text is set on every call, so it follows a changed GroupBy.
            t.Text = "{dsMain." + GroupBy.Replace(" ", "_") + "}";
            gb.Enabled = true;

            // i counts every ColumnDetails row in table order, so group total names follow row
            // position; the third row's total is TextBoxGTL3.
            int i = 1;
            // The footer is enabled only when at least one row asks for a group total.
            gf.Enabled = false;
            foreach (dsMeta.ColumnDetailsRow r in ColumnDetails.Rows)
            {
                if (r.ShowInGroupTotal)
                {
                    gf.Enabled = true;
                    t = (StiText)gf.Components["TextBoxGTL" + i.ToString()];
                    if (t == null)
                    {
                        // Each group total copies Left, width and alignment from the matching
                        // detail box, so the sum sits under its column.
                        StiText src = (StiText)((StiDataBand)rpt.Pages[0].Components["DataBand"]).Components[r.ControlName.Replace("TextBoxHDR", "TextBoxDTL")];
                        t = new StiText(new RectangleD(0, 0, rpt.Pages[0].Width, 0.6 * K));
                        t.Left = src.Left;
                        t.Font = TableGroupsFont;
                        // Sum with GroupBand as the first argument totals within the current group
                        // rather than over the whole source.
                        t.Text = "{Sum(GroupBand,dsMain." + r.Field.Replace(" ", "_") + ")}";
                        t.VertAlignment = StiVertAlignment.Center;
                        t.Name = "TextBoxGTL" + i.ToString();
                        t.HorAlignment = src.HorAlignment;
                        t.Height = 0.6 * K;
                        t.Width = src.Width;
                        t.TextFormat = new StiCurrencyFormatService();
                        if (style.DrawBorder)
                        {
                            t.Border.Side = StiBorderSides.Bottom | StiBorderSides.Top | StiBorderSides.Right;
                        }
                        gf.Components.Add(t);

                        // The GTLF caption is created only when the first total found is not on
                        // the first row (i > 1); it runs from the page's left edge to that total
                        // column's Left.
                        t = (StiText)gf.Components["TextBoxGTLF"];
                        if (t == null)
                        {
                            if (i > 1)
                            {
                                t = new StiText(new RectangleD(0, 0, src.Left, 0.6 * K));
                                t.Text = "{dsMain." + GroupBy.Replace(" ", "_") + "} Total";
                                t.Name = "TextBoxGTLF";
                                t.Font = TableGroupsFont;
                                t.Left = 0;
                                t.VertAlignment = StiVertAlignment.Center;
                                if (style.DrawBorder)
                                {
                                    t.Border.Side = StiBorderSides.Bottom | StiBorderSides.Top | StiBorderSides.Left;
                                }
                                gf.Components.Add(t);
                            }
                        }
                    }
                }
                i++;
            }
            // Updates the caption of an existing GTLF box so it names the current grouping field.
            t = (StiText)gf.Components["TextBoxGTLF"];
            if (t != null)
            {
                t.Text = "{dsMain." + GroupBy.Replace(" ", "_") + "} Total";
            }
        }
        /// <summary>
        /// Creates or updates dsMain from the QueryBuilder select statement and adds a column for
        /// each field not yet present. Columns already there are kept as they are, including ones
        /// the query no longer returns. It needs the query builder set first, as CreateBody does.
        /// </summary>
        public StiSqlSource CreateDataSet()
        {
            StiSqlSource ds = (StiSqlSource)rpt.Dictionary.DataSources["dsMain"];
            if (ds == null)
            {
                // A new dsMain connects when the report starts; CreateBody turns this off once the
                // report has parameters.
                ds = new StiSqlSource("Connection", "dsMain", "dsMain", qb.GetSelectQuery(), true);
                ds.ConnectOnStart = true;
                rpt.Dictionary.DataSources.Add(ds);
            }
            else
            {
                ds.SqlCommand = qb.GetSelectQuery();
            }

            StiDataColumn dc;
            foreach (QueryBuilder.Field qF in qb.Fields)
            {
                dc = new StiDataColumn();
                dc.Name = qF.DataField;
                dc.Alias = qF.DataField;
                dc.NameInSource = qF.DataField;
                // Query field types are mapped to .NET types through Settings.TypeConvertor.
                dc.Type = Settings.TypeConvertor.ToNetType(qF.Type);
                if (!ds.Columns.Contains(dc.Name))
                {
                    ds.Columns.Add(dc);
                }
            }
            
            return ds;
        }        
        /// <summary>
        /// Builds a new report's data side and table. It adds the Connection database, the dsMain
        /// and dsBusiness sources, a Parameters dialog page with one input per query parameter and
        /// a ParamHeaderBand that prints the chosen values, then the TableHeaderBand and striped
        /// DataBand, and finally runs CreateTable.
        /// </summary>
        public void CreateBody(DataSet metaData, QueryBuilder qb, string groupBy, ReportBase.TableStyle style)
        {
            version = "1.1";
            this.style = style;
            this.qb = qb;
            this.GroupBy = groupBy;

            StiSqlDatabase con = new StiSqlDatabase("Connection", "Connection", Settings.ConnectionString);
            StiSqlSource ds = CreateDataSet();

            // dsBusiness selects the logo column from the start, so setConnectionString later
            // leaves its query unchanged.
            StiSqlSource dsBuss = new StiSqlSource("Connection", "dsBusiness", "dsBusiness", "SELECT TOP 1 BusinessName, LogoImage FROM Business_Center", true);
                        
            rpt.Dictionary.Databases.Add(con);
            rpt.Dictionary.DataSources.Add(dsBuss);
            dsBuss.Columns.Add(new StiDataColumn("BusinessName", typeof(string)));
            dsBuss.Columns.Add(new StiDataColumn("LogoImage", typeof(int[])));
          
            int top = 10;
            StiForm par = new StiForm();
            par.Name = "parForm";
            par.Text = "Parameters";

            int width = 0;
            string str = "";

            StiHeaderBand parBand = new StiHeaderBand();
            parBand.PrintIfEmpty = true;
            parBand.Name = "ParamHeaderBand";
            // ParamHeaderBand goes right after HeaderBand with zero height, so it takes no space
            // unless a parameter exists; the loop below sets it to 0.4 K.
            rpt.Pages[0].Components.Insert(rpt.Pages[0].Components.IndexOf("HeaderBand") + 1, parBand);
            parBand.Height = 0;

            string list = "";
            foreach (QueryBuilder.Parameter qPm in qb.Parameters)
            {
                // Keeps the longest caption, prompt and operator, using "From" for Between. Its
                // measured width sizes the label column.
                if ((qPm.Prompt + " " + (qPm.Operator != "Between" ? qPm.Operator : "From")).Length > width)
                {
                    if (qPm.Operator != "Between")
                    {
                        str = qPm.Prompt + " " + qPm.Operator;
                    }
                    else
                    {
                        str = qPm.Prompt + " From";
                    }
                    width = str.Length;
                }
                parBand.Height = 0.4 * K;
            }

            // Width of the label column on the form: 30 plus the measured width of the longest
            // caption in the 8 pt dialog font. Inputs start at 10 + size, and the form is size +
            // 230 wide.
            int size = 30 + Convert.ToInt32(graphics.MeasureString(str, new Font("Microsoft Sans Serif", 8)).Width);
            double hOffset = 0;
            foreach (QueryBuilder.Parameter qPm in qb.Parameters)
            {
                // The dialog page is attached only on the first parameter, so reports without
                // parameters get no form page.
                if (par.Report == null)
                {
                    par.Report = rpt;
                    par.Page = par;                    
                    rpt.Pages.Add(par);
                    
                }
                StiDataParameter p = new StiDataParameter();
                p.Name = "@" + qPm.Name;
                // All numeric query types are sent as Float, dates as DateTime and bit as Bit; any
                // other type is sent as NVarChar.
                switch (qPm.Type)
                {
                    case "datetime":
                        p.Type = (int)SqlDbType.DateTime;
                        break;
                    case "int":
                        p.Type = (int)SqlDbType.Float;
                        break;
                    case "money":
                        p.Type = (int)SqlDbType.Float;
                        break;
                    case "float":
                        p.Type = (int)SqlDbType.Float;
                        break;
                    case "smallint":
                        p.Type = (int)SqlDbType.Float;
                        break;
                    case "decimal":
                        p.Type = (int)SqlDbType.Float;
                        break;
                    case "bit":
                        p.Type = (int)SqlDbType.Bit;
                        break;
                    default:
                        p.Type = (int)SqlDbType.NVarChar;
                        break;
                }

                // check
                StiCheckBoxControl cl = new StiCheckBoxControl(new RectangleD(10, top, size, 20));
                cl.Name = "lbl" + qPm.Name;
                // For a nullable parameter the checkbox script enables or disables the input, or
                // both inputs for Between, and a disabled input sends DBNull through the parameter
                // expression. For a required one the checkbox starts checked and its click
                // re-checks it, but it is not put on the form; the plain label is shown instead.
                if (qPm.AllowNull)
                {
                    if (qPm.Operator != "Between")
                    {
                        cl.ClickEvent = new StiClickEvent("par" + qPm.Name + ".Enabled=" + cl.Name + ".Checked;");
                    }
                    else
                    {
                        cl.ClickEvent = new StiClickEvent("par" + qPm.Name + ".Enabled=par" + qPm.Name + "_1.Enabled=" + cl.Name + ".Checked;");
                    }
                }
                else
                {
                    cl.Checked = true;
                    cl.ClickEvent = new StiClickEvent("lbl" + qPm.Name + ".Checked=true;");
                }
                cl.Text = qPm.Prompt + " " + qPm.Operator;

                StiLabelControl label = new StiLabelControl(new RectangleD(10, top + 3, size, 20));
                // Shares the checkbox's name; only one of the two is added to the form, so the
                // names never clash there.
                label.Name = "lbl" + qPm.Name;
                label.Text = qPm.Prompt + " " + qPm.Operator;

                // data source if we need to populate list from table
                p.Size = 200;
                // A parameter with its own SQL gets a combo box whose items come from a new
                // ds{Name} source, reading that query's values as a single PValue string column.
                if (!String.IsNullOrEmpty(qPm.Sql))
                {
                    StiSqlSource algSrc = new StiSqlSource();
                    algSrc.NameInSource = "Connection";
                    algSrc.Name = algSrc.Alias = "ds" + qPm.Name;                    
                    algSrc.ConnectOnStart = true;
                    algSrc.SqlCommand = qPm.Sql;
                    algSrc.Columns.Add("PValue", typeof(string));
                    rpt.Dictionary.DataSources.Add(algSrc);

                    // parameter listbox
                    StiComboBoxControl combo = new StiComboBoxControl(new RectangleD(10 + size, top, 100, 20));
                    combo.Name = "par" + qPm.Name;
                    combo.Text = "";
                    combo.DropDownStyle = ComboBoxStyle.DropDownList;
                    combo.ItemsBinding = algSrc.Name + ".PValue";
                    // The parameter sends DBNull while the combo is disabled and the selected item
                    // otherwise.
                    p.Expression = "IIF(!" + combo.Name + ".Enabled, System.DBNull.Value, " + combo.Name + ".SelectedItem)";
                    combo.Width = 200;
                    combo.Enabled = false;
                    if (qPm.AllowNull)
                    {
                        combo.Enabled = false;
                        if (qPm.Operator != "Between")
                        {
                            // list collects one text expression per parameter for tbParList;
                            // nullable entries print only while their checkbox is checked, and
                            // each entry ends with a line break.
                            list += "{IIF(lbl" + qPm.Name + ".Checked, \"" + qPm.Prompt + " " + qPm.Operator + " \"+" +
                                combo.Name + ".Text+\"\\r\\n\", \"\")}";
                        }
                    }
                    else
                    {
                        combo.Enabled = true;
                        if (qPm.Operator != "Between")
                        {
                            list += "{ \"" + qPm.Prompt + " " + qPm.Operator + " \"+" + combo.Name + ".Text+\"\\r\\n\"}";
                        }
                    }
                    par.Components.Add(combo);
                }

                // if not we need a calendar
                else if (qPm.Type == "datetime")
                {
                    StiDateTimePickerControl mcalendar = new StiDateTimePickerControl(new RectangleD(10 + size, top, 100, 20));
                    mcalendar.Name = "par" + qPm.Name;
                    // Dates go to the query as yyyy/MM/dd strings, the same format used in the
                    // printed parameter list.
                    p.Expression = "IIF(!" + mcalendar.Name + ".Enabled, System.DBNull.Value, " + mcalendar.Name + ".Value.ToString(\"yyyy/MM/dd\"))";
                    par.Components.Add(mcalendar);
                    mcalendar.Enabled = false;
                    if (qPm.AllowNull)
                    {
                        if (qPm.Operator != "Between")
                        {
                            list += "{IIF(lbl" + qPm.Name + ".Checked, \"" + qPm.Prompt + " " + qPm.Operator + " \"+" +
                                mcalendar.Name + ".Value.ToString(\"yyyy/MM/dd\") + \"\\r\\n\", \"\")}";
                        }
                        mcalendar.Enabled = false;
                        
                    }
                    else
                    {
                        if (qPm.Operator != "Between")
                        {
                            list += "{\"" + qPm.Prompt + " " + qPm.Operator + " \"+" +
                                mcalendar.Name + ".Value.ToString(\"yyyy/MM/dd\") + \"\\r\\n\"}";
                        }
                        mcalendar.Enabled = true;
                    }
                    mcalendar.Format = DateTimePickerFormat.Short;
                    // Between adds a second picker, a label and a parameter with suffix _1 one row
                    // lower, and the checkbox caption changes to From. The second picker copies
                    // the first one's enabled state and format.
                    if (qPm.Operator == "Between")
                    {
                        top += 30;
                        StiDateTimePickerControl mcalendar2 = new StiDateTimePickerControl(new RectangleD(10 + size, top, 100, 20));
                        mcalendar2.Name = "par" + qPm.Name + "_1";
                        mcalendar2.Enabled = mcalendar.Enabled;
                        mcalendar2.Format = mcalendar.Format;
                        cl.Text = qPm.Prompt + " From";
                        if (qPm.AllowNull)
                        {
                            list += "{IIF(lbl" + qPm.Name + ".Checked, \"" + qPm.Prompt + " Between \"+" +
                                mcalendar.Name + ".Value.ToString(\"yyyy/MM/dd\") + \" and \" + " +
                                mcalendar2.Name + ".Value.ToString(\"yyyy/MM/dd\") + \"\\r\\n\", \"\")}";
                        }
                        else
                        {
                            list += "{\"" + qPm.Prompt + " Between \"+" +
                                mcalendar.Name + ".Value.ToString(\"yyyy/MM/dd\") + \" and \" + " +
                                mcalendar2.Name + ".Value.ToString(\"yyyy/MM/dd\") + \"\\r\\n\"}";
                        }
                        par.Components.Add(mcalendar2);
                        StiDataParameter p2 = new StiDataParameter();
                        p2.Expression = "IIF(!" + mcalendar2.Name + ".Enabled, System.DBNull.Value, " + mcalendar2.Name + ".Value.ToString(\"yyyy/MM/dd\"))";
                        p2.Name = "@" + qPm.Name + "_1";
                        p2.Type = p.Type;
                        // The second parameter is added to dsMain here; the first is added after
                        // the branches.
                        ds.Parameters.Add(p2);

                        StiLabelControl label2 = new StiLabelControl(new RectangleD(10, top, size, 20));
                        label2.Name = "lbl" + qPm.Name + "_1";
                        label2.Text = qPm.Prompt + " To";
                        par.Components.Add(label2);
                    }
                }

                // else create text box
                else
                {
                    // Free-text parameters send the typed text, or DBNull while the box is
                    // disabled.
                    StiTextBoxControl tbox = new StiTextBoxControl(new RectangleD(10 + size, top, 100, 20));
                    tbox.Name = "par" + qPm.Name;
                    tbox.Text = "";
                    p.Expression = "IIF(!" + tbox.Name + ".Enabled, System.DBNull.Value, " + tbox.Name + ".Text)";
                    par.Components.Add(tbox);
                    tbox.Width = 200;
                    if (qPm.AllowNull)
                    {
                        tbox.Enabled = false;
                        list += "{IIF(lbl" + qPm.Name + ".Checked, \"" + qPm.Prompt + " " + qPm.Operator + " \"+" +
                                tbox.Name + ".Text+\"\\r\\n\", \"\")}";
                    }
                    else
                    {
                        tbox.Enabled = true;
                        list += "{\"" + qPm.Prompt + " " + qPm.Operator + " \"+" +
                                tbox.Name + ".Text+\"\\r\\n\"}";
                    }
                }

                // add checkbox for parameter not null
                if (qPm.AllowNull)
                {
                    par.Components.Add(cl);
                }
                else
                {
                    par.Components.Add(label);
                }


                ds.Parameters.Add(p);
                // Each parameter takes a 30-unit row; a Between parameter has already moved top
                // down one extra row.
                top += 30;
            }
            if (qb.Parameters.Count > 0)
            {
                // With parameters present, dsMain is no longer connected at report start, unlike
                // the default that CreateDataSet sets.
                ds.ConnectOnStart = false;                
                StiText parameters = new StiText();
                parameters.Width = rpt.Pages[0].Width;
                parameters.Height = 0.4 * K;
                parameters.Name = "tbParList";
                parameters.Text = list;
                parameters.Font = TableHeaderFont;
                parameters.HorAlignment = StiTextHorAlignment.Center;
                parameters.CanGrow = true;
                parameters.Top = hOffset;
                parameters.Margins.Bottom = (3 * K);

                parBand.Components.Add(parameters);
                hOffset += 0.4 * K;

                StiButtonControl ok = new StiButtonControl(new RectangleD(10, top + 10, 96, 24));
                ok.Default = true;
                ok.DialogResult = DialogResult.OK;
                ok.Text = "OK";

                StiButtonControl cancel = new StiButtonControl(new RectangleD(111, top + 10, 96, 24));
                cancel.DialogResult = DialogResult.Cancel;
                cancel.Text = "Cancel";

                par.Components.Add(ok);
                par.Components.Add(cancel);
                // The form grows with the rows: 70 units below the last row leave room for the OK
                // and Cancel buttons placed at top + 10.
                par.Height = top + 70;
                par.Width = size + 230;
            }
            rpt.Dictionary.Synchronize();
                        
            StiHeaderBand hb = new StiHeaderBand();
            hb.Height = 0.6 * K;
            hb.Name = "TableHeaderBand";
            hb.PrintIfEmpty = true;
            // Index + 2 places the table header after both HeaderBand and ParamHeaderBand.
            rpt.Pages[0].Components.Insert(rpt.Pages[0].Components.IndexOf("HeaderBand") + 2, hb);
                                    
            StiDataBand db = new StiDataBand();
            db.DataSourceName = "dsMain";
            db.Height = 0.5 * K;
            db.Name = "DataBand";

            db.Top += 2 * K;
            rpt.Pages[0].Components.Add(db);

            // ColumnDetails starts empty, so CreateTable sees more query fields than rows and
            // creates a column for every field.
            ColumnDetails = new DataGrid.dsMeta.ColumnDetailsDataTable();
            ColumnDetails.TableName = "MainTable";

            StiStyle evenStyle = new StiStyle("Even");
            evenStyle.Brush = new StiSolidBrush(style.EvenRowColor);
            StiStyle oddStyle = new StiStyle("Odd");
            oddStyle.Brush = new StiSolidBrush(style.OddRowColor);

            rpt.Styles.Add(evenStyle);
            rpt.Styles.Add(oddStyle);

            // Data rows alternate between the Even and Odd styles, which carry the style's row
            // colors.
            db.EvenStyle = "Even";
            db.OddStyle = "Odd";
            
            // Each OrderBy entry is a string array whose element 1 is written before element 0, in
            // two slots per entry; entries {a, b} and {c, d} give Sort {b, a, d, c}.
            db.Sort = new string[qb.OrderBy.Count * 2];
            for (int i = 0; i < qb.OrderBy.Count; i++)
            {                
                db.Sort[i * 2] = ((string[])qb.OrderBy[i])[1].ToString();
                db.Sort[i * 2 + 1] = ((string[])qb.OrderBy[i])[0].ToString();
            }

            CreateTable();
            ColumnDetails.AcceptChanges();
            // Grouping is built only for a real group field, and FitTable runs again so that new
            // group total boxes are aligned with their columns.
            if (groupBy != "None" && groupBy != "")
            {
                CreateGroup();
            }
            FitTable();
        }
        /// <summary>
        /// Replaces the data band sort; an array holding a single empty string clears the sorting.
        /// </summary>
        public void SetDataSorting(string[] orderBy)
        {
            StiDataBand db = (StiDataBand)rpt.Pages[0].Components["DataBand"];
            if (orderBy.Length == 1 && orderBy[0] == "")
            {
                db.Sort = new string[0];
                return;
            }
            db.Sort = orderBy;
        }

        /// <summary>
        /// Finds or creates PageHeader at the top of the page and shows either the business name or
        /// the logo. ShowBusinessInfo wins when both flags are set, the other element is disabled
        /// rather than removed, and with neither flag the whole band is disabled.
        /// </summary>
        public void CreatePageHeader()
        {
            StiPageHeaderBand ph = (StiPageHeaderBand)rpt.Pages[0].Components["PageHeader"];
            if (ph == null)
            {
                ph = new StiPageHeaderBand();
                ph.Height = 1.2 * K;
                ph.Name = "PageHeader";
                rpt.Pages[0].Components.Insert(0, ph);
            }
            if (ShowBusinessInfo)
            {
                StiText title = (StiText)ph.Components["tbBusinessInfo"];
                StiImage img = (StiImage)ph.Components["siLogo"];
                if (title == null)
                {
                    title = new StiText(new RectangleD(0, 0, rpt.Pages[0].Width, 1.2 * K));
                    title.Text = "{dsBusiness.BusinessName}";
                    title.HorAlignment = StiTextHorAlignment.Center;
                    title.Name = "tbBusinessInfo";
                    title.Font = PageHeaderFont;
                    ph.Components.Add(title);
                }
                title.Enabled = true;
                if (img != null)
                {
                    img.Enabled = false;
                }
                ph.Enabled = true;
            }
            else if (ShowBusinessLogo)
            {
                StiImage img = (StiImage)ph.Components["siLogo"];
                StiText title = (StiText)ph.Components["tbBusinessInfo"];
                if (img == null)
                {
                    img = new StiImage(new RectangleD(0, 0, rpt.Pages[0].Width, 1.2 * K));
                    img.CanGrow = true;
                    img.DataColumn = "dsBusiness.LogoImage";
                    img.HorAlignment = StiHorAlignment.Center;
                    img.VertAlignment = StiVertAlignment.Top;                    
                    img.Name = "siLogo";
                    ph.Components.Add(img);
                }
                img.Enabled = true;
                if (title != null)
                {
                    title.Enabled = false;
                }
                ph.Enabled = true;
            }
            else
            {
                ph.Enabled = false;
            }
        }
        /// <summary>
        /// Finds or creates PageFooter with a bold time box on the left and a bold page N of M box
        /// on the right, each 5 K wide, and enables them according to ShowDateTime and
        /// ShowPageNumber.
        /// </summary>
        public void CreatePageFooter()
        {
            StiPageFooterBand pf = (StiPageFooterBand)rpt.Pages[0].Components["PageFooter"];
            if (pf == null)
            {
                pf = new StiPageFooterBand();
                pf.Height = 0.5 * K;
                pf.Name = "PageFooter";
                rpt.Pages[0].Components.Add(pf);
            }

            StiText rTime = (StiText)pf.Components["tbDate"];
            if (rTime == null)
            {
                rTime = new StiText(new RectangleD(0, 0, 5 * K, 0.5 * K));
                rTime.Text = "{Time}";
                rTime.HorAlignment = StiTextHorAlignment.Left; 
                rTime.Name = "tbDate";
                rTime.Font = new Font(rTime.Font.FontFamily, rTime.Font.Size, rTime.Font.Style | FontStyle.Bold);
                pf.Components.Add(rTime);
            }
            if (ShowDateTime)
            {
                rTime.Enabled = true;
            }
            else
            {
                rTime.Enabled = false;
            }

            StiText pNum = (StiText)pf.Components["tbPageNum"];
            if (pNum == null)
            {
                pNum = new StiText(new RectangleD(rpt.Pages[0].Width - 5 * K, 0, 5 * K, 0.5 * K));
                pNum.Text = "{PageNofM}";
                pNum.HorAlignment = StiTextHorAlignment.Right;
                pNum.Name = "tbPageNum";
                pNum.Font = new Font(pNum.Font.FontFamily, pNum.Font.Size, pNum.Font.Style | FontStyle.Bold);
                pf.Components.Add(pNum);
            }
            // Set on every call so the page number stays at the right edge after the page width
            // changes.
            pNum.Left = rpt.Pages[0].Width - 5 * K;
            if (ShowPageNumber)
            {
                pNum.Enabled = true;
            }
            else
            {
                pNum.Enabled = false;
            }
        }
        #endregion Create Components

        /// <summary>
        /// Fit the table to the report size
        /// </summary>
        public void FitTable()
        {
            // size sums the widths of the enabled detail boxes, and last records the component
            // index of the last enabled one.
            double size = 0;
            int count = 0;
            int last = 0;
            StiDataBand db = (StiDataBand)rpt.Pages[0].Components["DataBand"];
            StiHeaderBand hb = (StiHeaderBand)rpt.Pages[0].Components["TableHeaderBand"];
            StiGroupFooterBand gf = (StiGroupFooterBand)rpt.Pages[0].Components["GroupFooter"];
            StiFooterBand rf = (StiFooterBand)rpt.Pages[0].Components["ReportFooter"];
            foreach (StiText st in db.Components)
            {
                if (st.Enabled)
                {
                    size += st.Width;
                    last = count;
                }
                count++;
            }
            // When the table is within 0.5 K of the page width, the whole difference goes to the
            // last enabled column and to the header box at the same index; a page of 8 with
            // columns totalling 7.7 widens that column by 0.3.
            if (Math.Abs(rpt.Pages[0].Width - size) <= 0.5 * K)
            {
                StiText tb = (StiText)db.Components[last];
                tb.Width += rpt.Pages[0].Width - size;
                if (hb != null)
                {
                    StiText htb = (StiText)hb.Components[last];
                    htb.Width += rpt.Pages[0].Width - size;
                }
                if (rf != null)
                {
                    // The total box adjusted is the one whose suffix equals the band's component
                    // count, so a footer holding 3 boxes adjusts TextBoxTTL3.
                    if (rf.Components["TextBoxTTL" + rf.Components.Count.ToString()] != null)
                    {
                        StiText ftb = (StiText)rf.Components["TextBoxTTL" + rf.Components.Count.ToString()];
                        ftb.Width += rpt.Pages[0].Width - size;
                    }
                }
                if (gf != null)
                {
                    if (gf.Components["TextBoxGTL" + gf.Components.Count.ToString()] != null)
                    {
                        StiText ftb = (StiText)gf.Components["TextBoxGTL" + gf.Components.Count.ToString()];
                        ftb.Width += rpt.Pages[0].Width - size;
                    }
                }
            }
            else
            {
                // Stretch the enabled columns proportionally to the page width
                double left = 0;
                // Otherwise each enabled width is multiplied by page width over size: width/size
                // is the column's share of the gap it receives. A page of 8 with columns of 2 and
                // 2 makes both 4, at Left 0 and 4.
                int count1 = 0;
                double trnsfr = 0;
                foreach (StiText st in db.Components)
                {
                    if (st.Enabled)
                    {
                        double mod = st.Width / size;                        
                        st.Width += mod * (rpt.Pages[0].Width - size);
                        st.Left = left;
                        // The header box at the same component index gets the same width and Left,
                        // so header and detail components must be kept in the same order.
                        if (hb != null)
                        {
                            ((StiText)hb.Components[count1]).Width = st.Width;
                            ((StiText)hb.Components[count1]).Left = left;
                        }
                        // Totals are matched by index plus one, so the detail box at index 0 pairs
                        // with TextBoxTTL1 and TextBoxGTL1.
                        if (rf != null)
                        {
                            if (rf.Components["TextBoxTTL" + (count1 + 1).ToString()] != null)
                            {
                                ((StiText)rf.Components["TextBoxTTL" + (count1 + 1).ToString()]).Width = st.Width;
                                ((StiText)rf.Components["TextBoxTTL" + (count1 + 1).ToString()]).Left = left;
                            }
                        }
                        if (gf != null)
                        {
                            if (gf.Components["TextBoxGTL" + (count1 + 1).ToString()] != null)
                            {
                                ((StiText)gf.Components["TextBoxGTL" + (count1 + 1).ToString()]).Width = st.Width;
                                ((StiText)gf.Components["TextBoxGTL" + (count1 + 1).ToString()]).Left = left;
                                // trnsfr adds up the widths of the columns that carry a group
                                // total.
                                trnsfr += st.Width;
                            }
                        }
                        left += st.Width;
                    }
                    count1++;
                }
                // The group total caption takes the page width that the total columns do not use.
                if (gf != null && gf.Components["TextBoxGTLF"] != null)
                {
                    ((StiText)gf.Components["TextBoxGTLF"]).Width = rpt.Pages[0].Width - trnsfr;
                }
            }
        }
        
        #region Parsing Definition & Creating Dataset
        /// <summary>
        /// Any exception while reading the layout is swallowed here and reported only through
        /// Customizeable.
        /// </summary>
        public void ParseDefinition()
        {
            try
            {
                parseDefinition();
                Customizeable = true;
            }
            catch (Exception)
            {
                Customizeable = false;
            }
        }
        
        /// <summary>
        /// Rebuilds the query builder from the SQL of the first dictionary source and marks each
        /// field CanCustomize when ColumnDetails has a row with the same Field value, so
        /// ColumnDetails must be filled first.
        /// </summary>
        public QueryBuilder ParseQuery()
        {            
            StiSqlSource ds = (StiSqlSource)rpt.Dictionary.DataSources[0];
            StiSqlDatabase con = (StiSqlDatabase)rpt.Dictionary.Databases["Connection"];
            String query = ds.SqlCommand;
            qb = new QueryBuilder(query);

            foreach (QueryBuilder.Field fF in qb.Fields)
            {
                DataRow[] cc = ColumnDetails.Select("Field='" + fF.DataField + "'");
                fF.CanCustomize = (cc.Length >= 1);
            }
            return qb;
        }
        /// <summary>
        /// Reads an existing layout back into the ReportBase state. HeaderBand with tbHeader,
        /// TableHeaderBand and DataBand are required; a missing one throws, which ParseDefinition
        /// turns into Customizeable = false.
        /// </summary>
        private void parseDefinition()
        {
            StiHeaderBand hb = (StiHeaderBand)rpt.Pages[0].Components["HeaderBand"];
            StiHeaderBand hb1 = (StiHeaderBand)rpt.Pages[0].Components["TableHeaderBand"];
            HeaderText = (string)((StiText)hb.Components["tbHeader"]).Text;
            HeaderFont = ((StiText)hb.Components["tbHeader"]).Font;

            StiDataBand db = (StiDataBand)rpt.Pages[0].Components["DataBand"];            
            StiGroupHeaderBand gb = (StiGroupHeaderBand)rpt.Pages[0].Components["GroupBand"];
            StiGroupFooterBand gf = (StiGroupFooterBand)rpt.Pages[0].Components["GroupFooter"];
            StiPageFooterBand pf = (StiPageFooterBand)rpt.Pages[0].Components["PageFooter"];
            StiPageHeaderBand ph = (StiPageHeaderBand)rpt.Pages[0].Components["PageHeader"];
            StiFooterBand rf = (StiFooterBand)rpt.Pages[0].Components["ReportFooter"];
            
            if (gb != null && gb.Enabled)
            {
                // Strips the wrapper that CreateGroup writes, so {ToLowerCase(dsMain.Order_Date)}
                // gives Order_Date; the plain {dsMain.X} form is handled too. A missing or
                // disabled group band leaves GroupBy unchanged.
                if (gb.Condition.Value.Contains("ToLowerCase"))
                {
                    GroupBy = gb.Condition.Value.Replace("{ToLowerCase(dsMain.", "").Replace(")}", "");
                }
                else
                {
                    GroupBy = gb.Condition.Value.Replace("{dsMain.", "").Replace("}", "");
                }
            }
            OrderBy = db.Sort;
            
            // ColumnDetails is rebuilt from scratch out of the detail boxes.
            ColumnDetails = new DataGrid.dsMeta.ColumnDetailsDataTable();
            ColumnDetails.TableName = "MainTable";

            // ColumnID is the rank of a box's Left among all detail boxes, hidden ones included,
            // so lefts 3, 0 and 1.5 give IDs 2, 0 and 1. Boxes sharing a Left get the same ID.
            double[] pos = new double[db.Components.Count];
            for (int i = 0; i < pos.Length; i++)
            {
                pos[i] = ((StiText)db.Components[i]).Left;
            }
            Array.Sort(pos);

            foreach (StiText st in db.Components)
            {
                // The field name comes from the detail expression. The header defaults to that
                // name with spaces, but the header box's text is used when that box exists.
                string cName = st.Text.Value.Replace("{dsMain.", "").Replace("}", "");
                string header = cName.Replace("_", " ");
                StiText htext = (StiText)hb1.Components[st.Name.Replace("TextBoxDTL", "TextBoxHDR")];
                if (htext != null)
                {
                    header = htext.Text.Value;
                }
                bool group = false;
                bool total = false;                
                // Group and grand total flags are read from the presence of boxes that share the
                // detail suffix under the GTL or TTL prefix.
                if (gf != null && gf.Components[st.Name.Replace("TextBoxDTL", "TextBoxGTL")] != null)
                {
                    group = true;
                }

                if (rf != null && rf.Components[st.Name.Replace("TextBoxDTL", "TextBoxTTL")] != null)
                {
                    total = true;
                }
                bool print = false;
                if (st.Enabled)
                {
                    print = true;
                }

                // A field listed in the Fields metadata takes CanGroup and CanSort from it; any
                // other field defaults both to true.
                DataRow[] rows = Settings.MetaData.Tables["Fields"].Select("FieldName='" + cName + "'");

                int id = 0;
                for (int i = 0; i < pos.Length; i++)
                {
                    if (st.Left == pos[i])
                    {
                        id = i;
                    }
                }

                if (rows.Length >= 1)
                {
                    ColumnDetails.AddColumnDetailsRow(header, cName, print, print, htext.Name, id, 
                        st.Width, total, group, (bool)rows[0]["CanGroup"], (bool)rows[0]["CanSort"]);
                }
                else
                {
                    ColumnDetails.AddColumnDetailsRow(header, cName, print, print, htext.Name, id, 
                        st.Width, total, group, true, true);
                }
            }
            // Committed so the rows count as unchanged, and CreateTable then removes controls only
            // for rows deleted after this point.
            ColumnDetails.AcceptChanges();
            if (ph != null)
            {
                StiText title = (StiText)ph.Components["tbBusinessInfo"];
                StiImage img = (StiImage)ph.Components["siLogo"];
                // Each flag is true only when its element exists and both the element and the page
                // header band are enabled.
                ShowBusinessInfo = (title != null) && title.Enabled && ph.Enabled;
                ShowBusinessLogo = (img != null) && img.Enabled && ph.Enabled;
            }
            if (pf != null)
            {
                StiText time = (StiText)pf.Components["tbDate"];
                ShowDateTime = time != null && time.Enabled;
                time = (StiText)pf.Components["tbPageNum"];
                ShowPageNumber = time != null && time.Enabled;
                
            }
            Width = rpt.Pages[0].Width;
        }
        /// <summary>
        /// Returns the wider of the measured title and sample text, multiplied by 0.010416667; a
        /// widest measurement of 192 gives 2.0.
        /// </summary>
        private float CalculateColumnWidth(string title, string text, Font fontTitle, Font fontText, string format)
        {
            SizeF t = graphics.MeasureString(title, fontTitle);
            SizeF tx = graphics.MeasureString(text, fontText);
            return Math.Max(t.Width, tx.Width) * 0.010416667f;
        }
        #endregion Parsing Definition & Creating Dataset

        #region Save Definition
        /// <summary>
        /// Writes the packed layout and the current version to the RM_Report row for ReportID. Only
        /// that row is updated, even when the definition came from a file, and any error is shown
        /// in a message box.
        /// </summary>
        public void Save()
        {
            using (DbManager db = new DbManager("DbConn"))
            {
                try
                {
                    string str = rpt.SavePackedReportToString();
                    db.SetCommand(CommandType.Text,
                        "UPDATE RM_Report SET Content=@cont, Version=@ver WHERE ReportID=@id",
                        db.Parameter("@cont", str), db.Parameter("@ver", version), db.Parameter("@id", ReportID)).ExecuteNonQuery();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }
        }
        #endregion Save Definition

    }
}
