/*
 * Stores and cancels order-method headers (ESposobZamNaglowek) and their positions for the current
 * retail point, whose ID each constructor reads from DAOInfoPunktuDetalicznego. Saving replaces
 * earlier headers of this point that share the incoming IDZEWN. It may also switch the
 * OphDostBlackList parameter to "+" through a separate DAOParametr session, and for BLWHL headers
 * it drops earlier BLWHL headers of the same RODZL kinds. Cancelling deletes every header of this
 * point with a given IDZEWN, together with its positions. Each method works in a transaction on
 * this DAO's session and rethrows failures as DAOException.
 */
using System;
using System.Linq;
using NHibernate;
using NHibernate.Linq;
using Wspolny.DAL.Entities;
using Wspolny.Zasoby;

namespace Wspolny.DAL.DAO
{
    public class DAOSposobZamawiania : DAOBazowa
    {
        /// <summary>
        /// Retail point ID that scopes every lookup and delete by IDFIRM; it is filled once, in the
        /// constructor.
        /// </summary>
        public int IdPunktuDetalicznego;

        public DAOSposobZamawiania()
            : base()
        {
            using (var inf = new DAOInfoPunktuDetalicznego())
                IdPunktuDetalicznego = inf.DajInfo().Id;
        }

        /// <summary>
        /// Works on a session supplied by the caller, but still reads the point ID through its own
        /// DAOInfoPunktuDetalicznego.
        /// </summary>
        public DAOSposobZamawiania(ISession aSesjaZewn)
            : base(aSesjaZewn)
        {
            using (var inf = new DAOInfoPunktuDetalicznego())
                IdPunktuDetalicznego = inf.DajInfo().Id;
        }

        /// <summary>
        /// Returns a deferred query on this DAO's session that is not limited to the current point;
        /// it runs only when enumerated.
        /// </summary>
        public IQueryable<ESposobZamNaglowek> SposobZamNaglowekIQ()
        {
            return Session.Query<ESposobZamNaglowek>();
        }

        public IQueryable<ESposobZamPozycja> SposobZamPozycjaIQ()
        {
            return Session.Query<ESposobZamPozycja>();
        }

        public void ZapiszSposobZamawiania(ESposobZamNaglowek nagl)
        {
            using (var transakcja = Session.BeginTransaction())
            using (var daoP = new DAOParametr())
            using (var trP = daoP.Session.BeginTransaction())
                try
                {
                    var param = daoP.DajParametr(ParametryAOW.SposobZamawiania.OphDostBlackList);
                    // Autouzupelnienie is true only when the parameter row exists and its value is
                    // not yet "+", so a missing parameter never triggers the switch below.
                    var czyAutouzupelnienie = param != null && param.WARTP != "+";

                    // The replacement path runs only when this point already has a header with the
                    // same IDZEWN.
                    if (SposobZamNaglowekIQ().Any(a => a.IDFIRM == IdPunktuDetalicznego && a.IDZEWN == nagl.IDZEWN))
                    {
                        foreach (var n in Session.Query<ESposobZamNaglowek>().Where(w => w.IDZEWN == nagl.IDZEWN && w.IDFIRM == IdPunktuDetalicznego).ToList())
                        {
                            var id = n.ID;
                            // Positions whose IDCBKN equals the header's ID are removed by a bulk
                            // HQL statement that goes straight to the database, bypassing the
                            // session, before the header itself is deleted.
                            Session.CreateQuery("DELETE FROM ESposobZamPozycja WHERE IDCBKN = (:idNaglowek)").SetParameter("idNaglowek", id).ExecuteUpdate();
                            Session.Delete(n);
                        }

                        if (czyAutouzupelnienie)
                        {
                            if (param != null)
                            {
                                param.WARTP = "+";
                                param.DGAKT = DateTime.Now;
                                daoP.ZapiszParametr(param, true);
                            }
                            else
                            {
                                EParametr newParam =
                                    new EParametr
                                    {
                                        DGAKT = DateTime.Now,
                                        IDFIRM = IdPunktuDetalicznego,
                                        FNFIRM = IdPunktuDetalicznego,
                                        IDENT = ParametryAOW.SposobZamawiania.OphDostBlackList,
                                        WARTP = "+",
                                    };
                                daoP.ZapiszParametr(newParam, true);
                            }
                            // Commits the parameter change on the DAOParametr session at this
                            // point, independently of the main transaction; on every other path
                            // trP is never committed.
                            trP.Commit();
                        }
                    }

                    // Example: if the incoming positions have RODZL 0 and 2, existing BLWHL
                    // headers of this point with RODZL 0 or 2 are collected for deletion, and
                    // nagl.RODZL ends up as 2, the last matching kind in the order 0, 1, 2.
                    if (nagl.BLWHL == 1)
                    {
                        var doUsuniecia = new System.Collections.Generic.List<ESposobZamNaglowek>();
                        // Deferred query; each RODZL filter below narrows it and runs it through
                        // its own ToList.
                        var lists = Session.Query<ESposobZamNaglowek>().Where(w => w.IDFIRM == IdPunktuDetalicznego && w.BLWHL == 1);
                        if (nagl.Pozycje.Any(a => a.RODZL == 0))
                        {
                            nagl.RODZL = 0;
                            doUsuniecia.AddRange(lists.Where(w => w.RODZL == 0).ToList());
                        }
                        if (nagl.Pozycje.Any(a => a.RODZL == 1))
                        {
                            nagl.RODZL = 1;
                            doUsuniecia.AddRange(lists.Where(w => w.RODZL == 1).ToList());
                        }
                        if (nagl.Pozycje.Any(a => a.RODZL == 2))
                        {
                            nagl.RODZL = 2;
                            doUsuniecia.AddRange(lists.Where(w => w.RODZL == 2).ToList());
                        }

                        foreach (var naglusuniecia in doUsuniecia)
                        {
                            Session.Delete(naglusuniecia);
                        }
                    }

                    // Inserts or updates nagl depending on whether it is already persistent; the
                    // deletes above reach the database together with it at commit.
                    Session.SaveOrUpdate(nagl);
                    transakcja.Commit();
                }
                catch (Exception ex)
                {
                    transakcja.Rollback();
                    // trP is already committed (and closed) once the parameter was switched.
                    if (trP.IsActive)
                        trP.Rollback();
                    throw new DAOException(Bledy.BladZapisuSposobZam, ex);
                }
        }

        public void AnulujSposobZamawiania(int idZewn)
        {
            using (var transakcja = Session.BeginTransaction())
                try
                {
                    // Every header of this point with the given IDZEWN is removed along with its
                    // positions; if none match, the transaction commits with no change.
                    foreach (var n in Session.Query<ESposobZamNaglowek>().Where(w => w.IDZEWN == idZewn && w.IDFIRM == IdPunktuDetalicznego).ToList())
                    {
                        var id = n.ID;
                        Session.CreateQuery("DELETE FROM ESposobZamPozycja WHERE IDCBKN = (:idNaglowek)").SetParameter("idNaglowek", id).ExecuteUpdate();
                        Session.Delete(n);
                    }
                    transakcja.Commit();
                }
                catch (Exception ex)
                {
                    transakcja.Rollback();
                    throw new DAOException(Bledy.BladAnulowaniaSposobZam, ex);
                }
        }
    }
}
