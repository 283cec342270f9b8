/*
 * Holds the updater's persisted state (the systems to update keyed by name, the server list,
 * working folders and the client key) and converts it to and from XML by hand. WriteXml emits a
 * Systemy element with one System per entry, followed by the top-level values. ReadXml loads the
 * element into an XmlDocument and looks up each value by path, so element order does not matter
 * but every required element must be present. The context is embedded in Konfiguracja and can also
 * be stored on its own through a persistence class.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using UslugaAktualizacji;

namespace AktualizatorWspolne.Kontekst
{
    /// <summary>
    /// Stan aplikacji przechowywany do aktualizacji
    /// </summary>
    [Serializable]
    public class KontekstAktualizatora : IXmlSerializable
    {
        #region Konstruktory

        /// <summary>
        /// Tworzy pusty kontekst i inicjuje kolekcje
        /// </summary>
        public KontekstAktualizatora()
        {
            // Both collections start empty so that WriteXml and the registry store can iterate
            // them without null checks; ReadXml replaces them with new instances.
            Systemy = new Dictionary<String, InformacjeSystemu>();
            SerweryDodatkowe = new List<String>();
        }

        #endregion Konstruktory

        #region Pola

        /// <summary>
        /// Informacje o systemach podlegających aktualizacji.
        /// </summary>
        public Dictionary<String, InformacjeSystemu> Systemy { get; set; }

        #endregion Pola

        #region Zmienne

        /// <summary>
        /// Protokół wykorzystywany do komunikacji z serwerem aktualizacji
        /// </summary>
        public string ProtokolKomunikacyjny { get; set; }

        /// <summary>
        /// Serwer aktualizacji, z którym aplikacji łączy się w pierwszej kolejności
        /// </summary>
        public string GlownySerwer { get; set; }

        /// <summary>
        /// Serwery, z których aplikacja może skorzystać pobierając aktualizację (w kolejności zmiennej)
        /// </summary>
        public List<String> SerweryDodatkowe { get; set; }

        /// <summary>
        /// Folder roboczy Aktualizatora
        /// </summary>
        public String KatalogRoboczy { get; set; }

        /// <summary>
        /// Folder tymczasowy dla Aktualizatora
        /// </summary>
        public String KatalogTymczasowy { get; set; }

        /// <summary>
        /// Folder pobierania Aktualizatora
        /// </summary>
        public String KatalogPobierania { get; set; }

        /// <summary>
        /// Folder instalacji Aktualizatora
        /// </summary>
        public String KatalogInstalacji { get; set; }

        #endregion Zmienne

        #region Właściwości

        /// <summary>
        /// Wartość klucza klienta w bazie danych serwera aktualizacji
        /// </summary>
        public Int32 KwId { get; set; }

        #endregion Właściwości

        #region Metody

        #region IXmlSerializable Members

        /// <summary>
        /// Wymagana przez IXmlSerializable; schemat nie jest udostępniany.
        /// </summary>
        /// <returns>Zawsze null</returns>
        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Zapis kontekstu do XML
        /// </summary>
        /// <param name="writer">Obiekt do zapisu</param>
        public void WriteXml(XmlWriter writer)
        {
            // Nothing is written for the root, because XmlSerializer has already opened the
            // KontekstAktualizatora element and closes it after this method returns.
            writer.WriteStartElement("Systemy");

            foreach (KeyValuePair<String, InformacjeSystemu> sys in Systemy)
            {
                writer.WriteStartElement("System", String.Empty);
                writer.WriteAttributeString("Nazwa", sys.Key);
                // Wersja must be set for every system because ToString is called on it; ReadXml
                // parses the text back with WersjaWewnetrzna.ZeStringa, so the two must agree on
                // the format.
                writer.WriteElementString("Wersja", sys.Value.Wersja.ToString());
                writer.WriteStartElement("AdresyKwKomponentow");
                foreach (KeyValuePair<String, Int32> adres in sys.Value.AdresyKwKomponentow)
                {
                    // Component keys become element names, so characters not allowed in XML names
                    // are escaped: Moj Komponent is written as Moj_x0020_Komponent, and DecodeName
                    // in ReadXml restores it.
                    writer.WriteElementString(XmlConvert.EncodeName(adres.Key), adres.Value.ToString());
                }
                writer.WriteEndElement();
                // Skipped when null; ReadXml then leaves KonfiguracjaSystemu null, so the null
                // case survives a round trip.
                if (sys.Value.KonfiguracjaSystemu != null)
                {
                    writer.WriteStartElement("InformacjeWersjiSystemu");
                    writer.WriteElementString("FolderMitaria", sys.Value.KonfiguracjaSystemu.FolderMitaria);
                    writer.WriteElementString("FolderInstalacji", sys.Value.KonfiguracjaSystemu.FolderInstalacji);
                    writer.WriteElementString("NazwaPliku", sys.Value.KonfiguracjaSystemu.NazwaPliku);
                    writer.WriteElementString("ElementGlowny", sys.Value.KonfiguracjaSystemu.ElementGlowny);
                    writer.WriteElementString("ElementWersji", sys.Value.KonfiguracjaSystemu.ElementWersji);
                    writer.WriteEndElement();
                }
                // ReadXml skips this element, since the property always returns
                // WszystkoAutomatycznie and has no setter.
                writer.WriteElementString("TrybAktualizacji", sys.Value.TrybAktualizacji.ToString());
                // Stored by member name, for example Oracle, and parsed back with Enum.Parse.
                writer.WriteElementString("TypBazyDanych", sys.Value.TypBazyDanych.ToString());
                writer.WriteEndElement();
            }
            writer.WriteEndElement();

            // A null string is written as an empty element, so after ReadXml it comes back as an
            // empty string rather than null.
            writer.WriteElementString("ProtokolKomunikacyjny", ProtokolKomunikacyjny);
            writer.WriteElementString("GlownySerwer", GlownySerwer);
            writer.WriteStartElement("SerweryDodatkowe", String.Empty);
            foreach (String serwer in SerweryDodatkowe)
            {
                writer.WriteElementString("SerwerDodatkowy", serwer);
            }
            writer.WriteEndElement();
            writer.WriteElementString("KatalogRoboczy", KatalogRoboczy);
            writer.WriteElementString("KatalogTymczasowy", KatalogTymczasowy);
            writer.WriteElementString("KatalogInstalacji", KatalogInstalacji);
            writer.WriteElementString("KatalogPobierania", KatalogPobierania);
            writer.WriteElementString("KwId", KwId.ToString());
        }

        /// <summary>
        /// Odczyt kontekstu z XML
        /// </summary>
        /// <param name="reader">Obiekt do odczytu</param>
        public void ReadXml(XmlReader reader)
        {
            var doc = new XmlDocument();
            doc.XmlResolver = null;
            // The root of the loaded document is this context's own element, both when
            // Konfiguracja passes its section and when a whole context file is read, so paths
            // start at KontekstAktualizatora.
            doc.Load(reader);
            var listaSystemow = doc.SelectSingleNode("KontekstAktualizatora/Systemy");
            Systemy = new Dictionary<String, InformacjeSystemu>();
            // Every child of Systemy is taken as a system and must carry a Nazwa attribute and
            // Wersja, AdresyKwKomponentow and TypBazyDanych children; otherwise a null is
            // dereferenced.
            foreach (XmlNode sys in listaSystemow.ChildNodes)
            {
                var nazwaSys = sys.Attributes["Nazwa"].Value;
                // Dictionary.Add throws ArgumentException when two systems share a name.
                Systemy.Add(nazwaSys, new InformacjeSystemu());
                Systemy[nazwaSys].Wersja = WersjaWewnetrzna.ZeStringa(sys.SelectSingleNode("Wersja").InnerText);
                Systemy[nazwaSys].AdresyKwKomponentow = new Dictionary<String, Int32>();
                foreach (XmlNode adres in sys.SelectSingleNode("AdresyKwKomponentow").ChildNodes)
                {
                    // int.Parse throws on text that is not a whole number, and a repeated
                    // component name makes Add throw.
                    Systemy[nazwaSys].AdresyKwKomponentow.Add(XmlConvert.DecodeName(adres.Name), int.Parse(adres.InnerText));
                }
                var informacjeWersji = sys.SelectSingleNode("InformacjeWersjiSystemu");
                if (informacjeWersji != null)
                {
                    var folderMitaria = informacjeWersji.SelectSingleNode("FolderMitaria");
                    var folderInstalacji = informacjeWersji.SelectSingleNode("FolderInstalacji");
                    var nazwaPliku = informacjeWersji.SelectSingleNode("NazwaPliku");
                    var elementGlowny = informacjeWersji.SelectSingleNode("ElementGlowny");
                    var elementWersji = informacjeWersji.SelectSingleNode("ElementWersji");
                    // All five children must exist when InformacjeWersjiSystemu is present.
                    Systemy[nazwaSys].KonfiguracjaSystemu = new InformacjeKonfiguracjiSystemu()
                    {
                        FolderMitaria = folderMitaria.InnerText,
                        FolderInstalacji = folderInstalacji.InnerText,
                        NazwaPliku = nazwaPliku.InnerText,
                        ElementGlowny = elementGlowny.InnerText,
                        ElementWersji = elementWersji.InnerText
                    };
                }
                // Enum.Parse is case-sensitive here and also accepts a number, so 1 gives Oracle;
                // an unknown name throws ArgumentException.
                Systemy[nazwaSys].TypBazyDanych = (ETypBazyDanych)Enum.Parse(typeof(ETypBazyDanych), sys.SelectSingleNode("TypBazyDanych").InnerText);
            }
            ProtokolKomunikacyjny = doc.SelectSingleNode("KontekstAktualizatora/ProtokolKomunikacyjny").InnerText;
            GlownySerwer = doc.SelectSingleNode("KontekstAktualizatora/GlownySerwer").InnerText;
            SerweryDodatkowe = new List<String>();
            // Servers are added in document order, which keeps the order in which they were
            // written.
            foreach (XmlNode node in doc.SelectSingleNode("KontekstAktualizatora/SerweryDodatkowe").ChildNodes)
            {
                SerweryDodatkowe.Add(node.InnerText);
            }
            KatalogRoboczy = doc.SelectSingleNode("KontekstAktualizatora/KatalogRoboczy").InnerText;
            KatalogTymczasowy = doc.SelectSingleNode("KontekstAktualizatora/KatalogTymczasowy").InnerText;
            KatalogInstalacji = doc.SelectSingleNode("KontekstAktualizatora/KatalogInstalacji").InnerText;
            KatalogPobierania = doc.SelectSingleNode("KontekstAktualizatora/KatalogPobierania").InnerText;
            // A missing or non-numeric KwId throws, so a context without it cannot be loaded.
            KwId = Int32.Parse(doc.SelectSingleNode("KontekstAktualizatora/KwId").InnerText);
        }

        #endregion IXmlSerializable Members

        #endregion Metody
    }
}
