/*
 * Reads and writes product group headers (EGrupaNaglowek) and group positions (EGrupaPozycja)
 * through the stateless NHibernate session it inherits. It uses Criteria lookups, HQL bulk
 * deletes, native SQL updates and plain ADO.NET readers on the session connection. Each write
 * method either wraps its one statement in its own transaction or, when aZewnTransakcja is true,
 * runs inside a transaction the caller already opened, for example with OtworzTransakcje, which
 * the caller then ends with ZatwierdzTransakcje or WycofajTransakcje. The write methods never read
 * or change _tx. Each write failure is rethrown as DAOException wrapping the original exception,
 * after rolling back any transaction the method opened itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Text;
using FirebirdSql.Data.FirebirdClient;
using NHibernate;
using NHibernate.Criterion;
using NHibernate.Linq;
using NHibernate.Transform;
using Wspolny.DAL.Entities;
using Wspolny.Definicje;
using Wspolny.Zasoby;

namespace Wspolny.DAL.DAO
{
    /// <summary>
    /// Klasa DAO do obsługi grup towaowych
    /// </summary>
    public class DAOGrupa : DAOBazowaBezStan
    {

        /// <summary>
        /// Transakcja
        /// </summary>
        private ITransaction _tx;

        /// <summary>
        /// Rozpoczyna nową transakcję
        /// </summary>
        public void OtworzTransakcje()
        {
            // The transaction is kept in _tx so a caller can run several write methods with
            // aZewnTransakcja = true and end them all together; calling this again before a commit
            // or rollback replaces the stored reference.
            _tx = Session.BeginTransaction();
        }

        /// <summary>
        /// Zatwierdza transakcję
        /// </summary>
        public void ZatwierdzTransakcje()
        {
            // Requires a prior OtworzTransakcje; after the commit _tx is cleared so
            // CzyTransakcjaAktywna reports false.
            _tx.Commit();
            _tx = null;
        }

        /// <summary>
        /// Wycofuje rozpoczętą transakcję
        /// </summary>
        public void WycofajTransakcje()
        {
            // Same precondition as the commit; clearing _tx afterwards makes CzyTransakcjaAktywna
            // report false.
            _tx.Rollback();
            _tx = null;
        }

        /// <summary>
        /// Czy transakcja jest aktywna
        /// </summary>
        /// <returns>jeśli transakcja jest aktywna to jest true. Inaczej jest false</returns>
        public Boolean CzyTransakcjaAktywna()
        {
            // The null check runs first, so a transaction that was never opened, or was already
            // committed or rolled back through this class, reads as inactive without touching
            // IsActive.
            return _tx != null && _tx.IsActive == true;
        }
        public IQueryable<EGrupaNaglowek> GetGrupyNaglowki()
        {
            // Returns a deferred LINQ query; nothing is read until the caller enumerates it, so
            // the session must still be open at that point.
            return Session.Query<EGrupaNaglowek>();
        }
        public IList<EGrupaPozycja> DajWszystkiePozycjeGrupy(int idGrupy, int? idSystemu, int idFirmy)
        {
            ICriteria query = Session.CreateCriteria<EGrupaPozycja>();
            // All three conditions are combined with AND: header id, company and system id must
            // all match.
            query.Add(Restrictions.Eq("IDNaglowka", idGrupy))
                .Add(Restrictions.Eq("IDFIRM", idFirmy))
                .Add(Restrictions.Eq("IDSystemu", idSystemu));

            return query.List<EGrupaPozycja>();
        }
        /// <summary>
        /// Informacja, czy taka grupa istnieje
        /// </summary>
        /// <param name="aIDCentralny">id centralny grupy</param>
        /// <param name="aIdSystemu">id systemu</param>
        /// <returns>true jeżeli istnieje</returns>
        public Boolean CzyGrupaIstniejeIDCentralny(int aIDCentralny, int aIdSystemu)
        {
            ICriteria query = Session.CreateCriteria<EGrupaNaglowek>();
            // Counts headers matching both external id and system id; any count above zero,
            // duplicates included, gives true.
            query.Add(Restrictions.Eq("IDZewn", aIDCentralny));
            query.Add(Restrictions.Eq("IDSystemu", aIdSystemu));

            int count = query.SetProjection(Projections.Count("ID"))
                .UniqueResult<int>();
            return count > 0;
        }

        public EGrupaNaglowek DajNaglowekIDCentralny(int aIDCentralny, int aIdSystemu)
        {
            ICriteria query = Session.CreateCriteria<EGrupaNaglowek>();
            query.Add(Restrictions.Eq("IDZewn", aIDCentralny));
            query.Add(Restrictions.Eq("IDSystemu", aIdSystemu));
            // Unlike CzyGrupaIstniejeIDCentralny, this also requires WSKUS to be 0 or null, so a
            // header with another WSKUS value is counted by the existence check but not returned
            // here.
            query.Add(Restrictions.Or(Restrictions.Eq("WSKUS", 0), Restrictions.IsNull("WSKUS")));
            // Loads every match and takes the first; with no match the result is null, and with
            // several the order is whatever the database returns.
            return query.List<EGrupaNaglowek>().FirstOrDefault();
            
        }

        public Dictionary<Int32, Int32> DajSlownikTowarLokalnyCKT()
        {
            Dictionary<Int32, Int32> output = new Dictionary<Int32, Int32>();
            // The command runs directly on the session's connection, outside the NHibernate query
            // API.
            DbCommand cmd = Session.Connection.CreateCommand();
            cmd.CommandType = CommandType.Text;
            // Rows are kept only with a positive ID, a positive non-null IDCTOWR and WSKUS = 0;
            // the map goes from IDCTOWR (key) to the local ID (value).
            cmd.CommandText = "SELECT t.ID, t.IDCTOWR FROM TOWR t WHERE t.ID>0 AND t.IDCTOWR IS NOT NULL AND t.IDCTOWR>0 AND t.WSKUS=0";
            IDataReader read = cmd.ExecuteReader();
            // When two rows share an IDCTOWR, only the first one read is kept: rows (5, 100) then
            // (9, 100) give {100: 5}. There is no ORDER BY, so which row comes first depends on
            // the database.
            while (read.Read())
            if (!output.ContainsKey(read.GetInt32(1)))
            {
                output.Add(read.GetInt32(1), read.GetInt32(0));
            }
            return output;
        }
        public Dictionary<String, Int32> DajSlownikTowarLokalnyBLOZ()
        {
            Dictionary<String, Int32> output = new Dictionary<String, Int32>();
            DbCommand cmd = Session.Connection.CreateCommand();
            cmd.CommandType = CommandType.Text;
            // Rows whose BLOZ07 is '0000000' are excluded, and so are rows where it is NULL,
            // because NULL <> '0000000' is not true in SQL.
            cmd.CommandText = "SELECT t.ID, t.BLOZ07 FROM TOWR t WHERE t.ID>0 AND t.BLOZ07<>'0000000' AND t.WSKUS=0";
            IDataReader read = cmd.ExecuteReader();
            // Keys are compared exactly with the default ordinal comparer, with no trimming; for a
            // repeated code only the first ID read is kept.
            while (read.Read())
                if (!output.ContainsKey(read.GetString(1)))
                {
                    output.Add(read.GetString(1), read.GetInt32(0));
                }
            return output;
        }
        /// <summary>
        /// Informacja, czy dana pozycja grupy istnieje
        /// </summary>
        /// <param name="aIDGrupy">id grupy</param>
        /// <param name="aIDTowaruLok">id towaru lokalnego</param>
        /// <returns>true jeżeli istnieje</returns>
        public Boolean CzyPozycjaGrupyIstnieje(Int32 aIDGrupy, int aIDTowaruLok)
        {
            // Looks up a position by local product id within the group only, with no company or
            // system filter, unlike DajWszystkiePozycjeGrupy.
            ICriteria query = Session.CreateCriteria<EGrupaPozycja>();
            query.Add(Restrictions.Eq("IDNaglowka", aIDGrupy));
            query.Add(Restrictions.Eq("IDTowaruLokalnego", aIDTowaruLok));

            int count = query.SetProjection(Projections.Count("ID"))
                .UniqueResult<int>();
            return count > 0;
        }
        public Boolean CzyPozycjaGrupyIstniejeIDCKT(Int32 aIDGrupy, int aIDTowaruCKT)
        {
            // Same existence check as above, but matches the CKT product id instead of the local
            // one.
            ICriteria query = Session.CreateCriteria<EGrupaPozycja>();
            query.Add(Restrictions.Eq("IDNaglowka", aIDGrupy));
            query.Add(Restrictions.Eq("IDTowaruCKT", aIDTowaruCKT));

            int count = query.SetProjection(Projections.Count("ID"))
                .UniqueResult<int>();
            return count > 0;
        }
        public Boolean CzyPozycjaGrupyIstniejeBLOZ7(Int32 aIDGrupy, String aBLOZ07)
        {
            // Same existence check, matching the BLOZ07 code exactly as given.
            ICriteria query = Session.CreateCriteria<EGrupaPozycja>();
            query.Add(Restrictions.Eq("IDNaglowka", aIDGrupy));
            query.Add(Restrictions.Eq("BLOZ07", aBLOZ07));

            int count = query.SetProjection(Projections.Count("ID"))
                .UniqueResult<int>();
            return count > 0;
        }

        public EGrupaPozycja DajPozycjeGrupy(int aIDGrupy, int aIDTowaruLok)
        {
            // Returns null when the group has no position for the product; if several match, the
            // first row returned is used.
            ICriteria query = Session.CreateCriteria<EGrupaPozycja>();
            query.Add(Restrictions.Eq("IDNaglowka", aIDGrupy));
            query.Add(Restrictions.Eq("IDTowaruLokalnego", aIDTowaruLok));
            return query.List<EGrupaPozycja>().FirstOrDefault();
        }

        public EGrupaPozycja DajPozycjeGrupyIDCKT(int aIDGrupy, int aIDTowaruCKT)
        {
            // Same as the local-id lookup, matching IDTowaruCKT instead.
            ICriteria query = Session.CreateCriteria<EGrupaPozycja>();
            query.Add(Restrictions.Eq("IDNaglowka", aIDGrupy));
            query.Add(Restrictions.Eq("IDTowaruCKT", aIDTowaruCKT));
            return query.List<EGrupaPozycja>().FirstOrDefault();
        }
        public EGrupaPozycja DajPozycjeGrupyBLOZ07(int aIDGrupy, string aBLOZ07)
        {
            // Same lookup keyed on the BLOZ07 code.
            ICriteria query = Session.CreateCriteria<EGrupaPozycja>();
            query.Add(Restrictions.Eq("IDNaglowka", aIDGrupy));
            query.Add(Restrictions.Eq("BLOZ07", aBLOZ07));
            return query.List<EGrupaPozycja>().FirstOrDefault();
        }

        public EGrupaPozycja DajPozycjeGrupy(int aIDGrupy, int? aIDTowaruLok, int aIDTowaruCKT, String aBLOZ07)
        {
            // critBloz matches a position whose CKT id or BLOZ07 code equals the given value.
            ICriterion critBloz = Restrictions.Or(Restrictions.Eq("IDTowaruCKT", aIDTowaruCKT), Restrictions.Eq("BLOZ07", aBLOZ07));
            ICriterion critOr = Restrictions.Or(Restrictions.Eq("IDTowaruLokalnego", aIDTowaruLok), critBloz);
            ICriterion critGrp = Restrictions.Eq("IDNaglowka", aIDGrupy);

            ICriterion critFinalny = null;
            // With a local product id, a position matches on its local id, CKT id or BLOZ07;
            // without one, the local id drops out of the OR. For example (7, null, 100, X) finds
            // positions of group 7 with IDTowaruCKT 100 or BLOZ07 X.
            if (aIDTowaruLok.HasValue) critFinalny = Restrictions.And(critGrp, critOr);
            else critFinalny = Restrictions.And(critGrp, critBloz);

            ICriteria query = Session.CreateCriteria<EGrupaPozycja>();
            query.Add(critFinalny);
            // Different positions can match different branches of the OR; the first row returned
            // is used, with no ordering.
            return query.List<EGrupaPozycja>().FirstOrDefault();
        }


        public EGrupaNaglowek DajKategorie(int kategoriaID)
        {
            ICriteria query = Session.CreateCriteria<EGrupaNaglowek>();
            // Looks up a header by external id with a fixed system id and, unlike
            // DajNaglowekIDCentralny, applies no WSKUS condition.
            query.Add(Restrictions.Eq("IDZewn", kategoriaID));
            query.Add(Restrictions.Eq("IDSystemu", 69));
            return query.List<EGrupaNaglowek>().FirstOrDefault();
        }

        public void DodajGrupe(EGrupaNaglowek aGrupa, bool aZewnTransakcja = false)
        {
            ITransaction trans = null;
            try
            {
                // With aZewnTransakcja true, the insert joins whatever transaction the caller
                // holds on the session and leaves commit or rollback to the caller; otherwise the
                // method commits or rolls back its own transaction.
                if (!aZewnTransakcja)
                    trans = Session.BeginTransaction();
                // A stateless session writes the row at once, with no first-level cache or change
                // tracking.
                Session.Insert(aGrupa);
                if (!aZewnTransakcja)
                    trans.Commit();
            }
            catch (Exception e)
            {
                if (!aZewnTransakcja)
                    trans.Rollback();
                // The original exception is kept as the inner exception; the message comes from
                // the Bledy resources.
                throw new DAOException(Bledy.BladZapisuGrupy, e);
            }
        }

        public void ZapiszGrupeOld(EGrupaNaglowek aGrupa, bool aZewnTransakcja = false)
        {
            ITransaction trans = null;
            try
            {
                if (!aZewnTransakcja)
                    trans = Session.BeginTransaction();
                // Updates every mapped column of the entity through the session, while ZapiszGrupe
                // writes only a fixed list of columns through SQL.
                Session.Update(aGrupa);
                if (!aZewnTransakcja)
                    trans.Commit();
            }
            catch (Exception e)
            {
                if (!aZewnTransakcja)
                    trans.Rollback();
                throw new DAOException(Bledy.BladZapisuGrupy, e);
            }
        }

        public void ZapiszGrupe(EGrupaNaglowek aGrupa, bool aZewnTransakcja = false)
        {
            ITransaction trans = null;
            try
            {
                if (!aZewnTransakcja)
                    trans = Session.BeginTransaction();

                // Native SQL on GRPN keyed on both company and id; if no row matches, nothing is
                // updated and no error is raised.
                var strQuery = Session.CreateSQLQuery(@" update GRPN " +
                    " set " +
                    " nazwa = :nazwa" +
                    ", grptp = :grptp" +
                    ", idzewn=:idzewn" +
                    ", wskus=:wskus" +
                    ", idsys=:idsys" +
                    ", idgrpn=:idgrpn" +
                    "  where idfirm=:idfirm and id=:id ");
                strQuery.SetString("nazwa", aGrupa.Nazwa);
                strQuery.SetInt32("grptp", aGrupa.TypGrupy);
                strQuery.SetInt32("idzewn", (int)aGrupa.IDZewn);
                // A null WSKUS or IDGRPN is written as 0, not as NULL.
                strQuery.SetInt32("wskus", aGrupa.WSKUS.GetValueOrDefault());
                // A null system id falls back to Helper.cIdentyfikatorLanlaVex.
                strQuery.SetInt32("idsys", (int)(aGrupa.IDSystemu.HasValue ? aGrupa.IDSystemu : Helper.cIdentyfikatorLanlaVex));
                strQuery.SetInt32("idgrpn", aGrupa.IDGRPN.GetValueOrDefault());
                strQuery.SetInt32("idfirm", aGrupa.IDFIRM);
                strQuery.SetInt32("id", aGrupa.ID);
                // The number of affected rows is not checked.
                strQuery.ExecuteUpdate();
                if (!aZewnTransakcja)
                    trans.Commit();
            }
            catch (Exception e)
            {
                if (!aZewnTransakcja)
                    trans.Rollback();
                throw new DAOException(Bledy.BladZapisuGrupy, e);
            }
        }

        public void DodajPozycjeGrupy(EGrupaPozycja aGrupaPozycja, bool aZewnTransakcja = false)
        {
            ITransaction trans = null;
            try
            {
                if (!aZewnTransakcja)
                    trans = Session.BeginTransaction();
                // Same transaction handling as DodajGrupe; a failure is reported with the
                // position-specific message from Bledy.
                Session.Insert(aGrupaPozycja);
                if (!aZewnTransakcja)
                    trans.Commit();
            }
            catch (Exception e)
            {
                if (!aZewnTransakcja)
                    trans.Rollback();
                throw new DAOException(Bledy.BladZapisuPozycjiGrupy, e);
            }
        }

        public void ZapiszPozycjeGrupy(EGrupaPozycja aGrupaPozycja, bool aZewnTransakcja = false)
        {
            ITransaction trans = null;
            try
            {
                if (!aZewnTransakcja)
                    trans = Session.BeginTransaction();
                StringBuilder sbQuery = new StringBuilder();
                // The statement is built as text: numeric values are concatenated directly, and
                // BLOZ07 is the only bound parameter.
                sbQuery.Append("update GRPP set");
                sbQuery.Append(" IDGRPN=" + aGrupaPozycja.IDNaglowka.ToString());
                sbQuery.Append(", FNFIRM=" + aGrupaPozycja.FNFIRM.ToString());
                sbQuery.Append(", IDTOWR=" + aGrupaPozycja.IDTowaruLokalnego.ToString());
                sbQuery.Append(", IDPERS=" + aGrupaPozycja.IDPers.ToString());
                sbQuery.Append(", IDPRDC=" + aGrupaPozycja.IDProducenta.ToString());
                sbQuery.Append(", IDDOST=" + aGrupaPozycja.IDDostawcy.ToString());
                sbQuery.Append(", LP=" + aGrupaPozycja.Lp.ToString());
                // IDCTOWR, IDSYS and BLOZ7 are added only when they have a value, so a null or
                // empty value leaves the stored column unchanged instead of clearing it.
                if (aGrupaPozycja.IDTowaruCKT.HasValue) sbQuery.Append(", IDCTOWR=" + aGrupaPozycja.IDTowaruCKT.ToString());
                if (aGrupaPozycja.IDSystemu.HasValue) sbQuery.Append(", IDSYS=" + aGrupaPozycja.IDSystemu.ToString());
                if (!String.IsNullOrEmpty(aGrupaPozycja.BLOZ07)) sbQuery.Append(", BLOZ7=:bloz7");
                // As in ZapiszGrupe, the row is chosen by both ID and IDFIRM.
                sbQuery.Append(String.Format(" where ID = {0} and IDFIRM = {1}", aGrupaPozycja.ID, aGrupaPozycja.IDFIRM));
                var strQuery = Session.CreateSQLQuery(sbQuery.ToString());
                // The parameter is bound under the same condition that put :bloz7 into the text;
                // if the two conditions drifted apart, the query would fail on a missing or unused
                // parameter.
                if (!String.IsNullOrEmpty(aGrupaPozycja.BLOZ07)) strQuery.SetString("bloz7", aGrupaPozycja.BLOZ07);
                strQuery.ExecuteUpdate();
                if (!aZewnTransakcja)
                    trans.Commit();
            }
            catch (Exception e)
            {
                if (!aZewnTransakcja)
                    trans.Rollback();
                throw new DAOException(Bledy.BladZapisuPozycjiGrupy, e);
            }
        }

        public void UsunPozycjeGrupyCKT(Int32 aIDGrupy, Int32 aIDTowaruCKT, bool aZewnTransakcja = false)
        {
            ITransaction trans = null;
            try
            {
                if (!aZewnTransakcja)
                    trans = Session.BeginTransaction();
                // HQL bulk delete on the mapped entity: it removes every position of the group
                // with this CKT id without loading them.
                String s = "DELETE FROM EGrupaPozycja pozycja WHERE pozycja.IDNaglowka= :idGrupy AND pozycja.IDTowaruCKT= :idTowaruCKT";
                IQuery q = Session.CreateQuery(s);
                q.SetInt32("idGrupy", aIDGrupy);
                q.SetInt32("idTowaruCKT", aIDTowaruCKT);

                q.ExecuteUpdate();
                if (!aZewnTransakcja)
                    trans.Commit();
            }
            catch (Exception e)
            {
                if (!aZewnTransakcja)
                    trans.Rollback();
                throw new DAOException(Bledy.BladZapisuPozycjiGrupy, e);
            }
        }
        public void UsunPozycjeGrupyBLOZ7(Int32 aIDGrupy, String aBLOZ07, bool aZewnTransakcja= false)
        {
            ITransaction trans = null;
            try
            {
                if (!aZewnTransakcja)
                    trans = Session.BeginTransaction();
                // Removes every position of the group whose BLOZ07 equals the given code exactly.
                String s = "DELETE FROM EGrupaPozycja pozycja WHERE pozycja.IDNaglowka= :idGrupy AND pozycja.BLOZ07= :bloz07";
                IQuery q = Session.CreateQuery(s);
                q.SetInt32("idGrupy", aIDGrupy);
                q.SetString("bloz07", aBLOZ07);
                q.ExecuteUpdate();
                if (!aZewnTransakcja)
                    trans.Commit();
            }
            catch (Exception e)
            {
                if (!aZewnTransakcja)
                    trans.Rollback();
                throw new DAOException(Bledy.BladZapisuPozycjiGrupy, e);
            }
        }
        public void UsunPozycjeGrupy(Int32 aIDGrupy, Int32 aIDTowaruLokalnego, bool aZewnTransakcja = false)
        {
            ITransaction trans = null;
            try
            {
                if (!aZewnTransakcja)
                    trans = Session.BeginTransaction();
                // Removes every position of the group that refers to this local product.
                String s = "DELETE FROM EGrupaPozycja pozycja WHERE pozycja.IDNaglowka= :idGrupy AND pozycja.IDTowaruLokalnego= :IDTowaruLokalnego";
                IQuery q = Session.CreateQuery(s);
                q.SetInt32("idGrupy", aIDGrupy);
                q.SetInt32("IDTowaruLokalnego", aIDTowaruLokalnego);
                q.ExecuteUpdate();
                if (!aZewnTransakcja)
                    trans.Commit();
            }
            catch (Exception e)
            {
                if (!aZewnTransakcja)
                    trans.Rollback();
                throw new DAOException(Bledy.BladZapisuPozycjiGrupy, e);
            }
        }

        public void UsunPozycjeGrupy(Int32 aIDGrupy, bool aZewnTransakcja = false)
        {
            ITransaction trans = null;
            try
            {
                if (!aZewnTransakcja)
                    trans = Session.BeginTransaction();
                // Empties the whole group: every position with this header id is removed, for any
                // company.
                String s = "DELETE FROM EGrupaPozycja pozycja WHERE pozycja.IDNaglowka= :idGrupy";
                IQuery q = Session.CreateQuery(s);
                q.SetInt32("idGrupy", aIDGrupy);
                q.ExecuteUpdate();
                if (!aZewnTransakcja)
                    trans.Commit();
            }
            catch (Exception e)
            {
                if (!aZewnTransakcja)
                    trans.Rollback();
                throw new DAOException(Bledy.BladZapisuPozycjiGrupy, e);
            }
        }

        public void UsunPozycje(Int32 aID, Int32 aIDFIRM, bool aZewnTransakcja = false)
        {
            ITransaction trans = null;
            try
            {
                if (!aZewnTransakcja)
                    trans = Session.BeginTransaction();
                // Deletes one position by its own id and company, whatever group it belongs to.
                String s = "DELETE FROM EGrupaPozycja pozycja WHERE pozycja.ID= :id and pozycja.IDFIRM= :idFirm";
                IQuery q = Session.CreateQuery(s);
                q.SetInt32("id", aID);
                q.SetInt32("idFirm", aIDFIRM);
                q.ExecuteUpdate();
                if (!aZewnTransakcja)
                    trans.Commit();
            }
            catch (Exception e)
            {
                if (!aZewnTransakcja)
                    trans.Rollback();
                throw new DAOException(Bledy.BladZapisuPozycjiGrupy, e);
            }
        }
    }
}
