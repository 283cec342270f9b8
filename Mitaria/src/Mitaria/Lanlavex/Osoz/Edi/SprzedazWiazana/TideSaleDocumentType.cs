/*
 * Models a new tied-sale definition document and turns it, or a cancellation document, into an
 * XDocument whose osozedi-xmldata root holds an info header followed by the content elements. For
 * a new definition, products are written through the ProductType extension and the definition
 * through XmlSerializationHelper, whose root is then renamed. For a cancellation, the element is
 * built by hand. Both paths share Root and pass XNamespace.None, so the elements built here carry
 * no namespace.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using Mitaria.Lanlavex.Osoz.Edi.CommonTypes_v_1_1;

namespace Mitaria.Lanlavex.Osoz.Edi.SprzedazWiazana
{
    /// <summary>
    /// Input model of a new tied-sale definition document.
    /// </summary>
    public class TideSaleDocumentType
    {
        public TideSaleDocumentType()
        {
            // Every part is filled here so ToXDocument works on a fresh instance. Setting Info or
            // Products to null makes ToXDocument throw NullReferenceException.
            Info = new TechnicalInfoType();
            Definition = new OsozEdiSprzedazWiazanaDefinition();
            Products = new List<ProductType>();
        }

        public TechnicalInfoType Info { get; set; }
        public OsozEdiSprzedazWiazanaDefinition Definition { get; set; }
        public List<ProductType> Products { get; set; }
    }

    /// <summary>
    /// Tied-sale documents carry no namespace, the same shape OsozEdiSprzedazWiazana reads.
    /// </summary>
    public static class TideSaleDocumentTypeExtentions
    {
        public static XDocument ToXDocument(this TideSaleDocumentType document)
        {
            XElement products = new XElement("products");
            foreach (var item in document.Products)
            {
                // Products are written in list order; an empty list still yields an empty products
                // element.
                products.Add(item.ToXElement("product", XNamespace.None, XNamespace.None));
            }
            // The definition keeps the element names of its XmlElement attributes; null values
            // are written as xsi:nil.
            XElement definition = XElement.Parse(XmlSerializationHelper<OsozEdiSprzedazWiazanaDefinition>.Serialize(document.Definition, true));
            // Renaming replaces whatever root name the serializer produced, so the result always
            // sits under a definition element.
            definition.Name = "definition";
            return Root(document.Info, definition, products);
        }

        public static XDocument ToXDocument(this TideSaleCancellationDocumentType document)
        {
            // A null Cancellation throws NullReferenceException at the first property read below.
            TideSaleCancellationType cancellation = document.Cancellation;
            return Root(document.Info, new XElement("tidesale-cancellation",
                new XElement("definition-id", cancellation.DefinitionId),
                new XElement("document-id", cancellation.DocumentId),
                new XElement("cancellation-date", cancellation.CancellationDate),
                new XElement("name", cancellation.Name)));
        }

        private static XDocument Root(TechnicalInfoType info, params XElement[] content)
        {
            // Info always comes first under the root, followed by the content elements in the
            // order they are passed.
            return new XDocument(new XDeclaration("1.0", "utf-8", string.Empty),
                new XElement("osozedi-xmldata", info.ToXElement("info", XNamespace.None, XNamespace.None), content));
        }
    }
}
