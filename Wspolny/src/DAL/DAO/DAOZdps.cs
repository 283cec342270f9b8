/*
 * Adds EZdps task records, saving each in its own transaction and rethrowing any failure as a
 * DAOException after a rollback.
 */
using System;
using NHibernate;
using NHibernate.Criterion;
using Wspolny.DAL.DTO.KartyZakupowe;
using Wspolny.DAL.Entities;
using Wspolny.Logika.DziennikiZdarzen;
using Wspolny.Pomocnicze;

namespace Wspolny.DAL.DAO
{
	public class DAOZdps : Wspolny.DAL.DAO.DAOBazowa
	{
		#region ----- METODY ZAPISU DANYCH -----

		public void DodajZadanie(EZdps zadanie)
		{
			ITransaction trans = Session.BeginTransaction();
			try
			{
				// Save treats the entity as new and inserts it.
				Session.Save(zadanie);
				trans.Commit();
			}
			catch (Exception e)
			{
				trans.Rollback();
				throw new DAOException("Nie udało się dodać zadania APW ISOZ do bazy danych", e);
			}
		}

		#endregion

	}
}
