/*
 * Unit tests for shared helpers: gzip and zip compression, XML element, date and money extensions,
 * XML serialization, the debuggable service base class, and version checks. Gzip output is
 * unpacked with the framework's GZipStream in Rozpakuj, not by the helper under test. Zip output
 * is checked both through ZipHelper and through a file extracted to disk. The zip test works under
 * a unique temporary path and removes it afterwards.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Xml.Linq;
using Wspolny.Logika.Kompresja;
using Wspolny.Logika.Wersja;
using Wspolny.Pomocnicze;
using Xunit;

namespace Wspolny.Tests
{
    public class NarzedziaTesty
    {
        /// <summary>
        /// Decompresses raw gzip bytes with GZipStream, independently of GZipHelper.
        /// </summary>
        private static byte[] Rozpakuj(byte[] aGzip)
        {
            using (var wynik = new MemoryStream())
            using (var gz = new GZipStream(new MemoryStream(aGzip), CompressionMode.Decompress))
            {
                gz.CopyTo(wynik);
                return wynik.ToArray();
            }
        }

        [Fact]
        public void GZipKompresujeTekstBajtyIStrumien()
        {
            // 500 copies of a two-byte UTF-8 letter compress well, so the size check below holds.
            byte[] dane = Encoding.UTF8.GetBytes(new string('ż', 500) + "koniec");
            // The string overload returns gzip bytes as Base64 text, hence
            // Convert.FromBase64String before unpacking.
            Assert.Equal(dane, Rozpakuj(Convert.FromBase64String(GZipHelper.KompresujDoGZip(Encoding.UTF8.GetString(dane)))));
            byte[] spakowane = GZipHelper.KompresujDoGZip(dane);
            Assert.True(spakowane.Length < dane.Length);
            Assert.Equal(dane, Rozpakuj(spakowane));
            // The stream overload's result is cast to MemoryStream, so the test relies on that
            // concrete type.
            var strumien = (MemoryStream)GZipHelper.KompresujDoGZip(new MemoryStream(dane));
            Assert.Equal(dane, Rozpakuj(strumien.ToArray()));
        }

        [Fact]
        public void ZipKompresujeIDekompresuje()
        {
            byte[] dane = Encoding.UTF8.GetBytes(new string('a', 1000) + "ą");
            Assert.Equal(dane, ZipHelper.DekompresujZip(ZipHelper.KompresujDoZip(dane)));
            // Kompresuj stores the stream as an entry named plik.txt, which DekompresujPlik
            // restores under that name in the target folder.
            using (var spakowany = ZipHelper.Kompresuj(new MemoryStream(dane), "plik.txt"))
            {
                // A GUID in the name keeps this run's zip and folder apart from any leftovers; the
                // finally block removes both.
                string katalog = Path.Combine(Path.GetTempPath(), "wspolny_zip_" + Guid.NewGuid().ToString("N"));
                string zip = katalog + ".zip";
                File.WriteAllBytes(zip, spakowany.ToArray());
                try
                {
                    ZipHelper.DekompresujPlik(zip, katalog);
                    Assert.Equal(dane, File.ReadAllBytes(Path.Combine(katalog, "plik.txt")));
                }
                finally
                {
                    File.Delete(zip);
                    if (Directory.Exists(katalog)) Directory.Delete(katalog, true);
                }
            }
        }

        [Fact]
        public void PomocnikiXmlDatIKwot()
        {
            var el = XElement.Parse("<a><b>TRUE</b><c>1</c><d>2024-02-05T10:00:00Z</d><e>1.5</e><f> </f></a>");
            // Only the text TRUE counts as true: 1 gives 0, and a missing element gives null.
            Assert.Equal(1, el.Element("b").BoolElementToInt());
            Assert.Equal(0, el.Element("c").BoolElementToInt());
            Assert.Null(el.Element("x").BoolElementToInt());
            // The trailing Z keeps DateTimeKind.Utc on the parsed date.
            Assert.Equal(DateTimeKind.Utc, el.Element("d").AsDateTime().Value.Kind);
            Assert.Equal(1.5m, el.Element("e").AsDecimal());
            // A whitespace-only element reads as null for both int and string, while 1.5 makes
            // AsInt throw FormatException rather than truncate.
            Assert.Null(el.Element("f").AsInt());
            Assert.Null(el.Element("f").AsString());
            Assert.Throws<FormatException>(() => el.Element("e").AsInt());

            var data = new DateTime(2024, 2, 10, 13, 45, 30);
            Assert.Equal("2024-02-10T13:45:30", data.AsDateTimeString());
            Assert.Equal("", ((DateTime?)null).AsDateString());
            // AsEndDate gives the last millisecond of the month; February 2024 is a leap month, so
            // 29 Feb 23:59:59.999.
            Assert.Equal(new DateTime(2024, 2, 29, 23, 59, 59, 999), data.AsEndDate());
            Assert.Equal(new DateTime(2024, 1, 1), data.AsStartDate(DateExtensions.DateType.Year));
            Assert.Equal(new DateTime(2024, 2, 10, 13, 0, 0), data.AsStartDate(DateExtensions.DateType.Hour));

            // The midpoint 2.345 rounds up to 2.35, not to the even 2.34, and the text uses a dot.
            Assert.Equal("2.35", 2.345m.AsCurrString());
            Assert.Equal("1.23", 1.230000.AsFloatString());
            // 123 gross with 23 gives 123 / 1.23 = 100 net; with 99 as the second argument
            // DajBrutto returns the amount unchanged, and VatToStr(98) gives np.
            Assert.Equal(100m, FinancialHelper.DajNetto(123m, 23m));
            Assert.Equal(10.5m, FinancialHelper.DajBrutto(10.5m, 99m));
            Assert.Equal("np", FinancialHelper.VatToStr(98m));
            // The three CompareNum cases agree with comparing after rounding to the given places:
            // 1.24 against 1.23 gives 1, while 1.234 against 1.234 and 2.00 against 2.00 give 0.
            Assert.Equal(1, FinancialHelper.CompareNum(1.236, 1.234, 2));
            Assert.Equal(0, FinancialHelper.CompareNum(1.2341, 1.2344, 3));
            Assert.Equal(0, FinancialHelper.CompareNum(1.999, 2.0, 2));
            // Frac keeps the sign: -2.75 gives -0.75.
            Assert.Equal(-0.75, FinancialHelper.Frac(-2.75));
            // 03:04:05 is 11045 seconds after midnight; the expected value is that plus 10.
            Assert.Equal(10 + 5 + 60 * 4 + 3600 * 3, KonwerterZasobow.TimeToInt(new DateTime(2024, 1, 1, 3, 4, 5)));
            // PoprawCRLF turns the two characters backslash and n into a real line feed.
            Assert.Equal("a\nb", KonwerterZasobow.PoprawCRLF("a\\nb"));
        }

        public class Element { public int Id { get; set; } public string Nazwa { get; set; } }

        [Fact]
        public void SerializacjaXmlWObieStrony()
        {
            // The output has no XML declaration or namespace attributes, and Polish letters stay
            // unescaped.
            string xml = SerializacjaXML.Serializuj(new Element { Id = 3, Nazwa = "zażółć" });
            Assert.Equal("<Element><Id>3</Id><Nazwa>zażółć</Nazwa></Element>", xml);
            Assert.Equal("zażółć", SerializacjaXML.Odserializuj<Element>(xml).Nazwa);
            // A document with another root element yields null rather than an exception.
            Assert.Null(SerializacjaXML.Odserializuj<Element>("<Inny/>"));
        }

        /// <summary>
        /// Records each handler call; OnStop throws so the test can check that a failing handler
        /// leaves the status as it was.
        /// </summary>
        private class Usluga : DebugowalnaUsluga
        {
            public readonly List<string> Wywolania = new List<string>();
            protected override void OnStart(string[] args) { Wywolania.Add("start " + args[0]); }
            protected override void OnPause() { Wywolania.Add("pauza"); }
            protected override void OnContinue() { Wywolania.Add("dalej"); }
            protected override void OnStop() { throw new InvalidOperationException(); }
        }

        [Fact]
        public void UslugaWywolujeObslugeBezpośrednio()
        {
            var usluga = new Usluga();
            Assert.Equal(StatusUslugi.Zatrzymana, usluga.DebugStatus);
            usluga.DebugStart(new[] { "x" });
            usluga.DebugPause();
            Assert.Equal(StatusUslugi.Spauzowana, usluga.DebugStatus);
            usluga.DebugContinue();
            // The exception from OnStop passes through DebugStop, and the status stays
            // Wystartowana.
            Assert.Throws<InvalidOperationException>(() => usluga.DebugStop());
            Assert.Equal(StatusUslugi.Wystartowana, usluga.DebugStatus);
            Assert.Equal(new[] { "start x", "pauza", "dalej" }, usluga.Wywolania);
        }

        [Fact]
        public void WersjeSrodowiska()
        {
            var pliki = KontrolaWersji.DajWersjePlikowSrodowiska().WykazAssembly;
            // Exactly one assembly, Wspolny.dll, is expected in the list, with the same file
            // version that DajWersjeSrodowiska reports.
            var wspolny = Assert.Single(pliki);
            Assert.Equal("Wspolny.dll", wspolny.Nazwa);
            Assert.Equal("2024.2.0.0", wspolny.WersjaPliku);
            Assert.Equal("2024.2.0.0", KontrolaWersji.DajWersjeSrodowiska());
            // DajWyzsza compares version parts as numbers, so 10 beats 9; an unparsable string
            // loses to a valid version, and null with a dash gives null.
            Assert.Equal("2024.10.0", KontrolaWersji.DajWyzsza("2024.10.0", "2024.9.1"));
            Assert.Equal("1.0", KontrolaWersji.DajWyzsza("abc", "1.0"));
            Assert.Null(KontrolaWersji.DajWyzsza(null, "-"));
        }
    }
}
