/*
 * Builds an XML stock-level document with the same root and namespace declarations as the order
 * document. It then adds info, products and one stock-level element, each from its per-type
 * helper. An empty Products list gives an empty products element, while a null list makes the
 * foreach throw NullReferenceException.
 */
using Mitaria.Lanlavex.Osoz.Edi.CommonTypes_v_1_1;
using System.Xml.Linq;

namespace Mitaria.Lanlavex.Osoz.Edi.PharmacyCommonTypes_v1._1.Extensions
{
    public static class StockLevelDocumentTypeExtentions
    {
        public static XDocument ToXDocument(this StockLevelDocumentType document)
        {
            XNamespace ns = "mitaria.pl/osoz-edi/pharmacy_1_0";
            XNamespace cns = "mitaria.pl/osoz-edi/common";
            XDocument xdoc = new XDocument(new XDeclaration("1.0", "utf-8", string.Empty));
            XElement xmlRoot = new XElement(ns + "osozedi-xmldata",
                                new XAttribute("xmlns", ns.NamespaceName),
                                new XAttribute(XNamespace.Xmlns + "xc", cns.NamespaceName)
                                );

            XElement infoElement = TechnicalInfoTypeExtensions.ToXElement(document.Info, "info", ns, cns);
            // Each child is added right after it is built, which fixes the document order as info,
            // then products, then stock-level.
            xmlRoot.Add(infoElement);

            XElement productsElement = new XElement(ns + "products");
            foreach (var item in document.Products)
            {
                productsElement.Add(ProductTypeExtensions.ToXElement(item, "product", ns, cns));
            }
            xmlRoot.Add(productsElement);

            XElement stockLevel = StockLevelTypeExtentions.ToXElement(document.StockLevel, "stock-level", ns);
            xmlRoot.Add(stockLevel);

            xdoc.Add(xmlRoot);

            return xdoc;
        }
    }
}
