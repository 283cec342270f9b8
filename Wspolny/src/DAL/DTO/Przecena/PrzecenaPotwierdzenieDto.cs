/*
 * Groups row types as nested classes of PrzecenaPotwierdzenieDto, which has no members of its own,
 * so each is named PrzecenaPotwierdzenieDto.X from outside. Most form one inheritance chain:
 * OsozTowrFiledsDto, then BaseDto, Base2Dto and SprzKorzBase, with four leaf result types hanging
 * off Base2Dto or SprzKorzBase, so a leaf row carries every property up the chain. DokFInfoDto,
 * ZamowienieInfoFto, CenyPojOpak, OdbiorcaDto, TowarInfoDto and CenyPojOpakDto stand alone.
 * Quantities and multipliers are decimal while prices and VAT values are double, so moving values
 * between them needs explicit casts.
 */
using System;


namespace Wspolny.DAL.DTO.Przecena
{
    public class PrzecenaPotwierdzenieDto
    {

        /// <summary>
        /// Adds the key, quantity, price, VAT, date and series members shared by every derived
        /// result row; VAT, expiry date and series come as POP_/AKT_ pairs, while quantities and
        /// prices are single here and get their pairs in Base2Dto.
        /// </summary>
        public class BaseDto : OsozTowrFiledsDto
        {
            public virtual int ID { get; set; }

            /// <summary>
            /// Nullable&lt;int&gt; is the same type as int?; ID itself cannot be null, so an unset
            /// row shows 0.
            /// </summary>
            public virtual Nullable<int> ID_OLD { get; set; }

            /// <summary>
            /// decimal, unlike the double prices below; combining them needs a cast, and casting a
            /// NaN or infinite double to decimal throws OverflowException.
            /// </summary>
            public virtual decimal ILOSC { get; set; }

            public virtual decimal ILOSC_MAG { get; set; }

            public virtual double NETTO_PRZED_RAB { get; set; }

            public virtual double BRUTTO_PRZED_RAB { get; set; }

            public virtual double NETTO_PO_RAB { get; set; }

            public virtual double BRUTTO_PO_RAB { get; set; }

            public virtual double NETTO_ZAKUP { get; set; }

            public virtual double POP_VAT_SPRZ { get; set; }

            public virtual double AKT_VAT_SPRZ { get; set; }

            public virtual double POP_VAT_ZAK { get; set; }

            public virtual double AKT_VAT_ZAK { get; set; }

            /// <summary>
            /// Nullable, so a missing date stays null; the non-nullable DATZK below reads as
            /// DateTime.MinValue when unset.
            /// </summary>
            public virtual DateTime? POP_DATA_WAZN { get; set; }

            public virtual DateTime? AKT_DATA_WAZN { get; set; }

            /// <summary>
            /// int here; SprzKorzPozAllResultDto adds the nullable POP_WSKUS and NEW_WSKUS beside
            /// it.
            /// </summary>
            public virtual int WSKUS { get; set; }

            public virtual DateTime? DGBUF { get; set; }

            public virtual String POP_SERIA { get; set; }

            public virtual String AKT_SERIA { get; set; }

            public virtual int LP_POZ { get; set; }

            public virtual int IDKZAK { get; set; }

            public virtual string SMSTR { get; set; }

            public virtual decimal? CSPOC { get; set; }

            public virtual decimal? CSOPC { get; set; }

            public virtual int WSKLO { get; set; }

            public virtual int? WSKWS { get; set; }

            public virtual decimal MNOZN { get; set; }

            public virtual string K_BLOZ7 { get; set; }

            public virtual DateTime? DGOSZ { get; set; }

            public virtual double CSABR { get; set; }

            public virtual DateTime DATZK { get; set; }

            public virtual string KDOST { get; set; }

            public virtual string BLOZ07_NEW { get; set; }

            /// <summary>
            /// BLOZ07, BLOZ07_NEW and K_BLOZ7 are three separate strings, and each can be null on
            /// its own.
            /// </summary>
            public virtual string BLOZ07 { get; set; }

            public virtual int IDTOWR { get; set; }

            public virtual double CENUZ { get; set; }
        }

        /// <summary>
        /// Adds POP_ and AKT_ counterparts for ILOSC, ILOSC_MAG and the four NETTO/BRUTTO price
        /// members that BaseDto holds unprefixed, plus AKT_NETTO_ZAKUP and AKT_CENA_DETAL, whose
        /// POP_ partners appear only in SprzKorzBase.
        /// </summary>
        public class Base2Dto : BaseDto
        {
            public virtual decimal POP_ILOSC { get; set; }

            public virtual decimal AKT_ILOSC { get; set; }

            public virtual decimal POP_ILOSC_MAG { get; set; }

            public virtual decimal AKT_ILOSC_MAG { get; set; }

            public virtual double POP_NETTO_PRZED_RAB { get; set; }

            public virtual double POP_BRUTTO_PRZED_RAB { get; set; }

            public virtual double POP_NETTO_PO_RAB { get; set; }

            public virtual double POP_BRUTTO_PO_RAB { get; set; }

            public virtual double AKT_NETTO_ZAKUP { get; set; }

            public virtual double AKT_CENA_DETAL { get; set; }
        }

        /// <summary>
        /// Completes the POP_/AKT_ pairs for MNOZN, NETTO_ZAKUP and CENA_DETAL; SrzPozAllResultDto
        /// derives from Base2Dto instead and so lacks these four members.
        /// </summary>
        public class SprzKorzBase : Base2Dto
        {
            public virtual decimal POP_MNOZN { get; set; }

            public virtual decimal AKT_MNOZN { get; set; }

            public virtual double POP_NETTO_ZAKUP { get; set; }

            public virtual double POP_CENA_DETAL { get; set; }
        }

        /// <summary>
        /// Leaf row that adds nullable USDTA and USGDZ and two nullable variants of WSKUS next to
        /// the inherited non-nullable WSKUS.
        /// </summary>
        public class SprzKorzPozAllResultDto : SprzKorzBase
        {

            public virtual DateTime? USDTA { get; set; }

            public virtual int? USGDZ { get; set; }

            public virtual int? POP_WSKUS { get; set; }

            public virtual int? NEW_WSKUS { get; set; }

        }

        /// <summary>
        /// Adds the same three members as KzakPozAllResultDto, but the two types share only
        /// SprzKorzBase, so neither can be assigned to the other, and a method taking both must
        /// accept SprzKorzBase, which lacks these members.
        /// </summary>
        public class SprzKorzPozPart1ResultDto : SprzKorzBase
        {
            public virtual decimal? RABAT { get; set; }

            public virtual int? RUWZG { get; set; }

            public virtual decimal? RABSP { get; set; }
        }

        /// <summary>
        /// Derives from Base2Dto, not SprzKorzBase, so it has no POP_/AKT_ MNOZN, POP_NETTO_ZAKUP
        /// or POP_CENA_DETAL; its IDSPRZ and IDDOKF are non-nullable and read 0 when unset.
        /// </summary>
        public class SrzPozAllResultDto : Base2Dto
        {
            public virtual DateTime? USDTA { get; set; }

            public virtual int? USGDZ { get; set; }

            public virtual int IDSPRZ { get; set; }

            public virtual int IDDOKF { get; set; }

            public virtual string OSZID { get; set; }
        }

        /// <summary>
        /// RABAT and RABSP are decimal? here while the inherited prices are double.
        /// </summary>
        public class KzakPozAllResultDto : SprzKorzBase
        {
            public virtual decimal? RABAT { get; set; }

            public virtual int? RUWZG { get; set; }

            public virtual decimal? RABSP { get; set; }
        }

        /// <summary>
        /// Top of the chain, so its members reach every BaseDto-derived row; both DGAKT dates are
        /// non-nullable and read as DateTime.MinValue when a source leaves them unset, while CSBIA
        /// stays double? so it can hold no value.
        /// </summary>
        public class OsozTowrFiledsDto
        {
            public virtual string T_NAZWA { get; set; }

            public virtual DateTime T_DGAKT { get; set; }

            public virtual int? T_IDCTOWR { get; set; }

            public virtual string T_KODEAN { get; set; }

            public virtual string T_CRCOS { get; set; }

            public virtual double? CSBIA { get; set; }

            public virtual string L_NZWMI { get; set; }

            public virtual string L_POSTC { get; set; }

            public virtual string L_DAWKA { get; set; }

            public virtual string L_OPAKW { get; set; }

            public virtual DateTime L_DGAKT { get; set; }
        }

        /// <summary>
        /// Stand-alone record of ints, dates and amounts; ZPCAL and ZPPOZ are double while VTCAL,
        /// VTPOZ and VTLFN are decimal?, so totals that mix them need casts and a rule for null.
        /// </summary>
        public class DokFInfoDto
        {
            public virtual string NAZWA { get; set; }

            public virtual int TPVAT { get; set; }

            public virtual int TPKOR { get; set; }

            public virtual int F_TPGEN { get; set; }

            public virtual int? WSJPK { get; set; }

            public virtual int WSKUS { get; set; }

            public virtual int TYPKH { get; set; }

            public virtual int TPGEN { get; set; }

            public virtual int IDPERS { get; set; }

            public virtual int IDPORA { get; set; }

            public virtual int IDPACA { get; set; }

            public virtual int IDDOST { get; set; }

            public virtual DateTime? DGBUF { get; set; }

            public virtual DateTime? DGUSN { get; set; }

            public virtual DateTime DATAW { get; set; }

            public virtual DateTime DATAS { get; set; }

            public virtual DateTime? DATAP { get; set; }

            public virtual int? IDPLTN { get; set; }

            /// <summary>
            /// long? here, while DaneSprzWiazanejDTO carries IDZEWN as decimal?; casting decimal to
            /// long drops any fraction and throws OverflowException outside long's range.
            /// </summary>
            public virtual long? IDZEWN { get; set; }

            public virtual String SYMZR { get; set; }

            public virtual String SYMWW { get; set; }

            public virtual int IDDOKF { get; set; }

            public virtual int IDDEDF { get; set; }

            public virtual double ZPCAL { get; set; }

            public virtual double ZPPOZ { get; set; }

            public virtual double? ZPLFN { get; set; }

            public virtual decimal? VTCAL { get; set; }

            public virtual decimal? VTPOZ { get; set; }

            public virtual decimal? VTLFN { get; set; }

            public virtual int? WSKSP { get; set; }

            public virtual int TYPPL { get; set; }

            public virtual int ID_PORZ { get; set; }

            public virtual int ID_MAGZ { get; set; }

            public virtual int ID_MAGC { get; set; }
        }

        /// <summary>
        /// Three strings; its IDZEWN values are text here, unlike the numeric IDZEWN in DokFInfoDto
        /// and DaneSprzWiazanejDTO.
        /// </summary>
        public class ZamowienieInfoFto
        {
            public virtual String ZAM_POZ_IDZEWN { get; set; }

            public virtual String ZAM_NAG_IDZEWN { get; set; }

            public virtual String ZAM_NAG_SYMB { get; set; }
        }

        /// <summary>
        /// Has the same two members with the same types as BaseDto's CSABR and OsozTowrFiledsDto's
        /// CSBIA; CenyPojOpakDto below has the same double and double? shape under other names,
        /// without virtual.
        /// </summary>
        public class CenyPojOpak
        {
            public virtual double CSABR { get; set; }

            public virtual double? CSBIA { get; set; }
        }

        /// <summary>
        /// Unlike most of its siblings, its properties are not virtual, so a subclass cannot
        /// override them.
        /// </summary>
        public class OdbiorcaDto
        {
            public String NAZW_ODB { get; set; }

            public String IDKS_ODB { get; set; }

            public String NIP_ODB { get; set; }
        }

        /// <summary>
        /// Stands alone with no link to OsozTowrFiledsDto, even though it repeats L_NZWMI, L_POSTC,
        /// L_DAWKA and L_OPAKW; it uses A_NAZWA where that class has T_NAZWA.
        /// </summary>
        public class TowarInfoDto
        {
            public virtual String A_NAZWA { get; set; }

            public virtual int IDTOWR { get; set; }

            public virtual String T_KODEAN { get; set; }

            public virtual String CRCOS { get; set; }

            public virtual int OPRAKT { get; set; }

            public virtual String L_NZWMI { get; set; }

            public virtual String L_POSTC { get; set; }

            public virtual String L_DAWKA { get; set; }

            public virtual String L_OPAKW { get; set; }

            public virtual String BLOZ7 { get; set; }

            public virtual String CRCZA { get; set; }

            /// <summary>
            /// DGUZA, WSKZA and OPRZA are nullable, while OPRAKT is a plain int that reads 0 when
            /// unset.
            /// </summary>
            public virtual DateTime? DGUZA { get; set; }

            public virtual int? WSKZA { get; set; }

            public virtual int? OPRZA { get; set; }
        }

        

        /// <summary>
        /// CenaBruttoInternet is double?, so null can be told apart from 0.
        /// </summary>
        public class CenyPojOpakDto
        {
            public double CenaBrutto { get; set; }

            public double? CenaBruttoInternet { get; set; }
        }
    }
}
