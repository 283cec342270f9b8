/*
 * Writes estimation parameters either as a day count or as a sales period, never both.
 */
using System;
using System.Xml.Linq;

namespace Mitaria.Lanlavex.Osoz.Edi.PharmacyCommonTypes_v1._1.Extensions
{
    public static class StockLevelEstimateParamsExtentions
    {
        public static XElement ToXElement(this StockLevelEstimationParams param, String name, XNamespace ns)
        {
            XElement xe = new XElement(ns + name);
            if (param.DaysNumer.HasValue)
            {
                // With DaysNumer = 30 only days-number is written and any period dates are
                // ignored. When DaysNumer is null, both period elements appear, and each is empty
                // if its date is null.
                xe.Add(new XElement(ns + "days-number", param.DaysNumer));
            }
            else
            {
                xe.Add(new XElement(ns + "sales-period-start", param.SalesPeriodStart));
                xe.Add(new XElement(ns + "sales-period-end", param.SalesEndPeriodEnd));
            }

            return xe;
        }
    }
}
