/*
 * Links local supplier rows in table dost to central supplier rows in cdost by matching code
 * columns, and keeps promotion rows in PRMW pointing at the linked local supplier.
 * GenerujPowiazania turns a code string into KodyPowiazan flags and runs PowiazAutomatPoKodzie
 * once for each enabled code. Each pass gathers values that are unique on both sides, writes each
 * link through ZmianaPowiazania2 and then follows it with AktualizujPowiazanieWPromocji. Methods
 * taking aTrans open and commit their own transaction when it is true; passing false makes the
 * write run in whatever transaction the caller already holds.
 */
using NHibernate;
using NHibernate.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using Wspolny.DAL.Entities;

namespace Wspolny.DAL.DAO
{
    public class DAODostawcaLokalny : DAOBazowa
    {
        private int _idPunktuDetalicznego;

        public DAODostawcaLokalny() : base()
        {
            // Both constructors read the Id from DAOInfoPunktuDetalicznego.DajInfo and dispose
            // that helper DAO as soon as the value is read.
            using (var dao = new DAOInfoPunktuDetalicznego())
            {
                _idPunktuDetalicznego = dao.DajInfo().Id;
            }
        }

        /// <summary>
        /// Same as the parameterless constructor, except that aSesjaZewn is handed to the DAOBazowa
        /// constructor.
        /// </summary>
        public DAODostawcaLokalny(ISession aSesjaZewn) : base(aSesjaZewn)
        {
            using (var dao = new DAOInfoPunktuDetalicznego())
            {
                _idPunktuDetalicznego = dao.DajInfo().Id;
            }
        }

        public IQueryable<ELokalnaBazaDostawcow> ListaDostawcaLokalny()
        {
            // Rows with ID 0 or below are left out; the query is deferred until the caller
            // enumerates it.
            return Session.Query<ELokalnaBazaDostawcow>().Where(d => d.ID > 0);
        }

        public IQueryable<ECentralnaBazaDostawcow> ListaDostawcy()
        {
            return Session.Query<ECentralnaBazaDostawcow>();
        }

        /// <summary>
        /// Returns (local id, central id) pairs from all passes combined. Passes run in a fixed
        /// order: KODHR, KODFK, NRNIP, REGON, REJP2. Each pass commits before the next one starts,
        /// so a local row linked by an earlier code no longer counts as unlinked later. Its central
        /// id is then also in the used set.
        /// </summary>
        public List<Tuple<int, int>> GenerujPowiazania(string kodyPowiazan)
        {
            List<Tuple<int, int>> powiazania = new List<Tuple<int, int>>();

            KodyPowiazan kp = new KodyPowiazan(kodyPowiazan);

            if (kp.MitariaID)
                powiazania.AddRange(PowiazAutomatPoKodzie(KodPowiazaniaDost.MITARIAID, kp));

            if (kp.IdSystemFK)
                powiazania.AddRange(PowiazAutomatPoKodzie(KodPowiazaniaDost.IDSYSTEMFK, kp));

            if (kp.NIP)
                powiazania.AddRange(PowiazAutomatPoKodzie(KodPowiazaniaDost.NIP, kp));

            if (kp.REGON)
                powiazania.AddRange(PowiazAutomatPoKodzie(KodPowiazaniaDost.REGON, kp));

            if (kp.IDRejMedyczny)
                powiazania.AddRange(PowiazAutomatPoKodzie(KodPowiazaniaDost.IDREJMEDYCZNY, kp));

            return powiazania;
        }

        /// <summary>
        /// Pairs a dost row with a cdost row when their values in one code column are equal and
        /// each value is unique on its own side. It writes each link and returns the pairs as
        /// (local id, central id). All reads and writes share one transaction that is rolled back
        /// on any error before the exception is rethrown.
        /// </summary>
        public List<Tuple<int, int>> PowiazAutomatPoKodzie(KodPowiazaniaDost kp, KodyPowiazan k)
        {
            var ckdOneUse = new Dictionary<string, int>();
            var powiazania = new List<Tuple<int, int>>();

            // Central ids already referenced by any local row; these are never handed out again,
            // so one central row stays linked to at most one local row.
            var usedCkd = new HashSet<int>();
            var localUnique = new Dictionary<string, int>();

            string fieldName = k.GetField(kp);

            ITransaction trans = Session.BeginTransaction();

            try
            {
                using (DbCommand dbCmd = Session.Connection.CreateCommand())
                {
                    // Enlisting binds the raw ADO command to the session's transaction, so its
                    // reads run inside the same transaction as the updates below.
                    trans.Enlist(dbCmd);

                    dbCmd.CommandType = CommandType.Text;
                    dbCmd.CommandText = "select idcdost from dost where idcdost is not null and idcdost > 0";

                    using (IDataReader dr = dbCmd.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            usedCkd.Add(dr.GetInt32(0));
                        }
                    }

                    // Keeps a local value only if exactly one visible (wskus=0) row with nonzero
                    // id holds it and that row is unlinked. The pattern like '_%' needs at least
                    // one character, which drops null and empty values. Each group yields one row,
                    // so the dictionary keys do not repeat.
                    dbCmd.CommandText = "select min(id) as id, " + fieldName + " from dost "
                             + " where " + fieldName + " like '_%' "
                             + " and wskus=0 and id <> 0 "
                             + " group by " + fieldName
                             + " having count(*) =1 and ((min(idcdost) is null) or (min(idcdost) = 0))";

                    using (IDataReader dr = dbCmd.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            localUnique.Add(dr.GetString(1), dr.GetInt32(0));
                        }
                    }

                    // Only for the KODHR column, central rows whose value is '000000' take no part
                    // in matching.
                    string _KODHRadd = fieldName == k.GetField(KodPowiazaniaDost.MITARIAID) ? " and KODHR <> '000000' " : "";

                    dbCmd.CommandType = CommandType.Text;
                    // Central candidates are rows with id above 0, wskus 0 or null, and a value
                    // held by exactly one such row.
                    dbCmd.CommandText = "select min(c.id) as id, " + fieldName + " from cdost c "
                             + " where c.id > 0 and " + fieldName + " like '_%'" + _KODHRadd
                             + " and (c.wskus = 0 or c.wskus is null) "
                             + " group by " + fieldName
                             + " having count(*) = 1 ";

                    using (IDataReader dr = dbCmd.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            string key = dr.GetString(1);
                            int ckd = dr.GetInt32(0);

                            // A central id is kept only if no local row uses it yet and the same
                            // value is unique locally. Example: local NRNIP '123' on row 5 only,
                            // central '123' on row 40 only, and 40 not yet used, so '123' maps to
                            // 40.
                            if (!usedCkd.Contains(ckd))
                            {
                                if (!ckdOneUse.ContainsKey(key) && localUnique.ContainsKey(key))
                                {
                                    ckdOneUse.Add(key, ckd);
                                }
                            }
                        }
                    }

                    foreach (KeyValuePair<string, int> pair in localUnique)
                    {
                        string key = pair.Key;
                        int Lckd = pair.Value;

                        // aTrans false keeps each link write, and the PRMW update that follows it,
                        // inside this method's transaction. Removing the key lets each central id
                        // be paired once.
                        if (ckdOneUse.TryGetValue(key, out int Ackd))
                        {
                            ZmianaPowiazania2(Lckd, key, Ackd, false);
                            powiazania.Add(Tuple.Create(Lckd, Ackd));
                            ckdOneUse.Remove(key);
                        }
                    }
                }

                trans.Commit();
                return powiazania;
            }
            catch
            {
                trans.Rollback();
                throw;
            }
        }

        /// <summary>
        /// aIdMitariaId is not used by this method.
        /// </summary>
        public void ZmianaPowiazania2(int aIdDostawcaLokalny, string aIdMitariaId, int aCkd, bool aTrans = true)
        {
            // Writes aCkd as given, with no mapping of zero or negative values. The raw SQL
            // bypasses any ELokalnaBazaDostawcow already loaded in the session.
            var q = Session.CreateSQLQuery("update dost set idcdost = :idcdost where id=:id")
                .SetInt32("idcdost", aCkd)
                .SetInt32("id", aIdDostawcaLokalny);

            ITransaction trans = null;

            if (aTrans)
            {
                trans = Session.BeginTransaction();
            }

            try
            {
                q.ExecuteUpdate();

                if (aTrans)
                {
                    trans.Commit();
                }
            }
            catch (Exception ex)
            {
                if (aTrans)
                {
                    trans.Rollback();
                }
                throw;
            }

            // Runs only if the dost update succeeded; with aTrans true it commits in a second,
            // separate transaction.
            AktualizujPowiazanieWPromocji(aIdDostawcaLokalny, aCkd, aTrans);
        }

        public void ZmianaPowiazania(int aIdDostawcaLokalny, int aCkd, bool aTrans = true)
        {
            ITransaction trans = null;
            // An unknown id does nothing at all, including no PRMW update.
            var dostawcaLokalny = Session.Get<ELokalnaBazaDostawcow>(aIdDostawcaLokalny);
            if (dostawcaLokalny != null)
            {
                // Zero and negative ids are both stored as 0, the unlinked state also used by the
                // queries that look for unlinked rows.
                if (aCkd > 0)
                    dostawcaLokalny.IDCDOST = aCkd;
                else
                    dostawcaLokalny.IDCDOST = 0;

                if (aTrans)
                {
                    trans = Session.BeginTransaction();
                }
                try
                {
                    // With aTrans false the change reaches the database only when the caller's
                    // transaction commits or the session flushes.
                    Session.Update(dostawcaLokalny);
                    if (aTrans)
                    {
                        trans.Commit();
                    }
                }
                catch (Exception ex)
                {
                    if (aTrans)
                    {
                        trans.Rollback();
                    }
                    throw;
                }

                AktualizujPowiazanieWPromocji(aIdDostawcaLokalny, aCkd, aTrans);
            }
        }

        /// <summary>
        /// Given a positive idCentr, every PRMW row with that idcdost gets iddost = idLok.
        /// Otherwise every PRMW row pointing at idLok is cleared. Example: (5, 40) sets iddost 5
        /// where idcdost is 40, and (5, 0) sets iddost to null where iddost is 5.
        /// </summary>
        public void AktualizujPowiazanieWPromocji(int idLok, int idCentr, bool aTrans = true)
        {
            IQuery q = null;
            if (idCentr > 0)
            {
                q = Session.CreateSQLQuery($"update PRMW set iddost = :iddost where idcdost = :idcdost")
                            .SetInt32("iddost", idLok)
                            .SetInt32("idcdost", idCentr);
            }
            else
            {
                q = Session.CreateSQLQuery($"update PRMW set iddost = null where iddost = :iddost")
                            .SetInt32("iddost", idLok);

            }

            ITransaction trans = null;
            if (aTrans)
            {
                trans = Session.BeginTransaction();
            }
            try
            {
                q.ExecuteUpdate();
                if (aTrans)
                    trans.Commit();
            }
            catch (Exception ex)
            {
                if (aTrans)
                    trans.Rollback();

                throw;
            }
        }

        public List<int> GetNiepowiazaneKartyLokalne()
        {
            // Matches the rows that UkryjNiepowiazaneKarty hides, except that it takes only ID >
            // 0, while that update filters on id <> 0.
            return Session.Query<ELokalnaBazaDostawcow>().Where(x => x.ID > 0 && x.WSKUS == 0 && (x.IDCDOST == null || x.IDCDOST == 0)).Select(x => x.ID).ToList();
        }

        public int UkryjNiepowiazaneKarty()
        {
            // Hidden rows (wskus 1) drop out of later matching, which only considers local rows
            // with wskus 0. The returned count is the number of rows updated.
            var q = Session.CreateSQLQuery("update dost set wskus = 1 where id <> 0 and wskus = 0 and (idcdost is null or idcdost = 0)");

            ITransaction trans = Session.BeginTransaction();

            try
            {
                int result = q.ExecuteUpdate();
                trans.Commit();

                return result;
            }
            catch (Exception ex)
            {
                trans.Rollback();
                throw;
            }
        }

        /// <summary>
        /// Update attaches the given entity to the session; by default it is written in its own
        /// transaction.
        /// </summary>
        public void AktualizujDostawcaLokalny(ELokalnaBazaDostawcow dostawcaLokalny, bool aTrans = true)
        {
            ITransaction trans = null;
            if (aTrans)
            {
                trans = Session.BeginTransaction();
            }

            try
            {
                Session.Update(dostawcaLokalny);

                if (aTrans)
                    trans.Commit();
            }
            catch (Exception ex)
            {
                if (aTrans)
                {
                    trans.Rollback();
                }

                throw;
            }
        }

    }

    public class KodyPowiazan
    {
        public const string MitariaIDField = "KODHR";
        public const string IdSystemFKField = "KODFK";
        public const string NIPField = "NRNIP";
        public const string REGONField = "REGON";
        public const string IDRejMedycznyField = "REJP2";

        /// <summary>
        /// KODHR matching is always enabled. The other codes are enabled when their column name
        /// occurs as a case-sensitive substring: "NRNIP;REGON" enables NIP and REGON. Null or empty
        /// input enables only KODHR.
        /// </summary>
        public KodyPowiazan(string kodyPowiazan)
        {
            MitariaID = true;
            if (!string.IsNullOrEmpty(kodyPowiazan))
            {
                if (kodyPowiazan.Contains(IdSystemFKField))
                    IdSystemFK = true;

                if (kodyPowiazan.Contains(NIPField))
                    NIP = true;

                if (kodyPowiazan.Contains(REGONField))
                    REGON = true;

                if (kodyPowiazan.Contains(IDRejMedycznyField))
                    IDRejMedyczny = true;
            }
        }

        public bool MitariaID { get; set; }
        public bool IdSystemFK { get; set; }
        public bool NIP { get; set; }
        public bool REGON { get; set; }
        public bool IDRejMedyczny { get; set; }

        /// <summary>
        /// Maps a code to its column name; MITARIAID and any value not listed fall through to
        /// KODHR.
        /// </summary>
        public string GetField(KodPowiazaniaDost kp)
        {
            switch (kp)
            {
                case KodPowiazaniaDost.IDSYSTEMFK:
                    return IdSystemFKField;
                case KodPowiazaniaDost.NIP:
                    return NIPField;
                case KodPowiazaniaDost.REGON:
                    return REGONField;
                case KodPowiazaniaDost.IDREJMEDYCZNY:
                    return IDRejMedycznyField;
                default:
                    return MitariaIDField;
            }
        }
    }
}
