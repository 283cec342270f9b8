/*
 * Extends the four decimal values of AdjustmentsDTO with a date, an int key and two more decimals,
 * but does not inherit from it, so neither type converts to the other.
 */
using System;
using System.Xml.Serialization;

namespace Wspolny.DAL.DTO
{
    public class ZakupyRaport2DTO
    {
        public virtual DateTime DATZK { get; set; }

        public virtual int IDDOKF { get; set; }

        public virtual decimal ILZL1 { get; set; }

        public virtual decimal ILZL2 { get; set; }

        public virtual decimal CZLN1 { get; set; }

        public virtual decimal CZLN2 { get; set; }

        public virtual decimal VATZ1 { get; set; }

        public virtual decimal VATZ2 { get; set; }
    }
}
