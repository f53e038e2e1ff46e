/*
 * Builds the window around a RestoreControl, with a bottom bar holding four buttons and a result
 * label. Back, Next and Finish each call the wizard first and then UpdateButtons, so the enabled
 * buttons follow the wizard's StepNumber and IsReady. The wizard's WorkComplete event writes the
 * outcome into the label.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BackupManagerApp
{
	/// <summary>
	/// The backup manager's window: it hosts the restore wizard with Back, Next, Finish and Cancel,
	/// and shows the result of the work.
	/// </summary>
	public class WizardForm : Form
	{
		public readonly RestoreControl Wizard;
		public readonly Button BtnBack, BtnNext, BtnFinish, BtnCancel;
		public readonly Label LblResult;

		public WizardForm()
		{
			Text = "Backup manager";
			ClientSize = new Size(680, 400);
			StartPosition = FormStartPosition.CenterScreen;

			Wizard = new RestoreControl();
			Wizard.Dock = DockStyle.Fill;
			Wizard.WorkComplete += Wizard_WorkComplete;

			Panel buttons = new Panel();
			buttons.Dock = DockStyle.Bottom;
			buttons.Height = 40;
			LblResult = new Label();
			LblResult.Location = new Point(8, 12);
			LblResult.Size = new Size(320, 20);
			BtnBack = AddButton(buttons, "< Back", 340, delegate { Wizard.PrevStep(); UpdateButtons(); });
			BtnNext = AddButton(buttons, "Next >", 425, delegate { Wizard.NextStep(); UpdateButtons(); });
			// IsReady is checked again on click, so DoWork runs only on a ready wizard.
			BtnFinish = AddButton(buttons, "Finish", 510, delegate { if (Wizard.IsReady) Wizard.DoWork(); UpdateButtons(); });
			BtnCancel = AddButton(buttons, "Cancel", 595, delegate { Close(); });
			buttons.Controls.Add(LblResult);

			Controls.Add(Wizard);
			Controls.Add(buttons);
			// Sets the buttons for the wizard's first state before the window is shown.
			UpdateButtons();
		}

		private static Button AddButton(Panel panel, string text, int left, EventHandler click)
		{
			Button b = new Button();
			b.Text = text;
			b.Location = new Point(left, 8);
			b.Size = new Size(78, 25);
			b.Click += click;
			panel.Controls.Add(b);
			return b;
		}

		private void UpdateButtons()
		{
			// Back is enabled only on steps 2 and 3: step 1 has nothing before it, and step 4 or
			// later is not left backwards.
			BtnBack.Enabled = Wizard.StepNumber > 1 && Wizard.StepNumber < 4;
			BtnNext.Enabled = Wizard.StepNumber < 3;
			// Finish needs both step 3 and a ready wizard, which is also the step where Next turns
			// off.
			BtnFinish.Enabled = Wizard.IsReady && Wizard.StepNumber == 3;
		}

		private void Wizard_WorkComplete(object sender, BackupManagerControlBase.StatusEventArgs e)
		{
			LblResult.Text = e.Success ? "Restore completed." : "Restore failed. " + e.MessageText;
		}
	}
}
