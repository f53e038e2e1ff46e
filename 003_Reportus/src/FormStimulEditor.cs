using System;
using System.Windows.Forms;
using Stimulsoft.Report.Design;

namespace Reportus
{
	/// <summary>
	/// The Layout Editor: the report's layout in the designer, saved as the viewer saves it
	/// (a stored report in place, a new one through FormOrganize's New Report).
	/// </summary>
	public class FormStimulEditor : Form
	{
		private readonly StimulReport report;
		public StiDesignerControl Designer;
		private ToolStrip tools;

		public FormStimulEditor(StimulReport report)
		{
			this.report = report;
			Designer = new StiDesignerControl();
			Designer.Dock = DockStyle.Fill;
			Designer.Report = report.Report;
			tools = new ToolStrip();
			tools.Items.Add("Save", null, delegate { Save(); });
			Controls.Add(Designer);
			Controls.Add(tools);
			Text = "Layout Editor: " + report.HeaderText;
			Width = 900;
			Height = 600;
		}

		public void Save()
		{
			if (report.ReportID > 0)
			{
				report.Save();
				return;
			}
			MainForm main = (MainForm)MdiParent;
			using (FormOrganize f = new FormOrganize(main.repTree.Nodes, main.imageList1, FormOrganize.ViewMode.NewReport, report.HeaderText ?? "", false))
			{
				if (f.ShowDialog(this) != DialogResult.OK)
					return;
				report.FileName = f.FileName;
				report.ReportID = f.ReportID;
				report.Save();
				main.BuildReportExplorer();
			}
		}
	}
}
