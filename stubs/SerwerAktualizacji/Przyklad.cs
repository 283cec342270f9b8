// The stand-in's example repository: system Mitaria published up to version 1 or 2.
// Klient: bin\mitaria.exe and konfiguracja.xml (the system's own configuration, holding WersjaSrodowiska);
// Raporty: raporty\cennik.txt (56 kB, two 32 kB partitions), from version 2 also raporty\zestawienie.txt.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Xml;
using UslugaAktualizacji;
using UslugaAktualizacji.AkcjeInstalacjiKomponentu;
using UslugaAktualizacji.SumyKontrolne;

namespace SerwerAktualizacji
{
    public static class Przyklad
    {
        public const string System = "Mitaria";

        public static void Zapisz(string katalog, int doWersji)
        {
            var s = new SchematyWersji { Nazwa = System, Wersje = new List<InfoWersjiSystemu>() };
            var klient = new InfoKomponentu { Nazwa = "Klient" };
            var raporty = new InfoKomponentu { Nazwa = "Raporty" };
            s.Komponenty.AddRange(new[] { klient, raporty });

            Plik(s, katalog, "mitaria.exe", 1, Encoding.ASCII.GetBytes("Mitaria 1.0\n"));
            Plik(s, katalog, "konfiguracja.xml", 1, KonfiguracjaSystemu("1.0.0.0"));
            Plik(s, katalog, "cennik.txt", 1, Encoding.ASCII.GetBytes(string.Concat(Enumerable.Range(1, 2000).Select(i => $"pozycja {i:D5};cena {i % 97,8}\n"))));
            var k1 = new InfoInstalacjiWersjiKomponentu { Duza = 1 };
            k1.AkcjeInstalacji.AkcjeWlasciwe.AddRange(new AkcjaInstalacjiKomponentu[] {
                new DodajFolder { Nazwa = "bin", Sciezka = "|instalacja|" },
                new DodajPlikKomponentu { Nazwa = "mitaria.exe", PlikRepo = "mitaria.exe", Wersja = "1.0.0.0", Sciezka = "|instalacja|\\bin", Kolejnosc = 1 },
                new DodajPlikKomponentu { Nazwa = "konfiguracja.xml", PlikRepo = "konfiguracja.xml", Wersja = "1.0.0.0", Sciezka = "|instalacja|", Kolejnosc = 1 } });
            k1.AkcjeDezinstalacji.AkcjeWlasciwe.AddRange(new AkcjaInstalacjiKomponentu[] {
                new UsunFolder { Sciezka = "|instalacja|\\bin", GdyNiepusty = EKonflikt.Wykonaj },
                new UsunPlik { Sciezka = "|instalacja|\\konfiguracja.xml" } });
            var r1 = new InfoInstalacjiWersjiKomponentu { Duza = 1 };
            r1.AkcjeInstalacji.AkcjeWlasciwe.AddRange(new AkcjaInstalacjiKomponentu[] {
                new DodajFolder { Nazwa = "raporty", Sciezka = "|instalacja|" },
                new DodajPlikKomponentu { Nazwa = "cennik.txt", PlikRepo = "cennik.txt", Wersja = "1.0.0.0", Sciezka = "|instalacja|\\raporty", Kolejnosc = 1 } });
            r1.AkcjeDezinstalacji.AkcjeWlasciwe.Add(new UsunFolder { Sciezka = "|instalacja|\\raporty", GdyNiepusty = EKonflikt.Wykonaj });
            klient.Wersje.Add(k1);
            raporty.Wersje.Add(r1);
            s.Wersje.Add(new InfoWersjiSystemu { Duza = 1, Komponenty = { new IdKomponentu("Klient", new WersjaWewnetrzna(1, 0, 0, 0)), new IdKomponentu("Raporty", new WersjaWewnetrzna(1, 0, 0, 0)) } });

            if (doWersji >= 2)
            {
                Plik(s, katalog, "mitaria.exe", 2, Encoding.ASCII.GetBytes("Mitaria 2.0\n"));
                Plik(s, katalog, "konfiguracja.xml", 2, KonfiguracjaSystemu("2.0.0.0"));
                Plik(s, katalog, "zestawienie.txt", 2, Encoding.ASCII.GetBytes("zestawienie miesieczne\n"));
                var k2 = new InfoInstalacjiWersjiKomponentu { Duza = 2 };
                k2.AkcjeInstalacji.AkcjeWlasciwe.AddRange(new AkcjaInstalacjiKomponentu[] {
                    new ZmienPlikKomponentu { Sciezka = "|instalacja|\\bin\\mitaria.exe", NowyPlik = "mitaria.exe", NowaWersja = "2.0.0.0" },
                    new ZmienPlikKomponentu { Sciezka = "|instalacja|\\konfiguracja.xml", NowyPlik = "konfiguracja.xml", NowaWersja = "2.0.0.0" } });
                k2.AkcjeDezinstalacji.AkcjeWlasciwe.AddRange(new AkcjaInstalacjiKomponentu[] {
                    new ZmienPlikKomponentu { Sciezka = "|instalacja|\\bin\\mitaria.exe", NowyPlik = "mitaria.exe", NowaWersja = "1.0.0.0" },
                    new ZmienPlikKomponentu { Sciezka = "|instalacja|\\konfiguracja.xml", NowyPlik = "konfiguracja.xml", NowaWersja = "1.0.0.0" } });
                var r2 = new InfoInstalacjiWersjiKomponentu { Duza = 2 };
                r2.AkcjeInstalacji.AkcjeWlasciwe.Add(new DodajPlikKomponentu { Nazwa = "zestawienie.txt", PlikRepo = "zestawienie.txt", Wersja = "2.0.0.0", Sciezka = "|instalacja|\\raporty" });
                r2.AkcjeDezinstalacji.AkcjeWlasciwe.Add(new UsunPlik { Sciezka = "|instalacja|\\raporty\\zestawienie.txt" });
                klient.Wersje.Add(k2);
                raporty.Wersje.Add(r2);
                s.Wersje.Add(new InfoWersjiSystemu { Duza = 2, Komponenty = { new IdKomponentu("Klient", new WersjaWewnetrzna(2, 0, 0, 0)), new IdKomponentu("Raporty", new WersjaWewnetrzna(2, 0, 0, 0)) } });
            }

            using (var f = File.Create(Path.Combine(katalog, Serwer.PlikMetadanych)))
                new BinaryFormatter().Serialize(f, new List<SchematyWersji> { s });
        }

        // Stores the file at Mitaria/<wersja>/<nazwa> and lists that version, with its checksum, among the system's files.
        static void Plik(SchematyWersji s, string katalog, string nazwa, uint wersja, byte[] tresc)
        {
            var info = new InfoRepozytoriumPliku(wersja) { SciezkaWRepozytorium = System + "\\" + wersja + ".0.0.0\\" + nazwa };
            var sciezka = Path.Combine(katalog, System, info.Wersja, nazwa);
            Directory.CreateDirectory(Path.GetDirectoryName(sciezka));
            File.WriteAllBytes(sciezka, tresc);
            info.SumaKontrolna = SumaKontrolna.Domyslna().PoliczZPliku(sciezka);
            var plik = s.Skladniki.OfType<InfoWewnetrznePliku>().FirstOrDefault(p => p.Nazwa == nazwa);
            if (plik == null)
                s.Skladniki.Add(plik = new InfoWewnetrznePliku { Nazwa = nazwa, Wersje = new List<InfoRepozytoriumPliku>() });
            plik.Wersje.Add(info);
        }

        // Written the way AktualizujKontekst writes it, so recording the version leaves the file as shipped.
        static byte[] KonfiguracjaSystemu(string wersja)
        {
            var dok = new XmlDocument();
            dok.LoadXml("<Konfiguracja><WersjaSrodowiska>" + wersja + "</WersjaSrodowiska></Konfiguracja>");
            var strumien = new MemoryStream();
            using (var zapis = XmlWriter.Create(strumien, new XmlWriterSettings { Indent = true, Encoding = Encoding.Default }))
                dok.WriteTo(zapis);
            return strumien.ToArray();
        }
    }
}
