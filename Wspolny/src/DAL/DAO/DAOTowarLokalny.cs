using FirebirdSql.Data.FirebirdClient;
using NHibernate;
using NHibernate.Criterion;
using NHibernate.Transform;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Wspolny.DAL.Entities;

namespace Wspolny.DAL.DAO
{
    /// <summary>
    /// Klasa DAO do tabela towarów (lokalny - TOWR, LEKI)
    /// </summary>
    public class DAOTowarLokalny: DAOBazowa
    {
        #region Stałe
        //system akcji logowania do historii operacji na towarze lokalnym
        public const int cHstwAkcjaNowa = 0;
        //- utworzenie nowego towaru
        public const int cHstwAkcjaEdycja = 1; //edycja towaru
        public const int cHstwAkcjaUkrycie = 2;  // ukrycie towaru
        public const int cHstwAkcjaPrzypBLOZ = 3;   //przypisania lub zmiana kodu BLOZ w towarze
        public const int cHstwAkcjaBuforPoprawa = 4;   //zmiana stanu bagl via BLZW z poziomu bufora wstępnego lub dostaw
        public const int cHstwAkcjaSzybkaPoprawa = 5; //szybkia poprawa LM
        public const int cHstwAkcjaPoprawaZCTowr = 6; //Poprawa cechy z poziomu towaru
        public const int cHstwAkcjaPoprawaZCenaJedn = 7;  //Zmiana stanu bagaź via korekta z cech ceny jednostkowej
        public const int cHstwAkcjaPrzypEAN = 8;   //przypisanie kodu kreskowego (czy nowego czy edycja) z karty ean 
        public const int cHstwAkcjaPrzywrocenie = 9; //Przywrócenie towaru ukrytego
        public const int cHstwAkcjaZmianaVAT = 10;  //zmiana VAT
        public const int cHstwAkcjaPoprawaZlAkt = 11;   //Poprawa zmiennej CZLAKT
        public const int cHstwAkcjaPrzypKODKR = 12;
        public const int cHstwAkcjaPowiazanieCKT = 13;  //Zmiana powiązania do CKT 
        /// <summary>
        /// This text is stored in OPISK of every history record written for a change of link.
        /// </summary>
        public const string cOpisHistoriiPrzypisanieCKT = "Zmiana powiązania do CKT (KS-LanlaVex)";
        #endregion

        #region Ctor

        /// <summary>
        /// Konstruktor
        /// </summary>
        public DAOTowarLokalny(int aIdFirmy)
        {
            _idPunktuDetalicznego = aIdFirmy;
        }

        public DAOTowarLokalny()
        {
            // The pharmacy ID is read from the pharmacy info. Every query filtered by IDFIRM uses
            // this ID.
            using (DAOInfoPunktuDetalicznego daoInfo = new DAOInfoPunktuDetalicznego())
                _idPunktuDetalicznego = daoInfo.DajInfo().Id;
        }

        public DAOTowarLokalny(ISession aSesjaZewn) : base (aSesjaZewn)
        {
            // The outside session is passed to the base class, but the pharmacy info is read
            // through a separate DAO object.
            using (DAOInfoPunktuDetalicznego daoInfo = new DAOInfoPunktuDetalicznego())
                _idPunktuDetalicznego = daoInfo.DajInfo().Id;
        }
        #endregion

        private int _idPunktuDetalicznego;

        
        /// <summary>
        /// Liczy liczbę powiązań z wskazanym towarem
        /// </summary>
        /// <param name="aIDCTOWR"></param>
        /// <returns></returns>
        public int DajIloscPowiazan_IDCTOWR(int aIDCTOWR)
        {
            return Session.Query<ETowarLokalny>().Where(t => t.IDCTOWR == aIDCTOWR).Count();
        }

        /// <summary>
        /// Sprawdza, czy istnieje powiązanie z daną kartą towaru centralnego
        /// </summary>
        /// <param name="aIDCTOWR"></param>
        /// <returns></returns>
        public bool CzyIstniejePowiazanieDlaTowaruCentralnego_IDCTOWR(int aIDCTOWR)
        {
            return Session.Query<ETowarLokalny>().Any(t => t.IDCTOWR == aIDCTOWR);
        }

        /// <summary>
        /// Zwraca listę id towarów centralnych, które mają powiązania do towarów lokalnych
        /// </summary>
        /// <param name="aIDCTOWRList">Lista id, wśród których wyszukiwane są powiązania</param>
        /// <returns></returns>
        public List<int> DajIdTowarowCentralnychZPowiazaniami_IDCTOWR(List<int> aIDCTOWRList)
        {
            if (aIDCTOWRList != null && aIDCTOWRList.Any())
            {
                // A central ID is returned once for each local product linked to it. For example,
                // two local products linked to central product 7 give 7 twice.
                return Session.Query<ETowarLokalny>()
                    .Where(t => t.IDCTOWR != null && aIDCTOWRList.Contains(t.IDCTOWR.Value))
                    .Select(t => t.IDCTOWR.Value)
                    .ToList();
            }
            // A null or empty list returns an empty list without querying the database.
            return new List<int>();
        }
        
        /// <summary>
        /// Sprawdza czy towar ma zerowy stan magazynowy w PD
        /// </summary>
        /// <param name="aTowar"></param>
        /// <returns></returns>
        public bool CzyZerowyStanMagazynowy(ETowarLokalny aTowar)
        {
            // This runs exactly the same stock check as CzyMoznaUkryc.
            return CzyMoznaUkryc(aTowar);
        }

        /// <summary>
        /// Sprawdza czy na towarze nie ma partii i nie zawiera w warunkach życia
        /// </summary>
        /// <param name="aTowar"></param>
        /// <returns></returns>
        public bool CzyMoznaUkryc(ETowarLokalny aTowar)
        {
            bool resp = false;
            string sql = "SELECT SUM(ILAKT) FROM KZAK " +
                    String.Format("WHERE IDFIRM={0} ", _idPunktuDetalicznego) +
                    String.Format("AND ID>0 AND IDTOWR={0} ", aTowar.ID) +
                    "AND BUFOR=0 AND WSKUS=0";

            if (Convert.ToDouble(Session.CreateSQLQuery(sql).UniqueResult()) == 0)
            {
                resp = true;
            }

            return resp;
        }

        /// <summary>
        /// Zapis do bazy
        /// </summary>
        /// <param name="aTowar"></param>
        /// <param name="aHistoria"></param>
        public void SaveTowar(ETowarLokalny aTowar, ETowarLokHistoria aHistoria)
        {
            using (var tx = Session.BeginTransaction())
            {
                try
                {
                    // The history record is always assigned to this pharmacy, whatever IDFIRM it
                    // already had.
                    aHistoria.IDFIRM = _idPunktuDetalicznego;
                    Session.Update(aTowar);
                    Session.Save(aHistoria);
                    tx.Commit();
                }
                catch (Exception E)
                {
                    tx.Rollback();
                    throw new DAOException(Zasoby.Bledy.BladZapisuKartyLokalnejTOWR, E);
                }
            }
        }

        /// <summary>
        /// Ukrywanie towaru
        /// </summary>
        /// <param name="aTowar"></param>
        /// <param name="aHistoria"></param>
        public void UkryjTowar(ETowarLokalny aTowar, ETowarLokHistoria aHistoria)
        {
            using (var tx = Session.BeginTransaction())
            {
                try
                {
                    // The product's hidden state is expected to be set by the caller. This method
                    // only saves the product and its history in one transaction.
                    aHistoria.IDFIRM = _idPunktuDetalicznego;
                    Session.Update(aTowar);
                    Session.Save(aHistoria);
                    tx.Commit();
                }
                catch (Exception E)
                {
                    tx.Rollback();
                    throw new DAOException(Zasoby.Bledy.BladPrzyUkryciuTOWR, E);
                }
            }
        }

        /// <summary>
        /// Odkrycie towaru
        /// </summary>
        /// <param name="aTowar"></param>
        /// <param name="aHistoria"></param>
        public void OdkryjTowar(ETowarLokalny aTowar, ETowarLokHistoria aHistoria)
        {
            using (var tx = Session.BeginTransaction())
            {
                try
                {
                    // The product's restored state is expected to be set by the caller. This
                    // method only saves the product and its history in one transaction.
                    aHistoria.IDFIRM = _idPunktuDetalicznego;
                    Session.Update(aTowar);
                    Session.Save(aHistoria);
                    tx.Commit();
                }
                catch (Exception E)
                {
                    tx.Rollback();
                    throw new DAOException(Zasoby.Bledy.BladPrzyOdkryciuTOWR, E);
                }
            }
        }

        /// <summary>
        /// Pobranie towaru towar z bazy
        /// </summary>
        /// <param name="aID"></param>
        /// <returns></returns>
        public ETowarLokalny DajTowar_ID(int aID)
        {
            return Session.Query<ETowarLokalny>().Where(t => t.ID == aID).FirstOrDefault();
        }

        /// <summary>
        /// Pobranie towaru z bazy na podstawie Idfirm i IDCTOWR
        /// </summary>
        /// <param name="aIDFirmy"></param>
        /// <param name="aIDCTOWR"></param>
        /// <returns></returns>
        public ETowarLokalny DajTowar_IDCTOWR(int aIDFirmy,int aIDCTOWR)
        {
            return Session.Query<ETowarLokalny>().Where(t => t.IDCTOWR == aIDCTOWR && t.IDFIRM == aIDFirmy).FirstOrDefault();
        }

        /// <summary>
        /// Zwraca id towaru lokalnego na podstawie id awaryjnego towaru centralnego
        /// </summary>
        /// <param name="aIDFirmy"></param>
        /// <param name="aIDCTOWR"></param>
        /// <returns></returns>
        public int DajIdTowaru_IDCTOWR(int aIDFirmy, int aIDCTOWR)
        {
            // Returns 0 when no product matches.
            return Session.Query<ETowarLokalny>().Where(t => t.IDCTOWR == aIDCTOWR && t.IDFIRM == aIDFirmy).Select(x=> x.ID).FirstOrDefault();
        }

        /// <summary>
        /// Zwraca IQueryable z towarami lokalnymi idctowr 
        /// </summary>
        /// <param name="aIDCTOWR"></param>
        /// <returns></returns>
        public IQueryable<ETowarLokalny> DajTowaryLokalne(int aIDCTOWR)
        {
            return Session.Query<ETowarLokalny>().Where(t => t.IDCTOWR == aIDCTOWR);
        }        

        /// <summary>
        /// Zwraca listę towarów lokalnych z powiązanymi rekordami LEKI
        /// </summary>
        /// <param name="towaryCKT"></param>
        /// <returns></returns>
        public IList<Tuple<ETowarLokalny,ELeki>> PobierzPowiazane(IList<ETowarCKT> towaryCKT)
        {
            List<Tuple<ETowarLokalny, ELeki>> listaTowarow = new List<Tuple<ETowarLokalny, ELeki>>();
            foreach (var towarCKT in towaryCKT)
            {
                IQueryable<ETowarLokalny> towary = this.Session.Query<ETowarLokalny>();
                var leki = this.Session.Query<ELeki>();
                // One database query is run for each central product. Because this is an inner
                // join, local products without a LEKI row are left out.
                var query = towary.Join(leki, tl => tl.ID, lk => lk.IDTOWR, (tl, lk) => new { tl, lk }).Where(x=> x.tl.IDCTOWR == towarCKT.ID).Select(x => Tuple.Create(x.tl, x.lk));
                listaTowarow.AddRange(query);
            }

            return listaTowarow;
        }

        /// <summary>
        /// Zwraca listę towarów lokalnych z powiązanymi rekordami LEKI
        /// </summary>
        /// <param name="listaIDCKT"></param>
        /// <returns></returns>
        public IList<Tuple<ETowarLokalny,ELeki>> PobierzPowiazane(IList<int?> listaIDCKT)
        {
            List<Tuple<ETowarLokalny, ELeki>> listaTowarow = new List<Tuple<ETowarLokalny, ELeki>>();

            IQueryable<ETowarLokalny> towary = this.Session.Query<ETowarLokalny>();
            var leki = this.Session.Query<ELeki>();
            // All IDs are handled in a single query. The inner join leaves out local products
            // without a LEKI row.
            var query = towary.Join(leki, tl => tl.ID, lk => lk.IDTOWR, (tl, lk) => new { tl, lk }).Where(x=> listaIDCKT.Contains(x.tl.IDCTOWR)).Select(x => Tuple.Create(x.tl, x.lk));
            listaTowarow.AddRange(query);

            return listaTowarow;
        }

        /// <summary>
        /// Pobranie towaru towar z bazy
        /// </summary>
        /// <param name="aBLOZ07"></param>
        /// <returns>Jesli brak towaru zwraca null</returns>
        public ETowarLokalny DajTowar_BLOZ07(int aBLOZ07)
        {
            // The number is turned into seven-digit text with leading zeros, and the comparison is exact.
            // For example, 1234 is searched for as "0001234".
            var bloz07_string = aBLOZ07.ToString("D7");
            return Session.Query<ETowarLokalny>().Where(t => t.BLOZ07 == bloz07_string).FirstOrDefault();
        }

        /// <summary>
        /// Zwraca towar na podstawie kodu bloz - opcjonalnie możliwa filtracja na po statusie usunięcia.
        /// Zapytanie zawiera sortowanie po statusie usunięcia, a następnie po dacie ostatniej aktywności. Wybrany jest pierwszy towar.
        /// </summary>
        /// <param name="aBLOZ07"></param>
        /// <param name="czyUsuniety"></param>
        /// <returns>Jesli brak towaru zwraca null</returns>
        public ETowarLokalny DajTowar_BLOZ07(string aBLOZ07, bool? czyUsuniety = default(bool?))
        {
            if (czyUsuniety.HasValue){
                var usuniety = czyUsuniety.Value ? 1 : 0;
                // With the status filter, ordering by WSKUS has no effect, so the product with the
                // latest DGAKT is returned.
                return Session.Query<ETowarLokalny>()
                    .Where(t => t.BLOZ07 == aBLOZ07 && t.WSKUS == usuniety)
                    .OrderBy(t => t.WSKUS)
                    .ThenByDescending(t => t.DGAKT)
                    .FirstOrDefault();
            }
            // Ignoruj status usunięcia
            return Session.Query<ETowarLokalny>()
                    .Where(t => t.BLOZ07 == aBLOZ07)
                    .OrderBy(t => t.WSKUS)
                    .ThenByDescending(t => t.DGAKT)
                    .FirstOrDefault();
        }

        /// <summary>
        /// Zwraca listę towarów na podstawie listy kodów BLOZ.
        /// Opcjonalnie możliwa filtracja na podstawie statusu usunięcia.
        /// </summary>
        /// <param name="aKodyBLOZ07"></param>
        /// <param name="czyUsuniety"></param>
        /// <returns></returns>
        public List<ETowarLokalny> DajTowar_BLOZ07(List<string> aKodyBLOZ07, bool? czyUsuniety = default(bool?))
        {
            if (czyUsuniety.HasValue)
            {
                var usuniety = czyUsuniety.Value ? 1 : 0;
                return Session.Query<ETowarLokalny>()
                    .Where(t => aKodyBLOZ07.Contains(t.BLOZ07) && t.WSKUS == usuniety)
                    .ToList();
            }
            // Ignoruj status usunięcia
            return Session.Query<ETowarLokalny>()
                    .Where(t => aKodyBLOZ07.Contains(t.BLOZ07))
                    .ToList();
        }

        /// <summary>
        /// Zwraca id towaru na podstawie kodu bloz - opcjonalnie możliwa filtracja na po statusie usunięcia.
        /// </summary>
        /// <param name="aBLOZ07"></param>
        /// <param name="czyUsuniety"></param>
        /// <returns>Jesli brak towaru zwraca 0</returns>
        public int DajIdTowaru_BLOZ07(string aBLOZ07, bool? czyUsuniety = default(bool?))
        {
            if (czyUsuniety.HasValue){
                var usuniety = czyUsuniety.Value ? 1 : 0;
                return Session.Query<ETowarLokalny>()
                    .Where(t => t.BLOZ07 == aBLOZ07 && t.WSKUS == usuniety)
                    .Select(x => x.ID)
                    .FirstOrDefault();
            }
            // Ignoruj status usunięcia
            return Session.Query<ETowarLokalny>()
                    .Where(t => t.BLOZ07 == aBLOZ07)
                    .Select(x => x.ID)
                    .FirstOrDefault();
        }

        /// <summary>
        /// Zwraca iQueryable towarów na podstawie listy kodów BLOZ.
        /// Może zostać uzupełnione o filtrację na podstawie bieżącego stanu usunięcia.
        /// </summary>
        /// <param name="aKodyBLOZ07"></param>
        /// <param name="czyUsuniety"></param>
        /// <returns></returns>
        public IQueryable<ETowarLokalny> DajTowar_BLOZ07IQ(List<string> aKodyBLOZ07, bool? czyUsuniety = default(bool?))
        {
            if (czyUsuniety.HasValue)
            {
                var usuniety = czyUsuniety.Value ? 1 : 0;
                return Session.Query<ETowarLokalny>()
                    .Where(t => aKodyBLOZ07.Contains(t.BLOZ07) && t.WSKUS == usuniety);
            }
            // Ignoruj status usunięcia
            return Session.Query<ETowarLokalny>()
                    .Where(t => aKodyBLOZ07.Contains(t.BLOZ07));
        }

        /// <summary>
        /// Zwraca iQueryable towarów na podstawie listy kodów EAN.
        /// Może zostać uzupełnione o filtrację na podstawie bieżącego stanu usunięcia.
        /// </summary>
        /// <param name="aKodyEAN"></param>
        /// <param name="czyUsuniety"></param>
        /// <returns></returns>
        public IQueryable<ETowarLokalny> DajTowar_KODEAN(List<string> aKodyEAN, bool? czyUsuniety = default(bool?))
        {
            if (czyUsuniety.HasValue)
            {
                var usuniety = czyUsuniety.Value ? 1 : 0;
                return Session.Query<ETowarLokalny>()
                    .Where(t => aKodyEAN.Contains(t.KODEAN) && t.WSKUS == usuniety);
            }
            // Ignoruj status usunięcia
            return Session.Query<ETowarLokalny>()
                    .Where(t => aKodyEAN.Contains(t.KODEAN));
        }

        /// <summary>
        /// Pobranie danych LEKI na podstawie ID towaru
        /// </summary>
        /// <param name="aIDTowaru"></param>
        /// <returns></returns>
        public ELeki DajLeki(int aIDTowaru)
        {
            var query = Session.Query<ELeki>()
                .Where(l => l.IDTOWR == aIDTowaru);

            return query.FirstOrDefault();
        }
        #region Zapis do bazy
        /// <summary>
        /// Zapis do bazy Towaru
        /// </summary>
        /// <param name="aTowar"></param>
        /// <param name="aHistoria"></param>
        /// <param name="aCzyUpdate"></param>
        /// <param name="aZewnTransakcja"></param>
        public void ZapiszTowar(ETowarLokalny aTowar, ETowarLokHistoria aHistoria, bool aCzyUpdate, bool aZewnTransakcja = false)
        {
            // With an outside transaction nothing is committed or rolled back here, and exceptions
            // are passed on without being wrapped in DAOException.
            if (aZewnTransakcja)
            {
                if (aCzyUpdate)
                {
                    //Aktualizacja rwcordu
                    Session.Update(aTowar);
                }
                else
                {
                    //zapis rwcordu
                    aTowar.DATAU = DateTime.Now;
                    // DATAU is set only when a new record is inserted. Save assigns the generated
                    // ID, which is why the history record takes IDTOWR only after this call.
                    Session.Save(aTowar);

                    //Zmiana wartości ID (Autoincrement) w innymi obiektach w bazie
                    if (aHistoria != null)
                    {
                        aHistoria.IDTOWR = aTowar.ID;
                    }
                }

                //Dodaje rekord o historii
                if (aHistoria != null)
                {
                    Session.Save(aHistoria);
                }
            }
            else
            {
                using (var tx = Session.BeginTransaction())
                {
                    try
                    {
                        if (aCzyUpdate)
                        {
                            //Aktualizacja rwcordu
                            Session.Update(aTowar);
                        }
                        else
                        {
                            //zapis rwcordu
                            aTowar.DATAU = DateTime.Now;
                            // Save must come before the history record takes aTowar.ID, because
                            // the ID is generated on insert.
                            Session.Save(aTowar);

                            //Zmiana wartości ID (Autoincrement) w innymi obiektach w bazie
                            if (aHistoria != null)
                            {
                                aHistoria.IDTOWR = aTowar.ID;
                            }
                        }

                        //Dodaje rekord o historii
                        if (aHistoria != null)
                        {
                            Session.Save(aHistoria);
                        }

                        tx.Commit();
                    }
                    catch (Exception E)
                    {
                        tx.Rollback();
                        throw new DAOException(Zasoby.Bledy.BladZapisuKartyLokalnejTOWR, E);
                    }
                }
            }
        }

        /// <summary>
        /// Zapis rekordu leki 
        /// </summary>
        /// <param name="aIDTowaru"></param>
        /// <param name="aLeki"></param>
        /// <param name="aCzyUpdate"></param>
        public void ZapiszLeki(int aIDTowaru, ELeki aLeki, bool aCzyUpdate)
        {
            using (var tx = Session.BeginTransaction())
            {
                try
                {
                    if (aCzyUpdate)
                    {
                        Session.Update(aLeki);
                    }
                    else
                    {
                        // On update the existing IDTOWR is kept as it is. Only a new LEKI record
                        // is bound to aIDTowaru.
                        aLeki.IDTOWR = aIDTowaru;
                        Session.Save(aLeki);
                    }

                    tx.Commit();
                }
                catch (Exception E)
                {
                    tx.Rollback();
                    throw new DAOException(Zasoby.Bledy.BladZapisuKartyLokalnejLEKI, E);
                }
            }
        }

        /// <summary>
        /// Zapis rekordu towar,leki i historia
        /// </summary>
        /// <param name="aCzyUpdate">Czy aktualizacja istniejących rekordów</param>
        /// <param name="aZewnTransakcja">Transakcja z zewnątrz - potrzebne do transakcji przy przyjęciach towarów do biura rachunkowego</param>
        public int ZapiszTowarLeki(ETowarLokalny aTowar, ELeki aLeki, ETowarLokHistoria aHistoria, bool aCzyUpdate, bool aZewnTransakcja = false)
        {
            if (aZewnTransakcja)
            {
                if (aCzyUpdate)
                {
                    //Aktualizacja rwcordu
                    Session.Update(aTowar);
                    // aLeki must not be null in either branch. On insert, LEKI gets its IDTOWR
                    // from the newly saved product.
                    Session.Update(aLeki);
                }
                else
                {
                    //zapis rwcordu
                    aTowar.DATAU = DateTime.Now;
                    // Saving the product first gives it an ID, and both LEKI and the history
                    // record need that ID.
                    Session.Save(aTowar);

                    //Zmiana wartości ID (Autoincrement) w innymi obiektach w bazie
                    aLeki.IDTOWR = aTowar.ID;
                    Session.Save(aLeki);

                    if (aHistoria != null)
                    {
                        aHistoria.IDTOWR = aTowar.ID;
                    }
                }

                //Dodaje rekord o historii
                if (aHistoria != null)
                {
                    Session.Save(aHistoria);
                }
            }
            else
            {
                using (var tx = Session.BeginTransaction())
                {
                    try
                    {
                        if (aCzyUpdate)
                        {
                            //Aktualizacja rwcordu
                            Session.Update(aTowar);
                            Session.Update(aLeki);
                        }
                        else
                        {
                            //zapis rwcordu
                            aTowar.DATAU = DateTime.Now;
                            Session.Save(aTowar);

                            //Zmiana wartości ID (Autoincrement) w innymi obiektach w bazie
                            aLeki.IDTOWR = aTowar.ID;
                            Session.Save(aLeki);

                            if (aHistoria != null)
                            {
                                aHistoria.IDTOWR = aTowar.ID;
                            }
                        }

                        //Dodaje rekord o historii
                        if (aHistoria != null)
                        {
                            Session.Save(aHistoria);
                        }
                        tx.Commit();
                    }
                    catch (Exception E)
                    {
                        tx.Rollback();
                        throw new DAOException(Zasoby.Bledy.BladZapisuKartyLokalnejTowaru, E);
                    }
                }
            }
            // After an insert this is the newly generated ID; after an update it is the existing
            // one.
            return aTowar.ID;
        }
        #endregion


        #region Lista towarów

        /// <summary>
        /// Zwraca IQueryable z towarami lokalnymi
        /// </summary>
        /// <returns></returns>
        public IQueryable<ETowarLokalny> ListaTowarLokalny()
        {
            // Rows with ID 0 or less are left out of the list.
            return Session.Query<ETowarLokalny>().Where(x=> x.ID > 0);
        }

        /// <summary>
        /// Zwraca IQueryable z lekami
        /// </summary>
        /// <returns></returns>
        public IQueryable<ELeki> ListaLeki()
        {
            return Session.Query<ELeki>();
        }

        /// <summary>
        /// Zwraca IQueryable z paramentami PORA
        /// </summary>
        /// <returns></returns>
        public IQueryable<EPora> ListaPora()
        {
            // Rows with ID 0 or less are left out of the list.
            return Session.Query<EPora>().Where(x => x.ID > 0);
        }
        #endregion
        #region Zmiana powiązania

        public void ZmianaPowiazaniaZHistoria(int aIdTowarLokalny, int aCkt, bool aTrans = true)
        { 
            ITransaction tx = null;
            ETowarLokalny towarLokalny = Session.Get<ETowarLokalny>(aIdTowarLokalny);
            // If no product has this ID, the method returns without doing anything and without
            // raising an error.
            if (towarLokalny != null)
            {
                string ckt_desc = null;
                // The history text shows the old and the new link. For example, a change from link
                // 3 to 5 gives "CKT: 3 -> 5", and if the product was already linked to 5 it gives
                // "CKT: -> 5".
                if (towarLokalny.IDCTOWR != null && towarLokalny.IDCTOWR.Value == aCkt)
                    ckt_desc = $"CKT: -> {aCkt}";
                else
                    ckt_desc = $"CKT: {towarLokalny.IDCTOWR} -> {aCkt}";

                // Zero or a negative value removes the link by setting it to null.
                if (aCkt > 0)
                    towarLokalny.IDCTOWR = aCkt;
                else
                    towarLokalny.IDCTOWR = null;

            ETowarLokHistoria historia = new ETowarLokHistoria()
                {
                    IDFIRM = towarLokalny.IDFIRM,
                    AKCJA = cHstwAkcjaPowiazanieCKT,
                    IDAPP = 0,
                    IDPERS = 0,
                    IDTOWR = towarLokalny.ID,
                    DGAKT = DateTime.Now,
                    DGMOD=DateTime.Now,
                    OPISK = cOpisHistoriiPrzypisanieCKT,
                    OPISD = Encoding.Default.GetBytes(ckt_desc)
                };

                // When aTrans is false, the caller owns the transaction. ZmianaPowiazan uses this
                // to put all of its changes in one transaction.
                if(aTrans)
                    tx = Session.BeginTransaction();
                try
                {
                    Session.Update(towarLokalny);
                    Session.Save(historia);

                    if(aTrans)
                        tx.Commit();
                }
                catch(Exception)
                {
                    if(aTrans)
                        tx.Rollback();
                    throw;
                }
            }
        }

        /// <summary>
        /// Zmiana powiązania dla towaru lokalnego - SQL bez wystrzeliwania triggerów
        /// </summary>
        /// <param name="aIdTowarLokalny"></param>
        /// <param name="aIdFirm"></param>
        /// <param name="aCkt"></param>
        public void ZmianaPowiazaniaSql(int aIdTowarLokalny, int aIdFirm, int aCkt, bool aTrans = true)
        {
            // The link is written directly in SQL. No history record is created, and product
            // objects already loaded in the session are not refreshed.
            var query = Session.CreateSQLQuery("update towr set idctowr = :idctowr where id=:id")
                .SetInt32("idctowr", aCkt)
                .SetInt32("id", aIdTowarLokalny);

            ITransaction tx = null;
            if (aTrans)
                tx = Session.BeginTransaction();
            
            try
            {
                query.ExecuteUpdate();
                if(aTrans)
                    tx.Commit();
            }
            catch(Exception)
            {
                if(aTrans)
                    tx.Rollback();
                throw;
            }
        }

        /// <summary>
        /// Zmiana wielkości powiązan w towarach lokalnych
        /// </summary>
        /// <param name="aPowiazania"></param>
        /// <param name="aTrans"></param>
        public void ZmianaPowiazan(List<Tuple<int,int>> aPowiazania, bool aTrans = true)
        {
            ITransaction tx = null;
            if (aTrans)
                tx = Session.BeginTransaction();

            try
            {
                // All pairs are changed in one transaction, so any failure rolls back every pair.
                // Item1 is the local ID and Item2 is the central ID.
                foreach(var para in aPowiazania)
                    ZmianaPowiazaniaZHistoria(para.Item1, para.Item2, false);

                if (aTrans)
                    tx.Commit();
            }
            catch(Exception)
            {
                if (aTrans)
                    tx.Rollback();
                throw;
            }
        }
        #endregion
        #region Aktualizacja powiązania w procesach biznesowych

        /// <summary>
        /// Aktualizacja powiązania w procesach biznesowych - wywoływane po powiązaniu towaru lokalnego lub zmiany/usunięcia powiązania
        /// </summary>
        public void AktualizujPowiazanieWProcesachBiz(Tuple<int, int> aIdsTowaru)
        {
            var rodzajeDok = new List<string>();
            rodzajeDok.Add("CNKP");
            rodzajeDok.Add("GRPP");
            rodzajeDok.Add("PRMA");
            rodzajeDok.Add("PRMG");
            rodzajeDok.Add("PRMW");
            rodzajeDok.Add("ZWPZ");
            rodzajeDok.Add("SPWS");
            rodzajeDok.Add("SPWT");
            rodzajeDok.Add("SCPZ");
            rodzajeDok.Add("CPPZ");
            var dokumentyZPowiaz = new List<string>() { "SPWS", "SPWT", "SCPZ", "CPPZ" };

            var idtowarLokalny = aIdsTowaru.Item1;
            var idctowr = aIdsTowaru.Item2;

            foreach (var rd in rodzajeDok)
            {
                IQuery query = null;
                // A positive central ID is written to every table without any pharmacy filter.
                // When the ID is 0 or less, the SPWS, SPWT, SCPZ and CPPZ tables get 0, limited to
                // this pharmacy, and all the other tables get null.
                if (idctowr > 0)
                {
                    //PID to PID
                    query = Session.CreateSQLQuery(String.Format("update {0} set idctowr = :idctowr where idtowr=:idtowr", rd))
                        .SetInt32("idctowr", idctowr)
                        .SetInt32("idtowr", idtowarLokalny);
                }
                else if (dokumentyZPowiaz.Contains(rd))
                {
                    query = Session.CreateSQLQuery(String.Format("update {0} set idctowr = 0 where idtowr=:idtowr and idfirm=:idfirm", rd))
                        .SetInt32("idtowr", idtowarLokalny)
                        .SetInt32("idfirm", _idPunktuDetalicznego);
                }
                else
                {
                    query = Session.CreateSQLQuery(String.Format("update {0} set idctowr = null where idtowr=:idtowr", rd))
                        .SetInt32("idtowr", idtowarLokalny);
                }

                // Each table is committed on its own. If one table fails, the tables before it
                // keep their new values.
                ITransaction tx = null;
                tx = Session.BeginTransaction();
                try
                {
                    query.ExecuteUpdate();
                    tx.Commit();
                }
                catch (Exception)
                {
                    tx.Rollback();
                    throw;
                }
            }
        }

        /// <summary>
        /// This works in the reverse direction: every row carrying the given central ID is pointed
        /// at the given local ID. No pharmacy filter is applied. Each table is committed
        /// separately.
        /// </summary>
        public void AktualizujPowiazanieWProcesachBizRev(Tuple<int, int> aIdsTowaru)
        {
            var rodzajeDok = new List<string>();
            rodzajeDok.Add("CNKP");
            rodzajeDok.Add("GRPP");
            rodzajeDok.Add("PRMA");
            rodzajeDok.Add("PRMG");
            rodzajeDok.Add("PRMW");
            rodzajeDok.Add("ZWPZ");
            rodzajeDok.Add("SPWS");
            rodzajeDok.Add("SPWT");
            rodzajeDok.Add("SCPZ");
            rodzajeDok.Add("CPPZ");
            var idtowarLokalny = aIdsTowaru.Item1;
            var idctowr = aIdsTowaru.Item2;

            foreach (var rd in rodzajeDok)
            {
                var query = Session.CreateSQLQuery(String.Format("update {0} set idtowr = :id_lokalny where idctowr=:idctowr", rd))
                .SetInt32("id_lokalny", idtowarLokalny)
                .SetInt32("idctowr", idctowr);

                ITransaction tx = null;
                tx = Session.BeginTransaction();
                try
                {
                    query.ExecuteUpdate();
                    tx.Commit();
                }
                catch (Exception)
                {
                    tx.Rollback();
                    throw;
                }
            }
        }

        public void AktualizujPowiazanieZBLOZWProcesachBiz(int aIdTowarLokalny, string oldBloz = "")
        {
            // The BLOZ column name differs between tables: some use "Bloz07" and others "Bloz7".
            // Each table name is paired here with its own column name.
            var rodzajeDokIBLOZ = new Dictionary<string, string>();
            rodzajeDokIBLOZ.Add("CNKP", "Bloz07");
            rodzajeDokIBLOZ.Add("GRPP", "Bloz7");
            rodzajeDokIBLOZ.Add("PRMA", "Bloz7");
            rodzajeDokIBLOZ.Add("PRMG", "Bloz7");
            rodzajeDokIBLOZ.Add("PRMW", "Bloz7");
            rodzajeDokIBLOZ.Add("ZWPZ", "Bloz07");
            rodzajeDokIBLOZ.Add("SPWS", "Bloz07");
            rodzajeDokIBLOZ.Add("SPWT", "Bloz07");
            rodzajeDokIBLOZ.Add("SCPZ", "Bloz7");
            rodzajeDokIBLOZ.Add("CPPZ", "Bloz7");

            IQuery query = null;
            IQuery query2 = null;
            // The product must belong to this pharmacy. If it does not, tl is null and reading its
            // BLOZ07 on the next line throws.
            var tl = this.Session.Query<ETowarLokalny>().Where(x=> x.IDFIRM == _idPunktuDetalicznego && x.ID == aIdTowarLokalny).FirstOrDefault();
            var bloz07 = tl.BLOZ07;

            foreach (var kodBloz in rodzajeDokIBLOZ)
            {
                // An empty or "0000000" BLOZ means the product has no code. In that case documents
                // of this pharmacy that currently point at the product are detached by setting
                // their idtowr to 0.
                if (bloz07 == "" || bloz07 == "0000000")
                {
                    // The link is cleared only where the document row has a BLOZ. An empty BLOZ is ''
                    // on Firebird (equal to ' ' there) and NULL on Oracle; neither matches.
                    query = Session.CreateSQLQuery(string.Format("update {0} set idtowr = 0 where idfirm = :idfirm and idtowr = :idtowr and {1} <> ' ' ", kodBloz.Key, kodBloz.Value))
                    .SetInt32("idfirm", _idPunktuDetalicznego)
                    .SetInt32("idtowr", aIdTowarLokalny);
                }
                else
                {
                    // When the product is hidden, documents with its BLOZ are pointed at 0 instead
                    // of at its ID. aIdTowarLokalny stays 0 for the remaining document types in
                    // this loop as well.
                    if (tl.WSKUS == 1)
                        aIdTowarLokalny = 0;

                    query = Session.CreateSQLQuery(string.Format("update {0} set idtowr = :idtowr where idfirm = :idfirm and {1} = :bloz7 and id > 0", kodBloz.Key, kodBloz.Value))
                    .SetInt32("idfirm", _idPunktuDetalicznego)
                    .SetInt32("idtowr", aIdTowarLokalny)
                    .SetString("bloz7", bloz07);
                }
                // When the BLOZ code has changed, documents still carrying the old code are
                // detached by setting their idtowr to 0. query2 is rebuilt for each table, and it
                // runs in the same transaction as the first query.
                if (oldBloz != "" && oldBloz != bloz07 && oldBloz != "0000000")
                {
                    query2 = Session.CreateSQLQuery(String.Format("update {0} set idtowr = 0 where idfirm = :idfirm and {1} = :bloz7", kodBloz.Key, kodBloz.Value))
                        .SetInt32("idfirm", _idPunktuDetalicznego)
                        .SetString("bloz7", oldBloz);
                }

                // Each table is updated in its own transaction. If a later table fails, the
                // updates already committed for earlier tables stay in place.
                ITransaction tx = null;
                tx = Session.BeginTransaction();
                try
                {
                    query.ExecuteUpdate();
                    if (query2 != null)
                        query2.ExecuteUpdate();

                    tx.Commit();
                }
                catch (Exception)
                {
                    tx.Rollback();
                    throw;
                }
            }
        }
        #endregion
        #region Generowanie powiazan
        private void DodajHistorieGenerowaniaPowiazan(int aIdFirm, int aIdTowr, int aOldIdCtowr, int aNewIdCtowr)
        {
            var ckt_desc = "Powiązanie wygenerowane na podstawie numeru BLOZ\n" + $"CKT: {aOldIdCtowr} -> {aNewIdCtowr}";
            ETowarLokHistoria historia = new ETowarLokHistoria()
            {
                IDFIRM = aIdFirm,
                AKCJA = cHstwAkcjaPowiazanieCKT,
                IDAPP = 0,
                IDPERS = 0,
                IDTOWR = aIdTowr,
                DGAKT = DateTime.Now,
                DGMOD = DateTime.Now,
                OPISK = cOpisHistoriiPrzypisanieCKT,
                OPISD = Encoding.Default.GetBytes(ckt_desc)
            };
            Session.Save(historia);
        }

        /// <summary>
        /// Wypełnia nieuzupełnione powiązania towarów lokalnych na podst. bloz07 i towarów centralnych
        /// </summary>
        /// <returns>Zwraca listę tupli zawierającą ID towarów lokalnych i centralnych</returns>
        public List<Tuple<int,int>> GenerujPowiazania()
        {
            var ckeyByBloz = new Dictionary<string, int>();
            var powiazania = new List<Tuple<int, int>>();
            var towaryZPowiazaniami = new HashSet<int>();

            var tx = Session.BeginTransaction();
            try
            {
                // The command is enlisted in the same transaction as the later updates, so all
                // three reads and every link written below share one transaction and are committed
                // or rolled back together.
                using (var connection = Session.Connection.CreateCommand())
                {
                    tx.Enlist(connection);
                    connection.CommandType = System.Data.CommandType.Text;
                    // Every central ID that is already linked is collected here, so the loop below
                    // will not give it a second local product.
                    connection.CommandText = "select idctowr from towr where idctowr is not null and idctowr > 0";

                    using (var reader = connection.ExecuteReader())
                    {
                        while (reader.Read())
                            towaryZPowiazaniami.Add(reader.GetInt32(0));
                    }

                    connection.CommandType = System.Data.CommandType.Text;
                    connection.CommandText = "select c.id, c.bloz07 " +
                        " from ctowr c " +
                        " where c.id > 0 and c.bloz07 <> \'0000000\' ";

                    using (var reader = connection.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            var kod_bloz = reader.GetString(1);
                            var ckey = reader.GetInt32(0);

                            // Central cards that are already linked to some local product are
                            // skipped, and only the first central card read for a given BLOZ code
                            // is kept. Each central card can therefore receive at most one new
                            // link from this run.
                            if (!towaryZPowiazaniami.Contains(ckey) && !ckeyByBloz.ContainsKey(kod_bloz))
                                ckeyByBloz.Add(kod_bloz, ckey);
                        }
                    }

                    // Only products that are not hidden (WSKUS = 0), have a BLOZ other than
                    // "0000000" and have no link are taken.
                    connection.CommandText = "select id, bloz07, idfirm from towr where id > 0 and bloz07 <> '0000000' and (idctowr is null or idctowr = 0) and wskus = 0";
                    using (var reader = connection.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            int ckey = 0;
                            var tkey = reader.GetInt32(0);
                            var bloz07 = reader.GetString(1);
                            var firma = reader.GetInt32(2);

                            if (ckeyByBloz.TryGetValue(bloz07, out ckey))
                            {
                                // aTrans is false, so no new transaction is opened here; the
                                // update runs inside the transaction begun above. This is a raw
                                // SQL update, so ETowarLokalny objects already loaded in the
                                // session keep their old IDCTOWR.
                                ZmianaPowiazaniaSql(tkey, firma, ckey, false);
                                powiazania.Add(Tuple.Create(tkey, ckey));
                                // The previous link is always written as 0, because the query
                                // below selects only products whose IDCTOWR is null or 0.
                                DodajHistorieGenerowaniaPowiazan(firma, tkey, 0, ckey);
                                // The BLOZ code is removed once it has been used, so only the
                                // first local product read with that code gets linked. For
                                // example, with two unlinked local products both holding BLOZ
                                // "1234567", the second one stays unlinked.
                                ckeyByBloz.Remove(bloz07);
                            }
                        }
                    }
                }

                tx.Commit();

                return powiazania;
            }
            catch
            {
                tx.Rollback();
                throw;
            }
        }
        #endregion
     
        /// <summary>
        /// Zwraca na podstawie id ckt id towaru lokalnego  
        /// </summary>
        /// <param name="aIDTowarCKT"></param>
        /// <returns></returns>
        public int? DajIDTowarLokalny(int aIDTowarCKT)
        {
            ICriteria cr = Session.CreateCriteria<ETowarLokalny>();
            cr.Add(Restrictions.Eq("IDCTOWR", aIDTowarCKT));
            cr.SetProjection(Projections.Property("ID"));
            // When nothing matches, FirstOrDefault on the list of ints gives 0, so the caller
            // receives 0 and not null.
            var res = cr.List<int>();
            return res.FirstOrDefault();
        }

        /// <summary>
        /// Zwraca na podstawie bloz07 id towaru lokalnego  
        /// </summary>
        /// <param name="aBloz07"></param>
        /// <returns></returns>
        public int? DajIDTowarLokalny(string aBloz07)
        {
            ICriteria cr = Session.CreateCriteria<ETowarLokalny>();
            cr.Add(Restrictions.Eq("BLOZ07", aBloz07));
            cr.SetProjection(Projections.Property("ID"));
            // When nothing matches, this returns 0 and not null. When several products share the
            // code, the first row the database returns is used.
            var res = cr.List<int>();
            return res.FirstOrDefault();
        }

        /// <summary>
        /// Sprawdza, czy istnieje towar w nowej/lokalnej tabeli towarów TOWR na podstawie numeru BLOZ.
        /// Może zostac uzupełnione o filtrację na podstawie bieżącego stanu usunięcia.
        /// </summary>
        /// <param name="aBLOZ07"></param>
        /// <param name="czyUsuniety"></param>
        /// <returns></returns>
        public bool CzyTowarIstnieje_BLOZ07(string aBLOZ07, bool? czyUsuniety = default(bool?))
        {
            if (czyUsuniety.HasValue)
            {
                var usuniety = czyUsuniety.Value ? 1 : 0;
                return Session.Query<ETowarLokalny>().Any(x => x.BLOZ07 == aBLOZ07 && x.WSKUS == usuniety);
            }
            return Session.Query<ETowarLokalny>().Any(t => t.BLOZ07 == aBLOZ07);
        }

        /// <summary>
        /// Zwraca z listy istniejące w tabeli TOWR wszystkie numery BLOZ. 
        /// Opcjonalnie możliwa filtracja na po statusie usunięcia.
        /// </summary>
        /// <param name="aBLOZ07List"></param>
        /// <param name="czyUsuniety"></param>
        /// <returns></returns>
        public List<string> DajIstniejaceBLOZTowarow(List<string> aBLOZ07List, bool? czyUsuniety = default(bool?))
        {
            if (czyUsuniety.HasValue)
            {
                var usuniety = czyUsuniety.Value ? 1 : 0;
                return Session.Query<ETowarLokalny>()
                    .Where(x => aBLOZ07List.Contains(x.BLOZ07) && x.WSKUS == usuniety)
                    .Select(x=> x.BLOZ07).ToList();
            }
            return Session.Query<ETowarLokalny>()
                .Where(x => aBLOZ07List.Contains(x.BLOZ07))
                .Select(x=> x.BLOZ07).ToList(); 
        }
        /// <summary>
        /// Zwraca ostatni numer towaru
        /// </summary>
        /// <returns></returns>
        public int? DajOstatniNrTowaru()
        {
            try
            {
                // If Max throws ArgumentNullException, the catch below returns 0 instead.
                return Session.Query<ETowarLokalny>()
                    .Max(x => x.NRTOW);
            }
            catch (ArgumentNullException)
            {
                return 0;
            }
        }
    }

}
