/*
 * Adds no members to DAOBazowa; only an empty parameterless constructor.
 */
using NHibernate;
using Wspolny.DAL.Entities;


namespace Wspolny.DAL.DAO
{
    public class DAOKolejkaLanlavex : DAOBazowa
    {
        /// <summary>
        /// Has an empty body, so only the implicit base constructor runs.
        /// </summary>
        public DAOKolejkaLanlavex()
        {
        }
    }
}
