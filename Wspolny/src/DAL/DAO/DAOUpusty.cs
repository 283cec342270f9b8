/*
 * Creates, closes and deletes EUknf records and their UKNP item rows, and reads ETowarLokalny and
 * EParametr rows, through the Session from DAOBazowa. ZakonczUpust closes a record by setting
 * STATS 2 and stamping DGAKT, and DajNieuzywaneUpusty later matches closed records by that stamp.
 * Writes open their own transaction unless aZewnTransakcja says the caller holds one, such as the
 * transaction OtworzTransakcje keeps in _tx. CzySaTabeleUpustow checks whether UKNF can be queried
 * at all.
 */
using System;
using System.Linq;
using System.Data;
using Wspolny.DAL.Entities;
using NHibernate;
using NHibernate.Linq;
using Wspolny.Zasoby;
using ITransaction = NHibernate.ITransaction;
using Wspolny.DTO.Ewid;

namespace Wspolny.DAL.DAO
{
    public class DAOUpusty : DAOBazowa
    {
        /// <summary>
        /// Holds the transaction from OtworzTransakcje until ZatwierdzTransakcje or
        /// WycofajTransakcje ends it and resets it to null. Both of those require OtworzTransakcje
        /// to have been called first.
        /// </summary>
        private ITransaction _tx;

        public void OtworzTransakcje()
        {
            _tx = Session.BeginTransaction();
        }

        public void ZatwierdzTransakcje()
        {
            _tx.Commit();
            _tx = null;
        }

        public void WycofajTransakcje()
        {
            _tx.Rollback();
            _tx = null;
        }

        public bool CzyTransakcjaAktywna()
        {
            // False before OtworzTransakcje and after a commit or rollback.
            return (_tx != null && _tx.IsActive);
        }

        public int ZakonczUpust(int idfirm, int idSys, int idOph, bool aZewnTransakcja = false)
        {
            // Matches by IDZEWN, IDSYS and IDFIRM. With several matches only the first one is
            // closed.
            var uknf = Session.Query<EUknf>().Where(x => x.IDZEWN == idOph && x.IDSYS == idSys && x.IDFIRM == idfirm).FirstOrDefault();
            if (uknf != null)
            {
                // STATS 2 together with DGAKT is what the second branch of DajNieuzywaneUpusty
                // looks for, so a closed record with no DATDO ages from this stamp.
                uknf.STATS = 2;
                uknf.DGAKT = DateTime.Now;
                // aZewnTransakcja is forwarded, so UpdateUknf joins the caller's transaction when
                // one is supplied.
                return UpdateUknf(uknf, aZewnTransakcja);
            }

            // Returning 0 tells the caller that no record matched, and nothing is written.
            return 0;
        }

        public IQueryable<EUknf> DajNieuzywaneUpusty(int aIleMiesiecy = 3)
        {
            // Example: aIleMiesiecy 3 puts the cutoff three months before now, keeping the time of
            // day.
            DateTime dataOstModyfikacji = DateTime.Now.AddMonths(-aIleMiesiecy);
            // Returned unexecuted: the query runs on this Session only when it is enumerated, and
            // it covers all firms.
            return Session.Query<EUknf>()
             .Where(x => x.DATDO <= dataOstModyfikacji || (x.DATDO == null && x.STATS == 2 && x.DGAKT <= dataOstModyfikacji));
        }

        public void UsunUpustZPozycjami(int aIdUpustu, int aIdFirmy, bool aZewnTransakcja = false)
        {
            ITransaction tx = null;
            try
            {
                if (!aZewnTransakcja)
                {
                    tx = Session.BeginTransaction();
                }

                var sql = "";
                // UKNP rows are deleted before their UKNF header. When this method owns the
                // transaction, both deletes commit or roll back together.
                sql = " DELETE FROM UKNP" +
                      "  WHERE IDUKNF= :idNaglowka AND IDFIRM = :idFirmy";


                var query = Session.CreateSQLQuery(sql)
                   .SetInt32("idNaglowka", aIdUpustu)
                   .SetInt32("idFirmy", aIdFirmy);

                query.ExecuteUpdate();

                sql = " DELETE FROM UKNF" +
                      "  WHERE ID= :idNaglowka AND IDFIRM = :idFirmy";


                var query2 = Session.CreateSQLQuery(sql)
                   .SetInt32("idNaglowka", aIdUpustu)
                   .SetInt32("idFirmy", aIdFirmy);

                query2.ExecuteUpdate();

                if (!aZewnTransakcja)
                {
                    tx.Commit();
                }
            }
            catch
            {
                if (!aZewnTransakcja)
                {
                    tx.Rollback();
                }

                // Rethrows the original exception unwrapped, whereas the save methods wrap errors
                // in DAOException.
                throw;
            }
        }

        public bool IsniejeUknf(int idZewn, int idSys)
        {
            // Not filtered by firm. A missing row projects to 0, which gives false.
            return Session.Query<EUknf>().Where(x => x.IDZEWN == idZewn && x.IDSYS == idSys).Select(x => x.ID).FirstOrDefault() > 0;
        }

        public int DodajUknf(EUknf uknf, bool aZewnTransakcja = false)
        {
            ITransaction tx = null;

            if (!aZewnTransakcja)
            {
                tx = Session.BeginTransaction();
            }

            try
            {
                Session.SaveOrUpdate(uknf);
                if (!aZewnTransakcja)
                {
                    tx.Commit();
                }
            }
            catch (Exception ex)
            {
                if (!aZewnTransakcja)
                {
                    tx.Rollback();
                }

                throw new DAOException(
                    "Błąd zapisu upustu (UKNF) z wygenerowanego upustu po stronie KS-OmniParm. Treść błędu: " + ex.Message);
            }

            return uknf.ID;
        }



        public int DodajPozycjeUpustuUknp(EUknp uknp, bool aZewnTransakcja = false)
        {
            ITransaction tx = null;

            if (!aZewnTransakcja)
            {
                tx = Session.BeginTransaction();
            }

            try
            {
                Session.SaveOrUpdate(uknp);
                if (!aZewnTransakcja)
                {
                    tx.Commit();
                }
            }
            catch (Exception ex)
            {
                if (!aZewnTransakcja)
                {
                    tx.Rollback();
                }

                throw new DAOException(
                    "Błąd zapisu pozycji upustu (UKNP) z wygenerowanego upustu po stronie KS-OmniParm. Treść błędu: " + ex.Message);
            }

            return uknp.ID;
        }

        public ETowarLokalny DajTowarLokalny(int idCkt)
        {
            // Only BLOZ07, BLOZ12, NAZWA and ID are filled in the returned object, and its other
            // properties keep their defaults. It is a new instance, not the Session's tracked
            // entity.
            return Session.Query<ETowarLokalny>().Where(x => x.IDCTOWR == idCkt && x.WSKUS == 0).Select(x => new ETowarLokalny {BLOZ07 = x.BLOZ07, BLOZ12 = x.BLOZ12, NAZWA = x.NAZWA, ID = x.ID}).FirstOrDefault();
        }

        public ETowarLokalny DajTowarLokalnyTrybBloz(string bloz)
        {
            // Same projection as DajTowarLokalny, matched on BLOZ07 instead of IDCTOWR.
            return Session.Query<ETowarLokalny>().Where(x => x.BLOZ07 == bloz && x.WSKUS == 0).Select(x => new ETowarLokalny { BLOZ07 = x.BLOZ07, BLOZ12 = x.BLOZ12, NAZWA = x.NAZWA, ID = x.ID }).FirstOrDefault();
        }

        public EParametr DajParametr(string aNazwa)
        {
            // Exact IDENT match across all firms; null when there is none.
            return Session.Query<EParametr>().Where(p => p.IDENT.Equals(aNazwa)).FirstOrDefault();
        }

        public void ZapiszParametr(EParametr aParametr, bool aZewnTransakcja = false)
        {
            ITransaction tx = null;

            if (!aZewnTransakcja)
            {
                tx = Session.BeginTransaction();
            }

            try
            {
                Session.SaveOrUpdate(aParametr);
                if (!aZewnTransakcja)
                {
                    tx.Commit();
                }

            }
            catch (Exception ex)
            {
                if (!aZewnTransakcja)
                {
                    tx.Rollback();
                }

                // The message comes from the Bledy resource with the parameter's IDENT filled in,
                // and the original exception is kept as the inner one.
                throw new DAOException(string.Format(Bledy.BladZapisuParametru, aParametr.IDENT), ex);
            }
        }

        public bool CzySaTabeleUpustow()
        {
            ITransaction tx = Session.BeginTransaction();
            try
            {
                // Works as an existence probe: any failure, such as a missing UKNF table, rolls
                // back and returns false. The count itself is read and discarded.
                using (var command = Session.Connection.CreateCommand())
                {
                    // Enlist attaches the command to the transaction's ADO.NET transaction, which
                    // providers such as SqlClient require for commands on a connection with an
                    // open transaction.
                    tx.Enlist(command);
                    command.CommandType = CommandType.Text;
                    command.CommandText = "SELECT COUNT(*) FROM UKNF";
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                        }
                    }
                }
                tx.Commit();
                return true;
            }
            catch
            {
                tx.Rollback();
                return false;
            }
        }

        private int UpdateUknf(EUknf uknf, bool aZewnTransakcja = false)
        {
            ITransaction tx = null;

            if (!aZewnTransakcja)
            {
                tx = Session.BeginTransaction();
            }

            try
            {
                // Same own-or-outer transaction pattern as DodajUknf; ZakonczUpust reaches it with
                // its own aZewnTransakcja value.
                Session.SaveOrUpdate(uknf);
                if (!aZewnTransakcja)
                {
                    tx.Commit();
                }
            }
            catch (Exception ex)
            {
                if (!aZewnTransakcja)
                {
                    tx.Rollback();
                }

                throw new DAOException(
                    "Błąd zapisu odbiorcy (PACA) podczas tworzenia MM wygenerowanego po stronie KS-OmniParm. Treść błędu: " + ex.Message);
            }

            return uknf.ID;
        }

    }
}
