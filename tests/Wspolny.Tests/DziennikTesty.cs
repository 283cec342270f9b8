/*
 * Tests for the client event log's file output, its listener and error recording. Each instance
 * gets its own temporary directory. Each test calls Dziennik, which saves levels and file paths to
 * the configuration and has the shared client log read them. It then logs entries or exceptions
 * and calls Czytaj to read the dated text or XML file back. Dispose switches off both writers
 * before deleting the configuration file and the directory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Wspolny.Logika.Bledy;
using Wspolny.Logika.DziennikiZdarzen;
using Wspolny.Logika.Konfiguracja;
using Xunit;

namespace Wspolny.Tests
{
    public class DziennikTesty : IDisposable
    {
        /// <summary>
        /// A new GUID per test instance keeps each test's log files apart; the "N" format drops the
        /// hyphens.
        /// </summary>
        private readonly string fKatalog = Path.Combine(Path.GetTempPath(), "wspolny_" + Guid.NewGuid().ToString("N"));

        public DziennikTesty()
        {
            Directory.CreateDirectory(fKatalog);
            // Removes the configuration file so no settings saved by an earlier test are still in
            // it.
            File.Delete(KonfiguracjaTesty.Plik);
        }

        public void Dispose()
        {
            // The client log is shared and outlives this instance, so its writers are switched off
            // before their directory is deleted.
            var dziennik = ManagerDziennikow.DajDziennikKlienta();
            dziennik.ZapisywaczTekstowy.Wylacz();
            dziennik.ZapisywaczXML.Wylacz();
            File.Delete(KonfiguracjaTesty.Plik);
            Directory.Delete(fKatalog, true);
        }

        // Writes the levels and log paths to Konfiguracja.XML and makes the client's log read them.
        private DziennikZdarzenKlientaKom Dziennik(string aPoziom, string aPoziomPanelu, string aRejBledow = null)
        {
            var mk = ManagerKonfiguracji.DajInstancje();
            mk.OdczytajKonfiguracje();
            mk.KonfigUsluga.PoziomLogDziennik = aPoziom;
            mk.KonfigUsluga.PoziomLogPanelAdmin = aPoziomPanelu;
            mk.KonfigUsluga.SciezkaPlikTekst = Path.Combine(fKatalog, "klient.txt");
            mk.KonfigUsluga.SciezkaPlikXML = Path.Combine(fKatalog, "klient.xml");
            mk.KonfigUsluga.WlaczRejBledow = aRejBledow;
            mk.ZapiszKonfiguracje();
            var dziennik = ManagerDziennikow.DajDziennikKlienta();
            dziennik.OdczytajKonfiguracje();
            return dziennik;
        }

        /// <summary>
        /// Switches off both writers, then reads klient_ plus today's date as yyyyMMdd plus the
        /// extension. Returns an empty string when nothing was written.
        /// </summary>
        private string Czytaj(string aRozszerzenie)
        {
            var dziennik = ManagerDziennikow.DajDziennikKlienta();
            dziennik.ZapisywaczTekstowy.Wylacz();
            dziennik.ZapisywaczXML.Wylacz();
            string plik = Path.Combine(fKatalog, "klient_" + DateTime.Now.ToString("yyyyMMdd") + aRozszerzenie);
            return File.Exists(plik) ? File.ReadAllText(plik) : "";
        }

        [Fact]
        public void ZapisujeDoPlikowNaPoziomachIPrzekazujeSluchaczowi()
        {
            // With levels "O" and "B", the asserts below expect the information entry to be left
            // out of both files, the warning to be written, and only the error to reach the
            // listener.
            var dziennik = Dziennik("O", "B");
            var odebrane = new List<string>();
            ZapisywaczKlientGUI.KlientGUIHandler sluchacz = z => odebrane.Add(z.Komunikat);
            dziennik.ZapisywaczKlientKomGUI.OnWyslijInfoDoGUI += sluchacz;
            try
            {
                dziennik.Dodaj(TypZdarzeniaLog.Informacja, 7, "info-pominiete");
                // The trailing 5 appears in the text file as " IDPD: 5]" before the message.
                dziennik.Dodaj(TypZdarzeniaLog.Ostrzezenie, 7, "ostrzezenie-zapisane", 5);
                dziennik.DodajFormat(TypZdarzeniaLog.Blad, 8, "blad {0}", 42);
            }
            finally
            {
                // Detaching in finally keeps the listener off the shared writer even when logging
                // throws.
                dziennik.ZapisywaczKlientKomGUI.OnWyslijInfoDoGUI -= sluchacz;
            }

            Assert.Equal(new[] { "blad 42" }, odebrane);
            string tekst = Czytaj(".txt"), xml = Czytaj(".xml");
            Assert.Contains(" IDPD: 5]ostrzezenie-zapisane", tekst);
            Assert.Contains("blad 42", tekst);
            Assert.DoesNotContain("info-pominiete", tekst);
            Assert.Contains("<EventID>8</EventID>", xml);
            Assert.Contains("ostrzezenie-zapisane", xml);
            Assert.DoesNotContain("info-pominiete", xml);
        }

        [Fact]
        public void ZlyPoziomWKonfiguracjiRzucaWyjatek()
        {
            // The unknown level "X" makes reading the configuration throw. Padded lowercase " d "
            // is expected to convert to Debug.
            Assert.Throws<Exception>(() => Dziennik("X", "B"));
            Assert.Equal(PoziomyLogowania.Debug, DziennikZdarzen.KonwertujStringPL(" d "));
            Assert.Throws<Exception>(() => DziennikZdarzen.KonwertujStringTZL("A"));
        }

        [Fact]
        public void WyjatekZWewnetrznymTrafiaDoDziennika()
        {
            // Level "A" for both targets lets the exception entry reach the text file.
            Dziennik("A", "A");
            Exception wyjatek;
            try { throw new InvalidOperationException("zewnetrzny", new ArgumentException("wewnetrzny")); }
            catch (Exception e) { wyjatek = e; }
            RejestracjaBledow.ZapiszWyjatekWDzienniku(wyjatek);
            string tekst = Czytaj(".txt");
            Assert.Contains("komunikat: zewnetrzny", tekst);
            Assert.Contains("Wyjątek wewnętrzny:", tekst);
            Assert.Contains("komunikat: wewnetrzny", tekst);
        }

        [Fact]
        public void RejestracjaBledowWylaczonaWKonfiguracjiNicNieZapisuje()
        {
            // With "false" as the error-recording switch and aSprawdzKonfig true, the exception is
            // expected to stay out of the file.
            Dziennik("A", "A", "false");
            RejestracjaBledow.ZapiszWyjatekWDzienniku(new Exception("pominiety"), aSprawdzKonfig: true);
            Assert.DoesNotContain("pominiety", Czytaj(".txt"));
        }
    }
}
