/*
 * Checks the DAOs for price reductions, promotions, margin strategies and rounding tables, bundled
 * sales, recommendations and suggestions against the shared Firebird fixture. Each test builds
 * rows in one of three ways: raw inserts through fBaza.Wstaw, small entity-graph factories, or
 * both. It saves them through a DAO, then reads them back through the same or a fresh DAO, and
 * finally checks the stored state with raw SQL through fBaza.Odczytaj. Because the "Firebird"
 * collection shares one database between tests, queries filter on each test's own external ids,
 * NGUIDs and BLOZ codes rather than assuming empty tables. Many expected numbers come from the
 * fixed values the helpers write, such as IDCTOWR 500, CSBIA 12.0, GDZSP 600 and WRTSC 9.5.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NHibernate.Linq;
using Wspolny.DAL;
using Wspolny.DAL.DAO;
using Wspolny.DAL.Entities;
using Xunit;
using static Wspolny.DAL.DTO.Przecena.PrzecenaPotwierdzenieDto;

namespace Wspolny.DAL.Tests
{
    /// <summary>Price reductions, promotions, margin strategies, bundled sales, recommendations, suggestions.
    /// Own data: IDZEWN/KATID 11xxx, BLOZ 11000xx, NGUID z11-*, statistics dated 2011.</summary>
    [Collection("Firebird")]
    public class DAOCenPromocjiIRegulSprzedazyTesty
    {
        /// <summary>
        /// Firm id stamped on every inserted row and entity; DAO calls that take a firm filter on
        /// it.
        /// </summary>
        private const int F = BazaFirebird.IdFirmy;
        /// <summary>
        /// Fixed sale and statistics date, 10 Nov 2011; report rows are grouped by day, so
        /// expectations such as "10.11" and "15.11" are D plus a day offset.
        /// </summary>
        private static readonly DateTime D = new DateTime(2011, 11, 10);
        /// <summary>
        /// Fixture injected by xUnit through the "Firebird" collection; it inserts rows and reads
        /// single values with plain SQL.
        /// </summary>
        private readonly BazaFirebird fBaza;

        public DAOCenPromocjiIRegulSprzedazyTesty(BazaFirebird aBaza) { fBaza = aBaza; }

        /// <summary>
        /// Inserts a TOWR product with IDCTOWR 500 and CSBIA 12.0, plus a LEKI row named "Mi " +
        /// bloz, and returns the TOWR id; later asserts expect exactly these values back.
        /// </summary>
        private int Towar(string bloz)
        {
            int id = fBaza.Wstaw("TOWR", "IDFIRM, NAZWA, BLOZ07, IDCTOWR, CSBIA", F, "Lek " + bloz, bloz, 500, 12.0);
            fBaza.Wstaw("LEKI", "IDFIRM, IDTOWR, CENUD, NZWMI, DGAKT", F, id, 1.0, "Mi " + bloz, D);
            return id;
        }

        /// <summary>
        /// Inserts a KZAK purchase card with ILAKT 4 and ILZKP 5. DATZK is D plus nrpoz days, so
        /// each card on the same product gets its own date. The optional NCPNG, NRREZ and DATWZ
        /// values are the fields that decide which cards a price reduction selects.
        /// </summary>
        private int Karta(int towr, int dokf, int nrpoz, double csabr, double? ncpng = null, string nrrez = null, DateTime? datwz = null) =>
            fBaza.Wstaw("KZAK", "IDFIRM, IDTOWR, IDDOKF, NRPOZ, BUFOR, WSKUS, EMPTY, VATSP, CSABR, ILAKT, ILZKP, MNOZN, NCPNG, NRREZ, DATWZ, DATZK, ID_MAGC",
                F, towr, dokf, nrpoz, 0, 0, 0, 8.0, csabr, 4.0, 5.0, 1.0, ncpng, nrrez, datwz, D.AddDays(nrpoz), 1);

        /// <summary>
        /// Inserts an SPRZ sale row with GDZSP fixed at 600, which the suggestion report later
        /// returns. The row can be linked to a promotion through IDPRMN, or as a coupon sale
        /// through IDPRMX, and can be marked as a correction (wsrds) or cancelled (wskus).
        /// </summary>
        private int Sprzedaz(int towr, double cena, double ilosc, DateTime data, int wsrds = 0, int wskus = 0, int? idprmn = null, int? idprmx = null, int nrkln = 0) =>
            fBaza.Wstaw("SPRZ", "IDFIRM, IDTOWR, DATSP, CENAD, ILOSP, WSRDS, WSKUS, BUFOR, IDPRMN, IDPRMX, NRKLN, GDZSP", F, towr, data, cena, ilosc, wsrds, wskus, 0, idprmn, idprmx, nrkln, 600.0);

        /// <summary>
        /// Builds an unsaved reduction header with one position per (product, BLOZ) pair, each of
        /// type 1 with value 9.5. A product id of 0 yields a position with only a BLOZ code. Each
        /// position's Naglowek is set so that both sides of the association point at each other.
        /// </summary>
        private static EPrzecenaNaglowek Przecena(int idZewn, string nazwa, params (int towr, string bloz)[] pozycje)
        {
            var n = new EPrzecenaNaglowek { IDFIRM = F, IDZEWN = idZewn, NAZWA = nazwa, DGUTW = DateTime.Now, DGAKT = DateTime.Now };
            foreach (var p in pozycje)
                n.Pozycje.Add(new EPrzecenaPozycja { IDFIRM = F, IDTOWR = p.towr, BLOZ7 = p.bloz, TYPPR = 1, WRTSC = 9.5m, DGAKT = DateTime.Now, Naglowek = n });
            return n;
        }

        #region DAOPrzecena

        [Fact]
        public void PrzecenaZapisNowejWersjiIOdczytPozycji()
        {
            // Two versions share IDZEWN 11001; v2 has an extra position without a local product.
            int towr = Towar("1100001");
            var v1 = Przecena(11001, "v1", (towr, "1100001"));
            var v2 = Przecena(11001, "v2", (towr, "1100001"), (0, "1100009"));
            using (var dao = new DAOPrzecena())
            {
                dao.DodajPrzecene(v1);
                dao.DodajPrzecene(v2);
            }
            using (var dao = new DAOPrzecena())
            {
                // Ordered by ID, so v1 comes first. WSKUS {1, 0} means saving v2 marked v1 as
                // retired and left v2 active.
                var wersje = dao.GetPrzecenaNaglowekIQ(F).Where(n => n.IDZEWN == 11001).OrderBy(n => n.ID).ToList();
                Assert.Equal(new[] { 1, 0 }, wersje.Select(w => w.WSKUS));
                Assert.Equal(9.5m, wersje[1].Pozycje.Single(p => p.IDTOWR == towr).WRTSC);
                Assert.Equal(2, dao.GetPrzecenaPozycjeIQ(F).Count(p => p.Naglowek.ID == v2.ID));
                // With false, only the product-less position (BLOZ 1100009) comes back, as Single
                // requires; once UpdatePrzecenaPoz links it to towr, the call with true returns
                // both positions.
                var bezTowaru = dao.GetPrzecenaPozycjeNaglowka(F, v2.ID, false).Single();
                Assert.Equal("1100009", bezTowaru.BLOZ7);
                dao.UpdatePrzecenaPoz(F, bezTowaru.ID, towr);
                Assert.Equal(2, dao.GetPrzecenaPozycjeNaglowka(F, v2.ID, true).Count);
            }
            // A failed save rolls back the retiring of the earlier version.
            using (var dao = new DAOPrzecena())
                Assert.Throws<DAOException>(() => dao.DodajPrzecene(Przecena(11001, new string('x', 300))));
            Assert.Equal(0, fBaza.Odczytaj("SELECT WSKUS FROM CPNG WHERE ID = @p0", v2.ID));
        }

        [Fact]
        public void PrzecenaPotwierdzenieNaKarcieIDokumencie()
        {
            int towr = Towar("1100002");
            // Document definition named "Faktura zakupu"; PobierzDokumentFinansowy returns this
            // name through the purchase document below.
            int dedf = fBaza.Wstaw("DEDF", "IDFIRM, IDDEDF, TPGEN, TPKOR, TPVAT, ROZKO, TPIND, BZPOZ, CENBT, STCEN, DOMRC, DFISK, AKTYW, DOMRK, NUMPS, NUMUS, DGAKT, NAZWA, WSJPK",
                F, 0, 1, 0, 1, 0, 0, 0, 0, 0.0, 0, 0, 1, 0, 0, 0, D, "Faktura zakupu", 1);
            int dokf = fBaza.Wstaw("DOKF", "IDFIRM, IDDEDF, IDDOST, IDZEWN, SYMZR, TYPKH, TPGEN, BUFOR, WSKUS, DATAU, DATAS, ZPPOZ", F, dedf, 0, 0, "FV/11", 0, 1, 0, 0, D, D, 0.0);
            int kzak = Karta(towr, dokf, 1, 10.0);
            // Sale of 2 units at 9.0 linked to both the document and the card; it is what the
            // sale-position variant of DajDokumentyZakupowe returns.
            int sprz = fBaza.Wstaw("SPRZ", "IDFIRM, IDTOWR, IDDOKF, IDKZAK, DATSP, CENAD, ILOSP, WSRDS, WSKUS, BUFOR", F, towr, dokf, kzak, D, 9.0, 2.0, 0, 0, 0);
            // OSZB row with WSKZA 1 for the BLOZ; DajInformacjeOTowarach reports it together with
            // the product id.
            fBaza.Wstaw("OSZB", "IDFIRM, RODZR, BLOZ7, WSKZA", F, 7, "1100002", 1);
            var nagl = Przecena(11002, "potw", (towr, "1100002"));
            EKorektaZakupu korz;
            using (var dao = new DAOPrzecena())
            {
                dao.DodajPrzecene(nagl);
                // The only matching card is the one on position 1; its WRTSC 9.5 is taken from the
                // reduction position.
                var karta = dao.GetKartyZakupuPrzeceny(F, nagl.ID, 0, false, false).Single();
                Assert.Equal(kzak, karta.ID);
                Assert.Equal(9.5, karta.WRTSC);
                // After this call the card reads CSABR 8.5 in the document view and NCPNG 1 in the
                // database.
                dao.UpdateKzakPrzecena(F, karta.ID, 8.5, 8.0, null, 1);
                // Stores STATS 2 and ILPRB 1 on the header, as the final assert reads back.
                dao.UpdatePrzecenaStatus(F, nagl.ID, 2, 1);
                // Assigns the internal symbol from the NUMR counter 'D0000021'. The expectation
                // reads that counter after the call and appends "/" plus the current year.
                dao.UpdateSymbolWewnDokf(F, dokf);
                var dok = dao.PobierzDokumentFinansowy(F, dokf);
                Assert.Equal("Faktura zakupu", dok.NAZWA);
                Assert.Equal(fBaza.Odczytaj("SELECT NRKOL FROM NUMR WHERE IDENT = 'D0000021'") + "/" + DateTime.Now.Year, dok.SYMWW);
                bool zIdSprzedazy = false;
                // The fifth argument switches the result type: false gives card positions and
                // leaves zIdSprzedazy false, true gives sale positions and sets it to true.
                var poz = (KzakPozAllResultDto)dao.DajDokumentyZakupowe(F, dokf, false, 0, false, false, 0, ref zIdSprzedazy).Single();
                // ILOSC 5 matches the ILZKP that Karta writes (ILAKT is 4); CSABR already shows
                // the 8.5 set above.
                Assert.Equal(new object[] { kzak, 8.5, "Lek 1100002", "Mi 1100002", 5m }, new object[] { poz.IDKZAK, poz.CSABR, poz.T_NAZWA, poz.L_NZWMI, poz.ILOSC });
                Assert.False(zIdSprzedazy);
                var sp = (SrzPozAllResultDto)dao.DajDokumentyZakupowe(F, dokf, false, 0, true, false, 0, ref zIdSprzedazy).Single();
                Assert.Equal(new object[] { sprz, kzak, 12.0, 2m, true }, new object[] { sp.IDSPRZ, sp.IDKZAK, sp.CSBIA, sp.ILOSC, zIdSprzedazy });
                var info = dao.DajInformacjeOTowarach(F, "1100002").Single();
                Assert.Equal(new object[] { "1100002", towr, 1 }, new object[] { info.BLOZ7, info.IDTOWR, info.WSKZA });
                // Session.Load gives the correction a reference to the existing document without
                // building a new one.
                korz = new EKorektaZakupu { IDTOW1 = towr, IDTOW2 = towr, Dokument = dao.Session.Load<EDokFinansowy>(dokf) };
                // The insert runs in an explicit transaction and is committed, because the check
                // after the using block reads through the fixture's own connection.
                using (var tx = dao.Session.BeginTransaction()) { dao.DodajKorekteZak(korz); tx.Commit(); }
            }
            Assert.Equal(dokf, fBaza.Odczytaj("SELECT IDDOKF FROM KORZ WHERE ID = @p0", korz.ID));
            Assert.Equal(1.0, fBaza.Odczytaj("SELECT NCPNG FROM KZAK WHERE ID = @p0", kzak));
            Assert.Equal(new object[] { 2, 1 }, new[] { fBaza.Odczytaj("SELECT STATS FROM CPNG WHERE ID = @p0", nagl.ID), fBaza.Odczytaj("SELECT ILPRB FROM CPNG WHERE ID = @p0", nagl.ID) });
        }

        [Fact]
        public void PrzecenaWyborKartICenyOpakowania()
        {
            int towr = Towar("1100003"), inny = Towar("1100004");
            // Cards on one product: a plain card, and a card already carrying NCPNG 5.
            int zwykla = Karta(towr, 0, 1, 10.0), przeceniona = Karta(towr, 0, 2, 10.0, ncpng: 5);
            // A card with a prescription number and DATWZ, and a card of another product whose
            // DATWZ lies 30 years ahead.
            int zRecepty = Karta(towr, 0, 3, 10.0, nrrez: "R1", datwz: D), innegoTowaru = Karta(inny, 0, 4, 7.0, datwz: D.AddYears(30));
            var nagl = Przecena(11003, "wybor", (towr, "1100003"));
            using (var dao = new DAOPrzecena())
            {
                dao.DodajPrzecene(nagl);
                // Lambda over GetKartyZakupuPrzeceny that returns distinct card ids for a given
                // reduction number and the two flags.
                Func<int, bool, bool, int[]> karty = (nr, calych, bezAI) => dao.GetKartyZakupuPrzeceny(F, nagl.ID, nr, calych, bezAI).Select(k => k.ID).Distinct().ToArray();
                // With number 0, the card carrying NCPNG 5 is left out; passing 5 brings it back.
                Assert.Equal(new[] { zwykla, zRecepty }, karty(0, false, false));
                Assert.Equal(new[] { zwykla, przeceniona, zRecepty }, karty(5, false, false));
                // The third flag drops the card carrying NRREZ and DATWZ.
                Assert.Equal(new[] { zwykla }, karty(0, false, true));
                // The first flag widens the selection beyond the reduction's product, so the other
                // product's card appears.
                Assert.Contains(innegoTowaru, karty(0, true, false));

                // An empty BLOZ code gives null rather than an empty list.
                Assert.Null(dao.DajCenePojedynczegoOpakowania(F, "", 1));
                // An unknown BLOZ with a default of 3.5 gives one row with that gross price and 0
                // for the internet price.
                var domyslna = dao.DajCenePojedynczegoOpakowania(F, "1100099", 1, 3.5).Single();
                Assert.Equal(new double?[] { 3.5, 0 }, new[] { (double?)domyslna.CenaBrutto, domyslna.CenaBruttoInternet });
                // For 1100004, the price comes from the other product's only card, whose CSABR is
                // 7.0.
                Assert.Equal(7.0, dao.DajCenePojedynczegoOpakowania(F, "1100004", 2).Single().CenaBrutto);

                dao.UpdatePrzecenaStatus(F, nagl.ID, 3, 4);
                // The call without a fourth argument leaves ILPRB at the 4 set by the previous
                // call.
                dao.UpdatePrzecenaStatus(F, nagl.ID, 5);
            }
            Assert.Equal(4, fBaza.Odczytaj("SELECT ILPRB FROM CPNG WHERE ID = @p0", nagl.ID));
        }

        #endregion

        #region DAOPromocja

        /// <summary>
        /// Builds an unsaved promotion under the LanlaVex system identifier, with its conditions
        /// checked at place 2. Each condition is given the firm and a back-reference to the
        /// promotion.
        /// </summary>
        private static EPromocja Promocja(int idZewn, int aktywna, DateTime koniec, params EWarunekPromocji[] warunki)
        {
            var p = new EPromocja { IDFirm = F, IDPromocjiCentralny = idZewn, IdentyfikatorSystemu = Helper.cIdentyfikatorLanlaVex, CzyAktywna = aktywna,
                DataKonca = koniec, MiejsceSprawdzaniaWarunkow = 2, ListaWarunkiPromocji = warunki.ToList() };
            foreach (var w in warunki) { w.IDFirm = F; w.Promocja = p; }
            return p;
        }

        [Fact]
        public void PromocjaZWarunkamiAkcjamiGrupamiIStatystykami()
        {
            // Patient category with external id 11901; the category condition refers to it only by
            // that central id.
            int kategoria = fBaza.Wstaw("SLOWNIKKATEGORIAPACJENTOW", "IDFIRM, IDZEWN, NAZWA, WSKUS, DGAKT", F, 11901, "Seniorzy", 0, D);
            int towr = Towar("1100010");
            // Condition kind 1 points at the category by central id; kind 29 points at the product
            // with LiczbaOd 2.5.
            var prom = Promocja(11101, 1, DateTime.Today, new EWarunekPromocji { RodzajWarunku = 1, IdCentralne = 11901 },
                new EWarunekPromocji { RodzajWarunku = 29, IdLokalneTowaru = towr, BLOZ07 = "1100010", LiczbaOd = 2.5f });
            using (var dao = new DAOPromocja())
                dao.Zapisz(prom, false);
            // Action row inserted directly; UsunAkcje deletes it later, and the final assert finds
            // no PRMA row.
            int akcja = fBaza.Wstaw("PRMA", "IDFIRM, IDPRMN, IDCENTRALNEAKCJI, RODZJ, WARTOSCPODSTAWOWA, WARTOSCDODATKOWA", F, prom.ID, 1, 12, 10.0, 0.0);
            int grupa = fBaza.Wstaw("GRPN", "IDFIRM, NAZWA, GRPTP, IDPERS, CZYWSPOLNA, DGAKT", F, "Z11 grupa", 1, 0, 0, D);
            fBaza.Wstaw("PRMG", "IDFIRM, IDPRMN, IDGRPN, RODZJ, KROTN, WSNEG, IDZEWN, IDCTOWR", F, prom.ID, grupa, 1, 2.0, 0, 0, 0);
            // Three statistics rows: two dated D and one dated D+1.
            foreach (var d in new[] { D, D, D.AddDays(1) })
                fBaza.Wstaw("STPR", "IDFIRM, IDPRMN, IDPERS, DATSP, NRKLN, WSKUS, DGAKT", F, prom.ID, 0, d, 1, 0, D);
            // One promotional sale, 2 units at 10, which makes KWOTA 20 in the report.
            Sprzedaz(towr, 10.0, 2, D, idprmn: prom.ID);
            using (var dao = new DAOPromocja())
            {
                var p = dao.Odczytaj_DlaIdCentralne(11101);
                var wKategorii = p.ListaWarunkiPromocji.Single(w => w.RodzajWarunku == 1);
                // After saving, the condition holds the local category id in IDPCKT and its
                // central id is null.
                Assert.Equal(new int?[] { kategoria, null }, new[] { wKategorii.IDPCKT, wKategorii.IdCentralne });
                Assert.Equal(2.5f, p.ListaWarunkiPromocji.Single(w => w.RodzajWarunku == 29).LiczbaOd);
                Assert.Contains(dao.OdczytajWszystkieDTO(), d => d.ID == p.ID && d.IDPromocjiCentralny == 11101 && d.MiejsceSprawdzaniaWarunkow == 2);
                Assert.Equal("Z11 grupa", dao.Session.Query<EPromocjaGrupa>().Single(g => g.Promocja.ID == p.ID).Grupa.Nazwa);
                dao.UsunAkcje(dao.Session.Get<EAkcjaPromocji>(akcja));

                // OznaczStatystyki must run before UtworzRaport. The report gives one row per
                // source and day: the sale (1 sale, 10 × 2 = 20), D's statistics (2 rows, 0) and
                // D+1's statistic (1 row, 0).
                dao.OznaczStatystyki(p.ID);
                var raport = dao.UtworzRaport(p.ID, F);
                Assert.Equal(new[] { 20.0, 0, 0 }, raport.Select(r => r.KWOTA));
                Assert.Equal(new[] { 1, 2, 1 }, raport.Select(r => r.ILOSC));
                // After OznaczStatystykiWyslane, the report without dates returns a single row,
                // while the date-range overload still returns all three.
                dao.OznaczStatystykiWyslane(p.ID);
                Assert.Single(dao.UtworzRaport(p.ID, F));
                Assert.Equal(3, dao.UtworzRaport(p.ID, F, D, D.AddDays(1)).Count);

                // Deleting the promotion also leaves no PRMW rows for it.
                dao.UsunPromocje(p);
            }
            Assert.Null(fBaza.Odczytaj("SELECT ID FROM PRMA WHERE ID = @p0", akcja));
            Assert.Equal(0L, fBaza.Odczytaj("SELECT COUNT(*) FROM PRMW WHERE IDPRMN = @p0", prom.ID));
        }


        [Fact]
        public void PromocjaRaportyAktywnoscIZapis()
        {
            int towr = Towar("1100011");
            // Three promotions: active and ending tomorrow; inactive; active but ended yesterday.
            var prom = Promocja(11102, 1, DateTime.Today.AddDays(1), new EWarunekPromocji { RodzajWarunku = 30 });
            var nieaktywna = Promocja(11103, 0, DateTime.Today.AddDays(1));
            var zakonczona = Promocja(11104, 1, DateTime.Today.AddDays(-1));
            using (var dao = new DAOPromocja())
            {
                foreach (var p in new[] { prom, nieaktywna, zakonczona })
                    dao.Zapisz(p, false);
                // Saving a promotion that was never stored with the flag true throws DAOException.
                Assert.Throws<DAOException>(() => dao.Zapisz(Promocja(11105, 1, D), true));
            }
            prom.MiejsceSprawdzaniaWarunkow = 3;
            using (var dao = new DAOPromocja())
            {
                dao.Zapisz(prom, true);
                // Among ids from prom.ID up, OdczytajWszystkie returns only the active, unexpired
                // promotion.
                Assert.Equal(new[] { prom.ID }, dao.OdczytajWszystkie().Select(p => p.ID).Where(id => id >= prom.ID).ToArray());
            }
            Assert.Equal(3, fBaza.Odczytaj("SELECT MIEJSCESPRAWDZANIAWARUNKOW FROM PRMN WHERE ID = @p0", prom.ID));

            // Normal and correction (WSRDS = 1) sales sum apart per day; cancelled ones drop out; coupon sales (IDPRMX) add rows.
            foreach (var s in new[] { (10.0, 0, 0), (10.0, 0, 0), (5.0, 1, 0), (99.0, 0, 1) })
                Sprzedaz(towr, s.Item1, 2, D, wsrds: s.Item2, wskus: s.Item3, idprmn: prom.ID, nrkln: 11);
            // Coupon sale on D+2, linked only through IDPRMX.
            Sprzedaz(towr, 4.0, 1, D.AddDays(2), idprmx: prom.ID);
            // Zero-price sale and a statistics row both on D+5; the statistic on D+6 carries STWOM
            // 2.
            Sprzedaz(towr, 0.0, 1, D.AddDays(5), idprmn: prom.ID);
            fBaza.Wstaw("STPR", "IDFIRM, IDPRMN, IDPERS, DATSP, NRKLN, WSKUS, DGAKT", F, prom.ID, 0, D.AddDays(5), 11, 0, D);
            fBaza.Wstaw("STPR", "IDFIRM, IDPRMN, IDPERS, DATSP, NRKLN, WSKUS, DGAKT, STWOM", F, prom.ID, 0, D.AddDays(6), 11, 0, D, 2);
            fBaza.Wstaw("PRMA", "IDFIRM, IDPRMN, IDCENTRALNEAKCJI, RODZJ, WARTOSCPODSTAWOWA, WARTOSCDODATKOWA", F, prom.ID, 1, 12, 1.0, 0.0);
            // TRSL row for client 11 on D with card number KARTA-11; the coupon issue report
            // returns it.
            fBaza.Wstaw("TRSL", "IDFIRM, NRKLN, DATSP, RSLOJ, TYPTR, NRKRT", F, 11, D, 2, 1, "KARTA-11");
            using (var dao = new DAOPromocja())
            {
                dao.OznaczStatystyki(prom.ID);
                // Worked example for 10.11: two normal sales at 10 × 2 give ILOSC 2 and KWOTA 40,
                // the correction at 5 × 2 gives 1 and 10, and the cancelled 99 is dropped. The D+6
                // statistic does not appear in this report.
                var raport = dao.UtworzRaport(prom.ID, F).OrderBy(r => r.DATA).ThenBy(r => r.KWOTA).ToList();
                Assert.Equal(new[] { "10.11 2 40 1 10", "12.11 1 4 0 0", "15.11 1 0 0 0", "15.11 1 0 0 0" },
                    raport.Select(r => $"{r.DATA:dd.MM} {r.ILOSC} {r.KWOTA} {r.ILOSC_KOREKTA} {r.KWOTA_KOREKTA}"));
                // UNION drops the equal sales and statistics rows of 15.11; no coupon sales, corrections counted in.
                Assert.Equal(new[] { "10.11 3 50", "15.11 1 0", "16.11 1 0" },
                    dao.UtworzRaport(prom.ID, F, D, D.AddDays(9)).OrderBy(r => r.DATA).Select(r => $"{r.DATA:dd.MM} {r.ILOSC} {r.KWOTA}"));
                // The coupon report is keyed by the promotion's central id 11102, not its local
                // ID.
                var kupony = dao.PobierzRaportWydaniaKuponow(11102);
                Assert.Equal(new[] { "KARTA-11" }, kupony.Select(k => k.NRKRT).Distinct());
                Assert.Equal(new[] { D }, kupony.Select(k => k.DATSP).Distinct());
            }
        }

        #endregion

        #region DAOStrategiaMarzowa

        /// <summary>
        /// Builds a margin-strategy header (NGUID z11-strat, IDZEWN 11201, AUTOW 1) with one
        /// condition and one 25% position. The position is linked from both the header and the
        /// condition.
        /// </summary>
        private static EStratMarzNaglowek Strategia(string nazwa)
        {
            var n = new EStratMarzNaglowek { IDFIRM = F, NGUID = "z11-strat", IDZEWN = 11201, NAZWA = nazwa, AUTOW = 1, DGAKT = D };
            var w = new EStratMarzWarunek { IDFIRM = F, TYPWR = 1, DGAKT = D, Naglowek = n };
            var p = new EStratMarzPozycja { IDFIRM = F, IDTOWR = 1, MARZA = 25m, DGAKT = D, Naglowek = n, Warunek = w };
            n.Warunki.Add(w); n.Pozycje.Add(p); w.Pozycje.Add(p);
            return n;
        }

        /// <summary>
        /// Margin table with external id 11202 and one interval at 30; typ is the TYPTB value that
        /// the versioning assert groups by.
        /// </summary>
        private static ETabelaMarzowa TabelaMarz(int? typ, string nazwa = "T")
        {
            var t = new ETabelaMarzowa { IDFIRM = F, IDSYS = 65, IDZEWN = 11202, TYPTB = typ, NAZWA = nazwa, DTUTW = D, DGAKT = D };
            t.Interwaly.Add(new ETabelaMarzowaInterwal { IDFIRM = F, PZTAB = 1, PRZDO = 10m, TYPMR = 1, KWOTA = 30m, DGAKT = D, TabelaMarzowa = t });
            return t;
        }

        /// <summary>
        /// Rounding table with external id 11203 and one interval rounding to "0.09" up to 5.
        /// </summary>
        private static ETabelaZaokraglen TabelaZaokr()
        {
            var t = new ETabelaZaokraglen { IDFIRM = F, IDSYS = 65, IDZEWN = 11203, DTUTW = D, DGAKT = D };
            t.Interwaly.Add(new ETabelaZaokraglenInterwal { IDFIRM = F, PZTAB = 1, ZAOKR = "0.09", PRZDO = 5m, DGAKT = D, TabelaZaokraglen = t });
            return t;
        }

        [Fact]
        public void StrategiaITabeleNowaWersjaUsuwaPoprzednie()
        {
            var v2 = Strategia("v2");
            using (var dao = new DAOStrategiaMarzowa())
            {
                // v1 and v2 share the NGUID. Saving v2 again after renaming it updates the same
                // row, so only two versions exist: v1 retired and v2b active.
                dao.AddOrUpdateStrategiaMarzowa(Strategia("v1"));
                dao.AddOrUpdateStrategiaMarzowa(v2);
                v2.NAZWA = "v2b";
                dao.AddOrUpdateStrategiaMarzowa(v2);
                // Five tables with one IDZEWN and TYPTB 1, 2, 1, null, null. Each new one retires
                // the earlier active table of the same type, null included, giving WSKUS 1, 0, 0,
                // 1, 0.
                foreach (var t in new[] { TabelaMarz(1), TabelaMarz(2), TabelaMarz(1), TabelaMarz(null), TabelaMarz(null) })
                    dao.AddOrUpdateTabelaMarzowa(t);
                dao.AddOrUpdateTabelaZaokraglen(TabelaZaokr());
                dao.AddOrUpdateTabelaZaokraglen(TabelaZaokr());
            }
            using (var dao = new DAOStrategiaMarzowa())
            {
                var wersje = dao.StratMarzNaglowekIQ().Where(n => n.NGUID == "z11-strat").OrderBy(n => n.ID).ToList();
                Assert.Equal(new[] { "v1 1", "v2b 0" }, wersje.Select(w => w.NAZWA + " " + w.WSKUS));
                Assert.Equal(25m, wersje[1].Warunki.Single().Pozycje.Single().MARZA);
                Assert.Equal(wersje[1].ID, dao.StratMarzPozycjaIQ().Single(p => p.Warunek.ID == wersje[1].Warunki[0].ID).Naglowek.ID);
                Assert.Equal(new[] { "1 1", "2 0", "1 0", " 1", " 0" },
                    dao.TabelaMarzowaIQ().Where(t => t.IDZEWN == 11202).OrderBy(t => t.ID).ToList().Select(t => t.TYPTB + " " + t.WSKUS));
                // Every interval of the active tables still carries KWOTA 30.
                Assert.Equal(30m, dao.TabelaMarzowaInterwalIQ().Where(i => i.TabelaMarzowa.IDZEWN == 11202 && i.TabelaMarzowa.WSKUS == 0).Select(i => i.KWOTA).Distinct().Single());
                var zaokr = dao.TabelaZaokraglenIQ().Where(t => t.IDZEWN == 11203).OrderBy(t => t.ID).ToList();
                Assert.Equal(new[] { 1, 0 }, zaokr.Select(t => t.WSKUS));
                Assert.Equal("0.09", zaokr[1].Interwaly.Single().ZAOKR);
                // The retired rounding table keeps its interval, so both versions' intervals
                // count.
                Assert.Equal(2, dao.TabelaZaokraglenInterwalIQ().Count(i => i.TabelaZaokraglen.IDZEWN == 11203));

                // Cancels every version with IDZEWN 11201; the last assert expects all of them as
                // WSKUS 1, AUTOW 0.
                dao.AnulujStrategieMarzowa(11201);
            }
            using (var dao = new DAOStrategiaMarzowa())
                Assert.Throws<DAOException>(() => dao.AddOrUpdateTabelaMarzowa(TabelaMarz(2, new string('x', 300))));
            // After that failure, the existing type-2 table is still active.
            Assert.Equal(0, fBaza.Odczytaj("SELECT WSKUS FROM TABELAMARZOWA WHERE IDZEWN = 11202 AND TYPTB = 2"));
            Assert.Equal("1 0", fBaza.Odczytaj("SELECT LIST(DISTINCT WSKUS || ' ' || AUTOW) FROM STRATMARZNAGLOWEK WHERE IDZEWN = 11201"));
        }

        [Fact]
        public void TabelePonownyZapisTejSamejWersjiZostajeAktywny()
        {
            // Unsaved tables without intervals; the same instances are saved twice below.
            var t = new ETabelaMarzowa { IDFIRM = F, IDSYS = 65, IDZEWN = 11204, TYPTB = 1, NAZWA = "a", DTUTW = D, DGAKT = D };
            var z = new ETabelaZaokraglen { IDFIRM = F, IDSYS = 65, IDZEWN = 11205, DTUTW = D, DGAKT = D };
            using (var dao = new DAOStrategiaMarzowa())
            {
                dao.AddOrUpdateTabelaMarzowa(t);
                dao.AddOrUpdateTabelaZaokraglen(z);
                t.NAZWA = "b";
                dao.AddOrUpdateTabelaMarzowa(t);
                dao.AddOrUpdateTabelaZaokraglen(z);
            }
            // The second save of the same entity updates it in place: one row, renamed to "b" and
            // still active.
            Assert.Equal("b 0", fBaza.Odczytaj("SELECT NAZWA || ' ' || WSKUS FROM TABELAMARZOWA WHERE IDZEWN = 11204"));
            Assert.Equal(0, fBaza.Liczba("SELECT WSKUS FROM TABELAZAOKRAGLEN WHERE IDZEWN = 11205"));
        }

        #endregion

        #region DAOSprzedazWiazana

        /// <summary>
        /// Bundled-sale definition valid from yesterday to today, with one condition product
        /// (multiple 2) and one suggested product (quantity 1, value 1.5).
        /// </summary>
        private static ESprzedazWiazanaDefinicja Definicja(string nazwa)
        {
            var d = new ESprzedazWiazanaDefinicja { IDFIRM = F, NGUID = "z11-spw", IDZEWN = 11301, NAZWA = nazwa, IDSYS = 65,
                DATOD = DateTime.Today.AddDays(-1), DATDO = DateTime.Today, DGUTW = D, DGAKT = D };
            d.WarunekTowar.Add(new ESprzedazWiazanaWarunekTowar { IDFIRM = F, IDTOWR = 1, KROTN = 2, DGAKT = D, Definicja = d });
            d.SugestiaTowar.Add(new ESprzedazWiazanaSugestiaTowar { IDFIRM = F, IDTOWR = 2, ILOSC = 1, WRTSC = 1.5m, DGAKT = D, Definicja = d });
            return d;
        }

        [Fact]
        public void SprzedazWiazanaDefinicjeIStatystyki()
        {
            var v1 = Definicja("v1");
            var v2 = Definicja("v2");
            using (var dao = new DAOSprzedazWiazana())
            {
                // Two definitions share one NGUID; after the second save, DajDefinicje returns
                // only v2.
                dao.AddOrUpdateSprzedazWiazana(v1);
                dao.AddOrUpdateSprzedazWiazana(v2);
            }
            int towrW = Towar("1100020"), towrS = Towar("1100021");
            int sprz = Sprzedaz(towrS, 6.0, 1, D), anulowana = Sprzedaz(towrS, 6.0, 1, D, wskus: 1);
            // Inserts an SPWW statistic for v2 with the given sale, realisation flag and creation
            // date.
            Func<int, int, DateTime, int> stat = (idsprz, zreal, dgutw) =>
                fBaza.Wstaw("SPWW", "IDFIRM, IDTOWR, IDSPWN, DGUTW, ZREAL, IDSPRZ, DGAKT", F, towrW, v2.ID, dgutw, zreal, idsprz, D);
            // Rows: realised on D, realised on the cancelled sale on D, unrealised on D+1, and
            // realised on D+30.
            int zreal = stat(sprz, 1, D), zAnul = stat(anulowana, 1, D), niezreal = stat(sprz, 0, D.AddDays(1)), pozniej = stat(sprz, 1, D.AddDays(30));
            using (var dao = new DAOSprzedazWiazana())
            {
                var def = dao.DajDefinicje().Single(d => d.NGUID == "z11-spw");
                Assert.Equal(new[] { v2.ID, 2, 2 }, new[] { def.ID, def.WarunekTowar.Single().KROTN, def.SugestiaTowar.Single().IDTOWR });
                Assert.Equal(v2.ID, def.SugestiaTowar[0].IDSPWN);
                // The replaced v1 row reads OPISN as a single space.
                Assert.Equal(" ", dao.Session.Get<ESprzedazWiazanaDefinicja>(v1.ID).OPISN);
                Assert.Equal(new[] { v2.ID }, dao.DajDefinicje(D, D.AddDays(1)).ToList().Select(d => d.ID));

                dao.OznaczStatystyki(v2.ID);
                var statystyka = dao.DajStatystyki().Single(s => s.ID == zreal);
                // DajStatystyki returns the statistic with its sale and product loaded: sale price
                // 6 and the condition product's BLOZ.
                Assert.Equal(new object[] { 6.0, "1100020" }, new object[] { statystyka.Sprzedaz.CENAD, statystyka.Towar.BLOZ07 });
                var wyslanie = dao.DajStatystykiTowary(v2.ID);
                Assert.Equal(new[] { zreal, zAnul, niezreal, pozniej }, wyslanie.Select(w => w.ID));
                // IDZEWN is the definition's 11301. The W and S BLOZ codes are the condition and
                // sold products, CENAD comes back as a float, and IDCTOWRS is the 500 written by
                // Towar.
                Assert.Equal(new object[] { 11301, "1100020", "1100021", 6f, 500 }, new object[] { wyslanie[0].IDZEWN, wyslanie[0].BLOZ07W, wyslanie[0].BLOZ07S, wyslanie[0].CENAD, wyslanie[0].IDCTOWRS });
                dao.OznaczStatystykiWyslane(v2.ID);
                Assert.Empty(dao.DajStatystyki(v2.ID));
                // Re-queues only statistics dated within D..D+1, so the D+30 row stays marked as
                // sent.
                dao.OznaczStatystykiDoPowtWyslania(D, D.AddDays(1));
                Assert.Equal(new[] { zreal, zAnul, niezreal }, dao.DajStatystyki(v2.ID).OrderBy(s => s.ID).Select(s => s.ID));
                // The date-range overload also leaves out the statistic whose sale is cancelled.
                Assert.Equal(new[] { zreal, niezreal }, dao.DajStatystykiTowary(v2.ID, D, D.AddDays(1)).Select(w => w.ID));

                dao.CancelSprzedazWiazana(11301);
                Assert.DoesNotContain(dao.DajDefinicje(), d => d.NGUID == "z11-spw");
            }
        }

        #endregion

        #region DAORekomendacja, DAOSugestia

        /// <summary>
        /// Recommendation with category KATID, code KOD07 and an optional end date DATDO.
        /// </summary>
        private static ERekomendacja Rekomendacja(int katid, string kod, DateTime? datdo = null) =>
            new ERekomendacja { IDFIRM = F, ORGID = 1, KATID = katid, PRIOT = 1, KOD07 = kod, DGAKT = D, IDSYS = 65, DATDO = datdo };

        [Fact]
        public void RekomendacjeZastepowaneWKategoriiIUsuwane()
        {
            using (var dao = new DAORekomendacja())
            {
                // A and B in category 11401, C in 11402 expired yesterday, E in 11403.
                dao.ZapiszRekomendacje(new List<ERekomendacja> { Rekomendacja(11401, "A"), Rekomendacja(11401, "B"), Rekomendacja(11402, "C", DateTime.Now.AddDays(-1)), Rekomendacja(11403, "E") });
                // Saving D for category 11401 replaces that category's A and B and leaves the
                // other categories alone.
                dao.ZapiszRekomendacje(new List<ERekomendacja> { Rekomendacja(11401, "D") });
                Func<string> kody = () => string.Join(",", dao.RekomendacjaIQ().Where(r => r.KATID > 11400 && r.KATID < 11500).OrderBy(r => r.KOD07).Select(r => r.KOD07));
                Assert.Equal("C,D,E", kody());
                // Removes C, whose DATDO has passed.
                dao.UsunStareRekomendacje();
                Assert.Equal("D,E", kody());
                // Deletes by category id, which removes D.
                dao.UsunRekomendacje(new List<int> { 11401 });
                Assert.Equal("E", kody());
            }
            using (var dao = new DAOParametr())
                Assert.Equal(DateTime.Today, dao.DajWartoscParametru("D00_1781", DateTime.MinValue).Date);
        }

        [Fact]
        public void SugestiaZGrupamiPozycjamiIStatystykami()
        {
            int towr = Towar("1100030");
            int grupa = fBaza.Wstaw("GRPN", "IDFIRM, NAZWA, GRPTP, IDPERS, CZYWSPOLNA, DGAKT", F, "Z11 sugerowane", 1, 0, 0, D);
            var sug = new ESugestia { IDFIRM = F, SystemZrodlowy = Helper.cIdentyfikatorLanlaVex_Sugestie, IDCentralneSugestii = 11501, Nazwa = "Z11", Priorytet = 1, DataKonca = D };
            // The second product is missing locally.
            foreach (var bloz in new[] { "1100030", "1100031" })
                sug.ListaPozycji.Add(new ESugestiaPozycja { IDFirm = F, IDTowaruLokalny = bloz == "1100030" ? towr : (int?)null, BLOZ07 = bloz, Sugestia = sug });
            using (var dao = new DAOSugestia())
            {
                // The group is referenced through the DAO's own session, the same one that saves
                // the suggestion.
                sug.ListaGrup.Add(new ESugestiaGrupa { IDFirm = F, Sugestia = sug, Grupa = dao.Session.Load<EGrupaNaglowek>(grupa) });
                dao.Zapisz(sug, false);
                // The first update stores WRREC "rec" and leaves WRUPR as NULL for the empty
                // string. The second, with WRREC null, keeps "rec", as the assert after the block
                // shows.
                sug.WRREC = "rec";
                sug.WRUPR = "";
                dao.ZaktualizujWarunkiDodatkowe(sug);
                sug.WRREC = null;
                dao.ZaktualizujWarunkiDodatkowe(sug);
            }
            Assert.Equal(new object[] { "rec", null }, new[] { fBaza.Odczytaj("SELECT WRREC FROM ZWGR WHERE ID = @p0", sug.ID), fBaza.Odczytaj("SELECT WRUPR FROM ZWGR WHERE ID = @p0", sug.ID) });
            int sprz = Sprzedaz(towr, 9.0, 1, D);
            // Statistic linking the suggestion to the sale, with retail prices 9 (CENAD) and 8
            // (CENDZ).
            int st = fBaza.Wstaw("ZWST", "IDFIRM, IDZWGR, IDSPRZ, IDTOWR, ZREAL, ILOSP, CENAD, CENDZ, DGAKT", F, sug.ID, sprz, towr, 1, 1.0, 9.0, 8.0, D);
            using (var dao = new DAOSugestia())
            {
                var s = dao.Odczytaj_DlaIdCentralne(11501);
                Assert.Equal(new[] { "1100030", "1100031" }, s.ListaPozycji.Select(p => p.BLOZ07).OrderBy(b => b));
                Assert.Equal("Z11 sugerowane", s.ListaGrup.Single().Grupa.Nazwa);
                Assert.Equal(11501, dao.DajIDCentralne(s.ID));
                // An unknown id gives null.
                Assert.Null(dao.DajIDCentralne(-1));
                var usuwana = s.ListaPozycji.First(p => p.BLOZ07 == "1100031");
                Assert.Null(usuwana.IDTowaruLokalny);
                // Removed from the collection and deleted through the DAO, so a fresh read finds
                // only one position.
                s.ListaPozycji.Remove(usuwana);
                dao.UsunPozycje(usuwana);

                Assert.Contains(s.ID, dao.DajSugestieDoWyslania());
                dao.OznaczStatystyki(s.ID);
                var raport = dao.DajRaportySugestii(F, s.ID).Single();
                // The report row carries the statistic id, both retail prices, the sale's GDZSP of
                // 600 and the product's BLOZ; numeric fields come back as decimal.
                Assert.Equal(new object[] { (decimal)st, 9m, 8m, 600m, "1100030" }, new object[] { raport.IDZWST, raport.CENADETAL_Z, raport.CENADETAL_D, raport.GDZSP, raport.BLOZ07CTD });
                dao.OznaczStatystykiWyslane(s.ID);
                Assert.DoesNotContain(s.ID, dao.DajSugestieDoWyslania());
                Assert.Empty(dao.DajRaportySugestii(F, s.ID));
                // The date-range overload still returns the statistic after it has been marked as
                // sent.
                Assert.Equal(new[] { (decimal)st }, dao.DajRaportySugestii(D, D).Select(r => r.IDZWST));
            }
            using (var dao = new DAOSugestia())
            {
                var s = dao.Odczytaj(sug.ID);
                Assert.Single(s.ListaPozycji);
                dao.UsunSugestie(s);
            }
            // Deleting the suggestion also removes its ZWPZ position rows.
            Assert.Equal(0L, fBaza.Odczytaj("SELECT COUNT(*) FROM ZWPZ WHERE IDZWGR = @p0", sug.ID));
        }

        #endregion
    }
}
