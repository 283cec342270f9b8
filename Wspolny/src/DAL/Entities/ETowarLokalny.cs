/*
 * Entity of flat columns plus two references: Leki (ELeki) and KartyZakupu (a list of
 * EKartaZakupu). Unlike the header entities, it has no constructor, so Leki and KartyZakupu stay
 * null until assigned. Code that iterates KartyZakupu must check for null first.
 */
using System;
using System.Collections.Generic;

namespace Wspolny.DAL.Entities
{
    public class ETowarLokalny
    {
        public virtual int ID { get; set; }
        public virtual int IDFIRM { get; set; }
        /// <summary>
        /// IDDOST, IDKLAS and IDMSKL are plain ints, while ETowarCentralnyBufor holds IDCDOST,
        /// IDCKLAS and IDCMSKL as int?. Assigning those values here needs a null check or
        /// GetValueOrDefault(), which turns null into 0.
        /// </summary>
        public virtual int IDDOST { get; set; }
        public virtual int IDKLAS { get; set; }
        public virtual int IDMSKL { get; set; }
        public virtual int NRTOW { get; set; }
        public virtual string NAZWA { get; set; }
        public virtual string NAZWU { get; set; }
        public virtual string JDNML { get; set; }
        public virtual int WSKUS { get; set; }
        public virtual int TYPTW { get; set; }
        public virtual string BLOZ07 { get; set; }
        public virtual string BLOZ12 { get; set; }
        public virtual string KODEAN { get; set; }
        public virtual string KODKR { get; set; }
        public virtual string PKWIU { get; set; }
        public virtual string KODCN { get; set; }
        public virtual double CENAZ { get; set; }
        public virtual double CENAD { get; set; }
        public virtual double VATSP { get; set; }
        public virtual int ILZAP { get; set; }
        public virtual double NORMA { get; set; }
        public virtual double ILMIN { get; set; }
        public virtual int WSRNR { get; set; }
        public virtual int WSRMN { get; set; }
        public virtual double ZOPZM { get; set; }
        public virtual string POLKA { get; set; }
        public virtual int? POZUP { get; set; }
        public virtual DateTime DGAKT { get; set; }
        /// <summary>
        /// IDCTOWR is int? here but a plain int in EZapotrzebowanie and both ESprzedazWiazana
        /// entities, so a null here has no counterpart there.
        /// </summary>
        public virtual int? IDCTOWR { get; set; }
        public virtual int? KODPS { get; set; }
        public virtual int? WSKZC { get; set; }
        public virtual int? BLKPD { get; set; }
        public virtual int? TYPBN { get; set; }
        public virtual double? BONSP { get; set; }
        public virtual int? BLKRB { get; set; }
        /// <summary>
        /// IDPORA is a required int, unlike most of the later integer columns here, which are
        /// nullable.
        /// </summary>
        public virtual int IDPORA { get; set; }
        public virtual int? WSKIA { get; set; }
        /// <summary>
        /// CSBIA is double? here and int? in ETowarCentralnyBufor, so casting a value like 2.7 to
        /// that int? truncates it to 2.
        /// </summary>
        public virtual double? CSBIA { get; set; }
        public virtual double? MRZIA { get; set; }
        public virtual int? NSYSINN { get; set; }
        public virtual int? WSKKR { get; set; }
        public virtual int? BTWDS { get; set; }
        public virtual double? PJMSK { get; set; }
        public virtual DateTime? DATAU { get; set; }
        public virtual double? PRZEL { get; set; }
        public virtual string JDNZB { get; set; }
        public virtual double? RABAT { get; set; }
        public virtual int? WSDSP { get; set; }
        public virtual int? SPZAM { get; set; }
        public virtual double? RABSR { get; set; }
        public virtual DateTime? DATOB { get; set; }
        public virtual ELeki Leki { get; set; }
        public virtual IList<EKartaZakupu> KartyZakupu { get; set; }
        public virtual string KDGTU { get; set; }
        public virtual string PRZZW { get; set; }
    }
}
