/*
 * Data for a stock-level definition, its estimation parameters and its items. Constructing a
 * StockLevelType also creates empty parameters and an empty item list, so a default instance
 * serializes with an estimate-params element.
 */
using System;
using System.Collections.Generic;

namespace Mitaria.Lanlavex.Osoz.Edi.PharmacyCommonTypes_v1._1
{
    public class StockLevelType
    {
        public StockLevelType()
        {
            EstimationsParams = new StockLevelEstimationParams();
            Items = new List<StockLevelItemType>();
        }

        public int Id { get; set; }
        public String Name { get; set; }
        public String Description { get; set; }
        public StockLevelEstimationParams EstimationsParams { get; set; }
        public int CommitNewData { get; set; }
        public List<StockLevelItemType> Items { get; set; }
    }

    public class StockLevelEstimationParams
    {
        /// <summary>
        /// When this is set it takes precedence, and the two sales-period dates are not serialized.
        /// </summary>
        public int? DaysNumer { get; set; }
        public DateTime? SalesPeriodStart { get; set; }
        public DateTime? SalesEndPeriodEnd { get; set; }
    }

    public class StockLevelItemType
    {
        public int ProductId { get; set; }
        public int DaysNumber { get; set; }
        public int? MinLevel { get; set; }
    }
}
