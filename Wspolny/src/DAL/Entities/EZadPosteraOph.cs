/*
 * Carries a record of integer keys and codes, three strings and a DGUTW date as virtual
 * auto-properties, with no logic.
 */
using System;

using System.ComponentModel.DataAnnotations;

namespace Wspolny.DAL.Entities
{
    public class EZadPosteraOph
    {
        public virtual int ID { get; set; }
        public virtual int IDFIRM { get; set; }
        public virtual int IDZEWN { get; set; }
        public virtual string ZDNIE { get; set; }
        public virtual string PARMS { get; set; }
        /// <summary>
        /// STATS and ZADPR are non-nullable and read as 0 when unset.
        /// </summary>
        public virtual int STATS { get; set; }
        public virtual string  TXTBL { get; set; }
        public virtual int ZADPR { get; set; }
        public virtual DateTime DGUTW { get; set; }
    }
}
