using System;
using Wspolny.Logika.DziennikiZdarzen;
using ZSDKlient.Logika;
using ZSDKlient.Logika.IPC;

namespace PanelAdmin.Logika
{
    public static class Teksty
    {
        public const string NazwaUslugi = "KS-LanlaVex klient";
        public const string NazwaUslugiAkt = "Aktualizator";
        public const string NajpierwUruchomUsluge = "Najpierw uruchom usługę";
        public const string NajpierwZainstalujUsluge = "Proszę najpierw zainstalować usługę";
        public const string AplikacjaWymagaPelnPraw = "Aplikacja wymaga pełnych praw dostępu";
        public const string UslugaJuzDziala = "Usługa już została uruchomiona";
        public const string TrwaUruchamianie = "Trwa uruchamianie usługi";
        public const string UslugaUruchomionaOK = "Usługa uruchomiona prawidłowo";
        public const string ProblemZUruchomieniem = "Problem z uruchomienie usługi: ";
        public const string UsługaJuzZatrzymana = "Usługa już została zatrzymana";
        public const string TrwaZatrzymywanie = "Trwa zatrzymywanie usługi";
        public const string UslugaZatrzymanaOK = "Usługa zatrzymana prawidłowo";
        public const string ProblemZZatrzymaniem = "Problem z zatrzymaniem usługi: ";
        public const string TrwaRestart = "Trwa restartowanie usługi";
        public const string UsługaRestartOK = "Usługa zrestartowana prawidłowo";
        public const string ProblemZRestartem = "Problem z restartem usługi: ";
        public const string UslugaAutoAktJuzDziala = "Usługa automatycznej aktualizacji już została uruchomiona";
        public const string TrwaUruchamianieAutoAkt = "Trwa uruchamianie usługi automatycznej aktualizacji";
        public const string UslugaAutoAktUruchomionaOK = "Usługa automatycznej aktualizacji uruchomiona prawidłowo";
        public const string ProblemZUruchomieniemAutoAkt = "Problem z uruchomienie usługi automatycznej aktualizacji: ";
        public const string UsługaAutoAktJuzZatrzymana = "Usługa automatycznej aktualizacji już została zatrzymana";
        public const string TrwaZatrzymywanieAutoAkt = "Trwa zatrzymywanie usługi automatycznej aktualizacji";
        public const string UslugaAutoAktZatrzymanaOK = "Usługa automatycznej aktualizacji zatrzymana prawidłowo";
        public const string ProblemZZatrzymaniemAutoAkt = "Problem z zatrzymaniem usługi automatycznej aktualizacji: ";
        public const string TrwaRestartAutoAkt = "Trwa restartowanie usługi automatycznej aktualizacji";
        public const string UsługaAutoAktRestartOK = "Usługa automatycznej aktualizacji zrestartowana prawidłowo";
        public const string ProblemZRestartemAutoAkt = "Problem z restartem usługi automatycznej aktualizacji: ";
        public const string AgentNieOdopwiedzialNaPing = "Agent nie odpowiedział w oczekiwanym czasie";
        public const string AplikacjaUruchomiona = "Nie można uruchomić panelu administracyjnego ponieważ inna instancja panelu administracyjnego działa już na tym komputerze";
        public const string PrzekroczonyCzasOdpAgent = "Przekroczony czas oczekiwania na odpowiedź";
        public const string TrwaOczekiwanieNaOdp = "Trwa oczekiwanie na odpowiedź...";
        public const string OK = "OK";
        public const string NazwaAplikacji = "KS-LanlaVex";

        //Diagnostyka - tytuły
        public const string SprawdzanieCzyUslugaInstal = "Sprawdzanie czy usługa zainstalowana";
        public const string BrakInstalUsluga = "Brak zainstalowanej usługi w systemie";
        public const string PZainstalujUsluge = "Zainstaluj usługę";
        public const string SprawdzanieCzyUslugaUruchom = "Sprawdzanie czy usługa uruchomiona";
        public const string UsługaNieuruchomiona = "Usługa nieuruchomiona";
        public const string SprawdzanieCzyUslugaAktInstal = "Sprawdzanie czy usługa automatycznej aktualizacji zainstalowana";
        public const string BrakInstalUslugaAkt = "Brak zainstalowanej usługi automatycznej aktualizacji w systemie";
        public const string PZainstalujUslugeAkt = "Zainstaluj usługę automatycznej aktualizacji";
        public const string SprawdzanieCzyUslugaAktUruchom = "Sprawdzanie czy usługa automatycznej aktualizacji uruchomiona";
        public const string UslugaAktNieuruchomiona = "Usługa automatycznej aktualizacji nieuruchomiona";
        public const string PUruchomUslugeAkt = "Proszę uruchomić usługę automatycznej aktualizacji. W tym celu w menu panelu administracyjnego KS-LanlaVex należy wybrać: Narzędzia -> Usługa automatycznej aktualizacji -> Uruchom";
        public const string PUruchomUsluge = "Proszę uruchomić usługę. W tym celu w menu panelu administracyjnego KS-LanlaVex należy wybrać: Narzędzia -> Sterowanie usługą -> Uruchom";
        public const string SprawdzaniePolBaza = "Sprawdzanie czy istnieje prawidłowe połączenie z bazą danych";
        public const string WersjaBD = "Wersja bazy danych: {0}";

        public const string SprawdzanieOdczytBD = "Sprawdzanie czy można odczytać dane punktu detalicznego";
        public const string OdczytBD = "Agent prawidłowo odczytał bazę punktu detalicznego. ";
        public const string NieOdczytalBD = "Agent nieprawidłowo odczytał bazę punktu detalicznego. ";
        public const string WersjaApt = "ID punktu detalicznego: {0}";
        public const string CzasOdp = "Czas odpowiedzi [ms]: {0}";
        public const string PolBDNiepoprawne = "Brak odpowiedzi bazy danych. Nie udało się połączyć z bazą w oczekiwanym czasie. ";
        public const string PPolBDNiepoprawne = "Proszę sprawdzić czy usługa Klienta jest uruchomiona. " +
                                                "Proszę sprawdzić czy baza danych jest dostępna i połączenie do niej zostało poprawnie skonfigurowane.";

        public const string BladWTrakciePolBD = "Nastąpił błąd w trakcie wysyłania komunikatu diagnostycznego: ";

        public const string PolAgentNiepoprawne = "Brak odpowiedzi agenta. Agent nie odpowiedział w oczekiwanym czasie. ";
        public const string PPolAgentNiepoprawne = "Proszę sprawdzić poprawność ścieżki do katalogu wymiany po stronie klienta komunikacyjnego oraz agenta. " +
                                                   "Proszę sprawdzić uprawnienia dostępu (zapisu) do katalogu wymiany.";

        public const string BladWTrakciePolAgent = "Nastąpił błąd w trakcie wysyłania komunikatu diagnostycznego: ";
        public const string PBladWTrakciePolAgent = "Proszę sprawdzić poprawność ścieżki do katalogu wymiany po stronie klienta komunikacyjnego oraz agenta. " +
                                                   "Proszę sprawdzić uprawnienia dostępu (zapisu) do katalogu wymiany. ";

        public const string SprawdzaniePolIrap = "Sprawdzanie czy istnieje prawidłowe połączenie z usługą iRap";
        public const string PolIrapNiepoprawne = "Brak połączenia z usługą iRap. ";
        public const string PolIrapNiepoprawneDodInfo = "Brak połączenia z usługą iRap: {0}";
        public const string PPolIrapNiepoprawne = "Proszę sprawdzić czy usługa Klienta jest uruchomiona i czy usługa iRap jest dostępna.";
        public const string SprawdzanieCert = "Sprawdzanie czy prawidłowo zainstalowano certyfikaty ";
        public const string BrakInstalCertKlient = "Brak zainstalowanego certyfikatu klienta. ";
        public const string PBrakInstalCertKlient = "Proszę zainstalować prawidłowy certyfikat klienta. ";
        public const string InstalWiecejNizJedenCertKlient = "Zainstalowano więcej niż jeden certyfikat klienta. ";
        public const string PInstalWiecejNizJedenCertKlient = "Proszę zainstalować jeden prawidłowy certyfikat klienta oraz usunąć pozostałe. ";
        public const string SprawdzenieZgodLic = "Sprawdzanie czy certyfikaty są zgodne z licencją";
        public const string ZgodLicNiepoprawne = "Certyfikat niezgodny z licencją. Certyfikat został wystawiony dla punktu detalicznego numer: {0}. Numer punktu detalicznego odczytany przez agenta: {1}. ";
        public const string PZgodLicNiepoprawne = "Proszę sprawdzić czy zaimportowano aktualny (właściwy) certyfikat. ";
        public const string CertWalidacjaOK = "Certyfikat poprawny pod względem walidacji. ";
        public const string CertWalidacjaNiepoprawna = "Certyfikat niepoprawny pod względem walidacji. ";

        public const string InstalWiecejNizJedenCertSerwer = "Wykryto więcej niż jeden certyfikat serwera. ";
        public const string BrakInstalCertSerwer = "Brak zainstalowanego certyfikatu serwera. ";
        public const string PBrakInstalCertSerwer = "Proszę zainstalować poprawny certyfikat serwera. ";
        public const string BladOdczytLicBrakPol = "Problem odczytu zgodności licencji z uwagi na brak połączenia z agentem. Nastąpi wstrzymanie komunikacji z serwerem. ";
        public const string PBladOdczytLicBrakPol = "Proszę prawidłowo skonfigurować połączenie z agentem.";

        public const string ImportSerwerCertBlad = "Nie udało się zaimportować błędnego certyfikatu serwera. ";
        public const string ImportKlientCertBlad = "Nie udało się zaimportować błędnego certyfikatu klienta. ";

        public const string SprawdzeniePolSerwer = "Sprawdzanie czy istnieje prawidłowe połączenie z serwerem";
        public const string BrakPolSerwerUsluga = "Brak połączenia z serwerem z uwagi na nieuruchomioną usługę. ";
        public const string PBrakPolSerwerUsluga = "Proszę uruchomić usługę. W tym celu w menu panelu administracyjnego KS-LanlaVex należy wybrać: Narzędzia -> Sterowanie usługą -> Uruchom";
        public const string SerwerDopuszczaAptWsieci = "Serwer dopuszcza punkt detaliczny w swojej sieci. ";
        public const string SerwerNiedopuszczaAptWsieci = "Serwer nie dopuszcza punktu detalicznego w swojej sieci. ";
        public const string CzasOdpSerwer = "Czas odpowiedzi serwera [ms]: {0}";

        public const string BrakPolSerwer = "Brak połączenia z serwerem. ";
        public const string PBrakPolSerwer = "Problem połączenia z serwerem może być spowodowany kilkoma przyczynami: " + "\r\n" +
                                             "- Brak połączenia z siecią. " + "\r\n" +
                                             "- Wprowadzono błędny adres serwera.";

        public const string SprawdzeniePopKomSerwer = "Sprawdzenie poprawności komunikacji z serwerem";
        public const string PrzetwKomSerwerBrakPolAgent = "Połączenie z serwerem jest prawidłowe. Przetwarzanie komunikatów serwera wstrzymano z uwagi na brak możliwości potwierdzenia zgodności licencji. ";
        public const string PPrzetwKomSerwerBrakPolAgent = "Proszę sprawdzić konfigurację połączenia z agentem. ";
        public const string PrzetwKomSerwerNiezgodLic = "Połączenie z serwerem jest prawidłowe jednak z uwagi na błędne certyfikaty (błędna walidacja lub niezgodność licencji) wstrzymano przetwarzanie komunikatów serwera. ";
        public const string PPrzetwKomSerwerNiezgodLic = "Proszę zainstalować właściwe, zgodne z licencją certyfikaty. ";

        public const string SprawdzenieZgodWersjiBD = "Sprawdzanie wersji bazy danych";
        public const string BladOdczytBDBrakPol = "Błąd odczytu wersji bazy danych z uwagi na brak połączenia bazą. ";
        public const string PBladOdczytBDBrakPol = "Proszę prawidłowo skonfigurować połączenie z bazą danych. ";
        public const string WersjaKlienta = "Wersja klienta {0}: {1}";
        public const string WersjaSerwera = "Wersja serwera {0}: {1}";
        public const string PorblemOdczytuNumeruWersji = "-";

        public const string PanelAdminTekst = "Panel administracyjny KS-LanlaVex";

        //Informacja o stanie działania usługi/aplikacji po zamknięciu panelu administracyjnego
        public const string InfoPanelWyjscie = "(Uwaga: Zamknięcie panelu administracyjnego NIE powoduje zamknięcia klienta komunikacyjnego. Usługa klienta KS-LanlaVex będzie działać nadal)";

        //Informacja o potrzebie restartu usługi
        public const string ZmianaPolaczeniaZBaza = "Aby zastosować zmiany w połączeniu z bazą danych \nnależy ponownie uruchomić usługę.";
        public const string ZmianaPolaczeniaZBazaRestartAktualizatora = "Aby zastosować zmiany w połączeniu z bazą danych \nnależy ponownie uruchomić usługę i usługę automatycznej aktualizacji.";

        //Test połączenia z bazą danych (konfiguracja)
        public const string PolaczenieTestoweDoBazyTrwaLaczenie = "Trwa łączenie z bazą danych...";
        public const string PolaczenieTestoweDoBazyOK = "Połączenie z bazą danych prawidłowe";
        public const string PolaczenieTestoweDoBazyNieudane = "Nie udało się połączyć z bazą danych";
        public const string PolaczenieTestoweDoBazyNieznane = "Stan połączenia z bazą danych nieznany";
        public const string PolaczenieTestoweBrakUslugi = "Test wymaga uruchomionej usługi";
    }
}

namespace PanelAdmin.Logika.Diagnostyka
{
    public enum UslugaStatus
    {
        Uruchomiona,
        Zatrzymana,
        NieZainstalowana
    }
    public enum WlascicielZdarzenia
    {
        PolaczenieZUsluga,
        PolaczenieZUslugaAkt,
        PolaczenieAgentaZBaza,
        PolaczenieAgentaZIrap,
        Certyfikaty,
        PolaczenieZSerwerem,
        ZgodnoscWersji
    }
    public enum DiagnostykaStan
    {
        Uruchomiony,
        Zakonczony,
        Zatrzymana
    }

    public enum DiagnStatus
    {
        Poprawny,
        Nieznany,
        Niepoprawny
    }

    public enum TypZdarzenia
    {
        UslugaZainstalowana,
        UslugaUruchomiona,
        PolaczenieAgent,
        AgentOdczytBazaApt,
        AgentWersjaApt,
        AgentCzasOdp,
        PolaczenieIrap,
        IrapCzasOdp,
        CertyfikatyZainstalowane,
        CertyfikatyZgodneZAptLic,
        PolaczenieSerwer,
        SerwerDopuszczaApt,
        SerwerCzasOdp,
        SerwerPrzetwarzaniePolecen,
        WersjaBazy,
        WersjaKlienta,
        WersjaSerwera
    }
}
namespace PanelAdmin.SerwisIPC
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="SerwisIPC.WCFIPC", CallbackContract=typeof(PanelAdmin.SerwisIPC.WCFIPCCallback), SessionMode=System.ServiceModel.SessionMode.Required)]
    public interface WCFIPC
    {
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/WCFIPC/Rejestruj", IsOneWay=true)]
        void Rejestruj();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/WCFIPC/Wyrejestruj", IsOneWay=true)]
        void Wyrejestruj();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/WCFIPC/OdswiezKonfiguracje", ReplyAction="http://tempuri.org/WCFIPC/OdswiezKonfiguracjeResponse")]
        void OdswiezKonfiguracje();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/WCFIPC/RaportDiagnostyczny", ReplyAction="http://tempuri.org/WCFIPC/RaportDiagnostycznyResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ZSDKlient.Logika.IPC.KlientKomunikatException), Action="http://tempuri.org/WCFIPC/RaportDiagnostycznyKlientKomunikatExceptionFault", Name="KlientKomunikatException", Namespace="http://schemas.datacontract.org/2004/07/ZSDKlient.Logika.IPC")]
        void RaportDiagnostyczny(System.Guid aIDWywolania);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/WCFIPC/SerwerPing", ReplyAction="http://tempuri.org/WCFIPC/SerwerPingResponse")]
        bool SerwerPing(out string avOdpowiedz, out string avWersja, out bool CzySerwerDopuszczaPS);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/WCFIPC/SerwerPingNowePolaczenie", ReplyAction="http://tempuri.org/WCFIPC/SerwerPingNowePolaczenieResponse")]
        bool SerwerPingNowePolaczenie(out string avOdpowiedz, out string avWersja, string aAdresSerwera, bool aWymagaProxy, string aAdresSerweraProxy, string aProxyLogin, string aProxyHaslo);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/WCFIPC/AgentPing", ReplyAction="http://tempuri.org/WCFIPC/AgentPingResponse")]
        void AgentPing(System.Guid aIdWywolania);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/WCFIPC/AgentPingNowePolaczenie", ReplyAction="http://tempuri.org/WCFIPC/AgentPingNowePolaczenieResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ZSDKlient.Logika.IPC.KlientKomunikatException), Action="http://tempuri.org/WCFIPC/AgentPingNowePolaczenieKlientKomunikatExceptionFault" +
            "", Name="KlientKomunikatException", Namespace="http://schemas.datacontract.org/2004/07/ZSDKlient.Logika.IPC")]
        void AgentPingNowePolaczenie(System.Guid aIDWywolania, string aSciezkaKatalWym);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/WCFIPC/SprawdzTerazSerwer", ReplyAction="http://tempuri.org/WCFIPC/SprawdzTerazSerwerResponse")]
        void SprawdzTerazSerwer();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/WCFIPC/SprawdzTerazIrapa", ReplyAction="http://tempuri.org/WCFIPC/SprawdzTerazIrapaResponse")]
        void SprawdzTerazIrapa();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/WCFIPC/DiagnostykaIrap", ReplyAction="http://tempuri.org/WCFIPC/DiagnostykaIrapResponse")]
        bool DiagnostykaIrap(out string avDodatkoweInformacje, out string avWersja);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/WCFIPC/SprawdzTerazBaze", ReplyAction="http://tempuri.org/WCFIPC/SprawdzTerazBazeResponse")]
        void SprawdzTerazBaze(Wspolny.Logika.Konfiguracja.KonfiguracjaAgent aNowaKonfiguracja);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/WCFIPC/SprawdzWersjeSrodowiskaKlienckiego", ReplyAction="http://tempuri.org/WCFIPC/SprawdzWersjeSrodowiskaKlienckiegoResponse")]
        void SprawdzWersjeSrodowiskaKlienckiego();
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public interface WCFIPCCallback
    {
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/WCFIPC/SerwerStatusDoGUI", IsOneWay=true)]
        void SerwerStatusDoGUI(ZSDKlient.Logika.IPC.SerwerStatus aTest);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/WCFIPC/BazaStatusDoGUI", IsOneWay=true)]
        void BazaStatusDoGUI(ZSDKlient.Logika.IPC.BazaStatus aTest);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/WCFIPC/IrapStatusDoGUI", IsOneWay=true)]
        void IrapStatusDoGUI(IrapPingGuiStatus aIrapStatus);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/WCFIPC/InfoDziennikaDoGUI", IsOneWay=true)]
        void InfoDziennikaDoGUI(Wspolny.Logika.DziennikiZdarzen.ZdarzenieDziennika aInfo);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/WCFIPC/AgentPingDoGUI", IsOneWay=true)]
        void AgentPingDoGUI(Wspolny.Komunikaty.AgentPingOdpowiedz aAgentPing);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/WCFIPC/AgentRaportDiagnDoGUI", IsOneWay=true)]
        void AgentRaportDiagnDoGUI(Wspolny.Komunikaty.AgentRaportDiagnostycznyOdpowiedz aAgentRaportDiagn);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/WCFIPC/WersjaSrodowiskaKlienckiegoDoGUI", ReplyAction="http://tempuri.org/WCFIPC/WersjaSrodowiskaKlienckiegoDoGUIResponse")]
        void WersjaSrodowiskaKlienckiegoDoGUI(Wspolny.Komunikaty.WersjaPlikowSrodowiska aWersjaSrodowiska);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/WCFIPC/ZmianaKonfiguracjiDoGUI", ReplyAction="http://tempuri.org/WCFIPC/ZmianaKonfiguracjiDoGUIResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ZSDKlient.Logika.IPC.SerwerStatus))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ZSDKlient.Logika.IPC.BazaStatus))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ZSDKlient.Logika.IPC.IrapStatus))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ZSDKlient.Logika.IPC.KlientKomunikatException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Wspolny.Logika.Konfiguracja.KonfiguracjaAgent))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Wspolny.Logika.DziennikiZdarzen.ZdarzenieDziennika))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Wspolny.Logika.DziennikiZdarzen.TypyLogu))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Wspolny.Logika.DziennikiZdarzen.TypZdarzeniaLog))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IrapPingGuiStatus))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.EventArgs))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Wspolny.Komunikaty.AgentPingOdpowiedz))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Wspolny.Komunikaty.BazowyKomunikat))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Wspolny.Komunikaty.PierwotnyKlient))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Wspolny.Komunikaty.AgentRaportDiagnostycznyOdpowiedz))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Wspolny.Komunikaty.WersjaPlikowSrodowiska))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Wspolny.Komunikaty.DaneWersjiAssembly[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Wspolny.Komunikaty.DaneWersjiAssembly))]
        void ZmianaKonfiguracjiDoGUI(System.Collections.Generic.KeyValuePair<string, object> aZmianaKonfiguracji);
    }
}
