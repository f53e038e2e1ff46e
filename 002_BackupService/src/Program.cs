/*
 * Entry point: registers the backup Windows service with the Service Control Manager, blocking
 * until it stops.
 */
using System.ServiceProcess;
namespace BackupService
{
    static class Program
    {
        static void Main()
        {
                ServiceBase[] ServicesToRun;
                ServicesToRun = new ServiceBase[] { new UniversalOfficeBackupService() };
                ServiceBase.Run(ServicesToRun);
        }
    }
}
