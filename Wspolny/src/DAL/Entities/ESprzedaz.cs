using System;

namespace Wspolny.DAL.Entities
{
    /// <summary>
    /// Sale line (SPRZ). IDPRMN links a promotion, IDPRMX a coupon promotion; WSRDS = 1 marks a correction.
    /// </summary>
    public class ESprzedaz
    {
        public virtual int ID { get; set; }
        public virtual int IDFirm { get; set; }
        public virtual int? IDPRMN { get; set; }
        public virtual int? IDPRMX { get; set; }
        public virtual DateTime DATSP { get; set; }
        public virtual double CENAD { get; set; }
        public virtual double ILOSP { get; set; }
        public virtual int WSRDS { get; set; }
        public virtual int WSKUS { get; set; }
        public virtual int BUFOR { get; set; }
    }
}
