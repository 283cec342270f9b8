/*
 * Data record tying IDFIRM, IDCDOST and KODHR to the IDZEWN and IDSYS pair plus a DGAKT timestamp;
 * all ints are non-nullable, so unset ones read 0.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Wspolny.DAL.Entities
{
    public class ECentrPowGrupaDost
    {
        public virtual int ID { get; set; }
        public virtual int IDFIRM { get; set; }
        public virtual DateTime DGAKT { get; set; } 
        public virtual int IDCDOST { get; set; }
        public virtual string KODHR { get; set; }
        public virtual int IDZEWN { get; set; }
        public virtual int IDSYS { get; set; }
    }
}
