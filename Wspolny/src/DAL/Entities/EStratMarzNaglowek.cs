/*
 * Header of a three-class graph that owns lists of EStratMarzWarunek and EStratMarzPozycja. Each
 * item in those lists points back through Naglowek, and EStratMarzPozycja also points to its
 * Warunek. Adding an item to either list does not set that item's Naglowek, so the caller must
 * assign both sides.
 */
using System;
using System.Collections.Generic;

namespace Wspolny.DAL.Entities
{
    public class EStratMarzNaglowek
    {
        /// <summary>
        /// Creating both lists here means a new header never exposes a null collection, though a
        /// setter can still replace a list with null.
        /// </summary>
        public EStratMarzNaglowek()
        {
            Warunki = new List<EStratMarzWarunek>();
            Pozycje = new List<EStratMarzPozycja>();
        }

        public virtual int ID { get; set; }
        public virtual int IDFIRM { get; set; }
        public virtual System.DateTime? DGUTW { get; set; }
        public virtual System.DateTime? DATOD { get; set; }
        public virtual System.DateTime? DATDO { get; set; }
        public virtual int? NRSTG { get; set; }
        public virtual string NAZWA { get; set; }
        public virtual int? SPLMR { get; set; }
        public virtual decimal? PROCW { get; set; }
        public virtual decimal? PROCU { get; set; }
        /// <summary>
        /// ZAOKR is int? here, while ETabelaZaokraglenInterwal has a string member of the same
        /// name.
        /// </summary>
        public virtual int? ZAOKR { get; set; }
        public virtual int? AUTOW { get; set; }
        public virtual int WSKUS { get; set; }
        public virtual string NGUID { get; set; }
        public virtual int? IDZEWN { get; set; }
        public virtual DateTime DGAKT { get; set; }
        public virtual int? STATS { get; set; }
        public virtual decimal? LRBHP { get; set; }
        public virtual int? IDZANG { get; set; }
        public virtual int? PCZKT { get; set; }
        public virtual int? PCZOD { get; set; }
        public virtual IList<EStratMarzWarunek> Warunki { get; set; }
        public virtual IList<EStratMarzPozycja> Pozycje { get; set; }
    }
}
