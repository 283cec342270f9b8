/*
 * Builds an XML order document from an OrderDocumentType. A root element in the pharmacy namespace
 * wraps the info block, the product list, the supplier list, the sale-office list and the order
 * itself. Each part comes from the matching per-type ToXElement helper. The root declares the
 * pharmacy namespace as the default and binds the common namespace to the xc prefix. Every helper
 * receives both namespaces so that nested elements land in the correct one.
 */
using Mitaria.Lanlavex.Osoz.Edi.CommonTypes_v_1_1;
using System.Linq;
using System.Xml.Linq;

namespace Mitaria.Lanlavex.Osoz.Edi.PharmacyCommonTypes_v1._1.Extensions
{
    public static class OrderDocumentTypeExtentions
    {
        public static XDocument ToXDocument(this OrderDocumentType document, bool addCKDId)
        {
            XNamespace ns = "mitaria.pl/osoz-edi/pharmacy_1_0";
            XNamespace cns = "mitaria.pl/osoz-edi/common";
            XDocument xdoc = new XDocument(new XDeclaration("1.0", "utf-8", string.Empty));
            // Declaring ns as the default xmlns lets pharmacy elements serialize without a prefix,
            // while elements in the common namespace are written with xc.
            XElement xmlRoot = new XElement(ns + "osozedi-xmldata",
                                new XAttribute("xmlns", ns.NamespaceName),
                                new XAttribute(XNamespace.Xmlns + "xc", cns.NamespaceName)
                                );

            XElement infoElement = TechnicalInfoTypeExtensions.ToXElement(document.Info, "info", ns, cns);
            XElement productsElement = new XElement(ns + "products");
            foreach (var item in document.Products)
            {
                productsElement.Add(ProductTypeExtensions.ToXElement(item, "product", ns, cns));
            }

            XElement suppliersElement = new XElement(ns + "suppliers");
            foreach (var item in document.Suppliers)
            {
                // The addCKDId flag is passed on only to the supplier and sale-office elements.
                suppliersElement.Add(SupplierTypeExtentions.ToXElement(item, "supplier", ns, cns, addCKDId));
            }

            XElement saleOfficesElement = new XElement(ns + "sale-offices");
            foreach (var item in document.SaleOffices)
            {
                saleOfficesElement.Add(SupplierTypeExtentions.ToXElement(item, "sale-office", ns, cns, addCKDId));
            }

            XElement orderElement = OrderTypeExtentions.ToXElement(document.Order, "order", ns);

            // Children are appended in this fixed order whatever order they were built in. An
            // empty list still yields its wrapper element, so an order with no suppliers gets an
            // empty suppliers element.
            xmlRoot.Add(infoElement);
            xmlRoot.Add(productsElement);
            xmlRoot.Add(suppliersElement);
            xmlRoot.Add(saleOfficesElement);
            xmlRoot.Add(orderElement);
            xdoc.Add(xmlRoot);
            return xdoc;
        }
    }
}
