/*
 * Shows a Stimulsoft report in a preview window inside the main MDI form, and handles its
 * parameters, customizing, page orientation and saving. Each constructor hands the report to the
 * preview. When the report's second page is a dialog named parForm, ShowParameterForm rebuilds it
 * as a WinForms FormParams, fills its combo boxes from SQL and sets the dsMain parameter
 * expressions; the report is compiled and rendered only if that dialog returns OK. wasChanged is
 * set by the live-report constructor, by customizing, by page setup and by duplication, and only a
 * successful save clears it. Closing the form goes through saveReport, which can cancel the close,
 * and pForm keeps the built dialog so Refresh can show it again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Rsdn.Framework.Data;
using Stimulsoft.Report.Components;
using Stimulsoft.Report.Dialogs;
using Stimulsoft.Report.Dictionary;
using Stimulsoft.Report.Print;
using StiReport = Stimulsoft.Report.StiReport;
using StiOptions = Stimulsoft.Report.StiOptions;

namespace Reportus
{
	public class FormStimulViewer : System.Windows.Forms.Form
	{
		/// <summary>
		/// Wrapper holding the Stimulsoft report with its FileName, ReportID and Version; the same
		/// object is passed to the customize form and the layout editor.
		/// </summary>
		StimulReport report;
        /// <summary>
        /// Proposed to the organizer dialog as the name of a new report; duplicateReport appends "
        /// copy" to it.
        /// </summary>
        public string ReportTitle;
        /// <summary>
        /// Empty until the organizer dialog supplies a file name, and emptied again when the report
        /// is duplicated.
        /// </summary>
        string reportFile = "";
        /// <summary>
        /// While set, saveReport saves (asking first on close); it is cleared only right after a
        /// Save call.
        /// </summary>
        bool wasChanged;
        /// <summary>
        /// A predefined report can reach the layout editor only as a duplicate; the flag is also
        /// passed to the organizer dialog.
        /// </summary>
        bool isPredefined;
        /// <summary>
        /// Set by the constructors: false when the parameter dialog was not confirmed, including
        /// when a combo box query failed, in which case nothing was rendered.
        /// </summary>
        public bool OkToShow = true;

        /// <summary>
        /// The dialog built by ShowParameterForm, kept so Refresh can show it again with the values
        /// last entered; stays null when there is no parForm page or a combo query failed.
        /// </summary>
        FormParams pForm;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private Stimulsoft.Report.Render.StiPreviewControl stiPreview;
        private System.Windows.Forms.ToolStripButton saveToolStripButton;
        private System.Windows.Forms.ToolStripSplitButton toolStripButton1;
        private System.Windows.Forms.ToolStripMenuItem layoutEditorToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton helpToolStripButton;
        private System.Windows.Forms.ToolStripButton toolStripButton2;
        private System.Windows.Forms.ToolStripButton toolStripButton3;
        private System.Windows.Forms.PageSetupDialog pageDlg;

        /// <summary>
        /// Views a report object that already exists; wasChanged starts set, so closing the viewer
        /// asks whether to save it.
        /// </summary>
        public FormStimulViewer(StimulReport report, string title)
		{
			this.report = report;
            wasChanged = true;
            this.ReportTitle = title;
			InitializeComponent();

            OkToShow = true;

			this.report.Report.Compile();
			this.stiPreview.Report = this.report.Report;
            // InitializeComponent must run first, since it assigns Text "Report Viewer"; with
            // title "Sales" the caption becomes "Report Viewer: Sales".
            this.Text += ": " + title;

            // Only a report whose page at index 1 is named parForm has a parameter dialog, and
            // that page is cast to StiForm. If the dialog isn't confirmed, nothing is rendered and
            // OkToShow is false.
            if (stiPreview.Report.Pages.Items.Length > 1)
            {
                if (stiPreview.Report.Pages.Items[1].Name == "parForm")
                {

                    if (ShowParameterForm((StiForm)this.stiPreview.Report.Pages.Items[1]) == DialogResult.OK)
                    {
                        OkToShow = true;
                    }
                    else
                    {
                        OkToShow = false;
                    }
                }
            }

            if (OkToShow)
            {
                this.stiPreview.Report.Compile();
                this.stiPreview.Report.Render();

            }
            
		}

        /// <summary>
        /// Loads a stored report: r is handed to StimulReport with the file and ID, and both the
        /// preview and the parForm check below read this same object.
        /// </summary>
        public FormStimulViewer(string reportFile, int reportID, bool isPredefined, string title)
        {
            // A stored report starts out unchanged, so closing it as it is asks nothing.
            this.wasChanged = false;
            this.reportFile = reportFile;
            this.isPredefined = isPredefined;

            this.ReportTitle = title;
            InitializeComponent();

            OkToShow = true;

            StiReport r = new StiReport();

            this.report = new StimulReport(r, reportFile, reportID);



            

            this.stiPreview.Report = r;
            this.Text += ": " + title;

            if (stiPreview.Report.Pages.Items.Length > 1)
            {
                if (stiPreview.Report.Pages.Items[1].Name == "parForm")
                {
                    
                    if (ShowParameterForm((StiForm)this.stiPreview.Report.Pages.Items[1]) == DialogResult.OK)
                    {
                        OkToShow = true;
                    }
                    else
                    {
                        OkToShow = false;
                    }

                }
            }
            if (OkToShow)
            {
                this.stiPreview.Report.Compile();
                this.stiPreview.Report.Render();
            }
        }



		/// <summary>
		/// Builds one WinForms control for each dialog component whose exact type is one of the
		/// five handled; other types, including subclasses, add nothing. Returns the dialog's
		/// result, or Cancel without showing anything when a combo box's item query fails.
		/// </summary>
		DialogResult ShowParameterForm(StiForm formSrc)
		{
            // With the source form hidden, the parameter expressions set below take their Text
            // branch when this viewer renders.
            formSrc.Visible = false;
            FormParams form = new FormParams(formSrc);
            form.Width = formSrc.Width;
            form.Height = formSrc.Height;
            // The version 1.0 SQL upgrade runs from here, so it happens only for reports that have
            // a parForm page, and it saves the report.
            this.upgradeReport();

			foreach (StiComponent sControl in formSrc.Components)
			{
				if (sControl.GetType() == typeof(Stimulsoft.Report.Dialogs.StiDateTimePickerControl))
				{
					// The picker's value is not taken from the source control; only its position,
					// enabled state and name are copied.
					DateTimePicker c = new DateTimePicker();
					// Stimulsoft positions go through Convert.ToInt32, which rounds to the nearest
					// integer, halves to even, so 12.5 becomes 12.
					c.Left = Convert.ToInt32(sControl.Left);
					c.Top = Convert.ToInt32(sControl.Top);
					c.Enabled = sControl.Enabled;
                    c.Format = DateTimePickerFormat.Custom;
                    c.CustomFormat = "MMMM dd, yyyy";
					c.Name = sControl.Name;

					form.Controls.Add(c);
				}	
				if (sControl.GetType() == typeof(Stimulsoft.Report.Dialogs.StiLabelControl))
				{
					Label l = new Label();
					l.Width = Convert.ToInt32(sControl.Width);
					l.Left = Convert.ToInt32(sControl.Left);
					l.Top = Convert.ToInt32(sControl.Top);
                    l.Text = ((StiLabelControl)sControl).Text;
					l.Name = sControl.Name;

					form.Controls.Add(l);
				}	
				if (sControl.GetType() == typeof(Stimulsoft.Report.Dialogs.StiCheckBoxControl))
				{
					CheckBox c = new CheckBox();
					c.Width = Convert.ToInt32(sControl.Width);
					c.Left = Convert.ToInt32(sControl.Left);
					c.Top = Convert.ToInt32(sControl.Top);
                    c.Text = ((StiCheckBoxControl)sControl).Text;
                    c.Checked = !sControl.Enabled;
					c.Name = sControl.Name;

					form.Controls.Add(c);
                    c.CheckStateChanged += new EventHandler(this.mc_CheckStateChanged);
                    // Calling the handler once right away brings the paired par controls' Enabled
                    // state in line with the initial check state. Those controls must already be
                    // on the form at this point, so they have to come before the checkbox in
                    // formSrc.Components.
                    mc_CheckStateChanged(c, null);

				}
				if (sControl.GetType() == typeof(Stimulsoft.Report.Dialogs.StiTextBoxControl))
				{
					TextBox c = new TextBox();
					c.Width = Convert.ToInt32(sControl.Width);
					c.Left = Convert.ToInt32(sControl.Left);
					c.Top = Convert.ToInt32(sControl.Top);
                    c.Text = ((StiTextBoxControl)sControl).Text;
					c.Name = sControl.Name;
					c.Enabled = sControl.Enabled;

					form.Controls.Add(c);
				}
				if (sControl.GetType() == typeof(Stimulsoft.Report.Dialogs.StiComboBoxControl))
				{
                    AutoCompleteComboBox c = new AutoCompleteComboBox();
                    c.LimitToList = true;
					c.Width = Convert.ToInt32(sControl.Width);
					c.Left = Convert.ToInt32(sControl.Left);
					c.Top = Convert.ToInt32(sControl.Top);
                    c.Text = ((StiComboBoxControl)sControl).Text;
                    c.Name = sControl.Name;
					c.Enabled = sControl.Enabled;

                    // get items for this control

                    string dsName = ((StiComboBoxControl)sControl).ItemsBinding.Replace(".PValue", "");
                    // dsName is ItemsBinding without ".PValue", so "dsRegion.PValue" gives
                    // dsRegion. That source's SqlCommand is then run on the DbConn connection to
                    // fill the list.
                    string sql = ((StiSqlSource)report.Report.DataSources[dsName]).SqlCommand;

                    DataTable dt = new DataTable(dsName);
                    using (DbManager db = new DbManager("DbConn"))
                    {
                        try
                        {
                            db.SetCommand(CommandType.Text, sql).ExecuteDataTable(dt);
                        }
                        catch (Exception e)
                        {
                            System.Windows.Forms.MessageBox.Show(e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            // Without its list the parameters are incomplete: nothing is shown.
                            return DialogResult.Cancel;
                        }
                    }



                    // Both the shown text and the selected value are the PValue column of the
                    // query's result.
                    c.DataSource = dt;
                    c.DisplayMember = "PValue";
                    c.ValueMember = "PValue";

					form.Controls.Add(c);

                    // The dsMain parameter is the control name minus its first three characters,
                    // with @ in front: parRegion maps to @Region. Its expression gives DBNull when
                    // parForm is visible and the control is disabled, or when parForm is hidden
                    // and the control's text is "NULL". Otherwise it gives SelectedItem or Text
                    // respectively.
                    Stimulsoft.Report.Dictionary.StiDataParameter param = report.Report.DataSources["dsMain"].Parameters["@" + c.Name.Remove(0,3)];
                    param.Expression = "IIF(parForm.Visible, IIF(!" + sControl.Name + ".Enabled, System.DBNull.Value, " + sControl.Name + ".SelectedItem), IIF(" + sControl.Name + ".Text==\"NULL\", System.DBNull.Value, " + sControl.Name + ".Text))";

				}
			}

            pForm = form;
            return form.ShowDialog();
		}

        private void upgradeReport()
        {
            if (this.report.Version == "1.0")
            {
                // Group 1 is the column (word characters, brackets and dots), group 2 the
                // operator, and group 3 @param plus exactly one word character. For "o.Date >=
                // case when @param1" the groups are o.Date, >= and @param1. The >= still matches,
                // because > alone fails when the next character is =.
                Regex rx = new Regex(@"([\w\[\]\.]*)\s*(between|>|<|=|>=|<=)\s*case\s+when\s+(@param\w)", RegexOptions.IgnoreCase);
                string sql = ((StiSqlSource)this.report.Report.DataSources["dsMain"]).SqlCommand;

                MatchCollection mc = rx.Matches(sql);
                string newVal = "'9999999999'";
                
                foreach (Match m in mc)
                {
                    // Each test starts from the string sentinel, so none takes the previous one's.
                    newVal = "'9999999999'";
                    string param = m.Groups[3].Value;
                    int paramType = this.report.Report.DataSources["dsMain"].Parameters[param].Type;
                    // The sentinel depends on the dsMain parameter's type and on the operator.
                    // Types 4 and 11 give '1900/01/01' after > or >=, otherwise '2200/01/01'. Type
                    // 6 gives -1000 or 9999999999. Any other type keeps the quoted '9999999999'.
                    // An operator of between takes the second value.
                    switch (paramType)
                    {
                        case 4: //date
                            if (m.Groups[2].Value == ">" || m.Groups[2].Value == ">=")
                            {
                                newVal = "'1900/01/01'";
                            }
                            else
                            {
                                newVal = "'2200/01/01'";
                            }

                            break;

                        case 6: // numbers
                            if (m.Groups[2].Value == ">" || m.Groups[2].Value == ">=")
                            {
                                newVal = "-1000";
                            }
                            else
                            {
                                newVal = "9999999999";
                            }

                            break;
                        case 11: // datetime
                            if (m.Groups[2].Value == ">" || m.Groups[2].Value == ">=")
                            {
                                newVal = "'1900/01/01'";
                            }
                            else
                            {
                                newVal = "'2200/01/01'";
                            }

                            break;
                        case 5: // string
                            break;
                        default:
                            break;
                    }

                    // first clause
                    sql = sql.Replace(m.Groups[0].Value, "ISNULL(" + m.Groups[1].Value + ", " + newVal + ") " + m.Groups[2].Value + " CASE WHEN " + m.Groups[3].Value);

                    // second clause 1
                    Regex rx1 = new Regex(@"when\s+" + param + @"\s+IS\s+NULL\s+THEN\s+([\w\[\]\.]*)", RegexOptions.IgnoreCase);
                    // By now, for type 4 and >=, the comparison reads ISNULL(o.Date, '1900/01/01')
                    // >= CASE WHEN @param1; string.Replace changed every copy of the matched text.
                    // Next, WHEN @param1 IS NULL THEN o.Date becomes WHEN @param1 IS NULL THEN
                    // ISNULL(o.Date, '1900/01/01').
                    MatchCollection mc1 = rx1.Matches(sql);

                    // The THEN branch is rewritten only when exactly one such branch exists; with
                    // none or several, it is left as is.
                    if (mc1.Count == 1)
                    {
                        sql = rx1.Replace(sql, "WHEN " + param + " IS NULL THEN ISNULL(" + m.Groups[1].Value + ", " + newVal + ")");
                    }

                    // second clause 2
                    Regex rx2 = new Regex(@"when\s+" + param + @"_1\s+IS\s+NULL\s+THEN\s+([\w\[\]\.]*)", RegexOptions.IgnoreCase);
                    // The same rewrite for the parameter's _1 twin, such as @param1_1, again only
                    // when exactly one branch matches.
                    MatchCollection mc2 = rx2.Matches(sql);

                    if (mc2.Count == 1)
                    {
                        sql = rx2.Replace(sql, "WHEN " + param + "_1 IS NULL THEN ISNULL(" + m.Groups[1].Value + ", " + newVal + ")");
                    }

                }

                ((StiSqlSource)this.report.Report.DataSources["dsMain"]).SqlCommand = sql;
                ((StiHeaderBand)((StiContainer)this.report.Report.Pages[0]).Components["ParamHeaderBand"]).PrintIfEmpty = true;

                // Version changes before Save, so the stored report is not rewritten a second
                // time.
                this.report.Version = "1.1";
                this.report.Save();
            }
        }

        private void mc_TextChanged(object sender, EventArgs e)
        {
            foreach (DataRowView dr in ((ComboBox)sender).Items)
            {
                if (dr["PValue"].ToString().StartsWith(((ComboBox)sender).Text))
                {
                    ((ComboBox)sender).SelectedItem = dr;
                }
            }
        }

        /// <summary>
        /// A checkbox named lblRegion enables or disables parRegion, and also parRegion_1 when that
        /// control exists. Replace changes every "lbl" in the name.
        /// </summary>
        private void mc_CheckStateChanged(object sender, EventArgs e)
        {
            string name = ((CheckBox)sender).Name.Replace("lbl", "par");
            ((FormParams)((CheckBox)sender).Parent).Controls[name].Enabled = ((CheckBox)sender).Checked;
            if (((FormParams)((CheckBox)sender).Parent).Controls[name + "_1"] != null)
            {                
                ((FormParams)((CheckBox)sender).Parent).Controls[name + "_1"].Enabled = ((CheckBox)sender).Checked;
            }
        }

        private void button1_Click(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// The editor gets this same StimulReport object. Closing the viewer afterwards runs
        /// FormClosing, and with it saveReport(true), once more.
        /// </summary>
        private void layoutEditorToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (this.isPredefined)
            {
                if (MessageBox.Show("This report cannot be modified through Layout Designer!\n\nDo you want to modify copy of this report instead?", "Layout Editor", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                {
                    // duplicateReport sets ReportID to 0, so the save below goes through the
                    // organizer dialog. The editor opens whatever the save returns; if that dialog
                    // was dismissed, wasChanged stays set and closing asks again.
                    this.duplicateReport();
                    this.saveToolStripButton_Click(sender, e);
                    FormStimulEditor f = new FormStimulEditor(this.report);
 
                    // Both this cast and the organizer call in saveReport require the MDI parent
                    // to be a MainForm.
                    f.MdiParent = (MainForm)this.MdiParent;
                    f.Show();

                    this.Close();

                }
            }
            else
            {
                if (MessageBox.Show("Report must be saved and closed first!\nDo you want to close viewer and open Layout Designer?", "Layout Editor", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    this.saveToolStripButton_Click(sender, e);

                    FormStimulEditor f = new FormStimulEditor(this.report);
                    f.MdiParent = (MainForm)this.MdiParent;
                    f.Show();

                    this.Close();
                }
            }
        }

        /// <summary>
        /// Customize button: ParseDefinition runs before Customizeable is read. On OK from
        /// CustomizeForm, which edits this.report, the report is marked changed and rendered again.
        /// </summary>
        private void toolStripButton1_ButtonClick(object sender, EventArgs e)
        {
            this.report.ParseDefinition();
            if (!this.report.Customizeable)
            {
                MessageBox.Show("This report cannot be customized!\nUse Layout Editor instead.", "Customize", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            
            CustomizeForm f = new CustomizeForm(this.report);
            DialogResult dr = f.ShowDialog();
            if (dr == DialogResult.OK)
            {
                this.wasChanged = true;
                // parForm is hidden again, as a save in between may have made it visible.
                if (this.report.Report.Pages.Items.Length > 1 && this.report.Report.Pages.Items[1].Name == "parForm")
                {
                    ((StiForm)this.report.Report.Pages.Items[1]).Visible = false;
                }
                this.stiPreview.Report.Compile();
                this.stiPreview.Report.Render();
                this.stiPreview.Refresh();
            }
        }

        private void saveToolStripButton_Click(object sender, EventArgs e)
        {
            this.saveReport(false);
        }

        /// <summary>
        /// Returns false when the user picks Cancel; Yes and No return true. A report with
        /// ReportID 0 or less has no stored place yet, so the organizer dialog picks one. If that
        /// dialog is dismissed, nothing is saved, wasChanged stays set and false is returned.
        /// </summary>
        private bool saveReport(bool askForSave)
        {
            // parForm is made visible on every call, even when nothing is saved, and it stays
            // visible afterwards. While it is visible, the parameter expressions take their
            // SelectedItem branch, so Customize and Refresh hide it again before rendering.
            if (this.report.Report.Pages.Items.Length > 1)
            {
                if (this.report.Report.Pages.Items[1].Name == "parForm")
                {
                    ((StiForm)this.report.Report.Pages.Items[1]).Visible = true;
                }
            }

            if (this.wasChanged)
            {
                // Without askForSave the answer counts as Yes, so the Save button saves without a
                // prompt.
                DialogResult dr = DialogResult.Yes;
                if (askForSave)
                {
                    dr = MessageBox.Show("This report has been changed.\nDo you want to save these changes?", "Close report", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                }

                if (dr == DialogResult.Yes)
                {
                    // A positive ReportID means the report already has a stored place, and
                    // duplicateReport resets it to 0.
                    if (this.report.ReportID > 0)
                    {
                        this.report.Save();
                        this.wasChanged = false;
                    }
                    else
                    {
                        // The organizer gets the main form's report tree and images, with
                        // ReportTitle as the proposed name.
                        FormOrganize f = new FormOrganize(((MainForm)this.MdiParent).repTree.Nodes, ((MainForm)this.MdiParent).imageList1, FormOrganize.ViewMode.NewReport, this.ReportTitle, this.isPredefined);
                        DialogResult fr = f.ShowDialog();

                        if (fr == DialogResult.OK)
                        {
                            // The chosen file and ID go into the wrapper before Save, and then the
                            // main form's report explorer is rebuilt.
                            this.reportFile = f.FileName;
                            this.report.FileName = this.reportFile;
                            this.report.ReportID = f.ReportID;

                            this.report.Save();
                            this.wasChanged = false;

                            ((MainForm)this.MdiParent).BuildReportExplorer();

                        }
                        else
                        {
                            return false;
                        }
                    }

                    return true;
                }
                else if (dr == DialogResult.Cancel)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// A false result, from Cancel or a dismissed organizer dialog, keeps the form open.
        /// </summary>
        private void FormStimulViewer_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (!this.saveReport(true))
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Refresh shows the same parameter dialog again and renders only on OK, while parForm is
        /// hidden in either case. A report without a parameter dialog renders straight away.
        /// </summary>
        private void toolStripButton2_Click(object sender, EventArgs e)
        {
            bool doRefresh= true;

            if (pForm != null)
            {
                doRefresh = (pForm.ShowDialog() == DialogResult.OK);
                if (this.report.Report.Pages.Items.Length > 1)
                {
                    if (this.report.Report.Pages.Items[1].Name == "parForm")
                    {
                        ((StiForm)this.report.Report.Pages.Items[1]).Visible = false;
                    }
                }

            }

            if (doRefresh)
            {
                this.stiPreview.Report.Compile();
                this.stiPreview.Report.Render();
            }
        }

        /// <summary>
        /// Turns the viewed report into an unsaved copy. With ReportID 0 the next save asks for a
        /// new place, and a title such as "Sales" is proposed as "Sales copy". The report content
        /// is left as it is.
        /// </summary>
        private void duplicateReport()
        {
            this.wasChanged = true;
            this.reportFile = "";
            this.report.ReportID = 0;
            this.isPredefined = false;
            this.ReportTitle += " copy";
        }

        /// <summary>
        /// Only the orientation carries over: the dialog starts in landscape when the first report
        /// page is, and on OK that page takes the chosen orientation, is marked changed and is
        /// rendered again. The dialog's margin and printer choices are turned off, and this button
        /// is created hidden.
        /// </summary>
        private void toolStripButton3_Click(object sender, EventArgs e)
        {
            System.Drawing.Printing.PrintDocument d = new System.Drawing.Printing.PrintDocument();
            d.DefaultPageSettings = new System.Drawing.Printing.PageSettings();
            d.DefaultPageSettings.Landscape = (this.report.Report.Pages[0].Orientation == StiPageOrientation.Landscape);

            this.pageDlg.Document = d;

            if (this.pageDlg.ShowDialog() == DialogResult.OK)
            {
                this.report.Report.Pages[0].Orientation = (this.pageDlg.PageSettings.Landscape ? StiPageOrientation.Landscape : StiPageOrientation.Portrait);
                this.wasChanged = true;

                this.stiPreview.Report.Compile();
                this.stiPreview.Report.Render();
            }
        }

		#region Windows Form Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Designer components are released only on an explicit Dispose, not from a finalizer.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormStimulViewer));
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.saveToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButton1 = new System.Windows.Forms.ToolStripSplitButton();
            this.layoutEditorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton2 = new System.Windows.Forms.ToolStripButton();
            this.stiPreview = new Stimulsoft.Report.Render.StiPreviewControl();
            this.toolStripButton3 = new System.Windows.Forms.ToolStripButton();
            this.pageDlg = new System.Windows.Forms.PageSetupDialog();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.BackColor = System.Drawing.SystemColors.Control;
            this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.saveToolStripButton,
            this.toolStripSeparator1,
            this.toolStripButton1,
            this.toolStripButton3,
            this.helpToolStripButton,
            this.toolStripButton2});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.toolStrip1.Size = new System.Drawing.Size(851, 25);
            this.toolStrip1.TabIndex = 3;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // saveToolStripButton
            // 
            this.saveToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("saveToolStripButton.Image")));
            this.saveToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.saveToolStripButton.Name = "saveToolStripButton";
            this.saveToolStripButton.Size = new System.Drawing.Size(51, 22);
            this.saveToolStripButton.Text = "&Save";
            this.saveToolStripButton.Click += new System.EventHandler(this.saveToolStripButton_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripButton1
            // 
            this.toolStripButton1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.layoutEditorToolStripMenuItem});
            this.toolStripButton1.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton1.Image")));
            this.toolStripButton1.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton1.Name = "toolStripButton1";
            this.toolStripButton1.Size = new System.Drawing.Size(100, 22);
            this.toolStripButton1.Text = "Customize...";
            this.toolStripButton1.ButtonClick += new System.EventHandler(this.toolStripButton1_ButtonClick);
            // 
            // layoutEditorToolStripMenuItem
            // 
            this.layoutEditorToolStripMenuItem.Name = "layoutEditorToolStripMenuItem";
            this.layoutEditorToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.layoutEditorToolStripMenuItem.Text = "Layout Editor";
            this.layoutEditorToolStripMenuItem.Click += new System.EventHandler(this.layoutEditorToolStripMenuItem_Click);
            // 
            // helpToolStripButton
            // 
            this.helpToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.helpToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("helpToolStripButton.Image")));
            this.helpToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.helpToolStripButton.Name = "helpToolStripButton";
            this.helpToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.helpToolStripButton.Text = "He&lp";
            this.helpToolStripButton.Visible = false;
            // 
            // toolStripButton2
            // 
            this.toolStripButton2.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton2.Image")));
            this.toolStripButton2.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton2.Name = "toolStripButton2";
            this.toolStripButton2.Size = new System.Drawing.Size(65, 22);
            this.toolStripButton2.Text = "Refresh";
            this.toolStripButton2.Click += new System.EventHandler(this.toolStripButton2_Click);
            // 
            // stiPreview
            // 
            this.stiPreview.Dock = System.Windows.Forms.DockStyle.Fill;
            this.stiPreview.Location = new System.Drawing.Point(0, 25);
            this.stiPreview.Name = "stiPreview";
            this.stiPreview.Report = null;
            this.stiPreview.ShowCloseButton = false;
            this.stiPreview.ShowOpen = false;
            this.stiPreview.ShowPageSize = false;
            this.stiPreview.ShowSave = false;
            this.stiPreview.Size = new System.Drawing.Size(851, 513);
            this.stiPreview.TabIndex = 4;
            // 
            // toolStripButton3
            // 
            this.toolStripButton3.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripButton3.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton3.Image")));
            this.toolStripButton3.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton3.Name = "toolStripButton3";
            this.toolStripButton3.Size = new System.Drawing.Size(77, 22);
            this.toolStripButton3.Text = "Page setup...";
            this.toolStripButton3.Visible = false;
            this.toolStripButton3.Click += new System.EventHandler(this.toolStripButton3_Click);
            // 
            // pageDlg
            // 
            this.pageDlg.AllowMargins = false;
            this.pageDlg.AllowPrinter = false;
            // 
            // FormStimulViewer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(851, 538);
            this.Controls.Add(this.stiPreview);
            this.Controls.Add(this.toolStrip1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FormStimulViewer";
            this.Text = "Report Viewer";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormStimulViewer_FormClosing);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

		#endregion

		public class MyEventArgs : EventArgs
		{
			Stimulsoft.Report.Dialogs.StiForm f;

			public MyEventArgs(){}
		}

		public delegate void MyEventHandler(object sender, MyEventArgs e);
    }
}
