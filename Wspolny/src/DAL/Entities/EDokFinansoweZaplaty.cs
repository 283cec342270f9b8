/*
 * Carries one record linking integer keys to an amount, dates and status values, with only virtual
 * auto-properties and an empty constructor.
 */
using System;

namespace Wspolny.DAL.Entities
{

    public class EDokFinansoweZaplaty
    {
        public EDokFinansoweZaplaty()
        {
        }

        // Properties
        public virtual int ID { get; set; }
        public virtual int IDFIRM { get; set; }
        public virtual int IDDOKP { get; set; }
        public virtual int IDDOKF { get; set; }
        public virtual int IDPERS { get; set; }
        public virtual int ID_OSU { get; set; }

        public virtual DateTime DATZP { get; set; }
        public virtual int GDZZP { get; set; }
        /// <summary>
        /// KWOTA is decimal, so a sum such as 0.10 + 0.20 stays exactly 0.30, without the binary
        /// rounding a double would give.
        /// </summary>
        public virtual decimal KWOTA { get; set; }
        public virtual DateTime DATWP { get; set; }

        public virtual string UWAGI { get; set; }

        public virtual DateTime? USDTA { get; set; }
        public virtual int? USGDZ { get; set; }
        public virtual int WSKUS { get; set; }
        public virtual DateTime DGAKT { get; set; }

        public virtual decimal? ZPVAT { get; set; }
        /// <summary>
        /// IDSYS is Int16? here, so it holds only values from -32768 to 32767, or null.
        /// </summary>
        public virtual Int16? IDSYS { get; set; }
        public virtual Int32? IDZEWN { get; set; }

    }
}
