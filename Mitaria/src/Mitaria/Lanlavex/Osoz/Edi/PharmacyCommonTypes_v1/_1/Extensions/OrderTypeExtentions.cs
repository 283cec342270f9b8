/*
 * Serializes an order header followed by an items wrapper. Each line is handed to
 * OrderItemTypeExtentions, so all elements share the single namespace passed in.
 */
using System;
using System.Xml.Linq;

namespace Mitaria.Lanlavex.Osoz.Edi.PharmacyCommonTypes_v1._1.Extensions
{
    public static class OrderTypeExtentions
    {
        public static XElement ToXElement(this OrderType order, String name, XNamespace ns)
        {
            XElement xe = new XElement(ns + name);
            xe.Add(new XElement(ns + "order-id", order.Id));
            xe.Add(new XElement(ns + "order-number", order.Number));
            xe.Add(new XElement(ns + "publish-date", order.PublishDate));
            xe.Add(new XElement(ns + "supplier-id", order.SupplierId));
            // Unlike the realization date and the lock below, a null SaleOfficeId is still
            // emitted, as an empty element, because LINQ to XML ignores null content.
            xe.Add(new XElement(ns + "sale-office-id", order.SaleOfficeId));
            if (order.SuggestedRealizationDate.HasValue)
            {
                xe.Add(new XElement(ns + "suggested-realization-date", order.SuggestedRealizationDate));
            }
            if (order.Lock.HasValue)
            {
                xe.Add(new XElement(ns + "lock", order.Lock.Value));
            }

            // The items element is always written, and it is empty when the order has no lines.
            XElement xeItems = new XElement(ns + "items");
            foreach (var item in order.Items)
            {
                xeItems.Add(OrderItemTypeExtentions.ToXElement(item, "item", ns));
            }

            xe.Add(xeItems);

            return xe;
        }
    }
}
