/*
 * A large data-only entity made of virtual auto-properties and an empty constructor, with no
 * validation or derived values, so its defaults come only from the language. Unset int and double
 * fields read as 0 and the non-nullable DateTime reads as DateTime.MinValue. Strings, the byte
 * array and every nullable field start as null.
 */
using System;

namespace Wspolny.DAL.Entities
{
    /// <summary>
    /// Represents centralnego kartoteke towaru.
    /// </summary>
    
    // Jeœli tworzy siê nowego nowego towaru lokalnego i znajdzie siê dopasowania w CKT to takei dopasowanie nie ma prawa byæ wymuszone
    //     --mo¿na podejœæ do nowego towaru poprzez przeszukanie CKT po np. Ean'ie, 15 cyfr z barcode (PL123..xxx)
    public class ETowarCKT
    {
        /// <summary>
        /// The constructor sets nothing, so every string, the byte array INFOL and every nullable
        /// field start as null.
        /// </summary>
        public ETowarCKT() { }

        /// <summary>
        /// ID is not nullable, while IDCKLAS, IDCDOST, IDCMSKL, IDCDELR, IDCWLTY and IDTWDS are
        /// int? and may be absent.
        /// </summary>
        public virtual int ID { get; set; }
        public virtual int? IDCKLAS { get; set; }
        public virtual int? IDCDOST { get; set; }
        public virtual int NRTOW { get; set; }
        public virtual string NAZWH { get; set; }
        public virtual string NAZWU { get; set; }
        public virtual string JDNML { get; set; }
        public virtual int WSKUS { get; set; }
        public virtual int TYPTW { get; set; }
        /// <summary>
        /// BLOZ07 and BLOZ12 are strings. BLOZ07 also appears with the same name and type in
        /// EGrupaPozycja, while ESposobZamPozycja uses BLOZ7.
        /// </summary>
        public virtual string BLOZ07 { get; set; }
        public virtual string BLOZ12 { get; set; }
        public virtual string KODKR { get; set; }
        public virtual string PKWIU { get; set; }
        public virtual string KODCN { get; set; }
        /// <summary>
        /// CENAZ and CENAD are non-nullable doubles, so a missing value cannot be told apart from
        /// 0, and binary floating point does not hold most decimal fractions exactly.
        /// </summary>
        public virtual double CENAZ { get; set; }
        public virtual double CENAD { get; set; }
        public virtual int VATSP { get; set; }
        public virtual int ILZAP { get; set; }
        public virtual double NORMA { get; set; }
        public virtual double ILMIN { get; set; }
        public virtual int WSRNR { get; set; }
        public virtual int WSRMN { get; set; }
        public virtual double ZOPZM { get; set; }
        /// <summary>
        /// KODEAN is a string separate from KODKR, and nothing here checks its length or
        /// characters.
        /// </summary>
        public virtual string KODEAN { get; set; }
        public virtual int? IDCMSKL { get; set; }
        public virtual string POLKA { get; set; }

        public virtual int? POZUP { get; set; }
        public virtual int? KODPS { get; set; }
        public virtual int? IDCDELR { get; set; }
        public virtual int? IDCWLTY { get; set; }
        public virtual string NAZWA { get; set; }
        public virtual string POSTC { get; set; }
        public virtual string DAWKA { get; set; }
        public virtual string OPAKW { get; set; }
        public virtual string PRODC { get; set; }
        public virtual string KRAJP { get; set; }
        public virtual string JDNMA { get; set; }
        /// <summary>
        /// GRUPA and GRPPM are non-nullable ints, so an unset value reads as 0.
        /// </summary>
        public virtual int GRUPA { get; set; }
        public virtual int GRPPM { get; set; }
        public virtual double CENUD { get; set; }
        public virtual double CENUZ { get; set; }
        /// <summary>
        /// Unlike CENUD and CENUZ before it, CENAW is nullable, so only CENAW can record that no
        /// value exists.
        /// </summary>
        public virtual double? CENAW { get; set; }
        public virtual double MARZA { get; set; }
        public virtual double MNOZL { get; set; }
        public virtual double MNOZA { get; set; }
        public virtual double ILRCZ { get; set; }
        public virtual double ILRNB { get; set; }
        public virtual double LIMIT { get; set; }
        public virtual int SPLMR { get; set; }
        public virtual string NZOPK { get; set; }
        public virtual double MNNZO { get; set; }
        public virtual string ODPLT { get; set; }
        public virtual string DOMSP { get; set; }
        public virtual int RODZJ { get; set; }
        public virtual string OSTRZ { get; set; }
        public virtual string TYPWS { get; set; }
        public virtual string TXOST { get; set; }
        /// <summary>
        /// INFOL holds raw bytes. The setter stores the array reference without copying or checking
        /// it, so a caller that changes the array after setting it also changes the stored value.
        /// </summary>
        public virtual byte[] INFOL { get; set; }
        public virtual string MASKA { get; set; }
        public virtual double? MNNWB { get; set; }
        public virtual double? MNNWN { get; set; }
        public virtual string OPNOZ { get; set; }
        public virtual string OPNOP { get; set; }
        public virtual int? TERWZ { get; set; }
        public virtual string NZWMI { get; set; }
        public virtual double? KPROD { get; set; }
        public virtual string DRPOD { get; set; }
        public virtual int? MCTPT { get; set; }
        public virtual int? MCTKT { get; set; }
        public virtual int? MCTIT { get; set; }
        public virtual string MAXDJ { get; set; }
        public virtual string MAXDD { get; set; }
        /// <summary>
        /// DGAKT is the only non-nullable DateTime here, while TOBOD, TOBDO, DATOB, WDWDD, WDWZD
        /// and WDWZC are nullable.
        /// </summary>
        public virtual DateTime DGAKT { get; set; }
        public virtual int? IDTWDS { get; set; }
        public virtual string PDSGO { get; set; }
        public virtual double? LMTEM { get; set; }
        public virtual double? MNEME { get; set; }
        public virtual string BAZYL { get; set; }
        public virtual string ILOJM { get; set; }
        public virtual string SYSWW { get; set; }
        public virtual string GROFR { get; set; }
        public virtual double? ILOPK { get; set; }
        public virtual int? BLKRB { get; set; }
        public virtual int? TYPBN { get; set; }
        public virtual double? BONSP { get; set; }
        /// <summary>
        /// Every numeric field from RABAT onward is nullable, so readers need a HasValue check or a
        /// fallback value before doing arithmetic with them.
        /// </summary>
        public virtual double? RABAT { get; set; }
        public virtual int? WSKZC { get; set; }
        public virtual int? BLKPD { get; set; }
        public virtual int? WSKKR { get; set; }
        public virtual double? LMZAM { get; set; }
        public virtual int? WSKIA { get; set; }
        public virtual double? CSBIA { get; set; }
        public virtual double? MRZIA { get; set; }
        /// <summary>
        /// ZPL30, ZPL50, ZPLBZ and ZPLRC are four separate double? values, and no rule in this
        /// class links them.
        /// </summary>
        public virtual double? ZPL30 { get; set; }
        public virtual double? ZPL50 { get; set; }
        public virtual double? ZPLBZ { get; set; }
        public virtual double? ZPLRC { get; set; }
        public virtual DateTime? TOBOD { get; set; }
        public virtual DateTime? TOBDO { get; set; }
        public virtual DateTime? DATOB { get; set; }
        public virtual int? WSKZM { get; set; }
        public virtual string WRDDD { get; set; }
        public virtual double? MNDDD { get; set; }
        public virtual double? PRZEL { get; set; }
        public virtual string SYMBJ { get; set; }
        public virtual string JDNZB { get; set; }
        public virtual double? RABSR { get; set; }
        public virtual int? ZSMON { get; set; }
        public virtual string NRPTW { get; set; }
        public virtual string KDGTU { get; set; }
        public virtual int? WMKAT { get; set; }
        public virtual DateTime? WDWDD { get; set; }
        public virtual DateTime? WDWZD { get; set; }
        public virtual DateTime? WDWZC { get; set; }
        public virtual string WJDNN { get; set; }
        public virtual string PRZZW { get; set; }
        public virtual string SURID { get; set; }
        /// <summary>
        /// LMSUR is the only decimal in the class, and every other fractional field is double or
        /// double?.
        /// </summary>
        public virtual decimal? LMSUR { get; set; }
        public virtual int? BLKML { get; set; }
    }
}
