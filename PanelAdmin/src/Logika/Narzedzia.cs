using System;
using System.Configuration.Install;
using System.IO;

namespace PanelAdmin.Logika
{
    /// <summary>
    /// Installs the client service and its libraries from the panel's folder, where the service's files are.
    /// </summary>
    public class Narzedzia
    {
        private static readonly string fKatalog = AppDomain.CurrentDomain.BaseDirectory;

        /// <summary>
        /// Registers the service's program (ZSDKlient.exe) through its own installer, as InstallUtil does.
        /// </summary>
        public void ZainstalujUsluge()
        {
            ManagedInstallerClass.InstallHelper(new[] { Path.Combine(fKatalog, "ZSDKlient.exe") });
        }

        public void ZainstalujDLL(string aSciezka)
        {
            File.Copy(aSciezka, Path.Combine(fKatalog, Path.GetFileName(aSciezka)), true);
        }
    }
}
