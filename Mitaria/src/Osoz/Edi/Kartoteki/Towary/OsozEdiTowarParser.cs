/*
 * Parses an XML product catalogue from a seekable stream into OsozEdiTowarRozszerzony records,
 * lazily and forward-only. The constructor makes one pass with its own reader to capture the info
 * header, then rewinds the stream and keeps a fresh reader. The enumerator and GetParametryImportu
 * share that reader, so each can only find elements the other has not already passed. GoToElement
 * is the common scanning step: callers move to a named element, then read its children in a fixed
 * order, and detect optional children by peeking at the current element name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Osoz.Edi.Wspolne;

namespace Osoz.Edi.Kartoteki.Towary
{
    public class OsozEdiTowarParser : IEnumerable<OsozEdiTowarRozszerzony>, Wspolne.IOsozEdiNaglowek
    {
        /// <summary>
        /// Namespace every element read must carry; ReadStartElement and ReadElementContentAs*
        /// throw XmlException when the local name or this namespace does not match.
        /// </summary>
        private const string XMLNS = "http://www.pharma-edi.example/osoz-edi";

        /// <summary>
        /// Created in the constructor for the header pass, then replaced by a second reader at the
        /// start of the stream; all later reads go through it.
        /// </summary>
        private XmlReader reader;
        /// <summary>
        /// Set only when ReadInfo finishes the whole header; stays null if no info element is
        /// found.
        /// </summary>
        private OsozEdiInfo info;

        /// <summary>
        /// Scans forward node by node and returns true when it stops on a start element with this
        /// qualified name. It reads at least once before checking, so a reader already on the
        /// target moves on to the next match. When nothing matches, the reader ends at end of input
        /// and the result is false unless the reader started on a match. Because reader.Name
        /// includes any prefix, a prefixed element does not match an unprefixed argument.
        /// </summary>
        private bool GoToElement(string elementName)
        {
            bool found = reader.NodeType == XmlNodeType.Element &&
                         reader.Name == elementName;
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element &&
                    reader.Name == elementName)
                {
                    found = true;
                    break;
                }
            }
            return found;
        }

        private void ReadInfo()
        {
            // Skips the XML declaration and other leading non-content nodes so the scan starts at
            // the root element.
            reader.MoveToContent();
            
            // The name check rejects a true result from GoToElement when the reader is no longer
            // resting on an info element.
            if (GoToElement("info") && reader.Name == "info")
            {
                // Consumes the info start tag so the reader sits on the first child. The children
                // must then follow in exactly the order read below, because each
                // ReadElementContentAsString throws on a different name and moves past the element
                // it reads.
                reader.ReadStartElement("info", XMLNS);

                // This local shadows the field, so a header that throws partway is never
                // published; the field is assigned only after the last system value.
                OsozEdiInfo info = new OsozEdiInfo();
                info.Wersja = reader.ReadElementContentAsString("wersja", XMLNS);
                info.Copyright = reader.ReadElementContentAsString("copyright", XMLNS);
                // The creation date is read and parsed into the property; a failed read is
                // swallowed.
                try
                {
                    // Parsed with the invariant culture so the result does not depend on the
                    // machine's regional settings.
                    info.DataUtworzenia = DateTime.Parse(reader.ReadElementContentAsString("data-utworzenia", XMLNS), System.Globalization.CultureInfo.InvariantCulture);
                }
                catch { }
                info.Komentarz = reader.ReadElementContentAsString("komentarz", XMLNS);
                info.TypDokumentu = reader.ReadElementContentAsString("typ-dokumentu", XMLNS);
                info.Guid = reader.ReadElementContentAsString("guid", XMLNS);

                // Enters the nested system element; neither its end tag nor the end of info is
                // read, because this reader is closed straight after the header pass.
                reader.ReadStartElement("system", XMLNS);
                info.System = new OsozEdiSystem();
                info.System.Symbol = reader.ReadElementContentAsString("symbol", XMLNS);
                info.System.Nazwa = reader.ReadElementContentAsString("nazwa", XMLNS);
                info.System.Producent = reader.ReadElementContentAsString("producent", XMLNS);
                info.System.Email = reader.ReadElementContentAsString("email", XMLNS);
                info.System.Wersja = reader.ReadElementContentAsString("wersja", XMLNS);
                this.info = info;
            }
        }

        /// <summary>
        /// Moves to the next towar start tag and builds one product from its children, or returns
        /// null when no towar follows, which ends enumeration. Required children are read
        /// unconditionally and throw XmlException if missing, renamed or out of order;
        /// ReadElementContentAsInt also throws on non-numeric text. The towar end tag is not
        /// consumed here: the next GoToElement call scans past it and past any trailing children
        /// not read below.
        /// </summary>
        OsozEdiTowarRozszerzony GetNext()
        {
            if (GoToElement("towar"))
            {
                reader.ReadStartElement("towar", XMLNS);
                OsozEdiTowarRozszerzony towar = new OsozEdiTowarRozszerzony()
                {
                    // oryginalnie
                    IdTowaru = reader.ReadElementContentAsInt("id-towaru", XMLNS),
                    Nazwa = reader.ReadElementContentAsString("nazwa", XMLNS),
                    Postac = reader.ReadElementContentAsString("postac", XMLNS),
                    Dawka = reader.ReadElementContentAsString("dawka", XMLNS),
                    Opakowanie = reader.ReadElementContentAsString("opakowanie", XMLNS),
                    IdTowaruKs = reader.ReadElementContentAsString("id-towaru-ks", XMLNS),
                    StawkaVat = reader.ReadElementContentAsString("stawka-vat", XMLNS),
                    PKWIU = reader.ReadElementContentAsString("pkwiu", XMLNS),
                    IdTowaruCkt = reader.ReadElementContentAsInt("id-towaru-ckt", XMLNS),
                    PodmiotOdpowiedzialny = reader.ReadElementContentAsString("podmiot-odpowiedzialny-nazwa", XMLNS),
                    PodmiotOdpowiedzialnyKraj = reader.ReadElementContentAsString("podmiot-odpowiedzialny-kraj", XMLNS),
                    NazwaMiedzynarodowa = reader.ReadElementContentAsString("nazwa-miedzynarodowa", XMLNS),
                    IdTowaruLkt = reader.ReadElementContentAsInt("id-towaru-lkt", XMLNS),
                    NrTowaruLkt = reader.ReadElementContentAsInt("nr-towaru-lkt", XMLNS),
                    NazwaHandlowa = reader.ReadElementContentAsString("nazwa-handlowa", XMLNS),
                    KodKreskowy = reader.ReadElementContentAsString("kod-kreskowy", XMLNS),
                    KodEan = reader.ReadElementContentAsString("kod-ean", XMLNS),

                    WskaznikUsuniecia = reader.ReadElementContentAsInt("wskaznik-usuniecia", XMLNS)
                };

                // z Atlasa
                towar.JednostkaMiary = reader.Name == "jednostka-miary" ? reader.ReadElementContentAsString("jednostka-miary", XMLNS) : "-";
                // Each optional child is read only when the reader is already on it; otherwise the
                // property gets a fallback and the reader stays put. Example: with cena-detal
                // absent and cena-zakup next, CenaDetal becomes 0 and CenaZak is read. An optional
                // child placed later than its expected slot is not recognised at that slot, so it
                // is either skipped or makes the next required read throw.
                towar.CenaDetal = reader.Name == "cena-detal" ? reader.ReadElementContentAsDouble("cena-detal", XMLNS) : 0;
                towar.CenaZak = reader.Name == "cena-zakup" ? reader.ReadElementContentAsDouble("cena-zakup", XMLNS) : 0;
                // ReadElementContentAsDateTime expects xs:dateTime text; an absent date becomes
                // DateTime.MinValue.
                towar.DataObowiazywania = reader.Name == "data-obowiazywania" ? reader.ReadElementContentAsDateTime("data-obowiazywania", XMLNS) : default(DateTime);
                towar.DomOdplatnosc = reader.Name == "dom-odplatnosc" ? reader.ReadElementContentAsString("dom-odplatnosc", XMLNS) : "-";
                towar.DopuszczeniaDS = reader.Name == "dopuszczenia-ds" ? reader.ReadElementContentAsString("dopuszczenia-ds", XMLNS) : "-";
                towar.DrogaPodania = reader.Name == "droga-podania" ? reader.ReadElementContentAsString("droga-podania", XMLNS) : "-";
                towar.Grupa = reader.Name == "grupa" ? reader.ReadElementContentAsInt("grupa", XMLNS) : 0;
                // IloscWOpakowaniu is nullable but receives 0, not null, when the element is
                // absent.
                towar.IloscWOpakowaniu = reader.Name == "ilosc-w-opakowaniu" ? reader.ReadElementContentAsDouble("ilosc-w-opakowaniu", XMLNS) : 0;
                towar.InfoLeku = reader.Name == "info-leku" ? reader.ReadElementContentAsString("info-leku", XMLNS) : "-";
                towar.JednIWO = reader.Name == "jedn-iwo" ? reader.ReadElementContentAsString("jedn-iwo", XMLNS) : "-";
                towar.JednMiaryLekospis = reader.Name == "jedn-miary-lekospis" ? reader.ReadElementContentAsString("jedn-miary-lekospis", XMLNS) : "-";
                towar.JednOpakZbiorcze = reader.Name == "jedn-opak-zbiorcze" ? reader.ReadElementContentAsString("jedn-opak-zbiorcze", XMLNS) : "-";
                towar.Kraj = reader.Name == "kraj" ? reader.ReadElementContentAsString("kraj", XMLNS) : "-";
                towar.DataObowRefundacjiDo = reader.Name == "data-obow-refundacji-do" ? reader.ReadElementContentAsDateTime("data-obow-refundacji-do", XMLNS) : default(DateTime);
                towar.DataObowRefundacjiOd = reader.Name == "data-obow-refundacji-od" ? reader.ReadElementContentAsDateTime("data-obow-refundacji-od", XMLNS) : default(DateTime);
                towar.Limit = reader.Name == "limit" ? reader.ReadElementContentAsDouble("limit", XMLNS) : 0;
                towar.MnoznikNWP = reader.Name == "mnoznik-nwp" ? reader.ReadElementContentAsDouble("mnoznik-nwp", XMLNS) : 0;
                towar.MnoznikNWZ = reader.Name == "mnoznik-nwz" ? reader.ReadElementContentAsDouble("mnoznik-nwz", XMLNS) : 0;
                towar.MnoznikNZO = reader.Name == "mnoznik-nzo" ? reader.ReadElementContentAsDouble("mnoznik-nzo", XMLNS) : 0;
                towar.NZOpakNWP = reader.Name == "nz-opak-nwp" ? reader.ReadElementContentAsString("nz-opak-nwp", XMLNS) : "-";
                towar.NZOpakNWZ = reader.Name == "nz-opak-nwz" ? reader.ReadElementContentAsString("nz-opak-nwz", XMLNS) : "-";
                towar.NZOpakowanie = reader.Name == "nz-opakpwanie" ? reader.ReadElementContentAsString("nz-opakpwanie", XMLNS) : "-";
                towar.Ostrzezenia = reader.Name == "ostrzezenia" ? reader.ReadElementContentAsString("ostrzezenia", XMLNS) : "-";
                towar.OstWlasne = reader.Name == "ost-wlasne" ? reader.ReadElementContentAsString("ost-wlasne", XMLNS) : "-";
                towar.Przelicznik = reader.Name == "przelicznik" ? reader.ReadElementContentAsDouble("przelicznik", XMLNS) : 0;
                towar.TypyWskazniki = reader.Name == "typy-wskazniki" ? reader.ReadElementContentAsString("typy-wskazniki", XMLNS) : "-";
                // Patient payments fall back to -1 rather than 0, which keeps a missing amount
                // distinguishable from a supplied zero.
                towar.ZaplataPacjenta30 = reader.Name == "zaplata-pacjenta-30" ? reader.ReadElementContentAsDouble("zaplata-pacjenta-30", XMLNS) : -1;
                towar.ZaplataPacjenta50 = reader.Name == "zaplata-pacjenta-50" ? reader.ReadElementContentAsDouble("zaplata-pacjenta-50", XMLNS) : -1;
                towar.ZaplataPacjentaB = reader.Name == "zaplata-pacjenta-b" ? reader.ReadElementContentAsDouble("zaplata-pacjenta-b", XMLNS) : -1;
                towar.ZaplataPacjentaR = reader.Name == "zaplata-pacjenta-r" ? reader.ReadElementContentAsDouble("zaplata-pacjenta-r", XMLNS) : -1;
                // Multipliers fall back to 1, so multiplying by an absent one leaves a value
                // unchanged.
                towar.MnoznikApt = reader.Name == "mnoznik-apt" ? reader.ReadElementContentAsDouble("mnoznik-apt", XMLNS) : 1;
                towar.MnoznikLekospis = reader.Name == "mnoznik-lekospis" ? reader.ReadElementContentAsDouble("mnoznik-lekospis", XMLNS) : 1;
                towar.Marza = reader.Name == "marza" ? reader.ReadElementContentAsDouble("marza", XMLNS) : 0;
                // ReadElementContentAsBoolean accepts the xs:boolean forms true, false, 1 and 0.
                towar.CzyRaportowacDoZSMOPL = reader.Name == "czy-raportowac-do-zsmopl" ? reader.ReadElementContentAsBoolean("czy-raportowac-do-zsmopl", XMLNS) : false;

                // z atlasa v8.11.1

                towar.NrPotwNaImportDocel = reader.ReadElementContentAsString("nr-potw-na-import-docel", XMLNS);
                towar.ZamCentr = reader.Name == "zam-centr" ? reader.ReadElementContentAsInt("zam-centr", XMLNS) : 0;
                // Like nr-potw-na-import-docel above, kod-cn, kod-gtu and
                // wyrob-medyczny-jednostka-notyfikacyjna are read without a name check, so a
                // product lacking any of them makes GetNext throw.
                towar.KODCN = reader.ReadElementContentAsString("kod-cn", XMLNS);
                towar.KodGTU = reader.ReadElementContentAsString("kod-gtu", XMLNS);
                // Null when the category is absent. The three declaration and certificate dates
                // after it fall back to DateTime.MinValue, not null, even though their properties
                // are nullable.
                towar.WMedKategoria = reader.Name == "wyrob-medyczny-kategoria" ? reader.ReadElementContentAsInt("wyrob-medyczny-kategoria", XMLNS) : (int?)null;
                towar.WMedDataWydaniaDeklaracji = reader.Name == "wyrob-medyczny-data-wydania-deklaracji" ? reader.ReadElementContentAsDateTime("wyrob-medyczny-data-wydania-deklaracji", XMLNS) : default(DateTime);
                towar.WMedDataWaznosciDeklaracji = reader.Name == "wyrob-medyczny-data-waznosci-deklaracji" ? reader.ReadElementContentAsDateTime("wyrob-medyczny-data-waznosci-deklaracji", XMLNS) : default(DateTime);
                towar.WMedDataWaznosciCertyfikatu = reader.Name == "wyrob-medyczny-data-waznosci-certyfikatu" ? reader.ReadElementContentAsDateTime("wyrob-medyczny-data-waznosci-certyfikatu", XMLNS) : default(DateTime);
                towar.WMedJednostkaNotyfikacyjna = reader.ReadElementContentAsString("wyrob-medyczny-jednostka-notyfikacyjna", XMLNS);
                towar.PodstawaPrawnaStawkiZw = reader.Name == "podstawa-prawna-stawki-zw" ? reader.ReadElementContentAsString("podstawa-prawna-stawki-zw", XMLNS) : null;
                towar.BlokadaPodzialuOpakowania = reader.Name == "blokada-podzialu-opakowania" ? reader.ReadElementContentAsInt("blokada-podzialu-opakowania", XMLNS) : 0;
                towar.SurowiecId = reader.Name == "surowiec-id" ? reader.ReadElementContentAsString("surowiec-id", XMLNS) : null;
                // ReadElementContentAsDecimal follows XML number rules, so the text must use a dot
                // as the decimal separator.
                towar.SurowiecLimit = reader.Name == "surowiec-limit" ? reader.ReadElementContentAsDecimal("surowiec-limit", XMLNS) : (decimal?)null;

                return towar;
            }
            return null;
        }

        /// <summary>
        /// Requires a seekable stream, because the header pass is followed by a rewind. Closing the
        /// first reader leaves the stream open, since XmlReaderSettings.CloseInput defaults to
        /// false. The second reader starts again at the document start, so later scans pass over
        /// the info header a second time. Comments and insignificant whitespace are dropped so the
        /// positional reads in ReadInfo and GetNext land on elements.
        /// </summary>
        public OsozEdiTowarParser(Stream input)
        {
            reader = XmlReader.Create(input, new XmlReaderSettings() { IgnoreComments = true, IgnoreWhitespace = true });
            ReadInfo();
            reader.Close();
            input.Seek(0, SeekOrigin.Begin);
            reader = XmlReader.Create(input, new XmlReaderSettings() { IgnoreComments = true, IgnoreWhitespace = true });
        }

        /// <summary>
        /// The iterator body runs lazily: nothing is read until the first MoveNext. It moves to
        /// towary, then yields products until GetNext returns null, which leaves the reader at end
        /// of input. If towary is missing, the scan reaches the end and nothing is yielded. A
        /// second enumeration on the same parser finds nothing, because the shared reader cannot go
        /// back.
        /// </summary>
        public IEnumerator<OsozEdiTowarRozszerzony> GetEnumerator()
        {
            GoToElement("towary");
            OsozEdiTowarRozszerzony towar = null;
            while ((towar = GetNext()) != null)
            {
                yield return towar;
            }
        }

        /// <summary>
        /// Non-generic form required by IEnumerable; it delegates to the generic iterator.
        /// </summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Returns the header captured in the constructor, or throws when the input had no info
        /// element.
        /// </summary>
        public OsozEdiInfo DajOsozEdiInfo()
        {
            if (info == null)
            {
                throw new Exception("Nagłowek dokumentu nie został odczytany");
            }
            return info;
        }
        /// <summary>
        /// Scans forward from the shared reader's current position and returns null if
        /// parametry-importu is not found; the reader is then left at end of input. Both children
        /// are required and read in order, and a missing one throws XmlException. Whether to call
        /// this before or after enumerating products depends on where the element sits in the
        /// document, since an element already passed cannot be reached.
        /// </summary>
        public ParametryImportu GetParametryImportu()
        {
            if (!GoToElement("parametry-importu")) return null;
            ParametryImportu par = new ParametryImportu();
            reader.ReadStartElement("parametry-importu", XMLNS);
            par.DaneZrodlowe = reader.ReadElementContentAsInt("dane-zrodlowe", XMLNS);
            //z atlasa v8.11.1
            par.IdOperatora = reader.ReadElementContentAsInt("id-operatora", XMLNS);
            return par;
        }
    }

    /// <summary>
    /// Holds the two integers that GetParametryImportu reads from parametry-importu.
    /// </summary>
    public class ParametryImportu
    {
        public int DaneZrodlowe { get; set; }
        public int IdOperatora { get; set; }
    }

    /// <summary>
    /// Product record filled by GetNext. Many properties carry the parser's fallbacks ("-", 0, -1,
    /// 1 or DateTime.MinValue) when their element is absent from the XML.
    /// </summary>
    public class OsozEdiTowarRozszerzony : OsozEdiTowar
    {
        /// <summary>
        /// id towaru w MediAptece
        /// </summary>
        public int IdTowaruLkt { get; set; }

        /// <summary>
        /// numer towaru w MediAptece
        /// </summary>
        public int NrTowaruLkt { get; set; }

        /// <summary>
        /// nazwa handlowa towaru
        /// </summary>
        public string NazwaHandlowa { get; set; }

        public string KodKreskowy { get; set; }

        public string KodEan { get; set; }

        /// <summary>
        /// Wskaźnik usunięcia (0 - aktywny)
        /// </summary>
        public int WskaznikUsuniecia { get; set; }

        /// <summary>
        /// cena detaliczna
        /// </summary>
        public double CenaDetal { get; set; }

        /// <summary>
        /// cena zakupu
        /// </summary>
        public double CenaZak { get; set; }

        /// <summary>
        /// Data dla której obowiązują ceny towaru
        /// </summary>
        public DateTime DataObowiazywania { get; set; }

        public DateTime DataObowRefundacjiDo { get; set; }

        public DateTime DataObowRefundacjiOd { get; set; }

        public string DomOdplatnosc { get; set; }

        public string DrogaPodania { get; set; }

        public int Grupa { get; set; }

        public double? IloscWOpakowaniu { get; set; }

        public string JednMiaryLekospis { get; set; }

        public string JednIWO { get; set; }

        public string JednOpakZbiorcze { get; set; }

        public string Kraj { get; set; }

        /// <summary>
        /// 0 - nie; 1 - tak
        /// </summary>
        public bool LekWKN { get; set; }

        public int BlokadaPodzialuOpakowania { get; set; }

        public double Limit { get; set; }

        public string DopuszczeniaDS { get; set; }

        /// <summary>
        /// mnoznik NWP
        /// </summary>
        public double MnoznikNWP { get; set; }

        /// <summary>
        /// mnoznik NWZ
        /// </summary>
        public double MnoznikNWZ { get; set; }

        /// <summary>
        /// mnoznik miedzy NZ a opakowaniem
        /// </summary>
        public double MnoznikNZO { get; set; }

        public string NZOpakNWP { get; set; }

        public string NZOpakNWZ { get; set; }

        public string NZOpakowanie { get; set; }

        public string Ostrzezenia { get; set; }

        public string OstWlasne { get; set; }

        public string TypyWskazniki { get; set; }

        public string InfoLeku { get; set; }

        public double Przelicznik { get; set; }

        /// <summary>
        /// GetNext stores -1 here when the element is absent, as it does for the other three
        /// ZaplataPacjenta values.
        /// </summary>
        public double ZaplataPacjenta30 { get; set; }

        public double ZaplataPacjenta50 { get; set; }

        public double ZaplataPacjentaB { get; set; }

        public double ZaplataPacjentaR { get; set; }

        /// <summary>
        /// GetNext stores 1 here when the element is absent, as it does for MnoznikLekospis.
        /// </summary>
        public double MnoznikApt { get; set; }

        public double MnoznikLekospis { get; set; }

        public double Marza { get; set; }

        public bool CzyRaportowacDoZSMOPL { get; set; }


        // z atlasa 8.11.1

        #region v8.11.1

        public string NrPotwNaImportDocel { get; set; }

        public string KODCN { get; set; }

        public string KodGTU { get; set; }

        public int? WMedKategoria { get; set; }

        /// <summary>
        /// GetNext stores DateTime.MinValue here, not null, when the element is absent.
        /// </summary>
        public DateTime? WMedDataWydaniaDeklaracji { get; set; }

        public DateTime? WMedDataWaznosciDeklaracji { get; set; }

        public DateTime? WMedDataWaznosciCertyfikatu { get; set; }

        public string WMedJednostkaNotyfikacyjna { get; set; }

        public string PodstawaPrawnaStawkiZw { get; set; }

        public string SurowiecId { get; set; }

        public decimal? SurowiecLimit { get; set; }

        // v8.27.1
        public bool? BlokadaMnoznikLekospis { get; set; }

        #endregion // v8.11.1

        /// <summary>
        /// Builds a tab-separated label; for example, IdTowaru 17 and NazwaHandlowa X give "[17]",
        /// a tab, then "X".
        /// </summary>
        public override string ToString()
        {
            return String.Format("[{0}]\t{1}", IdTowaru, NazwaHandlowa);
        }
    }
}
