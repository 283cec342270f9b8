/*
 * Carries a wide flat record: string text fields, a 16-bit flag, five non-nullable DateTime values
 * and many non-nullable integer codes, all as virtual auto-properties with no logic.
 */
using System;

using System.ComponentModel.DataAnnotations;


namespace Wspolny.DAL.Entities
{
    public class EPaca
    {

        // Properties
        public virtual int ID { get; set; }

        public virtual int Idfirm { get; set; }

        /// <summary>
        /// Each string property from KODKS to RDZPD is null until assigned, so readers must allow
        /// for null.
        /// </summary>
        public virtual string KODKS { get; set; }

        public virtual string NAZW1 { get; set; }

        public virtual string NAZW2 { get; set; }

        public virtual string NAZWU { get; set; }

        public virtual string NRNIP { get; set; }

        public virtual string REGON { get; set; }

        public virtual string PESEL { get; set; }

        public virtual string TLKOM { get; set; }

        public virtual string UWAGI { get; set; }

        public virtual string UPRAW { get; set; }

        public virtual string EMAIL { get; set; }

        public virtual string ZROPD { get; set; }

        public virtual string POWOD { get; set; }

        public virtual string HASLO { get; set; }

        public virtual string WLAS1 { get; set; }

        public virtual string WLAS2 { get; set; }

        public virtual string RDZPD { get; set; }

        /// <summary>
        /// WSKUS is Int16, holding only -32768 to 32767, while the other integer codes are 32-bit
        /// int.
        /// </summary>
        public virtual Int16 WSKUS { get; set; }

        /// <summary>
        /// None of the five DateTime fields is nullable; an unset one reads as DateTime.MinValue,
        /// so that value, not null, marks a missing date.
        /// </summary>
        public virtual DateTime DTAUR { get; set; }

        public virtual DateTime DTAIM { get; set; }

        public virtual DateTime DGAKT { get; set; }

        public virtual DateTime DGUTW { get; set; }

        public virtual DateTime DGPDO { get; set; }

        /// <summary>
        /// The integer codes from IDKLAS onward are non-nullable and read as 0 when never set, so 0
        /// cannot be told apart from an unset value.
        /// </summary>
        public virtual int IDKLAS { get; set; }

        public virtual int IDKACH { get; set; }

        public virtual int IDGRRB { get; set; }

        public virtual int IDPORA { get; set; }

        public virtual int IDMISC { get; set; }

        public virtual int LPNKT { get; set; }

        public virtual int LPNKE { get; set; }

        public virtual int TYPRB { get; set; }

        public virtual int WSKPO { get; set; }

        public virtual int WSSTA { get; set; }

        public virtual int KODPS { get; set; }

        public virtual int WSKIN { get; set; }

        public virtual int IDCPACA { get; set; }

        public virtual int IDKLPP { get; set; }

        public virtual int IDDEDP { get; set; }

        public virtual int RSLOJ { get; set; }
        //pole wskazujące czy klient to pracownik
        public virtual int IDPERS { get; set; }
        public virtual int WSKPD { get; set; }
        public virtual int TPODB { get; set; }
        public virtual int TYPDK { get; set; }
        public virtual int WSKST { get; set; }
        public virtual int LGAPW { get; set; }
        public virtual int CDPOO { get; set; }
        public virtual int WOPDO { get; set; }
    }
}
