using System;
using System.ServiceModel;
using System.Threading;
using PanelAdmin.SerwisIPC;
using ZSDKlient.Logika.IPC;

namespace PanelAdmin.Logika.Diagnostyka
{
    /// <summary>
    //  Klasa AgentPingReczny.
    //  Obsługuje ręczne odpytywanie agenta.
    /// </summary>
    class AgentPingReczny : AgentKomunikat
    {


        /* uchwyt aktualne instancji WCFIPCCallback */
        private WCFIPCCallback fInstanceContextObiekt;


        /* konstruktor */
        /// <summary>
        /// Konstruktor klasy AgentPingReczny.
        /// </summary>
        /// <param name="aSciezkaKatalWym">ścieżka dla pliku Wym</param>
        public AgentPingReczny(string aSciezkaKatalWym, WCFIPCCallback aInstanceContextObiekt)
        {
            // Each ping wraps this callback object in a new InstanceContext, so the agent's reply
            // is delivered to it.
            fInstanceContextObiekt = aInstanceContextObiekt;
        }

        /// <summary>
        /// Wysyła zapytanie akt. o to czy jest agent.
        /// Jeżeli klient otrzyma odpowiedz to alarm nie zostanie uruchomiony.
        /// Jeżeli klient nie otrzyma odpowiedzi przez określony czas, uruch. timer który informuje użytkownika o prob. z serwerem.
        /// </summary>
        public void WyslijPing()
        {

            /* wygeneruj id komunikatu */
            IDKomunikatu = Guid.NewGuid();

            /* inicjuj sygnał zakończenia */
            ResetEvent = new ManualResetEvent(false);
            // Each call replaces the id and event held in the base class; a thread from an earlier
            // call reads them only when it waits or reports, so it sees the newest ones.
            ResetEvent.Reset();

            /* watek czeka na powrotny PING lub przechodzi do alarmu jeżeli póżno przyszedł */
            Thread t = new Thread(() => {

                /* ustaw datę wysłania */
                DataWyslania = DateTime.Now;

                /* ping gdy serwis aktywny */
                if (MonitorUslugi.DajMonitorUslugi().Status.Equals(UslugaStatus.Uruchomiona))
                {
                    WCFIPCClient instanceContextObiekt = null;

                    try
                    {
                        instanceContextObiekt = new WCFIPCClient(new InstanceContext(this.fInstanceContextObiekt));

                        /* odpytywanie serwera */
                        instanceContextObiekt.AgentPing(IDKomunikatu);
                    }
                    catch (FaultException<KlientKomunikatException> e)
                    {
                        // A fault from the agent is reported through Timeout with its detail, and
                        // the 3 s wait is skipped; finally still closes the client.
                        OnTimeout(new KomunikatArgs() { KomunikatID = IDKomunikatu, Wyjatek = e.Detail });

                        return;
                    }
                    catch (Exception)
                    {
                        /* brak połączenia z agentem - zgłoszony po upływie czasu oczekiwania */
                    }
                    finally
                    {
                        /* zamknij instancję obiektu kontekstu */
                        if (instanceContextObiekt != null)
                        {
                            try
                            {
                                if (instanceContextObiekt.State == CommunicationState.Faulted)
                                    instanceContextObiekt.Abort();
                                else
                                    instanceContextObiekt.Close();
                            }
                            catch (CommunicationException)
                            {
                                instanceContextObiekt.Abort();
                            }
                            catch (TimeoutException)
                            {
                                instanceContextObiekt.Abort();
                            }
                        }
                    }

                }

                /* czekaj - resetEvent */
                if (ResetEvent.WaitOne(3000))
                {

                    /** nic nie robić, agent zwrócił Pong */
                }
                else
                {

                    /* wywołaj zdarzenie: klient nie otzymał odpowiedzi serwera */
                    OnTimeout(new KomunikatArgs() { KomunikatID = IDKomunikatu });

                    t = null;


                }
            });
            // The thread is foreground by default. When the updater service is not running nothing
            // is sent, yet the 3 s wait still raises Timeout unless UstawOK is called.
            t.Start();
        }

    }
}
