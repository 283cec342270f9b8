// Stand-in for the client service "KS-LanlaVex klient" (ZSDKlient.exe, not in the repo): hosts the WCFIPC contract
// the admin panel calls, over net.tcp on 127.0.0.1, and answers through the panel's WCFIPCCallback.
// Usage: ZSDKlient [PORT [IRAP_URL]]. The agent is the database of Konfiguracja.XML (beside Wspolny.dll); the
// server is AdresSerwera of that file; iRap is IRAP_URL. Each check is an HTTP request or a database connection.
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.OracleClient;
using System.Linq;
using System.Net;
using System.ServiceModel;
using System.Threading;
using FirebirdSql.Data.FirebirdClient;
using Wspolny.DAL;
using Wspolny.Komunikaty;
using Wspolny.Logika.DziennikiZdarzen;
using Wspolny.Logika.Konfiguracja;
using Wspolny.Logika.Wersja;
using ZSDKlient.Logika.IPC;
using ZSDKlient.Logika.IPC.Ustawienia;

namespace ZSDKlient.Logika.SerwisIPC
{
    // The service side of the panel's PanelAdmin.SerwisIPC.WCFIPC: same contract name, operations and parameter names.
    [ServiceContract(Name = "WCFIPC", CallbackContract = typeof(IWCFIPCZwrotny), SessionMode = SessionMode.Required)]
    public interface IWCFIPC
    {
        [OperationContract(IsOneWay = true)] void Rejestruj();
        [OperationContract(IsOneWay = true)] void Wyrejestruj();
        [OperationContract] void OdswiezKonfiguracje();
        [OperationContract, FaultContract(typeof(KlientKomunikatException))] void RaportDiagnostyczny(Guid aIDWywolania);
        [OperationContract] bool SerwerPing(out string avOdpowiedz, out string avWersja, out bool CzySerwerDopuszczaPS);
        [OperationContract] bool SerwerPingNowePolaczenie(out string avOdpowiedz, out string avWersja, string aAdresSerwera, bool aWymagaProxy, string aAdresSerweraProxy, string aProxyLogin, string aProxyHaslo);
        [OperationContract] void AgentPing(Guid aIdWywolania);
        [OperationContract] void SprawdzTerazSerwer();
        [OperationContract] void SprawdzTerazIrapa();
        [OperationContract] bool DiagnostykaIrap(out string avDodatkoweInformacje, out string avWersja);
        [OperationContract] void SprawdzTerazBaze(KonfiguracjaAgent aNowaKonfiguracja);
        [OperationContract] void SprawdzWersjeSrodowiskaKlienckiego();
    }

    public interface IWCFIPCZwrotny
    {
        [OperationContract(IsOneWay = true)] void SerwerStatusDoGUI(SerwerStatus aTest);
        [OperationContract(IsOneWay = true)] void BazaStatusDoGUI(BazaStatus aTest);
        [OperationContract(IsOneWay = true)] void IrapStatusDoGUI(IrapPingGuiStatus aIrapStatus);
        [OperationContract(IsOneWay = true)] void InfoDziennikaDoGUI(ZdarzenieDziennika aInfo);
        [OperationContract(IsOneWay = true)] void AgentPingDoGUI(AgentPingOdpowiedz aAgentPing);
        [OperationContract(IsOneWay = true)] void AgentRaportDiagnDoGUI(AgentRaportDiagnostycznyOdpowiedz aAgentRaportDiagn);
        [OperationContract] void WersjaSrodowiskaKlienckiegoDoGUI(WersjaPlikowSrodowiska aWersjaSrodowiska);
    }

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class SerwisWCFIPC : IWCFIPC
    {
        private readonly Dictionary<string, IWCFIPCZwrotny> fPanele = new Dictionary<string, IWCFIPCZwrotny>();
        private readonly DziennikZdarzenKlientaKom fDziennik = ManagerDziennikow.DajDziennikKlienta();
        private readonly string fAdresIrap;
        private string fWersjaSerwera = "-";

        public SerwisWCFIPC(string aAdresIrap)
        {
            fAdresIrap = aAdresIrap;
            // The service's log entries go to every registered panel.
            fDziennik.ZapisywaczKlientKomGUI.OnWyslijInfoDoGUI += z => Rozeslij(p => p.InfoDziennikaDoGUI(z));
        }

        public static ServiceHost Uruchom(int aPort, string aAdresIrap)
        {
            var host = new ServiceHost(new SerwisWCFIPC(aAdresIrap));
            host.AddServiceEndpoint(typeof(IWCFIPC), new NetTcpBinding(SecurityMode.None), UstawieniaIPC.Adres(aPort));
            host.Open();
            return host;
        }

        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : UstawieniaIPC.Port;
            Uruchom(port, args.Length > 1 ? args[1] : null);
            Console.WriteLine("ZSDKlient (stand-in): " + UstawieniaIPC.Adres(port));
            Thread.Sleep(Timeout.Infinite);
        }

        private static IWCFIPCZwrotny Wolajacy => OperationContext.Current.GetCallbackChannel<IWCFIPCZwrotny>();

        private static KonfiguracjaUsluga Konfig => ManagerKonfiguracji.DajInstancje().KonfigUsluga;

        // A panel whose channel is gone is dropped.
        private void Rozeslij(Action<IWCFIPCZwrotny> aWywolanie)
        {
            lock (fPanele)
                foreach (var p in fPanele.ToArray())
                    try { aWywolanie(p.Value); } catch (Exception) { fPanele.Remove(p.Key); }
        }

        public void Rejestruj()
        {
            lock (fPanele) fPanele[OperationContext.Current.SessionId] = Wolajacy;
            fDziennik.Dodaj(TypZdarzeniaLog.Informacja, 0, "Zarejestrowano panel administracyjny");
            SprawdzTerazSerwer();
        }

        public void Wyrejestruj()
        {
            lock (fPanele) fPanele.Remove(OperationContext.Current.SessionId);
        }

        public void OdswiezKonfiguracje()
        {
            fDziennik.OdczytajKonfiguracje();
            fDziennik.Dodaj(TypZdarzeniaLog.Informacja, 0, "Odczytano konfigurację, adres serwera: " + Konfig.AdresSerwera);
        }

        // As AgentPing: an agent that cannot read its database does not answer.
        public void RaportDiagnostyczny(Guid aIDWywolania)
        {
            KonfiguracjaAgent k = Konfig.KonfigAgent;
            string wersjaBazy;
            try { wersjaBazy = WersjaBazy(k); }
            catch (Exception ex)
            {
                fDziennik.Dodaj(TypZdarzeniaLog.Blad, 0, "Agent nie odczytał bazy: " + ex.Message);
                return;
            }
            Wolajacy.AgentRaportDiagnDoGUI(new AgentRaportDiagnostycznyOdpowiedz
            {
                IdWywolania = aIDWywolania.ToString(), IdPD = k.IdKlienta, WersjaBazy = wersjaBazy, TypBazyDanych = k.TypBazyDanych.ToString(),
                WersjaAgenta = typeof(SerwisWCFIPC).Assembly.GetName().Version.ToString(), WersjaSerwera = fWersjaSerwera
            });
        }

        // An agent that cannot read its database does not answer; the panel's wait runs out.
        public void AgentPing(Guid aIdWywolania)
        {
            KonfiguracjaAgent k = Konfig.KonfigAgent;
            string wersjaBazy;
            try { wersjaBazy = WersjaBazy(k); }
            catch (Exception ex)
            {
                fDziennik.Dodaj(TypZdarzeniaLog.Blad, 0, "Agent nie odczytał bazy: " + ex.Message);
                return;
            }
            Wolajacy.AgentPingDoGUI(new AgentPingOdpowiedz { IdWywolania = aIdWywolania.ToString(), IdPD = k.IdKlienta, WersjaBazy = wersjaBazy });
        }

        public void SprawdzTerazBaze(KonfiguracjaAgent aNowaKonfiguracja)
        {
            try { WersjaBazy(aNowaKonfiguracja); }
            catch (Exception ex)
            {
                fDziennik.Dodaj(TypZdarzeniaLog.Ostrzezenie, 0, "Test połączenia z bazą: " + ex.Message);
                Wolajacy.BazaStatusDoGUI(BazaStatus.NiedostepnaBazy);
                return;
            }
            Wolajacy.BazaStatusDoGUI(BazaStatus.Dostepna);
        }

        private static string WersjaBazy(KonfiguracjaAgent k)
        {
            DbConnection pol = k.TypBazyDanych == TypBazyDanychAgenta.Oracle
                ? (DbConnection)new OracleConnection(k.KonfiguracjaPolaczenia.ConnectionString)
                : new FbConnection(new FbConnectionStringBuilder(k.KonfiguracjaPolaczenia.ConnectionString)
                    { ConnectionTimeout = Math.Max(1, (int)k.CzasOczekiwaniaNaPolaczenie.TotalSeconds), Pooling = false }.ToString());
            using (pol)
            {
                pol.Open();
                return pol.ServerVersion;
            }
        }

        public bool SerwerPing(out string avOdpowiedz, out string avWersja, out bool CzySerwerDopuszczaPS)
        {
            KonfiguracjaUsluga u = Konfig;
            bool proxy;
            bool.TryParse(u.WymagaProxy, out proxy);
            bool ok = Polacz(u.AdresSerwera, proxy, u.AdresSerweraProxy, u.LoginProxy, u.HasloProxy, out avOdpowiedz, out avWersja, out CzySerwerDopuszczaPS);
            fWersjaSerwera = avWersja;
            return ok;
        }

        public bool SerwerPingNowePolaczenie(out string avOdpowiedz, out string avWersja, string aAdresSerwera, bool aWymagaProxy, string aAdresSerweraProxy, string aProxyLogin, string aProxyHaslo)
        {
            bool dopuszcza;
            bool ok = Polacz(aAdresSerwera, aWymagaProxy, aAdresSerweraProxy, aProxyLogin, aProxyHaslo, out avOdpowiedz, out avWersja, out dopuszcza);
            fWersjaSerwera = avWersja;
            return ok;
        }

        public void SprawdzTerazSerwer()
        {
            string odp, wersja;
            bool dopuszcza;
            bool ok = SerwerPing(out odp, out wersja, out dopuszcza);
            Wolajacy.SerwerStatusDoGUI(!ok ? SerwerStatus.Niepoprawne : dopuszcza ? SerwerStatus.Dostepny : SerwerStatus.KomunikacjaWstrzymana);
        }

        public bool DiagnostykaIrap(out string avDodatkoweInformacje, out string avWersja)
        {
            bool dopuszcza;
            if (fAdresIrap != null)
                return Polacz(fAdresIrap, false, null, null, null, out avDodatkoweInformacje, out avWersja, out dopuszcza) && dopuszcza;
            avDodatkoweInformacje = "Brak adresu iRap";
            avWersja = "-";
            return false;
        }

        public void SprawdzTerazIrapa()
        {
            string info, wersja;
            bool ok = DiagnostykaIrap(out info, out wersja);
            Wolajacy.IrapStatusDoGUI(new IrapPingGuiStatus { CzyJestKomunikacja = ok, DodatkoweInformacje = info });
        }

        // A two-way callback: it goes to the registered panels from its own thread, as under Mono its reply never
        // reaches the service (the wait ends at the send timeout).
        public void SprawdzWersjeSrodowiskaKlienckiego()
        {
            WersjaPlikowSrodowiska wersja = KontrolaWersji.DajWersjePlikowSrodowiska();
            IWCFIPCZwrotny[] panele;
            lock (fPanele) panele = fPanele.Values.ToArray();
            new Thread(() =>
            {
                foreach (var p in panele)
                    try { p.WersjaSrodowiskaKlienckiegoDoGUI(wersja); } catch (Exception) { }
            }) { IsBackground = true }.Start();
        }

        // Any HTTP answer means a connection; 403 means the server does not admit this retail point.
        private static bool Polacz(string aAdres, bool aProxy, string aAdresProxy, string aLogin, string aHaslo, out string avOdpowiedz, out string avWersja, out bool avDopuszcza)
        {
            avWersja = "-";
            avDopuszcza = false;
            try
            {
                var zadanie = (HttpWebRequest)WebRequest.Create(aAdres);
                zadanie.Timeout = 10000;
                zadanie.Proxy = aProxy ? new WebProxy(aAdresProxy) { Credentials = new NetworkCredential(aLogin, aHaslo) } : null;
                HttpWebResponse odp;
                try { odp = (HttpWebResponse)zadanie.GetResponse(); }
                catch (WebException ex) when (ex.Response != null) { odp = (HttpWebResponse)ex.Response; }
                using (odp)
                {
                    avOdpowiedz = (int)odp.StatusCode + " " + odp.StatusDescription;
                    avWersja = odp.Headers["Server"] ?? "-";
                    avDopuszcza = odp.StatusCode != HttpStatusCode.Forbidden;
                }
                return true;
            }
            catch (Exception ex)
            {
                avOdpowiedz = ex.Message;
                return false;
            }
        }
    }
}
