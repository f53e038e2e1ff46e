/*
 * Checks that the explorer's organize window stores each change in RM_Report and RM_Category.
 * Helpers insert categories and reports and return their identity values. The tests call
 * FormOrganize's private handlers by reflection, then read the rows back. Export writes a report
 * definition to a file, and import reads it into the General group, where its content must match.
 * A report opens in a viewer, and the access values in Users decide what a user is offered or
 * whether login is refused.
 */
using System;
using System.Data.SqlClient;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Reportus;
using Stimulsoft.Report;
using Stimulsoft.Report.Dictionary;
using Tests.StandIns;
using Xunit;

namespace Tests.Reportus
{
	/// <summary>The explorer's organize actions, export and import, and the access bits.</summary>
	[Collection("SqlServer")]
	public class OrganizeTests : UiTests
	{
		private readonly SqlServerFixture sql;

		public OrganizeTests(SqlServerFixture sql)
		{
			this.sql = sql;
			// This sets only the connection; the access test logs in itself and logs admin back in
			// at the end.
			Settings.BuildConnectionString(sql.Server, "UniversalCPR");
		}

		private int Category(string name)
		{
			// @@IDENTITY comes back as a decimal, hence the conversion to int.
			return Convert.ToInt32(sql.Scalar("INSERT INTO RM_Category (CategoryName) VALUES (@p0); SELECT @@IDENTITY", name));
		}

		private int Report(int category, string name, string content)
		{
			// Each report starts with the description 'old', not predefined, with version '1.1'.
			// Null content is passed as DBNull.
			return Convert.ToInt32(sql.Scalar("INSERT INTO RM_Report (CategoryID, ReportName, ReportDescription, IsPredefined, Content, Version) "
				+ "VALUES (@p0, @p1, 'old', 0, @p2, '1.1'); SELECT @@IDENTITY", category, name, content ?? (object)DBNull.Value));
		}

		private static TreeNode Find(TreeView tv, string name)
		{
			// Nodes.Find matches a node's Name (its key) not its Text, and Single requires exactly
			// one match in the whole tree.
			return tv.Nodes.Find(name, true).Single();
		}

		[Fact]
		public void OrganizeStoresEachChange()
		{
			int billing = Category("Billing");
			int monthly = Report(billing, "Monthly", null);
			MainForm main = new MainForm();
			// Every box is answered Yes, so both delete confirmations go ahead.
			using (DialogAnswerer boxes = new DialogAnswerer(t => DialogResult.Yes))
			using (FormOrganize f = new FormOrganize(main.repTree.Nodes, main.imageList1, FormOrganize.ViewMode.Default, "", false))
			{
				f.Show();
				Application.DoEvents();
				TreeView tv = UiThread.Field<TreeView>(f, "tvReports");
				TreeNode group = Find(tv, "Billing"), report = Find(tv, "Monthly");

				// a report drag cancelled over a group, then text dragged in from another program
				// and dropped on the group, does nothing
				Point onGroup = tv.PointToScreen(new Point(group.Bounds.X + 2, group.Bounds.Y + 2));
				bool dragging = true;
				// The cursor moves one pixel back and forth over the group every 200 ms, at most
				// 50 times, so the drag loop keeps getting moves until the drag ends.
				Thread move = new Thread(() => { for (int i = 0; dragging && i < 50; i++) { Thread.Sleep(200); Cursor.Position = new Point(onGroup.X + i % 2, onGroup.Y); } });
				// The drag is cancelled at its first check, so no drop is made.
				f.QueryContinueDrag += (s, e) => e.Action = DragAction.Cancel;
				move.Start();
				// The ItemDrag handler starts the drag and returns only once it is cancelled.
				UiThread.Call(f, "tvReports_ItemDrag", tv, new ItemDragEventArgs(MouseButtons.Left, report));
				dragging = false;
				move.Join();
				// A data object holding only text stands for a drag from another program.
				DragEventArgs text = new DragEventArgs(new DataObject(DataFormats.Text, "x"), 0, onGroup.X, onGroup.Y, DragDropEffects.Move | DragDropEffects.Copy, DragDropEffects.None);
				UiThread.Call(f, "tvReports_DragEnter", tv, text);
				Assert.Equal(DragDropEffects.None, text.Effect);
				UiThread.Call(f, "tvReports_DragDrop", tv, text);
				// After the cancelled drag and the refused text drop, the report is still under
				// its group.
				Assert.Same(group, report.Parent);

				// Each label edit is written to its row at once: the report's name, then the
				// group's name.
				UiThread.Call(f, "tvReports_AfterLabelEdit", tv, new NodeLabelEditEventArgs(report, "Monthly Totals"));
				UiThread.Call(f, "tvReports_AfterLabelEdit", tv, new NodeLabelEditEventArgs(group, "Accounts"));
				Assert.Equal("Monthly Totals", sql.Scalar("SELECT ReportName FROM RM_Report WHERE ReportID = @p0", monthly));
				Assert.Equal("Accounts", sql.Scalar("SELECT CategoryName FROM RM_Category WHERE CategoryID = @p0", billing));

				UiThread.Call(f, "btnNewGrp_Click", null, EventArgs.Empty);
				TreeNode archive = tv.SelectedNode;
				UiThread.Call(f, "tvReports_AfterLabelEdit", tv, new NodeLabelEditEventArgs(archive, "Archive"));
				// The new group's row is found by the name it was just given.
				int archiveID = Convert.ToInt32(sql.Scalar("SELECT CategoryID FROM RM_Category WHERE CategoryName = 'Archive'"));

				// drag the report onto the new group
				typeof(FormOrganize).GetField("sourceNode", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(f, report);
				Point drop = tv.PointToScreen(new Point(archive.Bounds.X + 2, archive.Bounds.Y + 2));
				UiThread.Call(f, "tvReports_DragDrop", tv, new DragEventArgs(new DataObject(DataFormats.Text, "x"), 0, drop.X, drop.Y, DragDropEffects.Move, DragDropEffects.Move));
				Assert.Equal(archiveID, Convert.ToInt32(sql.Scalar("SELECT CategoryID FROM RM_Report WHERE ReportID = @p0", monthly)));

				TreeNode moved = archive.Nodes[0];
				tv.SelectedNode = moved;
				UiThread.Field<TextBox>(f, "tbDescr").Text = "Totals by month";
				// The description is saved when the box loses focus.
				UiThread.Call(f, "tbDescr_Leave", null, EventArgs.Empty);
				Assert.Equal("Totals by month", sql.Scalar("SELECT ReportDescription FROM RM_Report WHERE ReportID = @p0", monthly));
				// a later rename keeps the new description
				UiThread.Call(f, "tvReports_AfterLabelEdit", tv, new NodeLabelEditEventArgs(moved, "Monthly Sums"));
				Assert.Equal("Totals by month", sql.Scalar("SELECT ReportDescription FROM RM_Report WHERE ReportID = @p0", monthly));

				// The report is still selected, so it is deleted first; the group is deleted after
				// it.
				UiThread.Call(f, "btnDelete_Click", null, EventArgs.Empty);
				Assert.Equal(0, Convert.ToInt32(sql.Scalar("SELECT COUNT(*) FROM RM_Report WHERE ReportID = @p0", monthly)));
				tv.SelectedNode = archive;
				UiThread.Call(f, "btnDelete_Click", null, EventArgs.Empty);
				Assert.Equal(0, Convert.ToInt32(sql.Scalar("SELECT COUNT(*) FROM RM_Category WHERE CategoryID = @p0", archiveID)));
				// One confirmation box for each deletion.
				Assert.Equal(2, boxes.Seen.Count);
			}
			main.Dispose();
		}

		[Fact]
		public void DescriptionsStayWithTheirOwnRows()
		{
			int sales = Category("Sales");
			// Only the Sales group has a description; the Regional group has none.
			sql.Scalar("UPDATE RM_Category SET CategoryDescription = 'Sales reports' WHERE CategoryID = @p0", sales);
			int weekly = Report(sales, "Weekly", null);
			Category("Regional");
			MainForm main = new MainForm();
			using (FormOrganize f = new FormOrganize(main.repTree.Nodes, main.imageList1, FormOrganize.ViewMode.Default, "", false))
			{
				f.Show();
				Application.DoEvents();
				TreeView tv = UiThread.Field<TreeView>(f, "tvReports");
				TreeNode regional = Find(tv, "Regional");
				// the report dragged onto another group keeps its description
				typeof(FormOrganize).GetField("sourceNode", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(f, Find(tv, "Weekly"));
				Point drop = tv.PointToScreen(new Point(regional.Bounds.X + 2, regional.Bounds.Y + 2));
				UiThread.Call(f, "tvReports_DragDrop", tv, new DragEventArgs(new DataObject(DataFormats.Text, "x"), 0, drop.X, drop.Y, DragDropEffects.Move, DragDropEffects.Move));
				Assert.Equal("old", sql.Scalar("SELECT ReportDescription FROM RM_Report WHERE ReportID = @p0", weekly));

				// a group made while the report is selected does not take the report's description
				tv.SelectedNode = regional.Nodes[0];
				UiThread.Call(f, "btnNewGrp_Click", null, EventArgs.Empty);
				UiThread.Call(f, "tvReports_AfterLabelEdit", tv, new NodeLabelEditEventArgs(tv.SelectedNode, "Quarterly"));
				// Convert.ToString turns DBNull into "", so either a NULL or an empty description
				// passes.
				Assert.Equal("", Convert.ToString(sql.Scalar("SELECT CategoryDescription FROM RM_Category WHERE CategoryName = 'Quarterly'")));
			}
			// a report imported into a group leaves the group's description as it was
			using (FormOrganize f = new FormOrganize(main.repTree.Nodes, main.imageList1, FormOrganize.ViewMode.Import, "Imported weekly", false))
			{
				f.Show();
				Application.DoEvents();
				TreeView tv = UiThread.Field<TreeView>(f, "tvReports");
				tv.SelectedNode = Find(tv, "Sales");
				UiThread.Field<TextBox>(f, "tbDescr").Text = "From the other office";
				UiThread.Call(f, "tbDescr_Leave", null, EventArgs.Empty);
				UiThread.Field<Button>(f, "btnSave").PerformClick();
			}
			Assert.Equal("Sales reports", sql.Scalar("SELECT CategoryDescription FROM RM_Category WHERE CategoryID = @p0", sales));
			Assert.Equal("From the other office", Convert.ToString(sql.Scalar("SELECT ReportDescription FROM RM_Report WHERE ReportName = 'Imported weekly'")));
			// a new report saved with a report selected goes into that report's group
			using (FormOrganize f = new FormOrganize(main.repTree.Nodes, main.imageList1, FormOrganize.ViewMode.NewReport, "Sales summary", false))
			{
				f.Show();
				Application.DoEvents();
				TreeView tv = UiThread.Field<TreeView>(f, "tvReports");
				tv.SelectedNode = Find(tv, "Weekly");
				UiThread.Field<Button>(f, "btnSave").PerformClick();
			}
			Assert.Equal(sales, Convert.ToInt32(sql.Scalar("SELECT CategoryID FROM RM_Report WHERE ReportName = 'Sales summary'")));
			main.Dispose();
		}

		/// <summary>A report as the builder leaves it: its connection, the business source and a header.</summary>
		private static string Content()
		{
			StiReport r = new StiReport();
			// The connection is named "Connection", as the data source below refers to it.
			r.Dictionary.Databases.Add(new StiSqlDatabase("Connection", "Connection", Settings.ConnectionString));
			StiSqlSource business = new StiSqlSource("Connection", "dsBusiness", "dsBusiness", "SELECT TOP 1 BusinessName, LogoImage FROM Business_Center", true);
			business.Columns.Add(new StiDataColumn("BusinessName", typeof(string)));
			business.Columns.Add(new StiDataColumn("LogoImage", typeof(int[])));
			r.Dictionary.DataSources.Add(business);
			Stimulsoft.Report.Components.StiHeaderBand band = new Stimulsoft.Report.Components.StiHeaderBand { Name = "HeaderBand", Height = 0.3 };
			// The header text holds a line break, quotes and a non-ASCII letter, so export and
			// import must keep them unchanged.
			band.Components.Add(new Stimulsoft.Report.Components.StiText { Name = "tbHeader", Text = "Visits\r\nby \"month\", café" });
			r.Pages[0].Components.Add(band);
			return r.SavePackedReportToString();
		}

		[Fact]
		public void ExportThenImportGivesTheSameContent()
		{
			string content = Content();
			// The General category is expected to exist already in the fixture's database.
			int general = Convert.ToInt32(sql.Scalar("SELECT CategoryID FROM RM_Category WHERE CategoryName = 'General'"));
			int id = Report(general, "Visits", content);
			MainForm main = new MainForm();
			string file = Path.Combine(Path.GetTempPath(), "visits-" + Guid.NewGuid().ToString("N") + ".rex");
			using (FormOrganize export = new FormOrganize(main.repTree.Nodes, main.imageList1, FormOrganize.ViewMode.Export, "", false))
			{
				// what Save to disk writes, without its file dialog
				MethodInfoCall(export, "getReportDefinition", id, file);
			}

			// The driver starts first, so it is already waiting when the import brings up the
			// organize window.
			Thread driver = Dialogs.SaveIntoGeneral("Visits again");
			main.ImportReport(file);
			driver.Join();

			// The stored content must equal the original packed string exactly.
			Assert.Equal(content, sql.Scalar("SELECT Content FROM RM_Report WHERE ReportName = 'Visits again'"));
			Assert.Contains("Visits again", main.repTree.Nodes.Find("General", false)[0].Nodes.Cast<TreeNode>().Select(n => n.Text));
			main.Dispose();
			File.Delete(file);
		}

		[Fact]
		public void OpeningAReportShowsItInAViewer()
		{
			int general = Convert.ToInt32(sql.Scalar("SELECT CategoryID FROM RM_Category WHERE CategoryName = 'General'"));
			Report(general, "Header only", Content());
			MainForm main = new MainForm();
			main.Show();
			// OpenReport is given the tree node and returns the viewer, which must be an MDI child
			// of the main window.
			FormStimulViewer viewer = main.OpenReport(Find(main.repTree, "Header only"));
			Assert.Same(main, viewer.MdiParent);
			Stimulsoft.Report.Render.StiPreviewControl preview = UiThread.Field<Stimulsoft.Report.Render.StiPreviewControl>(viewer, "stiPreview");
			Assert.Contains("Visits", preview.PreviewText);
			main.Dispose();
		}

		private static void MethodInfoCall(FormOrganize f, string method, int id, string file)
		{
			// getReportDefinition takes only the report ID and must return a non-empty string.
			string def = (string)typeof(FormOrganize).GetMethod(method, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(f, new object[] { id });
			Assert.NotEqual("", def);
			// Encoding.Unicode writes UTF-16 with a byte order mark, and the file is overwritten
			// if it exists.
			using (StreamWriter w = new StreamWriter(file, false, Encoding.Unicode))
				w.Write(def);
		}

		[Fact]
		public void AccessBitsGateWhatTheUserIsOffered()
		{
			// The clerk has Report Manager access with value 5. The nurse has the larger value 15
			// but ReportManagerAccess 0.
			sql.Scalar("INSERT INTO Users (UserName, Password, Status, ReportManagerAccess, RmpAccess) VALUES ('clerk', 'pw', 1, 1, 5)");
			sql.Scalar("INSERT INTO Users (UserName, Password, Status, ReportManagerAccess, RmpAccess) VALUES ('nurse', 'pw', 1, 0, 15)");
			Assert.True(Settings.Login("clerk", "pw"));
			Assert.True(Settings.Access_ReportBuilder);
			Assert.False(Settings.Access_ImportExport);
			Assert.True(Settings.Access_OrganizeRep);
			Assert.False(Settings.Access_AccessControl);
			MainForm main = new MainForm();
			// The menu items are enabled or disabled from the flags when MainForm is constructed.
			Assert.False(UiThread.Field<ToolStripMenuItem>(main, "miImport").Enabled);
			Assert.True(UiThread.Field<ToolStripMenuItem>(main, "miBuilder").Enabled);
			main.Dispose();

			using (DialogAnswerer boxes = new DialogAnswerer(t => DialogResult.OK))
			{
				// The nurse is refused, despite the larger value, and sees one message box.
				Assert.False(Settings.Login("nurse", "pw"));
				Assert.Equal(new[] { "This user does not have permissions to aceess Report Manager!" }, boxes.Seen);
			}
			// Logs admin back in so that later tests find the admin's access flags in Settings.
			Assert.True(Settings.Login("admin", "admin"));
		}
	}
}
