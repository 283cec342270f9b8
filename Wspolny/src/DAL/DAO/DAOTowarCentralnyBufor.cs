/*
 * Reads and saves parameters (EParametr, found by IDENT) and buffered central products
 * (ETowarCentralnyBufor), and clears the CTWBF table. Each write opens and commits its own
 * transaction unless aZewnTransakcja is true; in that case the caller owns commit and rollback.
 * Any write failure is rethrown as a DAOException that wraps the original exception.
 */
using NHibernate;
using NHibernate.Linq;
using System;
using System.Linq;
using Wspolny.DAL.Entities;
using Wspolny.Zasoby;

namespace Wspolny.DAL.DAO
{
    public class DAOTowarCentralnyBufor : DAOBazowa
    {
        public bool CzyParametrIstnieje(string aNazwa)
        {
            // Exact match on IDENT, run as a count query in the database.
            return Session.Query<EParametr>().Where(p => p.IDENT.Equals(aNazwa)).Count() > 0;
        }

        public EParametr DajParametr(string aNazwa)
        {
            // Returns null when no parameter has that IDENT.
            return Session.Query<EParametr>().Where(p => p.IDENT.Equals(aNazwa)).FirstOrDefault();
        }

        public void ZapiszParametr(EParametr aParametr, bool aZewnTransakcja = false)
        {
            ITransaction trans = null;
            if (!aZewnTransakcja)
                trans = Session.BeginTransaction();
            try
            {
                Session.SaveOrUpdate(aParametr);
                if (!aZewnTransakcja)
                    trans.Commit();
            }
            catch (Exception ex)
            {
                if (!aZewnTransakcja)
                    trans.Rollback();
                // The message names the IDENT of the parameter that failed to save.
                throw new DAOException(string.Format(Bledy.BladZapisuParametru, aParametr.IDENT), ex);
            }
        }

        public bool CzyTowarIstnieje(int aID)
        {
            // Get returns null for an unknown id, and it may answer from the session cache without
            // querying the database.
            return Session.Get<ETowarCentralnyBufor>(aID) != null;
        }

        public ETowarCentralnyBufor DajTowar(int aID)
        {
            return Session.Get<ETowarCentralnyBufor>(aID);
        }

        public void DodajTowar(ETowarCentralnyBufor aTowar, bool aZewnTransakcja = false)
        {
            ITransaction trans = null;
            if (!aZewnTransakcja)
                trans = Session.BeginTransaction();
            try
            {
                // Evicting first removes this object from the session cache, if it was there,
                // before Save registers it again.
                Session.Evict(aTowar);
                Session.Save(aTowar);
                if (!aZewnTransakcja)
                    trans.Commit();
            }
            catch (Exception ex)
            {
                if (!aZewnTransakcja)
                    trans.Rollback();
                throw new DAOException(Bledy.BladZapisuTowaru, ex);
            }
        }
        
        public void ZapiszTowar(ETowarCentralnyBufor aTowar, bool aZewnTransakcja = false)
        {
            ITransaction trans = null;
            if (!aZewnTransakcja)
                trans = Session.BeginTransaction();
            try
            {
                // As in DodajTowar, the instance is evicted before Update reattaches it.
                Session.Evict(aTowar);
                Session.Update(aTowar);
                if (!aZewnTransakcja)
                    trans.Commit();
            }
            catch (Exception ex)
            {
                if (!aZewnTransakcja)
                    trans.Rollback();
                throw new DAOException(Bledy.BladZapisuTowaru, ex);
            }
        }

        public void WyczyscBuforCKT(bool aZewnTransakcja = false)
        {
            ITransaction trans = null;
            if (!aZewnTransakcja)
                trans = Session.BeginTransaction();
            try
            {
                // Raw SQL removes every row with ID above 0 and leaves the rest. Entities already
                // loaded in the session are not removed by it.
                Session.CreateSQLQuery("DELETE FROM CTWBF WHERE ID>0").ExecuteUpdate();
                if (!aZewnTransakcja)
                    trans.Commit();
            }
            catch (Exception ex)
            {
                if (!aZewnTransakcja)
                    trans.Rollback();
                throw new DAOException(Bledy.BladZapisuParametru, ex);
            }
        }
    }
}
