/*
 * Each constructor fills the list through AddObject. AddObject first gives the object an empty
 * list in SelectedFields, then adds one item per metadata column, checked when the query already
 * has that field. OK copies the checked items' fields into their objects' lists, so an object with
 * nothing checked maps to an empty list.
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace Reportus
{
	/// <summary>
	/// Picks the fields of one object (the Report Builder) or of every object of a query
	/// (Customize). The columns come from the object's sp_help metadata; fields the query has
	/// already are checked and handed back as the same QueryBuilder.Field objects.
	/// </summary>
	public class FormSelectFields : Form
	{
		/// <summary>Object name to ArrayList of the chosen QueryBuilder.Field objects.</summary>
		public Hashtable SelectedFields = new Hashtable();

		public CheckedListBox lbFields;
		private Button btnOK, btnCancel;

		/// <summary>
		/// Pairs a list entry with its object and field; ToString gives the text the CheckedListBox
		/// shows.
		/// </summary>
		private class Item
		{
			public string ObjName;
			public QueryBuilder.Field Field;
			public string Text;
			public override string ToString() { return Text; }
		}

		public FormSelectFields(string objName, QueryBuilder qb, string title)
		{
			InitializeComponent();
			Text = "Select report fields: " + title;
			AddObject(objName, qb, false);
		}

		public FormSelectFields(QueryBuilder qb)
		{
			InitializeComponent();
			Text = "Select report fields";
			foreach (DataRow dr in qb.Objects)
				AddObject(dr["ObjectName"].ToString(), qb, true);
		}

		private void AddObject(string objName, QueryBuilder qb, bool prefix)
		{
			// Created before the metadata check, so every object has a list for btnOK_Click's cast
			// even when it has no columns.
			SelectedFields[objName] = new ArrayList();
			DataTable columns = Settings.MetaData.Tables[objName];
			if (columns == null)
				return;
			foreach (DataRow c in columns.Rows)
			{
				string column = c["Column_name"].ToString();
				QueryBuilder.Field field = null;
				// If several query fields match the column, the last one is kept.
				foreach (QueryBuilder.Field f in qb.Fields)
					if (f.ObjName == objName && f.DataField == column)
						field = f;
				// A column not in the query gets a new Field built from the object, column and
				// type, and starts unchecked.
				Item item = new Item { ObjName = objName, Field = field ?? new QueryBuilder.Field(objName, column, c["Type"].ToString()) };
				// With a prefix, column Total of Orders shows as Orders.Total, so fields of
				// different objects can be told apart.
				item.Text = prefix ? objName + "." + column : column;
				lbFields.Items.Add(item, field != null);
			}
		}

		private void InitializeComponent()
		{
			this.lbFields = new CheckedListBox();
			this.btnOK = new Button();
			this.btnCancel = new Button();
			this.SuspendLayout();
			this.lbFields.CheckOnClick = true;
			this.lbFields.Location = new Point(12, 12);
			this.lbFields.Size = new Size(300, 330);
			this.btnOK.Text = "OK";
			this.btnOK.Location = new Point(156, 352);
			this.btnOK.DialogResult = DialogResult.OK;
			this.btnOK.Click += new EventHandler(this.btnOK_Click);
			this.btnCancel.Text = "Cancel";
			this.btnCancel.Location = new Point(237, 352);
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new Size(324, 386);
			this.Controls.AddRange(new Control[] { lbFields, btnOK, btnCancel });
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = this.MinimizeBox = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.ResumeLayout(false);
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			foreach (Item item in lbFields.CheckedItems)
				((ArrayList)SelectedFields[item.ObjName]).Add(item.Field);
		}
	}
}
