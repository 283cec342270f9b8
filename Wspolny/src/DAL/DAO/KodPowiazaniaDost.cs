using System.Data.SqlClient;
using Wspolny.DAL.Entities;
using NHibernate;
using NHibernate.Criterion;
using NHibernate.Transform;
using Wspolny.DAL.DTO;
using Wspolny.Logika.Konfiguracja;
using System.ComponentModel.DataAnnotations;

namespace Wspolny.DAL.DAO
{
	/// <summary>
	/// Implicit values run from 0 (MITARIAID) to 4 (IDREJMEDYCZNY), so member order is
	/// significant.
	/// </summary>
	public enum KodPowiazaniaDost
	{
		MITARIAID, IDSYSTEMFK, NIP, REGON, IDREJMEDYCZNY
	}


}
