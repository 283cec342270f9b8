/*
 * Builds and reads OSOZ EDI messages: string identifiers with a sales-point id prefix, numeric VAT
 * codes from rate text, and XML envelopes that wrap a document element in a header. The two
 * GenerujKomunikatOsozEdi overloads produce the same envelope; the recipient block appears only
 * when a recipient is passed. Odczytaj goes the other way: it locates the "dokumenty" element in
 * an incoming stream and turns it into a typed object via XmlSerializationHelper<T>. The methods
 * share no state, so they can be called in any order.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Mitaria.Lanlavex.Osoz.Edi;

namespace Osoz.Edi.Helpers
{
    /// <summary>
    /// Stateless helpers; every member is static and works only from its arguments plus the clock
    /// and new GUIDs.
    /// </summary>
    public static class OsozEdiHelper
    {
        /// <summary>
        /// Generuje Guid do OSOZ EDI
        /// </summary>
        /// <param name="aIdMitariaPunktuSprzedazy">Id punktu identyfikuje bazę z której pochodzi pole</param>
        /// <returns>id Stringu o formacie Id-Guid</returns>
        public static string GenerujGuid(int aIdMitariaPunktuSprzedazy)
        {
            Guid guid = Guid.NewGuid();
            // The GUID is uppercased in its default hyphenated form, so id 7 gives "7-" followed
            // by 36 uppercase characters; the prefix has as many digits as the id.
            return string.Format("{0}-{1}", aIdMitariaPunktuSprzedazy, guid.ToString().ToUpper());
        }
        
        /// <summary>
        /// Metoda generuje guid do kolejki komunikatów
        /// dzięki powiększeniu ilości znaków dla pierwszego elementu guid groupujemy wiadomości w kolejności zgodnie z założonymi w rodzaju wiadomości strukturami
        /// </summary>
        /// <param name="aIdMitariaPunktuSprzedazy">Id punktu identyfikuje bazę z której pochodzi pole</param>
        /// <returns>id Stringu o formacie Id-Guid</returns>
        public static string GenerujGuidKomunikatuOsozQueue(int aIdMitariaPunktuSprzedazy)
        {
            Guid guid = Guid.NewGuid();
            // The "000000" format pads the id to six digits, so 7 becomes "000007-…" and 1234
            // becomes "001234-…", keeping the prefix width fixed for ids up to 999999 so plain
            // string ordering groups messages by point.
            return string.Format("{0}-{1}", aIdMitariaPunktuSprzedazy.ToString("000000"), guid.ToString().ToUpper());
        }

        /// <summary>
        /// Metoda zwraca wartość id VAT na OSOZ EDI (ZW = 99, NP = 98, pozostałe jako liczba stawki)
        /// </summary>
        /// <param name="AVatText">Format vatu w postaci: (23;22;12;8;7;5;3;0;NP;ZW)</param>
        public static Int32 DajVATzOsozEdi(string AVatText)
        {
            // The comparison ignores case, so "zw" and "Zw" both give 99; a null argument throws
            // before any check.
            if (AVatText.ToUpper() == "ZW")
                return 99;
            if (AVatText.ToUpper() == "NP")
                return 98;
            // Any text other than ZW or NP must be a plain integer: "23" gives 23, while "8%", ""
            // or "5,5" make Int32.Parse throw.
            return Int32.Parse(AVatText);
        }

        /// <summary>
        /// Generuje Obiekt XE komunikatu osoz edi na podstawie przesłanych parametrów
        /// </summary>
        public static XElement GenerujKomunikatOsozEdi(OsozEdiParametryNaglowka parametry, OsozEdiParametryKontrahenta nadawca, XElement dokument)
        {
            // The root element lives in the envelope namespace, while every header element uses
            // the common namespace.
            XNamespace ns = "mitaria.pl/osoz-edi/docenv_1_0";
            XNamespace ns1 = "mitaria.pl/osoz-edi/common";

            // wersja must have at least three dot-separated parts, read as year.major.minor:
            // "21.4.1" gives year 21, major 4 and minor 1. Parts after the third are ignored, and
            // fewer than three make the indexing below throw.
            var wersja = parametry.wersja.Split('.');
            // The info/version block holds fixed values, while system-info/version comes from
            // wersja; creation-date takes the local clock at build time.
            var ret = new XElement(
            ns + "osozedi-xmldata",
                new XElement(
                  ns1 + "info",
                    new XElement(ns1 + "type", parametry.type),
                    new XElement(ns1 + "name", parametry.name),
                    new XElement(ns1 + "version",
                      new XElement(ns1 + "major", 1),
                      new XElement(ns1 + "minor", 0),
                      new XElement(ns1 + "year", 2013),
                      new XElement(ns1 + "friendly-name", parametry.friendlyname)),
                    new XElement(ns1 + "copyright", "MITARIA S.A."),
                    new XElement(ns1 + "creation-date", DateTime.Now),
                    new XElement(ns1 + "sender",
                      new XElement(ns1 + "osoz-code", nadawca.osozcode),
                      new XElement(ns1 + "name", nadawca.name),
                      new XElement(ns1 + "friendly-name", nadawca.friendlyname),
                      new XElement(ns1 + "is-pharmacy", nadawca.ispharmacy),
                      new XElement(ns1 + "is-hospital", nadawca.ishospital),
                      new XElement(ns1 + "is-ambulancy", nadawca.isambulancy),
                      new XElement(ns1 + "is-labs", nadawca.islabs)),
                    new XElement(ns1 + "document-id", parametry.ksguid),
                    new XElement(ns1 + "system-info",
                      new XElement(ns1 + "code", parametry.systemcode),
                      new XElement(ns1 + "name", parametry.systemname),
                      new XElement(ns1 + "producer", "MITARIA S.A."),
                      new XElement(ns1 + "e-mail", parametry.systememail),
                      new XElement(ns1 + "version",
                          new XElement(ns1 + "major", wersja[1]),
                          new XElement(ns1 + "minor", wersja[2]),
                          new XElement(ns1 + "year", wersja[0]),
                          new XElement(ns1 + "friendly-name", parametry.systemname)))));
            // The document becomes the root's second child, after info; in LINQ to XML, an element
            // that already has a parent is copied rather than moved.
            ret.Add(dokument);
            return ret;
        }

        /// <summary>
        /// Generuje Obiekt XE komunikatu osoz edi na podstawie przesłanych parametrów
        /// </summary>
        public static XElement GenerujKomunikatOsozEdi(OsozEdiParametryNaglowka parametry, OsozEdiParametryKontrahenta nadawca, OsozEdiParametryKontrahenta odbiorca, XElement dokument)
        {
            XNamespace ns = "mitaria.pl/osoz-edi/docenv_1_0";
            XNamespace ns1 = "mitaria.pl/osoz-edi/common";

            // Same split rule as the sender-only overload: three or more dot-separated parts are
            // required.
            var wersja = parametry.wersja.Split('.');
            // Identical to the sender-only envelope except that the recipient block sits between
            // sender and document-id.
            var ret = new XElement(
            ns + "osozedi-xmldata",
                new XElement(
                  ns1 + "info",
                    new XElement(ns1 + "type", parametry.type),
                    new XElement(ns1 + "name", parametry.name),
                    new XElement(ns1 + "version",
                      new XElement(ns1 + "major", 1),
                      new XElement(ns1 + "minor", 0),
                      new XElement(ns1 + "year", 2013),
                      new XElement(ns1 + "friendly-name", parametry.friendlyname)),
                    new XElement(ns1 + "copyright", "MITARIA S.A."),
                    new XElement(ns1 + "creation-date", DateTime.Now),
                    new XElement(ns1 + "sender",
                      new XElement(ns1 + "osoz-code", nadawca.osozcode),
                      new XElement(ns1 + "name", nadawca.name),
                      new XElement(ns1 + "friendly-name", nadawca.friendlyname),
                      new XElement(ns1 + "is-pharmacy", nadawca.ispharmacy),
                      new XElement(ns1 + "is-hospital", nadawca.ishospital),
                      new XElement(ns1 + "is-ambulancy", nadawca.isambulancy),
                      new XElement(ns1 + "is-labs", nadawca.islabs)),
                    new XElement(ns1 + "recipient",
                      new XElement(ns1 + "osoz-code", odbiorca.osozcode),
                      new XElement(ns1 + "name", odbiorca.name),
                      new XElement(ns1 + "friendly-name", odbiorca.friendlyname),
                      new XElement(ns1 + "is-pharmacy", odbiorca.ispharmacy),
                      new XElement(ns1 + "is-hospital", odbiorca.ishospital),
                      new XElement(ns1 + "is-ambulancy", odbiorca.isambulancy),
                      new XElement(ns1 + "is-labs", odbiorca.islabs)),
                    new XElement(ns1 + "document-id", parametry.ksguid),
                    new XElement(ns1 + "system-info",
                      new XElement(ns1 + "code", parametry.systemcode),
                      new XElement(ns1 + "name", parametry.systemname),
                      new XElement(ns1 + "producer", "MITARIA S.A."),
                      new XElement(ns1 + "e-mail", parametry.systememail),
                      new XElement(ns1 + "version",
                          new XElement(ns1 + "major", wersja[1]),
                          new XElement(ns1 + "minor", wersja[2]),
                          new XElement(ns1 + "year", wersja[0]),
                          new XElement(ns1 + "friendly-name", parametry.systemname)))));
            // As in the other overload, the document follows the info header.
            ret.Add(dokument);
            return ret;
        }

        /// <summary>
        /// Requires an XML stream whose root is "dokumenty" or has a direct child of that name; the
        /// match uses only the local name, so any namespace is accepted.
        /// </summary>
        public static T Odczytaj<T>(Stream zrodlo)
        {
            var doc = default(XDocument);
            var docElement = default(XElement);
            // Disposing this reader also closes zrodlo, so the caller's stream cannot be read
            // again afterwards.
            using (var sr = new StreamReader(zrodlo, Encoding.UTF8))
            {
                doc = XDocument.Load(sr);
                if (doc.Root.Name.LocalName == "dokumenty")
                    docElement = doc.Root;
                else
                    docElement = doc.Root.Elements().Where(e => e.Name.LocalName == "dokumenty").First();
            }
            using (var ms = new MemoryStream())
            {
                using (var sw = new StreamWriter(ms))
                {
                    // Saving writes the element as a standalone XML text, so the deserializer sees
                    // "dokumenty" as its root.
                    docElement.Save(sw);
                    // Without Flush the buffered text would not yet be in ms, and the reader would
                    // find it empty or truncated.
                    sw.Flush();
                    // The stream is rewound because writing left its position at the end.
                    ms.Seek(0, SeekOrigin.Begin);
                    using (var rr = new StreamReader(ms))
                    {
                        // The re-read XML text is handed to XmlSerializationHelper<T>.Deserialize,
                        // and its result is returned unchanged.
                        return XmlSerializationHelper<T>.Deserialize(rr);
                    }
                }
            }
        }
    }
}
