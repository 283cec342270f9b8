/*
 * Exercises the product, supplier, group, price list and discount DAOs against the shared Firebird
 * fixture. Each test seeds rows with BazaFirebird.Wstaw or raw SQL, drives one DAO through its
 * public calls, then checks the database with raw SQL on the fixture's own autocommit connection.
 * The collection runs these tests one after another on a single database that nothing here resets.
 * Each test therefore keeps to its own BLOZ codes, supplier codes and central ids, so that other
 * tests' rows never match its queries. Tests that save and then read use two separate DAO
 * instances, so the read goes through a fresh DAO.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using NHibernate.Linq;
using Wspolny.DAL.DAO;
using Wspolny.DAL.Entities;
using Wspolny.Pomocnicze;
using Xunit;

namespace Wspolny.DAL.Tests
{
    /// <summary>Product and supplier DAOs on Firebird (idents T10*, BLOZ 10xxxxx, IDZEWN 10xx, central ids 90xxxx).</summary>
    [Collection("Firebird")]
    public class DAOTowarowIDostawcowTesty
    {
        /// <summary>
        /// Same firm id as the INFOPUNKTUDETALICZNEGO row the fixture inserts; firm-scoped entities
        /// and seeded rows use it so the DAOs' firm filters find them.
        /// </summary>
        private const int cFirma = BazaFirebird.IdFirmy;
        private readonly BazaFirebird fBaza;

        /// <summary>
        /// xUnit builds a new instance of this class for every test but passes the same
        /// collection-wide BazaFirebird each time.
        /// </summary>
        public DAOTowarowIDostawcowTesty(BazaFirebird aBaza)
        {
            fBaza = aBaza;
        }

        /// <summary>
        /// Minimal new local product; DATAU is left unset, so the later NotNull check on DATAU
        /// expects the save to fill it.
        /// </summary>
        private static ETowarLokalny Towar(string aBloz) => new ETowarLokalny { IDFIRM = cFirma, NAZWA = "Towar " + aBloz, BLOZ07 = aBloz, DGAKT = DateTime.Now };

        /// <summary>
        /// History entry with the edit action; IDTOWR defaults to 0 for a product that has no ID
        /// yet.
        /// </summary>
        private static ETowarLokHistoria Historia(int aIdTowr = 0) =>
            new ETowarLokHistoria { IDFIRM = cFirma, IDTOWR = aIdTowr, AKCJA = DAOTowarLokalny.cHstwAkcjaEdycja, OPISK = "T10", DGAKT = DateTime.Now, DGMOD = DateTime.Now };

        /// <summary>
        /// Local supplier row; a null aPrzam or aIdCDost reaches the database as NULL through the
        /// fixture's DBNull substitution.
        /// </summary>
        private int Dost(string aKodHr, object aPrzam = null, object aIdCDost = null) =>
            fBaza.Wstaw("DOST", "IDFIRM, KODHR, PRZAM, IDCDOST, WSKUS, DGAKT", cFirma, aKodHr, aPrzam, aIdCDost, 0, DateTime.Now);

        /// <summary>
        /// Central supplier row, which has no firm column; aWskus = 1 makes it hidden, as c4 uses
        /// further on.
        /// </summary>
        private int CDost(string aKodHr, string aNip = null, int aWskus = 0) =>
            fBaza.Wstaw("CDOST", "KODHR, NRNIP, NAZWA, WSKUS, DGAKT", aKodHr, aNip, "Centralny " + aKodHr, aWskus, DateTime.Now);

        /// <summary>
        /// Saves a product together with its drug data, reads it back by BLOZ in a second DAO, then
        /// renames it and saves again with a history entry.
        /// </summary>
        [Fact]
        public void TowarLokalnyZLekamiZapisOdczytIAktualizacja()
        {
            int id;
            using (var dao = new DAOTowarLokalny())
                id = dao.ZapiszTowarLeki(Towar("1000101"), new ELeki { IDFIRM = cFirma, CENUD = 12.5 }, Historia(), false);
            using (var dao = new DAOTowarLokalny())
            {
                var towar = dao.DajTowar_BLOZ07("1000101");
                Assert.Equal(id, towar.ID);
                Assert.NotNull(towar.DATAU);
                Assert.Equal(12.5, dao.DajLeki(id).CENUD);
                towar.NAZWA = "Po zmianie";
                // Historia(id) ties the update's history row to the saved product.
                dao.ZapiszTowar(towar, Historia(id), true);
            }
            Assert.Equal("Po zmianie", fBaza.Odczytaj("SELECT NAZWA FROM TOWR WHERE ID = @p0", id));
            // Expects 2 rows: one written by ZapiszTowarLeki and one by ZapiszTowar.
            Assert.Equal(2, fBaza.Liczba("SELECT COUNT(*) FROM HSTW WHERE IDTOWR = @p0 AND IDFIRM = @p1", id, cFirma));
        }

        [Fact]
        public void TowarLokalnyRegulyWyszukiwaniaUkryciaIWycofania()
        {
            // Both rows share BLOZ 1000202; the visible one is dated 2020 and the hidden one now,
            // so if the lookup went by date alone it would pick the hidden row.
            int widoczny = fBaza.Wstaw("TOWR", "IDFIRM, BLOZ07, WSKUS, DGAKT", cFirma, "1000202", 0, new DateTime(2020, 1, 1));
            int ukryty = fBaza.Wstaw("TOWR", "IDFIRM, BLOZ07, WSKUS, DGAKT", cFirma, "1000202", 1, DateTime.Now);
            using (var dao = new DAOTowarLokalny())
            {
                // Hidden products sort last unless asked for by status.
                Assert.Equal(widoczny, dao.DajTowar_BLOZ07("1000202").ID);
                // Passing true makes the lookup return the hidden row instead.
                Assert.Equal(ukryty, dao.DajTowar_BLOZ07("1000202", true).ID);
                var towar = dao.DajTowar_ID(widoczny);
                Assert.True(dao.CzyMoznaUkryc(towar));
                // A KZAK row pointing at the product is enough to make CzyMoznaUkryc return false
                // right after.
                fBaza.Wstaw("KZAK", "IDFIRM, IDTOWR, BUFOR, WSKUS, EMPTY, VATSP, CSABR, ILAKT", cFirma, widoczny, 0, 0, 0, 8.0, 0.0, 2.0);
                Assert.False(dao.CzyMoznaUkryc(towar));
                // A failure after the product is saved rolls the product back too.
                Assert.Throws<DAOException>(() => dao.ZapiszTowarLeki(Towar("1000203"), null, null, false));
            }
            // Null means no row at all, so the product saved before the exception did not persist.
            Assert.Null(fBaza.Odczytaj("SELECT ID FROM TOWR WHERE BLOZ07 = '1000203'"));
        }

        [Fact]
        public void ZmianaPowiazaniaZCKTZapisujeHistorie()
        {
            // WSKUS is not given, so this product's column stays NULL.
            int id = fBaza.Wstaw("TOWR", "IDFIRM, BLOZ07, DGAKT", cFirma, "1000301", DateTime.Now);
            using (var dao = new DAOTowarLokalny())
            {
                // Links the product to central id 900305; a second pair with 0 then unlinks it.
                dao.ZmianaPowiazan(new List<Tuple<int, int>> { Tuple.Create(id, 900305) });
                Assert.Equal(id, dao.DajIDTowarLokalny(900305));
                dao.ZmianaPowiazan(new List<Tuple<int, int>> { Tuple.Create(id, 0) });
            }
            // Unlinking with 0 leaves TOWR.IDCTOWR NULL, not 0.
            Assert.Null(fBaza.Odczytaj("SELECT IDCTOWR FROM TOWR WHERE ID = @p0", id));
            // History is matched by product and link action, ordered by ID, and OPISD bytes are
            // decoded with Encoding.Default; the first text has an empty old value because IDCTOWR
            // started NULL, and the second records the 0 as passed.
            using (var sesja = NHibernateHelper.OpenSession())
                Assert.Equal(new[] { "CKT:  -> 900305", "CKT: 900305 -> 0" }, sesja.Query<ETowarLokHistoria>().Where(h => h.IDTOWR == id && h.AKCJA == DAOTowarLokalny.cHstwAkcjaPowiazanieCKT)
                    .OrderBy(h => h.ID).ToList().Select(h => Encoding.Default.GetString(h.OPISD)));
        }

        [Fact]
        public void PowiazanieTowaruPrzenoszoneDoDokumentow()
        {
            // Product, price list position and SCPZ row all carry BLOZ 1001401, so the BLOZ-based
            // call further on matches both documents.
            int id = fBaza.Wstaw("TOWR", "IDFIRM, BLOZ07, WSKUS, DGAKT", cFirma, "1001401", 0, DateTime.Now);
            int cnkp = fBaza.Wstaw("CNKP", "IDFIRM, IDTOWR, BLOZ07, IDCENTRALNEPOZYCJI, NUMERPOZYCJI, CENABRUTTO, TYPBONIFIKATYSPECJALNEJ", cFirma, id, "1001401", 0, 1, 1.0, 1);
            int scpz = fBaza.Wstaw("SCPZ", "IDFIRM, IDTOWR, BLOZ7", cFirma, id, "1001401");
            using (var dao = new DAOTowarLokalny())
            {
                dao.AktualizujPowiazanieWProcesachBiz(Tuple.Create(id, 901401));
                Assert.Equal(901401, fBaza.Odczytaj("SELECT IDCTOWR FROM CNKP WHERE ID = @p0", cnkp));
                // Unlinking: SPWS/SPWT/SCPZ/CPPZ get 0, the other documents NULL.
                dao.AktualizujPowiazanieWProcesachBiz(Tuple.Create(id, 0));
                Assert.Equal(0, fBaza.Odczytaj("SELECT IDCTOWR FROM SCPZ WHERE ID = @p0", scpz));
                Assert.Null(fBaza.Odczytaj("SELECT IDCTOWR FROM CNKP WHERE ID = @p0", cnkp));
                // Documents with a hidden product's BLOZ are detached from it.
                fBaza.Wykonaj("UPDATE TOWR SET WSKUS = 1 WHERE ID = @p0", id);
                // Run after WSKUS = 1, so the product counts as hidden; both documents end with
                // IDTOWR 0.
                dao.AktualizujPowiazanieZBLOZWProcesachBiz(id);
            }
            Assert.Equal(0, fBaza.Odczytaj("SELECT IDTOWR FROM SCPZ WHERE ID = @p0", scpz));
            Assert.Equal(0, fBaza.Odczytaj("SELECT IDTOWR FROM CNKP WHERE ID = @p0", cnkp));
        }

        [Fact]
        public void TowarCentralnyZapisOdczytIAktualizacja()
        {
            // Central product with no firm; saving assigns towar.ID, which the second DAO uses.
            var towar = new ETowarCKT { NAZWA = "Centralny", BLOZ07 = "1000401", IDTWDS = 900401, DGAKT = DateTime.Now };
            using (var dao = new DAOCTowr())
                dao.ZapiszTowar(towar);
            using (var dao = new DAOCTowr())
            {
                Assert.Equal(towar.ID, dao.DajTowar_IDCentralny(900401).ID);
                Assert.True(dao.CzyTowarIstnieje_Bloz7("1000401"));
                // Only 900401 exists, so two requested ids yield exactly one product.
                Assert.Single(dao.DajTowary_IDCentralny(new List<int> { 900401, 900499 }));
                var odczyt = dao.DajTowar(towar.ID);
                odczyt.NAZWA = "Zmieniony";
                dao.ZapiszTowar(odczyt, true);
                // Updating an empty entity is expected to fail with DAOException.
                Assert.Throws<DAOException>(() => dao.ZapiszTowar(new ETowarCKT(), true));
            }
            Assert.Equal("Zmieniony", fBaza.Odczytaj("SELECT NAZWA FROM CTOWR WHERE IDTWDS = 900401"));
        }

        [Fact]
        public void BuforTowarowCentralnychIParametr()
        {
            var towar = new ETowarCentralnyBufor { NAZWA = "Bufor", BLOZ07 = "1000501", DGAKT = DateTime.Now };
            using (var dao = new DAOTowarCentralnyBufor())
            {
                dao.DodajTowar(towar);
                towar.NAZWA = "Bufor 2";
                dao.ZapiszTowar(towar);
                // Parameter saved through the buffer DAO and read back by IDENT in the next block.
                dao.ZapiszParametr(new EParametr { IDFIRM = cFirma, IDENT = "T10_CTWBF", WARTP = "1", DGAKT = DateTime.Now });
            }
            using (var dao = new DAOTowarCentralnyBufor())
            {
                Assert.Equal("Bufor 2", dao.DajTowar(towar.ID).NAZWA);
                Assert.Equal("1", dao.DajParametr("T10_CTWBF").WARTP);
                dao.WyczyscBuforCKT();
            }
            // The count has no filter, so WyczyscBuforCKT is expected to empty the whole CTWBF
            // table.
            Assert.Equal(0, fBaza.Liczba("SELECT COUNT(*) FROM CTWBF"));
        }

        [Fact]
        public void BlozWSesjiWywolujacego()
        {
            // Only the first code has a LIMIT; the second row's LIMIT stays NULL, which
            // DajLimitZamiennik returns as null.
            fBaza.Wstaw("BLOZ", "KOD07, NAZWA, LIMIT, DGAKT", "1000601", "Lek A", 4.5, DateTime.Now);
            fBaza.Wstaw("BLOZ", "KOD07, NAZWA, DGAKT", "1000602", "Lek B", DateTime.Now);
            using (var sesja = NHibernateHelper.OpenSession())
            {
                // The DAO is handed the caller's session, and disposing the DAO must leave that
                // session open.
                using (var dao = new DAOBlozProdukt(sesja))
                {
                    Assert.Equal("Lek A", dao.DajBloz("1000601").NAZWA);
                    // Three codes are asked for and 1000603 has no row, so 2 come back.
                    Assert.Equal(2, dao.DajBloz(new List<string> { "1000601", "1000602", "1000603" }).Count);
                    Assert.Equal(4.5, dao.DajLimitZamiennik("1000601"));
                    Assert.Null(dao.DajLimitZamiennik("1000602"));
                }
                Assert.True(sesja.IsOpen);
            }
        }

        /// <summary>
        /// Group position builder; the caller supplies the group, local and central product ids and
        /// the BLOZ.
        /// </summary>
        private static EGrupaPozycja Pozycja(int aIdGrupy, int aIdTowr, int aIdCkt, string aBloz) => new EGrupaPozycja
        { IDFIRM = cFirma, IDNaglowka = aIdGrupy, IDTowaruLokalnego = aIdTowr, IDTowaruCKT = aIdCkt, BLOZ07 = aBloz, IDSystemu = 69, Lp = 1, DGAKT = DateTime.Now };

        [Fact]
        public void GrupaZPozycjamiWTransakcjiWywolujacego()
        {
            // Header starts with IDSystemu 69 and parent 3; both are nulled before the update.
            var grupa = new EGrupaNaglowek { IDFIRM = cFirma, Nazwa = "Grupa T10", TypGrupy = 1, DGAKT = DateTime.Now, IDSystemu = 69, IDZewn = 1007, WSKUS = 0, IDGRPN = 3 };
            EGrupaPozycja pierwsza;
            using (var dao = new DAOGrupa())
            {
                // Calls passing true are expected to join this caller-opened transaction, as the
                // rollback further on shows.
                dao.OtworzTransakcje();
                dao.DodajGrupe(grupa, true);
                // Keeps a reference to the first position so it can be edited and saved again
                // later.
                dao.DodajPozycjeGrupy(pierwsza = Pozycja(grupa.ID, 11, 900701, "1000701"), true);
                dao.DodajPozycjeGrupy(Pozycja(grupa.ID, 12, 900702, "1000702"), true);
                grupa.Nazwa = "Grupa T10 b";
                grupa.IDSystemu = null;
                grupa.IDGRPN = null;
                dao.ZapiszGrupe(grupa, true);
                pierwsza.Lp = 5;
                // Nulling IDTowaruCKT here still leaves 900701 in the database, as the read-back
                // expects.
                pierwsza.IDTowaruCKT = null;
                dao.ZapiszPozycjeGrupy(pierwsza, true);
                // Removes the second position by its BLOZ, leaving one.
                dao.UsunPozycjeGrupyBLOZ7(grupa.ID, "1000702", true);
                Assert.True(dao.CzyTransakcjaAktywna());
                dao.ZatwierdzTransakcje();

                dao.OtworzTransakcje();
                dao.UsunPozycjeGrupy(grupa.ID, true);
                // Rolling back undoes UsunPozycjeGrupy, so the first position survives and Single
                // succeeds.
                dao.WycofajTransakcje();
                pierwsza.Lp = null;
                // With Lp null, this save without the flag is expected to throw DAOException.
                Assert.Throws<DAOException>(() => dao.ZapiszPozycjeGrupy(pierwsza));
            }
            using (var dao = new DAOGrupa())
            {
                // A null system id is written as 65 and a null parent as 0.
                var odczyt = dao.DajNaglowekIDCentralny(1007, 65);
                Assert.Equal("Grupa T10 b", odczyt.Nazwa);
                Assert.Equal(0, odczyt.IDGRPN);
                var pozycja = dao.DajWszystkiePozycjeGrupy(grupa.ID, 69, cFirma).Single();
                Assert.Equal(5, pozycja.Lp);
                Assert.Equal(900701, pozycja.IDTowaruCKT);
                Assert.True(dao.CzyPozycjaGrupyIstniejeBLOZ7(grupa.ID, "1000701"));
                Assert.False(dao.CzyPozycjaGrupyIstniejeBLOZ7(grupa.ID, "1000702"));
                // Lookup by BLOZ alone, passing null and 0 for the other keys, finds the same
                // position.
                Assert.Equal(pozycja.ID, dao.DajPozycjeGrupy(grupa.ID, null, 0, "1000701").ID);
            }
        }

        [Fact]
        public void DostawcyLokalniPowiazaniZCentralnymiWgKodow()
        {
            // c2 has code 000000 and a NIP, so it can match only through NIP.
            int c1 = CDost("T10A01"), c2 = CDost("000000", "T10NIP2");
            // The central code T10A03 is shared by two local suppliers, d3 and the unnamed one on
            // the next line.
            CDost("T10A03");
            int d1 = Dost("T10A01"), d3 = Dost("T10A03");
            Dost("T10A03");
            // d2 has a NIP but no KODHR.
            int d2 = fBaza.Wstaw("DOST", "IDFIRM, NRNIP, WSKUS, DGAKT", cFirma, "T10NIP2", 0, DateTime.Now);
            // PRMW refers to central supplier c1 only; linking must fill its IDDOST with d1, and
            // unlinking must clear it to NULL.
            int prmw = fBaza.Wstaw("PRMW", "IDFIRM, IDCDOST, IDCENTRALNEWARUNKU, RODZJ, WSKAZNIKNEGACJI", cFirma, c1, 0, 0, 0);
            using (var dao = new DAODostawcaLokalny())
            {
                // KODHR always; NIP only when named; a code shared by two local suppliers links none.
                var pary = dao.GenerujPowiazania(null);
                Assert.Contains(Tuple.Create(d1, c1), pary);
                Assert.DoesNotContain(pary, p => p.Item1 == d2 || p.Item1 == d3);
                // With NRNIP named in the key list, d2 pairs with c2 through T10NIP2 and nothing
                // else.
                Assert.Equal(new[] { Tuple.Create(d2, c2) }, dao.GenerujPowiazania("KODHR,NRNIP").Where(p => p.Item1 == d2));
                Assert.Equal(d1, fBaza.Odczytaj("SELECT IDDOST FROM PRMW WHERE ID = @p0", prmw));

                var dostawca = dao.ListaDostawcaLokalny().Single(d => d.ID == d1);
                dostawca.NAZWA = "Lokalny T10";
                dao.AktualizujDostawcaLokalny(dostawca);
                // Unlinking a supplier stores 0 in DOST.IDCDOST, unlike products, whose unlinked
                // column ends NULL.
                dao.ZmianaPowiazania(d1, 0);
            }
            Assert.Equal("Lokalny T10", fBaza.Odczytaj("SELECT NAZWA FROM DOST WHERE ID = @p0", d1));
            Assert.Equal(0, fBaza.Odczytaj("SELECT IDCDOST FROM DOST WHERE ID = @p0", d1));
            Assert.Null(fBaza.Odczytaj("SELECT IDDOST FROM PRMW WHERE ID = @p0", prmw));
        }

        [Fact]
        public void DostawcyLokalniZCentralnejKartotekiIHurtu()
        {
            // c4 is hidden; c3 carries a NIP that the copied local row must keep.
            int c1 = CDost("T10B01"), c2 = CDost("T10B02"), c3 = CDost("T10B03", "T10NIP3"), c4 = CDost("T10B04", null, 1);
            // d1 is already linked to c1 under a different code; d2 shares c2's code but has no
            // link.
            int d1 = Dost("T10X01", null, c1), d2 = Dost("T10B02");
            fBaza.Wstaw("HURT", "KODHR, NAZWA, IDMISC, ADEWD, RDZKO, WSKUS, DGAKT", "T10H01", "Hurt T10", 0, "edi.t10", "E", 0, DateTime.Now);
            using (var dao = new DAOCentralnaKartotekaDostawcow())
            {
                // Linked row reused, matching KODHR relinked, new row copied, hidden central skipped.
                var wynik = dao.DodajDostawceLokalnegoNaPodstCentr(new List<int> { c1, c1, c2, c3, c4 }, cFirma);
                Assert.Equal(3, wynik.Count);
                Assert.All(wynik, d => Assert.True(d.UWOPT));
                Assert.Equal(new int?[] { c1, c2, c3 }, wynik.Select(d => d.IDCDOST).OrderBy(i => i));
                // Built from the HURT row T10H01: WSMDM is expected as "   1" and IPADR as the
                // ADEWD value.
                var hurt = dao.DodajDostawceLokalnegoNaPodstHurtu("T10H01", cFirma);
                Assert.Equal("   1", hurt.WSMDM);
                Assert.Equal("edi.t10", hurt.IPADR);
                // An empty wholesaler code yields null instead of a supplier.
                Assert.Null(dao.DodajDostawceLokalnegoNaPodstHurtu("", cFirma));
            }
            Assert.Equal(c2, fBaza.Odczytaj("SELECT IDCDOST FROM DOST WHERE ID = @p0", d2));
            Assert.Equal("T10NIP3", fBaza.Odczytaj("SELECT NRNIP FROM DOST WHERE IDCDOST = @p0 AND IDFIRM = @p1", c3, cFirma));
            Assert.Equal(1, fBaza.Liczba("SELECT COUNT(*) FROM DOST WHERE ID = @p0 AND UWOPT = 1", d1));
        }

        [Fact]
        public void ParametryZamowienDostawcowWymienianeZPrzywroceniem()
        {
            // PRZAM starts at 5 and -3; the expected results are -5 for the first and 3 for the
            // second.
            int wykluczony = Dost("T10C01", 5), uzywany = Dost("T10C02", -3);
            // Existing exclusion for T10C01, which the saved list replaces.
            fBaza.Wstaw("CPDW", "IDFIRM, DGAKT, IDCDOST, KODHR", cFirma, DateTime.Now, 900801, "T10C01");
            using (var dao = new DAOCentralneParametryZamowien())
            {
                dao.ZapiszCPDW(new List<ECentrPowDostWykl> { new ECentrPowDostWykl { IDFIRM = cFirma, DGAKT = DateTime.Now, IDCDOST = 900809, KODHR = "T10C09" } }, false);
                // Saving the same list twice still leaves one CPDU row, so a save replaces rather
                // than appends.
                for (int i = 0; i < 2; i++)
                    dao.ZapiszCPDU(new List<ECentrPowDostUstaw> { new ECentrPowDostUstaw { IDFIRM = cFirma, DGAKT = DateTime.Now, IDCDOST = 900801, KODHR = "T10C01", PRURZ = 1.5 } }, false);
            }
            // The supplier of a removed exclusion goes negative; others used before come back positive.
            Assert.Equal(-5, fBaza.Odczytaj("SELECT PRZAM FROM DOST WHERE ID = @p0", wykluczony));
            Assert.Equal(3, fBaza.Odczytaj("SELECT PRZAM FROM DOST WHERE ID = @p0", uzywany));
            // Only the newly saved code remains in CPDW.
            Assert.Equal("T10C09", fBaza.Odczytaj("SELECT LIST(KODHR) FROM CPDW"));
            Assert.Equal(1, fBaza.Liczba("SELECT COUNT(*) FROM CPDU"));
        }

        [Fact]
        public void ParametryZamowienGrupITowarowZPrzywroceniem()
        {
            int dostawca = Dost("T10D01"), stary = Dost("T10D02");
            const string grpn = "IDFIRM, NAZWA, GRPTP, IDPERS, CZYWSPOLNA, DGAKT, IDSYS, IDZEWN, WSKUS, IDDOSTAWCYZAM";
            // Group G1 (external id 1009) starts with no order supplier; G2 (1010) uses stary.
            int grupa = fBaza.Wstaw("GRPN", grpn, cFirma, "T10 G1", 1, 0, 0, DateTime.Now, 69, 1009, 0, null);
            int grupaStara = fBaza.Wstaw("GRPN", grpn, cFirma, "T10 G2", 1, 0, 0, DateTime.Now, 69, 1010, 0, stary);
            int towar = fBaza.Wstaw("TOWR", "IDFIRM, BLOZ07, DGAKT", cFirma, "1000901", DateTime.Now);
            int towarStary = fBaza.Wstaw("TOWR", "IDFIRM, BLOZ07, IDDOST, DGAKT", cFirma, "1000902", stary, DateTime.Now);
            // Central group and product settings that point at local supplier T10D01 for group
            // 1009 and BLOZ 1000901.
            fBaza.Wstaw("CPGD", "IDFIRM, DGAKT, IDCDOST, KODHR, IDZEWN, IDSYS", cFirma, DateTime.Now, 900901, "T10D01", 1009, 69);
            fBaza.Wstaw("CPTD", "IDFIRM, DGAKT, IDCDOST, KODHR, IDCTOWR, BLOZ7", cFirma, DateTime.Now, 900901, "T10D01", 900999, "1000901");
            var nowy = new ECentrPowTowrDost { IDFIRM = cFirma, DGAKT = DateTime.Now, IDCDOST = 900901, KODHR = "T10D01", IDCTOWR = 900998, BLOZ7 = "1000902" };
            using (var dao = new DAOCentralneParametryZamowien())
            {
                dao.ZapiszCPGD(new List<ECentrPowGrupaDost>(), false);
                dao.ZapiszCPTD(new List<ECentrPowTowrDost> { nowy }, false);
                // Removal without restore leaves the products as they are.
                dao.UsunWszystkieCPTD(TypDeaktywacji.PozostawWartosci);
            }
            // After these calls G1 holds dostawca, G2 has lost stary (NULL), and both setting
            // tables are empty.
            Assert.Equal(dostawca, fBaza.Odczytaj("SELECT IDDOSTAWCYZAM FROM GRPN WHERE ID = @p0", grupa));
            Assert.Null(fBaza.Odczytaj("SELECT IDDOSTAWCYZAM FROM GRPN WHERE ID = @p0", grupaStara));
            Assert.Equal(dostawca, fBaza.Odczytaj("SELECT IDDOST FROM TOWR WHERE ID = @p0", towar));
            // The product that used stary ends with IDDOST 0.
            Assert.Equal(0, fBaza.Odczytaj("SELECT IDDOST FROM TOWR WHERE ID = @p0", towarStary));
            Assert.Equal(0, fBaza.Liczba("SELECT COUNT(*) FROM CPGD") + fBaza.Liczba("SELECT COUNT(*) FROM CPTD"));
        }

        [Fact]
        public void CennikZPozycjami()
        {
            // Hidden header whose update time is five days old; DajNieuzywaneUkryteCenniki(3) is
            // expected to list it.
            var cennik = new ECennikNaglowek { IDFirm = cFirma, Nazwa = "Cennik T10", IdentyfikatorSystemu = 65, IDCennikaCentralny = 1011, CzyAktywny = 1, WSKUS = 1,
                DataUtworzenia = DateTime.Now, DataModyfikacji = DateTime.Now, DataGodzAktualizacji = DateTime.Now.AddDays(-5) };
            // Two positions with BLOZ 1001101 and 1001102, both pointing back at the header.
            for (int i = 1; i <= 2; i++)
                cennik.ListaPozycjeCennika.Add(new ECennikPozycja { IDFirm = cFirma, CennikNaglowek = cennik, NumerPozycji = i, CenaBrutto = 9.99, BLOZ07 = "100110" + i });
            using (var dao = new DAOCennik())
                dao.Zapisz(cennik, false);
            using (var dao = new DAOCennik())
            {
                var odczyt = dao.Odczytaj_DlaIdCentralne(1011);
                Assert.Equal(2, odczyt.ListaPozycjeCennika.Count);
                var pozycja = odczyt.ListaPozycjeCennika.Single(p => p.NumerPozycji == 2);
                // The position leaves the collection and is also deleted explicitly; afterwards
                // one CNKP row remains.
                odczyt.ListaPozycjeCennika.Remove(pozycja);
                dao.UsunPozycje(pozycja);
                odczyt.Nazwa = "Cennik T10 b";
                dao.Zapisz(odczyt, true);
                Assert.Contains(dao.DajNieuzywaneUkryteCenniki(3).ToList(), c => c.ID == cennik.ID);
                Assert.Equal(1, fBaza.Liczba("SELECT COUNT(*) FROM CNKP WHERE IDCNKN = @p0", cennik.ID));
                Assert.Equal("Cennik T10 b", fBaza.Odczytaj("SELECT NAZWA FROM CNKN WHERE ID = @p0", cennik.ID));
                dao.UsunCennikZPozycjami(cennik.ID, cFirma);
            }
            // UsunCennikZPozycjami must remove the header and every position; the sum of both
            // counts is 0.
            Assert.Equal(0, fBaza.Liczba("SELECT COUNT(*) FROM CNKN WHERE ID = @p0", cennik.ID) + fBaza.Liczba("SELECT COUNT(*) FROM CNKP WHERE IDCNKN = @p0", cennik.ID));
        }

        [Fact]
        public void UpustyDostawcowZPozycjami()
        {
            // Local product carrying central id 901201, so DajTowarLokalny(901201) finds it.
            fBaza.Wstaw("TOWR", "IDFIRM, IDCTOWR, BLOZ07, NAZWA, WSKUS, DGAKT", cFirma, 901201, "1001201", "Towar upustu", 0, DateTime.Now);
            // Discount that ended at the close of 2020, the one expected back as unused.
            var stary = new EUknf { IDFIRM = cFirma, IDZEWN = 1013, IDSYS = 65, STATS = 1, DATOD = new DateTime(2020, 1, 1), DATDO = new DateTime(2020, 12, 31), DATUT = DateTime.Now, DGAKT = DateTime.Now };
            int id;
            using (var dao = new DAOUpusty())
            {
                Assert.True(dao.CzySaTabeleUpustow());
                var towar = dao.DajTowarLokalny(901201);
                dao.OtworzTransakcje();
                id = dao.DodajUknf(new EUknf { IDFIRM = cFirma, IDZEWN = 1012, IDSYS = 65, STATS = 1, NAZWA = "Upust T10", DATOD = DateTime.Today, DATUT = DateTime.Now, DGAKT = DateTime.Now }, true);
                dao.DodajPozycjeUpustuUknp(new EUknp { IDFIRM = cFirma, IDUKNF = id, IDTOWR = towar.ID, IDCTOWR = 901201, BLOZ07 = towar.BLOZ07, RODZAJ = 1, WARTSC = 2.5m, DGAKT = DateTime.Now }, true);
                dao.DodajUknf(stary, true);
                dao.ZatwierdzTransakcje();
                Assert.True(dao.IsniejeUknf(1012, 65));
                // Ending returns the id of the discount found by system and external id; an
                // unknown external id gives 0.
                Assert.Equal(id, dao.ZakonczUpust(cFirma, 65, 1012));
                Assert.Equal(0, dao.ZakonczUpust(cFirma, 65, 1099));
                // Closed just now: not yet unused; expired long ago: unused.
                Assert.Equal(new[] { stary.ID }, dao.DajNieuzywaneUpusty().Select(u => u.ID).ToList());
                dao.UsunUpustZPozycjami(id, cFirma);
            }
            // Header and positions of the ended discount are both gone.
            Assert.Equal(0, fBaza.Liczba("SELECT COUNT(*) FROM UKNF WHERE ID = @p0", id) + fBaza.Liczba("SELECT COUNT(*) FROM UKNP WHERE IDUKNF = @p0", id));
        }

        [Fact]
        public void ZakonczenieUpustuWycofaneRazemZTransakcjaWywolujacego()
        {
            int id;
            using (var dao = new DAOUpusty())
            {
                // Added outside any transaction, so it is committed before the transaction opens.
                id = dao.DodajUknf(new EUknf { IDFIRM = cFirma, IDZEWN = 1014, IDSYS = 65, STATS = 1, NAZWA = "Upust zakonczony", DATOD = DateTime.Today, DATUT = DateTime.Now, DGAKT = DateTime.Now });
                dao.OtworzTransakcje();
                // The true flag makes ZakonczUpust join the open transaction, so the rollback
                // restores STATS to 1.
                Assert.Equal(id, dao.ZakonczUpust(cFirma, 65, 1014, true));
                dao.WycofajTransakcje();
            }
            Assert.Equal(1, fBaza.Liczba("SELECT STATS FROM UKNF WHERE ID = @p0", id));
        }
    }
}
