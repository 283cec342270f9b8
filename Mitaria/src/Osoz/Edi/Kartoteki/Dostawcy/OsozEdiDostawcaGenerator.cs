/*
 * Writes supplier records as an OSOZ EDI XML document into a stream, using one XmlWriter that
 * every method shares with the raw output stream wyj. Each public Zapisz overload runs the same
 * three steps in order. A header writer opens the root, writes the info block and leaves
 * kontrahenci open; a record writer adds one kontrahent element per supplier;
 * ZapiszKoniecKomunikatu closes both open elements and flushes. With Xslt set, the XML is wrapped
 * in hand-written XSL stylesheet text for browser preview, and that text goes straight into wyj
 * around the XmlWriter's own output. Absent values are written as empty text or 0, and the parser
 * in this document maps most of them back to null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

namespace Osoz.Edi.Kartoteki.Dostawcy
{
    public class OsozEdiDostawcaGenerator
    {
        /// <summary>
        /// Namespace of the root dokumenty element. Elements started later with only a local name
        /// inherit it as the default namespace, which is what the parser's XMLNS checks expect.
        /// </summary>
        private const string XML_NS = "http://www.edi-format.example/osoz-edi";

        /// <summary>
        /// Writer over wyj, created in a constructor with windows-1250 encoding. Every write method
        /// appends to it, so the calls must run in the order header, records, end.
        /// </summary>
        private XmlWriter xml;
        /// <summary>
        /// Output stream written both by xml and, in XSLT mode, directly by StreamWriter instances;
        /// AsStream also returns it.
        /// </summary>
        private Stream wyj;
        /// <summary>
        /// Header data copied into the info element. The constructors reject null, so the header
        /// writers can dereference it without checks.
        /// </summary>
        private Wspolne.OsozEdiInfo info;

        /// <summary>
        /// Wypisuje początek dokumentu XML, wraz z kodowaniem i stylem XSLT
        /// </summary>
        private void ZapiszPoczatekKomunikatu()
        {
            // In XSLT mode the declaration, the stylesheet processing instruction and the opening
            // xsl:stylesheet tag are written as plain text, because this wrapper is not produced
            // by the XmlWriter; href="#" refers to the document itself.
            if (Xslt)
            {
                var sw = new StreamWriter(wyj, xml.Settings.Encoding);
                sw.WriteLine("<?xml version=\"1.0\" encoding=\"" + xml.Settings.Encoding.WebName + "\"?>");
                sw.WriteLine("<?xml-stylesheet type=\"text/xsl\" href=\"#\"?>");
                sw.WriteLine("<xsl:stylesheet version=\"1.0\"");
                sw.WriteLine("  xmlns:xsl=\"http://www.w3.org/1999/XSL/Transform\"");
                sw.WriteLine("  xmlns:ksx=\"http://www.edi-format.example/osoz-edi\"");
                sw.WriteLine("  xmlns:ds=\"http://www.w3.org/2000/09/xmldsig#\">");
                sw.WriteLine("<xsl:output encoding=\"" + xml.Settings.Encoding.WebName + "\" indent=\"no\" method=\"html\"></xsl:output>");
                // Flushing before the XmlWriter writes anything puts this text ahead of the XML in
                // wyj. The StreamWriter is not disposed, because disposing it would close wyj.
                sw.Flush();
            }
            else
            {
                // Outside XSLT mode the declaration is written explicitly as an xml processing
                // instruction, carrying the same encoding name the writer uses.
                xml.WriteProcessingInstruction("xml", "version=\"1.0\" encoding=\"" + xml.Settings.Encoding.WebName + "\"");
            }

            xml.WriteStartElement("dokumenty", XML_NS);
            // Declares the xsi prefix on the root so the next attribute can be written as
            // xsi:schemaLocation.
            xml.WriteAttributeString("xmlns", "xsi", null, "http://www.w3.org/2001/XMLSchema-instance");
            xml.WriteAttributeString("schemaLocation", "http://www.w3.org/2001/XMLSchema-instance", "https://www.edi-format.example/osoz-edi/osoz-edi.xsd");

            xml.WriteStartElement("info");
            xml.WriteElementString("wersja", info.Wersja);
            xml.WriteElementString("copyright", info.Copyright);
            // HH is a 24-hour clock, so 2:05:09 PM is written as T14:05:09; no time zone or
            // fractional seconds are written.
            xml.WriteElementString("data-utworzenia", info.DataUtworzenia.ToString(@"yyyy-MM-ddTHH:mm:ss"));
            xml.WriteElementString("komentarz", info.Komentarz);
            xml.WriteElementString("typ-dokumentu", info.TypDokumentu);
            xml.WriteElementString("guid", info.Guid);
            xml.WriteStartElement("system");
            xml.WriteElementString("symbol", info.System.Symbol);
            xml.WriteElementString("nazwa", info.System.Nazwa);
            xml.WriteElementString("producent", info.System.Producent);
            xml.WriteElementString("email", info.System.Email);
            xml.WriteElementString("wersja", info.System.Wersja);
            xml.WriteEndElement();//System
            xml.WriteEndElement();//Info

            // kontrahenci is left open here; the record writers add children to it and
            // ZapiszKoniecKomunikatu closes it.
            xml.WriteStartElement("kontrahenci");
        }

        /// <summary>
        /// Header variant for import documents. It matches the parameterless one through the info
        /// block, then adds parametry-importu before opening kontrahenci, which is where
        /// GetParametryImportu in the parser looks for it.
        /// </summary>
        private void ZapiszPoczatekKomunikatu(Wspolne.OsozEdiDostawcaImport oedi)
        {
            if (Xslt)
            {
                var sw = new StreamWriter(wyj, xml.Settings.Encoding);
                sw.WriteLine("<?xml version=\"1.0\" encoding=\"" + xml.Settings.Encoding.WebName + "\"?>");
                sw.WriteLine("<?xml-stylesheet type=\"text/xsl\" href=\"#\"?>");
                sw.WriteLine("<xsl:stylesheet version=\"1.0\"");
                sw.WriteLine("  xmlns:xsl=\"http://www.w3.org/1999/XSL/Transform\"");
                sw.WriteLine("  xmlns:ksx=\"http://www.edi-format.example/osoz-edi\"");
                sw.WriteLine("  xmlns:ds=\"http://www.w3.org/2000/09/xmldsig#\">");
                sw.WriteLine("<xsl:output encoding=\"" + xml.Settings.Encoding.WebName + "\" indent=\"no\" method=\"html\"></xsl:output>");
                sw.Flush();
            }
            else
            {
                xml.WriteProcessingInstruction("xml", "version=\"1.0\" encoding=\"" + xml.Settings.Encoding.WebName + "\"");
            }

            xml.WriteStartElement("dokumenty", XML_NS);
            xml.WriteAttributeString("xmlns", "xsi", null, "http://www.w3.org/2001/XMLSchema-instance");
            xml.WriteAttributeString("schemaLocation", "http://www.w3.org/2001/XMLSchema-instance", "https://www.edi-format.example/osoz-edi/osoz-edi.xsd");

            xml.WriteStartElement("info");
            xml.WriteElementString("wersja", info.Wersja);
            xml.WriteElementString("copyright", info.Copyright);
            xml.WriteElementString("data-utworzenia", info.DataUtworzenia.ToString(@"yyyy-MM-ddTHH:mm:ss"));
            xml.WriteElementString("komentarz", info.Komentarz);
            xml.WriteElementString("typ-dokumentu", info.TypDokumentu);
            xml.WriteElementString("guid", info.Guid);
            xml.WriteStartElement("system");
            xml.WriteElementString("symbol", info.System.Symbol);
            xml.WriteElementString("nazwa", info.System.Nazwa);
            xml.WriteElementString("producent", info.System.Producent);
            xml.WriteElementString("email", info.System.Email);
            xml.WriteElementString("wersja", info.System.Wersja);
            xml.WriteEndElement();//System
            xml.WriteEndElement();//Info

            // The parser reads dane-zrodlowe and then id-operatora as integers in exactly this
            // order, so the sequence must stay as is.
            xml.WriteStartElement("parametry-importu");
            xml.WriteStartElement("dane-zrodlowe");
            xml.WriteValue(oedi.DaneZrodlowe);
            xml.WriteEndElement();//dane-zrodlowe
            xml.WriteStartElement("id-operatora");
            xml.WriteValue(oedi.IdOperatora);
            xml.WriteEndElement();//id-operatora
            xml.WriteEndElement();//parametry-importu
            xml.WriteStartElement("kontrahenci");
        }
        /// <summary>
        /// Kończy dokument  XML dostawcy
        /// </summary>
        private void ZapiszKoniecKomunikatu()
        {
           
            // Closes kontrahenci and then dokumenty, matching the two elements that either header
            // writer leaves open.
            xml.WriteEndElement();//dokumenty/kontrahenci
            xml.WriteEndElement();//dokumenty
            // Pushes the XmlWriter's buffered output into wyj before the closing stylesheet tag is
            // written directly to the same stream; without it the tag could land ahead of the XML.
            xml.Flush();
            if (Xslt)
            {
                StreamWriter sw = new StreamWriter(wyj, xml.Settings.Encoding);
                sw.WriteLine("\n</xsl:stylesheet>");
                sw.Flush();
            }
        }

        /// <summary>
        /// Zapisuje dostawcę
        /// </summary>
        /// <param name="dostawca">dostawca</param>
        private void ZapiszDostawce(OsozEdiDostawcaRozszerzony dostawca)
        {
            // Writes one kontrahent with its children in a fixed order. Null string fields become
            // empty elements, which GetNext in the parser turns back into null for every field
            // except nazwa.
            xml.WriteStartElement("kontrahent");
            xml.WriteStartElement("id-knt");
            xml.WriteValue(dostawca.IdDostawcy);
            xml.WriteEndElement();
            xml.WriteStartElement("nazwa");
            xml.WriteValue(dostawca.Nazwa != null ? dostawca.Nazwa : "");
            xml.WriteEndElement();
            xml.WriteStartElement("id-knt-ks");
            xml.WriteValue(dostawca.MitariaID != null ? dostawca.MitariaID : "");
            xml.WriteEndElement();
            xml.WriteStartElement("nip");
            xml.WriteValue(dostawca.NIP != null ? dostawca.NIP : "");
            xml.WriteEndElement();
            xml.WriteStartElement("regon");
            xml.WriteValue(dostawca.REGON != null ? dostawca.REGON : "");
            xml.WriteEndElement();
            xml.WriteStartElement("ulica");
            xml.WriteValue(dostawca.Ulica != null ? dostawca.Ulica : "");
            xml.WriteEndElement();
            xml.WriteStartElement("nr-domu");
            // NRDOM is passed through without the null-to-empty substitution used for the other
            // text fields.
            xml.WriteValue(dostawca.NRDOM);
            xml.WriteEndElement();
            xml.WriteStartElement("nr-lokalu");
            xml.WriteValue(dostawca.NRLOK != null ? dostawca.NRLOK : "");
            xml.WriteEndElement();
            xml.WriteStartElement("kod-pocztowy");
            xml.WriteValue(dostawca.KodPocztowy != null ? dostawca.KodPocztowy : "");
            xml.WriteEndElement();
            xml.WriteStartElement("miejscowosc");
            xml.WriteValue(dostawca.Miejscowosc != null ? dostawca.Miejscowosc : "");
            xml.WriteEndElement();
            xml.WriteStartElement("zezwolenie");
            xml.WriteValue(dostawca.Koncesja != null ? dostawca.Koncesja : "");
            xml.WriteEndElement();
            xml.WriteStartElement("id-dostawcy-ckd");
            // A null central supplier id is written as 0. The parser maps 0 back to null, so null
            // survives a round trip, and a stored 0 also comes back as null.
            if (dostawca.IdDostawcyCentralnego != null)
            {
                xml.WriteValue(dostawca.IdDostawcyCentralnego);
            }
            else
            {
                xml.WriteValue(0);
            }
            xml.WriteEndElement();
            xml.WriteStartElement("id-rej-medyczny");
            xml.WriteValue(dostawca.IdRejMedyczny != null ? dostawca.IdRejMedyczny : "");
            xml.WriteEndElement();
            xml.WriteStartElement("id-dostawcy-lokalnego");
            // Any value not greater than 0 is written as 0; for example, -3 becomes 0.
            if (dostawca.IdDostawcyLkd > 0) //0 oznacza, ze nie ustawiono
            {
                xml.WriteValue(dostawca.IdDostawcyLkd);
            }
            else
            {
                xml.WriteValue(0);
            }
            xml.WriteEndElement();
            // The last three children are optional: each element is written only when its value is
            // present.
            if (dostawca.WskaznikUsuniecia.HasValue)
            {
                xml.WriteStartElement("wskaznik-usuniecia");
                xml.WriteValue(dostawca.WskaznikUsuniecia.Value);
                xml.WriteEndElement();
            }
            // The parser has no case for this element or for koszt-log-zamowienia, so its default
            // branch steps over them and their values are not read back.
            if (dostawca.MinWartZamowienia != null)
            {
                xml.WriteStartElement("min-wart-zamowienia");
                xml.WriteValue(dostawca.MinWartZamowienia);
                xml.WriteEndElement();
            }
            if (dostawca.KosztLogZamowienia != null)
            {
                xml.WriteStartElement("koszt-log-zamowienia");
                xml.WriteValue(dostawca.KosztLogZamowienia);
                xml.WriteEndElement();
            }
            xml.WriteEndElement();
        }

        /// <summary>
        /// Record layout used by the import overload. It writes the same children as ZapiszDostawce
        /// in the same order but ends after wskaznik-usuniecia, so min-wart-zamowienia and
        /// koszt-log-zamowienia are never written.
        /// </summary>
        private void ZapiszDostawceRozszerzonego(OsozEdiDostawcaRozszerzony dostawca)
        {
            xml.WriteStartElement("kontrahent");
            xml.WriteStartElement("id-knt");
            xml.WriteValue(dostawca.IdDostawcy);
            xml.WriteEndElement();
            xml.WriteStartElement("nazwa");
            xml.WriteValue(dostawca.Nazwa != null ? dostawca.Nazwa : "");
            xml.WriteEndElement();
            xml.WriteStartElement("id-knt-ks");
            xml.WriteValue(dostawca.MitariaID != null ? dostawca.MitariaID : "");
            xml.WriteEndElement();
            xml.WriteStartElement("nip");
            xml.WriteValue(dostawca.NIP != null ? dostawca.NIP : "");
            xml.WriteEndElement();
            xml.WriteStartElement("regon");
            xml.WriteValue(dostawca.REGON != null ? dostawca.REGON : "");
            xml.WriteEndElement();
            xml.WriteStartElement("ulica");
            xml.WriteValue(dostawca.Ulica != null ? dostawca.Ulica : "");
            xml.WriteEndElement();
            xml.WriteStartElement("nr-domu");
            xml.WriteValue(dostawca.NRDOM);
            xml.WriteEndElement();
            xml.WriteStartElement("nr-lokalu");
            xml.WriteValue(dostawca.NRLOK != null ? dostawca.NRLOK : "");
            xml.WriteEndElement();
            xml.WriteStartElement("kod-pocztowy");
            xml.WriteValue(dostawca.KodPocztowy != null ? dostawca.KodPocztowy : "");
            xml.WriteEndElement();
            xml.WriteStartElement("miejscowosc");
            xml.WriteValue(dostawca.Miejscowosc != null ? dostawca.Miejscowosc : "");
            xml.WriteEndElement();
            xml.WriteStartElement("zezwolenie");
            xml.WriteValue(dostawca.Koncesja != null ? dostawca.Koncesja : "");
            xml.WriteEndElement();
            xml.WriteStartElement("id-dostawcy-ckd");
            if (dostawca.IdDostawcyCentralnego != null)
            {
                xml.WriteValue(dostawca.IdDostawcyCentralnego);
            }
            else
            {
                xml.WriteValue(0);
            }
            xml.WriteEndElement();
            xml.WriteStartElement("id-rej-medyczny");
            xml.WriteValue(dostawca.IdRejMedyczny != null ? dostawca.IdRejMedyczny : "");
            xml.WriteEndElement();
            xml.WriteStartElement("id-dostawcy-lokalnego");
            if (dostawca.IdDostawcyLkd > 0) //0 oznacza, ze nie ustawiono
            {
                xml.WriteValue(dostawca.IdDostawcyLkd);
            }
            else
            {
                xml.WriteValue(0);
            }
            xml.WriteEndElement();
            if (dostawca.WskaznikUsuniecia.HasValue)
            {
                xml.WriteStartElement("wskaznik-usuniecia");
                xml.WriteValue(dostawca.WskaznikUsuniecia.Value);
                xml.WriteEndElement();
            }
             xml.WriteEndElement();
        }

        /// <summary>
        /// Konstruktor generatora OSOZ EDI dla dostawców
        /// </summary>
        /// <param name="aWyj">Strumień wyjściowy</param>
        /// <param name="aInfo">Obiekt OsozEdiInfo z danymi nagłówkowymi dokumentu</param>
        /// <param name="aXslt">true - do podglądu w przeglądarce, false do wysłania</param>
        public OsozEdiDostawcaGenerator(Stream aWyj, Wspolne.OsozEdiInfo aInfo, bool aXslt = false)
        {
            // Both arguments are required; a null stream or header throws a plain Exception before
            // any writer exists.
            if (aWyj == null)
            {
                throw new Exception("Nie zainicjowano poprawnie strumienia");
            }
            wyj = aWyj;
            if (aInfo == null)
            {
                throw new Exception("Nie zainicjowano poprawnie obiektu OsozEdiInfo");
            }
            info = aInfo;
            // Xslt is only read while a Zapisz call runs, so it can still be changed through the
            // property after construction.
            Xslt = aXslt;

            XmlWriterSettings ustawienia = new XmlWriterSettings();
            // Indent together with NewLineOnAttributes gives multi-line output; for example, the
            // two root attributes each go on their own line.
            ustawienia.Indent = true;
            ustawienia.OmitXmlDeclaration = false;
            ustawienia.NewLineOnAttributes = true;
            ustawienia.ConformanceLevel = ConformanceLevel.Auto;
            // This encoding is used for the bytes and, through WebName, for the name written into
            // the declaration and xsl:output, so all three stay consistent.
            ustawienia.Encoding = Encoding.GetEncoding("windows-1250");
            xml = XmlWriter.Create(wyj, ustawienia);
        }

        /// <summary>
        /// Konstruktor generatora OSOZ EDI dla dostawców
        /// </summary>
        /// <param name="aInfo">Obiekt OsozEdiInfo z danymi nagłówkowymi dokumentu</param>
        /// <param name="aXslt">true - do podglądu w przeglądarce, false do wysłania</param>
        public OsozEdiDostawcaGenerator(Wspolne.OsozEdiInfo aInfo, bool aXslt = false)
        {
            if (aInfo == null)
            {
                throw new Exception("Nie zainicjowano poprawnie obiektu OsozEdiInfo");
            }
            info = aInfo;
            // Without a caller stream, output goes into an in-memory buffer reachable through
            // AsStream. After Zapisz, its position is at the end of the written bytes, so it must
            // be seeked to 0 before reading.
            wyj = new MemoryStream();
            Xslt = aXslt;

            XmlWriterSettings ustawienia = new XmlWriterSettings();
            ustawienia.Indent = true;
            ustawienia.OmitXmlDeclaration = false;
            ustawienia.NewLineOnAttributes = true;
            ustawienia.ConformanceLevel = ConformanceLevel.Auto;
            ustawienia.Encoding = Encoding.GetEncoding("windows-1250");
            xml = XmlWriter.Create(wyj, ustawienia);
        }

        /// <summary>
        /// Używana, żeby ustawić styl tylko przed wywołaniem funkcji Zapisz
        /// </summary>
        public bool Xslt { get; set; }

        /// <summary>
        /// Zapisuje dostawcę w formacie OSOZ EDI
        /// </summary>
        /// <param name="dostawca">Dostawca do zapisania</param>
        public void Zapisz(OsozEdiDostawcaRozszerzony dostawca)
        {
            // Writes a complete document with a single kontrahent, keeping the caller's IdDostawcy
            // unchanged.
            ZapiszPoczatekKomunikatu();
            ZapiszDostawce(dostawca);
            ZapiszKoniecKomunikatu();
        }

        /// <summary>
        /// A List argument binds to this overload rather than the IEnumerable one, so the suppliers
        /// keep their own IdDostawcy values; an empty list gives an empty kontrahenci element.
        /// </summary>
        public void Zapisz(List<OsozEdiDostawcaRozszerzony> dostawcy)
        {
            ZapiszPoczatekKomunikatu();
            foreach (OsozEdiDostawcaRozszerzony dostawca in dostawcy)
            {
                ZapiszDostawce(dostawca);
            }
            ZapiszKoniecKomunikatu();
        }
 
        public void Zapisz(Wspolne.OsozEdiDostawcaImport oedi)
        {
            ZapiszPoczatekKomunikatu(oedi);
            // Ids are renumbered from 1 in list order and written back into the supplier objects,
            // replacing any earlier value; for example, three suppliers get 1, 2 and 3.
            int id = 1;
            foreach (OsozEdiDostawcaRozszerzony dostawca in oedi.ListaDostawcow)
            {
                dostawca.IdDostawcy = id++;
                ZapiszDostawceRozszerzonego(dostawca);
            }
            ZapiszKoniecKomunikatu();
        }

        /// <summary>
        /// Used for arrays, queries and other sequences that are not a List. The sequence is
        /// enumerated once, and, unlike in the List overload, each supplier's IdDostawcy is
        /// replaced by its 1-based position.
        /// </summary>
        public void Zapisz(IEnumerable<OsozEdiDostawcaRozszerzony> dostawcy)
        {
            ZapiszPoczatekKomunikatu();
            int id = 1;
            foreach (OsozEdiDostawcaRozszerzony dostawca in dostawcy)
            {
                dostawca.IdDostawcy = id++;
                ZapiszDostawce(dostawca);
            }
            ZapiszKoniecKomunikatu();
        }

        /// <summary>
        /// Returns the output stream itself, either the caller's or the internal MemoryStream; this
        /// class flushes the XmlWriter but never closes it.
        /// </summary>
        public Stream AsStream { get { return wyj; } }
    }
}
