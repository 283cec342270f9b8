/*
 * Line entity with two back references, Naglowek and Warunek. Either reference stays null until
 * assigned, and appearing in a parent's Pozycje list does not set it.
 */
using System;

namespace Wspolny.DAL.Entities
{
    public class EStratMarzPozycja
    {
        public virtual int ID { get; set; }
        public virtual int IDFIRM { get; set; }
        public virtual int IDCTOWR { get; set; }
        public virtual int IDTOWR { get; set; }
        public virtual decimal? CENAD { get; set; }
        public virtual decimal? MARZA { get; set; }
        public virtual int WSKUS { get; set; }
        public virtual int IDDOST { get; set; }
        public virtual int IDKLAS { get; set; }
        public virtual int IDGRPN { get; set; }
        /// <summary>
        /// Spelled BLOZ7 here rather than BLOZ07 as in the other entities, so code that maps
        /// members by name will not pair them.
        /// </summary>
        public virtual string BLOZ7 { get; set; }
        public virtual string NAZWA { get; set; }
        public virtual DateTime DGAKT { get; set; }
        public virtual int? IDCCNKN { get; set; }
        public virtual int? POSCN { get; set; }
        public virtual int? IDCMDNG { get; set; }
        public virtual int? IDSYS { get; set; }
        public virtual EStratMarzNaglowek Naglowek { get; set; }
        public virtual EStratMarzWarunek Warunek { get; set; }
    }
}
