/*
 * Data record tying IDFIRM, IDCDOST and KODHR to an IDCTOWR key and a BLOZ7 string, with a DGAKT
 * timestamp; unset ints read 0.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Wspolny.DAL.Entities
{
    public class ECentrPowTowrDost
    {
        public virtual int ID { get; set; }
        public virtual int IDFIRM { get; set; }
        public virtual DateTime DGAKT { get; set; }
        public virtual int IDCDOST { get; set; }
        public virtual string KODHR { get; set; }
        public virtual int IDCTOWR { get; set; }
        public virtual string BLOZ7 { get; set; }
    }
}
