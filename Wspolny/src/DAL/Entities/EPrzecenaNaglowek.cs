/*
 * Header record holding EPrzecenaPozycja rows in Pozycje alongside its own int and date fields;
 * each row points back to a header through its Naglowek property.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Wspolny.DAL.Entities
{
    public class EPrzecenaNaglowek
    {
        /// <summary>
        /// Starts Pozycje as an empty list so a new header can take rows at once without a null
        /// check.
        /// </summary>
        public EPrzecenaNaglowek()
        {
            Pozycje = new List<EPrzecenaPozycja>();
        }

        public virtual int ID { get; set; }
        public virtual int IDFIRM { get; set; }
        public virtual string NAZWA { get; set; }
        public virtual string OPISN { get; set; }
        public virtual int IDSYS { get; set; }
        public virtual int? IDZEWN { get; set; }
        public virtual int? IAUTO { get; set; }
        public virtual string NGUID { get; set; }
        public virtual DateTime DGUTW { get; set; }
        public virtual int WSKUS { get; set; }
        public virtual DateTime DGAKT { get; set; }
        public virtual int STATS { get; set; }
        public virtual int? BPPWK { get; set; }
        public virtual int? CPCZT { get; set; }
        public virtual int? IDCZANG { get; set; }
        public virtual DateTime? DATOD { get; set; }
        public virtual int? PRCEN { get; set; }
        public virtual int? TERWZ { get; set; }
        public virtual int? OPTWZ { get; set; }
        public virtual int? NIEOB { get; set; }
        public virtual int? ILPRB { get; set; }
        /// <summary>
        /// Adding a row here does not set that row's Naglowek, so the caller assigns both sides.
        /// </summary>
        public virtual IList<EPrzecenaPozycja> Pozycje { get; set; }
    }
}
