/*
 * BuildReportExplorer loads all categories and reports in two queries and rebuilds the tree,
 * storing each node's id and name in its Tag. Opening a report reads that id back, looks up the
 * report's file and predefined flag, and shows a viewer as an MDI child. The Organize, Export and
 * Import dialogs share the tree's nodes and image list, and the tree is rebuilt after them so it
 * shows their changes. Menu items are enabled from the access bits once, at construction.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Rsdn.Framework.Data;
using Stimulsoft.Report;

namespace Reportus
{
	/// <summary>
	/// The MDI parent: the report explorer (categories and their reports from RM_Category and
	/// RM_Report) on the left, the reports opened in viewers on the right, and the menu of what
	/// the user's access bits allow: Report Builder, Organize, Import and Export.
	/// </summary>
	public class MainForm : Form
	{
		public TreeView repTree;
		public ImageList imageList1;
		private MenuStrip menu;
		private ToolStripMenuItem miReports, miBuilder, miOrganize, miImport, miExport, miExit, miOpen;
		private Splitter splitter;
		private OpenFileDialog openDlg;

		public MainForm()
		{
			InitializeComponent();
			Text = "Report Manager - " + Settings.GetBusinessName() + " (" + Settings.UserName + ")";
			miBuilder.Enabled = Settings.Access_ReportBuilder;
			miOrganize.Enabled = Settings.Access_OrganizeRep;
			miImport.Enabled = miExport.Enabled = Settings.Access_ImportExport;
			BuildReportExplorer();
		}

		private void InitializeComponent()
		{
			this.repTree = new TreeView();
			this.imageList1 = new ImageList();
			this.menu = new MenuStrip();
			this.splitter = new Splitter();
			this.openDlg = new OpenFileDialog();
			this.SuspendLayout();
			// 
			// imageList1: a category and a report; blank placeholders
			// 
			this.imageList1.ImageSize = new Size(16, 16);
			this.imageList1.Images.Add(new Bitmap(16, 16));
			this.imageList1.Images.Add(new Bitmap(16, 16));
			// 
			// repTree
			// 
			this.repTree.Dock = DockStyle.Left;
			this.repTree.Width = 260;
			this.repTree.ImageList = this.imageList1;
			this.repTree.ShowNodeToolTips = true;
			this.repTree.HideSelection = false;
			this.repTree.Name = "repTree";
			this.repTree.NodeMouseDoubleClick += delegate(object s, TreeNodeMouseClickEventArgs e) { OpenReport(e.Node); };
			this.repTree.KeyDown += delegate(object s, KeyEventArgs e) { if (e.KeyCode == Keys.Enter) OpenReport(repTree.SelectedNode); };
			// 
			// menu
			// 
			this.miOpen = new ToolStripMenuItem("&Open report", null, delegate { OpenReport(repTree.SelectedNode); });
			this.miBuilder = new ToolStripMenuItem("Report &Builder...", null, delegate { OpenReportBuilder(); });
			this.miOrganize = new ToolStripMenuItem("&Organize reports...", null, delegate { Organize(FormOrganize.ViewMode.Default); });
			this.miImport = new ToolStripMenuItem("&Import report...", null, delegate { ImportReport(); });
			this.miExport = new ToolStripMenuItem("&Export report...", null, delegate { Organize(FormOrganize.ViewMode.Export); });
			this.miExit = new ToolStripMenuItem("E&xit", null, delegate { Close(); });
			this.miReports = new ToolStripMenuItem("&Reports");
			this.miReports.DropDownItems.AddRange(new ToolStripItem[] { miOpen, miBuilder, miOrganize, new ToolStripSeparator(), miImport, miExport, new ToolStripSeparator(), miExit });
			this.menu.Items.Add(this.miReports);
			// 
			// splitter
			// 
			this.splitter.Dock = DockStyle.Left;
			// 
			// MainForm
			// 
			this.ClientSize = new Size(1000, 700);
			this.IsMdiContainer = true;
			this.MainMenuStrip = this.menu;
			this.Controls.Add(this.splitter);
			this.Controls.Add(this.repTree);
			this.Controls.Add(this.menu);
			this.Name = "MainForm";
			this.StartPosition = FormStartPosition.CenterScreen;
			this.openDlg.Filter = "Report files (*.rex)|*.rex";
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		/// <summary>
		/// Fills the explorer from the database: a node per category, a child per report. Each
		/// node's Name is its name, its ToolTipText its description and its Tag {ID, name}, as
		/// FormOrganize reads them.
		/// </summary>
		public void BuildReportExplorer()
		{
			// Both tables are filled before the tree is touched, so a failed query shows the error
			// and leaves the old tree as it was.
			DataTable categories = new DataTable(), reports = new DataTable();
			using (DbManager db = new DbManager("DbConn"))
			{
				try
				{
					db.SetCommand(CommandType.Text, "SELECT CategoryID, CategoryName, CategoryDescription FROM RM_Category ORDER BY CategoryName").ExecuteDataTable(categories);
					db.SetCommand(CommandType.Text, "SELECT ReportID, CategoryID, ReportName, ReportDescription FROM RM_Report ORDER BY ReportName").ExecuteDataTable(reports);
				}
				catch (Exception e)
				{
					MessageBox.Show(e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}
			}
			// BeginUpdate holds repainting until EndUpdate, so the clear and refill are drawn
			// once.
			repTree.BeginUpdate();
			repTree.Nodes.Clear();
			foreach (DataRow c in categories.Rows)
			{
				TreeNode cat = Node(c["CategoryID"], c["CategoryName"], c["CategoryDescription"], 0);
				// Filters the reports already loaded, in memory: category 7 takes the rows where
				// CategoryID = 7. The id is converted to int so the filter text is a plain number.
				foreach (DataRow r in reports.Select("CategoryID = " + Convert.ToInt32(c["CategoryID"])))
					cat.Nodes.Add(Node(r["ReportID"], r["ReportName"], r["ReportDescription"], 1));
				repTree.Nodes.Add(cat);
			}
			repTree.ExpandAll();
			repTree.EndUpdate();
		}

		private static TreeNode Node(object id, object name, object description, int image)
		{
			// The image index serves both the normal and the selected state: 0 for a category, 1
			// for a report, in the image list's order.
			TreeNode node = new TreeNode(name.ToString(), image, image);
			node.Name = name.ToString();
			node.ToolTipText = description == DBNull.Value ? "" : description.ToString();
			// Example: id 12 and name Sales give the Tag {"12", "Sales"}; OpenReport reads element
			// 0 back as the report id.
			node.Tag = new String[] { Convert.ToInt32(id).ToString(), name.ToString() };
			return node;
		}

		/// <summary>Opens a report node in a viewer.</summary>
		public FormStimulViewer OpenReport(TreeNode node)
		{
			// Only report nodes open: categories are top-level and have no parent, and no
			// selection gives null.
			if (node == null || node.Parent == null)
				return null;
			int reportID = Convert.ToInt32(((String[])node.Tag)[0]);
			DataTable dt = new DataTable();
			using (DbManager db = new DbManager("DbConn"))
				db.SetCommand(CommandType.Text, "SELECT Filename, IsPredefined FROM RM_Report WHERE ReportID=@id",
					db.Parameter("@id", reportID)).ExecuteDataTable(dt);
			// Anything but exactly one row, such as a report removed since the tree was built,
			// opens nothing.
			if (dt.Rows.Count != 1)
				return null;
			string file = dt.Rows[0]["Filename"] == DBNull.Value ? "" : dt.Rows[0]["Filename"].ToString();
			// A null file name becomes "" and a null IsPredefined counts as false.
			bool predefined = dt.Rows[0]["IsPredefined"] != DBNull.Value && (bool)dt.Rows[0]["IsPredefined"];
			FormStimulViewer viewer = new FormStimulViewer(file, reportID, predefined, node.Text);
			// If the viewer reports it can't be shown, it is disposed here and never becomes an
			// MDI child.
			if (!viewer.OkToShow)
			{
				viewer.Dispose();
				return null;
			}
			viewer.MdiParent = this;
			viewer.Show();
			return viewer;
		}

		public ReportBuilderForm OpenReportBuilder()
		{
			// The access bit is checked here too, since this public method can be reached other
			// than through the menu item.
			if (!Settings.Access_ReportBuilder)
				return null;
			ReportBuilderForm builder = new ReportBuilderForm(this);
			builder.MdiParent = this;
			builder.Show();
			return builder;
		}

		private void Organize(FormOrganize.ViewMode mode)
		{
			using (FormOrganize f = new FormOrganize(repTree.Nodes, imageList1, mode, "", false))
				f.ShowDialog(this);
			// The tree is rebuilt whatever the dialog returned, so changes made in it appear.
			BuildReportExplorer();
		}

		/// <summary>
		/// Imports a .rex file (a report exported from the explorer): the user picks its group and
		/// name, the report is stored under them with the file's content.
		/// </summary>
		private void ImportReport()
		{
			if (openDlg.ShowDialog(this) != DialogResult.OK)
				return;
			ImportReport(openDlg.FileName);
		}

		public void ImportReport(string rexFile)
		{
			using (FormOrganize f = new FormOrganize(repTree.Nodes, imageList1, FormOrganize.ViewMode.Import,
				Path.GetFileNameWithoutExtension(rexFile), false))
			{
				// Cancelling, or a dialog that gives no report id, stores nothing and skips the
				// rebuild.
				if (f.ShowDialog(this) != DialogResult.OK || f.ReportID == 0)
					return;
				// Creates a new StiReport with the file and the id chosen in the dialog; Save
				// writes it under that id.
				StimulReport report = new StimulReport(new StiReport(), rexFile, f.ReportID);
				report.Save();
			}
			BuildReportExplorer();
		}
	}
}
