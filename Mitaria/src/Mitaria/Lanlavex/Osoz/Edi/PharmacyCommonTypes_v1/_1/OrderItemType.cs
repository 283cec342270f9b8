/*
 * Describes one order line. The three nullable day and promo fields are omitted from the generated
 * XML when they are unset.
 */
namespace Mitaria.Lanlavex.Osoz.Edi.PharmacyCommonTypes_v1._1
{
    public class OrderItemType
    {
        public int Id { get; set; }
        public int ProductId { get; set; }
        public decimal Quantity { get; set; }
        public int? daysFromInvoceDate { get; set; }
        public int? daysFromStockDate { get; set; }
        public int? promoGlobalId { get; set; }
    }
}
