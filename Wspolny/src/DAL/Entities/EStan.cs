/*
 * Holds a small record of four integer properties, ID, IDFIRM, NRSTN and IDPORA, each virtual.
 */
using System.ComponentModel.DataAnnotations;


namespace Wspolny.DAL.Entities
{
    public class EStan
    {

        // Properties
        public virtual int ID { get; set; }

        public virtual int IDFIRM { get; set; }

        public virtual int NRSTN { get; set; }

        public virtual int IDPORA { get; set; }
    }
}
