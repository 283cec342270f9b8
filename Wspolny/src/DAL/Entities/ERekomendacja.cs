/*
 * Carries a record of integer codes, strings, a DGAKT date and many optional values, as virtual
 * auto-properties without logic.
 */
using System;

using System.ComponentModel.DataAnnotations;


namespace Wspolny.DAL.Entities
{
    public class ERekomendacja
    {
        public virtual int ID { get; set; }

        public virtual int IDFIRM { get; set; }

        public virtual int ORGID { get; set; }

        public virtual int KATID { get; set; }

        public virtual int PRIOT { get; set; }

        public virtual string KOD07 { get; set; }

        public virtual string KOPIS { get; set; }

        public virtual DateTime DGAKT { get; set; }

        public virtual string KOLOR { get; set; }

        public virtual int? TYPWR { get; set; }

        public virtual string TLOKL { get; set; }

        public virtual int? IKONP { get; set; }

        /// <summary>
        /// LICZP is double? and may be null; when present it is a binary floating-point value.
        /// </summary>
        public virtual double? LICZP { get; set; }

        /// <summary>
        /// DATOD and DATDO are both optional; either may be null independently, and nothing here
        /// checks that one precedes the other.
        /// </summary>
        public virtual DateTime? DATOD { get; set; }

        public virtual DateTime? DATDO { get; set; }

        public virtual int? IDCTOWR { get; set; }

        public virtual int? IDSYS { get; set; }

        public virtual int? WSKWS { get; set; }

        public virtual int? IDZGRP { get; set; }

        public virtual int? IDSGR { get; set; }

       
    }
}
