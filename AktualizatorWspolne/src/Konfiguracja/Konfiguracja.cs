/*
 * Holds the updater's settings (the update context, the database connection and schedule values)
 * as one shared instance that is saved to and loaded from Konfiguracja.xml. The file sits in the
 * executing assembly's folder unless SciezkaNiestandardowa names another folder. Zapisz serializes
 * the shared instance; XmlSerializer calls WriteXml, which embeds the context and the database
 * settings as serialized fragments followed by a Harmonogram element. Wczytaj replaces the shared
 * instance with a new object built by ReadXml, so references taken earlier from DajInstancje still
 * point to the old object.
 */
using AktualizatorWspolne.Kontekst;
using System;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace AktualizatorWspolne.Konfiguracja
{
    [Serializable]
    public class Konfiguracja : IXmlSerializable
    {
        /// <summary>
        /// Shared instance read by DajInstancje and Zapisz and replaced by Wczytaj.
        /// </summary>
        public static Konfiguracja fKonfiguracja;
        private KontekstAktualizatora fKontekst;
        private KonfiguracjaBazyDanych fPolaczenieZBaza;
        private String fInterwalOdpytywania = "60";
        private String fOknoCzasoweStart = "8:00";
        private String fOknoCzasoweKoniec = "20:00";
        private String fGodzinaHarmonogramu = "12:00";
        /// <summary>
        /// Stays false after loading unless the HarmonogramWylaczony element holds text that
        /// Boolean.TryParse accepts.
        /// </summary>
        private Boolean fHarmonogramWylaczony = false;
        /// <summary>
        /// Empty means the assembly folder; because it is static, a value set here applies to every
        /// later Wczytaj and Zapisz.
        /// </summary>
        private static String fSciezkaNiestandardowa = String.Empty;

        /// <summary>
        /// Właściwość umożliwia zdefiniowanie ścieżki, w której będzie zapisany plik konfiguracyjny utylity.
        /// </summary>
        public static String SciezkaNiestandardowa { get => fSciezkaNiestandardowa; set => fSciezkaNiestandardowa = value; }

        /// <summary>
        /// Umożliwia dostęp do instancji obiektu konfiguracji
        /// </summary>
        /// <returns>Obiekt konfiguracji</returns>
        public static Konfiguracja DajInstancje()
        {
            if (fKonfiguracja == null)
            {
                fKonfiguracja = new Konfiguracja();
            }

            return fKonfiguracja;
        }

        /// <summary>
        /// Czynności niezbędne do utworzenia ścieżki dostępu do pliku konfiguracyjnego
        /// </summary>
        /// <returns>Ścieżka pliku konfiguracyjnego</returns>
        private static string UstawSciezke()
        {
            // Example: with SciezkaNiestandardowa empty and the assembly in folder D, the result
            // is D\Konfiguracja.xml; the CodeBase URI is turned into a local path first.
            return Path.Combine(fSciezkaNiestandardowa == String.Empty ? Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath) : fSciezkaNiestandardowa, "Konfiguracja.xml");
        }

        /// <summary>
        /// Wczytuje konfigurację z pliku konfiguracyjnego
        /// </summary>
        public static void Wczytaj()
        {
            var sciezka = UstawSciezke();
            var serializator = new XmlSerializer(typeof(Konfiguracja));
            // Throws if the file does not exist, in which case fKonfiguracja is left as it was.
            using (var sr = new StreamReader(sciezka))
            {
                fKonfiguracja = (Konfiguracja)serializator.Deserialize(sr);
            }
        }

        /// <summary>
        /// Zapisuje konfigurację do pliku konfiguracyjnego
        /// </summary>
        public static void Zapisz()
        {
            var sciezka = UstawSciezke();

            var serializator = new XmlSerializer(typeof(Konfiguracja));
            var settings = new XmlWriterSettings();
            settings.OmitXmlDeclaration = true;
            settings.Indent = true;
            var namespaces = new XmlSerializerNamespaces();
            namespaces.Add("", "");
            var sww = new StreamWriter(sciezka);
            using (XmlWriter writer = XmlWriter.Create(sww, settings))
            {
                serializator.Serialize(writer, fKonfiguracja);
            }
            sww.Flush();
            sww.Close();
        }

        /// <summary>
        /// Kontekst aktualizatora
        /// </summary>
        public KontekstAktualizatora KontekstAktualizatora
        {
            get { return fKontekst; }
            set { fKontekst = value; }
        }

        /// <summary>
        /// Konfiguracja połączenia z bazą danych
        /// </summary>
        public KonfiguracjaBazyDanych PolaczenieZBaza
        {
            get { return fPolaczenieZBaza; }
            set { fPolaczenieZBaza = value; }
        }

        /// <summary>
        /// Interwał odpytywania
        /// </summary>
        public String InterwalOdpytywania
        {
            get { return fInterwalOdpytywania; }
            set { fInterwalOdpytywania = value; }
        }

        public String OknoCzasoweStart
        {
            get { return fOknoCzasoweStart; }
            set { fOknoCzasoweStart = value; }
        }

        public String OknoCzasoweKoniec
        {
            get { return fOknoCzasoweKoniec; }
            set { fOknoCzasoweKoniec = value; }
        }

        /// <summary>
        /// Godzina uruchomienia według harmonogramu
        /// </summary>
        public String GodzinaHarmonogramu
        {
            get { return fGodzinaHarmonogramu; }
            set { fGodzinaHarmonogramu = value; }
        }

        public Boolean HarmonogramWylaczony
        {
            get { return fHarmonogramWylaczony; }
            set { fHarmonogramWylaczony = value; }
        }

        #region IXmlSerializable Members

        public System.Xml.Schema.XmlSchema GetSchema()
        {
            return null;
        }

        public void WriteXml(XmlWriter writer)
        {
            // fKontekst must be set before saving, because its runtime type chooses the serializer
            // and so the element name, which ReadXml expects to be KontekstAktualizatora.
            var serializator = new XmlSerializer(fKontekst.GetType());
            var settings = new XmlWriterSettings();
            // The fragment is inserted with WriteRaw inside the outer document, where an XML
            // declaration would not be allowed.
            settings.OmitXmlDeclaration = true;
            settings.Indent = true;
            var namespaces = new XmlSerializerNamespaces();
            // Mapping an empty prefix to an empty namespace keeps the fragments free of the xsi
            // and xsd declarations that XmlSerializer adds by default.
            namespaces.Add("", "");
            var sww = new StringWriter();
            using (XmlWriter writer1 = XmlWriter.Create(sww, settings))
            {
                serializator.Serialize(writer1, fKontekst, namespaces);
            }
            // WriteRaw bypasses the outer writer's formatting, so line breaks and spaces are
            // written by hand to keep the file readable.
            writer.WriteWhitespace("\n ");
            writer.WriteRaw(sww.ToString());
            sww.Flush();
            sww.Close();

            // The same settings and namespaces are reused; the root name KonfiguracjaBazyDanych
            // comes from the type and is what ReadXml selects.
            var serializatorBazy = new XmlSerializer(typeof(KonfiguracjaBazyDanych));
            var sww2 = new StringWriter();
            using (XmlWriter writer2 = XmlWriter.Create(sww2, settings))
            {
                serializatorBazy.Serialize(writer2, fPolaczenieZBaza, namespaces);
            }
            writer.WriteWhitespace("\n ");
            writer.WriteRaw(sww2.ToString());

            writer.WriteWhitespace("\n ");
            //HARMONOGRAM
            writer.WriteStartElement("Harmonogram");
            writer.WriteWhitespace("\n ");
            writer.WriteElementString("InterwalOdpytywania", fInterwalOdpytywania);
            writer.WriteWhitespace("\n ");
            writer.WriteElementString("GodzinaHarmonogramu", fGodzinaHarmonogramu);
            writer.WriteWhitespace("\n ");
            // Boolean.ToString gives True or False, which Boolean.TryParse in ReadXml accepts.
            writer.WriteElementString("HarmonogramWylaczony", fHarmonogramWylaczony.ToString());
            writer.WriteWhitespace("\n ");
            writer.WriteEndElement();
        }

        public void ReadXml(XmlReader reader)
        {
            XmlDocument doc = new XmlDocument();
            // With no resolver, external resources that the document refers to are not fetched.
            doc.XmlResolver = null;
            // The reader is on the Konfiguracja root, so every path in the loaded document starts
            // there.
            doc.Load(reader);
            // SelectSingleNode returns null for a missing element and the next member access then
            // throws, so every section read here must be present, including the
            // HarmonogramWylaczony element itself.
            var konfigKontekstAktualizatora = doc.SelectSingleNode("Konfiguracja/KontekstAktualizatora");

            var serializator = new XmlSerializer(typeof(KontekstAktualizatora));
            // Each section is handed to its own XmlSerializer as a standalone document; for the
            // context this runs KontekstAktualizatora.ReadXml.
            var sr = new StringReader(konfigKontekstAktualizatora.OuterXml);
            fKontekst = (KontekstAktualizatora)serializator.Deserialize(sr);

            var konfigBazyDanych = doc.SelectSingleNode("Konfiguracja/KonfiguracjaBazyDanych");

            var serializatorBazy = new XmlSerializer(typeof(KonfiguracjaBazyDanych));
            var sr2 = new StringReader(konfigBazyDanych.OuterXml);
            fPolaczenieZBaza = (KonfiguracjaBazyDanych)serializatorBazy.Deserialize(sr2);

            var interwalOdpytywania = doc.SelectSingleNode("Konfiguracja/Harmonogram/InterwalOdpytywania");
            fInterwalOdpytywania = interwalOdpytywania.InnerText;

            var godzinaHarmonogramu = doc.SelectSingleNode("Konfiguracja/Harmonogram/GodzinaHarmonogramu");
            fGodzinaHarmonogramu = godzinaHarmonogramu.InnerText;

            var harmonogramWylaczony = doc.SelectSingleNode("Konfiguracja/Harmonogram/HarmonogramWylaczony");
            Boolean outWylaczony;
            // Empty or unparsable text keeps the current value, false by default; parsing ignores
            // letter case, so true and TRUE both work.
            if (!String.IsNullOrEmpty(harmonogramWylaczony.InnerText) && Boolean.TryParse(harmonogramWylaczony.InnerText, out outWylaczony))
            {
                fHarmonogramWylaczony = outWylaczony;
            }
        }
        #endregion
    }
}
