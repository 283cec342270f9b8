/*
 * Integration tests that run the system DAOs against a real Firebird database supplied by the
 * BazaFirebird fixture of the "Firebird" collection. Each test seeds rows with fBaza.Wstaw, which
 * returns the new row's ID. It then drives a DAO and checks the outcome either through the DAO's
 * own reads or through raw SQL via fBaza.Odczytaj. Writes and reads mostly happen in separate DAO
 * instances, each disposed by its using block, so the checked values come back from the database
 * and not from the instance that wrote them. Seeded rows and entities are stamped with the same
 * firm ID, cFirma.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using FirebirdSql.Data.Services;
using NHibernate;
using NHibernate.Linq;
using NHibernate.Tool.hbm2ddl;
using Wspolny.DAL.DAO;
using Wspolny.DAL.Entities;
using Wspolny.Logika.Kompresja;
using Xunit;

namespace Wspolny.DAL.Tests
{
    /// <summary>Configuration, mappings, schema and the system DAOs on Firebird.</summary>
    [Collection("Firebird")]
    public class DAOSystemoweTesty
    {
        /// <summary>
        /// Firm ID written into seeded rows and entities; DAO reads are expected to return rows of
        /// this firm, and Helper.DajIDFirmy is asserted to yield it.
        /// </summary>
        private const int cFirma = BazaFirebird.IdFirmy;
        private readonly BazaFirebird fBaza;

        /// <summary>
        /// xUnit passes in the collection fixture, so every test of the class works on the same
        /// BazaFirebird instance and its connection string.
        /// </summary>
        public DAOSystemoweTesty(BazaFirebird aBaza)
        {
            fBaza = aBaza;
        }

        [Fact]
        public void SchematZgodnyZMapowaniami()
        {
            var cfg = new NHibernate.Cfg.Configuration();
            // CodeBase is a file URI, so it goes through Uri.LocalPath to get a plain folder,
            // where the Firebird config file is expected beside the mapped assembly.
            cfg.Configure(Path.Combine(Path.GetDirectoryName(new Uri(typeof(NHibernateHelper).Assembly.CodeBase).LocalPath), "hibernate.firebird.cfg.xml"));
            cfg.AddAssembly(typeof(NHibernateHelper).Assembly);
            // The connection string from the config file is replaced by the fixture's, so
            // validation runs against the test database.
            cfg.SetProperty("connection.connection_string", fBaza.ConnectionString);
            // Validate throws SchemaValidationException when the database does not match the
            // mappings; joining its ValidationErrors puts every reported mismatch into the failure
            // message.
            try { new SchemaValidator(cfg).Validate(); }
            catch (SchemaValidationException e) { Assert.Fail(string.Join("\n", e.ValidationErrors)); }
        }

        [Fact]
        public void ParametryZapisIOdczytTypowany()
        {
            var data = new DateTime(2024, 3, 5, 14, 30, 15);
            using (var dao = new DAOParametr())
            {
                // Values of three types go in: a string, two booleans and a DateTime; the first
                // DAO is disposed before reading, so the second one sees what reached the
                // database.
                dao.UstawWartoscParametru(cFirma, ParametryAOW.RaportOPH.OPHInterwalSynchStanuMag, "5");
                dao.UstawWartoscParametru(cFirma, ParametryAOW.RaportOPH.OPHRaportyPrzezKlienta, true);
                dao.UstawWartoscParametru(cFirma, ParametryAOW.RaportOPH.DataGenStanuMagOPH, data);
                dao.UstawWartoscParametru(cFirma, ParametryAOW.RaportOPH.OPHRaportyPrzezApwIsoz, false);
            }
            using (var dao = new DAOParametr())
            {
                // The string "5" comes back as the int 5, so the typed read converts the stored
                // text to the type of the default passed in.
                Assert.Equal(5, dao.DajWartoscParametru(ParametryAOW.RaportOPH.OPHInterwalSynchStanuMag, ParametryAOW.RaportOPH.OPHInterwalSynchStanuMagDefault));
                Assert.True(dao.DajWartoscParametru(ParametryAOW.RaportOPH.OPHRaportyPrzezKlienta, ParametryAOW.RaportOPH.OPHRaportyPrzezKlientaDefualt));
                Assert.False(dao.DajWartoscParametru(ParametryAOW.RaportOPH.OPHRaportyPrzezApwIsoz, ParametryAOW.RaportOPH.OPHRaportyPrzezApwIsozDefualt));
                // The stored date has seconds, and they must survive the round trip;
                // DateTime.MinValue only fixes the type and the fallback.
                Assert.Equal(data, dao.DajWartoscParametru(ParametryAOW.RaportOPH.DataGenStanuMagOPH, DateTime.MinValue));
                // DajParametr returns the entity itself, whose IDFIRM was filled from the firm ID
                // given to UstawWartoscParametru.
                Assert.Equal(cFirma, dao.DajParametr(ParametryAOW.RaportOPH.OPHRaportyPrzezKlienta).IDFIRM);
            }
        }

        [Fact]
        public void ParametrCentralnyNadpisujeLokalnyAZmianaZInforIdzieDoDziennika()
        {
            // Two pairs, each a local row with TYPCS null and a row with the same ident plus CS;
            // the first CS row has TYPCS 0, the second TYPCS 1, and each holds 7 against the local
            // 5.
            foreach (var p in new[] { Tuple.Create("T01_0001", "5", (int?)null), Tuple.Create("T01_0001CS", "7", (int?)0),
                                      Tuple.Create("T01_0002", "5", (int?)null), Tuple.Create("T01_0002CS", "7", (int?)1) })
                fBaza.Wstaw("PARM", "IDFIRM, FNFIRM, IDPERS, NRSTN, IDENT, WARTP, TYPCS, DGAKT", cFirma, 0, 0, 0, p.Item1, p.Item2, p.Item3, DateTime.Now);
            using (var dao = new DAOParametr())
            {
                // T01_0001 yields 7 from its TYPCS 0 row while T01_0002 keeps its local 5, so only
                // the TYPCS 0 counterpart overrides the local value on read.
                Assert.Equal(7, dao.DajWartoscParametru("T01_0001", 0));
                Assert.Equal(5, dao.DajWartoscParametru("T01_0002", 0));
                // Only idents starting with T01 are kept and sorted, so other parameters present
                // in PARM do not affect the comparisons.
                Func<TypParametruEnum, string[]> idents = t => dao.DajParametry(t).Select(x => x.IDENT).Where(x => x.StartsWith("T01")).OrderBy(x => x).ToArray();
                // DajParametry splits the rows by TYPCS: null gives Lokalny, 0 gives Centralny and
                // 1 gives CentalnyZamowienia.
                Assert.Equal(new[] { "T01_0001", "T01_0002" }, idents(TypParametruEnum.Lokalny));
                Assert.Equal(new[] { "T01_0001CS" }, idents(TypParametruEnum.Centralny));
                Assert.Equal(new[] { "T01_0002CS" }, idents(TypParametruEnum.CentalnyZamowienia));
                var par = dao.DajParametr("T01_0002");
                par.WARTP = "6";
                par.INFOR = "zmiana centralna";
                par.OPRCN = "admin";
                // The journal entry checked below comes from this save of the changed local row;
                // the delete that follows removes the TYPCS 1 row from PARM outright, as the raw
                // query confirms.
                dao.ZapiszParametr(par);
                dao.UsunParametr(dao.DajParametr("T01_0002CS"));
            }
            Assert.Equal("admin", fBaza.Odczytaj("SELECT OPRCN FROM PARM WHERE IDENT = 'T01_0002'"));
            Assert.Null(fBaza.Odczytaj("SELECT ID FROM PARM WHERE IDENT = 'T01_0002CS'"));
            using (var dao = new DAODziennikZdarzen())
            {
                // Single means exactly one journal entry for T01_0002 is expected, carrying the
                // new value 6 and the Parametry event type.
                var wpis = dao.Pobierz().Single(x => x.IDENT == "T01_0002");
                Assert.Equal("6", wpis.WARTP);
                Assert.Equal((int)EDziennikZdarzen.TypZdarzen.Parametry, wpis.TYPZD);
                // The journal keeps INFOR as bytes, so it is decoded with Encoding.Default to
                // compare with the text set on the parameter.
                Assert.Equal("zmiana centralna", Encoding.Default.GetString(wpis.INFOR));
            }
        }

        [Fact]
        public void PunktDetalicznyZWersjamiISesja()
        {
            // The asserts tie WersjaBazy to this WERSJEMODULOW row and WersjaProgramuAptecznego to
            // the C00_1608 parameter; with C99_1026 set to 2016.1.2.0, CzyPrawidlowaWersjaIRAP is
            // expected to return true.
            fBaza.Wstaw("WERSJEMODULOW", "MODUL, WERSJA", "APWPLUS.EXE", "2024.1.0");
            fBaza.Wstaw("PARM", "IDFIRM, FNFIRM, IDPERS, NRSTN, IDENT, WARTP, DGAKT", cFirma, 0, 0, 0, "C00_1608", "24.1.5", DateTime.Now);
            fBaza.Wstaw("PARM", "IDFIRM, FNFIRM, IDPERS, NRSTN, IDENT, WARTP, DGAKT", cFirma, 0, 0, 0, "C99_1026", "2016.1.2.0", DateTime.Now);
            // Sessions go in for 1, 3 and 2 days back, so neither insertion order nor ID order
            // matches the DGAKT order; session n has DGAKT today minus n days.
            foreach (var dzien in new[] { 1, 3, 2 })
                fBaza.Wstaw("SESJ", "IDFIRM, NRSTN, ADRIP, NZKMP, MODUL, NZWIN, DGURU, DGAKT", cFirma, 1, "10.0.0." + dzien, "KOMP" + dzien, "APW.EXE", "jan", DateTime.Today, DateTime.Today.AddDays(-dzien));
            using (var dao = new DAOInfoPunktuDetalicznego())
            {
                var info = dao.DajInfo();
                Assert.Equal(cFirma, info.Id);
                Assert.Equal("2024.1.0", info.WersjaBazy);
                Assert.Equal("24.1.5", info.WersjaProgramuAptecznego);
                Assert.True(dao.CzyPrawidlowaWersjaIRAP());
                // The lower-case module name still finds the APW.EXE rows, and KOMP1, the session
                // with the latest DGAKT, is the one returned.
                Assert.Equal("KOMP1", dao.DajInfoZSesji("apw.exe").nzkmp);
            }
            Assert.Equal(cFirma, Helper.DajIDFirmy());
        }

        [Fact]
        public void InformacjeOBazieZTabelFirebirda()
        {
            string kopia = fBaza.Katalog + "/test.nbk";
            // A level 0 nbackup of the live database makes Firebird record an entry in
            // RDB$BACKUP_HISTORY, which DajRdbBackupHistory is checked against below; the backup
            // file is deleted at the end.
            new FbNBackup(fBaza.ConnectionString) { Level = 0, BackupFile = kopia }.Execute();
            using (var dao = new DAOInformacjeOBazieDanych())
            {
                // A Firebird 3 server is expected, matching ODS major version 12 asserted below.
                Assert.StartsWith("3.", dao.GetFirebirdDBMSVersion());
                Assert.True(dao.GetFirebirdDatabaseSize() > 0);
                var mon = dao.DajMonDatabase();
                Assert.Equal(12, mon.OdsMajor);
                Assert.True(mon.NextTransaction >= mon.OldestActive);
                // State 1 is a transaction running a statement: at least the query's own.
                var transakcje = dao.GetTransactionsOlderThan(long.MaxValue);
                Assert.Contains(transakcje, t => !string.IsNullOrEmpty(t.RemoteProcess) && t.TransTimestamp > DateTime.Now.AddHours(-1));
                // long.MaxValue as the threshold returns at least this test's own recent
                // transaction with a remote process set, while 1 is expected to return none.
                Assert.Empty(dao.GetTransactionsOlderThan(1));
                Assert.Contains(dao.DajRdbBackupHistory().ToList(), b => b.TimeStamp > DateTime.Now.AddHours(-1));
                // On a Firebird connection both Oracle queries are expected to yield null rather
                // than fail.
                Assert.Null(dao.GetOracleDBMSVersion());
                Assert.Null(dao.GetOracleDatabaseSize(true));
            }
            File.Delete(kopia);
        }

        [Fact]
        public void SesjeDodajAktualizujUsun()
        {
            using (var dao = new DAOSesje())
            {
                // The database clock is compared with the local one, so the test needs the two to
                // differ by less than five minutes.
                DateTime teraz = dao.GetCurrentTimeFromDB();
                Assert.InRange(teraz, DateTime.Now.AddMinutes(-5), DateTime.Now.AddMinutes(5));
                var sesja = new ESesja { IDFIRM = cFirma, NRSTN = 1, ADRIP = "127.0.0.1", NZKMP = "KOMP", MODUL = DAOSesje.NazwaModuluOPH, NZWIN = "jan", DGURU = teraz, DGAKT = teraz };
                // Add and update run in the same DAO; the NZWIN change to admin must reach the
                // database for the second DAO to see it.
                dao.DodajSesje(sesja);
                sesja.NZWIN = "admin";
                dao.AktualizujSesje(sesja);
            }
            using (var dao = new DAOSesje())
            {
                // The session is found by firm alone; it was created with DAOSesje.NazwaModuluOPH
                // as its module.
                var sesja = dao.DajSesjeKlientaOPH(cFirma);
                Assert.Equal("admin", sesja.NZWIN);
                // Assert.Same requires the lookup by ID to return the very object loaded just
                // before, not an equal copy.
                Assert.Same(sesja, dao.DajSesje(cFirma, sesja.ID));
                dao.UsunSesje(sesja);
                // Once the session is deleted, the lookup returns null instead of throwing.
                Assert.Null(dao.DajSesjeKlientaOPH(cFirma));
            }
        }

        [Fact]
        public void KomputerDajeSciezkeAOW()
        {
            // Two rows for this machine, today's /apw/nowy and yesterday's /apw/stary, plus an
            // even older row under another computer name.
            fBaza.Wstaw("KOMP", "IDFIRM, NZKMP, DGAKT, KATLG", cFirma, Environment.MachineName, DateTime.Today, "/apw/nowy");
            fBaza.Wstaw("KOMP", "IDFIRM, NZKMP, DGAKT, KATLG", cFirma, Environment.MachineName, DateTime.Today.AddDays(-1), "/apw/stary");
            fBaza.Wstaw("KOMP", "IDFIRM, NZKMP, DGAKT, KATLG", cFirma, "INNY", DateTime.Today.AddDays(-2), "/apw/inny");
            // The expected path is /apw/stary: the row for the current machine name with the older
            // DGAKT, which is also the later inserted one; the INNY row is ignored although it is
            // oldest.
            using (var dao = new DAOKomp())
                Assert.Equal("/apw/stary", dao.DajSciezkeAOW());
        }

        /// <summary>
        /// Undoes each compression mode for comparison: ZIP goes through ZipHelper, BRAK returns
        /// the stored bytes as they are, and any other mode is read as gzip from the message's
        /// AsStream.
        /// </summary>
        private static byte[] Rozpakuj(EKomunikatEdi aKomunikat)
        {
            if (aKomunikat.TrybKompresji == KomunikatEdiTypKompresji.ZIP)
                return ZipHelper.DekompresujZip(aKomunikat.Dane);
            if (aKomunikat.TrybKompresji == KomunikatEdiTypKompresji.BRAK)
                return aKomunikat.Dane;
            using (var wynik = new MemoryStream())
            using (var gz = new GZipStream(aKomunikat.AsStream(), CompressionMode.Decompress))
            {
                gz.CopyTo(wynik);
                return wynik.ToArray();
            }
        }

        [Fact]
        public void KolejkaEdiZTrybamiKompresji()
        {
            // 200 repetitions of one XML fragment with Polish letters give data that compresses
            // well and check that multi-byte UTF-8 survives each mode.
            byte[] dane = Encoding.UTF8.GetBytes(string.Concat(Enumerable.Repeat("<Zamowienie>żółć</Zamowienie>", 200)));
            var tryby = new Dictionary<int, byte[]> { [KomunikatEdiTypKompresji.BRAK] = dane,
                [KomunikatEdiTypKompresji.GZip] = GZipHelper.KompresujDoGZip(dane), [KomunikatEdiTypKompresji.ZIP] = ZipHelper.KompresujDoZip(dane) };
            // Each message's GUID is edi- plus its mode key; only the ZIP message gets Najwyzszy
            // priority, the others Sredni, which the ordering check below depends on.
            using (var dao = new DAOKomunikatEdi())
                foreach (var t in tryby)
                    dao.Zapisz(new EKomunikatEdi { Guid = "edi-" + t.Key, Typ = "ZAM", Dane = t.Value, TrybKompresji = t.Key,
                        Priorytet = (int)(t.Key == KomunikatEdiTypKompresji.ZIP ? PriorytetEdi.Najwyzszy : PriorytetEdi.Sredni) });
            using (var dao = new DAOKomunikatEdi())
            {
                foreach (var t in tryby.Keys)
                {
                    var k = dao.Odczytaj("edi-" + t);
                    Assert.Equal(t, k.TrybKompresji);
                    // Each stored payload must decompress to the original bytes, so the DAO has to
                    // keep both Dane and TrybKompresji unchanged.
                    Assert.Equal(dane, Rozpakuj(k));
                }
                // KomunikatyOczekujace returns GUIDs as edi-0, edi-1, edi-2, while
                // KomunikatyOczekujaceObj puts edi-2, the ZIP message with the highest priority,
                // first.
                Assert.Equal(new[] { "edi-0", "edi-1", "edi-2" }, dao.KomunikatyOczekujace());
                Assert.Equal("edi-2", dao.KomunikatyOczekujaceObj().First().Guid);
                // A message moved to PRZESYLANY and a deleted one both drop out of the pending
                // list and the count, leaving only edi-2.
                dao.ZmienStatus("edi-0", KomunikatEdiStatus.PRZESYLANY);
                dao.Usun("edi-1");
                Assert.Equal(new[] { "edi-2" }, dao.KomunikatyOczekujace());
                Assert.Equal(1, dao.LiczbaKomunikatowOczekujacych());
            }
        }

        [Fact]
        public void PowiadomieniaKomuISwkm()
        {
            // INTER is 5,000,000,000, beyond the int range, so the SWKM column must hold a 64-bit
            // value.
            var swkm = new ESwkm { IDFIRM = cFirma, NAZW = "Komunikat", DTOD = DateTime.Today, DTND = DateTime.Today, DTWO = DateTime.Today, DAKT = DateTime.Now, INTER = 5000000000L };
            using (var dao = new DAOPowiadomienia())
            {
                dao.ZapiszPowiadomienieZPoziomuKlientaDefault("Treść powiadomienia", "Tytuł");
                dao.ZapiszSwkm(swkm);
            }
            Assert.Equal(cFirma, fBaza.Odczytaj("SELECT IDFIRM FROM KOMU WHERE NAZWA = 'Tytuł' AND TRESC = 'Treść powiadomienia' AND ZRDLO = 47 AND RODZJ = 2"));
            // Saving fills swkm.ID, and the stored NWKM is expected to equal that same ID.
            Assert.Equal(swkm.ID, fBaza.Odczytaj("SELECT NWKM FROM SWKM WHERE ID = @p0 AND INTER = 5000000000", swkm.ID));
        }

        [Fact]
        public void ZadaniaZdplZMiekkimUsuwaniemIZdps()
        {
            // Three tasks, two with TYPZD 17 and one with TYPZD 5, all created active.
            var wpisy = new[] { 17, 17, 5 }.Select(t => new EZdpl { IDFIRM = cFirma, NAZWA = "Zad" + t, TYPZD = t, AKTYW = 1, DATST = DateTime.Today, DGAKT = DateTime.Now }).ToList();
            using (var dao = new DAOZdpl())
            {
                wpisy.ForEach(dao.DodajWpis);
                // Only the two TYPZD 17 entries come back as local card hiding entries.
                Assert.Equal(2, dao.PobierzWpisyUkryciaKartLokalnych().Count());
                wpisy[2].PRIOT = 9;
                dao.ZaktualizujWpisy(wpisy);
                // UsunWpisy only marks the row, as the final query shows, and a marked row no
                // longer counts, so one TYPZD 17 entry remains.
                dao.UsunWpisy(new[] { wpisy[0] });
                Assert.Single(dao.PobierzWpisyUkryciaKartLokalnych());
                dao.UsunWpisyUkryciaKartLokalnych();
            }
            Func<EZdpl, string> stan = w => fBaza.Odczytaj("SELECT WSKUS || '/' || AKTYW || '/' || PRIOT FROM ZDPL WHERE ID = @p0", w.ID).ToString();
            // Expected WSKUS/AKTYW/PRIOT per task: both TYPZD 17 rows marked and inactive, the
            // first by UsunWpisy and the second by UsunWpisyUkryciaKartLokalnych, and the TYPZD 5
            // row still active with PRIOT 9 from ZaktualizujWpisy.
            Assert.Equal(new[] { "1/0/0", "1/0/0", "0/1/9" }, wpisy.Select(stan));

            var zad = new EZdps { IDFIRM = cFirma, IDSYS = Helper.cIdentyfikatorLanlaVex, IDZEWN = 12, ZDNIE = "RAPORT", PARMS = "<p/>", DGUTW = DateTime.Now };
            using (var dao = new DAOZdps())
                dao.DodajZadanie(zad);
            // IDSYS is checked as 65, the value the row got from Helper.cIdentyfikatorLanlaVex.
            Assert.Equal("RAPORT", fBaza.Odczytaj("SELECT ZDNIE FROM ZDPS WHERE ID = @p0 AND IDSYS = 65", zad.ID));
        }

        [Fact]
        public void ZadaniaPosteraIDaneDnia()
        {
            DateTime dzien = new DateTime(2024, 6, 10);
            int dost = fBaza.Wstaw("DOST", "IDFIRM, KODHR", cFirma, "HURT1");
            int towr = fBaza.Wstaw("TOWR", "IDFIRM", cFirma);
            fBaza.Wstaw("LEKI", "IDFIRM, IDTOWR, CENUD, CENUZ", cFirma, towr, 10.0, 7.5);
            // Two purchases of the same goods from the same supplier, one on the test day and one
            // the day after; only the first should come back for the day.
            int kzak = fBaza.Wstaw("KZAK", "IDFIRM, IDTOWR, IDDOST, DATZK, BUFOR, WSKUS, EMPTY, VATSP, CSABR", cFirma, towr, dost, dzien, 0, 0, 0, 8.0, 0.0);
            fBaza.Wstaw("KZAK", "IDFIRM, IDTOWR, IDDOST, DATZK, BUFOR, WSKUS, EMPTY, VATSP, CSABR", cFirma, towr, dost, dzien.AddDays(1), 0, 0, 0, 8.0, 0.0);
            int korz = fBaza.Wstaw("KORZ", "IDFIRM, IDKZAK, DATZ2, ID_TOW1, ID_TOW2", cFirma, kzak, dzien, towr, towr);
            const string dokf = "IDFIRM, IDDEDF, IDDOST, IDZEWN, TYPKH, TPGEN, BUFOR, WSKUS, DATAU, DATAS, ZPPOZ";
            // Three documents on the day: the first is the expected result, the second differs
            // only by WSKUS 1 and the third only by TYPKH 2, so both of those are filtered out.
            int dok = fBaza.Wstaw("DOKF", dokf, cFirma, 513, dost, 0, 1, 0, 0, 0, dzien, dzien, 0.0);
            fBaza.Wstaw("DOKF", dokf, cFirma, 513, dost, 0, 1, 0, 0, 1, dzien, dzien, 0.0);
            fBaza.Wstaw("DOKF", dokf, cFirma, 513, dost, 0, 2, 0, 0, 0, dzien, dzien, 0.0);

            var zad = new EZadPosteraOph { IDFIRM = cFirma, IDZEWN = 3, ZDNIE = "FIN_PURCHASE_UPDATE", PARMS = "2024-06-10", DGUTW = DateTime.Now };
            using (var dao = new DAOZadPosteraOph())
            {
                // The second SaveZadanie after changing STATS updates the same row, as
                // GetZadPosteraOph shows by finding the task's ID with STATS 1.
                dao.SaveZadanie(zad);
                zad.STATS = 1;
                dao.SaveZadanie(zad);
                // The single purchase carries the supplier code HURT1 from DOST and CENUZ 7.5 from
                // LEKI.
                var zakup = dao.GetZakupUpdateDane(cFirma, dzien).Single();
                Assert.Equal(new object[] { kzak, dost, "HURT1", 7.5 }, new object[] { zakup.IDKZAK, zakup.IDDOST, zakup.NWBRDOST, zakup.CENUZ });
                // The correction is matched to the day through DATZ2 and reports both its own ID
                // and the purchase it points to.
                var korekta = dao.GetKorektaZakupUpdateDane(cFirma, dzien).Single();
                Assert.Equal(new int?[] { korz, kzak }, new[] { korekta.IDKORZ, korekta.IDKZAK });
                Assert.Equal(new[] { dok }, dao.GetIDDokFinForDay(cFirma, dzien));
                Assert.Equal(1, dao.GetZadPosteraOph().Single(z => z.ID == zad.ID).STATS);
                dao.DeleteZadanie(zad);
                Assert.False(dao.GetZadPosteraOph().Any(z => z.ID == zad.ID));
            }
        }

        [Fact]
        public void StatystykaSerializacji()
        {
            DateTime dzien = new DateTime(2024, 7, 1);
            int towr = fBaza.Wstaw("TOWR", "IDFIRM", cFirma);
            fBaza.Wstaw("LEKI", "IDFIRM, IDTOWR, CENUD, TYPWS", cFirma, towr, 10.0, new string('0', 24) + "1");
            int dok = fBaza.Wstaw("DOKF", "IDFIRM, IDDEDF, IDDOST, IDZEWN, TYPKH, TPGEN, BUFOR, WSKUS, DATAU, DATAS, ZPPOZ", cFirma, 514, 0, 0, 2, 0, 0, 0, dzien, dzien, 0.0);
            const string sprz = "IDFIRM, IDTOWR, IDDOKF, ID_SPR, DATSP, CENAD, ILOSP, WSRDS, WSKUS, BUFOR";
            // Three sales on the same day for person 3; the 13:00 sale is seeded with WSKUS 1.
            int s1 = fBaza.Wstaw("SPRZ", sprz, cFirma, towr, dok, 3, dzien.AddHours(9), 10.0, 0.5, 0, 0, 0);
            int s2 = fBaza.Wstaw("SPRZ", sprz, cFirma, towr, dok, 3, dzien.AddHours(12), 10.0, 1.2, 0, 0, 0);
            fBaza.Wstaw("SPRZ", sprz, cFirma, towr, dok, 3, dzien.AddHours(13), 10.0, 4.0, 0, 1, 0);
            // QR codes: one on the first sale with STATS 1, and two on the second sale with STATS
            // 1 and 2.
            foreach (var q in new[] { Tuple.Create(s1, 1), Tuple.Create(s2, 1), Tuple.Create(s2, 2) })
                fBaza.Wstaw("SPQR", "IDFIRM, IDSPRZ, KODQR, DGAKT, STATS", cFirma, q.Item1, "QR" + q.Item2, DateTime.Now, q.Item2);
            using (var dao = new DAOStatystykaSerializacji())
            {
                var sprzedaz = dao.DajSprzedazIloscAgregat(dzien, dzien.AddDays(1)).Single();
                Assert.Equal(new object[] { dzien, 3, 3m }, new object[] { sprzedaz.Data, sprzedaz.IDPracownika, sprzedaz.Ilosc });
                Assert.Equal(2m, dao.DajSerializacjaIloscAgregat(dzien, dzien.AddDays(1)).Single().Ilosc);
                // Passing 2 narrows the count from 2 to 1, and only the second sale has a QR with
                // STATS 2.
                Assert.Equal(1m, dao.DajSerializacjaIloscAgregat(dzien, dzien.AddDays(1), 2).Single().Ilosc);
                // Each QR entry exposes its sale through Sprzedaz; here it is s2 with quantity
                // 1.2.
                Assert.Equal(1.2, dao.DajSerializacjaQR().First(q => q.IDSPRZ == s2).Sprzedaz.ILOSP);
            }
        }

        [Fact]
        public void SlownikKategoriiPacjentowZXml()
        {
            // Two existing categories: IDZEWN 1 appears in the XML below and IDZEWN 2 does not.
            int stara = fBaza.Wstaw("SLOWNIKKATEGORIAPACJENTOW", "IDFIRM, IDZEWN, NAZWA, WSKUS, DGAKT", cFirma, 1, "Dzieci", 0, DateTime.Now);
            int usunieta = fBaza.Wstaw("SLOWNIKKATEGORIAPACJENTOW", "IDFIRM, IDZEWN, NAZWA, WSKUS, DGAKT", cFirma, 2, "Seniorzy", 0, DateTime.Now);
            const string xml = "<SlowinkKategoriaPacjentow><Kategoria ID=\"1\" Nazwa=\"Dzieci i młodzież\" WiekOd=\"0\" WiekDo=\"18\" />"
                + "<Kategoria ID=\"3\" Nazwa=\"Kobiety w ciąży\" WiekOd=\"\" WiekDo=\"\" /></SlowinkKategoriaPacjentow>";
            // Per the asserts, XML entries are matched to rows by IDZEWN: ID 1 updates the
            // existing row, ID 3 adds a new one, and the row missing from the XML is marked with
            // WSKUS 1.
            using (var dao = new DAOSlownikKategoriaPacientow())
                dao.ZapiszSlownikKategoriaPacientow(xml, cFirma);
            // The existing row keeps its ID and WSKUS 0 but takes the new name, and WiekDo 18
            // becomes LATDO.
            Assert.Equal("Dzieci i młodzież/0/18", fBaza.Odczytaj("SELECT NAZWA || '/' || WSKUS || '/' || LATDO FROM SLOWNIKKATEGORIAPACJENTOW WHERE ID = @p0", stara));
            Assert.Equal(1, fBaza.Odczytaj("SELECT WSKUS FROM SLOWNIKKATEGORIAPACJENTOW WHERE ID = @p0", usunieta));
            // An empty WiekOd is stored as NULL, which COALESCE turns into a dash.
            Assert.Equal("0-", fBaza.Odczytaj("SELECT WSKUS || COALESCE(LATOD, '-') FROM SLOWNIKKATEGORIAPACJENTOW WHERE IDZEWN = 3 AND NAZWA = 'Kobiety w ciąży'"));
        }

        [Fact]
        public void KategorieICien()
        {
            const string grpn = "IDFIRM, NAZWA, GRPTP, IDPERS, CZYWSPOLNA, DGAKT, IDSYS, IDZEWN";
            // Both groups share IDZEWN 500 and differ only in name and IDSYS, 65 against 69.
            int lokalna = fBaza.Wstaw("GRPN", grpn, cFirma, "Lokalna", 1, 0, 0, DateTime.Now, 65, 500);
            int centralna = fBaza.Wstaw("GRPN", grpn, cFirma, "Centralna", 1, 0, 0, DateTime.Now, 69, 500);
            using (var dao = new DAOKategoria())
            {
                // Odczytaj_DlaIdCentralne picks the IDSYS 69 row for external ID 500, while
                // Odczytaj by primary key reaches the other one.
                Assert.Equal(centralna, dao.Odczytaj_DlaIdCentralne(500).ID);
                Assert.Equal("Lokalna", dao.Odczytaj(lokalna).Nazwa);
            }
            // A CIEN row for record 42 of TOWR; GetCien is filtered by ID and IDREKO so that other
            // rows in the table do not matter.
            int cien = fBaza.Wstaw("CIEN", "IDFIRM, IDPERS, IDSTAN, IDREKO, TABEL, KIEDY, DGAKT", cFirma, 1, 2, 42, "TOWR", DateTime.Today, DateTime.Now);
            using (var dao = new DAOCien())
                Assert.Equal("TOWR", dao.GetCien().Single(c => c.ID == cien && c.IDREKO == 42).TABEL);
        }

        [Fact]
        public void DAOZSesjaZewnetrznaNieZamykaJej()
        {
            using (var sesja = NHibernateHelper.OpenSession())
            {
                // Each DAO gets an externally opened session; disposing them must leave it open,
                // since the using block here owns it.
                foreach (IDisposable dao in new IDisposable[] { new DAOKomp(sesja), new DAOCien(sesja), new DAODziennikZdarzen(sesja), new DAOSlownikKategoriaPacientow(sesja) })
                    dao.Dispose();
                Assert.True(sesja.IsOpen);
            }
        }
    }
}
