/*
 * Data access for EZdpl entries: querying, adding and updating through NHibernate, plus removal
 * done as a raw SQL update that sets WSKUS to 1 and AKTYW to 0 instead of deleting rows. Entries
 * with TYPZD 17 and WSKUS 0 have their own read and remove methods, which cover the same set of
 * rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NHibernate;
using NHibernate.Criterion;
using Wspolny.DAL.Entities;
using Wspolny.Pomocnicze;

namespace Wspolny.DAL.DAO
{
	public class DAOZdpl : DAOBazowa
	{
		public IQueryable<EZdpl> PobierzWpisy()
		{
			return Session.Query<EZdpl>();
		}

		public IEnumerable<EZdpl> PobierzWpisyUkryciaKartLokalnych()
		{
			return this.PobierzWpisy().Where(x => x.TYPZD == 17).Where(x => x.WSKUS == 0).AsEnumerable();
		}
		
		public void DodajWpis(EZdpl wpis)
		{
			ITransaction transakcja = Session.BeginTransaction();
			try
			{
				Session.Save(wpis);
				transakcja.Commit();
			}
			catch (Exception e)
			{
				transakcja.Rollback();
				throw new DAOException("Nie udało się dodać wpisu do bazy danych", e);
			}
		}
		
		public void ZaktualizujWpis(EZdpl wpis)
		{
			ITransaction transakcja = Session.BeginTransaction();
			try
			{
				Session.Update(wpis);
				transakcja.Commit();
			}
			catch (Exception e)
			{
				transakcja.Rollback();
				throw new DAOException("Nie udało się zaktualizować wpisu", e);
			}
		}

		/// <summary>
		/// Each entry is updated in its own transaction, so a failure stops the loop while the
		/// entries before it stay committed.
		/// </summary>
		public void ZaktualizujWpisy(IList<EZdpl> wpisy)
		{
			for(int i = 0; i < wpisy.Count; i++)
			{
				this.ZaktualizujWpis(wpisy[i]);
			}
		}
		
		public void UsunWpisy(IEnumerable<EZdpl> wpisy)
		{
			ITransaction transakcja = Session.BeginTransaction();
			try
			{
				// The IDs are collected first so that a single UPDATE covers every entry through
				// an IN list.
				List<int> wpisyId = wpisy.Select(x => x.ID).ToList();
				// This update runs only in the database; EZdpl objects already loaded in this
				// session are not changed by it.
				Session.CreateSQLQuery("UPDATE ZDPL SET WSKUS=1, AKTYW=0 WHERE ID IN (:wpisyId)")
					.SetParameterList("wpisyId", wpisyId)
				    .ExecuteUpdate();
				
				transakcja.Commit();
			}
			catch (Exception e)
			{
				transakcja.Rollback();
				throw new DAOException("Nie udało się usunąć wpisów", e);
			}
		}
		
		public void UsunWpisyUkryciaKartLokalnych()
		{
			ITransaction transakcja = Session.BeginTransaction();
			try
			{
				Session.CreateSQLQuery("UPDATE ZDPL SET WSKUS=1, AKTYW=0 WHERE TYPZD=17 AND WSKUS=0")
					.ExecuteUpdate();
				
				transakcja.Commit();
			}
			catch (Exception e)
			{
				transakcja.Rollback();
				throw new DAOException("Nie udało się usunąć wpisów", e);
			}
		}
	}
}
