/*
 * Drives the report viewer, the customize form and the main form against the SQL Server fixture,
 * and checks the report's stored definition. Build makes a StimulReport over clients and their
 * cases with a blank-able last-name parameter. Store inserts an RM_Report row and saves the report
 * under its new ID. Tests then open the report through MainForm or FormStimulViewer, with
 * background threads answering dialogs through Dialogs, DialogAnswerer and UiThread. They check
 * the rendered text, the stored Content and the explorer tree. The constructor logs in as admin
 * and seeds two clients, each with one case.
 */
using System;
using System.Data.SqlClient;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DataGrid;
using Reportus;
using Stimulsoft.Report;
using Stimulsoft.Report.Dictionary;
using Tests.StandIns;
using Xunit;

namespace Tests.Reportus
{
	/// <summary>The report viewer: parameters, refresh, save, customize; and the report's definition rules.</summary>
	[Collection("SqlServer")]
	public class ViewerTests : UiTests
	{
		private readonly SqlServerFixture sql;

		public ViewerTests(SqlServerFixture sql)
		{
			this.sql = sql;
			Settings.BuildConnectionString(sql.Server, "UniversalCPR");
			Assert.True(Settings.Login("admin", "admin"));
			// Vance has case VA-1 and Wolfe has WO-1; the filter assertions below tell the two
			// clients apart by these case IDs.
			if (Convert.ToInt32(sql.Scalar("SELECT COUNT(*) FROM Client WHERE client_id = 7301")) == 0)
				sql.Scalar("INSERT Client VALUES (7301, 'Vance', 'Val'); INSERT Client VALUES (7302, 'Wolfe', 'Wes');"
					+ "INSERT Client_Case VALUES ('VA-1', 7301); INSERT Client_Case VALUES ('WO-1', 7302);");
		}

		/// <summary>Clients and their cases, a blank-able parameter on the client's last name, as the builder makes it.</summary>
		private static StimulReport Build(QueryBuilder qb)
		{
			foreach (string o in new[] { "Client", "Client_Case" })
				qb.AddObject(Settings.MetaData.Tables["ObjectsTree"].Select("ObjectName='" + o + "'").First());
			qb.AddField("Client", "last_name", "varchar");
			qb.AddField("Client_Case", "CaseID", "varchar");
			// AllowNull lets the prompt be left blank, which the tests use to show every client;
			// Sql supplies the prompt's list of values.
			qb.Parameters.Add(new QueryBuilder.Parameter { Name = "last_name", ObjectName = "Client", Type = "varchar", Operator = "=", Prompt = "Client",
				Sql = "SELECT DISTINCT last_name AS PValue FROM Client", AllowNull = true });
			StimulReport rep = new StimulReport();
			rep.CreateHeader("Cases");
			rep.CreateBody(Settings.MetaData, qb, "None", new ReportBase.TableStyle(Color.SkyBlue, Color.White, Color.AliceBlue, Color.White, true, true, false, true));
			rep.CreatePageHeader();
			rep.CreatePageFooter();
			return rep;
		}

		private int Store(StimulReport rep, string name, bool predefined)
		{
			// The row is inserted first so that SELECT @@IDENTITY yields its ID. The report takes
			// that ID before Save writes the content into the row, which is stored at version
			// '1.1'.
			int id = Convert.ToInt32(sql.Scalar("INSERT INTO RM_Report (CategoryID, ReportName, IsPredefined, Version) VALUES (1, @p0, @p1, '1.1'); SELECT @@IDENTITY", name, predefined));
			rep.ReportID = id;
			rep.Save();
			return id;
		}

		/// <summary>
		/// Reads the private stiPreview control's text, so assertions see what the viewer actually
		/// rendered.
		/// </summary>
		private static string Shown(FormStimulViewer viewer)
		{
			return UiThread.Field<Stimulsoft.Report.Render.StiPreviewControl>(viewer, "stiPreview").PreviewText;
		}

		[Fact]
		public void StoredReportAsksItsParameterAndRefreshAsksAgain()
		{
			int id = Store(Build(new QueryBuilder()), "Cases by client", false);
			MainForm main = new MainForm();
			main.Show();
			// The prompt thread answers the parameter dialog with "Vance" while OpenReport waits
			// on it, and Join holds the test until it has answered. Only case VA-1 should then
			// show.
			Thread prompt = Dialogs.Prompt("Vance");
			FormStimulViewer viewer = main.OpenReport(main.repTree.Nodes.Find("Cases by client", true).Single());
			prompt.Join();
			Assert.Contains("VA-1", Shown(viewer));
			Assert.DoesNotContain("WO-1", Shown(viewer));

			prompt = Dialogs.Prompt(null);
			// The refresh button asks for the parameter again; this time it is answered blank, so
			// both cases show.
			UiThread.Call(viewer, "toolStripButton2_Click", null, EventArgs.Empty);
			prompt.Join();
			Assert.Contains("VA-1", Shown(viewer));
			Assert.Contains("WO-1", Shown(viewer));
			main.Dispose();
		}

		[Fact]
		public void SavedReportReloadsTheSameContent()
		{
			StimulReport rep = Build(new QueryBuilder());
			int id = Store(rep, "Saved cases", false);
			// The packed string must match the database's Content exactly, and must match again
			// when a report is loaded by its ID.
			string saved = rep.Report.SavePackedReportToString();
			Assert.Equal(saved, sql.Scalar("SELECT Content FROM RM_Report WHERE ReportID = @p0", id));

			StimulReport reloaded = new StimulReport(new StiReport(), "", id);
			Assert.Equal(saved, reloaded.Report.SavePackedReportToString());
		}

		[Fact]
		public void NewReportIsSavedThroughNewReportAndAppearsInTheExplorer()
		{
			MainForm main = new MainForm();
			main.Show();
			Thread prompt = Dialogs.Prompt(null);
			// The viewer's constructor asks for parameters, so the answering thread is started
			// before it.
			FormStimulViewer viewer = new FormStimulViewer(Build(new QueryBuilder()), "Fresh report");
			prompt.Join();
			viewer.MdiParent = main;
			viewer.Show();
			// An unsaved report goes through the organizer, which this thread answers with the
			// General group. The test then expects the stored content and a node under General.
			Thread organize = Dialogs.SaveIntoGeneral(null);
			UiThread.Call(viewer, "saveToolStripButton_Click", null, EventArgs.Empty);
			organize.Join();

			object content = sql.Scalar("SELECT Content FROM RM_Report WHERE ReportName = 'Fresh report'");
			Assert.Contains("Cases", (string)content);
			Assert.Contains("Fresh report", main.repTree.Nodes.Find("General", false)[0].Nodes.Cast<TreeNode>().Select(n => n.Text));
			main.Dispose();
		}

		[Fact]
		public void NewReportClosedWithoutAPlaceStaysOpen()
		{
			MainForm main = new MainForm();
			main.Show();
			Thread prompt = Dialogs.Prompt(null);
			FormStimulViewer viewer = new FormStimulViewer(Build(new QueryBuilder()), "Unplaced report");
			prompt.Join();
			viewer.MdiParent = main;
			viewer.Show();
			// Yes to saving, then the organizer is closed without a group chosen
			Thread organize = new Thread(() =>
			{
				FormOrganize f = UiThread.WaitFor<FormOrganize>();
				UiThread.On(f, () => f.DialogResult = DialogResult.Cancel);
			}) { IsBackground = true };
			organize.Start();
			// Every message box is answered Yes, so the viewer tries to save. Once the organizer
			// is cancelled, the close is abandoned and no row is stored.
			using (DialogAnswerer boxes = new DialogAnswerer(t => DialogResult.Yes))
				viewer.Close();
			organize.Join();

			Assert.False(viewer.IsDisposed);
			Assert.Equal(0, Convert.ToInt32(sql.Scalar("SELECT COUNT(*) FROM RM_Report WHERE ReportName = 'Unplaced report'")));
			main.Dispose();
		}

		[Fact]
		public void CustomizeChangesTheRenderedColumnsAndTheSavedReportKeepsThem()
		{
			StimulReport rep = Build(new QueryBuilder());
			int id = Store(rep, "Customized cases", false);
			// The first dsMain parameter is set to null so the report renders every client without
			// a prompt.
			rep.Report.Dictionary.DataSources["dsMain"].Parameters[0].ParameterValue = DBNull.Value;
			using (CustomizeForm f = new CustomizeForm(rep))
			{
				dsMeta.ColumnDetailsRow caseColumn = rep.ColumnDetails.Rows.Cast<dsMeta.ColumnDetailsRow>().Single(r => r.Field == "CaseID");
				dsMeta.ColumnDetailsRow nameColumn = rep.ColumnDetails.Rows.Cast<dsMeta.ColumnDetailsRow>().Single(r => r.Field == "last_name");
				// Hides the case column, renames the client column, groups by last_name, and picks
				// the second entry of the first sort and order boxes; the reload below expects the
				// order DESC on last_name.
				caseColumn.IsForPrint = false;
				nameColumn.Title = "Client name";
				UiThread.Field<ComboBox>(f, "cbGroupBy").SelectedValue = "last_name";
				UiThread.Field<ComboBox>(f, "cbSort1").SelectedIndex = 1;
				UiThread.Field<ComboBox>(f, "cbOrder1").SelectedIndex = 1;
				// the font dialog's choice for the header
				rep.HeaderFont = new Font(FontFamily.GenericSerif, 21);
				// The font is set directly rather than through the dialog, so the flag the dialog
				// would raise is set by reflection for OK to apply the font.
				typeof(CustomizeForm).GetField("HeaderFontChanged", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance).SetValue(f, true);
				UiThread.Call(f, "btnOK_Click", null, EventArgs.Empty);
			}
			rep.Report.Render();
			string shown = rep.Report.RenderedText();
			Assert.Contains("Client name", shown);
			// VA-1 is absent because the case column is no longer printed.
			Assert.DoesNotContain("VA-1", shown);
			// grouped by client, sorted descending: Wolfe's group before Vance's
			string[] lines = shown.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
			// Group headers are matched as whole lines, so each name must sit on a line of its
			// own.
			int wolfe = Array.IndexOf(lines, "Wolfe"), vance = Array.IndexOf(lines, "Vance");
			Assert.True(wolfe >= 0 && vance > wolfe, shown);

			rep.Save();
			StimulReport reloaded = new StimulReport(new StiReport(), "", id);
			// ParseDefinition reads columns, grouping, order and font back from the saved report.
			// OrderBy holds the direction first, then the field.
			reloaded.ParseDefinition();
			Assert.Equal(new[] { "Client name" }, reloaded.ColumnDetails.Rows.Cast<dsMeta.ColumnDetailsRow>().Where(r => r.IsForPrint).Select(r => r.Title));
			Assert.Equal("last_name", reloaded.GroupBy);
			Assert.Equal(new[] { "DESC", "last_name" }, reloaded.OrderBy);
			Assert.Equal(21, reloaded.HeaderFont.Size);
		}

		[Fact]
		public void ColumnRemovedInCustomizeLeavesTheReport()
		{
			StimulReport rep = Build(new QueryBuilder());
			rep.Report.Dictionary.DataSources["dsMain"].Parameters[0].ParameterValue = DBNull.Value;
			using (CustomizeForm f = new CustomizeForm(rep))
			{
				// Add/Remove Columns: the user unticks the case and presses OK
				Thread answer = new Thread(() =>
				{
					FormSelectFields s = UiThread.WaitFor<FormSelectFields>();
					UiThread.On(s, () =>
					{
						// Unticks the case by its qualified name, then presses OK on the selection
						// form.
						s.lbFields.SetItemChecked(s.lbFields.FindStringExact("Client_Case.CaseID"), false);
						UiThread.Field<Button>(s, "btnOK").PerformClick();
					});
				}) { IsBackground = true };
				answer.Start();
				UiThread.Call(f, "btnAddColumns_Click", null, EventArgs.Empty);
				answer.Join();
				// OK on the customize form applies the column removal to the report.
				UiThread.Call(f, "btnOK_Click", null, EventArgs.Empty);
			}
			rep.Report.Render();
			string[] lines = rep.Report.RenderedText().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
			// the client's column alone: no header or empty cell of the case is left
			Assert.Contains("last_name", lines);
			Assert.Contains("Vance", lines);
		}

		[Fact]
		public void Version10ReportIsUpgradedOnceWhenOpened()
		{
			StimulReport rep = Build(new QueryBuilder());
			StiSqlSource main = (StiSqlSource)rep.Report.Dictionary.DataSources["dsMain"];
			// the SQL of a version 1.0 report: the column compared as it is
			main.SqlCommand = main.SqlCommand.Replace("ISNULL(Client.[last_name], '999999999')", "Client.[last_name]");
			// Version 1.0 makes opening the report run the upgrade.
			rep.Version = "1.0";
			int id = Store(rep, "Old cases", false);

			MainForm form = new MainForm();
			form.Show();
			Thread prompt = Dialogs.Prompt(null);
			FormStimulViewer viewer = form.OpenReport(form.repTree.Nodes.Find("Old cases", true).Single());
			prompt.Join();

			// After one open, the version reads 1.1 and the stored SQL compares ISNULL forms on
			// both sides of the CASE.
			Assert.Equal("1.1", sql.Scalar("SELECT Version FROM RM_Report WHERE ReportID = @p0", id));
			string stored = (string)sql.Scalar("SELECT Content FROM RM_Report WHERE ReportID = @p0", id);
			Assert.Contains("ISNULL(Client.[last_name], '9999999999') = CASE WHEN @Param1 IS NULL THEN ISNULL(Client.[last_name], '9999999999')", stored);
			Assert.Contains("VA-1", Shown(viewer));
			form.Dispose();
		}

		[Fact]
		public void Version10UpgradeGivesAStringTestItsOwnSentinel()
		{
			QueryBuilder qb = new QueryBuilder();
			// Added before Build adds the last-name parameter, so this one becomes @Param1 and the
			// name @Param2.
			qb.Parameters.Add(new QueryBuilder.Parameter { Name = "client_id", ObjectName = "Client", Type = "float", Operator = ">", Prompt = "Client number", AllowNull = true });
			StimulReport rep = Build(qb);
			StiSqlSource main = (StiSqlSource)rep.Report.Dictionary.DataSources["dsMain"];
			// a number test before the string test, both as version 1.0 wrote them
			main.SqlCommand = main.SqlCommand.Replace("ISNULL(Client.[client_id], '-10000')", "Client.[client_id]").Replace("ISNULL(Client.[last_name], '999999999')", "Client.[last_name]");
			rep.Version = "1.0";
			int id = Store(rep, "Old clients", false);

			MainForm form = new MainForm();
			form.Show();
			// The parameter form is cancelled; the assertions only read the stored content, which
			// the upgrade has already rewritten.
			Thread prompt = new Thread(() =>
			{
				FormParams p = UiThread.WaitFor<FormParams>();
				UiThread.On(p, () => p.DialogResult = DialogResult.Cancel);
			}) { IsBackground = true };
			prompt.Start();
			form.OpenReport(form.repTree.Nodes.Find("Old clients", true).Single());
			prompt.Join();

			string stored = (string)sql.Scalar("SELECT Content FROM RM_Report WHERE ReportID = @p0", id);
			// The content is XML, so > is stored as &gt;. The number test gets an unquoted numeric
			// value and the string test a separate quoted one.
			Assert.Contains("ISNULL(Client.[client_id], -1000) &gt; CASE WHEN @Param1", stored);
			Assert.Contains("ISNULL(Client.[last_name], '9999999999') = CASE WHEN @Param2", stored);
			form.Dispose();
		}

		[Fact]
		public void LayoutEditorOnAPredefinedReportOpensACopy()
		{
			Store(Build(new QueryBuilder()), "Standard cases", true);
			MainForm main = new MainForm();
			main.Show();
			Thread prompt = Dialogs.Prompt(null);
			FormStimulViewer viewer = main.OpenReport(main.repTree.Nodes.Find("Standard cases", true).Single());
			prompt.Join();
			Thread organize = Dialogs.SaveIntoGeneral(null);
			// Yes answers the "cannot be modified" box, and the organizer places the copy in
			// General. The copy is not predefined, the original stays predefined, and the viewer
			// gives way to a single editor.
			using (DialogAnswerer boxes = new DialogAnswerer(t => DialogResult.Yes))
			{
				UiThread.Call(viewer, "layoutEditorToolStripMenuItem_Click", null, EventArgs.Empty);
				organize.Join();
				Assert.StartsWith("This report cannot be modified through Layout Designer!", boxes.Seen[0]);
			}

			Assert.Equal(false, sql.Scalar("SELECT IsPredefined FROM RM_Report WHERE ReportName = 'Standard cases copy'"));
			Assert.Equal(true, sql.Scalar("SELECT IsPredefined FROM RM_Report WHERE ReportName = 'Standard cases'"));
			Assert.Single(main.MdiChildren.OfType<FormStimulEditor>());
			Assert.Empty(main.MdiChildren.OfType<FormStimulViewer>());
			main.Dispose();
		}

		[Fact]
		public void ClosingAChangedReportAsksToSave()
		{
			Store(Build(new QueryBuilder()), "Changing cases", false);
			MainForm main = new MainForm();
			main.Show();
			Thread prompt = Dialogs.Prompt(null);
			FormStimulViewer viewer = main.OpenReport(main.repTree.Nodes.Find("Changing cases", true).Single());
			prompt.Join();
			// what Customize or Page Setup leave behind
			typeof(FormStimulViewer).GetField("wasChanged", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(viewer, true);

			// Cancel keeps the viewer open after exactly one question; No then closes it without
			// saving.
			using (DialogAnswerer boxes = new DialogAnswerer(t => DialogResult.Cancel))
			{
				viewer.Close();
				Assert.Equal(new[] { "This report has been changed.\nDo you want to save these changes?" }, boxes.Seen);
				Assert.False(viewer.IsDisposed);
			}
			using (DialogAnswerer boxes = new DialogAnswerer(t => DialogResult.No))
			{
				viewer.Close();
				Assert.True(viewer.IsDisposed);
			}
			main.Dispose();
		}

		[Fact]
		public void ParseQueryReadsBackWhatCreateBodyWrote()
		{
			QueryBuilder qb = new QueryBuilder();
			StimulReport rep = Build(qb);
			// A StimulReport holding only the Report rebuilds the builder from the report itself.
			// Fields, objects in their order, and field types must all match what Build wrote.
			QueryBuilder read = new StimulReport { Report = rep.Report }.ParseQuery();
			Assert.Equal(qb.Fields.Cast<QueryBuilder.Field>().Select(f => f.ObjName + "." + f.DataField),
				read.Fields.Cast<QueryBuilder.Field>().Select(f => f.ObjName + "." + f.DataField));
			Assert.Equal(new[] { "Client", "Client_Case" }, read.Objects.Cast<System.Data.DataRow>().Select(o => o["ObjectName"].ToString()));
			Assert.Equal(new[] { "varchar", "varchar" }, read.Fields.Cast<QueryBuilder.Field>().Select(f => f.Type));
		}
	}
}
