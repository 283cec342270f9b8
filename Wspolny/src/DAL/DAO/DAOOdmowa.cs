/*
 * Stores refusal records (EOdmowa) and checks for them, keyed by symbol with external id, or by
 * external id with supplier id.
 */
using System;
using System.Linq;
using NHibernate.Linq;
using Wspolny.DAL.Entities;

namespace Wspolny.DAL.DAO
{
    public class DAOOdmowa : DAOBazowa
    {

        /// <summary>
        /// Always opens its own transaction, unlike the DAODokF writers. Any failure is rolled back
        /// and wrapped in a DAOException that carries the refusal-write message.
        /// </summary>
        public void ZapiszOdmowe(EOdmowa aOdmowa)
        {
            var ts = this.Session.BeginTransaction();
            try
            {
                this.Session.Save(aOdmowa);
                ts.Commit();
            }
            catch (Exception e)
            {
                ts.Rollback();
                throw new DAOException(Zasoby.Bledy.BladZapisuOdmowy, e);
            }
        }

        public Boolean CzyIsteniejeOdmowa(String symbolOdmowy, String idZewnetrzneOdmowy)
        {
            // Any turns into an existence check, so no entity is loaded just to answer whether the
            // symbol and external id pair is present.
            return this.Session.Query<EOdmowa>().Where(x => x.SYMOD == symbolOdmowy && x.IDZEWN == idZewnetrzneOdmowy).Any();
        }

        public EOdmowa PobierzOdmowe(String symbolOdmowy, String idZewnetrzneOdmowy)
        {
            return this.Session.Query<EOdmowa>().Where(x => x.SYMOD == symbolOdmowy && x.IDZEWN == idZewnetrzneOdmowy).FirstOrDefault();
        }

        /// <summary>
        /// Overload told apart from the one above by its int supplier id. When several rows match,
        /// FirstOrDefault returns one with no defined order.
        /// </summary>
        public EOdmowa PobierzOdmowe(String idZewnetrzneOdmowy, int idDostawcy)
        {
            return this.Session.Query<EOdmowa>().Where(x => x.IDZEWN == idZewnetrzneOdmowy && x.IDDOST == idDostawcy).FirstOrDefault();
        }
    }
}
