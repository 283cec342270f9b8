using System;
using System.ServiceModel;
using System.Threading;
using PanelAdmin.SerwisIPC;
using Wspolny.Logika.DziennikiZdarzen;
using ZSDKlient.Logika.IPC;

namespace PanelAdmin.Logika.Diagnostyka
{
    /// <summary>
    //  Klasa AgentPingAutomat.
    //  Obsługuje automatyczne odpytywanie agenta.
    /// </summary>
    internal class AgentPingAutomat : AgentKomunikat
    {

        /// <summary>
        /// Set by WylaczPingowanieAutomatyczne; the loop's 6 s WaitOne doubles as the pause between
        /// pings and the stop check.
        /// </summary>
        private AutoResetEvent fAutoResetNastepnyPing = new AutoResetEvent(false);

        /* uchwyt aktualne instancji WCFIPCCallback */
        private WCFIPCCallback fInstanceContextObiektIPC;

        /* konstruktor */
        public AgentPingAutomat(WCFIPCCallback aInstanceContextObiektIPC)
        {

            /* zainicjuj sygnal zakonczenia */
            ResetEvent = new ManualResetEvent(false);
            ResetEvent.Reset();

            /* inicjuj uchwyt obiektu mostkowego */
            fInstanceContextObiektIPC = aInstanceContextObiektIPC;

        }



        /// <summary>
        /// Uruchamia automatyczne odpytywanie agenta.
        /// </summary>
        public void WlaczPingowanieAutomatyczne()
        {

            /* inicjuj sygnal statusu */
            fAutoResetNastepnyPing.Reset();

            /* odpytuj uslugę co 6 sekund */
            Thread t = new Thread(() =>
            {

                // Each pass clears ResetEvent so a late reply to the previous ping cannot count
                // for this one. Pings are 6 s apart plus the reply time: a reply after 1 s gives 7
                // s, no reply gives 9 s.
                do
                {
                    /* wzbrón ustawienia sygnału na obiekcie */
                    ResetEvent.Reset();

                    /* id komunikatu */
                    IDKomunikatu = Guid.NewGuid();

                    /* ping gdy serwis aktywny */
                    if (MonitorUslugi.DajMonitorUslugi().Status.Equals(UslugaStatus.Uruchomiona))
                    {
                        // Any error is logged as critical and the loop goes on; Timeout then still
                        // fires after 3 s.
                        try
                        {
                            /* odpytywanie serwera */
                            using (WCFIPCClient instanceContextObiekt = new WCFIPCClient(new InstanceContext(this.fInstanceContextObiektIPC)))
                            {
                                instanceContextObiekt.AgentPing(IDKomunikatu);
                            }
                        }
                        catch(Exception e)
                        {
                            DziennikZdarzen dziennikZdarzen = (DziennikZdarzen)ManagerDziennikow.DajDziennikKlienta();
                            dziennikZdarzen.Dodaj(TypZdarzeniaLog.BladKrytyczny, 0, e.ToString());
                        }
                 
                    }

                    /* czeaj na odpoweidz agenta 3 sekundy */
                    if (false == ResetEvent.WaitOne(3000))
                    {

                        /* jeżeli przez 3 sekundy nie otzymano odpowiedzi od agenta to uruch zdarzenie */
                        base.OnTimeout(new KomunikatArgs() { KomunikatID = IDKomunikatu });

                    }

                } while (false == fAutoResetNastepnyPing.WaitOne(6000));
            });
            // Each call starts its own loop; the stop event is auto-reset, so one Set ends only
            // one loop, after its current pass.
            t.Start();
        }

        /// <summary>
        /// Wyłącza automatyczne odpytywanie agenta.
        /// </summary>
        public void WylaczPingowanieAutomatyczne()
        {

            /* inicjuj sygnal */
            fAutoResetNastepnyPing.Set();
        }
    }
}
