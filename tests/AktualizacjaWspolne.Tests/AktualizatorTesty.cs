/*
 * Tests shared updater parts: the XML configuration singleton and its registry copy, the event log
 * and its file output, and the installation data store that remembers downloaded files. WKatalogu
 * gives each test a new temporary folder and removes it afterwards, and SchematyTesty reuses it.
 * Konfiguracja keeps its instance and custom path in statics, so the configuration tests reset
 * them in finally for the tests that follow.
 */
using System;
using System.IO;
using System.Linq;
using AktualizatorWspolne.Dziennik;
using AktualizatorWspolne.Kontekst;
using AktualizatorWspolne.Konfiguracja;
using DaneInstalacji.Encje;
using DaneInstalacji.Model;
using UslugaAktualizacji;
using Xunit;

public class AktualizatorTesty
{
    /// <summary>
    /// Deletes the folder recursively whether the test passes or throws.
    /// </summary>
    internal static void WKatalogu(Action<string> test)
    {
        var katalog = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;
        try { test(katalog); }
        finally { Directory.Delete(katalog, true); }
    }

    /// <summary>
    /// Modul_x0020_A is the XML name encoding of a space and is expected back as "Modul A"; KwId is
    /// the element the missing-element test removes.
    /// </summary>
    const string KonfiguracjaXml = @"<Konfiguracja>
 <KontekstAktualizatora>
  <Systemy><System Nazwa=""Apteka""><Wersja>1.2</Wersja>
   <AdresyKwKomponentow><Klient>5</Klient><Modul_x0020_A>-3</Modul_x0020_A></AdresyKwKomponentow>
   <InformacjeWersjiSystemu><FolderMitaria>m</FolderMitaria><FolderInstalacji>i</FolderInstalacji><NazwaPliku>konfiguracja.xml</NazwaPliku><ElementGlowny>Konfiguracja</ElementGlowny><ElementWersji>WersjaSrodowiska</ElementWersji></InformacjeWersjiSystemu>
   <TrybAktualizacji>WszystkoAutomatycznie</TrybAktualizacji><TypBazyDanych>Firebird</TypBazyDanych></System></Systemy>
  <ProtokolKomunikacyjny>http</ProtokolKomunikacyjny><GlownySerwer>http://127.0.0.1:8080</GlownySerwer>
  <SerweryDodatkowe><SerwerDodatkowy>http://127.0.0.1:8081</SerwerDodatkowy></SerweryDodatkowe>
  <KatalogRoboczy>/tmp/akt</KatalogRoboczy><KatalogTymczasowy>tmp</KatalogTymczasowy><KatalogInstalacji>/opt/apteka</KatalogInstalacji>
  <KatalogPobierania>Pliki</KatalogPobierania><KwId>7</KwId>
 </KontekstAktualizatora>
 <KonfiguracjaBazyDanych><TypBazyDanych>Firebird</TypBazyDanych>
  <KonfigPolFirebird><DataSource>127.0.0.1</DataSource><Database>/tmp/a.fdb</Database><UserId>SYSDBA</UserId><Password>masterkey</Password><Dialect>3</Dialect></KonfigPolFirebird>
 </KonfiguracjaBazyDanych>
 <Harmonogram><InterwalOdpytywania>300</InterwalOdpytywania><GodzinaHarmonogramu>14:30</GodzinaHarmonogramu><HarmonogramWylaczony>True</HarmonogramWylaczony></Harmonogram>
</Konfiguracja>";

    [Fact]
    public void Konfiguracja_WczytanaIZapisanaZachowujeWszystkieCzesci() => WKatalogu(katalog =>
    {
        File.WriteAllText(Path.Combine(katalog, "Konfiguracja.xml"), KonfiguracjaXml);
        // The file is read from and saved to this folder instead of beside the assembly.
        Konfiguracja.SciezkaNiestandardowa = katalog;
        try
        {
            Konfiguracja.Wczytaj();
            var k = Konfiguracja.DajInstancje();
            // One value is edited, so the round trip shows that saved changes survive, not only
            // the loaded file.
            k.KontekstAktualizatora.GlownySerwer = "https://127.0.0.1:8443";
            Konfiguracja.Zapisz();
            // Dropping the instance makes the checks below read the saved file anew.
            Konfiguracja.fKonfiguracja = null;
            Konfiguracja.Wczytaj();
            k = Konfiguracja.DajInstancje();

            var ctx = k.KontekstAktualizatora;
            var system = ctx.Systemy["Apteka"];
            Assert.Equal(new WersjaWewnetrzna(1, 2, 0, 0), system.Wersja);
            Assert.Equal(new[] { "Klient:5", "Modul A:-3" }, system.AdresyKwKomponentow.Select(a => a.Key + ":" + a.Value));
            Assert.Equal(ETypBazyDanych.Firebird, system.TypBazyDanych);
            Assert.Equal(("i", "WersjaSrodowiska"), (system.KonfiguracjaSystemu.FolderInstalacji, system.KonfiguracjaSystemu.ElementWersji));
            Assert.Equal(("http", "https://127.0.0.1:8443", "http://127.0.0.1:8081", 7), (ctx.ProtokolKomunikacyjny, ctx.GlownySerwer, ctx.SerweryDodatkowe.Single(), ctx.KwId));
            Assert.Equal(("/tmp/akt", "tmp", "/opt/apteka", "Pliki"), (ctx.KatalogRoboczy, ctx.KatalogTymczasowy, ctx.KatalogInstalacji, ctx.KatalogPobierania));
            var fb = k.PolaczenieZBaza.KonfigPolFirebird;
            Assert.Equal(("127.0.0.1", "/tmp/a.fdb", "SYSDBA", "masterkey", 3), (fb.DataSource, fb.Database, fb.UserId, fb.Password, fb.Dialect));
            // The file has no Oracle section, so it stays null.
            Assert.Null(k.PolaczenieZBaza.KonfigPolOracle);
            // The interval stays text, while HarmonogramWylaczony parses to true.
            Assert.Equal(("300", "14:30", true), (k.InterwalOdpytywania, k.GodzinaHarmonogramu, k.HarmonogramWylaczony));

            // The same context kept in the registry (Mono's emulated store, moved into the test folder).
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", katalog);
            // Changed before saving, so the read-back shows the current value rather than the
            // file's Firebird.
            system.TypBazyDanych = ETypBazyDanych.Oracle;
            var rejestr = new RejestKontekstuAktualizatora();
            rejestr.Zapisz(ctx);
            var zRejestru = rejestr.Wczytaj();
            var systemZRejestru = zRejestru.Systemy.Values.Single();
            Assert.Equal((ETypBazyDanych.Oracle, "i", "WersjaSrodowiska"), (systemZRejestru.TypBazyDanych, systemZRejestru.KonfiguracjaSystemu.FolderInstalacji, systemZRejestru.KonfiguracjaSystemu.ElementWersji));
            Assert.Equal(("http", "tmp", "/opt/apteka", "Pliki"), (zRejestru.ProtokolKomunikacyjny, zRejestru.KatalogTymczasowy, zRejestru.KatalogInstalacji, zRejestru.KatalogPobierania));

            // Without a custom path the file lies beside the assembly (Assembly.CodeBase), here under Mono too.
            Konfiguracja.SciezkaNiestandardowa = String.Empty;
            Konfiguracja.Zapisz();
            // CodeBase is a URI; LocalPath turns it into a file path.
            var obok = Path.Combine(Path.GetDirectoryName(new Uri(typeof(Konfiguracja).Assembly.CodeBase).LocalPath), "Konfiguracja.xml");
            Assert.True(File.Exists(obok));
            // The file written beside the assembly is removed again.
            File.Delete(obok);
        }
        finally { Konfiguracja.SciezkaNiestandardowa = String.Empty; Konfiguracja.fKonfiguracja = null; }
    });

    [Fact]
    public void Konfiguracja_BrakWymaganegoElementuPrzerywaWczytanie() => WKatalogu(katalog =>
    {
        // The same file without KwId; loading must throw.
        File.WriteAllText(Path.Combine(katalog, "Konfiguracja.xml"), KonfiguracjaXml.Replace("<KwId>7</KwId>", ""));
        Konfiguracja.SciezkaNiestandardowa = katalog;
        try { Assert.ThrowsAny<Exception>(() => Konfiguracja.Wczytaj()); }
        finally { Konfiguracja.SciezkaNiestandardowa = String.Empty; }
    });

    [Fact]
    public void DziennikAktualizatora_ZapisujeDoPlikuTylkoGdyWlaczonyIUsuwaStare() => WKatalogu(katalog =>
    {
        // There is one shared instance, so the settings and entries here apply to the log that
        // every caller gets.
        var dziennik = (DziennikZdarzenAktualizatora)ManagerDziennika.PobierzDziennik();
        Assert.Same(dziennik, ManagerDziennika.PobierzDziennik());
        // Written before file output is on, so it must not reach the file.
        dziennik.Dodaj(ETypZdarzenia.Blad, 9, "przed wlaczeniem");
        dziennik.SciezkaNiestandardowa = katalog;
        dziennik.WlaczZapisDoPliku();
        dziennik.Dodaj(ETypZdarzenia.CzynnoscSerwisu, 1, "Usługa uruchomiona", "szczegoly");
        dziennik.Dodaj(ETypZdarzenia.BladKrytyczny, 2, "awaria");
        dziennik.WylaczZapisDoPliku();
        dziennik.Dodaj(ETypZdarzenia.Blad, 3, "po wylaczeniu");

        // Exactly one file matching Usluga_Aktualizacji_*_log.txt is expected.
        var tekst = File.ReadAllText(Directory.GetFiles(katalog, "Usluga_Aktualizacji_*_log.txt").Single());
        // CzynnoscSerwisu appears as Information and BladKrytyczny as Critical, each with its id;
        // details follow on a tab-indented Szczegóły line.
        Assert.Contains("Information: 1 : [", tekst);
        Assert.Contains("Usługa uruchomiona", tekst);
        Assert.Contains("\tSzczegóły: ", tekst);
        Assert.Contains("Critical: 2 :", tekst);
        Assert.DoesNotContain("wlaczeniem", tekst);

        var stary = Path.Combine(katalog, "stary_log.txt");
        File.WriteAllText(stary, "");
        // The file is four days old, so WyczyscStarszePliki must delete it and keep the current
        // log.
        File.SetLastWriteTime(stary, DateTime.Now.AddDays(-4));
        dziennik.RejestratorPlik.WyczyscStarszePliki(katalog);
        // Usluga_Aktualizacji_ is 20 characters long, so this checks that only the current log
        // remains.
        Assert.Equal(new[] { "Usluga_Aktualizacji_" }, Directory.GetFiles(katalog).Select(p => Path.GetFileName(p).Substring(0, 20)));
    });

    [Fact]
    public void DaneInstalacji_ZapamietujePobranePlikiMiedzyUruchomieniami() => WKatalogu(katalog =>
    {
        // A second context on the same XML file, created below, shows what was persisted.
        var sciezka = Path.Combine(katalog, "DaneInstalacjiKonfiguracja.xml");
        var dane = new DaneInstalcjiKontekstNowy(sciezka);
        Assert.Empty(dane.Pliki);
        // As the download step records a file: the file, then its version, each saved at once.
        foreach (var (nazwa, wersja) in new[] { ("app.exe", "2.0"), ("app.exe", "1.0"), ("modul.dll", "1.0") })
        {
            // The second app.exe pass finds the saved Plik and adds only version 1.0.
            var plik = dane.Pliki.FirstOrDefault(p => p.Nazwa == nazwa);
            if (plik == null) { plik = new Plik { Nazwa = nazwa }; dane.Pliki.AddObject(plik); dane.SaveChanges(); }
            var wp = new WersjaPliku { Wersja = Wersja.ZWewnetrznej(WersjaWewnetrzna.ZeStringa(wersja)) };
            plik.DodajWersje(wp);
            dane.WersjePlikow.Add(wp);
            dane.SaveChanges();
        }
        // A file with no versions, which must persist too.
        dane.Pliki.AddObject(new Plik { Nazwa = "pusty.txt" });
        dane.SaveChanges();

        var ponownie = new DaneInstalcjiKontekstNowy(sciezka);
        // Insertion order is kept and app.exe is stored once; there are three versions in all.
        Assert.Equal(new[] { "app.exe", "modul.dll", "pusty.txt" }, ponownie.Pliki.Select(p => p.Nazwa));
        Assert.Equal(3, ponownie.WersjePlikow.Count());
        // Include("Plik") loads each version's file; this picks app.exe 1.0.
        var app = ponownie.WersjePlikow.Include("Plik").Single(w => w.Plik.Nazwa == "app.exe" && w.Wersja.Wewnetrzna == WersjaWewnetrzna.ZeStringa("1.0"));
        // The GUID is the same as that of the second version added in the first context.
        Assert.Equal(dane.Pliki.First().WersjePliku[1].GuidPliku, app.GuidPliku);
        // Each stored file maps to one object: the version's Plik is the instance that Pliki
        // returns, and that file's list contains the version.
        Assert.Same(ponownie.Pliki.First(), app.Plik);
        Assert.Contains(app, app.Plik.WersjePliku);
    });
}
