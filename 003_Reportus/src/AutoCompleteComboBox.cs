using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Reportus
{
	/// <summary>
	/// A combo box that completes what is typed from its items; with LimitToList, text that
	/// matches no item is not kept when the box is left.
	/// </summary>
	public class AutoCompleteComboBox : ComboBox
	{
		public bool LimitToList { get; set; }

		public AutoCompleteComboBox()
		{
			AutoCompleteMode = AutoCompleteMode.SuggestAppend;
			AutoCompleteSource = AutoCompleteSource.ListItems;
		}

		protected override void OnValidating(CancelEventArgs e)
		{
			if (LimitToList && Text != "")
			{
				int i = FindStringExact(Text);
				if (i < 0)
					i = FindString(Text);
				if (i >= 0)
					SelectedIndex = i;
				else
					Text = "";
			}
			base.OnValidating(e);
		}
	}
}
