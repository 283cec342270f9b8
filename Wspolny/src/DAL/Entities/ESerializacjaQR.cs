/*
 * Holds a record of integer keys, strings, a DGAKT date and a Sprzedaz reference to ESprzedaz, as
 * virtual auto-properties.
 */
using System;


namespace Wspolny.DAL.Entities
{

    public class ESerializacjaQR
    {
        public virtual int ID { get; set; }
        public virtual int IDFIRM { get; set; }
        public virtual int IDSPRZ { get; set; }
        public virtual string KODQR { get; set; }
        public virtual DateTime DGAKT { get; set; }
        public virtual int? STATS { get; set; }
        public virtual string IDKOMZ { get; set; }
        public virtual string POWOD { get; set; }
        public virtual int? IDZAK { get; set; }

        /// <summary>
        /// Sprzedaz and IDSPRZ are set independently of each other.
        /// </summary>
        public virtual ESprzedaz Sprzedaz { get; set; }
    }
}
