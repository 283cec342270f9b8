/*
 * Order-related data access over the inherited Session, with a transaction that callers can keep
 * open across several calls. OtworzTransakcje stores that transaction in _tx, and
 * ZatwierdzTransakcje or WycofajTransakcje end it and clear the field, so those two may only
 * follow an open call. DodajZamowienie can join this transaction instead of starting its own.
 */
using System;
using System.Linq;
using NHibernate;
using NHibernate.Criterion;
using NHibernate.Transform;
using Wspolny.DAL.DTO;
using Wspolny.DAL.Entities;
using Wspolny.Pomocnicze;
using Wspolny.Zasoby;

namespace Wspolny.DAL.DAO
{
	public class DAOZamowienia : DAOBazowa
	{
		private ITransaction _tx;

		public void OtworzTransakcje()
		{
			_tx = Session.BeginTransaction();
		}
		
		public void ZatwierdzTransakcje()
		{
			_tx.Commit();
			_tx = null;
		}

		public void WycofajTransakcje()
		{
			_tx.Rollback();
			_tx = null;
		}
		
		public bool CzyTransakcjaAktywna()
		{
			return _tx != null && _tx.IsActive;
		}
		
		public EStan GetEStanByIdFirm(int idFirm)
		{
			return Session.Query<EStan>()
			              .Where(x => x.NRSTN == 1 && x.IDFIRM == idFirm)
			              .FirstOrDefault();
		}

		/// <summary>
		/// Takes the first matching ID, or 0 when no row matches, so the result is true only for a
		/// row with a positive ID whose Wskus is null or 0.
		/// </summary>
		public bool CzyIstniejeZmng(int idFirm, String nguid)
		{
			return Session.Query<EZmng>()
			              .Where(x => x.Idfirm == idFirm && x.NGUID == nguid && (x.Wskus == null || x.Wskus == 0))
			              .Select(x => x.ID)
			              .FirstOrDefault() > 0;
		}
		
		public EZmng DajZmng(int idFirm, string nguid)
		{
			return Session.Query<EZmng>()
			              .Where(x => x.Idfirm == idFirm && x.NGUID == nguid)
			              .FirstOrDefault();
		}

		public IQueryable<EPora> GetListaPora()
		{
			return Session.Query<EPora>()
						  .Where(p => p.ID > 0);
		}

		public IQueryable<EPdng> GetEPdng()
		{
			return Session.Query<EPdng>();
		}
		
		public IQueryable<EPdpz> GetEPdpz()
		{
			return Session.Query<EPdpz>();
		}
		
		/// <summary>
		/// When aZewnTransakcja is true, the save joins the caller's open transaction and leaves
		/// commit or rollback to the caller. The DAOException message includes the full text of the
		/// original error.
		/// </summary>
		public void DodajZamowienie(EZmng zmng, bool aZewnTransakcja = false)
		{
			ITransaction transakcja = null;
			if (!aZewnTransakcja)
				transakcja = Session.BeginTransaction();

			try
			{
				Session.SaveOrUpdate(zmng);
				if (!aZewnTransakcja)
					transakcja.Commit();
			}
			catch (Exception e)
			{
				if (!aZewnTransakcja)
					transakcja.Rollback();
				throw new DAOException("Błąd podczas zapisu zamówienia. Treść błędu: " + e.ToString());
			}
		}
	}
}
