using Osoz.Edi.Wspolne;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Mitaria.Lanlavex.Osoz.Edi.StartegieMarzowe
{
    /// <remarks/>
    [XmlRoot("osozedi-xmldata")]
    public class OsozEdiStrategiaMarzowa {

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("info")]
        public OsozEdiInfoENG Info { get; set; }

        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("price-rounding-method")]
        [System.Xml.Serialization.XmlArrayAttribute("price-rounding-methods")]
        public List<PriceRoundingMethod> PriceRoundingMethod { get; set; }

        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("calculation-mathod")]
        [System.Xml.Serialization.XmlArrayAttribute("calculation-mathods")]
        public List<CalculationMathod> CalculationMathods { get; set; }

        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("product")]
        [System.Xml.Serialization.XmlArrayAttribute("products")]
        public List<Product> Products { get; set; }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("strategy-definition")]
        public StrategyDefinition StrategyDefinition { get; set; }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("strategy-cancellation")]
        public StrategyCancellation StrategyCancellation { get; set; }
    }

    /// <remarks/>
    public class PriceRoundingMethod {

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("id")]
        public int Id { get; set; }

        /// <remarks/>
        [XmlElementAttribute("symbol")]
        public string Symbol { get; set; }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("name")]
        public string Name { get; set; }
    }

    /// <remarks/>
    public class CalculationMathod {

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("id")]
        public int Id { get; set; }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("name")]
        public string Name { get; set; }
    }
}
