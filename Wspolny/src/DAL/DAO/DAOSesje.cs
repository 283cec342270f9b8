/*
 * Reads, inserts, updates and deletes session rows through NHibernate, and reads the current time
 * from the database server. Each write method opens its own transaction on the shared Session,
 * commits it, and on failure rolls back and rethrows the original exception. The lookups filter by
 * firm id and return null when nothing matches.
 */
using System;
using System.Linq;
using NHibernate;
using NHibernate.Criterion;
using NHibernate.Linq;
using Wspolny.DAL.Entities;

namespace Wspolny.DAL.DAO
{
    public class DAOSesje : DAOBazowa
    {
        /// <summary>
        /// Compared with the MODUL column in DajSesjeKlientaOPH to find a firm's session for this
        /// module.
        /// </summary>
        public const string NazwaModuluOPH = "lanlavexserwis.exe";

        public ESesja DajSesjeKlientaOPH(int aIdFirmy)
        {
            // If several rows match, FirstOrDefault returns one of them with no ordering given.
            return Session.Query<ESesja>()
                .Where(x => x.MODUL == NazwaModuluOPH && x.IDFIRM == aIdFirmy)
                .FirstOrDefault();
        }
        public ESesja DajSesje(int aIdFirmy, int aId)
        {
            return Session.Query<ESesja>()
                .Where(x => x.ID == aId && x.IDFIRM == aIdFirmy)
                .FirstOrDefault();
        }

        /// <summary>
        /// Oracle and Firebird read the server timestamp; any other database type falls back to
        /// this machine's clock, which may differ from the server.
        /// </summary>
        public DateTime GetCurrentTimeFromDB()
        {
            switch (NHibernateHelper.TypBazy)
            {
                case TypBazyDanychAgenta.Oracle:
                    return Session.CreateSQLQuery("select current_timestamp from dual").UniqueResult<DateTime>();
                case TypBazyDanychAgenta.Firebird:
                    return Session.CreateSQLQuery("select cast(current_timestamp as timestamp) from rdb$database").UniqueResult<DateTime>();
                default:
                    return DateTime.Now;
            }
        }

        public void DodajSesje(ESesja aSesja)
        {
            var tx = Session.BeginTransaction();
            try
            {
                Session.Save(aSesja);
                tx.Commit();
            }
            catch (Exception)
            {
                tx.Rollback();
                throw;
            }
        }

        public void AktualizujSesje(ESesja aSesja)
        {
            var tx = Session.BeginTransaction();
            try
            {
                Session.Update(aSesja);
                tx.Commit();
            }
            catch (Exception)
            {
                tx.Rollback();
                throw;
            }
        }

        public void UsunSesje(ESesja aSesja)
        {
            var tx = Session.BeginTransaction();
            try
            {
                Session.Delete(aSesja);
                tx.Commit();
            }
            catch (Exception)
            {
                tx.Rollback();
                throw;
            }
        }
    }
}
