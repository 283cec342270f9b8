using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Mitaria.Lanlavex.Osoz.Edi.Zamowienia;
using Osoz.Edi.Kartoteki.Dostawcy;
using Osoz.Edi.Kartoteki.Towary;
using Osoz.Edi.Wspolne;
using Xunit;

public class KartotekiTests
{
    static OsozEdiInfo Info(string typ) => new OsozEdiInfo { Wersja = "1.0", Copyright = "c", DataUtworzenia = new DateTime(2024, 3, 5, 14, 7, 9),
        Komentarz = "k", TypDokumentu = typ, Guid = "G-1", System = new OsozEdiSystem() };

    [Fact]
    public void ProductCardIsWrittenAndReadBack()
    {
        var towar = new OsozEdiTowarRozszerzony { Nazwa = "Apap", NazwaHandlowa = "Apap 500 mg żółty", StawkaVat = "8", IdTowaruCkt = 12,
            ZamCentr = 1, KODCN = "3004", KodGTU = "", WMedKategoria = 2, WMedDataWydaniaDeklaracji = new DateTime(2024, 1, 2),
            WMedDataWaznosciDeklaracji = DateTime.Today, WMedDataWaznosciCertyfikatu = DateTime.Today, SurowiecLimit = 2.5m, CenaDetal = 9.99 };
        var ms = new MemoryStream();
        new OsozEdiTowarGenerator(ms, Info("TOWARY")).Zapisz(new OsozEdiTowarImport { DaneZrodlowe = 3, IdOperatora = 7,
            ListaTowarow = new List<OsozEdiTowarRozszerzony> { towar, new OsozEdiTowarRozszerzony { Nazwa = "B" } } });
        ms.Position = 0;
        var parser = new OsozEdiTowarParser(ms);
        var info = parser.DajOsozEdiInfo();
        Assert.Equal(new[] { "TOWARY", "G-1", "KS-OPH" }, new[] { info.TypDokumentu, info.Guid, info.System.Symbol });
        Assert.Equal(new DateTime(2024, 3, 5, 14, 7, 9), info.DataUtworzenia);
        Assert.Equal(7, parser.GetParametryImportu().IdOperatora);
        var t = parser.ToList();
        Assert.Equal(2, t.Count);
        Assert.Equal("[1]\tApap 500 mg żółty", t[0].ToString());
        Assert.Equal(new object[] { 12, 1, "3004", 2, 2.5m, 9.99 }, new object[] { t[0].IdTowaruCkt, t[0].ZamCentr, t[0].KODCN, t[0].WMedKategoria, t[0].SurowiecLimit, t[0].CenaDetal });
        Assert.Equal(new DateTime(2024, 1, 2), t[0].WMedDataWydaniaDeklaracji);
        // A product without medical-device data: those elements are left out.
        Assert.Equal(new object[] { 2, 0, null, null }, new object[] { t[1].IdTowaru, t[1].IdTowaruCkt, t[1].SurowiecLimit, t[1].WMedKategoria });
    }

    [Fact]
    public void ProductParserNeedsHeaderAndFullRecord()
    {
        var ms = new MemoryStream();
        new OsozEdiTowarGenerator(ms, Info("T")).Zapisz(new OsozEdiTowarRozszerzony { Nazwa = "A" });
        ms.Position = 0;
        var parser = new OsozEdiTowarParser(ms);
        Assert.Equal("T", parser.DajOsozEdiInfo().TypDokumentu);
        // The short record lacks the mandatory nr-potw-na-import-docel / kod-cn elements.
        Assert.ThrowsAny<System.Xml.XmlException>(() => parser.ToList());
        var bez = new OsozEdiTowarParser(new MemoryStream(Encoding.UTF8.GetBytes("<dokumenty><towary/></dokumenty>")));
        Assert.Equal("Nagłowek dokumentu nie został odczytany", Assert.Throws<Exception>(() => bez.DajOsozEdiInfo()).Message);
    }

    [Fact]
    public void SupplierCardIsWrittenAndReadBack()
    {
        var gen = new OsozEdiDostawcaGenerator(Info("DOSTAWCY"));
        gen.Zapisz(new List<OsozEdiDostawcaRozszerzony> {
            new OsozEdiDostawcaRozszerzony { IdDostawcy = 5, Nazwa = "Hurtownia Łódź", NIP = "1234563218", NRDOM = "7", IdDostawcyLkd = 3,
                IdDostawcyCentralnego = 44, MinWartZamowienia = 100m, WskaznikUsuniecia = 1 },
            new OsozEdiDostawcaRozszerzony { IdDostawcy = 6, Nazwa = "B", NRDOM = "", IdDostawcyLkd = -2 } });
        gen.AsStream.Position = 0;
        var parser = new OsozEdiDostawcaParser(gen.AsStream);
        Assert.Equal(new object[] { "DOSTAWCY", new DateTime(2024, 3, 5, 14, 7, 9) }, new object[] { parser.DajOsozEdiInfo().TypDokumentu, parser.DajOsozEdiInfo().DataUtworzenia });
        var d = parser.ToList();
        Assert.Equal(new object[] { 5, "Hurtownia Łódź", "1234563218", "7", 3, 44, 1 },
            new object[] { d[0].IdDostawcy, d[0].Nazwa, d[0].NIP, d[0].NRDOM, d[0].IdDostawcyLkd, d[0].IdDostawcyCentralnego, d[0].WskaznikUsuniecia });
        // Empty texts and a central id of 0 come back as null; a non-positive local id as 0.
        Assert.Equal(new object[] { null, null, null, 0, null }, new object[] { d[1].NIP, d[1].NRDOM, d[1].IdDostawcyCentralnego, d[1].IdDostawcyLkd, d[1].WskaznikUsuniecia });
    }

    const string Ns = "http://www.edi-vendor.example/osoz-edi";

    static Stream Dok(string body) => new MemoryStream(Encoding.UTF8.GetBytes("<dokumenty xmlns='" + Ns + "'><info><wersja>1.0</wersja><copyright>c</copyright>" +
        "<data-utworzenia>2024-03-05T14:07:09</data-utworzenia><komentarz/><typ-dokumentu>ZAM</typ-dokumentu><guid>G7</guid>" +
        "<system><symbol>S</symbol><nazwa>N</nazwa><producent>P</producent><email>e</email><wersja>2</wersja></system></info>" + body + "</dokumenty>"));

    [Fact]
    public void OrderDocumentsAreRead()
    {
        const string zam = "<kontrahenci><kontrahent><id-knt>5</id-knt><nazwa>Hurt</nazwa></kontrahent></kontrahenci>" +
            "<towary><towar><id-towaru>7</id-towaru><nazwa>Apap</nazwa><id-towaru-ckt>9</id-towaru-ckt></towar></towary>" +
            "<zamowienia><zamowienie><naglowek><id-zamowienia>Z1</id-zamowienia><id-knt-dostawcy>5</id-knt-dostawcy><data-wystawienia>2024-03-05T00:00:00</data-wystawienia>" +
            "<sug-data-realizacji>2024-03-07T00:00:00</sug-data-realizacji></naglowek><pozycje><pozycja><nr-poz-zamowienia>1</nr-poz-zamowienia><id-towaru>7</id-towaru>" +
            "<ilosc>1.5</ilosc><id-poz-promocji-glob>3</id-poz-promocji-glob></pozycja></pozycje></zamowienie></zamowienia>";
        var z = OsozEdiZamowienieHelper.Odczytaj(Dok(zam));
        Assert.Equal(new DateTime(2024, 3, 5, 14, 7, 9), z.Info.DataUtworzenia);
        Assert.Equal("Hurt", z.Kontrahenci[0].Nazwa);
        Assert.Equal(9, z.Towary[0].IdTowaruCkt);
        var n = z.Zamowienia[0].Naglowek;
        Assert.Equal(new object[] { "Z1", 5, new DateTime(2024, 3, 7), null }, new object[] { n.IdZamowienia, n.IdDostawca, n.SugerowanaDataRealizacji, n.IdBiuraHandlowego });
        var p = z.Zamowienia[0].Pozycje[0];
        Assert.Equal(new object[] { 1.5m, 3, null }, new object[] { p.Ilosc, p.IdPozycjiPromocjiGlob, p.IdPozycji });

        var pt = OsozEdiPotwierdzenieZamowieniaHelper.Odczytaj(Dok("<potwierdzenia-zam><potwierdzenie-zam><naglowek><id-zamowienia>Z1</id-zamowienia>" +
            "<data-realizacji>2024-03-08T00:00:00</data-realizacji><wartosc-brutto>12.30</wartosc-brutto></naglowek><pozycje><pozycja><ilosc>2</ilosc>" +
            "<ilosc-zrealizowana>1</ilosc-zrealizowana><etap-realizacji>W</etap-realizacji></pozycja></pozycje></potwierdzenie-zam></potwierdzenia-zam>")).Potwierdzenia[0];
        Assert.Equal(new object[] { new DateTime(2024, 3, 8), 12.30m, 1m, "W" },
            new object[] { pt.Naglowek.SugerowanaDataRealizacji, pt.Naglowek.WartoscBrutto, pt.Pozycje[0].IloscZrealizowana, pt.Pozycje[0].EtapRealizacji });

        var a = OsozEdiAnulowanieZamowieniaHelper.Odczytaj(Dok("<zamowienie-anulowanie><zamowienie-id>11</zamowienie-id><zamowienie-guid>GG</zamowienie-guid>" +
            "<zamowienie-typ>1</zamowienie-typ><zamowienie-id-zewn>X1</zamowienie-id-zewn></zamowienie-anulowanie>")).Naglowek;
        Assert.Equal(new object[] { 11, "GG", 1, "X1" }, new object[] { a.Id, a.Guid, a.Typ, a.IdZewn });

        var nm = OsozEdiNormaMagazynowaHelper.Odczytaj(Dok("<norma-magazynowa><id>4</id><nazwa>N</nazwa><parametry-liczenia><liczba-dni-sprzedazy>30</liczba-dni-sprzedazy>" +
            "</parametry-liczenia><pozycje><pozycja><id-towaru>7</id-towaru><dni-zapasu>14</dni-zapasu></pozycja></pozycje></norma-magazynowa>")).NormaMagazynowa;
        Assert.Equal(new object[] { 4, 30, null, 14, null }, new object[] { nm.Id, nm.ParametryLiczenia.LiczbaDniSprzedazy,
            nm.ParametryLiczenia.PoczatekOkresuSprzedazy, nm.Pozycje[0].LiczbaDniZapasu, nm.Pozycje[0].IloscMin });

        Assert.Equal("G7", OsozEdiDokHelper.Odczytaj(Dok("")).Info.Guid);
        // "dokumenty" is also found as a child of a wrapping root.
        var env = new MemoryStream(Encoding.UTF8.GetBytes("<komunikat><a/><dokumenty xmlns='" + Ns + "'><info><guid>W</guid></info></dokumenty></komunikat>"));
        Assert.Equal("W", OsozEdiDokHelper.Odczytaj(env).Info.Guid);
        Assert.Throws<InvalidOperationException>(() => OsozEdiDokHelper.Odczytaj(new MemoryStream(Encoding.UTF8.GetBytes("<komunikat><a/></komunikat>"))));
    }
}
