// Stand-in for Stimulsoft Reports: the preview control, which shows the rendered pages plainly
// with Print (WinForms printing) and Export (a plain text file) on its toolbar.
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Windows.Forms;

namespace Stimulsoft.Report.Render
{
	public class StiPreviewControl : UserControl
	{
		private readonly TextBox view = new TextBox();
		private readonly ToolStrip tools = new ToolStrip();
		private StiReport report;

		/// <summary>
		/// These four toolbar flags are only stored in this stub and change nothing on screen,
		/// whereas in Stimulsoft they show or hide the matching preview buttons.
		/// </summary>
		public bool ShowCloseButton { get; set; }
		public bool ShowOpen { get; set; }
		public bool ShowPageSize { get; set; }
		public bool ShowSave { get; set; }

		public StiPreviewControl()
		{
			view.Multiline = true;
			view.ReadOnly = true;
			view.ScrollBars = ScrollBars.Both;
			view.WordWrap = false;
			view.Dock = DockStyle.Fill;
			view.Font = new Font(FontFamily.GenericMonospace, 9);
			tools.Items.Add("Print", null, delegate { Print.StiPrintHelper.Print(report, true); });
			tools.Items.Add("Export", null, delegate { Export(); });
			Controls.Add(view);
			Controls.Add(tools);
		}

		public StiReport Report
		{
			get { return report; }
			set
			{
				if (report != null)
					report.Rendered -= OnRendered;
				report = value;
				if (report != null)
					report.Rendered += OnRendered;
				Refresh();
			}
		}

		private void OnRendered(object sender, EventArgs e)
		{
			Refresh();
		}

		/// <summary>The text the control shows.</summary>
		public string PreviewText { get { return view.Text; } }

		public override void Refresh()
		{
			view.Text = report != null ? report.RenderedText().Replace("\n", Environment.NewLine).Replace("\r\r", "\r") : "";
			base.Refresh();
		}

		private void Export()
		{
			using (SaveFileDialog d = new SaveFileDialog())
			{
				d.Filter = "Text files (*.txt)|*.txt";
				if (d.ShowDialog(this) == DialogResult.OK)
					File.WriteAllText(d.FileName, report.RenderedText());
			}
		}
	}
}

namespace Stimulsoft.Report.Print
{
	/// <summary>Prints the rendered text through WinForms printing.</summary>
	public static class StiPrintHelper
	{
		public static void Print(StiReport report, bool showDialog)
		{
			if (report == null)
				return;
			string[] lines = report.RenderedText().Split('\n');
			int next = 0;
			using (PrintDocument doc = new PrintDocument())
			using (Font font = new Font(FontFamily.GenericMonospace, 9))
			{
				doc.PrintPage += delegate(object s, PrintPageEventArgs e)
				{
					float y = e.MarginBounds.Top;
					while (next < lines.Length && y + font.Height < e.MarginBounds.Bottom)
						e.Graphics.DrawString(lines[next++].TrimEnd('\r'), font, Brushes.Black, e.MarginBounds.Left, y += font.Height);
					e.HasMorePages = next < lines.Length;
				};
				if (showDialog)
				{
					using (PrintDialog d = new PrintDialog { Document = doc })
						if (d.ShowDialog() != DialogResult.OK)
							return;
				}
				doc.Print();
			}
		}
	}
}
