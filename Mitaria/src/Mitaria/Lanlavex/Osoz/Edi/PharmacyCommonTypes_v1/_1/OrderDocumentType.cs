/*
 * Holds everything one order document carries: technical info, the product, supplier and
 * sale-office lists, and the order. The constructor fills every property with an empty instance,
 * so ToXDocument can run on a fresh object without hitting null references.
 */
using Mitaria.Lanlavex.Osoz.Edi.CommonTypes_v_1_1;
using System.Collections.Generic;

namespace Mitaria.Lanlavex.Osoz.Edi.PharmacyCommonTypes_v1._1
{
    public class OrderDocumentType
    {
        #region Constructor
        public OrderDocumentType()
        {
            Info = new TechnicalInfoType();
            Products = new List<ProductType>();
            Suppliers = new List<SupplierType>();
            SaleOffices = new List<SaleOfficeType>();
            Order = new OrderType();
        }        
        #endregion

        #region Properties
        public TechnicalInfoType Info { get; set; }
        public List<ProductType> Products { get; set; }
        public List<SupplierType> Suppliers { get; set; }
        public List<SaleOfficeType> SaleOffices { get; set; }
        public OrderType Order { get; set; }
        #endregion
    }
}
