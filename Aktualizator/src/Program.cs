using System.ServiceProcess;

namespace Aktualizator
{
    public static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [System.STAThread]
        public static void Main()
        {
            // Run blocks until the service stops and works only when the service control manager
            // starts the process.
            ServiceBase.Run(new ServiceBase[] { new Aktualizator() });
        }
    }
}
