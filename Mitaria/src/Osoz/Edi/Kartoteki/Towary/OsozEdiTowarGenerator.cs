/*
 * Serializes product records into an XML message under one namespace, encoded as windows-1250. The
 * output goes either to a stream the caller supplies or to an internal MemoryStream that is read
 * back through AsStream. Every public Zapisz overload runs the same three steps on the shared
 * XmlWriter. First a header: the root dokumenty element, info and system blocks (plus import
 * parameters for the import overload) and an open towary element. Then one towar element per
 * product, and finally both elements are closed and the writer flushed. When Xslt is on, plain
 * text is written straight to the underlying stream before and after the XmlWriter output,
 * wrapping the message in an xsl:stylesheet element.
 */
using System;
using System.Collections.Generic;
using System.IO;

using System.Text;
using System.Xml;

using Osoz.Edi.Wspolne;

namespace Osoz.Edi.Kartoteki.Towary
{
    public class OsozEdiTowarGenerator
    {
        /// <summary>
        /// Namespace of every element written. The XSLT prologue binds the ksx prefix to the same
        /// URI, so the two must change together.
        /// </summary>
        private const string XML_NS = "http://www.pharma-edi.example/osoz-edi";

        /// <summary>
        /// Created once in the constructor over wyj and shared by all write steps. Its
        /// Settings.Encoding also sets the encoding of the raw XSLT text and the encoding names
        /// written into it.
        /// </summary>
        private XmlWriter xml;
        /// <summary>
        /// Receives both the XmlWriter output and the raw XSLT text, so each side's writes must be
        /// flushed before the other writes, or the parts end up out of order.
        /// </summary>
        private Stream wyj;
        /// <summary>
        /// Header metadata, checked for null in the constructors and read only while writing the
        /// info and system blocks.
        /// </summary>
        private OsozEdiInfo info;

        /// <summary>
        /// Opens a message in this order: a prologue (a plain declaration or the XSLT wrapper), the
        /// root element, the info block with its nested system block, and finally an open towary
        /// element that ZapiszKoniecKomunikatu closes.
        /// </summary>
        private void ZapiszPoczatekKomunikatu()
        {
            if (Xslt)
            {
                // This StreamWriter bypasses the XmlWriter and writes directly into wyj, in the
                // same encoding so both parts of the output decode alike. It is flushed but not
                // disposed, because disposing a StreamWriter also closes the stream it wraps, and
                // the XmlWriter still writes to that stream.
                StreamWriter stylesheet = new StreamWriter(wyj, xml.Settings.Encoding);
                stylesheet.WriteLine("<?xml version=\"1.0\" encoding=\"" + xml.Settings.Encoding.WebName + "\"?>");
                // Points the stylesheet processing instruction at the document itself, whose root
                // is the xsl:stylesheet element opened on the next lines.
                stylesheet.WriteLine("<?xml-stylesheet type=\"text/xsl\" href=\"#\"?>");
                stylesheet.WriteLine("<xsl:stylesheet version=\"1.0\"");
                stylesheet.WriteLine("  xmlns:xsl=\"http://www.w3.org/1999/XSL/Transform\"");
                stylesheet.WriteLine("  xmlns:ksx=\"http://www.pharma-edi.example/osoz-edi\"");
                stylesheet.WriteLine("  xmlns:ds=\"http://www.w3.org/2000/09/xmldsig#\">");
                // Ends the raw prologue. The XmlWriter's dokumenty element then follows inside the
                // still-open xsl:stylesheet element, whose closing tag comes from
                // ZapiszKoniecKomunikatu.
                stylesheet.WriteLine("<xsl:output encoding=\"" + xml.Settings.Encoding.WebName + "\" indent=\"no\" method=\"html\"></xsl:output>");
                // Flushing here puts the prologue into wyj before the XmlWriter writes anything
                // into the same stream.
                stylesheet.Flush();
            }
            else
            {
                // Only this branch writes a declaration through the writer. The XSLT branch's raw
                // text already starts with one, and a second declaration would make the output
                // malformed.
                xml.WriteProcessingInstruction("xml", "version=\"1.0\" encoding=\"" + xml.Settings.Encoding.WebName + "\"");
            }
            // The root element is written in XML_NS, which becomes the default namespace, so the
            // unprefixed child elements written afterwards inherit it.
            xml.WriteStartElement("dokumenty", XML_NS);
            // Declares the xsi prefix on the root, so the schemaLocation attribute on the next
            // line is written as xsi:schemaLocation instead of under a generated prefix.
            xml.WriteAttributeString("xmlns", "xsi", null, "http://www.w3.org/2001/XMLSchema-instance");
            xml.WriteAttributeString("schemaLocation", "http://www.w3.org/2001/XMLSchema-instance", "https://www.pharma-edi.example/osoz-edi/osoz-edi.xsd");

            // info
            xml.WriteStartElement("info");
            xml.WriteElementString("wersja", info.Wersja);
            xml.WriteElementString("copyright", info.Copyright);
            // Creation time written as the date, a T separator and the time to whole seconds, with
            // no fraction and no time-zone suffix.
            xml.WriteElementString("data-utworzenia", info.DataUtworzenia.ToString("yyyy-MM-ddTHH:mm:ss"));
            xml.WriteElementString("komentarz", info.Komentarz);
            xml.WriteElementString("typ-dokumentu", info.TypDokumentu);
            xml.WriteElementString("guid", info.Guid);

            xml.WriteStartElement("system");
            xml.WriteElementString("symbol", info.System.Symbol);
            xml.WriteElementString("nazwa", info.System.Nazwa);
            xml.WriteElementString("producent", info.System.Producent);
            xml.WriteElementString("email", info.System.Email);
            xml.WriteElementString("wersja", info.System.Wersja);
            xml.WriteEndElement(); // system
            xml.WriteEndElement(); // info

            // Left open so that each ZapiszTowar or ZapiszTowarRozszerzony call adds a child to
            // it.
            xml.WriteStartElement("towary");
        }

        /// <summary>
        /// Writes the same header as the parameterless overload, plus a parametry-importu block
        /// carrying the source data and operator id from oeti. Only the import Zapisz overload
        /// calls it, so any change to the shared header parts must be made in both methods.
        /// </summary>
        private void ZapiszPoczatekKomunikatu(OsozEdiTowarImport oeti)
        {
            if (Xslt)
            {
                StreamWriter stylesheet = new StreamWriter(wyj, xml.Settings.Encoding);
                stylesheet.WriteLine("<?xml version=\"1.0\" encoding=\"" + xml.Settings.Encoding.WebName + "\"?>");
                stylesheet.WriteLine("<?xml-stylesheet type=\"text/xsl\" href=\"#\"?>");
                stylesheet.WriteLine("<xsl:stylesheet version=\"1.0\"");
                stylesheet.WriteLine("  xmlns:xsl=\"http://www.w3.org/1999/XSL/Transform\"");
                stylesheet.WriteLine("  xmlns:ksx=\"http://www.pharma-edi.example/osoz-edi\"");
                stylesheet.WriteLine("  xmlns:ds=\"http://www.w3.org/2000/09/xmldsig#\">");
                stylesheet.WriteLine("<xsl:output encoding=\"" + xml.Settings.Encoding.WebName + "\" indent=\"no\" method=\"html\"></xsl:output>");
                stylesheet.Flush();
            }
            else
            {
                xml.WriteProcessingInstruction("xml", "version=\"1.0\" encoding=\"" + xml.Settings.Encoding.WebName + "\"");
            }
            xml.WriteStartElement("dokumenty", XML_NS);
            xml.WriteAttributeString("xmlns", "xsi", null, "http://www.w3.org/2001/XMLSchema-instance");
            xml.WriteAttributeString("schemaLocation", "http://www.w3.org/2001/XMLSchema-instance", "https://www.pharma-edi.example/osoz-edi/osoz-edi.xsd");

            // info
            xml.WriteStartElement("info");
            xml.WriteElementString("wersja", info.Wersja);
            xml.WriteElementString("copyright", info.Copyright);
            xml.WriteElementString("data-utworzenia", info.DataUtworzenia.ToString("yyyy-MM-ddTHH:mm:ss"));
            xml.WriteElementString("komentarz", info.Komentarz);
            xml.WriteElementString("typ-dokumentu", info.TypDokumentu);
            xml.WriteElementString("guid", info.Guid);

            xml.WriteStartElement("system");
            xml.WriteElementString("symbol", info.System.Symbol);
            xml.WriteElementString("nazwa", info.System.Nazwa);
            xml.WriteElementString("producent", info.System.Producent);
            xml.WriteElementString("email", info.System.Email);
            xml.WriteElementString("wersja", info.System.Wersja);
            xml.WriteEndElement(); // system

            xml.WriteEndElement(); // info

            // The import parameters come after info and before towary, so the order inside the
            // root is info, parametry-importu, towary.
            xml.WriteStartElement("parametry-importu");

            xml.WriteStartElement("dane-zrodlowe");
            xml.WriteValue(oeti.DaneZrodlowe);
            xml.WriteEndElement();

            xml.WriteStartElement("id-operatora");
            xml.WriteValue(oeti.IdOperatora);
            xml.WriteEndElement();

            xml.WriteEndElement(); // parametry-importu
            

            xml.WriteStartElement("towary");
        }

        /// <summary>
        /// Closes towary and dokumenty, flushes the writer and, in XSLT mode, appends the closing
        /// stylesheet tag. The flush must come first so the XmlWriter's buffered output lands in
        /// wyj before the raw tag, instead of the tag being written into the middle of it.
        /// </summary>
        private void ZapiszKoniecKomunikatu()
        {
            xml.WriteEndElement(); // towary
            xml.WriteEndElement(); // dokumenty

            xml.Flush();
            if (Xslt)
            {
                StreamWriter stylesheet = new StreamWriter(wyj, xml.Settings.Encoding);
                // The leading newline keeps the closing tag off the line of the last element
                // written.
                stylesheet.WriteLine("\n</xsl:stylesheet>");
                stylesheet.Flush();
            }
        }

        /// <summary>
        /// Writes the short product form: identifiers, descriptive texts, VAT, codes and a few
        /// multipliers. It takes the extended type but reads only this subset, so prices, refund
        /// data and medical-device fields are left out. Every Zapisz overload except the import one
        /// uses it.
        /// </summary>
        private void ZapiszTowar(OsozEdiTowarRozszerzony towar)
        {
            xml.WriteStartElement("towar");

            xml.WriteStartElement("id-towaru");
            xml.WriteValue(towar.IdTowaru);
            xml.WriteEndElement();

            xml.WriteStartElement("nazwa");
            // Null strings are written as empty elements, so every element of this form appears in
            // every towar, even without data.
            xml.WriteValue(towar.Nazwa ?? ""); // wym
            xml.WriteEndElement();

            xml.WriteStartElement("postac");
            xml.WriteValue(towar.Postac ?? ""); // wym
            xml.WriteEndElement();

            xml.WriteStartElement("dawka");
            xml.WriteValue(towar.Dawka ?? ""); // wym
            xml.WriteEndElement();

            xml.WriteStartElement("opakowanie");
            xml.WriteValue(towar.Opakowanie ?? ""); // wym
            xml.WriteEndElement();

            xml.WriteStartElement("id-towaru-ks");
            xml.WriteValue(towar.IdTowaruKs ?? ""); // wym
            xml.WriteEndElement();

            xml.WriteStartElement("stawka-vat");
            xml.WriteValue(towar.StawkaVat);
            xml.WriteEndElement();

            xml.WriteStartElement("pkwiu");
            xml.WriteValue(towar.PKWIU ?? ""); // wym
            xml.WriteEndElement();

            // wymagane, gdy w typie jest K
            xml.WriteStartElement("id-towaru-ckt");
            // A missing value is written as 0 instead of leaving the element out or empty.
            if (towar.IdTowaruCkt != null)
                xml.WriteValue(towar.IdTowaruCkt);
            else
                xml.WriteValue(0);
            xml.WriteEndElement();

            // wymagane, gdy w typie jest K
            xml.WriteStartElement("podmiot-odpowiedzialny-nazwa");
            xml.WriteValue(towar.PodmiotOdpowiedzialny ?? "");
            xml.WriteEndElement();

            // wymagane, gdy w typie jest K
            xml.WriteStartElement("podmiot-odpowiedzialny-kraj");
            xml.WriteValue(towar.PodmiotOdpowiedzialnyKraj ?? "");
            xml.WriteEndElement();

            // wymagane, gdy w typie jest K
            xml.WriteStartElement("nazwa-miedzynarodowa");
            xml.WriteValue(towar.NazwaMiedzynarodowa ?? "");
            xml.WriteEndElement();

            // tag powtarzalny
            xml.WriteStartElement("id-towaru-lkt");
            xml.WriteValue(towar.IdTowaruLkt); // wym
            xml.WriteEndElement();

            // tag powtarzalny
            xml.WriteStartElement("nr-towaru-lkt");
            xml.WriteValue(towar.NrTowaruLkt); // wym
            xml.WriteEndElement();

            xml.WriteStartElement("nazwa-handlowa");
            xml.WriteValue(towar.NazwaHandlowa ?? ""); // wym
            xml.WriteEndElement();

            // tag powtarzalny
            xml.WriteStartElement("kod-kreskowy");
            xml.WriteValue(towar.KodKreskowy ?? ""); // wym
            xml.WriteEndElement();

            // tag powtarzalny
            xml.WriteStartElement("kod-ean");
            xml.WriteValue(towar.KodEan ?? ""); // wym
            xml.WriteEndElement();

            xml.WriteStartElement("wskaznik-usuniecia");
            xml.WriteValue(towar.WskaznikUsuniecia); // wym
            xml.WriteEndElement();

            xml.WriteStartElement("jednostka-miary");
            xml.WriteValue(towar.JednostkaMiary ?? ""); // wym
            xml.WriteEndElement();

            xml.WriteStartElement("jedn-miary-lekospis");
            xml.WriteValue(towar.JednMiaryLekospis ?? "");
            xml.WriteEndElement();

            xml.WriteStartElement("mnoznik-apt");
            xml.WriteValue(towar.MnoznikApt); // wym
            xml.WriteEndElement();

            xml.WriteStartElement("mnoznik-lekospis");
            xml.WriteValue(towar.MnoznikLekospis); // wym
            xml.WriteEndElement();

            xml.WriteStartElement("zam-centr");
            xml.WriteValue(towar.ZamCentr);
            xml.WriteEndElement();

            xml.WriteEndElement();
        }

        /// <summary>
        /// Writes the extended product form, used only by the import overload. It starts with the
        /// same elements as ZapiszTowar, then adds prices, dates, refund and patient-payment
        /// values, multipliers and medical-device data. Most elements always appear, with empty or
        /// zero defaults. Five appear only when their nullable values are set.
        /// </summary>
        private void ZapiszTowarRozszerzony(OsozEdiTowarRozszerzony towar)
        {
            xml.WriteStartElement("towar");

            xml.WriteStartElement("id-towaru");
            xml.WriteValue(towar.IdTowaru);
            xml.WriteEndElement();

            xml.WriteStartElement("nazwa");
            xml.WriteValue(towar.Nazwa ?? ""); // wym
            xml.WriteEndElement();

            xml.WriteStartElement("postac");
            xml.WriteValue(towar.Postac ?? ""); // wym
            xml.WriteEndElement();

            xml.WriteStartElement("dawka");
            xml.WriteValue(towar.Dawka ?? ""); // wym
            xml.WriteEndElement();

            xml.WriteStartElement("opakowanie");
            xml.WriteValue(towar.Opakowanie ?? ""); // wym
            xml.WriteEndElement();

            xml.WriteStartElement("id-towaru-ks");
            xml.WriteValue(towar.IdTowaruKs ?? ""); // wym
            xml.WriteEndElement();

            xml.WriteStartElement("stawka-vat");
            xml.WriteValue(towar.StawkaVat);
            xml.WriteEndElement();

            xml.WriteStartElement("pkwiu");
            xml.WriteValue(towar.PKWIU ?? ""); // wym
            xml.WriteEndElement();

            // wymagane, gdy w typie jest K
            xml.WriteStartElement("id-towaru-ckt");
            if (towar.IdTowaruCkt != null)
                xml.WriteValue(towar.IdTowaruCkt);
            else
                xml.WriteValue(0);
            xml.WriteEndElement();

            // wymagane, gdy w typie jest K
            xml.WriteStartElement("podmiot-odpowiedzialny-nazwa");
            xml.WriteValue(towar.PodmiotOdpowiedzialny ?? "");
            xml.WriteEndElement();

            // wymagane, gdy w typie jest K
            xml.WriteStartElement("podmiot-odpowiedzialny-kraj");
            xml.WriteValue(towar.PodmiotOdpowiedzialnyKraj ?? "");
            xml.WriteEndElement();

            // wymagane, gdy w typie jest K
            xml.WriteStartElement("nazwa-miedzynarodowa");
            xml.WriteValue(towar.NazwaMiedzynarodowa ?? "");
            xml.WriteEndElement();

            // tag powtarzalny
            xml.WriteStartElement("id-towaru-lkt");
            xml.WriteValue(towar.IdTowaruLkt); // wym
            xml.WriteEndElement();

            // tag powtarzalny
            xml.WriteStartElement("nr-towaru-lkt");
            xml.WriteValue(towar.NrTowaruLkt); // wym
            xml.WriteEndElement();

            xml.WriteStartElement("nazwa-handlowa");
            xml.WriteValue(towar.NazwaHandlowa ?? ""); // wym
            xml.WriteEndElement();

            // tag powtarzalny
            xml.WriteStartElement("kod-kreskowy");
            xml.WriteValue(towar.KodKreskowy ?? ""); // wym
            xml.WriteEndElement();

            // tag powtarzalny
            xml.WriteStartElement("kod-ean");
            xml.WriteValue(towar.KodEan ?? ""); // wym
            xml.WriteEndElement();

            xml.WriteStartElement("wskaznik-usuniecia");
            xml.WriteValue(towar.WskaznikUsuniecia); // wym
            xml.WriteEndElement();

            xml.WriteStartElement("jednostka-miary");
            xml.WriteValue(towar.JednostkaMiary ?? ""); // wym
            xml.WriteEndElement();

            // From here the list departs from ZapiszTowar. Elements shared with the short form,
            // such as jedn-miary-lekospis, mnoznik-apt and zam-centr, come later here and in a
            // different position.
            xml.WriteStartElement("cena-detal");
            xml.WriteValue(towar.CenaDetal);
            xml.WriteEndElement();

            xml.WriteStartElement("cena-zakup");
            xml.WriteValue(towar.CenaZak);
            xml.WriteEndElement();

            xml.WriteStartElement("data-obowiazywania");
            xml.WriteValue(towar.DataObowiazywania);
            xml.WriteEndElement();

            xml.WriteStartElement("dom-odplatnosc");
            xml.WriteValue(towar.DomOdplatnosc ?? ""); // wym
            xml.WriteEndElement();

            xml.WriteStartElement("dopuszczenia-ds");
            xml.WriteValue(towar.DopuszczeniaDS ?? ""); // wym
            xml.WriteEndElement();

            xml.WriteStartElement("droga-podania");
            xml.WriteValue(towar.DrogaPodania ?? ""); // wym
            xml.WriteEndElement();

            xml.WriteStartElement("grupa");
            xml.WriteValue(towar.Grupa);
            xml.WriteEndElement();

            xml.WriteStartElement("ilosc-w-opakowaniu");
            // A missing count becomes 0, while the date fields nearby are written exactly as
            // given.
            xml.WriteValue(towar.IloscWOpakowaniu ?? 0);
            xml.WriteEndElement();

            xml.WriteStartElement("info-leku");
            xml.WriteValue(towar.InfoLeku ?? ""); // wym
            xml.WriteEndElement();

            xml.WriteStartElement("jedn-iwo");
            xml.WriteValue(towar.JednIWO ?? ""); // wym
            xml.WriteEndElement();

            xml.WriteStartElement("jedn-miary-lekospis");
            xml.WriteValue(towar.JednMiaryLekospis ?? ""); // wym
            xml.WriteEndElement();

            xml.WriteStartElement("jedn-opak-zbiorcze");
            xml.WriteValue(towar.JednOpakZbiorcze ?? ""); // wym
            xml.WriteEndElement();

            xml.WriteStartElement("kraj");
            xml.WriteValue(towar.Kraj ?? ""); // wym
            xml.WriteEndElement();

            xml.WriteStartElement("data-obow-refundacji-do");
            xml.WriteValue(towar.DataObowRefundacjiDo);
            xml.WriteEndElement();

            xml.WriteStartElement("data-obow-refundacji-od");
            xml.WriteValue(towar.DataObowRefundacjiOd);
            xml.WriteEndElement();

            xml.WriteStartElement("limit");
            xml.WriteValue(towar.Limit);
            xml.WriteEndElement();

            xml.WriteStartElement("mnoznik-nwp");
            xml.WriteValue(towar.MnoznikNWP);
            xml.WriteEndElement();

            xml.WriteStartElement("mnoznik-nwz");
            xml.WriteValue(towar.MnoznikNWZ);
            xml.WriteEndElement();

            xml.WriteStartElement("mnoznik-nzo");
            xml.WriteValue(towar.MnoznikNZO);
            xml.WriteEndElement();

            xml.WriteStartElement("nz-opak-nwp");
            xml.WriteValue(towar.NZOpakNWP ?? ""); // wym
            xml.WriteEndElement();

            xml.WriteStartElement("nz-opak-nwz");
            xml.WriteValue(towar.NZOpakNWZ ?? ""); // wym
            xml.WriteEndElement();

            xml.WriteStartElement("nz-opakpwanie");
            xml.WriteValue(towar.NZOpakowanie ?? ""); // wym
            xml.WriteEndElement();

            xml.WriteStartElement("ostrzezenia");
            xml.WriteValue(towar.Ostrzezenia ?? ""); // wym
            xml.WriteEndElement();

            xml.WriteStartElement("ost-wlasne");
            xml.WriteValue(towar.OstWlasne ?? ""); // wym
            xml.WriteEndElement();

            xml.WriteStartElement("przelicznik");
            xml.WriteValue(towar.Przelicznik);
            xml.WriteEndElement();

            xml.WriteStartElement("typy-wskazniki");
            xml.WriteValue(towar.TypyWskazniki ?? ""); // wym
            xml.WriteEndElement();

            xml.WriteStartElement("zaplata-pacjenta-30");
            xml.WriteValue(towar.ZaplataPacjenta30);
            xml.WriteEndElement();

            xml.WriteStartElement("zaplata-pacjenta-50");
            xml.WriteValue(towar.ZaplataPacjenta50);
            xml.WriteEndElement();

            xml.WriteStartElement("zaplata-pacjenta-b");
            xml.WriteValue(towar.ZaplataPacjentaB);
            xml.WriteEndElement();

            xml.WriteStartElement("zaplata-pacjenta-r");
            xml.WriteValue(towar.ZaplataPacjentaR);
            xml.WriteEndElement();

            xml.WriteStartElement("mnoznik-apt");
            xml.WriteValue(towar.MnoznikApt); // wym
            xml.WriteEndElement();

            xml.WriteStartElement("mnoznik-lekospis");
            xml.WriteValue(towar.MnoznikLekospis); // wym
            xml.WriteEndElement();

            xml.WriteStartElement("marza");
            xml.WriteValue(towar.Marza);
            xml.WriteEndElement();

            xml.WriteStartElement("czy-raportowac-do-zsmopl");
            xml.WriteValue(towar.CzyRaportowacDoZSMOPL);
            xml.WriteEndElement();

            xml.WriteStartElement("nr-potw-na-import-docel");
            xml.WriteValue(towar.NrPotwNaImportDocel ?? ""); // wym
            xml.WriteEndElement();

            xml.WriteStartElement("zam-centr");
            xml.WriteValue(towar.ZamCentr);
            xml.WriteEndElement();

            xml.WriteStartElement("kod-cn");
            xml.WriteValue(towar.KODCN ?? ""); // wym
            xml.WriteEndElement();

            xml.WriteStartElement("kod-gtu");
            xml.WriteValue(towar.KodGTU ?? ""); // wym
            xml.WriteEndElement();

            // Written only when set: an absent category produces no element at all, not an empty
            // one.
            if (towar.WMedKategoria.HasValue)
            {
                xml.WriteStartElement("wyrob-medyczny-kategoria");
                xml.WriteValue(towar.WMedKategoria.Value);
                xml.WriteEndElement();
            }

            if (towar.WMedDataWydaniaDeklaracji.HasValue)
            {
                xml.WriteStartElement("wyrob-medyczny-data-wydania-deklaracji");
                xml.WriteValue(towar.WMedDataWydaniaDeklaracji.Value);
                xml.WriteEndElement();
            }

            if (towar.WMedDataWaznosciDeklaracji.HasValue)
            {
                xml.WriteStartElement("wyrob-medyczny-data-waznosci-deklaracji");
                xml.WriteValue(towar.WMedDataWaznosciDeklaracji.Value);
                xml.WriteEndElement();
            }

            if (towar.WMedDataWaznosciCertyfikatu.HasValue)
            {
                xml.WriteStartElement("wyrob-medyczny-data-waznosci-certyfikatu");
                xml.WriteValue(towar.WMedDataWaznosciCertyfikatu.Value);
                xml.WriteEndElement();
            }

            // Unlike the optional dates above, this text element is always present, and empty when
            // the value is null.
            xml.WriteStartElement("wyrob-medyczny-jednostka-notyfikacyjna");
            xml.WriteValue(towar.WMedJednostkaNotyfikacyjna ?? "");
            xml.WriteEndElement();

            xml.WriteStartElement("podstawa-prawna-stawki-zw");
            xml.WriteValue(towar.PodstawaPrawnaStawkiZw ?? "");
            xml.WriteEndElement();

            xml.WriteStartElement("blokada-podzialu-opakowania");
            xml.WriteValue(towar.BlokadaPodzialuOpakowania);
            xml.WriteEndElement();

            xml.WriteStartElement("surowiec-id");
            xml.WriteValue(towar.SurowiecId ?? "");
            xml.WriteEndElement();

            // Like the medical-device elements above, left out entirely when there is no value.
            if (towar.SurowiecLimit.HasValue)
            {
                xml.WriteStartElement("surowiec-limit");
                xml.WriteValue(towar.SurowiecLimit.Value);
                xml.WriteEndElement();
            }

            xml.WriteStartElement("blokada-mnoznik-lekospis");
            // Written as 1 or 0 instead of the true/false text that WriteValue gives a boolean.
            // Any value other than true gives 0.
            xml.WriteValue(towar.BlokadaMnoznikLekospis == true ? 1 : 0);
            xml.WriteEndElement();

            xml.WriteEndElement();
        }

        /// <summary>
        /// Konstruktor.
        /// </summary>
        /// <param name="aWyj">Obiekt strumienia</param>
        /// <param name="aInfo">Obiekt info dokumentu</param>
        /// <param name="aXslt">Informacja o tym, czy dokument ma zawierać definicję stylu XSLT</param>
        public OsozEdiTowarGenerator(Stream aWyj, OsozEdiInfo aInfo, bool aXslt = false)
        {
            // The null checks throw a plain Exception with a message before any field or writer is
            // set up.
            if (aWyj == null)
                throw new Exception("Nie zainicjowano poprawnie strumienia");
            wyj = aWyj;
            if (aInfo == null)
                throw new Exception("Nie zainicjowano poprawnie obiektu OsozEdiInfo");
            info = aInfo;
            Xslt = aXslt;

            // Both constructors use these same settings, and they must stay identical so both
            // produce the same layout.
            XmlWriterSettings ustawienia = new XmlWriterSettings();
            ustawienia.Indent = true;
            ustawienia.OmitXmlDeclaration = false;
            // Puts each attribute of an element on its own line, including the xmlns, xmlns:xsi
            // and xsi:schemaLocation attributes on the root.
            ustawienia.NewLineOnAttributes = true;
            ustawienia.ConformanceLevel = ConformanceLevel.Auto;
            // Sets the encoding of the whole message and, through WebName, the name written into
            // its declarations. On .NET Core and later, GetEncoding resolves this code page only
            // after a code-pages encoding provider has been registered; otherwise it throws.
            ustawienia.Encoding = Encoding.GetEncoding("windows-1250");

            xml = XmlWriter.Create(wyj, ustawienia);
        }

        /// <summary>
        /// Konstruktor generatora.
        /// </summary>
        /// <param name="aInfo">Obiekt info dokumentu</param>
        /// <param name="aXslt">Informacja o tym, czy dokument ma zawierać definicję stylu XSLT</param>
        public OsozEdiTowarGenerator(OsozEdiInfo aInfo, bool aXslt = false)
        {
            if (aInfo == null)
                throw new Exception("Nie zainicjowano poprawnie obiektu OsozEdiInfo");
            info = aInfo;
            // Internal buffer, exposed after writing through AsStream. Its position is at the end
            // once Zapisz returns, so a reader must seek back to 0 first.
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

        // wlasciwosci

        /// <summary>
        /// Informacja o tym, czy dokument ma zawierać definicję stylu XSLT
        /// </summary>
        public bool Xslt { get; set; }

        // metody

        /// <summary>
        /// Zapisuje komunikat w strumieniu wyjściowym
        /// </summary>
        /// <param name="towar">Obiekt towar rozszerzony</param>
        public void Zapisz(OsozEdiTowarRozszerzony towar)
        {
            // Writes the header, one product and the footer. A null towar throws inside
            // ZapiszTowar after the header has already been written.
            ZapiszPoczatekKomunikatu();
            ZapiszTowar(towar);
            ZapiszKoniecKomunikatu();
        }

        /// <summary>
        /// Zapisuje zbiór towarów w strumieniu wyjściowym
        /// </summary>
        /// <param name="towary">Lista obiektów OsozEdiTowarRozszerzony</param>
        public void Zapisz(List<OsozEdiTowarRozszerzony> towary)
        {
            // A List argument binds to this overload, which keeps each product's existing
            // IdTowaru. An array or other sequence binds to the IEnumerable overload, which
            // renumbers the products.
            ZapiszPoczatekKomunikatu();
            foreach (var towar in towary)
            {
                ZapiszTowar(towar);
            }
            ZapiszKoniecKomunikatu();
        }

        /// <summary>
        /// Zapisuje zbiór towarów w strumieniu wyjściowym dla importu
        /// </summary>
        /// <param name="oeti">Obiekt importu</param>
        public void Zapisz(OsozEdiTowarImport oeti)
        {
            // Uses the header with import parameters and the extended product form.
            ZapiszPoczatekKomunikatu(oeti);
            int licznikTowarow = 1;
            foreach (var towar in oeti.ListaTowarow)
            {
                // Overwrites the caller's ids with positions counted from 1: a list of three
                // products ends up numbered 1, 2 and 3, whatever ids they held before.
                towar.IdTowaru = licznikTowarow++;
                ZapiszTowarRozszerzony(towar);
            }
            ZapiszKoniecKomunikatu();
        }

        /// <summary>
        /// Zapisuje zbiór towarów w strumieniu wyjściowym
        /// </summary>
        /// <param name="towary">Enumerator obiektów OsozEdiTowarRozszerzony</param>
        public void Zapisz(IEnumerable<OsozEdiTowarRozszerzony> towary)
        {
            // Chosen for any sequence that is not a List, such as an array or a query. The
            // sequence is enumerated once, while the message is being written.
            ZapiszPoczatekKomunikatu();
            int licznikTowarow = 1;
            foreach (var towar in towary)
            {
                // Same renumbering as the import overload: ids become 1, 2, 3 in enumeration
                // order, and the new ids remain on the caller's objects.
                towar.IdTowaru = licznikTowarow++;
                ZapiszTowar(towar);
            }
            ZapiszKoniecKomunikatu();
        }

        // wlasciwosci

        /// <summary>
        /// Zwraca komunikat jako Stream
        /// </summary>
        public Stream AsStream
        {
            // Returns the stream the writer wrote to, either the caller's own or the internal
            // MemoryStream, without rewinding it.
            get
            {
                return wyj;
            }
        }
    }
}
