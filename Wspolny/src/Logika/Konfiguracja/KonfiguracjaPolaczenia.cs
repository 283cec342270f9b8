/*
 * Holds the Firebird and Oracle connection settings, each with change notification, per-field
 * checks, a connection string built from its fields, and a default NHibernate session-factory
 * document. Both classes build that document through one shared helper, passing their own dialect
 * and driver names.
 */
namespace Wspolny.Logika.Konfiguracja
{
    /// <summary>
    /// Firebird connection. NHibernateCfgXml is the stored NHibernate session-factory document;
    /// the connection string itself is built from the fields and set on the factory by its caller.
    /// </summary>
    public class KonfiguracjaPolaczeniaFirebird : KonfiguracjaObserwowana, IKonfiguracjaPolaczenia
    {
        private string fZrodloDanych, fNazwaSerwera, fUser, fHaslo;
        private int fDialekt;
        /// <summary>
        /// Built with the Oracle class's helper but given the Firebird dialect and driver, so each
        /// new instance starts with a usable document until one is loaded.
        /// </summary>
        private string fNHibernateCfgXml = KonfiguracjaPolaczeniaOracle.Dokument("NHibernate.Dialect.FirebirdDialect", "NHibernate.Driver.FirebirdClientDriver");

        public string ZrodloDanych { get => fZrodloDanych; set => Ustaw(ref fZrodloDanych, value); }
        public string NazwaSerwera { get => fNazwaSerwera; set => Ustaw(ref fNazwaSerwera, value); }
        public string User { get => fUser; set => Ustaw(ref fUser, value); }
        public string Haslo { get => fHaslo; set => Ustaw(ref fHaslo, value); }
        public int Dialekt { get => fDialekt; set => Ustaw(ref fDialekt, value); }
        public string NHibernateCfgXml { get => fNHibernateCfgXml; set => Ustaw(ref fNHibernateCfgXml, value); }

        /// <summary>
        /// Fields are inserted as they are, so a null field leaves an empty value: host "srv",
        /// database "baza.fdb", user "u", password "p" and dialect 3 give
        /// "DataSource=srv;Database=baza.fdb;User=u;Password=p;Dialect=3".
        /// </summary>
        public string ConnectionString =>
            string.Format("DataSource={0};Database={1};User={2};Password={3};Dialect={4}", NazwaSerwera, ZrodloDanych, User, Haslo, Dialekt);

        /// <summary>
        /// Haslo has no check, so an empty password passes validation.
        /// </summary>
        protected override string Sprawdz(string aPole)
        {
            switch (aPole)
            {
                case nameof(ZrodloDanych): return Wymagane(ZrodloDanych);
                case nameof(NazwaSerwera): return Wymagane(NazwaSerwera);
                case nameof(User): return Wymagane(User);
                // Only dialects 1 and 3 are accepted; the default field value 0 is flagged until
                // it is set.
                case nameof(Dialekt): return Dialekt == 1 || Dialekt == 3 ? null : "Dialekt 1 lub 3.";
            }
            return null;
        }
    }

    /// <summary>
    /// Oracle connection; NazwaSerwera is the TNS name or EZConnect address.
    /// </summary>
    public class KonfiguracjaPolaczeniaOracle : KonfiguracjaObserwowana, IKonfiguracjaPolaczenia
    {
        private string fNazwaSerwera, fSchemat, fUser, fHaslo;
        /// <summary>
        /// Default document with the Oracle10g dialect and the Oracle client driver.
        /// </summary>
        private string fNHibernateCfgXml = Dokument("NHibernate.Dialect.Oracle10gDialect", "NHibernate.Driver.OracleClientDriver");

        public string NazwaSerwera { get => fNazwaSerwera; set => Ustaw(ref fNazwaSerwera, value); }
        public string Schemat { get => fSchemat; set => Ustaw(ref fSchemat, value); }
        public string User { get => fUser; set => Ustaw(ref fUser, value); }
        public string Haslo { get => fHaslo; set => Ustaw(ref fHaslo, value); }
        public string NHibernateCfgXml { get => fNHibernateCfgXml; set => Ustaw(ref fNHibernateCfgXml, value); }

        /// <summary>
        /// With server "tns", user "u" and password "p" this gives "Data Source=tns;User
        /// Id=u;Password=p". Schemat is not part of the string.
        /// </summary>
        public string ConnectionString =>
            string.Format("Data Source={0};User Id={1};Password={2}", NazwaSerwera, User, Haslo);

        /// <summary>
        /// Schemat is required although the connection string does not use it; Haslo is not
        /// checked.
        /// </summary>
        protected override string Sprawdz(string aPole)
        {
            switch (aPole)
            {
                case nameof(NazwaSerwera): return Wymagane(NazwaSerwera);
                case nameof(Schemat): return Wymagane(Schemat);
                case nameof(User): return Wymagane(User);
            }
            return null;
        }

        /// <summary>
        /// Internal so the Firebird class can call it too. The result holds only the dialect and
        /// driver_class properties, and both names are joined into the XML without escaping.
        /// </summary>
        internal static string Dokument(string aDialekt, string aSterownik) =>
            "<?xml version='1.0' encoding='utf-8'?><hibernate-configuration xmlns='urn:nhibernate-configuration-2.2'><session-factory>" +
            "<property name='dialect'>" + aDialekt + "</property><property name='connection.driver_class'>" + aSterownik +
            "</property></session-factory></hibernate-configuration>";
    }
}
