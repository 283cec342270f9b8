/*
 * Builds LINQ to XML elements for supplier and sale-office records. Each element has a fixed child
 * order: id, optional ckd-id, osoz-code, name, optional friendly-name and nip, then four boolean
 * flags. One overload puts everything in a single namespace. The other two put the root and
 * identifiers in one namespace and the shared descriptive fields in another. No state is shared,
 * and each call builds a new element.
 */
using System.Xml.Linq;

namespace Mitaria.Lanlavex.Osoz.Edi.PharmacyCommonTypes_v1._1.Extensions
{
    public static class SupplierTypeExtentions
    {
        /// <summary>
        /// Every element, including the root, uses the xc namespace, so the output has one
        /// namespace throughout.
        /// </summary>
        public static XElement ToXElement(this SupplierType supplier, string name, XNamespace xc, bool addCKDId)
        {
            XElement e = new XElement(xc + name);
            e.Add(new XElement(xc + "id", supplier.Id));
            // When addCKDId is false the ckd-id element is left out entirely; it is not written
            // empty.
            if (addCKDId) {
                e.Add(new XElement(xc + "ckd-id", supplier.IdCKD));
            }
            e.Add(new XElement(xc + "osoz-code", supplier.OsozCode));
            e.Add(new XElement(xc + "name", supplier.Name));
            // Null, empty or whitespace-only values are skipped, so "  " produces no friendly-name
            // element; the NIP check below follows the same rule.
            if (!string.IsNullOrWhiteSpace(supplier.FriendlyName)) {
                e.Add(new XElement(xc + "friendly-name", supplier.FriendlyName));
            }
            if (!string.IsNullOrWhiteSpace(supplier.NIP)) {
                e.Add(new XElement(xc + "nip", supplier.NIP));
            }
            // LINQ to XML writes bool content as lowercase "true" or "false".
            e.Add(new XElement(xc + "is-pharmacy", supplier.IsPharmacy));
            e.Add(new XElement(xc + "is-hospital", supplier.IsHospital));
            e.Add(new XElement(xc + "is-ambulancy", supplier.IsAmbulancy));
            e.Add(new XElement(xc + "is-labs", supplier.IsLabs));

            return e;
        }
        /// <summary>
        /// The root, id and ckd-id go in xs and the remaining fields go in xc, so passing the same
        /// namespace for both gives the same output as the xc-only overload.
        /// </summary>
        public static XElement ToXElement(this SupplierType supplier, string name, XNamespace xs, XNamespace xc, bool addCKDId) {
            XElement e = new XElement(xs + name);
            e.Add(new XElement(xs + "id", supplier.Id));
            if (addCKDId) {
                e.Add(new XElement(xs + "ckd-id", supplier.IdCKD));
            }
            e.Add(new XElement(xc + "osoz-code", supplier.OsozCode));
            e.Add(new XElement(xc + "name", supplier.Name));
            if (!string.IsNullOrWhiteSpace(supplier.FriendlyName)) {
                e.Add(new XElement(xc + "friendly-name", supplier.FriendlyName));
            }
            if (!string.IsNullOrWhiteSpace(supplier.NIP)) {
                e.Add(new XElement(xc + "nip", supplier.NIP));
            }
            e.Add(new XElement(xc + "is-pharmacy", supplier.IsPharmacy));
            e.Add(new XElement(xc + "is-hospital", supplier.IsHospital));
            e.Add(new XElement(xc + "is-ambulancy", supplier.IsAmbulancy));
            e.Add(new XElement(xc + "is-labs", supplier.IsLabs));

            return e;
        }

        /// <summary>
        /// Same layout as the two-namespace supplier overload, applied to a SaleOfficeType with
        /// matching members.
        /// </summary>
        public static XElement ToXElement(this SaleOfficeType saleOffice, string name, XNamespace xs, XNamespace xc, bool addCKDId) {
            XElement e = new XElement(xs + name);
            e.Add(new XElement(xs + "id", saleOffice.Id));
            if (addCKDId) {
                e.Add(new XElement(xs + "ckd-id", saleOffice.IdCKD));
            }
            e.Add(new XElement(xc + "osoz-code", saleOffice.OsozCode));
            e.Add(new XElement(xc + "name", saleOffice.Name));
            if (!string.IsNullOrWhiteSpace(saleOffice.FriendlyName)) {
                e.Add(new XElement(xc + "friendly-name", saleOffice.FriendlyName));
            }
            if (!string.IsNullOrWhiteSpace(saleOffice.NIP)) {
                e.Add(new XElement(xc + "nip", saleOffice.NIP));
            }
            e.Add(new XElement(xc + "is-pharmacy", saleOffice.IsPharmacy));
            e.Add(new XElement(xc + "is-hospital", saleOffice.IsHospital));
            e.Add(new XElement(xc + "is-ambulancy", saleOffice.IsAmbulancy));
            e.Add(new XElement(xc + "is-labs", saleOffice.IsLabs));

            return e;
        }
    }
}
