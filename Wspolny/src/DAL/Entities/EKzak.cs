/*
 * Carries a record of integer keys, three double quantities and two strings as virtual
 * auto-properties.
 */
using System.ComponentModel.DataAnnotations;


namespace Wspolny.DAL.Entities
{
    public class EKzak
    {
        // Properties
        public virtual int ID { get; set; }

        public virtual int Idfirm { get; set; }

        /// <summary>
        /// CZLNT, ILAKT and ILOWS are double, so a value like 0.1 is stored only approximately.
        /// </summary>
        public virtual double CZLNT { get; set; }

        public virtual double ILAKT { get; set; }

        public virtual double ILOWS { get; set; }

        public virtual string BLOZ07 { get; set; }

        public virtual string STNKR { get; set; }

        public virtual int IDDOKF { get; set; }

        public virtual int IDZEWN { get; set; }
    }
}
