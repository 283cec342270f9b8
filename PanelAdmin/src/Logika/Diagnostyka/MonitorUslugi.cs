/*
 * Polls the state of the service named by Teksty.NazwaUslugi on a background thread and raises
 * OnUslugaStatusChange from that thread. One shared instance comes from DajMonitorUslugi.
 * WlaczMonitorUslugi starts the thread, and WylaczMonitorUslugi clears the run flag and waits for
 * the loop to signal fWatekKoniec before clearing fWatek, which allows a restart. Status asks the
 * service controller; where that isn't implemented, it checks whether the IPC endpoint from the
 * WCF client configuration accepts a TCP connection.
 */
using System;
using System.Configuration;
using System.Linq;
using System.Net.Sockets;
using System.ServiceModel.Configuration;
using System.ServiceProcess;
using System.Threading;

namespace PanelAdmin.Logika.Diagnostyka
{
    /// <summary>
    /// Singleton monitoring the client service (Teksty.NazwaUslugi); the twin of MonitorUslugiAkt.
    /// </summary>
    public class MonitorUslugi
    {
        private static Object lockObj = new Object();
        static MonitorUslugi fInstancja = null;

        public delegate void UslugaStatusHandler(object sender, MonitorUslugaArgs args);
        public event UslugaStatusHandler OnUslugaStatusChange;

        private Thread fWatek;
        private AutoResetEvent fWatekKoniec = new AutoResetEvent(false);
        private bool fUruchom = true;

        private MonitorUslugi() { }

        public int InterwalOdpytywania { get; set; } = 1000;

        /// <summary>
        /// The lock ensures that concurrent first calls create only one instance.
        /// </summary>
        internal static MonitorUslugi DajMonitorUslugi()
        {
            lock (lockObj)
            {
                if (fInstancja == null)
                {
                    fInstancja = new MonitorUslugi();
                }
            }
            return fInstancja;
        }

        public void WlaczMonitorUslugi()
        {
            // A second call while the thread runs does nothing, because fWatek stays set until
            // WylaczMonitorUslugi.
            if (fWatek == null)
            {
                this.fUruchom = true;
                fWatek = new Thread(Nasluch);
                fWatek.Start();
            }
        }

        public void WylaczMonitorUslugi()
        {
            this.fUruchom = false;
            // When the service reads as running or stopped, the call blocks until the loop ends,
            // which can take one InterwalOdpytywania plus a status read. When Status reports not
            // installed, it returns without waiting.
            if (Status != UslugaStatus.NieZainstalowana)
            {
                fWatekKoniec.WaitOne();
            }
            fWatekKoniec.Reset();
            fWatek = null;
        }

        // Raises an event on each change; a missing service is reported on every poll, as in MonitorUslugiAkt.
        private void Nasluch()
        {
            // Starting from Zatrzymana means a stopped service raises no event on the first poll,
            // while a running one does, because Uruchomiona differs from the remembered value.
            UslugaStatus lZapamietany = UslugaStatus.Zatrzymana;
            while (fUruchom)
            {
                // Sleeping before the first read delays the first event by one interval, 1000 ms
                // by default.
                Thread.Sleep(InterwalOdpytywania);
                UslugaStatus lStatus = Status;
                if (lStatus != lZapamietany || lStatus == UslugaStatus.NieZainstalowana)
                {
                    lZapamietany = lStatus;
                    // Handlers run on this polling thread, not on the thread that started the
                    // monitor.
                    if (OnUslugaStatusChange != null)
                        OnUslugaStatusChange(this, new MonitorUslugaArgs { Status = lStatus });
                }
            }
            // Wakes WylaczMonitorUslugi, which waits on this signal.
            fWatekKoniec.Set();
        }

        public UslugaStatus Status
        {
            get
            {
                using (ServiceController sc = new ServiceController(Teksty.NazwaUslugi))
                {
                    try
                    {
                        // Any state other than Running, such as StartPending or Paused, counts as
                        // stopped.
                        return sc.Status.Equals(ServiceControllerStatus.Running) ? UslugaStatus.Uruchomiona : UslugaStatus.Zatrzymana;
                    }
                    catch (NotImplementedException)
                    {
                        // No service manager (Mono): the service counts as running while its IPC endpoint accepts connections.
                        return CzyIPCOdpowiada() ? UslugaStatus.Uruchomiona : UslugaStatus.NieZainstalowana;
                    }
                    catch (Exception)
                    {
                        // Other failures, such as a service name the controller doesn't know,
                        // report not installed.
                        return UslugaStatus.NieZainstalowana;
                    }
                }
            }
        }

        private static bool CzyIPCOdpowiada()
        {
            // Uses the first client endpoint of system.serviceModel/client, the same one
            // WCFIPCClient connects to.
            Uri lAdres = ((ClientSection)ConfigurationManager.GetSection("system.serviceModel/client")).Endpoints.Cast<ChannelEndpointElement>().First().Address;
            try
            {
                using (var lTcp = new TcpClient())
                {
                    // A refused or unreachable connection throws SocketException and counts as not
                    // answering; a successful one is closed at once by the using block.
                    lTcp.Connect(lAdres.Host, lAdres.Port);
                    return true;
                }
            }
            catch (SocketException)
            {
                return false;
            }
        }
    }
}
