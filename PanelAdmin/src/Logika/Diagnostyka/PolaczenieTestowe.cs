/*
 * Runs one connection test as soon as it is built. The constructor assigns a new message ID and a
 * fresh unsignalled ResetEvent, then a worker thread asks the service over the IPC client to check
 * the database with the supplied agent configuration. The test counts as answered when something
 * calls UstawOK within three seconds after the request returns. A service fault, a communication
 * or timeout error, or silence all surface as the Timeout event, and only the fault case carries
 * its detail in Wyjatek.
 */
using System;
using System.ServiceModel;
using System.Threading;
using PanelAdmin.SerwisIPC;
using Wspolny.Logika.Konfiguracja;
using ZSDKlient.Logika.IPC;

namespace PanelAdmin.Logika.Diagnostyka
{
    public class PolaczenieTestowe : AgentKomunikat
    {

        /* konstruktor */
        public PolaczenieTestowe(object aInstanceContextObject, KonfiguracjaAgent aNowaKonfiguracja)
        {

            /* id komunikatu */
            this.IDKomunikatu = Guid.NewGuid();

            /* inicjuj sygnał zakończenia */
            ResetEvent = new ManualResetEvent(false);
            ResetEvent.Reset();

            /* wiersz konfiguracji nowe dane z okienka konfiguracji */
            NowaKonfiguracja = aNowaKonfiguracja;

            /* ping gdy serwis działa */
            Thread t = new Thread(new ThreadStart(() => {
                // When the service is not running, the thread ends at once and produces neither an
                // answer nor a Timeout event.
                if (MonitorUslugi.DajMonitorUslugi().Status.Equals(UslugaStatus.Uruchomiona))
                {
                    try
                    {

                        /* wykonaj test połączenia */
                        using (WCFIPCClient instanceContextObiekt = 
                            new WCFIPCClient(new InstanceContext(aInstanceContextObject)))
                        {
                            instanceContextObiekt.SprawdzTerazBaze(NowaKonfiguracja);
                        }
                    }
                    catch (FaultException<KlientKomunikatException> e)
                    {
                        // This handler must stay ahead of the CommunicationException one, since
                        // FaultException derives from CommunicationException and would otherwise
                        // be caught there without its detail.
                        OnTimeout(new KomunikatArgs() { KomunikatID = IDKomunikatu, Wyjatek = e.Detail });

                        t = null;

                        return;
                    }
                    catch (CommunicationException)
                    {
                        OnTimeout(new KomunikatArgs() { KomunikatID = IDKomunikatu });

                        return;
                    }
                    catch (TimeoutException)
                    {
                        OnTimeout(new KomunikatArgs() { KomunikatID = IDKomunikatu });

                        return;
                    }

                    /* czekaj - resetEvent */
                    if (ResetEvent.WaitOne(3000))
                    {

                        /** nic nie robić, agent zwrócił TestPong */

                    }
                    else
                    {

                        /* wywołaj zdarzenie: klient nie otzymał odpowiedzi serwera */
                        OnTimeout(new KomunikatArgs() { KomunikatID = IDKomunikatu });


                    }
                }
            }));
            t.Start();
        }

        KonfiguracjaAgent NowaKonfiguracja { get; set; }
    }
}
