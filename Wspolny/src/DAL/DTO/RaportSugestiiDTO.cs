/*
 * Holds one row of virtual properties in which every numeric value, identifiers included, is
 * decimal; DATSP is the only date and is non-nullable.
 */
using System;
using System.Xml.Serialization;

namespace Wspolny.DAL.DTO
{
    public class RaportSugestiiDTO
    {

        public virtual decimal IDZWST { get; set; }

        public virtual decimal IDFIRM { get; set; }

        public virtual decimal IDSPRZ { get; set; }

        public virtual decimal ID_SPR { get; set; }

        public virtual DateTime DATSP { get; set; }

        public virtual decimal GDZSP { get; set; }

        public virtual decimal ZREAL { get; set; }

        /// <summary>
        /// IDCTZ and IDCTD pair by suffix with BLOZ07CTZ and BLOZ07CTD, as the _Z and _D amounts
        /// below pair with each other.
        /// </summary>
        public virtual decimal IDCTZ { get; set; }

        public virtual decimal IDCTD { get; set; }

        public virtual string BLOZ07CTZ { get; set; }

        public virtual string BLOZ07CTD { get; set; }

        public virtual decimal IDZWGR { get; set; }

        public virtual decimal ILOSP { get; set; }

        /// <summary>
        /// decimal keeps these amounts exact; copying them into the double-based types elsewhere
        /// needs explicit casts and gives up that exactness.
        /// </summary>
        public virtual decimal CENADETAL_Z { get; set; }

        public virtual decimal CENADETAL_D { get; set; }

        public virtual decimal CENAZAK_Z { get; set; }

        public virtual decimal CENAZAK_D { get; set; }

        public virtual decimal VAT_Z { get; set; }

        public virtual decimal VAT_D { get; set; }
    }
}
