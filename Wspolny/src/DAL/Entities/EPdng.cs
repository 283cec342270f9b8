/*
 * Holds a record of integer keys, one DateTime, an integer and a string as virtual
 * auto-properties.
 */
using System;
using System.ComponentModel.DataAnnotations;


namespace Wspolny.DAL.Entities
{
    public class EPdng
    {
        // Properties
        public virtual Int32 ID { get; set; }

        public virtual Int32 IDFIRM { get; set; }

        public virtual Int32 IDDOST { get; set; }

        /// <summary>
        /// IDZEWN is int? and may be null, unlike IDDOST.
        /// </summary>
        public virtual Int32? IDZEWN { get; set; }
      
        public virtual DateTime DATAP { get; set; }

        public virtual Int32 WSPOJ { get; set; }

        public virtual string IDZCE { get; set; }
    }
}
