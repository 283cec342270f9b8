/*
 * Maintains the patient-category dictionary, matching rows by the external id IDZEWN. The
 * single-item overload copies name and age range onto an existing row, or inserts the new item
 * with the firm id taken from the row whose ID is 0. The XML overload first flags all stored rows
 * with WSKUS = 1 and then resets to 0 each row named in the XML, creating any that are missing.
 * Rows absent from the XML therefore stay flagged 1, and all rows are saved in one transaction.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using NHibernate;
using NHibernate.Linq;
using Wspolny.DAL.Entities;

namespace Wspolny.DAL.DAO
{
    public class DAOSlownikKategoriaPacientow : DAOBazowa
    {
        public DAOSlownikKategoriaPacientow() { }

        public DAOSlownikKategoriaPacientow(ISession aSesja) : base(aSesja)
        {
            Session = aSesja;
        }


        public void ZapiszSlownikKategoriaPacientow(ESlownikKategoriaPacjentow item)
        {
            // The whole table is loaded and searched in memory.
            List<ESlownikKategoriaPacjentow> sk = Session.Query<ESlownikKategoriaPacjentow>().ToList();
            if (sk.FirstOrDefault(s => s.IDZEWN == item.IDZEWN) != null)
            {
                ESlownikKategoriaPacjentow tmp = item;
                // The stored row is what gets saved; the incoming object only supplies the copied
                // fields, and WSKUS is reset to 0.
                item = sk.FirstOrDefault(s => s.IDZEWN == item.IDZEWN);
                item.LATDO = tmp.LATDO;
                item.LATOD = tmp.LATOD;
                item.NAZWA = tmp.NAZWA;
                item.WSKUS = 0;
            }
            else
                item.IDFIRM = sk.FirstOrDefault(s => s.ID == 0).IDFIRM;

            ITransaction tx = Session.BeginTransaction();
            try
            {
                Session.SaveOrUpdate(item);
                tx.Commit();
            }
            catch
            {
                tx.Rollback();
                throw;
            }
        }

        public void ZapiszSlownikKategoriaPacientow(string xml, int idFirmy)
        {
            List<ESlownikKategoriaPacjentow> sk = Session.Query<ESlownikKategoriaPacjentow>().ToList();

            XmlDocument doc = new XmlDocument { XmlResolver = null };
            doc.LoadXml(xml);
            // Relative path from the document node, so the root element must have this name; any
            // other root yields no nodes, and every stored row is then saved with WSKUS = 1.
            string childrenAddress = "SlowinkKategoriaPacjentow/Kategoria";
            XmlNodeList list = doc.SelectNodes(childrenAddress);

            // Select sets the flag as a side effect, and ToList forces it onto every row.
            sk = sk.Select(s => { s.WSKUS = 1; return s; }).ToList();

            foreach (XmlNode childrenNode in list)
            {
                ESlownikKategoriaPacjentow tmp;

                // int.Parse throws on a non-numeric ID, and a missing ID attribute throws before
                // parsing.
                if (sk.FirstOrDefault(s => s.IDZEWN == int.Parse(childrenNode.Attributes["ID"].Value)) != null)
                    tmp = sk.FirstOrDefault(s => s.IDZEWN == int.Parse(childrenNode.Attributes["ID"].Value));
                else
                {
                    tmp = new ESlownikKategoriaPacjentow();
                    sk.Add(tmp);
                }
                tmp.IDFIRM = idFirmy;
                tmp.IDZEWN = int.Parse(childrenNode.Attributes["ID"].Value);
                tmp.NAZWA = childrenNode.Attributes["Nazwa"].Value;
                // WiekOd "18" gives 18; an empty or non-numeric value gives null, but the
                // attribute itself must exist.
                tmp.LATOD = int.TryParse(childrenNode.Attributes["WiekOd"].Value, out int latod) ? latod : (int?)null;
                tmp.LATDO = int.TryParse(childrenNode.Attributes["WiekDo"].Value, out int latdo) ? latdo : (int?)null;
                tmp.WSKUS = 0;
                tmp.DGAKT = System.DateTime.Now;
            }

            ITransaction tx = Session.BeginTransaction();
            try
            {
                // Every row is saved, including untouched ones, so their WSKUS = 1 flag is
                // persisted.
                foreach (ESlownikKategoriaPacjentow klient in sk)
                    Session.SaveOrUpdate(klient);
                tx.Commit();
            }
            catch
            {
                tx.Rollback();
                throw;
            }
        }
    }
}
