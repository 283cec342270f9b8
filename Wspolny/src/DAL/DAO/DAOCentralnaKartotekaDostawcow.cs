/*
 * Builds rows in the local supplier table from either the central supplier table (by central ID)
 * or the EHurt table (by KODHR), and exposes queryable roots over these tables. Both write methods
 * open their own transaction unless aZewnTransakcja is true; in that case the caller's transaction
 * must commit or roll back. On any exception they roll back only a transaction they opened, and
 * rethrow the error as DAOException with the original exception inside. The list method reuses a
 * local row linked by IDCDOST or matched by KODHR, and creates a new one from the central row when
 * neither exists. Every row it returns has UWOPT set to true and saved.
 */
using NHibernate;
using NHibernate.Linq;
using Wspolny.DAL.Entities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Wspolny.DAL.DAO
{
	public class DAOCentralnaKartotekaDostawcow : DAOBazowa
    {
        public DAOCentralnaKartotekaDostawcow() : base()
        {
            
        }

        public DAOCentralnaKartotekaDostawcow(ISession sesjaZewnetrzna) : base(sesjaZewnetrzna) { }
        

        #region Properties
        /// <summary>
        /// Each read builds a new deferred query on Session. Nothing runs until the caller filters
        /// and enumerates it.
        /// </summary>
        public IQueryable<ECentralnaBazaDostawcow> Dostawcy
        {
            get
            {
                return Session.Query<ECentralnaBazaDostawcow>();
            }
        }

        /// <summary>
        /// Lokalna kartoteka dostawców.
        /// </summary>
        public IQueryable<ELokalnaBazaDostawcow> DostawcyLokalni
        {
            get
            {
                return Session.Query<ELokalnaBazaDostawcow>();
            }
        }

        public IQueryable<ECzlonkowieGupyVAT> CzlonkowieGupyVAT
        {
            get
            {
                return Session.Query<ECzlonkowieGupyVAT>();
            }
        }

        public IQueryable<EGrupaVATNaglowek> GrupaVATNaglowek
        {
            get
            {
                return Session.Query<EGrupaVATNaglowek>();
            }
        }

        public IQueryable<EHurt> Hurt
        {
            get
            {
                // Unlike the other roots, this one leaves out rows with ID of 0 or less.
                return Session.Query<EHurt>().Where(x => x.ID > 0);
            }
        }

        #endregion

        #region Method
        /// <summary>
        /// Tworzy nowe wpisy dostawcow w lokalnej bazie z centralnej bazy
        /// </summary>
        /// <param name="aIDCDOSTList">Lista ID z centralnej bazy dostawcow</param>
        /// <param name="aIDFirm">ID Bieżącej firmy</param>
        /// <param name="aZewnTransakcja">Czy transakcja została rozpoczęta na zewnątrz</param>
        /// <returns></returns>
        public List<ELokalnaBazaDostawcow> DodajDostawceLokalnegoNaPodstCentr(List<int> aIDCDOSTList, int aIDFirm, bool aZewnTransakcja = false)
        {
            // zwrot holds local rows reused unchanged. listaDostDoZUpdate holds rows that are new,
            // relinked or need UWOPT saved. Both lists are merged at the end.
            List<ELokalnaBazaDostawcow> zwrot = new List<ELokalnaBazaDostawcow>();
            // A null or empty list returns an empty list before any transaction is opened.
            if (aIDCDOSTList == null || !aIDCDOSTList.Any())
            {
                return zwrot;
            }
            // Duplicate IDs are removed, so each central ID is handled once. For example, [5, 5,
            // 7] becomes [5, 7].
            aIDCDOSTList = aIDCDOSTList.Distinct().ToList();
            List<ELokalnaBazaDostawcow> listaDostDoZUpdate = new List<ELokalnaBazaDostawcow>();
            // transakcja stays null when the caller owns the transaction. Every Commit and
            // Rollback below is guarded by the same flag.
            ITransaction transakcja = null;
            if (!aZewnTransakcja)
            {
                transakcja = Session.BeginTransaction();
            }
            try
            {
                foreach (int item in aIDCDOSTList)
                {
                    // SingleOrDefault throws if more than one central row has this ID, and the
                    // catch block wraps that error. An ID of 0 or less, an ID with no central row,
                    // and a central row whose WSKUS is set all add nothing to the result.
                    ECentralnaBazaDostawcow dostCent = Dostawcy.Where(x => x.ID > 0 && x.ID == item && (x.WSKUS == null || x.WSKUS == 0)).SingleOrDefault();
                    if (dostCent != null)
                    {
                        // A local row already linked to this central ID is reused as it is. This
                        // lookup does not check its WSKUS.
                        ELokalnaBazaDostawcow dost = DostawcyLokalni.Where(x => x.IDCDOST == item).FirstOrDefault();
                        if (dost != null)
                        {
                            zwrot.Add(dost);
                        }
                        else
                        {
                            // The KODHR fallback runs only for codes of at least 6 characters. A
                            // shorter code such as "AB12" goes straight to creating a new local
                            // row, even if a local row has the same code.
                            if (!string.IsNullOrEmpty(dostCent.KODHR) && dostCent.KODHR.Length >= 6)
                            {
                                // The fallback matches only local rows with ID above 0 and WSKUS
                                // null or 0.
                                dost = DostawcyLokalni.Where(x => x.KODHR == dostCent.KODHR && x.ID > 0 && (x.WSKUS == null || x.WSKUS == 0)).FirstOrDefault();
                            }

                            if (dost != null)
                            {
                                if (dost.IDCDOST != dostCent.ID)
                                {
                                    // A local row found by KODHR is relinked to the central ID and
                                    // queued, so it is saved and returned instead of creating a
                                    // second row.
                                    dost.IDCDOST = dostCent.ID;
                                    listaDostDoZUpdate.Add(dost);
                                }
                                else
                                {
                                    zwrot.Add(dost);
                                }
                                continue;
                            }
                            else
                            {
                                // A new local row gets IDKLAS, IDMISC, WSKUS and POTEN set to 0,
                                // IDFIRM from the caller and DGAKT set to the current local time.
                                // Every other listed field is copied from the central row field of
                                // the same name.
                                dost = new ELokalnaBazaDostawcow
                                {
                                    IDCDOST = dostCent.ID,
                                    IDKLAS = 0,
                                    IDMISC = 0,
                                    IDFIRM = aIDFirm,
                                    DGAKT = DateTime.Now,
                                    WSKUS = 0,
                                    POTEN = 0,
                                    NAZWA = dostCent.NAZWA,
                                    NAZWU = dostCent.NAZWU,
                                    AUFVC = dostCent.AUFVC,
                                    AUTPL = dostCent.AUTPL,
                                    AUTSD = dostCent.AUTSD,
                                    BANKN = dostCent.BANKN,
                                    BLUSU = dostCent.BLUSU,
                                    CENTR = dostCent.CENTR,
                                    CPIDN = dostCent.CPIDN,
                                    CZEFV = dostCent.CZEFV,
                                    KODHR = dostCent.KODHR,
                                    CZZDL = dostCent.CZZDL,
                                    DEFVD = dostCent.DEFVD,
                                    DEFVO = dostCent.DEFVO,
                                    DOSTC = dostCent.DOSTC,
                                    DSTWL = dostCent.DSTWL,
                                    EMAIL = dostCent.EMAIL,
                                    FTPAD = dostCent.FTPAD,
                                    FTPND = dostCent.FTPND,
                                    FTPOD = dostCent.FTPOD,
                                    FTPPW = dostCent.FTPPW,
                                    FTPTR = dostCent.FTPTR,
                                    FTPUS = dostCent.FTPUS,
                                    FTPWS = dostCent.FTPWS,
                                    FTWPW = dostCent.FTWPW,
                                    FTWUS = dostCent.FTWUS,
                                    HSINT = dostCent.HSINT,
                                    HSMDM = dostCent.HSMDM,
                                    IDEDA = dostCent.IDEDA,
                                    INEDA = dostCent.INEDA,
                                    IPADR = dostCent.IPADR,
                                    IPORT = dostCent.IPORT,
                                    KDPCZ = dostCent.KDPCZ,
                                    KODFK = dostCent.KODFK,
                                    KODOD = dostCent.KODOD,
                                    KONCS = dostCent.KONCS,
                                    KONTK = dostCent.KONTK,
                                    KONTO = dostCent.KONTO,
                                    KSTLG = dostCent.KSTLG,
                                    MAUDT = dostCent.MAUDT,
                                    MIAST = dostCent.MIAST,
                                    MINZM = dostCent.MINZM,
                                    MODEM = dostCent.MODEM,
                                    NRDOM = dostCent.NRDOM,
                                    NRFAX = dostCent.NRFAX,
                                    NRLOK = dostCent.NRLOK,
                                    NRNIP = dostCent.NRNIP,
                                    OFRIN = dostCent.OFRIN,
                                    PANST = dostCent.PANST,
                                    PRWYS = dostCent.PRWYS,
                                    PRZAM = dostCent.PRZAM,
                                    PTDST = dostCent.PTDST,
                                    PTOTW = dostCent.PTOTW,
                                    PTPRZ = dostCent.PTPRZ,
                                    RABSR = dostCent.RABSR,
                                    RABSU = dostCent.RABSU,
                                    RDZPD = dostCent.RDZPD,
                                    RDZPH = dostCent.RDZPH,
                                    REGON = dostCent.REGON,
                                    REJP2 = dostCent.REJP2,
                                    SKROT = dostCent.SKROT,
                                    TELEF = dostCent.TELEF,
                                    TERPL = dostCent.TERPL,
                                    TYPWS = dostCent.TYPWS,
                                    ULICA = dostCent.ULICA,
                                    UPURZ = dostCent.UPURZ,
                                    UPUST = dostCent.UPUST,
                                    WLEFV = dostCent.WLEFV,
                                    WRUMD = dostCent.WRUMD,
                                    WSCKT = dostCent.WSCKT,
                                    WSMDM = dostCent.WSMDM,
                                    WSUZC = dostCent.WSUZC,
                                    RODZP = dostCent.RODZP,
                                    BIZNP = dostCent.BIZNP,
                                    KRAJP = dostCent.KRAJP,
                                    NAZWP = dostCent.NAZWP,
                                    ADRSP = dostCent.ADRSP,
                                    CZOFV = dostCent.CZOFV,
                                    EFVKO = dostCent.EFVKO
                                };
                                // The new row is only queued here. It joins zwrot and is saved in
                                // the final loop.
                                listaDostDoZUpdate.Add(dost);
                            }
                        }
                    }
                }

                // A reused row whose UWOPT is null or false is set to true and queued, so the
                // change is persisted. Such a row is then in both lists.
                foreach (ELokalnaBazaDostawcow item in zwrot)
                {
                    if (!item.UWOPT.HasValue || !item.UWOPT.Value)
                    {
                        item.UWOPT = true;
                        listaDostDoZUpdate.Add(item);
                    }
                }

                // The Contains check stops rows already in zwrot from being added twice, because
                // the same instance sits in both lists. Reused rows come first in the result,
                // followed by new and relinked ones. SaveOrUpdate inserts new rows and updates
                // existing ones.
                foreach (ELokalnaBazaDostawcow item in listaDostDoZUpdate)
                {
                    if (!zwrot.Contains(item))
                    {
                        zwrot.Add(item);
                    }
                    if (!item.UWOPT.HasValue || !item.UWOPT.Value)
                    {
                        item.UWOPT = true;
                    }
                    Session.SaveOrUpdate(item);
                }

                // With an outer transaction, nothing is committed here. The saved changes wait for
                // the caller's commit.
                if (!aZewnTransakcja)
                {
                    transakcja.Commit();
                }

                return zwrot;
            }
            catch (Exception err)
            {
                if (!aZewnTransakcja)
                {
                    // Only a transaction opened here is rolled back. With aZewnTransakcja true,
                    // the caller must roll back its own transaction after catching the
                    // DAOException.
                    transakcja.Rollback();
                }
                throw new DAOException("Błąd zapisu DOST na podstawie IDCDOST", err);
            }
        }

        /// <summary>
        /// Creates a local row from the EHurt row with the given KODHR. A null or empty code
        /// returns null before any transaction is opened. Each successful call saves a new local
        /// row.
        /// </summary>
        public ELokalnaBazaDostawcow DodajDostawceLokalnegoNaPodstHurtu(string kodHr, int aIDFirm, bool aZewnTransakcja = false)
        {
            if (string.IsNullOrEmpty(kodHr))
            {
                return null;
            }

            ITransaction transakcja = null;
            if (!aZewnTransakcja)
            {
                transakcja = Session.BeginTransaction();
            }
            try
            {
                // SingleOrDefault throws if more than one active EHurt row has this code. The
                // catch block below wraps that error in a DAOException.
                EHurt dostObj = Hurt.Where(x => x.ID > 0 && x.KODHR == kodHr && (x.WSKUS == null || x.WSKUS == 0)).SingleOrDefault();
                if (dostObj != null)
                {
                    // Only the listed fields are copied, IPADR is taken from ADEWD, and IDCDOST is
                    // not set. WSMDM comes from RDZKO: "E" gives "   1", "P" gives "   4", and any
                    // other value, null included, gives an empty string.
                    ELokalnaBazaDostawcow dost = new ELokalnaBazaDostawcow
                    {
                        IDMISC = dostObj.IDMISC,
                        NAZWA = dostObj.NAZWA,
                        NAZWU = dostObj.NAZWU,
                        KDPCZ = dostObj.KDPCZ,
                        MIAST = dostObj.MIAST,
                        ULICA = dostObj.ULICA,
                        NRDOM = dostObj.NRDOM,
                        NRLOK = dostObj.NRLOK,
                        NRNIP = dostObj.NRNIP,
                        TELEF = dostObj.TELEF,
                        NRFAX = dostObj.NRFAX,
                        MODEM = dostObj.MODEM,
                        KONCS = dostObj.KONCS,
                        KODHR = dostObj.KODHR,
                        REGON = dostObj.REGON,
                        EMAIL = dostObj.EMAIL,
                        IPADR = dostObj.ADEWD,
                        WWWZM = dostObj.WWWZM,
                        KNHAS = dostObj.KNHAS,
                        REJP2 = dostObj.REJP2,
                        //Nie ma w centralnej kartotece
                        RABSR = 0,
                        RABSU = 0,
                        IDFIRM = aIDFirm,
                        DGAKT = DateTime.Now,
                        WSKUS = 0,
                        WSMDM = dostObj.RDZKO == "E" ? "   1" : dostObj.RDZKO == "P" ? "   4" : string.Empty,//Niestety zaszło takie tłumaczenie (:
                    };
                    // The row is saved in the same transaction in which the lookup ran.
                    Session.SaveOrUpdate(dost);
                    if (!aZewnTransakcja)
                    {
                        transakcja.Commit();
                    }
                    return dost;
                }
                else
                {
                    // When no wholesaler is found, null is returned and an internally opened
                    // transaction is rolled back.
                    if (!aZewnTransakcja)
                    {
                        transakcja.Rollback();
                    }
                    return null;
                }
            }
            catch (Exception err)
            {
                if (!aZewnTransakcja)
                {
                    transakcja.Rollback();
                }
                throw new DAOException("Błąd zapisu DOST na podstawie HURT", err);
            }
        }
        #endregion
    }
}
