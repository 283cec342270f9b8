/*
 * Holds one record that shares many field names and types with ECentralnaBazaDostawcow and adds
 * IDMISC, IDKLAS, IDFIRM and a further block of fields, with ID marked by [Key]. It has no
 * behaviour: all properties are virtual auto-properties, so values are stored unchecked and a
 * subclass can override any accessor. IDMISC, IDKLAS, IDFIRM and DGAKT are non-nullable and read 0
 * or DateTime.MinValue until set. IDCDOST and most other fields may be empty.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Wspolny.DAL.Entities
{
    public class ELokalnaBazaDostawcow
    {
        [Key]
        public virtual int ID { get; set; }
        /// <summary>
        /// IDMISC, IDKLAS and IDFIRM are non-nullable, unlike IDCKLAS in ECentralnaBazaDostawcow.
        /// Code that copies that int? into IDKLAS must decide what an empty value becomes.
        /// </summary>
        public virtual int IDMISC { get; set; }
        public virtual int IDKLAS { get; set; }
        public virtual int IDFIRM { get; set; }
        /// <summary>
        /// IDCDOST is nullable here but a plain int in EDostawcaLokalny. Moving a value across
        /// means choosing what an empty IDCDOST turns into, since .Value throws when it is empty.
        /// </summary>
        public virtual int? IDCDOST { get; set; }
        public virtual string NAZWA { get; set; }
        public virtual string NAZWU { get; set; }
        public virtual string KDPCZ { get; set; }
        public virtual string MIAST { get; set; }
        public virtual string ULICA { get; set; }
        public virtual string NRDOM { get; set; }
        public virtual string NRLOK { get; set; }
        public virtual string BANKN { get; set; }
        public virtual string KONTO { get; set; }
        public virtual string NRNIP { get; set; }
        public virtual string KONTK { get; set; }
        public virtual string TELEF { get; set; }
        public virtual string NRFAX { get; set; }
        public virtual string MODEM { get; set; }
        public virtual string KONCS { get; set; }
        public virtual string RDZPH { get; set; }
        public virtual string KODHR { get; set; }
        public virtual string KODFK { get; set; }
        public virtual string HSMDM { get; set; }
        public virtual string WSMDM { get; set; }
        public virtual string REGON { get; set; }
        public virtual int? PRWYS { get; set; }
        public virtual int? PRZAM { get; set; }
        public virtual decimal? WRUMD { get; set; }
        public virtual string HSINT { get; set; }
        public virtual string CPIDN { get; set; }
        public virtual string IPADR { get; set; }
        public virtual int? IPORT { get; set; }
        public virtual int? WSKUS { get; set; }
        public virtual string EMAIL { get; set; }
        public virtual string FTPAD { get; set; }
        public virtual string FTPOD { get; set; }
        public virtual string FTPND { get; set; }
        public virtual string FTPWS { get; set; }
        public virtual string FTPPW { get; set; }
        public virtual string FTPUS { get; set; }
        public virtual decimal? UPUST { get; set; }
        public virtual int? TERPL { get; set; }
        /// <summary>
        /// DGAKT is non-nullable, so an instance that never had it set carries DateTime.MinValue.
        /// </summary>
        public virtual DateTime DGAKT { get; set; }
        public virtual string KODOD { get; set; }
        public virtual string WWWZM { get; set; }
        public virtual decimal? UPURZ { get; set; }
        public virtual string SKROT { get; set; }
        public virtual int? CZZDL { get; set; }
        public virtual decimal? MINZM { get; set; }
        public virtual decimal? KSTLG { get; set; }
        public virtual int? WSCKT { get; set; }
        public virtual int? DSTWL { get; set; }
        public virtual int? RKLSR { get; set; }
        public virtual string TYPWS { get; set; }
        public virtual int? OFRIN { get; set; }
        public virtual int? AUTSD { get; set; }
        public virtual int? AUTPL { get; set; }
        public virtual string FTPTR { get; set; }
        public virtual string FTWUS { get; set; }
        public virtual string FTWPW { get; set; }
        public virtual string REJP2 { get; set; }
        public virtual decimal? RABSU { get; set; }
        public virtual decimal? RABSR { get; set; }
        public virtual int? CENTR { get; set; }
        public virtual int? AUFVC { get; set; }
        public virtual int? DOSTC { get; set; }
        public virtual string RDZPD { get; set; }
        public virtual string PANST { get; set; }
        public virtual int? CZEFV { get; set; }
        public virtual string MAUDT { get; set; }
        public virtual int? PTDST { get; set; }
        public virtual int? PTPRZ { get; set; }
        public virtual int? PTOTW { get; set; }
        public virtual int? BLUSU { get; set; }
        public virtual int? WLEFV { get; set; }
        public virtual DateTime? DEFVO { get; set; }
        public virtual DateTime? DEFVD { get; set; }
        public virtual int? WSUZC { get; set; }
        public virtual int? IDEDA { get; set; }
        public virtual int? INEDA { get; set; }
        public virtual int? POTEN { get; set; }
        /// <summary>
        /// WSKSP is int? here and byte? in ECentralnaBazaDostawcow. Going from this class to that
        /// one needs an explicit narrowing cast, and values above 255 or below 0 do not fit.
        /// </summary>
        public virtual int? WSKSP { get; set; }
        /// <summary>
        /// UWOPT is bool?, so it has three states: true, false and empty. A test such as x.UWOPT ==
        /// true treats empty like false, while x.UWOPT.Value throws when it is empty.
        /// </summary>
        public virtual bool? UWOPT { get; set; }
        public virtual string AAEWD { get; set; }
        public virtual int? AKKWL { get; set; }
        public virtual int? RZMLK { get; set; }
        public virtual int? NWFRM { get; set; }
        public virtual int? WSKIA { get; set; }
        public virtual int? WSRRC { get; set; }
        public virtual int? SPLRA { get; set; }
        public virtual int? CZEDE { get; set; }
        public virtual string RODZP { get; set; }
        public virtual string KRAJP { get; set; }
        public virtual string BIZNP { get; set; }
        public virtual string NAZWP { get; set; }
        public virtual string ADRSP { get; set; }
        public virtual string KAEFV { get; set; }
        public virtual string KNHAS { get; set; }
        public virtual int? EFVKO { get; set; }
        /// <summary>
        /// CZOFV is byte? and EFVKO is int? both here and in ECentralnaBazaDostawcow, so these two
        /// copy across without conversion.
        /// </summary>
        public virtual byte? CZOFV { get; set; }
        public virtual int? IDGVNG { get; set; }
        public virtual int? WSKGV { get; set; }
    }
}
