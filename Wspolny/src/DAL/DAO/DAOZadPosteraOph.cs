/*
 * Data access over NHibernate's Session from DAOBazowa for poster task entities, plus read-only
 * lookups of purchase rows, correction rows and financial document IDs for one firm and day. Save
 * and delete each run in their own transaction, which is committed on success or rolled back on
 * failure, and the error is rethrown as a DAOException with the original as its inner exception.
 * The two raw SQL lookups map their joined columns directly into ZakupUpdateDaneDTO by alias.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NHibernate;
using Wspolny.DAL.DTO.KartyZakupowe;
using Wspolny.DAL.Entities;
using Wspolny.Pomocnicze;

namespace Wspolny.DAL.DAO
{
	public class DAOZadPosteraOph : Wspolny.DAL.DAO.DAOBazowa
	{
		public void SaveZadanie(EZadPosteraOph zadanie)
		{
			ITransaction trans = Session.BeginTransaction();
			try
			{
				// SaveOrUpdate inserts a transient entity and updates a persistent or detached
				// one, so this one method handles both new and existing tasks.
				Session.SaveOrUpdate(zadanie);
				trans.Commit();
			}
			catch (Exception e)
			{
				trans.Rollback();
				throw new DAOException("Nie udało się zapisać zadania postera do bazy danych", e);
			}
		}

		public void DeleteZadanie(EZadPosteraOph zadanie)
		{
			ITransaction trans = Session.BeginTransaction();
			try
			{
				Session.Delete(zadanie);
				trans.Commit();
			}
			catch (Exception e)
			{
				trans.Rollback();
				throw new DAOException("Nie udało się usunąć zadania postera do bazy danych", e);
			}
		}
		
		/// <summary>
		/// Returns a query that has not run yet; filters the caller adds run in the database when
		/// the result is enumerated through this DAO's Session.
		/// </summary>
		public IQueryable<EZadPosteraOph> GetZadPosteraOph()
		{
			return Session.Query<EZadPosteraOph>();
		}

		public IList<ZakupUpdateDaneDTO> GetZakupUpdateDane(int idFirm, DateTime data)
		{
			// These are inner joins, so a purchase row with no matching supplier, product or LEKI
			// row for the same firm is left out of the result.
			string sql = @"SELECT 
                    K.ID AS IDKZAK,
                    K.IDDOST AS IDDOST,
                    D.KODHR AS NWBRDOST,
                    L.CENUZ AS CENUZ
                FROM 
                    KZAK K, DOST D, TOWR T, LEKI L
                WHERE
                    K.IDFIRM = :IDFIRM
                    AND K.DATZK = :DATZK
                    AND D.IDFIRM = K.IDFIRM
                    AND D.ID = K.IDDOST
                    AND T.IDFIRM = K.IDFIRM
                    AND T.ID = K.IDTOWR
                    AND L.IDFIRM = T.IDFIRM
                    AND L.IDTOWR = T.ID";

			try
			{
				var query = Session.CreateSQLQuery(sql);

				query.SetInt32("IDFIRM", idFirm);
				query.SetDateTime("DATZK", data);
				
				// The declared scalar types fix how each column is read. AliasToBean then sets the
				// DTO property whose name matches each alias, so the aliases and property names
				// must stay the same.
				query.AddScalar("IDKZAK", NHibernate.NHibernateUtil.Int32);
				query.AddScalar("IDDOST", NHibernate.NHibernateUtil.Int32);
				query.AddScalar("NWBRDOST", NHibernate.NHibernateUtil.String);
				query.AddScalar("CENUZ", NHibernate.NHibernateUtil.Double);
				
				query.SetResultTransformer(NHibernate.Transform.Transformers.AliasToBean(typeof(ZakupUpdateDaneDTO)));

				return query.List<ZakupUpdateDaneDTO>();
			}
			catch (Exception e)
			{
				throw new DAOException("Błąd podczas pobierania danych zakupowych do uzupełnienia", e);
			}
		}

		public IList<ZakupUpdateDaneDTO> GetKorektaZakupUpdateDane(int idFirm, DateTime data)
		{
			// Same mapping as GetZakupUpdateDane with IDKORZ added, but the date is matched
			// against the correction's DATZ2 column through the DATZK parameter.
			string sql = @"SELECT 
                    KO.ID AS IDKORZ,
                    K.ID AS IDKZAK,
                    K.IDDOST AS IDDOST,
                    D.KODHR AS NWBRDOST,
                    L.CENUZ AS CENUZ
                FROM 
                    KORZ KO, KZAK K, DOST D, TOWR T, LEKI L
                WHERE
                    KO.IDFIRM = :IDFIRM
                    AND KO.DATZ2 = :DATZK
                    AND K.IDFIRM = KO.IDFIRM
                    AND K.ID = KO.IDKZAK
                    AND D.IDFIRM = K.IDFIRM
                    AND D.ID = K.IDDOST
                    AND T.IDFIRM = K.IDFIRM
                    AND T.ID = K.IDTOWR
                    AND L.IDFIRM = T.IDFIRM
                    AND L.IDTOWR = T.ID";

			try
			{
				var query = Session.CreateSQLQuery(sql);

				query.SetInt32("IDFIRM", idFirm);
				query.SetDateTime("DATZK", data);
				
				query.AddScalar("IDKORZ", NHibernate.NHibernateUtil.Int32);
				query.AddScalar("IDKZAK", NHibernate.NHibernateUtil.Int32);
				query.AddScalar("IDDOST", NHibernate.NHibernateUtil.Int32);
				query.AddScalar("NWBRDOST", NHibernate.NHibernateUtil.String);
				query.AddScalar("CENUZ", NHibernate.NHibernateUtil.Double);
				
				query.SetResultTransformer(NHibernate.Transform.Transformers.AliasToBean(typeof(ZakupUpdateDaneDTO)));

				return query.List<ZakupUpdateDaneDTO>();
			}
			catch (Exception e)
			{
				throw new DAOException("Błąd podczas pobierania korekt zakupowych do uzupełnienia", e);
			}
		}

		public List<Int32> GetIDDokFinForDay(Int32 idFirm, DateTime data)
		{
			// The date is compared for equality, so any time part of data must match DATAS
			// exactly. IDs come back in ascending order, and the list is empty when nothing
			// matches.
			return (from w in Session.Query<EDokFinansowy>()
				    where w.IDFIRM == idFirm && w.WSKUS == 0 && w.BUFOR == 0 && w.TYPKH == 1 && w.DATAS == data
				    orderby w.ID
				    select w.ID).ToList();
		}
	}
}
