/*
 * Tests for ManagerKonfiguracji and the configuration classes, reading and writing the single
 * Konfiguracja.XML in the output folder. The constructor and Dispose delete that file, so each
 * test starts and ends without it. The assembly-wide attribute turns off parallel runs, so no two
 * tests touch the file at once. The tests cover defaults when no file exists, encoding of
 * passwords on save and decoding on read, repair of an older file, values that do not decode, and
 * the per-field validation indexers.
 */
using System;
using System.IO;
using Wspolny.Logika.Konfiguracja;
using Wspolny.Zasoby;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Wspolny.Tests
{
    // ManagerKonfiguracji keeps Konfiguracja.XML beside Wspolny.dll, i.e. in the test output folder.
    public class KonfiguracjaTesty : IDisposable
    {
        /// <summary>
        /// CodeBase is a file URI, so LocalPath turns it into the folder holding Wspolny.dll.
        /// </summary>
        public static readonly string Plik = Path.Combine(Path.GetDirectoryName(new Uri(typeof(ManagerKonfiguracji).Assembly.CodeBase).LocalPath), "Konfiguracja.XML");

        /// <summary>
        /// File.Delete does not throw when the file is absent, so this works on a clean folder.
        /// </summary>
        public KonfiguracjaTesty() { File.Delete(Plik); }
        public void Dispose() { File.Delete(Plik); }

        [Fact]
        public void WczytujeDomyslneZmieniaIZapisujeZHaslamiZakodowanymi()
        {
            var mk = ManagerKonfiguracji.DajInstancje();
            // The parameterless read succeeds with no file and fills in defaults, unlike
            // OdczytajKonfiguracje(false) in the next test, which throws.
            mk.OdczytajKonfiguracje();
            Assert.Equal(KonfDomyslne.KonfigUslugaAdresSerwera, mk.KonfigUsluga.AdresSerwera);
            Assert.Equal(KonfDomyslne.KonfiguracjaFirebirdHaslo, mk.KonfigUsluga.KonfigAgent.KonfiguracjaFirebird.Haslo);
            // By default the active connection object is the Firebird one itself, not a copy.
            Assert.Same(mk.KonfigUsluga.KonfigAgent.KonfiguracjaFirebird, mk.KonfigUsluga.KonfigAgent.KonfiguracjaPolaczenia);

            mk.KonfigUsluga.InterOdpytSerwer = "90";
            mk.KonfigUsluga.HasloProxy = "tajne-proxy";
            // An Oracle connection set as the panel sets it, beside the Firebird one.
            const string cfgOracle = "<property name='connection.connection_string'>Data Source=s;User Id=u;Password=tajne-oracle</property>";
            // Assigning an Oracle object replaces the active connection while the Firebird
            // settings stay, as the reload below shows.
            mk.KonfigUsluga.KonfigAgent.KonfiguracjaPolaczenia = new KonfiguracjaPolaczeniaOracle { NazwaSerwera = "s", User = "u", Haslo = "tajne-oracle", NHibernateCfgXml = cfgOracle };
            mk.ZapiszKonfiguracje();
            // Saving leaves the in-memory password readable; only the file holds it encoded,
            // marked by the !!ENCODED!! prefix.
            Assert.Equal("tajne-proxy", mk.KonfigUsluga.HasloProxy);
            string xml = File.ReadAllText(Plik);
            Assert.DoesNotContain("tajne-proxy", xml);
            Assert.DoesNotContain("tajne-oracle", xml);
            Assert.DoesNotContain(KonfDomyslne.KonfiguracjaFirebirdHaslo, xml);
            Assert.Contains("<HasloProxy>!!ENCODED!!", xml);

            // Reloading restores the plain values for both connection types and the 30 second
            // CzasOczekiwaniaNaPolaczenie.
            mk.OdczytajKonfiguracje(false);
            Assert.Equal("90", mk.KonfigUsluga.InterOdpytSerwer);
            Assert.Equal("tajne-proxy", mk.KonfigUsluga.HasloProxy);
            Assert.Equal(KonfDomyslne.KonfiguracjaFirebirdHaslo, mk.KonfigUsluga.KonfigAgent.KonfiguracjaFirebird.Haslo);
            Assert.Equal("tajne-oracle", mk.KonfigUsluga.KonfigAgent.KonfiguracjaOracle.Haslo);
            Assert.Equal(cfgOracle, mk.KonfigUsluga.KonfigAgent.KonfiguracjaOracle.NHibernateCfgXml);
            Assert.Equal(TimeSpan.FromSeconds(30), mk.KonfigUsluga.KonfigAgent.CzasOczekiwaniaNaPolaczenie);
        }

        [Fact]
        public void BrakPlikuBezPrawaZapisuRzucaWyjatek()
        {
            // With false and no file, the read throws FileNotFoundException and creates no file.
            Assert.Throws<FileNotFoundException>(() => ManagerKonfiguracji.DajInstancje().OdczytajKonfiguracje(false));
            Assert.False(File.Exists(Plik));
        }

        [Fact]
        public void StaryPlikJestPoprawianyIZapisywanyZZakodowanymiHaslami()
        {
            // An older file: plain passwords, a blank AdresSerweraRoute and an NHibernateCfgXml
            // that starts with a use_outer_join property element before the actual text.
            File.WriteAllText(Plik, "<Konfiguracja><KonfigUsluga><AdresSerweraRoute> </AdresSerweraRoute><HasloProxy>jawne</HasloProxy>" +
                "<KonfigAgent><KonfiguracjaFirebird><Haslo>fb</Haslo><NHibernateCfgXml>&lt;property name='use_outer_join'&gt;true&lt;/property&gt;a;password=fb;b</NHibernateCfgXml>" +
                "</KonfiguracjaFirebird></KonfigAgent></KonfigUsluga></Konfiguracja>");
            var mk = ManagerKonfiguracji.DajInstancje();
            // Reading with false still rewrites this file: plain values are accepted, the leading
            // property element is dropped, the blank route becomes the default, and the saved copy
            // has the proxy password and the password inside the connection text encoded.
            mk.OdczytajKonfiguracje(false);

            var fb = mk.KonfigUsluga.KonfigAgent.KonfiguracjaFirebird;
            Assert.Equal("jawne", mk.KonfigUsluga.HasloProxy);
            Assert.Equal("fb", fb.Haslo);
            Assert.Equal("a;password=fb;b", fb.NHibernateCfgXml);
            Assert.Equal(KonfDomyslne.KonfigUslugaAdresSerweraRoute, mk.KonfigUsluga.AdresSerweraRoute);
            string xml = File.ReadAllText(Plik);
            Assert.DoesNotContain("jawne", xml);
            Assert.Contains("a;password=!!ENCODED!!", xml);
            Assert.DoesNotContain("use_outer_join", xml);
        }

        [Fact]
        public void HaslaZInnegoKomputeraSaCzyszczoneAPlikZostaje()
        {
            // An encoded Haslo that is expected to read back as empty, with the file left
            // byte-for-byte as written.
            string tresc = "<Konfiguracja><KonfigUsluga><AdresSerweraRoute>r</AdresSerweraRoute><KonfigAgent><KonfiguracjaFirebird>" +
                "<Haslo>!!ENCODED!!AAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAA</Haslo><NHibernateCfgXml>x</NHibernateCfgXml></KonfiguracjaFirebird></KonfigAgent></KonfigUsluga></Konfiguracja>";
            File.WriteAllText(Plik, tresc);
            var mk = ManagerKonfiguracji.DajInstancje();
            mk.OdczytajKonfiguracje(false);
            Assert.Equal("", mk.KonfigUsluga.KonfigAgent.KonfiguracjaFirebird.Haslo);
            Assert.Equal(tresc, File.ReadAllText(Plik));
        }

        [Fact]
        public void PolaczenieWybranegoTypuIWalidacjaPol()
        {
            // The agent is set to Oracle, yet KonfiguracjaPolaczenia takes a Firebird object and
            // keeps it in KonfiguracjaFirebird after an Oracle one is assigned, so each type's
            // settings are held apart.
            var agent = new KonfiguracjaAgent { TypBazyDanych = DAL.TypBazyDanychAgenta.Oracle };
            var fb = new KonfiguracjaPolaczeniaFirebird { Dialekt = 2 };
            agent.KonfiguracjaPolaczenia = fb;
            agent.KonfiguracjaPolaczenia = new KonfiguracjaPolaczeniaOracle { NazwaSerwera = "s" };
            Assert.Same(fb, agent.KonfiguracjaFirebird);
            Assert.Equal("s", ((KonfiguracjaPolaczeniaOracle)agent.KonfiguracjaPolaczenia).NazwaSerwera);
            // The indexer reports a field error by returning a message; Dialekt 2 is expected to
            // produce one.
            Assert.NotNull(fb["Dialekt"]);

            var usluga = new KonfiguracjaUsluga { AdresSerwera = "http://x/", InterOdpytSerwer = "0", WlaczLogPlikTekst = "False" };
            // A valid address gives null and InterOdpytSerwer 0 gives a message, while
            // SciezkaPlikTekst is checked only once WlaczLogPlikTekst is True.
            Assert.Null(usluga["AdresSerwera"]);
            Assert.NotNull(usluga["InterOdpytSerwer"]);
            Assert.Null(usluga["SciezkaPlikTekst"]);
            usluga.WlaczLogPlikTekst = "True";
            Assert.NotNull(usluga["SciezkaPlikTekst"]);
        }
    }
}
