/*
 * Data holder that pairs technical info with the central repricing-applied content of one
 * document.
 */
using Mitaria.Lanlavex.Osoz.Edi.CommonTypes_v_1_1;

namespace Mitaria.Lanlavex.Osoz.Edi.PharmacyCommonTypes_v1._1
{
    public class CentralRepricingAppliedDocumentType
    {
        public TechnicalInfoType Info { get; set; }
        public CentralRepricingAppliedType RepricingApplied { get; set; }
    }

}
