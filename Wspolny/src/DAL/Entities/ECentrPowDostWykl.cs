/*
 * Data record of IDFIRM, IDCDOST and KODHR with a DGAKT timestamp; every member but the KODHR
 * string is non-nullable.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Wspolny.DAL.Entities
{
    public class ECentrPowDostWykl
    {
        public virtual int ID { get; set; }
        public virtual int IDFIRM { get; set; }
        public virtual DateTime DGAKT { get; set; }
        public virtual int IDCDOST { get; set; }
        public virtual string KODHR { get; set; }
    }
}
