/*
 * Defines two flat records whose members are all virtual. MagazynRezerwacjeDTO and MagazynStanDTO
 * share eleven properties with the same names and types: IDKZAK, DATZK, CZLNT, CSABR, IDTOWR,
 * DATWZ, ID_MAGC, ILOWS, STNKR, K_VATSP and ILAKT. Values for those can be copied between the two
 * by name without any conversion.
 */
using System;

namespace Wspolny.DAL.DTO
{
    public class MagazynRezerwacjeDTO
    {
        public virtual int IDKZAK { get; set; }
        public virtual DateTime DATZK { get; set; }
        public virtual double CZLNT { get; set; }
        public virtual double CSABR { get; set; }
        public virtual int IDTOWR { get; set; }
        public virtual int IDDOST { get; set; }
        /// <summary>
        /// DATWZ and ILOWS are nullable, unlike DATZK and the other double members, so any reader
        /// must handle null for these two.
        /// </summary>
        public virtual DateTime? DATWZ { get; set; }
        public virtual string SERIA { get; set; }
        public virtual int ID_MAGC { get; set; }
        public virtual double? ILOWS { get; set; }
        public virtual string STNKR { get; set; }
        public virtual double K_VATSP { get; set; }
        public virtual double ILAKT { get; set; }
    }

    /// <summary>
    /// Adds members that MagazynRezerwacjeDTO lacks and omits its IDDOST and SERIA. IDCTOWR and
    /// IDCDOST are int? here, while IDTOWR stays a plain int that reads 0 when unset.
    /// </summary>
    public class MagazynStanDTO
    {
        public virtual int IDTOWR { get; set; }
        public virtual int WSKUS { get; set; }
        public virtual double VATSP { get; set; }
        public virtual string NAZWA { get; set; }
        public virtual int NRTOW { get; set; }
        public virtual string BLOZ07 { get; set; }
        public virtual int? IDCTOWR { get; set; }
        public virtual int IDKZAK { get; set; }
        public virtual int ID_MAGC { get; set; }
        public virtual double CZLNT { get; set; }
        public virtual double CSABR { get; set; }
        public virtual double ILAKT { get; set; }
        public virtual double? ILOWS { get; set; }
        public virtual string STNKR { get; set; }
        public virtual DateTime? DATWZ { get; set; }
        public virtual DateTime DATZK { get; set; }
        public virtual double K_VATSP { get; set; }
        public virtual string KDOST { get; set; }
        public virtual string KODHR { get; set; }
        public virtual int? IDCDOST { get; set; }
        public virtual double MNOZL { get; set; }
    }
}
