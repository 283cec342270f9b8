/*
 * Holds a record of integer keys, a decimal WARTSC, a DGAKT date and a string as virtual
 * auto-properties.
 */
using System;

using System.ComponentModel.DataAnnotations;

namespace Wspolny.DAL.Entities
{
    public class EUknp
    {
        // Properties
        public virtual Int32 ID { get; set; }

        public virtual Int32 IDFIRM { get; set; }
     
        /// <summary>
        /// IDUKNF is a plain int with no reference property beside it.
        /// </summary>
        public virtual Int32 IDUKNF { get; set; }

        public virtual Int32 IDTOWR { get; set; }

        public virtual Int32? IDCTOWR { get; set; }

        public virtual Int32 RODZAJ { get; set; }
        
        public virtual decimal WARTSC { get; set; }

        public virtual DateTime DGAKT { get; set; }

        public virtual string BLOZ07 { get; set; } 
    }
}
