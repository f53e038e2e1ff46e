namespace BackupManagerApp
{
	/// <summary>
	/// A step-by-step control of the backup manager: the window's Back and Next move between its
	/// steps, and Finish does its work once the control is ready.
	/// </summary>
	public interface IBackupManagerControl
	{
		void DoWork();
		void NextStep();
		void PrevStep();
	}
}
