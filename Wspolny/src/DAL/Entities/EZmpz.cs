/*
 * Carries a wide record of keys, quantities, strings and dates, plus Towar and Zmng references to
 * ETowarLokalny and EZmng, as virtual auto-properties without logic.
 */
using System;

using System.ComponentModel.DataAnnotations;


namespace Wspolny.DAL.Entities
{
    public class EZmpz
    {
        // Properties
        public virtual ETowarLokalny Towar { get; set; }

        /// <summary>
        /// Zmng and IDZMNG, like Towar and IDTOWR, are separate properties; nothing here keeps a
        /// reference and its key in step.
        /// </summary>
        public virtual EZmng Zmng { get; set; }

        public virtual int ID { get; set; }

        public virtual int Idfirm { get; set; }

        public virtual int IDZMNG { get; set; }

        public virtual int IDTOWR { get; set; }

        public virtual int NRTOW { get; set; }

        public virtual int IDPERS { get; set; }

        /// <summary>
        /// PPOWS is a non-nullable int here and reads as 0 when unset.
        /// </summary>
        public virtual int PPOWS { get; set; }

        public virtual int GDZZM { get; set; }

        public virtual int? IZPDNG { get; set; }

        public virtual int? IZPDPZ { get; set; }

        public virtual int? STPRM { get; set; }

        public virtual int? WSKRL { get; set; }

        public virtual double? CZMBU { get; set; }

        public virtual double? CZMPU { get; set; }

        public virtual int? IDKZWN { get; set; }

        public virtual DateTime? DATZM { get; set; }

        public virtual DateTime Dgakt { get; set; }

        public virtual DateTime? DTACN { get; set; }

        /// <summary>
        /// ILZPC is double? and may be null, while ILZAM below is a non-nullable double that reads
        /// as 0 when unset.
        /// </summary>
        public virtual double? ILZPC { get; set; }


        public virtual double ILZAM { get; set; }

        public virtual string NAZWA { get; set; }

        public virtual string KODTW { get; set; }

        public virtual string UWAGI { get; set; }
        
        public virtual string ZRDLO { get; set; }

        public virtual string Bloz07 { get; set; }

        public virtual string PRIOT { get; set; }

        public virtual string IDZCE { get; set; }

        public virtual string IDLBPT { get; set; }
        
        /// <summary>
        /// Idzewn is a string, distinct from the integer IDKZWN above; either may be absent, as
        /// null.
        /// </summary>
        public virtual string Idzewn { get; set; }

        public virtual int? ILDNS { get; set; }

        public virtual int? ILDNK { get; set; }

        public virtual int? IDTWDS { get; set; }

        public virtual double? ILBRK { get; set; }

        public virtual int? ETAPR { get; set; }

        public virtual int? WSTRZ { get; set; }

        public virtual DateTime? DATAR { get; set; }
    }
}
