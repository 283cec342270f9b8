/*
 * Carries a flat record of integer codes, strings and one DateTime as virtual auto-properties, so
 * a subclass such as a runtime proxy can override each of them; the type has no logic.
 */
using System;

namespace Wspolny.DAL.Entities
{
    public class EDefDokPieniezne
    {
        public virtual int ID { get; set; }
        public virtual int IDFIRM { get; set; }
        public virtual int IDDEOK { get; set; }
        public virtual string NAZWA { get; set; }
        public virtual string NAZWK { get; set; }
        public virtual int TPOGL { get; set; }
        public virtual int TPKAS { get; set; }
        public virtual int TPSPL { get; set; }
        public virtual int TPZNK { get; set; }
        public virtual int TPDKP { get; set; }
        public virtual string UWAGI { get; set; }
        public virtual int AKTYW { get; set; }
        public virtual string LSKRT { get; set; }
        public virtual int PYTNF { get; set; }
        public virtual string PYTTX { get; set; }
        public virtual int NUMPS { get; set; }
        public virtual string NUMPW { get; set; }
        public virtual string NUMPD { get; set; }
        public virtual string SYMBD { get; set; }
        /// <summary>
        /// BFPKT, WSKIA and WSKRB are int? and can hold null, unlike the other integer fields,
        /// which read as 0 when never set.
        /// </summary>
        public virtual int? BFPKT { get; set; }
        public virtual int? WSKIA { get; set; }
        public virtual int WSKRK { get; set; }
        public virtual int? WSKRB { get; set; }
        public virtual DateTime DGAKT { get; set; }
    }
}
