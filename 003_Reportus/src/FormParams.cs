using System;
using System.Drawing;
using System.Windows.Forms;
using Stimulsoft.Report.Components;
using Stimulsoft.Report.Dialogs;

namespace Reportus
{
	/// <summary>
	/// The parameter prompt of a report: the viewer puts WinForms twins of the report's dialog
	/// controls on it; OK writes what the user gave back into the report's controls, by name.
	/// </summary>
	public class FormParams : Form
	{
		private readonly StiForm source;
		private Button btnOK, btnCancel;

		public FormParams(StiForm source)
		{
			this.source = source;
			btnOK = new Button { Text = "OK", DialogResult = DialogResult.OK, Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
			btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
			btnOK.Click += new EventHandler(this.btnOK_Click);
			Text = source.Text;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = MinimizeBox = false;
			StartPosition = FormStartPosition.CenterParent;
			AcceptButton = btnOK;
			CancelButton = btnCancel;
			Controls.Add(btnOK);
			Controls.Add(btnCancel);
			Layout += delegate
			{
				btnCancel.Location = new Point(ClientSize.Width - btnCancel.Width - 10, ClientSize.Height - btnCancel.Height - 10);
				btnOK.Location = new Point(btnCancel.Left - btnOK.Width - 6, btnCancel.Top);
			};
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			foreach (Control c in Controls)
			{
				StiComponent target = source.Components[c.Name];
				if (target == null)
					continue;
				target.Enabled = c.Enabled;
				if (c is CheckBox && target is StiCheckBoxControl)
					((StiCheckBoxControl)target).Checked = ((CheckBox)c).Checked;
				else if (c is DateTimePicker && target is StiDateTimePickerControl)
					((StiDateTimePickerControl)target).Value = ((DateTimePicker)c).Value;
				else if (c is ComboBox && target is StiComboBoxControl)
				{
					// a combo box left off stands for no value: its parameter expression reads "NULL"
					((StiComboBoxControl)target).Text = c.Enabled ? c.Text : "NULL";
					((StiComboBoxControl)target).SelectedItem = ((ComboBox)c).SelectedValue ?? (c.Text == "" ? null : c.Text);
				}
				else if (c is TextBox && target is StiTextBoxControl)
					((StiTextBoxControl)target).Text = c.Text;
			}
		}
	}
}
