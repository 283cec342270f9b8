/*
 * A flat record of doubles, ints, strings and dates with non-virtual properties. Money and
 * quantity values use double, unlike the decimal used for several of the same names in
 * PrzecenaPotwierdzenieDto and SprzedazHistorycznaDTO. Non-nullable members hold their type
 * default when not set (0 or DateTime.MinValue), so an unset value cannot be told apart from a
 * stored 0.
 */
using System;

namespace Wspolny.DAL.DTO.Przecena
{
    public class KartaZakupuPrzecenyDto
    {
        public int ID { get; set; }

        public int IDFIRM { get; set; }

        public int IDTOWR { get; set; }

        public int IDMSKL { get; set; }

        public int WSKOR { get; set; }

        public double ILZKP { get; set; }

        public double ILZKL { get; set; }

        public double ILAKT { get; set; }

        /// <summary>
        /// double here, while BaseDto and SprzedazHistorycznaDTO hold MNOZN as decimal; a cast from
        /// double to decimal throws OverflowException for NaN, infinity or values outside decimal's
        /// range.
        /// </summary>
        public double MNOZN { get; set; }

        public double CZPNT { get; set; }

        public double CZPBR { get; set; }

        /// <summary>
        /// CZPRN and CZPRB are nullable while the other price pairs are not, so code reading them
        /// must handle null.
        /// </summary>
        public double? CZPRN { get; set; }

        public double? CZPRB { get; set; }

        public double CZFNT { get; set; }

        public double CZFBR { get; set; }

        public double CZLNT { get; set; }

        public double CZLBR { get; set; }

        public int WSRDC { get; set; }

        public double CSABR { get; set; }

        public double? CSBIA { get; set; }

        public double VATZK { get; set; }

        public double VATSP { get; set; }

        public DateTime? DATWZ { get; set; }

        public string SERIA { get; set; }

        public string STNKR { get; set; }

        public string KODKR { get; set; }

        public string PKWIU { get; set; }

        public int BUFOR { get; set; }

        /// <summary>
        /// Non-nullable, unlike DATWZ, DGUSN and DGBUF; an unset value reads as DateTime.MinValue.
        /// </summary>
        public DateTime DATZK { get; set; }

        public string POLKA { get; set; }

        /// <summary>
        /// int? here but int in BaseDto and DokFInfoDto, so copying across needs a rule for null.
        /// </summary>
        public int? WSKUS { get; set; }

        public DateTime? DGUSN { get; set; }

        public DateTime? DGBUF { get; set; }

        /// <summary>
        /// ILOWS is double? here while IloscWartSeriaIDKZakDTO holds it as plain double.
        /// </summary>
        public double? ILOWS { get; set; }

        public double? CSPRZ { get; set; }

        /// <summary>
        /// Every member ending in DD, from ILZDD to SERDD, can be null.
        /// </summary>
        public double? ILZDD { get; set; }

        public double? CNPDD { get; set; }

        public double? CBPDD { get; set; }

        public double? CNFDD { get; set; }

        public double? CBFDD { get; set; }

        public double? VATDD { get; set; }

        public DateTime? DTWDD { get; set; }

        public string SERDD { get; set; }

        public int ID_MAGC { get; set; }

        public string NAZWA { get; set; }

        public int NRTOW { get; set; }

        public string BLOZ07 { get; set; }

        public double CENAD { get; set; }

        public int TYPPR { get; set; }

        public double WRTSC { get; set; }

        public int SPLMR { get; set; }

        public double C_VATSP { get; set; }

        public double OPVAT { get; set; }

        public int? BPPWK { get; set; }

        public int? IDCZANG { get; set; }

        public int? PRCEN { get; set; }
    }
}
