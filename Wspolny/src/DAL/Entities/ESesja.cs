/*
 * Record whose DataAnnotations attributes carry its rules: every field except ID is [Required],
 * and the four strings have maximum lengths.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Wspolny.DAL.Entities
{
    public class ESesja
    {
        public virtual int ID { get; set; }

        /// <summary>
        /// [Required] on a non-nullable int or DateTime always passes validation, because 0 and
        /// DateTime.MinValue count as values.
        /// </summary>
        [Required]
        public virtual int IDFIRM { get; set; }

        [Required]
        public virtual int NRSTN { get; set; }

        /// <summary>
        /// StringLength(15) limits ADRIP to 15 characters, so a 16-character value fails
        /// validation; a null value fails [Required] instead.
        /// </summary>
        [Required]
        [StringLength(15)]
        public virtual string ADRIP { get; set; }

        [Required]
        [StringLength(70)]
        public virtual string NZKMP { get; set; }

        [Required]
        [StringLength(20)]
        public virtual string MODUL { get; set; }

        [Required]
        [StringLength(60)]
        public virtual string NZWIN { get; set; }

        [Required]
        public virtual DateTime DGURU { get; set; }

        [Required]
        public virtual DateTime DGAKT { get; set; }
    }
}
