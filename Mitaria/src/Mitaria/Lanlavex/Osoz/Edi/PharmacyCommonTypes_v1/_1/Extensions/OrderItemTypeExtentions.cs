/*
 * Turns one order line into an XML element with item-id, product-id and quantity, followed by up
 * to three optional elements that are written only when their nullable values are set.
 */
using System;
using System.Linq;
using System.Xml.Linq;

namespace Mitaria.Lanlavex.Osoz.Edi.PharmacyCommonTypes_v1._1.Extensions
{
    public static class OrderItemTypeExtentions
    {
        public static XElement ToXElement(this OrderItemType item, String name, XNamespace ns)
        {
            XElement xe = new XElement(ns + name);
            xe.Add(new XElement(ns + "item-id", item.Id));
            xe.Add(new XElement(ns + "product-id", item.ProductId));
            xe.Add(new XElement(ns + "quantity", item.Quantity));
            // Unset optionals are left out entirely rather than written empty. For example, an
            // item with only promoGlobalId = 7 gets just promo-global-id after quantity.
            if (item.daysFromInvoceDate.HasValue)
            {
                xe.Add(new XElement(ns + "days-from-invoice-date", item.daysFromInvoceDate.Value));
            }
            if (item.daysFromStockDate.HasValue)
            {
                xe.Add(new XElement(ns + "days-from-stock-date", item.daysFromStockDate.Value));
            }
            if (item.promoGlobalId.HasValue)
            {
                xe.Add(new XElement(ns + "promo-global-id", item.promoGlobalId.Value));
            }

            return xe;
        }
    }
}
