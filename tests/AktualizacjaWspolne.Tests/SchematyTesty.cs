/*
 * Checks planning over version schemas: building the image of a system version, the install,
 * repair, migration and rollback plans, the constraint-check and download plans, repository file
 * lookup, schema storage, and WersjaWewnetrzna. Each test starts from Schematy, a small
 * two-version system, and several apply a plan to an image with BudowniczyObrazuWersjiSystemu to
 * check the outcome. Klient, AppExe and MaKluczFirma read such an image: the Klient component, its
 * one file in bin, and its Firma key.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using AktualizatorWspolne;
using UslugaAktualizacji;
using UslugaAktualizacji.AkcjeInstalacjiKomponentu;
using UslugaAktualizacji.AkcjeInstalacjiKomponentu.AkcjeDodatkowe;
using UslugaAktualizacji.AkcjePobieraniaPlikow;
using UslugaAktualizacji.MetadanePlikow;
using UslugaAktualizacji.ProcesInstalacji;
using UslugaAktualizacji.StrukturaWersjiSystemu;
using UslugaAktualizacji.Wspolne;
using Xunit;

public class SchematyTesty
{
    /// <summary>
    /// Parses version text, e.g. "2" as 2.0.0.0.
    /// </summary>
    static WersjaWewnetrzna W(string s) => WersjaWewnetrzna.ZeStringa(s);

    /// <summary>
    /// One repository entry per checksum, numbered from 1, so app.exe version 1 has A1 and version
    /// 2 has A2.
    /// </summary>
    static InfoWewnetrznePliku Plik(string nazwa, params string[] sumy) => new InfoWewnetrznePliku
    {
        Nazwa = nazwa,
        Wersje = sumy.Select((s, i) => new InfoRepozytoriumPliku((uint)i + 1) { SumaKontrolna = s }).ToList()
    };

    // System "Apteka": component Klient 1.0 (folder, app.exe 1.0, registry key), 2.0 swaps app.exe to 2.0;
    // Raporty stays 1.0 in both system versions; system 2.0 carries the constraint "Windows", checked by modul.dll.
    internal static SchematyWersji Schematy()
    {
        // Wersje gets a new list; the other collections are filled in place.
        var s = new SchematyWersji { Nazwa = "Apteka", Wersje = new List<InfoWersjiSystemu>() };
        s.Skladniki.AddRange(new[] { Plik("app.exe", "A1", "A2"), Plik("modul.dll", "M1") });
        var v1 = new InfoInstalacjiWersjiKomponentu { Duza = 1 };
        v1.AkcjeInstalacji.AkcjeWlasciwe.AddRange(new AkcjaInstalacjiKomponentu[] {
            new DodajFolder { Nazwa = "bin", Sciezka = "|instalacja|" },
            new DodajPlikKomponentu { Nazwa = "app.exe", PlikRepo = "app.exe", Wersja = "1.0.0.0", Sciezka = "|instalacja|\\bin", Kolejnosc = 1 },
            new DodajKluczRejestru { Sciezka = "Software", Nazwa = "Firma", Kolejnosc = 2 } });
        v1.AkcjeInstalacji.AkcjeKoncowe.Add(new UruchomUsluge { Nazwa = "Apteka" });
        v1.AkcjeDezinstalacji.AkcjeWlasciwe.Add(new UsunFolder { Sciezka = "|instalacja|\\bin", GdyNiepusty = EKonflikt.Wykonaj });
        var v2 = new InfoInstalacjiWersjiKomponentu { Duza = 2 };
        v2.AkcjeInstalacji.AkcjeWstepne.Add(new ZatrzymajUsluge { Nazwa = "Apteka" });
        v2.AkcjeInstalacji.AkcjeWlasciwe.Add(new ZmienPlikKomponentu { Sciezka = "|instalacja|\\bin\\app.exe", NowyPlik = "app.exe", NowaWersja = "2.0.0.0" });
        v2.AkcjeInstalacji.AkcjeKoncowe.Add(new UruchomProces { Nazwa = "app.exe", Sciezka = "|instalacja|\\bin" });
        v2.AkcjeDezinstalacji.AkcjeWlasciwe.Add(new ZmienPlikKomponentu { Sciezka = "|instalacja|\\bin\\app.exe", NowyPlik = "app.exe", NowaWersja = "1.0.0.0" });
        var r1 = new InfoInstalacjiWersjiKomponentu { Duza = 1 };
        r1.AkcjeInstalacji.AkcjeWlasciwe.Add(new DodajFolder { Nazwa = "raporty", Sciezka = "|instalacja|" });
        // The newest version comes first, here and in s.Wersje, so the results below depend on the
        // code putting versions in order.
        s.Komponenty.Add(new InfoKomponentu { Nazwa = "Klient", Wersje = { v2, v1 } });
        s.Komponenty.Add(new InfoKomponentu { Nazwa = "Raporty", Wersje = { r1 } });
        s.Wersje.Add(new InfoWersjiSystemu { Duza = 2, Komponenty = { new IdKomponentu("Klient", W("2")), new IdKomponentu("Raporty", W("1")) },
            Ograniczenia = { new InfoKompatybilnosci { NazwaZaleznosci = "Windows", WersjaMin = "6.1" } } });
        s.Wersje.Add(new InfoWersjiSystemu { Duza = 1, Komponenty = { new IdKomponentu("Klient", W("1")), new IdKomponentu("Raporty", W("1")) } });
        // The module's constraint is lower-case windows while system 2.0 says Windows; the
        // constraint plan test expects them to be matched.
        s.ModulyOgraniczen.Add(new ModulSprawdzajacyOgraniczenia { NazwaOgraniczenia = "windows", PlikModulu = "modul.dll", Wersja = W("1"), NazwaKlasy = "Sprawdz", MetodaSprawdzajaca = "Wersja" });
        return s;
    }

    /// <summary>
    /// Finds the component by name regardless of case.
    /// </summary>
    static ObrazKomponentu Klient(ObrazWersjiSystemu o) => o.Komponenty.First(k => string.Compare(k.Nazwa, "klient", true) == 0);

    /// <summary>
    /// bin holds only app.exe in these schemas.
    /// </summary>
    static ObrazPliku AppExe(ObrazWersjiSystemu o) => (ObrazPliku)Klient(o).OtworzObrazFolderu("|instalacja|\\bin").Zawartosc.Single();

    static bool MaKluczFirma(ObrazWersjiSystemu o) => Klient(o).OtworzObrazKluczaRejestru("HKLM\\Software\\Firma") != null;

    [Fact]
    public void ObrazWersjiSystemu_OdtwarzaWersjeKolejno()
    {
        var obraz = new FabrykaObrazuWersjiSystemu(Schematy()).PobierzStruktureWersji("2.0");
        Assert.Equal(W("2"), obraz.Wersja);
        Assert.Equal(new[] { "Klient:2.0.0.0", "Raporty:1.0.0.0" }, obraz.Komponenty.Select(k => k.Nazwa + ":" + k.Wersja));
        Assert.Equal("2.0.0.0", AppExe(obraz).Wersja);
        Assert.Equal("A2", AppExe(obraz).SumaKontrolna);
        Assert.True(MaKluczFirma(obraz));
        // Unparsable version text gives null, not an exception.
        Assert.Null(new FabrykaObrazuWersjiSystemu(Schematy()).PobierzStruktureWersji("2.x"));
        var bezSchematu = Schematy();
        bezSchematu.Komponenty.Clear();
        // Without component schemas, a plain Exception is expected.
        Assert.Throws<Exception>(() => new FabrykaObrazuWersjiSystemu(bezSchematu).PobierzStruktureWersji("1.0"));
    }

    [Fact]
    public void PlanInstalacjiNowegoSystemu_ZawieraWszystkieWersjeIAkcjeDocelowej()
    {
        var plan = new FabrykaAkcjiZmianyWersjiSystemu(Schematy()).PobierzAkcjeInstalacjiSystemu(new ObrazWersjiSystemu("Apteka"), "2.0.0.0");
        // From an empty image the plan installs every Klient version, with 1.0's actions before
        // 2.0's.
        var klient = plan.AkcjeInstalacjiKomponentow["klient"];
        Assert.Equal(new[] { "DodajFolder", "DodajPlikKomponentu", "DodajKluczRejestru", "ZmienPlikKomponentu" }, klient.AkcjeWlasciwe.Select(a => a.GetType().Name));
        // Preliminary and final actions come only from the target, so 2.0's are included and 1.0's
        // UruchomUsluge is not.
        Assert.IsType<ZatrzymajUsluge>(klient.AkcjePoczatkowe.Single());
        Assert.IsType<UruchomProces>(klient.AkcjeKoncowe.Single());
        // Applying the plan to an empty system gives the image of the target version.
        var obraz = new ObrazWersjiSystemu("Apteka");
        new BudowniczyObrazuWersjiSystemu(obraz, Schematy()).Wykonaj(plan);
        Assert.Equal("A2", AppExe(obraz).SumaKontrolna);
        Assert.True(MaKluczFirma(obraz));
    }

    [Fact]
    public void NaprawaIMigracja_PrzywracajaBrakiIPrzechodzaDoWersjiDocelowej()
    {
        var schematy = Schematy();
        // A 1.0 image with bin emptied and everything under HKLM removed.
        var zepsuty = new FabrykaObrazuWersjiSystemu(schematy).PobierzStruktureWersji("1.0.0.0");
        Klient(zepsuty).OtworzObrazFolderu("|instalacja|\\bin").Zawartosc.Clear();
        Klient(zepsuty).OtworzObrazKluczaRejestru("HKLM").Zawartosc.Clear();

        var naprawa = new FabrykaAkcjiNaprawySystemu(schematy).PobierzAkcjeNaprawy(zepsuty).AkcjeInstalacjiKomponentow["klient"];
        // bin itself is still there, so repair begins with the file, at version 1.0.0.0.
        var plik = Assert.IsType<DodajPlikKomponentu>(naprawa.AkcjeWlasciwe[0]);
        Assert.Equal(("app.exe", "1.0.0.0", "|instalacja|\\bin"), (plik.PlikRepo, plik.Wersja, plik.Sciezka));
        // Parents come before children: Software under HKLM, then Firma under Software.
        Assert.Equal(new[] { "HKLM:Software", "HKLM\\Software:Firma" },
            naprawa.AkcjeWlasciwe.OfType<DodajKluczRejestru>().Select(k => k.PelnaSciezka + ":" + k.Nazwa));
        // Repairing 1.0 brings back 1.0's final action.
        Assert.IsType<UruchomUsluge>(naprawa.AkcjeKoncowe.Single());

        var fabryka = new FabrykaAkcjiZmianyWersjiSystemu(schematy);
        var plan = fabryka.PobierzAkcjeZmianyWersjiSystemu(zepsuty, "2.0.0.0");
        // A damaged system below the target needs both repair and update.
        Assert.True(fabryka.NaprawaSystemu && fabryka.AktualizacjaSystemu);
        var migracja = plan.AkcjeInstalacjiKomponentow["klient"].AkcjeWlasciwe.Last();
        Assert.IsType<ZmienPlikKomponentu>(migracja);
        // Migration follows repair: it is numbered from the repair's highest Kolejnosc plus one,
        // and it is not critical.
        Assert.Equal(naprawa.AkcjeWlasciwe.Max(a => a.Kolejnosc) + 1, migracja.Kolejnosc);
        Assert.Equal(EOdpowiedzOgolna.Nie, migracja.CzyKrytyczna);

        // The combined plan repairs the broken image and brings it to 2.0.
        new BudowniczyObrazuWersjiSystemu(zepsuty, schematy).Wykonaj(plan);
        Assert.Equal("A2", AppExe(zepsuty).SumaKontrolna);
        Assert.True(MaKluczFirma(zepsuty));

        // A whole system at the target already needs neither repair nor migration.
        var fabryka2 = new FabrykaAkcjiZmianyWersjiSystemu(schematy);
        fabryka2.PobierzAkcjeZmianyWersjiSystemu(new FabrykaObrazuWersjiSystemu(schematy).PobierzStruktureWersji("2.0.0.0"), "2.0.0.0");
        Assert.False(fabryka2.NaprawaSystemu || fabryka2.AktualizacjaSystemu);
    }

    [Fact]
    public void PlanWycofania_CofaTylkoWersjePowyzejDocelowej()
    {
        var fabryka = new FabrykaAkcjiMigracjiSystemu(Schematy());
        // Only Klient changes between 2.0 and 1.0, since Raporty is 1.0 in both.
        var plan = fabryka.PobierzPlanMigracji("2.0.0.0", "1.0.0.0", EKierunekMigracji.Deinstalacja).AkcjeInstalacjiKomponentow;
        Assert.Equal(new[] { "klient" }, plan.Keys);
        var wycofanie = plan["klient"];
        Assert.Equal("1.0.0.0", Assert.IsType<ZmienPlikKomponentu>(wycofanie.AkcjeWlasciwe.Single()).NowaWersja);
        // Version 2.0 has install preliminary and final actions but no uninstall ones.
        Assert.Empty(wycofanie.AkcjePoczatkowe.Concat(wycofanie.AkcjeKoncowe));
        // With no target, every Klient version is undone newest first: 2.0's swap, then 1.0's
        // folder removal.
        var calosc = fabryka.PobierzPlanMigracji("2.0.0.0", null, EKierunekMigracji.Deinstalacja).AkcjeInstalacjiKomponentow["klient"];
        Assert.Equal(new[] { "ZmienPlikKomponentu", "UsunFolder" }, calosc.AkcjeWlasciwe.Select(a => a.GetType().Name));
        // An equal source and target give no plan.
        Assert.Null(fabryka.PobierzPlanMigracji("2.0.0.0", "2.0.0.0"));
    }

    [Fact]
    public void PlanSprawdzaniaOgraniczen_KopiujeModulIGoWywoluje_AModulyTrafiajaDoPlanuPobierania()
    {
        var schematy = Schematy();
        var plan = new FabrykaAkcjiSprawdzaniaOgraniczen(schematy).PobierzAkcjeSprawdzaniaOgraniczen();
        var akcje = plan.AkcjeInstalacjiKomponentow["Klient"].AkcjeWlasciwe;
        // For Klient, step 0 copies the module to |temp| and step 1 calls its check, storing the
        // result under the constraint's name.
        var kopia = Assert.IsType<DodajPlikTymczasowy>(akcje.Single(a => a.Kolejnosc == 0));
        Assert.Equal(("modul.dll", "1.0.0.0", "|temp|"), (kopia.PlikRepo, kopia.Wersja, kopia.Sciezka));
        var wywolanie = Assert.IsType<WywolajModul>(akcje.Single(a => a.Kolejnosc == 1));
        Assert.Equal(("|temp|\\modul.dll", "Sprawdz", "Wersja", "windows"), (wywolanie.Sciezka, wywolanie.TypDanych, wywolanie.Metoda, wywolanie.WartoscZwrotna));

        // Machine 5 is listed under KLIENT; the upper-case key is expected to still reach Klient.
        var rozklad = new SchematInstalacjiSystemu("Apteka") { RozkladKomponentow = { ["KLIENT"] = new List<int> { 5 } } };
        // In ModulyOgraniczen mode the download plan holds only the module.
        var pobieranie = new FabrykaAkcjPobieraniaPlikow(schematy, rozklad, new List<string> { "http://127.0.0.1:1" })
            .PobierzAkcjeSciaganiaPlikow(new ObrazWersjiSystemu("Apteka"), plan, ETrybPobieraniaPlikow.ModulyOgraniczen);
        var modul = pobieranie.PlikiZMaszynami.Single();
        Assert.Equal(("modul.dll", W("1")), (modul.Key.Nazwa, modul.Key.Wersja));

        schematy.ModulyOgraniczen.Clear();
        // Without a module the factory throws, and its message names the constraint.
        Assert.Contains("Windows", Assert.Throws<Exception>(() => new FabrykaAkcjiSprawdzaniaOgraniczen(schematy).PobierzAkcjeSprawdzaniaOgraniczen()).Message);
    }

    [Fact]
    public void PlanPobierania_TylkoNoweLubZmienionePlikiDlaWszystkichMaszyn()
    {
        var schematy = Schematy();
        schematy.Komponenty.Add(new InfoKomponentu { Nazwa = "Serwer", Wersje = { new InfoInstalacjiWersjiKomponentu { Duza = 1 } } });
        schematy.Komponenty.Last().Wersje[0].AkcjeInstalacji.AkcjeWlasciwe.Add(
            new DodajPlikKomponentu { Nazwa = "app.exe", PlikRepo = "app.exe", Wersja = "2.0.0.0", Sciezka = "srv" });
        schematy.Wersje[0].Komponenty.Add(new IdKomponentu("Serwer", W("1")));
        var obraz1 = new FabrykaObrazuWersjiSystemu(schematy).PobierzStruktureWersji("1.0.0.0");
        var plan = new FabrykaAkcjiZmianyWersjiSystemu(schematy).PobierzAkcjeZmianyWersjiSystemu(obraz1, "2.0.0.0");
        var rozklad = new SchematInstalacjiSystemu("Apteka");
        // Klient runs on machines 1 and 2, Serwer on 2 and 3.
        rozklad.RozkladKomponentow["Klient"] = new List<int> { 1, 2 };
        rozklad.RozkladKomponentow["Serwer"] = new List<int> { 2, 3 };
        var zrodla = new List<string> { "http://127.0.0.1:1" };
        var fabryka = new FabrykaAkcjPobieraniaPlikow(schematy, rozklad, zrodla);

        var pobieranie = fabryka.PobierzAkcjeSciaganiaPlikow(obraz1, plan, ETrybPobieraniaPlikow.Wszystkie);
        // Cleared after planning; the file still lists its source, so the plan keeps its own copy
        // of the list.
        zrodla.Clear();
        // A single entry: both components need app.exe 2.0, the only file that changes from 1.0 to
        // 2.0 here.
        var plik = pobieranie.PlikiZMaszynami.Single();
        Assert.Equal(("Apteka", "app.exe", W("2"), "http://127.0.0.1:1"), (plik.Key.System, plik.Key.Nazwa, plik.Key.Wersja, plik.Key.Zrodla.Single()));
        // The machines of both components, with 2 listed once.
        Assert.Equal(new[] { 1, 2, 3 }, plik.Value.OrderBy(m => m));
        // The factory also keeps the image as it stands after the plan.
        Assert.Equal("2.0.0.0", AppExe(fabryka.PobierzZmienionyObrazSystemu()).Wersja);

        rozklad.RozkladKomponentow.Remove("Serwer");
        // A planned component with no machines makes planning throw.
        Assert.Throws<InvalidOperationException>(() => fabryka.PobierzAkcjeSciaganiaPlikow(obraz1, plan, ETrybPobieraniaPlikow.Wszystkie));
    }

    [Fact]
    public void SchematyWersji_WyszukiwaniePlikuRepozytorium()
    {
        var s = Schematy();
        // Group lib holds x.dll, reached as lib\x.dll.
        s.Skladniki.Add(new GrupaSkladnikow { Nazwa = "lib", Zawartosc = { Plik("x.dll", "X1") } });
        // Group and file names match without regard to case, and 1.0 finds version 1.
        Assert.Equal("X1", s.PobierzInfoRepozytoriumPliku("LIB\\X.dll", "1.0").SumaKontrolna);
        Assert.Equal("A2", s.PobierzInfoRepozytoriumPliku("APP.EXE", "2").SumaKontrolna);
        // A missing version of a known file gives null, while an unknown file throws.
        Assert.Null(s.PobierzInfoRepozytoriumPliku("app.exe", "3.0"));
        Assert.Throws<Exception>(() => s.PobierzInfoRepozytoriumPliku("lib\\brak.dll", "1.0"));
        // A short version is stored in four parts.
        Assert.Equal("1.2.0.0", new InfoRepozytoriumPliku { Wersja = "1.2" }.Wersja);
    }

    [Fact]
    public void RepozytoriumBinarneWersji_OdpowiadaJakIMetadaneWersji() => AktualizatorTesty.WKatalogu(katalog =>
    {
        var plik = Path.Combine(katalog, "metadane.bin");
        // A binary-serialized list of schemas, the form the repository reads from a stream.
        using (var f = File.Create(plik))
            new BinaryFormatter().Serialize(f, new List<SchematyWersji> { Schematy() });
        var repo = new RepozytoriumBinarneWersji(File.OpenRead(plik));
        repo.Wczytaj();
        IMetadaneWersji metadane = repo;
        // Names match without regard to case; an unknown system gives a default version and null
        // schemas.
        Assert.Equal(W("2"), metadane.PobierzOznaczenieNajnowszejWersji("APTEKA"));
        Assert.Equal(new WersjaWewnetrzna(), metadane.PobierzOznaczenieNajnowszejWersji("Inny"));
        Assert.Null(metadane.PobierzSchematyWersjiSystemu("Inny"));

        // The schemas travel to the updater through WCF (DataContractSerializer).
        var dcs = new DataContractSerializer(typeof(SchematyWersji));
        var ms = new MemoryStream();
        dcs.WriteObject(ms, metadane.PobierzSchematyWersjiSystemu("apteka"));
        ms.Position = 0;
        var schematy = (SchematyWersji)dcs.ReadObject(ms);
        // Derived action types survive; Komponenty[0].Wersje[0] is Klient 2.0, whose final action
        // is UruchomProces.
        Assert.IsType<UruchomProces>(schematy.Komponenty[0].Wersje[0].AkcjeInstalacji.AkcjeKoncowe.Single());
        Assert.Equal("A2", AppExe(new FabrykaObrazuWersjiSystemu(schematy).PobierzStruktureWersji("2.0.0.0")).SumaKontrolna);
    });

    [Fact]
    public void WersjaWewnetrzna_ParsowanieKolejnoscIKluczSlownika()
    {
        // Letters, five parts, empty text, a negative number and null all throw.
        foreach (var zly in new[] { "1.x", "1.2.3.4.5", "", "-1", null })
            Assert.ThrowsAny<Exception>(() => WersjaWewnetrzna.ZeStringa(zly));
        // Spaces are trimmed and missing parts are zero.
        Assert.Equal(new WersjaWewnetrzna(1, 2, 0, 0), W(" 1.2 "));
        Assert.Equal("1.2.3.4", W("1.2.3.4").ToString());
        // Each part compares as a number, so 1.10 follows 1.9.
        Assert.Equal(new[] { "1.9", "1.10", "2.0.0.1" }, new[] { "2.0.0.1", "1.10", "1.9" }.OrderBy(W).ToArray());
        Assert.True(W("1.10") > W("1.9") && W("1.0") == W("1") && W("1") != W("1.0.0.1"));
        var slownik = new Dictionary<WersjaWewnetrzna, string> { [W("1.2")] = "a" };
        Assert.Equal("a", slownik[new WersjaWewnetrzna(1, 2, 0, 0)]);
        // A version does not equal its own text.
        Assert.False(W("1").Equals("1.0.0.0"));
    }
}
