/*
 * Declares the XmlSerializer shape of a tied-sale message, plus two providers that turn tide-sale
 * document objects into XDocuments and check them against a schema set. The root holds an info
 * header, a definition with condition and suggested product lists, a product list and an optional
 * cancellation, and the elements declared here carry no XML namespace. Each provider is built with
 * its schemas. Generate stores the input object and its XDocument form, and Validate then runs the
 * schemas over that XDocument, leaving the outcome in IsValid. Publication dates are kept as raw
 * text and parsed on each read, so they round-trip unchanged.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;
using Mitaria.Lanlavex.Osoz.Edi.PharmacyCommonTypes_v1._1;
using Mitaria.Lanlavex.Osoz.Edi.CommonTypes_v_1_1;
using Osoz.Edi.Wspolne;

namespace Mitaria.Lanlavex.Osoz.Edi.SprzedazWiazana
{
    /// <summary>
    /// No Namespace is given, so the root and its unqualified children are read and written in the
    /// empty namespace; an osozedi-xmldata root carrying a namespace will not match this class.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute(ElementName = @"osozedi-xmldata")]
    public class OsozEdiSprzedazWiazana
    {
        [System.Xml.Serialization.XmlElementAttribute(ElementName = @"info")]
        public OsozEdiInfoENG Info { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(ElementName = @"definition")]
        public OsozEdiSprzedazWiazanaDefinition Definition { get; set; }

        /// <summary>
        /// XmlArray together with XmlArrayItem means a products wrapper element with one product
        /// child per list entry.
        /// </summary>
        [System.Xml.Serialization.XmlArrayAttribute(ElementName = @"products")]
        [System.Xml.Serialization.XmlArrayItemAttribute(@"product")]
        public List<OsozEdiProduct> Products { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(@"tidesale-cancellation")]
        public OsozEdiSprzedazWiazanaCancelDefinition StrategyCancellation { get; set; }
    }



    public class OsozEdiSprzedazWiazanaDefinition
    {
        [XmlElement("id")]
        public int Id { get; set; }

        [XmlElement("name")]
        public string Name { get; set; }

        [XmlElement("description")]
        public string Description { get; set; }

        /// <summary>
        /// Nullable ints here and below stay null when their element is missing, unlike Id, which
        /// falls back to 0.
        /// </summary>
        [XmlElement("type")]
        public int? Type { get; set; }

        [XmlElement("priority")]
        public int? Priority { get; set; }

        [XmlElement("owner")]
        public Owner Owner { get; set; }

        /// <summary>
        /// Unlike the write-only date strings elsewhere, this property keeps the raw text in both
        /// directions, so the date serializes back exactly as it was read.
        /// </summary>
        [XmlElement("publication-begin-date")]
        public string PublicationBeginDateString { get; set; }
        /// <summary>
        /// Read-only and recomputed on every access with DateTime.TryParse under the current
        /// culture; null or unparseable text yields null. XmlSerializer skips it because it has no
        /// setter.
        /// </summary>
        public DateTime? PublicationBeginDate
        {
            get
            {
                DateTime date;
                return DateTime.TryParse(PublicationBeginDateString, out date) ? date as DateTime? : null;
            }
        }

        [XmlElement("publication-end-date")]
        public string PublicationEndDateString { get; set; }

        public DateTime? PublicationEndDate
        {
            get
            {
                DateTime date;
                return DateTime.TryParse(PublicationEndDateString, out date) ? date as DateTime? : null;
            }
        }

        /// <summary>
        /// Each list sits in its own wrapper element with one item element per entry. Condition
        /// products carry only an id and an optional quantity, while suggested products add price,
        /// discount and related fields.
        /// </summary>
        [XmlArray("tide-sale-condition-products")]
        [XmlArrayItem("tide-sale-condition-product")]
        public List<TideSaleConditionProducts> ConditionProducts { get; set; }

        [XmlArray("tide-sale-suggested-products")]
        [XmlArrayItem("tide-sale-suggested-product")]
        public List<TideSaleSuggestedProducts> SuggestedProducts { get; set; }

        [XmlElement("advertise-conditions")]
        public AdvertiseConditions AdvertiseConditions { get; set; }

        [XmlElement("quantity")]
        public int? Quantity { get; set; }

        [XmlElement("check-condition")]
        public int? CheckCondition { get; set; }

        [XmlElement("kind-of-patients")]
        public int? KindOfPatients { get; set; }

        [XmlElement("sort-mode")]
        public int? SortMode { get; set; }

        [XmlElement("show-type")]
        public int? ShowType { get; set; }

        /// <summary>
        /// XmlSerializer parses decimals with invariant formatting, so the text must use a dot
        /// separator, e.g. 12.50.
        /// </summary>
        [XmlElement("min-total-amount")]
        public decimal? MinTotalAmount { get; set; }

        [XmlElement("max-total-amount")]
        public decimal? MaxTotalAmount { get; set; }
    }


    public class Owner
    {
        [XmlElement("code")]
        public int Code { get; set; }
    }

    public class TideSaleConditionProducts
    {

        [XmlElement("product-id")]
        public int ProductId { get; set; }

        [XmlElement("quantity")]
        public int? Quantity { get; set; }
    }

    public class TideSaleSuggestedProducts
    {
        [XmlElement("product-id")]
        public int ProductId { get; set; }

        [XmlElement("quantity")]
        public int? Quantity { get; set; }

        [XmlElement("price")]
        public decimal? Price { get; set; }

        [XmlElement("location")]
        public int? Location { get; set; }

        [XmlElement("discount")]
        public decimal? Discount { get; set; }

        [XmlElement("discount-type")]
        public int? DiscountType { get; set; }

        [XmlElement("priority")]
        public int? Priority { get; set; }

        [XmlElement("validity")]
        public int? Validity { get; set; }
    }

    public class AdvertiseConditions
    {
        [XmlElement("target")]
        public int? Target { get; set; }

        [XmlElement("price")]
        public decimal? Price { get; set; }

        [XmlElement("discount")]
        public decimal? Discount { get; set; }
    }

    /// <summary>
    /// Holds definition-id as an int (0 when absent) and the document id as text.
    /// </summary>
    public class OsozEdiSprzedazWiazanaCancelDefinition
    {
        [XmlElement("definition-id")]
        public int DefinitionId { get; set; }

        [XmlElement("document-id")]
        public string DocumentId { get; set; }
    }

    #region Validator classes

    /// <summary>
    /// Generate stores the input object and converts it with its ToXDocument extension. The
    /// parameterless Validate then checks that stored XDocument, so Generate must run first.
    /// </summary>
    public class OsozEdiTideSaleDefinitionCancellationDecumentProvider
    {
        public XDocument TideSaleDocumentXML
        {
            get; private set;
        }

        public TideSaleCancellationDocumentType TideSaleCancellationDocument
        {
            get; private set;
        }

        public XmlSchemaSet Schemas { get; private set; }
        public bool IsValid { get; private set; }

        public OsozEdiTideSaleDefinitionCancellationDecumentProvider(XmlSchemaSet schemas)
        {
            this.Schemas = schemas;
        }

        /// <summary>
        /// IsValid is reset to true before each run, and any validation event the handler receives
        /// flips it to false. Because a handler is supplied, schema errors are reported through it
        /// rather than thrown, so the most recent call decides the value.
        /// </summary>
        public void Validate(XDocument tideSaleDocumentXml)
        {
            this.IsValid = true;
            tideSaleDocumentXml.Validate(this.Schemas, (o, e) =>
            {
                this.IsValid = false;

            });

        }

        public void Validate()
        {
            this.Validate(this.TideSaleDocumentXML);
        }

        public void Generate(TideSaleCancellationDocumentType tideSaleDocument)
        {
            // A null document is rejected before any state changes, so values stored by an earlier
            // call survive the failed call.
            if (tideSaleDocument == null)
            {
                throw new ArgumentNullException();
            }

            this.TideSaleCancellationDocument = tideSaleDocument;
            this.TideSaleDocumentXML = this.TideSaleCancellationDocument.ToXDocument();
        }




    }

    /// <summary>
    /// Same Generate-then-Validate pattern as the cancellation provider, but for new definition
    /// documents.
    /// </summary>
    public class OsozEdiTideSaleNewDefinitionDocumentProvider
    {
        public OsozEdiTideSaleNewDefinitionDocumentProvider(XmlSchemaSet schemas)
        {
            this.Schemas = schemas;
        }

        public XDocument TideSaleDocumentXML
        {
            get; private set;
        }

        public TideSaleDocumentType TideSaleDocument
        {
            get; private set;
        }

        public XmlSchemaSet Schemas { get; private set; }
        public bool IsValid { get; private set; }

        /// <summary>
        /// Metoda generuje xml na podstawie obiektw klasy, wykonywana po inicialicji klasy
        /// </summary>
        /// <param name="tideSaleDocument">Obiekt klasy zawierajcy dane wejciowe</param>
        public void Generate(TideSaleDocumentType tideSaleDocument)
        {
            if (tideSaleDocument == null)
            {
                throw new ArgumentNullException();
            }

            this.TideSaleDocument = tideSaleDocument;
            this.TideSaleDocumentXML = this.TideSaleDocument.ToXDocument();
        }

        /// <summary>
        /// Metoda sprawdza zgodno dokumentu z XSD.
        /// </summary>
        /// <param name="tideSaleDocumentXml">Dokument xml do sprawdzenia</param>
        public void Validate(XDocument tideSaleDocumentXml)
        {
            this.IsValid = true;
            tideSaleDocumentXml.Validate(this.Schemas, (o, e) =>
            {
                this.IsValid = false;

            });

        }

        /// <summary>
        /// Metoda sprawdzj zgodno istniejcego dokumentu z XSD.
        /// </summary>
        public void Validate()
        {
            // Same reset-then-flag rule as Validate(XDocument), applied to the XDocument stored by
            // Generate.
            this.IsValid = true;
            this.TideSaleDocumentXML.Validate(this.Schemas, (o, e) =>
            {
                this.IsValid = false;

            });
        }

    }

    #endregion

    #region Helper classes

    /// <summary>
    /// Input model for the cancellation provider; it carries no XML attributes and becomes XML only
    /// through ToXDocument.
    /// </summary>
    public class TideSaleCancellationDocumentType
    {
        public TechnicalInfoType Info { get; set; }
        public TideSaleCancellationType Cancellation { get; set; }
    }

    public class TideSaleCancellationType
    {
        public int DefinitionId { get; set; }
        public string DocumentId { get; set; }
        public DateTime CancellationDate { get; set; }
        public string Name { get; set; }

    }
    #endregion
}
