/*
 * Replaces four sets of central link rows (CPDW, CPDU, CPGD and CPTD) through an NHibernate
 * session, and on deletion can write earlier values back into local supplier, group header and
 * item rows. Each Zapisz method first calls its matching UsunWszystkie method with true, so that
 * it joins the caller's transaction, and then saves every row it was given. The aZewnTransakcja
 * flag chooses who owns the transaction: when it is false the method begins, commits or rolls back
 * its own; when it is true the caller must do so. Every failure is rethrown as a DAOException that
 * wraps the cause.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NHibernate.Linq;
using Wspolny.DAL.Entities;
using Wspolny.Pomocnicze;

namespace Wspolny.DAL.DAO
{
    /// <summary>
    /// Uses the Session from DAOBazowa; no state is kept between calls other than what that session
    /// holds.
    /// </summary>
    public class DAOCentralneParametryZamowien : DAOBazowa
    {
        public DAOCentralneParametryZamowien()
        {
        }

        /// <summary>
        /// Passing a session lets several DAO calls share one session, so the Zapisz and Usun
        /// methods can run with aZewnTransakcja set to true inside the caller's transaction.
        /// </summary>
        public DAOCentralneParametryZamowien(NHibernate.ISession sesjaZewnetrzna)
            : base(sesjaZewnetrzna)
        {
        }

        #region CentralnePowiazaniaDostawWykluczenia

        /// <summary>
        /// Replaces the whole CPDW set with cpdwList, so an empty list leaves the table empty.
        /// Removal uses UsunWartosci, so supplier rows are restored before the new rows are saved.
        /// </summary>
        public void ZapiszCPDW(List<ECentrPowDostWykl> cpdwList, bool aZewnTransakcja)
        {
            // Stays null when aZewnTransakcja is true, and every Commit and Rollback below is
            // guarded by the same flag.
            NHibernate.ITransaction transaction = null;
            if (!aZewnTransakcja)
                transaction = Session.BeginTransaction();
            try
            {
                // The old rows are removed inside the same transaction as the inserts, so a
                // failure rolls back both and keeps the earlier set. Passing true
                // keeps the removal from starting a transaction of its own.
                UsunWszystkieCPDW(TypDeaktywacji.UsunWartosci, true);
                // SaveOrUpdate inserts rows without an identifier and updates the rest. Rows that
                // carry an old ID are saved against records that were deleted a moment earlier in
                // the same session.
                foreach (var cpdw in cpdwList)
                {
                    Session.SaveOrUpdate(cpdw);
                }
                if (!aZewnTransakcja)
                    transaction.Commit();
            }
            catch (Exception ex)
            {
                if (!aZewnTransakcja)
                    transaction.Rollback();
                // When the nested removal fails, its own DAOException is wrapped again here, so
                // the caller sees two levels of DAOException.
                throw new DAOException("Nie udało się zapisać rekordów w tabeli CPDW.", ex);
            }
        }

        /// <summary>
        /// Deletes every CPDW row with a positive ID. Only UsunWartosci also rewrites the PRZAM
        /// sign in local supplier rows; any other deactivation type only deletes.
        /// </summary>
        public void UsunWszystkieCPDW(TypDeaktywacji typDeaktywacji, bool aZewnTransakcja = false)
        {
            NHibernate.ITransaction transaction = null;
            if (!aZewnTransakcja)
                transaction = Session.BeginTransaction();
            try
            {
                // Snapshot of supplier rows whose PRZAM is already negative. Rows that the loop
                // handles are taken out of it, and only those left are flipped back to positive at
                // the end.
                var allBazaDostawcowUzywanaWPoprzZam = Session.Query<ELokalnaBazaDostawcow>()
                                                               .Where(x => x.PRZAM < (short?)0 && (x.WSKUS == null || x.WSKUS == 0) && x.ID > 0).ToList();
                // Materialised before the loop so that Delete does not run while the query is
                // still being read.
                var listOfCPDW = Session.Query<ECentrPowDostWykl>().Where(x => x.ID > 0).ToList();
                foreach (var cpdwToDel in listOfCPDW)
                {
                    Session.Delete(cpdwToDel);
                    //Przywrócenie poprzedniego statusu dostawcy, jeżeli byl używany w poprzednich zamówieniach.
                    if (typDeaktywacji == TypDeaktywacji.UsunWartosci)
                    {
                        // Matches a supplier row by IDCDOST or by KODHR, and skips rows with a
                        // non-zero WSKUS or a null KODHR.
                        var bd = Session.Query<ELokalnaBazaDostawcow>()
                                        .Where(x => (x.IDCDOST == cpdwToDel.IDCDOST || x.KODHR == cpdwToDel.KODHR) && (x.WSKUS == null || x.WSKUS == 0) && x.KODHR != null && x.ID > 0).ToList();
                        foreach (var dl in bd)
                        {
                            // Forces PRZAM to be non-positive: 3 becomes -3 and 0 becomes -1. A
                            // value that is already negative, or null, is left as it is, so a row
                            // matched by two CPDW rows is flipped only once.
                            if (dl.PRZAM > 0)
                                dl.PRZAM = (short)-dl.PRZAM;
                            else if (dl.PRZAM == 0)
                                dl.PRZAM = -1;
                            Session.Update(dl);
                            // Compares by ID, so the row is removed from the snapshot even if the
                            // query returned a separate object for it.
                            var ebdu = allBazaDostawcowUzywanaWPoprzZam.SingleOrDefault(x => x.ID == dl.ID);
                            if (ebdu != null)
                                allBazaDostawcowUzywanaWPoprzZam.Remove(ebdu);
                        }
                    }
                }
                // With no CPDW rows there was nothing to undo, so the snapshot is left alone.
                if (typDeaktywacji == TypDeaktywacji.UsunWartosci && listOfCPDW.Any())
                {
                    //Przywrocenie aktywności dla pozostałych dostawców występujących w poprzednich zamówieniach.
                    foreach (var bd in allBazaDostawcowUzywanaWPoprzZam)
                    {
                        // Negates the remaining rows, so a PRZAM of -2 becomes 2.
                        bd.PRZAM = (short?)-bd.PRZAM;
                        Session.Update(bd);
                    }
                }
                if (!aZewnTransakcja)
                    transaction.Commit();
            }
            catch (Exception ex)
            {
                if (!aZewnTransakcja)
                    transaction.Rollback();
                throw new DAOException("Nie udało się usunąć rekordów w tabeli CPDW.", ex);
            }
        }


        #endregion

        #region Centralne Powiązania Dostaw Ustawienia

        /// <summary>
        /// Same replace pattern as ZapiszCPDW, but the removal has no deactivation type and touches
        /// no other table.
        /// </summary>
        public void ZapiszCPDU(List<ECentrPowDostUstaw> cpdwList, bool aZewnTransakcja)
        {
            NHibernate.ITransaction transaction = null;
            if (!aZewnTransakcja)
                transaction = Session.BeginTransaction();
            try
            {
                UsunWszystkieCPDU(true);
                foreach (var cpdw in cpdwList)
                {
                    Session.SaveOrUpdate(cpdw);
                }
                if (!aZewnTransakcja)
                    transaction.Commit();
            }
            catch (Exception ex)
            {
                if (!aZewnTransakcja)
                    transaction.Rollback();
                throw new DAOException("Nie udało się zapisać rekordów w tabeli CPDU.", ex);
            }
        }

        /// <summary>
        /// Plain bulk delete of CPDU rows with a positive ID, one Delete per loaded row.
        /// </summary>
        public void UsunWszystkieCPDU(bool aZewnTransakcja = false)
        {
            NHibernate.ITransaction transaction = null;
            if (!aZewnTransakcja)
                transaction = Session.BeginTransaction();
            try
            {
                var r = Session.Query<ECentrPowDostUstaw>()
                    .Where(x => x.ID > 0).ToList();
                foreach (var itemToDel in r)
                {
                    Session.Delete(itemToDel);
                }
                if (!aZewnTransakcja)
                    transaction.Commit();
            }
            catch (Exception ex)
            {
                if (!aZewnTransakcja)
                    transaction.Rollback();
                throw new DAOException("Nie udało się usunąć rekordów w tabeli CPDU.", ex);
            }
        }
        #endregion

        #region CentralnePowiaznie Grupy Dostawcy

        /// <summary>
        /// Replaces the CPGD set; UsunWartosci means group headers are re-pointed or cleared before
        /// the new rows are saved.
        /// </summary>
        public void ZapiszCPGD(List<ECentrPowGrupaDost> itList, bool aZewnTransakcja)
        {
            NHibernate.ITransaction transaction = null;
            if (!aZewnTransakcja)
                transaction = Session.BeginTransaction();
            try
            {
                UsunWszystkieCPGD(TypDeaktywacji.UsunWartosci, true);
                foreach (var it in itList)
                {
                    Session.SaveOrUpdate(it);
                }
                if (!aZewnTransakcja)
                    transaction.Commit();
            }
            catch (Exception ex)
            {
                if (!aZewnTransakcja)
                    transaction.Rollback();
                throw new DAOException("Nie udało się zapisać rekordów w tabeli CPGD.", ex);
            }
        }

        /// <summary>
        /// Deletes every CPGD row. With UsunWartosci it points each matching group header at a
        /// local supplier row and sets IDDostawcyZam to null on the other previously assigned
        /// headers.
        /// </summary>
        public void UsunWszystkieCPGD(TypDeaktywacji typDeaktywacji, bool aZewnTransakcja = false)
        {
            NHibernate.ITransaction transaction = null;
            if (!aZewnTransakcja)
                transaction = Session.BeginTransaction();
            try
            {
                // Headers that already have a positive IDDostawcyZam and a zero WSKUS; the loop
                // removes each header it re-points, and the rest are cleared at the end.
                var allGroupHeadersUzywanaWPoprzZam = Session.Query<EGrupaNaglowek>()
                                                              .Where(x => x.IDDostawcyZam.Value > 0 && x.WSKUS == (short)0 && x.ID > 0).ToList();
                var cpgdAll = Session.Query<ECentrPowGrupaDost>().Where(x => x.ID > 0).ToList();
                foreach (var cpgdToDel in cpgdAll)
                {
                    Session.Delete(cpgdToDel);
                    //Przywrócenie poprzedniego statusu dostawcy, jeżeli byl używany w poprzednich zamówieniach.
                    if (typDeaktywacji == TypDeaktywacji.UsunWartosci)
                    {
                        // A header matches when its IDZewn is positive and both IDZewn and
                        // IDSystemu agree with the deleted CPGD row.
                        var grupy = Session.Query<EGrupaNaglowek>()
                                          .Where(x => x.IDZewn > 0 && x.IDZewn == cpgdToDel.IDZEWN && x.IDSystemu == cpgdToDel.IDSYS && x.WSKUS == (short)0 && x.ID > 0).ToList();
                        foreach (var g in grupy)
                        {
                            // This lookup does not depend on g, so every header in the loop gets
                            // the same supplier. With several matches, FirstOrDefault takes
                            // whichever row the unordered query returns first.
                            var bd = Session.Query<ELokalnaBazaDostawcow>()
                                         .FirstOrDefault(x => (x.IDCDOST == cpgdToDel.IDCDOST || x.KODHR == cpgdToDel.KODHR) && (x.WSKUS == null || x.WSKUS.Value == 0) && x.KODHR != null && x.ID > 0);
                            if (bd != null)
                            {
                                // A header is only re-pointed and kept out of the clearing step
                                // when a supplier row was found; otherwise it stays in the
                                // snapshot.
                                g.IDDostawcyZam = bd.ID;
                                Session.Update(g);
                                var poprzedzającaGrupa = allGroupHeadersUzywanaWPoprzZam.SingleOrDefault(x => x.ID == g.ID);
                                if (poprzedzającaGrupa != null)
                                    allGroupHeadersUzywanaWPoprzZam.Remove(poprzedzającaGrupa);
                            }
                        }
                    }
                }
                // Nothing is cleared when the CPGD table was already empty.
                if (typDeaktywacji == TypDeaktywacji.UsunWartosci && cpgdAll.Any())
                {
                    //Przywrocenie aktywności dla pozostałych dostawców występujących w poprzednich zamówieniach.
                    foreach (var gh in allGroupHeadersUzywanaWPoprzZam)
                    {
                        // Null rather than 0 here, unlike the item reset in UsunWszystkieCPTD.
                        gh.IDDostawcyZam = null;
                        Session.Update(gh);
                    }
                }
                if (!aZewnTransakcja)
                    transaction.Commit();
            }
            catch (Exception ex)
            {
                if (!aZewnTransakcja)
                    transaction.Rollback();
                throw new DAOException("Nie udało się usunąć rekordów w tabeli CPGD.", ex);
            }
        }

        #endregion

        #region CentralnePowiazaniaDostawcyTowarow

        /// <summary>
        /// Replaces the CPTD set; UsunWartosci means local items are re-pointed or reset before the
        /// new rows are saved.
        /// </summary>
        public void ZapiszCPTD(List<ECentrPowTowrDost> itList, bool aZewnTransakcja)
        {
            NHibernate.ITransaction transaction = null;
            if (!aZewnTransakcja)
                transaction = Session.BeginTransaction();
            try
            {
                UsunWszystkieCPTD(TypDeaktywacji.UsunWartosci, true);
                foreach (var it in itList)
                {
                    Session.SaveOrUpdate(it);
                }
                if (!aZewnTransakcja)
                    transaction.Commit();
            }
            catch (Exception ex)
            {
                if (!aZewnTransakcja)
                    transaction.Rollback();
                throw new DAOException("Nie udało się zapisać rekordów w tabeli CPTD.", ex);
            }
        }

        /// <summary>
        /// Deletes every CPTD row. With UsunWartosci it points matching local items at a local
        /// supplier row and sets IDDOST to 0 on the other previously assigned items.
        /// </summary>
        public void UsunWszystkieCPTD(TypDeaktywacji typDeaktywacji, bool aZewnTransakcja = false)
        {
            NHibernate.ITransaction transaction = null;
            if (!aZewnTransakcja)
                transaction = Session.BeginTransaction();
            try
            {
                // Unlike the other snapshots, this one has no ID > 0 filter; it takes every item
                // with a positive IDDOST and a zero WSKUS.
                var allTowaryUzywaneWPoprzZam = Session.Query<ETowarLokalny>()
                                                        .Where(x => x.IDDOST > 0 && x.WSKUS == 0).ToList();
                var r = Session.Query<ECentrPowTowrDost>()
                    .Where(x => x.ID > 0).ToList();
                foreach (var cptdToDel in r)
                {
                    Session.Delete(cptdToDel);
                    //Przywrócenie poprzedniego statusu dostawcy, jeżeli byl używany w poprzednich zamówieniach.
                    if (typDeaktywacji == TypDeaktywacji.UsunWartosci)
                    {
                        // An item matches through IDCTOWR or through BLOZ07 against the row's
                        // BLOZ7. Items with no positive IDCTOWR and a blank or all-zero BLOZ07 are
                        // excluded, so two such empty codes never count as a match.
                        var tl = Session.Query<ETowarLokalny>()
                                 .Where(x => (x.IDCTOWR > 0 || (x.BLOZ07 != null && x.BLOZ07.Trim() != "" && x.BLOZ07 != "0000000"))
                                             && (x.IDCTOWR == cptdToDel.IDCTOWR || x.BLOZ07 == cptdToDel.BLOZ7) && x.WSKUS == 0 && x.ID > 0).ToList();
                        foreach (var tl1 in tl)
                        {
                            // Repeats the query filter in memory; for the rows the query returns
                            // it does not narrow the set.
                            if (tl1.IDCTOWR > 0 || (!string.IsNullOrWhiteSpace(tl1.BLOZ07) && tl1.BLOZ07 != "0000000"))
                            {
                                var bd = Session.Query<ELokalnaBazaDostawcow>()
                                                .FirstOrDefault(x => (x.IDCDOST == cptdToDel.IDCDOST || x.KODHR == cptdToDel.KODHR) && (x.WSKUS == null || x.WSKUS.Value == 0) && x.KODHR != null && x.ID > 0);
                                if (bd != null)
                                {
                                    tl1.IDDOST = bd.ID;
                                    Session.Update(tl1);
                                    var poprzThisItem = allTowaryUzywaneWPoprzZam.SingleOrDefault(x => x.ID == tl1.ID);
                                    if (poprzThisItem != null)
                                        allTowaryUzywaneWPoprzZam.Remove(poprzThisItem);
                                }
                            }
                        }
                    }
                }
                if (typDeaktywacji == TypDeaktywacji.UsunWartosci && r.Any())
                {
                    //Przywrocenie aktywności dla pozostałych dostawców występujących w poprzednich zamówieniach.
                    foreach (var towar in allTowaryUzywaneWPoprzZam)
                    {
                        // Items that no deleted link re-pointed get IDDOST 0 instead of their
                        // previous supplier.
                        towar.IDDOST = 0;
                        Session.Update(towar);
                    }
                }
                // Commit happens only after every delete and update above, so without an external
                // transaction a failure anywhere undoes the whole removal.
                if (!aZewnTransakcja)
                    transaction.Commit();
            }
            catch (Exception ex)
            {
                if (!aZewnTransakcja)
                    transaction.Rollback();
                throw new DAOException("Nie udało się usunąć rekordów w tabeli CPTD.", ex);
            }
        }

        #endregion
    }
}
