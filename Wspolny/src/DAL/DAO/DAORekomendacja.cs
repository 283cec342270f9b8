/*
 * Stores and deletes recommendation rows through an NHibernate session, scoped by a retail point
 * id that each instance reads from DAOInfoPunktuDetalicznego when it is constructed.
 * ZapiszRekomendacje first deletes stored rows for every KATID in the incoming list, then saves
 * the list and records a last-modification parameter through a separate DAOParametr session. The
 * UsunRekomendacje overloads either open their own transaction or, when the flag is true, run
 * inside one the caller already holds. The list overload and ZapiszRekomendacje use that flag so
 * that many single deletes join one transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NHibernate;
using NHibernate.Linq;
using Wspolny.DAL.Entities;
using Wspolny.Pomocnicze;

namespace Wspolny.DAL.DAO
{
    /// <summary>
    /// Klasa, która obsługuje podstawowe czynności z tabelą ERekomendacja
    /// </summary>
    public class DAORekomendacja : DAOBazowa
    {
        /// <summary>
        /// Filled by both constructors; used as the IDFIRM filter in UsunStareRekomendacje and as
        /// the point id for the parameter write.
        /// </summary>
        public int IdPunktuDetalicznego;

        public DAORekomendacja()
        {
            // The info DAO is disposed right after reading, so only the id is kept.
            using (DAOInfoPunktuDetalicznego db = new DAOInfoPunktuDetalicznego())
            {
                IdPunktuDetalicznego = db.DajInfo().Id;
            }
        }

        public DAORekomendacja(ISession aSesjaZewn) : base(aSesjaZewn)
        {
            // The session passed in goes to the base, but the point id is still read through a
            // separately created info DAO.
            using (DAOInfoPunktuDetalicznego db = new DAOInfoPunktuDetalicznego())
            {
                IdPunktuDetalicznego = db.DajInfo().Id;
            }
        }

        /// <summary>
        /// Bazowy obiekt IQueryable rekomendacji
        /// </summary>
        public IQueryable<ERekomendacja> RekomendacjaIQ()
        {
            // Unfiltered query; callers add their own Where clauses, and nothing here restricts it
            // by point or system.
            return Session.Query<ERekomendacja>();
        }

        /// <summary>
         /// Metoda służąca do zapisu rekomendacji otrzymanych z CenterMedu
         /// </summary>
         /// <param name="rekomendacjaList">lista rekomendacji które należy zapisać</param>
        public void ZapiszRekomendacje(List<ERekomendacja> rekomendacjaList)
        {
            // Two sessions, each with its own transaction, so the commits are not one atomic unit;
            // the parameter transaction commits before this one.
            using (ITransaction tx = Session.BeginTransaction())
            using (DAOParametr db = new DAOParametr())
            using (ITransaction txParam = db.Session.BeginTransaction())
            {
                try
                {
                    // Distinct avoids repeated deletes, e.g. KATIDs 5, 5, 7 give one delete for 5
                    // and one for 7.
                    foreach (int idZewn in rekomendacjaList.Select(s => s.KATID).Distinct().ToList())
                    {
                        // A delete runs only if a row with positive ID exists for that KATID;
                        // passing true keeps it inside tx.
                        if (RekomendacjaIQ().Any(a => a.IDSYS == Helper.cIdentyfikatorLanlaVex && a.KATID == idZewn && a.ID > 0))
                            UsunRekomendacje(idZewn, true);
                    }
                    foreach (ERekomendacja rekomendacja in rekomendacjaList)
                    {
                        Session.SaveOrUpdate(rekomendacja);
                    }

                    // Stores the current local time as this point's last modification, only after
                    // all rows were saved.
                    db.UstawWartoscParametru(IdPunktuDetalicznego, ParametryAOW.Rekomendacje.LastModificationDate, DateTime.Now, true);
                    txParam.Commit();
                    tx.Commit();
                }
                catch (Exception ex)
                {
                    // A failing rollback is swallowed so that the exception from the save is what
                    // reaches the caller.
                    try
                    {
                        tx.Rollback();
                        txParam.Rollback();
                    }
                    catch (Exception) { }
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Metoda służąca do usuwania rekomendacji na podstawie parametrów zewnetrznych
        /// </summary>
        /// <param name="idZewn">KATID z CM</param>
        public void UsunRekomendacje(int idZewn, bool aZewnTransakcja = false)
        {
            ITransaction tx = null;
            try
            {
                // With the flag true, tx stays null and the caller must already have an open
                // transaction and handle commit and rollback.
                if (!aZewnTransakcja)
                    tx = Session.BeginTransaction();
                // A bulk HQL delete goes straight to the database, so entities already loaded in
                // this session are not updated by it.
                Session.CreateQuery("DELETE FROM ERekomendacja WHERE IDSYS = 65 AND KATID = :KATID")
                    .SetParameter("KATID", idZewn)
                    .ExecuteUpdate();
                if (!aZewnTransakcja)
                    tx.Commit();
            }
            catch (Exception ex)
            {
                if (!aZewnTransakcja)
                    tx.Rollback();
                throw ex;
            }
        }

        /// <summary>
        /// Metoda służąca do usuwania rekomendacji na podstawie parametrów zewnetrznych
        /// </summary>
        /// <param name="idList">KATID z CM</param>
        public void UsunRekomendacje(List<int> idList)
        {
            using (ITransaction tx = Session.BeginTransaction())
            {
                try
                {
                    foreach (int idZewn in idList)
                    {
                        // Each delete joins tx, so a failure on any id rolls back the deletes done
                        // for earlier ids; an empty list just commits.
                        UsunRekomendacje(idZewn, true);
                    }
                    tx.Commit();
                }
                catch (Exception ex)
                {
                    tx.Rollback();
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Metoda służąca do usuwania przeterminowanych rekomendacji
        /// </summary>
        public void UsunStareRekomendacje()
        {
            using (ITransaction tx = Session.BeginTransaction())
            {
                try
                {
                    // Only rows with an end date DATDO earlier than now are removed; rows with a
                    // null DATDO and the row with ID 0 are kept.
                    Session.CreateQuery("DELETE FROM ERekomendacja WHERE ID <> 0 AND IDSYS = 65 AND IDFIRM = :IDFIRM AND DATDO IS NOT NULL AND DATDO < :DATDO")
                        .SetParameter("IDFIRM", IdPunktuDetalicznego)
                        .SetParameter("DATDO", DateTime.Now)
                        .ExecuteUpdate();
                        
                    tx.Commit();
                }
                catch (Exception ex)
                {
                    tx.Rollback();
                    throw ex;
                }
            }
        }
    }
}
