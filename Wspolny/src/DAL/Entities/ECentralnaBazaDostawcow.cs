/*
 * Holds one record made of many fields and has no logic of its own. ID carries [Key], so code that
 * reads DataAnnotations treats it as the identifier. Every property is a virtual auto-property:
 * values are stored as given without checks, and a subclass can override any accessor. ID and
 * DGAKT are the only non-nullable properties. Every other property starts out null or empty, so
 * readers must handle missing values field by field.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Wspolny.DAL.Entities
{
    public class ECentralnaBazaDostawcow
    {
        /// <summary>
        /// [Key] marks ID as the identifier for code that reads DataAnnotations. Because it is a
        /// plain int, it reads 0 until a value is assigned.
        /// </summary>
        [Key]
        public virtual int ID { get; set; }
        /// <summary>
        /// IDCKLAS is int?, so a record may hold no value here. Read it through HasValue or
        /// GetValueOrDefault(); .Value throws InvalidOperationException when it is empty.
        /// </summary>
        public virtual int? IDCKLAS { get; set; }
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
        /// <summary>
        /// WRUMD and the other decimal? fields keep exact decimal values, unlike double, so a value
        /// such as 0.1 round-trips without binary rounding.
        /// </summary>
        public virtual decimal? WRUMD { get; set; }
        public virtual string HSINT { get; set; }
        public virtual string CPIDN { get; set; }
        public virtual string IPADR { get; set; }
        public virtual int? IPORT { get; set; }
        public virtual int? WSKUS { get; set; }
        public virtual int? WSKGV { get; set; }
        /// <summary>
        /// GVDOD and GVDDO are separate nullable dates. Either can be empty on its own, and nothing
        /// here checks one against the other.
        /// </summary>
        public virtual DateTime? GVDOD { get; set; }
        public virtual DateTime? GVDDO { get; set; }
        public virtual string EMAIL { get; set; }
        public virtual string FTPAD { get; set; }
        public virtual string FTPOD { get; set; }
        public virtual int? RKLSR { get; set; }
        public virtual string FTPND { get; set; }
        public virtual string FTPWS { get; set; }
        public virtual string FTPPW { get; set; }
        public virtual string FTPUS { get; set; }
        public virtual decimal? UPUST { get; set; }
        public virtual int? TERPL { get; set; }
        /// <summary>
        /// DGAKT is the only non-nullable date in this class, so an instance where it was never set
        /// holds DateTime.MinValue rather than an empty value.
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
        public virtual int? KNLOK { get; set; }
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
        public virtual string RODZP { get; set; }
        public virtual string BIZNP { get; set; }
        public virtual string KRAJP { get; set; }
        public virtual string NAZWP { get; set; }
        public virtual string ADRSP { get; set; }
        /// <summary>
        /// WSKSP is byte? here but int? in ELokalnaBazaDostawcow, so copying from that class needs
        /// an explicit cast. An int such as 300 does not fit the 0–255 byte range: it wraps to 44
        /// unchecked and throws OverflowException in a checked context.
        /// </summary>
        public virtual byte? WSKSP { get; set; }
        public virtual int? EFVKO { get; set; }
        public virtual byte? CZOFV { get; set; }
        public virtual byte? WSKKI { get; set; }
    }
}
