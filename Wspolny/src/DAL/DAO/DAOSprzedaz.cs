using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using Wspolny.DAL.Entities;
using NHibernate;
using NHibernate.Mapping;
using NHibernate.Transform;
using NHibernate.Util;
using Wspolny.DAL.DTO;
using System.Data.Common;
using System.Text.RegularExpressions;
using Wspolny.Zasoby;

namespace Wspolny.DAL.DAO
{
    /// <summary>
    /// Holds no state of its own. Every method works through the Session inherited from DAOBazowa,
    /// so that session must be open when a method runs and, for the IQueryable methods, when their
    /// results are enumerated.
    /// </summary>
    public class DAOSprzedaz : DAOBazowa
    {
        /// <summary>
        /// Returns an unexecuted query for the sales tied to one promotion. Nothing hits the
        /// database until the caller enumerates it or adds further operators.
        /// </summary>
        public IQueryable<ESprzedaz> DajListeSprzedazyDlaPromocji(int aIDPromocjiLokalne)
        {
            // Rows with WSKUS equal to 1 are left out, and every other WSKUS value is kept.
            return Session.Query<ESprzedaz>().Where(s => s.IDPRMN == aIDPromocjiLokalne && s.WSKUS != 1);

        }

        /// <summary>
        /// Both date bounds are cut to midnight with .Date and both are inclusive. A call with
        /// aDataDo at 18:00 therefore still compares DATSP against midnight of that day.
        /// </summary>
        public IQueryable<ESprzedaz> DajListeSprzedazyDlaPromocji(int aIDPromocjiLokalne, DateTime aDataOd, DateTime aDataDo)
        {
            return Session.Query<ESprzedaz>().Where(s => s.IDPRMN == aIDPromocjiLokalne && s.DATSP >= aDataOd.Date
                && s.DATSP <= aDataDo.Date && s.WSKUS != 1);

        }

        /// <summary>
        /// Returns the whole sales table as a composable query, for callers to add their own
        /// filters before enumerating.
        /// </summary>
        public IQueryable<ESprzedaz> ListaSprzedazy()
        {
            return Session.Query<ESprzedaz>();
        }

        /// <summary>
        /// Returns the whole serialization table as a composable query. It is executed only when
        /// enumerated.
        /// </summary>
        public IQueryable<ESerializacjaQR> ListaSerializacji()
        {
            return Session.Query<ESerializacjaQR>();
        }
        /// <summary>
        /// Returns one DTO per distinct till that has sales for the firm on the given day. Because
        /// the join to dokf is inner, a sale whose iddokf is 0 is returned only if dokf holds a row
        /// with id 0 for that firm.
        /// </summary>
        public IList<StanowiskaZeSprzedazaDTO> GetStanowiskaZeSprzedaza(int idfirm, DateTime dt)
        {
            // Maps a till line number to a till number by rounding up to the next thousand. For
            // example, nrkln 1 to 1000 give till 1 and nrkln 1001 gives till 2. FLOOR and CAST keep
            // the result an integer on databases whose division yields a decimal.
            string SQL = @" select distinct CAST(FLOOR((s.nrkln + 999) / 1000) AS INT) as NRSTAN
                            from sprz s inner join dokf d on s.idfirm=d.idfirm and s.iddokf=d.id
                            where s.id <> 0 and s.wskus=0 and s.bufor=0
                            and s.idfirm=:IDFIRM
                            and s.datsp = :DATSP 
                            and ((s.iddokf = 0) or (d.tpvat = 1)) ";

            // Any failure, from building the query to reading the rows, is rethrown as a
            // DAOException with a message from the Bledy resources.
            try
            {
                ISQLQuery query = this.Session.CreateSQLQuery(SQL);

                // The named parameters must match the :IDFIRM and :DATSP placeholders exactly. The
                // date is passed with its time part, so the equality with s.datsp matches only
                // rows stored with that same value.
                query.SetInt32("IDFIRM", idfirm);
                query.SetDateTime("DATSP", dt);

                // NRSTAN is read as a 16-bit integer. Till numbers therefore stay in range only up
                // to 32767, which is nrkln up to 32 767 000.
                query.AddScalar("NRSTAN", NHibernateUtil.Int16);

                // AliasToBean sets the DTO property whose name equals each column alias, so the
                // alias NRSTAN needs a settable property of that name and type.
                query.SetResultTransformer(Transformers.AliasToBean<StanowiskaZeSprzedazaDTO>());

                IList<StanowiskaZeSprzedazaDTO> lst = query.List<StanowiskaZeSprzedazaDTO>();

                return lst;

            }
            catch (Exception ex)
            {
                // The inner exception keeps the driver's error, and the resource text gives the
                // caller a fixed message.
                throw new DAOException(Wspolny.Zasoby.Bledy.BladOdczytuPodczasPobraniaStanowiskZeSprzedaza, ex);
            }
        }

        /// <summary>
        /// Same till listing as the single-day query, but over an inclusive range of sale dates. A
        /// till with sales on several days of the range still appears once because of DISTINCT.
        /// </summary>
        public IList<StanowiskaZeSprzedazaDTO> GetStanowiskaZeSprzedazaZaOkres(int idfirm, DateTime dataOd, DateTime dataDo)
        {
            // As in the single-day query, FLOOR and CAST keep NRSTAN an integer whatever way the
            // database divides integers before it is read as Int16.
            string SQL = @" select distinct CAST(FLOOR((s.nrkln + 999) / 1000) AS INT) as NRSTAN
                            from sprz s inner join dokf d on s.idfirm=d.idfirm and s.iddokf=d.id
                            where s.id <> 0 and s.wskus=0 and s.bufor=0
                            and s.idfirm=:IDFIRM
                            and s.datsp >= :DATSPOD and s.datsp <= :DATSPDO 
                            and ((s.iddokf = 0) or (d.tpvat = 1)) ";

            // Failures are wrapped with the same resource message as the single-day variant, so
            // callers cannot tell the two apart by message.
            try
            {
                ISQLQuery query = this.Session.CreateSQLQuery(SQL);

                query.SetInt32("IDFIRM", idfirm);
                query.SetDateTime("DATSPOD", dataOd);
                query.SetDateTime("DATSPDO", dataDo);

                // Read as Int16, with the same 32767 till limit as the single-day query.
                query.AddScalar("NRSTAN", NHibernateUtil.Int16);

                query.SetResultTransformer(Transformers.AliasToBean<StanowiskaZeSprzedazaDTO>());

                IList<StanowiskaZeSprzedazaDTO> lst = query.List<StanowiskaZeSprzedazaDTO>();

                return lst;

            }
            catch (Exception ex)
            {
                throw new DAOException(Wspolny.Zasoby.Bledy.BladOdczytuPodczasPobraniaStanowiskZeSprzedaza, ex);
            }
        }

        /// <summary>
        /// Lists the sale lines of one day for synchronization, optionally limited to one till.
        /// Rows come back ordered by line number.
        /// </summary>
        public IList<SynchronizacjaSprzedazyDTO> PobierzDziennaSprzedaz(int idfirm, int nrStan, DateTime dt)
        {
            // The filters match the till listing above (booked, not flagged in wskus, not
            // buffered, id not 0, no document or a document with tpvat 1), so every till that
            // listing returns has rows here.
            string SQL = "select s.NRKLN, s.CENAD, s.ILOSP, s.WRTMR, s.TAXAL, s.ZPLCL from sprz s inner join dokf d on s.idfirm=d.idfirm and s.iddokf=d.id where s.idfirm= :IDFIRM and s.datsp = :DATSP " +
            " and ((s.iddokf = 0) or (d.tpvat = 1)) and s.id<>0 and s.bufor=0 and s.wskus=0 ";

            // A nrStan of 0 or below adds no till condition and returns the lines of every till.
            if (nrStan > 0)
            {
                // The lower bound is exclusive and the upper inclusive, selecting the till's
                // thousand-block of line numbers. For nrStan=3 that is 2000 < nrkln <= 3000, so
                // 2001 to 3000, matching the till mapping above, which puts 3000 in till 3. The
                // bounds are built from int values, so formatting them into the
                // text cannot inject anything.
                SQL += String.Format(" and s.nrkln>{0} and s.nrkln<={1} ", nrStan * 1000 - 1000, nrStan * 1000);
            }

            // Appended after the optional till filter so the ORDER BY stays last in the text.
            SQL += " order by s.nrkln ";

            try
            {
                ISQLQuery query = this.Session.CreateSQLQuery(SQL);

                query.SetInt32("IDFIRM", idfirm);
                query.SetDateTime("DATSP", dt);

                // NRKLN is read as decimal while the amount and quantity columns are read as
                // double. The DTO properties must have these exact types for AliasToBean to set
                // them.
                query.AddScalar("NRKLN", NHibernateUtil.Decimal);
                query.AddScalar("ZPLCL", NHibernateUtil.Double);
                query.AddScalar("WRTMR", NHibernateUtil.Double);
                query.AddScalar("TAXAL", NHibernateUtil.Double);
                query.AddScalar("CENAD", NHibernateUtil.Double);
                query.AddScalar("ILOSP", NHibernateUtil.Double);

                // Each selected column alias must have a matching settable property on
                // SynchronizacjaSprzedazyDTO.
                query.SetResultTransformer(Transformers.AliasToBean<SynchronizacjaSprzedazyDTO>());

                IList<SynchronizacjaSprzedazyDTO> lst = query.List<SynchronizacjaSprzedazyDTO>();

                return lst;

            }
            catch (Exception ex)
            {
                // Unlike the till queries, the message here is a literal string and not a
                // resource.
                throw new DAOException("Błąd podczas pobierania danych dziennej sprzedaży", ex);
            }
        }

        /// <summary>
        /// Range version of the daily sales read. It also returns datsp, so the caller can tell
        /// which day each line belongs to. Both date bounds are inclusive.
        /// </summary>
        public IList<SynchronizacjaSprzedazyDTO> PobierzDziennaSprzedazZaOkres(int idfirm, int nrStan, DateTime dataOd, DateTime dataDo)
        {
            // The aliases here are lower-case, while AliasToBean matches DTO properties by the
            // column names as the driver returns them.
            string SQL = "select s.nrkln, s.cenad, s.ilosp, s.wrtmr, s.taxal, s.zplcl, s.datsp from sprz s inner join dokf d on s.idfirm=d.idfirm and s.iddokf=d.id where s.idfirm= :IDFIRM and s.datsp >= :DATSPOD and s.datsp <= :DATSPDO " +
                "and ((s.iddokf = 0) or (d.tpvat = 1)) and s.id<>0 and s.bufor=0 and s.wskus=0 ";

            // Same till block as the single-day method. For nrStan=1 that is 0 < nrkln <= 1000.
            if (nrStan > 0)
            {
                SQL += String.Format(" and nrkln>{0} and nrkln<={1} ", nrStan * 1000 - 1000, nrStan * 1000);
            }
            SQL += " order by nrkln ";

            try
            {
                ISQLQuery query = this.Session.CreateSQLQuery(SQL);

                query.SetInt32("IDFIRM", idfirm);
                query.SetDateTime("DATSPOD", dataOd);
                query.SetDateTime("DATSPDO", dataDo);

                // No AddScalar calls are made, so the column names and types are taken from the
                // result set as the driver reports them, and the DTO properties must accept those
                // types.
                query.SetResultTransformer(Transformers.AliasToBean<SynchronizacjaSprzedazyDTO>());

                IList<SynchronizacjaSprzedazyDTO> lst = query.List<SynchronizacjaSprzedazyDTO>();

                return lst;

            }
            catch (Exception ex)
            {
                throw new DAOException("Błąd podczas pobierania danych dziennej sprzedaży za okres", ex);
            }
        }

        /// <summary>
        /// Returns detailed sale lines for historical export, either one sale by id or one day's
        /// sales filtered by client and till. Each row carries product, batch, document, receipt,
        /// supplier and promotion data along with counts and ids found through correlated
        /// subqueries.
        /// </summary>
        public IList<SprzedazHistorycznaDTO> GenerujXmlSprzedazHistoryczna(int idfirm, DateTime dataSprzedazy, int klientId = 0, int stanowiskoId = 0, int sprzedazId = 0)
        {
            // Decides the row-limit syntax for the three scalar subqueries. Firebird takes "first
            // 1" after SELECT, and the other databases take "rownum <= 1" in the WHERE clause.
            bool isFirebird = NHibernateHelper.TypBazy == TypBazyDanychAgenta.Firebird;
            // Each subquery in the select list must yield at most one row, which the row limits
            // ensure. When id_spk is not 0, the bundled-sale count and the suggestion id are
            // looked up by id_spk and otherwise by the line's own id. The inner joins to towr,
            // dokf and kzak drop lines with no matching product, document or batch, while the left
            // joins leave promotion, receipt and supplier columns null when there is no match. The
            // filter wskus <> 1 is looser than the wskus = 0 used elsewhere.
            string sql = @" select s.ID, s.ID_SPR, s.ID_SPK, t.IDCTOWR, s.IDTOWR, s.IDPRMN, s.IDPRMX, pr.IDZEWN AS ID_PROMO, px.IDZEWN AS ID_PROMO_X, 
    case 
    when s.id_spk <> 0 then 
      (select count(*) from spwp 
       where spwp.idsprz = s.id_spk and spwp.idfirm = s.idfirm )
    else 
     (select count(*) from spwp 
       where spwp.idsprz = s.id and spwp.idfirm = s.idfirm ) 
    end as ILE_WIAZANYCH,
   case 
    when s.id_spk <> 0 then 
      (select " + (isFirebird ? " first 1 " : "") + @" zwgr.IDZEWN
    from zwst 
     inner join zwgr on zwst.idfirm = zwgr.idfirm and zwst.IDZWGR = zwgr.ID
    where zwst.IDFIRM = s.IDFIRM and zwst.idsprz = s.id_spk and zwst.zreal = 1 " + (isFirebird ? "" : " and rownum <= 1") + @")
    else 
     (select " + (isFirebird ? " first 1 " : "") + @" zwgr.IDZEWN
    from zwst 
     inner join zwgr on zwst.idfirm = zwgr.idfirm and zwst.IDZWGR = zwgr.ID
    where zwst.IDFIRM = s.IDFIRM and zwst.idsprz = s.id and zwst.zreal = 1 " + (isFirebird ? "" : " and rownum <= 1") + @")
    end as ID_SUGESTIA_SPRZED,
 s.WSFIS, s.WSRDS, s.TYPSP, s.TYPWS, s.KODUE, 
 s.DATSP, s.NRKLN, s.NRREC, s.GDZSP, 
 s.ODPLT, s.UPRAW, s.BRWRC, s.UPRWS, s.NRUMD, 
 t.BLOZ07 as T_BLOZ07,
 s.CENAD, s.CENAZ, s.CENAU, s.VATSP, s.VATKZ, s.RDZRB, s.RABRC, 
 s.ILOSP, s.TAXAL, s.WRTMR, s.ZPLCL, 
 s.IDKZAK, s.IDDOKF, s.WSKZM, s.CTBRC, s.CTNRC, s.ILSRC, 
 z.MNOZN, z.NCPNG, z.DATWZ, z.DATZK,
 pa.NGUID as GUID_PARAGON,
 ds.IDCDOST, ds.KODHR, 
 d.IDDEDF as D_IDDEDF, d.SYMZR as D_SYMZR, d.SYMWW as D_SYMWW,
 (select " + (isFirebird ? " first 1 " : "") + @" n.id   
  from trsp p
  inner join trsl n on p.idfirm=n.idfirm and n.id=p.idtrsl
  where p.idsprz=s.id and p.idfirm=s.idfirm
  and coalesce(n.wskus, 0)=0" + (isFirebird ? "" : " and rownum <= 1") + @"
  and typtr=1
 ) IDTRSL
from sprz s
 inner join towr t on 
 t.idfirm = s.idfirm and t.id = s.idtowr
 inner join dokf d on 
 s.idfirm=d.idfirm and s.iddokf=d.id
 inner join kzak z on 
 z.idfirm = s.idfirm and z.id = s.idkzak
 left join prmn px on s.idprmx = px.id and s.IDFIRM = px.IDFIRM
 left join prmn pr on s.idprmn = pr.id and s.IDFIRM = pr.IDFIRM
 left join parg pa on s.idparg = pa.id and s.idfirm = pa.IDFIRM 
 left join dost ds on z.iddost = ds.id and z.idfirm = ds.idfirm
where s.idfirm = :IDFIRM 
 and ((s.iddokf=0) or (d.tpvat=1)) 
 and s.id <> 0 
 and s.bufor = 0 and s.wskus <> 1";

            // A sale id takes precedence. Once it is given, the date, client and till arguments
            // are ignored, and dataSprzedazy is not bound.
            if (sprzedazId != 0)
            {
                // The id is compared with the sale line's own id, not with ID_SPR or ID_SPK.
                sql += " and s.id = :ID ";
            }
            else
            {
                // Without a sale id, the date is always a filter, and the client and till filters
                // below may both apply together.
                sql += " and s.datsp = :DATASP1 ";

                // klientId is matched against nrkln, the same column the till blocks are cut from.
                if (klientId > 0)
                {
                    // Combined with a till filter, this returns rows only when klientId falls
                    // inside that till's block.
                    sql += " and s.nrkln = :NRKLN ";
                }

                // The bounds are bound as parameters below rather than formatted into the text.
                if (stanowiskoId > 0)
                {
                    sql += " and s.nrkln > :NRKLN1 and s.nrkln <= :NRKLN2 ";
                }
            }

            try
            {
                ISQLQuery query = this.Session.CreateSQLQuery(sql);

                // Parameters are bound under exactly the conditions that added their placeholders,
                // because NHibernate rejects a named parameter that the query text does not
                // contain.
                if (sprzedazId == 0)
                {
                    query.SetDateTime("DATASP1", dataSprzedazy);
                }
                query.SetInt32("IDFIRM", idfirm);

                // Mirrors the branch that added " and s.id = :ID ".
                if (sprzedazId != 0)
                {
                    query.SetInt32("ID", sprzedazId);
                }

                // Mirrors the branch that added the client condition. When a sale id is given, no
                // NRKLN placeholder exists.
                if (sprzedazId == 0 && klientId > 0)
                {
                    query.SetInt32("NRKLN", klientId);
                }

                if (sprzedazId == 0 && stanowiskoId > 0)
                {
                    // Exclusive lower and inclusive upper bound. Till 2 gives 1000 < nrkln <= 2000.
                    query.SetInt32("NRKLN1", (stanowiskoId - 1) * 1000);
                    query.SetInt32("NRKLN2", stanowiskoId * 1000);
                }

                // Flag and code columns are read as bytes, ids as 32-bit integers, amounts and
                // quantities as decimals, and codes and text as strings. Each alias, including the
                // renamed ones such as T_BLOZ07, GUID_PARAGON and D_SYMZR, must match a settable
                // property of that type on SprzedazHistorycznaDTO.
                query
                .AddScalar("WSRDS", NHibernateUtil.Byte)
                .AddScalar("TYPSP", NHibernateUtil.Byte)
                .AddScalar("BRWRC", NHibernateUtil.Byte)
                .AddScalar("UPRWS", NHibernateUtil.Byte)
                .AddScalar("NRUMD", NHibernateUtil.Byte)
                .AddScalar("RDZRB", NHibernateUtil.Byte)
                .AddScalar("WSKZM", NHibernateUtil.Byte)
                .AddScalar("NRREC", NHibernateUtil.Int16)
                .AddScalar("ID", NHibernateUtil.Int32)
                .AddScalar("ID_SPR", NHibernateUtil.Int32)
                .AddScalar("ID_SPK", NHibernateUtil.Int32)
                .AddScalar("IDCTOWR", NHibernateUtil.Int32)
                .AddScalar("IDTOWR", NHibernateUtil.Int32)
                .AddScalar("IDPRMN", NHibernateUtil.Int32)
                .AddScalar("IDPRMX", NHibernateUtil.Int32)
                .AddScalar("ID_PROMO", NHibernateUtil.Int32)
                .AddScalar("ID_PROMO_X", NHibernateUtil.Int32)
                .AddScalar("ILE_WIAZANYCH", NHibernateUtil.Int32)
                .AddScalar("ID_SUGESTIA_SPRZED", NHibernateUtil.Int32)
                .AddScalar("NRKLN", NHibernateUtil.Int32)
                .AddScalar("IDKZAK", NHibernateUtil.Int32)
                .AddScalar("IDDOKF", NHibernateUtil.Int32)
                .AddScalar("IDCDOST", NHibernateUtil.Int32)
                .AddScalar("IDCDOST", NHibernateUtil.Int32)
                .AddScalar("D_IDDEDF", NHibernateUtil.Int32)
                .AddScalar("IDTRSL", NHibernateUtil.Int32)
                .AddScalar("CENAD", NHibernateUtil.Decimal)
                .AddScalar("CENAZ", NHibernateUtil.Decimal)
                .AddScalar("CENAU", NHibernateUtil.Decimal)
                .AddScalar("VATSP", NHibernateUtil.Decimal)
                .AddScalar("VATKZ", NHibernateUtil.Decimal)
                .AddScalar("RABRC", NHibernateUtil.Decimal)
                .AddScalar("ILOSP", NHibernateUtil.Decimal)
                .AddScalar("TAXAL", NHibernateUtil.Decimal)
                .AddScalar("WRTMR", NHibernateUtil.Decimal)
                .AddScalar("ZPLCL", NHibernateUtil.Decimal)
                .AddScalar("MNOZN", NHibernateUtil.Decimal)
                .AddScalar("NCPNG", NHibernateUtil.Decimal)
                .AddScalar("GDZSP", NHibernateUtil.Decimal)
                .AddScalar("CTBRC", NHibernateUtil.Decimal)
                .AddScalar("CTNRC", NHibernateUtil.Decimal)
                .AddScalar("ILSRC", NHibernateUtil.Decimal)
                .AddScalar("WSFIS", NHibernateUtil.String)
                .AddScalar("T_BLOZ07", NHibernateUtil.String)
                .AddScalar("GUID_PARAGON", NHibernateUtil.String)
                .AddScalar("D_SYMZR", NHibernateUtil.String)
                .AddScalar("D_SYMWW", NHibernateUtil.String)
                .AddScalar("TYPWS", NHibernateUtil.String)
                .AddScalar("KODUE", NHibernateUtil.String)
                .AddScalar("ODPLT", NHibernateUtil.String)
                .AddScalar("UPRAW", NHibernateUtil.String)
                .AddScalar("KODHR", NHibernateUtil.String)
                .AddScalar("DATSP", NHibernateUtil.DateTime)
                .AddScalar("DATWZ", NHibernateUtil.DateTime)
                .AddScalar("DATZK", NHibernateUtil.DateTime);

                // Rows with no promotion, receipt or supplier match leave those properties null,
                // which the DTO types must accept.
                query.SetResultTransformer(Transformers.AliasToBean<SprzedazHistorycznaDTO>());

                IList<SprzedazHistorycznaDTO> lst = query.List<SprzedazHistorycznaDTO>();

                return lst;

            }
            catch (Exception ex)
            {
                throw new DAOException("Błąd podczas pobierania danych sprzedaży historycznych", ex);
            }
        }

        /// <summary>
        /// Returns the bundled-sale data of one sale line, or null when it has no realized bundle.
        /// </summary>
        public DaneSprzWiazanejDTO UstalDaneSprzWiazanej(int idFirm, int idSpk, int idSprz)
        {
            // Walks from the sale's bundle entries (spwp) through the bundle (spww) to its
            // definition (spwn), keeping only bundles whose zreal is 1.
            string sql = @"select spwn.idzewn, spwp.rodzj 
 from spwp 
 inner join spww on spww.idfirm = spwp.idfirm and spww.id = spwp.idspww
 inner join spwn on spwn.idfirm = spww.idfirm and spwn.id = spww.idspwn
 where spwp.idfirm = :IDFIRM 
 and spwp.idsprz = :IDSPRZ 
 and spww.zreal = 1 ";

            try
            {
                ISQLQuery query = this.Session.CreateSQLQuery(sql);

                query.SetInt32("IDFIRM", idFirm);
                // Same choice as ILE_WIAZANYCH in the historical query: a positive idSpk is used
                // in place of the line's own id.
                if (idSpk > 0)
                {
                    query.SetInt32("IDSPRZ", idSpk);
                }
                else
                {
                    query.SetInt32("IDSPRZ", idSprz);
                }

                // The DTO holds decimals, whatever integer type the database returns.
                query.AddScalar("IDZEWN", NHibernateUtil.Decimal).AddScalar("RODZJ", NHibernateUtil.Decimal);
                query.SetResultTransformer(Transformers.AliasToBean<DaneSprzWiazanejDTO>());

                // With no match FirstOrDefault gives null. With several matches the one returned
                // depends on the database's row order, since the query has no ORDER BY.
                return query.List<DaneSprzWiazanejDTO>().FirstOrDefault();

            }
            catch (Exception ex)
            {
                throw new DAOException("Błąd podczas pobierania danych sprzedaży wiązanej", ex);
            }
        }

        /// <summary>
        /// Lists batch data for sale lines on documents whose tpgen lies in an inclusive range, one
        /// row per sale line.
        /// </summary>
        public IList<MagazynRezerwacjeDTO> PobierzRezerwacje(int idFirm, int cDedfTpgenRezerwacja, int cDedfTpgenKolejka)
        {
            // The join is written in the WHERE clause, so a row needs a matching document, sale
            // and batch. Lines with quantity 0, no product or no batch are skipped, as are removed
            // sales and documents. ILAKT here is the sale line's quantity, not a stock level.
            string sql = @"select k.DATZK, k.CZLNT, k.CSABR, k.IDTOWR,
  k.IDDOST, k.DATWZ, k.SERIA, k.id IDKZAK, k.iddost, k.ID_MAGC,
  k.ILOWS, k.STNKR, k.vatsp K_VATSP,
  s.ilosp as ILAKT
 from dokf d, sprz s, kzak k
 where d.idfirm = :IDFIRM
 and d.idfirm = s.idfirm and s.iddokf = d.id
 and k.idfirm = s.idfirm and k.id = s.idkzak and s.wskus = 0 and d.wskus = 0 
 and d.tpgen between :TPGEN1 and :TPGEN2 and s.id <> 0 and s.ilosp <> 0 
 and s.idtowr <> 0 and s.idkzak <> 0";

            // A failure while reading or mapping is rethrown with a fixed message.
            try
            {
                ISQLQuery query = this.Session.CreateSQLQuery(sql);

                query.SetInt32("IDFIRM", idFirm);
                query.SetInt32("TPGEN1", cDedfTpgenRezerwacja);
                // BETWEEN includes both ends, so 5 and 7 select tpgen 5, 6 and 7. If the first
                // constant is greater than the second, no rows match.
                query.SetInt32("TPGEN2", cDedfTpgenKolejka);

                // Numeric amounts are read as double here, while other methods read similar
                // columns as decimal, so the DTO property types must follow this list.
                query
                .AddScalar("IDKZAK", NHibernateUtil.Int32)
                .AddScalar("IDTOWR", NHibernateUtil.Int32)
                .AddScalar("IDDOST", NHibernateUtil.Int32)
                .AddScalar("ID_MAGC", NHibernateUtil.Int32)
                .AddScalar("CZLNT", NHibernateUtil.Double)
                .AddScalar("CSABR", NHibernateUtil.Double)
                .AddScalar("ILOWS", NHibernateUtil.Double)
                .AddScalar("K_VATSP", NHibernateUtil.Double)
                .AddScalar("ILAKT", NHibernateUtil.Double)
                .AddScalar("DATWZ", NHibernateUtil.DateTime)
                .AddScalar("DATZK", NHibernateUtil.DateTime)
                .AddScalar("SERIA", NHibernateUtil.String)
                .AddScalar("STNKR", NHibernateUtil.String);

                query.SetResultTransformer(Transformers.AliasToBean<MagazynRezerwacjeDTO>());

                return query.List<MagazynRezerwacjeDTO>();

            }
            catch (Exception ex)
            {
                throw new DAOException("Błąd podczas pobierania danych raportu magzynu", ex);
            }
        }

        /// <summary>
        /// Lists every product of the firm that has a leki row, together with each of its active
        /// batches, ordered by product number.
        /// </summary>
        public IList<MagazynStanDTO> PobierzStanMagazynu(int idFirm)
        {
            string sql = @"select 
                    /*+ FIRST_ROWS INDEX(t towr_nrtow) INDEX (l leki_idtowr) INDEX (k kzak_idtowr_empty) INDEX (d dost_id)*/
                    t.id IDTOWR, t.WSKUS, t.VATSP, t.NAZWA, t.NRTOW, t.BLOZ07, t.IDCTOWR,
                    k.id IDKZAK, k.ID_MAGC, k.CZLNT, k.CSABR, k.ILAKT, k.ILOWS, k.STNKR,
                    k.DATWZ, k.DATZK, k.vatsp K_VATSP, k.KDOST,
                    d.KODHR, d.IDCDOST,
                    l.MNOZL
              from 
                    towr t
                    join leki l on t.idfirm=l.idfirm and l.idtowr=t.id
                    left join kzak k on k.idfirm=t.idfirm and k.idtowr=t.id
                    and k.wskus=0 and k.bufor=0 and k.id <> 0 and k.empty=0
                    left join dost d on k.idfirm=d.idfirm and k.iddost=d.id
              where 
                    t.idfirm=:IDFIRM
                    and t.id <> 0
              order by
                    t.idfirm, t.nrtow";

            // On Firebird this inserts a PLAN clause that names the same indexes as the hint, just
            // before ORDER BY.
            sql = SetExecutionPlanForFirebird(sql, "PLAN JOIN (t INDEX (towr_nrtow), l INDEX (leki_idtowr), k INDEX (kzak_idtowr_empty), d INDEX (dost_id))");

            try
            {
                ISQLQuery query = this.Session.CreateSQLQuery(sql);

                query.SetInt32("IDFIRM", idFirm);

                // Batch columns may be null for products without batches, so the matching DTO
                // properties must accept null.
                query
                .AddScalar("IDTOWR", NHibernateUtil.Int32)
                .AddScalar("WSKUS", NHibernateUtil.Int32)
                .AddScalar("NRTOW", NHibernateUtil.Int32)
                .AddScalar("IDCTOWR", NHibernateUtil.Int32)
                .AddScalar("IDKZAK", NHibernateUtil.Int32)
                .AddScalar("ID_MAGC", NHibernateUtil.Int32)
                .AddScalar("IDCDOST", NHibernateUtil.Int32)
                .AddScalar("VATSP", NHibernateUtil.Double)
                .AddScalar("CZLNT", NHibernateUtil.Double)
                .AddScalar("CSABR", NHibernateUtil.Double)
                .AddScalar("ILAKT", NHibernateUtil.Double)
                .AddScalar("ILOWS", NHibernateUtil.Double)
                .AddScalar("K_VATSP", NHibernateUtil.Double)
                .AddScalar("MNOZL", NHibernateUtil.Double)
                .AddScalar("DATWZ", NHibernateUtil.DateTime)
                .AddScalar("DATZK", NHibernateUtil.DateTime)
                .AddScalar("NAZWA", NHibernateUtil.String)
                .AddScalar("BLOZ07", NHibernateUtil.String)
                .AddScalar("STNKR", NHibernateUtil.String)
                .AddScalar("KDOST", NHibernateUtil.String)
                .AddScalar("KODHR", NHibernateUtil.String);

                query.SetResultTransformer(Transformers.AliasToBean<MagazynStanDTO>());

                return query.List<MagazynStanDTO>();

            }
            catch (Exception ex)
            {
                throw new DAOException("Błąd podczas pobierania danych do raportu stanu magazynowego", ex);
            }
        }

        /// <summary>
        /// Summarizes the receipts of one day per idporz and till: their count, the sum of wsede,
        /// and the totals of payments and values.
        /// </summary>
        public IList<ParagonyDTO> PobierzParagony(int idFirm, DateTime dataW)
        {
            // Removed receipts (wskus not 0) are left out before grouping, so a group made only of
            // removed receipts does not appear.
            string sql = @"select IDPORZ, NRSTN, count(*) ILE, sum(wsede) ILE_EDE, sum(zplcl) SUMA_ZAPLAT, sum(wrtbr) SUMA_WART 
 from parg 
 where dataw=:DATAW and wskus=0 and idfirm=:IDFIRM 
 group by idporz, nrstn";

            try
            {
                ISQLQuery query = this.Session.CreateSQLQuery(sql);

                query.SetInt32("IDFIRM", idFirm);
                query.SetDateTime("DATAW", dataW);

                query
                .AddScalar("IDPORZ", NHibernateUtil.Int32)
                .AddScalar("NRSTN", NHibernateUtil.Int32)
                .AddScalar("ILE", NHibernateUtil.Int32)
                .AddScalar("ILE_EDE", NHibernateUtil.Int32)
                .AddScalar("SUMA_ZAPLAT", NHibernateUtil.Decimal)
                .AddScalar("SUMA_WART", NHibernateUtil.Decimal);

                query.SetResultTransformer(Transformers.AliasToBean<ParagonyDTO>());

                return query.List<ParagonyDTO>();

            }
            catch (Exception ex)
            {
                throw new DAOException("Błąd podczas pobierania danych do statysyki wysyłki", ex);
            }
        }

        /// <summary>
        /// Lists every sale line of one day for the till report, ordered so that the lines of one
        /// idporz, client number and receipt come together.
        /// </summary>
        public IList<SprzedazRaportKasowyDTO> PobierzSprzedaz(int idFirm, DateTime datSp)
        {

            // Unlike the other sales reads, there is no wskus filter and no tpvat filter. WSKUS,
            // TPVAT and TPKOR are returned so that the caller can separate those cases. The comma
            // join still requires a matching dokf row.
            string sql = @"select
                  /*+ FIRST_ROWS INDEX(S SPRZ_DATSP) INDEX (D DOKF_ID) */
                        d.TPVAT, d.TPKOR, s.ID_PORZ,
                        s.ZPLCL, s.WRTMR, s.TAXAL, s.CENAD, s.WSKUS, s.ILOSP,
                        s.DATSP, s.NRKLN, s.NRREC, s.BRWRC, s.NRUMD, s.IDTOWR, s.ODPLT,
                        s.TYPSP, s.WSRDS, s.UPRAW, s.NRUMD, s.IMPDC, s.WSFIS, s.IDDOKF
                   from 
                        sprz s, dokf d
                   where 
                        s.id<>0 and s.bufor=0
                        and s.datsp = :DATSP
                        and s.idfirm= :IDFIRM
                        and s.idfirm=d.idfirm and s.iddokf=d.id
                  order by 
                        s.id_porz, s.nrkln, s.wskus, s.nrrec, s.pozrp, s.pozrc";

            // Appends the Firebird PLAN that mirrors the index hint in the text.
            sql = SetExecutionPlanForFirebird(sql, "PLAN JOIN (S INDEX (SPRZ_DATSP), D INDEX (DOKF_ID))");

            try
            {
                ISQLQuery query = this.Session.CreateSQLQuery(sql);

                query.SetInt32("IDFIRM", idFirm);
                query.SetDateTime("DATSP", datSp);

                query
                .AddScalar("ID_PORZ", NHibernateUtil.Int32)
                .AddScalar("WSKUS", NHibernateUtil.Int32)
                .AddScalar("NRKLN", NHibernateUtil.Int32)
                .AddScalar("NRREC", NHibernateUtil.Int32)
                .AddScalar("BRWRC", NHibernateUtil.Int32)
                .AddScalar("NRUMD", NHibernateUtil.Int32)
                .AddScalar("IDTOWR", NHibernateUtil.Int32)
                .AddScalar("TYPSP", NHibernateUtil.Int32)
                .AddScalar("WSRDS", NHibernateUtil.Int32)
                .AddScalar("IMPDC", NHibernateUtil.Int32)
                .AddScalar("IDDOKF", NHibernateUtil.Int32)
                .AddScalar("TPVAT", NHibernateUtil.Int32)
                .AddScalar("TPKOR", NHibernateUtil.Int32)
                .AddScalar("ZPLCL", NHibernateUtil.Decimal)
                .AddScalar("WRTMR", NHibernateUtil.Decimal)
                .AddScalar("TAXAL", NHibernateUtil.Decimal)
                .AddScalar("CENAD", NHibernateUtil.Decimal)
                .AddScalar("ILOSP", NHibernateUtil.Decimal)
                .AddScalar("DATSP", NHibernateUtil.DateTime)
                .AddScalar("ODPLT", NHibernateUtil.String)
                .AddScalar("UPRAW", NHibernateUtil.String)
                .AddScalar("WSFIS", NHibernateUtil.String);

                query.SetResultTransformer(Transformers.AliasToBean<SprzedazRaportKasowyDTO>());

                return query.List<SprzedazRaportKasowyDTO>();

            }
            catch (Exception ex)
            {
                throw new DAOException("Błąd podczas pobierania danych do statysyki wysyłki", ex);
            }
        }

        /// <summary>
        /// Totals one day's financial documents per document definition: count, payments and the
        /// value summed from the VAT rows in tabv.
        /// </summary>
        public IList<DokumentFinansowyDTO> PobierzDokumentyFinansowe(int idFirm, DateTime datW)
        {
            // The inner select gives one row per document with its tabv total. The outer select
            // groups by definition and looks up its name through a subquery that uses only grouped
            // columns. A document with no tabv rows yields a null value, which SUM skips.
            string sql = @" select IDDEDF, sum(zpcal) SUMA_ZAPLAT, sum(wrtbt) SUMA_WART, count(*) ILE,
                          (select nazwa from dedf f where g.idfirm=f.idfirm and g.iddedf=f.id) NAZWA
                          from
                          (select idfirm, iddedf, zpcal, (select sum(wrtbt) from tabv t where t.idfirm=d.idfirm and t.iddokf=d.id) wrtbt
                          from dokf d
                          where d.dataw=:DATAW and d.wskus=0 and d.bufor=0
                          and d.idfirm=:idfirm) g
                          group by idfirm, iddedf";

            try
            {
                ISQLQuery query = this.Session.CreateSQLQuery(sql);

                // The parameter name is lower-case to match :idfirm in the text.
                query.SetInt32("idfirm", idFirm);
                query.SetDateTime("DATAW", datW);

                query.AddScalar("IDDEDF", NHibernateUtil.Int32);
                query.AddScalar("ILE", NHibernateUtil.Int32);
                query.AddScalar("SUMA_ZAPLAT", NHibernateUtil.Decimal);
                query.AddScalar("SUMA_WART", NHibernateUtil.Decimal);
                query.AddScalar("NAZWA", NHibernateUtil.String);

                query.SetResultTransformer(Transformers.AliasToBean<DokumentFinansowyDTO>());

                return query.List<DokumentFinansowyDTO>();

            }
            catch (Exception ex)
            {
                throw new DAOException("Błąd podczas pobierania danych do statysyki wysyłki", ex);
            }
        }

        /// <summary>
        /// Returns the correction rows of one batch whose quantity or price changed, on documents
        /// with tpvat 1 dated within an inclusive range.
        /// </summary>
        public IList<AdjustmentsDTO> PobierzDokumentyFinansowe2(int idFirm, DateTime dateP, DateTime dateK, int idKzak)
        {

            // Definition 22 is excluded. The DEDF join also drops corrections whose document has
            // no definition row. Ordering puts the newest document date first and, within one
            // document, descending DGAKT.
            string sql = @"SELECT 
                        /*+ FIRST_ROWS INDEX(K KORZ_IDDOKFNRPOZ) INDEX (D DOKF_ID) INDEX (F DEDF_ID) */
                        K.ILZL1, K.ILZL2,  K.CZLN1, K.CZLN2
                    FROM 
                        KORZ K, DOKF D, DEDF F
                    WHERE 
                        D.TPVAT=1 AND K.IDFIRM = :IDFIRM
                        AND K.IDKZAK=:IDKZAK
                        AND K.IDDOKF=D.ID AND K.IDFIRM=D.IDFIRM
                        AND D.IDDEDF=F.ID AND D.IDFIRM=F.IDFIRM
                        AND K.BUFOR=0 AND K.WSKUS=0
                        AND D.DATAS >= :DP AND D.DATAS <= :DK
                        AND ((K.ILZL1 <> K.ILZL2)
                        OR (K.CZLN1 <> K.CZLN2))
                        AND D.IDDEDF <> 22
                    ORDER BY
                        D.DATAS DESC, D.ID, K.DGAKT DESC";

            // The plan names the same three indexes as the hint above.
            sql = SetExecutionPlanForFirebird(sql, "PLAN JOIN (K INDEX (KORZ_IDDOKFNRPOZ), D INDEX (DOKF_ID), F INDEX (DEDF_ID))");
            try
            {
                ISQLQuery query = this.Session.CreateSQLQuery(sql);

                query.SetInt32("IDFIRM", idFirm);
                query.SetDateTime("DP", dateP);
                query.SetDateTime("DK", dateK);
                query.SetInt32("IDKZAK", idKzak);

                query.AddScalar("ILZL1", NHibernateUtil.Decimal);
                query.AddScalar("ILZL2", NHibernateUtil.Decimal);
                query.AddScalar("CZLN1", NHibernateUtil.Decimal);
                query.AddScalar("CZLN2", NHibernateUtil.Decimal);

                query.SetResultTransformer(Transformers.AliasToBean<AdjustmentsDTO>());

                return query.List<AdjustmentsDTO>();
            }
            catch (Exception ex)
            {
                throw new DAOException("Błąd podczas pobierania danych do statysyki wysyłki", ex);
            }
        }

        /// <summary>
        /// Lists one day's booked, non-removed batches that either have no document or have a
        /// document with tpvat 1.
        /// </summary>
        public IList<ZakupyRaportDTO> PobierzZakupy1(int idFirm, DateTime datZk)
        {
            // The outer join lets batches without a document through. COALESCE treats a null
            // IDDOKF as 0, and a batch pointing to a document that does not exist gets a null
            // TPVAT and is dropped.
            string sql = @"SELECT 
                        /*+ FIRST_ROWS INDEX(KZAK KZAK_DZKID) INDEX (DOKF DOKF_ID)*/
                        KZAK.ID IDKZAK, KZAK.ILZKL, KZAK.CZLNT, KZAK.DATZK, KZAK.IDFIRM,
                        KZAK.CSABR, KZAK.VATZK, COALESCE(KZAK.IDDOKF,0) IDDOKF
                  FROM 
                        KZAK LEFT OUTER JOIN DOKF 
                        ON KZAK.IDFIRM=DOKF.IDFIRM AND KZAK.IDDOKF=DOKF.ID
                  WHERE 
                        KZAK.BUFOR=0 AND KZAK.WSKUS=0
                        AND (COALESCE(KZAK.IDDOKF,0)=0 OR DOKF.TPVAT=1)
                        AND KZAK.IDFIRM=:IDFIRM
                        AND KZAK.DATZK=:DATZK
                  ORDER BY 
                        KZAK.IDDOKF";

            // The Firebird plan goes before the ORDER BY on KZAK.IDDOKF.
            sql = SetExecutionPlanForFirebird(sql, "PLAN JOIN (KZAK INDEX (KZAK_DZKID), DOKF INDEX (DOKF_ID))");

            try
            {
                ISQLQuery query = this.Session.CreateSQLQuery(sql);

                query.SetInt32("IDFIRM", idFirm);
                query.SetDateTime("DATZK", datZk);

                // IDDOKF comes from the COALESCE, so it is 0 rather than null for batches without
                // a document.
                query.AddScalar("IDKZAK", NHibernateUtil.Int32);
                query.AddScalar("IDFIRM", NHibernateUtil.Int32);
                query.AddScalar("IDDOKF", NHibernateUtil.Int32);
                query.AddScalar("ILZKL", NHibernateUtil.Decimal);
                query.AddScalar("CZLNT", NHibernateUtil.Decimal);
                query.AddScalar("CSABR", NHibernateUtil.Decimal);
                query.AddScalar("VATZK", NHibernateUtil.Decimal);
                query.AddScalar("DATZK", NHibernateUtil.DateTime);

                query.SetResultTransformer(Transformers.AliasToBean<ZakupyRaportDTO>());

                return query.List<ZakupyRaportDTO>();

            }
            catch (Exception ex)
            {
                throw new DAOException("Błąd podczas pobierania danych do statysyki wysyłki", ex);
            }
        }

        /// <summary>
        /// Lists the correction rows of one day's correction documents (tpkor 1, tpvat 1) where
        /// quantity, price or VAT changed, ordered by the purchase date of the corrected batch.
        /// </summary>
        public IList<ZakupyRaport2DTO> PobierzZakupy2(int idFirm, DateTime dataS)
        {
            // A null DOKF.WSKUS counts as not removed. Each row pairs the before and after values
            // (1 and 2) of quantity, price and VAT.
            string sql = @"SELECT 
                        /*+ FIRST_ROWS INDEX(DOKF DOKF_DATASID) INDEX (KORZ KORZ_IDDOKFNRPOZ) INDEX (KZAK KZAK_ID)*/
                        KZAK.DATZK, DOKF.ID IDDOKF, KORZ.ILZL1, KORZ.ILZL2, KORZ.CZLN1, 
                        KORZ.CZLN2, KORZ.VATZ1, KORZ.VATZ2 
                  FROM 
                        DOKF
                        INNER JOIN KORZ ON DOKF.IDFIRM=KORZ.IDFIRM AND DOKF.ID=KORZ.IDDOKF 
                        INNER JOIN KZAK ON KORZ.IDFIRM=KZAK.IDFIRM AND KORZ.IDKZAK=KZAK.ID 
                  WHERE (KORZ.ILZL1<>KORZ.ILZL2 OR KORZ.CZLN1<>KORZ.CZLN2 OR KORZ.VATZ1<>KORZ.VATZ2) 
                        AND DOKF.TPVAT=1
                        AND COALESCE(DOKF.WSKUS,0)=0
                        AND DOKF.TPKOR=1
                        AND DOKF.DATAS=:DATAS
                        AND DOKF.IDFIRM=:IDFIRM
                  ORDER BY KZAK.DATZK ";

            // Forces the join order DOKF, KORZ, KZAK on Firebird.
            sql = SetExecutionPlanForFirebird(sql, "PLAN JOIN (DOKF INDEX (DOKF_DATASID), KORZ INDEX (KORZ_IDDOKFNRPOZ), KZAK INDEX (KZAK_ID))");

            try
            {
                ISQLQuery query = this.Session.CreateSQLQuery(sql);

                query.SetInt32("IDFIRM", idFirm);
                query.SetDateTime("DATAS", dataS);

                query.AddScalar("IDDOKF", NHibernateUtil.Int32);
                query.AddScalar("ILZL1", NHibernateUtil.Decimal);
                query.AddScalar("ILZL2", NHibernateUtil.Decimal);
                query.AddScalar("CZLN1", NHibernateUtil.Decimal);
                query.AddScalar("CZLN2", NHibernateUtil.Decimal);
                query.AddScalar("VATZ1", NHibernateUtil.Decimal);
                query.AddScalar("VATZ2", NHibernateUtil.Decimal);
                query.AddScalar("DATZK", NHibernateUtil.DateTime);

                query.SetResultTransformer(Transformers.AliasToBean<ZakupyRaport2DTO>());

                return query.List<ZakupyRaport2DTO>();
            }
            catch (Exception ex)
            {
                throw new DAOException("Błąd podczas pobierania danych do statysyki wysyłki", ex);
            }
        }

        /// <summary>Metoda używana do wymuszenia planu wykonania zapytania w przypadku bazy Firebird</summary>
        private string SetExecutionPlanForFirebird(string sqlString, string planQuery)
        {
            if (NHibernateHelper.TypBazy == TypBazyDanychAgenta.Firebird)
            {
                // The test is case-insensitive through ToUpper, and so is the replacement below,
                // so an "order by" in lower case is found as well.
                if (sqlString.ToUpper().Contains("ORDER BY"))
                {
                    // Regex.Replace puts the plan before every ORDER BY in the text. The queries
                    // passed here each contain exactly one, so the plan sits after WHERE and just
                    // before ordering, as Firebird's syntax requires.
                    sqlString = Regex.Replace(sqlString, "ORDER BY", $" {planQuery} ORDER BY ", RegexOptions.IgnoreCase);
                }
                else
                {
                    // Without ordering, the plan is added at the end of the query.
                    sqlString = $"{sqlString} {planQuery} ";
                }
            }

            // Returns the text as received unless the database is Firebird.
            return sqlString;
        }
    }
}
