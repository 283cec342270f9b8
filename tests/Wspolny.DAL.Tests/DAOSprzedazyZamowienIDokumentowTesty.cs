/*
 * Checks the sales, purchase-card, financial-document, order, ordering-rule, demand, refusal,
 * transfer and complaint DAOs on the shared Firebird database. Rows are seeded with fBaza.Wstaw or
 * saved as entities by the Zapisz helper in a separate session and committed transaction. The
 * Sprzedaz helper builds one day of till sales whose mix of counted and excluded lines fixes most
 * expected numbers. Tests compare DAO results, or raw rows read with Ile, Liczba and Odczytaj.
 * Several tests drive transactions explicitly, through OtworzTransakcje/Zatwierdz/Wycofaj or the
 * DAO's Session, to see what survives commit, rollback and failed saves. One test swaps in a
 * session with an interceptor to simulate a concurrent number grab.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FirebirdSql.Data.FirebirdClient;
using NHibernate;
using NHibernate.Type;
using Wspolny.DAL.DAO;
using Wspolny.DAL.Entities;
using Xunit;

namespace Wspolny.DAL.Tests
{
    /// <summary>The sales, order and document DAOs on Firebird.</summary>
    [Collection("Firebird")]
    public class DAOSprzedazyZamowienIDokumentowTesty
    {
        /// <summary>
        /// Firm id written on every seeded row and passed to every firm-filtered DAO call.
        /// </summary>
        private const int cFirma = BazaFirebird.IdFirmy;
        private readonly BazaFirebird fBaza;

        public DAOSprzedazyZamowienIDokumentowTesty(BazaFirebird aBaza)
        {
            fBaza = aBaza;
        }

        /// <summary>
        /// Saves the entity in a separate session and committed transaction, then returns it so
        /// callers can read the generated ID.
        /// </summary>
        private static T Zapisz<T>(T aEncja)
        {
            using (var s = NHibernateHelper.OpenSession())
            using (var t = s.BeginTransaction()) { s.Save(aEncja); t.Commit(); }
            return aEncja;
        }

        private int Ile(string aTabela, string aWarunek, params object[] aPar) =>
            fBaza.Liczba("SELECT COUNT(*) FROM " + aTabela + " WHERE " + aWarunek, aPar);

        /// <summary>
        /// Inserts a DOKF document dated d. TPVAT 1 is used for the fiscal receipt document and 0
        /// for the non-fiscal one; ZPCAL feeds the SUMA_ZAPLAT totals.
        /// </summary>
        private int Dokf(DateTime d, int aDedf, int aTpvat, int aTpkor = 0, string aSymzr = null, double aZpcal = 0, int aTpgen = 0) =>
            fBaza.Wstaw("DOKF", "IDFIRM, IDDEDF, IDDOST, IDZEWN, TYPKH, TPGEN, BUFOR, WSKUS, DATAU, DATAS, DATAW, ZPPOZ, TPVAT, TPKOR, SYMZR, ZPCAL",
                cFirma, aDedf, 0, 0, 1, aTpgen, 0, 0, d, d, d, 0.0, aTpvat, aTpkor, aSymzr, aZpcal);

        /// <summary>
        /// Inserts a KZAK card with CZLNT 7.5, ILAKT 3, ILZKL 5 and series S1; aDokf may be null
        /// for a card without a document.
        /// </summary>
        private int Kzak(DateTime d, int aTowr, int aDost, int? aDokf, double aCsabr = 10, double aVat = 8) =>
            fBaza.Wstaw("KZAK", "IDFIRM, IDTOWR, IDDOST, IDDOKF, DATZK, BUFOR, WSKUS, EMPTY, VATSP, CSABR, CZLNT, ILAKT, MNOZN, ID_MAGC, ILZKL, VATZK, SERIA",
                cFirma, aTowr, aDost, aDokf, d, 0, 0, 0, aVat, aCsabr, 7.5, 3.0, 1.0, 1, 5.0, aVat, "S1");

        /// <summary>One day of sales: tills 1-3 count; a non-fiscal, a cancelled and a buffered line do not.</summary>
        private class Dzien { public int Dedf, Dok, DokNf, Towr, Dost, Kzak, S1, S2, S3, S5; }

        /// <summary>
        /// Builds one day's data for date d and returns the ids the asserts need. Several values
        /// embed d.Day (definition name, product number, BLOZ, receipt GUID), so tests on different
        /// days do not collide.
        /// </summary>
        private Dzien Sprzedaz(DateTime d)
        {
            var z = new Dzien();
            // The definition is named "Paragon " plus the day; PobierzDokumentyFinansowe returns
            // that name.
            z.Dedf = Zapisz(new EDefDokFinansowego { IDFIRM = cFirma, NAZWA = "Paragon " + d.Day, TPVAT = 1, DGAKT = d }).ID;
            z.Dok = Dokf(d, z.Dedf, 1, aSymzr: "PAR/1", aZpcal: 60);
            z.DokNf = Dokf(d, z.Dedf, 0, aZpcal: 5);
            // Two amounts on the fiscal document: 10.8 + 5.4 = 16.2, the SUMA_WART expected later.
            foreach (var w in new[] { 10.8, 5.4 })
                Zapisz(new EDokFinansoweKwoty { IDFIRM = cFirma, WRTBT = w, DGAKT = d, Dokument = new EDokFinansowy { ID = z.Dok } });
            // Product with NRTOW 120000 + day, BLOZ "12" + day and IDCTOWR 55; LEKI adds MNOZL 2.
            z.Towr = fBaza.Wstaw("TOWR", "IDFIRM, NRTOW, NAZWA, BLOZ07, IDCTOWR", cFirma, 120000 + d.Day, "Apap", "12" + d.Day, 55);
            fBaza.Wstaw("LEKI", "IDFIRM, IDTOWR, CENUD, MNOZL", cFirma, z.Towr, 10.0, 2.0);
            z.Dost = fBaza.Wstaw("DOST", "IDFIRM, KODHR, IDCDOST", cFirma, "000042", 42);
            z.Kzak = Kzak(d, z.Towr, z.Dost, z.Dok);
            // Receipts: the first is WSEDE 1 (paid 20, worth 25), the second WSEDE 0 (30/35), the
            // third cancelled (99). PobierzParagony therefore counts 2 receipts, 1 with WSEDE,
            // paid 50 and worth 60.
            int parg = fBaza.Wstaw("PARG", "IDFIRM, NGUID, IDPORZ, NRSTN, WSEDE, ZPLCL, WRTBR, DATAW, WSKUS", cFirma, "g-" + d.Day, 1, 2, 1, 20.0, 25.0, d, 0);
            fBaza.Wstaw("PARG", "IDFIRM, NGUID, IDPORZ, NRSTN, WSEDE, ZPLCL, WRTBR, DATAW, WSKUS", cFirma, "g2", 1, 2, 0, 30.0, 35.0, d, 0);
            fBaza.Wstaw("PARG", "IDFIRM, NGUID, IDPORZ, NRSTN, WSEDE, ZPLCL, WRTBR, DATAW, WSKUS", cFirma, "g3", 1, 2, 0, 99.0, 99.0, d, 1);
            // One sale line of 1 unit priced zplcl on the day's card. NRKLN sets the till through
            // (NRKLN + 999) / 1000, so 1 → 1, 1500 → 2, 2999 → 3 and 4500 → 5.
            Func<int, int, double, int, int, int, int?, int> sp = (nrkln, dok, zplcl, wskus, bufor, idSpk, idParg) =>
                fBaza.Wstaw("SPRZ", "IDFIRM, IDTOWR, IDDOKF, IDKZAK, DATSP, CENAD, ILOSP, WSRDS, WSKUS, BUFOR, NRKLN, ZPLCL, ID_SPK, ID_SPR, IDPARG, ID_PORZ, NRREC",
                    cFirma, z.Towr, dok, z.Kzak, d, zplcl, 1.0, 0, wskus, bufor, nrkln, zplcl, idSpk, 0, idParg, 1, 1);
            z.S1 = sp(1, z.Dok, 10, 0, 0, 0, null);
            // S2 on till 2 is tied to the first receipt, whose GUID the historical export returns.
            z.S2 = sp(1500, z.Dok, 20, 0, 0, 0, parg);
            // S3 on till 3 points at S2 through ID_SPK.
            z.S3 = sp(2999, z.Dok, 30, 0, 0, z.S2, null);
            // Line on the non-fiscal document; then a cancelled line (S5) and a buffered one.
            sp(4500, z.DokNf, 40, 0, 0, 0, null);
            z.S5 = sp(5500, z.Dok, 50, 1, 0, 0, null);
            sp(6500, z.Dok, 60, 0, 1, 0, null);
            return z;
        }

        [Fact]
        public void SprzedazIPozycjeZaOkres()
        {
            var d = new DateTime(2024, 9, 2);
            var z = Sprzedaz(d);
            using (var dao = new DAOSprzedaz())
            {
                // Only tills 1 to 3 are reported; the non-fiscal, cancelled and buffered lines add
                // none.
                Assert.Equal(new[] { 1, 2, 3 }, dao.GetStanowiskaZeSprzedazaZaOkres(cFirma, d.AddDays(-3), d).Select(x => x.NRSTAN).OrderBy(x => x));
                // Till 0 means every till: the three counted lines with their paid amounts 10, 20
                // and 30.
                var poz = dao.PobierzDziennaSprzedazZaOkres(cFirma, 0, d.AddDays(-3), d);
                Assert.Equal(new[] { 1m, 1500m, 2999m }, poz.Select(x => x.NRKLN));
                Assert.Equal(new[] { 10.0, 20.0, 30.0 }, poz.Select(x => x.ZPLCL));
                Assert.Equal(d, poz[0].DATSP);
                var h = dao.GenerujXmlSprzedazHistoryczna(cFirma, d, stanowiskoId: 2).Single();
                // The historical row for till 2 is S2, with the product's IDCTOWR, the supplier's
                // code and id, the document symbol, the receipt GUID for day 2, paid amount 20 and
                // the card's MNOZN 1.
                Assert.Equal(new object[] { z.S2, z.Towr, 55, "000042", 42, "PAR/1", "g-2", z.Dedf, 20m, 1m },
                    new object[] { h.ID, h.IDTOWR, h.IDCTOWR, h.KODHR, h.IDCDOST, h.D_SYMZR, h.GUID_PARAGON, h.D_IDDEDF, h.ZPLCL, h.MNOZN });
            }
        }

        [Fact]
        public void SprzedazStanowiskaIPowiazaniaWgRegul()
        {
            var d = new DateTime(2024, 9, 3);
            var z = Sprzedaz(d);
            // Bundled-sale definition 7001 with a realised statistic for S2; SPWP then links it
            // with RODZJ 3.
            int spwn = Zapisz(new ESprzedazWiazanaDefinicja { IDFIRM = cFirma, IDZEWN = 7001, DATOD = d, DATDO = d, DGUTW = d, DGAKT = d }).ID;
            int spww = Zapisz(new ESprzedazWiazanaStatystyki { IDFIRM = cFirma, IDSPWN = spwn, ZREAL = 1, IDSPRZ = z.S2, IDTOWR = z.Towr, DGUTW = d, DGAKT = d }).ID;
            fBaza.Wstaw("SPWP", "IDFIRM, IDSPWW, IDSPRZ, RODZJ", cFirma, spww, z.S2, 3);
            // Suggestion 8001 with a realised statistic for S2.
            int zwgr = Zapisz(new ESugestia { IDFIRM = cFirma, IDCentralneSugestii = 8001 }).ID;
            fBaza.Wstaw("ZWST", "IDFIRM, IDZWGR, IDSPRZ, ZREAL", cFirma, zwgr, z.S2, 1);
            // Transaction row linked to S3 through TRSP.
            int trsl = fBaza.Wstaw("TRSL", "IDFIRM, WSKUS, TYPTR", cFirma, 0, 1);
            fBaza.Wstaw("TRSP", "IDFIRM, IDTRSL, IDSPRZ", cFirma, trsl, z.S3);
            using (var dao = new DAOSprzedaz())
            {
                // one day: the till is the thousand-block of NRKLN; the till filter keeps only that block
                Assert.Equal(new[] { 1, 2, 3 }, dao.GetStanowiskaZeSprzedaza(cFirma, d).Select(x => x.NRSTAN).OrderBy(x => x));
                Assert.Equal(new[] { 1500m }, dao.PobierzDziennaSprzedaz(cFirma, 2, d).Select(x => x.NRKLN));
                Assert.Equal(new[] { 1m, 1500m, 2999m }, dao.PobierzDziennaSprzedaz(cFirma, 0, d).Select(x => x.NRKLN));
                Assert.Equal(new[] { 2999m }, dao.PobierzDziennaSprzedazZaOkres(cFirma, 3, d, d).Select(x => x.NRKLN));
                // client and till both apply; a cancelled sale is never exported
                Assert.Equal(new[] { z.S2 }, dao.GenerujXmlSprzedazHistoryczna(cFirma, d, 1500).Select(x => x.ID));
                Assert.Empty(dao.GenerujXmlSprzedazHistoryczna(cFirma, d, 1500, 3));
                Assert.Empty(dao.GenerujXmlSprzedazHistoryczna(cFirma, d, sprzedazId: z.S5));
                // a sale with ID_SPK takes bundle and suggestion from that sale
                var h = dao.GenerujXmlSprzedazHistoryczna(cFirma, DateTime.MinValue, sprzedazId: z.S3).Single();
                // ILE_WIAZANYCH and the suggestion's central id 8001 come from S2, while IDTRSL is
                // S3's own transaction.
                Assert.Equal(new int?[] { 1, 8001, trsl }, new int?[] { h.ILE_WIAZANYCH, h.ID_SUGESTIA_SPRZED, h.IDTRSL });
                var h1 = dao.GenerujXmlSprzedazHistoryczna(cFirma, d, 1).Single();
                // S1 has no bundle, suggestion or transaction: 0, null and 0.
                Assert.Equal(new int?[] { 0, null, 0 }, new int?[] { h1.ILE_WIAZANYCH, h1.ID_SUGESTIA_SPRZED, h1.IDTRSL });
                var w = dao.UstalDaneSprzWiazanej(cFirma, z.S2, z.S1);
                // IDZEWN is the definition's external id, and RODZJ is the kind from the SPWP row.
                Assert.Equal(new decimal?[] { 7001, 3 }, new[] { w.IDZEWN, w.RODZJ });
                // Sale id 0 finds no bundle data and gives null.
                Assert.Null(dao.UstalDaneSprzWiazanej(cFirma, 0, z.S1));
            }
        }

        [Fact]
        public void LiniaNaWielokrotnosci1000NalezyDoSwojegoStanowiska()
        {
            var d = new DateTime(2024, 9, 20);
            int dok = fBaza.Wstaw("DOKF", "IDFIRM, IDDEDF, IDDOST, IDZEWN, TYPKH, TPGEN, BUFOR, WSKUS, DATAU, DATAS, DATAW, ZPPOZ, TPVAT, TPKOR, ZPCAL", cFirma, 0, 0, 0, 1, 0, 0, 0, d, d, d, 0.0, 1, 0, 0.0);
            int towr = fBaza.Wstaw("TOWR", "IDFIRM, NRTOW, NAZWA, BLOZ07", cFirma, 120020, "Apap 20", "1220");
            int kzak = fBaza.Wstaw("KZAK", "IDFIRM, IDTOWR, IDDOKF, DATZK, BUFOR, WSKUS, EMPTY, VATSP, CSABR", cFirma, towr, dok, d, 0, 0, 0, 8.0, 10.0);
            Func<int, int> sp = nrkln => fBaza.Wstaw("SPRZ", "IDFIRM, IDTOWR, IDDOKF, IDKZAK, DATSP, CENAD, ILOSP, WSRDS, WSKUS, BUFOR, NRKLN, ZPLCL, ID_SPK, ID_SPR, ID_PORZ, NRREC",
                cFirma, towr, dok, kzak, d, 10.0, 1.0, 0, 0, 0, nrkln, 10.0, 0, 0, 1, 1);
            // Two lines on one day, 1500 and 2000.
            int s1500 = sp(1500), s2000 = sp(2000);
            using (var dao = new DAOSprzedaz())
            {
                // (2000 + 999) / 1000 = 2: line 2000 is till 2's, so till 2's filters must return it
                Assert.Equal(new[] { 2 }, dao.GetStanowiskaZeSprzedaza(cFirma, d).Select(x => x.NRSTAN));
                Assert.Equal(new[] { 1500m, 2000m }, dao.PobierzDziennaSprzedaz(cFirma, 2, d).Select(x => x.NRKLN));
                Assert.Equal(new[] { 1500m, 2000m }, dao.PobierzDziennaSprzedazZaOkres(cFirma, 2, d, d).Select(x => x.NRKLN));
                Assert.Equal(new[] { s1500, s2000 }, dao.GenerujXmlSprzedazHistoryczna(cFirma, d, stanowiskoId: 2).Select(x => x.ID).OrderBy(i => i));
            }
        }

        [Fact]
        public void RaportyZbudowaneNaSprzedazyIZakupach()
        {
            var d = new DateTime(2024, 9, 4);
            var z = Sprzedaz(d);
            // Extra cards on the same product: one without a document and one on the non-fiscal
            // document.
            Kzak(d, z.Towr, z.Dost, null);
            Kzak(d, z.Towr, z.Dost, z.DokNf);
            // Correction document (TPKOR 1) with two correction rows on the day's card; their
            // ILZL2 values are 4 and 5.
            int kor = Dokf(d, z.Dedf, 1, 1);
            foreach (var c in new[] { 4.0, 5.0 })
                fBaza.Wstaw("KORZ", "IDFIRM, IDKZAK, IDDOKF, ID_TOW1, ID_TOW2, ILZL1, ILZL2, CZLN1, CZLN2, VATZ1, VATZ2, BUFOR, WSKUS, NRPOZ", cFirma, z.Kzak, kor, z.Towr, z.Towr, 5.0, c, 7.5, 7.5, 8.0, 8.0, 0, 0, 1);
            // Document with TPGEN 2 and a 2-unit sale dated 20 years back, which PobierzRezerwacje
            // reports as ILAKT 2 with arguments (1, 2) but not with (2, 1).
            int rez = Dokf(d, z.Dedf, 1, aTpgen: 2);
            fBaza.Wstaw("SPRZ", "IDFIRM, IDTOWR, IDDOKF, IDKZAK, DATSP, CENAD, ILOSP, WSRDS, WSKUS, BUFOR", cFirma, z.Towr, rez, z.Kzak, d.AddYears(-20), 10.0, 2.0, 0, 0, 0);
            using (var dao = new DAOSprzedaz())
            {
                var p = dao.PobierzParagony(cFirma, d).Single();
                // Values from the receipt rows built in Sprzedaz: 2 live receipts, 1 with WSEDE,
                // paid 20 + 30, worth 25 + 35.
                Assert.Equal(new object[] { 1, 2, 2, 1, 50m, 60m }, new object[] { p.IDPORZ, p.NRSTN, p.ILE, p.ILE_EDE, p.SUMA_ZAPLAT, p.SUMA_WART });
                var f = dao.PobierzDokumentyFinansowe(cFirma, d).Single();
                // Four documents use the day's definition: fiscal, non-fiscal, correction and
                // TPGEN 2. Paid amounts are 60 + 5 + 0 + 0 = 65; values are 10.8 + 5.4, rounded
                // because the total is a double.
                Assert.Equal(new object[] { z.Dedf, "Paragon 4", 4, 65m, 16.2m }, new object[] { f.IDDEDF, f.NAZWA, f.ILE, f.SUMA_ZAPLAT, Math.Round(f.SUMA_WART, 2) });
                // Five of the six lines dated d come back, and the one with WSKUS 1 is the
                // cancelled S5.
                Assert.Equal(new[] { 0, 0, 0, 0, 1 }, dao.PobierzSprzedaz(cFirma, d).Select(x => x.WSKUS));
                // The card without a document shows IDDOKF 0; the card on the non-fiscal document
                // is left out.
                Assert.Equal(new[] { 0, z.Dok }, dao.PobierzZakupy1(cFirma, d).Select(x => x.IDDOKF));
                Assert.Equal(new[] { 4m }, dao.PobierzZakupy2(cFirma, d).Select(x => x.ILZL2));
                Assert.Equal(new[] { 4m }, dao.PobierzDokumentyFinansowe2(cFirma, d, d, z.Kzak).Select(x => x.ILZL2));
                var m = dao.PobierzStanMagazynu(cFirma).Where(x => x.IDTOWR == z.Towr).ToList();
                // All three cards of the product, each carrying the supplier's code and id, the
                // LEKI multiplier and the BLOZ.
                Assert.Equal(3, m.Count);
                Assert.Equal(new object[] { "000042", 42, 2.0, "12" + d.Day }, new object[] { m[0].KODHR, m[0].IDCDOST, m[0].MNOZL, m[0].BLOZ07 });
                Assert.Equal(new[] { 2.0 }, dao.PobierzRezerwacje(cFirma, 1, 2).Where(x => x.IDTOWR == z.Towr).Select(x => x.ILAKT));
                Assert.DoesNotContain(dao.PobierzRezerwacje(cFirma, 2, 1), x => x.IDTOWR == z.Towr);
            }
        }

        [Fact]
        public void DokumentZKwotamiKartaIKorektaZakupu()
        {
            var d = new DateTime(2024, 9, 10);
            var dok = new EDokFinansowy { IDFIRM = cFirma, IDDEDF = 5, IDDOST = 42, IDZEWN = 91010, SYMZR = "FV/10", TYPKH = 1, DATAU = d, DATAS = d, ZPPOZ = 108 };
            dok.Kwoty = new List<EDokFinansoweKwoty> { new EDokFinansoweKwoty { IDFIRM = cFirma, STVAT = 8, WRTBT = 108, WRTVF = 8m, DGAKT = d, Dokument = dok } };
            // Saving the document also stores its amount row, which later reads back by index.
            using (var dao = new DAOKartyZakupowe())
                dao.ZapiszDokument(dok, false);
            int towr = fBaza.Wstaw("TOWR", "IDFIRM, NRTOW", cFirma, 91010);
            int kzak = Kzak(d, towr, 0, dok.ID);
            using (var dao = new DAOKartyZakupowe())
            {
                // The card is found through its document, changed and saved with true, and its
                // Dokument is reused for the correction.
                var karta = dao.DajKarteZakupuDlaDokumentu(dok.ID).Single();
                karta.CSABR = 12;
                dao.ZapiszKarte(karta, true);
                dao.ZapiszKorekte(new EKorektaZakupu { IDTOW1 = towr, IDTOW2 = towr + 1, Dokument = karta.Dokument }, false);
                var dok2 = dao.DajDokument(dok.ID);
                dok2.ZPPOZ = 0;
                dok2.Kwoty[0].WRTBT = 100;
                // The updated ZPPOZ and amount show up through DAODokF in a new session.
                dao.ZapiszDokument(dok2, true);
            }
            using (var dao = new DAOKartyZakupowe())
            using (var daoF = new DAODokF())
            {
                Assert.Equal(12.0, dao.DajKarteZakupu(kzak).CSABR);
                Assert.Equal(new[] { kzak }, dao.DajKarteZakupuDlaTowaru(towr).Select(x => x.ID));
                Assert.Equal(new[] { towr + 1 }, dao.DajKorekteZakupuDlaDokumentu(dok.ID).Select(x => x.IDTOW2));
                Assert.Equal(dok.ID, dao.DajKorekteZakupuDlaTowaruPoKor(towr + 1).Single().Dokument.ID);
                Assert.Equal(0.0, daoF.PobierzDokFPoId(dok.ID).ZPPOZ);
                Assert.Equal(100.0, daoF.PobierzDokFinansoweKwoty(cFirma, dok.ID).Single().WRTBT);
                Assert.Equal(8m, daoF.PobierzDokFinansoweKwoty(new List<int> { dok.ID }).Single().WRTVF);
            }
        }

        [Fact]
        public void DokumentyFinansoweIPieniezneWgFiltrowITransakcji()
        {
            // Every lookup below counts only documents on or after d. The document stored at
            // d.Date (midnight) is still returned, so the comparison covers the whole day.
            var d = new DateTime(2090, 1, 10, 14, 30, 0);
            Func<int, int, int, int, double, DateTime, int> dok = (dedf, typkh, tpgen, bufor, zppoz, data) => Zapisz(new EDokFinansowy
                { IDFIRM = cFirma, IDDEDF = dedf, TYPKH = typkh, TPGEN = tpgen, BUFOR = bufor, ZPPOZ = zppoz, DATAU = data, DATAS = data }).ID;
            // ok is unpaid (ZPPOZ 10); zaplacony has nothing left to pay and is dated the next
            // day.
            int ok = dok(5, 1, 0, 0, 10, d.Date), zaplacony = dok(5, 1, 0, 0, 0, d.AddDays(1));
            // Documents that differ from ok in one field each: definitions 21, 22 and 36, TYPKH 2,
            // TPGEN 1, BUFOR 1, or the previous day. None of them is returned.
            foreach (var x in new[] { 21, 22, 36 })
                dok(x, 1, 0, 0, 10, d);
            dok(5, 2, 0, 0, 10, d); dok(5, 1, 1, 0, 10, d); dok(5, 1, 0, 1, 10, d); dok(5, 1, 0, 0, 10, d.AddDays(-1));
            var p1 = new EDokPieniezne { IDFIRM = cFirma, WSKZD = 2, IDZEWN = 91011, IDSYS = 65, KWOTA = 10.5m, DATWY = d, DGAKT = d };
            var p2 = new EDokPieniezne { IDFIRM = cFirma, WSKZD = 1, DATWY = d, DGAKT = d };
            using (var dao = new DAODokF())
            {
                Assert.Equal(new[] { ok, zaplacony }, dao.PobierzDokFOd(cFirma, d).Select(x => x.ID).OrderBy(x => x));
                // Only documents with an amount still to pay.
                Assert.Equal(new[] { ok }, dao.PobierzDokFNiezaplaconeOd(cFirma, d).Select(x => x.ID));
                dao.DodajDokP(p1);
                dao.DodajDokP(p2);
                dao.DodajDokZ(new EDokFinansoweZaplaty { IDFIRM = cFirma, IDDOKF = ok, IDDOKP = p1.ID, KWOTA = 10.5m, IDZEWN = 91012, IDSYS = 65, DATZP = d, DATWP = d, DGAKT = d });
                // Two payments on ok, only the first tied to a money document.
                dao.DodajDokZ(new EDokFinansoweZaplaty { IDFIRM = cFirma, IDDOKF = ok, KWOTA = 1m, DATZP = d, DATWP = d, DGAKT = d });
                var dokF = dao.PobierzDokFPoId(ok);
                // Changes made inside this transaction are rolled back: ZPPOZ stays 10 and ok
                // keeps two payments.
                using (var tx = dao.Session.BeginTransaction())
                {
                    dokF.ZPPOZ = 0;
                    dao.AktualizujDokF(dokF, true);
                    dao.DodajDokZ(new EDokFinansoweZaplaty { IDFIRM = cFirma, IDDOKF = ok, DATZP = d, DATWP = d, DGAKT = d }, true);
                    tx.Rollback();
                }
            }
            Assert.Equal(10.0, fBaza.Odczytaj("SELECT ZPPOZ FROM DOKF WHERE ID = @p0", ok));
            using (var dao = new DAODokF())
            {
                // p2, with WSKZD 1, is not returned.
                Assert.Equal(new[] { p1.ID }, dao.PobierzDokPienize(new List<int> { p1.ID, p2.ID }).Select(x => x.ID));
                Assert.Equal(2, dao.PobierzDokFinansoweZaplaty(new List<int> { ok }).Count);
                // The id list includes 0 next to p1; only the payment tied to p1 comes back.
                Assert.Equal(new[] { p1.ID }, dao.PobierzDokFinansoweZaplatyDlaDokP(new List<int> { 0, p1.ID }).Select(x => x.IDDOKP));
                Assert.Equal(10.5m, dao.PobierzDokPPoIDZewn(91011, 65).KWOTA);
                Assert.Equal(p1.ID, dao.PobierzDokZPPoIDZewn(91012, 65).IDDOKP);
            }
        }

        [Fact]
        public void KartyDoPrzecenyWgCenyIStawkiVat()
        {
            var d = new DateTime(2024, 9, 11);
            int towr = fBaza.Wstaw("TOWR", "IDFIRM, NRTOW", cFirma, 91100);
            // Cards: matching price 10 and VAT 8, price 12, and VAT 23.
            int zgodna = Kzak(d, towr, 0, null), cena = Kzak(d, towr, 0, null, 12), stawka = Kzak(d, towr, 0, null, 10, 23);
            var ckt = new ETowarCKT { CENUD = 10, VATSP = 8 };
            var towar = new ETowarLokalny { ID = towr, IDFIRM = cFirma };
            var leki = new ELeki { CENUD = 10 };
            using (var dao = new DAOKartyZakupowe())
            {
                // First flag true returns only price mismatches, second flag true only VAT
                // mismatches, and both false return any mismatch; the matching card never appears.
                Func<bool, bool, int[]> karty = (c, v) => dao.DajKarteZakupuDoPrzeceny(ckt, towar, leki, c, v).Select(x => x.ID).OrderBy(x => x).ToArray();
                Assert.Equal(new[] { stawka }, karty(false, true));
                Assert.Equal(new[] { cena }, karty(true, false));
                Assert.Equal(new[] { cena, stawka }, karty(false, false));
                Assert.Equal(new[] { zgodna, cena, stawka }, dao.DajIloscWartSeriaIDKZak(cFirma, towr, 1).Select(x => x.ID).OrderBy(x => x));
            }
        }

        /// <summary>
        /// Order header for supplier 42 with NGUID aGuid; aWskus marks it hidden when 1.
        /// </summary>
        private static EZmng Zmng(string aGuid, int? aWskus = null) =>
            new EZmng { Idfirm = cFirma, IDDOST = 42, Typzm = 1, NGUID = aGuid, Wskus = aWskus, Dgakt = DateTime.Now, Datzm = DateTime.Today };

        [Fact]
        public void ZamowieniaWJednejTransakcjiPrzezWieleWywolan()
        {
            var z1 = Zmng("zm-a");
            z1.Pozycje.Add(new EZmpz { Idfirm = cFirma, IDTOWR = 1, ILZAM = 3, Dgakt = DateTime.Now });
            using (var dao = new DAOZamowienia())
            {
                // Calls with true join the transaction opened here, so both orders commit
                // together.
                dao.OtworzTransakcje();
                dao.DodajZamowienie(z1, true);
                dao.DodajZamowienie(Zmng("zm-b"), true);
                Assert.True(dao.CzyTransakcjaAktywna());
                dao.ZatwierdzTransakcje();
                Assert.False(dao.CzyTransakcjaAktywna());
                dao.OtworzTransakcje();
                dao.DodajZamowienie(Zmng("zm-c"), true);
                // Within the open transaction, the DAO sees its own uncommitted order; after
                // rollback it is gone.
                Assert.True(dao.CzyIstniejeZmng(cFirma, "zm-c"));
                dao.WycofajTransakcje();
            }
            using (var dao = new DAOZamowienia())
                Assert.Equal(new[] { true, true, false }, new[] { "zm-a", "zm-b", "zm-c" }.Select(g => dao.CzyIstniejeZmng(cFirma, g)));
            // The position added to z1 before saving was stored with the header.
            Assert.Equal(3.0, fBaza.Odczytaj("SELECT ILZAM FROM ZMPZ WHERE IDZMNG = @p0", z1.ID));
        }

        [Fact]
        public void ZamowienieUkryteNieIstniejeAleDajeSiePobrac()
        {
            fBaza.Wstaw("STAN", "IDFIRM, NRSTN, IDPORA", cFirma, 1, 4);
            using (var dao = new DAOZamowienia())
            {
                // An order with WSKUS 1 reports as not existing, yet DajZmng still returns it; a
                // different firm gets null.
                dao.DodajZamowienie(Zmng("zm-u", 1));
                dao.DodajZamowienie(Zmng("zm-0", 0));
                Assert.Equal(new[] { false, true, false }, new[] { "zm-u", "zm-0", "zm-?" }.Select(g => dao.CzyIstniejeZmng(cFirma, g)));
                Assert.Equal(1, dao.DajZmng(cFirma, "zm-u").Wskus);
                Assert.Null(dao.DajZmng(cFirma + 1, "zm-0"));
                // GetEStanByIdFirm returns the STAN row inserted at the start of this test.
                Assert.Equal(4, dao.GetEStanByIdFirm(cFirma).IDPORA);
            }
        }

        /// <summary>
        /// Sets parameter C00_1815, inserting the row when the update touches none.
        /// </summary>
        private void Parametr1815(string aWartosc)
        {
            if (fBaza.Wykonaj("UPDATE PARM SET WARTP = @p0 WHERE IDENT = 'C00_1815'", aWartosc) == 0)
                fBaza.Wstaw("PARM", "IDFIRM, FNFIRM, IDPERS, NRSTN, IDENT, WARTP, DGAKT", cFirma, cFirma, 0, 0, "C00_1815", aWartosc, DateTime.Now);
        }

        /// <summary>
        /// Ordering-rule header with one position per RODZL value, one supplier (42) and one group
        /// (3); aBlwhl is stored as BLWHL.
        /// </summary>
        private static ESposobZamNaglowek Sposob(int aIdZewn, string aNazwa, int? aBlwhl = null, params int[] aRodzl)
        {
            var n = new ESposobZamNaglowek { IDFIRM = cFirma, IDZEWN = aIdZewn, NAZWA = aNazwa, BLWHL = aBlwhl, DGAKT = DateTime.Now };
            foreach (int r in aRodzl)
                n.Pozycje.Add(new ESposobZamPozycja { IDFIRM = cFirma, IDCTOWR = 5, RODZL = r, DGAKT = DateTime.Now });
            n.Dostawcy.Add(new ESposobZamDostawca { IDFIRM = cFirma, IDCDOST = 42, DGAKT = DateTime.Now });
            n.Grupy.Add(new ESposobZamGrupa { IDFIRM = cFirma, IDZGRP = 3, DGAKT = DateTime.Now });
            return n;
        }

        /// <summary>
        /// Counts a header's child rows across positions, suppliers and groups.
        /// </summary>
        private int Wiersze(int aIdNaglowka) =>
            Ile("SPOSOBZAMPOZYCJA", "IDCBKN = @p0", aIdNaglowka) + Ile("SPOSOBZAMDOSTAWCA", "IDCBKN = @p0", aIdNaglowka) + Ile("SPOSOBZAMGRUPA", "IDCBKN = @p0", aIdNaglowka);

        [Fact]
        public void SposobZamawianiaZapisanyZastapionyIAnulowany()
        {
            Parametr1815("-");
            var r1 = Sposob(91201, "R1", null, 0);
            using (var dao = new DAOSposobZamawiania())
                dao.ZapiszSposobZamawiania(r1);
            // A first save of IDZEWN 91201 leaves the parameter at "-"; replacing it with r2
            // switches it to "+".
            Assert.Equal("-", fBaza.Odczytaj("SELECT WARTP FROM PARM WHERE IDENT = 'C00_1815'"));
            var r2 = Sposob(91201, "R2", null, 0, 1);
            using (var dao = new DAOSposobZamawiania())
                dao.ZapiszSposobZamawiania(r2);
            Assert.Equal("+", fBaza.Odczytaj("SELECT WARTP FROM PARM WHERE IDENT = 'C00_1815'"));
            // r1's children are deleted; r2 has 2 positions, 1 supplier and 1 group, which makes
            // 4.
            Assert.Equal(new[] { 0, 4 }, new[] { Wiersze(r1.ID), Wiersze(r2.ID) });
            using (var dao = new DAOSposobZamawiania())
            {
                Assert.Equal(new[] { "R2" }, dao.SposobZamNaglowekIQ().Where(x => x.IDZEWN == 91201).Select(x => x.NAZWA));
                Assert.Equal(2, dao.SposobZamPozycjaIQ().Count(x => x.IDCBKN == r2.ID));
                dao.AnulujSposobZamawiania(91201);
            }
            // Cancelling deletes the header and all its child rows.
            Assert.Equal(0, Ile("SPOSOBZAMNAGLOWEK", "IDZEWN = 91201") + Wiersze(r2.ID));
        }

        [Fact]
        public void SposobZBlokadaZastepujeTenSamRodzajLisy()
        {
            var a = Sposob(91211, "A", 1, 2);
            var b = Sposob(91212, "B", 1, 0, 2);
            var c = Sposob(91213, "C", 1, 1);
            foreach (var n in new[] { a, b, c })
                using (var dao = new DAOSposobZamawiania())
                    dao.ZapiszSposobZamawiania(n);
            using (var dao = new DAOSposobZamawiania())
                Assert.Equal(new[] { "91212:2", "91213:1" }, dao.SposobZamNaglowekIQ().Where(x => x.BLWHL == 1).OrderBy(x => x.IDZEWN).ToList().Select(x => x.IDZEWN + ":" + x.RODZL));
            Assert.Equal(0, Wiersze(a.ID));
        }

        [Fact]
        public void ZapotrzebowanieIOdmowaZapisaneIOdczytane()
        {
            var zap = new EZapotrzebowanie { IDFirmy = cFirma, BLOZ07 = "7654321", NazwaTowaru = "Nowy lek", StawkaVat = 8, WSKUS = true, DGZAP = DateTime.Today, DGAKT = DateTime.Now };
            using (var dao = new DAOZapotrzebowanie())
                dao.ZapiszZapotrzebowanie(zap);
            using (var dao = new DAOOdmowa())
                dao.ZapiszOdmowe(new EOdmowa { IDFIRM = cFirma, IDZEWN = "od-1", SYMOD = "BRAK", IDDOST = 42, DNBIN = new byte[] { 1, 2 }, DGAKT = DateTime.Now });
            using (var dao = new DAOZapotrzebowanie())
            {
                var w = dao.DajZapotrzebowanie(zap.ID);
                Assert.Equal(new object[] { "Nowy lek", true, 8.0 }, new object[] { w.NazwaTowaru, w.WSKUS, w.StawkaVat });
            }
            using (var dao = new DAOOdmowa())
            {
                // A refusal is found by symbol plus external id; the other lookup goes by external
                // id plus supplier.
                Assert.Equal(new[] { true, false }, new[] { "BRAK", "BRAK2" }.Select(s => dao.CzyIsteniejeOdmowa(s, "od-1")));
                Assert.Equal(new byte[] { 1, 2 }, dao.PobierzOdmowe("BRAK", "od-1").DNBIN);
                Assert.Equal("BRAK", dao.PobierzOdmowe("od-1", 42).SYMOD);
                Assert.Null(dao.PobierzOdmowe("od-1", 43));
            }
        }

        [Fact]
        public void PrzesunieciaWeWlasnejLubCudzejTransakcji()
        {
            var d = DateTime.Today;
            int idZk, dost;
            using (var dao = new DAOPrzesuniecia())
            {
                // DajIdPaca returns a counterparty id for code 91301, creating one when none
                // exists, as the next test shows.
                int paca = dao.DajIdPaca(cFirma, 91301);
                idZk = dao.DodajZamowienieZkng(new EZkng { Idfirm = cFirma, IDPACA = paca, Typzm = 3, Idzewn = "91301", Nrzam = dao.DajNastepnyNrZamowieniaZkng(), Dataz = d, Dgakt = d });
                dao.DodajPozycjeZamowieniaZkpz(new EZkpz { Idfirm = cFirma, IDZKNG = idZk, IDTOWR = 1, ILOSC = 2, Dgakt = d });
                Assert.True(dao.IsniejeZkng(91301, 3, paca));
                dost = dao.DajIdDost(cFirma, 91302);
                // The first pass rolls back and the second commits, so only one ZMNG with its
                // single position remains.
                foreach (bool zatwierdz in new[] { false, true })
                {
                    dao.OtworzTransakcje();
                    int idZm = dao.DodajZamowienieZmng(new EZmng { Idfirm = cFirma, IDDOST = dost, Typzm = 3, Idzewn = "91303", SYMZM = dao.DajNastepnyNrZamowieniaZmng(), Dgakt = d, Datzm = d }, true);
                    dao.DodajPozycjeZamowieniaZmpz(new EZmpz { Idfirm = cFirma, IDZMNG = idZm, IDTOWR = 1, ILZAM = 4, Dgakt = d }, true);
                    Assert.True(dao.IsniejeZmng(91303, 3, dost));
                    if (zatwierdz) dao.ZatwierdzTransakcje(); else dao.WycofajTransakcje();
                    Assert.Equal(zatwierdz, dao.IsniejeZmng(91303, 3, dost));
                }
            }
            // The ZKNG header and position were saved outside any explicit transaction and
            // persist.
            Assert.Equal(1, Ile("ZKPZ", "IDZKNG = @p0", idZk));
            Assert.Equal(1, Ile("ZMPZ", "IDZMNG IN (SELECT ID FROM ZMNG WHERE IDZEWN = '91303' AND IDDOST = @p0)", dost));
        }

        [Fact]
        public void KontrahenciMMZnalezieniOdkryciLubDodaniRaz()
        {
            // A hidden counterparty and a hidden supplier (WSKUS 1); the lookups find them and
            // clear the flag.
            int ukryty = Zapisz(new EPaca { Idfirm = cFirma, KODKS = "91311", WSKUS = 1 }).ID;
            int ukrytyDost = fBaza.Wstaw("DOST", "IDFIRM, KODHR, WSKUS", cFirma, "091312", 1);
            int nowy, nowyDost;
            using (var dao = new DAOPrzesuniecia())
            {
                Assert.Equal(ukryty, dao.DajIdPaca(cFirma, 91311));
                Assert.Equal(ukrytyDost, dao.DajIdDost(cFirma, 91312));
                nowy = dao.DajIdPaca(cFirma, 91313);
                // Repeated calls return the same new id instead of adding another row.
                Assert.Equal(nowy, dao.DajIdPaca(cFirma, 91313));
                nowyDost = dao.DajIdDost(cFirma, 91314);
                Assert.Equal(nowyDost, dao.DajIdDost(cFirma, 91314));
                Assert.Equal(nowyDost, dao.DajIdDostBezDodawania(cFirma, 91314));
            }
            Assert.Equal(0, Ile("PACA", "ID = @p0 AND WSKUS = 1", ukryty) + Ile("DOST", "ID = @p0 AND WSKUS = 1", ukrytyDost));
            // New rows get default names, "Apteka" + code for PACA and "Apteka " + code for DOST,
            // and the supplier code is zero-padded to "091314".
            Assert.Equal("Apteka91313", fBaza.Odczytaj("SELECT NAZW1 FROM PACA WHERE ID = @p0 AND KODKS = '91313'", nowy));
            Assert.Equal("Apteka 91314", fBaza.Odczytaj("SELECT NAZWA FROM DOST WHERE ID = @p0 AND KODHR = '091314'", nowyDost));
        }

        [Fact]
        public void NumeracjaIOdrzucanieMMWgStanu()
        {
            string rok = "/" + DateTime.Now.Year;
            Func<short, int?, EZkng> mm = (stats, iddokf) => new EZkng
                { Idfirm = cFirma, IDPACA = 913, Typzm = 2, Idzewn = "91321", Stats = stats, Iddokf = iddokf, Nrzam = "17" + rok, Dataz = DateTime.Today, Dgakt = DateTime.Now };
            Zapisz(new EDokFinansowy { IDFIRM = cFirma, SYMZR = "MM/1", IDZEWN = 91322, TYPWS = "MM7" });
            Zapisz(new EDokFinansowy { IDFIRM = cFirma, SYMZR = "MM/1", IDZEWN = 91323, TYPWS = "MM77" });
            int[] id;
            using (var dao = new DAOPrzesuniecia())
            {
                // Four transfer orders: STATS 0 with IDDOKF null, 0 and 5, and STATS 1 with 0.
                id = new[] { mm(0, null), mm(0, 0), mm(0, 5), mm(1, 0) }.Select(z => dao.DodajZamowienieZkng(z)).ToArray();
                // After orders numbered 17/<year>, the next number is 18/<year>.
                Assert.Equal("18" + rok, dao.DajNastepnyNrZamowieniaZkng());
                // Two orders are marked rejected, the first two (STATS 0 with no document), which
                // get WSKUS 1 and the OINFO text.
                Assert.Equal(2, dao.UstawZkngNaOdrzucone(91321, 2, 913));
                // Both documents carry symbol MM/1; only the one with TYPWS "MM7" counts.
                Assert.Equal(new[] { true, false }, new[] { 91322, 91323 }.Select(i => dao.IstniejeDokf("MM/1", i)));
            }
            Assert.Equal(new[] { 1, 1, 0, 0 }, id.Select(i => fBaza.Liczba("SELECT WSKUS FROM ZKNG WHERE ID = @p0", i)));
            Assert.Equal("Usunięte przez centralę", fBaza.Odczytaj("SELECT OINFO FROM ZKNG WHERE ID = @p0", id[0]));
        }

        [Fact]
        public void ReklamacjaZPozycjamiNumeremIAnulowaniem()
        {
            int dost = fBaza.Wstaw("DOST", "IDFIRM, KODHR, WSKUS", cFirma, "091401", 0);
            int dokf = Zapisz(new EDokFinansowy { IDFIRM = cFirma, IDDOST = dost, IDZEWN = 91401 }).ID;
            int kzak = fBaza.Wstaw("KZAK", "IDFIRM, IDTOWR, IDDOKF, BUFOR, WSKUS, EMPTY, VATSP, CSABR, IDZEWN", cFirma, 1, dokf, 0, 0, 0, 8.0, 1.0, 55);
            string rok = "/" + DateTime.Now.Year;
            int rlng;
            using (var dao = new DAOReklamacje())
            {
                Assert.Equal(dokf, dao.DajIdDokf(91401, dost, cFirma));
                Assert.Equal(dokf, dao.DajDokf(91401, 91401, cFirma).ID);
                // Each call advances the RK000001 counter, which ends at 2.
                Assert.Equal(new[] { "1" + rok, "2" + rok }, new[] { dao.DajNastepnyNrReklamacji(cFirma), dao.DajNastepnyNrReklamacji(cFirma) });
                dao.OtworzTransakcje();
                // Both inserts join the transaction opened above and commit together.
                rlng = dao.DodajReklamacje(new EReklamacja { Idfirm = cFirma, IDDOKF = dokf, Idsys = 65, Numer = "2" + rok, Idzewn = 91402, Datar = DateTime.Now }, true);
                dao.DodajPozycjeReklamacji(new EReklamacjaPozycja { Idfirm = cFirma, IDRLNG = rlng, Idkzak = kzak, Ilrkl = 1 }, true);
                dao.ZatwierdzTransakcje();
                Assert.Equal(rlng, dao.ReklamacjaExists(cFirma, dokf).ID);
                Assert.NotNull(dao.PozycjaExists(cFirma, kzak, rlng));
                fBaza.Wstaw("RLRZ", "IDFIRM, IDRLNG", cFirma, rlng);
                fBaza.Wstaw("RLST", "IDFIRM, IDRLNG", cFirma, rlng);
                // Cancelling deletes the complaint with its positions and its RLRZ and RLST rows.
                dao.AnulujReklamacje(cFirma, rlng);
            }
            Assert.Equal(2, fBaza.Liczba("SELECT NRKOL FROM NUMR WHERE IDFIRM = @p0 AND IDENT = 'RK000001'", cFirma));
            Assert.Equal(0, Ile("RLNG", "ID = @p0", rlng) + Ile("RLPZ", "IDRLNG = @p0", rlng) + Ile("RLRZ", "IDRLNG = @p0", rlng) + Ile("RLST", "IDRLNG = @p0", rlng));
        }

        [Fact]
        public void ReklamacjeAnulowanePo15DniachINumerZajety()
        {
            // Separate firm id, so the reports below see only this test's complaints and
            // documents.
            const int firma = 71;
            int dost = fBaza.Wstaw("DOST", "IDFIRM, KODHR, WSKUS", firma, "091411", 0);
            int dokf = Zapisz(new EDokFinansowy { IDFIRM = firma, IDDOST = dost, IDZEWN = 91411, BUFOR = 1 }).ID;
            Zapisz(new EDokFinansowy { IDFIRM = firma, IDDOST = dost, IDZEWN = 91412 });
            Zapisz(new EDokFinansowy { IDFIRM = firma, IDDOST = dost, IDZEWN = 91412 });
            int kzak = fBaza.Wstaw("KZAK", "IDFIRM, IDTOWR, IDDOKF, BUFOR, WSKUS, EMPTY, VATSP, CSABR, IDZEWN", firma, 1, dokf, 0, 0, 0, 8.0, 1.0, 56);
            Func<int, int, int, string, EReklamacja> r = (sys, dni, idz, nr) => new EReklamacja { Idfirm = firma, IDDOKF = dokf, Idsys = sys, Numer = nr, Idzewn = idz, Datar = DateTime.Now.AddDays(-dni) };
            using (var dao = new DAOReklamacje())
            {
                int[] id = new[] { r(65, 20, 1, "5/24"), r(65, 5, 2, "5/24"), r(1, 20, 3, "6/24") }.Select(x => dao.DodajReklamacje(x)).ToArray();
                // Only the system-65 complaint older than 15 days gets STATS 4; the 5-day-old one
                // and the system-1 one keep 0.
                dao.AnulujReklamacjePo15Dniach(firma);
                Assert.Equal(new[] { 4, 0, 0 }, id.Select(i => fBaza.Liczba("SELECT STATS FROM RLNG WHERE ID = @p0", i)));
                Assert.Equal(new[] { false, true, false }, new[] { Tuple.Create(dost, 2), Tuple.Create(dost, 9), Tuple.Create(dost + 1, 9) }.Select(t => dao.NrReklamacjiVaild(firma, t.Item1, t.Item2, "5/24")));
                // Also refreshes DATAR, which was 20 days old, to now.
                dao.AktualizujNaglowekZIdCen(firma, id[0], "C1");
                Assert.Equal("C1", fBaza.Odczytaj("SELECT IDCEN FROM RLNG WHERE ID = @p0 AND DATAR > @p1", id[0], DateTime.Now.AddMinutes(-1)));
                Assert.Null(dao.DajDokf(91412, 91411, firma));
                // True for the document saved with BUFOR 1; false for an unknown id.
                Assert.Equal(new[] { true, false }, new[] { dokf, -5 }.Select(i => dao.DajDokfBufor(firma, i)));
                // A card is found by its id or by external id 56 with the matching last argument;
                // the third call gives null, shown as 0.
                Assert.Equal(new[] { kzak, kzak, 0 }, new[] { dao.KzakExists(firma, dokf, kzak, 0, 1), dao.KzakExists(firma, dokf, 0, 56, 0), dao.KzakExists(firma, dokf, kzak, 0, 0) }.Select(k => k?.ID ?? 0));
            }
        }

        /// <summary>
        /// Interceptor that runs Akcja once at the first dirty flush and then clears it; returning
        /// false tells NHibernate the entity state was not modified.
        /// </summary>
        private class Wtracenie : EmptyInterceptor
        {
            public Action Akcja;
            public override bool OnFlushDirty(object entity, object id, object[] currentState, object[] previousState, string[] propertyNames, IType[] types)
            {
                var a = Akcja; Akcja = null; a?.Invoke();
                return false;
            }
        }

        [Fact]
        public void NumerReklamacjiNieDublujeSiePrzyRownoczesnymPobraniu()
        {
            const int firma = 72;
            // Complaint counter for firm 72 starting at 10.
            fBaza.Wstaw("NUMR", "IDFIRM, IDPERS, NRKOL, TIMEZ, NRSTN, IDPORA, DTMSC, DTROK, IDENT, DATAZ, DGAKT", firma, 0, 10, 0, 1, 0, 0, 0, "RK000001", DateTime.Now, DateTime.Now);
            var wtracenie = new Wtracenie();
            bool innyWzial = false;
            string nr;
            using (var dao = new DAOReklamacje())
            {
                dao.Session.Dispose();
                // Replaces the DAO's session with one using the interceptor, so the concurrent
                // update runs during DajNastepnyNrReklamacji's flush.
                dao.Session = NHibernateHelper.SessionFactory.WithOptions().Interceptor(wtracenie).OpenSession();
                // Another user takes a number between this call's read of the counter and its save.
                wtracenie.Akcja = () => { try { innyWzial = fBaza.Wykonaj("UPDATE NUMR SET NRKOL = NRKOL + 1 WHERE IDFIRM = @p0", firma) == 1; } catch (FbException) { } };
                nr = dao.DajNastepnyNrReklamacji(firma);
            }
            // If the competing update committed, it took 11 and this call must return 12; if
            // Firebird refused it, the call gets 11. Either way the counter must equal the
            // returned number.
            int oczekiwany = innyWzial ? 12 : 11;
            Assert.Equal(oczekiwany + "/" + DateTime.Now.Year, nr);
            Assert.Equal(oczekiwany, fBaza.Liczba("SELECT NRKOL FROM NUMR WHERE IDFIRM = @p0", firma));
        }

        [Fact]
        public void BledyZapisuWycofaneIZgloszoneJakoDAOException()
        {
            string dlugi = new string('x', 300);
            // Each save uses a 300-character field and must throw DAOException; the count
            // afterwards expects none of these rows.
            Assert.Throws<DAOException>(() => { using (var dao = new DAOKartyZakupowe()) dao.ZapiszDokument(new EDokFinansowy { IDFIRM = cFirma, IDZEWN = 91501, SYMZR = dlugi }, false); });
            Assert.Throws<DAOException>(() => { using (var dao = new DAOZamowienia()) dao.DodajZamowienie(new EZmng { Idfirm = cFirma, NGUID = "zm-x", SYMZM = dlugi }); });
            Assert.Throws<DAOException>(() => { using (var dao = new DAOOdmowa()) dao.ZapiszOdmowe(new EOdmowa { IDFIRM = cFirma, IDZEWN = "od-x", SYMOD = dlugi }); });
            Assert.Throws<DAOException>(() => { using (var dao = new DAOZapotrzebowanie()) dao.ZapiszZapotrzebowanie(new EZapotrzebowanie { IDFirmy = cFirma, BLOZ07 = "zap-x", Uwagi = dlugi }); });
            Assert.Equal(0, Ile("DOKF", "IDZEWN = 91501") + Ile("ZMNG", "NGUID = 'zm-x'") + Ile("ODMOWA", "IDZEWN = 'od-x'") + Ile("ZAPOTRZEBOWANIE", "BLOZ07 = 'zap-x'"));
            // replacing a rule: the old one deleted in the transaction comes back; the switched parameter stays
            using (var dao = new DAOSposobZamawiania())
                dao.ZapiszSposobZamawiania(Sposob(91502, "stary", null, 0));
            Parametr1815("-");
            // The replacement fails after the C00_1815 parameter was reset to "-".
            Assert.Throws<DAOException>(() => { using (var dao = new DAOSposobZamawiania()) dao.ZapiszSposobZamawiania(Sposob(91502, dlugi, null, 0)); });
            Assert.Equal("stary", fBaza.Odczytaj("SELECT NAZWA FROM SPOSOBZAMNAGLOWEK WHERE IDZEWN = 91502"));
            Assert.Equal("+", fBaza.Odczytaj("SELECT WARTP FROM PARM WHERE IDENT = 'C00_1815'"));
        }
    }
}
