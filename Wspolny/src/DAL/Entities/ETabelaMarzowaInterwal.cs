/*
 * Row entity whose PRZDO and KWOTA are non-nullable decimals that read 0 when unset, while KWTA2
 * and ZAKOD are decimal?. NRTAB is a separate int that nothing here ties to the TabelaMarzowa
 * reference.
 */
using System;

namespace Wspolny.DAL.Entities
{
    public class ETabelaMarzowaInterwal
    {
        public virtual int ID { get; set; }
        public virtual int IDFIRM { get; set; }
        public virtual int NRTAB { get; set; }
        public virtual int PZTAB { get; set; }
        public virtual decimal PRZDO { get; set; }
        public virtual int TYPMR { get; set; }
        public virtual decimal KWOTA { get; set; }
        public virtual DateTime DGAKT { get; set; }
        public virtual decimal? KWTA2 { get; set; }
        public virtual decimal? ZAKOD { get; set; }
        public virtual ETabelaMarzowa TabelaMarzowa { get; set; }
    }
}
