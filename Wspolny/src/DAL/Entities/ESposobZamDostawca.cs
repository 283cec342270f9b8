/*
 * A data-only child entity that points to its ESposobZamNaglowek through Naglowek, while the
 * header keeps its own Dostawcy list. Setting one side does not update the other.
 */
using System;

namespace Wspolny.DAL.Entities
{
    /// <summary>
    /// Dostawcy dla sposobu zamawiania
    /// </summary>
    public class ESposobZamDostawca
    {
        public virtual int ID { get; set; }
        public virtual int IDFIRM { get; set; }
        public virtual int IDCBKN { get; set; }
        public virtual int IDCDOST { get; set; }
        public virtual int? BMODE { get; set; }
        public virtual string WYJAT { get; set; }
        public virtual DateTime DGAKT { get; set; }

        public virtual ESposobZamNaglowek Naglowek { get; set; }

    }
}
