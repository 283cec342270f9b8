/*
 * Serializes financial synchronization records into one XML message on a stream supplied by the
 * caller. The constructor checks its inputs and creates one XmlWriter over that stream. Zapisz
 * then drives the whole message: header and info block, five wrapper sections in fixed order, then
 * the closing root and a flush. The private record writers each emit one element through the
 * shared writer, so they only produce valid nesting between the header and the closing call.
 * Free-text fields pass through CleanStringForXML before they are written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.IO;

namespace Mitaria.Lanlavex.Osoz.Edi.Platnosci
{
    /// <summary>
    /// Each instance holds one writer over one stream, and Zapisz writes a complete message with a
    /// single root, so one instance yields one message.
    /// </summary>
    public class OsozEdiDocSynchGenerator
    {
        /// <summary>
        /// Default namespace of the root element. Child elements written by local name only inherit
        /// it, so every element of the message lands in this namespace.
        /// </summary>
        private const string XML_NS = "http://www.edi-schema.example/osoz-edi";
        /// <summary>
        /// Created once in the constructor and shared by every method. Each record writer closes
        /// every element it opens, so the wrappers in Zapisz close at the right depth.
        /// </summary>
        private XmlWriter xml;
        /// <summary>
        /// Caller-owned output stream; the class flushes into it but never closes it.
        /// </summary>
        private Stream wyj;
        /// <summary>
        /// Header metadata copied into the info element by ZapiszPoczatekKomunikatu.
        /// </summary>
        private global::Osoz.Edi.Wspolne.OsozEdiInfo info;

        private void ZapiszPoczatekKomunikatu()
        {

            // Writes the XML declaration by hand. The encoding name comes from the writer's own
            // settings, so it stays in step with the UTF-8 chosen in the constructor.
            xml.WriteProcessingInstruction("xml", "version=\"1.0\" encoding=\"" + xml.Settings.Encoding.WebName + "\"");
            //dokumenty
            xml.WriteStartElement("dokumenty", XML_NS);
            // Declares the xsi prefix on the root, so the schemaLocation attribute that follows,
            // written in the xsi namespace, is emitted with that prefix.
            xml.WriteAttributeString("xmlns", "xsi", null, "http://www.w3.org/2001/XMLSchema-instance");
            xml.WriteAttributeString("schemaLocation", "http://www.w3.org/2001/XMLSchema-instance", "https://www.edi-schema.example/osoz-edi/osoz-edi.xsd");

            //informacje
            xml.WriteStartElement("info");
            xml.WriteElementString("wersja", info.Wersja);
            xml.WriteElementString("copyright", info.Copyright);
            // Creation time is formatted to whole seconds with a literal T separator and no
            // fraction or offset. Unlike the typed dates in the records, this string is built by
            // ToString, not by the writer.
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
            xml.WriteEndElement();//system
            // Leaves the root dokumenty open; ZapiszKoniecKomunikatu closes it after all sections.
            xml.WriteEndElement();//informacje

        }

        private void ZapiszKoniecKomunikatu()
        {
            // WriteEndElement closes the innermost open element, so this must be the last write:
            // an element still open here would be closed instead of the root.
            xml.WriteEndElement();//dokumenty
            // Flush pushes buffered output into the stream without closing either the writer or
            // the stream, so the caller still owns and must dispose the stream.
            xml.Flush();
        }

        public OsozEdiDocSynchGenerator(Stream aWyj, global::Osoz.Edi.Wspolne.OsozEdiInfo aInfo)
        {
            // Both null checks run before the writer is created, so a failed construction leaves
            // nothing attached to the stream.
            if (aWyj == null) throw new System.Exception("Nie zainicjowano poprawnie strumienia");
            wyj = aWyj;
            if (aInfo == null) throw new System.Exception("Nie zainicjowano poprawnie obiektu OsozEdiInfo");
            info = aInfo;

            // Indented output, with each attribute of the root on its own line.
            XmlWriterSettings s = new XmlWriterSettings();
            s.Indent = true;
            s.OmitXmlDeclaration = false;
            s.NewLineOnAttributes = true;
            s.ConformanceLevel = ConformanceLevel.Auto;
            // The WebName of this encoding, "utf-8", is what the hand-written declaration reports.
            s.Encoding = Encoding.GetEncoding("utf-8");
            xml = XmlWriter.Create(wyj, s);
        }

        /// <summary>
        /// Writes the whole message in one call. Every list must be non-null, because each is
        /// enumerated or filtered. An empty list still produces its empty wrapper element. Amounts
        /// and payments have no section of their own: they are nested under their parent records by
        /// the key matching below, apart from payments with no monetary document.
        /// </summary>
        public void Zapisz(List<OsozEdiDefDokFinansowy> defDokFinansowe, List<OsozEdiDokFinansowy> dokFinansowe, List<OsozEdiDokPieniezny> dokPieniezne, List<OsozEdiDokFinansowyZaplata> dokFinansoweZaplaty, List<OsozEdiDokFinansowyKwota> dokFinansoweKwoty, List<OsozEdiDokFinansowyHistoria> dokFinansoweHistoria)
        {
            ZapiszPoczatekKomunikatu();

            //def dok fin

            xml.WriteStartElement("dokumenty-synchronizacji-definicje-dokumentow-finansowych");
            foreach (var def in defDokFinansowe)
            {
                ZapiszDefDokFinansowy(def);
            }
            xml.WriteEndElement();

            //dok fin
            xml.WriteStartElement("dokumenty-synchronizacji-finansowe");
            foreach (var fin in dokFinansowe)
            {
                // Each financial document takes the amounts whose IDDokFinansowe equals its
                // IDZewn, not any of its other ids. The filter rescans the whole amounts list for
                // every document, so the cost grows with documents times amounts.
                var tmpFinKwoty = dokFinansoweKwoty.Where(x => x.IDDokFinansowe == fin.IDZewn).ToList();

                ZapiszDokFinansowy(fin, tmpFinKwoty);
            }
            xml.WriteEndElement();

            //dok pienezne
            xml.WriteStartElement("dokumenty-synchronizacji-pieniezne");
            foreach (var fin in dokPieniezne)
            {
                // Payments are grouped by IdDokPieniezne matched against the monetary document's
                // ID. A payment goes under every monetary document whose ID matches, and under
                // none if no ID matches.
                var tmpFinZaplaty = dokFinansoweZaplaty.Where(x => x.IdDokPieniezne == fin.ID).ToList();

                ZapiszDokPieniezny(fin, tmpFinZaplaty);
            }
            xml.WriteEndElement();

            //finansowe zaplaty bez dokumentu pieniężnego
            var dokFinansoweZaplatyBezPienieznych = dokFinansoweZaplaty.Where(x => x.IdDokPieniezne == null).ToList();

            xml.WriteStartElement("dokumenty-synchronizacji-finansowe-zaplaty-bez-pienieznych");
            foreach (var fin in dokFinansoweZaplatyBezPienieznych)
            {
                ZapiszDokFinansowyZaplata(fin);
            }
            xml.WriteEndElement();

            //finanese historia
            xml.WriteStartElement("dokumenty-synchronizacji-finansowe-historia");
            // History entries are written as given, not grouped under financial documents; each
            // carries its own DokFinID instead.
            foreach (var his in dokFinansoweHistoria)
            {
                ZapiszDokFinansowyHistoria(his);
            }
            xml.WriteEndElement();

            ZapiszKoniecKomunikatu();
        }

        public static string CleanStringForXML(string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                return input;
            }

            // Three passes, each over the previous result: 0x00-0x08, then 0x0B-0x0C, then
            // 0x0E-0x1F. Characters at 0x20 and above are never touched.
            string cleanedString = System.Text.RegularExpressions.Regex.Replace(input, @"[\x00-\x08]", "");

            cleanedString = System.Text.RegularExpressions.Regex.Replace(cleanedString, @"[\x0B-\x0C]", "");

            cleanedString = System.Text.RegularExpressions.Regex.Replace(cleanedString, @"[\x0E-\x1F]", "");

            return cleanedString;
        }

        /// <summary>
        /// Writes one dok-finansowy element. Fields tested against null are omitted entirely rather
        /// than written empty, and the rest are always present. The kwoty list is the subset Zapisz
        /// already filtered; it is nested at the end inside dok-finansowy-kwoty, which appears even
        /// when empty.
        /// </summary>
        private void ZapiszDokFinansowy(OsozEdiDokFinansowy dok, List<OsozEdiDokFinansowyKwota> kwoty)
        {
            xml.WriteStartElement("dok-finansowy");
            // Typed WriteValue lets the writer format values itself, for example dates and
            // booleans in XML Schema form, independent of the current culture.
            xml.WriteStartElement("id-punkt-sprzedazy"); xml.WriteValue(dok.IDPunktSprzedazy); xml.WriteEndElement();
            if (dok.IDDokPierwotnego != null) { xml.WriteStartElement("id-dokument-pierwotny"); xml.WriteValue(dok.IDDokPierwotnego); xml.WriteEndElement(); }
            if (dok.IDDefDokFinans != null) { xml.WriteStartElement("id-definicja-dokumentu"); xml.WriteValue(dok.IDDefDokFinans); xml.WriteEndElement(); }
            if (dok.IDJednZrodlowej != null) { xml.WriteStartElement("id-jednostka-genrujaca-dokument"); xml.WriteValue(dok.IDJednZrodlowej); xml.WriteEndElement(); }
            if (dok.IDDokWgKontrah != null) { xml.WriteStartElement("id-wg-kontrahenta"); xml.WriteValue(dok.IDDokWgKontrah); xml.WriteEndElement(); }
            if (dok.IDZewn != null) { xml.WriteStartElement("id-zewnetrzne"); xml.WriteValue(dok.IDZewn); xml.WriteEndElement(); }
            if (dok.IDMagZrodlowego != null) { xml.WriteStartElement("id-magazyn-zrodlowy"); xml.WriteValue(dok.IDMagZrodlowego); xml.WriteEndElement(); }
            if (dok.IDDostawcyZewn != null) { xml.WriteStartElement("id-dostawca-zewn"); xml.WriteValue(dok.IDDostawcyZewn); xml.WriteEndElement(); }
            if (dok.IDOdbiorcyZewn != null) { xml.WriteStartElement("id-odbiorca-zewnetrzny"); xml.WriteValue(dok.IDOdbiorcyZewn); xml.WriteEndElement(); }
            if (dok.IDJednostkiZewn != null) { xml.WriteStartElement("id-jednostki-zewnetrznej"); xml.WriteValue(dok.IDJednostkiZewn); xml.WriteEndElement(); }
            if (dok.IDPersonel != null) { xml.WriteStartElement("id-personel"); xml.WriteValue(dok.IDPersonel); xml.WriteEndElement(); }
            if (dok.IDSystemu != null) { xml.WriteStartElement("id-system"); xml.WriteValue(dok.IDSystemu); xml.WriteEndElement(); }
            // Enums are cast to int, so the element holds the numeric code, not the member name.
            xml.WriteStartElement("typ-kontrahenta"); xml.WriteValue((int)dok.TypKontrahenta); xml.WriteEndElement();
            xml.WriteStartElement("generalny-typ-dokumentu"); xml.WriteValue((int)dok.Typ); xml.WriteEndElement();
            xml.WriteStartElement("wskaznik-czy-dokument-korygujacy"); xml.WriteValue(dok.CzyKorygujacy); xml.WriteEndElement();
            xml.WriteStartElement("wskaznik-czy-faktura-vat"); xml.WriteValue(dok.CzyVAT); xml.WriteEndElement();
            // Text goes through CleanStringForXML because the writer's default character checking
            // would reject a value containing one of the stripped control characters.
            xml.WriteStartElement("symbol-dokumentu-wg-wystawiajacego"); xml.WriteValue(CleanStringForXML(dok.Symbol)); xml.WriteEndElement();
            xml.WriteStartElement("symbol-dokumentu-wg-oznaczenia-wewn"); xml.WriteValue(CleanStringForXML(dok.SymbolWewn)); xml.WriteEndElement();
            xml.WriteStartElement("symbol-dokumentu-pz"); xml.WriteValue(CleanStringForXML(dok.SymbolPZ)); xml.WriteEndElement();

            xml.WriteStartElement("data-wystawienia"); xml.WriteValue(dok.DataWystawienia); xml.WriteEndElement();
            xml.WriteStartElement("data-operacji"); xml.WriteValue(dok.DataOperacji); xml.WriteEndElement();
            xml.WriteStartElement("data-utworzenia"); xml.WriteValue(dok.DataUtworzenia); xml.WriteEndElement();
            if (dok.DataZatwiedzenia != null) { xml.WriteStartElement("data-zatwierdzenia"); xml.WriteValue(dok.DataZatwiedzenia); xml.WriteEndElement(); }
            xml.WriteStartElement("data-modyfikacji"); xml.WriteValue(dok.DataModyfikacji); xml.WriteEndElement();
            if (dok.TerminPlatnosci != null)
            { xml.WriteStartElement("termin-platnosci"); xml.WriteValue(dok.TerminPlatnosci.Value); xml.WriteEndElement(); }

            xml.WriteStartElement("forma-platnosci"); xml.WriteValue((dok.TypPlatnosciZewn)); xml.WriteEndElement();
            xml.WriteStartElement("zaplata-calosc"); xml.WriteValue(dok.ZaplataCalosc); xml.WriteEndElement();
            xml.WriteStartElement("zaplata-pozostala"); xml.WriteValue(dok.ZaplataPozostala); xml.WriteEndElement();
            xml.WriteStartElement("uwagi"); xml.WriteValue(CleanStringForXML(dok.Uwagi)); xml.WriteEndElement();
            xml.WriteStartElement("czy-usuniety"); xml.WriteValue(dok.CzyUsuniety); xml.WriteEndElement();
            if (dok.DataUsuniecia != null)
            { xml.WriteStartElement("data-usuniecia"); xml.WriteValue(dok.DataUsuniecia); xml.WriteEndElement(); }
            if (dok.ZaplataZSA != null)
            { xml.WriteStartElement("zaplata-ks-zsa"); xml.WriteValue(dok.ZaplataZSA); xml.WriteEndElement(); }

            if (dok.VatCalosc != null)
            { xml.WriteStartElement("vat-calosc"); xml.WriteValue(dok.VatCalosc); xml.WriteEndElement(); }

            if (dok.VatPozostaly != null)
            { xml.WriteStartElement("vat-pozostaly"); xml.WriteValue(dok.VatPozostaly); xml.WriteEndElement(); }

            if (dok.VatZSA != null)
            { xml.WriteStartElement("vat-ks-zsa"); xml.WriteValue(dok.VatZSA); xml.WriteEndElement(); }

            if (dok.SP != null)
            { xml.WriteStartElement("wskaznik-split-payment"); xml.WriteValue(dok.SP); xml.WriteEndElement(); }
            xml.WriteStartElement("dok-finansowy-kwoty");
            foreach (var kwota in kwoty)
            {
                ZapiszDokFinansowyKwota(kwota);
            }
            xml.WriteEndElement(); //dok-finansowy-kwoty



            // Closes dok-finansowy after the nested amounts, returning the writer to the section
            // wrapper's depth.
            xml.WriteEndElement();
        }

        /// <summary>
        /// Writes one amount row, with every field written unconditionally. Its
        /// id-dokument-finansowy repeats the key it was matched on, which is the parent's IDZewn.
        /// </summary>
        private void ZapiszDokFinansowyKwota(OsozEdiDokFinansowyKwota dok)
        {
            xml.WriteStartElement("dok-finansowy-kwota");
            xml.WriteStartElement("id-dokument-finansowy"); xml.WriteValue(dok.IDDokFinansowe); xml.WriteEndElement();
            // The VAT rate is written as its numeric enum code.
            xml.WriteStartElement("vat"); xml.WriteValue((int)dok.StawkaVAT); xml.WriteEndElement();
            xml.WriteStartElement("wartosc-trans-brutto"); xml.WriteValue(dok.WrtTransBrutto); xml.WriteEndElement();
            xml.WriteStartElement("wartosc-trans-vat"); xml.WriteValue(dok.WrtTransVAT); xml.WriteEndElement();
            xml.WriteStartElement("wartosc-zakup-netto"); xml.WriteValue(dok.WrtZakupNetto); xml.WriteEndElement();
            xml.WriteStartElement("wartosc-zakup-vat"); xml.WriteValue(dok.WrtZakupVAT); xml.WriteEndElement();
            xml.WriteStartElement("wartosc-zakup-odchylenie"); xml.WriteValue(dok.WrtZakupOdchylenie); xml.WriteEndElement();
            xml.WriteStartElement("wartosc-detal-brutto"); xml.WriteValue(dok.WrtDetalBrutto); xml.WriteEndElement();
            xml.WriteStartElement("wartosc-detal-vat"); xml.WriteValue(dok.WrtDetalVAT); xml.WriteEndElement();
            xml.WriteStartElement("data-modyfikacji"); xml.WriteValue(dok.DataModyfikacji); xml.WriteEndElement();

            xml.WriteEndElement();
        }

        /// <summary>
        /// Writes one dok-pieniezny element under the same rule as ZapiszDokFinansowy: null-checked
        /// fields are omitted, the rest always present. The payments in list, chosen by Zapisz
        /// through IdDokPieniezne, are nested at the end inside dok-finansowe-zaplaty, which is
        /// written even when the list is empty.
        /// </summary>
        private void ZapiszDokPieniezny(OsozEdiDokPieniezny dok, List<OsozEdiDokFinansowyZaplata> list)
        {
            xml.WriteStartElement("dok-pieniezny");
            xml.WriteStartElement("id-punkt-sprzedazy");
            xml.WriteValue(dok.IdPunktSprzedazy);
            xml.WriteEndElement();
            xml.WriteStartElement("id-definicja-dokument-pieniezny");
            xml.WriteValue(dok.IdDefDokPienieznego);
            xml.WriteEndElement();
            if (dok.IdSystemu != null) { xml.WriteStartElement("id-system"); xml.WriteValue(dok.IdSystemu); xml.WriteEndElement(); }
            xml.WriteStartElement("id-zewnetrzne");
            xml.WriteValue(dok.IdZewn);
            xml.WriteEndElement();
            if (dok.IdPersonel != null) { xml.WriteStartElement("id-personel"); xml.WriteValue(dok.IdPersonel); xml.WriteEndElement(); }
            if (dok.IdDostawcyZewn != null) { xml.WriteStartElement("id-dostawca-zewn"); xml.WriteValue(dok.IdDostawcyZewn); xml.WriteEndElement(); }
            if (dok.IdOdbiorcyZewn != null) { xml.WriteStartElement("id-odbiorca-zewnetrzny"); xml.WriteValue(dok.IdOdbiorcyZewn); xml.WriteEndElement(); }
            if (dok.IdJednostkiZewn != null) { xml.WriteStartElement("id-jednostki-zewn"); xml.WriteValue(dok.IdJednostkiZewn); xml.WriteEndElement(); }
            xml.WriteStartElement("typ-kontrahenta");
            xml.WriteValue((int)dok.TypKontrahenta);
            xml.WriteEndElement();
            xml.WriteStartElement("generalny-typ-dokumentu");
            xml.WriteValue((int)dok.Typ);
            xml.WriteEndElement();
            xml.WriteStartElement("wskaznik-czy-dok-kasowy");
            xml.WriteValue(dok.CzyKasowa);
            xml.WriteEndElement();
            xml.WriteStartElement("data-wystawienia");
            xml.WriteValue(dok.DataWystawienia);
            xml.WriteEndElement();
            xml.WriteStartElement("wskaznik-zwiazania");
            // WskZwiazania is written as its numeric enum code.
            xml.WriteValue((int)dok.WskZwiazania);
            xml.WriteEndElement();
            xml.WriteStartElement("symbol-dokumentu-wg-wystawiajacego");
            xml.WriteValue(CleanStringForXML(dok.Symbol));
            xml.WriteEndElement();
            xml.WriteStartElement("kwota");
            xml.WriteValue(dok.Kwota);
            xml.WriteEndElement();
            // The counterparty name goes out in two parts, each cleaned separately.
            xml.WriteStartElement("nazwa-kontrahenta-czesc-1");
            xml.WriteValue(CleanStringForXML(dok.NazwaKontrahenta1));
            xml.WriteEndElement();
            xml.WriteStartElement("nazwa-kontrahenta-czesc-2");
            xml.WriteValue(CleanStringForXML(dok.NazwaKontrahenta2));
            xml.WriteEndElement();
            xml.WriteStartElement("tytul");
            xml.WriteValue(CleanStringForXML(dok.Tytul));
            xml.WriteEndElement();
            xml.WriteStartElement("uwagi");
            xml.WriteValue(CleanStringForXML(dok.Uwagi));
            xml.WriteEndElement();
            xml.WriteStartElement("wskaznik-usuniecia");
            xml.WriteValue(dok.CzyUsuniety);
            xml.WriteEndElement();
            if (dok.DataUsuniecia != null)
            { xml.WriteStartElement("data-usuniecia"); xml.WriteValue(dok.DataUsuniecia); xml.WriteEndElement(); }

            xml.WriteStartElement("czy-przekazany-do-sys-bank-elektronicznej");
            xml.WriteValue(dok.CzyPrzekazanyBankEl);
            xml.WriteEndElement();
            // The data-aktualizacji element carries DataModyfikacji, the field other records write
            // as data-modyfikacji.
            xml.WriteStartElement("data-aktualizacji");
            xml.WriteValue(dok.DataModyfikacji);
            xml.WriteEndElement();

            if (dok.KwotaVAT != null)
            { xml.WriteStartElement("vat"); xml.WriteValue(dok.KwotaVAT); xml.WriteEndElement(); }

            if (dok.WskaznikSplitPayment != null)
            { xml.WriteStartElement("wskaznik-split-payment"); xml.WriteValue(dok.WskaznikSplitPayment); xml.WriteEndElement(); }

            if (dok.IDKontoBankowe != null)
            { xml.WriteStartElement("id-konto-bankowe"); xml.WriteValue(dok.IDKontoBankowe); xml.WriteEndElement(); }
            xml.WriteStartElement("dok-finansowe-zaplaty");
            foreach (var item in list)
            {
                ZapiszDokFinansowyZaplata(item);
            }
            xml.WriteEndElement();

            xml.WriteEndElement();
        }

        /// <summary>
        /// Writes one payment. It serves both the nested list under a monetary document and the
        /// standalone section, so a change here alters both. The id-dok-pieniezne element is left
        /// out when null, which holds for every payment in the standalone section, because Zapisz
        /// selects those by a null IdDokPieniezne.
        /// </summary>
        private void ZapiszDokFinansowyZaplata(OsozEdiDokFinansowyZaplata dok)
        {
            xml.WriteStartElement("dok-finansowy-zaplata");
            if (dok.IdDokPieniezne != null)
            {
                xml.WriteStartElement("id-dok-pieniezne");
                xml.WriteValue(dok.IdDokPieniezne);
                xml.WriteEndElement();
            }
            xml.WriteStartElement("id-dok-finansowe");
            xml.WriteValue(dok.IdDokFinansowe);
            xml.WriteEndElement();
            if (dok.IdPersonel != null) { xml.WriteStartElement("id-personel"); xml.WriteValue(dok.IdPersonel); xml.WriteEndElement(); }
            xml.WriteStartElement("id-zewnetrzne");
            xml.WriteValue(dok.IdZewn);
            xml.WriteEndElement();
            xml.WriteStartElement("kwota-zaplaty");
            xml.WriteValue(dok.KwotaZaplaty);
            xml.WriteEndElement();
            xml.WriteStartElement("data-ksiegowania");
            xml.WriteValue(dok.DataKsiegowania);
            xml.WriteEndElement();
            xml.WriteStartElement("data-wprowadzenia-zaplaty");
            xml.WriteValue(dok.DataWprowadzenia);
            xml.WriteEndElement();
            xml.WriteStartElement("uwagi");
            xml.WriteValue(CleanStringForXML(dok.Uwagi));
            xml.WriteEndElement();
            if (dok.DataUsuniecia != null)
            { xml.WriteStartElement("data-usuniecia"); xml.WriteValue(dok.DataUsuniecia); xml.WriteEndElement(); }
            xml.WriteStartElement("data-modyfikacji");
            xml.WriteValue(dok.DataModyfikacji);
            xml.WriteEndElement();
            xml.WriteStartElement("wskaznik-usuniecia");
            xml.WriteValue(dok.CzyUsuniety);
            xml.WriteEndElement();
            if (dok.KwotaVAT != null)
            { xml.WriteStartElement("vat-dla-platnosci-podzielonych"); xml.WriteValue(dok.KwotaVAT); xml.WriteEndElement(); }

            xml.WriteEndElement();
        }

        /// <summary>
        /// Writes one definition record. Only IdDefDokFinans and CzyPrzekazacFK are optional; every
        /// other field is always written, enums as numeric codes and texts through
        /// CleanStringForXML.
        /// </summary>
        private void ZapiszDefDokFinansowy(OsozEdiDefDokFinansowy dok)
        {
            xml.WriteStartElement("def-dok-finansowy");

            xml.WriteStartElement("id"); xml.WriteValue(dok.ID); xml.WriteEndElement();

            if (dok.IdDefDokFinans != null) { xml.WriteStartElement("id-definicja-dokumentu-finansowego"); xml.WriteValue(dok.IdDefDokFinans); xml.WriteEndElement(); }

            xml.WriteStartElement("generalny-typ-dokumentu");
            xml.WriteValue((int)dok.Typ);
            xml.WriteEndElement();
            xml.WriteStartElement("wskaznik-czy-dokument-korygujacy");
            xml.WriteValue(dok.CzyKorygujacy);
            xml.WriteEndElement();
            xml.WriteStartElement("wskaznik-czy-faktura-vat");
            xml.WriteValue(dok.CzyVAT);
            xml.WriteEndElement();
            xml.WriteStartElement("wskaznik-czy-dokument-kosztowy");
            xml.WriteValue(dok.CzyKosztowy);
            xml.WriteEndElement();
            xml.WriteStartElement("wskaznik-czy-dokument-indywidualny");
            xml.WriteValue(dok.CzyIndywidualny);
            xml.WriteEndElement();
            xml.WriteStartElement("wskaznik-czy-dokument-bez-pozycji");
            xml.WriteValue(dok.CzyBezPozycji);
            xml.WriteEndElement();
            xml.WriteStartElement("nazwa-definicji");
            xml.WriteValue(CleanStringForXML(dok.Nazwa));
            xml.WriteEndElement();
            xml.WriteStartElement("nazwa-w-naglowku-wydruku");
            xml.WriteValue(CleanStringForXML(dok.NazwaDrukowana));
            xml.WriteEndElement();
            xml.WriteStartElement("symbol-dla-systemu-fk");
            xml.WriteValue(CleanStringForXML(dok.Symbol));
            xml.WriteEndElement();
            xml.WriteStartElement("uwagi");
            xml.WriteValue(CleanStringForXML(dok.Uwagi));
            xml.WriteEndElement();
            xml.WriteStartElement("rodzaj-ceny-bazowej-transakcji");
            xml.WriteValue((int)dok.CenaBazowa);
            xml.WriteEndElement();
            xml.WriteStartElement("stawka-cenowa");
            xml.WriteValue((int)dok.StawkaCenowa);
            xml.WriteEndElement();
            xml.WriteStartElement("wkaznik-ceny-bazowej");
            xml.WriteValue((int)dok.TypCeny);
            xml.WriteEndElement();
            // The wskaznik-czy-finalizowac element carries CzyFiskalizowac.
            xml.WriteStartElement("wskaznik-czy-finalizowac");
            xml.WriteValue(dok.CzyFiskalizowac);
            xml.WriteEndElement();
            xml.WriteStartElement("wskaznik-czy-aktywny");
            xml.WriteValue(dok.CzyAktywny);
            xml.WriteEndElement();
            if (dok.CzyPrzekazacFK != null)
            {
                xml.WriteStartElement("wskaznik-czy-przekazac-do-systemu-fk");
                xml.WriteValue(dok.CzyPrzekazacFK);
                xml.WriteEndElement();
            }
            xml.WriteStartElement("domyslny-rodzaj-kontrahenta");
            xml.WriteValue((int)dok.TypKontrahenta);
            xml.WriteEndElement();
            xml.WriteStartElement("kategoria");
            xml.WriteValue(CleanStringForXML(dok.Kategoria));
            xml.WriteEndElement();

            xml.WriteEndElement();
        }

        /// <summary>
        /// Writes one history entry, followed by each change in dok.Zmiany as field name, value
        /// before and value after. Zmiany is enumerated directly, so it must not be null; an empty
        /// one yields an empty dok-finansowy-zmiany element. These values are written as received,
        /// without CleanStringForXML.
        /// </summary>
        private void ZapiszDokFinansowyHistoria(OsozEdiDokFinansowyHistoria dok)
        {
            xml.WriteStartElement("dok-fin-historia");
            xml.WriteStartElement("id"); xml.WriteValue(dok.ID); xml.WriteEndElement();
            xml.WriteStartElement("zrodlo"); xml.WriteValue((int)dok.Zrodlo); xml.WriteEndElement();
            xml.WriteStartElement("id-dokument-finansowy"); xml.WriteValue(dok.DokFinID); xml.WriteEndElement();
            xml.WriteStartElement("data-zmiany"); xml.WriteValue(dok.DataZmiany); xml.WriteEndElement();
            xml.WriteStartElement("dok-finansowy-zmiany");
            foreach (var zmiana in dok.Zmiany)
            {
                xml.WriteStartElement("dok-finansowy-zmiana");
                xml.WriteStartElement("pole-zmienione"); xml.WriteValue(zmiana.PoleZmienione); xml.WriteEndElement();
                xml.WriteStartElement("wartosc-przed"); xml.WriteValue(zmiana.WartoscPrzed); xml.WriteEndElement();
                xml.WriteStartElement("warosc-po"); xml.WriteValue(zmiana.WartoscPo); xml.WriteEndElement();
                xml.WriteEndElement();
            }
            xml.WriteEndElement();
            xml.WriteEndElement();
        }
    }
}
