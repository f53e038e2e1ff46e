/*
 * Shows a copy of a caller's tree of report groups (root nodes) and reports (their child nodes),
 * and writes each rename, new group, delete, move and description change to the RM_Category and
 * RM_Report tables through a DbManager opened on "DbConn". Each node's Tag is a two-string array
 * whose first entry is the database ID, with "0" for a group not stored yet. The ViewMode given to
 * the constructor decides whether the form organizes the tree, saves a new report into a chosen
 * group, or exports a chosen report to a file. btnSave_Click raises cancelClose when the form must
 * stay open, and FormOrganize_FormClosing consumes it on the close that follows.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.IO;

namespace Reportus
{
	public class FormOrganize : Form
	{
		/// <summary>
		/// Picks the layout in the constructor and the Save behaviour: Default organizes the tree,
		/// NewReport and Import insert a report, and Export writes one to disk.
		/// </summary>
		public enum ViewMode
		{
			Default,
			NewReport,
			Import,
			Export,
		}

		private System.ComponentModel.IContainer components;

		private TreeView tvReports;
		private TextBox tbDescr;
		private System.Windows.Forms.Button btnRename;
		private System.Windows.Forms.Button btnNewGrp;
		private System.Windows.Forms.Button btnDelete;
		private System.Windows.Forms.Button btnClose;
		private System.Windows.Forms.Label lblDescr;
		private TextBox tbRepName;
		private System.Windows.Forms.Label lblRep;
		private System.Windows.Forms.Button btnSave;

		private SaveFileDialog saveDlg;

		/// <summary>
		/// Set by a successful non-export Save to a generated name ending in ".mrt", which is
		/// stored in the new report's Filename column.
		/// </summary>
		public string FileName = "";

		/// <summary>
		/// The caller's collection, read only in FormOrganize_Load; the tree shows clones, so
		/// adding or removing nodes here leaves this collection as it was.
		/// </summary>
		public TreeNodeCollection Nodes = null;
		/// <summary>
		/// The report being dragged: set in tvReports_ItemDrag and cleared when DoDragDrop returns
		/// or after a drop.
		/// </summary>
		TreeNode sourceNode = null;
		/// <summary>
		/// Holds the ID from the latest report insert in updateReport, or from the latest report
		/// rename.
		/// </summary>
		public int ReportID = 0;

		ViewMode viewMode;
		/// <summary>
		/// Raised by btnSave_Click when validation, the file dialog or the file write fails, so the
		/// close caused by the button's OK DialogResult is cancelled.
		/// </summary>
		bool cancelClose = false;
		/// <summary>
		/// Written to IsPredefined on every report insert; updates leave that column as it is.
		/// </summary>
		bool isPredefined = true;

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
			this.tvReports = new System.Windows.Forms.TreeView();
			this.tbDescr = new System.Windows.Forms.TextBox();
			this.btnRename = new System.Windows.Forms.Button();
			this.btnNewGrp = new System.Windows.Forms.Button();
			this.btnDelete = new System.Windows.Forms.Button();
			this.btnClose = new System.Windows.Forms.Button();
			this.lblDescr = new System.Windows.Forms.Label();
			this.tbRepName = new System.Windows.Forms.TextBox();
			this.lblRep = new System.Windows.Forms.Label();
			this.btnSave = new System.Windows.Forms.Button();
			this.saveDlg = new System.Windows.Forms.SaveFileDialog();
			this.SuspendLayout();
			// 
			// tvReports
			// 
			this.tvReports.AllowDrop = true;
			this.tvReports.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.tvReports.HideSelection = false;
			this.tvReports.Location = new System.Drawing.Point(12, 12);
			this.tvReports.Name = "tvReports";
			this.tvReports.Size = new System.Drawing.Size(400, 352);
			this.tvReports.TabIndex = 0;
			this.tvReports.AfterLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.tvReports_AfterLabelEdit);
			this.tvReports.DragDrop += new System.Windows.Forms.DragEventHandler(this.tvReports_DragDrop);
			this.tvReports.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tvReports_AfterSelect);
			this.tvReports.DragEnter += new System.Windows.Forms.DragEventHandler(this.tvReports_DragEnter);
			this.tvReports.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.tvReports_ItemDrag);
			// 
			// tbDescr
			// 
			this.tbDescr.AcceptsReturn = true;
			this.tbDescr.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.tbDescr.BackColor = System.Drawing.SystemColors.Info;
			this.tbDescr.Location = new System.Drawing.Point(12, 387);
			this.tbDescr.Multiline = true;
			this.tbDescr.Name = "tbDescr";
			this.tbDescr.Size = new System.Drawing.Size(400, 57);
			this.tbDescr.TabIndex = 1;
			this.tbDescr.TextChanged += new System.EventHandler(this.tbDescr_TextChanged);
			this.tbDescr.Leave += new System.EventHandler(this.tbDescr_Leave);
			// 
			// btnRename
			// 
			this.btnRename.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnRename.Location = new System.Drawing.Point(94, 454);
			this.btnRename.Name = "btnRename";
			this.btnRename.Size = new System.Drawing.Size(75, 23);
			this.btnRename.TabIndex = 2;
			this.btnRename.Text = "&Rename";
			this.btnRename.UseVisualStyleBackColor = true;
			this.btnRename.Click += new System.EventHandler(this.btnRename_Click);
			// 
			// btnNewGrp
			// 
			this.btnNewGrp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnNewGrp.Location = new System.Drawing.Point(13, 454);
			this.btnNewGrp.Name = "btnNewGrp";
			this.btnNewGrp.Size = new System.Drawing.Size(75, 23);
			this.btnNewGrp.TabIndex = 3;
			this.btnNewGrp.Text = "New Group";
			this.btnNewGrp.UseVisualStyleBackColor = true;
			this.btnNewGrp.Click += new System.EventHandler(this.btnNewGrp_Click);
			// 
			// btnDelete
			// 
			this.btnDelete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnDelete.Location = new System.Drawing.Point(175, 454);
			this.btnDelete.Name = "btnDelete";
			this.btnDelete.Size = new System.Drawing.Size(75, 23);
			this.btnDelete.TabIndex = 5;
			this.btnDelete.Text = "Delete";
			this.btnDelete.UseVisualStyleBackColor = true;
			this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
			// 
			// btnClose
			// 
			this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnClose.Location = new System.Drawing.Point(337, 454);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(75, 23);
			this.btnClose.TabIndex = 6;
			this.btnClose.Text = "Close";
			this.btnClose.UseVisualStyleBackColor = true;
			this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
			// 
			// lblDescr
			// 
			this.lblDescr.AutoSize = true;
			this.lblDescr.Location = new System.Drawing.Point(9, 371);
			this.lblDescr.Name = "lblDescr";
			this.lblDescr.Size = new System.Drawing.Size(60, 13);
			this.lblDescr.TabIndex = 7;
			this.lblDescr.Text = "Description";
			// 
			// tbRepName
			// 
			this.tbRepName.Location = new System.Drawing.Point(12, 344);
			this.tbRepName.Name = "tbRepName";
			this.tbRepName.Size = new System.Drawing.Size(400, 20);
			this.tbRepName.TabIndex = 8;
			this.tbRepName.Text = "New Report";
			// 
			// lblRep
			// 
			this.lblRep.AutoSize = true;
			this.lblRep.Location = new System.Drawing.Point(10, 328);
			this.lblRep.Name = "lblRep";
			this.lblRep.Size = new System.Drawing.Size(70, 13);
			this.lblRep.TabIndex = 9;
			this.lblRep.Text = "Report Name";
			// 
			// btnSave
			// 
			this.btnSave.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnSave.Location = new System.Drawing.Point(256, 454);
			this.btnSave.Name = "btnSave";
			this.btnSave.Size = new System.Drawing.Size(75, 23);
			this.btnSave.TabIndex = 10;
			this.btnSave.Text = "Save";
			this.btnSave.UseVisualStyleBackColor = true;
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			// 
			// saveDlg
			// 
			this.saveDlg.DefaultExt = "rex";
			this.saveDlg.Filter = "Report template files (*.rex)|*.rex";
			// 
			// FormOrganize
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnClose;
			this.ClientSize = new System.Drawing.Size(424, 489);
			this.Controls.Add(this.tvReports);
			this.Controls.Add(this.btnSave);
			this.Controls.Add(this.lblRep);
			this.Controls.Add(this.tbRepName);
			this.Controls.Add(this.lblDescr);
			this.Controls.Add(this.btnClose);
			this.Controls.Add(this.btnDelete);
			this.Controls.Add(this.btnNewGrp);
			this.Controls.Add(this.btnRename);
			this.Controls.Add(this.tbDescr);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormOrganize";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Organize Reports";
			this.Load += new System.EventHandler(this.FormOrganize_Load);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormOrganize_FormClosing);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		public FormOrganize(TreeNodeCollection Nodes, ImageList imgs, ViewMode viewMode, string reportTitle, bool isPredefined)
		{
			this.viewMode = viewMode;
			this.isPredefined = isPredefined;

			InitializeComponent();

			this.Nodes = Nodes;
			this.tvReports.ImageList = imgs;

			switch (viewMode)
			{
				case ViewMode.NewReport:
				case ViewMode.Import:
					// The shorter tree uncovers the name label and box (y 328 to 364). In Default
					// the 352 height reaches over them, and since the tree was added to Controls
					// first it lies on top.
					tvReports.Height = 306;
					btnDelete.Visible = btnRename.Visible = false;
					btnClose.Text = "Cancel";
					btnSave.Visible = true;
					lblDescr.Text = "Report Description";
					tbDescr.BackColor = System.Drawing.Color.White;
					tvReports.ShowNodeToolTips = true;
					this.Text = "Save new report";
					tbRepName.Text = reportTitle;
					break;
				case ViewMode.Export:
					tvReports.Height = 306;
					btnDelete.Visible = btnRename.Visible = false;
					btnClose.Text = "Cancel";
					btnSave.Visible = true;
					// Stays disabled until tvReports_AfterSelect sees a report (child node)
					// selected.
					btnSave.Enabled = false;
					btnSave.Text = "Save to disk";
					btnNewGrp.Visible = false;
					tvReports.ShowNodeToolTips = true;
					this.Text = "Export report";
					tbRepName.Text = reportTitle;
					break;
				default:
					btnDelete.Visible = btnRename.Visible = true;
					btnClose.Text = "Close";
					btnSave.Visible = false;
					tvReports.Height = 352;
					lblDescr.Text = "Description";
					tbDescr.BackColor = System.Drawing.Color.Wheat;
					tvReports.ShowNodeToolTips = true;
					this.Text = "Organize reports";
					break;
			}
		}

		/// <summary>
		/// The form closes through the button's Cancel DialogResult and the form's CancelButton,
		/// not through code here.
		/// </summary>
		private void btnClose_Click(object sender, EventArgs e)
		{

		}

		private void FormOrganize_Load(object sender, EventArgs e)
		{
			// Cloning a root node also clones its children, so the whole two-level tree appears.
			foreach (TreeNode node in this.Nodes)
			{
				TreeNode newNode = (TreeNode)node.Clone();
				tvReports.Nodes.Add(newNode);
			}
		}

		private void btnRename_Click(object sender, EventArgs e)
		{
			// Label editing is on only for this edit; tvReports_AfterLabelEdit turns it off again.
			// A node must be selected.
			this.tvReports.LabelEdit = true;
			if (!tvReports.SelectedNode.IsEditing)
				tvReports.SelectedNode.BeginEdit();
		}

		private void tvReports_AfterLabelEdit(object sender, NodeLabelEditEventArgs e)
		{
			// Label is null when the text was left as it was, so the current text is checked and
			// written again.
			String newName = (e.Label != null) ? e.Label : e.Node.Text;
			if (newName != null)
			{
				bool result = validateName(newName);
				if (result)
				{
					e.Node.EndEdit(false);
					String [] inTag = (String [])e.Node.Tag;

					// A root node is a group. With ID 0 updateCategory inserts and returns the new
					// identity, e.g. "0" becomes "7", so the next edit updates that row.
					if (e.Node.Parent == null)
					{
						int catID = updateCategory(Convert.ToInt32(inTag[0]), newName, e.Node.ToolTipText);
						inTag[0] = catID.ToString();
						inTag[1] = newName;
					}
					else
					{
						// The parent group's ID goes in as the category so the report stays in its
						// group; the update SQL does not touch Filename, so the empty name is
						// unused.
						String [] inTag2 = (String [])e.Node.Parent.Tag;
						int repID = updateReport(Convert.ToInt32(inTag[0]), Convert.ToInt32(inTag2[0]),
							newName, e.Node.ToolTipText, "");
						ReportID = repID;
						inTag[0] = repID.ToString();
						inTag[1] = newName;
					}
				}
				else
				{
					// The old label comes back and editing restarts on the same node.
					e.CancelEdit = true;
					e.Node.BeginEdit();
				}
				tvReports.LabelEdit = false;
			}
		}

		private void btnNewGrp_Click(object sender, EventArgs e)
		{
			TreeNode newNode = new TreeNode("New Group");
			String [] inTag = new String[2];
			// "0" marks the group as not stored; its row is inserted only when the label edit ends
			// in tvReports_AfterLabelEdit.
			inTag[0] = "0";
			inTag[1] = "New Report";
			newNode.Tag = inTag;
			tvReports.Nodes.Add(newNode);
			tvReports.SelectedNode = newNode;
			tvReports.LabelEdit = true;
			tbDescr.Text = "";
			if (!tvReports.SelectedNode.IsEditing)
				tvReports.SelectedNode.BeginEdit();
		}

		private void btnDelete_Click(object sender, EventArgs e)
		{
			// Needs a selected node. A group is deleted only when it has no child nodes in this
			// tree.
			if (tvReports.SelectedNode.Parent == null)
			{
				if (tvReports.SelectedNode.Nodes.Count == 0)
				{
					DialogResult dr = MessageBox.Show(
						"Are you sure you want to delete '" + tvReports.SelectedNode.Text + "' group?", 
						"Delete",
						MessageBoxButtons.YesNo, 
						MessageBoxIcon.Question);
					String [] inTag = (String [])tvReports.SelectedNode.Tag;
					if (dr == DialogResult.Yes)
					{
						// The database row is deleted before the node is removed from the tree.
						deleteCategory(Convert.ToInt32(inTag[0]));
						tvReports.SelectedNode.Remove();
					}
				}
				else
				{
					MessageBox.Show("Cannot remove group that contains any reports.\nDelete all reports first.", "Delete");
				}
			}
			else
			{
				DialogResult dr = MessageBox.Show(
					"Are you sure you want to delete '" + tvReports.SelectedNode.Text + "'?",
					"Delete",
					MessageBoxButtons.YesNo,
					MessageBoxIcon.Question);
				String [] inTag = (String [])tvReports.SelectedNode.Tag;
				if (dr == DialogResult.Yes)
				{
					deleteReport(Convert.ToInt32(inTag[0]));
					tvReports.SelectedNode.Remove();
				}

			}
		}

		private void tvReports_ItemDrag(object sender, ItemDragEventArgs e)
		{
			sourceNode = (TreeNode)e.Item;
			// Only reports (child nodes) start a drag. The node itself travels in sourceNode, and
			// the text payload only makes DragEnter accept it. DoDragDrop returns when the drag
			// ends, dropped or cancelled, and the node is let go then.
			if (sourceNode.Parent != null)
				this.DoDragDrop(e.Item.ToString(), DragDropEffects.Move | DragDropEffects.Copy);
			sourceNode = null;
		}

		private void tvReports_DragEnter(object sender, DragEventArgs e)
		{
			// Text dragged from elsewhere, with no report of this tree being dragged, is refused.
			if (sourceNode != null && e.Data.GetDataPresent(DataFormats.Text))
			{
				e.Effect = DragDropEffects.Move;
			}
			else
			{
				e.Effect =	DragDropEffects.None;
			}
		
		}

		private void tvReports_DragDrop(object sender, DragEventArgs e)
		{
			// Drag coordinates are screen points and must be turned into tree client points before
			// hit-testing.
			System.Drawing.Point position = tvReports.PointToClient(new System.Drawing.Point(e.X, e.Y));
			TreeNode targetNode = this.tvReports.GetNodeAt(position);
			if (targetNode != null && sourceNode != null)
			{
                // Drops count only on a group (root node). Drops on a report do nothing. The new
                // node takes the source's Tag and description, so it keeps its report ID and the
                // description that updateReport writes.
                if (targetNode.Parent == null)
                {

                    TreeNode node = new TreeNode(sourceNode.Text, sourceNode.ImageIndex, sourceNode.SelectedImageIndex);
                    node.Tag = sourceNode.Tag;
                    node.ToolTipText = sourceNode.ToolTipText;
                    targetNode.Nodes.Add(node);
                    sourceNode.Remove();
                    targetNode.Expand();
                    String[] inTarTag = (String[])targetNode.Tag;
                    String[] inSrcTag = (String[])node.Tag;
                    // Moves the report to the target group's ID; the name and description are
                    // written back as they were.
                    updateReport(Convert.ToInt32(inSrcTag[0]), Convert.ToInt32(inTarTag[0]),
                        node.Text, node.ToolTipText, "");
                    tvReports.Invalidate();
                    sourceNode = null;
                }
			}
		}

		private void btnSave_Click(object sender, EventArgs e)
		{
			if (viewMode == ViewMode.Export)
			{
				// A "/" in the node text would be read as a path separator in the file name, so it
				// becomes a space.
				saveDlg.FileName = tvReports.SelectedNode.Text.Replace("/", " ");
				if (saveDlg.ShowDialog() == DialogResult.OK)
				{
					String [] inTag = (String [])tvReports.SelectedNode.Tag;
					String reportDef = getReportDefinition(Convert.ToInt32(inTag[0]));
					// An empty definition, from a missing row or a failed query, writes nothing
					// and the form closes.
					if (reportDef != "")
					{
						try
						{
							// The XML is written as UTF-16 text, overwriting any existing file.
							using (StreamWriter w = new StreamWriter(saveDlg.FileName, false, System.Text.Encoding.Unicode))
							{
								w.Write(reportDef);
							}
							MessageBox.Show(
								"Export of report '" + tvReports.SelectedNode.Text + "' completed succesfully.",
								"Report Manager Plus",
								MessageBoxButtons.OK, MessageBoxIcon.Information);
						}
						catch (Exception ex)
						{
							MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
							cancelClose = true;
						}
					}
				}
				else
					cancelClose = true;
			}
			else
			{
				bool result = validateName(tbRepName.Text);
				if (result)
				{
					// 32 hex digits of a new GUID with the dashes dropped, plus ".mrt".
					FileName = System.Guid.NewGuid().ToString().Replace("-", "") + ".mrt";
					// A report node selected stands for its group.
					String [] inTag = (String [])(tvReports.SelectedNode.Parent ?? tvReports.SelectedNode).Tag;
					// Report ID 0 makes updateReport insert a row and set ReportID. A node must be
					// selected.
					updateReport(0, Convert.ToInt32(inTag[0]), tbRepName.Text, tbDescr.Text, FileName);
					cancelClose = false;
					Close();
				}
				else
					cancelClose = true;
			}
		}

		/// <summary>
		/// Shows a warning and returns false for an empty name, for a name that Find matches in
		/// exactly one node anywhere in the tree, or for one holding '@', '.', ',' or '!'.
		/// </summary>
		bool validateName(String name)
		{
			TreeNode[] nodesFind = this.tvReports.Nodes.Find(name, true);
			if (name.Length > 0)
			{
				if (nodesFind.Length == 1)
				{
					MessageBox.Show("Report or group with that name is already exist!.\nPlease choose another name", "Warning");
					return false;
				}
				if (name.IndexOfAny(new char[] {'@', '.', ',', '!'}) != -1)
				{
					MessageBox.Show("Invalid name.\nThe invalid characters are: @ , . , !", "Warning");
					return false;
				}
			}
			else
			{
				MessageBox.Show("Invalid name.\nName cannot be blank", "Warning");
				return false;
			}
			return true;
		}

		int updateCategory(int categoryID, string name, string descr)
		{
			String sql;
			// An insert ends with SELECT @@IDENTITY so ExecuteScalar returns the new ID; an update
			// returns no value and the ID comes back as it was given.
			if (categoryID == 0)
				sql = "INSERT INTO RM_Category(CategoryName, CategoryDescription) VALUES(@name, @descr); SELECT @@IDENTITY";
			else
				sql = "UPDATE RM_Category SET CategoryName=@name, CategoryDescription=@descr WHERE CategoryID=@id";

			using(Rsdn.Framework.Data.DbManager dataBase = new Rsdn.Framework.Data.DbManager("DbConn"))
			{
				try
				{
					Object result = dataBase.SetCommand(System.Data.CommandType.Text,
						sql,
						dataBase.Parameter("@name", name),
						dataBase.Parameter("@descr", descr),
						dataBase.Parameter("@id", categoryID)).ExecuteScalar();

					// On failure the message is shown and the given ID is returned, so a new group
					// keeps 0.
					if (categoryID == 0 && result != null)
						categoryID = Convert.ToInt32(result);
				}
				catch (Exception e)
				{
					MessageBox.Show(e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}

			return categoryID;
		}

		/// <summary>
		/// Returns the report's full row as XML with its schema, or "" unless exactly one row
		/// matches.
		/// </summary>
		string getReportDefinition(int reportID)
		{
			System.Data.DataTable dt = new System.Data.DataTable("ReportDef");
			String ret = "";
			using(Rsdn.Framework.Data.DbManager dataBase = new Rsdn.Framework.Data.DbManager("DbConn"))
			{
				try
				{
					String sql = "SELECT * FROM RM_Report WHERE ReportID=@id";
					dataBase.SetCommand(System.Data.CommandType.Text, sql,
						dataBase.Parameter("@id", reportID)).ExecuteDataTable(dt);
					if (dt.Rows.Count == 1)
					{
						MemoryStream ms = new MemoryStream();
						dt.WriteXml(ms, XmlWriteMode.WriteSchema);
						// WriteXml wrote the stream as UTF-8, so it is decoded as UTF-8 here.
						ret = System.Text.Encoding.UTF8.GetString(ms.ToArray());
					}
				}
				catch (Exception e)
				{
					MessageBox.Show(e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}

			return ret;
		}

		/// <summary>
		/// With ID 0 inserts a row holding the file name and isPredefined and returns its identity,
		/// also stored in ReportID; otherwise updates group, name and description only.
		/// </summary>
		int updateReport(int reportID, int categoryID, string name, string descr, string fileName)
		{
			String sql;
			if (reportID == 0)
				sql = "INSERT INTO RM_Report(CategoryID, ReportName, ReportDescription, " +
					"Filename, IsPredefined) VALUES(@cat, @name, @descr, @file, @predef); SELECT @@IDENTITY";
			else
				sql = "UPDATE RM_Report SET CategoryID=@cat, ReportName=@name, ReportDescription=@descr " + 
					"WHERE ReportID=@id";
			using(Rsdn.Framework.Data.DbManager dataBase = new Rsdn.Framework.Data.DbManager("DbConn"))
			{
				try
				{
					Object result = dataBase.SetCommand(System.Data.CommandType.Text, sql,
						dataBase.Parameter("@name", name),
						dataBase.Parameter("@descr", descr),
						dataBase.Parameter("@cat", categoryID),
						dataBase.Parameter("@file", fileName),
						dataBase.Parameter("@predef", isPredefined),
						dataBase.Parameter("@id", reportID)).ExecuteScalar();

					if (reportID == 0 && result != null)
					{
						reportID = Convert.ToInt32(result);
						ReportID = reportID;
					}
				}
				catch (Exception e)
				{
					MessageBox.Show(e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}

			return reportID;
		}

		void deleteCategory(int categoryID)
		{
			string sql = "DELETE RM_Category WHERE CategoryID=@id";

			using(Rsdn.Framework.Data.DbManager dataBase = new Rsdn.Framework.Data.DbManager("DbConn"))
			{
				try
				{
					// ExecuteScalar only runs the delete; its result is not used.
					Object result = dataBase.SetCommand(System.Data.CommandType.Text, sql,
						dataBase.Parameter("@id", categoryID)).ExecuteScalar();
				}
				catch (Exception e)
				{
					MessageBox.Show(e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
		}

		void deleteReport(int reportID)
		{
			string sql = "DELETE RM_Report WHERE ReportID=@id";

			using(Rsdn.Framework.Data.DbManager dataBase = new Rsdn.Framework.Data.DbManager("DbConn"))
			{
				try
				{
					Object result = dataBase.SetCommand(System.Data.CommandType.Text, sql,
						dataBase.Parameter("@id", reportID)).ExecuteScalar();
				}
				catch (Exception e)
				{
					MessageBox.Show(e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
		}

		private void tvReports_AfterSelect(object sender, TreeViewEventArgs e)
		{
			// In NewReport the description box holds the text typed for the new report, so
			// selecting a group leaves it alone.
			if (viewMode == ViewMode.NewReport)
				return;

			if (viewMode == ViewMode.Export)
				btnSave.Enabled = (tvReports.SelectedNode.Parent != null);
			tbDescr.Text = e.Node.ToolTipText;
		}

		private void tbDescr_TextChanged(object sender, EventArgs e)
		{

		}

		/// <summary>
		/// Writes the description to the database when focus leaves the box, in every mode but
		/// NewReport and Import, where the box holds the description of the report to be saved.
		/// </summary>
		private void tbDescr_Leave(object sender, EventArgs e)
		{
			if (viewMode == ViewMode.NewReport || viewMode == ViewMode.Import)
				return;

			// Needs a selected node. Every leave writes, even when the text was not changed. The
			// tooltip keeps the description that tvReports_AfterSelect shows next time.
			if (tvReports.SelectedNode.Parent == null)
			{
				String [] inTag = (String [])tvReports.SelectedNode.Tag;
				updateCategory(Convert.ToInt32(inTag[0]), tvReports.SelectedNode.Text, tbDescr.Text);
				tvReports.SelectedNode.ToolTipText = tbDescr.Text;
			}
			else
			{
				// The parent's ID is passed so the report stays in its group.
				String [] inTag = (String [])tvReports.SelectedNode.Parent.Tag;
				String [] inTag2 = (String [])tvReports.SelectedNode.Tag;
				updateReport(Convert.ToInt32(inTag2[0]), Convert.ToInt32(inTag[0]),
					tvReports.SelectedNode.Text, tbDescr.Text, "");
				tvReports.SelectedNode.ToolTipText = tbDescr.Text;
			}
		}

		private void FormOrganize_FormClosing(object sender, FormClosingEventArgs e)
		{
			// The flag is reset once used, so the next close attempt goes through unless Save
			// raises it again.
			e.Cancel = cancelClose;
			cancelClose = false;
		}
	}
}
