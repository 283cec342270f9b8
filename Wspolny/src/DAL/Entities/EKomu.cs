/*
 * Carries a flat record of keys, two texts, type codes and dates, with virtual auto-properties and
 * no behaviour.
 */
using System;

using System.ComponentModel.DataAnnotations;


namespace Wspolny.DAL.Entities
{
    public class EKomu
    {
        public virtual int ID { get; set; }
        public virtual int IDFIRM { get; set; }
        public virtual int IDPERS { get; set; }
        
        public virtual int NADID { get; set; }
        public virtual int ZALOG { get; set; }

        public virtual string NAZWA { get; set; }
        public virtual string TRESC { get; set; }

        /// <summary>
        /// ZRDLO, WSKUS and RODZJ are 16-bit, so each holds values only from -32768 to 32767.
        /// </summary>
        public virtual short ZRDLO { get; set; }
        public virtual int TYPKM { get; set; }
        public virtual DateTime DGNAD { get; set; }
        public virtual int WAZNK { get; set; }
        public virtual Int16 WSKUS { get; set; }
        public virtual Int16 RODZJ { get; set; }
        public virtual DateTime DGAKT { get; set; }

        /// <summary>
        /// CZASW, DATOD and PERSP are nullable and may be null, unlike DGNAD and DGAKT.
        /// </summary>
        public virtual int? CZASW { get; set; }
        public virtual DateTime? DATOD { get; set; }
        public virtual int? PERSP { get; set; }
    }
}
