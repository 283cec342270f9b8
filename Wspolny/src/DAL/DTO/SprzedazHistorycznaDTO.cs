/*
 * Row of historical sale data whose attributes drive validation and column mapping. The
 * DataAnnotations checks (Required, StringLength) run only when a validator such as
 * Validator.TryValidateObject, or a framework that honours them, inspects the object.
 * Column(TypeName) sets the database type for mappers that read ColumnAttribute. Nothing in the
 * class enforces these rules on assignment, so an invalid value can sit in a property until
 * validation runs.
 */
using System;
using System.Xml.Serialization;
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;

namespace Wspolny.DAL.DTO
{
    public class SprzedazHistorycznaDTO
    {
        public int ID { get; set; }

        public int ID_SPR { get; set; }

        public int ID_SPK { get; set; }

        public int? IDCTOWR { get; set; }

        public int IDTOWR { get; set; }

        public int? IDPRMN { get; set; }

        public int? IDPRMX { get; set; }

        public int? ID_PROMO { get; set; }

        public int? ID_PROMO_X { get; set; }

        public int? ILE_WIAZANYCH { get; set; }

        public int? ID_SUGESTIA_SPRZED { get; set; }

        /// <summary>
        /// null fails Required; StringLength accepts only one to four characters, so an empty
        /// string passes Required here but not StringLength.
        /// </summary>
        [Required(AllowEmptyStrings = true)]
        [StringLength(4, MinimumLength = 1)]
        public string WSFIS { get; set; }

        /// <summary>
        /// byte, so the range is 0 to 255; SprzedazRaportKasowyDTO holds WSRDS and TYPSP as int.
        /// </summary>
        public byte WSRDS { get; set; }

        public byte TYPSP { get; set; }

        public string TYPWS { get; set; }

        public string KODUE { get; set; }

        /// <summary>
        /// A date column stores no time of day, so any time part on DATSP is lost when written
        /// through a mapper that honours this attribute.
        /// </summary>
        [Column(TypeName = "date")]
        public DateTime DATSP { get; set; }

        public int NRKLN { get; set; }

        /// <summary>
        /// short, range -32768 to 32767, while SprzedazRaportKasowyDTO holds NRREC as int; in an
        /// unchecked context the cast wraps, so 40000 becomes -25536.
        /// </summary>
        public short NRREC { get; set; }

        public decimal GDZSP { get; set; }

        /// <summary>
        /// Default Required rejects null, empty and whitespace-only strings, and StringLength(1)
        /// caps the length, so only a single non-blank character passes.
        /// </summary>
        [Required]
        [StringLength(1)]
        public string ODPLT { get; set; }

        [Required]
        [StringLength(1)]
        public string UPRAW { get; set; }

        public byte BRWRC { get; set; }

        public byte? UPRWS { get; set; }

        public byte NRUMD { get; set; }

        /// <summary>
        /// Not Required, so null passes; otherwise it allows at most seven characters.
        /// </summary>
        [StringLength(7)]
        public string T_BLOZ07 { get; set; }

        /// <summary>
        /// The numeric column type pairs with decimal, which keeps prices exact where double would
        /// round them in binary.
        /// </summary>
        [Column(TypeName = "numeric")]
        public decimal CENAD { get; set; }

        [Column(TypeName = "numeric")]
        public decimal CENAZ { get; set; }

        [Column(TypeName = "numeric")]
        public decimal CENAU { get; set; }

        [Column(TypeName = "numeric")]
        public decimal VATSP { get; set; }

        [Column(TypeName = "numeric")]
        public decimal VATKZ { get; set; }

        public byte? RDZRB { get; set; }

        /// <summary>
        /// Nullable decimal mapped to numeric; RDZRB above is byte? and can be null independently
        /// of it.
        /// </summary>
        [Column(TypeName = "numeric")]
        public decimal? RABRC { get; set; }

        [Column(TypeName = "numeric")]
        public decimal ILOSP { get; set; }

        [Column(TypeName = "numeric")]
        public decimal TAXAL { get; set; }

        [Column(TypeName = "numeric")]
        public decimal WRTMR { get; set; }

        [Column(TypeName = "numeric")]
        public decimal ZPLCL { get; set; }

        public int IDKZAK { get; set; }

        public int IDDOKF { get; set; }

        [Column(TypeName = "numeric")]
        public decimal MNOZN { get; set; }

        [Column(TypeName = "numeric")]
        public decimal? NCPNG { get; set; }

        [Column(TypeName = "date")]
        public DateTime? DATWZ { get; set; }

        /// <summary>
        /// Non-nullable, unlike DATWZ above, so it holds DateTime.MinValue when unset; the date
        /// column drops any time of day.
        /// </summary>
        [Column(TypeName = "date")]
        public DateTime DATZK { get; set; }

        /// <summary>
        /// Required and at most 36 characters, which is the length of a Guid written by
        /// Guid.ToString() in its default hyphenated form.
        /// </summary>
        [Required]
        [StringLength(36)]
        public string GUID_PARAGON { get; set; }

        public int IDCDOST { get; set; }

        [StringLength(6)]
        public string KODHR { get; set; }

        public int D_IDDEDF { get; set; }

        public int IDTRSL { get; set; }

        /// <summary>
        /// D_SYMZR allows 50 characters and D_SYMWW 25; neither is Required, so null passes.
        /// </summary>
        [StringLength(50)]
        public string D_SYMZR { get; set; }

        [StringLength(25)]
        public string D_SYMWW { get; set; }
      
        /// <summary>
        /// WSKZM, CTBRC, CTNRC and ILSRC are nullable and carry no attributes, so a mapper applies
        /// its defaults to them.
        /// </summary>
        public byte? WSKZM { get; set; }

        public decimal? CTBRC { get; set; }

        public decimal? CTNRC { get; set; }

        public decimal? ILSRC { get; set; }

        }
}
