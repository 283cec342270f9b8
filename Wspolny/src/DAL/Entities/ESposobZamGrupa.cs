/*
 * A data-only child entity linked to its ESposobZamNaglowek through Naglowek and listed separately
 * in the header's Grupy, and neither side updates the other. Besides BMODE, IDSGR is the only
 * nullable field.
 */
using System;

namespace Wspolny.DAL.Entities
{
    /// <summary>
    /// Grupy dla sposobu zamawiania
    /// </summary>
    public class ESposobZamGrupa
    {
        public virtual int ID { get; set; }
        public virtual int IDFIRM { get; set; }
        public virtual int IDCBKN { get; set; }
        public virtual int IDZGRP { get; set; }
        public virtual int? BMODE { get; set; }
        public virtual string WYJAT { get; set; }
        public virtual DateTime DGAKT { get; set; }
        public virtual int? IDSGR { get; set; }

        public virtual ESposobZamNaglowek Naglowek { get; set; }
    }
}
