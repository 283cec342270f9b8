namespace Wspolny.Logika.Konfiguracja
{
	/// <summary>
	/// Connection settings contract: a connection string and the NHibernate configuration XML.
	/// </summary>
	public interface IKonfiguracjaPolaczenia
	{
		/// <summary>
		/// Connection string JDBC (Java database connectivity) używany przez program.
		/// </summary>
		string ConnectionString { get; }

		/// <summary>
		/// Obiekt reprezentujący plik konfiguracyjny NHibernate,
		/// który używany będzie do konfiguracji dostępu do bazy danych
		/// </summary>
		string NHibernateCfgXml { get; }
	}
}
