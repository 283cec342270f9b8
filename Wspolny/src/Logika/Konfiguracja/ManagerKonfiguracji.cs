/*
 * Keeps one shared configuration object, loads it from and saves it to an XML file named
 * Konfiguracja.XML in the directory of this assembly, and encrypts passwords on disk with DPAPI.
 * DajInstancje must be called first, because it sets the file path and creates an empty
 * configuration. OdczytajKonfiguracje then loads the file, or builds and saves defaults when the
 * file is missing. It also decrypts the stored passwords in memory, and it rewrites the file when
 * a default had to be filled in, a stored password was still plain text, or NHibernate settings
 * were removed. ZapiszKonfiguracje encrypts the passwords in place, serializes the configuration,
 * and then decrypts them again, so in memory the passwords stay readable.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

namespace Wspolny.Logika.Konfiguracja
{
    /// <summary>
    /// Zarządza odczytem i zapisem informacji do pliku konfiguracyjnego
    /// Wzorzec Singleton
    /// </summary>
    public class ManagerKonfiguracji
    {
        #region Meody
        /// <summary>
        /// Zwraca instancję obiektu.
        /// </summary>
        /// <returns>instancja obiektu.</returns>
        public static ManagerKonfiguracji DajInstancje()
        {
            lock (lockObj)
            {
                // The first call under the lock builds the file path from the local path of the
                // assembly's CodeBase and creates an empty configuration; nothing is read from
                // disk until OdczytajKonfiguracje is called.
                if (fInstancja == null)
                {
                    // ustalenie ścieżki zapisu i odczytq pliku konfiguracyjnego
                    fSciezkaDoKonfig = Path.Combine(Path.GetDirectoryName(new Uri(System.Reflection.Assembly.GetAssembly(typeof(ManagerKonfiguracji)).CodeBase).LocalPath), "Konfiguracja.XML");
                    fInstancja = new ManagerKonfiguracji();
                    fKonfiguracja = new Konfiguracja();
                }
            }
            return fInstancja;
        }

        private bool IsPasswordEncoded(string pwd)
        {
            // A value counts as encrypted only if it begins with the prefix; null and any other
            // text count as plain.
            return pwd != null && pwd.StartsWith(encodedPrefix);
        }

        private string DecodeDBPassword(string encodedPassword)
        {
            // Plain values pass through unchanged, so a file may mix encrypted and hand-typed
            // plain passwords.
            if (IsPasswordEncoded(encodedPassword) == false) return encodedPassword;

            string result;
            try
            {
                // strip the prefix

                encodedPassword = encodedPassword.Remove(0, encodedPrefix.Length);

                // decode the encrypted password

                var passwordBytes = ProtectedData.Unprotect(Convert.FromBase64String(encodedPassword), s_aditionalEntropy, DataProtectionScope.LocalMachine);
                // UTF-8 here matches the UTF-8 used in EncodeDBPassword, and LocalMachine scope
                // means only the same computer can unprotect the value.
                result = Encoding.UTF8.GetString(passwordBytes);
            }
            catch (CryptographicException cEx)
            {
                // The original CryptographicException is kept as the inner exception;
                // OdczytajKonfiguracje catches this to blank the database passwords.
                throw new CryptographicException("Próba odszyfrowania hasła nie powiodła się. Zakodowanego hasła nie można przenosić pomiędzy komputerami.", cEx);
            }
            return result;
        }

        private string EncodeDBPassword(string password)
        {
            // Null and empty values are returned as they are, so they never get the prefix and
            // IsAnyPasswordNotEncoded ignores them.
            if (string.IsNullOrEmpty(password)) return password;

            // encrypt the password
            var encByte = ProtectedData.Protect(Encoding.UTF8.GetBytes(password), s_aditionalEntropy, DataProtectionScope.LocalMachine);

            // add the password prefix
            return encodedPrefix + Convert.ToBase64String(encByte);
        }

        /// <summary>
        /// Podaje wersję środowiska uruchomieniowego
        /// </summary>
        public string WersjaSrodowiska
        {
            // Reads through the static configuration, so after OdczytajKonfiguracje replaces that
            // object this returns the newly loaded value.
            get { return fKonfiguracja.WersjaSrodowiska; }
        }
        /// <summary>
        /// Zwraca bieżącą instancję klasy z konfiguracją
        /// </summary>
        public Konfiguracja Konfiguracja
        {
            get { return fKonfiguracja; }
        }

        /// <summary>
        /// Zwraca lub ustawia parametry konfiguracji usługi
        /// </summary>
        public KonfiguracjaUsluga KonfigUsluga
        {
            get { return fKonfiguracja.KonfigUsluga; }
            // Changes only the in-memory configuration; nothing reaches the file until
            // ZapiszKonfiguracje is called.
            set { fKonfiguracja.KonfigUsluga = value; }
        }

        /// <summary>
        /// Zwraca lub ustawia parametry konfiguracji panelu administracyjnego
        /// </summary>
        public KonfiguracjaPanel KonfigPanel
        {
            get { return fKonfiguracja.KonfigPanel; }
            set { fKonfiguracja.KonfigPanel = value; }
        }

        /// <summary>
        /// Zapisuje konfigurację
        /// </summary>
        public void ZapiszKonfiguracje()
        {
            // Encryption changes the in-memory objects in place, so the serializer writes the
            // protected values.
            EncodeAllPasswords();
            try
            {
                // StreamWriter replaces any existing file at the path set in DajInstancje.
                using (TextWriter writer = new StreamWriter(fSciezkaDoKonfig))
                {
                    var xs = new XmlSerializer(typeof(Konfiguracja));
                    xs.Serialize(writer, fKonfiguracja);
                }
            }
            finally
            {
                // Runs even if writing fails, so the in-memory passwords return to plain text in
                // either case.
                DecodeAllPasswords();
            }
        }

        /// <summary>
        /// Zwraca informację o tym czy którekolwiek z haseł jest nie-szyfrowane
        /// </summary>
        /// <returns></returns>
        public bool IsAnyPasswordNotEncoded()
        {
            // Only the proxy password and the Haslo fields are checked, not the passwords inside
            // the NHibernate configuration strings; one plain non-empty value is enough to return
            // true.
            bool result = false;

            // hasło proxy
            var pwd = KonfigUsluga.HasloProxy;
            if (string.IsNullOrEmpty(pwd) == false && IsPasswordEncoded(pwd) == false) result = true;

            // baza Oracle
            if (KonfigUsluga.KonfigAgent.KonfiguracjaOracle != null)
            {
                pwd = KonfigUsluga.KonfigAgent.KonfiguracjaOracle.Haslo;
                if (string.IsNullOrEmpty(pwd) == false && IsPasswordEncoded(pwd) == false) result = true;
            }

            // baza Firebird
            if (KonfigUsluga.KonfigAgent.KonfiguracjaFirebird != null)
            {
                pwd = KonfigUsluga.KonfigAgent.KonfiguracjaFirebird.Haslo;
                if (string.IsNullOrEmpty(pwd) == false && IsPasswordEncoded(pwd) == false) result = true;
            }

            return result;
        }

        /// <summary>
        /// Undoes EncodeAllPasswords field by field: the proxy password, then for each database
        /// configuration that is present its Haslo and the password embedded in its NHibernate
        /// configuration text.
        /// </summary>
        private void DecodeAllPasswords()
        {
            // Hasło proxy
            KonfigUsluga.HasloProxy = DecodeDBPassword(KonfigUsluga.HasloProxy);

            // baza Oracle
            if (KonfigUsluga.KonfigAgent.KonfiguracjaOracle != null)
            {
                KonfigUsluga.KonfigAgent.KonfiguracjaOracle.Haslo = DecodeDBPassword(KonfigUsluga.KonfigAgent.KonfiguracjaOracle.Haslo);

                // This pattern ends at "</property>", as the encoding pattern for Oracle does, so
                // the value encoded there is the one decoded here.
                var m = Regex.Match(KonfigUsluga.KonfigAgent.KonfiguracjaOracle.NHibernateCfgXml, @"Password=(?<password>.+?)</property>");
                // A failed match skips only this replacement; the Firebird passwords below are decoded all the same.
                if (m.Success)
                {
                    // Example: for the text "Password=abc</property>" the lazy group captures
                    // "abc", and the Replace below swaps every "Password=abc" for "Password=" plus
                    // the decoded value.
                    string pwd1 = m.Groups["password"].Value;
                    string pwd2 = DecodeDBPassword(pwd1);
                    string cfg = KonfigUsluga.KonfigAgent.KonfiguracjaOracle.NHibernateCfgXml.Replace("Password=" + pwd1, "Password=" + pwd2);
                    KonfigUsluga.KonfigAgent.KonfiguracjaOracle.NHibernateCfgXml = cfg;
                }
            }

            // baza Firebird
            if (KonfigUsluga.KonfigAgent.KonfiguracjaFirebird != null)
            {
                KonfigUsluga.KonfigAgent.KonfiguracjaFirebird.Haslo = DecodeDBPassword(KonfigUsluga.KonfigAgent.KonfiguracjaFirebird.Haslo);

                // The Firebird text is a connection string, so the password ends at the first
                // semicolon; Base64 output never contains a semicolon or "<", so an encrypted
                // value is matched whole.
                var m = Regex.Match(KonfigUsluga.KonfigAgent.KonfiguracjaFirebird.NHibernateCfgXml, @"password=(?<password>.+?);");
                // This return only skips the rest of the Firebird block, because Firebird is the
                // last step of the method.
                if (m.Success == false) return;

                string pwd1 = m.Groups["password"].Value;
                string pwd2 = DecodeDBPassword(pwd1);
                string cfg = KonfigUsluga.KonfigAgent.KonfiguracjaFirebird.NHibernateCfgXml.Replace("password=" + pwd1, "password=" + pwd2);
                KonfigUsluga.KonfigAgent.KonfiguracjaFirebird.NHibernateCfgXml = cfg;
            }
        }

        /// <summary>
        /// Encrypts the same fields that DecodeAllPasswords decrypts, in the same order and with
        /// the same patterns, so a save followed by a decode gives back the original text.
        /// </summary>
        private void EncodeAllPasswords()
        {
            // hasło proxy
            KonfigUsluga.HasloProxy = EncodeDBPassword(KonfigUsluga.HasloProxy);

            // baza Oracle
            if (KonfigUsluga.KonfigAgent.KonfiguracjaOracle != null)
            {
                KonfigUsluga.KonfigAgent.KonfiguracjaOracle.Haslo = EncodeDBPassword(KonfigUsluga.KonfigAgent.KonfiguracjaOracle.Haslo);

                var m = Regex.Match(KonfigUsluga.KonfigAgent.KonfiguracjaOracle.NHibernateCfgXml, @"Password=(?<password>.+?)</property>");
                // A failed match skips only this replacement; the Firebird passwords below are encoded all the same.
                if (m.Success)
                {
                    string pwd1 = m.Groups["password"].Value;
                    // The captured value is encrypted as found; an empty capture cannot occur
                    // because the pattern needs at least one character.
                    string pwd2 = EncodeDBPassword(pwd1);
                    string cfg = KonfigUsluga.KonfigAgent.KonfiguracjaOracle.NHibernateCfgXml.Replace("Password=" + pwd1, "Password=" + pwd2);
                    KonfigUsluga.KonfigAgent.KonfiguracjaOracle.NHibernateCfgXml = cfg;
                }
            }

            // baza Firebird
            if (KonfigUsluga.KonfigAgent.KonfiguracjaFirebird != null)
            {
                KonfigUsluga.KonfigAgent.KonfiguracjaFirebird.Haslo = EncodeDBPassword(KonfigUsluga.KonfigAgent.KonfiguracjaFirebird.Haslo);

                var m = Regex.Match(KonfigUsluga.KonfigAgent.KonfiguracjaFirebird.NHibernateCfgXml, @"password=(?<password>.+?);");
                if (m.Success == false) return;

                string pwd1 = m.Groups["password"].Value;
                string pwd2 = EncodeDBPassword(pwd1);
                string cfg = KonfigUsluga.KonfigAgent.KonfiguracjaFirebird.NHibernateCfgXml.Replace("password=" + pwd1, "password=" + pwd2);
                KonfigUsluga.KonfigAgent.KonfiguracjaFirebird.NHibernateCfgXml = cfg;
            }
        }

        /// <summary>
        /// Removes two fixed NHibernate property elements from each database configuration that is
        /// present, and returns true if either database had one, so the caller knows the file must
        /// be rewritten.
        /// </summary>
        private bool FixNHibernateCfg()
        {
            bool result = false;

            // baza Firebird
            if (KonfigUsluga.KonfigAgent.KonfiguracjaFirebird != null)
            {
                // The Contains check comes first so that result is set only when text is really
                // removed.
                if (KonfigUsluga.KonfigAgent.KonfiguracjaFirebird.NHibernateCfgXml.Contains("<property name='use_outer_join'>true</property>") ||
                    KonfigUsluga.KonfigAgent.KonfiguracjaFirebird.NHibernateCfgXml.Contains("<property name='proxyfactory.factory_class'>NHibernate.ByteCode.Castle.ProxyFactoryFactory, NHibernate.ByteCode.Castle</property>"))
                {
                    result = true;
                    KonfigUsluga.KonfigAgent.KonfiguracjaFirebird.NHibernateCfgXml = KonfigUsluga.KonfigAgent.KonfiguracjaFirebird.NHibernateCfgXml
                        .Replace("<property name='use_outer_join'>true</property>", "")
                        .Replace("<property name='proxyfactory.factory_class'>NHibernate.ByteCode.Castle.ProxyFactoryFactory, NHibernate.ByteCode.Castle</property>", "");
                }
            }

            // baza Oracle
            if (KonfigUsluga.KonfigAgent.KonfiguracjaOracle != null)
            {
                if (KonfigUsluga.KonfigAgent.KonfiguracjaOracle.NHibernateCfgXml.Contains("<property name='use_outer_join'>true</property>") ||
                    KonfigUsluga.KonfigAgent.KonfiguracjaOracle.NHibernateCfgXml.Contains("<property name='proxyfactory.factory_class'>NHibernate.ByteCode.Castle.ProxyFactoryFactory, NHibernate.ByteCode.Castle</property>"))
                {
                    result = true;
                    KonfigUsluga.KonfigAgent.KonfiguracjaOracle.NHibernateCfgXml = KonfigUsluga.KonfigAgent.KonfiguracjaOracle.NHibernateCfgXml
                        .Replace("<property name='use_outer_join'>true</property>", "")
                        .Replace("<property name='proxyfactory.factory_class'>NHibernate.ByteCode.Castle.ProxyFactoryFactory, NHibernate.ByteCode.Castle</property>", "");
                }
            }

            return result;
        }

        /// <summary>
        /// Odczytuje konfigurację
        /// </summary>
        public void OdczytajKonfiguracje(bool revriteOnError = true)
        {
            // createNewConfig is set when the file is missing; anyPasswordNotEncoded and
            // RewriteConfig decide later whether an existing file is saved again.
            bool createNewConfig = false;
            bool anyPasswordNotEncoded = false;
            bool RewriteConfig = false;

            try
            {
                // A missing file raises FileNotFoundException, which is handled below; a missing
                // directory or bad XML raises a different exception and is rethrown.
                using (TextReader reader = new StreamReader(fSciezkaDoKonfig))
                {
                    var xs = new XmlSerializer(typeof(Konfiguracja));
                    // rzutowanie na obiekt konfiguracji
                    fKonfiguracja = (Konfiguracja)xs.Deserialize(reader);

                    // A blank route address is filled from the defaults, and the file is marked
                    // for rewriting so the default is stored.
                    if (string.IsNullOrWhiteSpace(fKonfiguracja.KonfigUsluga.AdresSerweraRoute))
                    {
                        fKonfiguracja.KonfigUsluga.AdresSerweraRoute = Zasoby.KonfDomyslne.KonfigUslugaAdresSerweraRoute;
                        RewriteConfig = true;
                    }
                }
            }
            catch (FileNotFoundException)
            {
                // With revriteOnError false a missing file is reported to the caller instead of
                // being replaced by defaults.
                if (revriteOnError)
                    createNewConfig = true;
                else
                    throw;
            }
            catch
            {
                throw;
            }

            if (createNewConfig == false)
            {
                // This must be checked before DecodeAllPasswords, because after decoding every
                // password looks plain.
                anyPasswordNotEncoded = IsAnyPasswordNotEncoded();
                try
                {
                    DecodeAllPasswords();
                }
                catch
                {
                    // When decryption fails, for example for a file protected on another computer,
                    // both database passwords are blanked and must be entered again.
                    if (fKonfiguracja.KonfigUsluga.KonfigAgent.KonfiguracjaOracle != null) fKonfiguracja.KonfigUsluga.KonfigAgent.KonfiguracjaOracle.Haslo = string.Empty;
                    if (fKonfiguracja.KonfigUsluga.KonfigAgent.KonfiguracjaFirebird != null) fKonfiguracja.KonfigUsluga.KonfigAgent.KonfiguracjaFirebird.Haslo = string.Empty;
                    // Blank passwords are not worth a save on their own; RewriteConfig can still
                    // cause one.
                    anyPasswordNotEncoded = false;
                }

                // FixNHibernateCfg is the left operand so that it always runs, even when
                // RewriteConfig is already true.
                RewriteConfig = FixNHibernateCfg() || RewriteConfig;
            }

            if (createNewConfig)
            {
                fKonfiguracja = new Konfiguracja();
                fKonfiguracja.KonfigUsluga.AdresSerwera = Zasoby.KonfDomyslne.KonfigUslugaAdresSerwera;
                fKonfiguracja.KonfigUsluga.AdresSerweraRoute = Zasoby.KonfDomyslne.KonfigUslugaAdresSerweraRoute;
                fKonfiguracja.KonfigUsluga.InterOdpytKatalWym = Zasoby.KonfDomyslne.KonfigUslugaInterOdpytKatalWym;
                fKonfiguracja.KonfigUsluga.InterOdpytSerwer = Zasoby.KonfDomyslne.KonfigUslugaInterOdpytSerwer;
                fKonfiguracja.KonfigUsluga.InterCheckParams = Zasoby.KonfDomyslne.KonfigUslugaInterCheckParams;
                fKonfiguracja.KonfigUsluga.SciezkaKatalWym = Zasoby.KonfDomyslne.KonfigUslugaSciezkaKatalWym;
                fKonfiguracja.KonfigUsluga.WymagaProxy = Zasoby.KonfDomyslne.KonfigUslugaWymagaProxy;
                fKonfiguracja.KonfigUsluga.AdresSerweraProxy = Zasoby.KonfDomyslne.KonfigUslugaAdresSerweraProxy;
                fKonfiguracja.KonfigUsluga.LoginProxy = Zasoby.KonfDomyslne.KonfigUslugaLoginProxy;
                fKonfiguracja.KonfigUsluga.HasloProxy = Zasoby.KonfDomyslne.KonfigUslugaHasloProxy;
                fKonfiguracja.KonfigUsluga.PoziomLogPanelAdmin = Zasoby.KonfDomyslne.KonfigUslugaPoziomLogPanelAdmin;
                fKonfiguracja.KonfigUsluga.PoziomLogDziennik = Zasoby.KonfDomyslne.KonfigUslugaPoziomLogDziennik;

                fKonfiguracja.KonfigUsluga.WlaczLogPlikTekst = Zasoby.KonfDomyslne.KonfigUslugaWlaczLogPlikTekst;
                fKonfiguracja.KonfigUsluga.WlaczLogPlikXML = Zasoby.KonfDomyslne.KonfigUslugaWlaczLogPlikXML;
                fKonfiguracja.KonfigUsluga.WlaczLogPlikDziennikWin = Zasoby.KonfDomyslne.KonfigUslugaWlaczLogPlikDziennikWin;
                fKonfiguracja.KonfigUsluga.SciezkaPlikTekst = Zasoby.KonfDomyslne.KonfigUslugaSciezkaPlikTekst;
                fKonfiguracja.KonfigUsluga.SciezkaPlikXML = Zasoby.KonfDomyslne.KonfigUslugaSciezkaPlikXML;
                // The defaults are read as strings and parsed here, so a malformed value throws
                // out of this method. Example: a connection timeout of "300000000" ticks at 100 ns
                // each gives 30 seconds.
                fKonfiguracja.KonfigUsluga.KonfigAgent = new Logika.Konfiguracja.KonfiguracjaAgent()
                {
                    IdKlienta = -1,
                    IdAgenta = -2,
                    TypBazyDanych = (DAL.TypBazyDanychAgenta)Enum.Parse(typeof(DAL.TypBazyDanychAgenta), Zasoby.KonfDomyslne.KonfigAgentTypBazyDanychAgenta),
                    CzasOczekiwaniaNaPolaczenie = TimeSpan.FromTicks(long.Parse(Zasoby.KonfDomyslne.KonfigAgentCzasOczekiwaniaNaPolaczenie)),
                    KonfiguracjaPolaczenia = new KonfiguracjaPolaczeniaFirebird()
                    {
                        ZrodloDanych = Zasoby.KonfDomyslne.KonfiguracjaFirebirdZrodloDanych,
                        NazwaSerwera = Zasoby.KonfDomyslne.KonfiguracjaFirebirdNazwaSerwera,
                        Dialekt = int.Parse(Zasoby.KonfDomyslne.KonfiguracjaFirebirdDialekt),
                        User = Zasoby.KonfDomyslne.KonfiguracjaFirebirdUser,
                        Haslo = Zasoby.KonfDomyslne.KonfiguracjaFirebirdHaslo
                    }
                };
                fKonfiguracja.KonfigPanel.RozmiarBuforaOkna = "100";
                fKonfiguracja.KonfigPanel.MinimalizujDoZasob = "false";
                fKonfiguracja.KonfigUsluga.InterOdpytIrap = Zasoby.KonfDomyslne.KonfigUslugaInterOdpytIrap;
                fKonfiguracja.KonfigUsluga.UseIrapDll = Zasoby.KonfDomyslne.KonfigUslugaUseIrapDll;
                fKonfiguracja.KonfigUsluga.MonitorMemoryUsage = "false";

                // Writes the new defaults to disk, with passwords encrypted, so the next read
                // finds the file.
                ZapiszKonfiguracje();
            }
            else
            {
                // An existing file is rewritten only when a value was filled in, settings were
                // removed, or a plain password needs encrypting on disk.
                if (RewriteConfig || anyPasswordNotEncoded)
                    ZapiszKonfiguracje();
            }

        }
        #endregion

        #region Atrybuty
        /// <summary>
        /// Obiekt do synchroniacji
        /// </summary>
        private static object lockObj = new object();
        /// <summary>
        /// Składowa instancji
        /// </summary>
        private static ManagerKonfiguracji fInstancja = null;
        /// <summary>
        /// Składowa bieżącej instancji klasy z konfiguracją
        /// </summary>
        private static Konfiguracja fKonfiguracja;
        /// <summary>
        /// Set once in DajInstancje; every read and save uses this path.
        /// </summary>
        private static string fSciezkaDoKonfig;

        /// <summary>
        /// Optional entropy ("salt") to be passed to the DPAPI methods.
        /// This must be THE SAME constant on all protect and unprotect operations.
        /// </summary>
        static private readonly byte[] s_aditionalEntropy = { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 };

        /// <summary>
        /// Marks an encrypted value in the file; the Base64 DPAPI output follows it directly.
        /// </summary>
        private const string encodedPrefix = "!!ENCODED!!";

        #endregion

        #region Constructor
        /// <summary>
        /// Konstruktor
        /// </summary>
        private ManagerKonfiguracji() { }
        #endregion
    }
}
