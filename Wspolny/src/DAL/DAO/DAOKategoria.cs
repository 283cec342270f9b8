/*
 * Reads EGrupaNaglowek records either by external id limited to system 69 or by primary key.
 */
using NHibernate;
using NHibernate.Linq;
using System.Linq;
using Wspolny.DAL.Entities;

namespace Wspolny.DAL.DAO
{
    public class DAOKategoria : DAOBazowa
    {
        public EGrupaNaglowek Odczytaj_DlaIdCentralne(int ID)
        {
            return Session.Query<EGrupaNaglowek>().Where(s => s.IDZewn == ID && s.IDSystemu == 69).FirstOrDefault();
        }

        public EGrupaNaglowek Odczytaj(int ID)
        {
            // Load may return an uninitialized proxy, failing only on access when the row is
            // missing.
            return Session.Load<EGrupaNaglowek>(ID);
        }
    }
}
