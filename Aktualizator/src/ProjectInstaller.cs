/*
 * Registers the updater as a Windows service when installer tooling runs this assembly. The
 * constructor builds one process installer, set to run under the LocalSystem account with no user
 * name or password, and one service installer named Aktualizator, then adds both to Installers.
 * Dispose releases the component container before the base installer's own cleanup.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration.Install;
using System.ServiceProcess;

namespace Aktualizator
{
    /// <summary>
    /// RunInstaller(true) lets installer tools such as InstallUtil find this class and run it.
    /// </summary>
    [RunInstaller(true)]
    public class ProjectInstaller : System.Configuration.Install.Installer
    {
        /// <summary>
        /// Kontener komponentów instalatora.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Instalator procesu usługi.
        /// </summary>
        private ServiceProcessInstaller instalatorProcesu;
        /// <summary>
        /// Instalator usługi.
        /// </summary>
        private ServiceInstaller instalatorUslugi;

        public ProjectInstaller()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Zwalnia zasoby używane przez instalator.
        /// </summary>
        /// <param name="disposing">true, gdy należy zwolnić zasoby zarządzane</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Inicjalizacja komponentów instalatora.
        /// </summary>
        private void InitializeComponent()
        {
            this.instalatorProcesu = new ServiceProcessInstaller();
            this.instalatorUslugi = new ServiceInstaller();
            this.instalatorProcesu.Account = ServiceAccount.LocalSystem;
            this.instalatorProcesu.Password = null;
            this.instalatorProcesu.Username = null;
            this.instalatorUslugi.Description = "Usluga aktualizacji oprogramowania";
            this.instalatorUslugi.DisplayName = "Aktualizator";
            this.instalatorUslugi.ServiceName = "Aktualizator";
            this.Installers.AddRange(new System.Configuration.Install.Installer[] {
                this.instalatorProcesu,
                this.instalatorUslugi});
        }
    }
}
