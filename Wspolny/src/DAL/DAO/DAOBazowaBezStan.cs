using System;
using System.Data.Common;
using NHibernate;
using NHibernate.Criterion;
using Wspolny;
using Wspolny.DAL.Entities;

namespace Wspolny.DAL.DAO
{
    /// <summary>
    /// Bazowa klasa DAO - bez stanowa sesja
    /// </summary>
    public class DAOBazowaBezStan : IDisposable
    {
        /// <summary>
        /// Sesja NHibernate (wystąpienie)
        /// </summary>
        private IStatelessSession _session;

        /// <summary>
        /// Właściwość sesji NHibernate
        /// </summary>
        public IStatelessSession Session
        {
            get { return _session; }
            set { _session = value; }
        }

        /// <summary>
        /// Konstruktor domyślny
        /// </summary>
        public DAOBazowaBezStan()
        {
            // The session opened here is owned by this object and closed by Dispose.
            _session = NHibernateHelper.OpenStatelessSession();
        }

        /// <summary>
        /// Konstruktor przyjmujący istniejącą sesję
        /// </summary>
        /// <param name="aSesjaZewn">Zewnętrzna sesja</param>
        public DAOBazowaBezStan(IStatelessSession aSesjaZewn)
        {
            // A session passed in is still closed by Dispose, so the caller must not close or
            // reuse it after disposing this object.
            _session = aSesjaZewn;
        }
        #region IDisposable Members

        /// <summary>
        /// Implementacja interfejsu IDisposable
        /// </summary>
        public void Dispose()
        {
            _session.Close();
        }

        #endregion
    }
}
