/*
 * Converts one stock-level item into product-id and days-number elements, which are always
 * written, plus min-level only when MinLevel has a value. A minimum of zero is therefore written,
 * while null is omitted.
 */
using System;
using System.Xml.Linq;

namespace Mitaria.Lanlavex.Osoz.Edi.PharmacyCommonTypes_v1._1.Extensions
{
    public static class StockLevelItemExtentions
    {
        public static XElement ToXElement(this StockLevelItemType item, String name, XNamespace ns)
        {
            XElement xe = new XElement(ns + name);
            xe.Add(new XElement(ns + "product-id", item.ProductId));
            xe.Add(new XElement(ns + "days-number", item.DaysNumber));
            if (item.MinLevel.HasValue)
            {
                xe.Add(new XElement(ns + "min-level", item.MinLevel.Value));
            }
            return xe;
        }
    }
}
