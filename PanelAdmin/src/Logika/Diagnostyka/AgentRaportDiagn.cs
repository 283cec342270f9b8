using System;
using System.ServiceModel;
using System.Threading;
using PanelAdmin.SerwisIPC;
using ZSDKlient.Logika.IPC;

namespace PanelAdmin.Logika.Diagnostyka
{
    /// <summary>
    //  Klasa AgentRaportDiagn
    /// </summary>
    class AgentRaportDiagn : AgentKomunikat
    {

        /* konstruktor */
        /// <summary>
        /// Konstruktor klasy AgentRaportDiagn.
        /// Obiekt klasy rozpoczyna aktywność jako tworzony.
        /// </summary>
        public AgentRaportDiagn(Object aInstanceContextObiekt)
        {

            /* wygeneruj id komunikatu */
            IDKomunikatu = Guid.NewGuid();

            /* inicjuj sygnał zakończenia */
            ResetEvent = new ManualResetEvent(false);
            // The request starts in the constructor, so Timeout handlers must be attached right
            // after construction to catch a quick fault or the 3 s timeout.
            ResetEvent.Reset();

            /* watek czeka na powrot PONG lub przechodzi do alarmu jeżeli pozno przyszedl */
            Thread t = new Thread(() => {

                /* ustaw datę wysłania */
                DataWyslania = DateTime.Now;

                /* wywołanie zdalne gdy serwis aktywny */
                if (MonitorUslugi.DajMonitorUslugi().Status.Equals(UslugaStatus.Uruchomiona))
                {
                    try
                    {

                        /* prośba o uzyskanie raportu */
                        using (WCFIPCClient wCFIPCClient =
                            new WCFIPCClient(new InstanceContext(aInstanceContextObiekt)))
                        {
                            // Only UstawOK before the 3 s wait ends prevents Timeout; the report
                            // itself is not read here.
                            wCFIPCClient.RaportDiagnostyczny(IDKomunikatu);
                        }
                    }
                    catch (FaultException<KlientKomunikatException> ex)
                    {
                        // A fault raises Timeout carrying its detail and returns without waiting.
                        OnTimeout(new KomunikatArgs() { KomunikatID = IDKomunikatu, Wyjatek = ex.Detail });

                        t = null;

                        return;

                    }
                    catch (Exception)
                    {
                        /* brak połączenia z agentem - Timeout po upływie czasu oczekiwania */
                    }
                }


                /* czekaj - resetEvent */
                if (ResetEvent.WaitOne(3000))
                {
                    /** nic nie robić, agent zwrócił raport diagnostyczny */

                }
                else
                {

                    /* wywołaj zdarzenie: klient nie otzymał odpowiedzi serwera */
                    OnTimeout(new KomunikatArgs() { KomunikatID = IDKomunikatu });


                }
            });
            // If the updater service is not running, nothing is requested but Timeout still fires
            // after 3 s.
            t.Start();

        }
    }
}
