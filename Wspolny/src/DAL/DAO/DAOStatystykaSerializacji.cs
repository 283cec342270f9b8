/*
 * Builds daily per-seller statistics for the current sales point from native SQL, choosing the
 * Firebird or the Oracle text of each query by NHibernateHelper.TypBazy. One method sums the sold
 * quantities of qualifying products. The other counts spqr code rows of a given status that are
 * linked to sales. Both bind the point ID read in the constructor and the date range, declare
 * three scalar columns and map each row by alias into SerializacjaSprzedazyDTO.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NHibernate;
using NHibernate.Linq;
using NHibernate.Transform;
using NHibernate.Type;
using Wspolny.DAL.DTO;
using Wspolny.DAL.Entities;

namespace Wspolny.DAL.DAO
{
	public class DAOStatystykaSerializacji : DAOBazowa
	{
        /// <summary>
        /// Point ID bound to :idfirm in both queries; it is read once from
        /// DAOInfoPunktuDetalicznego.
        /// </summary>
        public int MitariaIDPktSprz;

        public DAOStatystykaSerializacji()
		    : base()
        {
            using (var inf = new DAOInfoPunktuDetalicznego())
                MitariaIDPktSprz = inf.DajInfo().Id;
        }

        /// <summary>
        /// Deferred query over ESerializacjaQR on this DAO's session, with no filter by point.
        /// </summary>
        public IQueryable<ESerializacjaQR> DajSerializacjaQR()
        {
            return Session.Query<ESerializacjaQR>();
        }

        /// <summary>
        /// Sums sold quantities per calendar day and seller (id_spr), rounding each row's ilosp up
        /// first: rows of 0.5 and 1.2 on the same day by the same seller give 1 + 2 = 3. Only rows
        /// with positive ilosp, with wskus, typsp, wskor and bufor all zero, with a document whose
        /// tpgen is not 2, and with a product whose typws has '1' at position 25 are counted.
        /// </summary>
        public List<SerializacjaSprzedazyDTO> DajSprzedazIloscAgregat(DateTime dataOd, DateTime dataDo)
        {
            // In the Firebird text, cast to date drops the time of datsp, so groups are calendar
            // days; typws values shorter than 25 characters are excluded, and substring counts
            // positions from 1.
            var frb = "select cast(datsp as date) as Data, id_spr as IDPracownika, sum(ceiling(ilosp)) as Ilosc\r\n" +
                                "                                from sprz s\r\n" +
                                "                                join leki l on l.idfirm = s.idfirm and l.idtowr = s.idtowr\r\n" +
                                "                                join dokf d on d.idfirm = s.idfirm and d.id = s.iddokf\r\n" +
                                "                                where s.idfirm = :idfirm and s.wskus = 0\r\n" +
                                "                                      and s.typsp = 0 and s.wskor=0 and s.bufor = 0\r\n" +
                                "                                      and s.ilosp > 0 and d.tpgen <> 2\r\n" +
                                "                                      and s.datsp between :dataOd and :dataDo\r\n" +
                                "                                      and char_length(l.typws) > 24 and substring(l.typws from 25 for 1) = '1'\r\n" +
                                "                                group by id_spr, cast(datsp as date)\r\n" + //optymalizacja Firebird 2.5
                                "                                PLAN SORT (JOIN (S INDEX (SPRZ_DATSP), D INDEX (DOKF_ID), L INDEX (LEKI_IDTOWR)))";

            // Oracle text of the same query: trunc and ceil take the place of cast to date and
            // ceiling, substr is likewise 1-based, and index hints replace the Firebird PLAN
            // clause.
            var ora = "select /*+ first_rows index (s sprz_datsp) index (l leki_Idtowr) index (d dokf_Id) */\r\n" +
                              "                              trunc(datsp) as Data, id_spr as IDPracownika, sum(ceil(ilosp)) as Ilosc\r\n" +
                              "                              from sprz s\r\n" +
                              "                              join leki l on l.idfirm = s.idfirm and l.idtowr = s.idtowr\r\n" +
                              "                              join dokf d on d.idfirm = s.idfirm and d.id = s.iddokf\r\n" +
                              "                              where s.idfirm = :idfirm and s.wskus = 0\r\n" +
                              "                                    and s.typsp = 0 and s.wskor=0 and s.bufor = 0\r\n" +
                              "                                    and s.ilosp > 0 and d.tpgen <> 2\r\n" +
                              "                                    and s.datsp between :dataOd and :dataDo\r\n" +
                              "                                    and length(l.typws) > 24 and substr(l.typws, 25, 1) = '1'\r\n" +
                              "                              group by id_spr, trunc(datsp)";

            // Every database type other than Firebird gets the Oracle text.
            var sql = NHibernateHelper.TypBazy == TypBazyDanychAgenta.Firebird ? frb : ora;

            var q = Session.CreateSQLQuery(sql);
            // The dates are bound as full timestamps and BETWEEN includes both ends, so a dataDo
            // at midnight takes in only those sales on the last day that are stamped exactly at
            // that moment.
            q.SetInt32("idfirm", MitariaIDPktSprz)
                .SetDateTime("dataOd", dataOd)
                .SetDateTime("dataDo", dataDo);
            // The scalar names must match both the SQL aliases and the DTO property names for
            // AliasToBean to fill them; Ilosc is read as a decimal.
            q.AddScalar("Data", NHibernateUtil.DateTime)
                .AddScalar("IDPracownika", NHibernateUtil.Int32)
                .AddScalar("Ilosc", NHibernateUtil.Decimal)
                .SetResultTransformer(Transformers.AliasToBean<SerializacjaSprzedazyDTO>());

            // Runs the query now and returns a materialized list, which is empty when no sales
            // match.
            return q.List<SerializacjaSprzedazyDTO>().ToList();
        }

        /// <summary>
        /// Counts spqr rows whose stats equals status (1 unless given) and whose idsprz points at a
        /// sale of this point, per calendar day and seller. It does not filter on wskor, ilosp, the
        /// document or the product, so one sale with three matching codes adds 3 to its day.
        /// </summary>
        public List<SerializacjaSprzedazyDTO> DajSerializacjaIloscAgregat(DateTime dataOd, DateTime dataDo, int status = 1)
        {
            var frb = "select cast(s.datsp as date) as Data, s.id_spr as IDPracownika, count(q.id) as Ilosc\r\n" +
                                "                                from sprz s, spqr q\r\n" +
                                "                                where s.idfirm = :idfirm\r\n" +
                                "                                      and q.idfirm = s.idfirm and s.id = q.idsprz\r\n" +
                                "                                      and s.typsp = 0 and s.bufor = 0\r\n" +
                                "                                      and s.wskus = 0 and q.stats = :status\r\n" +
                                "                                      and s.datsp between :dataOd and :dataDo\r\n" +
                                "                                group by s.id_spr, cast(s.datsp as date)";

            // Oracle text of the same count, with trunc in place of cast to date.
            var ora = "select trunc(s.datsp) as Data, s.id_spr as IDPracownika, count(q.id) as Ilosc\r\n" +
                              "                              from sprz s, spqr q\r\n" +
                              "                              where s.idfirm = :idfirm\r\n" +
                              "                                    and q.idfirm = s.idfirm and s.id = q.idsprz\r\n" +
                              "                                    and s.typsp = 0 and s.bufor = 0\r\n" +
                              "                                    and s.wskus = 0 and q.stats = :status\r\n" +
                              "                                    and s.datsp between :dataOd and :dataDo\r\n" +
                              "                              group by s.id_spr, trunc(s.datsp)";

            var sql = NHibernateHelper.TypBazy == TypBazyDanychAgenta.Firebird ? frb : ora;

            var q = Session.CreateSQLQuery(sql);
            // Binds the same parameters as the sales query, plus :status.
            q.SetInt32("idfirm", MitariaIDPktSprz)
                .SetDateTime("dataOd", dataOd)
                .SetDateTime("dataDo", dataDo)
                .SetInt32("status", status);
            q.AddScalar("Data", NHibernateUtil.DateTime)
                .AddScalar("IDPracownika", NHibernateUtil.Int32)
                .AddScalar("Ilosc", NHibernateUtil.Decimal)
                .SetResultTransformer(Transformers.AliasToBean<SerializacjaSprzedazyDTO>());

            // Ilosc holds a whole-number count here, but it is still mapped as a decimal.
            return q.List<SerializacjaSprzedazyDTO>().ToList();
        }
	}
}
