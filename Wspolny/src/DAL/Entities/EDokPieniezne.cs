/*
 * Carries a flat record of keys, codes, dates, an amount and text fields, exposed only as virtual
 * auto-properties with an empty constructor and no logic.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Wspolny.DAL.Entities
{
    

    public class EDokPieniezne
    {

        public EDokPieniezne()
        {
        }

        // Properties
        public virtual int ID { get; set; }
        public virtual int IDFIRM { get; set; }

        public virtual int IDDEDP { get; set; }
        public virtual int IDPERS { get; set; }
        public virtual int IDDOST { get; set; }
        public virtual int IDPACA { get; set; }
        public virtual int IDPORA { get; set; }
        public virtual int ID_OSU { get; set; }

        public virtual int TYPKH { get; set; }
        public virtual int TPOGL { get; set; }
        public virtual int TPKAS { get; set; }

        public virtual int GDZWY { get; set; }

        public virtual DateTime DATWY { get; set; }

        public virtual int WSKZD { get; set; }

        public virtual int NRSTN { get; set; }
        public virtual int? NRKLN { get; set; }

        public virtual string SYMBD { get; set; }

        /// <summary>
        /// DATSP and USDTA are DateTime? and may be null, while DATWY and DGAKT are non-nullable
        /// and read as DateTime.MinValue if never assigned.
        /// </summary>
        public virtual DateTime? DATSP { get; set; }

        /// <summary>
        /// KWOTA, WRTEU and KWVAT are decimal but KURSD is double?, so any product of an amount and
        /// KURSD must convert one side explicitly, as C# has no implicit conversion between decimal
        /// and double.
        /// </summary>
        public virtual decimal KWOTA { get; set; }

        public virtual string NZWK1 { get; set; }
        public virtual string NZWK2 { get; set; }

        public virtual string TYTUL { get; set; }
        public virtual string UWAGI { get; set; }

        public virtual DateTime? USDTA { get; set; }
        public virtual int? USGDZ { get; set; }
        public virtual int WSKUS { get; set; }
        public virtual int? WSKBE { get; set; }

        public virtual DateTime DGAKT { get; set; }
        /// <summary>
        /// IDDOKP is int? and can be null, unlike the non-nullable keys above it.
        /// </summary>
        public virtual int? IDDOKP { get; set; }
        
        public virtual decimal? WRTEU { get; set; }
        public virtual double? KURSD { get; set; }
        public virtual decimal? KWVAT { get; set; }
        public virtual int? WSKSP { get; set; }    //Sposób rozliczenia VAT
        public virtual int? IDSYS { get; set; }

        public virtual int? IDZEWN { get; set; }
    }
}
