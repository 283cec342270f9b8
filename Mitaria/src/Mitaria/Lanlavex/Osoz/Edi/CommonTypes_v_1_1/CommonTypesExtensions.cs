/*
 * Turns the common types into LINQ to XML elements, with the element name and namespaces chosen by
 * the caller. The TechnicalInfoType extension nests party elements for sender and recipient
 * through the OsozClientBaseType extension, and adds version and system-info elements built here.
 * Optional parts are returned or passed as null and XElement.Add skips null content, so a missing
 * part produces no element, while a null string in a required child still leaves an empty element.
 */
using System.Xml.Linq;

namespace Mitaria.Lanlavex.Osoz.Edi.CommonTypes_v_1_1
{
    public static class OsozClientBaseTypeExtensions
    {
        /// <summary>
        /// Same children as a supplier without its ids; blank friendly name and NIP are left out.
        /// </summary>
        public static XElement ToXElement(this OsozClientBaseType client, string name, XNamespace xc)
        {
            XElement e = new XElement(xc + name);
            // Ints and bools go in as typed values, and XElement writes them in XML form, for
            // example true becomes "true".
            e.Add(new XElement(xc + "osoz-code", client.OsozCode));
            e.Add(new XElement(xc + "name", client.Name));
            // Whitespace-only text counts as blank too, so a friendly name of "  " is left out.
            if (!string.IsNullOrWhiteSpace(client.FriendlyName)) {
                e.Add(new XElement(xc + "friendly-name", client.FriendlyName));
            }
            if (!string.IsNullOrWhiteSpace(client.NIP)) {
                e.Add(new XElement(xc + "nip", client.NIP));
            }
            e.Add(new XElement(xc + "is-pharmacy", client.IsPharmacy));
            e.Add(new XElement(xc + "is-hospital", client.IsHospital));
            e.Add(new XElement(xc + "is-ambulancy", client.IsAmbulancy));
            e.Add(new XElement(xc + "is-labs", client.IsLabs));
            return e;
        }
    }

    public static class TechnicalInfoTypeExtensions
    {
        /// <summary>
        /// The wrapper takes ns, every child takes cns; parts left null are left out.
        /// </summary>
        public static XElement ToXElement(this TechnicalInfoType info, string name, XNamespace ns, XNamespace cns)
        {
            XElement e = new XElement(ns + name);
            e.Add(new XElement(cns + "type", info.Type));
            e.Add(new XElement(cns + "name", info.Name));
            e.Add(VersionToXElement(info.Version, cns));
            e.Add(new XElement(cns + "copyright", info.Copyright));
            // XElement formats the DateTime through XmlConvert in round-trip ISO 8601 form, not in
            // the current culture.
            e.Add(new XElement(cns + "creation-date", info.CreationDate));
            // For an unset party the null-conditional call yields null, which Add ignores, so no
            // sender or recipient element is written.
            e.Add(info.Sender?.ToXElement("sender", cns));
            e.Add(info.Recipient?.ToXElement("recipient", cns));
            e.Add(new XElement(cns + "document-id", info.DocumentId));
            // system-info uses the same version helper, so its version child has the same four
            // children as the header's version.
            if (info.SystemInfo != null) {
                e.Add(new XElement(cns + "system-info",
                    new XElement(cns + "code", info.SystemInfo.code),
                    new XElement(cns + "name", info.SystemInfo.name),
                    new XElement(cns + "producer", info.SystemInfo.producer),
                    new XElement(cns + "e-mail", info.SystemInfo.email),
                    VersionToXElement(info.SystemInfo.version, cns)));
            }
            return e;
        }

        private static XElement VersionToXElement(systeminfoVersion version, XNamespace cns)
        {
            // Returning null lets both callers pass the result straight to Add and get no version
            // element.
            if (version == null)
                return null;
            return new XElement(cns + "version",
                new XElement(cns + "major", version.major),
                new XElement(cns + "minor", version.minor),
                new XElement(cns + "year", version.year),
                new XElement(cns + "friendly-name", version.friendlyname));
        }
    }

    public static class ProductTypeExtensions
    {
        /// <summary>
        /// The wrapper takes ns; id, name and codes take cns.
        /// </summary>
        public static XElement ToXElement(this ProductType product, string name, XNamespace ns, XNamespace cns)
        {
            XElement e = new XElement(ns + name);
            // Children appear in the order of these Add calls: id, name, ckt-code, bloz-code.
            e.Add(new XElement(cns + "id", product.Id));
            e.Add(new XElement(cns + "name", product.Name));
            e.Add(new XElement(cns + "ckt-code", product.CktCode));
            e.Add(new XElement(cns + "bloz-code", product.BlozCode));
            return e;
        }
    }
}
