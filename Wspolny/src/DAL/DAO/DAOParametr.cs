using System;
using System.Collections.Generic;
using System.Linq;
using NHibernate;
using NHibernate.Criterion;
using NHibernate.Linq;
using Wspolny.DAL.Entities;
using Wspolny.Pomocnicze;
using Wspolny.Zasoby;

namespace Wspolny.DAL.DAO
{
    /// <summary>
    /// DAO - parametry
    /// </summary>
    public class DAOParametr : DAOBazowa
    {
        /// <summary>
        /// Boolean parameters are stored as text: "+" for true and a single space for false.
        /// </summary>
        private const string cPAR_TAK = "+";         
        private const string cPAR_NIE = " ";        

        #region CONSTRUCTORS
        public DAOParametr()
        {
        }

        public DAOParametr(ISession aSesja)
            : base(aSesja)
        {
        }
        #endregion

        #region METODY

  
        /// <summary>
        /// Zwraca true gdy wskazany parametr istnieje
        /// </summary>
        /// <param name="aNazwa">nazwa parametru</param>
        /// <returns>true gdy parametr istnieje, false gdy nie istnieje</returns>
        public bool CzyParametrIstnieje(string aNazwa)
        {
            // Matches only the exact ident; the central "CS" variant is not checked here.
            return this.Session.Query<EParametr>().Any(p => p.IDENT.Equals(aNazwa));
        }

        /// <summary>
        /// Dostarcza wskazany parametr
        /// </summary>
        /// <param name="aNazwa">nazwa parametru</param>
        /// <returns>parametr</returns>
        public EParametr DajParametr(string aNazwa)
        {
            try
            {
                // Any query failure is swallowed and reported as null, so a caller cannot tell an
                // error from a missing parameter.
                return this.Session.Query<EParametr>().Where(p => p.IDENT.Equals(aNazwa)).FirstOrDefault();
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Zwraca wartość parametru dla stacji roboczej lub zentralizowanego. 
        /// Gdy obu nie zdefiniowanych zwracana jest wartość domyślna podana jako argument
        /// </summary>
        /// <param name="aIdent">ident parametru</param>
        /// <param name="aWartoscDomyslna">wartość domyślna zwracana gdy parametr nie jest zdefiniowany</param>
        /// <returns>wartość parametru</returns>
        public string DajWartoscParametru(string aIdent, string aWartoscDomyslna)
        {   
            // Only the columns needed here are projected, and detached EParametr objects are built
            // from them, so the session does not track these objects.
            var query = this.Session.Query<EParametr>().Where(p => p.IDENT.Equals(aIdent)).Select(p => new {IDENT = p.IDENT, WARTP = p.WARTP, TYPCS = p.TYPCS});
            List<EParametr> parObsl = query.ToList().Select(x => new EParametr() { IDENT = x.IDENT, WARTP = x.WARTP, TYPCS = x.TYPCS }).ToList();
            var queryCS = this.Session.Query<EParametr>().Where(p => p.IDENT.Equals(aIdent + "CS")).Select(p => new {IDENT = p.IDENT, WARTP = p.WARTP, TYPCS = p.TYPCS});
            List<EParametr> parCS = queryCS.ToList().Select(x => new EParametr() { IDENT = x.IDENT, WARTP = x.WARTP, TYPCS = x.TYPCS }).ToList();
            // The local row comes before the central "CS" row, so param[0] is the local value
            // whenever a local row exists.
            List<EParametr> param = parObsl.Concat(parCS).ToList();            	                                          
            if (param == null || param.Count == 0)
            {
                return aWartoscDomyslna;
            }

            string wartosc = param[0].WARTP;
            foreach (EParametr p in param)
            {
                // A central row with TYPCS 0 overrides the local value. Example: X = "5" and XCS =
                // "7" with TYPCS 0 gives "7"; with XCS TYPCS 1 the result is "5".
                if (p.TYPCS == 0 && p.IDENT.Contains("CS"))
                {
                    return p.WARTP;
                }                  
            }                                  
            
            return wartosc;
        }

        /// <summary>
        /// Zwraca wartość parametru dla stacji roboczej lub zentralizowanego. 
        /// Gdy obu nie zdefiniowanych zwracana jest wartość domyślna podana jako argument
        /// </summary>
        /// <param name="aIdent">ident parametru</param>
        /// <param name="aWartoscDomyslna">wartość domyślna zwracana gdy parametr nie jest zdefiniowany lub nie da się
        /// go przekonwertować do wybranego typu</param>
        /// <returns>wartość parametru </returns>
        public int DajWartoscParametru(string aIdent, int aWartoscDomyslna)
        {
            int wynik = 0;
            // The default is passed as text so that an undefined parameter parses back to that
            // same default.
            string wartosc = this.DajWartoscParametru(aIdent, aWartoscDomyslna.ToString());
            if (!int.TryParse(wartosc, out wynik))
            {
                wynik = aWartoscDomyslna;
            }
            return wynik;
        }

        /// <summary>
        /// Zwraca wartość parametru dla stacji roboczej lub zentralizowanego. 
        /// Gdy obu nie zdefiniowanych zwracana jest wartość domyślna podana jako argument
        /// </summary>
        /// <param name="aIdent">ident parametru</param>
        /// <param name="aWartoscDomyslna">wartość domyślna zwracana gdy parametr nie jest zdefiniowany</param>
        /// <returns>wartość parametru, gdy parametr nie jest zdefiniowany, lub nie udało
        /// zparsować go do typu bool zwracana wartosc domyślna</returns>
        public bool DajWartoscParametru(string aIdent, bool aWartoscDomyslna)
        {
            string wartosc = this.DajWartoscParametru(aIdent, aWartoscDomyslna ? cPAR_TAK : cPAR_NIE);
            // Any value that is not empty and does not start with a space counts as true. Example:
            // "+" or "T" give true, while " " or "" give false.
            return !string.IsNullOrEmpty(wartosc) && !wartosc[0].Equals(' ');
        }

        /// <summary>
        /// Zwraca wartość parametru dla stacji roboczej lub zentralizowanego. 
        /// Gdy obu nie zdefiniowanych zwracana jest wartość domyślna podana jako argument
        /// </summary>
        /// <param name="aIdent">ident parametru</param>
        /// <param name="aWartoscDomyslna">wartość domyślna zwracana gdy parametr nie jest zdefiniowany</param>
        /// <returns>wartość parametru, gdy parametr nie jest zdefiniowany, lub nie udało
        /// zparsować go do typu DataTime zwracana wartosc domyślna</returns>
        public DateTime DajWartoscParametru(string aIdent, DateTime aWartoscDomyslna)
        {
            DateTime wartoscDatyCzasu;
            var format = "yyyy.MM.dd HH:mm:ss";
            // The default is converted with the current culture's ToString, which may not match
            // the format used below; a mismatch makes parsing fail, and that failure again returns
            // the default.
            string wartosc = this.DajWartoscParametru(aIdent, aWartoscDomyslna.ToString());
            if (string.IsNullOrEmpty(wartosc))
            {
                // An empty stored value gives 1899-12-30, not the default.
                wartoscDatyCzasu = new DateTime(1899, 12, 30);
            }
            else if (wartosc.Length > format.Length)
            {
                wartoscDatyCzasu = aWartoscDomyslna;
            }
            else
            {
                // Format skracany do długości wartości parametru (np. data bez godziny)
                var formatPom = format.Substring(0, wartosc.Length);
                // The format is cut to the length of the value. Example: "2020.01.05" (10 chars)
                // is parsed with "yyyy.MM.dd", which leaves the time at midnight.
                if (!DateTime.TryParseExact(wartosc, formatPom, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AssumeLocal, out wartoscDatyCzasu))
                {
                    wartoscDatyCzasu = aWartoscDomyslna;
                }
            }

            return wartoscDatyCzasu;
        }

        /// <summary>
        /// Dostarcza parametry
        /// </summary>
        /// <returns>lista parametrów</returns>
        public IQueryable<EParametr> DajParametry()
        {
            return this.Session.Query<EParametr>();
        }

        /// <summary>
        /// Dostarcza parametry dla podanego typu
        /// </summary>
        /// <param name="typParametru">typ parametru</param>
        /// <returns>lista parametrów dla podanego typu parametru</returns>
        public IEnumerable<EParametr> DajParametry(TypParametruEnum typParametru)
        {
            IQueryable<EParametr> result = this.Session.Query<EParametr>();

            if (typParametru != TypParametruEnum.Wszystkie)
            {
                if (typParametru == TypParametruEnum.Lokalny)
                {
                    // Local means the ident has no "CS" suffix and TYPCS is null.
                    result = result.Where(x => !x.IDENT.EndsWith("CS") && x.TYPCS==null); // wystawione dla siebie
                }
                else if (typParametru == TypParametruEnum.Centralny)
                {
                    result = result.Where(x => x.IDENT.EndsWith("CS") && (x.TYPCS == null || x.TYPCS == 0)); // wystawione centralnie nie ma znaczenia dla kogo
                }
                else if (typParametru == TypParametruEnum.CentralnyLokalny)
                {
                    // The && binds tighter than ||, so this selects central rows with TYPCS null
                    // or 0, plus every local row whatever its TYPCS is.
                    result = result.Where(x => x.IDENT.EndsWith("CS") && (x.TYPCS == null || x.TYPCS == 0) || !x.IDENT.EndsWith("CS")); // wystawione centralnie nie ma znaczenia dla kogo i wystawioen lokalnie
                }
                else if (typParametru == TypParametruEnum.CentalnyZamowienia)
                {
                    result = result.Where(x => x.IDENT.EndsWith("CS") && x.TYPCS==1); // tylko dla aplikacji zamowien
                }
                else
                {
                    // Every new TypParametruEnum value needs its own branch here; otherwise this
                    // throws at runtime.
                    throw new Exception("Nieznany TypParametruEnum"); // nowy typ enuma musi mieć swój typ w docelowym kodzie
                }
            }

            // Materialized here, so the query runs while the session is still open.
            return result.ToList();
        }

        /// <summary>
        /// Zapisuje wskazany parametr w bazie danych
        /// </summary>
        /// <param name="aParametr">parametr</param>
        /// <param name="aZewnTransakcja">true-uzywane gdy DAO ma wspoldzielona sesje i transakcja jest rozpoczeta z zewnatrz</param>
        public void ZapiszParametr(EParametr aParametr, bool aZewnTransakcja = false)
        {
            ITransaction transakcja = null;
            if (!aZewnTransakcja)
            {
                transakcja = this.Session.BeginTransaction();
            }
            try
            {
                // The journal entry is written in the same transaction as the parameter, so a
                // rollback removes both.
                this.Session.SaveOrUpdate(aParametr);

                if (!string.IsNullOrWhiteSpace(aParametr.INFOR))
                {
                    DodajDoDziennika(aParametr);
                }

                if (!string.IsNullOrWhiteSpace(aParametr.OPRCN))
                {
                    // OPRCN is written by a separate SQL update after a flush, instead of through
                    // the mapped save.
                    UpdateLoginInfo(aParametr); // ze wzgl. na ograniczenie NHibernate 2.x dla firebirda    
                }
                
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
                throw new DAOException(string.Format(Bledy.BladZapisuParametru, aParametr.IDENT), e);
            }
        }

        /// <summary>
        /// Ustawia wskazany parametr
        /// </summary>
        /// <param name="idFirm">nr aktualnej firmy</param>
        /// <param name="aIdent">ident</param>
        /// <param name="aWartosc">wartość</param>
        /// <param name="aZewnTransakcja">true-uzywane gdy DAO ma wspoldzielona sesje i transakcja jest rozpoczeta z zewnatrz</param>
        public void UstawWartoscParametru(int idFirm, string aIdent, string aWartosc, bool aZewnTransakcja = false)
        {
            var parametr = this.DajParametr(aIdent);
            if (parametr == null)
            {
                // A new parameter gets the current firm; an existing one keeps its stored IDFIRM,
                // even if idFirm is different.
                parametr = new EParametr { IDENT = aIdent, IDFIRM = idFirm };
            }
            parametr.WARTP = aWartosc;
            // IDPERS is always reset to 0, so any journal entry made from this save records person
            // 0.
            parametr.IDPERS = 0;
            parametr.DGAKT = DateTime.Now;

            this.ZapiszParametr(parametr, aZewnTransakcja);
        }

        /// <summary>
        /// Ustawia wskazany parametr
        /// </summary>
        /// <param name="idFirm">nr aktualnej firmy</param>
        /// <param name="aIdent">ident</param>
        /// <param name="aWartosc">wartość</param>
        public void UstawWartoscParametru(int idFirm, string aIdent, bool aWartosc)
        {
            string wartosc = aWartosc ? cPAR_TAK : cPAR_NIE;
            // This overload always opens its own transaction, because it does not pass
            // aZewnTransakcja on.
            this.UstawWartoscParametru(idFirm, aIdent, wartosc);
        }

        /// <summary>
        /// Ustawia wskazany parametr
        /// </summary>
        /// <param name="idFirm">nr aktualnej firmy</param>
        /// <param name="aIdent">ident</param>
        /// <param name="aWartosc">wartość</param>
        /// <param name="aZewnTransakcja">true-uzywane gdy DAO ma wspoldzielona sesje i transakcja jest rozpoczeta z zewnatrz</param>
        public void UstawWartoscParametru(int idFirm, string aIdent, DateTime aWartosc, bool aZewnTransakcja = false)
        {
            string format = "yyyy.MM.dd HH:mm:ss";
            // Uses the same format that the DateTime reader expects, so the value can be read
            // back.
            string wartosc = aWartosc.ToString(format);
            this.UstawWartoscParametru(idFirm, aIdent, wartosc, aZewnTransakcja);
        }

        /// <summary>
        /// Usuwa wskazany parametr
        /// </summary>
        /// <param name="aParametr">parametr</param>
        /// <param name="aZewnTransakcja">true-uzywane gdy DAO ma wspoldzielona sesje i transakcja jest rozpoczeta z zewnatrz</param>
        public void UsunParametr(EParametr aParametr, bool aZewnTransakcja = false)
        {
            ITransaction transakcja = null;
            if (!aZewnTransakcja)
            {
                transakcja = this.Session.BeginTransaction();
            }
            try
            {
                // The parameter's fields are still read after Delete, to write the journal entry.
                this.Session.Delete(aParametr);

                if (!string.IsNullOrWhiteSpace(aParametr.INFOR))
                {
                    DodajDoDziennika(aParametr);
                }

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
                throw new DAOException(string.Format(Bledy.BladZapisuParametru, aParametr.IDENT), e);
            }
        }

        /// <summary>
        /// Dodaje wpis do dziennika zdarzeń 
        /// </summary>
        /// <param name="aParametr">parametr</param>
        private void DodajDoDziennika(EParametr aParametr)
        {
            DateTime teraz = DateTime.Now;
            // The text in INFOR is stored as bytes in the system default ANSI code page, so
            // characters that code page lacks cannot be kept.
            EDziennikZdarzen wpis = new EDziennikZdarzen
                {
                    IDFIRM = aParametr.IDFIRM,
                    IDPERS = aParametr.IDPERS,
                    IDSTAN = aParametr.NRSTN,
                    APPID = 0,

                    DATAU = teraz.Date,
                    GODZU = KonwerterZasobow.TimeToInt(teraz),

                    TYPZD = (int)EDziennikZdarzen.TypZdarzen.Parametry,
                    NAZZD = "Centralna zmiana opcji",
                    INFOR = System.Text.Encoding.Default.GetBytes(aParametr.INFOR),

                    DGAKT = teraz,
                    IDENT = aParametr.IDENT,
                    WARTP = aParametr.WARTP
                };

            this.Session.SaveOrUpdate(wpis);
        }
        #endregion

        /// <summary>
        /// Flush comes first so the parameter's INSERT reaches the database before this UPDATE;
        /// without it, a new row's ID would not be found.
        /// </summary>
        private void UpdateLoginInfo(EParametr aParametr)
        {
            // Any failure is swallowed, so OPRCN can stay unwritten while the parameter save still
            // commits.
            try
            {
                Session.Flush();
                var sql = "UPDATE PARM SET PARM.OPRCN = :oprcn WHERE PARM.ID = :id";
                var query = Session.CreateSQLQuery(sql);
                query.SetString("oprcn", aParametr.OPRCN);
                query.SetInt32("id", aParametr.ID);
                query.ExecuteUpdate();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Has no body, so calling it does nothing.
        /// </summary>
        public void OznaczStatystykiWyslane(int aIDLokalneSugestii)
        {
        }
    }
}
