/*
 * Carries a record of integer fields, one string and two DateTime values as virtual
 * auto-properties with no logic.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Wspolny.DAL.Entities
{
    
    public class ENumr
    {
        // Properties
        public virtual int ID { get; set; }

        public virtual int Idfirm { get; set; }
        public virtual int Idpers { get; set; }
        public virtual int Nrkol { get; set; }
        public virtual int Timez { get; set; }
        public virtual int Nrstn { get; set; }
        public virtual int Idpora { get; set; }
        /// <summary>
        /// Dtmsc and Dtrok are plain ints, separate from the DateTime fields, and read as 0 when
        /// unset.
        /// </summary>
        public virtual int Dtmsc { get; set; }
        public virtual int Dtrok { get; set; }
        public virtual string Ident { get; set; }
        public virtual DateTime Dataz { get; set; }
        public virtual DateTime Dgakt { get; set; }
    }
}
