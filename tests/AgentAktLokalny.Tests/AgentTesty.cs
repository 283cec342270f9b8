/*
 * Runs the local update agent against real folders, a temporary LocalMachine registry and, in one
 * test, a Firebird database. Each test builds an image or action plan using markers such as
 * |instalacja| and |temp|, passes it to a fresh Agent, then checks the disk, the registry or the
 * agent's reply. A downloaded repository file is simulated by writing its content into
 * work\tmp\Pliki under a GUID name and mapping an IdPlikuRepo to that name. Module-call actions
 * invoke ModulTestowy from this same assembly, and RejestrTymczasowy redirects the registry before
 * any test uses it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using AgentLokalny;
using AktualizatorWspolne;
using AktualizatorWspolne.Konfiguracja;
using AktualizatorWspolne.Kontekst;
using FirebirdSql.Data.FirebirdClient;
using Microsoft.Win32;
using UslugaAktualizacji;
using UslugaAktualizacji.AkcjeInstalacjiKomponentu;
using UslugaAktualizacji.AkcjeInstalacjiKomponentu.AkcjeDodatkowe;
using UslugaAktualizacji.ProcesInstalacji.KomunikatyProcesuInstalacji;
using UslugaAktualizacji.StrukturaWersjiSystemu;
using UslugaAktualizacji.Wspolne;
using Xunit;

namespace AgentAktLokalny.Tests
{
    // Loaded by ManagerModulow from a copy of this assembly, as a constraint-check or plan module.
    public static class ModulTestowy
    {
        /// <summary>
        /// Counts only files directly in the folder; with a.dll alone in bin, the survey test
        /// expects "1".
        /// </summary>
        public static string Policz(string sciezka) => Directory.GetFiles(sciezka).Length.ToString();
        /// <summary>
        /// Returns the path it was given; called with ile 3, modul.txt ends up holding "3".
        /// </summary>
        public static string Zapisz(string plik, int ile) { File.WriteAllText(plik, ile.ToString()); return plik; }
    }

    // Points Mono's emulated LocalMachine store at a temporary folder before the first registry use.
    public class RejestrTymczasowy : IDisposable
    {
        /// <summary>
        /// xUnit creates one fixture for the whole class, so all tests here share this store and
        /// Dispose removes it after the last one.
        /// </summary>
        public readonly string Sciezka = Path.Combine(Path.GetTempPath(), "agtrej" + Guid.NewGuid().ToString("N"));
        public RejestrTymczasowy() { Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Sciezka); }
        public void Dispose() { if (Directory.Exists(Sciezka)) Directory.Delete(Sciezka, true); }
    }

    /// <summary>
    /// xUnit creates a new instance per test, so each test has its own root folder and key name,
    /// and Dispose removes both.
    /// </summary>
    public class AgentTesty : IDisposable, IClassFixture<RejestrTymczasowy>
    {
        // Lower-case names throughout: the agent lower-cases the paths it builds.
        readonly string root = Path.Combine(Path.GetTempPath(), "agt" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// pliki is work\tmp\Pliki, where the tests expect the agent to find downloaded files under
        /// their GUID names.
        /// </summary>
        readonly string inst, work, pliki, nazwaKlucza, klucz;

        /// <summary>
        /// Asking for the fixture makes xUnit create it, and so set the registry path, before this
        /// constructor runs.
        /// </summary>
        public AgentTesty(RejestrTymczasowy rejestr)
        {
            inst = Path.Combine(root, "inst");
            work = Path.Combine(root, "work");
            pliki = Path.Combine(work, "tmp", "Pliki");
            Directory.CreateDirectory(inst);
            Directory.CreateDirectory(pliki);
            // Format N gives lower-case hex, so the key name stays lower case.
            nazwaKlucza = "agt" + Guid.NewGuid().ToString("N").Substring(0, 8);
            klucz = @"software\" + nazwaKlucza;
        }

        public void Dispose()
        {
            Directory.Delete(root, true);
            // Passing false keeps Dispose from throwing in tests that never create the key.
            Registry.LocalMachine.DeleteSubKeyTree(klucz, false);
        }

        Agent NowyAgent() => new Agent { NazwaSystemu = "sys", NazwaKomponentu = "kmp", KatalogInstalacji = inst, KatalogRoboczy = work };

        /// <summary>
        /// Writes the content under a new GUID name in pliki and returns the GUID, which callers
        /// map from an IdPlikuRepo in the agent's files dictionary.
        /// </summary>
        string Pobrany(string tresc)
        {
            string guid = Guid.NewGuid().ToString();
            File.WriteAllText(Path.Combine(pliki, guid), tresc);
            return guid;
        }

        string Tresc(params string[] sciezka) => File.ReadAllText(Path.Combine(new[] { inst }.Concat(sciezka).ToArray()));
        /// <summary>
        /// podklucz needs a leading backslash, as in @"\sub"; the key opens read-only and is null
        /// when missing.
        /// </summary>
        RegistryKey Klucz(string podklucz = "") => Registry.LocalMachine.OpenSubKey(klucz + podklucz);

        static ObrazFolderu Folder(string nazwa, params ObrazSkladnikaSystemuPlikow[] z) => new ObrazFolderu { Nazwa = nazwa, Zawartosc = z.ToList() };
        static ObrazKluczaRejestru KluczObr(string nazwa, params ObrazSkladnikaRejestru[] z) => new ObrazKluczaRejestru { Nazwa = nazwa, Zawartosc = z.ToList() };

        [Fact]
        public void PrzetworzAnkiete_SprawdzaPlikiRejestrIOgraniczenia()
        {
            Directory.CreateDirectory(Path.Combine(inst, "bin"));
            File.WriteAllText(Path.Combine(inst, "bin", "a.dll"), "abc");
            // An int is stored as a DWord, which the reply must report as type DWord and value
            // "7".
            using (var k = Registry.LocalMachine.CreateSubKey(klucz)) k.SetValue("v", 7);
            var obraz = new ObrazKomponentu { Nazwa = "kmp" };
            // a.dll exists, but b.dll and folder brak do not; the reply is expected to keep only
            // what is present.
            obraz.SystemPlikow.Add(Folder("|instalacja|", Folder("bin",
                new ObrazPliku { Nazwa = "a.dll", Sciezka = @"|instalacja|\bin" }, new ObrazPliku { Nazwa = "b.dll", Sciezka = @"|instalacja|\bin" }),
                Folder("brak")));
            // Likewise, value v exists while w and everything named brak do not; keys under
            // Rejestr[0] are looked up in LocalMachine, where klucz was created.
            obraz.Rejestr[0].Zawartosc.Add(KluczObr("software", KluczObr(nazwaKlucza,
                new ObrazWartosciRejestru { Nazwa = "v" }, new ObrazWartosciRejestru { Nazwa = "w" }), KluczObr("brak" + nazwaKlucza)));
            obraz.Rejestr[0].Zawartosc.Add(new ObrazWartosciRejestru { Nazwa = "brak" + nazwaKlucza });
            string modul = Guid.NewGuid().ToString();
            // The module file is a copy of this assembly, stored in pliki under a GUID name and
            // mapped from modul.dll 1.0.0.0.
            File.Copy(typeof(ModulTestowy).Assembly.Location, Path.Combine(pliki, modul));
            // The constraint plan copies modul.dll to |temp|, overwriting an existing copy, then
            // calls Policz on bin and records the result as "pliki".
            var ankieta = new PrzekazAnkiete
            {
                Komponent = "kmp",
                ObrazKomponentu = obraz,
                ModulySprawdzaniaOgraniczen = new Dictionary<IdPlikuRepo, string> { { new IdPlikuRepo { Nazwa = "modul.dll", Wersja = "1.0.0.0" }, modul } },
                PlanSprawdzaniaOgraniczen = new List<AkcjaInstalacjiKomponentu>
                {
                    new DodajPlikTymczasowy { Nazwa = "modul.dll", Sciezka = "|temp|", PlikRepo = "modul.dll", Wersja = "1.0.0.0", GdyJuzIstnieje = EKonflikt.Wykonaj },
                    new WywolajModul { Sciezka = @"|temp|\modul.dll", TypDanych = typeof(ModulTestowy).FullName, Metoda = "Policz", WartoscZwrotna = "pliki",
                        Parametry = { new ParametrWywolania { Nazwa = "sciezka", Wartosc = @"|instalacja|\bin", TypWartosci = ETypWartosciParametru.String } } }
                }
            };

            var wynik = NowyAgent().PrzetworzAnkiete(ankieta, out PrzekazAnkieteZwrotny odp);
            // Releases the loaded module so that a later load reads module files afresh, as the
            // ZwolnijModul test shows.
            AgentAktualizatora.ManagerModulow.ZwolnijModul();

            Assert.Equal(EStatusOperacjiAgent.OK, wynik);
            Assert.True(odp.CzySukces);
            var bin = (ObrazFolderu)odp.ObrazKomponentu.SystemPlikow.Single().Zawartosc.Single();
            var plik = (ObrazPliku)bin.Zawartosc.Single();
            // The SHA-256 of the UTF-8 bytes of "abc", as upper-case hex without dashes.
            Assert.Equal(BitConverter.ToString(SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes("abc"))).Replace("-", ""), plik.SumaKontrolna);
            var wartosc = (ObrazWartosciRejestru)((ObrazKluczaRejestru)((ObrazKluczaRejestru)odp.ObrazKomponentu.Rejestr[0].Zawartosc.Single()).Zawartosc.Single()).Zawartosc.Single();
            Assert.Equal(ETypWartosciRejestru.DWord, wartosc.Typ);
            Assert.Equal("7", wartosc.Wartosc);
            Assert.Equal("1", odp.WartosciOgraniczen["pliki"]);
            // The request's image still lists both files, so the reply is built without trimming
            // the input.
            Assert.Equal(2, ((ObrazFolderu)ankieta.ObrazKomponentu.SystemPlikow[0].Zawartosc[0]).Zawartosc.Count);
        }
        [Fact]
        public void AktualizujKomponent_WykonujePlanPlikowRejestruModuluIProcesow()
        {
            // spiacy equals nazwaKlucza, a name unique to this test, so ending processes by that
            // name reaches only the one started here.
            string v2 = Pobrany("v2"), spiacy = "agt" + nazwaKlucza.Substring(3, 8);
            File.Copy("/bin/sleep", Path.Combine(inst, spiacy + ".exe"));
            // Would sleep for 30 seconds; the initial ZakonczProces action must end it within the
            // five seconds the test waits.
            var proces = Process.Start(Path.Combine(inst, spiacy + ".exe"), "30");
            // A shell script named start.exe that appends one line x to start.log on each run; it
            // is made executable next.
            File.WriteAllText(Path.Combine(inst, "start.exe"), "#!/bin/sh\necho x >> " + Path.Combine(inst, "start.log") + "\n");
            Process.Start("chmod", "+x " + Path.Combine(inst, "start.exe")).WaitForExit();
            string k = klucz;
            var plan = new PlanInstalacjiKomponentu();
            plan.AkcjePoczatkowe.Add(new ZakonczProces { Nazwa = spiacy });
            // Traced: bin gets a.dll (v2), which is copied to b.dll and moved back into bin as
            // c.dll; bin is copied to kopia and moved into bin, c.dll is renamed d.dll, and kopia
            // loses c.dll and is removed though it still holds a.dll, leaving a.dll and d.dll. In
            // the registry, wersja and licznik (5, then 6) reach sub, a copy of sub is moved under
            // it as przen and deleted, and the key keeps only sub and no values.
            plan.AkcjeWlasciwe.AddRange(new AkcjaInstalacjiKomponentu[]
            {
                new DodajFolder { Sciezka = "|instalacja|", Nazwa = "bin" },
                new DodajPlikKomponentu { Sciezka = @"|instalacja|\bin", Nazwa = "a.dll", PlikRepo = "a.dll", Wersja = "2.0.0.0" },
                new KopiujPlik { Sciezka = @"|instalacja|\bin\a.dll", NowaSciezka = "|instalacja|", NowaNazwa = "b.dll" },
                new PrzeniesPlik { Sciezka = @"|instalacja|\b.dll", NowaSciezka = @"|instalacja|\bin", NowaNazwa = "c.dll" },
                new KopiujFolder { Sciezka = @"|instalacja|\bin", NowaSciezka = "|instalacja|", NowaNazwa = "kopia" },
                new PrzeniesFolder { Sciezka = @"|instalacja|\kopia", NowaSciezka = @"|instalacja|\bin" },
                new ZmienPlikKomponentu { Sciezka = @"|instalacja|\bin\c.dll", NowaNazwa = "d.dll" },
                new UsunPlik { Sciezka = @"|instalacja|\bin\kopia\c.dll" },
                new UsunFolder { Sciezka = @"|instalacja|\bin\kopia", GdyNiepusty = EKonflikt.Wykonaj },
                new DodajKluczRejestru { Sciezka = "software", Nazwa = nazwaKlucza },
                new DodajWartoscRejestru { Sciezka = k, Nazwa = "wersja", Wartosc = "2.0" },
                new DodajWartoscRejestru { Sciezka = k, Nazwa = "licznik", Wartosc = "5", Typ = ETypWartosciRejestru.DWord },
                new ZmienWartoscRejestru { Sciezka = k + @"\licznik", NowaWartosc = "6" },
                new DodajKluczRejestru { Sciezka = k, Nazwa = "sub" },
                new KopiujWartoscRejestru { Sciezka = k + @"\wersja", NowaSciezka = k + @"\sub" },
                new PrzeniesWartoscRejestru { Sciezka = k + @"\licznik", NowaSciezka = k + @"\sub" },
                new KopiujKluczRejestru { Sciezka = k + @"\sub", NowaSciezka = k, NowaNazwa = "kopia" },
                new PrzeniesKluczRejestru { Sciezka = k + @"\kopia", NowaSciezka = k + @"\sub", NowaNazwa = "przen" },
                new UsunWartoscRejestru { Sciezka = k + @"\wersja" },
                new UsunKluczRejestru { Sciezka = k + @"\sub\przen", GdyNiepusty = EKonflikt.Wykonaj },
                new WywolajModul { Sciezka = typeof(ModulTestowy).Assembly.Location, TypDanych = typeof(ModulTestowy).FullName, Metoda = "Zapisz", Parametry =
                    { new ParametrWywolania { Nazwa = "plik", Wartosc = @"|instalacja|\modul.txt", TypWartosci = ETypWartosciParametru.String },
                      new ParametrWywolania { Nazwa = "ile", Wartosc = "3", TypWartosci = ETypWartosciParametru.Int } } }
            });
            plan.AkcjeKoncowe.Add(new UruchomProces { Sciezka = "|instalacja|", Nazwa = "start" });

            NowyAgent().AktualizujKomponent(plan, new Dictionary<IdPlikuRepo, string> { { new IdPlikuRepo { Nazwa = "a.dll", Wersja = "2.0.0.0" }, v2 } });

            Assert.True(proces.WaitForExit(5000));
            Assert.Equal("v2", Tresc("bin", "a.dll"));
            Assert.Equal("v2", Tresc("bin", "d.dll"));
            Assert.Equal(new[] { "a.dll", "d.dll" }, Directory.GetFileSystemEntries(Path.Combine(inst, "bin")).Select(Path.GetFileName).OrderBy(n => n));
            Assert.Equal("3", Tresc("modul.txt"));
            Assert.Equal(new[] { "sub" }, Klucz().GetSubKeyNames());
            Assert.Empty(Klucz().GetValueNames());
            Assert.Equal("2.0", Klucz(@"\sub").GetValue("wersja"));
            // The DWord reads back as int 6, not the string "6".
            Assert.Equal(6, Klucz(@"\sub").GetValue("licznik"));
            // Polls up to 50 × 100 ms for the log, then waits 300 ms more so that a second run
            // would show as an extra line.
            for (int i = 0; i < 50 && !File.Exists(Path.Combine(inst, "start.log")); i++) Thread.Sleep(100);
            Thread.Sleep(300);
            Assert.Equal(new[] { "x" }, File.ReadAllLines(Path.Combine(inst, "start.log")));
        }
        [Fact]
        public void UtworzKopieZapasowaWersji_KopiujePlikiKomponentu()
        {
            Directory.CreateDirectory(Path.Combine(inst, "bin"));
            File.WriteAllText(Path.Combine(inst, "bin", "a.dll"), "abc");
            using (var k = Registry.LocalMachine.CreateSubKey(klucz)) k.SetValue("v", 7);
            var obraz = new ObrazKomponentu { Nazwa = "kmp" };
            obraz.SystemPlikow.Add(Folder("|instalacja|", Folder("bin", new ObrazPliku { Nazwa = "a.dll", Sciezka = @"|instalacja|\bin" })));
            obraz.Rejestr[0].Zawartosc.Add(KluczObr("software", KluczObr(nazwaKlucza, new ObrazWartosciRejestru { Nazwa = "v" })));
            string kopia = Path.Combine(root, "kopia", "1.0.0.0", "kmp");

            // No working folder is set; the test expects the files under |instalacja| to be copied
            // beneath the target with their relative path kept, here bin\a.dll.
            new Agent { KatalogInstalacji = inst, NazwaSystemu = "sys", NazwaKomponentu = "kmp" }.UtworzKopieZapasowaWersji(obraz, kopia, "1.0.0.0");

            Assert.Equal("abc", File.ReadAllText(Path.Combine(kopia, "bin", "a.dll")));
        }
        [Fact]
        public void PlanWycofania_PrzywracaPoprzedniaWersje()
        {
            // Disk and registry start at the newer state: v2 files and wersja 2.0.
            Directory.CreateDirectory(Path.Combine(inst, "bin"));
            File.WriteAllText(Path.Combine(inst, "bin", "a.dll"), "v2");
            File.WriteAllText(Path.Combine(inst, "bin", "nowy.dll"), "v2");
            using (var k = Registry.LocalMachine.CreateSubKey(klucz)) k.SetValue("wersja", "2.0");
            var pliki = new Dictionary<IdPlikuRepo, string> { { new IdPlikuRepo { Nazwa = "a.dll", Wersja = "1.0.0.0" }, Pobrany("v1") } };
            var planWycofania = new PlanInstalacjiSystemu();
            planWycofania.AkcjeInstalacjiKomponentow.Add("kmp", new PlanInstalacjiKomponentu { AkcjeWlasciwe =
            {
                new ZmienPlikKomponentu { Sciezka = @"|instalacja|\bin\a.dll", NowyPlik = "a.dll", NowaWersja = "1.0.0.0" },
                new UsunPlik { Sciezka = @"|instalacja|\bin\nowy.dll" },
                new ZmienWartoscRejestru { Sciezka = klucz + @"\wersja", NowaWartosc = "1.0" }
            } });

            // As WykonajPlanWycofania does: one agent per component, in reverse order.
            foreach (string komponent in planWycofania.AkcjeInstalacjiKomponentow.Keys.Reverse())
                new Agent { KatalogRoboczy = work, KatalogInstalacji = inst, NazwaKomponentu = komponent, NazwaSystemu = "sys" }
                    .AktualizujKomponent(planWycofania.AkcjeInstalacjiKomponentow[komponent], pliki);

            Assert.Equal("v1", Tresc("bin", "a.dll"));
            Assert.False(File.Exists(Path.Combine(inst, "bin", "nowy.dll")));
            Assert.Equal("1.0", Klucz().GetValue("wersja"));
        }

        /// <summary>
        /// Wykonaj overwrites both targets, Pomin keeps them, and Blad must throw BladInstalacji
        /// with both left as stary.
        /// </summary>
        [Theory]
        [InlineData(EKonflikt.Wykonaj, "nowy")]
        [InlineData(EKonflikt.Pomin, "stary")]
        [InlineData(EKonflikt.Blad, null)]
        public void GdyJuzIstnieje_DecydujeOIstniejacymCelu(EKonflikt regula, string oczekiwany)
        {
            File.WriteAllText(Path.Combine(inst, "a.dll"), "stary");
            using (var k = Registry.LocalMachine.CreateSubKey(klucz)) k.SetValue("w", "stary");
            var plan = new PlanInstalacjiKomponentu();
            plan.AkcjeWlasciwe.Add(new DodajWartoscRejestru { Sciezka = klucz, Nazwa = "w", Wartosc = "nowy", GdyJuzIstnieje = regula });
            plan.AkcjeWlasciwe.Add(new DodajPlikKomponentu { Sciezka = "|instalacja|", Nazwa = "a.dll", PlikRepo = "a.dll", Wersja = "1.0.0.0", GdyJuzIstnieje = regula });
            var pliki = new Dictionary<IdPlikuRepo, string> { { new IdPlikuRepo { Nazwa = "a.dll", Wersja = "1.0.0.0" }, Pobrany("nowy") } };

            var blad = Record.Exception(() => NowyAgent().AktualizujKomponent(plan, pliki));

            // A null expectation means a BladInstalacji is expected; the other rules must not
            // raise one.
            Assert.Equal(oczekiwany == null, blad is BladInstalacji);
            Assert.Equal(oczekiwany ?? "stary", Tresc("a.dll"));
            Assert.Equal(oczekiwany ?? "stary", Klucz().GetValue("w"));
        }

        [Fact]
        public void BladAkcjiKrytycznej_PrzerywaPlanINazywaMiejsce()
        {
            var plan = new PlanInstalacjiKomponentu();
            var sql = new WywolajSQL { Baza = "baza", Komenda = "select 1 from rdb$database" };
            plan.AkcjeWlasciwe.Add(new DodajFolder { Sciezka = "|instalacja|", Nazwa = "bin" });
            // A non-critical action on a missing path; the test expects it to be reported as the
            // last successful action.
            plan.AkcjeWlasciwe.Add(new UsunPlik { Sciezka = @"|instalacja|\brak\a.dll", CzyKrytyczna = EOdpowiedzOgolna.Nie });
            plan.AkcjeWlasciwe.Add(sql);
            plan.AkcjeWlasciwe.Add(new DodajFolder { Sciezka = "|instalacja|", Nazwa = "po" });

            // The files dictionary is null because no action here reads a repository file.
            var blad = Assert.Throws<BladInstalacji>(() => NowyAgent().AktualizujKomponent(plan, null));

            // The error names the action group, the failed action and the last action that
            // succeeded, and its inner message names the action type.
            Assert.Equal("AkcjeWlasciwe", blad.GrupaAkcji);
            Assert.Same(sql, blad.AkcjaNieudana);
            Assert.Same(plan.AkcjeWlasciwe[1], blad.OstatniaUdanaAkcja);
            Assert.Contains("WywolajSQL", blad.InnerException.Message);
            // bin, made before the failed SQL action, stays; po, planned after it, is never made.
            Assert.True(Directory.Exists(Path.Combine(inst, "bin")));
            Assert.False(Directory.Exists(Path.Combine(inst, "po")));
        }

        [Fact]
        public void WywolajSQL_WykonujeKomendeWBazieZKonfiguracjiAktualizatora()
        {
            // Needs a Firebird server on the local host; the database file lives in the temp
            // folder under this test's unique name.
            string baza = Path.Combine(Path.GetTempPath(), Path.GetFileName(root) + ".fdb");
            string polaczenie = "DataSource=127.0.0.1;Database=" + baza + ";User=SYSDBA;Password=masterkey;Pooling=false";
            FbConnection.CreateDatabase(polaczenie);
            // Points the updater configuration singleton at the new database, which WywolajSQL
            // with Baza apteka is expected to use.
            Konfiguracja.DajInstancje().PolaczenieZBaza = new KonfiguracjaBazyDanych { TypBazyDanych = ETypBazyDanych.Firebird,
                KonfigPolFirebird = new KonfiguracjaFirebird { DataSource = "127.0.0.1", Database = baza, UserId = "SYSDBA", Password = "masterkey", Dialect = 3 } };
            var plan = new PlanInstalacjiKomponentu();
            plan.AkcjeWlasciwe.Add(new WywolajSQL { Baza = "apteka", Komenda = "CREATE TABLE WERSJA_KOMPONENTU (NR INTEGER)" });
            try
            {
                NowyAgent().AktualizujKomponent(plan, null);
                // One row in RDB$RELATIONS with this name means the CREATE TABLE ran.
                using (var pol = new FbConnection(polaczenie))
                using (var komenda = new FbCommand("SELECT COUNT(*) FROM RDB$RELATIONS WHERE RDB$RELATION_NAME = 'WERSJA_KOMPONENTU'", pol))
                {
                    pol.Open();
                    Assert.Equal(1, Convert.ToInt32(komenda.ExecuteScalar()));
                }
            }
            finally
            {
                // Dropping the singleton keeps this connection out of later tests.
                Konfiguracja.fKonfiguracja = null;
                // Releases pooled connections, including any the agent opened, before the database
                // is dropped.
                FbConnection.ClearAllPools();
                FbConnection.DropDatabase(polaczenie);
            }
        }

        [Fact]
        public void ZwolnijModul_NastepnePobranieWczytujeNowyPlikIZaleznoscObokNiego()
        {
            string moduly = Directory.CreateDirectory(Path.Combine(root, "moduly")).FullName, modul = Path.Combine(moduly, "modul.dll");
            // Compiles C# source with CodeDom to the given path and asserts there were no build
            // errors.
            string Kompiluj(string plik, string kod, params string[] odwolania)
            {
                var w = new Microsoft.CSharp.CSharpCodeProvider().CompileAssemblyFromSource(
                    new System.CodeDom.Compiler.CompilerParameters(odwolania) { OutputAssembly = plik }, kod);
                Assert.False(w.Errors.HasErrors);
                return plik;
            }
            string pomoc = Kompiluj(Path.Combine(moduly, "pomoc.dll"), "public static class Pomoc { public static string P() { return \"p\"; } }");
            // Rebuilds modul.dll to return w followed by Pomoc.P's "p", loads it through
            // ManagerModulow, calls M.W, and releases the module even if the call throws.
            string Wersja(string w)
            {
                File.Delete(modul);
                Kompiluj(modul, "public static class M { public static string W() { return \"" + w + "\" + Pomoc.P(); } }", pomoc);
                try { return (string)AgentAktualizatora.ManagerModulow.PobierzModul(modul).GetType("M").GetMethod("W").Invoke(null, null); }
                finally { AgentAktualizatora.ManagerModulow.ZwolnijModul(); }
            }

            // "v2p" shows that the second load read the rebuilt file at the same path, and that
            // both loads resolved pomoc.dll beside the module.
            Assert.Equal("v1p", Wersja("v1"));
            Assert.Equal("v2p", Wersja("v2"));
        }

        [Fact]
        public void PrzetworzAnkiete_BladModuluDajeOdpowiedzBezObrazu()
        {
            // The call names a type, Brak.Typu, that the test expects not to be found, so the
            // module call fails.
            var ankieta = new PrzekazAnkiete
            {
                Komponent = "kmp",
                ObrazKomponentu = new ObrazKomponentu(),
                ModulySprawdzaniaOgraniczen = new Dictionary<IdPlikuRepo, string>(),
                PlanSprawdzaniaOgraniczen = new List<AkcjaInstalacjiKomponentu>
                    { new WywolajModul { Sciezka = typeof(ModulTestowy).Assembly.Location, TypDanych = "Brak.Typu", Metoda = "Policz", WartoscZwrotna = "x" } }
            };

            var wynik = NowyAgent().PrzetworzAnkiete(ankieta, out PrzekazAnkieteZwrotny odp);

            // A failed check still gives a reply: it is unsuccessful and has no image, but it
            // names the component.
            Assert.Equal(EStatusOperacjiAgent.Niepowodzenie, wynik);
            Assert.False(odp.CzySukces);
            Assert.Null(odp.ObrazKomponentu);
            Assert.Equal("kmp", odp.Komponent);
        }
    }
}
