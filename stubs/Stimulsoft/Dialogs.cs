// Stand-in for Stimulsoft Reports: the report's dialog form (its parameter prompt) and controls.
using System.Windows.Forms;
using Stimulsoft.Base.Drawing;
using Stimulsoft.Report.Components;
using Stimulsoft.Report.Events;

namespace Stimulsoft.Report.Dialogs
{
	/// <summary>A dialog form of the report: a page whose components are controls.</summary>
	public class StiForm : StiPage
	{
		public string Text { get; set; }
		public bool Visible { get; set; }
		/// <summary>The form's size in pixels.</summary>
		public new int Width { get; set; }
		public new int Height { get; set; }

		public StiForm()
		{
			Text = "";
			Visible = true;
		}
	}

	public class StiReportControl : StiComponent
	{
		public string Text { get; set; }

		public StiReportControl()
		{
			Text = "";
		}

		public StiReportControl(RectangleD rect) : base(rect)
		{
			Text = "";
		}
	}

	public class StiButtonControl : StiReportControl
	{
		public bool Default { get; set; }
		public DialogResult DialogResult { get; set; }
		public StiButtonControl() { }
		public StiButtonControl(RectangleD rect) : base(rect) { }
	}

	public class StiCheckBoxControl : StiReportControl
	{
		public bool Checked { get; set; }
		public StiClickEvent ClickEvent { get; set; }
		public StiCheckBoxControl() { }
		public StiCheckBoxControl(RectangleD rect) : base(rect) { }
	}

	public class StiLabelControl : StiReportControl
	{
		public StiLabelControl() { }
		public StiLabelControl(RectangleD rect) : base(rect) { }
	}

	public class StiTextBoxControl : StiReportControl
	{
		public StiTextBoxControl() { }
		public StiTextBoxControl(RectangleD rect) : base(rect) { }
	}

	public class StiComboBoxControl : StiReportControl
	{
		public ComboBoxStyle DropDownStyle { get; set; }
		/// <summary>source.column whose values fill the list</summary>
		public string ItemsBinding { get; set; }
		[StiNonSerialized] public object SelectedItem { get; set; }
		public StiComboBoxControl() { }
		public StiComboBoxControl(RectangleD rect) : base(rect) { }
	}

	public class StiDateTimePickerControl : StiReportControl
	{
		public DateTimePickerFormat Format { get; set; }
		[StiNonSerialized] public System.DateTime Value { get; set; }

		public StiDateTimePickerControl()
		{
			Value = System.DateTime.Today;
		}

		public StiDateTimePickerControl(RectangleD rect) : base(rect)
		{
			Value = System.DateTime.Today;
		}
	}
}

namespace Stimulsoft.Report.Events
{
	/// <summary>The script a control runs when clicked.</summary>
	public class StiClickEvent
	{
		public StiClickEvent()
		{
		}

		/// <summary>
		/// The script argument is dropped, so the event carries no script in this stub;
		/// Stimulsoft's event keeps it as the script it runs.
		/// </summary>
		public StiClickEvent(string script)
		{
		}
	}
}
