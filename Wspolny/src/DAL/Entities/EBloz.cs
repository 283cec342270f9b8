/*
 * Flat data record with one integer ID and several dozen columns, most of them strings or nullable
 * doubles, ints and dates, so an absent value is held as null rather than as a default. Every
 * property is virtual, which lets a runtime proxy subclass override it.
 */
using System;

namespace Wspolny.DAL.Entities
{
    public class EBloz
    {
        /// <summary>
        /// Sets nothing: a new instance has null strings and null nullable fields, ID 0, and DGAKT
        /// equal to DateTime.MinValue until each is assigned.
        /// </summary>
        public EBloz()
        {
        }

        /// <summary>
        /// Plain int, so an unassigned instance reads 0 rather than null.
        /// </summary>
        public virtual int ID { get; set; }
        public virtual string KOD07 { get; set; }
        public virtual string KOD12 { get; set; }
        public virtual string KODDP { get; set; }
        public virtual string KODAL { get; set; }
        public virtual string NAZWA { get; set; }
        public virtual string POSTC { get; set; }
        public virtual string DAWKA { get; set; }
        public virtual string OPAKH { get; set; }
        public virtual string PRODC { get; set; }
        public virtual string KRAJP { get; set; }
        public virtual string NZWMI { get; set; }
        public virtual string OPAKL { get; set; }
        public virtual string OPAKZ { get; set; }
        public virtual string OPAKN { get; set; }
        /// <summary>
        /// Nullable date; like the other DateTime? fields here it stays null until set, unlike the
        /// non-nullable DGAKT.
        /// </summary>
        public virtual DateTime? DATAM { get; set; }
        /// <summary>
        /// Numeric fields such as this are double?, so arithmetic on them is lifted: CENUD + CENUH
        /// gives null when either is null. Being binary floating point, 0.1 + 0.2 does not compare
        /// equal to 0.3.
        /// </summary>
        public virtual double? CENUD { get; set; }
        public virtual double? CENUH { get; set; }
        public virtual double? CENUP { get; set; }
        public virtual double? VATSP { get; set; }
        /// <summary>
        /// Nullable int; lifted comparisons return false on null, so SPLMR &gt; 0 and SPLMR &lt;= 0
        /// are both false when it is unset.
        /// </summary>
        public virtual int? SPLMR { get; set; }
        public virtual double? MARZA { get; set; }
        public virtual int? GRUPA { get; set; }
        public virtual double? ILRCZ { get; set; }
        public virtual double? ILRNB { get; set; }
        public virtual double? MNNZO { get; set; }
        public virtual double? LIMIT { get; set; }
        public virtual double? LMTNB { get; set; }
        public virtual string KODKR { get; set; }
        public virtual string PKWIU { get; set; }
        public virtual string KODCN { get; set; }
        public virtual string DOMSP { get; set; }
        public virtual string ODPLT { get; set; }
        public virtual string STATS { get; set; }
        public virtual DateTime? DATKR { get; set; }
        public virtual string NRREJ { get; set; }
        public virtual double? MNNWB { get; set; }
        public virtual double? MNNWN { get; set; }
        public virtual string OPNOZ { get; set; }
        public virtual string OPNOP { get; set; }
        public virtual double? MNZAM { get; set; }
        public virtual string BLZAM { get; set; }
        /// <summary>
        /// The only non-nullable DateTime in the record; code reading it cannot tell an unset value
        /// from DateTime.MinValue.
        /// </summary>
        public virtual DateTime DGAKT { get; set; }
        public virtual double? LMTEM { get; set; }
        public virtual double? MNEME { get; set; }
        public virtual DateTime? DTKRU { get; set; }
        public virtual string NRREU { get; set; }
        public virtual string CERTF { get; set; }
        public virtual DateTime? DTWRC { get; set; }
        public virtual double? ILOPK { get; set; }
        public virtual string ILOJM { get; set; }
        public virtual double? CENLZ { get; set; }
        public virtual DateTime? DATOB { get; set; }
        public virtual string WSNPR { get; set; }
        public virtual int? WSKBF { get; set; }
        public virtual string WRDDD { get; set; }
        public virtual double? MNDDD { get; set; }
        public virtual double? TMPOD { get; set; }
        public virtual double? TMPDO { get; set; }
        public virtual double? ZPL30 { get; set; }
        public virtual double? ZPL50 { get; set; }
        public virtual double? ZPLBZ { get; set; }
        public virtual double? ZPLRC { get; set; }
        public virtual DateTime? TOBOD { get; set; }
        public virtual DateTime? TOBDO { get; set; }
        public virtual string TYPPR { get; set; }
        public virtual int? GRPST { get; set; }
        public virtual string PRZUW { get; set; }
        public virtual string BL7NW { get; set; }
        public virtual string GRLIM { get; set; }
        public virtual string PRCRC { get; set; }
        public virtual int? GRODP { get; set; }
        public virtual int? GOBOP { get; set; }
        public virtual int? OPALA { get; set; }
        public virtual string OPAJA { get; set; }
        public virtual string DAWKJ { get; set; }
        public virtual int? ZSMON { get; set; }
        public virtual string KDGTU { get; set; }
        public virtual string WSZPW { get; set; }
        public virtual int? WSWET { get; set; }
        public virtual string SURID { get; set; }
        /// <summary>
        /// The only decimal field; combining it with the double? fields needs an explicit cast,
        /// since C# has no implicit conversion between decimal and double.
        /// </summary>
        public virtual decimal? LMSUR { get; set; }
    }
}
