using System;
using System.Linq;
using NHibernate;
using NHibernate.Linq;
using Wspolny.DAL.Entities;

namespace Wspolny.DAL.DAO
{
    /// <summary>
    /// Data access for stock transfers. Every write goes through the shared Session, and each
    /// public save method either opens and commits its own transaction or joins one the caller
    /// already holds.
    /// </summary>
    public class DAOPrzesuniecia : DAOBazowa
    {
        /// <summary>
        /// Holds the transaction from OtworzTransakcje. It is null before that call and after a
        /// commit or rollback, so committing or rolling back twice throws a NullReferenceException.
        /// </summary>
        private ITransaction _tx;
        
        public void OtworzTransakcje()
        {
            _tx = Session.BeginTransaction();
        }
        public void ZatwierdzTransakcje()
        {
            // Assumes OtworzTransakcje ran first. The field is cleared only after Commit succeeds,
            // so a failed commit leaves the transaction in place for WycofajTransakcje.
            _tx.Commit();
            _tx = null;
        }
        /// <summary>
        /// Wycofuje nieaktualne dane z bazy danych. Wycofuje ostatnio otwartą transakcję.
        /// </summary>
        public void WycofajTransakcje()
        {
            _tx.Rollback();
            _tx = null;
        }
        
        /// <summary>
        /// Sprawdza czy jakaś transakcja jest otwarta.
        /// </summary>
        /// <returns></returns>
        public bool CzyTransakcjaAktywna(){ return _tx != null && _tx.IsActive; }
        
        /// <summary>
        /// Zwraca Id paca na podstawie kontrahenta z KS-OmniParm (odpowiada polu KODKS z tabeli PACA). Jeżeli taki kontrahent nie istnieje, to:
        ///    1. sprawdzany jest czy jest ukryty. Jeżeli jest to kontrahent zostaje odkryty i zwracane jest id.
        ///    2. jeżeli kontrahenta nie ma w bazie to tworzony jest nowy odbiorca (PACA) i zwracane jest id
        /// </summary>
        /// <param name="idFirm">id firmy, do której ma należeć odbiorca</param>
        /// <param name="mitariaId">kod kontrahenta z KS-OmniParm</param>
        /// <returns>id z pacy na podstawie mitariaId i id firmy</returns>
        public int DajIdPaca(int idFirm, int mitariaId)
        {
            // PACA codes are stored as plain decimal text, for example 42 becomes "42". DOST codes
            // are zero-padded instead, so the two lookups must not share a key format.
            string mitariaIdStr = mitariaId.ToString();
            // Order matters. A visible record is checked first, then a hidden one is reactivated,
            // and only then is a new one created, so a hidden record is never duplicated.
            if (SprawdzPaca(idFirm, mitariaIdStr))
            {
                return Session.Query<EPaca>().Where(x => x.WSKUS == 0 && x.KODKS == mitariaIdStr && x.Idfirm == idFirm)
                    .Select(x => x.ID).FirstOrDefault();
            }
            if (SprawdzPacaUkrytego(idFirm, mitariaIdStr))
            {
                // Each of these private helpers commits in its own transaction. If the caller has
                // already opened one through OtworzTransakcje, NHibernate may reject the nested
                // BeginTransaction.
                return this.OdkryjPaca(idFirm,mitariaIdStr,false);
            }
            return this.DodajPaca(idFirm, mitariaId, false);
        }

        public bool SprawdzPaca(int idFirm, string ksid)
        {
            return Session.Query<EPaca>().Where(x => x.WSKUS == 0 && x.KODKS == ksid && x.Idfirm == idFirm).Any();
        }
        public bool SprawdzPacaUkrytego(int idFirm, string ksid)
        {
            return Session.Query<EPaca>().Where(x => x.WSKUS == 1 && x.KODKS == ksid && x.Idfirm == idFirm).Any();
        }

        /// <summary>
        /// Sprawdza czy istnieje zamówienie ZKNG po id zewnętrznym. Służy to do zapobiegania wprowadzaniu powielonych zamówień.
        /// </summary>
        /// <param name="idZewn"></param>
        /// <param name="typzm"></param>
        /// <param name="idPaca"></param>
        /// <returns></returns>
        public bool IsniejeZkng(int idZewn, int typzm, int idPaca)
        {
            string idZewnStr = idZewn.ToString();
            // The ID lookup returns 0 when no row matches, which makes the comparison false. A
            // matching row whose ID is 0 or below would also count as absent.
            return Session.Query<EZkng>().Where(x => x.Idzewn == idZewnStr && x.Typzm == typzm && x.IDPACA == idPaca).Select(x => x.ID).FirstOrDefault() > 0;
        }

        /// <summary>
        /// Ustawia pole WSKUS (ukrycie) w MM (ZKNG), które istnieją po KS-OmniParm, a nie istnieją po stronie Centrali.
        /// </summary>
        /// <param name="idZewn">numer MM po stronie Centrali.</param>
        /// <param name="typzm">typ zamówienia</param>
        /// <param name="idPaca">Id paca</param>
        /// <returns></returns>
        public int UstawZkngNaOdrzucone(int idZewn, int typzm, int idPaca)
        {
            // Only orders with stats 0 and no linked financial document are hidden, so orders
            // already being processed or invoiced are left untouched.
            ISQLQuery query = Session.CreateSQLQuery("update zkng set wskus = 1, Oinfo = 'Usunięte przez centralę' where idzewn = :idZewn"
                    + " and typzm = :typzm and idPaca = :idPaca and stats = 0 and (iddokf = 0 or iddokf is null)");
            // Idzewn is a text column, so the number is bound as a string to match the value
            // stored by the LINQ checks.
            query.SetString("idZewn", idZewn.ToString());
            query.SetInt32("typzm", typzm);
            query.SetInt32("idPaca", idPaca);
            // This opens its own transaction unconditionally, so it should not be called while the
            // _tx transaction is open.
            ITransaction tx = Session.BeginTransaction();
            try
            {
                // Returns the number of rows marked rejected. It is 0 when nothing matched or
                // every match was already in progress.
                int ilerekordow = query.ExecuteUpdate();
                tx.Commit();
                return ilerekordow;
            }
            catch (Exception)
            {
                tx.Rollback();
                throw;
            }
        }

        /// <summary>
        /// Sprawdza czy istnieje zamówienie ZMNG po id zewnętrznym. Służy to do zapobiegania wprowadzaniu powielonych zamówień.
        /// </summary>
        /// <param name="idZewn"></param>
        /// <param name="typzm"></param>
        /// <param name="idDost"></param>
        /// <returns></returns>
        public bool IsniejeZmng(int idZewn, int typzm, int idDost)
        {
            string idZewnStr = idZewn.ToString();
            return Session.Query<EZmng>().Where(x => x.Idzewn == idZewnStr && x.Typzm == typzm && x.IDDOST == idDost).Select(x => x.ID).FirstOrDefault() > 0 ;
        }
        /// <summary>
        /// Pobiera zamownienie ZMNG na podstawie id zewnętrznego i id dostawcy.
        /// </summary>
        /// <param name="idZewn"></param>
        /// <param name="typzm"></param>
        /// <param name="idDost"></param>
        /// <returns></returns>
        public EZmng DajZmng(string idZewn, int typzm, int idDost)
        {
            return Session.Query<EZmng>().Where(x => x.Idzewn == idZewn && x.Typzm == typzm && x.IDDOST == idDost).FirstOrDefault() ;
        }

        /// <summary>
        /// Sprawdza czy istnieje faktura po jej nr. Służy to do zapobiegania wprowadzaniu powielonych faktur na serwer bazy rozliczeniowej
        /// </summary>
        /// <param name="nrFaktury">Numer faktury</param>
        /// <returns></returns>
        public bool IstniejeDokf(string nrFaktury, int idFaktury)
        {
            // This matches only document types of exactly three characters ending in "7". The
            // number and the external ID must both match.
            return Session.Query<EDokFinansowy>().Where(x => x.SYMZR == nrFaktury && x.IDZEWN == idFaktury && (x.TYPWS.Length == 3 && x.TYPWS.EndsWith("7")) ).Any();
        }

        /// <summary>
        /// Sprawdza czy istnieje faktura w bazie Centrali. Służy to do zapobiegania wprowadzaniu powielonych faktur na serwer bazy rozliczeniowej.
        /// </summary>
        /// <param name="nrFaktury"></param>
        /// <param name="idFaktury"></param>
        /// <param name="idDost"></param>
        /// <returns></returns>
        public bool IstniejeDokfMMzAOW(string nrFaktury, int idFaktury, int idDost)
        {
            return Session.Query<EDokFinansowy>().Where(x => x.SYMZR == nrFaktury && x.IDZEWN == idFaktury
            && x.IDDOST == idDost).Any();
        }

        /// <summary>
        /// Zwraca Id dostawcy na podstawie kontrahenta z KS-OmniParm (odpowiada polu KODHR z tabeli DOST). Jeżeli taki kontrahent nie istnieje, to:
        ///    1. sprawdzany jest czy jest ukryty. Jeżeli jest to kontrahent zostaje odkryty i zwracane jest id.
        ///    2. jeżeli kontrahenta nie ma w bazie to tworzony jest ELokalnaBazaDostawcow i zwracane jest id
        /// </summary>
        /// <param name="mitariaId">kod kontrahenta z KS-OmniParm</param>
        /// <returns>id z DOST na podstawie mitariaId</returns>
        public int DajIdDost(int idFirm, int mitariaId)
        {
            // The code is padded to six digits, for example 42 becomes "000042", to match KODHR as
            // DOST stores it.
            string mitariaIdStr = string.Format("{0,6:D6}", mitariaId);
            if (SprawdzDost(idFirm, mitariaIdStr))
            {
                return Session.Query<ELokalnaBazaDostawcow>().Where(x => x.WSKUS == 0 && x.KODHR == mitariaIdStr && x.IDFIRM == idFirm)
                    .Select(x => x.ID).FirstOrDefault();
            }
            if (SprawdzDostUkrytego(idFirm, mitariaIdStr))
            {
                return this.OdkryjDost(idFirm,mitariaIdStr, false);
            }
            return this.DodajDost(idFirm, mitariaId, false);
        }

        /// <summary>
        /// Pobiera id dostawcy na podstawie Id firmy i kodu kontrahenta.
        /// </summary>
        /// <param name="idFirm"></param>
        /// <param name="mitariaId"></param>
        /// <returns></returns>
        public int DajIdDostBezDodawania(int idFirm, int mitariaId)
        {
            // The code is padded to six digits as in DajIdDost, for example 42 becomes "000042".
            // A miss returns 0.
            string mitariaIdStr = string.Format("{0,6:D6}", mitariaId);
            return Session.Query<ELokalnaBazaDostawcow>().Where(x => x.WSKUS == 0 && x.KODHR == mitariaIdStr && x.IDFIRM == idFirm)
            .Select(x => x.ID).FirstOrDefault();
        }


        public bool SprawdzDost(int idFirm, string mitariaId)
        {
            return Session.Query<ELokalnaBazaDostawcow>().Where(x => x.WSKUS == 0 && x.KODHR == mitariaId && x.IDFIRM == idFirm).Any();
        }
        public bool SprawdzDostUkrytego(int idFirm, string mitariaId)
        {
            return Session.Query<ELokalnaBazaDostawcow>().Where(x => x.WSKUS == 1 && x.KODHR == mitariaId && x.IDFIRM == idFirm).Any();
        }
        public string DajNastepnyNrZamowieniaZkng()
        {
            string nrzam = "";
            string rok = DateTime.Now.Year.ToString();

            // This takes the row with the highest ID among this year's numbers, not the highest
            // number. Reading and then saving is not atomic, so two concurrent callers can get the
            // same number.
            nrzam = Session.Query<EZkng>().Where(x => x.Nrzam.EndsWith("/" + rok)).OrderByDescending(x => x.ID).Select(x => x.Nrzam).FirstOrDefault();
            if (!string.IsNullOrWhiteSpace(nrzam))
            {
                string[] podNr = nrzam.Split('/');
                // The number is expected in the form "N/YYYY". The EndsWith filter already
                // guarantees the year, so with "17/2024" the result is "18/2024". A non-numeric
                // prefix makes Int32.Parse throw.
                if (podNr[1] == rok)
                {
                    return (Int32.Parse(podNr[0]) + 1).ToString() + "/" + rok;
                }
                // This also covers a number that has extra "/" segments and so splits into more
                // than two parts.
                return "1/" + rok;
            }
            return "1/" + rok;
        }
        public string DajNastepnyNrZamowieniaZmng()
        {
            string rok = DateTime.Now.Year.ToString();
            string nrzam = "";

            // This uses the same scheme as ZKNG but works on EZmng.SYMZM, and the two counters are
            // independent.
            nrzam = Session.Query<EZmng>().Where(x => x.SYMZM.EndsWith("/" + rok)).OrderByDescending(x => x.ID).Select(x => x.SYMZM).FirstOrDefault();
            if (!string.IsNullOrWhiteSpace(nrzam))
            {
                string[] podNr = nrzam.Split('/');
                if (podNr[1] == rok)
                {
                    return (Int32.Parse(podNr[0]) + 1).ToString() + "/" + rok;
                }
                return "1/" + rok;
            }
            return "1/" + rok;
        }

        public int DodajZamowienieZkng(EZkng zkng, bool aZewnTransakcja = false)
        {
            ITransaction tx = null;
            // When aZewnTransakcja is true, the caller owns the transaction. The object is only
            // passed to SaveOrUpdate, and any commit or rollback is the caller's job.
            if (!aZewnTransakcja)
            {
                tx = Session.BeginTransaction();
            }
            try
            {
                Session.SaveOrUpdate(zkng);
                if (!aZewnTransakcja)
                {
                    tx.Commit();
                }

                // The ID is available after SaveOrUpdate if the mapping assigns it on save.
                // Otherwise it may stay 0 until the flush.
                return zkng.ID;
            }
            catch (Exception e)
            {
                if (!aZewnTransakcja)
                {
                    tx.Rollback();
                }
                // The original exception is replaced, and only its message is kept.
                throw new DAOException("Błąd zapisu przesunięcia MM (ZKNG) z wygenerowanego MM po stronie KS-OmniParm. Treść błędu: " + e.Message);
            }
        }

        public int DodajPozycjeZamowieniaZkpz(EZkpz zkpz, bool aZewnTransakcja = false)
        {
            ITransaction tx = null;
            if (!aZewnTransakcja)
            {
                tx = Session.BeginTransaction();
            }
            try
            {
                Session.SaveOrUpdate(zkpz);
                if (!aZewnTransakcja)
                {
                    tx.Commit();
                }

                return zkpz.ID;
            }
            catch (Exception e)
            {
                if (!aZewnTransakcja)
                {
                    tx.Rollback();
                }
                throw new DAOException("Błąd zapisu pozycji przesunięcia MM (ZKPZ) z wygenerowanego MM po stronie KS-OmniParm. Treść błędu: " + e.Message);
            }
        }

        public int DodajZamowienieZmng(EZmng zmng, bool aZewnTransakcja = false)
        {
            ITransaction tx = null;
            if (!aZewnTransakcja)
            {
                tx = Session.BeginTransaction();
            }
            try
            {
                Session.SaveOrUpdate(zmng);
                if (!aZewnTransakcja)
                {
                    tx.Commit();
                }

                return zmng.ID;
            }
            catch (Exception e)
            {
                if (!aZewnTransakcja)
                {
                    tx.Rollback();
                }
                throw new DAOException("Błąd zapisu przesunięcia MM (ZMNG) z wygenerowanego MM po stronie KS-OmniParm. Treść błędu: " + e.Message);
            }
        }

        public int DodajPozycjeZamowieniaZmpz(EZmpz zmpz, bool aZewnTransakcja = false)
        {
            ITransaction tx = null;
            if (!aZewnTransakcja)
            {
                tx = Session.BeginTransaction();
            }
            try
            {
                Session.SaveOrUpdate(zmpz);
                if (!aZewnTransakcja)
                {
                    tx.Commit();
                }

                return zmpz.ID;
            }
            catch (Exception e)
            {
                if (!aZewnTransakcja)
                {
                    tx.Rollback();
                }
                throw new DAOException("Błąd zapisu pozycji przesunięcia MM (ZMPZ) z wygenerowanego MM po stronie KS-OmniParm. Treść błędu: " + e.Message);
            }
        }

        public ETowarLokalny DajTowarLokalny(int idCkt)
        {

            return this.Session.Query<ETowarLokalny>()
                .Where(x => x.IDCTOWR == idCkt
                 && x.WSKUS == 0
                 )
                 .Select(x => new ETowarLokalny()
                 {
                     BLOZ07 = x.BLOZ07,
                     BLOZ12 = x.BLOZ12,
                     NAZWA = x.NAZWA,
                     ID = x.ID
                 }).FirstOrDefault();
        }
        /// <summary>
        /// Pobiera towar na podstawie bloz.
        /// </summary>
        /// <param name="bloz"></param>
        /// <returns></returns>
        public ETowarLokalny DajTowarLokalnyTrybBloz(string bloz)
        {

            return this.Session.Query<ETowarLokalny>()
                .Where(x => x.BLOZ07 == bloz
                 && x.WSKUS == 0
                 )
                 .Select(x => new ETowarLokalny()
                 {
                     BLOZ07 = x.BLOZ07,
                     BLOZ12 = x.BLOZ12,
                     NAZWA = x.NAZWA,
                     ID = x.ID
                 }).FirstOrDefault();
        }

        public string DajProducentaTowaru(int idCkt)
        {
            return this.Session.Query<ETowarCKT>()
                .Where(x => x.ID == idCkt && x.WSKUS == 0)
                .Select(x => x.PRODC).FirstOrDefault();
        }

        /// <summary>
        /// Zwraca ostatni nr w towarach. Używany do tworzenia nowego nr towaru. Jeżeli nie ma żadnego towaru to zwraca 0.
        /// </summary>
        /// <returns></returns>
        public int? DajOstatniNrTowaru()
        {
            try
            {
                // Max over an empty table throws in NHibernate rather than returning null, so the
                // catch maps an empty table, and any other error, to 0.
                return this.Session.Query<ETowarLokalny>()
                .Max(x => x.NRTOW);
            }
            catch //Jezeli nie ma żadnego rekordu w ETowarLokalny to wykonywany jest catch.
            {
                return 0;
            }
        }
        /// <summary>
        /// Zwraca bloz towaru z tabeli towarCKT po Id.
        /// </summary>
        /// <param name="idCkt"></param>
        /// <returns></returns>
        public string DajBlozTowaruCKT(int idCkt)
        {
            return this.Session.Query<ETowarCKT>()
                           .Where(x => x.ID == idCkt && x.WSKUS == 0)
                           .Select(x => x.BLOZ07).FirstOrDefault();
        }

        /// <summary>
        /// Pobiera bloz towaru z zamówienia w Realizacji.
        /// </summary>
        /// <param name="idDostawy"></param>
        /// <returns></returns>
        public string DajBlozTowaruDostawa(int idDostawy)
        {
            return this.Session.Query<EKzak>()
                           .Where(x => x.ID == idDostawy)
                           .Select(x => x.BLOZ07).FirstOrDefault();
        }

        /// <summary>
        /// Zwraca nazwę towaru w CKT na podstawie id CKT.
        /// </summary>
        /// <param name="idCkt"></param>
        /// <returns></returns>
        public string DajNazweTowaruCKT(int idCkt)
        {
            return this.Session.Query<ETowarCKT>()
                           .Where(x => x.ID == idCkt && x.WSKUS == 0)
                           .Select(x => x.NAZWH).FirstOrDefault();
        }
        /// <summary>
        /// Funkcja pobiera cenę towaru na podstawie id Dostawy.
        /// </summary>
        /// <param name="idKzak"></param>
        /// <returns></returns>
        public double DajCene(int idKzak)
        {
            // When no row is found, FirstOrDefault returns 0.0, which cannot be told apart from a
            // real zero price.
            return this.Session.Query<EKzak>()
                           .Where(x => x.ID == idKzak)
                           .Select(x => x.CZLNT).FirstOrDefault();
        }

        /// <summary>
        /// Funkcja sprawdza czy bloz istnieje.
        /// </summary>
        /// <param name="aBloz7"></param>
        /// <returns></returns>
        public EBloz DajBloz(string aBloz7)
        {
            return this.Session.Query<EBloz>().Where(t => t.KOD07 == aBloz7).FirstOrDefault();
        }

        public IQueryable<EPaca> GetPaca(int idFirm)
        {
            return this.Session.Query<EPaca>().Where(x => x.Idfirm == idFirm);
        }
        public IQueryable<EPora> GetPora(int idFirm)
        {
            return this.Session.Query<EPora>().Where(x => x.IDFIRM == idFirm);
        }
       
        /// <summary>
        /// The flag is ignored, and the save always runs in its own transaction.
        /// </summary>
        private int DodajPaca(int idfirm, int ksid, bool aZewnTransakcja = false)
        {
            EPaca paca = UtworzEPaca(idfirm, ksid);
            return this.UpdatePaca(paca, false);
        }

        private int OdkryjPaca(int idfirm, string ksid, bool aZewnTransakcja = false)
        {
            // This is called only after SprawdzPacaUkrytego returned true. If the row disappears
            // in between, paca is null and the next line throws.
            EPaca paca = this.Session.Query<EPaca>().Where(x => x.WSKUS == 1 && x.KODKS == ksid && x.Idfirm == idfirm).FirstOrDefault();
            paca.WSKUS = 0;

            return this.UpdatePaca(paca, false);
        }

        private int UpdatePaca(EPaca paca, bool aZewnTransakcja = false)
        {
            ITransaction tx = null;
            if (!aZewnTransakcja)
            {
                tx = Session.BeginTransaction();
            }
            try
            {
                Session.SaveOrUpdate(paca);
                if (!aZewnTransakcja)
                {
                    tx.Commit();
                }

                return paca.ID;
            }
            catch (Exception e)
            {
                if (!aZewnTransakcja)
                {
                    tx.Rollback();
                }
                throw new DAOException("Błąd zapisu odbiorcy (PACA) podczas tworzenia MM wygenerowanego po stronie KS-OmniParm. Treść błędu: " + e.Message);
            }
        }

        private EPaca UtworzEPaca(int idfirm, int ksid)
        {
            // This is a new recipient created with defaults. The name is "Apteka" followed by the
            // code with no space, for example 42 gives "Apteka42". The DOST name does include a
            // space.
            EPaca paca = new EPaca()
            {
                Idfirm = idfirm,
                IDKLAS = 0,
                IDKACH = 0,
                IDGRRB = 0,
                IDPORA = 0,
                LPNKE = 0,
                LPNKT = 0,
                TYPRB = 0,
                UPRAW = "0",
                WSKPO = 2,//WSKPO = typ kontrahenta. 0 - nk, 1 - pk itd. 2 = KSh
                WSSTA = 1,
                WSKUS = 0,
                KODPS = 0,
                WSKIN = 1,
                IDCPACA = 0,
                IDDEDP = 0,
                TPODB = 0,
                TYPDK = 0,
                WSKST = 0,
                LGAPW = 0,
                WOPDO = 0,
                CDPOO = 1,
                IDPERS = 1,
                WSKPD = 1,
                NAZW1 = "Apteka" + ksid.ToString(),
                NAZW2 = ksid.ToString()
            };
            paca.NAZWU = paca.NAZW1.ToUpper();
            // The code is stored unpadded, which matches the format DajIdPaca searches by.
            paca.KODKS = ksid.ToString();
            paca.NRNIP = "";
            paca.REGON = "";
            paca.PESEL = "";
            paca.TLKOM = "";
            paca.EMAIL = "";
            paca.ZROPD = "";
            paca.POWOD = "";
            paca.WLAS1 = "";
            paca.WLAS2 = "";
            paca.RDZPD = "OF";
            // This fixed date fills the date fields that have no real value.
            paca.DTAUR = DateTime.Parse("1899-12-30 00:00:00");
            paca.DTAIM = DateTime.Parse("1899-12-30 00:00:00");
            paca.DGPDO = DateTime.Parse("1899-12-30 00:00:00");
            paca.DGAKT = DateTime.Now;
            paca.DGUTW = DateTime.Now;

            return paca;
        }

        private int OdkryjDost(int idfirm, string ksid, bool aZewnTransakcja = false)
        {
            // This assumes SprawdzDostUkrytego just returned true. Otherwise dost is null.
            ELokalnaBazaDostawcow dost = this.Session.Query<ELokalnaBazaDostawcow>().Where(x => x.WSKUS == 1 && x.KODHR == ksid && x.IDFIRM == idfirm).FirstOrDefault();
            dost.WSKUS = 0;

            return this.UpdateDost(dost, false);
        }

        private int DodajDost(int idfirm, int ksid, bool aZewnTransakcja = false)
        {
            ELokalnaBazaDostawcow dost = this.UtworzELokalnaBazaDostawcow(idfirm, ksid);
            return this.UpdateDost(dost, false);
        }

        private int UpdateDost(ELokalnaBazaDostawcow dost, bool aZewnTransakcja = false)
        {
            ITransaction tx = null;
            if (!aZewnTransakcja)
            {
                tx = Session.BeginTransaction();
            }
            try
            {
                Session.SaveOrUpdate(dost);
                if (!aZewnTransakcja)
                {
                    tx.Commit();
                }

                return dost.ID;
            }
            catch (Exception e)
            {
                if (!aZewnTransakcja)
                {
                    tx.Rollback();
                }
                throw new DAOException("Błąd zapisu dostawcy (DOST) podczas tworzenia MM wygenerowanego po stronie KS-OmniParm. Treść błędu: " + e.Message);
            }
        }

        private ELokalnaBazaDostawcow UtworzELokalnaBazaDostawcow(int idfirm, int ksid)
        {
            ELokalnaBazaDostawcow dost = new ELokalnaBazaDostawcow()
            {
                IDFIRM = idfirm,
                IDKLAS = 0,
                IDMISC = 0,
                PRWYS = 0,
                PRZAM = 0,
                WRUMD = 0,
                WSKUS = 0,
                UPUST = 0,
                IDCDOST = 0,
                DSTWL = 0,
                WSCKT = 0,
                UPURZ = 0,
                CZZDL = 0,
                OFRIN = 0,
                POTEN = 0,
                AUTSD = 1,
                AUTPL = 1,
                RABSR = 0,
                RABSU = 0,
                RZMLK = 0,
                NWFRM = 0,
                WSKIA = 1,
                WSRRC = 0,
                SPLRA = 0,
                CZEDE = 0,
                WSKSP = 0,
                CZEFV = 0,
                PTDST = 0,
                PTPRZ = 0,
                BLUSU = 0,
                WSUZC = 0,
                PTOTW = 0,
                AUFVC = 0,
                WLEFV = 0,
                DGAKT = DateTime.Now,                
            };
            // For example, ksid 42 gives "Apteka 42" with a space, which differs from the PACA
            // naming.
            dost.NAZWA = "Apteka " + ksid.ToString();
            dost.NAZWU = dost.NAZWA.ToUpper();
            dost.MAUDT = "EWD";
            dost.REJP2 = "";
            dost.RDZPD = "";
            dost.KDPCZ = "";
            dost.MIAST = "";
            dost.ULICA = "";
            dost.NRDOM = "";
            dost.NRLOK = "";
            dost.BANKN = "";
            dost.KONTO = "";
            dost.NRNIP = "";
            dost.KONTK = "";
            dost.TELEF = "";
            dost.NRFAX = "";
            dost.MODEM = "";
            dost.KONCS = "";
            dost.RDZPH = "";
            // Padded to six digits, e.g. "000042", the form DajIdDost searches for.
            dost.KODHR = string.Format("{0,6:D6}", ksid);
            dost.HSMDM = "";
            dost.WSMDM = "3";
            dost.REGON = "";
            dost.EMAIL = "";
            dost.FTPAD = "";
            dost.FTPOD = "";
            dost.FTPND = "";
            dost.FTPWS = "";
            dost.FTPUS = "";
            dost.FTPPW = "#0";
            dost.FTWUS = "";
            dost.FTWPW = "#8";
            dost.FTPTR = "";
            dost.WWWZM = "";
            dost.SKROT = "";
            dost.TYPWS = "";
            dost.KODOD = "";
            dost.RODZP = "";
            dost.KRAJP = "";
            dost.BIZNP = "";
            dost.NAZWP = "";
            dost.ADRSP = "";
            dost.KAEFV = "";
            dost.IPADR = "";
            
            return dost;
        }
    }
}
