/*
 * Record tied to three objects through the navigation properties Towar, Zkng and Kzak. Beside them
 * sit the plain ints IDTOWR, IDZKNG and IDKZAK, which this class does not keep in step with those
 * objects. Setting one does not change the other.
 */
using System;

namespace Wspolny.DAL.Entities
{
    public class EZkpz
    {
        public virtual ETowarLokalny Towar { get; set; }
        public virtual EZkng Zkng { get; set; }
        public virtual EKzak Kzak { get; set; }

        public virtual int ID { get; set; }
        public virtual int Idfirm { get; set; }
        public virtual int IDZKNG { get; set; }
        public virtual int IDTOWR { get; set; }
        public virtual String Bloz07 { get; set; }
        public virtual String NAZWA { get; set; }
        /// <summary>
        /// ILOSC and CENBR are double, so a product such as 3 * 0.1 gives 0.30000000000000004.
        /// Round before display or comparison.
        /// </summary>
        public virtual double ILOSC { get; set; }
        public virtual double CENBR { get; set; }
        public virtual int NRPOZ { get; set; }
        public virtual short Wskus { get; set; }
        public virtual DateTime Dgakt { get; set; }
        public virtual String PRODC { get; set; }
        public virtual int IdOsu { get; set; }
        public virtual DateTime? Dgusn { get; set; }
        public virtual DateTime? Dgutw { get; set; }
        public virtual int POPID { get; set; }
        public virtual String Sumak { get; set; }
        public virtual int IdOsp { get; set; }
        public virtual String Idzewn { get; set; }
        public virtual String RCBRW { get; set; }
        public virtual String PZODP { get; set; }
        public virtual String NRREZ { get; set; }
        public virtual int IDKZAK { get; set; }
        
    }
}
