/*
 * Order header together with its lines. The constructor creates an empty Items list so that
 * serialization can iterate it. SaleOfficeId, SuggestedRealizationDate and Lock are nullable, but
 * only the last two are omitted from XML when null.
 */
using System;
using System.Collections.Generic;

namespace Mitaria.Lanlavex.Osoz.Edi.PharmacyCommonTypes_v1._1
{
    public class OrderType
    {
        #region Constructor
        public OrderType()
        {
            Items = new List<OrderItemType>();
        }
        #endregion

        #region Properties
        public String Id { get; set; }
        public String Number { get; set; }
        public int SupplierId { get; set; }
        public int? SaleOfficeId { get; set; }
        public DateTime PublishDate { get; set; }
        public DateTime? SuggestedRealizationDate { get; set; }
        public List<OrderItemType> Items { get; set; }
        public bool? Lock { get; set; }
        #endregion
    }
}
