using System;
using System.ComponentModel.DataAnnotations;


namespace Wspolny.DAL.Entities
{
    /// <summary>
    /// Amounts mix double and decimal? types; arithmetic across them needs explicit casts, and the
    /// double fields can carry binary rounding error.
    /// </summary>
    public class EDokFinansoweKwoty
    {
        // Properties
        public virtual int ID { get; set; }

        public virtual int IDFIRM { get; set; }


        // VAT
        public virtual double STVAT { get; set; }

        //NETTO W WALUCIE NARODOWEJ
        public virtual decimal? WRTNF { get; set; }

        // NETTO W ZŁ
        public virtual double WRTNZ { get; set; }

        // VAT W ZŁ
        public virtual double WRTVZ { get; set; }

        // OPAKOWANIE W ZŁ
        public virtual double WRTOZ { get; set; }

        // BRUTTO W ZŁ
        public virtual double WRTBT { get; set; }

        // VAT W ZŁ
        public virtual double WRTVT { get; set; }

        // BRUTTO W WALUCIE NARODOWEJ
        public virtual decimal? WRTBF { get; set; }

        // BRUTTO WEWN. W ZŁ
        public virtual double WRTBD { get; set; }

        // VAT WEWN. W ZŁ
        public virtual double WRTVD { get; set; }

        public virtual DateTime DGAKT { get; set; }

        /// <summary>
        /// PPOWS is a nullable 16-bit value; anything outside -32768..32767 does not fit.
        /// </summary>
        public virtual Int16? PPOWS { get; set; }

        // VAT W W. NARODOWEJ
        public virtual decimal? WRTVF
        {
            get; set;
        }

        // Relacje

        public virtual EDokFinansowy Dokument { get; set; }
    }
}
