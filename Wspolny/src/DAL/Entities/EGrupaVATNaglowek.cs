/*
 * Data record of IDFIRM, KODHR and NRNIP with a DATOD and DATDO pair, both nullable, and a
 * non-nullable DGAKT timestamp.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Wspolny.DAL.Entities
{
    public class EGrupaVATNaglowek
    {
        /// <summary>
        /// [Key] marks ID as the primary key for DataAnnotations-aware tooling.
        /// </summary>
        [Key]
        public virtual int ID { get; set; }
        public virtual int IDFIRM { get; set; }
        public virtual string KODHR { get; set; }
        public virtual string NRNIP { get; set; }
        public virtual DateTime? DATOD { get; set; }
        public virtual DateTime? DATDO { get; set; }
        public virtual DateTime DGAKT { get; set; }
    }
}
