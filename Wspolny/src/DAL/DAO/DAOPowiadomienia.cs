/*
 * Persists notifications: EKomu message records and ESwkm records, each saved in its own
 * transaction with failures wrapped in a DAOException. A helper builds a default client-level
 * message for the current firm and saves it through ZapiszKomu.
 */
using System;
using NHibernate;
using Wspolny.DAL.Entities;
using Wspolny.Zasoby;
using Wspolny.Pomocnicze;

namespace Wspolny.DAL.DAO
{
    public class DAOPowiadomienia: DAOBazowa
    {

        public void ZapiszKomu(EKomu aKomu)
        {
            ITransaction ts = this.Session.BeginTransaction();
            try
            {
                this.Session.Save(aKomu);
                ts.Commit();
            }
            catch (Exception e)
            {
                ts.Rollback();
                throw new DAOException(Bledy.BladZapisuPowiadomienia, e);
            }
        }


        /// <summary>
        /// The first Save inserts the record and returns its generated identifier, which is cast to
        /// int and copied into NWKM. The second Save is called on an instance that is already
        /// persistent in this session, and the changed NWKM is written when the commit flushes. A
        /// non-int identifier would fail the cast, which ends up wrapped in a DAOException.
        /// </summary>
        public void ZapiszSwkm(ESwkm aSwkm)
        {
            ITransaction ts = this.Session.BeginTransaction();
            try
            {
                object swkm = this.Session.Save(aSwkm);
                aSwkm.NWKM = (int)swkm;
                this.Session.Save(aSwkm);
                ts.Commit();
            }
            catch (Exception e)
            {
                ts.Rollback();
                throw new DAOException(Bledy.BladZapisuPowiadomienia, e);
            }
        }

        /// <summary>
        /// Builds the message for firm Helper.DajIDFirmy() with fixed codes for the other fields.
        /// DGNAD and DATOD come from two separate DateTime.Now reads, so they can differ by a few
        /// ticks.
        /// </summary>
        public void ZapiszPowiadomienieZPoziomuKlientaDefault(string tresc, string tytul)
        {
            // stworz new
            int idFirm = Helper.DajIDFirmy();
            var kmd = new EKomu()
            {
                IDFIRM = idFirm,
                IDPERS = 0,
                TRESC = tresc,
                NAZWA = tytul,
                WAZNK = 0,
                TYPKM = 0,
                RODZJ = 2,
                CZASW = 15,
                DGNAD = DateTime.Now,
                DATOD = DateTime.Now,

                NADID = 0,
                PERSP = 0,
                WSKUS = 0,
                ZRDLO = 47,
                ZALOG = 0
            };
            this.ZapiszKomu(kmd);
        }
    }
}
