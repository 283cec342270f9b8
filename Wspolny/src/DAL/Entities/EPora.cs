/*
 * Record of an id, two strings and two ints. The explicit empty constructor keeps new EPora()
 * compiling even if other constructors are added later.
 */
using System;

namespace Wspolny.DAL.Entities
{
    public class EPora
    {
        public EPora() { }

        public virtual int ID { get; set; }
        public virtual String SYMBJ { get; set; }
        public virtual int IDFIRM { get; set; }
        public virtual int IDMAGZ { get; set; }
        public virtual String NAZWA { get; set; }
    }
}
