/*
 * Exposes every ECien row as a deferred LINQ query over the NHibernate session held by the
 * DAOBazowa base.
 */
using System.Linq;
using NHibernate;
using NHibernate.Linq;
using Wspolny.DAL.Entities;

namespace Wspolny.DAL.DAO
{
    public class DAOCien : DAOBazowa
    {
        public DAOCien()
        {
        }

        public DAOCien(ISession aSesja) : base(aSesja)
        {
            this.Session = aSesja;
        }

        public IQueryable<ECien> GetCien()
        {
            return this.Session.Query<ECien>();
        }
    }
}
