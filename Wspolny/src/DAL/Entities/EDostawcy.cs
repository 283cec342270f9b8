/*
 * Carries a flat record of an integer ID and string fields only, as virtual auto-properties with
 * no behaviour.
 */
using System.ComponentModel.DataAnnotations;

namespace Wspolny.DAL.Entities
{
    public class EDostawcy
    {
        public virtual int ID { get; set; }
        public virtual string KODHR { get; set; }
        public virtual string NAZWA { get; set; }
        public virtual string NAZWU { get; set; }
        public virtual string NRNIP { get; set; }
        public virtual string REGON { get; set; }
        public virtual string KONCS { get; set; }
        public virtual string REJP2 { get; set; }
        public virtual string MIAST { get; set; }
        public virtual string ULICA { get; set; }

        /// <summary>
        /// Each string property is null until assigned, so code reading NRLOK or NRDOM must allow
        /// for null.
        /// </summary>
        public virtual string NRLOK { get; set; }
        public virtual string NRDOM { get; set; }

        public virtual string KDPCZ { get; set; }
    }
}
