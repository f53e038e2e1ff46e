/*
 * Runs a five-page wizard that gathers a report definition into one QueryBuilder and then passes
 * it to StimulReport, which is shown in a child window of the main form. The field page builds a
 * check-box tree from the ObjectsTree metadata table. Checking a node opens FormSelectFields and
 * syncs qb's objects, fields and parameters; unchecking removes them. The datasetChanged flag
 * tells tabWiz_Enter to refill the sort, group, parameter and column-order lists from qb.Fields.
 * The totals, parameter and column-order pages edit the same Field and Parameter objects that qb
 * holds, so those edits reach the query directly. Finish on the last page requires a report name
 * and then calls BuildReport.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
namespace Reportus
{
	public class ReportBuilderForm : System.Windows.Forms.Form
	{
            private System.ComponentModel.IContainer components;
            private System.Windows.Forms.Button btnPrev;
            private System.Windows.Forms.Button btnNext;
            private System.Windows.Forms.Button btnCancel;
            private System.Windows.Forms.Label label1; 
            private System.Windows.Forms.TreeView tvObjects;
            private System.Windows.Forms.Label label2;
            private System.Windows.Forms.Label lblFields;
            private System.Windows.Forms.TabControl tabWiz;
            private System.Windows.Forms.TabPage tabFields;
            private System.Windows.Forms.TabPage tabGrouping;
            private System.Windows.Forms.GroupBox groupBox2;
            private System.Windows.Forms.ComboBox cbGroup1;
            private System.Windows.Forms.Label label3;
            private System.Windows.Forms.GroupBox groupBox1;
            private System.Windows.Forms.ComboBox cbSort1;
            private System.Windows.Forms.Label label5;
            private System.Windows.Forms.Label label4;
            private System.Windows.Forms.Label label6;
            private System.Windows.Forms.ComboBox cbSort3;
            private System.Windows.Forms.ComboBox cbSort2;
            private System.Windows.Forms.ComboBox cbOrder1;
            private System.Windows.Forms.ComboBox cbOrder3;
            private System.Windows.Forms.ComboBox cbOrder2;
            private System.Windows.Forms.TabPage tabStyle;
            private System.Windows.Forms.Label label7;
            private System.Windows.Forms.TabPage tabTotals;
            private System.Windows.Forms.Label label8;
            private System.Windows.Forms.DataGridView dgTotals;
            private System.Windows.Forms.Button button1;
            private System.Windows.Forms.Button button2;
            private System.Windows.Forms.TabPage Params;
            private System.Windows.Forms.ListBox lbParams;
            private System.Windows.Forms.GroupBox groupBox3;
            private System.Windows.Forms.ComboBox cbFieldPar;
            private System.Windows.Forms.Button btnAddParam;
            private System.Windows.Forms.ComboBox cbParamOper;
            private System.Windows.Forms.Label label9;
            private System.Windows.Forms.TextBox tbPrompt;
            private System.Windows.Forms.Label label10;
            private System.Windows.Forms.Label label11;
            private System.Windows.Forms.RadioButton radioButton3;
            private System.Windows.Forms.RadioButton rbParamDB;
            private System.Windows.Forms.RadioButton radioButton1;
            private System.Windows.Forms.Label label12;
            private System.Windows.Forms.CheckBox cbBlank;
            private System.Windows.Forms.TextBox tbHeader;
            private System.Windows.Forms.Label label13;
            private System.Windows.Forms.Button button3;
            private System.Windows.Forms.Button button8;
            private System.Windows.Forms.Button button7;
            private System.Windows.Forms.Button button6;
            private System.Windows.Forms.Button button5;
            private System.Windows.Forms.Button button4;
            private System.Windows.Forms.Button button9;
            private System.Windows.Forms.GroupBox groupBox4;
            private System.Windows.Forms.Button btnDown;
            private System.Windows.Forms.Button btnUp;
            private System.Windows.Forms.ListBox lbOrderBox;
            private System.Windows.Forms.TreeView tvCopy;
            private System.Windows.Forms.DataGridViewTextBoxColumn Field;
            private System.Windows.Forms.DataGridViewTextBoxColumn DataField;
            private System.Windows.Forms.DataGridViewCheckBoxColumn AddGroupTotal;
        private System.Windows.Forms.DataGridViewCheckBoxColumn AddGrandTotal;
        private System.Windows.Forms.DataGridViewTextBoxColumn ObjName;
        private System.Windows.Forms.DataGridViewTextBoxColumn Type;
        private System.Windows.Forms.DataGridViewCheckBoxColumn CanGroup;
        private System.Windows.Forms.DataGridViewCheckBoxColumn CanSort;
        private System.Windows.Forms.GroupBox groupBox5;
        private System.Windows.Forms.RadioButton cbNothing;
        private System.Windows.Forms.RadioButton cbBusinessLogo;
        private System.Windows.Forms.RadioButton cbBusinessInfo;
        /// <summary>
        /// Set by the constructor; BuildReport uses it as the MdiParent of the viewer window.
        /// </summary>
        public MainForm mainform;
        private ReportBase.TableStyle style2 = new ReportBase.TableStyle(Color.Gray, Color.LightSalmon, Color.Salmon, Color.Gray, true, true, true, true);
        /// <summary>
        /// style1 is previewed on button1 and used when selStyle is 1; style3 is previewed on
        /// button2 and used for any other selStyle.
        /// </summary>
        private ReportBase.TableStyle style1 = new ReportBase.TableStyle(Color.SkyBlue, Color.White, Color.AliceBlue, Color.White, true, true, false, true);
        private ReportBase.TableStyle style3 = new ReportBase.TableStyle(Color.SkyBlue, Color.White, Color.AliceBlue,Color.Black, false,false,true,true);
        private ReportBase.TableStyle style4 = new ReportBase.TableStyle(Color.SkyBlue, Color.White, Color.AliceBlue, Color.Black, true, true, false, true);
            // Data
        private ArrayList altotals = new ArrayList();
        /// <summary>
        /// The single query model shared by every page: fields, objects, sorts and parameters all
        /// accumulate here until BuildReport reads it.
        /// </summary>
        private QueryBuilder qb = new QueryBuilder();
        /// <summary>
        /// Starts true so that the first entry into the tab control fills the lists; it is set
        /// again whenever SelectFields or UnSelectFields changes qb.
        /// </summary>
        private bool datasetChanged = true;
        /// <summary>
        /// 1 selects style1; button2_Click sets 2, which makes BuildReport use style3.
        /// </summary>
        private int selStyle = 1;

        public ReportBuilderForm(MainForm mainform)
		{
			// Stored before InitializeComponent so it is available to every handler the designer
			// wires up.
			this.mainform=mainform;
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
            using (Bitmap b = new Bitmap(75, 75))
            using (Graphics mg = Graphics.FromImage(b))
            using (Pen p = new Pen(Color.Black))
            {
                mg.FillRectangle(Brushes.White, 0, 0, b.Width, b.Height);
                mg.DrawLine(p, 0, 0, 50, 50);
            }
		}
        
        /// <summary>
		/// Clean up any resources being used.
		/// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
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
            System.Windows.Forms.TreeNode treeNode1 = new System.Windows.Forms.TreeNode("Invoices Details");
            System.Windows.Forms.TreeNode treeNode2 = new System.Windows.Forms.TreeNode("Invoices Summary", new System.Windows.Forms.TreeNode[] {
            treeNode1});
            System.Windows.Forms.TreeNode treeNode3 = new System.Windows.Forms.TreeNode("Treatment Plans");
            System.Windows.Forms.TreeNode treeNode4 = new System.Windows.Forms.TreeNode("Payments Summary");
            System.Windows.Forms.TreeNode treeNode5 = new System.Windows.Forms.TreeNode("Cases Details");
            System.Windows.Forms.TreeNode treeNode6 = new System.Windows.Forms.TreeNode("Cases Summary", new System.Windows.Forms.TreeNode[] {
            treeNode2,
            treeNode3,
            treeNode4,
            treeNode5});
            System.Windows.Forms.TreeNode treeNode7 = new System.Windows.Forms.TreeNode("Partients", new System.Windows.Forms.TreeNode[] {
            treeNode6});
            this.btnPrev = new System.Windows.Forms.Button();
            this.btnNext = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.tvObjects = new System.Windows.Forms.TreeView();
            this.label2 = new System.Windows.Forms.Label();
            this.lblFields = new System.Windows.Forms.Label();
            this.tabWiz = new System.Windows.Forms.TabControl();
            this.tabFields = new System.Windows.Forms.TabPage();
            this.tvCopy = new System.Windows.Forms.TreeView();
            this.tabTotals = new System.Windows.Forms.TabPage();
            this.dgTotals = new System.Windows.Forms.DataGridView();
            this.Field = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DataField = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.AddGroupTotal = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.AddGrandTotal = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.ObjName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Type = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.CanGroup = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.CanSort = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.label8 = new System.Windows.Forms.Label();
            this.tabGrouping = new System.Windows.Forms.TabPage();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.btnDown = new System.Windows.Forms.Button();
            this.btnUp = new System.Windows.Forms.Button();
            this.lbOrderBox = new System.Windows.Forms.ListBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.cbGroup1 = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.cbOrder3 = new System.Windows.Forms.ComboBox();
            this.cbOrder2 = new System.Windows.Forms.ComboBox();
            this.cbOrder1 = new System.Windows.Forms.ComboBox();
            this.label6 = new System.Windows.Forms.Label();
            this.cbSort3 = new System.Windows.Forms.ComboBox();
            this.cbSort2 = new System.Windows.Forms.ComboBox();
            this.label5 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.cbSort1 = new System.Windows.Forms.ComboBox();
            this.Params = new System.Windows.Forms.TabPage();
            this.button9 = new System.Windows.Forms.Button();
            this.label12 = new System.Windows.Forms.Label();
            this.btnAddParam = new System.Windows.Forms.Button();
            this.cbFieldPar = new System.Windows.Forms.ComboBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.cbBlank = new System.Windows.Forms.CheckBox();
            this.radioButton3 = new System.Windows.Forms.RadioButton();
            this.rbParamDB = new System.Windows.Forms.RadioButton();
            this.radioButton1 = new System.Windows.Forms.RadioButton();
            this.label11 = new System.Windows.Forms.Label();
            this.tbPrompt = new System.Windows.Forms.TextBox();
            this.label10 = new System.Windows.Forms.Label();
            this.cbParamOper = new System.Windows.Forms.ComboBox();
            this.label9 = new System.Windows.Forms.Label();
            this.lbParams = new System.Windows.Forms.ListBox();
            this.tabStyle = new System.Windows.Forms.TabPage();
            this.button8 = new System.Windows.Forms.Button();
            this.button7 = new System.Windows.Forms.Button();
            this.button6 = new System.Windows.Forms.Button();
            this.button5 = new System.Windows.Forms.Button();
            this.button4 = new System.Windows.Forms.Button();
            this.button3 = new System.Windows.Forms.Button();
            this.tbHeader = new System.Windows.Forms.TextBox();
            this.label13 = new System.Windows.Forms.Label();
            this.button2 = new System.Windows.Forms.Button();
            this.button1 = new System.Windows.Forms.Button();
            this.label7 = new System.Windows.Forms.Label();
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.cbBusinessInfo = new System.Windows.Forms.RadioButton();
            this.cbBusinessLogo = new System.Windows.Forms.RadioButton();
            this.cbNothing = new System.Windows.Forms.RadioButton();
            this.tabWiz.SuspendLayout();
            this.tabFields.SuspendLayout();
            this.tabTotals.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgTotals)).BeginInit();
            this.tabGrouping.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.Params.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.tabStyle.SuspendLayout();
            this.groupBox5.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnPrev
            // 
            this.btnPrev.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnPrev.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point,
            ((byte)(204)));
            this.btnPrev.Location = new System.Drawing.Point(451, 474);
            this.btnPrev.Name = "btnPrev";
            this.btnPrev.Size = new System.Drawing.Size(75, 23);
            this.btnPrev.TabIndex = 0;
            this.btnPrev.Text = "< Back";
            this.btnPrev.UseVisualStyleBackColor = true;
            this.btnPrev.Visible = false;
            this.btnPrev.Click += new System.EventHandler(this.btnPrev_Click);
            // 
            // btnNext
            // 
            this.btnNext.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnNext.Location = new System.Drawing.Point(526, 474);
            this.btnNext.Name = "btnNext";
            this.btnNext.Size = new System.Drawing.Size(75, 23);
            this.btnNext.TabIndex = 1;
            this.btnNext.Text = "Next >";
            this.btnNext.UseVisualStyleBackColor = true;
            this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(611, 474);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(18, 15);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(94, 13);
            this.label1.TabIndex = 3;
            this.label1.Text = "Select report fields";
            // 
            // tvObjects
            // 
            this.tvObjects.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tvObjects.BackColor = System.Drawing.Color.White;
            this.tvObjects.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tvObjects.CheckBoxes = true;
            this.tvObjects.Location = new System.Drawing.Point(21, 41);
            this.tvObjects.Name = "tvObjects";
            treeNode1.Name = "Node3";
            treeNode1.Text = "Invoices Details";
            treeNode2.Name = "Node1";
            treeNode2.Text = "Invoices Summary";
            treeNode3.Name = "Node4";
            treeNode3.Text = "Treatment Plans";
            treeNode4.Name = "Node2";
            treeNode4.Text = "Payments Summary";
            treeNode5.Name = "Node3";
            treeNode5.Text = "Cases Details";
            treeNode6.Name = "Node2";
            treeNode6.Tag = "Case";
            treeNode6.Text = "Cases Summary";
            treeNode7.Name = "Node0";
            treeNode7.Tag = "Client";
            treeNode7.Text = "Partients";
            this.tvObjects.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
            treeNode7});
            this.tvObjects.ShowNodeToolTips = true;
            this.tvObjects.ShowPlusMinus = false;
            this.tvObjects.Size = new System.Drawing.Size(646, 301);
            this.tvObjects.TabIndex = 4;
            this.tvObjects.NodeMouseDoubleClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.tvObjects_NodeMouseDoubleClick);
            this.tvObjects.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.tvObjects_AfterCheck);
            this.tvObjects.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.tvObjects_BeforeExpand);
            this.tvObjects.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tvObjects_AfterSelect);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point,
            ((byte)(204)));
            this.label2.Location = new System.Drawing.Point(18, 354);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(98, 13);
            this.label2.TabIndex = 5;
            this.label2.Text = "Selected Fields:";
            // 
            // lblFields
            // 
            this.lblFields.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblFields.BackColor = System.Drawing.Color.Transparent;
            this.lblFields.Location = new System.Drawing.Point(122, 354);
            this.lblFields.Name = "lblFields";
            this.lblFields.Size = new System.Drawing.Size(545, 61);
            this.lblFields.TabIndex = 6;
            this.lblFields.Text = "fields";
            // 
            // tabWiz
            // 
            this.tabWiz.Controls.Add(this.tabFields);
            this.tabWiz.Controls.Add(this.tabTotals);
            this.tabWiz.Controls.Add(this.tabGrouping);
            this.tabWiz.Controls.Add(this.Params);
            this.tabWiz.Controls.Add(this.tabStyle);
            this.tabWiz.Dock = System.Windows.Forms.DockStyle.Top;
            this.tabWiz.ItemSize = new System.Drawing.Size(58, 18);
            this.tabWiz.Location = new System.Drawing.Point(0, 0);
            this.tabWiz.Margin = new System.Windows.Forms.Padding(0);
            this.tabWiz.Name = "tabWiz";
            this.tabWiz.SelectedIndex = 0;
            this.tabWiz.Size = new System.Drawing.Size(698, 457);
            this.tabWiz.TabIndex = 7;
            this.tabWiz.Enter += new System.EventHandler(this.tabWiz_Enter);
            // 
            // tabFields
            // 
            this.tabFields.Controls.Add(this.tvCopy);
            this.tabFields.Controls.Add(this.lblFields);
            this.tabFields.Controls.Add(this.label1);
            this.tabFields.Controls.Add(this.tvObjects);
            this.tabFields.Controls.Add(this.label2);
            this.tabFields.Location = new System.Drawing.Point(4, 22);
            this.tabFields.Name = "tabFields";
            this.tabFields.Padding = new System.Windows.Forms.Padding(3);
            this.tabFields.Size = new System.Drawing.Size(690, 431);
            this.tabFields.TabIndex = 0;
            this.tabFields.Text = "Field Selection";
            this.tabFields.UseVisualStyleBackColor = true;
            // 
            // tvCopy
            // 
            this.tvCopy.Location = new System.Drawing.Point(21, 380);
            this.tvCopy.Name = "tvCopy";
            this.tvCopy.Size = new System.Drawing.Size(60, 45);
            this.tvCopy.TabIndex = 7;
            this.tvCopy.Visible = false;
            // 
            // tabTotals
            // 
            this.tabTotals.Controls.Add(this.dgTotals);
            this.tabTotals.Controls.Add(this.label8);
            this.tabTotals.Location = new System.Drawing.Point(4, 22);
            this.tabTotals.Name = "tabTotals";
            this.tabTotals.Padding = new System.Windows.Forms.Padding(3);
            this.tabTotals.Size = new System.Drawing.Size(690, 431);
            this.tabTotals.TabIndex = 3;
            this.tabTotals.Text = "Totals";
            this.tabTotals.UseVisualStyleBackColor = true;
            this.tabTotals.Enter += new System.EventHandler(this.tabTotals_Enter);
            // 
            // dgTotals
            // 
            this.dgTotals.AllowUserToAddRows = false;
            this.dgTotals.AllowUserToDeleteRows = false;
            this.dgTotals.AllowUserToResizeColumns = false;
            this.dgTotals.AllowUserToResizeRows = false;
            this.dgTotals.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dgTotals.BackgroundColor = System.Drawing.Color.White;
            this.dgTotals.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dgTotals.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgTotals.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Field,
            this.DataField,
            this.AddGroupTotal,
            this.AddGrandTotal,
            this.ObjName,
            this.Type,
            this.CanGroup,
            this.CanSort});
            this.dgTotals.Location = new System.Drawing.Point(21, 39);
            this.dgTotals.Name = "dgTotals";
            this.dgTotals.RowHeadersVisible = false;
            this.dgTotals.Size = new System.Drawing.Size(647, 365);
            this.dgTotals.TabIndex = 6;
            this.dgTotals.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgTotals_CellContentClick);
            this.dgTotals.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(this.dgTotals_CellPainting);
            // 
            // Field
            // 
            this.Field.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.Field.DataPropertyName = "Name";
            this.Field.HeaderText = "Field Name";
            this.Field.Name = "Field";
            this.Field.ReadOnly = true;
            // 
            // DataField
            // 
            this.DataField.DataPropertyName = "DataField";
            this.DataField.HeaderText = "DataField";
            this.DataField.Name = "DataField";
            this.DataField.Visible = false;
            // 
            // AddGroupTotal
            // 
            this.AddGroupTotal.DataPropertyName = "AddGroupTotal";
            this.AddGroupTotal.FalseValue = "No";
            this.AddGroupTotal.HeaderText = "Show in Group total";
            this.AddGroupTotal.Name = "AddGroupTotal";
            this.AddGroupTotal.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.AddGroupTotal.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.AddGroupTotal.TrueValue = "Yes";
            this.AddGroupTotal.Width = 150;
            // 
            // AddGrandTotal
            // 
            this.AddGrandTotal.DataPropertyName = "AddGrandTotal";
            this.AddGrandTotal.FalseValue = "No";
            this.AddGrandTotal.HeaderText = "Show in Grand total";
            this.AddGrandTotal.Name = "AddGrandTotal";
            this.AddGrandTotal.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.AddGrandTotal.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.AddGrandTotal.TrueValue = "Yes";
            this.AddGrandTotal.Width = 150;
            // 
            // ObjName
            // 
            this.ObjName.DataPropertyName = "ObjName";
            this.ObjName.HeaderText = "ObjName";
            this.ObjName.Name = "ObjName";
            this.ObjName.Visible = false;
            // 
            // Type
            // 
            this.Type.DataPropertyName = "Type";
            this.Type.HeaderText = "Type";
            this.Type.Name = "Type";
            this.Type.Visible = false;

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
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(18, 15);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(184, 13);
            this.label8.TabIndex = 5;
            this.label8.Text = "Please select all applicable total fields";
            // 
            // tabGrouping
            // 
            this.tabGrouping.Controls.Add(this.groupBox4);
            this.tabGrouping.Controls.Add(this.groupBox2);
            this.tabGrouping.Controls.Add(this.groupBox1);
            this.tabGrouping.Location = new System.Drawing.Point(4, 22);
            this.tabGrouping.Name = "tabGrouping";
            this.tabGrouping.Padding = new System.Windows.Forms.Padding(3);
            this.tabGrouping.Size = new System.Drawing.Size(690, 431);
            this.tabGrouping.TabIndex = 1;
            this.tabGrouping.Text = "Sorting & Grouping";
            this.tabGrouping.UseVisualStyleBackColor = true;
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.btnDown);
            this.groupBox4.Controls.Add(this.btnUp);
            this.groupBox4.Controls.Add(this.lbOrderBox);
            this.groupBox4.Location = new System.Drawing.Point(459, 19);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(222, 396);
            this.groupBox4.TabIndex = 2;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "Columns order";
            // 
            // btnDown
            // 
            this.btnDown.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnDown.Location = new System.Drawing.Point(6, 367);
            this.btnDown.Name = "btnDown";
            this.btnDown.Size = new System.Drawing.Size(210, 23);
            this.btnDown.TabIndex = 2;
            this.btnDown.Text = "Down";
            this.btnDown.UseVisualStyleBackColor = true;
            this.btnDown.Click += new System.EventHandler(this.btnDown_Click);
            // 
            // btnUp
            // 
            this.btnUp.Location = new System.Drawing.Point(6, 17);
            this.btnUp.Name = "btnUp";
            this.btnUp.Size = new System.Drawing.Size(210, 23);
            this.btnUp.TabIndex = 1;
            this.btnUp.Text = "UP";
            this.btnUp.UseVisualStyleBackColor = true;
            this.btnUp.Click += new System.EventHandler(this.btnUp_Click);
            // 
            // lbOrderBox
            // 
            this.lbOrderBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lbOrderBox.BackColor = System.Drawing.Color.White;
            this.lbOrderBox.DisplayMember = "Data Field";
            this.lbOrderBox.FormattingEnabled = true;
            this.lbOrderBox.Location = new System.Drawing.Point(6, 45);
            this.lbOrderBox.Name = "lbOrderBox";
            this.lbOrderBox.Size = new System.Drawing.Size(210, 316);
            this.lbOrderBox.TabIndex = 0;
            this.lbOrderBox.ValueMember = "Name";
            // 
            // groupBox2
            // 
            this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox2.Controls.Add(this.cbGroup1);
            this.groupBox2.Controls.Add(this.label3);
            this.groupBox2.Location = new System.Drawing.Point(17, 221);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(436, 194);
            this.groupBox2.TabIndex = 1;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Grouping";
            // 
            // cbGroup1
            // 
            this.cbGroup1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbGroup1.FormattingEnabled = true;
            this.cbGroup1.Location = new System.Drawing.Point(83, 19);
            this.cbGroup1.Name = "cbGroup1";
            this.cbGroup1.Size = new System.Drawing.Size(301, 21);
            this.cbGroup1.TabIndex = 1;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(6, 22);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(50, 13);
            this.label3.TabIndex = 0;
            this.label3.Text = "Group by";
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.cbOrder3);
            this.groupBox1.Controls.Add(this.cbOrder2);
            this.groupBox1.Controls.Add(this.cbOrder1);
            this.groupBox1.Controls.Add(this.label6);
            this.groupBox1.Controls.Add(this.cbSort3);
            this.groupBox1.Controls.Add(this.cbSort2);
            this.groupBox1.Controls.Add(this.label5);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.cbSort1);
            this.groupBox1.Location = new System.Drawing.Point(17, 19);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(436, 196);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Sorting";
            // 
            // cbOrder3
            // 
            this.cbOrder3.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbOrder3.FormattingEnabled = true;
            this.cbOrder3.Items.AddRange(new object[] {
            "In Ascending order",
            "In Descending order"});
            this.cbOrder3.Location = new System.Drawing.Point(263, 100);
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
            this.cbOrder2.Location = new System.Drawing.Point(263, 59);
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
            this.cbOrder1.Location = new System.Drawing.Point(263, 19);
            this.cbOrder1.Name = "cbOrder1";
            this.cbOrder1.Size = new System.Drawing.Size(121, 21);
            this.cbOrder1.TabIndex = 6;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(6, 103);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(42, 13);
            this.label6.TabIndex = 5;
            this.label6.Text = "then by";
            // 
            // cbSort3
            // 
            this.cbSort3.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbSort3.FormattingEnabled = true;
            this.cbSort3.Location = new System.Drawing.Point(83, 100);
            this.cbSort3.Name = "cbSort3";
            this.cbSort3.Size = new System.Drawing.Size(174, 21);
            this.cbSort3.TabIndex = 4;
            this.cbSort3.SelectedIndexChanged += new System.EventHandler(this.cbSort3_SelectedIndexChanged);
            // 
            // cbSort2
            // 
            this.cbSort2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbSort2.FormattingEnabled = true;
            this.cbSort2.Location = new System.Drawing.Point(83, 59);
            this.cbSort2.Name = "cbSort2";
            this.cbSort2.Size = new System.Drawing.Size(174, 21);
            this.cbSort2.TabIndex = 3;
            this.cbSort2.SelectedIndexChanged += new System.EventHandler(this.cbSort2_SelectedIndexChanged);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(6, 62);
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
            this.cbSort1.Location = new System.Drawing.Point(83, 19);
            this.cbSort1.Name = "cbSort1";
            this.cbSort1.Size = new System.Drawing.Size(174, 21);
            this.cbSort1.TabIndex = 0;
            this.cbSort1.SelectedIndexChanged += new System.EventHandler(this.cbSort1_SelectedIndexChanged);
            // 
            // Params
            // 
            this.Params.Controls.Add(this.button9);
            this.Params.Controls.Add(this.label12);
            this.Params.Controls.Add(this.btnAddParam);
            this.Params.Controls.Add(this.cbFieldPar);
            this.Params.Controls.Add(this.groupBox3);
            this.Params.Controls.Add(this.lbParams);
            this.Params.Location = new System.Drawing.Point(4, 22);
            this.Params.Name = "Params";
            this.Params.Padding = new System.Windows.Forms.Padding(3);
            this.Params.Size = new System.Drawing.Size(690, 431);
            this.Params.TabIndex = 4;
            this.Params.Text = "Parameters";
            this.Params.UseVisualStyleBackColor = true;
            // 
            // button9
            // 
            this.button9.Location = new System.Drawing.Point(18, 391);
            this.button9.Name = "button9";
            this.button9.Size = new System.Drawing.Size(148, 23);
            this.button9.TabIndex = 9;
            this.button9.Text = "Remove";
            this.button9.UseVisualStyleBackColor = true;
            this.button9.Click += new System.EventHandler(this.button9_Click);
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(15, 60);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(63, 13);
            this.label12.TabIndex = 4;
            this.label12.Text = "Parameters:";
            // 
            // btnAddParam
            // 
            this.btnAddParam.Location = new System.Drawing.Point(297, 19);
            this.btnAddParam.Name = "btnAddParam";
            this.btnAddParam.Size = new System.Drawing.Size(110, 23);
            this.btnAddParam.TabIndex = 3;
            this.btnAddParam.Text = "Add to parameters";
            this.btnAddParam.UseVisualStyleBackColor = true;
            this.btnAddParam.Click += new System.EventHandler(this.btnAddParam_Click);
            // 
            // cbFieldPar
            // 
            this.cbFieldPar.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbFieldPar.FormattingEnabled = true;
            this.cbFieldPar.Location = new System.Drawing.Point(18, 20);
            this.cbFieldPar.Name = "cbFieldPar";
            this.cbFieldPar.Size = new System.Drawing.Size(267, 21);
            this.cbFieldPar.TabIndex = 2;
            // 
            // groupBox3
            // 
            this.groupBox3.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox3.Controls.Add(this.cbBlank);
            this.groupBox3.Controls.Add(this.radioButton3);
            this.groupBox3.Controls.Add(this.rbParamDB);
            this.groupBox3.Controls.Add(this.radioButton1);
            this.groupBox3.Controls.Add(this.label11);
            this.groupBox3.Controls.Add(this.tbPrompt);
            this.groupBox3.Controls.Add(this.label10);
            this.groupBox3.Controls.Add(this.cbParamOper);
            this.groupBox3.Controls.Add(this.label9);
            this.groupBox3.Location = new System.Drawing.Point(185, 60);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(496, 354);
            this.groupBox3.TabIndex = 1;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Properties";
            // 
            // cbBlank
            // 
            this.cbBlank.AutoSize = true;
            this.cbBlank.Location = new System.Drawing.Point(19, 91);
            this.cbBlank.Name = "cbBlank";
            this.cbBlank.Size = new System.Drawing.Size(119, 17);
            this.cbBlank.TabIndex = 8;
            this.cbBlank.Text = "Value can be Blank";
            this.cbBlank.UseVisualStyleBackColor = true;
            this.cbBlank.CheckedChanged += new System.EventHandler(this.cbBlank_CheckedChanged);
            // 
            // radioButton3
            // 
            this.radioButton3.AutoSize = true;
            this.radioButton3.Location = new System.Drawing.Point(77, 193);
            this.radioButton3.Name = "radioButton3";
            this.radioButton3.Size = new System.Drawing.Size(88, 17);
            this.radioButton3.TabIndex = 7;
            this.radioButton3.Text = "Take from list";
            this.radioButton3.UseVisualStyleBackColor = true;
            this.radioButton3.Visible = false;
            // 
            // rbParamDB
            // 
            this.rbParamDB.AutoSize = true;
            this.rbParamDB.Enabled = false;
            this.rbParamDB.Location = new System.Drawing.Point(77, 170);
            this.rbParamDB.Name = "rbParamDB";
            this.rbParamDB.Size = new System.Drawing.Size(91, 17);
            this.rbParamDB.TabIndex = 6;
            this.rbParamDB.Text = "Take from DB";
            this.rbParamDB.UseVisualStyleBackColor = true;
            // 
            // radioButton1
            // 
            this.radioButton1.AutoSize = true;
            this.radioButton1.Checked = true;
            this.radioButton1.Enabled = false;
            this.radioButton1.Location = new System.Drawing.Point(78, 147);
            this.radioButton1.Name = "radioButton1";
            this.radioButton1.Size = new System.Drawing.Size(45, 17);
            this.radioButton1.TabIndex = 5;
            this.radioButton1.TabStop = true;
            this.radioButton1.Text = "N/A";
            this.radioButton1.UseVisualStyleBackColor = true;
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(16, 131);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(88, 13);
            this.label11.TabIndex = 4;
            this.label11.Text = "Available Values:";
            // 
            // tbPrompt
            // 
            this.tbPrompt.Location = new System.Drawing.Point(77, 29);
            this.tbPrompt.Name = "tbPrompt";
            this.tbPrompt.Size = new System.Drawing.Size(333, 20);
            this.tbPrompt.TabIndex = 3;
            this.tbPrompt.TextChanged += new System.EventHandler(this.tbPrompt_TextChanged);
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(16, 32);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(43, 13);
            this.label10.TabIndex = 2;
            this.label10.Text = "Prompt:";
            // 
            // cbParamOper
            // 
            this.cbParamOper.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbParamOper.FormattingEnabled = true;
            this.cbParamOper.Items.AddRange(new object[] {
            "=",
            ">=",
            "<=",
            "Between"});
            this.cbParamOper.Location = new System.Drawing.Point(77, 59);
            this.cbParamOper.Name = "cbParamOper";
            this.cbParamOper.Size = new System.Drawing.Size(121, 21);
            this.cbParamOper.TabIndex = 1;
            this.cbParamOper.SelectedIndexChanged += new System.EventHandler(this.cbParamOper_SelectedIndexChanged);
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(16, 62);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(51, 13);
            this.label9.TabIndex = 0;
            this.label9.Text = "Operator:";
            // 
            // lbParams
            // 
            this.lbParams.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.lbParams.BackColor = System.Drawing.Color.White;
            this.lbParams.FormattingEnabled = true;
            this.lbParams.Location = new System.Drawing.Point(18, 76);
            this.lbParams.Name = "lbParams";
            this.lbParams.Size = new System.Drawing.Size(148, 303);
            this.lbParams.TabIndex = 0;
            this.lbParams.SelectedIndexChanged += new System.EventHandler(this.lbParams_SelectedIndexChanged);
            // 
            // tabStyle
            // 
            this.tabStyle.Controls.Add(this.groupBox5);
            this.tabStyle.Controls.Add(this.button8);
            this.tabStyle.Controls.Add(this.button7);
            this.tabStyle.Controls.Add(this.button6);
            this.tabStyle.Controls.Add(this.button5);
            this.tabStyle.Controls.Add(this.button4);
            this.tabStyle.Controls.Add(this.button3);
            this.tabStyle.Controls.Add(this.tbHeader);
            this.tabStyle.Controls.Add(this.label13);
            this.tabStyle.Controls.Add(this.button2);
            this.tabStyle.Controls.Add(this.button1);
            this.tabStyle.Controls.Add(this.label7);
            this.tabStyle.Location = new System.Drawing.Point(4, 22);
            this.tabStyle.Name = "tabStyle";
            this.tabStyle.Padding = new System.Windows.Forms.Padding(3);
            this.tabStyle.Size = new System.Drawing.Size(690, 431);
            this.tabStyle.TabIndex = 2;
            this.tabStyle.Text = "Style";
            this.tabStyle.UseVisualStyleBackColor = true;
            this.tabStyle.Enter += new System.EventHandler(this.tabStyle_Enter);
            // 
            // button8
            // 
            this.button8.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button8.Location = new System.Drawing.Point(489, 313);
            this.button8.Name = "button8";
            this.button8.Size = new System.Drawing.Size(144, 104);
            this.button8.TabIndex = 15;
            this.button8.Text = "STYLE 2";
            this.button8.UseVisualStyleBackColor = true;
            this.button8.Visible = false;
            // 
            // button7
            // 
            this.button7.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button7.Location = new System.Drawing.Point(489, 193);
            this.button7.Name = "button7";
            this.button7.Size = new System.Drawing.Size(144, 104);
            this.button7.TabIndex = 14;
            this.button7.Text = "STYLE 2";
            this.button7.UseVisualStyleBackColor = true;
            this.button7.Visible = false;
            // 
            // button6
            // 
            this.button6.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button6.Location = new System.Drawing.Point(331, 313);
            this.button6.Name = "button6";
            this.button6.Size = new System.Drawing.Size(144, 104);
            this.button6.TabIndex = 13;
            this.button6.Text = "STYLE 2";
            this.button6.UseVisualStyleBackColor = true;
            this.button6.Visible = false;
            // 
            // button5
            // 
            this.button5.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button5.Location = new System.Drawing.Point(173, 313);
            this.button5.Name = "button5";
            this.button5.Size = new System.Drawing.Size(144, 104);
            this.button5.TabIndex = 12;
            this.button5.Text = "STYLE 2";
            this.button5.UseVisualStyleBackColor = true;
            this.button5.Visible = false;
            // 
            // button4
            // 
            this.button4.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button4.Location = new System.Drawing.Point(331, 193);
            this.button4.Name = "button4";
            this.button4.Size = new System.Drawing.Size(144, 104);
            this.button4.TabIndex = 11;
            this.button4.Text = "STYLE 2";
            this.button4.UseVisualStyleBackColor = true;
            this.button4.Visible = false;
            // 
            // button3
            // 
            this.button3.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.button3.FlatAppearance.MouseDownBackColor = System.Drawing.Color.White;
            this.button3.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button3.Location = new System.Drawing.Point(14, 313);
            this.button3.Name = "button3";
            this.button3.Size = new System.Drawing.Size(144, 104);
            this.button3.TabIndex = 10;
            this.button3.Text = "STYLE 1";
            this.button3.UseVisualStyleBackColor = true;
            this.button3.Visible = false;
            // 
            // tbHeader
            // 
            this.tbHeader.Location = new System.Drawing.Point(92, 14);
            this.tbHeader.Name = "tbHeader";
            this.tbHeader.Size = new System.Drawing.Size(520, 20);
            this.tbHeader.TabIndex = 8;
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(15, 17);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(71, 13);
            this.label13.TabIndex = 7;
            this.label13.Text = "Report name:";
            // 
            // button2
            // 
            this.button2.BackColor = System.Drawing.Color.White;
            this.button2.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.button2.FlatAppearance.MouseDownBackColor = System.Drawing.Color.White;
            this.button2.FlatAppearance.MouseOverBackColor = System.Drawing.Color.White;
            this.button2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button2.Location = new System.Drawing.Point(172, 193);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(144, 104);
            this.button2.TabIndex = 6;
            this.button2.UseVisualStyleBackColor = false;
            this.button2.Paint += new System.Windows.Forms.PaintEventHandler(this.button2_Paint);
            this.button2.Click += new System.EventHandler(this.button2_Click);
            this.button2.Leave += new System.EventHandler(this.button2_Leave);
            // 
            // button1
            // 
            this.button1.BackColor = System.Drawing.Color.White;
            this.button1.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.button1.FlatAppearance.MouseDownBackColor = System.Drawing.Color.White;
            this.button1.FlatAppearance.MouseOverBackColor = System.Drawing.Color.White;
            this.button1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button1.Location = new System.Drawing.Point(14, 193);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(144, 104);
            this.button1.TabIndex = 5;
            this.button1.UseVisualStyleBackColor = false;
            this.button1.Paint += new System.Windows.Forms.PaintEventHandler(this.button1_Paint);
            this.button1.Click += new System.EventHandler(this.button1_Click);
            this.button1.Leave += new System.EventHandler(this.button1_Leave);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(15, 164);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(127, 13);
            this.label7.TabIndex = 4;
            this.label7.Text = "Please select report style:";
            // 
            // groupBox5
            // 
            this.groupBox5.Controls.Add(this.cbNothing);
            this.groupBox5.Controls.Add(this.cbBusinessLogo);
            this.groupBox5.Controls.Add(this.cbBusinessInfo);
            this.groupBox5.Location = new System.Drawing.Point(18, 49);
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.Size = new System.Drawing.Size(140, 94);
            this.groupBox5.TabIndex = 16;
            this.groupBox5.TabStop = false;
            this.groupBox5.Text = "Page header";
            // 
            // cbBusinessInfo
            // 
            this.cbBusinessInfo.AutoSize = true;
            this.cbBusinessInfo.Location = new System.Drawing.Point(6, 19);
            this.cbBusinessInfo.Name = "cbBusinessInfo";
            this.cbBusinessInfo.Size = new System.Drawing.Size(128, 17);
            this.cbBusinessInfo.TabIndex = 17;
            this.cbBusinessInfo.Text = "Show Business Name";
            this.cbBusinessInfo.UseVisualStyleBackColor = true;
            // 
            // cbBusinessLogo
            // 
            this.cbBusinessLogo.AutoSize = true;
            this.cbBusinessLogo.Location = new System.Drawing.Point(6, 42);
            this.cbBusinessLogo.Name = "cbBusinessLogo";
            this.cbBusinessLogo.Size = new System.Drawing.Size(79, 17);
            this.cbBusinessLogo.TabIndex = 18;
            this.cbBusinessLogo.Text = "Show Logo";
            this.cbBusinessLogo.UseVisualStyleBackColor = true;
            // 
            // cbNothing
            // 
            this.cbNothing.AutoSize = true;
            this.cbNothing.Checked = true;
            this.cbNothing.Location = new System.Drawing.Point(6, 65);
            this.cbNothing.Name = "cbNothing";
            this.cbNothing.Size = new System.Drawing.Size(90, 17);
            this.cbNothing.TabIndex = 19;
            this.cbNothing.TabStop = true;
            this.cbNothing.Text = "Show nothing";
            this.cbNothing.UseVisualStyleBackColor = true;
            // 
            // ReportBuilderForm
            // 
            this.AcceptButton = this.btnNext;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(698, 509);
            this.Controls.Add(this.tabWiz);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnNext);
            this.Controls.Add(this.btnPrev);
            this.Name = "ReportBuilderForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Report Builder";
            this.Load += new System.EventHandler(this.ReportBuilderForm_Load);
            this.tabWiz.ResumeLayout(false);
            this.tabFields.ResumeLayout(false);
            this.tabFields.PerformLayout();
            this.tabTotals.ResumeLayout(false);
            this.tabTotals.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgTotals)).EndInit();
            this.tabGrouping.ResumeLayout(false);
            this.groupBox4.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.Params.ResumeLayout(false);
            this.Params.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.tabStyle.ResumeLayout(false);
            this.tabStyle.PerformLayout();
            this.groupBox5.ResumeLayout(false);
            this.groupBox5.PerformLayout();
            this.ResumeLayout(false);

        }
		#endregion

		/// <summary>
		/// Steps back one page, never below page 0, and then recomputes both navigation buttons
		/// from the new index. For example, with 5 tabs on index 4, the index becomes 3, Back stays
		/// visible and Next reads "Next" because 5 != 3+1.
		/// </summary>
		private void btnPrev_Click(object sender, System.EventArgs e)
		{
			if (tabWiz.SelectedIndex>0)
			{
				tabWiz.SelectedIndex--;
			}
			btnPrev.Visible = tabWiz.SelectedIndex==0 ? false: true;
			btnNext.Text = tabWiz.TabCount==tabWiz.SelectedIndex+1 ? "Finish" : "Next";
		}

		

        //+++++++++++++++++++++++++++++
        //TreeView event handlers
        //+++++++++++++++++++++++++++++

        // After selection fields from the treeview, we will add all them to fields collection
        private void tvObjects_AfterCheck(object sender, System.Windows.Forms.TreeViewEventArgs e)
        {
            // Also fires when code sets Checked. When SelectFields unchecks a node after a
            // cancelled dialog, this handler runs again and calls UnSelectFields for that node.
            if (e.Node.Checked)
            {
                SelectFields(e.Node);
            }
            else
            {
                UnSelectFields(e.Node);
            }
        }

        private void btnCancel_Click(object sender, System.EventArgs e)
		{
			Close();
		}

        /// <summary>
        /// Undoes SelectFields for one tree node. It removes every qb field belonging to the node's
        /// object, removes parameters on those fields from both lbParams and qb, drops the object
        /// row from qb, and clones back the sibling nodes that SelectFields pruned from the visible
        /// tree, taking them from the hidden tvCopy mirror.
        /// </summary>
        private void UnSelectFields(TreeNode node)
        {
            string id = node.Tag.ToString();
            string objName = "";
            // tvCopy nodes carry the ObjectID as their key, because buildTree adds them with that
            // key and clones them. Find searches all levels, and [0] throws if the mirror has no
            // node for this id.
            TreeNode nodecopy = tvCopy.Nodes.Find(id, true)[0];
            DataRow[] rows = Settings.MetaData.Tables["ObjectsTree"].Select("ObjectID='"+id+"'");
            // If the id does not match exactly one row, objName stays empty and the loop below
            // matches only fields whose ObjName is empty.
            if (rows.Length==1)
            {
                objName = rows[0]["ObjectName"].ToString();
            }

            TreeNodeCollection copynodes;
            // copynodes and objnodes are the sibling collections at this node's level in the
            // mirror and in the visible tree.
            if (nodecopy.Parent == null)
            {
                copynodes = tvCopy.Nodes;
            }
            else
            {
                copynodes = nodecopy.Parent.Nodes;
            }

            TreeNodeCollection objnodes;
            if (node.Parent == null)
            {
                objnodes = tvObjects.Nodes;
            }
            else
            {
                objnodes = node.Parent.Nodes;
            }

            //Remove fields
            int fieldcount = qb.Fields.Count;
            // Walks from the end, so that if RemoveField drops entry i-1 from qb.Fields, the
            // indices still to be visited do not shift.
            for(int i = fieldcount; i>0; i--)
            {
                QueryBuilder.Field field = (QueryBuilder.Field)qb.Fields[i - 1];
                if (field.ObjName == objName)
                {
                    qb.RemoveField(objName,field.Name, field.Type);
                    // Same backward walk over the parameter list. Any parameter built on the
                    // removed field's DataField is taken out of the list box and out of qb.
                    for (int i1 = lbParams.Items.Count; i1 > 0; i1--)
                    {
                        QueryBuilder.Parameter par = (QueryBuilder.Parameter)lbParams.Items[i1 - 1];
                        if (par.DataField == field.DataField)
                        {
                            lbParams.Items.Remove(par);
                        }
                    }
                    qb.RemoveParameter(field.DataField);
                }
            }

            //Remove object from the query builder
            rows = Settings.MetaData.Tables["ObjectsTree"].Select("ObjectID='" + id + "'");
            // The row comes from a fresh Select, and Contains finds it because the table returns
            // the same DataRow instances that AddObject stored.
            if (rows.Length == 1 && qb.Objects.Contains(rows[0]))
            {
                qb.RemoveObject(rows[0]);
                datasetChanged = true;
            }

            // возвращаем разделы
            if (copynodes.Count>objnodes.Count)
            {
                // More nodes in the mirror than at the visible level means SelectFields pruned
                // this level. Each mirror node other than this one is cloned back at its mirror
                // index, which restores the order. For example, mirror [A,B,C] with visible [B]
                // and id B: A is inserted at 0 giving [A,B], B is skipped, and C is inserted at 2
                // giving [A,B,C].
                int count = copynodes.Count;
                for (int i = 0; i < count; i++)
                {
                    
                    if (copynodes[i].Tag.ToString() != id)
                    {
                        objnodes.Insert(i, (TreeNode)copynodes[i].Clone());
                    }
                
                }
            
            }
            
            // Collapsing hides the object's children, and tvObjects_BeforeExpand keeps them hidden
            // while the node is unchecked.
            node.Collapse();
        }

        /// <summary>
        /// Expands the node, opens the field dialog for the node's object and, on OK, makes qb's
        /// fields for that object match the dialog's selection. It then lists the fields in
        /// lblFields and removes every sibling of the node, so that only this branch stays
        /// selectable at its level.
        /// </summary>
        private void SelectFields(TreeNode node)
        {
            string id = node.Tag.ToString();
            string objName = "";
            DataRow[] rows = Settings.MetaData.Tables["ObjectsTree"].Select("ObjectID='"+id+"'");
            if (rows.Length==1)
            {
                objName = rows[0]["ObjectName"].ToString();
            }
            node.Expand();
            // No metadata table for the object means there are no fields to pick. The method
            // returns with the node still checked and expanded, and qb is left untouched.
            if (!Settings.MetaData.Tables.Contains(objName)) return;
                FormSelectFields form = new FormSelectFields(objName, qb, rows[0]["Title"].ToString());
                DialogResult result = form.ShowDialog();
                form.Dispose();
                // Any result other than OK unchecks the node. That raises AfterCheck, which runs
                // UnSelectFields for it.
                if (result != DialogResult.OK)
                {
                    // Снимаем выделение
                    node.Checked = false;
                    return;
                }
                // после выбора полей получим обновленную строку ObjectsTree
                rows = Settings.MetaData.Tables["ObjectsTree"].Select("ObjectID='" + id + "'");
                // добавляем выбранный объект в конструктор запроса, если еще его нет в нем!
                if (rows.Length == 1 && !qb.Objects.Contains(rows[0]))
                {
                    qb.AddObject(rows[0]);
                }

                // удаляем все неиспользуемые поля из конструктора запроса
                int fieldcount = qb.Fields.Count;
                for (int i = fieldcount; i>0; i--)
                {
                    // This backward pass reconciles qb with the dialog for this object only. A
                    // field no longer chosen is removed together with its parameters. A field
                    // still chosen is removed from the dialog's list, so the foreach below adds
                    // only new ones. For example, qb holds X and Y and the dialog returns Y and Z:
                    // X is removed, Y is skipped and Z is added. Contains and Remove rely on Field
                    // equality.
                    QueryBuilder.Field field = (QueryBuilder.Field)qb.Fields[i - 1];
                    // Fields of the other objects are not this dialog's to remove.
                    if (field.ObjName == objName && !((ArrayList)form.SelectedFields[objName]).Contains(field))
                    {
                        qb.RemoveField(objName,field.Name, field.Type);
                        datasetChanged = true;
                        for (int i1 = lbParams.Items.Count; i1 > 0; i1--)
                        {
                            QueryBuilder.Parameter par = (QueryBuilder.Parameter)lbParams.Items[i1 - 1];
                            if (par.DataField == field.DataField)
                            {
                                lbParams.Items.Remove(par);
                            }
                        }
                        qb.RemoveParameter(field.DataField);
                    }
                    else
                    {
                        ((ArrayList)form.SelectedFields[objName]).Remove(field);
                    }
                }

                // добаляем новые поля в конструктор запроса
                foreach (QueryBuilder.Field field in ((ArrayList)form.SelectedFields[objName]))
                {
                    // The field's Type is copied from the metadata row whose Column_name equals
                    // its DataField. A field without exactly one such row is not added to qb.
                    DataRow[] rs = Settings.MetaData.Tables[objName].Select("Column_name='" + field.DataField + "'");
                    if (rs.Length==1)
                    {
                        field.Type = rs[0]["Type"].ToString();
                        qb.AddField(field);
                        datasetChanged = true;
                    }
                }
                
                // output query fields names in a label control
                // вывод на экран выбранных полей в соответствии с запросом
                lblFields.Text = qb.GetFieldList();
                // удаляем все уровни кроме того уровня где выбраны поля
                TreeNodeCollection nodes;
                if (node.Parent == null)
                {
                    nodes = tvObjects.Nodes;
                }
                else
                {
                    nodes = node.Parent.Nodes;
                }
                // Removes every sibling whose Tag differs from id. On a removal the index stays
                // put and the bound shrinks. For example, [A,B,C] with id B: A is removed (count
                // 2), B is kept (j=1), C is removed (count 1), leaving [B].
                int j = 0;
                fieldcount = nodes.Count;
                while ( j < fieldcount)
                {
                    if (nodes[j].Tag.ToString() != id)
                    {
                        nodes[j].Remove();
                        fieldcount--;
                        continue;
                    }
                    j++;
                }
        }

		private void tvObjects_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{

		}

        //+++++++++++++++++++++++++++++++++++++++++++++++
        //Tab Page event handlers
        //+++++++++++++++++++++++++++++++++++++++++++++++
        private void ReportBuilderForm_Load(object sender, System.EventArgs e)
        {
            // Rebuilds both trees from scratch. buildTree is called for every ObjectsTree row and
            // skips IDs already present, so an ancestor reached from several rows is added once.
            lblFields.Text = "";
            tvObjects.Nodes.Clear();
            foreach (DataRow row in Settings.MetaData.Tables["ObjectsTree"].Rows)
            {
                buildTree(Settings.MetaData.Tables["ObjectsTree"], (row["ObjectID"].ToString()),"");
            }
        }

        //This procedure is recursion which find all of objects parents
        private void buildTree(DataTable objtable, string parentname, string childname)
        {
            // parentname is the ID to place now; childname is a pending ID to place after it. When
            // a row's parent is not yet in the tree, the method recurses with (parent, row) so
            // that the parent is placed first and the row second. For example, with root C and S
            // under C, buildTree(S,"") on an empty tree calls buildTree(C,S), which adds C and
            // then calls buildTree("",S), which adds S under C.
            string objname = parentname;
            if (string.IsNullOrEmpty(objname))
            {
                objname = childname;
            }
            if (string.IsNullOrEmpty(objname))
            {
                // Reached only when both names are empty; the first ObjectsTree row is used.
                objname = objtable.Rows[0]["ObjectID"].ToString();
            }
            DataRow[] objs = objtable.Select("ObjectID='"+objname.ToString()+"'");
            if (objs.Length == 1)
            {
                // A row with no ParentID becomes a top-level node. The ObjectID is both the key
                // that Find searches and the Tag that the selection code reads, and a clone goes
                // into tvCopy so that the two trees stay in step.
                if (objs[0]["ParentID"] == DBNull.Value)
                {
                    TreeNode[] nodes = tvObjects.Nodes.Find(objname, true);
                    if (nodes.Length==0)
                    {
                        TreeNode node =
                            tvObjects.Nodes.Add(objname, (objs[0]["Title"].ToString()));
                        node.Tag = objname;
                        tvCopy.Nodes.Add((TreeNode)node.Clone());
                    }
                    // Arrived here while placing a pending child: the child is now placed with
                    // parentname empty.
                    if (childname != "")
                    {
                        buildTree(objtable,"",childname);
                    }
                }
                else
                {
                    // The parent is looked up by key in both trees. The mirror is expected to hold
                    // the same parent whenever the visible tree does.
                    TreeNode[] nodes = tvObjects.Nodes.Find(objs[0]["ParentID"].ToString(), true);
                    TreeNode[] nodescopy = tvCopy.Nodes.Find(objs[0]["ParentID"].ToString(), true);
                    // The parent is present: the row is added under it unless it already exists,
                    // and its clone is added under the mirror parent.
                    if (nodes.Length == 1){
                        if (tvObjects.Nodes.Find(objname, true).Length == 0)
                        {
                            TreeNode node = nodes[0].Nodes.Add(objname, (objs[0]["Title"].ToString()));
                            node.Tag = objname;
                            nodescopy[0].Nodes.Add((TreeNode)node.Clone());
                        }
                        // In this branch childname is the pending descendant, passed as parentname
                        // so that it is placed under the node just added.
                        if (childname != "")
                        {
                            buildTree(objtable,childname,"");
                        }
                    }
                    else
                    {
                        // Parent absent: recurse to place the parent first, carrying this row as
                        // the pending child.
                        buildTree(objtable,objs[0]["ParentID"].ToString(),objname);
                    }
                }
            }
        }

        //+++++++++++++++++++++++++++++++++++++++++++++++
        //Button event handlers
        //+++++++++++++++++++++++++++++++++++++++++++++++
        private void btnNext_Click(object sender, System.EventArgs e)
		{
			// On the last page, Finish requires a report name, builds the report under a wait
			// cursor and closes the wizard. On any other page the index advances when a following
			// page exists, that is when TabCount >= index+2. For example, 5 tabs on index 3 moves
			// to 4, and Next then reads "Finish".
			if (tabWiz.TabCount==tabWiz.SelectedIndex+1)
			{
                if (tbHeader.Text == "")
                {
                    MessageBox.Show("Please enter Report name");
                    return;
                }
                Cursor.Current = Cursors.WaitCursor;
                BuildReport();
                Cursor.Current = Cursors.Default;
                Close();
            }
			if (tabWiz.TabCount>=tabWiz.SelectedIndex+2) 
			{
				tabWiz.SelectedIndex++;
			}
			btnPrev.Visible = tabWiz.SelectedIndex>0 ? true: false;
			btnNext.Text = tabWiz.TabCount==tabWiz.SelectedIndex+1 ? "Finish" : "Next";
		}

        // Fill sorting, grouping, parameter and column order lists with the selected fields
        private void tabWiz_Enter(object sender, System.EventArgs e)
        {
            // Enter fires when focus moves into the tab control. Display and value members are
            // reapplied on every entry, but the lists are rebuilt only when qb's fields have
            // changed.
            cbGroup1.DisplayMember = cbSort1.DisplayMember = cbSort2.DisplayMember = cbSort3.DisplayMember = "Name";
            cbGroup1.ValueMember = cbSort1.ValueMember = cbSort2.ValueMember = cbSort3.ValueMember = "DataField";
            if (datasetChanged)
            {
                cbSort1.Items.Clear();
                cbSort2.Items.Clear();
                cbSort3.Items.Clear();
                cbGroup1.Items.Clear();
                cbFieldPar.Items.Clear();
                lbOrderBox.Items.Clear();
                // Every list receives the same Field instances held in qb.Fields, so a selection
                // in any of them refers to the query's own field objects.
                foreach (QueryBuilder.Field field in qb.Fields)
                {
                    cbSort1.Items.Add(field);
                    cbSort2.Items.Add(field);
                    cbSort3.Items.Add(field);
                    cbGroup1.Items.Add(field);
                    cbFieldPar.Items.Add(field);
                    lbOrderBox.Items.Add(field);
                }
                // Cleared here so that later entries keep the user's choices until the next field
                // change.
                datasetChanged = false;
                cbFieldPar.DisplayMember = "Name";
                lbOrderBox.DisplayMember = "Name";
                cbFieldPar.ValueMember = "DataField";
                lbOrderBox.ValueMember = "DataField";
                // empty item to allow no sorting / grouping
                cbSort1.Items.Insert(0, new QueryBuilder.Field("", "", "varchar"));
                // Each sort and group combo gets a blank Field at index 0, which means "none";
                // BuildReport ignores an empty DataField. lbOrderBox gets no blank, because btnUp
                // and btnDown rely on its indices matching qb.Fields one to one.
                cbSort2.Items.Insert(0, new QueryBuilder.Field("", "", "varchar"));
                cbSort3.Items.Insert(0, new QueryBuilder.Field("", "", "varchar"));
                cbGroup1.Items.Insert(0, new QueryBuilder.Field("", "", "varchar"));
            }
        }

        // this methid build and show report in the MDI form
        private void BuildReport()
        {
            // setup sort field №1
            if (cbSort1.SelectedItem != null && ((QueryBuilder.Field)cbSort1.SelectedItem).DataField != "")
            {
                // Sorts are added in the order 1, 2, 3, which sets their priority. An order index
                // of 0 gives ASC and any other index gives DESC; the cbSort handlers set index 0
                // when a sort field is picked and no order is chosen.
                qb.AddSort(((QueryBuilder.Field)cbSort1.SelectedItem).DataField, cbOrder1.SelectedIndex == 0 ? "ASC" : "DESC");
            }

            // setup sort field №2
            if (cbSort2.SelectedItem != null && ((QueryBuilder.Field)cbSort2.SelectedItem).DataField != "")
            {
                qb.AddSort(((QueryBuilder.Field)cbSort2.SelectedItem).DataField, cbOrder2.SelectedIndex == 0 ? "ASC" : "DESC");
            }

            // setup sort field №3
            if (cbSort3.SelectedItem != null && ((QueryBuilder.Field)cbSort3.SelectedItem).DataField != "")
            {
                qb.AddSort(((QueryBuilder.Field)cbSort3.SelectedItem).DataField, cbOrder3.SelectedIndex == 0 ? "ASC" : "DESC");
            }
            // Setup report style
            ReportBase.TableStyle style = selStyle == 1 ? style1 : style3;

            try
            {
                // The report is assembled in this sequence: header text, body from the metadata,
                // qb, group field and style, then page header and footer. The group argument is
                // "None" when nothing is selected and "" when the blank item is chosen.
                StimulReport rep = new StimulReport();
                rep.ShowBusinessInfo = cbBusinessInfo.Checked;
                rep.ShowBusinessLogo = cbBusinessLogo.Checked;
                rep.CreateHeader(tbHeader.Text);
                rep.CreateBody(Settings.MetaData,
                    qb,
                    cbGroup1.SelectedItem != null ? ((QueryBuilder.Field)cbGroup1.SelectedItem).DataField : "None",
                    style);
                rep.CreatePageHeader();
                rep.CreatePageFooter();
                // The viewer is opened as an MDI child of mainform with the report name as its
                // title.
                FormStimulViewer form = new FormStimulViewer(rep,tbHeader.Text);
                form.MdiParent = mainform;
                form.Show();
                
            }
            catch (Exception ex)
            {

                // Errors from building or showing the report appear in a message box, and
                // btnNext_Click still closes the wizard afterwards.
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        
        
        //++++++++++++++++++++++++++++++++++++++++++
        //DataGridView Total event handlers
        //++++++++++++++++++++++++++++++++++++++++++

        // Fill the TotalGridView with selected fields
        private void tabTotals_Enter(object sender, System.EventArgs e)
		{
			// Rebuilds the totals list from qb.Fields on every entry, keeping only int, float and
			// money fields. Money fields have both total flags set to "Yes" each time the page is
			// entered, so they show ticked again even if they were unticked on an earlier visit.
			altotals.Clear();
            foreach (QueryBuilder.Field field in qb.Fields)
            {
                // Numeric fields are offered for totals; money fields are totalled by default
                if (field.Type == "int" || field.Type == "float" || field.Type == "money")
                {
                    if (field.Type == "money")
                    {
                        field.AddGrandTotal = "Yes";
                        field.AddGroupTotal = "Yes";
                    }
                    // Guards against the same Field instance appearing twice in the grid.
                    if (!altotals.Contains(field))
                    {
                        altotals.Add(field);
                    }
                }
            }
            // The same list again: the grid rebinds only after it is let go.
            dgTotals.DataSource = null;
            dgTotals.DataSource = altotals;
		}

        // A tick is written to the field as the column's TrueValue or FalseValue ("Yes"/"No"):
        // Mono's check box cell would commit a Boolean, which the field's string property refuses.
        private void dgTotals_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // Clicks on header cells (RowIndex -1) and on non-check-box cells are ignored. The new
            // state is the opposite of "equals TrueValue", so "Yes" becomes "No" and any other
            // value, including null, becomes "Yes". CancelEdit drops the grid's own pending edit
            // before the string is written to the bound field.
            DataGridViewCheckBoxCell cell = e.RowIndex < 0 ? null : dgTotals[e.ColumnIndex, e.RowIndex] as DataGridViewCheckBoxCell;
            if (cell != null)
            {
                bool ticked = !Equals(cell.Value, cell.TrueValue);
                dgTotals.CancelEdit();
                cell.Value = ticked ? cell.TrueValue : cell.FalseValue;
            }
        }

        // Mono draws a check box cell ticked only for a Boolean value: the tick is drawn from "Yes" here.
        private void dgTotals_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            // Skips header cells and row-header cells (indices of -1) and the hidden CanGroup and
            // CanSort columns, whose TrueValue is unset. The 13-pixel box is centred with integer
            // division. For example, a cell at (200,40) that is 150 by 22 puts the box at
            // (268,44). Setting Handled stops the default painting.
            DataGridViewCheckBoxColumn column = e.RowIndex < 0 || e.ColumnIndex < 0 ? null : dgTotals.Columns[e.ColumnIndex] as DataGridViewCheckBoxColumn;
            if (column != null && column.TrueValue != null)
            {
                e.PaintBackground(e.ClipBounds, true);
                CheckBoxRenderer.DrawCheckBox(e.Graphics, new Point(e.CellBounds.X + (e.CellBounds.Width - 13) / 2, e.CellBounds.Y + (e.CellBounds.Height - 13) / 2),
                    Equals(e.Value, column.TrueValue) ? System.Windows.Forms.VisualStyles.CheckBoxState.CheckedNormal : System.Windows.Forms.VisualStyles.CheckBoxState.UncheckedNormal);
                e.Handled = true;
            }
        }

        //+++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++
        //Other event handlers
        //+++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++
        private void tvObjects_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            // Double-clicking a checked node reopens the field dialog so that its fields can be
            // changed. An unchecked node is only collapsed.
            if (e.Node.Checked)
            {
                SelectFields(e.Node);
                e.Node.Expand();
            }
            else
            {
                e.Node.Collapse();
            }
        }

        /// <summary>
        /// Marks button1 with an orange border and button2 with a silver one, and records style 1.
        /// tabStyle_Enter calls this to restore the highlight.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            button1.FlatAppearance.BorderColor = Color.Orange;
            button2.FlatAppearance.BorderColor = Color.Silver;
            selStyle = 1;
        }

        private void button1_Paint(object sender, PaintEventArgs e)
        {
            drawStyle(style1, e);
        }
        /// <summary>
        /// Draws a style preview inside a 144 by 104 button: "HEADER" in the style's BackColor,
        /// then a 7 by 7 grid of 15 by 7 cells on a 16 by 8 step starting at (15,28). Even rows use
        /// OddRowColor and odd rows use EvenRowColor. For example, column 2, row 3 lands at X=47,
        /// Y=52 with EvenRowColor, and its dash runs from x 50.75 to 58.25 at y 55.5.
        /// </summary>
        private void drawStyle(ReportBase.TableStyle style, PaintEventArgs e)
        {
            int x = 15;
            int y = 28;

            Graphics g = e.Graphics;

            using (Font font = new Font("Arial", 7, FontStyle.Bold))
            using (SolidBrush brush = new SolidBrush(style.BackColor))
                g.DrawString("HEADER", font,
                        brush,
                        new PointF(50.0F, 10.0F));
            int w = 15;
            int h = 7;
            int hspace = 1;
            int wspace = 1;

            for (int col = 0; col < 7; col++)
            {
                for (int row = 0; row < 7; row++)
                {
                    int X = col * (hspace + w) + x;
                    int Y = row * (wspace + h) + y;
                    int rem;
                    // rem is row mod 2, which alternates the row colours.
                    Math.DivRem(row, 2, out rem);
                    SolidBrush bcolor;
                    if (rem == 0)
                    {
                        bcolor = new SolidBrush(style.OddRowColor);
                    }
                    else
                    {
                        bcolor = new SolidBrush(style.EvenRowColor);
                    }

                    Rectangle r = new Rectangle(X, Y, w, h);
                    g.FillRectangle(bcolor, r);
                    bcolor.Dispose();
                    // The outline is one pixel larger than the fill, so each border reaches across
                    // the one-pixel gap to the next cell.
                    r = new Rectangle(X, Y, w + 1, h + 1);
                    using (Pen pen = new Pen(style.LinesColor))
                        g.DrawRectangle(pen, r);
                    using (Pen pen = new Pen(Brushes.Black))
                        g.DrawLine(pen, X + w * 0.25f, Y + h * 0.5f, X + w * 0.75f, Y + h * 0.5f);
                }

            }

            

        }

        // this method need to choose orderBy ComboBox on the tabGrouping
        // The main idea is that if whomen dont selected appropriate ordering
        // we will change automaticly to Ascending order

        private void cbSort1_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cbOrder1.SelectedItem == null)
            {
                cbOrder1.SelectedIndex = 0;
            }
        }
        private void cbSort2_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cbOrder2.SelectedItem == null)
            {
                cbOrder2.SelectedIndex = 0;
            }
        }
        private void cbSort3_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cbOrder3.SelectedItem == null)
            {
                cbOrder3.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Loads the selected parameter's prompt, operator and blank flag into the editors. Those
        /// assignments raise the editors' change handlers, which write the same values back to the
        /// selected parameter.
        /// </summary>
        private void lbParams_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (lbParams.SelectedItem != null)
            {
                tbPrompt.Text = ((QueryBuilder.Parameter)lbParams.SelectedItem).Prompt;
                cbParamOper.SelectedItem = ((QueryBuilder.Parameter)lbParams.SelectedItem).Operator;
                cbBlank.Checked = ((QueryBuilder.Parameter)lbParams.SelectedItem).AllowNull;
            }
        }

        /// <summary>
        /// Each click creates a new Parameter from the chosen field, even if that field is already
        /// listed, and adds it to qb.Parameters and to lbParams. When the Parameters metadata holds
        /// exactly one row for this field and object, the operator, SQL and prompt come from that
        /// row. Otherwise the operator is "=" and the prompt is the field's display name.
        /// </summary>
        private void btnAddParam_Click(object sender, EventArgs e)
        {
            if (cbFieldPar.SelectedItem != null)
            {
                QueryBuilder.Parameter par = new QueryBuilder.Parameter();
                par.Name = ((QueryBuilder.Field)cbFieldPar.SelectedItem).DataField.ToString();
                par.ObjectName = ((QueryBuilder.Field)cbFieldPar.SelectedItem).ObjName;
                // The match needs both FieldName and ObjectName, because the same column name can
                // belong to several objects.
                DataRow[] rows = Settings.MetaData.Tables["Parameters"].Select("FieldName='" + par.DataField + "' AND ObjectName='"+par.ObjectName+"'");
                if (rows.Length == 1)
                {
                    par.Operator = rows[0]["ParamOperator"].ToString();
                    par.Sql = rows[0]["ParamSQL"].ToString();
                    if (!string.IsNullOrEmpty(par.Sql))
                    {
                        // A non-empty SQL text marks the parameter as taking its values from the
                        // database.
                        rbParamDB.Checked = true;
                    }
                    par.Prompt = rows[0]["ParamPrompt"].ToString();
                    par.Type = ((QueryBuilder.Field)cbFieldPar.SelectedItem).Type;
                    par.AllowNull = cbBlank.Checked;
                    par.ObjectName = ((QueryBuilder.Field)cbFieldPar.SelectedItem).ObjName;
                    qb.Parameters.Add(par);
                }
                else
                {
                    par.Operator = "=";
                    par.Prompt = ((QueryBuilder.Field)cbFieldPar.SelectedItem).Name;
                    par.AllowNull = cbBlank.Checked;
                    par.Type = ((QueryBuilder.Field)cbFieldPar.SelectedItem).Type;
                    par.ObjectName = ((QueryBuilder.Field)cbFieldPar.SelectedItem).ObjName;
                    qb.Parameters.Add(par);
                }
                
                lbParams.Items.Add(par);
                // Name holds the field's DataField, so the list shows column names.
                lbParams.DisplayMember = "Name";
                // Selecting the new item fires lbParams_SelectedIndexChanged, which loads its
                // values into the editors.
                lbParams.SelectedItem = par;
            }
        }

        /// <summary>
        /// Writes to the Parameter object that is also held in qb.Parameters, so the prompt change
        /// reaches the query without any copy step.
        /// </summary>
        private void tbPrompt_TextChanged(object sender, EventArgs e)
        {
            if (lbParams.SelectedItem != null)
            {
                ((QueryBuilder.Parameter)lbParams.SelectedItem).Prompt = tbPrompt.Text;
            }
        }

        /// <summary>
        /// Operator edits apply only while a parameter is selected and an operator is chosen.
        /// </summary>
        private void cbParamOper_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cbParamOper.SelectedItem != null && lbParams.SelectedItem!=null)
            {
                ((QueryBuilder.Parameter)lbParams.SelectedItem).Operator = cbParamOper.SelectedItem.ToString();
            }
        }

        /// <summary>
        /// Removes the parameter from qb and from the list, keeping the two in step.
        /// </summary>
        private void button9_Click(object sender, EventArgs e)
        {
            if (lbParams.SelectedItem != null)
            {
                QueryBuilder.Parameter par = (QueryBuilder.Parameter)lbParams.SelectedItem;
                qb.Parameters.Remove(par);
                lbParams.Items.Remove(lbParams.SelectedItem);
            }
        }

        /// <summary>
        /// Swaps the selected field with the one above it in both qb.Fields and lbOrderBox by
        /// index, so qb's field order becomes the report's column order. For example, with [A,B,C]
        /// and C selected, the lists become [A,C,B] and the selection moves to index 1, staying on
        /// C.
        /// </summary>
        private void btnUp_Click(object sender, EventArgs e)
        {
            if (lbOrderBox.SelectedIndex > 0)
            {
                QueryBuilder.Field tmp = (QueryBuilder.Field)qb.Fields[lbOrderBox.SelectedIndex-1];
                qb.Fields[lbOrderBox.SelectedIndex - 1] = qb.Fields[lbOrderBox.SelectedIndex];
                lbOrderBox.Items[lbOrderBox.SelectedIndex - 1] = lbOrderBox.Items[lbOrderBox.SelectedIndex];
                qb.Fields[lbOrderBox.SelectedIndex] = tmp;
                lbOrderBox.Items[lbOrderBox.SelectedIndex] = tmp;
                lbOrderBox.SelectedIndex--;
            }
        }

        /// <summary>
        /// Mirror of btnUp_Click. It needs a selection that is not on the last row, and it swaps
        /// the selected field with the one below in both lists.
        /// </summary>
        private void btnDown_Click(object sender, EventArgs e)
        {
            if (lbOrderBox.SelectedIndex >= 0 && lbOrderBox.SelectedIndex < lbOrderBox.Items.Count-1)
            {
                QueryBuilder.Field tmp = (QueryBuilder.Field)qb.Fields[lbOrderBox.SelectedIndex + 1];
                qb.Fields[lbOrderBox.SelectedIndex + 1] = qb.Fields[lbOrderBox.SelectedIndex];
                lbOrderBox.Items[lbOrderBox.SelectedIndex+1] = lbOrderBox.Items[lbOrderBox.SelectedIndex];
                qb.Fields[lbOrderBox.SelectedIndex] = tmp;
                lbOrderBox.Items[lbOrderBox.SelectedIndex] = tmp;
                lbOrderBox.SelectedIndex++;
            }
        }

        /// <summary>
        /// The blank flag is written only when an operator is chosen as well as a parameter.
        /// </summary>
        private void cbBlank_CheckedChanged(object sender, EventArgs e)
        {
            if (cbParamOper.SelectedItem != null && lbParams.SelectedItem != null)
            {
                ((QueryBuilder.Parameter)lbParams.SelectedItem).AllowNull = cbBlank.Checked;
            }
        }



        /// <summary>
        /// An unchecked node cannot be expanded, so its child objects stay hidden until its fields
        /// have been selected.
        /// </summary>
        private void tvObjects_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            if (!e.Node.Checked)
                e.Cancel=true;
        }

        private void button2_Paint(object sender, PaintEventArgs e)
        {
            drawStyle(style3, e);
        }

        private void button1_Leave(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Records style 2, which BuildReport maps to style3, and moves the orange highlight to
        /// button2.
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {
            button2.FlatAppearance.BorderColor = Color.Orange;
            button1.FlatAppearance.BorderColor = Color.Silver;
            selStyle = 2;
        }

        private void button2_Leave(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Reapplies the border highlight for the current selStyle each time the Style page is
        /// entered.
        /// </summary>
        private void tabStyle_Enter(object sender, EventArgs e)
        {
            if (selStyle == 1)
            {
                button1_Click(sender,e);
                button1.Focus();
            }
            else
            {
                button2_Click(sender,e);
                button1.Focus();
            }
        }
	}
}
