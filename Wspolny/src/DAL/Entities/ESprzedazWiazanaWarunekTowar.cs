/*
 * Entity sharing IDFIRM, IDSPWN, IDTOWR, IDCTOWR, BLOZ07, IDZEWN, DGAKT and the Definicja
 * reference with ESprzedazWiazanaSugestiaTowar, and adding KROTN; all its value members are
 * non-nullable.
 */
using System;

namespace Wspolny.DAL.Entities
{
    public class ESprzedazWiazanaWarunekTowar
    {
        public virtual int ID { get; set; }
        public virtual int IDFIRM { get; set; }
        public virtual int IDSPWN { get; set; }
        public virtual int IDTOWR { get; set; }
        public virtual int IDCTOWR { get; set; }
        public virtual string BLOZ07 { get; set; }        
        public virtual int KROTN { get; set; }
        public virtual int IDZEWN { get; set; }
        public virtual DateTime DGAKT { get; set; }
        public virtual ESprzedazWiazanaDefinicja Definicja { get; set; }
    }
}
