/*
 * Pairs a supplier identifier with a mode identifier as plain integers.
 */
namespace Mitaria.Lanlavex.Osoz.Edi.PharmacyCommonTypes_v1._1
{
    public class OrderModeSupplierType
    {
        public int SupplierId { get; set; }
        public int ModeId { get; set; }
    }
}
