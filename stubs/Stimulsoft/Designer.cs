// Stand-in for Stimulsoft Reports: the designer, plain: the report's pages and components in a
// tree, the chosen one's properties in a property grid.
using System.Windows.Forms;
using Stimulsoft.Report.Components;

namespace Stimulsoft.Report.Design
{
	public class StiDesignerControl : UserControl
	{
		private readonly TreeView tree = new TreeView();
		private readonly PropertyGrid grid = new PropertyGrid();
		private StiReport report;

		public StiDesignerControl()
		{
			tree.Dock = DockStyle.Left;
			tree.Width = 280;
			tree.AfterSelect += delegate(object s, TreeViewEventArgs e) { grid.SelectedObject = e.Node.Tag; };
			grid.Dock = DockStyle.Fill;
			Controls.Add(grid);
			Controls.Add(tree);
		}

		public StiReport Report
		{
			get { return report; }
			set
			{
				report = value;
				tree.Nodes.Clear();
				if (report != null)
					foreach (StiPage page in report.Pages)
						tree.Nodes.Add(Node(page));
				tree.ExpandAll();
			}
		}

		private static TreeNode Node(StiComponent c)
		{
			TreeNode n = new TreeNode(c.Name + " (" + c.GetType().Name + ")") { Tag = c };
			StiContainer container = c as StiContainer;
			if (container != null)
				foreach (StiComponent child in container.Components)
					n.Nodes.Add(Node(child));
			return n;
		}
	}
}
