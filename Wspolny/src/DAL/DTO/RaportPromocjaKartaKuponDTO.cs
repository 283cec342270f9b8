/*
 * Flat virtual record in which ID, IDZEWN, NRKLN and IDSYS are ints, DATSP is a DateTime and NRKRT
 * is a string.
 */
using System;

namespace Wspolny.DAL.DTO
{
    public class RaportPromocjaKartaKuponDTO
    {
        public virtual int ID { get; set; }
        public virtual int IDZEWN { get; set; }
        public virtual int NRKLN { get; set; }
        public virtual DateTime DATSP { get; set; }
        public virtual int IDSYS { get; set; }
        public virtual string NRKRT { get; set; }
    }
}
