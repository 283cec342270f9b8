/*
 * Entity of scalar columns plus a Definicja reference to ESprzedazWiazanaDefinicja. IDSPWN is held
 * separately, and nothing in this class keeps it in step with that reference.
 */
using System;

namespace Wspolny.DAL.Entities
{
    public class ESprzedazWiazanaSugestiaTowar
    {
        public virtual int ID { get; set; }
        public virtual int IDFIRM { get; set; }
        public virtual int IDSPWN { get; set; }
        public virtual int IDTOWR { get; set; }
        public virtual int IDCTOWR { get; set; }
        public virtual string BLOZ07 { get; set; }
        public virtual int TYPPR { get; set; }
        /// <summary>
        /// WRTSC (decimal?) and TERWZ (int?) may be null; every other numeric member defaults to 0.
        /// </summary>
        public virtual decimal? WRTSC { get; set; }
        public virtual int IDZEWN { get; set; }
        public virtual string OPISP { get; set; }
        public virtual DateTime DGAKT { get; set; }
        public virtual int ILOSC { get; set; }
        public virtual int PRIOT { get; set; }
        public virtual int? TERWZ { get; set; }
        public virtual ESprzedazWiazanaDefinicja Definicja { get; set; }
    }
}
