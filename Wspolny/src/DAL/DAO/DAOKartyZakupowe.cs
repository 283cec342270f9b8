using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using Wspolny.DAL.DTO.KartyZakupowe;
using Wspolny.DAL.Entities;
using NHibernate;
using NHibernate.Criterion;
using NHibernate.Linq;
using NHibernate.Transform;
using Wspolny.Zasoby;


namespace Wspolny.DAL.DAO
{
    /// <summary>
    /// Data access for purchase cards, purchase corrections and financial documents; works on its
    /// own session or on one shared through the constructor that takes ISession.
    /// </summary>
    public class DAOKartyZakupowe : DAOBazowa
    {
        #region PRZESLONIECIE KONSTRUKTOROW    
            /// <summary>
            /// Przeslonienie konstruktora - uzywany przy wspoldzieleniu sessji w Agencie pomiedzy DAO
            /// </summary>
            /// <param name="aSesjaZewn">sesja przekazywana do DAO</param>    
            public DAOKartyZakupowe(ISession aSesjaZewn)
            : base(aSesjaZewn)
            {
            }
        #endregion    
 
        public DAOKartyZakupowe()
        { }

        /// <summary>
        /// Dostarcza definicje dokumentu
        /// </summary>
        /// <param name="aID">identyfikator definicji</param>
        /// <returns>definicja definicji dokumentu</returns>
        public EDefDokFinansowego DajDefinicjeDokumentu(int aID)
        {
            // Get returns null when no definition has this ID.
            return Session.Get<EDefDokFinansowego>(aID);
        }
        /// <summary>
        /// Dostarcza definicje dokumentu
        /// </summary>
        /// <param name="aNazwa">identyfikator definicji</param>
        /// <returns>definicja definicji dokumentu</returns>
        public EDefDokFinansowego DajDefinicjeDokumentu(string aNazwa)
        {
            // Returns the first match or null; if several definitions share a name, which one
            // comes back is not fixed by any ordering.
            return Session.Query<EDefDokFinansowego>().Where(ddf => ddf.NAZWA.Equals(aNazwa)).FirstOrDefault();
        }

        /// <summary>
        /// Dostarcza dokument
        /// </summary>
        /// <param name="aID">identyfikator</param>
        /// <returns>dokument finansowy</returns>
        public EDokFinansowy DajDokument(int aID)
        {
            return Session.Get<EDokFinansowy>(aID);
        }

        /// <summary>
        /// Dostarcza karte zakupu
        /// </summary>
        /// <param name="aID">identyfikator</param>
        /// <returns>karta zakupu</returns>
        public EKartaZakupu DajKarteZakupu(int aID)
        {
            return Session.Get<EKartaZakupu>(aID);
        }

        /// <summary>
        /// Dostarcza karty zakupu do wskazanego dokumentu
        /// </summary>
        /// <param name="aIDDok">identyfikator dokumentu</param>
        /// <returns>karta zakupu</returns>
        public IQueryable<EKartaZakupu> DajKarteZakupuDlaDokumentu(int aIDDok)
        {
            // The query is deferred and runs only when enumerated, so the session must still be
            // open at that point.
            return Session.Query<EKartaZakupu>().Where(kz => kz.Dokument.ID == aIDDok);
        }

        /// <summary>
        /// Dostarcza karty zakupu dla wskazanego towaru
        /// </summary>
        /// <param name="aIDTowaru">identyfikator towaru</param>
        /// <returns>lista kart zakupu</returns>
        public IQueryable<EKartaZakupu> DajKarteZakupuDlaTowaru(int aIDTowaru)
        {
            // Only cards with WSKUS and EMPTY both zero are returned; any other values in those
            // columns exclude the card.
            return Session.Query<EKartaZakupu>().Where(kz => kz.IDTOWR == aIDTowaru 
                                                        && kz.WSKUS == 0
                                                        && kz.EMPTY == 0);
        }

        /// <summary>
        /// Selects cards whose price or VAT rate differs from the given reference data, restricted
        /// to the item's firm and to cards with BUFOR, WSKUS and EMPTY all zero.
        /// </summary>
        public IQueryable<EKartaZakupu> DajKarteZakupuDoPrzeceny(ETowarCKT aTowarCKT, ETowarLokalny aTowar, ELeki aLeki, bool aktualizujCeneUrzedowa = false, bool aktualizujStawkeVat = false)
        {
            // aTowar is dereferenced here, so it must not be null; aTowarCKT and aLeki are read in
            // every branch below except the VAT-only one.
            IQueryable<EKartaZakupu> aktKartyZ = Session.Query<EKartaZakupu>().Where(kz => kz.IDTOWR == aTowar.ID
                                                                                        && kz.IDFIRM == aTowar.IDFIRM
                                                                                        && kz.BUFOR == 0
                                                                                        && kz.WSKUS == 0
                                                                                        && kz.EMPTY == 0);

            // When both flags are false, execution falls into the last branch and filters on price
            // and VAT together, the same as when both are true.
            if (!aktualizujCeneUrzedowa && aktualizujStawkeVat)            
                aktKartyZ = aktKartyZ.Where(kz => kz.VATSP != aTowarCKT.VATSP);
            
            else if (aktualizujCeneUrzedowa && !aktualizujStawkeVat)           
                aktKartyZ = aktKartyZ.Where(kz => kz.CSABR != aTowarCKT.CENUD 
                                               || kz.CSABR != aLeki.CENUD);                
            
            else            
                aktKartyZ = aktKartyZ.Where(kz => kz.CSABR != aTowarCKT.CENUD 
                                               || kz.CSABR != aLeki.CENUD 
                                               || kz.VATSP != aTowarCKT.VATSP);

            // The result is deferred; the values captured from aTowarCKT and aLeki are turned into
            // query parameters only at enumeration.
            return aktKartyZ;
        }


        /// <summary>
        /// Dostarcza korekte zakupu
        /// </summary>
        /// <param name="aID">identyfikator</param>
        /// <returns>korekta zakupu</returns>
        public EKorektaZakupu DajKorekteZakupu(int aID)
        {
            // Get returns null when no correction has this ID.
            return Session.Get<EKorektaZakupu>(aID);
        }

        /// <summary>
        /// Dostarcza korekty zakupu do wskazanego dokumentu
        /// </summary>
        /// <param name="aIDDok">identyfikator dokumentu</param>
        /// <returns>korekty zakupu dla dokumentu</returns>
        public IQueryable<EKorektaZakupu> DajKorekteZakupuDlaDokumentu(int aIDDok)
        {
            return Session.Query<EKorektaZakupu>().Where(kz => kz.Dokument.ID == aIDDok);
        }

        /// <summary>
        /// Dostarcza korekty zakupu dla wskazanego towaru
        /// </summary>
        /// <param name="aIDTowaru">identyfikator towaru</param>
        /// <returns>korekta zakupu dla towaru</returns>
        public IQueryable<EKorektaZakupu> DajKorekteZakupuDlaTowaruPrzedKor(int aIDTowaru)
        {
            // Filters on IDTOW1, the item before the correction; the PoKor variant filters on
            // IDTOW2.
            return Session.Query<EKorektaZakupu>().Where(kz => kz.IDTOW1 == aIDTowaru);
        }

        /// <summary>
        /// Dostarcza korekty zakupu dla wskazanego towaru
        /// </summary>
        /// <param name="aIDTowaru">identyfikator towaru</param>
        /// <returns>korekta zakupu dla towaru</returns>
        public IQueryable<EKorektaZakupu> DajKorekteZakupuDlaTowaruPoKor(int aIDTowaru)
        {
            return Session.Query<EKorektaZakupu>().Where(kz => kz.IDTOW2 == aIDTowaru);
        }


        /// <summary>
        /// Dostarcza karty zakupu
        /// </summary>
        /// <returns>lista kart zakupu</returns>
        public IQueryable<EKartaZakupu> ListaKartZakupu()
        {
            // An unfiltered, deferred query over all purchase cards; callers add their own filters
            // before enumerating.
            return Session.Query<EKartaZakupu>();
        }
        
        /// <summary>
        /// Interfejs (Insert lub Update) - zapisuje dokument w bazie danych
        /// </summary>
        /// <param name="aDokument">dokument</param>
        /// <param name="aCzyUpdate">true gdy uaktualnienie, false gdy dodanie</param>
        /// <param name="aZewnTransakcja">true-uzywane gdy DAO ma wspoldzielona sesje i transakcja jest rozpoczeta z zewnatrz</param>
        public void ZapiszDokument(EDokFinansowy aDokument, bool aCzyUpdate, bool aZewnTransakcja = false)
        {
            // The transaction is opened only when the caller has not already started one; in
            // shared mode commit and rollback are left to the caller.
            ITransaction transakcja = null;
            if (!aZewnTransakcja)
            {
                transakcja = this.Session.BeginTransaction();
            }
            try
            {
                if (aCzyUpdate)
                    Session.Update(aDokument);
                else
                    Session.Save(aDokument);

                // The amounts are saved one by one after the document, so a document save is not
                // relied on to carry them along.
                if (aDokument.Kwoty != null)
                {
                    foreach (EDokFinansoweKwoty dfkwoty in aDokument.Kwoty)
                    {
                        // An ID of 0 marks an amount row not yet in the database, so it is
                        // inserted; any other ID is updated.
                        if (dfkwoty.ID == 0)
                            Session.Save(dfkwoty);
                        else
                            Session.Update(dfkwoty);
                    }                      
                }
                     

                if (!aZewnTransakcja)
                {
                    transakcja.Commit();
                }

            }
            catch (Exception e)
            {
                // Rollback runs only for a transaction opened here; the error is always rewrapped
                // as DAOException with the original as inner exception.
                if (!aZewnTransakcja)
                {
                    transakcja.Rollback();
                }
                throw new DAOException(Bledy.BladZapisuDokumentu, e);
            }
        }

        /// <summary>
        /// Interfejs (Update) - zapisuje KZAK w bazie danych
        /// </summary>
        /// <param name="aKarta">karta zakupu</param>
        /// <param name="aCzyUpdate">true gdy uaktualnienie, false gdy dodanie</param>
        /// <param name="aZewnTransakcja">true-uzywane gdy DAO ma wspoldzielona sesje i transakcja jest rozpoczeta z zewnatrz</param>
        public void ZapiszKarte(EKartaZakupu aKarta, bool aCzyUpdate, bool aZewnTransakcja = false)
        {
            // Only the update path writes anything; with aCzyUpdate false nothing is saved and a
            // transaction opened here is neither committed nor rolled back.
            ITransaction transakcja = null;
            if (!aZewnTransakcja)
            {
                transakcja = this.Session.BeginTransaction();
            }
            try
            {
                if (aCzyUpdate)
                {
                    Session.Update(aKarta);                    
                    if (!aZewnTransakcja)
                    {
                        transakcja.Commit();
                    }
                }
            }
            catch (Exception e)
            {
                if (!aZewnTransakcja)
                {
                    transakcja.Rollback();
                }
                throw new DAOException(Bledy.BladZapisuDokumentu, e);
            }
        }

        /// <summary>
        /// Interfejs (Insert lub Update) - zapisuje KZAK w bazie danych
        /// </summary>
        /// <param name="aKorekta">karta korekty</param>
        /// <param name="aCzyUpdate">true gdy uaktualnienie, false gdy dodanie</param>
        /// <param name="aZewnTransakcja">true-uzywane gdy DAO ma wspoldzielona sesje i transakcja jest rozpoczeta z zewnatrz</param>
        public void ZapiszKorekte(EKorektaZakupu aKorekta, bool aCzyUpdate, bool aZewnTransakcja = false)
        {
            // Same transaction rule as ZapiszDokument: commit and rollback happen only when
            // aZewnTransakcja is false.
            ITransaction transakcja = null;
            if (!aZewnTransakcja)
            {
                transakcja = this.Session.BeginTransaction();
            }
            try
            {
                if (aCzyUpdate)
                    Session.Update(aKorekta);
                else
                    Session.Save(aKorekta);

                if (!aZewnTransakcja)
                {
                    transakcja.Commit();
                }

            }
            catch (Exception e)
            {
                if (!aZewnTransakcja)
                {
                    transakcja.Rollback();
                }
                throw new DAOException(Bledy.BladZapisuDokumentu, e);
            }
        }

        /// <summary>
        /// Zwraca listę dostępnych ilości dla podanego towaru oraz ich wartość na wskazanym magazynie
        /// </summary>
        /// <param name="idfirm"></param>
        /// <param name="idTowar"></param>
        /// <param name="idMag"></param>
        public IList<IloscWartSeriaIDKZakDTO> DajIloscWartSeriaIDKZak(int idfirm, int idTowar, int idMag)
        {
            // The index hint comment is for a database that reads optimizer hints; other engines
            // treat it as an ordinary comment.
            string sql = " select " +
                         " /*+ FIRST_ROWS INDEX(KZAK KZAK_MAGCTOWR)*/ " +
                         "id, ilakt, coalesce(ilows, 0) as ilows, stnkr, seria, czlnt " +
                         " from kzak " +
                         " where idfirm = :IDFIRM and idtowr = :IDTOWR " +
                         " and wskus = 0 and bufor = 0 and empty = 0 and id_magc = :IDMAGZ ";

            // Firebird ignores the hint comment, so there the same index is forced with a PLAN
            // clause appended to the end of the statement.
            if (NHibernateHelper.TypBazy == TypBazyDanychAgenta.Firebird)
            {
                sql = sql + "PLAN JOIN (KZAK INDEX (KZAK_MAGCTOWR))";
            }
       
            try
            {
                ISQLQuery query = Session.CreateSQLQuery(sql);
                query.SetInt32("IDFIRM", idfirm);
                query.SetInt32("IDTOWR", idTowar);
                query.SetInt32("IDMAGZ", idMag);

                // The scalar aliases must match the property names of IloscWartSeriaIDKZakDTO,
                // because AliasToBean maps columns to properties by name.
                query.AddScalar("ID", NHibernate.NHibernateUtil.Int32);
                query.AddScalar("ILAKT", NHibernate.NHibernateUtil.Double);
                // The SQL turns a null ILOWS into 0, so this column is never null in the result.
                query.AddScalar("ILOWS", NHibernate.NHibernateUtil.Double);
                query.AddScalar("CZLNT", NHibernate.NHibernateUtil.Double);
                query.AddScalar("STNKR", NHibernate.NHibernateUtil.String);
                query.AddScalar("SERIA", NHibernate.NHibernateUtil.String);
                query.SetResultTransformer(Transformers.AliasToBean<IloscWartSeriaIDKZakDTO>());

                return query.List<IloscWartSeriaIDKZakDTO>();
            }
            catch (Exception e)
            {
                // Any database or mapping failure is reported as one DAOException, with the cause
                // kept as the inner exception.
                throw new DAOException("Błąd podczas pobierania danych kart zakupowych", e);
            }
        }
    }
}
