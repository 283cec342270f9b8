/*
 * Carries a record of integer keys, double quantities, strings and two optional dates, plus a
 * Reklamacja reference to EReklamacja, as virtual auto-properties.
 */
using System;

using System.ComponentModel.DataAnnotations;

namespace Wspolny.DAL.Entities
{
    public class EReklamacjaPozycja
    {
        /// <summary>
        /// This reference is the only link to EReklamacja here; no integer key for it sits among
        /// the properties.
        /// </summary>
        public virtual EReklamacja Reklamacja { get; set; }

        // Properties
        public virtual int ID { get; set; }
        public virtual int Idfirm { get; set; }
        public virtual int Idpers { get; set; }
        public virtual int Idkzak { get; set; }
        public virtual int Idwspw { get; set; } // z VIEW z tabeli EWspw
        public virtual int IDRLNG { get; set; } // z VIEW z tabeli ERsklng
        public virtual int Sprzp { get; set; }
        /// <summary>
        /// Ilrkl, Ilrzp and Ilrka are double, so fractional amounts are held approximately in
        /// binary floating point.
        /// </summary>
        public virtual double Ilrkl { get; set; }
        public virtual double Ilrzp { get; set; }
        public virtual string Uwagi { get; set; }
        public virtual string Idost { get; set; }
        public virtual string Seria { get; set; }
        public virtual int Sprek { get; set; }
        public virtual DateTime? Dgakt { get; set; }
        public virtual DateTime? Datwz { get; set; }
        public virtual int Autow { get; set; }
        public virtual int Autom { get; set; }
        public virtual double Ilrka { get; set; }
        public virtual int Wskus { get; set; }
        public virtual string SYMZM { get; set; }
        
    }
}
