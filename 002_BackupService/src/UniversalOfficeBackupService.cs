using System.ServiceProcess;
using System.Threading;
using System.ComponentModel;

namespace BackupService
{
    public class UniversalOfficeBackupService : ServiceBase
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            // 
            // UniversalOfficeBackupService
            // 
            this.ServiceName = "Universal Office Backup Service";

        }
        public UniversalOfficeBackupService()
        {
            InitializeComponent();
        }
        protected override void OnStart(string[] args)
        {
            // The work runs on its own thread so OnStart returns at once.
            ThreadStart MainThread = new ThreadStart(BackupAgent.Execute);
            Thread WorkerThread = new Thread(MainThread);
            WorkerThread.Start();
            BackupAgent.WriteEventToWindowsLog("Backup agent started!");
        }

        protected override void OnStop()
        {
            // This only sets the flag. The worker finishes its current pass and sleep before it
            // exits.
            BackupAgent.Stop();
        }
    }
}
