/*
 * Reads typed values out of XML elements and formats dates and numbers with the invariant culture.
 * It also lets the lifecycle handlers of a Windows service be driven directly. Three resource
 * classes look up strings by key through a ResourceManager created once per class. The rest covers
 * period boundaries for dates, VAT and rounding arithmetic, small text and time conversions, and
 * an XML serialization round trip. The shared state is limited to each resource class's static
 * manager and culture and each service object's recorded status. Setting a resource class's
 * Culture changes the lookups of all of that class's later property reads.
 */
using System;

using System.Xml.Serialization;
using System.ComponentModel.DataAnnotations;
using FirebirdSql.Data.FirebirdClient;
using System.IO;
using System.Linq;
using System.ServiceProcess;
using System.Xml.Linq;
using Wspolny.Zasoby;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using ICSharpCode.SharpZipLib.Zip;
using System.Security.Cryptography;
using System.Globalization;
using System.Xml;
using System.Text;
using System.Diagnostics;

namespace System
{
    /// <summary>
    /// These extension methods are declared in namespace System, so any file with a using System
    /// directive sees them without another import. The readers map a missing element to null
    /// instead of throwing. The formatters pin the invariant culture so the output does not depend
    /// on the machine's regional settings.
    /// </summary>
    public static class XmlHelper
    {
        /// <summary>
        /// Only the text "true" in any letter case gives 1. Every other value, including "1", "yes"
        /// or an empty element, gives 0. A missing element gives null, so the result can tell
        /// "absent" apart from "false".
        /// </summary>
        public static int? BoolElementToInt(this XElement elem)
        {
            if (elem == null)
                return null;

            return elem.Value.ToUpper() == "TRUE" ? 1 : 0;
        }

        /// <summary>
        /// RoundtripKind keeps the zone information in the text. A value ending in Z comes back
        /// with Kind Utc, a value with an offset comes back as Local after conversion, and a value
        /// with no zone comes back as Unspecified.
        /// </summary>
        public static DateTime? AsDateTime(this XElement elem)
        {
            // The same guard appears in each As* reader. A null element, an empty value or a
            // whitespace-only value yields null. Any other text goes to XmlConvert, which throws
            // FormatException on malformed input rather than returning null.
            if (elem == null || string.IsNullOrWhiteSpace(elem.Value))
                return null;

            return XmlConvert.ToDateTime(elem.Value, XmlDateTimeSerializationMode.RoundtripKind);
        }

        /// <summary>
        /// Parsing uses XML rules: an optional sign and digits only, with surrounding whitespace
        /// allowed. Text such as "1 000" or "12.0" throws FormatException, and a value outside the
        /// Int32 range throws OverflowException.
        /// </summary>
        public static int? AsInt(this XElement elem)
        {
            if (elem == null || string.IsNullOrWhiteSpace(elem.Value))
                return null;

            return XmlConvert.ToInt32(elem.Value);
        }

        /// <summary>
        /// XmlConvert expects a dot as the decimal separator and allows no group separators or
        /// exponent. "12.50" parses to 12.50, while "12,50" or "1e3" throws FormatException.
        /// </summary>
        public static decimal? AsDecimal(this XElement elem)
        {
            if (elem == null || string.IsNullOrWhiteSpace(elem.Value))
                return null;

            return XmlConvert.ToDecimal(elem.Value);
        }

        /// <summary>
        /// Whitespace-only text becomes null just as a missing element does. Any other value is
        /// returned exactly as stored, with no trimming, so " a " stays " a ".
        /// </summary>
        public static string AsString(this XElement elem)
        {
            if (elem == null || string.IsNullOrWhiteSpace(elem.Value))
                return null;
            return elem.Value;
        }

        /// <summary>
        /// Only whole numbers from 0 to 255 are accepted. For example "256" throws
        /// OverflowException and "-1" fails as well.
        /// </summary>
        public static byte? AsByte(this XElement elem)
        {
            if (elem == null || string.IsNullOrWhiteSpace(elem.Value))
                return null;

            return XmlConvert.ToByte(elem.Value);
        }

        /// <summary>
        /// Serializes the whole document, including its XML declaration, into memory and decodes
        /// the bytes back as UTF-8 text. The declaration written this way names the writer's
        /// encoding, UTF-8, rather than any encoding set on the document.
        /// </summary>
        public static string XmlDocumentToString(System.Xml.Linq.XDocument xdocument)
        {
            using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
            {
                // Passing false to UTF8Encoding writes no byte order mark. Without it the decoded
                // string would begin with an invisible U+FEFF character ahead of the XML
                // declaration.
                using (System.IO.StreamWriter sw = new System.IO.StreamWriter(stream, new System.Text.UTF8Encoding(false)))
                {
                    xdocument.Save(sw);

                    return System.Text.Encoding.UTF8.GetString(stream.ToArray());
                }
            }

        }

        /// <summary>
        /// Gives local-style ISO text with seconds precision and no fraction or offset, so
        /// milliseconds and Kind are dropped. A null value gives an empty string, not null, which
        /// lets callers drop the result straight into XML text.
        /// </summary>
        public static string AsDateTimeString(this DateTime? dt)
        {
            if (dt.HasValue)
            {
                return dt.Value.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Same pattern as the nullable overload, for a value that is always present.
        /// </summary>
        public static string AsDateTimeString(this DateTime dt)
        {
                return dt.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Keeps only the date part in year-month-day order, and null gives an empty string. The
        /// time of day is discarded, not rounded, so 23:59 stays on the same day.
        /// </summary>
        public static string AsDateString(this DateTime? dt)
        {
            if (dt.HasValue)
            {
                return dt.Value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            }
            else
            {
                return "";
            }
        }

        public static string AsDateString(this DateTime dt)
        {
            return dt.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Always prints exactly two decimals with a dot. For a decimal, 2.345 becomes "2.35"
        /// because decimal formatting rounds midpoints away from zero, and 7 becomes "7.00".
        /// </summary>
        public static string AsCurrString(this decimal value)
        {
            return value.ToString("0.00", CultureInfo.InvariantCulture);
        }

        public static string AsCurrString(this double value)
        {
            return value.ToString("0.00", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The spaces in the pattern are literal characters placed between digit groups, and up to
        /// two decimals are shown with trailing zeros dropped. For example 1234567.891 becomes "1
        /// 234 567.89" and 12.50 becomes "12.5".
        /// </summary>
        public static string AsCurrString2(this decimal value)
        {
            return value.ToString("### ### ##0.##", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Shows at most five decimals and drops trailing zeros, so 2.50 becomes "2.5" and 1.123456
        /// becomes "1.12346".
        /// </summary>
        public static string AsFloatString(this double value)
        {
            return value.ToString("0.#####", CultureInfo.InvariantCulture);
        }

        public static string AsFloatString(this decimal value)
        {
            return value.ToString("0.#####", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The "s" standard format produces the same year-month-dayThour:minute:second text as
        /// AsDateTimeString. This variant is a plain static method rather than an extension.
        /// </summary>
        public static string DateTimeToXML(DateTime dt)
        {
            return dt.ToString("s", CultureInfo.InvariantCulture);
        }

        public static string DateToXML(DateTime dt)
        {
            return dt.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);

        }
    }
}

namespace Wspolny
{
    /// <summary>
    /// The public Debug* methods call the protected OnStart, OnPause, OnContinue and OnStop
    /// handlers directly. This lets service logic run and be stepped through in an ordinary process
    /// without the service control manager. Each method records the resulting state in DebugStatus
    /// only after its handler returns.
    /// </summary>
    public class DebugowalnaUsluga: ServiceBase
    {
        /// <summary>
        /// Starts as Zatrzymana. It is changed only by the Debug* methods or by a direct assignment
        /// to DebugStatus. Starting or stopping through the real service control manager does not
        /// update it.
        /// </summary>
        StatusUslugi fStatus = StatusUslugi.Zatrzymana;

        public StatusUslugi DebugStatus
        {
            get { return fStatus; }

            set { fStatus = value; }
        }

        /// <summary>
        /// If OnStart throws, the assignment below is skipped, so DebugStatus keeps its previous
        /// value. The same ordering holds for the pause, continue and stop methods.
        /// </summary>
        public void DebugStart(string[] args)
        {
            OnStart(args);
            DebugStatus = StatusUslugi.Wystartowana;
        }

        public void DebugPause()
        {
            OnPause();
            DebugStatus = StatusUslugi.Spauzowana;
        }

        /// <summary>
        /// Continue sets the status back to Wystartowana, the same value DebugStart sets, so a
        /// paused and resumed service cannot be told apart from a freshly started one.
        /// </summary>
        public void DebugContinue()
        {
            OnContinue();
            DebugStatus = StatusUslugi.Wystartowana;
        }

        public void DebugStop()
        {
            OnStop();
            DebugStatus = StatusUslugi.Zatrzymana;
        }
    }
}

namespace Wspolny.Zasoby
{
    /// <summary>
    /// Typed access to the string resources stored under the base name Wspolny.Zasoby.Bledy in this
    /// assembly. Each static property reads one key through the shared ResourceManager and the
    /// optional Culture override.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Bledy
    {

        /// <summary>
        /// Stays null until ResourceManager is first read, and is then reused by every property of
        /// this class.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;

        /// <summary>
        /// Null unless Culture is assigned. ResourceManager.GetString treats a null culture as the
        /// current UI culture of the calling thread.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Bledy()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                // The manager is created lazily on first use. There is no lock, so two threads
                // reading at the same moment can each build a manager, and the second assignment
                // replaces the first.
                if (object.ReferenceEquals(resourceMan, null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Wspolny.Zasoby.Bledy", typeof(Bledy).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        public static string BladAnulowaniaSposobZam
        {
            get
            {
                // The key string matches the property name. If the key is absent for every culture
                // in the fallback chain, GetString returns null rather than throwing.
                return ResourceManager.GetString("BladAnulowaniaSposobZam", resourceCulture);
            }
        }

        public static string BladAnulowaniaSprzWiaz
        {
            get
            {
                return ResourceManager.GetString("BladAnulowaniaSprzWiaz", resourceCulture);
            }
        }

        public static string BladAnulowaniaStratMarz
        {
            get
            {
                return ResourceManager.GetString("BladAnulowaniaStratMarz", resourceCulture);
            }
        }

        public static string BladKolejkiWejscie
        {
            get
            {
                return ResourceManager.GetString("BladKolejkiWejscie", resourceCulture);
            }
        }

        public static string BladKolejkiWyjscie
        {
            get
            {
                return ResourceManager.GetString("BladKolejkiWyjscie", resourceCulture);
            }
        }

        public static string BladOdczytuDanychRaportuPromocji
        {
            get
            {
                return ResourceManager.GetString("BladOdczytuDanychRaportuPromocji", resourceCulture);
            }
        }

        public static string BladOdczytuKomunikatuZKolejki
        {
            get
            {
                return ResourceManager.GetString("BladOdczytuKomunikatuZKolejki", resourceCulture);
            }
        }

        public static string BladOdczytuPodczasPobraniaStanowiskZeSprzedaza
        {
            get
            {
                return ResourceManager.GetString("BladOdczytuPodczasPobraniaStanowiskZeSprzedaza", resourceCulture);
            }
        }

        public static string BladOdczytuPunktuDetal
        {
            get
            {
                return ResourceManager.GetString("BladOdczytuPunktuDetal", resourceCulture);
            }
        }

        public static string BladOpisWyjatku
        {
            get
            {
                return ResourceManager.GetString("BladOpisWyjatku", resourceCulture);
            }
        }

        public static string BladOpisWyjatkuProsty
        {
            get
            {
                return ResourceManager.GetString("BladOpisWyjatkuProsty", resourceCulture);
            }
        }

        public static string BladPrzyOdkryciuTOWR
        {
            get
            {
                return ResourceManager.GetString("BladPrzyOdkryciuTOWR", resourceCulture);
            }
        }

        public static string BladPrzyUkryciuTOWR
        {
            get
            {
                return ResourceManager.GetString("BladPrzyUkryciuTOWR", resourceCulture);
            }
        }

        public static string BladUsunieciaAkcji
        {
            get
            {
                return ResourceManager.GetString("BladUsunieciaAkcji", resourceCulture);
            }
        }

        public static string BladUsunieciaKomunikatuZKolejki
        {
            get
            {
                return ResourceManager.GetString("BladUsunieciaKomunikatuZKolejki", resourceCulture);
            }
        }

        public static string BladUsunieciaPromocji
        {
            get
            {
                return ResourceManager.GetString("BladUsunieciaPromocji", resourceCulture);
            }
        }

        public static string BladUsunieciaSugestii
        {
            get
            {
                return ResourceManager.GetString("BladUsunieciaSugestii", resourceCulture);
            }
        }

        public static string BladWewnetrzny
        {
            get
            {
                return ResourceManager.GetString("BladWewnetrzny", resourceCulture);
            }
        }

        public static string BladZapisuCennika
        {
            get
            {
                return ResourceManager.GetString("BladZapisuCennika", resourceCulture);
            }
        }

        public static string BladZapisuDokumentu
        {
            get
            {
                return ResourceManager.GetString("BladZapisuDokumentu", resourceCulture);
            }
        }

        public static string BladZapisuDziennikZdarzen
        {
            get
            {
                return ResourceManager.GetString("BladZapisuDziennikZdarzen", resourceCulture);
            }
        }

        public static string BladZapisuGrupy
        {
            get
            {
                return ResourceManager.GetString("BladZapisuGrupy", resourceCulture);
            }
        }

        public static string BladZapisuKartyLokalnejLEKI
        {
            get
            {
                return ResourceManager.GetString("BladZapisuKartyLokalnejLEKI", resourceCulture);
            }
        }

        public static string BladZapisuKartyLokalnejTowaru
        {
            get
            {
                return ResourceManager.GetString("BladZapisuKartyLokalnejTowaru", resourceCulture);
            }
        }

        public static string BladZapisuKartyLokalnejTOWR
        {
            get
            {
                return ResourceManager.GetString("BladZapisuKartyLokalnejTOWR", resourceCulture);
            }
        }

        public static string BladZapisuKartyZakupu
        {
            get
            {
                return ResourceManager.GetString("BladZapisuKartyZakupu", resourceCulture);
            }
        }

        public static string BladZapisuKomunikatuDoKolejki
        {
            get
            {
                return ResourceManager.GetString("BladZapisuKomunikatuDoKolejki", resourceCulture);
            }
        }

        public static string BladZapisuKorekty
        {
            get
            {
                return ResourceManager.GetString("BladZapisuKorekty", resourceCulture);
            }
        }

        public static string BladZapisuOdmowy
        {
            get
            {
                return ResourceManager.GetString("BladZapisuOdmowy", resourceCulture);
            }
        }

        public static string BladZapisuParametru
        {
            get
            {
                return ResourceManager.GetString("BladZapisuParametru", resourceCulture);
            }
        }

        public static string BladZapisuParametruInny
        {
            get
            {
                return ResourceManager.GetString("BladZapisuParametruInny", resourceCulture);
            }
        }

        public static string BladZapisuPowiadomienia
        {
            get
            {
                return ResourceManager.GetString("BladZapisuPowiadomienia", resourceCulture);
            }
        }

        public static string BladZapisuPozycjiGrupy
        {
            get
            {
                return ResourceManager.GetString("BladZapisuPozycjiGrupy", resourceCulture);
            }
        }

        public static string BladZapisuPromocji
        {
            get
            {
                return ResourceManager.GetString("BladZapisuPromocji", resourceCulture);
            }
        }

        public static string BladZapisuSposobZam
        {
            get
            {
                return ResourceManager.GetString("BladZapisuSposobZam", resourceCulture);
            }
        }

        public static string BladZapisuSprzWiaz
        {
            get
            {
                return ResourceManager.GetString("BladZapisuSprzWiaz", resourceCulture);
            }
        }

        public static string BladZapisuStratMarz
        {
            get
            {
                return ResourceManager.GetString("BladZapisuStratMarz", resourceCulture);
            }
        }

        public static string BladZapisuStratMarzNagl
        {
            get
            {
                return ResourceManager.GetString("BladZapisuStratMarzNagl", resourceCulture);
            }
        }

        public static string BladZapisuSugestii
        {
            get
            {
                return ResourceManager.GetString("BladZapisuSugestii", resourceCulture);
            }
        }

        public static string BladZapisuTabeliMarz
        {
            get
            {
                return ResourceManager.GetString("BladZapisuTabeliMarz", resourceCulture);
            }
        }

        public static string BladZapisuTabeliZaokr
        {
            get
            {
                return ResourceManager.GetString("BladZapisuTabeliZaokr", resourceCulture);
            }
        }

        public static string BladZapisuTowaru
        {
            get
            {
                return ResourceManager.GetString("BladZapisuTowaru", resourceCulture);
            }
        }

        public static string BladZapisuTowaruDoBuf
        {
            get
            {
                return ResourceManager.GetString("BladZapisuTowaruDoBuf", resourceCulture);
            }
        }

        public static string BladZapisuZapotrzebowania
        {
            get
            {
                return ResourceManager.GetString("BladZapisuZapotrzebowania", resourceCulture);
            }
        }
        public static string BladZapisuPrzeceny
        {
            get
            {
                return ResourceManager.GetString("BladZapisuPrzeceny", resourceCulture);
            }
        }
	}

    /// <summary>
    /// Same lazy lookup scheme as Bledy, under base name Wspolny.Zasoby.KonfDomyslne. Its values
    /// are returned as raw strings, so any conversion to numbers or flags is left to the caller.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class KonfDomyslne
    {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal KonfDomyslne()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                // The manager is built on the first property read and then kept. Assigning Culture
                // does not rebuild it; Culture only changes which localized value later calls
                // return.
                if (object.ReferenceEquals(resourceMan, null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Wspolny.Zasoby.KonfDomyslne", typeof(KonfDomyslne).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        public static string KonfigAgentCzasOczekiwaniaNaPolaczenie
        {
            get
            {
                // Like every property in this class, this reads one key with the class's own
                // resourceCulture. That culture is separate from the Culture values of Bledy and
                // Teksty.
                return ResourceManager.GetString("KonfigAgentCzasOczekiwaniaNaPolaczenie", resourceCulture);
            }
        }

        public static string KonfigAgentTypBazyDanychAgenta
        {
            get
            {
                return ResourceManager.GetString("KonfigAgentTypBazyDanychAgenta", resourceCulture);
            }
        }

        public static string KonfigPanelMinimalizujDoZasob
        {
            get
            {
                return ResourceManager.GetString("KonfigPanelMinimalizujDoZasob", resourceCulture);
            }
        }
        public static string KonfigPanelRozmiarBuforaOkna
        {
            get
            {
                return ResourceManager.GetString("KonfigPanelRozmiarBuforaOkna", resourceCulture);
            }
        }
        public static string KonfigPlikiAplikacji
        {
            get
            {
                return ResourceManager.GetString("KonfigPlikiAplikacji", resourceCulture);
            }
        }
        public static string KonfiguracjaFirebirdDialekt
        {
            get
            {
                return ResourceManager.GetString("KonfiguracjaFirebirdDialekt", resourceCulture);
            }
        }

        public static string KonfiguracjaFirebirdHaslo
        {
            get
            {
                return ResourceManager.GetString("KonfiguracjaFirebirdHaslo", resourceCulture);
            }
        }

        public static string KonfiguracjaFirebirdNazwaSerwera
        {
            get
            {
                return ResourceManager.GetString("KonfiguracjaFirebirdNazwaSerwera", resourceCulture);
            }
        }

        public static string KonfiguracjaFirebirdUser
        {
            get
            {
                return ResourceManager.GetString("KonfiguracjaFirebirdUser", resourceCulture);
            }
        }

        public static string KonfiguracjaFirebirdZrodloDanych
        {
            get
            {
                return ResourceManager.GetString("KonfiguracjaFirebirdZrodloDanych", resourceCulture);
            }
        }

        public static string KonfiguracjaOracleHaslo
        {
            get
            {
                return ResourceManager.GetString("KonfiguracjaOracleHaslo", resourceCulture);
            }
        }

        public static string KonfiguracjaOracleNazwa
        {
            get
            {
                return ResourceManager.GetString("KonfiguracjaOracleNazwa", resourceCulture);
            }
        }

        public static string KonfiguracjaOracleSchemat
        {
            get
            {
                return ResourceManager.GetString("KonfiguracjaOracleSchemat", resourceCulture);
            }
        }

        public static string KonfiguracjaOracleUser
        {
            get
            {
                return ResourceManager.GetString("KonfiguracjaOracleUser", resourceCulture);
            }
        }

        public static string KonfigUslugaAdresSerwera
        {
            get
            {
                return ResourceManager.GetString("KonfigUslugaAdresSerwera", resourceCulture);
            }
        }

        public static string KonfigUslugaAdresSerweraProxy
        {
            get
            {
                return ResourceManager.GetString("KonfigUslugaAdresSerweraProxy", resourceCulture);
            }
        }

        public static string KonfigUslugaAdresSerweraRoute
        {
            get
            {
                return ResourceManager.GetString("KonfigUslugaAdresSerweraRoute", resourceCulture);
            }
        }

        public static string KonfigUslugaHasloProxy
        {
            get
            {
                return ResourceManager.GetString("KonfigUslugaHasloProxy", resourceCulture);
            }
        }

        public static string KonfigUslugaInterCheckParams
        {
            get
            {
                return ResourceManager.GetString("KonfigUslugaInterCheckParams", resourceCulture);
            }
        }

        public static string KonfigUslugaInterOdpytIrap
        {
            get
            {
                return ResourceManager.GetString("KonfigUslugaInterOdpytIrap", resourceCulture);
            }
        }

        public static string KonfigUslugaInterOdpytKatalWym
        {
            get
            {
                return ResourceManager.GetString("KonfigUslugaInterOdpytKatalWym", resourceCulture);
            }
        }

        public static string KonfigUslugaInterOdpytSerwer
        {
            get
            {
                return ResourceManager.GetString("KonfigUslugaInterOdpytSerwer", resourceCulture);
            }
        }

        public static string KonfigUslugaLoginProxy
        {
            get
            {
                return ResourceManager.GetString("KonfigUslugaLoginProxy", resourceCulture);
            }
        }

        public static string KonfigUslugaPoziomLogDziennik
        {
            get
            {
                return ResourceManager.GetString("KonfigUslugaPoziomLogDziennik", resourceCulture);
            }
        }

        public static string KonfigUslugaPoziomLogPanelAdmin
        {
            get
            {
                return ResourceManager.GetString("KonfigUslugaPoziomLogPanelAdmin", resourceCulture);
            }
        }

        public static string KonfigUslugaSciezkaKatalWym
        {
            get
            {
                return ResourceManager.GetString("KonfigUslugaSciezkaKatalWym", resourceCulture);
            }
        }

        public static string KonfigUslugaSciezkaPlikTekst
        {
            get
            {
                return ResourceManager.GetString("KonfigUslugaSciezkaPlikTekst", resourceCulture);
            }
        }

        public static string KonfigUslugaSciezkaPlikXML
        {
            get
            {
                return ResourceManager.GetString("KonfigUslugaSciezkaPlikXML", resourceCulture);
            }
        }

        public static string KonfigUslugaUseIrapDll
        {
            get
            {
                return ResourceManager.GetString("KonfigUslugaUseIrapDll", resourceCulture);
            }
        }

        public static string KonfigUslugaWlaczLogPlikDziennikWin
        {
            get
            {
                return ResourceManager.GetString("KonfigUslugaWlaczLogPlikDziennikWin", resourceCulture);
            }
        }

        public static string KonfigUslugaWlaczLogPlikTekst
        {
            get
            {
                return ResourceManager.GetString("KonfigUslugaWlaczLogPlikTekst", resourceCulture);
            }
        }

        public static string KonfigUslugaWlaczLogPlikXML
        {
            get
            {
                return ResourceManager.GetString("KonfigUslugaWlaczLogPlikXML", resourceCulture);
            }
        }

        public static string KonfigUslugaWymagaProxy
        {
            get
            {
                return ResourceManager.GetString("KonfigUslugaWymagaProxy", resourceCulture);
            }
        }
    }

    /// <summary>
    /// Same lazy lookup scheme, under base name Wspolny.Zasoby.Teksty, with its own independent
    /// manager and culture.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Teksty
    {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Teksty()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Wspolny.Zasoby.Teksty", typeof(Teksty).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        public static string NieDokonanoZmianyParametruPoniewazIstnieje
        {
            get
            {
                // Each property here returns the stored text unchanged. Nothing fills in
                // placeholders, so any formatting arguments have to be applied by the caller.
                return ResourceManager.GetString("NieDokonanoZmianyParametruPoniewazIstnieje", resourceCulture);
            }
        }

        public static string NieUdaloSieDeaktywacjaPromocji
        {
            get
            {
                return ResourceManager.GetString("NieUdaloSieDeaktywacjaPromocji", resourceCulture);
            }
        }

        public static string NieUdaloSieDeaktywacjaSugestii
        {
            get
            {
                return ResourceManager.GetString("NieUdaloSieDeaktywacjaSugestii", resourceCulture);
            }
        }

        public static string NieUdaloSieusunieciepromocji
        {
            get
            {
                return ResourceManager.GetString("NieUdaloSieusunieciepromocji", resourceCulture);
            }
        }

        public static string NieUdaloSieusuniecieSugestii
        {
            get
            {
                return ResourceManager.GetString("NieUdaloSieusuniecieSugestii", resourceCulture);
            }
        }

        public static string OdebranoPolecenieenerowaniaRaportuPromocji
        {
            get
            {
                return ResourceManager.GetString("OdebranoPolecenieenerowaniaRaportuPromocji", resourceCulture);
            }
        }

        public static string OdebranoPolecenieGenerowaniaRaportuSugestii
        {
            get
            {
                return ResourceManager.GetString("OdebranoPolecenieGenerowaniaRaportuSugestii", resourceCulture);
            }
        }

        public static string PromocjaZostalaZapisana
        {
            get
            {
                return ResourceManager.GetString("PromocjaZostalaZapisana", resourceCulture);
            }
        }

        public static string RozpoczetoDeaktywacjePromocji
        {
            get
            {
                return ResourceManager.GetString("RozpoczetoDeaktywacjePromocji", resourceCulture);
            }
        }

        public static string RozpoczetoPrzygotowanieSugestii
        {
            get
            {
                return ResourceManager.GetString("RozpoczetoPrzygotowanieSugestii", resourceCulture);
            }
        }

        public static string RozpoczetoUsuwaniePromocji
        {
            get
            {
                return ResourceManager.GetString("RozpoczetoUsuwaniePromocji", resourceCulture);
            }
        }

        public static string RozpoczetoUsuwanieSugestii
        {
            get
            {
                return ResourceManager.GetString("RozpoczetoUsuwanieSugestii", resourceCulture);
            }
        }

        public static string RozpoczetoZapisPromocji
        {
            get
            {
                return ResourceManager.GetString("RozpoczetoZapisPromocji", resourceCulture);
            }
        }

        public static string RozpoczetoZapisSugestii
        {
            get
            {
                return ResourceManager.GetString("RozpoczetoZapisSugestii", resourceCulture);
            }
        }

        public static string RozpoczetoZmianeParametruWaptece
        {
            get
            {
                return ResourceManager.GetString("RozpoczetoZmianeParametruWaptece", resourceCulture);
            }
        }

        public static string StrategiaCenowaZostalaDeaktywowana
        {
            get
            {
                return ResourceManager.GetString("StrategiaCenowaZostalaDeaktywowana", resourceCulture);
            }
        }

        public static string StrategiaCenowaZostalaUsunieta
        {
            get
            {
                return ResourceManager.GetString("StrategiaCenowaZostalaUsunieta", resourceCulture);
            }
        }

        public static string SugestiaZostalaDeaktywowana
        {
            get
            {
                return ResourceManager.GetString("SugestiaZostalaDeaktywowana", resourceCulture);
            }
        }

        public static string SugestiaZostalaUsunieta
        {
            get
            {
                return ResourceManager.GetString("SugestiaZostalaUsunieta", resourceCulture);
            }
        }

        public static string SugestiaZostalaZapisana
        {
            get
            {
                return ResourceManager.GetString("SugestiaZostalaZapisana", resourceCulture);
            }
        }

        public static string ZakonczonoZmianeParametruWaptece
        {
            get
            {
                return ResourceManager.GetString("ZakonczonoZmianeParametruWaptece", resourceCulture);
            }
        }
    }
}

namespace Wspolny.Pomocnicze
{
    /// <summary>
    /// Snaps a moment to the first or last instant of the year, month, day, hour, minute or second
    /// that contains it. Pairing AsStartDate with AsEndDate for the same DateType gives an
    /// inclusive range for that period.
    /// </summary>
    public static class DateExtensions
    {
        /// <summary>
        /// The values go from coarsest to finest, and the switches below rely on the named members.
        /// A cast integer outside 0 to 5 falls through to the default branch.
        /// </summary>
        public enum DateType
        {
            Year = 0,
            Month = 1,
            Day = 2,
            Hour = 3,
            Minute = 4,
            Second = 5
        }

        /// <summary>
        /// Zeroes every field finer than the chosen unit. With the default Month, any time in a
        /// month gives day 1 at 00:00:00.000. The constructor used produces Kind Unspecified, so a
        /// Utc or Local Kind on the input is not carried over.
        /// </summary>
        public static DateTime AsStartDate(this DateTime date, DateType type = DateType.Month)
        {
            switch (type)
            {
                case DateType.Year:
                    return new DateTime(date.Year, 1, 1, 0, 0, 0, 0);
                case DateType.Month:
                    return new DateTime(date.Year, date.Month, 1, 0, 0, 0, 0);
                case DateType.Day:
                    return new DateTime(date.Year, date.Month, date.Day, 0, 0, 0, 0);
                case DateType.Hour:
                    return new DateTime(date.Year, date.Month, date.Day, date.Hour, 0, 0, 0);
                case DateType.Minute:
                    return new DateTime(date.Year, date.Month, date.Day, date.Hour, date.Minute, 0, 0);
                case DateType.Second:
                    return new DateTime(date.Year, date.Month, date.Day, date.Hour, date.Minute, date.Second, 0);
                // An undefined DateType value returns the input unchanged, with its time and Kind
                // intact.
                default:
                    return date;

            }
        }

        /// <summary>
        /// Moves to the last millisecond of the period. Ticks after the 999th millisecond still
        /// fall above this bound, so a comparison like "value &lt; next period's AsStartDate"
        /// covers the whole period. The result also has Kind Unspecified.
        /// </summary>
        public static DateTime AsEndDate(this DateTime date, DateType type = DateType.Month)
        {
            switch (type)
            {
                case DateType.Year:
                    var st = date.AsStartDate(type);
                    // Going from the first day of the year, adding one year and taking away one
                    // day always lands on the last day of the year, whatever the year's length.
                    var et = st.AddYears(1).AddDays(-1);
                    return new DateTime(et.Year, et.Month, et.Day, 23, 59, 59, 999);
                case DateType.Month:
                    var st1 = date.AsStartDate(type);
                    // Adding a month to day 1 and taking away one day gives the month's real last
                    // day. That is 30 for a 30-day month, and 28 or 29 for February depending on
                    // the year.
                    var et1 = st1.AddMonths(1).AddDays(-1);
                    return new DateTime(et1.Year, et1.Month, et1.Day, 23, 59, 59, 999);
                case DateType.Day:
                    // Below month level no calendar arithmetic is needed; the finer fields are
                    // simply set to their maximum values.
                    return new DateTime(date.Year, date.Month, date.Day, 23, 59, 59, 999);
                case DateType.Hour:
                    return new DateTime(date.Year, date.Month, date.Day, date.Hour, 59, 59, 999);
                case DateType.Minute:
                    return new DateTime(date.Year, date.Month, date.Day, date.Hour, date.Minute, 59, 999);
                case DateType.Second:
                    return new DateTime(date.Year, date.Month, date.Day, date.Hour, date.Minute, date.Second, 999);
                default:
                    return date;

            }
        }
    }

    /// <summary>
    /// VAT helpers treat a rate as a whole percentage, so 23 means 23%. Two code values, 98 and 99,
    /// stand for rates that add no tax. Prices are rounded to two decimals with midpoints away from
    /// zero.
    /// </summary>
    public static class FinancialHelper
    {
        /// <summary>
        /// Turns a rate into a price multiplier. A rate of 23 gives 1.23 and 8 gives 1.08, while
        /// the codes 98 and 99 give 1 so that net and gross are equal. A rate of 0 also gives 1.
        /// </summary>
        public static decimal dajVatObl(decimal aVAT)
        {
            if (aVAT == 99)
                return 1;// Vat dla "ZW",decimal:99
            if (aVAT == 98)
                return 1; //Vat dla "NP",decimal:98    

            return (aVAT / 100) + 1;
        }

        /// <summary>
        /// The rate is cast to int before the code check, so 98.5 also prints as "np". Other rates
        /// use the current culture's ToString, so 8.5 can print as "8,5" on a machine with a comma
        /// decimal separator.
        /// </summary>
        public static string VatToStr(decimal vat)
        {
            if (((int)vat) == 98)
                return "np";
            if (((int)vat) == 99)
                return "zw";

            return vat.ToString();
        }

        /// <summary>
        /// Divides the gross price by the multiplier from dajVatObl. At 23%, 123 gives 100.00. At
        /// 8%, 10 gives 9.259259..., which rounds to 9.26. With aOkr false the full decimal
        /// quotient is returned.
        /// </summary>
        public static decimal DajNetto(decimal aCena, decimal aVat, bool aOkr = true)
        {
            decimal tmpReslukt = aCena / dajVatObl(aVat);
            if (aOkr)
                tmpReslukt = Math.Round(tmpReslukt, 2, MidpointRounding.AwayFromZero);
            return tmpReslukt;
        }

        /// <summary>
        /// Multiplies the net price by the multiplier from dajVatObl. At 8%, 100 gives 108.00, and
        /// 0.05 at 23% gives 0.0615, which rounds to 0.06. Rounding each call separately means
        /// DajNetto of DajBrutto need not give back the starting price.
        /// </summary>
        public static decimal DajBrutto(decimal aCena, decimal aVat, bool aOkr = true)
        {
            decimal tmpReslukt = aCena * dajVatObl(aVat);
            if (aOkr)
                tmpReslukt = Math.Round(tmpReslukt, 2, MidpointRounding.AwayFromZero);
            return tmpReslukt;
        }


        /// <summary>
        /// Znak liczby
        /// </summary>
        public static int Sign(decimal value)
        {
            if (value > 0)
                return 1;
            else if (value < 0)
                return -1;
            else
                return 0;

        }

        /// <summary>
        /// Always rounds midpoints away from zero, unlike Math.Round's default. For example 2.345
        /// at precision 2 gives 2.35, and -2.5 at precision 0 gives -3.
        /// </summary>
        public static decimal Okr(decimal value, int precyzja)
        {
            return Math.Round(value, precyzja, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// For doubles, a midpoint is only recognized when it is stored exactly. 2.5 rounds to 3,
        /// but a decimal text like 2.345 is held as a slightly smaller binary number and may round
        /// down.
        /// </summary>
        public static double Okr(double value, int precyzja)
        {
            return Math.Round(value, precyzja, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Compares two numbers to the given number of decimal places. Integer parts of the values
        /// rounded to that precision are compared first, so 1.999 and 2.0 at precision 2 are equal.
        /// Otherwise both are scaled and rounded, e.g. 1.234 against 1.236 at precision 2 gives 123
        /// against 124, so the result is -1.
        /// </summary>
        public static int CompareNum(double a, double b, int precision)
        {
            // najpierw całe
            if ((int)Math.Round(a, precision) > (int)Math.Round(b, precision))
                return 1;
            else if ((int)Math.Round(a, precision) < (int)Math.Round(b, precision))
                return -1;
            //przeliczamy i zaokrąglamy
            double tmpA = Math.Round(a * Math.Pow(10, precision), 0);
            double tmpB = Math.Round(b * Math.Pow(10, precision), 0);

            // Both Math.Round calls in this method use the default to-even rule, not Okr's
            // away-from-zero rule. A scaled value of exactly 12.5 becomes 12, so 0.125 and 0.12
            // compare equal at precision 2.
            if (tmpA > tmpB)
                return 1;
            else if (tmpA < tmpB)
                return -1;
            else
                return 0;
        }

        /// <summary>
        /// Wyciągnięcei części całkowitej
        /// </summary>
        public static int Int(double a)
        {
            // The cast truncates toward zero, so -2.7 gives -2. A value outside the int range does
            // not give a meaningful result.
            return (int)a;
        }

        /// <summary>
        /// Wyciągnięcie części ułamkowej
        /// </summary>
        public static double Frac(double a)
        {
            // The remainder keeps the sign of the input, so -2.7 gives about -0.7. Int(a) +
            // Frac(a) gives back a, apart from floating-point error.
            return a % 1;
        }
    }

    /// <summary>
    /// Small conversions between resource text, numbers and times of day. PoprawCRLF and TimeToInt
    /// are static, but KonwertujNaInt needs an instance.
    /// </summary>
    public class KonwerterZasobow
    {
        /// <summary>
        /// Turns the two-character escapes backslash-n and backslash-r, as they appear in stored
        /// text, into real line feed and carriage return characters. A null argument throws
        /// NullReferenceException.
        /// </summary>
        public static string PoprawCRLF(string aTekst)
        {
            return aTekst.Replace("\\n", "\n").Replace("\\r", "\r");
        }

        /// <summary>
        /// TryParse sets the out value to 0 when parsing fails. So "12" gives 12, while "abc", null
        /// or a number beyond the Int32 range all give 0, and the caller cannot tell a failure from
        /// a real zero.
        /// </summary>
        public int KonwertujNaInt(string aTekst)
        {
            int tmpTekst = 0;
            Int32.TryParse(aTekst, out tmpTekst);
            return tmpTekst;
        }

        /// <summary>
        /// Counts seconds since midnight and adds 10, ignoring the date and milliseconds. For
        /// 01:02:03 that is 10 + 3 + 120 + 3600 = 3733. Results run from 10 at midnight to 86409 at
        /// 23:59:59.
        /// </summary>
        public static int TimeToInt(DateTime dt)
        {
            return 10 + dt.Second + (60 * dt.Minute) + (60 * 60 * dt.Hour);
        }

    }

    /// <summary>
    /// Converts objects to and from XML text with XmlSerializer, using the object's runtime type
    /// when writing and the type argument when reading. The output of Serializuj can be read back
    /// by Odserializuj for the same type.
    /// </summary>
    public static class SerializacjaXML
    {
        public static string Serializuj(object obiekt)
        {
            using (var sw = new StringWriter())
            {
                var neKamespace = new XmlSerializerNamespaces();
                // Mapping the empty prefix to the empty namespace stops the serializer from adding
                // its default xsi and xsd namespace declarations to the root element.
                neKamespace.Add("", "");
                var settings = new XmlWriterSettings();
                // Leaves out the XML declaration so the result can be embedded in other text.
                // Because of this, no encoding is declared in the output.
                settings.OmitXmlDeclaration = true;
                // The runtime type is used, so a derived object is written with its own members. A
                // null argument throws NullReferenceException here.
                var serializer = new XmlSerializer(obiekt.GetType());
                using (var writer = XmlWriter.Create(sw, settings))
                {
                    serializer.Serialize(writer, obiekt, neKamespace);
                }
                // The XmlWriter has already been disposed at this point, which flushes everything
                // it buffered into the StringWriter before the text is read.
                return sw.ToString();
            }
        }

        /// <summary>
        /// Only errors raised while deserializing are caught. A null string makes the StringReader
        /// constructor throw, and a type that XmlSerializer cannot handle throws when the
        /// serializer is built, before the try block.
        /// </summary>
        public static T Odserializuj<T>(string napis)
        {
            var serializer = new XmlSerializer(typeof(T));
            using (var message = new StringReader(napis))
            {
                try
                {
                    return (T)serializer.Deserialize(message);
                }
                catch
                {
                    // Malformed XML or a root element that does not match T gives default(T),
                    // which is null for reference types and zero-like for value types. Callers
                    // therefore cannot tell bad input from a genuine default value.
                    return default(T);
                }
            }
        }
    }
}
