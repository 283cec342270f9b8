/*
 * Runs the admin panel's logic against a live environment. Srodowisko, one instance shared by all
 * PanelTesty tests through IClassFixture, finds free ports, moves the test config's single WCF
 * endpoint to one of them, creates a Firebird database, answers every HTTP request with 200,
 * writes the panel configuration and starts ZSDKlient.exe under mono as its own process. Panel
 * implements the IPC callback contract: it stores callbacks in a locked list that tests wait on
 * with Czekaj and hands agent ping and report replies to its Diagnostyka. Parallel test runs are
 * switched off for the assembly because the tests share the configuration file, the
 * ManagerKonfiguracji singleton and the one service process.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.Threading;
using System.Xml.Linq;
using FirebirdSql.Data.FirebirdClient;
using PanelAdmin.Logika;
using PanelAdmin.Logika.Diagnostyka;
using PanelAdmin.SerwisIPC;
using Wspolny.Komunikaty;
using Wspolny.Logika.DziennikiZdarzen;
using Wspolny.Logika.Konfiguracja;
using Xunit;
using ZSDKlient.Logika.IPC;
using ZSDKlient.Logika.IPC.Ustawienia;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PanelAdmin.Tests
{
    // The client service's stand-in (its own process, as the service is) on a free port, the panel's endpoint in the
    // test's config moved to it; an HTTP listener as the central server and iRap; a Firebird database as the agent's.
    public class Srodowisko : IDisposable
    {
        /// <summary>
        /// Unique per fixture; its file name also names the database file under /tmp.
        /// </summary>
        public readonly string Katalog = Path.Combine(Path.GetTempPath(), "panel_" + Guid.NewGuid().ToString("N"));
        public readonly string Baza, AdresHttp;
        public readonly string WersjaBazy;
        private readonly HttpListener fHttp;
        private readonly Process fUsluga;

        /// <summary>
        /// Binding port 0 lets the OS pick a free port; the listener is stopped at once so the port
        /// is free for whoever uses it next.
        /// </summary>
        public static int WolnyPort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        /// <summary>
        /// Static, and returning its result through domain data, so DoCallBack can run it in the
        /// other domain and GetData can read the boxed int back here.
        /// </summary>
        private static void WolnyPortDoDomeny() => AppDomain.CurrentDomain.SetData("port", WolnyPort());

        public Srodowisko()
        {
            // Mono reads the configuration once, at the first socket (RefreshSection does nothing), so the port
            // is found in another domain and the endpoint moved to it before this domain reads anything.
            AppDomain domena = AppDomain.CreateDomain("port", null, AppDomain.CurrentDomain.SetupInformation);
            domena.DoCallBack(WolnyPortDoDomeny);
            int port = (int)domena.GetData("port");
            // The helper domain is no longer needed once the port has been read out.
            AppDomain.Unload(domena);
            string config = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;
            XDocument xml = XDocument.Load(config);
            // Single() requires the config to hold exactly one endpoint element, or it throws.
            xml.Descendants("endpoint").Single().SetAttributeValue("address", UstawieniaIPC.Adres(port));
            // Written to disk before this domain opens any socket, so the new address is what gets
            // read.
            xml.Save(config);

            AdresHttp = "http://127.0.0.1:" + WolnyPort() + "/";
            Directory.CreateDirectory(Katalog);
            Baza = "/tmp/" + Path.GetFileName(Katalog) + ".fdb";
            FbConnection.CreateDatabase(Polaczenie(Baza));
            // Opened once only to read the server version, which tests compare with what the agent
            // reports.
            using (var pol = new FbConnection(Polaczenie(Baza))) { pol.Open(); WersjaBazy = pol.ServerVersion; }

            fHttp = new HttpListener();
            fHttp.Prefixes.Add(AdresHttp);
            fHttp.Start();
            // Answers every request, whatever its path, with an empty 200; a background thread, so
            // it does not keep the test process alive.
            new Thread(() => { while (true) using (var odp = fHttp.GetContext().Response) odp.StatusCode = 200; }) { IsBackground = true }.Start();

            var mk = ManagerKonfiguracji.DajInstancje();
            // Deleting the file first means the read cannot pick up a file left by an earlier run.
            File.Delete(PlikKonfiguracji);
            mk.OdczytajKonfiguracje();
            mk.KonfigUsluga.AdresSerwera = AdresHttp + "serwer/";
            mk.KonfigUsluga.WlaczLogPlikTekst = mk.KonfigUsluga.WlaczLogPlikXML = "false";
            mk.KonfigUsluga.KonfigAgent.KonfiguracjaFirebird.ZrodloDanych = Baza;
            // Saved before the service starts, so it reads the listener's server address, logging
            // switched off and the new database as the agent's data source.
            mk.ZapiszKonfiguracje();
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ZSDKlient.exe");
            // The service gets the IPC port and the listener's irap/ address as arguments; stdout
            // is redirected so it can be read.
            fUsluga = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" " + port + " " + AdresHttp + "irap/") { UseShellExecute = false, RedirectStandardOutput = true });
            // Blocks until the service writes its first line, so tests begin only after it has
            // started.
            fUsluga.StandardOutput.ReadLine();
            // Drains the rest of the output so a full pipe cannot block the service.
            new Thread(() => fUsluga.StandardOutput.ReadToEnd()) { IsBackground = true }.Start();
        }

        public static string PlikKonfiguracji => Path.Combine(Path.GetDirectoryName(new Uri(typeof(ManagerKonfiguracji).Assembly.CodeBase).LocalPath), "Konfiguracja.XML");

        /// <summary>
        /// Pooling=false makes each closed connection really close instead of staying in a pool.
        /// </summary>
        public static string Polaczenie(string aBaza) => "DataSource=127.0.0.1;Database=" + aBaza + ";User=SYSDBA;Password=masterkey;Pooling=false";

        public void Dispose()
        {
            // Stops the service before the database it uses is dropped and the files are deleted.
            fUsluga.Kill();
            fUsluga.WaitForExit();
            fHttp.Close();
            FbConnection.DropDatabase(Polaczenie(Baza));
            File.Delete(PlikKonfiguracji);
            Directory.Delete(Katalog, true);
        }
    }

    // Receives the service's callbacks as MainWindow does: agent answers go to Diagnostyka, the rest is kept.
    [CallbackBehavior(UseSynchronizationContext = false, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class Panel : WCFIPCCallback
    {
        /// <summary>
        /// Every callback not handed to Diagnostyka ends up here; reads and writes lock the list
        /// itself.
        /// </summary>
        private readonly List<object> fOdebrane = new List<object>();
        public readonly Diagnostyka Diagnostyka = new Diagnostyka();

        public Panel()
        {
            // Diagnostyka gets this object as its IPC instance context; agent status changes go to
            // a handler that does nothing, ping results and diagnostic states go to the list.
            Diagnostyka.InstanceContextObiektIPC = this;
            Diagnostyka.OnAgentStatusChange += s => { };
            Diagnostyka.OnAgentPing += Dodaj;
            Diagnostyka.OnLogDiagnostykaStatusChange += s => Dodaj(s);
        }

        public void Dodaj(object o)
        {
            // PulseAll wakes any Czekaj waiting on the list.
            lock (fOdebrane) { fOdebrane.Add(o); Monitor.PulseAll(fOdebrane); }
        }

        /// <summary>
        /// Returns the oldest stored item of type T that meets the condition and removes it, so a
        /// later wait cannot take it again; otherwise it waits up to 200 ms for a pulse and
        /// retries, failing the test after 20 s with the missing type's name. Non-matching items
        /// stay in the list.
        /// </summary>
        public T Czekaj<T>(Func<T, bool> aWarunek)
        {
            lock (fOdebrane)
                for (DateTime koniec = DateTime.Now.AddSeconds(20); ; Monitor.Wait(fOdebrane, 200))
                {
                    int i = fOdebrane.FindIndex(o => o is T && aWarunek((T)o));
                    if (i >= 0) { var t = (T)fOdebrane[i]; fOdebrane.RemoveAt(i); return t; }
                    Assert.True(DateTime.Now < koniec, "Brak " + typeof(T).Name);
                }
        }

        public void SerwerStatusDoGUI(SerwerStatus aTest) => Dodaj(aTest);
        public void BazaStatusDoGUI(BazaStatus aTest) => Dodaj(aTest);
        public void IrapStatusDoGUI(IrapPingGuiStatus aIrapStatus) => Dodaj(aIrapStatus);
        public void InfoDziennikaDoGUI(ZdarzenieDziennika aInfo) => Dodaj(aInfo);
        /// <summary>
        /// Agent replies go to Diagnostyka so its waits for a ping or report can end, not to the
        /// list.
        /// </summary>
        public void AgentPingDoGUI(AgentPingOdpowiedz aAgentPing) => Diagnostyka.PotwierdzOdebraniePinga(aAgentPing);
        public void AgentRaportDiagnDoGUI(AgentRaportDiagnostycznyOdpowiedz aRaport) => Diagnostyka.PotwierdzOdebranieRaportuDiagn(aRaport);
        public void WersjaSrodowiskaKlienckiegoDoGUI(WersjaPlikowSrodowiska aWersja) => Dodaj(aWersja);
        public void ZmianaKonfiguracjiDoGUI(KeyValuePair<string, object> aZmiana) => Dodaj(aZmiana);
    }

    public class PanelTesty : IClassFixture<Srodowisko>
    {
        private readonly Srodowisko fSrodowisko;
        /// <summary>
        /// A new Panel per test, since xUnit builds a new PanelTesty for each test while Srodowisko
        /// is shared.
        /// </summary>
        private readonly Panel fPanel = new Panel();

        public PanelTesty(Srodowisko aSrodowisko)
        {
            fSrodowisko = aSrodowisko;
        }

        /// <summary>
        /// Reads the live singleton, so a change made through it is saved by the next
        /// ZapiszKonfiguracje.
        /// </summary>
        private static KonfiguracjaAgent Agent => ManagerKonfiguracji.DajInstancje().KonfigUsluga.KonfigAgent;

        // Saves the configuration and tells the service, as MainWindow.ZapiszKonfiguracje does.
        private void ZapiszIPowiadomUsluge()
        {
            // Saved first, then OdswiezKonfiguracje makes the service read the new file.
            ManagerKonfiguracji.DajInstancje().ZapiszKonfiguracje();
            using (var klient = new WCFIPCClient(new InstanceContext(fPanel)))
                klient.OdswiezKonfiguracje();
        }

        [Fact]
        public void MonitorUslugiWidziUslugePrzezIPCAktualizatoraBrak()
        {
            var monitor = MonitorUslugi.DajMonitorUslugi();
            monitor.OnUslugaStatusChange += (s, a) => fPanel.Dodaj(a.Status);
            monitor.WlaczMonitorUslugi();
            Assert.Equal(UslugaStatus.Uruchomiona, fPanel.Czekaj<UslugaStatus>(s => true));
            monitor.WylaczMonitorUslugi();
            // No updater service runs in this environment, so its monitor reports it as not
            // installed.
            Assert.Equal(UslugaStatus.NieZainstalowana, MonitorUslugiAkt.DajMonitorUslugi().Status);
        }

        [Fact]
        public void ZapisanaKonfiguracjaTrafiaDoUslugi()
        {
            // A unique address per run means the awaited log event can only come from this save.
            string adres = fSrodowisko.AdresHttp + "serwer/" + Guid.NewGuid().ToString("N");
            ManagerKonfiguracji.DajInstancje().KonfigUsluga.AdresSerwera = adres;
            ManagerKonfiguracji.DajInstancje().ZapiszKonfiguracje();
            using (var klient = new WCFIPCClient(new InstanceContext(fPanel)))
            {
                // Registering makes the service send its log events to this Panel; Wyrejestruj
                // undoes it before the client is disposed.
                klient.Rejestruj();
                klient.OdswiezKonfiguracje();
                fPanel.Czekaj<ZdarzenieDziennika>(z => z.Komunikat == "Odczytano konfigurację, adres serwera: " + adres);
                klient.Wyrejestruj();
            }
        }

        [Fact]
        public void TestujeSerwerBazeIIrapa()
        {
            Diagnostyka d = fPanel.Diagnostyka;
            string odp, wersja, czas;
            Assert.True(d.PingSerwer(out odp, out wersja, out czas, fSrodowisko.AdresHttp, false, "", "", ""));
            Assert.Equal("200 OK", odp);
            Assert.NotEqual("", czas);
            // A fresh free port has no listener, so the ping fails and the version comes back as
            // "-".
            Assert.False(d.PingSerwer(out odp, out wersja, out czas, "http://127.0.0.1:" + Srodowisko.WolnyPort() + "/", false, "", "", ""));
            Assert.Equal("-", wersja);

            double czasIrap;
            Assert.True(d.PingIrap(out czasIrap, out odp, out wersja));

            // A 1 s connection timeout keeps the failing database case short.
            var konfig = new KonfiguracjaAgent { TypBazyDanych = Wspolny.DAL.TypBazyDanychAgenta.Firebird, CzasOczekiwaniaNaPolaczenie = TimeSpan.FromSeconds(1), KonfiguracjaPolaczenia = Agent.KonfiguracjaFirebird };
            Assert.Equal(UslugaStatus.Uruchomiona, d.TestujPolaczenieDoBazy(konfig));
            // TestujPolaczenieDoBazy returns only the service status; the database status arrives
            // later through BazaStatusDoGUI.
            Assert.Equal(BazaStatus.Dostepna, fPanel.Czekaj<BazaStatus>(b => true));
            // The ".brak" suffix names a database file that was never created.
            konfig.KonfiguracjaPolaczenia = new KonfiguracjaPolaczeniaFirebird { NazwaSerwera = "127.0.0.1", ZrodloDanych = fSrodowisko.Baza + ".brak", User = "SYSDBA", Haslo = "masterkey", Dialekt = 3 };
            d.TestujPolaczenieDoBazy(konfig);
            Assert.Equal(BazaStatus.NiedostepnaBazy, fPanel.Czekaj<BazaStatus>(b => true));
        }

        [Fact]
        public void PingAgentaIJegoRaportBezBazy()
        {
            Diagnostyka d = fPanel.Diagnostyka;
            d.PingAgent("");
            // The ping result reaches the list through OnAgentPing.
            PingAgentArgs ping = fPanel.Czekaj<PingAgentArgs>(p => true);
            Assert.True(ping.PolaczenieUdane);
            Assert.EndsWith("Wersja bazy danych: " + fSrodowisko.WersjaBazy, ping.Status);
            Assert.Equal(fSrodowisko.WersjaBazy, d.DajWersjeSrodowiska().WersjaBDPunktuDetal);

            // The agent cannot read its database: neither the ping nor the report is answered, the panel's waits run out.
            Agent.KonfiguracjaFirebird.ZrodloDanych = fSrodowisko.Baza + ".brak";
            ZapiszIPowiadomUsluge();
            try
            {
                d.PingAgent("");
                Assert.Equal(Teksty.PrzekroczonyCzasOdpAgent, fPanel.Czekaj<PingAgentArgs>(p => true).Status);
                var kroki = new List<LogDiagnostyka>();
                d.OnLogDiagnostykaChange += kroki.Add;
                d.UruchomDiagnostyke();
                // Replies to other pings that come while the diagnostics wait for the report.
                for (int i = 0; i < 10; i++, Thread.Sleep(250))
                    fPanel.AgentPingDoGUI(new AgentPingOdpowiedz { IdWywolania = Guid.NewGuid().ToString() });
                // The end of diagnostics reaches the list through OnLogDiagnostykaStatusChange.
                fPanel.Czekaj<DiagnostykaStan>(s => s == DiagnostykaStan.Zakonczony);
                Assert.Contains(kroki, k => k.Wlasciciel == WlascicielZdarzenia.PolaczenieAgentaZBaza && k.Komunikat == Teksty.PolBDNiepoprawne);
                Assert.Equal(Teksty.PorblemOdczytuNumeruWersji, d.DajWersjeSrodowiska().WersjaBDPunktuDetal);
            }
            finally
            {
                Agent.KonfiguracjaFirebird.ZrodloDanych = fSrodowisko.Baza;
                ZapiszIPowiadomUsluge();
            }
        }

        [Fact]
        public void DiagnostykaZapisujeRaportHTML()
        {
            var kroki = new List<LogDiagnostyka>();
            // Subscribed before the run so every step is collected.
            fPanel.Diagnostyka.OnLogDiagnostykaChange += kroki.Add;
            fPanel.Diagnostyka.UruchomDiagnostyke();
            fPanel.Czekaj<DiagnostykaStan>(s => s == DiagnostykaStan.Zakonczony);

            // Only the updater service is missing here.
            Assert.Equal(new[] { WlascicielZdarzenia.PolaczenieZUslugaAkt }, kroki.Where(k => k.StatusWlasciciel == DiagnStatus.Niepoprawny).Select(k => k.Wlasciciel).ToArray());
            string plik = Path.Combine(fSrodowisko.Katalog, "raport.html");
            fPanel.Diagnostyka.ZapiszDoPliku(plik);
            string html = File.ReadAllText(plik);
            Assert.Contains("<td>" + string.Format(Teksty.WersjaBD, fSrodowisko.WersjaBazy) + "</td>", html);
            Assert.Contains(string.Format(Teksty.WersjaKlienta, "KS-LanlaVex", "2024.2.0.0"), html);
        }

        [Fact]
        public void WersjeSrodowiskaIPlikow()
        {
            Diagnostyka d = fPanel.Diagnostyka;
            WersjaSrodowiska w = d.DajWersjeSrodowiska();
            Assert.Equal(fSrodowisko.WersjaBazy, w.WersjaBDPunktuDetal);
            Assert.Equal("2024.2.0.0", w.WersjaSrodowiskaKlienckiego);
            Assert.Equal("-", w.WersjaAktualizatora);

            WersjaPlikowSrodowiska pliki;
            using (var klient = new WCFIPCClient(new InstanceContext(fPanel)))
            {
                klient.Rejestruj();
                // The file list arrives later as a WersjaPlikowSrodowiska callback, so the client
                // stays registered until it is taken.
                Assert.Equal(UslugaStatus.Uruchomiona, d.PobierzWersjePlikowSrodowiska());
                pliki = fPanel.Czekaj<WersjaPlikowSrodowiska>(p => true);
                klient.Wyrejestruj();
            }
            // Both the names and their order are checked.
            Assert.Equal(new[] { "Wspolny.dll", "PanelAdmin.exe" }, pliki.WykazAssembly.Select(a => a.Nazwa));
            // File versions reported by the service must equal those from the panel's own check,
            // in the same order.
            Assert.Equal(pliki.WykazAssembly.Select(a => a.WersjaPliku), d.SprawdzWersjePlikowSrodowiska().WykazAssembly.Select(a => a.WersjaPliku));
        }
    }
}
