/*
 * Manages a queue of EDI messages (EKomunikatEdi) keyed by a string GUID. It reads through LINQ on
 * the session inherited from DAOBazowa and changes rows of table klkd with native SQL. Status 1
 * marks a waiting message. Each write opens and ends its own transaction and rethrows failures as
 * DAOException.
 */
using System;
using System.Collections.Generic;
using NHibernate;
using NHibernate.Linq;
using System.Linq;
using Wspolny.DAL.Entities;

namespace Wspolny.DAL.DAO
{
    /// <summary>
    /// Klasa DAO do obsługi kolejki komunikatów EDI.
    /// </summary>
    public class DAOKomunikatEdi : DAOBazowa
    {
        public EKomunikatEdi Odczytaj(String aGuid)
        {
             // Returns null when no message has this GUID.
             return Session.Query<EKomunikatEdi>().Where(k => k.Guid == aGuid).FirstOrDefault();
        }

        public List<String> KomunikatyOczekujace()
        {
            // Returns only the GUIDs, lowest id first, ignoring Priorytet; the object variant
            // below sorts by priority first.
            return Session.Query<EKomunikatEdi>().Where(k => k.Status == 1).OrderBy(k => k.Id).Select(k => k.Guid).ToList();
        }

        public IOrderedQueryable<EKomunikatEdi> KomunikatyOczekujaceObj()
        {
            // A deferred query: messages (Id 3, Priorytet 2), (Id 1, Priorytet 2) and (Id 5,
            // Priorytet 1) come out as 5, 1, 3.
            return Session.Query<EKomunikatEdi>().Where(x => x.Status == 1).OrderBy(x=> x.Priorytet).ThenBy(x=>x.Id);
        }

        public Int32 LiczbaKomunikatowOczekujacych()
        {
            // Counts the pending messages (status 1) with a nonzero id.
            return Session.Query<EKomunikatEdi>().Where(k => k.Id != 0 && k.Status == 1).Count();
        }

        public void ZmienStatus(String aGuid, Int32 aStatus)
        {
            ITransaction trans = Session.BeginTransaction();
            try
            {
                // Any status value is accepted, and every row with this GUID is updated; an
                // unknown GUID changes nothing and raises no error.
                var sqlQuery = Session.CreateSQLQuery("update klkd set dokst = :status where dokid = :guid");
                sqlQuery.SetInt32("status", aStatus);
                sqlQuery.SetString("guid", aGuid);
                sqlQuery.ExecuteUpdate();
                trans.Commit();
            }
            catch (Exception e)
            {
                trans.Rollback();
                throw new DAOException("Błąd zmiany statusu komunikatu w kolejce", e);
            }
        }

        public void Usun(String aGuid)
        {
            ITransaction trans = Session.BeginTransaction();
            try
            {
                var sqlQuery = Session.CreateSQLQuery("delete from klkd where dokid = :guid");
                sqlQuery.SetString("guid", aGuid);
                sqlQuery.ExecuteUpdate();
                trans.Commit();
            }
            catch (Exception e)
            {
                trans.Rollback();
                throw new DAOException("Błąd podczas usuwania komunikatu z kolejki", e);
            }
        }

        public void ZwiekszLicznikBledow(String aGuid)
        {
            ITransaction trans = Session.BeginTransaction();
            try
            {
                // The increment happens inside the statement rather than by reading the value and
                // writing it back; a NULL lbldw stays NULL, because NULL + 1 is NULL in SQL.
                var sqlQuery = Session.CreateSQLQuery("update klkd set lbldw = (lbldw + 1) where dokid = :guid");
                sqlQuery.SetString("guid", aGuid);
                sqlQuery.ExecuteUpdate();
                trans.Commit();
            }
            catch (Exception e)
            {
                trans.Rollback();
                throw new DAOException("Błąd podczas zwiększania licznika błedów", e);
            }
        }

        public void Zapisz(EKomunikatEdi aKomunikat)
        {
            ITransaction trans = Session.BeginTransaction();
            try
            {
                // Save inserts the message through the entity mapping inside this method's own
                // transaction.
                Session.Save(aKomunikat);
                trans.Commit();
            }
            catch (Exception e)
            {
                trans.Rollback();
                throw new DAOException("Błąd podczas zapisywania komunikatu", e);
            }
        }
    }
}
