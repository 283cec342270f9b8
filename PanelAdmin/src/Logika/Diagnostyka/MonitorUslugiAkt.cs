/*
 * Watches the Windows service named "Aktualizator" through one shared instance. A background
 * thread polls the service state at a set interval and raises OnUslugaStatusChange only when the
 * state moves between running and stopped, or when reading it fails. Status gives a one-off
 * synchronous reading instead. Callers get the instance from DajMonitorUslugi, start polling with
 * WlaczMonitorUslugi and stop it with WylaczMonitorUslugi, which waits for the loop to signal
 * fWatekKoniec. The event is raised on the polling thread, so handlers that touch the UI must
 * marshal to it themselves.
 */
using System;
using System.ServiceProcess;
using System.Threading;

namespace PanelAdmin.Logika.Diagnostyka
{
    /// <summary>
    //  Klasa MonitorUslugiAkt (staty singleton, observer).
    //  Zadaniem obiektu tej klasy jest monitorować stan usługi Aktualizatora.
    /// </summary>
    public class MonitorUslugiAkt
    {

        /// <summary>
        /// Guards only the lazy creation in DajMonitorUslugi; no other member takes this lock.
        /// </summary>
        private static Object lockObj = new Object();


        /* delegacja zdarzeniowa */
        /// <summary>
        /// Właściwość UslugaAktStatusHandler.
        /// </summary>
        public delegate void UslugaAktStatusHandler(object sender, MonitorUslugaAktArgs args);

        /// <summary>
        /// Zdarzenie informujące o zmianie stanu usługi.
        /// </summary>
        public event UslugaAktStatusHandler OnUslugaStatusChange;

        /* uchwyt do zapamiętanego stanu usługi */
        private ServiceControllerStatus fZapamietanyStatus;


        /* interwał odpytywania - co 1s */
        private int fInterwalOdpytywania = 1000;

        /* status usługi po przejściu do uslugi-zdarzenia */
        private MonitorUslugaAktArgs args;


        /* uchwyt do watku odsłuchu */
        private Thread fWatek;
         

        /* sygnał konczenia wątku */
        private AutoResetEvent fWatekKoniec = new AutoResetEvent(false);

        /* flaga kończąca wątek */
        private bool fUruchom = true;
    
        static MonitorUslugiAkt fInstancja = null;

        /* konstruktor  */
        private MonitorUslugiAkt() { }

        /// <summary>
        /// Właściwość interwału odpytywania.
        /// </summary>
        public int InterwalOdpytywania
        {
            // Milliseconds between polls. Nasluch reads it before each sleep, so a new value takes
            // effect on the next cycle; the default of 1000 gives one reading per second.
            get { return fInterwalOdpytywania; }
            set { fInterwalOdpytywania = value; }
        }

        /// <summary>
        /// Metoda DajMonitorUslugi.
        /// </summary>
        /// <returns>zwraca instancję klasy</returns>
        internal static MonitorUslugiAkt DajMonitorUslugi()
        {
            lock (lockObj)
            {
                // The check runs under the lock so two threads asking at once share one instance;
                // after that every call returns the same object.
                if (fInstancja == null)
                {
                    fInstancja = new MonitorUslugiAkt();
                }
            }

            return fInstancja;
        }

        /// <summary>
        /// Metoda WlaczMonitorUslugi.
        /// </summary>
        public void WlaczMonitorUslugi()
        {
            // Starts a thread only when none is recorded, so repeated calls while polling is
            // already running do nothing.
            if (fWatek == null)
            {
                this.fUruchom = true;
                fWatek = new Thread(Nasluch);
                fWatek.Start();
            }
        }

        /// <summary>
        /// Metoda WylaczMonitorUslugi
        /// </summary>
        public void WylaczMonitorUslugi()
        {
            // The loop notices the cleared flag only after its current sleep and poll, so stopping
            // can take up to one interval.
            this.fUruchom = false;
            WaitHandle[] waitHandles = new WaitHandle[] { fWatekKoniec };
            if (Status != UslugaStatus.NieZainstalowana)
            {
                WaitHandle.WaitAll(waitHandles);
            }

            // Resetting the signal drops any leftover set state, and clearing the thread handle
            // lets a later WlaczMonitorUslugi start a fresh loop.
            fWatekKoniec.Reset();
            fWatek = null;
            
        }

        /* odsłuch wątku */
        private void Nasluch()
        {
            // Starting from Stopped means a service already stopped at start raises no event,
            // while one already running raises Uruchomiona on the first poll.
            fZapamietanyStatus = ServiceControllerStatus.Stopped;

            while (fUruchom)
            {

                /* watek zasypia */
                Thread.Sleep(fInterwalOdpytywania);

                try
                {

                    args = new MonitorUslugaAktArgs();

                    /* referencja */
                    using (ServiceController sc = new ServiceController("Aktualizator"))
                    {
                        // Only Running and Stopped are acted upon. Pending states leave the
                        // remembered status unchanged and raise nothing, so the next settled state
                        // is compared with the last settled one.
                        var status = sc.Status;

                        /* Running - Stopped */
                        if (status.Equals(ServiceControllerStatus.Running) || status.Equals(ServiceControllerStatus.Stopped))
                        {

                            /* zmiana situacji*/
                            if (status != fZapamietanyStatus)
                            {
                                fZapamietanyStatus = status;

                                if (status.Equals(ServiceControllerStatus.Running))
                                {
                                    args.Status = UslugaStatus.Uruchomiona;
                                }
                                else if (status.Equals(ServiceControllerStatus.Stopped))
                                {
                                    args.Status = UslugaStatus.Zatrzymana;
                                }

                                /* wystaw zdarzenie o zmianie statusu */
                                if (OnUslugaStatusChange != null)
                                    OnUslugaStatusChange(this, args);
                            }
                        }
                        
                    }

                }
                catch (Exception)
                {

                    // After a failed reading the remembered status becomes Running, so a later
                    // Stopped reading fires Zatrzymana while a Running reading fires nothing.
                    // Every failing poll raises NieZainstalowana again.
                    fZapamietanyStatus = ServiceControllerStatus.Running;

                    args.Status = UslugaStatus.NieZainstalowana;
                    /* wystaw zdarzenie o zmianie statusu */
                    if (OnUslugaStatusChange != null)
                        OnUslugaStatusChange(this, args);
                }
               
            }

            /* zasygnalizuj zakończenie pętli odpytującej */
            fWatekKoniec.Set();
        }

        /// <summary>
        /// Właściwość statusu.
        /// </summary>
        public UslugaStatus Status
        {
            get
            {
                /* referencja */
                using (ServiceController sc = new ServiceController("Aktualizator"))
                {
                    try
                    {
                        // Any state other than Running, pending ones included, reads as
                        // Zatrzymana; an exception while querying, such as for a service that does
                        // not exist, gives NieZainstalowana.
                        if (sc.Status.Equals(ServiceControllerStatus.Running))
                        {
                            return UslugaStatus.Uruchomiona;
                        }
                        else
                        {
                            return UslugaStatus.Zatrzymana;
                        }
                    }
                    catch (Exception)
                    {
                        return UslugaStatus.NieZainstalowana;
                    }
                }

            }
        }
    }
}
