/*
 * Maps margin-strategy XML onto objects for XmlSerializer: a product record, a strategy definition
 * with its pricing conditions, a strategy cancellation, and a second root holding a margin table
 * and a rounding table built from intervals. Date and type values arrive as text and are parsed
 * into nullable fields by string properties whose getters return null, so these values are read in
 * but never written back. Conditions groups six optional condition kinds. Each kind is tagged with
 * priority and changing-price-enabled attributes, and the list kinds use repeated item elements
 * with no wrapper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Mitaria.Lanlavex.Osoz.Edi.StartegieMarzowe
{
    public class Product
    {
        [XmlElement("id")]
        public int Id { get; set; }

        /// <summary>
        /// ckt-code is read as an int, so non-numeric text fails the whole read, while bloz-code is
        /// kept as text.
        /// </summary>
        [XmlElement("ckt-code")]
        public int CktCode { get; set; }

        [XmlElement("name")]
        public string Name { get; set; }

        [XmlElement("bloz-code")]
        public string BlozCode { get; set; }

        [XmlElement("pharmaceutical-form")]
        public string PharmaceuticalForm { get; set; }

        [XmlElement("content")]
        public string Content { get; set; }

        [XmlElement("dose")]
        public string Dose { get; set; }  
        
        [XmlElement("marketing-authorization-holder")]
        public string MarketingAuthorizationHolder { get; set; }  

    }

    public class StrategyDefinition
    {
        [XmlElement("id")]
        public int Id { get; set; }

        [XmlElement("name")]
        public string Name { get; set; }

        /// <summary>
        /// The setter parses with DateTime.TryParse under the current culture; unparseable text
        /// gives null, and a missing element leaves StartDate untouched. The getter returns null,
        /// so no start-date element is written.
        /// </summary>
        [XmlElement("start-date")]
        public string StartDateString
        {
            get { return null; }
            set
            {
                DateTime date;
                StartDate = DateTime.TryParse(value, out date) ? date as DateTime? : null;
            }
        }

        public DateTime? StartDate { get; set; }

        /// <summary>
        /// Same read-only parsing as start-date, stored into EndDate.
        /// </summary>
        [XmlElement("end-date")]
        public string EndDateString
        {
            get { return null; }
            set
            {
                DateTime date;
                EndDate = DateTime.TryParse(value, out date) ? date as DateTime? : null;
            }
        }

        public DateTime? EndDate { get; set; }

        [XmlElement("calculation-method")]
        public int CalculationMethod { get; set; }

        /// <summary>
        /// XmlSerializer parses decimal elements invariantly, e.g. 7.5 rather than 7,5, unlike the
        /// dates, which depend on the current culture.
        /// </summary>
        [XmlElement("discount-for-patient-limit")]
        public decimal DiscountForPatientLimit { get; set; }

        [XmlElement("price-from-card-priority")]
        public bool PriceFromCardPriority { get; set; }

        [XmlElement("price-from-delivery-priority")]
        public bool PriceFromDeliveryPriority { get; set; }

        [XmlElement("discount-percent-for-normal-medicines")]
        public decimal DiscountPercentForNormalMedicines { get; set; }

        [XmlElement("discount-percent-for-official-medicines")]
        public decimal DiscountPercentForOfficialMedicines { get; set; }

        [XmlElement("price-rounding-method")]
        public int PriceRoundingMethod { get; set; }

        [XmlElement("rounding-table-id")]
        public int RoundingTableId { get; set; }

        /// <summary>
        /// Same read-only pattern as the other dates; CreateDate stays null if the element is
        /// absent or unparseable.
        /// </summary>
        [XmlElement("create-date")]
        public string CreateDateString
        {
            get { return null; }
            set
            {
                DateTime createdate;
                CreateDate = DateTime.TryParse(value, out createdate) ? createdate as DateTime? : null;
            }
        }

        public DateTime? CreateDate { get; set; }

        [XmlElement("description")]
        public string Description { get; set; }

        [XmlElement("responsible-person")]
        public ResponsiblePerson ResponsiblePerson { get; set; }

        [XmlElement("conditions")]
        public Conditions Conditions { get; set; }
    }
    /// <summary>
    /// Holds the strategy id (0 when absent), the document id, and a cancellation date parsed the
    /// same read-only way as the strategy dates.
    /// </summary>
    public class StrategyCancellation
    {
        [XmlElement("strategy-id")]
        public int StrategyId { get; set; }
        [XmlElement("document-id")]
        public string DocumentId { get; set; }
        [XmlElement("cancellation-date")]
        public string CancellationDateString
        {
            get { return null; }
            set
            {
                DateTime date;
                CancellationDate = DateTime.TryParse(value, out date) ? date as DateTime? : null;
            }
        }
        public DateTime? CancellationDate { get; set; }
    }
    public class ResponsiblePerson
    {
        [XmlElement("first-name")]
        public string FirstName { get; set; }

        [XmlElement("last-name")]
        public string LastName { get; set; }
    }

    /// <summary>
    /// Each condition element is optional and stays null when absent, so a reader must check each
    /// one rather than assume a single kind is set.
    /// </summary>
    public class Conditions
    {
        [XmlElement("fixed-price-condition")]
        public FixedPriceCondition FixedPriceCondition { get; set; }

        [XmlElement("fixed-margin-condition")]
        public FixedMarginCondition FixedMarginCondition { get; set; }

        [XmlElement("margin-table-condition")]
        public MarginTableCondition MarginTableCondition { get; set; }

        [XmlElement("discount-margin-table-condition")]
        public DiscountMarginTableCondition DiscountMarginTableCondition { get; set; }

        [XmlElement("default-marign-condition")]
        public DefaultMarignCondition DefaultMarignCondition { get; set; }

        [XmlElement("price-list-condition")]
        public PriceListCondition PriceListCondition { get; set; }
    }

    public class FixedPriceCondition
    {
        /// <summary>
        /// XmlElement on a List flattens it: fixed-price-condition holds repeated fixed-price
        /// children directly, with no wrapper element.
        /// </summary>
        [XmlElement("fixed-price")]
        public List<FixedPrice> FixedPrice { get; set; }

        /// <summary>
        /// priority and changing-price-enabled are attributes of the condition element itself, not
        /// child elements; an absent priority reads as 0.
        /// </summary>
        [XmlAttribute("priority")]
        public int Priority { get; set; }

        [XmlAttribute("changing-price-enabled")]
        public bool ChangingPriceEnabled { get; set; }
    }

    public class FixedPrice
    {
        [XmlElement("product-id")]
        public int ProductId { get; set; }

        [XmlElement("price")]
        public decimal Price { get; set; }
    }

    public class FixedMarginCondition
    {
        [XmlElement("fixed-margin")]
        public List<FixedMargin> FixedMargin { get; set; }

        [XmlAttribute("priority")]
        public int Priority { get; set; }

        [XmlAttribute("changing-price-enabled")]
        public bool ChangingPriceEnabled { get; set; }
    }

    public class FixedMargin
    {
        [XmlElement("product-id")]
        public int ProductId { get; set; }

        [XmlElement("margin")]
        public decimal Margin { get; set; }
    }

    public class MarginTableCondition
    {
        /// <summary>
        /// Same flattened link list as DiscountMarginTableCondition; both use the Link type.
        /// </summary>
        [XmlElement("link")]
        public List<Link> Link { get; set; }

        [XmlAttribute("priority")]
        public int Priority { get; set; }

        [XmlAttribute("changing-price-enabled")]
        public bool ChangingPriceEnabled { get; set; }
    }

    /// <summary>
    /// Holds a product-group-id, a margin-table-id and an id-system, each an int defaulting to 0.
    /// Its priority attribute is separate from the priority of the enclosing condition.
    /// </summary>
    public class Link
    {
        [XmlElement("product-group-id")]
        public int ProductGroupId { get; set; }

        [XmlElement("margin-table-id")]
        public int MarginTableId { get; set; }

        [XmlElement("id-system")]
        public int IdSystem { get; set; }

        [XmlAttribute("priority")]
        public int Priority { get; set; }
    }

    public class DiscountMarginTableCondition
    {
        [XmlElement("link")]
        public List<Link> Link { get; set; }

        [XmlAttribute("priority")]
        public int Priority { get; set; }

        [XmlAttribute("changing-price-enabled")]
        public bool ChangingPriceEnabled { get; set; }
    }

    /// <summary>
    /// Holds a single margin for the whole condition rather than a per-product list.
    /// </summary>
    public class DefaultMarignCondition
    {
        [XmlElement("margin")]
        public decimal Margin { get; set; }

        [XmlAttribute("priority")]
        public int Priority { get; set; }

        [XmlAttribute("changing-price-enabled")]
        public bool ChangingPriceEnabled { get; set; }
    }

    /// <summary>
    /// price-list items repeat directly under price-list-condition, and each carries an id element
    /// and its own priority attribute.
    /// </summary>
    public class PriceListCondition
    {
        [XmlElement("price-list")]
        public List<PriceList> PriceList { get; set; }

        [XmlAttribute("priority")]
        public int Priority { get; set; }

        [XmlAttribute("changing-price-enabled")]
        public bool ChangingPriceEnabled { get; set; }
    }

    public class PriceList
    {
        [XmlElement("id")]
        public int Id { get; set; }

        [XmlAttribute("priority")]
        public int Priority { get; set; }
    }


}
namespace Mitaria.Lanlavex.Osoz.Edi.StartegieMarzowe
{
    #region OSOZ EDI - Marginal Strategy Definition
    #region Classes
    /// <summary>
    /// Shares the osozedi-xmldata root name with other message classes, so the caller must pick
    /// this class; the root name alone does not tell them apart.
    /// </summary>
    [XmlRoot("osozedi-xmldata")]
    public class OsozEdiTabelaInterwalowa
    {
        /// <summary>
        /// global:: is needed because, inside Mitaria.Lanlavex.Osoz.Edi.StartegieMarzowe, the bare
        /// name Osoz would resolve to Mitaria.Lanlavex.Osoz rather than the top-level Osoz
        /// namespace.
        /// </summary>
        [XmlElement("info")]
        public global::Osoz.Edi.Wspolne.OsozEdiInfoENG Info { get; set; }

        [XmlElement("margin-table-definition")]
        public MarginTableDefinition MarginTableDefinition { get; set; }

        [XmlElement("rounding-table-definition")]
        public RoundingTableDefinition RoundingTableDefinition { get; set; }
    }

    public class MarginTableDefinition
    {
        [XmlAttribute("name")]
        public string Name { get; set; }

        [XmlAttribute("id")]
        public int Id { get; set; }

        /// <summary>
        /// The type attribute is parsed with Int32.TryParse: "3" sets Type to 3, text such as "x"
        /// sets null, and an absent attribute leaves Type null. The getter returns null, so the
        /// attribute is never written.
        /// </summary>
        [XmlAttribute("type")]
        public string TypeString
        {
            get { return null; }
            set
            {
                int type;
                Type = Int32.TryParse(value, out type) ? type as int? : null;
            }
        }

        public int? Type { get; set; }

        /// <summary>
        /// One interval element per entry, repeated directly under margin-table-definition.
        /// </summary>
        [XmlElement("interval")]
        public List<MarginInterval> Intervals { get; set; }
    }

    public class MarginInterval
    {
        /// <summary>
        /// Every interval value is an attribute. lp, margin and the price bounds default to 0 when
        /// absent, and the decimals use invariant formatting.
        /// </summary>
        [XmlAttribute("lp")]
        public int LP { get; set; }

        [XmlAttribute("margin")]
        public decimal Margin { get; set; }

        [XmlAttribute("price-from")]
        public decimal PriceFrom { get; set; }

        [XmlAttribute("price-to")]
        public decimal PriceTo { get; set; }
    }

    public class RoundingTableDefinition
    {
        [XmlAttribute("name")]
        public string Name { get; set; }

        [XmlAttribute("id")]
        public int Id { get; set; }

        [XmlElement("interval")]
        public List<RoundingInterval> Intervals { get; set; }
    }

    public class RoundingInterval
    {
        [XmlAttribute("lp")]
        public int LP { get; set; }

        /// <summary>
        /// criterion and round-list are kept as raw text; nothing here parses or checks them.
        /// </summary>
        [XmlAttribute("criterion")]
        public string Criterion { get; set; }

        [XmlAttribute("round-list")]
        public string RoundListString { get; set; }

        [XmlAttribute("price-to")]
        public decimal PriceTo { get; set; }
    }

    #endregion
    #endregion
}
