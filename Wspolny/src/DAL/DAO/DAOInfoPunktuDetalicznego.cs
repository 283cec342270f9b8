/*
 * Gathers details about the retail point: its info row, the database version recorded for module
 * APWPLUS.EXE and the program version stored as a parameter. It also checks a parameter value
 * against a minimum version and reads the latest session row for a module. DajInfo merges the
 * three sources into one EInfoPunktuDetalicznego and overwrites a field only when a value was
 * actually found.
 */
using System;
using System.Linq;
using Wspolny.DAL.DTO;
using Wspolny.DAL.Entities;
using NHibernate;
using NHibernate.Linq;
using System.Collections.Generic;
using Wspolny.Zasoby;
using NHibernate.Type;
using NHibernate.Transform;

namespace Wspolny.DAL.DAO
{
    public class DAOInfoPunktuDetalicznego:DAOBazowa
    {
        public String DajWersjeBazyAOW()
        {
            // Takes at most one row; with no matching module UniqueResult returns null.
            return Session.CreateQuery("select m.Wersja from EWersjeModulow as m where m.Modul =:modul")
                                .SetString("modul", "APWPLUS.EXE").SetMaxResults(1).UniqueResult<String>();
        }

        /// <summary>
        /// Metoda odczytuje informację o punktcie detalicznym. Klasa bierze informację z odpowiedialnej
        /// funkcji NHibernate parametry oraz odczytanej informacji o wersji bazy ustawia wersjęProgramu.
        /// </summary>
        /// <returns>Instancja informacji o punkcie detalicznym.</returns>
        public EInfoPunktuDetalicznego DajInfo()
        {
            try
            {
                EInfoPunktuDetalicznego info = Session.CreateQuery("select pd from EInfoPunktuDetalicznego as pd").SetMaxResults(1).UniqueResult<EInfoPunktuDetalicznego>();

                String wersjaBazy = DajWersjeBazyAOW();

                if (info != null && !String.IsNullOrEmpty(wersjaBazy))
                {
                    info.WersjaBazy = wersjaBazy;
                }

                // The parameter is read through a separate DAOParametr, which is disposed when the
                // block ends.
                using (DAOParametr daoParam = new DAOParametr())
                {
                    if (daoParam.CzyParametrIstnieje(ParametryAOW.Ogolne.WersjaSystemuAOW))
                    {
                        EParametr param = daoParam.DajParametr(ParametryAOW.Ogolne.WersjaSystemuAOW);

                        // When info is null the parameter is still read but discarded, and null is
                        // returned.
                        if (param != null && param.WARTP != null && info != null)
                        {
                            info.WersjaProgramuAptecznego = param.WARTP;
                        }
                    }
                }

                return info;
            }
            catch (Exception ex)
            {
                // A failure in any step, the parameter lookup included, becomes DAOException.
                throw new DAOException(Bledy.BladOdczytuPunktuDetal, ex);
            }
        }

        public Boolean CzyPrawidlowaWersjaIRAP()
        {
            IQuery queryWersjaIrap = Session.CreateSQLQuery("Select wartp from parm where ident = :modul").SetString("modul", ParametryAOW.IRap.IrapVersionInfo).SetMaxResults(1);
            String wersjaIrapStr = queryWersjaIrap.UniqueResult<String>();

            if (!String.IsNullOrEmpty(wersjaIrapStr))
            {
                // Version throws on text that is not two to four numeric parts, and nothing here
                // catches it.
                Version wersjaIrap = new Version(wersjaIrapStr);
                Version wersjaIrapMinimalna = new Version("2016.1.2.0");

                // Components are compared in order as numbers, so 2016.1.10.0 passes while
                // 2016.1.1.9 does not.
                if (wersjaIrap >= wersjaIrapMinimalna)
                    return true;
            }

            return false;
        }

        public InfoSesjDTO DajInfoZSesji(String nazwaModulu)
        {
            ISQLQuery qryInfo = Session.CreateSQLQuery("select adrip, nzkmp, nzwin, dguru, dgakt from sesj where modul = :modul order by dgakt desc");
            // The module name is upper-cased before matching; sorting by dgakt descending and
            // keeping one row yields the most recently active session.
            qryInfo.SetString("modul", nazwaModulu.ToUpper()).SetMaxResults(1);

            // AliasToBean fills InfoSesjDTO properties by alias name, so each alias must match a
            // property of the DTO.
            qryInfo.AddScalar("adrip", NHibernateUtil.String).AddScalar("nzkmp", NHibernateUtil.String)
                    .AddScalar("nzwin", NHibernateUtil.String).AddScalar("dguru", NHibernateUtil.DateTime)
                    .AddScalar("dgakt", NHibernateUtil.DateTime).SetResultTransformer(Transformers.AliasToBean<InfoSesjDTO>());

            // Null when the module has no session row.
            return qryInfo.List<InfoSesjDTO>().FirstOrDefault();
        }
    }
}
