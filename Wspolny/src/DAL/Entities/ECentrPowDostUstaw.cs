/*
 * Data record linking IDFIRM and IDCDOST keys to a KODHR code, a double PRURZ and a DGAKT
 * timestamp; only KODHR can be null.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Wspolny.DAL.Entities
{
    public class ECentrPowDostUstaw
    {
        public virtual int ID { get; set; }
        public virtual int IDFIRM { get; set; }
        public virtual int IDCDOST { get; set; }
        public virtual string KODHR { get; set; }
        public virtual double PRURZ { get; set; }
        public virtual DateTime DGAKT { get; set; }
    }
}
