/*
 * Looks up, for the current firm and this machine's name, the stored path for this computer.
 */
using System;
using System.Linq;
using NHibernate;
using NHibernate.Linq;
using Wspolny.DAL.Entities;
using Wspolny.Pomocnicze;

namespace Wspolny.DAL.DAO
{
    public class DAOKomp : DAOBazowa
    {
        public DAOKomp()
        {
        }

        public DAOKomp(ISession aSesja) : base(aSesja)
        {
            this.Session = aSesja;
        }

        public string DajSciezkeAOW()
        {
            int idFirm = Helper.DajIDFirmy();
            // When several rows match the firm and Environment.MachineName, ordering by DGAKT
            // ascending picks the one with the smallest DGAKT. Null is returned when none match.
            EKomp komp = this.Session.Query<EKomp>().Where(t => t.IDFIRM == idFirm && t.NZKMP == Environment.MachineName).OrderBy(x => x.DGAKT).FirstOrDefault();
            if (komp != null)
            {
                return komp.KATLG;
            }
            else
            {
                return null;
            }
        }
    }
}
