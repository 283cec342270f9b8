/*
 * A data-only item entity with no navigation property: it links to other records only through
 * integer fields such as IDNaglowka and IDTowaruLokalnego, and the non-nullable ones read as 0
 * when unset.
 */
using System;

namespace Wspolny.DAL.Entities
{
    public class EGrupaPozycja
    {
        public virtual int ID { get; set; }

        public virtual int IDFIRM { get; set; }

        public virtual int IDNaglowka { get; set; }

        public virtual int FNFIRM { get; set; }

        public virtual int IDTowaruLokalnego { get; set; }

        public virtual int IDPers { get; set; }

        public virtual int IDProducenta { get; set; }

        public virtual int IDDostawcy { get; set; }

        public virtual int? Lp { get; set; }

        public virtual DateTime DGAKT { get; set; }

        public virtual int? IDTowaruCKT { get; set; }

        public virtual int? IDSystemu { get; set; }

        public virtual string BLOZ07 { get; set; }
    }
}
