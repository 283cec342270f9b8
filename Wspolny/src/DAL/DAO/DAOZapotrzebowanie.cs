/*
 * Loads a requisition by ID and saves a new one in its own transaction, rolling back and raising
 * DAOException if the save fails.
 */
using System;
using NHibernate;
using NHibernate.Criterion;
using Wspolny.DAL.DTO;
using Wspolny.DAL.Entities;
using Wspolny.Pomocnicze;
using Wspolny.Zasoby;

namespace Wspolny.DAL.DAO
{
	public class DAOZapotrzebowanie : DAOBazowa
	{
		public EZapotrzebowanie DajZapotrzebowanie(int aID)
		{
			// Session.Get returns null when no row has this ID.
			return Session.Get<EZapotrzebowanie>(aID);

		}

		public void ZapiszZapotrzebowanie(EZapotrzebowanie aZapotrzebowanie)
		{
			ITransaction trans = Session.BeginTransaction();
			try
			{
				Session.Save(aZapotrzebowanie);
				trans.Commit();

			}
			catch (Exception e)
			{
				trans.Rollback();
				throw new DAOException(Bledy.BladZapisuZapotrzebowania, e);
			}

		}

	}
}
