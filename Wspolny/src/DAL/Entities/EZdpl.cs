/*
 * A data-only entity with fixed parameter slots: PARAM, PARS1 to PARS5 and PARBL as strings, PARB1
 * to PARB5 and PARID as int?, and PARIL and PARI1 to PARI3 as double?. None of them are validated
 * here.
 */
using System;

namespace Wspolny.DAL.Entities
{
    public class EZdpl
    {
        public virtual int ID { get; set; }
        public virtual int IDFIRM { get; set; }

        public virtual int IDPERS { get; set; }

        public virtual string NAZWA { get; set; }

        public virtual string OPISZ { get; set; }

        public virtual int PRIOT { get; set; }

        public virtual string PROGR { get; set; }

        public virtual string PARAM { get; set; }

        public virtual double? PARIL { get; set; }

        public virtual int? PARB1 { get; set; }

        public virtual int? PARB2 { get; set; }

        public virtual int KIEDY { get; set; }

        public virtual int COSEK { get; set; }

        /// <summary>
        /// DATST is a non-nullable DateTime, so an unset value reads as DateTime.MinValue, while
        /// BYLOW is nullable and may be empty.
        /// </summary>
        public virtual DateTime DATST { get; set; }

        public virtual int GDZST { get; set; }

        /// <summary>
        /// AKTYW, ZATRZ and ANULJ are plain ints rather than bool, so the class does not limit them
        /// to two values.
        /// </summary>
        public virtual int AKTYW { get; set; }

        public virtual int ZATRZ { get; set; }

        public virtual int ANULJ { get; set; }

        public virtual int TYPZD { get; set; }

        public virtual DateTime? BYLOW { get; set; }

        public virtual int OPOZN { get; set; }

        /// <summary>
        /// BEZSW, BEZND and BEZSO are non-nullable ints that read as 0 when unset.
        /// </summary>
        public virtual int BEZSW { get; set; }

        public virtual int BEZND { get; set; }

        public virtual int BEZSO { get; set; }

        public virtual int DNIPM { get; set; }

        public virtual string DIRDC { get; set; }

        public virtual string NZWDC { get; set; }

        public virtual int WSKUS { get; set; }

        public virtual DateTime DGAKT { get; set; }

        public virtual int? PARB3 { get; set; }

        public virtual int? PARB4 { get; set; }

        public virtual int? PARB5 { get; set; }

        public virtual string PARS1 { get; set; }

        public virtual string PARS2 { get; set; }

        public virtual string PARS3 { get; set; }

        public virtual string PARS4 { get; set; }

        public virtual string PARS5 { get; set; }

        public virtual double? PARI1 { get; set; }

        public virtual double? PARI2 { get; set; }

        public virtual double? PARI3 { get; set; }

        public virtual string PARBL { get; set; }

        public virtual int? PARID { get; set; }
    }
}
