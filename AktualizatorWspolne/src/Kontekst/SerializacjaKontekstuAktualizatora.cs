using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace AktualizatorWspolne.Kontekst
{
    /// <summary>
    /// Stores the context as an XML file at Sciezka, which must be set before Zapisz or Wczytaj is
    /// called.
    /// </summary>
    public class SerializacjaKontekstuAktualizatora : IUtrwalaczKontekstuAktualizatora
    {
        /// <summary>
        /// Sciezka do pliku z kontekstem na dysku twardym
        /// </summary>
        private string fSciezka;

        /// <summary>
        /// Sciezka do pliku z kontekstem na dysku twardym
        /// </summary>
        public string Sciezka
        {
            get { return fSciezka; }
            set { fSciezka = value; }
        }

        /// <summary>
        /// Zapis kntekstu aktualizacji do pliku XML
        /// </summary>
        /// <param name="kontekst">Żądany kontekst</param>
        public void Zapisz(KontekstAktualizatora kontekst)
        {
            var xsSubmit = new XmlSerializer(kontekst.GetType());
            var settings = new XmlWriterSettings();
            // The file is written with no XML declaration and with indentation.
            settings.OmitXmlDeclaration = true;
            settings.Indent = true;
            var namespaces = new XmlSerializerNamespaces();
            namespaces.Add("", "");
            // This overwrites any existing file at the path.
            var sww = new StreamWriter(fSciezka);
            using (XmlWriter writer = XmlWriter.Create(sww, settings))
            {
                xsSubmit.Serialize(writer, kontekst);
            }
            // The XmlWriter is disposed first, so that its buffered output reaches the
            // StreamWriter before the flush.
            sww.Flush();
            sww.Close();
        }

        /// <summary>
        /// Wczytywanie kontekstu aktualizacji z pliku XML
        /// </summary>
        /// <returns>Wczytany kontekst</returns>
        public KontekstAktualizatora Wczytaj()
        {
            // Deserialize goes through KontekstAktualizatora.ReadXml, which needs the full element
            // layout that WriteXml produces.
            var xsSubmit = new XmlSerializer(typeof(KontekstAktualizatora));
            using (var sr = new StreamReader(fSciezka))
            {
                return xsSubmit.Deserialize(sr) as KontekstAktualizatora;
            }
        }
    }
}
