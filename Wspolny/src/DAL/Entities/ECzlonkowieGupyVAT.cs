/*
 * Data record of KODHR, NRNIP, IDCDOST, a nullable CDOSTID and a DGAKT timestamp.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Wspolny.DAL.Entities
{
    public class ECzlonkowieGupyVAT
    {
        /// <summary>
        /// [Key] marks ID as the primary key for DataAnnotations-aware tooling.
        /// </summary>
        [Key]
        public virtual int ID { get; set; }              
        public virtual string KODHR { get; set; }        
        public virtual string NRNIP { get; set; }        
        public virtual int IDCDOST { get; set; }         
        public virtual int? CDOSTID { get; set; }        
        public virtual DateTime DGAKT { get; set; }      
    }
}
