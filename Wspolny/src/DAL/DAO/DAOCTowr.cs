/*
 * Looks up product records (ETowarCKT) by local ID, BLOZ07 code, central ID (IDTWDS) or NRTOW, and
 * saves them. Lookups return null or false when nothing matches, and when several rows match
 * FirstOrDefault returns whichever the query yields first. Saving can run in its own transaction
 * or join one the caller has already opened on the shared session.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Wspolny.DAL.Entities;
using NHibernate;
using NHibernate.Linq;
using Wspolny.Pomocnicze;
using Wspolny.Zasoby;

namespace Wspolny.DAL.DAO
{
    public class DAOCTowr : DAOBazowa
    {
        public DAOCTowr()
            : base()
        { }
        public DAOCTowr(ISession aSesja)
            : base(aSesja)
        { }

        public bool CzyTowarIstnieje(int aID)
        {
            return Session.Query<ETowarCKT>().Where(t => t.ID == aID).FirstOrDefault() != null;
        }

        public ETowarCKT DajTowar(int aID)
        {
            // Get returns null when no row has this ID, unlike Load, which returns a proxy.
            return Session.Get<ETowarCKT>(aID);
        }

        public bool CzyTowarIstnieje_Bloz7(String aBloz7)
        {
            return Session.Query<ETowarCKT>().Where(t => t.BLOZ07 == aBloz7).FirstOrDefault() != null;
        }

        public ETowarCKT DajTowar_Bloz7(String aBloz7)
        {
            return Session.Query<ETowarCKT>().Where(t => t.BLOZ07 == aBloz7).FirstOrDefault();
        }

        public bool CzyTowarIstnieje_IDCentralny(int aIDCentralny)
        {
            return Session.Query<ETowarCKT>().Where(t => t.IDTWDS == aIDCentralny).FirstOrDefault() != null;
        }

        /// <summary>
        /// Metoda odczytuje towar o podanym ID centralnym
        /// </summary>
        /// <param name="aIDCentralny">ID centralne towaru</param>
        /// <returns>Odczytany towar</returns>
        public ETowarCKT DajTowar_IDCentralny(int aIDCentralny)
        {
            return Session.Query<ETowarCKT>().Where(t => t.IDTWDS == aIDCentralny).FirstOrDefault();
        }

        /// <summary>
        /// Metoda odczytuje towary o podanych ID centralnych.
        /// </summary>
        /// <param name="aIDsCentralne">ID centralne towarów</param>
        /// <returns>Odczytane towary.</returns>
        public List<ETowarCKT> DajTowary_IDCentralny(List<Int32> aIDsCentralne)
        {
            // The null check drops rows without a central ID before .Value is read; Contains is
            // turned into an SQL IN list built from aIDsCentralne.
            return Session.Query<ETowarCKT>().Where(t => t.IDTWDS != null && aIDsCentralne.Contains(t.IDTWDS.Value)).ToList();
        }

        public ETowarCKT DajTowar_NRTOW(int aNRTOW)
        {
            return Session.Query<ETowarCKT>().Where(t => t.NRTOW == aNRTOW).FirstOrDefault();
        }

        /// <summary>
        /// With aTransakcjaZew true the caller owns the transaction: nothing is begun, committed or
        /// rolled back here, and a failure is only wrapped and rethrown so the caller can roll
        /// back.
        /// </summary>
        public void ZapiszTowar(ETowarCKT aTowar, bool aCzyAktualizacja = false, bool aTransakcjaZew = false)
        {
            ITransaction transaction = null;

            try
            {
                if(!aTransakcjaZew)
                    transaction = Session.BeginTransaction();

                // Update reattaches an already stored row and Save inserts a new one, so
                // aCzyAktualizacja must match whether the product already exists.
                if (aCzyAktualizacja)
                    Session.Update(aTowar);
                else
                    Session.Save(aTowar);

                if(!aTransakcjaZew)
                    transaction.Commit();
            }

            catch (Exception ex)
            {
                if(!aTransakcjaZew)
                    transaction.Rollback();

                // Every failure surfaces as DAOException, with the original exception kept as the
                // inner one.
                throw new DAOException(Bledy.BladZapisuTowaru, ex);
            }
        }
    }
}
