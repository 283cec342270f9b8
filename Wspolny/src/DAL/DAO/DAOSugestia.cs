/*
 * Handles suggestions (ESugestia) and their statistics rows in ZWST. Besides lookup, save and
 * delete, it drives STWOM through three states. OznaczStatystyki moves rows from null to 1.
 * DajSugestieDoWyslania lists suggestions with rows at null or 1. DajRaportySugestii reads rows at
 * 1 for one suggestion, and OznaczStatystykiWyslane moves those rows to 2. The three SQL update
 * methods log a failure and return normally instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Wspolny.DAL.DTO;
using Wspolny.DAL.Entities;
using Wspolny.Logika.Bledy;
using NHibernate;
using NHibernate.Linq;
using NHibernate.Transform;
using System.Data;
using System.Data.Odbc;
using Wspolny.Logika.DziennikiZdarzen;
using Wspolny.Komunikacja.Snapshot;
using NHibernate.Type;
using Wspolny.Zasoby;
using Wspolny.Pomocnicze;

namespace Wspolny.DAL.DAO
{
    public class DAOSugestia : DAOBazowa
    {
        /// <summary>
        /// Joins each statistics row to its sale and to two product rows: towr_d through the sale's
        /// product and towr_z through the statistics row's own product, both within the sale's
        /// firm. The _D and _Z aliases pair prices, VAT, central IDs and BLOZ07 codes with those
        /// two sides.
        /// </summary>
        private const string BazowySQLDoRaportu = @" select 
             zwst.id as idzwst, zwst.idzwgr as idzwgr, sprz.idfirm as idfirm, sprz.id as idsprz, sprz.id_spr as id_spr, 
             sprz.datsp as datsp, sprz.gdzsp as gdzsp, zwst.zreal as zreal, 
             zwst.ilosp, 
             zwst.CENAD as CenaDetal_Z, zwst.CENDZ as CenaDetal_D,
             zwst.CENAZ as CenaZak_Z, zwst.CENZZ as CenaZak_D,
             zwst.VATSP as VAT_Z, zwst.VATSZ as VAT_D,
             towr_z.idctowr as idctz, towr_d.idctowr as idctd, 
             towr_z.BLOZ07 as BLOZ07CTZ, towr_d.BLOZ07 as BLOZ07CTD 
             from zwst 
             join sprz on zwst.idsprz = sprz.id and zwst.idfirm = sprz.idfirm
             join towr towr_d on sprz.idtowr = towr_d.id and sprz.idfirm = towr_d.idfirm
             join towr towr_z on zwst.idtowr = towr_z.id and sprz.idfirm = towr_z.idfirm ";

        public ESugestia Odczytaj_DlaIdCentralne(decimal aIDCentralne)
        {
            // Matches on a separate system identifier constant for suggestions, not the one used
            // for price lists.
            return Session.Query<ESugestia>().Where(s => s.IDCentralneSugestii == aIDCentralne && s.SystemZrodlowy == Helper.cIdentyfikatorLanlaVex_Sugestie).FirstOrDefault();
        }

        public int? DajIDCentralne(decimal idLokalne)
        {
            // Returns null when no suggestion has this local ID; otherwise the central ID is cast
            // to int.
            ESugestia sugestia = Session.Query<ESugestia>().Where(s => s.ID == idLokalne).FirstOrDefault();

            if (sugestia != null)
                return (Int32?)sugestia.IDCentralneSugestii;

            return null;
        }

        public ESugestia Odczytaj(int aID)
        {
            // Load may hand back a proxy, and a missing ID surfaces only when the proxy is first
            // used.
            return Session.Load<ESugestia>(aID);
        }

        public void UsunSugestie(ESugestia aSugestia)
        {
            using (ITransaction transaction = Session.BeginTransaction())
            {
                try
                {
                    Session.Delete(aSugestia);

                    transaction.Commit();
                }
                catch (Exception ex)
                {
                    // Rollback comes before disposal; the failure is rethrown as DAOException with
                    // the original exception as the inner one.
                    transaction.Rollback();

                    throw new DAOException(Bledy.BladUsunieciaSugestii, ex);
                }
            }
        }

        public void UsunPozycje(ESugestiaPozycja aSugestiaPozycja)
        {
            using (ITransaction transaction = Session.BeginTransaction())
            {
                // There is no catch: a failed Delete or Commit leaves the transaction uncommitted
                // for disposal, and the exception propagates.
                Session.Delete(aSugestiaPozycja);

                transaction.Commit();
            }
        }

        public void Zapisz(ESugestia aSugestia, bool aCzyUpdate)
        {
            ITransaction transaction = Session.BeginTransaction();

            try
            {
                if (aCzyUpdate)
                    Session.Update(aSugestia);
                else
                    Session.Save(aSugestia);

                transaction.Commit();
            }

            catch (Exception ex)
            {
                transaction.Rollback();

                throw new DAOException(Bledy.BladZapisuSugestii, ex);
            }
        }

        public void ZaktualizujWarunkiDodatkowe(ESugestia aSugestia)
        {
            // When all three conditions are empty nothing runs; otherwise all three columns are
            // written on the ZWGR row for this suggestion's ID and firm, so an empty one
            // overwrites any earlier value.
            if (!String.IsNullOrEmpty(aSugestia.WRREC) || !String.IsNullOrEmpty(aSugestia.WRUPR) || aSugestia.IDPCKT != null)
            {
                ITransaction transaction = Session.BeginTransaction();

                try
                {
                    String update = "UPDATE ZWGR SET WRREC=:pWrrec, WRUPR=:pWrupr, IDPCKT=:pIdpckt WHERE ID=:pId AND IDFIRM=:pIdfirm";

                    ISQLQuery q = Session.CreateSQLQuery(update);
                    // An empty string is stored as NULL rather than as an empty value.
                    q.SetParameter("pWrrec", !String.IsNullOrEmpty(aSugestia.WRREC) ? aSugestia.WRREC : null);
                    q.SetParameter("pWrupr", !String.IsNullOrEmpty(aSugestia.WRUPR) ? aSugestia.WRUPR : null);
                    q.SetParameter("pIdpckt", aSugestia.IDPCKT);
                    q.SetInt32("pId", aSugestia.ID);
                    q.SetInt32("pIdfirm", aSugestia.IDFIRM);

                    q.ExecuteUpdate();

                    transaction.Commit();
                }
                catch (Exception ex)
                {
                    transaction.Rollback();

                    // The error is logged and swallowed, and the caller gets no exception.
                    ManagerDziennikow.DajDziennikKlienta().DodajFormat(TypZdarzeniaLog.Blad, 0, "Nie udało się zaktualizować warunków dodatkowych sugestii (id): {0}. Błąd {1}", new object[] { aSugestia.ID, ex.Message });
                    RejestracjaBledow.ZapiszWyjatekWDzienniku(ex, true, TypZdarzeniaLog.Blad, true);
                }
            }
        }

        public IList<int> DajSugestieDoWyslania()
        {
            // Gives each suggestion ID once if any of its statistics rows is still unsent (STWOM 1
            // or null); rows with idzwgr 0 are left out.
            return Session.CreateSQLQuery("select distinct idzwgr from zwst where idzwgr <> 0 and (stwom = 1 or stwom is null)").AddScalar("idzwgr", NHibernateUtil.Int32).List<int>().ToList();
        }

        public void OznaczStatystyki(int aIDLokalneSugestii)
        {
            ITransaction transaction = Session.BeginTransaction();

            try
            {
                // Only rows with STWOM null are touched, so rows at 1 or 2 keep their state and a
                // repeated call changes nothing.
                String update = "UPDATE ZWST SET ZWST.STWOM=1 WHERE ZWST.IDZWGR=:idZWGR AND ZWST.STWOM IS NULL";

                ISQLQuery q = Session.CreateSQLQuery(update);
                q.SetInt32("idZWGR", aIDLokalneSugestii);

                q.ExecuteUpdate();

                transaction.Commit();
            }
            catch (Exception ex)
            {
                transaction.Rollback();

                ManagerDziennikow.DajDziennikKlienta().DodajFormat(TypZdarzeniaLog.Blad, 0, "Nie udało się oznaczyć danych statystyk sugestii (id): {0} do wysłania, błąd {1}", new object[] { aIDLokalneSugestii, ex.Message });
                RejestracjaBledow.ZapiszWyjatekWDzienniku(ex, true, TypZdarzeniaLog.Blad, true);
            }
        }

        /// <summary>
        /// RaportSugestiiDTO holds decimals (Oracle NUMBER); the scalars convert Firebird's INTEGER and DOUBLE columns to them.
        /// </summary>
        private static ISQLQuery SkalaryRaportu(ISQLQuery aZapytanie)
        {
            // Once scalars are declared, only these aliases come back, so any alias added to
            // BazowySQLDoRaportu needs a matching entry here.
            foreach (string kolumna in new[] { "IDZWST", "IDZWGR", "IDFIRM", "IDSPRZ", "ID_SPR", "GDZSP", "ZREAL", "ILOSP", "CENADETAL_Z", "CENADETAL_D",
                                               "CENAZAK_Z", "CENAZAK_D", "VAT_Z", "VAT_D", "IDCTZ", "IDCTD" })
                aZapytanie.AddScalar(kolumna, NHibernateUtil.Decimal);
            return aZapytanie.AddScalar("DATSP", NHibernateUtil.DateTime).AddScalar("BLOZ07CTZ", NHibernateUtil.String).AddScalar("BLOZ07CTD", NHibernateUtil.String);
        }

        public IList<RaportSugestiiDTO> DajRaportySugestii(int aIDFirmy, int aIDLokalneSugestii)
        {
            // Only this firm's rows for the suggestion that are at STWOM 1, ordered by zreal.
            return SkalaryRaportu(Session.CreateSQLQuery(BazowySQLDoRaportu + @" where zwst.idzwgr = :parIDLokalneSugestii 
                    and zwst.idfirm = :parIDFirmy 
                    and zwst.STWOM = 1 
                    order by zreal"))
                    .SetInt32("parIDLokalneSugestii", aIDLokalneSugestii)
                    .SetInt32("parIDFirmy", aIDFirmy)
                    .SetResultTransformer(Transformers.AliasToBean(typeof(RaportSugestiiDTO))).List<RaportSugestiiDTO>();
        }

        public IList<RaportSugestiiDTO> DajRaportySugestii(DateTime dataOd,DateTime dataDo)
        {
            // Both bounds on zwst.DGAKT are inclusive, and with no firm or STWOM filter the rows
            // of every firm and state in the range are returned.
            return SkalaryRaportu(Session.CreateSQLQuery(BazowySQLDoRaportu + @" where
                    zwst.DGAKT >= :dataOd and
                    zwst.DGAKT <= :dataDo"))
                    .SetDateTime("dataOd", dataOd)
                    .SetDateTime("dataDo", dataDo)
                    .SetResultTransformer(Transformers.AliasToBean(typeof(RaportSugestiiDTO))).List<RaportSugestiiDTO>();
        }

        public void OznaczStatystykiWyslane(int aIDLokalneSugestii)
        {
            ITransaction transaction = Session.BeginTransaction();

            try
            {
                // Only rows at 1 move to 2; rows still at null stay untouched until
                // OznaczStatystyki marks them.
                String update = "UPDATE ZWST SET ZWST.STWOM=2 WHERE ZWST.IDZWGR=:idZWGR AND ZWST.STWOM=1";

                ISQLQuery q = Session.CreateSQLQuery(update);
                q.SetInt32("idZWGR", aIDLokalneSugestii);

                q.ExecuteUpdate();

                transaction.Commit();
            }
            catch (Exception ex)
            {
                transaction.Rollback();

                // Logs ex.ToString(), including the stack trace, while the other two update
                // methods log only the message.
                ManagerDziennikow.DajDziennikKlienta().DodajFormat(TypZdarzeniaLog.Blad, 0, "Nie udało się oznaczyć danych statystyk sugestii (id): {0} jako wysłanych, błąd {1}", new object[] { aIDLokalneSugestii, ex.ToString() });
                RejestracjaBledow.ZapiszWyjatekWDzienniku(ex, true, TypZdarzeniaLog.Blad, true);
            }
        }
    }
}
