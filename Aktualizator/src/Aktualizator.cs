using AktualizatorWspolne.Dziennik;
using System;
using System.Linq;
using System.ServiceProcess;

namespace Aktualizator
{
    using System.Net;

    using AktualizatorWspolne.Konfiguracja;

    /// <summary>
    /// Klasa implementuje usługę aktualizatora.
    /// </summary>
    public class Aktualizator : ServiceBase
    {
        /// <summary>
        /// Konfiguracja programu.
        /// </summary>
        private Konfiguracja fKonfiguracja;
        /// <summary>
        ///  Dziennik zdarzeń aktualizatora.
        /// </summary>
        private DziennikZdarzenAktualizatora fDziennik;
        /// <summary>
        /// Proces aktualizatora.
        /// </summary>
        private ProcesAktualizatora fProces;
        /// <summary>
        /// Wątek procesu.
        /// </summary>
        private System.Threading.Thread fWatekProcesu;
        /// <summary>
        /// Obiekt jądra synchronizacji wątku procesu aktualizatora.
        /// </summary>
        private System.Threading.AutoResetEvent fAutoResetEventProces;
        /// <summary>
        /// Ustawienie na true powoduje zakończenie pętli w metodzie SprawdzAktualizacje.
        /// </summary>
        private Boolean fZatrzymajWatek;

        /// <summary>
        /// Data ostatniej aktualizacji.
        /// </summary>
        private DateTime fDataOstatniejAktualizacji;

        /// <summary>
        /// Interwał oczekiwania w milisekundach.
        /// </summary>
        private Int32 fInterwalOczekiwania;

        /// <summary>
        /// Kontener komponentów usługi.
        /// </summary>
        private System.ComponentModel.IContainer components;

        public Aktualizator()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Zmiana adresu serwera aktualizacji z http na https.
        /// </summary>
        private void PoprawStaryAdresSerwera()
        {
            // Runs only when the main server equals the old HTTP address, ignoring case. The
            // additional servers are rewritten only in that case, so an old address listed only
            // among them stays as it is.
            if (fKonfiguracja.KontekstAktualizatora.GlownySerwer.Equals("http://serwer-aktualizacji.example/Aktualizacje/SerwerAktualizacji.svc", StringComparison.OrdinalIgnoreCase))
            {
                try
                {
                    fDziennik.Dodaj(ETypZdarzenia.Ostrzezenie, 1, "Stary adres serwera aktualizacji - wymagana zmiana", "");
                    fKonfiguracja.KontekstAktualizatora.GlownySerwer = "https://serwer-aktualizacji.example/Aktualizacje/SerwerAktualizacji.svc";
                    for (int i = 0; i < fKonfiguracja.KontekstAktualizatora.SerweryDodatkowe.Count; i++)
                    {
                        if (fKonfiguracja.KontekstAktualizatora.SerweryDodatkowe[i].Equals("http://serwer-aktualizacji.example/Aktualizacje/SerwerAktualizacji.svc", StringComparison.OrdinalIgnoreCase))
                        {
                            fKonfiguracja.KontekstAktualizatora.SerweryDodatkowe[i] = "https://serwer-aktualizacji.example/Aktualizacje/SerwerAktualizacji.svc";
                        }
                    }
                    // Saving makes the change persist, so later starts no longer meet the
                    // condition above.
                    Konfiguracja.Zapisz();
                }
                catch (Exception wyjatek)
                {
                    // A failure here does not stop start-up, and changes already made in memory
                    // stay for this run even if the save failed.
                    fDziennik.Dodaj(ETypZdarzenia.Informacja, 1, "Próba podmiany adresu na nowy nie powiodła się.", String.Format("Wyjątek: {0}", wyjatek.ToString()));
                }
            }
        }

        /// <summary>
        /// Podjęcie akcji po uruchomieniu usługi.
        /// </summary>
        /// <param name="args">Argumenty wywołania usługi</param>
        protected override void OnStart(String[] args)
        {
            // CzyWykonacWgHarmonogramu uses only the date part, so the first scheduled run can
            // still happen on the day the service starts.
            this.fDataOstatniejAktualizacji = DateTime.Now.Date;
            this.fDziennik = ManagerDziennika.PobierzDziennik() as DziennikZdarzenAktualizatora;
            this.fDziennik.WlaczZapisDoPliku();
            try
            {
                // The configuration is read before PoprawStaryAdresSerwera and before
                // ProcesAktualizatora, whose constructor also takes the configuration instance.
                Konfiguracja.Wczytaj();
                this.fKonfiguracja = Konfiguracja.DajInstancje();
                this.PoprawStaryAdresSerwera();
                this.fProces = new ProcesAktualizatora();

                // InterwalOdpytywania is in seconds, e.g. "300" gives 300000 ms. A non-numeric
                // value throws into the catch below before the thread starts, and values above
                // 2147483 seconds do not fit in Int32 milliseconds.
                this.fInterwalOczekiwania = Int32.Parse(this.fKonfiguracja.InterwalOdpytywania) * 1000;
                // Uruchamianie wątku zarządzającego procesem aktualizatora
                this.fAutoResetEventProces = new System.Threading.AutoResetEvent(true);
                // The event starts signalled, so the first WaitOne in SprawdzAktualizacje returns
                // at once and the start-up run does not wait a full interval.
                this.fAutoResetEventProces.Set();
                try
                {
                    // This is a process-wide setting used for the HTTPS update server. The empty
                    // catch keeps start-up going if a protocol value is rejected.
                    ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                }
                catch
                {
                }

                // The thread starts last, after every field it reads has been set.
                this.Uruchom();
                this.fDziennik.Dodaj(ETypZdarzenia.CzynnoscSerwisu, 1, "Usługa aktualizatora została uruchomiona", "");
            }
            catch (Exception wyjatek)
            {
                // The exception is not rethrown, so the service still reports as started, without
                // the worker thread when the failure came before Uruchom.
                fDziennik.Dodaj(ETypZdarzenia.BladKrytyczny, 1, "Nie udało się uruchomić usługi", String.Format("Wyjątek: {0}", wyjatek.Message));
                this.fDziennik.WylaczZapisDoPliku();

            }
        }

        /// <summary>
        /// Podjęcie akcji po zatrzymaniu usługi.
        /// </summary>
        protected override void OnStop()
        {
            try
            {
                // After a failed start the event or thread can be null, and the resulting
                // exception goes to the catch below.
                this.Zatrzymaj();
                this.fDziennik.Dodaj(ETypZdarzenia.CzynnoscSerwisu, 1, "Usługa aktualizatora została zatrzymana", "");
            }
            catch (Exception wyjatek)
            {
                fDziennik.Dodaj(ETypZdarzenia.BladKrytyczny, 1, "Nie udało się zatrzymać usługi", String.Format("Szczegóły wyjątku: {0}", wyjatek.Message));
            }
            finally
            {
                // File logging is switched off whether stopping succeeded or not.
                this.fDziennik.WylaczZapisDoPliku();
            }
        }

        /// <summary>
        /// Uruchamia watek zarzadzający procesem aktualizatora.
        /// </summary>
        private void Uruchom()
        {
            // A second call while the thread exists does nothing.
            if (this.fWatekProcesu == null)
            {
                this.fZatrzymajWatek = false;
                this.fWatekProcesu = new System.Threading.Thread(SprawdzAktualizacje);
                this.fWatekProcesu.Start();
            }
        }

        /// <summary>
        /// Zatrzymuje watek procesu aktualizatora.
        /// </summary>
        private void Zatrzymaj()
        {
            // The flag must be set before Set so that the woken loop sees it and exits.
            this.fZatrzymajWatek = true;
            // Waking the wait does not skip the rest of the iteration: if wykonaj was already
            // true, Wykonaj still runs once before the loop ends.
            this.fAutoResetEventProces.Set();  // to powoduje zakończenie pętli i wyjście z wątku
            // OnStop blocks until a running Wykonaj finishes, and the thread is a foreground
            // thread.
            this.fWatekProcesu.Join(); // czeka na zakończenie wątku
            // Clearing the field lets Uruchom start a new thread.
            this.fWatekProcesu = null;
        }

        /// <summary>
        /// Metoda sprawdza, czy zwrócić wartość false ze względu na harmonogram
        /// </summary>
        /// <param name="aktualnyCzas">Aktualny czas</param>
        /// <param name="godzinaHarmonogramu">Godzina z harmonogramu</param>
        /// <param name="minutaHarmonogramu">Minuta z harmonogramu</param>
        /// <param name="nieWykonano">Flag informujący, czy ostatni raz nie wykonano procesu ze względu na zbyt późną godzinę.
        /// Wymusza warunek aby dzień ostatniej aktualizacji nie ulegająj zmianie w czasie działania procesu aktualizatora, gdyż
        /// ta sytuacja powoduje ignorowanie godziny harmonogramu.
        /// </param>
        /// <returns>Wskazanie, czy wykonać proces ze względu na harmonogram</returns>
        private Boolean CzyWykonacWgHarmonogramu(DateTime aktualnyCzas, Int32 godzinaHarmonogramu, Int32 minutaHarmonogramu, ref Boolean nieWykonano)
        {
            // A new day re-arms the schedule. Example with "14:30" and a start at 08:00: the
            // start-up run leaves nieWykonano true, so the first check after 14:30 returns true,
            // and after that run nieWykonano stays false until the date changes.
            if(aktualnyCzas.Date > this.fDataOstatniejAktualizacji.Date)
            {
                nieWykonano = true;
            }

            // Punkt 1 sprawdza, czy dzień uległ zmianie na późniejszy.
            // Punkt 2 sprawdza dla aktualnej daty, czy aktualna godzina >= ustawionej w konfiguracji harmonogramu z godziną i minutą.
            // Punkt 3 informuje czy podczas ostatniej weryfikacji warunków harmonogramu wykonanie procesu nie dotyczyło zbyt późnej godziny
            return (aktualnyCzas.Date >= this.fDataOstatniejAktualizacji.Date) &&
                   (aktualnyCzas.Hour > godzinaHarmonogramu || (aktualnyCzas.Hour == godzinaHarmonogramu && aktualnyCzas.Minute >= minutaHarmonogramu)) &&
                   nieWykonano;
        }

        /// <summary>
        /// Metoda co zadany interwał uruchamia proces aktualizatora z uwzględnieniem harmonogramu,
        /// dopóki nie nadejdzie żądanie zatrzymania wątku.
        /// </summary>
        private void SprawdzAktualizacje()
        {
            // Ten parametr ma wartość true tylko dla wywołania pierwszej iteracji pętli poniżej
            Boolean pierwsza = true;
            Boolean zaHarmonogramem = false;
            Boolean nieWykonano = true;

            // Dopóki nie przyjdzie żądanie zatrzymania watku procesu aktualizatora
            while (this.fZatrzymajWatek == false)
            {
                // Harmonogram

                string[] wartosci = fKonfiguracja.GodzinaHarmonogramu.Split(':');
                // GodzinaHarmonogramu must be "H:M" with two numeric parts. It is parsed even when
                // the schedule is off, and an invalid value makes the schedule check false.
                int godzinaHarmonogramu = 0;
                int minutaHarmonogramu = 0;
                bool poprawnyHarmonogram = wartosci.Length > 1 && int.TryParse(wartosci[0], out godzinaHarmonogramu) && int.TryParse(wartosci[1], out minutaHarmonogramu);
                // The time is taken before the wait, so both the run decision and
                // fDataOstatniejAktualizacji refer to the moment before waiting.
                DateTime teraz = DateTime.Now;

                zaHarmonogramem = poprawnyHarmonogram && CzyWykonacWgHarmonogramu(teraz, godzinaHarmonogramu, minutaHarmonogramu, ref nieWykonano);
                
                // Flaga wykonania aktualizacji. Harmonogram wyłączony oznacza, żę proces wykona się zgodnie z interwałem wykonania
                bool wykonaj = pierwsza || zaHarmonogramem || this.fKonfiguracja.HarmonogramWylaczony;
                // On the first pass this also logs, although the start-up run still happens.
                if(!this.fKonfiguracja.HarmonogramWylaczony && !zaHarmonogramem)
                {
                    // Zapisuj do dziennika tylko jak harmonogram jest włączony
                    fDziennik.Dodaj(ETypZdarzenia.CzynnoscSerwisu, 0, string.Format(@"Nie wykonano żadnych operacji ze względu na harmonogram. Aktualizacja po uruchomieniu usługi i po godz. : {0}", fKonfiguracja.GodzinaHarmonogramu), null);
                }

                // The decision is made before waiting and the run follows the wait, so a scheduled
                // run can start up to two intervals after the set hour. With 300 s and a check at
                // 14:29:50 for "14:30", the due check comes at about 14:34:50 and the run at about
                // 14:39:50.
                this.fAutoResetEventProces.WaitOne(this.fInterwalOczekiwania);
                if (wykonaj)
                {
                    this.fProces.Wykonaj();
                    // Only the date part of this value matters to the schedule check.
                    this.fDataOstatniejAktualizacji = teraz;
                    if (!this.fKonfiguracja.HarmonogramWylaczony)
                    {
                        // A run caused only by the start-up pass leaves nieWykonano true, so the
                        // scheduled run for that day is still made.
                        if (zaHarmonogramem)
                        {
                            nieWykonano = false;// Jest to potrzebne ze względu na sytuacje gdy o żądanym czasie harmonogramu nie udało się wykonać procesu
                        }
                        zaHarmonogramem = false;
                        // W celu właściwej weryfikacji harmonogramu i uniemożliwienia pominięcia wykonania procesu z uwagi na harmonogram w
                        // kolejnej iteracji, ustawienie zmiennej na false jest konieczne
                    }
                }
                // Ustawienie zmiennej flagi pierwszego wywołania pętli while na false, gdyż nie jest to już ta interacja.
                if (pierwsza)
                {
                    pierwsza = false;
                }

                // Wywołanie Reset musi nastąpić po WaitOne, żeby nie blokować WaitOne!!!
                this.fAutoResetEventProces.Reset();
            }
        }

        /// <summary>
        /// Zwalnia zasoby używane przez usługę.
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
        /// Inicjalizacja komponentów usługi.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.ServiceName = "Service1";
        }
    }
}
