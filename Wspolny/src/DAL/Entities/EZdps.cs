/*
 * A small data-only entity with no logic. STATS is a plain int with no set of allowed values
 * defined here, and TXTBL is a free string that may be null.
 */
using System;

namespace Wspolny.DAL.Entities
{
    public class EZdps
    {
        public virtual int ID { get; set; }
        public virtual int IDFIRM { get; set; }

        public virtual int IDSYS { get; set; }

        public virtual int IDZEWN { get; set; }

        public virtual string ZDNIE { get; set; }

        public virtual string PARMS { get; set; }

        public virtual DateTime DGUTW { get; set; }

        public virtual int STATS { get; set; }

        public virtual string TXTBL { get; set; }
    }
}
