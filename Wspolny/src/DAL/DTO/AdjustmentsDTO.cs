/*
 * Holds four decimal values with the same names as the first four amount fields of
 * ZakupyRaport2DTO; every property is virtual, so a subclass can override it.
 */
using System.Xml.Serialization;

namespace Wspolny.DAL.DTO
{
    public class AdjustmentsDTO
    {
        public virtual decimal ILZL1 { get; set; }

        public virtual decimal ILZL2 { get; set; }

        public virtual decimal CZLN1 { get; set; }

        public virtual decimal CZLN2 { get; set; }
    }
}
