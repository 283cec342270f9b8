/*
 * Reads and writes financial documents (EDokFinansowy) and the money documents, payment links,
 * amounts and definitions that go with them, all through one NHibernate session. Methods returning
 * IQueryable defer execution, so callers can add filters and paging before the database is hit,
 * while those returning List run the query at once. Lookups by primary key use Session.Get, and
 * lookups by external id plus system id expect at most one match. The three write methods share
 * one pattern: they open and commit their own transaction unless the caller says one is already
 * open, in which case commit and rollback are left to the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NHibernate;
using NHibernate.Linq;
using Wspolny.DAL.Entities;

namespace Wspolny.DAL.DAO
{
    public class DAODokF : DAOBazowa
    {
        public DAODokF()
	    {
	    }

        public DAODokF(ISession aSesjaZewn)
            : base(aSesjaZewn)
	    {
	    }

        public IQueryable<EDokFinansowy> PobierzDokF()
        {
            return this.Session.Query<EDokFinansowy>();
        }

        /// <summary>
        /// Builds a deferred query for one firm's documents dated on or after the given day.
        /// date.Date drops the time of day, so a date passed with 14:30 still matches documents
        /// from that whole day. Documents whose definition id is one of the three constants below
        /// are filtered out, along with rows that fail the ID, TYPKH, TPGEN and BUFOR conditions.
        /// </summary>
        public IQueryable<EDokFinansowy> PobierzDokFOd(int idFirm, DateTime date)
        {
            const int idDefDokPrzecena = 21;
            const int idDefDokAktKartZakupow = 22;
            const int idDefDokKorektaWew = 36;

            return this.Session.Query<EDokFinansowy>().Where(x => x.DATAU >= date.Date && x.ID > 0 && x.IDFIRM == idFirm && x.TYPKH == 1 && x.TPGEN == 0 && x.BUFOR == 0 && x.IDDEDF != idDefDokPrzecena && x.IDDEDF != idDefDokAktKartZakupow && x.IDDEDF != idDefDokKorektaWew);
        }

        /// <summary>
        /// Same filter as PobierzDokFOd with one more condition, ZPPOZ != 0; the two filters must
        /// be kept in step when either changes.
        /// </summary>
        public IQueryable<EDokFinansowy> PobierzDokFNiezaplaconeOd(int idFirm, DateTime date)
        {
            const int idDefDokPrzecena = 21;
            const int idDefDokAktKartZakupow = 22;
            const int idDefDokKorektaWew = 36;

            return this.Session.Query<EDokFinansowy>().Where(x => x.DATAU >= date.Date && x.ZPPOZ != 0 && x.ID > 0 && x.IDFIRM == idFirm && x.TYPKH == 1 && x.TPGEN == 0 && x.BUFOR == 0 && x.IDDEDF != idDefDokPrzecena && x.IDDEDF != idDefDokAktKartZakupow && x.IDDEDF != idDefDokKorektaWew);
        }

        public EDokFinansowy PobierzDokFPoId(int id)
        {
            return this.Session.Get<EDokFinansowy>(id);
        }

        /// <summary>
        /// docsIds.Contains is turned into an SQL IN list over the given ids. Only rows whose WSKZD
        /// is 0 or 2 are kept, so an id in the list may still be missing from the result.
        /// </summary>
        public IQueryable<EDokPieniezne> PobierzDokPienize(List<int> docsIds)
        {
            return this.Session.Query<EDokPieniezne>().Where(x => x.ID > 0 && (x.WSKZD == 0 || x.WSKZD == 2) && docsIds.Contains(x.ID));
        }

        /// <summary>
        /// Matches on the financial document id IDDOKF, and ToList runs the query at once rather
        /// than returning a deferred query.
        /// </summary>
        public List<EDokFinansoweZaplaty> PobierzDokFinansoweZaplaty(List<int> docsIds)
        {
            // po Id dokumetu
            return this.Session.Query<EDokFinansoweZaplaty>()
                .Where(x => x.ID > 0 && docsIds.Contains(x.IDDOKF))
                .ToList();
        }

        /// <summary>
        /// The IDDOKP != 0 condition drops payment rows that carry no link to a non-financial
        /// document, even if 0 were passed in docPIds.
        /// </summary>
        public List<EDokFinansoweZaplaty> PobierzDokFinansoweZaplatyDlaDokP(List<int> docPIds)
        {
            // po Id powiązanego z dokumentem niefinansowym
            return this.Session.Query<EDokFinansoweZaplaty>()
                .Where(x => x.ID > 0 && x.IDDOKP!=0 && docPIds.Contains(x.IDDOKP))
                .ToList();
        }

        /// <summary>
        /// Filters through the Dokument association, so NHibernate joins to the owning document to
        /// compare its ID.
        /// </summary>
        public List<EDokFinansoweKwoty> PobierzDokFinansoweKwoty(List<int> docsIds)
        {
            return this.Session.Query<EDokFinansoweKwoty>().Where(x => x.ID > 0 && docsIds.Contains(x.Dokument.ID)).ToList();
        }

        public List<EDokFinansoweKwoty> PobierzDokFinansoweKwoty(int idFirm, int idDokF)
        {
            // podstawowa pozycja dokumentu finansowego (nie ma sensu w przypadku wielopozycji)
            return this.Session.Query<EDokFinansoweKwoty>().Where(x => x.ID > 0 && x.IDFIRM == idFirm && x.Dokument.ID == idDokF).ToList();
        }

        public EDokPieniezne PobierzDokPPoId(int id)
        {
            return this.Session.Get<EDokPieniezne>(id);
        }

        /// <summary>
        /// SingleOrDefault returns null when no row has this IDZEWN and IDSYS pair, and throws when
        /// more than one does.
        /// </summary>
        public EDokPieniezne PobierzDokPPoIDZewn(int idZewn, int systemID)
        {
            return this.Session.Query<EDokPieniezne>().SingleOrDefault(x => x.IDZEWN == idZewn && x.IDSYS == systemID);
        }

        public EDokFinansoweZaplaty PobierzDokZPPoId(int id)
        {
            return this.Session.Get<EDokFinansoweZaplaty>(id);
        }

        public EDokFinansoweZaplaty PobierzDokZPPoIDZewn(int idZewn, int systemID)
        {
            return this.Session.Query<EDokFinansoweZaplaty>().SingleOrDefault(x => x.IDZEWN == idZewn && x.IDSYS == systemID);
        }

        public IQueryable<EDefDokPieniezne> PobierzDefDokP()
        {
            return this.Session.Query<EDefDokPieniezne>();
        }

        public EDefDokPieniezne PobierzDefDokPPoId(int id)
        {
            return this.Session.Get<EDefDokPieniezne>(id);
        }

        public EDefDokFinansowego PobierzDefDokFPoId(int id)
        {
            return this.Session.Get<EDefDokFinansowego>(id);
        }

        public IQueryable<EDefDokFinansowego> PobierzDefDokF()
        {
            return this.Session.Query<EDefDokFinansowego>();
        }

        /// <summary>
        /// When aZewnTransakcja is true, ts stays null and neither Commit nor Rollback runs, so the
        /// caller's open transaction decides whether the update is kept. In both modes the original
        /// exception is rethrown unchanged.
        /// </summary>
        public void AktualizujDokF(EDokFinansowy dokF, bool aZewnTransakcja=false)
        {
            ITransaction ts = null;
            if (!aZewnTransakcja)
            {
                ts = this.Session.BeginTransaction();
            }
            try
            {
                this.Session.Update(dokF);
                if (!aZewnTransakcja)
                {
                    ts.Commit();
                }
            }
            catch (Exception)
            {
                if (!aZewnTransakcja)
                {
                    ts.Rollback();
                }
                throw;
            }
        }

        /// <summary>
        /// Inserts a new money document using the same transaction ownership rule as
        /// AktualizujDokF.
        /// </summary>
        public void DodajDokP(EDokPieniezne dokP, bool aZewnTransakcja=false)
        {
            ITransaction ts = null;
            if (!aZewnTransakcja)
            {
                ts = this.Session.BeginTransaction();
            }
            try
            {
                this.Session.Save(dokP);
                if (!aZewnTransakcja)
                {
                    ts.Commit();
                }
            }
            catch (Exception)
            {
                if (!aZewnTransakcja)
                {
                    ts.Rollback();
                }
                throw;
            }
        }

        /// <summary>
        /// Inserts a new payment link using the same transaction ownership rule as AktualizujDokF.
        /// </summary>
        public void DodajDokZ(EDokFinansoweZaplaty dokZ, bool aZewnTransakcja=false)
        {
            ITransaction ts = null;
            if (!aZewnTransakcja)
            {
                ts = this.Session.BeginTransaction();
            }
            try
            {
                this.Session.Save(dokZ);
                if (!aZewnTransakcja)
                {
                    ts.Commit();
                }
            }
            catch (Exception)
            {
                if (!aZewnTransakcja)
                {
                    ts.Rollback();
                }
                throw;
            }
        }
    }
}
