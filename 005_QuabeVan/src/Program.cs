/*
 * Entry point: hands one UOService instance to ServiceBase.Run, which blocks while the service
 * host runs it.
 */
using System.ServiceProcess;
using System.Net.Sockets;

namespace QuabeVan
{
    static class Program
    {
        private static void Main()
        {
            ServiceBase[] ServicesToRun;
            ServicesToRun = new ServiceBase[] { new UOService() };
            ServiceBase.Run(ServicesToRun);
        }
    }
}
