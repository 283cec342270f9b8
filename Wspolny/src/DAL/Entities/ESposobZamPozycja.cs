/*
 * A data-only child entity of ESposobZamNaglowek, reached through Naglowek and listed in the
 * header's Pozycje. The list and the back reference are separate properties, and nothing here
 * keeps them in step.
 */
using System;

namespace Wspolny.DAL.Entities
{
    /// <summary>
    /// Pozycje dla sposobu zamawiania
    /// </summary>
    public class ESposobZamPozycja
    {
        public virtual int ID { get; set; }
        public virtual int IDFIRM { get; set; }
        public virtual int IDCBKN { get; set; }
        public virtual int IDCTOWR { get; set; }
        public virtual string BLOZ7 { get; set; }
        public virtual int? BMODE { get; set; }
        public virtual DateTime? DATOD { get; set; }
        public virtual DateTime? DATDO { get; set; }
        public virtual DateTime DGAKT { get; set; }
        public virtual string NAZWA { get; set; }
        public virtual int? IDCDOST { get; set; }
        public virtual string DNITG { get; set; }
        public virtual string WYJAT { get; set; }
        /// <summary>
        /// RODZL is a non-nullable int here, while the header's RODZL is int?.
        /// </summary>
        public virtual int RODZL { get; set; }

        public virtual ESposobZamNaglowek Naglowek { get; set; }
    }
}
