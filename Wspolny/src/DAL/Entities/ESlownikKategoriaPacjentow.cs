/*
 * Record with an explicit empty constructor and two int? fields, LATOD and LATDO, each of which
 * may be empty. WSKUS and DGAKT are non-nullable and read 0 and DateTime.MinValue until set.
 */
using System;

namespace Wspolny.DAL.Entities
{
    public class ESlownikKategoriaPacjentow
    {
        public ESlownikKategoriaPacjentow() { }

        public virtual int ID { get; set; }
        public virtual int IDFIRM { get; set; }
        public virtual int IDZEWN { get; set; }
        public virtual String NAZWA {  get; set; }
        public virtual int? LATOD { get; set; }
        public virtual int? LATDO { get; set; }
        public virtual int WSKUS { get; set; }
        public virtual DateTime DGAKT { get; set; }
    }
}
