/*
 * Reads, saves and deletes price-list headers (ECennikNaglowek) and their lines, and finds hidden
 * price lists left unmodified for a given number of days. Each write opens its own transaction on
 * the shared session, except that UsunCennikZPozycjami may join the caller's instead. Save
 * failures are wrapped in DAOException, while the bulk delete rethrows the original exception.
 */
using System;
using Wspolny.DAL.Entities;
using System.Linq;
using NHibernate;
using NHibernate.Linq;
using Wspolny.Pomocnicze;
using Wspolny.Zasoby;

namespace Wspolny.DAL.DAO
{
    /// <summary>
    /// Data Access Object dla cenników kontrahentów centralnych
    /// </summary>
    public class DAOCennik : DAOBazowa
    {
        public ECennikNaglowek Odczytaj_DlaIdCentralne(int aIDCentralne)
        {
            // Only price lists from the system identified by Helper.cIdentyfikatorLanlaVex are
            // matched; null when none exist.
            return Session.Query<ECennikNaglowek>().Where(cn => cn.IDCennikaCentralny == aIDCentralne && cn.IdentyfikatorSystemu == Helper.cIdentyfikatorLanlaVex).FirstOrDefault();
        }

        public ECennikNaglowek Odczytaj(int aID)
        {
            // Load may return an uninitialized proxy without querying; a missing ID shows up only
            // when the proxy is first used.
            return Session.Load<ECennikNaglowek>(aID);
        }

        public void UsunPozycje(ECennikPozycja aCennikPozycja)
        {
            // There is no catch: if Delete or Commit throws, disposing the uncommitted transaction
            // rolls it back and the exception propagates.
            using (ITransaction transaction = Session.BeginTransaction())
            {
                Session.Delete(aCennikPozycja);

                transaction.Commit();
            }
        }

        public void Zapisz(ECennikNaglowek aCennik, bool aCzyUpdate)
        {
            ITransaction transaction = Session.BeginTransaction();

            try
            {
                if (aCzyUpdate)
                    Session.Update(aCennik);
                else
                    Session.Save(aCennik);

                transaction.Commit();
            }

            catch (Exception ex)
            {
                transaction.Rollback();

                throw new DAOException(Bledy.BladZapisuCennika, ex);
            }
        }

        public IQueryable<ECennikNaglowek> DajNieuzywaneUkryteCenniki(int aIleDni = 3)
        {
            // The cutoff counts back from the local clock: with aIleDni 3 at noon on a Friday,
            // only lists last updated by noon on Tuesday qualify.
            var dataOstModyfikacji = DateTime.Now.AddDays(-aIleDni);
            // Returned unexecuted, so the caller can add filters but must enumerate it while this
            // session is still open.
            return Session.Query<ECennikNaglowek>().Where(x => x.WSKUS == 1 && x.IdentyfikatorSystemu == Helper.cIdentyfikatorLanlaVex && x.DataGodzAktualizacji <= dataOstModyfikacji);
        }

        public void UsunCennikZPozycjami(int aIdCennika, int aIdFirmy, bool aZewnTransakcja = false)
        {
            ITransaction transakcja = null;

            try
            {
                if (!aZewnTransakcja)
                {
                    transakcja = Session.BeginTransaction();
                }

                // Lines are deleted before their header so that no line row is left referencing a
                // removed header; both statements touch only the given firm.
                string sql = " DELETE FROM CNKP WHERE IDCNKN= :idNaglowka AND IDFIRM = :idFirmy";
                var sqlQuery = Session.CreateSQLQuery(sql);
                sqlQuery.SetInt32("idNaglowka", aIdCennika);
                sqlQuery.SetInt32("idFirmy", aIdFirmy);
                sqlQuery.ExecuteUpdate();

                sql = " DELETE FROM CNKN  WHERE ID= :idNaglowka AND IDFIRM = :idFirmy";
                sqlQuery = Session.CreateSQLQuery(sql);
                sqlQuery.SetInt32("idNaglowka", aIdCennika);
                sqlQuery.SetInt32("idFirmy", aIdFirmy);
                sqlQuery.ExecuteUpdate();

                if (!aZewnTransakcja)
                {
                    transakcja.Commit();
                }
            }
            catch
            {
                if (!aZewnTransakcja)
                {
                    transakcja.Rollback();
                }

                // A plain rethrow keeps the original stack trace; with an external transaction the
                // caller must roll back.
                throw;
            }
        }
    }
}
