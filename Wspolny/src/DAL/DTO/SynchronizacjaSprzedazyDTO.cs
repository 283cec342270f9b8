/*
 * Holds values with the same names as in SprzedazHistorycznaDTO, but typed double, and with NRKLN
 * as decimal instead of int; mapping between the two needs explicit casts in both directions.
 */
using System;
using System.Xml.Serialization;


namespace Wspolny.DAL.DTO
{
    public class SynchronizacjaSprzedazyDTO
    {
        public virtual decimal NRKLN { get; set; }

        public virtual double CENAD { get; set; }
        

        public virtual double ILOSP { get; set; }


        public virtual double WRTMR { get; set; }


        public virtual double TAXAL { get; set; }


        public virtual double ZPLCL { get; set; }

        public virtual DateTime DATSP { get; set; }
    }
}
