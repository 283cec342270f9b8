/*
 * A plain data holder whose members are all virtual auto-properties with no logic, so every rule
 * on these values lives in the code that reads and writes them. Unset int and double fields read
 * as 0, DGAKT reads as DateTime.MinValue, and strings may be null.
 */
using System;

namespace Wspolny.DAL.Entities
{
    public class EDefDokFinansowego
    {
        /// <summary>
        /// ID and IDDEDF are separate integer keys, and nothing in the class ties one to the other.
        /// </summary>
        public virtual int ID { get; set; }

        public virtual int IDFIRM { get; set; }

        public virtual int IDDEDF { get; set; }

        public virtual int TPGEN { get; set; }

        public virtual int TPKOR { get; set; }

        public virtual int TPVAT { get; set; }

        public virtual int ROZKO { get; set; }

        public virtual int TPIND { get; set; }

        public virtual int BZPOZ { get; set; }

        public virtual string NAZWA { get; set; }

        public virtual string NZWDR { get; set; }

        public virtual string UWAGI { get; set; }

        public virtual int CENBT { get; set; }

        public virtual double STCEN { get; set; }

        public virtual int DOMRC { get; set; }

        public virtual string DOMOD { get; set; }

        public virtual int DFISK { get; set; }

        public virtual int AKTYW { get; set; }

        public virtual string WSDRK { get; set; }

        public virtual int DOMRK { get; set; }

        public virtual int NUMPS { get; set; }

        public virtual string NUMPW { get; set; }

        public virtual string NUMPD { get; set; }

        public virtual int NUMUS { get; set; }

        public virtual string NUMUW { get; set; }

        public virtual string NUMUD { get; set; }

        public virtual DateTime DGAKT { get; set; }

        public virtual string SYMBD { get; set; }

        /// <summary>
        /// WSKFK, WSRDC and WSJPK are the only nullable fields here, so only they can tell a
        /// missing value apart from 0.
        /// </summary>
        public virtual int? WSKFK { get; set; }

        public virtual int? WSRDC { get; set; }

        public virtual string NZKAT { get; set; }

        public virtual string NUMPL { get; set; }

        public virtual string NUMUL { get; set; }

        public virtual string NUMPF { get; set; }

        public virtual string NUMUF { get; set; }

        public virtual int? WSJPK { get; set; }
    }
}
