/*
 * A modal dialog that edits the StimulReport passed to its constructor: the grouping column, up to
 * three sort keys, the header text, the page header and footer flags, five fonts and the report's
 * column list. The constructor runs dataBind, which copies report settings into the controls and
 * binds the column grid straight to mrep.ColumnDetails, so grid edits land in the report's own
 * table. OK compares each control with the report and calls only the matching Create method for
 * each part that changed, then sets sorting and calls FitTable. Cancel rolls back pending
 * ColumnDetails changes. Font edits are written to the report as soon as the font dialog closes.
 */
using System;
using System.Collections;
using DataGrid;
using System.Data;
using System.Windows.Forms;

namespace Reportus
{
	public class CustomizeForm : Form
	{
		private System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.TabPage tabHeader;
		private System.Windows.Forms.TabPage tabColumns;
		private System.Windows.Forms.DataGridView dgvColumns;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
		/// <summary>
		/// The report being edited. Every handler reads and writes it directly.
		/// </summary>
		public StimulReport mrep;
		private System.Windows.Forms.TabPage tabAppear;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.CheckBox cnMaster;
		private System.Windows.Forms.ListBox lbFonts;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.FontDialog fontDlg;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		/// <summary>
		/// Set when the report header font is changed, so OK rebuilds the header even if the header
		/// text is the same.
		/// </summary>
		private bool HeaderFontChanged=false;
		/// <summary>
		/// Built on the first use of Add/Remove Columns. When it is non-null, OK also calls
		/// CreateDataSet before CreateTable.
		/// </summary>
		private QueryBuilder qb=null;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.ComboBox cbGroupBy;
		private System.Windows.Forms.TextBox tbHeader;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Button btnAddColumns;
		private System.Windows.Forms.RadioButton cbNothing;
		private System.Windows.Forms.GroupBox groupBox5;
		private System.Windows.Forms.RadioButton cbBusinessLogo;
		private System.Windows.Forms.RadioButton cbBusinessInfo;
		private System.Windows.Forms.CheckBox cbPages;
		private System.Windows.Forms.CheckBox cbDate;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.ComboBox cbOrder3;
		private System.Windows.Forms.ComboBox cbOrder2;
		private System.Windows.Forms.ComboBox cbOrder1;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.ComboBox cbSort3;
		private System.Windows.Forms.ComboBox cbSort2;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.ComboBox cbSort1;
		private System.Windows.Forms.GroupBox groupBox3;
		private System.Windows.Forms.DataGridViewTextBoxColumn Field;
		private System.Windows.Forms.DataGridViewCheckBoxColumn IsPrint;
		private System.Windows.Forms.DataGridViewCheckBoxColumn IsForScreen;
		private System.Windows.Forms.DataGridViewTextBoxColumn Title;
		private System.Windows.Forms.DataGridViewTextBoxColumn ControlName;
		private System.Windows.Forms.DataGridViewTextBoxColumn ColumnID;
		private System.Windows.Forms.DataGridViewTextBoxColumn Width;
		private System.Windows.Forms.DataGridViewTextBoxColumn ShowInGrandTotal;
		private System.Windows.Forms.DataGridViewTextBoxColumn ShowInGroupTotal;
		private System.Windows.Forms.DataGridViewCheckBoxColumn CanGroup;
		private System.Windows.Forms.DataGridViewCheckBoxColumn CanSort;
		public CustomizeForm(StimulReport metaReport)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			mrep = metaReport;
			dataBind();
		}

		private void dataBind()
		{
			dgvColumns.DataSource = mrep.ColumnDetails;
			// Clone copies only the schema. The "None" row at index 0 makes position 0 mean no
			// grouping, which btnOK relies on.
			dsMeta.ColumnDetailsDataTable dt = ((dsMeta.ColumnDetailsDataTable)(mrep.ColumnDetails.Clone()));
			dsMeta.ColumnDetailsRow dr = dt.NewColumnDetailsRow();
			dr.Field = "None";
			dr.Title = "- None - ";
			dr.CanGroup = true;
			dr.IsForPrint = dr.IsForScreen = false;
			dt.Rows.InsertAt(dr,0);

			foreach (DataRow d in mrep.ColumnDetails.Rows)
			{
				if (((dsMeta.ColumnDetailsRow) d).CanGroup)
				{
					// Rows are added by value through ItemArray, because a DataRow cannot belong
					// to two tables.
					dt.Rows.Add(d.ItemArray);
				}
			}
			cbGroupBy.DataSource = dt;
			cbGroupBy.DisplayMember = "Title";
			cbGroupBy.ValueMember = "Field";
			// If GroupBy matches no Field in the list, SelectedValue reads back null and the
			// selection falls back to "None".
			cbGroupBy.SelectedValue = mrep.GroupBy;
			if (cbGroupBy.SelectedValue == null)
			{
				cbGroupBy.SelectedValue = "None";
			}
			dgvColumns.DataSource = mrep.ColumnDetails;
			
			// A second list, filtered by CanSort instead of CanGroup, feeds the three sort boxes.
			dsMeta.ColumnDetailsDataTable dt1 = ((dsMeta.ColumnDetailsDataTable)(mrep.ColumnDetails.Clone()));
			dr = dt1.NewColumnDetailsRow();
			dr.Field = "None";
			dr.Title = "- None - ";
			dr.CanGroup = true;
			dr.IsForPrint = dr.IsForScreen = false;
			dt1.Rows.InsertAt(dr,0);

			foreach (DataRow d in mrep.ColumnDetails.Rows)
			{
				if (((dsMeta.ColumnDetailsRow) d).CanSort)
				{
					dt1.Rows.Add(d.ItemArray);
				}
			}
			object s1 = null;
			object s2 = null;
			object s3 = null;
			int counter=1;
			// OrderBy holds direction and field tokens in the form btnOK writes them. For example,
			// "ASC Name DESC Date" sets cbOrder1 to 0, s1 to Name, cbOrder2 to 1 and s2 to Date. A
			// direction token sets the current slot, and a field name fills the slot and moves on
			// to the next one. The blocks are checked 3, then 2, then 1, so a counter raised in
			// one block is not caught by another block in the same pass. Tokens after the third
			// field are ignored.
			foreach (string order in mrep.OrderBy)
			{
				if (counter == 3)
				{
					if (order.ToLower() == "asc") cbOrder3.SelectedIndex = 0;
					else if (order.ToLower() == "desc") cbOrder3.SelectedIndex = 1;
					else
					{
						if (counter == 3)
							s3 = order;
						counter++;
					}
				}
				if (counter == 2)
				{
					if (order.ToLower() == "asc") cbOrder2.SelectedIndex = 0;
					else if (order.ToLower() == "desc") cbOrder2.SelectedIndex = 1;
					else
					{
						if (counter == 2)
							s2 = order;
						counter++;
					}
				}
				if (counter == 1)
				{
					if (order.ToLower() == "asc") cbOrder1.SelectedIndex = 0;
					else if (order.ToLower() == "desc") cbOrder1.SelectedIndex = 1;
					else
					{
						if (counter == 1)
							s1 = order;
						counter++;
					}
				}
			}
			cbSort1.DataSource = dt1;
			cbSort1.DisplayMember = "Title";
			cbSort1.ValueMember = "Field";
			cbSort1.SelectedValue = (s1==null)?"None":s1.ToString();
			
			// Each box gets its own copy of the table. Boxes bound to one source share a binding
			// position, so choosing a field in one would move the others.
			cbSort2.DataSource = dt1.Copy();
			cbSort2.DisplayMember = "Title";
			cbSort2.ValueMember = "Field";
			cbSort2.SelectedValue = (s2==null)?"None":s2.ToString();
			
			cbSort3.DataSource = dt1.Copy();
			cbSort3.DisplayMember = "Title";
			cbSort3.ValueMember = "Field";
			cbSort3.SelectedValue = (s3==null)?"None":s3.ToString();

			tbHeader.Text = mrep.HeaderText;
			cbBusinessInfo.Checked = mrep.ShowBusinessInfo;
			cbBusinessLogo.Checked = mrep.ShowBusinessLogo;
			cbDate.Checked = mrep.ShowDateTime;
			cbPages.Checked = mrep.ShowPageNumber;
			Text = "Report Customization";
		}

		private void CustomizeForm_Load(object sender, System.EventArgs e)
		{
		}

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			//save
			if (mrep.GroupBy != cbGroupBy.SelectedValue.ToString())
			{
				mrep.GroupBy = cbGroupBy.SelectedValue.ToString();
				mrep.CreateGroup();
			}
			if (mrep.HeaderText != tbHeader.Text || HeaderFontChanged)
			{
				mrep.HeaderText = tbHeader.Text;
				mrep.CreateHeader(tbHeader.Text);
			}
			if (cbBusinessInfo.Checked != mrep.ShowBusinessInfo || cbBusinessLogo.Checked != mrep.ShowBusinessLogo)
			{
				mrep.ShowBusinessInfo = cbBusinessInfo.Checked;
				mrep.ShowBusinessLogo = cbBusinessLogo.Checked;
				mrep.CreatePageHeader();
			}
			if (cbDate.Checked != mrep.ShowDateTime || cbPages.Checked != mrep.ShowPageNumber)
			{
				mrep.ShowPageNumber = cbPages.Checked;
				mrep.ShowDateTime = cbDate.Checked;
				mrep.CreatePageFooter();
			}
			// GetChanges is null when no ColumnDetails row has been added, deleted or edited since
			// changes were last accepted.
			if (mrep.ColumnDetails.GetChanges() != null)
			{
				if (qb != null)
				{
					mrep.CreateDataSet();
				}
				mrep.CreateTable();
			}

			string orderBy = "";
			// Index 0 is the "None" row, so only real fields add a term. Choosing Name ascending
			// and Date descending gives " ASC Name DESC Date", which is trimmed and split into
			// four tokens. With no sort chosen, Split returns one empty string.
			if (cbSort1.SelectedIndex > 0)
			{
				orderBy += (cbOrder1.SelectedIndex == 1) ? " DESC " : " ASC ";
				orderBy += cbSort1.SelectedValue;
			}
			if (cbSort2.SelectedIndex > 0)
			{
				orderBy += (cbOrder2.SelectedIndex == 1) ? " DESC " : " ASC ";
				orderBy += cbSort2.SelectedValue;
			}
			if (cbSort3.SelectedIndex > 0)
			{
				orderBy += (cbOrder3.SelectedIndex == 1) ? " DESC " : " ASC ";
				orderBy += cbSort3.SelectedValue;
			}
			mrep.SetDataSorting(orderBy.Trim().Split(' '));
			// These flags are set again unconditionally, whether or not a part was rebuilt above.
			mrep.ShowBusinessInfo = cbBusinessInfo.Checked;
			mrep.ShowBusinessLogo = cbBusinessLogo.Checked;
			mrep.ShowDateTime = cbDate.Checked;
			mrep.ShowPageNumber = cbPages.Checked;
			mrep.FitTable();
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			// Undoes grid edits and the row additions and deletions made by btnAddColumns. Fonts
			// already set by changeFont are not restored.
			mrep.ColumnDetails.RejectChanges();
		}

		private void button1_Click(object sender, System.EventArgs e)
		{
			changeFont();
		}

		private void lbFonts_DoubleClick(object sender, System.EventArgs e)
		{
			changeFont();
		}

		private void changeFont()
		{
			// The indexes follow the lbFonts item order. With no selection (-1), the dialog opens
			// with its last font and the result is dropped by the default case.
			int index = lbFonts.SelectedIndex;
			switch (index)
			{
				case 0:
					fontDlg.Font = mrep.HeaderFont;
					break;
				case 1:
					fontDlg.Font = mrep.TableHeaderFont;
					break;
				case 2:
					fontDlg.Font = mrep.TableGroupsFont;
					break;
				case 3:
					fontDlg.Font = mrep.TableDetailsFont;
					break;
				case 4:
					fontDlg.Font = mrep.TableFooterFont;
					break;
			}
			if (DialogResult.OK == fontDlg.ShowDialog())
			{
				switch (lbFonts.SelectedIndex)
				{
					case 0:
						mrep.HeaderFont = fontDlg.Font;
						HeaderFontChanged = true;
						break;
					case 1:
						mrep.TableHeaderFont = fontDlg.Font;
						break;
					case 2:
						mrep.TableGroupsFont = fontDlg.Font;
						break;
					case 3:
						mrep.TableDetailsFont = fontDlg.Font;
						break;
					case 4:
						mrep.TableFooterFont = fontDlg.Font;
						break;
					default:
						return;
				}
			}
		}

		private void btnAddColumns_Click(object sender, System.EventArgs e)
		{
			if (qb==null)
			{
				qb = mrep.ParseQuery();
			}
			// SelectedFields is keyed by object name, and each entry holds an ArrayList of
			// QueryBuilder.Field.
			FormSelectFields form = new FormSelectFields(qb);
			DialogResult Res = form.ShowDialog();
			form.Dispose();
			if (Res == DialogResult.OK)
			{
				dsMeta.ColumnDetailsDataTable ct = mrep.ColumnDetails;
				foreach (DataRow dr in qb.Objects)
				{
					string objName = dr["ObjectName"].ToString();
					// This walks backwards because RemoveField can shrink qb.Fields while the loop
					// runs.
					for (int i=qb.Fields.Count;i>0;i--)
					{
						QueryBuilder.Field f = (QueryBuilder.Field) qb.Fields[i-1];
						// Any field of this object that is no longer selected leaves the query,
						// and its ColumnDetails row is marked deleted.
						if (f.ObjName == objName && !((ArrayList)form.SelectedFields[objName]).Contains(f))
						{
							qb.RemoveField(objName,f.Name,f.Type);
							// The row is deleted only when exactly one row has that Field.
							if (ct.Select("Field='"+f.DataField+"'").Length == 1)
							{
								ct.Select("Field='"+f.DataField+"'")[0].Delete();
							}
						}
					}
					foreach (QueryBuilder.Field f in (ArrayList) form.SelectedFields[objName])
					{
						// The type comes from the metadata table named after the object. A field
						// whose Column_name does not match exactly one row is skipped.
						DataRow[] rows = Settings.MetaData.Tables[objName].Select("Column_name='"+f.DataField+"'");
						if (rows.Length == 1)
						{
							f.Type = rows[0]["Type"].ToString();
							qb.AddField(f);
							// A new column row is added only if no row has that Field yet, so
							// reselecting a field keeps its existing title and flags.
							if (ct.Select("Field='"+f.DataField+"'").Length == 0)
							{
								dsMeta.ColumnDetailsRow cdr = ct.NewColumnDetailsRow();
								cdr.Field = f.DataField;
								cdr.ColumnID = 999;
								cdr.Title = f.Name;
								cdr.IsForPrint = cdr.IsForScreen = true;
								ct.Rows.Add(cdr);
							}
						}
					}
				}
			}

		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// components is disposed only on an explicit Dispose, not during finalization.
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.tabColumns = new System.Windows.Forms.TabPage();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.cbGroupBy = new System.Windows.Forms.ComboBox();
			this.label2 = new System.Windows.Forms.Label();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.cbOrder3 = new System.Windows.Forms.ComboBox();
			this.cbOrder2 = new System.Windows.Forms.ComboBox();
			this.cbOrder1 = new System.Windows.Forms.ComboBox();
			this.label6 = new System.Windows.Forms.Label();
			this.cbSort3 = new System.Windows.Forms.ComboBox();
			this.cbSort2 = new System.Windows.Forms.ComboBox();
			this.label5 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.cbSort1 = new System.Windows.Forms.ComboBox();
			this.btnAddColumns = new System.Windows.Forms.Button();
			this.dgvColumns = new System.Windows.Forms.DataGridView();
			this.Field = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.IsPrint = new System.Windows.Forms.DataGridViewCheckBoxColumn();
			this.IsForScreen = new System.Windows.Forms.DataGridViewCheckBoxColumn();
			this.Title = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.ControlName = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.ColumnID = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.Width = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.ShowInGrandTotal = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.ShowInGroupTotal = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.CanGroup = new System.Windows.Forms.DataGridViewCheckBoxColumn();
			this.CanSort = new System.Windows.Forms.DataGridViewCheckBoxColumn();
			this.tabHeader = new System.Windows.Forms.TabPage();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.cbDate = new System.Windows.Forms.CheckBox();
			this.cbPages = new System.Windows.Forms.CheckBox();
			this.groupBox5 = new System.Windows.Forms.GroupBox();
			this.cbNothing = new System.Windows.Forms.RadioButton();
			this.cbBusinessInfo = new System.Windows.Forms.RadioButton();
			this.label3 = new System.Windows.Forms.Label();
			this.cbBusinessLogo = new System.Windows.Forms.RadioButton();
			this.tbHeader = new System.Windows.Forms.TextBox();
			this.tabAppear = new System.Windows.Forms.TabPage();
			this.button1 = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.cnMaster = new System.Windows.Forms.CheckBox();
			this.lbFonts = new System.Windows.Forms.ListBox();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.fontDlg = new System.Windows.Forms.FontDialog();
			this.tabControl1.SuspendLayout();
			this.tabColumns.SuspendLayout();
			this.groupBox3.SuspendLayout();
			this.groupBox2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dgvColumns)).BeginInit();
			this.tabHeader.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.groupBox5.SuspendLayout();
			this.tabAppear.SuspendLayout();
			this.SuspendLayout();
			// 
			// tabControl1
			// 
			this.tabControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.tabControl1.Controls.Add(this.tabColumns);
			this.tabControl1.Controls.Add(this.tabHeader);
			this.tabControl1.Controls.Add(this.tabAppear);
			this.tabControl1.Location = new System.Drawing.Point(12, 12);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new System.Drawing.Size(552, 481);
			this.tabControl1.SizeMode = System.Windows.Forms.TabSizeMode.Fixed;
			this.tabControl1.TabIndex = 0;
			// 
			// tabColumns
			// 
			this.tabColumns.BackColor = System.Drawing.SystemColors.Control;
			this.tabColumns.Controls.Add(this.groupBox3);
			this.tabColumns.Controls.Add(this.groupBox2);
			this.tabColumns.Controls.Add(this.btnAddColumns);
			this.tabColumns.Controls.Add(this.dgvColumns);
			this.tabColumns.Location = new System.Drawing.Point(4, 22);
			this.tabColumns.Name = "tabColumns";
			this.tabColumns.Padding = new System.Windows.Forms.Padding(3);
			this.tabColumns.Size = new System.Drawing.Size(544, 455);
			this.tabColumns.TabIndex = 1;
			this.tabColumns.Text = "Details";
			// 
			// groupBox3
			// 
			this.groupBox3.Controls.Add(this.cbGroupBy);
			this.groupBox3.Controls.Add(this.label2);
			this.groupBox3.Location = new System.Drawing.Point(9, 12);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new System.Drawing.Size(529, 57);
			this.groupBox3.TabIndex = 5;
			this.groupBox3.TabStop = false;
			this.groupBox3.Text = "Grouping";
			// 
			// cbGroupBy
			// 
			this.cbGroupBy.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbGroupBy.FormattingEnabled = true;
			this.cbGroupBy.Items.AddRange(new object[] {
            "None"});
			this.cbGroupBy.Location = new System.Drawing.Point(94, 19);
			this.cbGroupBy.Name = "cbGroupBy";
			this.cbGroupBy.Size = new System.Drawing.Size(237, 21);
			this.cbGroupBy.TabIndex = 2;
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(6, 22);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(77, 13);
			this.label2.TabIndex = 1;
			this.label2.Text = "Group data by:";
			// 
			// groupBox2
			// 
			this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.groupBox2.Controls.Add(this.cbOrder3);
			this.groupBox2.Controls.Add(this.cbOrder2);
			this.groupBox2.Controls.Add(this.cbOrder1);
			this.groupBox2.Controls.Add(this.label6);
			this.groupBox2.Controls.Add(this.cbSort3);
			this.groupBox2.Controls.Add(this.cbSort2);
			this.groupBox2.Controls.Add(this.label5);
			this.groupBox2.Controls.Add(this.label4);
			this.groupBox2.Controls.Add(this.cbSort1);
			this.groupBox2.Location = new System.Drawing.Point(9, 75);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(529, 107);
			this.groupBox2.TabIndex = 4;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "Sorting";
			// 
			// cbOrder3
			// 
			this.cbOrder3.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbOrder3.FormattingEnabled = true;
			this.cbOrder3.Items.AddRange(new object[] {
            "In Ascending order",
            "In Descending order"});
			this.cbOrder3.Location = new System.Drawing.Point(337, 73);
			this.cbOrder3.Name = "cbOrder3";
			this.cbOrder3.Size = new System.Drawing.Size(121, 21);
			this.cbOrder3.TabIndex = 8;
			// 
			// cbOrder2
			// 
			this.cbOrder2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbOrder2.FormattingEnabled = true;
			this.cbOrder2.Items.AddRange(new object[] {
            "In Ascending order",
            "In Descending order"});
			this.cbOrder2.Location = new System.Drawing.Point(337, 46);
			this.cbOrder2.Name = "cbOrder2";
			this.cbOrder2.Size = new System.Drawing.Size(121, 21);
			this.cbOrder2.TabIndex = 7;
			// 
			// cbOrder1
			// 
			this.cbOrder1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbOrder1.FormattingEnabled = true;
			this.cbOrder1.Items.AddRange(new object[] {
            "In Ascending order",
            "In Descending order"});
			this.cbOrder1.Location = new System.Drawing.Point(337, 19);
			this.cbOrder1.Name = "cbOrder1";
			this.cbOrder1.Size = new System.Drawing.Size(121, 21);
			this.cbOrder1.TabIndex = 6;
			// 
			// label6
			// 
			this.label6.AutoSize = true;
			this.label6.Location = new System.Drawing.Point(6, 76);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(42, 13);
			this.label6.TabIndex = 5;
			this.label6.Text = "then by";
			// 
			// cbSort3
			// 
			this.cbSort3.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbSort3.FormattingEnabled = true;
			this.cbSort3.Location = new System.Drawing.Point(95, 73);
			this.cbSort3.Name = "cbSort3";
			this.cbSort3.Size = new System.Drawing.Size(236, 21);
			this.cbSort3.TabIndex = 4;
			// 
			// cbSort2
			// 
			this.cbSort2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbSort2.FormattingEnabled = true;
			this.cbSort2.Location = new System.Drawing.Point(95, 46);
			this.cbSort2.Name = "cbSort2";
			this.cbSort2.Size = new System.Drawing.Size(236, 21);
			this.cbSort2.TabIndex = 3;
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point(6, 49);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(42, 13);
			this.label5.TabIndex = 2;
			this.label5.Text = "then by";
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(6, 22);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(64, 13);
			this.label4.TabIndex = 1;
			this.label4.Text = "Sort data by";
			// 
			// cbSort1
			// 
			this.cbSort1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbSort1.FormattingEnabled = true;
			this.cbSort1.Location = new System.Drawing.Point(95, 19);
			this.cbSort1.Name = "cbSort1";
			this.cbSort1.Size = new System.Drawing.Size(236, 21);
			this.cbSort1.TabIndex = 0;
			// 
			// btnAddColumns
			// 
			this.btnAddColumns.Location = new System.Drawing.Point(6, 426);
			this.btnAddColumns.Name = "btnAddColumns";
			this.btnAddColumns.Size = new System.Drawing.Size(137, 23);
			this.btnAddColumns.TabIndex = 3;
			this.btnAddColumns.Text = "Add/Remove Columns...";
			this.btnAddColumns.UseVisualStyleBackColor = true;
			this.btnAddColumns.Click += new System.EventHandler(this.btnAddColumns_Click);
			// 
			// dgvColumns
			// 
			this.dgvColumns.AllowUserToAddRows = false;
			this.dgvColumns.AllowUserToDeleteRows = false;
			this.dgvColumns.AllowUserToResizeRows = false;
			this.dgvColumns.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.dgvColumns.BackgroundColor = System.Drawing.SystemColors.ControlLightLight;
			this.dgvColumns.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.dgvColumns.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dgvColumns.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Field,
            this.IsPrint,
            this.IsForScreen,
            this.Title,
            this.ControlName,
            this.ColumnID,
            this.Width,
            this.ShowInGrandTotal,
            this.ShowInGroupTotal,
            this.CanGroup,
            this.CanSort});
			this.dgvColumns.Location = new System.Drawing.Point(3, 188);
			this.dgvColumns.Name = "dgvColumns";
			this.dgvColumns.RowHeadersVisible = false;
			this.dgvColumns.ShowEditingIcon = false;
			this.dgvColumns.Size = new System.Drawing.Size(538, 232);
			this.dgvColumns.TabIndex = 0;
			// 
			// Field
			// 
			this.Field.DataPropertyName = "Field";
			this.Field.FillWeight = 98.59345F;
			this.Field.Frozen = true;
			this.Field.HeaderText = "Field";
			this.Field.Name = "Field";
			this.Field.ReadOnly = true;
			this.Field.Visible = false;
			// 
			// IsPrint
			// 
			this.IsPrint.DataPropertyName = "IsForPrint";
			this.IsPrint.FillWeight = 101.29F;
			this.IsPrint.Frozen = true;
			this.IsPrint.HeaderText = "Print";
			this.IsPrint.Name = "IsPrint";
			this.IsPrint.Width = 50;
			// 
			// IsForScreen
			// 
			this.IsForScreen.DataPropertyName = "IsForScreen";
			this.IsForScreen.FillWeight = 101.5229F;
			this.IsForScreen.Frozen = true;
			this.IsForScreen.HeaderText = "Screen";
			this.IsForScreen.Name = "IsForScreen";
			this.IsForScreen.Visible = false;
			this.IsForScreen.Width = 50;
			// 
			// Title
			// 
			this.Title.DataPropertyName = "Title";
			this.Title.FillWeight = 120F;
			this.Title.Frozen = true;
			this.Title.HeaderText = "Title";
			this.Title.Name = "Title";
			this.Title.Width = 480;
			// 
			// ControlName
			// 
			this.ControlName.DataPropertyName = "ControlName";
			this.ControlName.Frozen = true;
			this.ControlName.HeaderText = "ControlName";
			this.ControlName.Name = "ControlName";
			this.ControlName.Visible = false;
			// 
			// ColumnID
			// 
			this.ColumnID.DataPropertyName = "ColumnID";
			this.ColumnID.Frozen = true;
			this.ColumnID.HeaderText = "ColumnID";
			this.ColumnID.Name = "ColumnID";
			this.ColumnID.Visible = false;
			// 
			// Width
			// 
			this.Width.DataPropertyName = "Width";
			this.Width.Frozen = true;
			this.Width.HeaderText = "Width";
			this.Width.Name = "Width";
			this.Width.Visible = false;
			// 
			// ShowInGrandTotal
			// 
			this.ShowInGrandTotal.DataPropertyName = "ShowInGrandTotal";
			this.ShowInGrandTotal.Frozen = true;
			this.ShowInGrandTotal.HeaderText = "ShowInGrandTotal";
			this.ShowInGrandTotal.Name = "ShowInGrandTotal";
			this.ShowInGrandTotal.Visible = false;
			// 
			// ShowInGroupTotal
			// 
			this.ShowInGroupTotal.DataPropertyName = "ShowInGroupTotal";
			this.ShowInGroupTotal.Frozen = true;
			this.ShowInGroupTotal.HeaderText = "ShowInGroupTotal";
			this.ShowInGroupTotal.Name = "ShowInGroupTotal";
			this.ShowInGroupTotal.Visible = false;
			// 
			// CanGroup
			// 
			this.CanGroup.DataPropertyName = "CanGroup";
			this.CanGroup.HeaderText = "CanGroup";
			this.CanGroup.Name = "CanGroup";
			this.CanGroup.Visible = false;
			// 
			// CanSort
			// 
			this.CanSort.DataPropertyName = "CanSort";
			this.CanSort.HeaderText = "CanSort";
			this.CanSort.Name = "CanSort";
			this.CanSort.Visible = false;
			// 
			// tabHeader
			// 
			this.tabHeader.Controls.Add(this.groupBox1);
			this.tabHeader.Controls.Add(this.groupBox5);
			this.tabHeader.Location = new System.Drawing.Point(4, 22);
			this.tabHeader.Name = "tabHeader";
			this.tabHeader.Padding = new System.Windows.Forms.Padding(3);
			this.tabHeader.Size = new System.Drawing.Size(544, 455);
			this.tabHeader.TabIndex = 0;
			this.tabHeader.Text = "Header & Footer";
			this.tabHeader.UseVisualStyleBackColor = true;
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.cbDate);
			this.groupBox1.Controls.Add(this.cbPages);
			this.groupBox1.Location = new System.Drawing.Point(6, 157);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(530, 77);
			this.groupBox1.TabIndex = 20;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Page footer options";
			// 
			// cbDate
			// 
			this.cbDate.AutoSize = true;
			this.cbDate.Location = new System.Drawing.Point(6, 19);
			this.cbDate.Name = "cbDate";
			this.cbDate.Size = new System.Drawing.Size(137, 17);
			this.cbDate.TabIndex = 18;
			this.cbDate.Text = "Print current Date/Time";
			this.cbDate.UseVisualStyleBackColor = true;
			// 
			// cbPages
			// 
			this.cbPages.AutoSize = true;
			this.cbPages.Location = new System.Drawing.Point(6, 42);
			this.cbPages.Name = "cbPages";
			this.cbPages.Size = new System.Drawing.Size(123, 17);
			this.cbPages.TabIndex = 19;
			this.cbPages.Text = "Print page number(s)";
			this.cbPages.UseVisualStyleBackColor = true;
			// 
			// groupBox5
			// 
			this.groupBox5.Controls.Add(this.cbNothing);
			this.groupBox5.Controls.Add(this.cbBusinessInfo);
			this.groupBox5.Controls.Add(this.label3);
			this.groupBox5.Controls.Add(this.cbBusinessLogo);
			this.groupBox5.Controls.Add(this.tbHeader);
			this.groupBox5.Location = new System.Drawing.Point(6, 6);
			this.groupBox5.Name = "groupBox5";
			this.groupBox5.Size = new System.Drawing.Size(530, 136);
			this.groupBox5.TabIndex = 17;
			this.groupBox5.TabStop = false;
			this.groupBox5.Text = "Page header options";
			// 
			// cbNothing
			// 
			this.cbNothing.AutoSize = true;
			this.cbNothing.Checked = true;
			this.cbNothing.Location = new System.Drawing.Point(6, 106);
			this.cbNothing.Name = "cbNothing";
			this.cbNothing.Size = new System.Drawing.Size(90, 17);
			this.cbNothing.TabIndex = 19;
			this.cbNothing.TabStop = true;
			this.cbNothing.Text = "Show nothing";
			this.cbNothing.UseVisualStyleBackColor = true;
			// 
			// cbBusinessInfo
			// 
			this.cbBusinessInfo.AutoSize = true;
			this.cbBusinessInfo.Location = new System.Drawing.Point(6, 60);
			this.cbBusinessInfo.Name = "cbBusinessInfo";
			this.cbBusinessInfo.Size = new System.Drawing.Size(128, 17);
			this.cbBusinessInfo.TabIndex = 17;
			this.cbBusinessInfo.Text = "Show Business Name";
			this.cbBusinessInfo.UseVisualStyleBackColor = true;
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(3, 22);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(62, 13);
			this.label3.TabIndex = 0;
			this.label3.Text = "Header text";
			// 
			// cbBusinessLogo
			// 
			this.cbBusinessLogo.AutoSize = true;
			this.cbBusinessLogo.Location = new System.Drawing.Point(6, 83);
			this.cbBusinessLogo.Name = "cbBusinessLogo";
			this.cbBusinessLogo.Size = new System.Drawing.Size(79, 17);
			this.cbBusinessLogo.TabIndex = 18;
			this.cbBusinessLogo.Text = "Show Logo";
			this.cbBusinessLogo.UseVisualStyleBackColor = true;
			// 
			// tbHeader
			// 
			this.tbHeader.Location = new System.Drawing.Point(71, 19);
			this.tbHeader.Name = "tbHeader";
			this.tbHeader.Size = new System.Drawing.Size(382, 20);
			this.tbHeader.TabIndex = 2;
			// 
			// tabAppear
			// 
			this.tabAppear.Controls.Add(this.button1);
			this.tabAppear.Controls.Add(this.label1);
			this.tabAppear.Controls.Add(this.cnMaster);
			this.tabAppear.Controls.Add(this.lbFonts);
			this.tabAppear.Location = new System.Drawing.Point(4, 22);
			this.tabAppear.Name = "tabAppear";
			this.tabAppear.Padding = new System.Windows.Forms.Padding(3);
			this.tabAppear.Size = new System.Drawing.Size(544, 455);
			this.tabAppear.TabIndex = 3;
			this.tabAppear.Text = "Appearance";
			this.tabAppear.UseVisualStyleBackColor = true;
			// 
			// button1
			// 
			this.button1.Location = new System.Drawing.Point(149, 33);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(75, 23);
			this.button1.TabIndex = 3;
			this.button1.Text = "Change...";
			this.button1.UseVisualStyleBackColor = true;
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(20, 17);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(83, 13);
			this.label1.TabIndex = 2;
			this.label1.Text = "Change font for:";
			// 
			// cnMaster
			// 
			this.cnMaster.AutoSize = true;
			this.cnMaster.Location = new System.Drawing.Point(23, 134);
			this.cnMaster.Name = "cnMaster";
			this.cnMaster.Size = new System.Drawing.Size(109, 17);
			this.cnMaster.TabIndex = 1;
			this.cnMaster.Text = "Use master report";
			this.cnMaster.UseVisualStyleBackColor = true;
			this.cnMaster.Visible = false;
			// 
			// lbFonts
			// 
			this.lbFonts.FormattingEnabled = true;
			this.lbFonts.Items.AddRange(new object[] {
            "Report Header",
            "Table Header",
            "Table Groups",
            "Table Details ",
            "Table Footer"});
			this.lbFonts.Location = new System.Drawing.Point(23, 33);
			this.lbFonts.Name = "lbFonts";
			this.lbFonts.Size = new System.Drawing.Size(120, 82);
			this.lbFonts.TabIndex = 0;
			this.lbFonts.DoubleClick += new System.EventHandler(this.lbFonts_DoubleClick);
			// 
			// btnOK
			// 
			this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(408, 499);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.TabIndex = 1;
			this.btnOK.Text = "OK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(489, 499);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 2;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// CustomizeForm
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(575, 534);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.tabControl1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.Name = "CustomizeForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Report Customization:";
			this.Load += new System.EventHandler(this.CustomizeForm_Load);
			this.tabControl1.ResumeLayout(false);
			this.tabColumns.ResumeLayout(false);
			this.groupBox3.ResumeLayout(false);
			this.groupBox3.PerformLayout();
			this.groupBox2.ResumeLayout(false);
			this.groupBox2.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.dgvColumns)).EndInit();
			this.tabHeader.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.groupBox5.ResumeLayout(false);
			this.groupBox5.PerformLayout();
			this.tabAppear.ResumeLayout(false);
			this.tabAppear.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion

	}
}
