/*
 * Decimal amounts and int keys with one date; ILZKL, CZLNT, CSABR and VATZK are decimal here but
 * double in KartaZakupuPrzecenyDto, so moving values needs explicit casts.
 */
using System;
using System.Xml.Serialization;

namespace Wspolny.DAL.DTO
{
    public class ZakupyRaportDTO
    {
        public virtual int IDKZAK { get; set; }

        public virtual decimal ILZKL { get; set; }

        public virtual decimal CZLNT { get; set; }
        public virtual DateTime DATZK { get; set; }
        public virtual int IDFIRM { get; set; }

        public virtual decimal CSABR { get; set; }
        public virtual decimal VATZK { get; set; }
        public virtual int IDDOKF { get; set; }
    }
}
