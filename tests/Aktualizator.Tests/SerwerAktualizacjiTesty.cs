using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.ServiceModel;
using System.Threading;
using Aktualizator;
using AktualizatorWspolne.Konfiguracja;
using DaneInstalacji.Encje;
using DaneInstalacji.Model;
using SerwerAktualizacji;
using UslugaAktualizacji;
using UslugaAktualizacji.SerwerPlikow;
using Xunit;

// One pass of the service against the update server's stand-in serving its example repository (system Mitaria).
public class SerwerAktualizacjiTesty : TestAktualizatora
{
    readonly string repo;

    public SerwerAktualizacjiTesty()
    {
        repo = Directory.CreateDirectory(Path.Combine(katalog, "repo")).FullName;
        File.WriteAllText(Path.Combine(Path.GetDirectoryName(typeof(DaneInstalcjiKontekstNowy).Assembly.Location), "Dane", "DaneInstalacjiKonfiguracja.xml"), "<DaneInstalacjiDataSet />");
        Dziennik.WlaczZapisDoPliku();
        // The stand-in answers on the pool threads that the updater's blocking calls hold.
        ThreadPool.SetMinThreads(32, 32);
    }

    string NowySerwer(bool tcp = false)
    {
        var host = Serwer.Uruchom(WolnyPort(), repo, tcp);
        serwery.Add(host);
        return host.BaseAddresses[0].ToString();
    }

    // The updater's Konfiguracja.xml (system Mitaria not installed, the stand-in as main server), then one pass.
    void Przebieg(bool tcp = false, params string[] dodatkowe)
    {
        if (serwery.Count == 0) NowySerwer(tcp);
        ZapiszKonfiguracje(tcp ? "tcp" : "http", serwery[0].BaseAddresses[0].ToString(), dodatkowe, new[] { "Mitaria" });
        Konfiguracja.Wczytaj();
        new ProcesAktualizatora().Wykonaj();
    }

    // The service's next pass, with the configuration the last one saved.
    static void Kolejny() => new ProcesAktualizatora().Wykonaj();

    string Inst(string plik) => File.ReadAllText(Path.Combine(inst, plik));

    string Pobrane(string plik) => Path.Combine(work, "tmp", "Pliki", plik);

    // The version recorded in both Konfiguracja.xml files.
    void Wersja(string wersja)
    {
        Assert.Equal(wersja, Konfiguracja.DajInstancje().KontekstAktualizatora.Systemy["Mitaria"].Wersja.ToString());
        Assert.Contains($"<Wersja>{wersja}</Wersja>", File.ReadAllText(Path.Combine(katalog, "Konfiguracja.xml")));
        Assert.Contains($"<WersjaSrodowiska>{wersja}</WersjaSrodowiska>", Inst("konfiguracja.xml"));
    }

    // Records a download as PobierzPlik does, under a guid the test knows.
    static Guid Zapisany(string nazwa)
    {
        var dane = new DaneInstalcjiKontekstNowy();
        var plik = new Plik { Nazwa = nazwa };
        var wersja = new WersjaPliku { Wersja = new Wersja(1) };
        plik.DodajWersje(wersja);
        dane.Pliki.AddObject(plik);
        dane.WersjePlikow.Add(wersja);
        dane.SaveChanges();
        return wersja.GuidPliku;
    }

    [Fact]
    public void AktualizujMetadane_PrzezTcpZapisujeSchematyNajnowszejWersji()
    {
        Przyklad.Zapisz(repo, 2);
        Przebieg(tcp: true);
        SchematyWersji schematy;
        using (var f = File.OpenRead(Path.Combine(work, "Schematy", "Mitaria_schematy.bin")))
            schematy = (SchematyWersji)new BinaryFormatter().Deserialize(f);
        Assert.Equal(new[] { "1.0.0.0", "2.0.0.0" }, schematy.Wersje.Select(w => w.Wersja.ToString()));
        Assert.Equal(new[] { "Klient", "Raporty" }, schematy.Komponenty.Select(k => k.Nazwa));
        Wersja("2.0.0.0");
    }

    [Fact]
    public void PrzeprowadzZmianeWersji_PlikZmienionyPrzezUzytkownikaINowaWersjeJestPodnoszony()
    {
        Przyklad.Zapisz(repo, 1);
        Przebieg();
        // The user changes mitaria.exe, which version 2 changes too: the repair deletes and re-adds it, the upgrade changes it.
        File.WriteAllText(Path.Combine(inst, "bin", "mitaria.exe"), "zmieniony");
        Przyklad.Zapisz(repo, 2);
        Kolejny();
        Assert.Contains("System wymaga naprawy", Log());
        Wersja("2.0.0.0");
        Assert.Equal("Mitaria 2.0\n", Inst("bin/mitaria.exe"));
    }

    [Fact]
    public void PobierzPlik_WznawiaCzescPomijaZgodnyNadpisujeNiezgodnyIPobieraZDwochSerwerow()
    {
        Przyklad.Zapisz(repo, 1);
        var glowny = NowySerwer();
        var cennik = Path.Combine(repo, "Mitaria", "1.0.0.0", "cennik.txt");
        var oryginal = File.ReadAllBytes(cennik);

        // An interrupted download: the first of cennik.txt's two partitions is in its .part file.
        Directory.CreateDirectory(Pobrane(""));
        var kanal = new ChannelFactory<ISerwerPlikow>(new BasicHttpBinding { MaxReceivedMessageSize = 65536 }, new EndpointAddress(glowny + "/Pliki")).CreateChannel();
        var czesc = kanal.PobierzPartycjonowanyPlik("Mitaria", "cennik.txt", "1.0.0.0", 32768);
        czesc.DodajPartycje(kanal.PobierzPartycjePliku(czesc.PobierzZadanie()));
        czesc.ZapiszDoPliku(Pobrane(Zapisany("cennik.txt") + ".part"));
        // The server's first partition changes: only a resumed download gives the original file.
        File.WriteAllBytes(cennik, Enumerable.Repeat((byte)'#', 32768).Concat(oryginal.Skip(32768)).ToArray());
        // mitaria.exe is already downloaded and matches its checksum: the server no longer has it.
        var exe = Path.Combine(repo, "Mitaria", "1.0.0.0", "mitaria.exe");
        File.Move(exe, Pobrane(Zapisany("mitaria.exe").ToString()));
        // konfiguracja.xml's earlier download is longer than the file, so its checksum fails: it is downloaded again, whole.
        var konfiguracja = File.ReadAllBytes(Path.Combine(repo, "Mitaria", "1.0.0.0", "konfiguracja.xml"));
        var staryPlik = Pobrane(Zapisany("konfiguracja.xml").ToString());
        File.WriteAllBytes(staryPlik, konfiguracja.Concat(konfiguracja).ToArray());

        Przebieg(false, NowySerwer());
        Wersja("1.0.0.0");
        Assert.Equal(oryginal, File.ReadAllBytes(Path.Combine(inst, "raporty", "cennik.txt")));
        Assert.Equal("Mitaria 1.0\n", Inst("bin/mitaria.exe"));
        Assert.Equal(konfiguracja, File.ReadAllBytes(staryPlik));
        Assert.Empty(Directory.GetFiles(Pobrane(""), "*.part"));
    }

    [Fact]
    public void PrzeprowadzZmianeWersji_NaprawiaKopiujeIPodnosiWersje()
    {
        Przyklad.Zapisz(repo, 1);
        Przebieg();
        Wersja("1.0.0.0");
        File.Delete(Path.Combine(inst, "raporty", "cennik.txt"));
        Przyklad.Zapisz(repo, 2);
        Kolejny();

        Assert.Contains("System wymaga naprawy", Log());
        Assert.Contains("System wymaga aktualizacji", Log());
        Wersja("2.0.0.0");
        Assert.Equal("Mitaria 2.0\n", Inst("bin/mitaria.exe"));
        Assert.True(File.Exists(Path.Combine(inst, "raporty", "cennik.txt")));
        // The backup holds version 1 of each component as it was before the change.
        var kopia = Path.Combine(work, "KopiaZapasowa", "1.0.0.0");
        Assert.Equal("Mitaria 1.0\n", File.ReadAllText(Path.Combine(kopia, "Klient", "bin", "mitaria.exe")));
        Assert.Contains("<WersjaSrodowiska>1.0.0.0</WersjaSrodowiska>", File.ReadAllText(Path.Combine(kopia, "Klient", "konfiguracja.xml")));
        Assert.False(File.Exists(Path.Combine(kopia, "Raporty", "raporty", "cennik.txt")));
    }

    [Fact]
    public void WycofajZmianeWersji_BladKomponentuPozostawiaStaraWersje()
    {
        Przyklad.Zapisz(repo, 1);
        Przebieg();
        Przyklad.Zapisz(repo, 2);
        // The user's own file stands where Raporty 2.0 adds zestawienie.txt: that upgrade fails after Klient went to 2.0.
        var zestawienie = Path.Combine(inst, "raporty", "zestawienie.txt");
        File.WriteAllText(zestawienie, "moje");
        Kolejny();

        var log = Log();
        Assert.Contains("Instalacja systemu Mitaria nie powiodła się, zmiany zostaną wycofane", log);
        Assert.Contains("DodajPlik: podany plik już istnieje", log);
        Assert.Contains("Wycofano zmianę wersji systemu Mitaria do wersji 1.0.0.0", log);
        Assert.Equal("Mitaria 1.0\n", Inst("bin/mitaria.exe"));
        Assert.Equal("moje", Inst("raporty/zestawienie.txt"));
        Assert.Contains("<WersjaSrodowiska>1.0.0.0</WersjaSrodowiska>", Inst("konfiguracja.xml"));
        Assert.Equal("1.0.0.0", Konfiguracja.DajInstancje().KontekstAktualizatora.Systemy["Mitaria"].Wersja.ToString());

        // Without that file the next pass backs version 1 up again and upgrades.
        File.Delete(zestawienie);
        Kolejny();
        Wersja("2.0.0.0");
    }
}
