/*
 * Base for the data-access classes: holds one NHibernate session, opened here or supplied by the
 * caller, and on Dispose closes only a session it opened itself.
 */
using System;
using NHibernate;
using NHibernate.Cfg;

namespace Wspolny.DAL.DAO
{
    public class DAOBazowa : IDisposable
    {
        private ISession _session;

        /// <summary>
        /// True only for a caller-supplied session, which Dispose then leaves open for its owner.
        /// </summary>
        private Boolean _czySesjaZewnetrzna;

        public ISession Session
        {
            get { return _session; }
            set { _session = value; }
        }

        public DAOBazowa()
        {
            _session = NHibernateHelper.OpenSession();
        }

        public DAOBazowa(ISession sesjaZewnetrzna)
        {
            _session = sesjaZewnetrzna;
            _czySesjaZewnetrzna = true;
        }

        #region IDisposable Members

        void IDisposable.Dispose()
        {
            if (!_czySesjaZewnetrzna)
            {
                _session.Close();
                _session.Dispose();
            }
        }
        #endregion
    }
}
