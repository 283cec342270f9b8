/*
 * Holds a small record of two integer keys, two strings and one DateTime as virtual
 * auto-properties, without logic.
 */
using System;

using System.ComponentModel.DataAnnotations;

namespace Wspolny.DAL.Entities
{
    public class EKomp
    {
        public virtual int ID { get; set; }
        public virtual int IDFIRM { get; set; }
        public virtual string NZKMP { get; set; }
        public virtual DateTime DGAKT { get; set; }
        public virtual string KATLG { get; set; }

    }
}
