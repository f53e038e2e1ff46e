/*
 * Drives the Report Builder window. Its private handlers and fields are reached by reflection
 * through UiThread, standing in for the user's clicks. A background thread answers each field
 * dialog by checking the fields listed for its object, and stops once the test sets a captured
 * flag. The constructor points Settings at the fixture's server and logs in as admin before any
 * form is made. One test checks how parameters and the totals grid react to objects being checked.
 * The other seeds clients, cases and invoices, builds a sorted, grouped and totalled report for
 * one client, and reads the preview text.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Reportus;
using Tests.StandIns;
using Xunit;

namespace Tests.Reportus
{
	/// <summary>The Report Builder wizard, from the database's metadata to the report it shows.</summary>
	[Collection("SqlServer")]
	public class BuilderTests : UiTests
	{
		private readonly SqlServerFixture sql;

		public BuilderTests(SqlServerFixture sql)
		{
			this.sql = sql;
			Settings.BuildConnectionString(sql.Server, "UniversalCPR");
			// Settings is shared, so every test sets the connection and logs in again before it
			// builds a form.
			Assert.True(Settings.Login("admin", "admin"));
		}

		/// <summary>Answers each field dialog by checking the wanted fields of its object.</summary>
		private static Thread AnswerFieldDialogs(Dictionary<string, string[]> wanted, Func<bool> done)
		{
			Thread t = new Thread(() =>
			{
				// The loop polls every 100 ms for a visible field dialog until done returns true.
				// Every object the test checks must have an entry in wanted, or the lookup throws.
				while (!done())
				{
					FormSelectFields f = UiThread.OpenForms().OfType<FormSelectFields>().FirstOrDefault(x => x.Visible);
					if (f == null) { Thread.Sleep(100); continue; }
					UiThread.On(f, () =>
					{
						// A field dialog is for exactly one object, so Single throws if it lists
						// more or none.
						string obj = f.SelectedFields.Keys.Cast<string>().Single();
						for (int i = 0; i < f.lbFields.Items.Count; i++)
							f.lbFields.SetItemChecked(i, wanted[obj].Contains(f.lbFields.Items[i].ToString()));
						UiThread.Field<Button>(f, "btnOK").PerformClick();
					});
					// The pause lets the answered dialog close, so the same dialog is not answered
					// a second time.
					Thread.Sleep(300);
				}
			}) { IsBackground = true };
			t.Start();
			return t;
		}

		private static void Check(ReportBuilderForm b, string title)
		{
			TreeView tv = UiThread.Field<TreeView>(b, "tvObjects");
			// The whole tree is searched, each parent before its children; First throws if no node
			// has the title.
			TreeNode node = tv.Nodes.Cast<TreeNode>().SelectMany(All).First(n => n.Text == title);
			node.Checked = true;
		}

		/// <summary>The user's click on the field's check box in the column of the totals grid.</summary>
		private static void Tick(ReportBuilderForm b, string dataField, string column)
		{
			DataGridView grid = UiThread.Field<DataGridView>(b, "dgTotals");
			// Single throws unless exactly one row is bound to the field.
			DataGridViewRow row = grid.Rows.Cast<DataGridViewRow>().Single(r => ((QueryBuilder.Field)r.DataBoundItem).DataField == dataField);
			// The centre of the full cell rectangle is clicked, away from the cell's borders.
			Rectangle cell = grid.GetCellDisplayRectangle(grid.Columns[column].Index, row.Index, false);
			MouseEventArgs click = new MouseEventArgs(MouseButtons.Left, 1, cell.X + cell.Width / 2, cell.Y + cell.Height / 2, 0);
			// The protected handlers are raised in the order a real click produces them, and
			// DoEvents then runs whatever they posted.
			foreach (string e in new[] { "OnMouseDown", "OnMouseUp", "OnMouseClick" })
				UiThread.Call(grid, e, click);
			Application.DoEvents();
		}

		private static IEnumerable<TreeNode> All(TreeNode n)
		{
			yield return n;
			foreach (TreeNode c in n.Nodes)
				foreach (TreeNode d in All(c))
					yield return d;
		}

		private static void Pick(ReportBuilderForm b, string combo, string dataField)
		{
			ComboBox cb = UiThread.Field<ComboBox>(b, combo);
			// Setting SelectedItem raises the combo's selection events, as a user's choice would.
			cb.SelectedItem = cb.Items.Cast<QueryBuilder.Field>().First(f => f.DataField == dataField);
		}

		[Fact]
		public void CheckingAnotherObjectKeepsTheFirstsParametersAndTotalsFollowTheFields()
		{
			MainForm main = new MainForm();
			main.Show();
			ReportBuilderForm b = main.OpenReportBuilder();
			Application.DoEvents();
			bool picked = false;
			AnswerFieldDialogs(new Dictionary<string, string[]>
			{
				{ "Client", new[] { "last_name" } }, { "Client_Case", new[] { "CaseID" } }, { "InvoceGeneralInfo", new[] { "MVATotal" } },
			}, () => picked);
			Check(b, "Clients");
			// With only the client's last name picked, the totals grid is expected to be empty.
			UiThread.Call(b, "tabTotals_Enter", null, EventArgs.Empty);
			DataGridView totals = UiThread.Field<DataGridView>(b, "dgTotals");
			Assert.Equal(0, totals.Rows.Count);
			UiThread.Call(b, "tabWiz_Enter", null, EventArgs.Empty);
			Pick(b, "cbFieldPar", "last_name");
			UiThread.Call(b, "btnAddParam_Click", null, EventArgs.Empty);

			Check(b, "Cases");
			Check(b, "Invoices");
			// Once all three checks have returned, the flag ends the answering thread.
			picked = true;

			// The parameter added for the first object is still the only one after two more
			// objects are checked.
			Assert.Single(UiThread.Field<ListBox>(b, "lbParams").Items);
			UiThread.Call(b, "tabTotals_Enter", null, EventArgs.Empty);
			// After the invoice's MVATotal is picked, it is the only row in the totals grid.
			Assert.Equal(new[] { "MVATotal" }, totals.Rows.Cast<DataGridViewRow>().Select(r => ((QueryBuilder.Field)r.DataBoundItem).DataField));
			main.Dispose();
		}

		[Fact]
		public void WizardBuildsAGroupedTotalledReportForAParameter()
		{
			// Doe (7101) has cases CA-1 and CA-2, and Roe (7102) has CR-1. The invoices have
			// MVATotal values 7, 3 and 11. CA-1's items are 100 and 25.5 (125.50 in all), CA-2's
			// item is 40, and CR-1's item is 999.
			sql.Scalar("INSERT Client VALUES (7101, 'Doe', 'Jane'); INSERT Client VALUES (7102, 'Roe', 'Rick');"
				+ "INSERT Client_Case VALUES ('CA-1', 7101); INSERT Client_Case VALUES ('CA-2', 7101); INSERT Client_Case VALUES ('CR-1', 7102);"
				+ "INSERT InvoceGeneralInfo VALUES (8101, 'CA-1', 7); INSERT InvoceGeneralInfo VALUES (8102, 'CA-2', 3); INSERT InvoceGeneralInfo VALUES (8103, 'CR-1', 11);"
				+ "INSERT InvoiceItemDetails VALUES (8101, 100); INSERT InvoiceItemDetails VALUES (8101, 25.5); INSERT InvoiceItemDetails VALUES (8102, 40); INSERT InvoiceItemDetails VALUES (8103, 999)");
			MainForm main = new MainForm();
			main.Show();
			ReportBuilderForm b = main.OpenReportBuilder();
			Application.DoEvents();
			bool picked = false;
			AnswerFieldDialogs(new Dictionary<string, string[]>
			{
				{ "Client", new[] { "last_name" } }, { "Client_Case", new[] { "CaseID" } },
				{ "InvoceGeneralInfo", new[] { "MVATotal" } }, { "InvoiceItemDetails", new[] { "aItemAmount" } },
			}, () => picked);
			Check(b, "Clients");
			Check(b, "Cases");
			Check(b, "Invoices");
			Check(b, "Invoice items");
			picked = true;

			UiThread.Call(b, "tabTotals_Enter", null, EventArgs.Empty);
			TabControl tabs = UiThread.Field<TabControl>(b, "tabWiz");
			// The totals tab is shown so that the grid's cell rectangles are real when the clicks
			// are placed.
			tabs.SelectedTab = UiThread.Field<TabPage>(b, "tabTotals");
			Application.DoEvents();
			// the invoice total is totalled only when the user ticks it
			Tick(b, "MVATotal", "AddGroupTotal");
			Tick(b, "MVATotal", "AddGrandTotal");
			UiThread.Call(b, "tabWiz_Enter", null, EventArgs.Empty);
			Pick(b, "cbSort1", "CaseID");
			// Index 1 is the descending order that the checks below expect.
			UiThread.Field<ComboBox>(b, "cbOrder1").SelectedIndex = 1;
			Pick(b, "cbGroup1", "CaseID");
			Pick(b, "cbFieldPar", "last_name");
			UiThread.Call(b, "btnAddParam_Click", null, EventArgs.Empty);
			UiThread.Call(b, "button1_Click", null, EventArgs.Empty);
			// Next is pressed from the last tab, where the report is built.
			tabs.SelectedIndex = tabs.TabCount - 1;

			using (DialogAnswerer boxes = new DialogAnswerer(t => DialogResult.OK))
			{
				UiThread.Call(b, "btnNext_Click", null, EventArgs.Empty);
				// With no report name, Next shows this single box and goes no further.
				Assert.Equal(new[] { "Please enter Report name" }, boxes.Seen);
			}

			// The prompt thread answers the parameter window with Doe. Filling the header box is
			// what lets Next past the name check.
			Thread prompt = Dialogs.Prompt("Doe");
			UiThread.Field<TextBox>(b, "tbHeader").Text = "Items by case";
			UiThread.Call(b, "btnNext_Click", null, EventArgs.Empty);
			prompt.Join(30000);

			FormStimulViewer viewer = main.MdiChildren.OfType<FormStimulViewer>().Single();
			string text = UiThread.Field<Stimulsoft.Report.Render.StiPreviewControl>(viewer, "stiPreview").PreviewText;
			// The preview is split into non-empty lines for the line checks below.
			string[] lines = text.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
			Assert.Contains("Items by case", text);
			Assert.DoesNotContain("CR-1", text);
			// sorted descending by case, grouped by case, each group totalled, then the grand total
			int ca2 = Array.FindIndex(lines, l => l.StartsWith("CA-2"));
			int ca1 = Array.FindIndex(lines, l => l.StartsWith("CA-1"));
			// The full preview text is the failure message, so a failed order check shows what was
			// rendered.
			Assert.True(ca2 >= 0 && ca1 > ca2, text);
			Assert.Contains(lines, l => l.Contains("125.50"));
			Assert.Contains(lines, l => l.Contains("40.00"));
			Assert.Contains(lines, l => l.Contains("165.50"));
			// the ticked invoice total: in each group's total and in the grand total
			Assert.Contains("$14.00 | CA-1 Total | $125.50", lines);
			Assert.Contains("$17.00 | $165.50", lines);
			main.Dispose();
		}
	}
}
