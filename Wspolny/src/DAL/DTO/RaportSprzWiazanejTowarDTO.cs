/*
 * Flat virtual report row holding int identifiers, two DateTime values (DGUTW and DGAKT) and a
 * block of float values. The same three fields, IDTOWR, IDCTOWR and BLOZ07, appear twice, once
 * with a W suffix and once with an S suffix.
 */
using System;

namespace Wspolny.DAL.DTO
{
    public class RaportSprzWiazanejTowarDTO
    {
        public virtual int IDZEWN { get; set; }
        public virtual int MitariaID { get; set; }
        public virtual int ID { get; set; }
        public virtual int IDFIRM { get; set; }
        public virtual int IDSPWN { get; set; }
        public virtual DateTime DGUTW { get; set; }
        public virtual int ZREAL { get; set; }
        public virtual int IDSPRZ { get; set; }
        public virtual DateTime DGAKT { get; set; }
        /// <summary>
        /// IDPERS, IDCTOWRW and IDCTOWRS are the only nullable ints here; every other int reads 0
        /// when unset.
        /// </summary>
        public virtual int? IDPERS { get; set; }
        public virtual int IDTOWRW { get; set; }
        /// <summary>
        /// These seven members are float, which keeps about seven significant digits, so a value
        /// like 123456.789 cannot be held exactly and converting from double or decimal may round.
        /// </summary>
        public virtual float ILOSP { get; set; }
        public virtual float CENAD { get; set; }
        public virtual float VATSP { get; set; }
        public virtual float TAXAL { get; set; }
        public virtual float WRTMR { get; set; }
        public virtual float CENAZ { get; set; }
        public virtual float VATKZ { get; set; }
        public virtual int? IDCTOWRW { get; set; }
        public virtual string BLOZ07W { get; set; }
        public virtual int IDTOWRS { get; set; }
        public virtual int? IDCTOWRS { get; set; }
        public virtual string BLOZ07S { get; set; }
    }
}
