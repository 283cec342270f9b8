/*
 * Carries a record of integer keys, string identifiers, optional dates and a byte array, exposed
 * as virtual auto-properties without logic.
 */
using System;
using System.ComponentModel.DataAnnotations;



namespace Wspolny.DAL.Entities
{
    public class EOdmowa
    {
        // Properties
        public virtual Int32 ID { get; set; }

        public virtual Int32 IDFIRM { get; set; }

        /// <summary>
        /// IDZEWN and IDZEWZ are strings here, not integers, so they are compared as text and may
        /// be null.
        /// </summary>
        public virtual string IDZEWN { get; set; }

        public virtual string SYMOD { get; set; }

        public virtual DateTime? DATOD { get; set; }

        public virtual string SYMZM { get; set; }

        public virtual string IDZEWZ { get; set; }

        public virtual Int32? IDZMNG { get; set; }

        public virtual Int32 IDDOST { get; set; }

        public virtual string GIDNO { get; set; }

        public virtual string GIDNP { get; set; }

        public virtual DateTime? DWPOT { get; set; }

        public virtual DateTime? DWGIF { get; set; }

        public virtual Int32? WSGIF { get; set; }

        public virtual DateTime DGAKT { get; set; }

        public virtual Int32? TWGIF { get; set; }
        public virtual Int32? FORMT { get; set; }
        public virtual Int32? BUFOR { get;set;}
        /// <summary>
        /// DNBIN is a byte array reference; it is null until assigned and may be of any length.
        /// </summary>
        public virtual byte[] DNBIN { get; set; }
        public virtual Int32? ILPRB { get; set; }
    }
}
