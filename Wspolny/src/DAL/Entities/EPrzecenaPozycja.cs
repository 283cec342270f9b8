/*
 * Row record tied to an EPrzecenaNaglowek through Naglowek, with IDCPNG, IDCTOWR and IDTOWR ints,
 * a BLOZ7 string and a decimal WRTSC.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Wspolny.DAL.Entities
{
    public class EPrzecenaPozycja
    {
        public virtual int ID { get; set; }
        public virtual int IDFIRM { get; set; }
        public virtual int IDCPNG { get; set; }
        public virtual int IDCTOWR { get; set; }
        public virtual int IDTOWR { get; set; }
        public virtual string NAZWA { get; set; }
        public virtual string BLOZ7 { get; set; }
        public virtual int TYPPR { get; set; }
        public virtual decimal WRTSC { get; set; }
        public virtual DateTime DGAKT { get; set; }
        public virtual int? SPLMR { get; set; }
        /// <summary>
        /// decimal? here, while EBloz holds VATSP as double?, so copying between them needs an
        /// explicit cast.
        /// </summary>
        public virtual decimal? VATSP { get; set; }
        public virtual int? OPVAT { get; set; }
        public virtual EPrzecenaNaglowek Naglowek { get; set; }

        public EPrzecenaPozycja()
        {

        }

    }
}
