/*
 * Runs the updater service and a single update pass end to end in a temporary setup from
 * TestAktualizatora. Each test writes a configuration with Konfiguruj and may host a WCF metadata
 * service on the same port through Serwer, with schemas built by Schematy. It then either starts
 * Usluga and polls the log with Czekaj and Ile, or loads the configuration itself and calls
 * ProcesAktualizatora.Wykonaj. The assertions read the log text, the installation folder and the
 * saved configuration files. xUnit builds a new instance per test, so the constructor and the port
 * run again for every test.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.ServiceModel;
using System.Text.RegularExpressions;
using System.Threading;
using Aktualizator;
using AktualizatorWspolne.Konfiguracja;
using UslugaAktualizacji;
using UslugaAktualizacji.AkcjeInstalacjiKomponentu;
using UslugaAktualizacji.MetadanePlikow;
using Xunit;

public class AktualizatorTesty : TestAktualizatora
{
    /// <summary>
    /// Wraps the service's start and stop hooks in public methods, so a test can run the service
    /// lifecycle in-process without a service host.
    /// </summary>
    class Usluga : Aktualizator.Aktualizator
    {
        public void Start() => OnStart(new string[0]);
        public void Stop() => OnStop();
    }

    /// <summary>
    /// Picked once per instance and shared by Konfiguruj's address and Serwer's host, so the
    /// updater calls exactly the service the test opened.
    /// </summary>
    readonly int port = WolnyPort();

    public AktualizatorTesty()
    {
        // Gives every test a minimal konfiguracja.xml in inst; the install test later expects a
        // WersjaSrodowiska element to have been written into this file.
        File.WriteAllText(Path.Combine(inst, "konfiguracja.xml"), "<Konfiguracja />");
    }

    /// <summary>
    /// Counts literal occurrences in the whole log text; Regex.Escape keeps dots or brackets in the
    /// text from acting as patterns, e.g. two pass entries give 2.
    /// </summary>
    int Ile(string tekst) => Regex.Matches(Log(), Regex.Escape(tekst)).Count;

    /// <summary>
    /// The address is always loopback on this instance's port plus /Aktualizacje, with no extra
    /// entries for the third list; interval, schedule hour and flag are passed through as given.
    /// </summary>
    void Konfiguruj(string interwal, string harmonogram, bool wylaczony, params string[] systemy)
        => ZapiszKonfiguracje("http", $"http://127.0.0.1:{port}/Aktualizacje", new string[0], systemy, interwal, harmonogram, wylaczony);

    // The update server's metadata service, backed by the file-based repository of 002.
    void Serwer(SchematyWersji schematy)
    {
        // Built with a null argument and given a schema list holding only these schemas, so the
        // server knows no other system (a pass for "Brak" fails).
        var repo = new RepozytoriumBinarneWersji(null) { fListaSchematow = new List<SchematyWersji> { schematy } };
        var host = new ServiceHost(repo, new Uri($"http://127.0.0.1:{port}/Aktualizacje"));
        serwery.Add(host);
        // WCF demands single-instance mode when ServiceHost is given an existing object, otherwise
        // Open throws.
        host.Description.Behaviors.Find<ServiceBehaviorAttribute>().InstanceContextMode = InstanceContextMode.Single;
        host.AddServiceEndpoint(typeof(IMetadaneWersji), new BasicHttpBinding(), "Metadane");
        host.Open();
    }

    // System "Apteka" 1.0: component Klient adds the folder bin (and removes it on uninstall),
    // component Raporty runs the given actions.
    static SchematyWersji Schematy(params AkcjaInstalacjiKomponentu[] raporty)
    {
        var s = new SchematyWersji { Nazwa = "Apteka", Wersje = new List<InfoWersjiSystemu>() };
        var k1 = new InfoInstalacjiWersjiKomponentu { Duza = 1 };
        k1.AkcjeInstalacji.AkcjeWlasciwe.Add(new DodajFolder { Nazwa = "bin", Sciezka = "|instalacja|" });
        k1.AkcjeDezinstalacji.AkcjeWlasciwe.Add(new UsunFolder { Sciezka = "|instalacja|\\bin", GdyNiepusty = EKonflikt.Wykonaj });
        var r1 = new InfoInstalacjiWersjiKomponentu { Duza = 1 };
        // Raporty's actions become its proper install actions, which run after Klient's in the
        // tests that expect its folder "bin" to exist already.
        r1.AkcjeInstalacji.AkcjeWlasciwe.AddRange(raporty);
        s.Komponenty.Add(new InfoKomponentu { Nazwa = "Klient", Wersje = { k1 } });
        s.Komponenty.Add(new InfoKomponentu { Nazwa = "Raporty", Wersje = { r1 } });
        s.Wersje.Add(new InfoWersjiSystemu { Duza = 1, Komponenty = { new IdKomponentu("Klient", new WersjaWewnetrzna(1, 0, 0, 0)), new IdKomponentu("Raporty", new WersjaWewnetrzna(1, 0, 0, 0)) } });
        return s;
    }

    void Czekaj(Func<bool> warunek)
    {
        // Polls every 100 ms for at most 300 tries (about 30 s) and returns quietly on timeout, so
        // a missed condition shows up in the assertions that follow.
        for (int i = 0; i < 300 && !warunek(); i++) Thread.Sleep(100);
    }

    [Fact]
    public void Usluga_StartujeWykonujeProcesCoInterwalIZatrzymujeSie()
    {
        Konfiguruj("1", "12:00", true, "Apteka");
        var usluga = new Usluga();
        usluga.Start();
        // Two checks are needed to show that a pass repeats at the interval, not just the one made
        // at start.
        Czekaj(() => Ile("Sprawdzanie aktualizacji systemu Apteka") >= 2);
        usluga.Stop();
        var log = Log();
        Assert.Contains("Usługa aktualizatora została uruchomiona", log);
        Assert.True(Ile("Sprawdzanie aktualizacji systemu Apteka") >= 2);
        // No server: each pass ends in the log with the failed call.
        Assert.Contains("Aktualizacja systemu Apteka nie powiodła się", log);
        Assert.Contains("EndpointNotFoundException", log);
        // After TrimEnd the stop message has to be the final log text, so no pass may be logged
        // after Stop returns.
        Assert.EndsWith("Usługa aktualizatora została zatrzymana", log.TrimEnd());
    }

    [Fact]
    public void Usluga_ZHarmonogramemPoStarcieCzekaNaGodzine()
    {
        // 0:00 has passed: the pass at start is also that day's scheduled one; no other follows.
        Konfiguruj("1", "0:00", false, "Apteka");
        var usluga = new Usluga();
        usluga.Start();
        // Waiting for two schedule messages proves that passes came due after the first one and
        // were skipped, which makes the count of exactly one check meaningful.
        Czekaj(() => Ile("Nie wykonano żadnych operacji ze względu na harmonogram") >= 2);
        usluga.Stop();
        Assert.Equal(1, Ile("Sprawdzanie aktualizacji systemu Apteka"));
    }

    [Fact]
    public void Usluga_BlednaKonfiguracjaTrafiaDoDziennika()
    {
        // The interval is not a number, so start fails; Stop must still work after a failed start.
        Konfiguruj("co minutę", "12:00", true, "Apteka");
        var usluga = new Usluga();
        usluga.Start();
        usluga.Stop();
        Assert.Contains("Nie udało się uruchomić usługi", Log());
        Assert.Equal(0, Ile("Sprawdzanie aktualizacji"));
    }

    [Fact]
    public void Usluga_BlednaGodzinaHarmonogramuNieZatrzymujeUslugi()
    {
        // An hour without minutes does not stop the service: passes still follow the interval.
        Konfiguruj("1", "12", true, "Apteka");
        var usluga = new Usluga();
        usluga.Start();
        Czekaj(() => Ile("Sprawdzanie aktualizacji systemu Apteka") >= 2);
        usluga.Stop();
        Assert.True(Ile("Sprawdzanie aktualizacji systemu Apteka") >= 2);
        Assert.EndsWith("Usługa aktualizatora została zatrzymana", Log().TrimEnd());
    }

    [Fact]
    public void Proces_InstalujeKazdySystemPrzezWszystkieKroki()
    {
        // "Brak" is unknown to the server: its pass fails alone, Apteka is installed.
        Konfiguruj("300", "12:00", true, "Brak", "Apteka");
        Serwer(Schematy(new DodajFolder { Nazwa = "raporty", Sciezka = "|instalacja|" }));
        // Wykonaj is called directly here, so the configuration is loaded and file logging
        // switched on beforehand.
        Konfiguracja.Wczytaj();
        Dziennik.WlaczZapisDoPliku();
        new ProcesAktualizatora().Wykonaj();

        Assert.Contains("Aktualizacja systemu Brak nie powiodła się", Log());
        Assert.Equal(0, Ile("Aktualizacja systemu Apteka nie powiodła się"));
        // The downloaded schemas are stored under work/Schematy as <system>_schematy.bin.
        Assert.True(File.Exists(Path.Combine(work, "Schematy", "Apteka_schematy.bin")));
        Assert.True(Directory.Exists(Path.Combine(inst, "bin")) && Directory.Exists(Path.Combine(inst, "raporty")));
        var system = Konfiguracja.DajInstancje().KontekstAktualizatora.Systemy["Apteka"];
        Assert.Equal(new WersjaWewnetrzna(1, 0, 0, 0), system.Wersja);
        Assert.Equal(-3, system.AdresyKwKomponentow["Klient"]);
        Assert.Contains("<Wersja>1.0.0.0</Wersja>", File.ReadAllText(Path.Combine(katalog, "Konfiguracja.xml")));
        Assert.Contains("<WersjaSrodowiska>1.0.0.0</WersjaSrodowiska>", File.ReadAllText(Path.Combine(inst, "konfiguracja.xml")));

        // The next pass surveys the installed components and finds nothing to change.
        Directory.Delete(Path.Combine(inst, "raporty"));
        new ProcesAktualizatora().Wykonaj();
        Assert.Equal(0, Ile("Aktualizacja systemu Apteka nie powiodła się"));
        Assert.True(Directory.Exists(Path.Combine(inst, "raporty")));
    }

    [Fact]
    public void Proces_BladInstalacjiWycofujeZmienioneKomponenty()
    {
        // Raporty fails on the folder Klient has just added: Klient's change is rolled back.
        Konfiguruj("300", "12:00", true, "Apteka");
        // Raporty tries to add "bin" with GdyJuzIstnieje set to Blad; Klient has just created it,
        // so Raporty's install fails.
        Serwer(Schematy(new DodajFolder { Nazwa = "bin", Sciezka = "|instalacja|", GdyJuzIstnieje = EKonflikt.Blad }));
        Konfiguracja.Wczytaj();
        Dziennik.WlaczZapisDoPliku();
        new ProcesAktualizatora().Wykonaj();

        Assert.Contains("Instalacja systemu Apteka nie powiodła się, zmiany zostaną wycofane", Log());
        Assert.Contains("DodajFolder: Podany folder już istnieje", Log());
        Assert.Contains("Wycofano zmianę wersji systemu Apteka do wersji 0.0.0.0", Log());
        // "bin" being gone shows Klient's uninstall actions ran during the rollback.
        Assert.False(Directory.Exists(Path.Combine(inst, "bin")));
        Assert.Equal(new WersjaWewnetrzna(), Konfiguracja.DajInstancje().KontekstAktualizatora.Systemy["Apteka"].Wersja);
    }

    [Fact]
    public void Proces_BladAkcjiKoncowejWycofujeAkcjeWlasciweKomponentu()
    {
        // Raporty adds its folder, then its final action fails: both components are rolled back.
        Konfiguruj("300", "12:00", true, "Apteka");
        var s = Schematy(new DodajFolder { Nazwa = "raporty", Sciezka = "|instalacja|" });
        // Index 1 is Raporty, since Schematy adds Klient first; its only version is taken.
        var r1 = s.Komponenty[1].Wersje[0];
        r1.AkcjeInstalacji.AkcjeKoncowe.Add(new UslugaAktualizacji.AkcjeInstalacjiKomponentu.AkcjeDodatkowe.OdinstalujUsluge { Nazwa = "brak" });
        // Gives the rollback an uninstall action that removes the folder Raporty added.
        r1.AkcjeDezinstalacji.AkcjeWlasciwe.Add(new UsunFolder { Sciezka = "|instalacja|\\raporty", GdyNiepusty = EKonflikt.Wykonaj });
        // The uninstall preliminary action runs a script that leaves a mark.
        r1.AkcjeDezinstalacji.AkcjeWstepne.Add(new UslugaAktualizacji.AkcjeInstalacjiKomponentu.AkcjeDodatkowe.UruchomProces { Nazwa = "wycofanie.exe", Sciezka = katalog });
        string znacznik = Path.Combine(katalog, "wycofano.txt");
        File.WriteAllText(Path.Combine(katalog, "wycofanie.exe"), "#!/bin/sh\necho x > " + znacznik + "\n");
        // The script only runs on a Unix-like system; chmod marks it executable so it can be
        // started as a process.
        Process.Start("chmod", "+x " + Path.Combine(katalog, "wycofanie.exe")).WaitForExit();
        Serwer(s);
        Konfiguracja.Wczytaj();
        Dziennik.WlaczZapisDoPliku();
        new ProcesAktualizatora().Wykonaj();

        Assert.Contains("Wycofano zmianę wersji systemu Apteka do wersji 0.0.0.0", Log());
        Assert.False(Directory.Exists(Path.Combine(inst, "bin")));
        Assert.False(Directory.Exists(Path.Combine(inst, "raporty")));
        // The script's process may finish after Wykonaj returns, so the marker is polled for up to
        // 5 s.
        for (int i = 0; i < 50 && !File.Exists(znacznik); i++) Thread.Sleep(100);
        Assert.True(File.Exists(znacznik));
    }

    [Fact]
    public void Proces_UszkodzonyZapisPobranychTrafiaDoDziennikaIZostaje()
    {
        Konfiguruj("300", "12:00", true, "Apteka");
        Konfiguracja.Wczytaj();
        Dziennik.WlaczZapisDoPliku();
        // The data file sits in a Dane folder next to the DaneInstalacji assembly; the test
        // truncates it and the finally block restores the saved text so later tests see the real
        // file.
        string dane = Path.Combine(Path.GetDirectoryName(typeof(DaneInstalacji.Model.DaneInstalcjiKontekstNowy).Assembly.Location), "Dane", "DaneInstalacjiKonfiguracja.xml");
        string bylo = File.ReadAllText(dane);
        File.WriteAllText(dane, "<DaneInstalacjiDataSet><PlikSet>");
        try
        {
            new ProcesAktualizatora().Wykonaj();
            Assert.Contains("Wystapił błąd podczas wywołania procesu aktualizacji", Log());
            // The broken content must still be there: the pass logs the error and leaves the file
            // as it was.
            Assert.Equal("<DaneInstalacjiDataSet><PlikSet>", File.ReadAllText(dane));
        }
        finally { File.WriteAllText(dane, bylo); }
    }
}
