/*
 * Carries a record of integer keys and codes, two strings and three optional dates, plus a Dokf
 * reference to EDokFinansowy, as virtual auto-properties.
 */
using System;

using System.ComponentModel.DataAnnotations;

namespace Wspolny.DAL.Entities
{
    public class EReklamacja
    {
        

        /// <summary>
        /// Dokf and IDDOKF are separate properties; this class does not keep them consistent, so
        /// code changing one must set the other.
        /// </summary>
        public virtual EDokFinansowy Dokf { get; set; }

        // Properties
        public virtual int ID { get; set; }
        public virtual int Idfirm { get; set; }
        public virtual int Idpers { get; set; }
        public virtual int Idsys { get; set; }
        public virtual string Numer { get; set; }
        public virtual string Idcen { get; set; }
        public virtual int IDDOKF { get; set; }
        public virtual DateTime? Datar { get; set; }
        public virtual DateTime? Dataw { get; set; }
        public virtual DateTime? Dgakt { get; set; }
       
        public virtual int Stats { get; set; }
        public virtual int Sprek { get; set; }
        public virtual int Autow { get; set; }
        public virtual int Idzewn { get; set; }
        public virtual int Autzw { get; set; }
        public virtual int Autom { get; set; }
    }
}
