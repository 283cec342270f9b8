/*
 * Large record with no logic. Paca holds an EPaca object while IDPACA is a plain int, and nothing
 * here keeps the two in step. The fields mix double, decimal?, short and int, and several names
 * differ only in letter case. Unset non-nullable fields read 0 or DateTime.MinValue, unset strings
 * and byte[] read null, and nullable fields read empty.
 */
using System;

namespace Wspolny.DAL.Entities
{
    public class EZkng
    {

        public virtual int ID { get; set; }
        public virtual int Idfirm { get; set; }
        public virtual EPaca Paca { get; set; }
        public virtual int IDPACA { get; set; }
        public virtual int? Idpora { get; set; }
        public virtual DateTime Dataz { get; set; }
        public virtual short? Rdzpl { get; set; }
        /// <summary>
        /// Ppows, Stats and the other short fields hold only -32768 to 32767. An int outside that
        /// range needs a cast and wraps, e.g. (short)40000 becomes -25536 unchecked.
        /// </summary>
        public virtual short Ppows { get; set; }
        public virtual short Stats { get; set; }
        /// <summary>
        /// Cenat is double while Osfng and Osfpz are decimal?. C# has no implicit conversion
        /// between double and decimal, so mixed arithmetic needs an explicit cast, and double keeps
        /// binary rounding such as 0.1 + 0.2 = 0.30000000000000004.
        /// </summary>
        public virtual double Cenat { get; set; }
        public virtual String Nrlpr { get; set; }
        public virtual String Dkdpc { get; set; }
        public virtual String Dmias { get; set; }
        public virtual String Dulic { get; set; }
        public virtual String Dnrdo { get; set; }
        public virtual String Dnrlo { get; set; }
        /// <summary>
        /// Uwagi is a raw byte[] that is null until assigned; any text encoding is left to the code
        /// that reads it.
        /// </summary>
        public virtual byte [] Uwagi { get; set; }
        public virtual short Wskus { get; set; }
        public virtual DateTime Dgakt { get; set; }
        public virtual double? Centr { get; set; }
        public virtual String Nrzam { get; set; }
        public virtual double? Wrtbn { get; set; }
        public virtual double? Lpnkt { get; set; }
        public virtual int? Nrkln { get; set; }
        public virtual DateTime? Datsp { get; set; }
        public virtual String Kodng { get; set; }
        public virtual int? Idtrsl { get; set; }
        public virtual String Dnaz1 { get; set; }
        public virtual String Dnaz2 { get; set; }
        public virtual int? Idnad { get; set; }
        public virtual int Idiakr { get; set; }
        public virtual int IDIAPO { get; set; }
        public virtual int IDDEFT { get; set; }
        public virtual int IDDEDP { get; set; }
        /// <summary>
        /// IDLEKA (int) and Idleka (int?) further down are distinct properties because C# names are
        /// case-sensitive. The first reads 0 when unset and the second is empty, so code must pick
        /// the intended one.
        /// </summary>
        public virtual int IDLEKA { get; set; }
        /// <summary>
        /// IDSERW (int) and Idserw (int?) further down are likewise distinct properties differing
        /// only in case.
        /// </summary>
        public virtual int IDSERW { get; set; }
        public virtual short Wskze { get; set; }
        public virtual double? Cenpb { get; set; }
        public virtual int Idpers { get; set; }
        public virtual int IdOsu { get; set; }
        public virtual DateTime? Dgusn { get; set; }
        public virtual DateTime? Dgutw { get; set; }
        public virtual double? Rabtr { get; set; }
        public virtual int? Iddokf { get; set; }
        public virtual int Ostpz { get; set; }
        public virtual String Sumak { get; set; }
        public virtual int IdOsp { get; set; }
        public virtual DateTime? Dgpak { get; set; }
        public virtual short Stpak { get; set; }
        public virtual short Typzm { get; set; }
        /// <summary>
        /// Idzewn is a String here, while EPromocjaGrupa and ESlownikKategoriaPacjentow declare
        /// IDZEWN as int, so values moved between them need parsing or formatting.
        /// </summary>
        public virtual String Idzewn { get; set; }
        public virtual String Nosoz { get; set; }
        public virtual String Wsosz { get; set; }
        public virtual String Stosz { get; set; }
        public virtual DateTime? Dgwzn { get; set; }
        public virtual DateTime? Dgwyg { get; set; }
        public virtual double? Zplcl { get; set; }
        public virtual String Oinfo { get; set; }
        public virtual int? Idleka { get; set; }
        public virtual short? Frmzm { get; set; }
        public virtual short? Wskdr { get; set; }
        public virtual double? Wagap { get; set; }
        public virtual short? Rfvat { get; set; }
        public virtual int? Osreg { get; set; }
        public virtual DateTime? Dgreg { get; set; }
        public virtual DateTime? Dgkrg { get; set; }
        public virtual short? Wskch { get; set; }
        public virtual int? Ospak { get; set; }
        public virtual DateTime? Dgkpa { get; set; }
        public virtual DateTime? Dgspr { get; set; }
        public virtual short? Wsnar { get; set; }
        public virtual String Kosoz { get; set; }
        public virtual short? Autom { get; set; }
        public virtual String Ainfo { get; set; }
        public virtual String Pinfo { get; set; }
        public virtual short? Wscic { get; set; }
        public virtual decimal? Osfng { get; set; }
        public virtual decimal? Osfpz { get; set; }
        public virtual String Znazw { get; set; }
        public virtual String Szwid { get; set; }
        public virtual int? Idserw { get; set; }
        public virtual double? Kwzap { get; set; }
        public virtual short? Wsusp { get; set; }
    }
}
