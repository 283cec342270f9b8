/*
 * Writes and reads event log entries (EDziennikZdarzen) through the NHibernate session. A write
 * either runs in its own transaction or joins one the caller already holds.
 */
using System;

using System.Linq;
using NHibernate;
using NHibernate.Linq;
using Wspolny.DAL.Entities;

namespace Wspolny.DAL.DAO
{
    public class DAODziennikZdarzen : DAOBazowa
    {
        public DAODziennikZdarzen()
        {
        }

        public DAODziennikZdarzen(ISession aSesja):base (aSesja)
        {
            this.Session = aSesja;
        }

        /// <summary>
        /// SaveOrUpdate inserts a new entry or updates one that is already persistent. On failure,
        /// an owned transaction is rolled back and the error is wrapped in a DAOException that
        /// carries the log-write message from the resources and the original exception as its inner
        /// exception.
        /// </summary>
        public void Dodaj(EDziennikZdarzen aDziennikZdarzen,bool aZewnTransakcja=false)
        {
            ITransaction ts=null;
            if (!aZewnTransakcja)
            {
                ts = this.Session.BeginTransaction();
            }
            try
            {
                this.Session.SaveOrUpdate(aDziennikZdarzen);
                if (!aZewnTransakcja)
                {
                ts.Commit();
                }
            }
            catch (Exception e)
            {
                if (!aZewnTransakcja)
                {
                ts.Rollback();
                }
                
                throw new DAOException(Zasoby.Bledy.BladZapisuDziennikZdarzen, e);
            }
        }

        public IQueryable<EDziennikZdarzen> Pobierz()
        {
            return this.Session.Query<EDziennikZdarzen>();
        }
    }
}
