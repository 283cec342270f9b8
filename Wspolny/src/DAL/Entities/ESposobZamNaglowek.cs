/*
 * A header entity that owns three child lists, Pozycje, Dostawcy and Grupy. Each child type also
 * points back to a header through its own Naglowek property.
 */
using System;
using System.Collections.Generic;

namespace Wspolny.DAL.Entities
{
    /// <summary>
    /// Reguły sposobu zamawiania
    /// </summary>
    public class ESposobZamNaglowek
    {
        /// <summary>
        /// The lists start empty so that code can add children to a new header without null checks.
        /// A setter can still replace a list with null.
        /// </summary>
        public ESposobZamNaglowek()
        {
            this.Pozycje = new List<ESposobZamPozycja>();
            this.Dostawcy = new List<ESposobZamDostawca>();
            this.Grupy = new List<ESposobZamGrupa>();

        }

        public virtual int ID { get; set; }
        public virtual int IDFIRM { get; set; }
        public virtual int IDZEWN { get; set; }
        public virtual string NGUID { get; set; }
        /// <summary>
        /// DATOD and DATDO are nullable, so either date may be left unset.
        /// </summary>
        public virtual DateTime? DATOD { get; set; }
        public virtual DateTime? DATDO { get; set; }
        public virtual string NAZWA { get; set; }
        public virtual string OPISN { get; set; }
        public virtual DateTime DGAKT { get; set; }
        public virtual int? BLWHL { get; set; }
        public virtual int? RODZL { get; set; }
        public virtual string DNITG { get; set; }

        public virtual IList<ESposobZamPozycja> Pozycje { get; set; } 
        public virtual IList<ESposobZamDostawca> Dostawcy { get; set; } 
        public virtual IList<ESposobZamGrupa> Grupy { get; set; } 
    }
}
