/*
 * Gives query access to margin strategies, margin tables and rounding tables, along with their
 * conditions, positions and intervals, and writes them as versions that are soft-deleted. Saving a
 * strategy, a margin table or a rounding table first marks the other live rows that share its
 * identifying key as USUNIETY with a new DGAKT. It then flushes and saves the incoming entity, all
 * in one transaction. Cancelling a strategy only marks rows as deleted, and nothing is removed.
 * Failures are rolled back and rethrown as DAOException, with a different Bledy entry for each
 * method.
 */
using System;
using System.Linq;
using NHibernate;
using NHibernate.Linq;
using Wspolny.DAL.Entities;
using Wspolny.Zasoby;

namespace Wspolny.DAL.DAO
{
	public class DAOStrategiaMarzowa : DAOBazowa
	{
        int _idPunktuDetalicznego;

        public DAOStrategiaMarzowa()
			: base()
        {
            using (var inf = new DAOInfoPunktuDetalicznego())
                _idPunktuDetalicznego = inf.DajInfo().Id;
        }

        /// <summary>
        /// Works on a session supplied by the caller, but still reads the point ID through its own
        /// DAOInfoPunktuDetalicznego.
        /// </summary>
        public DAOStrategiaMarzowa(ISession aSesjaZewn)
            : base(aSesjaZewn)
        {
            using (var inf = new DAOInfoPunktuDetalicznego())
                _idPunktuDetalicznego = inf.DajInfo().Id;
        }

        /// <summary>
        /// Each IQ method returns a deferred, unfiltered query on this DAO's session; nothing runs
        /// until it is enumerated.
        /// </summary>
        public IQueryable<EStratMarzNaglowek> StratMarzNaglowekIQ()
        {
            return Session.Query<EStratMarzNaglowek>();
        }

        public IQueryable<EStratMarzWarunek> StratMarzWarunekIQ()
        {
            return Session.Query<EStratMarzWarunek>();
        }

        public IQueryable<EStratMarzPozycja> StratMarzPozycjaIQ()
        {
            return Session.Query<EStratMarzPozycja>();
        }

        public IQueryable<ETabelaMarzowa> TabelaMarzowaIQ()
        {
            return Session.Query<ETabelaMarzowa>();
        }

        public IQueryable<ETabelaMarzowaInterwal> TabelaMarzowaInterwalIQ()
        {
            return Session.Query<ETabelaMarzowaInterwal>();
        }

        public IQueryable<ETabelaZaokraglen> TabelaZaokraglenIQ()
        {
            return Session.Query<ETabelaZaokraglen>();
        }

        public IQueryable<ETabelaZaokraglenInterwal> TabelaZaokraglenInterwalIQ()
        {
            return Session.Query<ETabelaZaokraglenInterwal>();
        }

        public void AddOrUpdateStrategiaMarzowa(EStratMarzNaglowek nagl)
        {
            using (var transakcja = Session.BeginTransaction())
                try
                {
                    //Oznaczanie, że jest nowa wersja strategii
                    foreach (var wsk in Session.Query<EStratMarzNaglowek>()
                                                    .Where(w => w.NGUID == nagl.NGUID && w.IDFIRM == nagl.IDFIRM && w.WSKUS == ENaglowekSys.NIE_USUNIETY && w.ID != nagl.ID).ToList())
                    {
                        // Older live versions share NGUID and IDFIRM with nagl but not its ID. If
                        // header 5 is live and nagl is a new header with the same NGUID, header 5
                        // becomes USUNIETY; when nagl is an already saved row, the ID check keeps
                        // it live.
                        wsk.WSKUS = ENaglowekSys.USUNIETY;
                        wsk.DGAKT = DateTime.Now;
                    }

                    // Flush sends these updates to the database before nagl is saved, so the old
                    // versions are marked inside the transaction ahead of the new or changed row.
                    Session.Flush();

                    // Inserts nagl if it is transient and otherwise updates it.
                    Session.SaveOrUpdate(nagl);
                    transakcja.Commit();
                }
                catch (Exception e)
                {
                    transakcja.Rollback();
                    throw new DAOException(Bledy.BladZapisuStratMarz, e);
                }
        }

        public void AnulujStrategieMarzowa(int idZewn)
        {
            using (var transakcja = Session.BeginTransaction())
                try
                {
                    foreach (var wsk in Session.Query<EStratMarzNaglowek>()
                                            .Where(w => w.IDZEWN == idZewn).ToList())
                    {
                        // Marks every header with this IDZEWN, with no filter on IDFIRM or on
                        // current WSKUS, and resets its AUTOW to BezPowiaz.
                        wsk.WSKUS = ENaglowekSys.USUNIETY;
                        wsk.AUTOW = (int)EJednoznacznoscStrMarz.BezPowiaz;
                        wsk.DGAKT = DateTime.Now;
                    }

                    // Writes the changes before commit; an IDZEWN with no headers commits with no
                    // change.
                    Session.Flush();

                    transakcja.Commit();
                }
                catch (Exception e)
                {
                    transakcja.Rollback();
                    throw new DAOException(Bledy.BladAnulowaniaStratMarz, e);
                }
        }

        public void AddOrUpdateTabelaMarzowa(ETabelaMarzowa tabelaMarz)
        {
            using (var transakcja = Session.BeginTransaction())
                try
                {
                    //Oznaczanie, że jest nowa wersja tabeli
                    foreach (var wsk in Session.Query<ETabelaMarzowa>()
                                                    .Where(w => w.IDFIRM == tabelaMarz.IDFIRM && w.IDSYS == tabelaMarz.IDSYS && w.IDZEWN == tabelaMarz.IDZEWN && w.TYPTB == tabelaMarz.TYPTB && w.WSKUS == ENaglowekSys.NIE_USUNIETY && w.ID != tabelaMarz.ID).ToList())
                    {
                        // A margin table version is identified by IDFIRM, IDSYS, IDZEWN and TYPTB;
                        // any other live row with that key is retired before tabelaMarz is saved.
                        wsk.WSKUS = ENaglowekSys.USUNIETY;
                        wsk.DGAKT = DateTime.Now;
                    }

                    Session.Flush();

                    Session.SaveOrUpdate(tabelaMarz);
                    transakcja.Commit();
                }
                catch (Exception e)
                {
                    transakcja.Rollback();
                    throw new DAOException(Bledy.BladZapisuTabeliMarz, e);
                }
        }

        public void AddOrUpdateTabelaZaokraglen(ETabelaZaokraglen tabelaZaokr)
        {
            using (var transakcja = Session.BeginTransaction())
                try
                {
                    //Oznaczanie, że jest nowa wersja tabeli
                    foreach (var wsk in Session.Query<ETabelaZaokraglen>()
                                                    .Where(w => w.IDFIRM == tabelaZaokr.IDFIRM && w.IDSYS == tabelaZaokr.IDSYS && w.IDZEWN == tabelaZaokr.IDZEWN && w.WSKUS == ENaglowekSys.NIE_USUNIETY && w.ID != tabelaZaokr.ID).ToList())
                    {
                        // Rounding tables follow the same rule without TYPTB: IDFIRM, IDSYS and
                        // IDZEWN alone identify a version.
                        wsk.WSKUS = ENaglowekSys.USUNIETY;
                        wsk.DGAKT = DateTime.Now;
                    }

                    Session.Flush();

                    Session.SaveOrUpdate(tabelaZaokr);
                    transakcja.Commit();
                }
                catch (Exception e)
                {
                    transakcja.Rollback();
                    throw new DAOException(Bledy.BladZapisuTabeliZaokr, e);
                }
        }
	}
}
