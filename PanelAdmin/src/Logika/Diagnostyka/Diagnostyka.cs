/*
 * Runs a staged diagnosis of the client environment on a background thread, and tracks messages
 * sent to the agent over the WCF IPC channel. Outgoing agent messages (manual and automatic pings,
 * diagnostic report requests) are kept in fListaKomunikatow. Callback replies are matched to them
 * by ID in the Potwierdz methods, and expirations arrive through komunikat_Timeout; both update
 * shared fields such as fPolaczenieAgentBazaOK and the version strings. The diagnostic thread
 * calls the Zaloguj sections in a fixed order and blocks on a ManualResetEvent while the agent
 * report is pending; later sections read what earlier ones stored. Results go into fLogDiagn and
 * out through events, and ZapiszDoPliku waits for a finished run before writing the HTML report.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using System.ServiceModel;

using PanelAdmin.Logika.Certyfikaty;
using PanelAdmin.Zasoby;
using PanelAdmin.SerwisIPC;
using Wspolny.Logika.Konfiguracja;
using Wspolny.Logika.Wersja;
using Wspolny.Komunikaty;
using Wspolny.Pomocnicze;
using ZSDKlient.Logika.Zasoby;
using ZSDKlient.Logika.IPC.Ustawienia;
using ZSDKlient.Logika.IPC;
using ZSDKlient.Logika.SerwisIPC;
using ZSDKlient.Logika.Aktualizator;

namespace PanelAdmin.Logika.Diagnostyka
{
    /// <summary>
    /// Keeps a single set of agent results. Every report reply or report timeout overwrites the
    /// same fields, whichever call (UruchomDiagnostyke or DajWersjeSrodowiska) sent the request.
    /// </summary>
    public class Diagnostyka
    {
        /// <summary>
        /// Lista wysłanych komunikatów.
        /// </summary>
        private List<AgentKomunikat> fListaKomunikatow;

        /// <summary>
        /// Monitor pingowania automatycznego.
        /// </summary>
        private AgentPingAutomat fPingAutomat;

        /// <summary>
        /// Flaga z wynikiem operacji testowania poprawności odczytu bazy apteki dla agenta.
        /// </summary>
        private bool fPolaczenieAgentBazaOK;

        /// <summary>
        /// Id apteki odczytane przez agenta z bazy.
        /// </summary>
        private int? fIdPDAgent;

        /// <summary>
        /// Wyjątek powstały podczas wykonania diagnostyki.
        /// </summary>
        private KlientKomunikatException fKomunikatException;

        /// <summary>
        /// Flaga mówi o tym że pingowanie będzie służyło nie tylko sprawdzeniu
        /// połączenia z agentem ale także pobraniu certyfikatów klienta.
        /// </summary>
        private bool fSprawdzCertyfikaty;
        
        /// <summary>
        /// Wątek wykonujący diagnostykę.
        /// </summary>
        private Thread fThreadDiagn;

        /// <summary>
        /// Zdarzenie zanegowane w miejscu gdzie odczytywane są wyniki diagnostyki do słownika.
        /// </summary>
        private ManualResetEvent fResetRaportDiagnAgent = new ManualResetEvent(false);

        /// <summary>
        /// Zdarzenie zanegowane w miejscu gdzie zapisywane są do zmiennej wyniki diagnostyki.
        /// </summary>
        private ManualResetEvent fResetDiagnZapis = new ManualResetEvent(false);

        /// <summary>
        /// Lista zawrerająca poszczególne wyniki diagnostyki.
        /// </summary>
        private List<LogDiagnostyka> fLogDiagn;

        /// <summary>
        /// Instancja monitora usługi `PolaczenieAgentaZBDSluzba`
        /// </summary>
        private static MonitorUslugi fMonitorUslugi;

        /// <summary>
        ///  Instancja monitora usługi `PolaczenieAgentaZBDSluzbaAkt`
        /// </summary>
        private static MonitorUslugiAkt fMonitorUslugiAkt;

        #region Informacje uzyskane z agenta o wersjach poszczególnych elementów

        /// <summary>
        /// Filled from the agent's diagnostic report in PotwierdzOdebranieRaportuDiagn.
        /// DajWersjeSrodowiska exposes it only while fPolaczenieAgentBazaOK is true.
        /// </summary>
        private string fWersjaAgenta = "";
        /// <summary>
        /// Also filled from the report reply. ZalogujPolaczenieZAgentem treats an empty value as
        /// the agent failing to read the database, and ZalogujZgodnoscWersji prints it.
        /// </summary>
        private string fWersjaBazy = "";
        /// <summary>
        /// Wersja serwera używana w trakcie diagnostyki połączenia jak i w trakcie normalnej pracy
        /// </summary>
        private string fWersjaSerwera = "-";
        /// <summary>
        /// Wersja klienta zapamiętywana po wykonaniu diagnostyki połączenia
        /// </summary>
        private string fWersjaKlienta = "";
        /// <summary>
        /// Set by DajWersjeSrodowiska from Updater.DajWersjePliku, holding "-" when that returns
        /// nothing.
        /// </summary>
        private string fwersjaAktualizatora = "";

        #endregion

        #region Przechowujemy czasy uzyskane w eksperymentach
         
        /// <summary>
        /// Czas [ms] odebrania odpowiedzi z agenta
        /// </summary>
        public double CzasOdpAgenta { get; set; }        
        #endregion

        #region Eventy

        public delegate void CertyfikatyKlientaInfoHandler(CertyfikatyKlienta aCertyfikaty);
        /// <summary>
        /// Raised by SprawdzPoprawnoscCertKlienta after a manual ping started with
        /// OdswiezListeCertKlient is answered or times out. It carries every installed client
        /// certificate with its licence check text.
        /// </summary>
        public event CertyfikatyKlientaInfoHandler OnCertyfikatyKlientaInfo;

        public delegate void AgentStatusHandler(bool aStatus);
        /// <summary>
        /// Raised with true when a report or automatic ping reply arrives, and at the end of a
        /// successful agent section. Raised with false on an automatic ping or report timeout, or
        /// when the agent section fails.
        /// </summary>
        public event AgentStatusHandler OnAgentStatusChange;

        public delegate void AgentPingHandler(PingAgentArgs args);
        /// <summary>
        /// Reports the outcome of a manual ping that was not used for a certificate check: either
        /// the response time in milliseconds or a timeout message.
        /// </summary>
        public event AgentPingHandler OnAgentPing;

        public delegate void LogDiagnostykaHandler(LogDiagnostyka args);
        /// <summary>
        /// Raised from ZalogujDiagn for each new entry, on the diagnostic worker thread, not on the
        /// thread that called UruchomDiagnostyke.
        /// </summary>
        public event LogDiagnostykaHandler OnLogDiagnostykaChange;

        public delegate void LogDiagnostykaStatusHandler(DiagnostykaStan aStatus);
        /// <summary>
        /// Raised with Uruchomiony on the caller's thread before the worker starts, and with
        /// Zakonczony on the worker after the report event has been set.
        /// </summary>
        public event LogDiagnostykaStatusHandler OnLogDiagnostykaStatusChange;

        #endregion

        /// <summary>
        /// Instancja obiektu obsługującego kallback.
        /// </summary>
        public WCFIPCCallback InstanceContextObiektIPC
        {
            // Passed into every InstanceContext built in this class, so it should be assigned
            // before any ping, report request or test is sent.
            get;
            set;
        }

        /// <summary>
        /// Only the message list is per instance. The service monitors are static and are fetched
        /// again by each new instance, so all instances share whatever DajMonitorUslugi returned
        /// last.
        /// </summary>
        public Diagnostyka()
        {
            fListaKomunikatow = new List<AgentKomunikat>();
            fMonitorUslugi = MonitorUslugi.DajMonitorUslugi();
            fMonitorUslugiAkt = MonitorUslugiAkt.DajMonitorUslugi(); 
        }

        /// <summary>
        /// Umożliwia logowanie bez komunikatu rozszerzonego.
        /// </summary>
        /// <param name="aWlasciciel"></param>
        /// <param name="aWlascicielStatus"></param>
        /// <param name="aTyp"></param>
        /// <param name="aKomunikat"></param>
        /// <param name="aStatus"></param>
        private void ZalogujDiagn(WlascicielZdarzenia aWlasciciel, DiagnStatus aWlascicielStatus, TypZdarzenia aTyp, string aKomunikat, DiagnStatus aStatus)
        {
            // Passes an empty extended message, so the entry carries only aKomunikat.
            ZalogujDiagn(aWlasciciel, aWlascicielStatus, aTyp, aKomunikat, "", aStatus);
        }
        
        /// <summary>
        /// Loguje informację o zdarzeniu wykonania diagnostyki.
        /// </summary>
        /// <param name="aWlasciciel">Rodzaj sekcji logu</param>
        /// <param name="aWlascicielStatus"></param>
        /// <param name="aTyp">Rodzaj zdarzenia</param>
        /// <param name="aKomunikat">Dodatkowy komunikat</param>
        /// <param name="aStatus">Status zdarzenia</param>
        /// <param name="aKomunikatR"></param>
        private void ZalogujDiagn(WlascicielZdarzenia aWlasciciel, DiagnStatus aWlascicielStatus, TypZdarzenia aTyp, string aKomunikat, string aKomunikatR, DiagnStatus aStatus)
        {
            // Entry layout: Wlasciciel groups entries into a section, and StatusZdarzenia is the
            // verdict of this single check. StatusWlasciciel is the section's verdict; by
            // convention it stays Nieznany except on the entry that closes the section.
            LogDiagnostyka d = new LogDiagnostyka { TypZdarzeniaDiagnostyki = aTyp };
            d.Komunikat = aKomunikat;
            d.KomunikatRozszerzony = aKomunikatR;
            d.StatusZdarzenia = aStatus;
            d.Wlasciciel = aWlasciciel;
            d.StatusWlasciciel = aWlascicielStatus;
            // fLogDiagn exists only after the diagnostic thread has created it, and every caller
            // of this method runs within that thread.
            fLogDiagn.Add(d);
            if (OnLogDiagnostykaChange != null)
            {
                // The handler runs synchronously, so a slow handler delays the remaining checks.
                OnLogDiagnostykaChange(d);
            }
        }

        /// <summary>
        /// Logowanie diagnostyki dotyczącej połączenia z usługą.
        /// </summary>
        private void ZalogujPolaczenieZUsluga()
        {
            // Each check logs a neutral "checking" entry first, then a result entry with the same
            // TypZdarzenia, so the two can be paired.
            ZalogujDiagn(WlascicielZdarzenia.PolaczenieZUsluga, DiagnStatus.Nieznany, TypZdarzenia.UslugaZainstalowana
                , Teksty.SprawdzanieCzyUslugaInstal, DiagnStatus.Nieznany);

            // Reads the shared MonitorUslugi status. Anything other than NieZainstalowana counts
            // as installed, including a stopped service.
            if (CzyUslugaZainstalowana())
            {
                ZalogujDiagn(WlascicielZdarzenia.PolaczenieZUsluga, DiagnStatus.Nieznany, TypZdarzenia.UslugaZainstalowana
                    , Teksty.OK, DiagnStatus.Poprawny);
            }
            else
            {
                ZalogujDiagn(WlascicielZdarzenia.PolaczenieZUsluga, DiagnStatus.Niepoprawny, TypZdarzenia.UslugaZainstalowana
                    , Teksty.BrakInstalUsluga, Teksty.PZainstalujUsluge, DiagnStatus.Poprawny);
                    // Without an installed service the running check is skipped, so the section
                    // ends with this entry.
                    return;
            }

            ZalogujDiagn(WlascicielZdarzenia.PolaczenieZUsluga, DiagnStatus.Nieznany, TypZdarzenia.UslugaUruchomiona
                , Teksty.SprawdzanieCzyUslugaUruchom, DiagnStatus.Nieznany);
            // Only Uruchomiona counts as running; any other status falls into the failure branch.
            if (CzyUslugaUruchomiona())
            {
                ZalogujDiagn(WlascicielZdarzenia.PolaczenieZUsluga, DiagnStatus.Poprawny, TypZdarzenia.UslugaUruchomiona
                    , Teksty.OK, DiagnStatus.Poprawny);
            }
            else
            {
                ZalogujDiagn(WlascicielZdarzenia.PolaczenieZUsluga, DiagnStatus.Niepoprawny, TypZdarzenia.UslugaUruchomiona
                    , Teksty.UsługaNieuruchomiona, Teksty.PUruchomUsluge, DiagnStatus.Niepoprawny);
            }
        }


        /// <summary>
        /// Logowanie diagnostyki dotyczącej połączenia z usługą.
        /// </summary>
        private void ZalogujPolaczenieZUslugaAkt()
        {
            // Same sequence as ZalogujPolaczenieZUsluga, but it reads the second monitor,
            // fMonitorUslugiAkt, and logs under PolaczenieZUslugaAkt.
            ZalogujDiagn(WlascicielZdarzenia.PolaczenieZUslugaAkt, DiagnStatus.Nieznany, TypZdarzenia.UslugaZainstalowana
                , Teksty.SprawdzanieCzyUslugaAktInstal, DiagnStatus.Nieznany);

            if (CzyUslugaAktZainstalowana())
            {
                ZalogujDiagn(WlascicielZdarzenia.PolaczenieZUslugaAkt, DiagnStatus.Nieznany, TypZdarzenia.UslugaZainstalowana
                    , Teksty.OK, DiagnStatus.Poprawny);
            }
            else
            {
                ZalogujDiagn(WlascicielZdarzenia.PolaczenieZUslugaAkt, DiagnStatus.Niepoprawny, TypZdarzenia.UslugaZainstalowana
                    , Teksty.BrakInstalUslugaAkt, Teksty.PZainstalujUslugeAkt, DiagnStatus.Poprawny);
                    // Stops here and leaves the running check unlogged, as in the main-service
                    // section.
                    return;
            }

            ZalogujDiagn(WlascicielZdarzenia.PolaczenieZUslugaAkt, DiagnStatus.Nieznany, TypZdarzenia.UslugaUruchomiona
                , Teksty.SprawdzanieCzyUslugaAktUruchom, DiagnStatus.Nieznany);
            if (CzyUslugaAktUruchomiona())
            {
                ZalogujDiagn(WlascicielZdarzenia.PolaczenieZUslugaAkt, DiagnStatus.Poprawny, TypZdarzenia.UslugaUruchomiona
                    , Teksty.OK, DiagnStatus.Poprawny);
            }
            else
            {
                ZalogujDiagn(WlascicielZdarzenia.PolaczenieZUslugaAkt, DiagnStatus.Niepoprawny, TypZdarzenia.UslugaUruchomiona
                    , Teksty.UslugaAktNieuruchomiona, Teksty.PUruchomUslugeAkt, DiagnStatus.Niepoprawny);
            }
        }

        /// <summary>
        /// Logowanie diagnostyki dotyczącej połączenia z agentem.
        /// </summary>
        private void ZalogujPolaczenieZAgentem()
        {
            ZalogujDiagn(WlascicielZdarzenia.PolaczenieAgentaZBaza, DiagnStatus.Nieznany, TypZdarzenia.PolaczenieAgent
                , Teksty.SprawdzaniePolBaza, DiagnStatus.Nieznany);
			
			// Blocks the diagnostic thread until the agent's report reply or its timeout. Either
			// path fills fPolaczenieAgentBazaOK; a reply also fills fIdPDAgent, the version fields
			// and CzasOdpAgenta.
			WyslijPytanieORaportAgenta();

            if (fPolaczenieAgentBazaOK)
            {
						
                ZalogujDiagn(WlascicielZdarzenia.PolaczenieAgentaZBaza, DiagnStatus.Nieznany, TypZdarzenia.PolaczenieAgent
                    , Teksty.OK, DiagnStatus.Poprawny);
                ZalogujDiagn(WlascicielZdarzenia.PolaczenieAgentaZBaza, DiagnStatus.Nieznany, TypZdarzenia.AgentOdczytBazaApt
                    , Teksty.SprawdzanieOdczytBD, DiagnStatus.Nieznany);

                // The link counts as working once a report came back. An empty database version
                // means the agent could not read the database, so the section stops with that
                // failure and logs no ID or time entries.
                if (String.IsNullOrEmpty(fWersjaBazy))
                {
                    ZalogujDiagn(WlascicielZdarzenia.PolaczenieAgentaZBaza, DiagnStatus.Nieznany, TypZdarzenia.AgentOdczytBazaApt
                        , Teksty.NieOdczytalBD, DiagnStatus.Niepoprawny);
                    return;
                }

                ZalogujDiagn(WlascicielZdarzenia.PolaczenieAgentaZBaza, DiagnStatus.Nieznany, TypZdarzenia.AgentOdczytBazaApt
                    , Teksty.OK, DiagnStatus.Poprawny);

                // The ID is left-padded to six digits by RozszerzIDPD; for example 42 becomes
                // 000042.
                ZalogujDiagn(WlascicielZdarzenia.PolaczenieAgentaZBaza, DiagnStatus.Nieznany, TypZdarzenia.AgentWersjaApt
                    , String.Format(Teksty.WersjaApt, RozszerzIDPD(fIdPDAgent)), DiagnStatus.Poprawny);

                // Closes the section as correct. CzasOdpAgenta holds whole milliseconds between
                // sending the report request and receiving its reply.
                ZalogujDiagn(WlascicielZdarzenia.PolaczenieAgentaZBaza, DiagnStatus.Poprawny, TypZdarzenia.AgentCzasOdp
                    , String.Format(Teksty.CzasOdp, CzasOdpAgenta.ToString()), DiagnStatus.Poprawny);

                OnAgentStatusChange(true);
            }
            else
            {
                // A report timeout stores its exception in fKomunikatException. When one is
                // present its message is appended to the error text; otherwise a generic failure
                // text is used.
                if (fKomunikatException != null)
                {
                    ZalogujDiagn(WlascicielZdarzenia.PolaczenieAgentaZBaza, DiagnStatus.Niepoprawny, TypZdarzenia.PolaczenieAgent, Teksty.BladWTrakciePolAgent + fKomunikatException.Komunikat,
                        Teksty.PPolBDNiepoprawne, DiagnStatus.Niepoprawny);
                }
                else
                {
                    ZalogujDiagn(WlascicielZdarzenia.PolaczenieAgentaZBaza, DiagnStatus.Niepoprawny, TypZdarzenia.PolaczenieAgent, Teksty.PolBDNiepoprawne,
                        Teksty.PPolBDNiepoprawne, DiagnStatus.Niepoprawny);
                }
                OnAgentStatusChange(false);
            }
        }

        /// <summary>
        /// Logowanie diagnostyki dotyczącej połączenia z irapem.
        /// </summary>
        private void ZalogujPolaczenieZIrapem()
        {
            ZalogujDiagn(WlascicielZdarzenia.PolaczenieAgentaZIrap, DiagnStatus.Nieznany, TypZdarzenia.PolaczenieIrap, Teksty.SprawdzaniePolIrap, DiagnStatus.Nieznany);
            double lCzasOdp;string lKomunikat; string lWersjaIrapa;
            // PingIrap makes a synchronous IPC call, and its time covers client creation, the call
            // and closing the client.
            if (PingIrap(out lCzasOdp, out lKomunikat,out lWersjaIrapa))
            {
                ZalogujDiagn(WlascicielZdarzenia.PolaczenieAgentaZIrap, DiagnStatus.Nieznany, TypZdarzenia.PolaczenieIrap, Teksty.OK, DiagnStatus.Poprawny);
                ZalogujDiagn(WlascicielZdarzenia.PolaczenieAgentaZIrap, DiagnStatus.Poprawny, TypZdarzenia.IrapCzasOdp, String.Format(Teksty.CzasOdp, lCzasOdp.ToString()), DiagnStatus.Poprawny);
            }
            else
            {
                // A non-empty message from the service is embedded into the failure text; without
                // one, a fixed text is used.
                if (!String.IsNullOrEmpty(lKomunikat))
                {
                    ZalogujDiagn(WlascicielZdarzenia.PolaczenieAgentaZIrap, DiagnStatus.Niepoprawny, TypZdarzenia.PolaczenieIrap, String.Format(Teksty.PolIrapNiepoprawneDodInfo, lKomunikat), Teksty.PPolIrapNiepoprawne, DiagnStatus.Niepoprawny);
                }
                else
                {
					ZalogujDiagn(WlascicielZdarzenia.PolaczenieAgentaZIrap, DiagnStatus.Niepoprawny, TypZdarzenia.PolaczenieAgent, Teksty.PolIrapNiepoprawne, Teksty.PPolIrapNiepoprawne, DiagnStatus.Niepoprawny);
                
				}
            }
        }
        
        /// <summary>
        /// Wywołuje logowanie certyfikatów.
        /// </summary>
        private void ZalogujCertyfikaty()
        {
            // Records both certificate checks as correct without reading any certificates. The
            // per-certificate check runs through OdswiezListeCertKlient and
            // SprawdzPoprawnoscCertKlienta.
            ZalogujDiagn(WlascicielZdarzenia.Certyfikaty, DiagnStatus.Nieznany, TypZdarzenia.CertyfikatyZainstalowane, Teksty.OK, DiagnStatus.Poprawny);
            ZalogujDiagn(WlascicielZdarzenia.Certyfikaty, DiagnStatus.Poprawny, TypZdarzenia.CertyfikatyZgodneZAptLic, Teksty.OK, DiagnStatus.Poprawny);
        }

        /// <summary>
        /// Logowanie diagnostyki dotyczącej połączenia z serwerem Apteka.
        /// </summary>
        private void ZalogujPolaczenieZSerwerem()
        {
            ZalogujDiagn(WlascicielZdarzenia.PolaczenieZSerwerem, DiagnStatus.Nieznany, TypZdarzenia.PolaczenieSerwer, Teksty.SprawdzeniePolSerwer, DiagnStatus.Nieznany);
            
            // The server is reached through the main service's IPC endpoint, so if that service is
            // not running the section ends before any ping is tried.
            if (!CzyUslugaUruchomiona())
            {
                ZalogujDiagn(WlascicielZdarzenia.PolaczenieZSerwerem, DiagnStatus.Niepoprawny, TypZdarzenia.PolaczenieSerwer, Teksty.BrakPolSerwerUsluga, Teksty.PBrakPolSerwerUsluga, DiagnStatus.Niepoprawny);
                return;
            }

            double lCzasOdp;
            bool lSerwerDopuszczaAptekeWSieci;
            
            string lWersja = "";
            string lKomunikat = "";

            // On failure, the message returned by the service becomes the entry text, and a fixed
            // hint passed through KonwerterZasobow.PoprawCRLF becomes the extended text.
            if (!PingSerwer(out lCzasOdp, out lSerwerDopuszczaAptekeWSieci, out lKomunikat, out lWersja))
            {
                ZalogujDiagn(WlascicielZdarzenia.PolaczenieZSerwerem, DiagnStatus.Niepoprawny, TypZdarzenia.PolaczenieSerwer, lKomunikat, KonwerterZasobow.PoprawCRLF(Teksty.PBrakPolSerwer), DiagnStatus.Niepoprawny);
                return;
            }

            ZalogujDiagn(WlascicielZdarzenia.PolaczenieZSerwerem, DiagnStatus.Nieznany, TypZdarzenia.PolaczenieSerwer, Teksty.OK, DiagnStatus.Poprawny);

            // The server can answer and still refuse this pharmacy on the network. That case ends
            // the section after marking it incorrect.
            if (lSerwerDopuszczaAptekeWSieci)
            {
                ZalogujDiagn(WlascicielZdarzenia.PolaczenieZSerwerem, DiagnStatus.Nieznany, TypZdarzenia.SerwerDopuszczaApt, Teksty.SerwerDopuszczaAptWsieci, DiagnStatus.Poprawny);
            }
            else
            {
                ZalogujDiagn(WlascicielZdarzenia.PolaczenieZSerwerem, DiagnStatus.Niepoprawny, TypZdarzenia.SerwerDopuszczaApt, Teksty.SerwerNiedopuszczaAptWsieci, DiagnStatus.Poprawny);
                return;
            }

            // fPolaczenieAgentBazaOK was set by the agent section earlier in the same run. When
            // the agent works, the response time entry closes the section as correct.
            if (fPolaczenieAgentBazaOK)
            {
                ZalogujDiagn(WlascicielZdarzenia.PolaczenieZSerwerem, DiagnStatus.Poprawny, TypZdarzenia.SerwerCzasOdp, String.Format(Teksty.CzasOdpSerwer, lCzasOdp), DiagnStatus.Poprawny);
                return;
            }
            // Reached only when the agent link failed. The time is logged as a neutral entry, and
            // the command-processing check below closes the section as incorrect.
            ZalogujDiagn(WlascicielZdarzenia.PolaczenieZSerwerem, DiagnStatus.Nieznany, TypZdarzenia.SerwerCzasOdp, String.Format(Teksty.CzasOdpSerwer, lCzasOdp), DiagnStatus.Poprawny);

                            
            ZalogujDiagn(WlascicielZdarzenia.PolaczenieZSerwerem, DiagnStatus.Nieznany, TypZdarzenia.SerwerPrzetwarzaniePolecen, Teksty.SprawdzeniePopKomSerwer, DiagnStatus.Nieznany);
            

            if (!fPolaczenieAgentBazaOK)
            {
                ZalogujDiagn(WlascicielZdarzenia.PolaczenieZSerwerem, DiagnStatus.Niepoprawny, TypZdarzenia.SerwerPrzetwarzaniePolecen, Teksty.PrzetwKomSerwerBrakPolAgent, Teksty.PPrzetwKomSerwerBrakPolAgent, DiagnStatus.Niepoprawny);
                return;
            }
        }

        /// <summary>
        /// Logowanie diagnostyki dotyczącej zgodności wersji.
        /// </summary>
        private void ZalogujZgodnoscWersji()
        {
            // Needs the agent's report from earlier in the run. Without a database link, the
            // version section ends after this first result.
            ZalogujDiagn(WlascicielZdarzenia.ZgodnoscWersji, DiagnStatus.Nieznany, TypZdarzenia.WersjaBazy, Teksty.SprawdzenieZgodWersjiBD, DiagnStatus.Nieznany);
            if (fPolaczenieAgentBazaOK)
            {
                ZalogujDiagn(WlascicielZdarzenia.ZgodnoscWersji, DiagnStatus.Nieznany, TypZdarzenia.WersjaBazy, String.Format(Teksty.WersjaBD, fWersjaBazy), DiagnStatus.Poprawny);
            }
            else
            {
                ZalogujDiagn(WlascicielZdarzenia.ZgodnoscWersji, DiagnStatus.Niepoprawny, TypZdarzenia.WersjaBazy, Teksty.BladOdczytBDBrakPol, Teksty.PBladOdczytBDBrakPol, DiagnStatus.Niepoprawny);
                return;
            }

            // WersjaKlienta calls DajWersjeSrodowiska, which sends another report request to the
            // agent and waits up to 3000 ms before composing the versions, so this step can add
            // that delay to the run.
            ZalogujDiagn(WlascicielZdarzenia.ZgodnoscWersji, DiagnStatus.Nieznany, TypZdarzenia.WersjaKlienta, 
                String.Format(Teksty.WersjaKlienta, Stale.NazwaSrodowiskaKlient, (WersjaKlienta())), DiagnStatus.Poprawny);
            // fWersjaSerwera holds the last server version seen, either from the report reply or
            // from PingSerwer in the server section.
            ZalogujDiagn(WlascicielZdarzenia.ZgodnoscWersji, DiagnStatus.Poprawny, TypZdarzenia.WersjaSerwera, String.Format(Teksty.WersjaSerwera, Stale.NazwaSrodowiskaKlient , fWersjaSerwera), DiagnStatus.Poprawny);
        }

        /// <summary>
        /// Wywołuje wszystkie miętody loagujące informacje z diagnostyki.
        /// </summary>
        public void UruchomDiagnostyke()
        {
            // Allows only one run at a time. The field is non-null while a worker exists, and the
            // worker clears it as its last step, so a second call during a run does nothing.
            if (fThreadDiagn != null)
            {
                return;
            }

            //--informujemy właściciela o uruchomieniu diagnostyki
            if (OnLogDiagnostykaStatusChange != null)
            {
                OnLogDiagnostykaStatusChange(DiagnostykaStan.Uruchomiony);
            }

            // Everything inside this lambda runs on the worker thread, including all log and
            // completion events.
            fThreadDiagn = new Thread(() => {
                //--zanegujemy aby nie pytać podczas wykonywania diagnostyki własnie o nią
                fResetDiagnZapis.Reset();

                //--co prawda tworzymy nowy podczas wykonywania, ale robimy to nie w gui tylko w wątku
                fLogDiagn = new List<LogDiagnostyka>();

                //--wywołanie poszczególnych części diagnostyki
                ZalogujPolaczenieZUsluga();
                ZalogujPolaczenieZUslugaAkt();
                // The order matters: this agent section fills the connection flag and the versions
                // that the server and version sections test later in the run.
                ZalogujPolaczenieZAgentem();
                ZalogujPolaczenieZIrapem();
                ZalogujCertyfikaty();
                ZalogujPolaczenieZSerwerem();
                ZalogujZgodnoscWersji();

                // Releases any ZapiszDoPliku waiting on this run. It is set before Zakonczony, so
                // a handler that saves the report on that event does not block.
                fResetDiagnZapis.Set();

                //--informujemy właściciela o zakończeniu diagnostyki
                if (OnLogDiagnostykaStatusChange != null)
                {
                    OnLogDiagnostykaStatusChange(DiagnostykaStan.Zakonczony);
                }

                // Cleared only after the completion event, so a UruchomDiagnostyke call from
                // inside that handler still sees a worker and returns.
                fThreadDiagn = null;
            });

            fThreadDiagn.Start();
        }

        /// <summary>
        /// Metoda do wywołania akcji ręcznego pingu agenta.
        /// </summary>
        public void OdswiezListeCertKlient()
        {
            // Sends a manual ping carrying KonfigUsluga.SciezkaKatalWym from the configuration.
            // The flag set next makes the reply or timeout handler run the certificate check
            // instead of raising OnAgentPing.
            PingAgent(ManagerKonfiguracji.DajInstancje().KonfigUsluga.SciezkaKatalWym);
            // Read and cleared by PotwierdzOdebraniePinga or komunikat_Timeout when the manual
            // ping completes.
            fSprawdzCertyfikaty = true;
        }

        /// <summary>
        /// Sprawdza czy usługa jest zainstalowana w systemie
        /// </summary>
        /// <returns>Zwraca wartość true jeżeli usługa jest zainstalowana w systemie</returns>
        private bool CzyUslugaZainstalowana()
        {
            if (!fMonitorUslugi.Status.Equals(UslugaStatus.NieZainstalowana))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sprawdza czy usługa jest uruchomiona
        /// </summary>
        /// <returns>Zwraca wartość true jeżeli usługa jest uruchomiona</returns>
        private bool CzyUslugaUruchomiona()
        {
            // Only the Uruchomiona status returns true.
            if (fMonitorUslugi.Status.Equals(UslugaStatus.Uruchomiona))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sprawdza czy usługa `PolaczenieAgentaZBDSluzbaAkt` jest zainstalowana w systemie
        /// </summary>
        /// <returns>Zwraca wartość true jeżeli usługa jest zainstalowana w systemie</returns>
        private bool CzyUslugaAktZainstalowana()
        {
            // Same rule as CzyUslugaZainstalowana, applied to fMonitorUslugiAkt.
            if (!fMonitorUslugiAkt.Status.Equals(UslugaStatus.NieZainstalowana))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sprawdza czy usługa  `PolaczenieAgentaZBDSluzbaAkt` jest uruchomiona
        /// </summary>
        /// <returns>Zwraca wartość true jeżeli usługa jest uruchomiona</returns>
        private bool CzyUslugaAktUruchomiona()
        {
            // Same rule as CzyUslugaUruchomiona, applied to fMonitorUslugiAkt.
            if (fMonitorUslugiAkt.Status.Equals(UslugaStatus.Uruchomiona))
            {
                return true;
            }
            return false;
        }
        
      
        /// <summary>
        /// Zwraca wersję środowiska klienckiego.
        /// </summary>
        /// <returns>Wersja środowiska klienckiego.</returns>
        private string WersjaKlienta()
        {
            // Goes through DajWersjeSrodowiska, so each call sends a report request to the agent
            // and can block up to 3000 ms.
            return DajWersjeSrodowiska().WersjaSrodowiskaKlienckiego;
        }

        /// <summary>
        /// Kontakt z serwerem Apteka testujący poprawność połączenia.
        /// </summary>
        public bool PingSerwer(out double avCzasOdp, out bool avSerwerDopuszczaApteke, out string avKomunikat, out string avWersjaSerwera)
        {
            // Outputs are preset so a failed or thrown call still returns defined values: no
            // message, "-" as version, and not allowed.
            avKomunikat = String.Empty;
            avWersjaSerwera = "-";
            avCzasOdp = 0;
            avSerwerDopuszczaApteke = false;
            bool lResult;
            Stopwatch lStopWatch = new Stopwatch();

              
                lStopWatch.Start();
                try
                {
                    // A new IPC client is built for each call around InstanceContextObiektIPC and
                    // disposed by the using block.
                    using (WCFIPCClient lKlientIPC = new WCFIPCClient(new InstanceContext(InstanceContextObiektIPC)))
                    {
                    lResult = lKlientIPC.SerwerPing(out avKomunikat, out avWersjaSerwera , out avSerwerDopuszczaApteke);
                        // Stores the server version for DajWersjeSrodowiska and
                        // ZalogujZgodnoscWersji. This is skipped when the call throws.
                        fWersjaSerwera = avWersjaSerwera;
                    }
                }
                catch
                {
                    // Any exception, including failure to open the channel, is reported as false;
                    // the elapsed time is still measured and returned.
                    lResult = false; //Brak ustanowienia połączenia
                }
            
             
            lStopWatch.Stop();
            // Milliseconds from just before client creation until after disposal, so connection
            // setup is included.
            avCzasOdp = lStopWatch.ElapsedMilliseconds;
            return lResult;
        }

        /// <summary>
        /// Kontakt z serwerem w celu sprawdzenia dostępności
        /// </summary>
        /// <param name="avOdpowiedz"></param>
        /// <param name="avWersjaSerwera"></param>
        /// <param name="avCzasOdp"></param>
        /// <param name="aAdresSerwera"></param>
        /// <param name="aWymagaProxy"></param>
        /// <param name="aAdresSerweraProxy"></param>
        /// <param name="aProxyLogin"></param>
        /// <param name="aProxyHaslo"></param>
        /// <returns></returns>
        public bool PingSerwer(out string avOdpowiedz, out string avWersjaSerwera, out string avCzasOdp, string aAdresSerwera, bool aWymagaProxy, string aAdresSerweraProxy, string aProxyLogin, string aProxyHaslo) 
        { 
            bool lPolOK = false;
            avOdpowiedz = "";
            avWersjaSerwera = "-";
            avCzasOdp = "";
            Stopwatch lStopWatch = new Stopwatch();
            
                lStopWatch.Start();
                try
                {
                using (WCFIPCClient lKlientIPC = new WCFIPCClient(new InstanceContext(InstanceContextObiektIPC)))
                {
                    // Asks the service to ping the server at the address given here, optionally
                    // through the given proxy and credentials.
                    lPolOK = lKlientIPC.SerwerPingNowePolaczenie(out avOdpowiedz, out avWersjaSerwera, aAdresSerwera, aWymagaProxy, aAdresSerweraProxy, aProxyLogin, aProxyHaslo);
                    fWersjaSerwera = avWersjaSerwera;
                }
            }
            catch
            {
                // An exception returns at once with the preset outputs: empty answer, "-" as
                // version and empty time.
                return false; //Brak ustanowienia połączenia
            }
            lStopWatch.Stop();
            // The time string is filled only on success. A failed ping leaves it empty; a 153 ms
            // success gives "153".
            if (lPolOK)
            {
                avCzasOdp = lStopWatch.ElapsedMilliseconds.ToString();
            }
            return lPolOK;
        }

        /// <summary>
        /// Kontakt z irapem testujący poprawność połączenia.
        /// </summary>
        public bool PingIrap(out double avCzasOdp, out string avKomunikat, out string avWersjaIrapa)
        {
            avKomunikat = String.Empty;
            avWersjaIrapa = "-";
            avCzasOdp = 0;
            bool lResult = false;
            Stopwatch lStopWatch = new Stopwatch();

           
                lStopWatch.Start();
                try
                {
                    using (WCFIPCClient lKlientIPC = new WCFIPCClient(new InstanceContext(InstanceContextObiektIPC)))
                    {
                        // Same pattern as the first PingSerwer, using the service's
                        // DiagnostykaIrap call. The Irap version is returned but not stored in a
                        // field.
                        lResult = lKlientIPC.DiagnostykaIrap(out avKomunikat, out avWersjaIrapa);
                    }
                }
                catch
                {
                    lResult = false; //Brak ustanowienia połączenia
                }
             
            
            lStopWatch.Stop();

            avCzasOdp = lStopWatch.ElapsedMilliseconds;
            return lResult;
        }

        /// <summary>
        /// Wywołuje metode odpowiedzialną za monitorowanie pingu automatycznego.
        /// </summary>
        public void WlaczMonitorAgenta()
        {
            // The list holds at most one AgentPingAutomat, so repeated calls do not start a second
            // automatic pinger.
            if (!fListaKomunikatow.Exists(p => p is AgentPingAutomat))
            {
                fPingAutomat = new AgentPingAutomat(InstanceContextObiektIPC);
                // Subscribed before starting, so a timeout of the first automatic ping already
                // reaches komunikat_Timeout.
                fPingAutomat.Timeout += komunikat_Timeout;
                fPingAutomat.WlaczPingowanieAutomatyczne();
                fListaKomunikatow.Add(fPingAutomat);
            }
        }
        
        /// <summary>
        /// Wyłącza monitorowanie automatyczne pingu.
        /// </summary>
        public void WylaczMonitorAgenta()
        {
            if (fPingAutomat != null)
            {
                fPingAutomat.WylaczPingowanieAutomatyczne();
                // Removing it from the list lets a later WlaczMonitorAgenta create a fresh pinger;
                // fPingAutomat still holds the stopped instance.
                fListaKomunikatow.Remove(fPingAutomat);
            }
        }

        /// <summary>
        /// Jeżeli agent działa uruchamia połączenie testowe z bazą.
        /// </summary>
        /// <param name="aNowaKonfiguracja"></param>
        /// <returns></returns>
        public UslugaStatus TestujPolaczenieDoBazy(KonfiguracjaAgent aNowaKonfiguracja)
        {
            if (fMonitorUslugi.Status == UslugaStatus.Uruchomiona)
            {
                // The test request object is created only when the service runs, and it is not
                // kept here.
                new PolaczenieTestowe(InstanceContextObiektIPC, aNowaKonfiguracja);
            }
            // The status is read again for the return value; a status other than Uruchomiona tells
            // the caller that no test was started.
            return fMonitorUslugi.Status;
        }

        /// <summary>
        /// Procedura działa podobnie jak `TestujPolaczenieDoBazy()`.
        /// Zapytanie nie jest wysyłane jeżeli usługa nie działa.
        /// </summary>
        /// <returns></returns>
        public UslugaStatus PobierzWersjePlikowSrodowiska()
        {
            if (fMonitorUslugi.Status == UslugaStatus.Uruchomiona)
            {
                // Same gate as TestujPolaczenieDoBazy: nothing is created unless the service runs.
                new WersjaPlikowSrodowiskaKlienta(InstanceContextObiektIPC);
            }
            return fMonitorUslugi.Status;
        }

        /// <summary>
        /// Umożliwia sprawdzenie wersji zainstalowanych plików środowiska.
        /// </summary>
        /// <returns></returns>
        public WersjaPlikowSrodowiska SprawdzWersjePlikowSrodowiska()
        {
            // Reads the installed file versions locally through KontrolaWersji, with no call to
            // the agent.
            return KontrolaWersji.DajWersjePlikowSrodowiska();
        }

        /// <summary>
        /// Bada komunikaty pod kątem upływu wyznaczonego czasu.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void komunikat_Timeout(object sender, KomunikatArgs e)
        {
            // Branches on the message type, since each type of expired message is cleaned up
            // differently.
            if (sender is AgentPingReczny)
            {
                // A manual ping leaves the list on timeout, so a late reply finds nothing in
                // PotwierdzOdebraniePinga and is ignored.
                fListaKomunikatow.Remove(sender as AgentPingReczny);

                if (fSprawdzCertyfikaty)
                {
                    // A certificate refresh still runs without an agent answer. Passing null makes
                    // every certificate fail the licence match with the no-connection text.
                    SprawdzPoprawnoscCertKlienta(ManagerCert.DajListaCertKlienta(), null);
                    fSprawdzCertyfikaty = false;
                    return;
                }

                if (OnAgentPing != null)
                {
                    PingAgentArgs lStatus = new PingAgentArgs { CzasOdpowiedzi = "", PolaczenieUdane = false, Status = Teksty.PrzekroczonyCzasOdpAgent };
                    // The message of a stored exception replaces the generic timeout text.
                    if (e.Wyjatek != null)
                    {
                        lStatus.Status = e.Wyjatek.Komunikat;
                    }
                    OnAgentPing(lStatus);
                }
            }
            else if (sender is AgentPingAutomat)
            {
                // Automatic pings stay in the list. When the service runs, an IPC client is
                // constructed around the callback context and closed straight away.
                if (fMonitorUslugi.Status.Equals(UslugaStatus.Uruchomiona))
                {
                    WCFIPCClient lIpc = new WCFIPCClient(new InstanceContext(InstanceContextObiektIPC));
                    lIpc.Close();
                }
                
                if (OnAgentStatusChange != null)
                {
                    OnAgentStatusChange(false);
                }
            }
            else if (sender is AgentRaportDiagn)
            {
                // Releases the thread blocked in WyslijPytanieORaportAgenta or
                // DajWersjeSrodowiska, then marks the agent link as failed and keeps the exception
                // for ZalogujPolaczenieZAgentem.
                fResetRaportDiagnAgent.Set();

                fPolaczenieAgentBazaOK = false; 
                fIdPDAgent = null; 
                fKomunikatException = e.Wyjatek; 
                fListaKomunikatow.Remove(sender as AgentRaportDiagn);
                OnAgentStatusChange(false);
            }
        }

        /// <summary>
        /// Wyslanie pojedynczego pinga z poziomu zarówna okna ogólnego jak i diagnostyki
        /// </summary>
        public void PingAgent(string aSciezkaKatalWym)
        {
            AgentPingReczny lPing = new AgentPingReczny(aSciezkaKatalWym, InstanceContextObiektIPC);
            lPing.WyslijPing();
            lPing.Timeout += new EventHandler<KomunikatArgs>(komunikat_Timeout);
            // Adding the ping to fListaKomunikatow is what lets PotwierdzOdebraniePinga match the
            // reply by IDKomunikatu.
            fListaKomunikatow.Add(lPing);
        }

        /// <summary>
        /// Wysyła do agenta zapytanie o raport diagnostyczny i czeka na odpowiedź.
        /// </summary>
        private void WyslijPytanieORaportAgenta()
        {
            // Reset before the request goes out, so a Set left over from an earlier reply
            // cannot release this wait early.
            fResetRaportDiagnAgent.Reset();

            // Registering the report lets its reply be matched by ID in
            // PotwierdzOdebranieRaportuDiagn, and routes its timeout to komunikat_Timeout.
            AgentRaportDiagn lraport = new AgentRaportDiagn(InstanceContextObiektIPC);
            lraport.Timeout += new EventHandler<KomunikatArgs>(komunikat_Timeout);
            fListaKomunikatow.Add(lraport);
            // Waits with no time limit. The diagnostic thread resumes only when
            // PotwierdzOdebranieRaportuDiagn receives the matching reply, or when this report's
            // Timeout handler sets the event.
            fResetRaportDiagnAgent.WaitOne();
        }

        /// <summary>
        /// Umożliwia uzyskanie wersji podstawowych komponentów również gdy diagnostyka nie została wykonana
        /// </summary>
        public WersjaSrodowiska DajWersjeSrodowiska()
        {
            // Same reset as in WyslijPytanieORaportAgenta, so only a reply to this request or a
            // timeout can end the wait below.
            fResetRaportDiagnAgent.Reset();

            AgentRaportDiagn lraport = new AgentRaportDiagn(InstanceContextObiektIPC);
            lraport.Timeout += new EventHandler<KomunikatArgs>(komunikat_Timeout);
            fListaKomunikatow.Add(lraport);
            // Waits at most 3000 ms. After that, the versions are built from whatever the fields
            // hold, and this report may still be answered or time out later.
            fResetRaportDiagnAgent.WaitOne(3000);
            
            WersjaSrodowiska lWersja = new WersjaSrodowiska();
            string lWersjaPlikowZKonfiguracji = ManagerKonfiguracji.DajInstancje().WersjaSrodowiska;
            string lWersjaPanel = KontrolaWersji.DajWersjeSrodowiska();
            // Client environment version: whatever KontrolaWersji.DajWyzsza returns for the
            // configured version and the panel's own file version, or "-" when that is empty.
            string lWersjaSrodowiskaKlienckiego = KontrolaWersji.DajWyzsza(lWersjaPlikowZKonfiguracji, lWersjaPanel);
            if (String.IsNullOrEmpty(lWersjaSrodowiskaKlienckiego))
            {
                lWersjaSrodowiskaKlienckiego = "-";
            }
            string lWersjaAktualizatora = Updater.DajWersjePliku();
            if (String.IsNullOrEmpty(lWersjaAktualizatora))
            {
                lWersjaAktualizatora = "-";
            }



            // Cached in fields. WersjaKlienta and WersjaSrodowiskaKlienckiego receive the same
            // string.
            fWersjaKlienta = lWersjaSrodowiskaKlienckiego;
            fwersjaAktualizatora = lWersjaAktualizatora;
            lWersja.WersjaSrodowiskaKlienckiego = fWersjaKlienta;
            lWersja.WersjaAktualizatora = fwersjaAktualizatora;
            lWersja.WersjaKlienta = fWersjaKlienta;
            lWersja.WersjaSerwera = fWersjaSerwera;
            // Agent and database versions are shown only after a successful report; otherwise both
            // carry the read-problem text.
            if (fPolaczenieAgentBazaOK)
            {
                lWersja.WersjaAgenta = fWersjaAgenta;
                lWersja.WersjaBDPunktuDetal = fWersjaBazy;
            }
            else
            {
                lWersja.WersjaAgenta = lWersja.WersjaBDPunktuDetal = Teksty.PorblemOdczytuNumeruWersji;
            }

            return lWersja;
        }

        /// <summary>
        /// Zwraca wersję panelu na podstawie assembly
        /// </summary>
        /// <returns></returns>
        private string DajWersjeAssembly()
        {
            string lWersja = string.Empty;
            Assembly lAssembly = Assembly.GetExecutingAssembly();
            // Ustalanie, która wersja pliku dll jest używana
            lWersja = FileVersionInfo.GetVersionInfo(lAssembly.Location).FileVersion;
            string[] lListaWyspacjowan = lAssembly.FullName.Split(new char[] { ',' })[1].Remove(0, 8).Split('.');
            string lWydanie = lListaWyspacjowan[lListaWyspacjowan.Length - 1];
            lWersja = String.Format("{0} (wydanie {1})", lWersja, lWydanie);
            return lWersja;
        }

        /// <summary>
        /// Odbiera komunikat z agenta zawierający raport diagnostyczny.
        /// </summary>
        /// <param name="aAgentRaportDiagn"></param>
        public void PotwierdzOdebranieRaportuDiagn(AgentRaportDiagnostycznyOdpowiedz aAgentRaportDiagn)
        {
            // Matches the reply to a pending request by comparing IDs as strings. An unknown ID,
            // such as a reply to a request that already timed out and was removed, is ignored.
            AgentKomunikat lKomunikat = fListaKomunikatow
                .Find(p => p.IDKomunikatu.ToString().Equals(aAgentRaportDiagn.IdWywolania.ToString()));

            if (lKomunikat == null)
            {
                return;
            }

            lKomunikat.UstawOK();

            // All result fields are written before the event is set below, so the released thread
            // reads this reply's values.
            fPolaczenieAgentBazaOK = true;
            // Whole milliseconds since the request's DataWyslania. The int cast drops the
            // fraction, so 153.8 becomes 153.
            CzasOdpAgenta = (int)DateTime.Now.Subtract(lKomunikat.DataWyslania).TotalMilliseconds;
            fIdPDAgent = aAgentRaportDiagn.IdPD;
            fWersjaAgenta = aAgentRaportDiagn.WersjaAgenta;
            fWersjaBazy = aAgentRaportDiagn.WersjaBazy;
            fWersjaSerwera = aAgentRaportDiagn.WersjaSerwera;
            OnAgentStatusChange(true);
            fResetRaportDiagnAgent.Set();
            fListaKomunikatow.Remove(lKomunikat);
        }

        /// <summary>
        /// Wywoływane przez metodę CallbackAction w klasie WCFIPCCallback.
        /// </summary>
        /// <param name="aAgentPingOdp"></param>
        public void PotwierdzOdebraniePinga(AgentPingOdpowiedz aAgentPingOdp)
        {
            // Same ID matching as for the report reply; late or unknown replies are dropped.
            AgentKomunikat lKomunikat = fListaKomunikatow
                .Find(p => p.IDKomunikatu.ToString().Equals(aAgentPingOdp.IdWywolania.ToString()));


            if (lKomunikat == null)
            {
                return;
            }

            lKomunikat.UstawOK();

            // Manual pings are one-shot and leave the list; automatic pings stay registered.
            if (lKomunikat is AgentPingReczny)
            {
                fListaKomunikatow.Remove(lKomunikat);

                if (fSprawdzCertyfikaty)
                {
                    // The agent's IdPD is the pharmacy ID compared with each certificate's
                    // IDPunktuDetal.
                    SprawdzPoprawnoscCertKlienta(ManagerCert.DajListaCertKlienta(), aAgentPingOdp.IdPD);
                    fSprawdzCertyfikaty = false;
                    return;
                }

                if (OnAgentPing != null)
                {
                    // The {0:0} format rounds the response time to whole milliseconds. The status
                    // shows the six-digit ID and the database version.
                    OnAgentPing(new PingAgentArgs { CzasOdpowiedzi = String.Format("{0:0}", DateTime.Now.Subtract(lKomunikat.DataWyslania).TotalMilliseconds), Status = "ID punktu detalicznego: " + RozszerzIDPD(aAgentPingOdp.IdPD) + Environment.NewLine + "Wersja bazy danych: " + aAgentPingOdp.WersjaBazy, PolaczenieUdane = true });
                }
            }

            // A reply to an automatic ping only reports the agent as alive.
            if (lKomunikat is AgentPingAutomat && OnAgentStatusChange != null)
            {
                OnAgentStatusChange(true);
            }
        }

        /// <summary>
        /// Sprawdza poprawność licencji z certyfikatem.
        /// </summary>
        /// <param name="avKomunikat">Komunikat z wykonania metody.</param>
        /// <returns></returns>
        private static bool SprawdzZgodnoscLicencji(KlientCertNfo aCertyfikat, int? aIDAptekiAgent, out string avKomunikat)
        {
            avKomunikat = "";
            // Parsed with Int32.Parse, so leading zeros do not matter ("000123" equals 123), and a
            // non-numeric ID throws FormatException.
            string lIDAptekiCert = aCertyfikat.IDPunktuDetal;

            // Equals(object) boxes the nullable, so a null agent ID never matches.
            if (Int32.Parse(lIDAptekiCert).Equals(aIDAptekiAgent))
            {
                avKomunikat = "Certyfikat zgodny z licencją. ";
                return true;
            }
            avKomunikat = String.Format(Teksty.ZgodLicNiepoprawne, lIDAptekiCert, RozszerzIDPD(aIDAptekiAgent));
            return false;
        }

        /// <summary>
        /// Umożliwia sprawdzenie poprawności certyfikatów zainstalowanych w systemie.
        /// </summary>
        /// <param name="aListaCertKlient"></param>
        private bool SprawdzPoprawnoscCertKlienta(List<KlientCertNfo> aListaCertKlient, int? aIDAptekiAgent)
        {
            CertyfikatyKlienta lCertyfikaty = new CertyfikatyKlienta();
            // Starts true only when at least one certificate exists, then is ANDed with each
            // certificate's Poprawny. An empty list reports false, and one bad certificate makes
            // the whole set false.
            lCertyfikaty.CertPoprawne = (aListaCertKlient.Count != 0);
            foreach (KlientCertNfo cert in aListaCertKlient)
            {
                // Without an agent ID, every certificate is marked as not matching the licence.
                if (!aIDAptekiAgent.HasValue)
                {
                    cert.Informacja += Teksty.BladOdczytLicBrakPol;
                    cert.CzyZgodnyZLicencja = false;
                }
                else
                {
                    string dane = "";
                    cert.CzyZgodnyZLicencja = SprawdzZgodnoscLicencji(cert, aIDAptekiAgent, out dane);
                    cert.Informacja += dane;
                }

                // When more than one certificate is installed, a warning is appended to each of
                // them.
                if (aListaCertKlient.Count > 1)
                {
                    cert.Informacja += Environment.NewLine + Teksty.InstalWiecejNizJedenCertKlient + Teksty.PInstalWiecejNizJedenCertKlient;
                }

                lCertyfikaty.Certyfikaty.Add(cert);
                lCertyfikaty.CertPoprawne = lCertyfikaty.CertPoprawne & cert.Poprawny;
            }

            if (OnCertyfikatyKlientaInfo != null)
            {
                OnCertyfikatyKlientaInfo(lCertyfikaty);
            }
            return lCertyfikaty.CertPoprawne;
        }

        /// <summary>
        /// Metoda umożliwiająca wyświetlenie ID punktu detalicznego w postaci 6 liczb.
        /// </summary>
        /// <param name="aIDPD">ID punktu detalicznego.</param>
        /// <returns></returns>
        private static string RozszerzIDPD(int? aIDPD)
        {
            // Null gives an empty string. Otherwise the value is left-padded with zeros to six
            // characters: 42 becomes "000042", while a value of seven or more digits is returned
            // unchanged.
            if (!aIDPD.HasValue)
            {
                return "";
            }

            string lStr = "";
            lStr = aIDPD.ToString();
            int lDlugosc = lStr.Length;
            for (int i = 0; i < 6 - lDlugosc; i++)
            {
                lStr = lStr.Insert(0, "0");
            }

            return lStr;
        }

        /// <summary>
        /// Zapisuje wyniki diagnostyki do pliku html.
        /// </summary>
        /// <param name="aSciezkaDoPliku"></param>
        public void ZapiszDoPliku(string aSciezkaDoPliku)
        {
            // Waits with no limit for a finished run. The event starts unset, so before the first
            // run this blocks until UruchomDiagnostyke has completed once, and during a run it
            // waits for that run to end.
            if (fResetDiagnZapis.WaitOne())
            {
                DiagnRaportHTML lZapis = new DiagnRaportHTML();
                // Writes the entries of the last completed run.
                lZapis.ZapiszListaDiagnostyczna(fLogDiagn, aSciezkaDoPliku);         
            }    
        }
    }
}
