/*
 * Carries a flat record of string fields plus ID, IDMISC, DGAKT and a nullable flag, exposed as
 * virtual auto-properties with no behaviour.
 */
using System;

using System.ComponentModel.DataAnnotations;

namespace Wspolny.DAL.Entities
{
    public class EHurt
    {
        public virtual int ID { get; set; }
        public virtual string KODHR { get; set; }
        public virtual string NAZWA { get; set; }
        public virtual string NAZWU { get; set; }
        public virtual string KDPCZ { get; set; }
        public virtual string MIAST { get; set; }
        public virtual string ULICA { get; set; }
        public virtual string NRDOM { get; set; }
        public virtual string NRLOK { get; set; }
        public virtual string NRNIP { get; set; }
        public virtual string REGON { get; set; }
        public virtual string TELEF { get; set; }
        public virtual string NRFAX { get; set; }
        public virtual string MODEM { get; set; }
        public virtual string KONCS { get; set; }
        /// <summary>
        /// IDMISC is a non-nullable int and reads as 0 when never set, so a zero here cannot be
        /// told apart from an unset value.
        /// </summary>
        public virtual int IDMISC { get; set; }
        public virtual DateTime DGAKT { get; set; }
        public virtual string ADEWD { get; set; }
        public virtual string WWWZM { get; set; }
        public virtual string EMAIL { get; set; }
        //flaga czy klient ma prawo dokonywać zakupów na kredyt, 1-tak
        public virtual int? WSKUS { get; set; }
        //Numer konta bankowego
        public virtual string KNHAS { get; set; }
        /// <summary>
        /// REJP2 and RDZKO are strings like the other text fields and may be null.
        /// </summary>
        public virtual string REJP2 { get; set; }
        public virtual string RDZKO { get; set; }
    }
}
