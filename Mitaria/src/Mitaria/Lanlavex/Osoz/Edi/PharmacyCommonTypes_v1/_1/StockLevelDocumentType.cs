/*
 * Holds a stock-level document's technical info, products and stock level. The constructor creates
 * all three, so serializing a new instance finds no nulls.
 */
using Mitaria.Lanlavex.Osoz.Edi.CommonTypes_v_1_1;
using System.Collections.Generic;

namespace Mitaria.Lanlavex.Osoz.Edi.PharmacyCommonTypes_v1._1
{
    public class StockLevelDocumentType
    {
        public StockLevelDocumentType()
        {
            Info = new TechnicalInfoType();
            Products = new List<ProductType>();
            StockLevel = new StockLevelType();
        }

        public TechnicalInfoType Info { get; set; }
        public List<ProductType> Products { get; set; }
        public StockLevelType StockLevel { get; set; }
    }
}
