/*
 * Root class for an order-mode cancellation message: an osozedi-xmldata element in the pharmacy
 * namespace holding the shared info header and one order-mode-cancel body, both defined beside
 * OsozEdiInfo.
 */
using System.Xml.Serialization;
namespace Mitaria.Lanlavex.Osoz.Edi.SposobZamawiania {
    #region OSOZ EDI - Order Mode Cancellation
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "mitaria.pl/osoz-edi/pharmacy_1_0")]
    [System.Xml.Serialization.XmlRootAttribute("osozedi-xmldata", Namespace = "mitaria.pl/osoz-edi/pharmacy_1_0", IsNullable = false)]
    public class OsozEdiSposobZamAnulowanie {
        
        [System.Xml.Serialization.XmlElementAttribute("info")]
        public OsozEdiInfo Info { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute("order-mode-cancel")]
        public OrderModeCancel OrderModeCancel { get; set; }
    }
    #endregion
}
