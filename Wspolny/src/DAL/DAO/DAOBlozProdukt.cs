/*
 * Reads EBloz rows through Session by their KOD07 code: one row for a single code, every matching
 * row for a list of codes, or only the LIMIT value of the first match. Nothing is written.
 */
using NHibernate;
using NHibernate.Linq;
using Wspolny.DAL.Entities;
using System.Collections.Generic;
using System.Linq;

namespace Wspolny.DAL.DAO
{
    /// <summary>
    /// DAO dla interakcji z bazą danych.
    /// </summary>
	public class DAOBlozProdukt : DAOBazowa
    {
        /// <summary>
		/// Konstruktor.
		/// </summary>
		public DAOBlozProdukt()
        {
            
        }

        /// <summary>
        /// Konstruktor.
        /// </summary>
        /// <param name="aSesja">Sesja</param>
        public DAOBlozProdukt(ISession aSesja) : base(aSesja)
        {
            Session = aSesja;
        }

        public EBloz DajBloz(string aBloz7)
        {
            // Returns null when no row has this code. If several rows share it, the query sets no
            // order, so which one is returned is not fixed.
            return Session.Query<EBloz>().Where(t => t.KOD07 == aBloz7).FirstOrDefault();
        }

        public List<EBloz> DajBloz(List<string> aBloz7List)
        {
            return Session.Query<EBloz>().Where(t => aBloz7List.Contains(t.KOD07)).ToList();
        }

        public double? DajLimitZamiennik(string blozZamiennika)
        {
            // The projection returns only LIMIT. The result is null both when no row matches and
            // when the matching row's LIMIT is null, and callers cannot tell these apart.
            return Session.Query<EBloz>().Where(t => t.KOD07 == blozZamiennika).Select(x => x.LIMIT).FirstOrDefault();
        }
    }
}
