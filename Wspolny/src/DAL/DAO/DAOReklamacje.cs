/*
 * Reads and writes EReklamacja and EReklamacjaPozycja records, the rlng, rlpz, rlrz, rlst and NUMR
 * rows, and the EDokFinansowy, ELokalnaBazaDostawcow, EKzak and EWspw rows they refer to, all
 * through the Session inherited from DAOBazowa. When nothing matches, the lookups return 0, false
 * or null. Most write methods open and commit their own transaction. The Dodaj* methods skip that
 * when aZewnTransakcja is true, so a caller can group several saves in one transaction, for
 * example the one OtworzTransakcje keeps in _tx until ZatwierdzTransakcje or WycofajTransakcje.
 * DajNastepnyNrReklamacji raises the NUMR counter under a row lock and builds the number text with
 * the current year.
 */
using System;
using System.Data;
using System.Linq;
using Wspolny.DAL.Entities;
using Wspolny.Pomocnicze;
using NHibernate;
using Wspolny.Zasoby;
using NHibernate.Linq;
using ITransaction = NHibernate.ITransaction;

namespace Wspolny.DAL.DAO
{
    public class DAOReklamacje : DAOBazowa
    {
        /// <summary>
        /// Holds the transaction opened by OtworzTransakcje until ZatwierdzTransakcje or
        /// WycofajTransakcje ends it and resets it to null. Those two call straight through _tx, so
        /// OtworzTransakcje must come first.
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
            // False before OtworzTransakcje and after a commit or rollback, because both reset _tx
            // to null. IsActive also covers a transaction that was ended some other way.
            return (_tx != null && _tx.IsActive);
        }

        public int DajIdDokf(int idFaktury, int idDost, int idFirm)
        {
            // Takes the first EDokFinansowy with WSKUS 0 for the firm, supplier ID and IDZEWN.
            // With no match, FirstOrDefault on the int projection gives 0, so 0 means not found.
            return Session.Query<EDokFinansowy>()
                .Where(x => x.IDFIRM == idFirm && x.IDDOST == idDost && x.IDZEWN == idFaktury && x.WSKUS == 0)
                .Select(x => x.ID)
                .FirstOrDefault();
        }

        public EDokFinansowy DajDokf(int idFaktury, int ksidDost, int idFirm)
        {
            // KODHR is compared as six-digit zero-padded text, so ksidDost 42 becomes "000042".
            string ksidStr = ksidDost.ToString("000000");

            try
            {
                var query = 
                    from dokf in Session.Query<EDokFinansowy>()
                    join dost in Session.Query<ELokalnaBazaDostawcow>() on dokf.IDDOST equals dost.ID
                    where dokf.IDFIRM == idFirm && dokf.IDZEWN == idFaktury && dokf.WSKUS == 0 && dost.KODHR == ksidStr
                    select dokf;

                // SingleOrDefault throws when more than one row matches. The catch turns that, and
                // any other query error, into null, so null covers no match, several matches and
                // failure alike.
                return query.SingleOrDefault();
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Same filter as DajIdDokf but without IDZEWN, so with several documents for the supplier
        /// it returns whichever ID the database yields first.
        /// </summary>
        public int DajIdDokfBezIdZewn(int idDost, int idFirm)
        {
            return Session.Query<EDokFinansowy>()
                .Where(x => x.IDFIRM == idFirm && x.IDDOST == idDost  && x.WSKUS == 0)
                .Select(x => x.ID)
                .FirstOrDefault();
        }

        public bool DajDokfBufor(int idFirm, int id)
        {
            // The projection turns BUFOR == 1 into a bool. A missing row also gives false, so
            // false does not tell an unbuffered document from an absent one; DokfExists can
            // separate the two.
            return Session.Query<EDokFinansowy>()
                .Where(x => x.IDFIRM == idFirm && x.ID == id)
                .Select(x => x.BUFOR == 1)
                .FirstOrDefault();
        }

        public bool DokfExists(int idFirm, int id)
        {
            return Session.Query<EDokFinansowy>().Any(x => x.IDFIRM == idFirm && x.ID == id);
        }

        public string DajNastepnyNrReklamacji(int idFirm)
        {
            // Read once, so the stored date, the stored time and the year in the returned number
            // all come from the same moment.
            var current = DateTime.Now;
            ITransaction tx = Session.BeginTransaction();

            try
            {
                // The counter row is locked when read and saved in the same transaction, so a concurrent
                // caller waits or fails with a lock conflict and never gets the same number. On Firebird
                // only WITH LOCK locks the row (NHibernate's Upgrade lock sends FOR UPDATE).
                ENumr numr = Session.CreateSQLQuery("select {n.*} from NUMR n where n.IDFIRM = :idfirm and n.IDENT = :ident"
                        + (NHibernateHelper.TypBazy == TypBazyDanychAgenta.Firebird ? " with lock" : " for update"))
                    .AddEntity("n", typeof(ENumr))
                    .SetInt32("idfirm", idFirm)
                    .SetString("ident", "RK000001")
                    .List<ENumr>()
                    .FirstOrDefault();
                // A row this session already holds is not read again by the query; the locked value is taken.
                if (numr != null)
                {
                    Session.Refresh(numr);
                }

                // Starts at 1, so a firm with no counter row, or a row whose ID is 0 or less, gets
                // number 1 and a new row holding 1.
                int nrkol = 1;

                if (numr != null && numr.ID > 0)
                {
                    // Worked case: a stored Nrkol of 41 gives nrkol 42, which is written back to
                    // the row and returned as "42/" followed by the current year.
                    nrkol = numr.Nrkol + 1;
                    numr.Idpers = 0;
                    numr.Dataz = current.Date;
                    numr.Timez = Helper.TimeToInt_AOW(current);
                    numr.Nrstn = 1;
                    numr.Nrkol = nrkol;

                    // Passing true keeps this save inside tx, so the new counter value commits
                    // together with the lock taken by the select.
                    DodajAktualizujNumr(numr, true);
                }
                else
                {
                    ENumr newNumr = new ENumr
                    {
                        Idfirm = idFirm,
                        Idpers = 0,
                        Ident = "RK000001",
                        Nrkol = nrkol,
                        Dataz = current.Date,
                        Timez = Helper.TimeToInt_AOW(current),
                        Nrstn = 1,
                        Idpora = 0, Dtmsc = 0, Dtrok = 0
                    };

                    DodajAktualizujNumr(newNumr, true);
                }

                tx.Commit();

                // The year part comes from current, not from the counter row.
                string nrReklamacji = nrkol + "/" + current.Year;

                return nrReklamacji;
            }
            catch (Exception ex)
            {
                tx.Rollback();
                // The rollback releases the row lock. Only ex.Message is carried into the
                // DAOException.
                throw new DAOException("Błąd zapisu do tabeli NUMR. Treść błędu: " + ex.Message);
            }
        }

        public bool NrReklamacjiVaild(int idFirm, int idDost, int idZewn,string nrReklamacji)
        {
            // True when another EReklamacja of this firm with Stats 0, whose Dokf belongs to
            // supplier idDost, already uses nrReklamacji under a different Idzewn. The record with
            // the same Idzewn is excluded, so saving it again is not counted as a clash.
            return Session.Query<EReklamacja>()
                .Any(x => x.Idfirm == idFirm && x.Dokf.IDDOST == idDost && x.Stats == 0 && x.Numer == nrReklamacji && x.Idzewn != idZewn);
        }
        public void AnulujReklamacjePo15Dniach(int idFirm)
        {
            // The cutoff keeps the time of day. A row dated exactly 15 days ago at an earlier hour
            // falls before it and is updated; one at a later hour is not.
            var dataGraniczna = DateTime.Now.AddDays(-15);
            ITransaction tx = Session.BeginTransaction();

            try
            {
                // A set-based SQL update bypasses the Session's object tracking, so EReklamacja
                // objects already loaded in this Session keep their old Stats until they are
                // refreshed.
                var query = Session.CreateSQLQuery(
                    "update rlng set stats = 4 " +
                             "where stats = 0 and idfirm = :idfirm and idsys = 65 and datar < :data");
                query.SetInt32("idfirm", idFirm).SetDateTime("data", dataGraniczna);
                query.ExecuteUpdate();
                tx.Commit();
            }
            catch (Exception ex)
            {
                tx.Rollback();

                throw new DAOException("Błąd anulowania reklamacji starszych niż 15 dni", ex);
            }
        }

        public EReklamacja ReklamacjaExists(int idFirm, int idDokf)
        {
            // Returns the first record of the firm on document idDokf with Stats 0 and Idsys equal
            // to Helper.cIdentyfikatorLanlaVex, or null if there is none.
            return Session.Query<EReklamacja>().Where(x => x.Idfirm == idFirm && x.IDDOKF == idDokf && x.Stats == 0 && x.Idsys == Helper.cIdentyfikatorLanlaVex).FirstOrDefault();
        }

        public EReklamacja GetReklamacjaDoAnulowania(int idFirm, int idDokf)
        {
            // Uses exactly the same filter as ReklamacjaExists.
            return Session.Query<EReklamacja>().Where(x => x.Idfirm == idFirm && x.IDDOKF == idDokf && x.Stats == 0 && x.Idsys == Helper.cIdentyfikatorLanlaVex).FirstOrDefault();
        }

        public void AnulujReklamacje(int idFirm, int id)
        {
            try
            {
                // The rlpz, rlrz and rlst rows that point to the header through idrlng are deleted
                // before the rlng row itself. Each step commits its own transaction, so if a later
                // step fails the earlier deletions stay. The DAOException thrown by that step is
                // then wrapped again here.
                AnulujReklamacjeUsunRlpz(idFirm, id);
                AnulujReklamacjeUsunRlrz(idFirm, id);
                AnulujReklamacjeUsunRlst(idFirm, id);
                UsunReklamacje(idFirm, id);
            }
            catch (Exception ex)
            {
                throw new DAOException("Błąd anulowania reklamacji", ex);
            }
        }

        public void AktualizujNaglowek(int idFirm, int id)
        {
            var current = DateTime.Now;
            ITransaction tx = Session.BeginTransaction();

            try
            {
                // Sets datar to the current date and time on a single rlng row. An id that does
                // not exist updates nothing and raises no error.
                var query = Session.CreateSQLQuery(
                    "update rlng set datar = :data where idfirm = :idfirm and id = :id");
                query.SetInt32("idfirm", idFirm).SetInt32("id", id).SetDateTime("data", current);
                query.ExecuteUpdate();
                tx.Commit();
            }
            catch (Exception ex)
            {
                tx.Rollback();

                throw new DAOException("Błąd aktualizacji nagłówka reklamacji", ex);
            }
        }

        public void AktualizujNaglowekZIdCen(int idFirm, int id, string idCen)
        {
            var current = DateTime.Now;
            ITransaction tx = Session.BeginTransaction();

            try
            {
                // Same as AktualizujNaglowek, but also writes idcen in the same statement.
                var query = Session.CreateSQLQuery(
                    "update rlng set datar = :data , idcen = :idcen where idfirm = :idfirm and id = :id");
                query.SetInt32("idfirm", idFirm)
                        .SetInt32("id", id)
                        .SetDateTime("data", current)
                        .SetString("idcen", idCen);
                query.ExecuteUpdate();
                tx.Commit();
            }
            catch (Exception ex)
            {
                tx.Rollback();

                throw new DAOException("Błąd aktualizacji nagłówka reklamacji", ex);
            }
        }

        public EKzak KzakExists(int idFirm, int idDokf, int idKzak, int idZewn, int typ)
        {
            // When typ is above 0, the row is matched by its own ID and idZewn is ignored.
            // Otherwise it is matched by IDZEWN and idKzak is ignored.
            if (typ > 0)
            {
                return Session.Query<EKzak>().Where(x => x.Idfirm == idFirm && x.IDDOKF == idDokf && x.ID==idKzak).FirstOrDefault();
            }
            return Session.Query<EKzak>().Where(x => x.Idfirm == idFirm && x.IDDOKF == idDokf && x.IDZEWN == idZewn).FirstOrDefault();
        }

        public EReklamacjaPozycja PozycjaExists(int idFirm, int idKzak, int idRlng)
        {
            // Null when item idKzak is not yet on header idRlng for this firm.
            return Session.Query<EReklamacjaPozycja>().Where(x => x.Idfirm == idFirm && x.IDRLNG == idRlng && x.Idkzak == idKzak).FirstOrDefault();
        }

        public int DajPrzyczyneSposob(int idFirm, string symbol)
        {
            // Returns the ID of the EWspw row with this SYMBL, or 0 when the firm has no such
            // symbol.
            return Session.Query<EWspw>()
                .Where(x => x.Idfirm == idFirm && x.SYMBL == symbol)
                .Select(s => s.ID)
                .FirstOrDefault();
        }

        public int DodajReklamacje(EReklamacja reklamacja, bool aZewnTransakcja = false)
        {
            // tx stays null when the caller supplies the transaction. Every use of tx is guarded
            // by the same flag.
            ITransaction tx = null;

            if (!aZewnTransakcja)
            {
                tx = Session.BeginTransaction();
            }

            try
            {
                // SaveOrUpdate inserts or updates depending on the entity's state. Inside an outer
                // transaction the SQL may only run at the caller's flush or commit, so a database
                // error can surface there rather than in this catch.
                Session.SaveOrUpdate(reklamacja);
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
                    "Błąd zapisu reklamacji (RLNG). Treść błędu: " + ex.Message);
            }

            // Returns the ID that NHibernate has set on the entity during the save.
            return reklamacja.ID;
        }

        public int DodajPozycjeReklamacji(EReklamacjaPozycja reklamacjaPozycja, bool aZewnTransakcja = false)
        {
            ITransaction tx = null;

            if (!aZewnTransakcja)
            {
                tx = Session.BeginTransaction();
            }

            try
            {
                // Same own-or-outer transaction pattern as DodajReklamacje, applied to
                // EReklamacjaPozycja.
                Session.SaveOrUpdate(reklamacjaPozycja);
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
                    "Błąd zapisu pozycji reklamacji (RLPZ). Treść błędu: " + ex.Message);
            }

            return reklamacjaPozycja.ID;
        }

        /// <summary>
        /// DajNastepnyNrReklamacji calls this with aZewnTransakcja true, so there the save belongs
        /// to its locking transaction.
        /// </summary>
        public int DodajAktualizujNumr(ENumr numr, bool aZewnTransakcja = false)
        {
            ITransaction tx = null;

            if (!aZewnTransakcja)
            {
                tx = Session.BeginTransaction();
            }

            try
            {
                Session.SaveOrUpdate(numr);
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
                    "Błąd zapisu do tabeli NUMR. Treść błędu: " + ex.Message);
            }

            return numr.ID;
        }

        public void UsunReklamacje(int idFirm, int id)
        {
            var tx = Session.BeginTransaction();

            try
            {
                // Deletes only the rlng row. AnulujReklamacje removes the dependent rlpz, rlrz and
                // rlst rows before calling this.
                var query = Session.CreateSQLQuery(
                    "delete from rlng where idfirm = :idfirm and id = :id");

                query.SetInt32("idfirm", idFirm).SetInt32("id", id);
                query.ExecuteUpdate();
                tx.Commit();
            }
            catch (Exception ex)
            {
                tx.Rollback();

                throw new DAOException("Błąd usuwania reklamacji", ex);
            }
        }

        public int DajIdDostBezDodawania(int idFirm, int mitariaId)
        {
            // Uses the same six-digit padding as DajDokf. Returns the ID of the first
            // ELokalnaBazaDostawcow with WSKUS 0, or 0 when none matches, and writes nothing.
            string ksidStr = mitariaId.ToString("000000");

            return Session.Query<ELokalnaBazaDostawcow>()
                .Where(x => x.WSKUS == 0 && x.KODHR == ksidStr && x.IDFIRM == idFirm)
                .Select(x => x.ID)
                .FirstOrDefault();
        }

        private void AnulujReklamacjeUsunRlpz(int idFirm, int id)
        {
            var tx = Session.BeginTransaction();

            try
            {
                // Deletes every rlpz row of header id in its own transaction; AnulujReklamacje
                // calls it first.
                var query = Session.CreateSQLQuery(
                    "delete from rlpz where idfirm = :idfirm and idrlng = :id");

                query.SetInt32("idfirm", idFirm).SetInt32("id", id);
                query.ExecuteUpdate();
                tx.Commit();
            }
            catch (Exception ex)
            {
                tx.Rollback();

                throw new DAOException("Błąd anulowania reklamacji (usunięcie pozycji)", ex);
            }
        }

        private void AnulujReklamacjeUsunRlrz(int idFirm, int id)
        {
            var tx = Session.BeginTransaction();

            try
            {
                // Deletes the rlrz rows of header id; second step of AnulujReklamacje.
                var query = Session.CreateSQLQuery(
                    "delete from rlrz where idfirm = :idfirm and idrlng = :id");

                query.SetInt32("idfirm", idFirm).SetInt32("id", id);
                query.ExecuteUpdate();
                tx.Commit();
            }
            catch (Exception ex)
            {
                tx.Rollback();

                throw new DAOException("Błąd anulowania reklamacji (usuwanie z tabeli RLRZ)", ex);
            }
        }

        private void AnulujReklamacjeUsunRlst(int idFirm, int id)
        {
            var tx = Session.BeginTransaction();

            try
            {
                // Deletes the rlst rows of header id; last step before the header row is removed.
                var query = Session.CreateSQLQuery(
                    "delete from rlst where idfirm = :idfirm and idrlng = :id");

                query.SetInt32("idfirm", idFirm).SetInt32("id", id);
                query.ExecuteUpdate();
                tx.Commit();
            }
            catch (Exception ex)
            {
                tx.Rollback();

                throw new DAOException("Błąd anulowania reklamacji (usuwanie z tabeli RLST)", ex);
            }
        }
    }
}
