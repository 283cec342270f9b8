using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using FirebirdSql.Data.FirebirdClient;
using Xunit;

namespace Wspolny.DAL.Tests
{
    /// <summary>Test classes marked [Collection("Firebird")] share one BazaFirebird and run one after another.</summary>
    [CollectionDefinition("Firebird")]
    public class KolekcjaFirebird : ICollectionFixture<BazaFirebird> { }

    /// <summary>
    /// Once per test run: a fresh database in a temp folder, built from Schemat/firebird.sql, holding the
    /// point of sale IdFirmy; NHibernateHelper points at it. Needs the Firebird 3 server on 127.0.0.1:3050.
    /// </summary>
    public class BazaFirebird : IDisposable
    {
        public const int IdFirmy = 7;
        public readonly string Katalog = Path.Combine(Path.GetTempPath(), "wspolny_fb_" + Guid.NewGuid().ToString("N"));
        public readonly string ConnectionString;

        public BazaFirebird()
        {
            // The server process (group firebird) writes the database file.
            Process.Start("install", "-d -g firebird -m 0775 " + Katalog).WaitForExit();
            ConnectionString = "DataSource=127.0.0.1;Port=3050;Database=" + Katalog + "/test.fdb;User=SYSDBA;Password=masterkey;Charset=UTF8";
            FbConnection.CreateDatabase(ConnectionString);
            string katalogDll = Path.GetDirectoryName(new Uri(typeof(NHibernateHelper).Assembly.CodeBase).LocalPath);
            string skrypt = Regex.Replace(File.ReadAllText(Path.Combine(katalogDll, "Schemat", "firebird.sql")), @"^\s*--.*$", "", RegexOptions.Multiline);
            foreach (string polecenie in Regex.Split(skrypt, @";\s*$", RegexOptions.Multiline).Where(p => p.Trim().Length > 0))
                Wykonaj(polecenie);
            Wykonaj("INSERT INTO INFOPUNKTUDETALICZNEGO (IDFIRM) VALUES (@p0)", IdFirmy);
            NHibernateHelper.TypBazy = TypBazyDanychAgenta.Firebird;
            NHibernateHelper.ConnectionString = ConnectionString;
        }

        private T Polecenie<T>(string sql, object[] parametry, Func<FbCommand, T> wykonaj)
        {
            using (var polaczenie = new FbConnection(ConnectionString))
            using (var polecenie = new FbCommand(sql, polaczenie))
            {
                polaczenie.Open();
                for (int i = 0; i < parametry.Length; i++)
                    polecenie.Parameters.AddWithValue("@p" + i, parametry[i] ?? DBNull.Value);
                return wykonaj(polecenie);
            }
        }

        /// <summary>Runs SQL with parameters @p0, @p1... (in autocommit); returns the rows changed.</summary>
        public int Wykonaj(string sql, params object[] parametry) => Polecenie(sql, parametry, p => p.ExecuteNonQuery());

        /// <summary>First column of the first row (null when there is none or it is NULL).</summary>
        public object Odczytaj(string sql, params object[] parametry) =>
            Polecenie(sql, parametry, p => { object w = p.ExecuteScalar(); return w is DBNull ? null : w; });

        /// <summary>Odczytaj as an int, e.g. a COUNT(*).</summary>
        public int Liczba(string sql, params object[] parametry) => Convert.ToInt32(Odczytaj(sql, parametry));

        /// <summary>Puts in a row with an ID from the id sequence: Wstaw("KOMP", "IDFIRM, NZKMP", 7, "X"); returns the ID.</summary>
        public int Wstaw(string tabela, string kolumny, params object[] wartosci) =>
            Liczba("INSERT INTO " + tabela + " (ID, " + kolumny + ") VALUES (NEXT VALUE FOR HIBERNATE_SEQUENCE, "
                + string.Join(", ", wartosci.Select((w, i) => "@p" + i)) + ") RETURNING ID", wartosci);

        public void Dispose()
        {
            FbConnection.ClearAllPools();
            try { FbConnection.DropDatabase(ConnectionString); } catch (FbException) { }
            try { Directory.Delete(Katalog, true); } catch (IOException) { }
        }
    }
}
