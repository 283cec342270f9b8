/*
 * Reads an OSOZ EDI supplier document from a seekable stream with a forward-only XmlReader. The
 * constructor makes two passes: the first reads only the info header into info, then the stream is
 * rewound and a fresh reader is created. Enumerating the parser scans to kontrahenci and lazily
 * builds one supplier per kontrahent element. In doing so it turns empty strings and a 0 central
 * id back into null, mirroring how the generator writes absent values. GetParametryImportu and the
 * enumerator move the same reader, so the import parameters must be read first, and a finished
 * enumeration does not start over.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using Osoz.Edi.Wspolne;

namespace Osoz.Edi.Kartoteki.Dostawcy
{
    /// <summary>
    /// Parser dla kartotekowych dostawców OSOZ-EDI.
    /// </summary>
    public class OsozEdiDostawcaParser: IEnumerable<OsozEdiDostawcaRozszerzony>, IOsozEdiNaglowek
    {
        private const string XMLNS = @"http://www.edi-format.example/osoz-edi";

        /// <summary>
        /// Second-pass reader shared by GetEnumerator, GetNext, GoToElement and
        /// GetParametryImportu; every call moves it forward and nothing rewinds it.
        /// </summary>
        private XmlReader reader;
        /// <summary>
        /// Stays null until ReadInfo finds an info element; DajOsozEdiInfo throws while it is null.
        /// </summary>
        private OsozEdiInfo info;

        /// <summary>
        /// Odnajduje we wskazany element o podanej nazwie
        /// </summary>
        /// <param name="elementName">nazwa elementu</param>
        /// <returns>true - gdy element zostanie odnaleziony, false - gdy element nie zostanie odnaleziony</returns>
        private bool GoToElement(string elementName)
        {
            // Matching uses reader.Name, the qualified name, and does not check the namespace. A
            // reader already on a matching element counts as a hit, yet the loop below still reads
            // on to the next match or to the end.
            bool naglowek = (reader.NodeType == XmlNodeType.Element) && (reader.Name == elementName);

            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element && reader.Name == elementName)
                {
                    naglowek = true;
                    break;
                }
            }

            // False means the reader hit end of input without a match, which leaves it at the end,
            // so later searches also fail.
            return naglowek;
        }

        /// <summary>
        /// Odczytuje informacje o dokumencie
        /// </summary>
        private void ReadInfo()
        {
            // Skips the declaration and processing instructions, such as the stylesheet
            // instruction in the generator's XSLT output, to reach the first element.
            reader.MoveToContent();

            if (GoToElement("info"))
            {
                if (reader.Name == "info")
                {
                    // ReadStartElement and the named ReadElementContentAsString calls check both
                    // local name and namespace and must meet the elements in exactly the
                    // generator's order; any mismatch throws XmlException out of the constructor.
                    reader.ReadStartElement("info", XMLNS);

                    OsozEdiInfo odczytaneInfo = new OsozEdiInfo();

                    odczytaneInfo.Wersja = reader.ReadElementContentAsString("wersja", XMLNS);
                    odczytaneInfo.Copyright = reader.ReadElementContentAsString("copyright", XMLNS);
                    try
                    {
                        // The creation date is read and parsed into the stored value. If the element is missing, the
                        // exception is swallowed and reading continues from the same place.
                        string dataUtworzenia = reader.ReadElementContentAsString("data-utworzenia", XMLNS);
                        odczytaneInfo.DataUtworzenia = DateTime.Parse(dataUtworzenia, CultureInfo.InvariantCulture);
                    }
                    catch { }
                    odczytaneInfo.Komentarz = reader.ReadElementContentAsString("komentarz", XMLNS);
                    odczytaneInfo.TypDokumentu = reader.ReadElementContentAsString("typ-dokumentu", XMLNS);
                    odczytaneInfo.Guid = reader.ReadElementContentAsString("guid", XMLNS);
                    // Only the start of system is consumed; this reader is closed afterwards, so
                    // the remaining end tags are never read.
                    reader.ReadStartElement("system", XMLNS);
                    odczytaneInfo.System = new OsozEdiSystem();
                    odczytaneInfo.System.Symbol = reader.ReadElementContentAsString("symbol", XMLNS);
                    odczytaneInfo.System.Nazwa = reader.ReadElementContentAsString("nazwa", XMLNS);
                    odczytaneInfo.System.Producent = reader.ReadElementContentAsString("producent", XMLNS);
                    odczytaneInfo.System.Email = reader.ReadElementContentAsString("email", XMLNS);
                    odczytaneInfo.System.Wersja = reader.ReadElementContentAsString("wersja", XMLNS);

                    this.info = odczytaneInfo;
                }
            }
        }
        /// <summary>
        /// Pobiera dostawcę - kontrahenta.
        /// </summary>
        /// <returns></returns>
        private OsozEdiDostawcaRozszerzony GetNext()
        {
            // Searches forward from the reader's current position, so each call picks up the
            // kontrahent after the one the previous call ended on. It returns null at end of
            // input, for example on a second enumeration.
            if (GoToElement("kontrahent"))
            {

                OsozEdiDostawcaRozszerzony kontrahent = new OsozEdiDostawcaRozszerzony();

                // Stays true until a Read call reports end of input, which stops the loop even
                // without a closing kontrahent tag.
                bool koniecDostawcy = true;

                do
                {
                    if (reader.IsStartElement())
                    {
                        // Each ReadElementContentAs call consumes the whole child element and
                        // leaves the reader on the next node, so these cases need no extra Read.
                        switch (reader.Name)
                        {
                            case "id-knt":
                                // Typed reads throw when the content is not a valid integer, for
                                // example an empty id-knt.
                                kontrahent.IdDostawcy = reader.ReadElementContentAsInt();
                                break;
                            case "nazwa":
                                kontrahent.Nazwa = reader.ReadElementContentAsString();
                                break;
                            case "id-knt-ks":
                                kontrahent.MitariaID = reader.ReadElementContentAsString();
                                break;
                            case "nip":
                                kontrahent.NIP = reader.ReadElementContentAsString();
                                break;
                            case "regon":
                                kontrahent.REGON = reader.ReadElementContentAsString();
                                break;
                            case "ulica":
                                kontrahent.Ulica = reader.ReadElementContentAsString();
                                break;
                            case "nr-domu":
                                kontrahent.NRDOM = reader.ReadElementContentAsString();
                                break;
                            case "nr-lokalu":
                                kontrahent.NRLOK = reader.ReadElementContentAsString();
                                break;
                            case "kod-pocztowy":
                                kontrahent.KodPocztowy = reader.ReadElementContentAsString();
                                break;
                            case "miejscowosc":
                                kontrahent.Miejscowosc = reader.ReadElementContentAsString();
                                break;
                            case "zezwolenie": // Koncesja
                                kontrahent.Koncesja = reader.ReadElementContentAsString();
                                break;
                            case "id-dostawcy-ckd":
                                kontrahent.IdDostawcyCentralnego = reader.ReadElementContentAsInt();
                                break;
                            case "id-rej-medyczny":
                                kontrahent.IdRejMedyczny = reader.ReadElementContentAsString();
                                break;
                            case "id-dostawcy-lokalnego":
                                kontrahent.IdDostawcyLkd = reader.ReadElementContentAsInt();
                                break;
                            case "wskaznik-usuniecia":
                                kontrahent.WskaznikUsuniecia = reader.ReadElementContentAsInt();
                                break;
                            // The kontrahent start tag itself and any unknown element land here.
                            // Read steps one node inward, and the else branch below then skips an
                            // unknown element's text and end tag node by node.
                            default:
                                koniecDostawcy = reader.Read();
                                break;
                        }
                    }
                    else if (((reader.NodeType == XmlNodeType.EndElement)) && (reader.Name == "kontrahent"))
                    {
                        break;
                    }
                    else
                    {
                        koniecDostawcy = reader.Read();
                    }
                } while (koniecDostawcy);
                // Reverses the generator's placeholders: a 0 central id and empty strings become
                // null again. Nazwa is left as read, so a missing name stays an empty string.
                if (kontrahent.IdDostawcyCentralnego == 0)
                {
                    kontrahent.IdDostawcyCentralnego = null;
                }
                if (kontrahent.MitariaID == "")
                {
                    kontrahent.MitariaID = null;
                }
                if (kontrahent.NIP == "")
                {
                    kontrahent.NIP = null;
                }
                if (kontrahent.REGON == "")
                {
                    kontrahent.REGON = null;
                }
                if (kontrahent.Koncesja == "")
                {
                    kontrahent.Koncesja = null;
                }
                if (kontrahent.IdRejMedyczny == "")
                {
                    kontrahent.IdRejMedyczny = null;
                }
                if (kontrahent.Miejscowosc == "")
                {
                    kontrahent.Miejscowosc = null;
                }
                if (kontrahent.KodPocztowy == "")
                {
                    kontrahent.KodPocztowy = null;
                }
                if (kontrahent.Ulica == "")
                {
                    kontrahent.Ulica = null;
                }
                if (kontrahent.NRDOM == "")
                {
                    kontrahent.NRDOM = null;
                }
                if (kontrahent.NRLOK == "")
                {
                    kontrahent.NRLOK = null;
                }
                return kontrahent;
            }
            return null;
        }

        /// <summary>
        /// Inicjuje parser OSOZ EDI dla dostawców.
        /// </summary>
        /// <param name="input">Strumień danych wejściowych</param>
        public OsozEdiDostawcaParser(Stream input)
        {
            // IgnoreWhitespace drops the indentation the generator writes, so the Read-based loops
            // see only elements, text and end tags.
            reader = XmlReader.Create(input, new XmlReaderSettings() { IgnoreComments = true, IgnoreWhitespace = true});
            ReadInfo();
            // Closing this reader leaves input open, because XmlReaderSettings.CloseInput defaults
            // to false; that is what makes the seek below possible, and a non-seekable stream
            // throws there.
            reader.Close();
            input.Seek(0, SeekOrigin.Begin);
            // The fresh reader starts from the first byte, so the enumerator and
            // GetParametryImportu search the whole document again, info included.
            reader = XmlReader.Create(input, new XmlReaderSettings() { IgnoreComments = true, IgnoreWhitespace = true});
        }

        public IEnumerator<OsozEdiDostawcaRozszerzony> GetEnumerator()
        {
            // Moves the reader to kontrahenci. If that element is absent, the reader ends at end
            // of input and GetNext returns null at once, giving an empty sequence.
            GoToElement("kontrahenci");

            OsozEdiDostawcaRozszerzony dostawca = null;

            while ((dostawca = GetNext()) != null)
            {
                yield return dostawca;                
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Returns the header read in the constructor's first pass; the result does not depend on
        /// the second reader's position.
        /// </summary>
        public OsozEdiInfo DajOsozEdiInfo()
        {
            if (info == null)
            {
                throw new Exception("Nagłowek dokumentu nie został odczytany");
            }
            else
            {
                return info;
            }
        }

        public ParametryImportu GetParametryImportu()
        {
            // Must be called before enumerating, because parametry-importu comes before
            // kontrahenci and, once the reader is past it, the search runs to the end and returns
            // null. For documents without this block the search also consumes the whole input,
            // leaving nothing to enumerate.
            if (GoToElement("parametry-importu"))
            {
                ParametryImportu par = new ParametryImportu();
                reader.ReadStartElement("parametry-importu", XMLNS);
                par.DaneZrodlowe = reader.ReadElementContentAsInt("dane-zrodlowe", XMLNS);
                par.IdOperatora = reader.ReadElementContentAsInt("id-operatora", XMLNS);
                return (par);
            }
            else
            {
                return null;
            }
        }
        

    }

    /// <summary>
    /// Holds the two integers read from parametry-importu, matching the values that the generator's
    /// import overload writes.
    /// </summary>
    public class ParametryImportu
    {
        public int DaneZrodlowe { get; set; }
        public int IdOperatora { get; set; }
    }
}
