/*
 * Supplier record that adds an integer Id and an optional IdCKD to OsozClientBaseType.
 */
using Mitaria.Lanlavex.Osoz.Edi.CommonTypes_v_1_1;

namespace Mitaria.Lanlavex.Osoz.Edi.PharmacyCommonTypes_v1._1
{
    public class SupplierType : OsozClientBaseType
    {
        public int Id { get; set; }
        public int? IdCKD { get; set; }
    }
}
