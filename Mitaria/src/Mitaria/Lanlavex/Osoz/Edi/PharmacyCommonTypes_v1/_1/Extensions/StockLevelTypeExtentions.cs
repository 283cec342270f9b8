/*
 * Serializes a stock-level definition as id, name and description, then the optional estimate
 * parameters, the commit flag, and finally all items through StockLevelItemExtentions.
 */
using System;
using System.Xml.Linq;

namespace Mitaria.Lanlavex.Osoz.Edi.PharmacyCommonTypes_v1._1.Extensions
{
    public static class StockLevelTypeExtentions
    {
        public static XElement ToXElement(this StockLevelType stock, String name, XNamespace ns)
        {
            XElement xe = new XElement(ns + name);
            xe.Add(new XElement(ns + "id", stock.Id));
            xe.Add(new XElement(ns + "name", stock.Name));
            xe.Add(new XElement(ns + "description", stock.Description));
            // The StockLevelType constructor creates the parameters, so this step is skipped only
            // when a caller sets them to null. Default parameters produce empty sales-period
            // elements.
            if (stock.EstimationsParams != null)
            {
                xe.Add(StockLevelEstimateParamsExtentions.ToXElement(stock.EstimationsParams, "estimate-params", ns));
            }
            xe.Add(new XElement(ns + "commit-data", stock.CommitNewData));


            XElement itemsElement = new XElement(ns + "items");
            foreach (var item in stock.Items)
            {
                itemsElement.Add(StockLevelItemExtentions.ToXElement(item, "item", ns));
            }
            xe.Add(itemsElement);

            return xe;
        }
    }
}
