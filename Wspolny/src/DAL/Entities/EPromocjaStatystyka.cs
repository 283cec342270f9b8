/*
 * Record of ids, dates and a nullable int STWOM, with no logic.
 */
using System;

namespace Wspolny.DAL.Entities
{
    public class EPromocjaStatystyka
    {
        public virtual int ID { get; set; }
        public virtual int IDFIRM { get; set; }
        public virtual int IDPRMN { get; set; }
        public virtual int IDPERS { get; set; }
        public virtual DateTime DATSP { get; set; }
        public virtual int NRKLN { get; set; }
        /// <summary>
        /// WSKUS is the only property here not declared virtual, so a subclass cannot override its
        /// accessors the way it can for the others.
        /// </summary>
        public int  WSKUS { get; set; }
        public virtual DateTime DGAKT { get; set; }
        public virtual int?  STWOM { get; set; }
    }
}
