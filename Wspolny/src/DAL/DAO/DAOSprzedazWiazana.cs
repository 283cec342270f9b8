/*
 * Reads and updates bundled-sale definitions and their per-sale statistics through one NHibernate
 * session. The session comes from the base class or the constructor. Statistics rows in SPWW carry
 * a STWOM state that the update methods move from NULL to 1, from 1 to 2, and from 2 back to 1
 * within a date range. The readers select rows in state 1, either as entities or as flat report
 * rows joined with sales and product data. Definition methods read definitions that are active
 * today or by external id. Write methods either retire older active copies of a definition or
 * cancel all copies of one.
 */
using NHibernate;
using System;
using System.Collections.Generic;
using System.Linq;
using Wspolny.DAL.DTO;
using Wspolny.DAL.Entities;
using Wspolny.Logika.Bledy;
using Wspolny.Logika.DziennikiZdarzen;
using Wspolny.Zasoby;

namespace Wspolny.DAL.DAO
{
    /// <summary>
    /// Every method works on the inherited Session, so all calls on one instance share that session
    /// and its first-level cache. Read methods swallow their errors and return null. The SPWW state
    /// updates log their errors and return nothing. The two definition write methods wrap errors in
    /// DAOException and rethrow.
    /// </summary>
    public class DAOSprzedazWiazana : DAOBazowa
    {
        public DAOSprzedazWiazana()
        {
        }

        /// <summary>
        /// The session is passed to the base constructor and also assigned to Session here.
        /// </summary>
        public DAOSprzedazWiazana(ISession aSesja) : base(aSesja)
        {
            Session = aSesja;
        }

        #region SprzedazWiazana

        /// <summary>
        /// Returns an unexecuted query over all statistics. It runs only when the caller enumerates
        /// it, so database errors surface there rather than in this catch.
        /// </summary>
        public IQueryable<ESprzedazWiazanaStatystyki> DajStatystyki()
        {
            try
            {
                return Session.Query<ESprzedazWiazanaStatystyki>();
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Yields each definition that has at least one statistics row for the same firm with DGUTW
        /// inside the range, both ends inclusive.
        /// </summary>
        public IQueryable<ESprzedazWiazanaDefinicja> DajDefinicje(DateTime aDataOd, DateTime aDataDo)
        {
            try
            {
                IQueryable<ESprzedazWiazanaStatystyki> lST_Q = Session.Query<ESprzedazWiazanaStatystyki>();
                IQueryable<ESprzedazWiazanaDefinicja> lDF_Q = Session.Query<ESprzedazWiazanaDefinicja>();
                // The composite join pairs definition ID with statistics IDSPWN, and IDFIRM with
                // IDFIRM. Distinct collapses the repeats: a definition with three matching
                // statistics rows is returned once, not three times. As above, the query is
                // deferred to the caller.
                return (from d in lDF_Q
                        join s in lST_Q
                        on new { d.ID, d.IDFIRM } equals new { ID = s.IDSPWN, s.IDFIRM }
                        where (s.DGUTW >= aDataOd && s.DGUTW <= aDataDo)
                        select d).Distinct();
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Moves this definition's statistics rows from STWOM NULL to 1, so they become visible to
        /// DajStatystyki(Int32) and DajStatystykiTowary(int). Errors are logged and swallowed, so
        /// the caller cannot tell whether the update happened.
        /// </summary>
        public void OznaczStatystyki(Int32 SPWN_ID)
        {
            ITransaction lTransakcja = Session.BeginTransaction();
            try
            {
                String lZapytanieSQL = "UPDATE SPWW SET SPWW.STWOM=1\r\n";
                // The IS NULL condition leaves rows already in state 1 or 2 untouched. Calling
                // this twice changes nothing the second time.
                lZapytanieSQL += "WHERE SPWW.IDSPWN=:idSPWN AND SPWW.STWOM IS NULL";
                ISQLQuery lQuery = Session.CreateSQLQuery(lZapytanieSQL);
                lQuery.SetInt32("idSPWN", SPWN_ID);
                lQuery.ExecuteUpdate();

                lTransakcja.Commit();
            }
            catch (Exception lBlad)
            {
                // Rollback undoes the update before the error is written to the client log and the
                // error register.
                lTransakcja.Rollback();
                ManagerDziennikow.DajDziennikKlienta().DodajFormat(TypZdarzeniaLog.Blad, 0,
                    "Nie udało się oznaczyć danych statystyk sprzedazy wiązanej (id): {0} do wysłania, błąd {1}",
                    SPWN_ID, lBlad.ToString());
                RejestracjaBledow.ZapiszWyjatekWDzienniku(lBlad, true, TypZdarzeniaLog.Blad, PrzeslijRaport: true);
            }
        }

        /// <summary>
        /// Returns a deferred query for the rows of one definition in state 1, that is, rows marked
        /// by OznaczStatystyki and not yet moved on by OznaczStatystykiWyslane.
        /// </summary>
        public IQueryable<ESprzedazWiazanaStatystyki> DajStatystyki(Int32 SPWN_ID)
        {
            try
            {
                return Session.Query<ESprzedazWiazanaStatystyki>()
                    .Where(s => s.IDSPWN == SPWN_ID && s.STWOM == 1).AsQueryable<ESprzedazWiazanaStatystyki>();
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Builds flat report rows for one definition's state-1 statistics, each row joined with
        /// its header, its sale line and two product records.
        /// </summary>
        public IList<RaportSprzWiazanejTowarDTO> DajStatystykiTowary(int SPWN_ID)
        {
            try
            {
                // TOWR is joined twice under separate aliases. TOWR_W is the product stored on the
                // SPWW row, and TOWR_S is the product on the linked SPRZ sale line. Their columns
                // are renamed with W and S suffixes. The joins are inner joins, so a statistics
                // row without a matching SPWN, SPRZ or either TOWR record is left out.
                String lZapytanieSQL = "SELECT SPWN.IDZEWN, \r\n " +
                                              "SPWW.ID, \r\n " +
                                              "SPWW.IDFIRM, \r\n " +
                                              "SPWW.IDSPWN, \r\n " +
                                              "SPWW.ZREAL, \r\n " +
                                              "SPWW.DGUTW, \r\n " +
                                              "SPWW.IDPERS, \r\n " +
                                              "SPWW.IDSPRZ, \r\n " +
                                              "SPWW.DGAKT,\r\n " +
                                              "SPRZ.ILOSP, \r\n " +
                                              "SPRZ.CENAD, \r\n " +
                                              "SPRZ.VATSP, \r\n " +
                                              "SPRZ.TAXAL, \r\n " +
                                              "SPRZ.WRTMR, \r\n " +
                                              "SPRZ.CENAZ, \r\n " +
                                              "SPRZ.VATKZ,\r\n " +
                                              "SPWW.IDTOWR AS IDTOWRW, \r\n " +
                                              "TOWR_W.IDCTOWR AS IDCTOWRW, \r\n " +
                                              "TOWR_W.BLOZ07 AS BLOZ07W, \r\n " +
                                              "SPRZ.IDTOWR AS IDTOWRS, \r\n " +
                                              "TOWR_S.IDCTOWR AS IDCTOWRS, \r\n " +
                                              "TOWR_S.BLOZ07 AS BLOZ07S \r\n" +
                                        "FROM SPWW\r\n" +
                                        "JOIN SPWN ON SPWW.IDSPWN=SPWN.ID\r\n" +
                                        "JOIN SPRZ ON SPWW.IDSPRZ=SPRZ.ID\r\n" +
                                        "JOIN TOWR TOWR_W ON SPWW.IDTOWR=TOWR_W.ID\r\n" +
                                        "JOIN TOWR TOWR_S ON SPRZ.IDTOWR=TOWR_S.ID\r\n" +
                                        "WHERE SPWW.IDSPWN=:idSPWN AND SPWW.STWOM=1\r\n" +
                                        "ORDER BY SPWW.ID";

                ISQLQuery lQuery = Session.CreateSQLQuery(lZapytanieSQL);
                lQuery.SetInt32("idSPWN", SPWN_ID);
                // AliasToBean needs each scalar name to match a column alias in the SQL and a
                // property on RaportSprzWiazanejTowarDTO. Renaming a column in one place without
                // the others breaks the mapping. The declared types fix the CLR types, for example
                // Single for the quantity and price columns.
                lQuery
                .AddScalar("IDZEWN", NHibernate.NHibernateUtil.Int32)
                .AddScalar("ID", NHibernate.NHibernateUtil.Int32)
                .AddScalar("IDFIRM", NHibernate.NHibernateUtil.Int32)
                .AddScalar("IDSPWN", NHibernate.NHibernateUtil.Int32)
                .AddScalar("ZREAL", NHibernate.NHibernateUtil.Int32)
                .AddScalar("DGUTW", NHibernate.NHibernateUtil.DateTime)
                .AddScalar("IDPERS", NHibernate.NHibernateUtil.Int32)
                .AddScalar("IDSPRZ", NHibernate.NHibernateUtil.Int32)
                .AddScalar("DGAKT", NHibernate.NHibernateUtil.DateTime)
                .AddScalar("ILOSP", NHibernate.NHibernateUtil.Single)
                .AddScalar("CENAD", NHibernate.NHibernateUtil.Single)
                .AddScalar("VATSP", NHibernate.NHibernateUtil.Single)
                .AddScalar("TAXAL", NHibernate.NHibernateUtil.Single)
                .AddScalar("WRTMR", NHibernate.NHibernateUtil.Single)
                .AddScalar("CENAZ", NHibernate.NHibernateUtil.Single)
                .AddScalar("VATKZ", NHibernate.NHibernateUtil.Single)
                .AddScalar("IDTOWRW", NHibernate.NHibernateUtil.Int32)
                .AddScalar("IDCTOWRW", NHibernate.NHibernateUtil.Int32)
                .AddScalar("BLOZ07W", NHibernate.NHibernateUtil.String)
                .AddScalar("IDTOWRS", NHibernate.NHibernateUtil.Int32)
                .AddScalar("IDCTOWRS", NHibernate.NHibernateUtil.Int32)
                .AddScalar("BLOZ07S", NHibernate.NHibernateUtil.String);
                lQuery.SetResultTransformer(NHibernate.Transform.Transformers.AliasToBean<RaportSprzWiazanejTowarDTO>());

                // Rows come back ordered by SPWW.ID. An empty list means no state-1 rows; null
                // means the query failed and the error was logged.
                return lQuery.List<RaportSprzWiazanejTowarDTO>();
            }
            catch (Exception lBlad)
            {
                RejestracjaBledow.ZapiszWyjatekWDzienniku(lBlad, true, TypZdarzeniaLog.Blad, PrzeslijRaport: true);
                return null;
            }
        }

        /// <summary>
        /// Combines two report sets for one definition over an inclusive DGUTW range, and does not
        /// filter on STWOM. For example, with a range of midnight to midnight of the next day, a
        /// row stamped at 14:00 on the first day is included. A row at 14:00 on the next day is
        /// not.
        /// </summary>
        public IList<RaportSprzWiazanejTowarDTO> DajStatystykiTowary(Int32 SPWN_ID, DateTime aDataOd, DateTime aDataDo)
        {
            try
            {
                // The first set takes rows with ZREAL=1 whose sale line has WSKUS other than 1.
                String lZapytanieSQL = "SELECT SPWN.IDZEWN, \r\n " +
                                              "SPWW.ID, \r\n " +
                                              "SPWW.IDFIRM, \r\n " +
                                              "SPWW.IDSPWN, \r\n " +
                                              "SPWW.ZREAL, \r\n " +
                                              "SPWW.DGUTW, \r\n " +
                                              "SPWW.IDPERS, \r\n " +
                                              "SPWW.IDSPRZ, \r\n " +
                                              "SPWW.DGAKT,\r\n " +
                                              "SPRZ.ILOSP, \r\n " +
                                              "SPRZ.CENAD, \r\n " +
                                              "SPRZ.VATSP, \r\n " +
                                              "SPRZ.TAXAL, \r\n " +
                                              "SPRZ.WRTMR, \r\n " +
                                              "SPRZ.CENAZ, \r\n " +
                                              "SPRZ.VATKZ,\r\n " +
                                              "SPWW.IDTOWR AS IDTOWRW, \r\n " +
                                              "TOWR_W.IDCTOWR AS IDCTOWRW, \r\n " +
                                              "TOWR_W.BLOZ07 AS BLOZ07W, \r\n " +
                                              "SPRZ.IDTOWR AS IDTOWRS, \r\n " +
                                              "TOWR_S.IDCTOWR AS IDCTOWRS, \r\n " +
                                              "TOWR_S.BLOZ07 AS BLOZ07S \r\n" +
                                        "FROM SPWW\r\n" +
                                        "JOIN SPWN ON SPWW.IDSPWN=SPWN.ID\r\n" +
                                        "JOIN SPRZ ON SPWW.IDSPRZ=SPRZ.ID\r\n" +
                                        "JOIN TOWR TOWR_W ON SPWW.IDTOWR=TOWR_W.ID\r\n" +
                                        "JOIN TOWR TOWR_S ON SPRZ.IDTOWR=TOWR_S.ID\r\n" +
                                        "WHERE SPWW.IDSPWN=:idSPWN AND SPWW.DGUTW>=:dataOd AND SPWW.DGUTW<=:dataDo " +
                                              "AND SPRZ.WSKUS<>1 AND SPWW.ZREAL=1";

                // Named parameters bind the id and both dates, so the values are never spliced
                // into the SQL text.
                ISQLQuery lQuery = Session.CreateSQLQuery(lZapytanieSQL);
                lQuery.SetInt32("idSPWN", SPWN_ID);
                lQuery.SetDateTime("dataOd", aDataOd);
                lQuery.SetDateTime("dataDo", aDataDo);
                lQuery
                .AddScalar("IDZEWN", NHibernate.NHibernateUtil.Int32)
                .AddScalar("ID", NHibernate.NHibernateUtil.Int32)
                .AddScalar("IDFIRM", NHibernate.NHibernateUtil.Int32)
                .AddScalar("IDSPWN", NHibernate.NHibernateUtil.Int32)
                .AddScalar("ZREAL", NHibernate.NHibernateUtil.Int32)
                .AddScalar("DGUTW", NHibernate.NHibernateUtil.DateTime)
                .AddScalar("IDPERS", NHibernate.NHibernateUtil.Int32)
                .AddScalar("IDSPRZ", NHibernate.NHibernateUtil.Int32)
                .AddScalar("DGAKT", NHibernate.NHibernateUtil.DateTime)
                .AddScalar("ILOSP", NHibernate.NHibernateUtil.Single)
                .AddScalar("CENAD", NHibernate.NHibernateUtil.Single)
                .AddScalar("VATSP", NHibernate.NHibernateUtil.Single)
                .AddScalar("TAXAL", NHibernate.NHibernateUtil.Single)
                .AddScalar("WRTMR", NHibernate.NHibernateUtil.Single)
                .AddScalar("CENAZ", NHibernate.NHibernateUtil.Single)
                .AddScalar("VATKZ", NHibernate.NHibernateUtil.Single)
                .AddScalar("IDTOWRW", NHibernate.NHibernateUtil.Int32)
                .AddScalar("IDCTOWRW", NHibernate.NHibernateUtil.Int32)
                .AddScalar("BLOZ07W", NHibernate.NHibernateUtil.String)
                .AddScalar("IDTOWRS", NHibernate.NHibernateUtil.Int32)
                .AddScalar("IDCTOWRS", NHibernate.NHibernateUtil.Int32)
                .AddScalar("BLOZ07S", NHibernate.NHibernateUtil.String);
                lQuery.SetResultTransformer(NHibernate.Transform.Transformers.AliasToBean<RaportSprzWiazanejTowarDTO>());

                IList<RaportSprzWiazanejTowarDTO> lSprzedaz = lQuery.List<RaportSprzWiazanejTowarDTO>();

                // The second set takes rows with ZREAL other than 1 and applies no WSKUS filter.
                // Under SQL comparison rules, a row whose ZREAL is NULL matches neither =1 nor <>1
                // and appears in neither set. Likewise, a sale line whose WSKUS is NULL is dropped
                // from the first set.
                lZapytanieSQL = "SELECT SPWN.IDZEWN, \r\n " +
                                        "SPWW.ID, \r\n " +
                                        "SPWW.IDFIRM, \r\n " +
                                        "SPWW.IDSPWN, \r\n " +
                                        "SPWW.ZREAL, \r\n " +
                                        "SPWW.DGUTW, \r\n " +
                                        "SPWW.IDPERS, \r\n " +
                                        "SPWW.IDSPRZ, \r\n " +
                                        "SPWW.DGAKT,\r\n " +
                                        "SPRZ.ILOSP, \r\n " +
                                        "SPRZ.CENAD, \r\n " +
                                        "SPRZ.VATSP, \r\n " +
                                        "SPRZ.TAXAL, \r\n " +
                                        "SPRZ.WRTMR, \r\n " +
                                        "SPRZ.CENAZ, \r\n " +
                                        "SPRZ.VATKZ,\r\n " +
                                        "SPWW.IDTOWR AS IDTOWRW, \r\n " +
                                        "TOWR_W.IDCTOWR AS IDCTOWRW, \r\n " +
                                        "TOWR_W.BLOZ07 AS BLOZ07W, \r\n " +
                                        "SPRZ.IDTOWR AS IDTOWRS, \r\n " +
                                        "TOWR_S.IDCTOWR AS IDCTOWRS, \r\n " +
                                        "TOWR_S.BLOZ07 AS BLOZ07S \r\n" +
                                  "FROM SPWW\r\n" +
                                  "JOIN SPWN ON SPWW.IDSPWN=SPWN.ID\r\n" +
                                  "JOIN SPRZ ON SPWW.IDSPRZ=SPRZ.ID\r\n" +
                                  "JOIN TOWR TOWR_W ON SPWW.IDTOWR=TOWR_W.ID\r\n" +
                                  "JOIN TOWR TOWR_S ON SPRZ.IDTOWR=TOWR_S.ID\r\n" +
                                  "WHERE SPWW.IDSPWN=:idSPWN AND SPWW.DGUTW>=:dataOd AND SPWW.DGUTW<=:dataDo " +
                                        "AND SPWW.ZREAL<>1";

                // The same session creates a fresh query, and parameters and scalars must be
                // declared again. The column list matches the first query so that both sets map to
                // the same DTO.
                lQuery = Session.CreateSQLQuery(lZapytanieSQL);
                lQuery.SetInt32("idSPWN", SPWN_ID);
                lQuery.SetDateTime("dataOd", aDataOd);
                lQuery.SetDateTime("dataDo", aDataDo);
                lQuery
                .AddScalar("IDZEWN", NHibernate.NHibernateUtil.Int32)
                .AddScalar("ID", NHibernate.NHibernateUtil.Int32)
                .AddScalar("IDFIRM", NHibernate.NHibernateUtil.Int32)
                .AddScalar("IDSPWN", NHibernate.NHibernateUtil.Int32)
                .AddScalar("ZREAL", NHibernate.NHibernateUtil.Int32)
                .AddScalar("DGUTW", NHibernate.NHibernateUtil.DateTime)
                .AddScalar("IDPERS", NHibernate.NHibernateUtil.Int32)
                .AddScalar("IDSPRZ", NHibernate.NHibernateUtil.Int32)
                .AddScalar("DGAKT", NHibernate.NHibernateUtil.DateTime)
                .AddScalar("ILOSP", NHibernate.NHibernateUtil.Single)
                .AddScalar("CENAD", NHibernate.NHibernateUtil.Single)
                .AddScalar("VATSP", NHibernate.NHibernateUtil.Single)
                .AddScalar("TAXAL", NHibernate.NHibernateUtil.Single)
                .AddScalar("WRTMR", NHibernate.NHibernateUtil.Single)
                .AddScalar("CENAZ", NHibernate.NHibernateUtil.Single)
                .AddScalar("VATKZ", NHibernate.NHibernateUtil.Single)
                .AddScalar("IDTOWRW", NHibernate.NHibernateUtil.Int32)
                .AddScalar("IDCTOWRW", NHibernate.NHibernateUtil.Int32)
                .AddScalar("BLOZ07W", NHibernate.NHibernateUtil.String)
                .AddScalar("IDTOWRS", NHibernate.NHibernateUtil.Int32)
                .AddScalar("IDCTOWRS", NHibernate.NHibernateUtil.Int32)
                .AddScalar("BLOZ07S", NHibernate.NHibernateUtil.String);
                lQuery.SetResultTransformer(NHibernate.Transform.Transformers.AliasToBean<RaportSprzWiazanejTowarDTO>());

                IList<RaportSprzWiazanejTowarDTO> lZapotrzebowanie = lQuery.List<RaportSprzWiazanejTowarDTO>();

                // Rows of the first set come before rows of the second set. Neither query has an
                // ORDER BY, so the order within each set is whatever the database returns.
                return lSprzedaz.Concat(lZapotrzebowanie).ToList();
            }
            catch (Exception lBlad)
            {
                RejestracjaBledow.ZapiszWyjatekWDzienniku(lBlad, true, TypZdarzeniaLog.Blad, PrzeslijRaport: true);
                return null;
            }
        }

        /// <summary>
        /// Moves this definition's rows from STWOM 1 to 2, which removes them from the state-1
        /// readers.
        /// </summary>
        public void OznaczStatystykiWyslane(Int32 SPWN_ID)
        {
            ITransaction lTransakcja = Session.BeginTransaction();
            try
            {
                String lZapytanieSQL = "UPDATE SPWW SET SPWW.STWOM=2\r\n";
                // Only rows currently in state 1 change. Rows still NULL stay unmarked, so
                // OznaczStatystyki must run first for them to reach state 2.
                lZapytanieSQL += "WHERE SPWW.IDSPWN=:idSPWN AND SPWW.STWOM=1";
                ISQLQuery lQuery = Session.CreateSQLQuery(lZapytanieSQL);
                lQuery.SetInt32("idSPWN", SPWN_ID);
                lQuery.ExecuteUpdate();

                lTransakcja.Commit();
            }
            catch (Exception lBlad)
            {
                lTransakcja.Rollback();
                ManagerDziennikow.DajDziennikKlienta().DodajFormat(TypZdarzeniaLog.Blad, 0,
                    "Nie udało się oznaczyć danych statystyk sprzedazy wiązanej (id): {0} jako wysłanych, błąd {1}",
                    SPWN_ID, lBlad.ToString());
                RejestracjaBledow.ZapiszWyjatekWDzienniku(lBlad, true, TypZdarzeniaLog.Blad, PrzeslijRaport: true);
            }
        }

        /// <summary>
        /// Moves rows back from STWOM 2 to 1 for every definition, but only where DGUTW lies within
        /// the inclusive range. The state-1 readers then return these rows again.
        /// </summary>
        public void OznaczStatystykiDoPowtWyslania(DateTime aDataOd, DateTime aDataDo)
        {
            ITransaction lTransakcja = Session.BeginTransaction();
            try
            {
                String lZapytanieSQL = "UPDATE SPWW SET SPWW.STWOM=1\r\n";
                lZapytanieSQL += "WHERE SPWW.STWOM=2 AND SPWW.DGUTW>=:dataOd AND SPWW.DGUTW<=:dataDo";
                ISQLQuery lQuery = Session.CreateSQLQuery(lZapytanieSQL);
                lQuery.SetDateTime("dataOd", aDataOd);
                lQuery.SetDateTime("dataDo", aDataDo);
                lQuery.ExecuteUpdate();

                lTransakcja.Commit();
            }
            catch (Exception lBlad)
            {
                // Rollback restores the rows to state 2 before the error is logged, and the
                // exception does not propagate.
                lTransakcja.Rollback();
                ManagerDziennikow.DajDziennikKlienta().DodajFormat(TypZdarzeniaLog.Blad, 0,
                    "Nie udało się oznaczyć danych statystyk sprzedazy wiązanej do ponownego wysłania, błąd {0}",
                    lBlad.ToString());
                RejestracjaBledow.ZapiszWyjatekWDzienniku(lBlad, true, TypZdarzeniaLog.Blad, PrzeslijRaport: true);
            }
        }
        
        /// <summary>
        /// Pobranie definicji sprzedaży wiązanej
        /// </summary>
        /// <param name="definicjaId">ID definicji</param>
        /// <returns>Definicja</returns>
        public ESprzedazWiazanaDefinicja DajDefinicje(int definicjaId)
        {
            // Matches on IDZEWN, not on the ID key. FirstOrDefault gives null when nothing
            // matches, and a caught error also gives null, so a null result cannot tell the two
            // cases apart. With several rows sharing the IDZEWN, only one is returned, and no
            // ordering decides which.
            try
            {
                var lST_Q = Session.Query<ESprzedazWiazanaDefinicja>().Where(d => d.IDZEWN == definicjaId).AsQueryable();
                return lST_Q.FirstOrDefault();
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Pobranie listy definicji sprzedaży wiązanej ważnych na obecną datę
        /// </summary>
        /// <returns>Lista definicji</returns>
        public List<ESprzedazWiazanaDefinicja> DajDefinicje()
        {
            try
            {
                // A definition passes when ID is positive, WSKUS is 0 and today lies between DATOD
                // and DATDO. DateTime.Today is midnight, so a DATDO equal to today's midnight
                // still passes. A DATOD later than midnight today fails until tomorrow. Results
                // are sorted by IDZEWN.
                var lST_Q = Session.Query<ESprzedazWiazanaDefinicja>().Where(d => d.ID > 0 && d.DATOD <= DateTime.Today && d.DATDO >= DateTime.Today && d.WSKUS == 0).OrderBy(d => d.IDZEWN);
                return lST_Q.ToList();
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Update lub dodanie definicji sprzedaży wiązanej
        /// </summary>
        /// <param name="nagl">Definicja</param>
        public void AddOrUpdateSprzedazWiazana(ESprzedazWiazanaDefinicja nagl)
        {
            // The retirement of older copies and the save of nagl share one transaction, so either
            // both persist or neither does.
            using (ITransaction lTransakcja = Session.BeginTransaction())
            {
                try
                {
                    // Finds every other active copy with the same NGUID and firm. Excluding
                    // nagl.ID keeps the row being saved from retiring itself. For example, if
                    // three active rows share the NGUID and one of them is nagl, the other two are
                    // marked.
                    var snapshots = Session.Query<ESprzedazWiazanaDefinicja>().Where(w => w.NGUID == nagl.NGUID && w.IDFIRM == nagl.IDFIRM && w.WSKUS == 0 && w.ID != nagl.ID).ToList();
                    foreach (var item in snapshots)
                    {
                        // These entities are tracked by the session, so setting properties is
                        // enough. The changes reach the database at the Flush below.
                        item.WSKUS = 1;
                        item.DGAKT = System.DateTime.Now;
                        // A null OPISN is replaced by a single space before the update is written.
                        // Non-null descriptions are kept as they are.
                        item.OPISN = item.OPISN == null ? " " : item.OPISN;
                    }

                    // Flush writes the retirement updates before nagl is saved, which fixes that
                    // order within the transaction.
                    Session.Flush();

                    Session.SaveOrUpdate(nagl);
                    lTransakcja.Commit();
                }
                catch (Exception ex)
                {
                    // After rollback the error is rethrown as DAOException with
                    // BladZapisuSprzWiaz, keeping the original as the inner exception. Callers
                    // must catch it, unlike the read methods, which return null.
                    lTransakcja.Rollback();
                    throw new DAOException(Bledy.BladZapisuSprzWiaz, ex);
                }
            }
        }

        /// <summary>
        /// Anulowanie definicji sprzedaży wiązanej
        /// </summary>
        /// <param name="id">ID definicji sprzedaży wiązanej</param>
        public void CancelSprzedazWiazana(int id)
        {
            // Cancels by external id and wraps the whole batch in one transaction.
            using (ITransaction lTransakcja = Session.BeginTransaction())
            {
                try
                {
                    // The filter selects every row with this IDZEWN, including rows already
                    // cancelled. Those get WSKUS 1 again and a fresh DGAKT. If no row matches,
                    // nothing changes and the commit still succeeds.
                    var snapshots = Session.Query<ESprzedazWiazanaDefinicja>().Where(w => w.IDZEWN == id).ToList();
                    foreach (var item in snapshots)
                    {
                        item.WSKUS = 1;
                        item.DGAKT = System.DateTime.Now;
                        item.OPISN = item.OPISN == null ? " " : item.OPISN;
                    }

                    // Flush pushes the changes to the tracked entities inside the transaction, and
                    // Commit then makes them permanent.
                    Session.Flush();
                    lTransakcja.Commit();
                }
                catch (Exception ex)
                {
                    // After rollback, DAOException with BladAnulowaniaSprzWiaz is thrown, carrying
                    // the cause as its inner exception.
                    lTransakcja.Rollback();
                    throw new DAOException(Bledy.BladAnulowaniaSprzWiaz, ex);
                }
            }
        }
        #endregion
    }
}
