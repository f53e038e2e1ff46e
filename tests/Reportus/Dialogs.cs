using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Reportus;
using Tests.StandIns;

namespace Tests.Reportus
{
	/// <summary>A user's answers to Reportus's dialogs, given from another thread while they are open.</summary>
	public static class Dialogs
	{
		/// <summary>Answers the parameter prompt: the client's name, or the box left off.</summary>
		public static Thread Prompt(string name)
		{
			Thread t = new Thread(() =>
			{
				FormParams p = UiThread.WaitFor<FormParams>();
				Thread.Sleep(300);
				UiThread.On(p, () =>
				{
					CheckBox use = p.Controls.OfType<CheckBox>().SingleOrDefault();
					if (use != null && use.Checked != (name != null))
						UiThread.Call(use, "OnClick", EventArgs.Empty);   // the user's click
					ComboBox box = p.Controls.OfType<ComboBox>().Single();
					if (name != null)
						box.SelectedIndex = box.FindStringExact(name);
					UiThread.Call(p, "btnOK_Click", null, EventArgs.Empty);
					p.DialogResult = DialogResult.OK;
				});
				for (int i = 0; i < 20 && p.Visible; i++)
				{
					Thread.Sleep(500);
					if (p.Visible)
						UiThread.On(p, () => p.DialogResult = DialogResult.OK);
				}
			}) { IsBackground = true };
			t.Start();
			return t;
		}

		/// <summary>Answers FormOrganize's New Report or Import: the General group, the name given or the one it offers.</summary>
		public static Thread SaveIntoGeneral(string name)
		{
			Thread t = new Thread(() =>
			{
				FormOrganize f = UiThread.WaitFor<FormOrganize>();
				UiThread.On(f, () =>
				{
					TreeView tv = UiThread.Field<TreeView>(f, "tvReports");
					tv.SelectedNode = tv.Nodes.Find("General", false)[0];
					if (name != null)
						UiThread.Field<TextBox>(f, "tbRepName").Text = name;
					UiThread.Field<Button>(f, "btnSave").PerformClick();
				});
			}) { IsBackground = true };
			t.Start();
			return t;
		}
	}
}
