/*
 * Holds one process-wide NHibernate session factory, built lazily on the first read of
 * SessionFactory and then used by OpenSession and OpenStatelessSession. A build reads XML
 * configuration either from a file beside the assembly chosen by TypBazy, or from the
 * KonfiguracjaXml string when KonfiguracjaInline is true, then overrides the connection string and
 * installs any stored pre-insert and pre-update listeners. TypBazy, ConnectionString and the
 * inline settings take effect only at a build, so set them before SessionFactory is first read.
 */
using System.Configuration;
using System.IO;
using System.Reflection;
using System.Xml;
using FirebirdSql.Data.FirebirdClient;
using NHibernate;
using NHibernate.Cfg;
using NHibernate.Event;
using Configuration = NHibernate.Cfg.Configuration;
using Wspolny.Logika.DziennikiZdarzen;

namespace Wspolny.DAL
{
    public class NHibernateHelper
    {
        /// <summary>
        /// Serialises the null check and build in SessionFactory so concurrent first readers build
        /// the factory once.
        /// </summary>
        private static readonly object fBlokada = new object();
        private static ISessionFactory fSessionFactory;
        private static Configuration fConfiguration;
        private static bool fKonfiguracjaInline = false;
        private static DziennikZdarzen fDziennik;
        private static IPreInsertEventListener fPreInsertListener;
        private static IPreUpdateEventListener fPreUpdateListener;

        public static TypBazyDanychAgenta TypBazy { get; set; }
        public static string ConnectionString { get; set; }

        public static bool KonfiguracjaInline
        {
            get { return fKonfiguracjaInline; }
            set { fKonfiguracjaInline = value; }
        }

        public static string KonfiguracjaXml { get; set; }

        /// <summary>
        /// Built lazily under fBlokada; later reads still take the lock but skip building.
        /// </summary>
        public static ISessionFactory SessionFactory
        {
            get
            {
                lock (fBlokada)
                {
                    if (fSessionFactory == null)
                        ConfigureSessionFactory();
                }
                return fSessionFactory;
            }
        }

        /// <summary>
        /// Each call opens a new session that the caller owns and must dispose.
        /// </summary>
        public static ISession OpenSession()
        {
            return SessionFactory.OpenSession();
        }

        public static IStatelessSession OpenStatelessSession()
        {
            return SessionFactory.OpenStatelessSession();
        }

        public static void ConfigureSessionFactory()
        {
            string plikConfig = string.Empty;
            fConfiguration = new Configuration();
            // CodeBase is a URI; its local path gives the directory of the dll.
            string sciezka = Path.GetDirectoryName(new System.Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath);

            if (!fKonfiguracjaInline)
            {
                switch (TypBazy)
                {
                    case TypBazyDanychAgenta.Oracle:
                        plikConfig = "hibernate.oracle.cfg.xml";
                        break;
                    case TypBazyDanychAgenta.Firebird:
                        plikConfig = "hibernate.firebird.cfg.xml";
                        break;
                   
                }
                // Any TypBazy other than Oracle or Firebird leaves the name empty, so the combined
                // path is just the assembly directory.
                plikConfig = Path.Combine(sciezka, plikConfig);

                fConfiguration.Configure(plikConfig);
            }
            else
            {
                XmlReader konfiguracja = XmlReader.Create(new StringReader(KonfiguracjaXml));
                fConfiguration.Configure(konfiguracja);

            }
            fDziennik = ManagerDziennikow.DajDziennikKlienta();

            // Adds the NHibernate mapping resources embedded in this assembly.
            fConfiguration.AddAssembly(Assembly.GetExecutingAssembly());
           
                // Set after Configure so it overrides any connection string the XML configuration
                // supplied.
                fConfiguration.SetProperty("connection.connection_string", ConnectionString);
            // Listeners stored by the Set...EventInterceptor methods are installed again on every
            // build, so they survive a rebuild.
            if (fPreInsertListener != null)
                fConfiguration.EventListeners.PreInsertEventListeners = new IPreInsertEventListener[] {fPreInsertListener};
            if (fPreUpdateListener != null)
                fConfiguration.EventListeners.PreUpdateEventListeners = new IPreUpdateEventListener[] {fPreUpdateListener};
            fSessionFactory = fConfiguration.BuildSessionFactory();
        }

        /// <summary>
        /// Replaces any previously registered pre-insert listeners with just this one; the listener
        /// is kept for later rebuilds; the built factory shares this configuration's listeners. Reading
        /// SessionFactory here builds the factory first if it does not exist yet.
        /// </summary>
        public static void SetPreInsertEventInterceptor(IPreInsertEventListener listener)
        {
            fPreInsertListener = listener;
            // fPreInsertListener is stored first, so if this read has to build the factory,
            // ConfigureSessionFactory already installs the listener.
            if (!SessionFactory.IsClosed)
                fConfiguration.EventListeners.PreInsertEventListeners = new IPreInsertEventListener[] {listener};
        }

        /// <summary>
        /// Replaces any previously registered pre-update listeners with just this one; as with
        /// pre-insert, the listener is kept for later rebuilds.
        /// </summary>
        public static void SetPreUpdateEventInterceptor(IPreUpdateEventListener listener)
        {
            fPreUpdateListener = listener;
            if (!SessionFactory.IsClosed)
                fConfiguration.EventListeners.PreUpdateEventListeners = new IPreUpdateEventListener[] {listener};
        }

        /// <summary>
        /// session.Get returns null for a missing row; this turns that into an
        /// ObjectNotFoundException carrying the id and type name, so callers need no null check.
        /// </summary>
        public static T GetEntityWithCheck<T>(ISession session, object id)
        {
            T result = session.Get<T>(id);
            if (result == null)
                throw new ObjectNotFoundException(id, typeof(T).Name);
            return result;
        }

        /// <summary>
        /// Only Firebird has pooled connections cleared here, through FbConnection.ClearAllPools;
        /// Oracle and any other TypBazy do nothing.
        /// </summary>
        public static void ClearAllPools()
        {
            switch (TypBazy)
            {
                case TypBazyDanychAgenta.Oracle:
                    break;
                case TypBazyDanychAgenta.Firebird:
                    FbConnection.ClearAllPools();
                    break;
                default:
                    break;
            }
        }
    }
}
