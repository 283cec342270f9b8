/*
 * Holds a record of integer keys and codes, a string and four dates as virtual auto-properties.
 */
using System;
using System.ComponentModel.DataAnnotations;


namespace Wspolny.DAL.Entities
{
    public class EUknf
    {
        public virtual int ID { get; set; }
        public virtual int IDFIRM { get; set; }
        public virtual int IDZEWN { get; set; }
        public virtual int STATS { get; set; }
        public virtual int IDSYS { get; set; }
        public virtual DateTime DATOD { get; set; }
        /// <summary>
        /// DATDO is the only nullable date here; DATOD, DATUT and DGAKT read as DateTime.MinValue
        /// when unset.
        /// </summary>
        public virtual DateTime? DATDO { get; set; }
        public virtual DateTime DATUT { get; set; }
        public virtual DateTime DGAKT { get; set; }
        public virtual string NAZWA { get; set; }
    }
}
