/*
 * Record with fixed integer and date fields, a raw byte[] payload in INFOR that is null until set,
 * and a nested enum for TYPZD values.
 */
using System;

namespace Wspolny.DAL.Entities
{
    public class EDziennikZdarzen
    {
        public virtual int ID { get; set; }
        public virtual int IDFIRM { get; set; }
        public virtual int IDPERS { get; set; }
        public virtual int IDSTAN { get; set; }
        public virtual int APPID { get; set; }
        public virtual DateTime DATAU { get; set; }
        public virtual int GODZU { get; set; }
        public virtual int TYPZD { get; set; }
        public virtual DateTime DGAKT { get; set; }
        public virtual String NAZZD { get; set; }
        public virtual byte[] INFOR { get; set; }
        public virtual String IDENT { get; set; }
        public virtual String WARTP { get; set; }

        /// <summary>
        /// TYPZD is an int, not this enum, so comparisons need a cast such as
        /// (int)TypZdarzen.Parametry, which yields 1. An unset TYPZD is 0 and matches no member.
        /// </summary>
        public enum TypZdarzen
        {
            Parametry = 1
        }

    }
}
