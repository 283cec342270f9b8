/*
 * Holds integer keys, a decimal CENNT and a Naglowek reference to EPdng; nothing here keeps IDPDNG
 * and Naglowek in step.
 */
using System;
using System.ComponentModel.DataAnnotations;


namespace Wspolny.DAL.Entities
{
    public class EPdpz
    {
        // Properties
        public virtual Int32 ID { get; set; }

        public virtual Int32 IDFIRM { get; set; }
     
        public virtual Int32? IDZEWN { get; set; }

        public virtual Int32 IDPDNG { get; set; }

        public virtual decimal CENNT { get; set; }

        public virtual EPdng Naglowek { get; set; }
    }
}
