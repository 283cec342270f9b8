/*
 * Data access for promotions: loading active promotions, saving and deleting them and their
 * actions, moving promotion statistics through send states, and building daily promotion reports.
 * Every method works on the NHibernate Session inherited from DAOBazowa, so callers share that
 * session's identity map and unit of work. Statistics rows in STPR move through STWOM states:
 * OznaczStatystyki changes NULL to 1 before sending, OznaczStatystykiWyslane changes 1 to 2
 * afterwards, and the two-argument UtworzRaport counts only rows still at 1. Write and delete
 * failures are rolled back and rethrown as DAOException, while the two marking methods log and
 * return.
 */
using NHibernate;
using System;
using System.Collections.Generic;
using System.Linq;
using Wspolny.DAL.DTO;
using Wspolny.DAL.Entities;
using Wspolny.Logika.Bledy;
using Wspolny.Logika.DziennikiZdarzen;
using Wspolny.Pomocnicze;
using Wspolny.Zasoby;

namespace Wspolny.DAL.DAO
{
    public class DAOPromocja : DAOBazowa
    {
        /// <summary>
        /// Returns full entities for this system's promotions that are active (CzyAktywna == 1) and
        /// have not ended. DataKonca is compared with DateTime.Today, which is midnight of the
        /// current local date, so a promotion ending today is still included.
        /// </summary>
        public List<EPromocja> OdczytajWszystkie()
        {
            List<EPromocja> lista = Session.Query<EPromocja>()
                    .Where(p => p.IdentyfikatorSystemu == Helper.cIdentyfikatorLanlaVex && p.CzyAktywna == 1 && p.DataKonca >= DateTime.Today)
                    .ToList();

            return lista;
        }

        /// <summary>
        /// Applies the same filter as OdczytajWszystkie. The Select runs inside the query, so only
        /// the four header columns are read and no EPromocja entities are loaded into the session.
        /// </summary>
        public List<PromocjaNaglDTO> OdczytajWszystkieDTO()
        {
            List<PromocjaNaglDTO> lista = Session.Query<EPromocja>()
                    .Where(p => p.IdentyfikatorSystemu == Helper.cIdentyfikatorLanlaVex && p.CzyAktywna == 1 && p.DataKonca >= DateTime.Today)
                    .Select(p => new PromocjaNaglDTO() { ID = p.ID, MiejsceSprawdzaniaWarunkow = p.MiejsceSprawdzaniaWarunkow, IDPromocjiCentralny = p.IDPromocjiCentralny, IDFirmy = p.IDFirm})
                    .ToList();

            return lista;
        }

        /// <summary>
        /// Matches on the central promotion ID within this system only. Returns null when nothing
        /// matches. With several matches and no ordering, the database decides which row comes
        /// first.
        /// </summary>
        public EPromocja Odczytaj_DlaIdCentralne(int aIDCentralne)
        {
            EPromocja promocja = Session.Query<EPromocja>()
                .Where(p => p.IDPromocjiCentralny == aIDCentralne && p.IdentyfikatorSystemu == Helper.cIdentyfikatorLanlaVex)
                .FirstOrDefault();

            return promocja;
        }

        /// <summary>
        /// Session.Load may hand back an uninitialized proxy without reading the database. A
        /// missing ID therefore fails only when the proxy is first used, not here.
        /// </summary>
        public EPromocja Odczytaj(int aID)
        {
            return Session.Load<EPromocja>(aID);
        }

        /// <summary>
        /// The deletion runs in its own transaction. Any failure is rolled back and rethrown as
        /// DAOException with BladUsunieciaPromocji, keeping the original exception as the inner
        /// one.
        /// </summary>
        public void UsunPromocje(EPromocja aPromocja)
        {
            using (ITransaction trx = Session.BeginTransaction())
            {
                try
                {
                    Session.Delete(aPromocja);
                    trx.Commit();
                }
                catch (Exception e)
                {
                    trx.Rollback();
                    throw new DAOException(Bledy.BladUsunieciaPromocji, e);
                }
            }
        }

        /// <summary>
        /// Same pattern as UsunPromocje, but for a single promotion action, reported with
        /// BladUsunieciaAkcji.
        /// </summary>
        public void UsunAkcje(EAkcjaPromocji aAkcja)
        {
            using (ITransaction trx = Session.BeginTransaction())
            {
                try
                {
                    Session.Delete(aAkcja);
                    trx.Commit();
                }
                catch (Exception e)
                {
                    trx.Rollback();
                    throw new DAOException(Bledy.BladUsunieciaAkcji, e);
                }
            }
        }

        /// <summary>
        /// aCzyUpdate picks Session.Update for an entity that already exists and Session.Save for a
        /// new one. The patient-category remap runs before the transaction opens, so it changes the
        /// entity in memory even if the save then fails.
        /// </summary>
        public void Zapisz(EPromocja aPromocja, bool aCzyUpdate)
        {
            //Sprawdzenie czy jest warunek na kategorię pacjenta
            var warunek = aPromocja.ListaWarunkiPromocji.FirstOrDefault(s => s.RodzajWarunku == (int)EPromocja.ERodzajWarunkuPromocji.KategoriaPacjenta);
            // Only the first patient-category condition is remapped. If no dictionary entry has
            // IDZEWN equal to its central ID, the condition is saved unchanged.
            if (warunek != null)
            {
                //jeżeli istnieje to przypisujemy mu odpowiedni słownikowy ID, ponieważ id na warunku był by centralny
                var kategorialPacjenta = Session.Query<ESlownikKategoriaPacjentow>().ToList().FirstOrDefault(s=> s.IDZEWN == warunek.IdCentralne);
                if (kategorialPacjenta != null)
                {
                    // The central ID is cleared at the same moment IDPCKT receives the local
                    // dictionary ID, so the condition ends up holding exactly one of the two.
                    warunek.IdCentralne = null;
                    warunek.IDPCKT = kategorialPacjenta.ID;
                }
            }

            using (ITransaction trx = Session.BeginTransaction())
            {
                try
                {
                    if (aCzyUpdate)
                    {
                        Session.Update(aPromocja);
                    }
                    else
                    {
                        Session.Save(aPromocja);
                    }

                    trx.Commit();
                }
                catch (Exception e)
                {
                    trx.Rollback();
                    throw new DAOException(Bledy.BladZapisuPromocji, e);
                }
            }
        }

        /// <summary>
        /// Marks this promotion's statistics rows as ready to send, moving STWOM from NULL to 1.
        /// Rows already at 1 or 2 are left alone, so repeated calls only pick up new rows. Errors
        /// are rolled back and written to both logs but not rethrown, so the caller cannot tell
        /// that nothing was marked.
        /// </summary>
        public void OznaczStatystyki(int aIDPromocjiLokalne)
        {
            ITransaction trx = Session.BeginTransaction();
            try
            {
                string sqlQuery = "UPDATE STPR SET STPR.STWOM=1\r\n" +
                    "WHERE STPR.IDPRMN=:idPRMN AND STPR.STWOM IS NULL";

                ISQLQuery query = Session.CreateSQLQuery(sqlQuery);
                query.SetInt32("idPRMN", aIDPromocjiLokalne);
                query.ExecuteUpdate();
                trx.Commit();
            }
            catch (Exception e)
            {
                trx.Rollback();

                ManagerDziennikow.DajDziennikKlienta().DodajFormat(TypZdarzeniaLog.Blad, 0, "Nie udało się oznaczyć danych statystyk promocji (id): {0} do wysłania, błąd {1}", aIDPromocjiLokalne, e.ToString());
                RejestracjaBledow.ZapiszWyjatekWDzienniku(e, true, TypZdarzeniaLog.Blad, true);
            }
        }

        /// <summary>
        /// Call this after a send. It moves only rows at STWOM = 1 to 2, so rows added after
        /// OznaczStatystyki ran stay NULL and wait for the next cycle. Errors are handled as in
        /// OznaczStatystyki.
        /// </summary>
        public void OznaczStatystykiWyslane(int aIDPromocjiLokalne)
        {
            ITransaction trx = Session.BeginTransaction();
            try
            {
                string sqlQuery = "UPDATE STPR SET STPR.STWOM=2\r\n" +
                    "WHERE STPR.IDPRMN=:idPRMN AND STPR.STWOM=1";

                ISQLQuery query = Session.CreateSQLQuery(sqlQuery);
                query.SetInt32("idPRMN", aIDPromocjiLokalne);
                query.ExecuteUpdate();
                trx.Commit();
            }
            catch (Exception e)
            {
                trx.Rollback();

                ManagerDziennikow.DajDziennikKlienta().DodajFormat(TypZdarzeniaLog.Blad, 0, "Nie udało się oznaczyć danych statystyk promocji (id): {0} jako wysłanych, błąd {1}", aIDPromocjiLokalne, e.ToString());
                RejestracjaBledow.ZapiszWyjatekWDzienniku(e, true, TypZdarzeniaLog.Blad, true);
            }
        }
      
        /// <summary>
        /// Builds per-day rows from three independent sources, appended in this order: sales linked
        /// by IDPRMN, coupon sales linked by IDPRMX, and statistics rows. Entries are concatenated,
        /// not merged, so one date can appear up to three times. Each source first runs an Any test
        /// and queries only if it returns true.
        /// </summary>
        public IList<RaportPromocjiDTO> UtworzRaport(int aIDPromocjiLokalne, int aIDFirmy)
        {
            IList<RaportPromocjiDTO> listaRaportow = new List<RaportPromocjiDTO>();
            IQueryable<ESprzedaz> sprzedaze = Session.Query<ESprzedaz>();
            IQueryable<EPromocjaStatystyka> statystyki = Session.Query<EPromocjaStatystyka>();

            try
            {
                //sprzedaz z aktywnymi lub compoud
                if (sprzedaze.Any(s => s.IDPRMN == aIDPromocjiLokalne && s.IDFirm == aIDFirmy && s.WSKUS != 1 && s.BUFOR == 0))
                {
                    // Rows are fetched with ToList and then grouped by DATSP in memory. ILOSC
                    // counts rows, not quantities. Example for one day: non-correction rows (CENAD
                    // 10, ILOSP 2) and (5, 1) plus a correction (10, 1) give ILOSC 2, KWOTA 25,
                    // ILOSC_KOREKTA 1 and KWOTA_KOREKTA 10.
                    var lq = Session.Query<ESprzedaz>().Where(s => s.IDPRMN == aIDPromocjiLokalne && s.IDFirm == aIDFirmy && s.WSKUS != 1 && s.BUFOR == 0)
                        .Select(s => new {    s.DATSP, s.CENAD, s.ILOSP, KOREKTA = s.WSRDS == 1 })
                        .ToList().GroupBy(g => g.DATSP)
                        .Select(grupa =>    new RaportPromocjiDTO()
                                            {
                                                DATA = grupa.Key,
                                                ILOSC = grupa.Count(x => !x.KOREKTA),
                                                KWOTA = grupa.Where(x => !x.KOREKTA).Sum(p => p.CENAD * p.ILOSP),
                                                ILOSC_KOREKTA = grupa.Count(x => x.KOREKTA),
                                                KWOTA_KOREKTA = grupa.Where(x => x.KOREKTA).Sum(p => p.CENAD * p.ILOSP),
                                            });
                    listaRaportow = listaRaportow.Concat(lq).ToList();
                }

                //Sprzedaz z kuponami
                if (sprzedaze.Any(s => s.IDPRMX == aIDPromocjiLokalne && s.IDFirm == aIDFirmy && s.WSKUS != 1 && s.BUFOR == 0))
                {
                    // Same grouping as the block above, but sales are matched on IDPRMX instead of
                    // IDPRMN.
                    var lq = Session.Query<ESprzedaz>().Where(s => s.IDPRMX == aIDPromocjiLokalne && s.IDFirm == aIDFirmy && s.WSKUS != 1 && s.BUFOR == 0)
                        .Select(s => new {    s.DATSP, s.CENAD, s.ILOSP, KOREKTA = s.WSRDS == 1 })
                        .ToList().GroupBy(g => g.DATSP)
                        .Select(grupa => new RaportPromocjiDTO()
                        {
                            DATA = grupa.Key,
                            ILOSC = grupa.Count(x => !x.KOREKTA),
                            KWOTA = grupa.Where(x => !x.KOREKTA).Sum(p => p.CENAD * p.ILOSP),
                            ILOSC_KOREKTA = grupa.Count(x => x.KOREKTA),
                            KWOTA_KOREKTA = grupa.Where(x => x.KOREKTA).Sum(p => p.CENAD * p.ILOSP),
                        });
                    listaRaportow = listaRaportow.Concat(lq).ToList();
                }

                //statystyka tylko tabela naliczonych danych liczonych promocji (bez kwot)
                if (statystyki.Any(s => s.IDPRMN == aIDPromocjiLokalne && s.IDFIRM == aIDFirmy && s.WSKUS == 0))
                {
                    // The query counts only statistics rows with STWOM = 1, meaning marked for
                    // sending but not yet confirmed as sent. These rows carry no prices, so KWOTA
                    // is 0 and the correction fields keep their defaults.
                    var lq = Session.Query<EPromocjaStatystyka>().Where(s => s.IDPRMN == aIDPromocjiLokalne && s.IDFIRM == aIDFirmy && s.WSKUS == 0 && s.STWOM == 1)
                        .Select(s => new { s.DATSP})
                        .ToList().GroupBy(g => g.DATSP)
                        .Select(grupa => new RaportPromocjiDTO()
                        {
                            DATA = grupa.Key,
                            ILOSC = grupa.Count(),
                            KWOTA = 0
                        });
                    listaRaportow = listaRaportow.Concat(lq).ToList();
                }

                return listaRaportow;
            }
            catch (Exception e)
            {
                // The exception is logged here and then rethrown wrapped, so callers receive a
                // DAOException carrying BladOdczytuDanychRaportuPromocji.
                RejestracjaBledow.ZapiszWyjatekWDzienniku(e, true, TypZdarzeniaLog.Blad, true);
                throw new DAOException(Bledy.BladOdczytuDanychRaportuPromocji, e);
            }
        }

        /// <summary>
        /// Grouping and counting run in a single SQL statement. Sales and statistics rows are
        /// returned as separate per-day rows joined by UNION. Both date bounds are inclusive and
        /// compared as full date-time values.
        /// </summary>
        public IList<RaportPromocjiDTO> UtworzRaport(int aIDPromocjiLokalne, int aIDFirmy, DateTime aDataOd, DateTime aDataDo)
        {
            string sqlSelect = "SELECT DATSP AS Data, COUNT(*) AS Ilosc, SUM(CENAD*ILOSP) AS Kwota FROM SPRZ\r\n" +
                            "WHERE IDPRMN=:idPRMN AND WSKUS<>1 AND (DATSP>=:dataOd AND DATSP<=:dataDo)\r\n" +
                            "GROUP BY DATSP\r\n" +
                            "UNION SELECT DATSP AS Data, COUNT(*) AS Ilosc, 0 AS Kwota FROM STPR\r\n" +
                            "WHERE IDPRMN=:idPRMN AND WSKUS<>1 AND (DATSP>=:dataOd AND DATSP<=:dataDo)\r\n" +
                            "GROUP BY DATSP";

            try
            {
                ISQLQuery query = Session.CreateSQLQuery(sqlSelect);
                query.SetInt32("idPRMN", aIDPromocjiLokalne);
                query.SetDateTime("dataOd", aDataOd);
                query.SetDateTime("dataDo", aDataDo);
                // COUNT comes back as BIGINT (Firebird) or NUMBER (Oracle); the scalars give the DTO's types.
                query.AddScalar("Data", NHibernateUtil.DateTime).AddScalar("Ilosc", NHibernateUtil.Int32).AddScalar("Kwota", NHibernateUtil.Double);
                // AliasToBean fills a new RaportPromocjiDTO from each row, taking property names
                // from the column aliases.
                query.SetResultTransformer(NHibernate.Transform.Transformers.AliasToBean(typeof(RaportPromocjiDTO)));

                return query.List<RaportPromocjiDTO>();
            }
            catch (Exception e)
            {
                RejestracjaBledow.ZapiszWyjatekWDzienniku(e, true, TypZdarzeniaLog.Blad, true);
                throw new DAOException(Bledy.BladOdczytuDanychRaportuPromocji, e);
            }
        }

        /// <summary>
        /// Returns one row per matching client transaction for the promotion with the given
        /// external ID. Candidates come from both statistics (STPR) and sales (SPRZ), each joined
        /// to TRSL on client number and sale date to pick up NRKRT. UNION removes rows that are
        /// identical across the two halves. The promotion must have at least one PRMW condition of
        /// kind 29 to 32 and a PRMA action of kind 12. There is no try/catch, so database errors
        /// reach the caller unwrapped.
        /// </summary>
        public IList<RaportPromocjaKartaKuponDTO> PobierzRaportWydaniaKuponow(int aIDZewnPromocji)
        {
            string sqlSelect = "SELECT PRMN.ID, PRMN.IDZEWN, STPR.NRKLN, STPR.DATSP, PRMN.IDSYS, TRSL.NRKRT FROM PRMN\r\n" +
                            "INNER JOIN STPR\r\n" +
                            " ON PRMN.IDFIRM=STPR.IDFIRM AND PRMN.ID=STPR.IDPRMN\r\n" +
                            "INNER JOIN TRSL \r\n" +
                            " ON STPR.NRKLN=TRSL.NRKLN AND STPR.DATSP=TRSL.DATSP\r\n" +
                            "WHERE \r\n" +
                            " EXISTS (SELECT PRMW.ID FROM PRMW WHERE PRMW.IDFIRM=PRMN.IDFIRM AND PRMW.IDPRMN=PRMN.ID AND PRMW.RODZJ IN(29,30,31,32) )\r\n" +
                            "AND\r\n" +
                            " EXISTS (SELECT PRMA.ID FROM PRMA WHERE PRMA.IDFIRM=PRMN.IDFIRM AND PRMA.IDPRMN=PRMN.ID AND PRMA.RODZJ=12)\r\n" +
                            "AND PRMN.IDSYS=65\r\n" +
                            "AND TRSL.RSLOJ=2\r\n" +
                            "AND TRSL.TYPTR=1\r\n" +
                            "AND PRMN.IDZEWN=:idZewn\r\n" +
                            "UNION\r\n" +
                            "SELECT PRMN.ID, PRMN.IDZEWN, SPRZ.NRKLN, SPRZ.DATSP, PRMN.IDSYS, TRSL.NRKRT FROM PRMN\r\n" +
                            "INNER JOIN SPRZ\r\n" +
                            " ON PRMN.IDFIRM=SPRZ.IDFIRM AND PRMN.ID=SPRZ.IDPRMN\r\n" +
                            "INNER JOIN TRSL \r\n" +
                            " ON SPRZ.NRKLN=TRSL.NRKLN AND SPRZ.DATSP=TRSL.DATSP\r\n" +
                            "WHERE \r\n" +
                            " EXISTS (SELECT PRMW.ID FROM PRMW WHERE PRMW.IDFIRM=PRMN.IDFIRM AND PRMW.IDPRMN=PRMN.ID AND PRMW.RODZJ IN(29,30,31,32) )\r\n" +
                            "AND\r\n" +
                            " EXISTS (SELECT PRMA.ID FROM PRMA WHERE PRMA.IDFIRM=PRMN.IDFIRM AND PRMA.IDPRMN=PRMN.ID AND PRMA.RODZJ=12)\r\n" +
                            "AND PRMN.IDSYS=65\r\n" +
                            "AND TRSL.RSLOJ=2\r\n" +
                            "AND TRSL.TYPTR=1\r\n" +
                            "AND PRMN.IDZEWN=:idZewn";

            ISQLQuery query = Session.CreateSQLQuery(sqlSelect);
            query.SetInt32("idZewn", aIDZewnPromocji);
            // Each scalar name matches a selected column, and AliasToBean uses those names to set
            // properties on RaportPromocjaKartaKuponDTO.
            query.AddScalar("ID", NHibernate.NHibernateUtil.Int32);
            query.AddScalar("IDZEWN", NHibernate.NHibernateUtil.Int32);
            query.AddScalar("NRKLN", NHibernate.NHibernateUtil.Int32);
            query.AddScalar("DATSP", NHibernate.NHibernateUtil.DateTime);
            query.AddScalar("IDSYS", NHibernate.NHibernateUtil.Int32);
            query.AddScalar("NRKRT", NHibernate.NHibernateUtil.String);
            query.SetResultTransformer(NHibernate.Transform.Transformers.AliasToBean(typeof(RaportPromocjaKartaKuponDTO)));

            return query.List<RaportPromocjaKartaKuponDTO>();
        }
    }
}
