/*
 * Runs the wizard window as the main form, with visual styles.
 */
using System;
using System.Windows.Forms;

namespace BackupManagerApp
{
	static class Program
	{
		[STAThread]
		static void Main()
		{
			Application.EnableVisualStyles();
			Application.Run(new WizardForm());
		}
	}
}
