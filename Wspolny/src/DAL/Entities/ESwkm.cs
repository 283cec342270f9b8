/*
 * Carries a flat record of integer keys and codes, text fields and dates, several optional, as
 * virtual auto-properties with no behaviour.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Wspolny.DAL.Entities
{

    public class ESwkm
    {
        // Properties
        public virtual Int32 ID { get; set; }
        /// <summary>
        /// ID and IDSWKM are separate non-nullable ints; both read as 0 when unset.
        /// </summary>
        public virtual Int32 IDSWKM { get; set; }
        public virtual Int32 NWKM { get; set; }

        public virtual Int32 IDFIRM { get; set; }

        public virtual Int32? NWKM_NAD { get; set; }

        public virtual Int32? NRKL_NAD { get; set; }

        public virtual Int32? NOPR_ODB { get; set; }

        public virtual Int32 NOPR_NAD { get; set; }
        
        public virtual string NAZW { get; set; }
        
        public virtual string TRSC { get; set; }
        
        public virtual string RODZ { get; set; }

        /// <summary>
        /// DTOD, DTND, DTWO and DAKT are non-nullable and default to DateTime.MinValue, while DTNA
        /// and DATDO may be null.
        /// </summary>
        public virtual DateTime DTOD { get; set; }

        public virtual DateTime DTND { get; set; }

        public virtual DateTime DTWO { get; set; }

        public virtual DateTime DAKT { get; set; }

        public virtual DateTime? DTNA { get; set; }

        public virtual DateTime? DATDO { get; set; }

        public virtual Int32? DNVD { get; set; }

        public virtual Int32? DOST { get; set; }

        public virtual Int32? NCON { get; set; }

        public virtual Int32? NOPR { get; set; }
        
        /// <summary>
        /// PRIO and POZCJ are non-nullable, so 0 is their unset value.
        /// </summary>
        public virtual Int32 PRIO { get; set; }

        public virtual Int32 POZCJ { get; set; }
   
        /// <summary>
        /// INTER is a nullable 64-bit integer, so it holds values up to 9,223,372,036,854,775,807,
        /// or null.
        /// </summary>
        public virtual Int64? INTER { get; set; }

        public virtual string INTEP { get; set; }

        public virtual string SYGNA { get; set; }

        public virtual Int32? CHRNL { get; set; }

        public virtual string NAZWN { get; set; }

        public virtual string SYGNO { get; set; }
    }
}
