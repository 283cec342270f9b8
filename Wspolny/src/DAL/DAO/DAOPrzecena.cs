/*
 * Reads and writes the data behind a price change ("przecena"): the financial document, its
 * purchase or sale positions, and the purchase cards (KZAK) that get new prices, through
 * NHibernate native SQL and mapped entities. Most readers build a SQL string, pass it through
 * SetExecutionPlanForFirebird and then SetExecutionPlanForOracle, bind firm and key parameters,
 * register every selected alias with AddScalar, and map the rows to DTOs with AliasToBean. Writers
 * update KZAK, CPNG, CPPZ and DOKF rows directly or save entities. DodajPrzecene and
 * UpdateSymbolWewnDokf open their own transactions. ZapiszDokFin, DodajKorekteZak and the KZAK,
 * CPNG and CPPZ updates run inside whatever transaction the caller holds. Reader and update
 * failures are rethrown as DAOException with the original exception as inner.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NHibernate;
using NHibernate.Linq;
using Wspolny.Pomocnicze;
using Wspolny.Zasoby;
using Wspolny.DAL.DTO.Przecena;
using Wspolny.DAL.DTO.KartyZakupowe;
using KartyZakupoweDTO = Wspolny.DAL.DTO.KartyZakupowe;
using Wspolny.DAL.Entities;
using NHibernate.Criterion;
using NHibernate.Transform;
using Wspolny.DAL.DTO.KomunikatyOneToOne;
using Wspolny.DAL.DTO;
using static Wspolny.DAL.DTO.Przecena.PrzecenaPotwierdzenieDto;

namespace Wspolny.DAL.DAO
{
    /// <summary>
    /// All members use the Session inherited from DAOBazowa, and all readers filter by IDFIRM, so
    /// every query is scoped to one firm.
    /// </summary>
    public class DAOPrzecena : DAOBazowa
    {

        #region stałe zapytań

        /// <summary>
        /// Base query for purchase-correction (KORZ) positions of one document. Each KORZ row is
        /// joined to its product (T, via ID_TOW2), drug data (L), the purchase card it corrects
        /// (KZ) and that card's document (D). Columns ending in 1 become the POP_ (before) values
        /// and columns ending in 2 become the AKT_ (after) values. For example, ILAK1 3 and ILAK2 5
        /// give ILOSC 2. ILZL1 20 with MNOZ1 2 gives POP_ILOSC 10. RABAT, RUWZG and RABSP are cast
        /// NULLs, so the column set still matches the other position queries. There is no ORDER BY
        /// here, so callers append their filter and then cSQL_SPRZ_KORZ_POZ_ALL_ORDER.
        /// </summary>
        private const string cSQL_SPRZ_KORZ_POZ_ALL = @"SELECT 
                   K.ID, K.IDKZAK AS ID_OLD, T.BLOZ07, T.BLOZ07 AS BLOZ07_NEW,
                   K.ILAK2 - K.ILAK1 AS ILOSC,
                   K.ILAK2 - K.ILAK1 AS ILOSC_MAG,
                   K.MNOZ1 AS POP_MNOZN, K.MNOZ2 AS AKT_MNOZN,
                   K.ILZL1/K.MNOZ1 AS POP_ILOSC, K.ILZL2/K.MNOZ2 AS AKT_ILOSC,
                   K.ILAK1 AS POP_ILOSC_MAG, K.ILAK2 AS AKT_ILOSC_MAG,
                   K.CZPN1 AS POP_NETTO_PRZED_RAB, K.CZPB1 AS POP_BRUTTO_PRZED_RAB,
                   K.CZRN1 AS POP_NETTO_PO_RAB, K.CZRB1 AS POP_BRUTTO_PO_RAB,
                   K.CZPN2 AS NETTO_PRZED_RAB, K.CZPB2 AS BRUTTO_PRZED_RAB,
                   K.CZRN2 AS NETTO_PO_RAB, K.CZRB2 AS BRUTTO_PO_RAB,
                   K.CZLN1 AS POP_NETTO_ZAKUP, K.CZLN2 AS AKT_NETTO_ZAKUP,
                   K.CZLN2 AS NETTO_ZAKUP,
                   K.VATS1 AS POP_VAT_SPRZ, K.VATS2 AS AKT_VAT_SPRZ,
                   K.VATZ1 AS POP_VAT_ZAK, K.VATZ2 AS AKT_VAT_ZAK,
                   K.DATW1 AS POP_DATA_WAZN, K.DATW2 AS AKT_DATA_WAZN,
                   K.WSKUS, K.DGUSN AS USDTA, 0 AS USGDZ,
                   K.WSKS1 AS POP_WSKUS, K.WSKS2 AS NEW_WSKUS,
                   KZ.WSKLO, KZ.WSKWS, K.DGBUF, KZ.MNOZN,
                   K.SERI1 AS POP_SERIA, K.SERI2 AS AKT_SERIA,
                   K.CSAB1 AS POP_CENA_DETAL, K.CSAB2 AS AKT_CENA_DETAL,
                   KZ.ID AS IDKZAK, KZ.SMSTR, KZ.CSPOC, KZ.CSOPC, K.NRPOZ AS LP_POZ,
                   CAST(NULL AS INTEGER) AS RABAT, CAST(NULL AS INTEGER) AS RUWZG, CAST(NULL AS INTEGER) AS RABSP,
                   T.ID IDTOWR,  T.NAZWA T_NAZWA, L.NZWMI L_NZWMI, L.POSTC L_POSTC, L.DAWKA L_DAWKA, L.OPAKW L_OPAKW,   
                T.DGAKT T_DGAKT, T.IDCTOWR T_IDCTOWR, L.DGAKT L_DGAKT, T.KODEAN T_KODEAN, T.CRCOS T_CRCOS, T.CSBIA, KZ.BLOZ07 K_BLOZ7, KZ.DGOSZ, KZ.CSABR, KZ.DATZK, KZ.KDOST, KZ.CENUZ
             FROM 
                    KORZ K, TOWR T, LEKI L, KZAK KZ, DOKF D  
             WHERE 
                   K.IDFIRM = :IDFIRM  
                   AND K.IDDOKF = :IDDOKF  
                   AND K.IDFIRM = T.IDFIRM  
                   AND K.ID_TOW2 = T.ID  
                   AND KZ.IDFIRM = K.IDFIRM  
                   AND KZ.ID = K.IDKZAK  
                   AND D.IDFIRM = K.IDFIRM  
                   AND D.ID = KZ.IDDOKF  
                   AND L.IDFIRM = T.IDFIRM AND L.IDTOWR = T.ID ";

        private const string cSQL_SPRZ_KORZ_POZ_POPRAWA = " AND K.IDKZAK = :IDKZAK \r\n" +
                   "                                                             AND K.NRPOZ  = :NRPOZ ";

        private const string cSQL_SPRZ_KORZ_POZ_ALL_ORDER = " ORDER BY K.IDFIRM, K.IDDOKF, K.NRPOZ ";

        /// <summary>
        /// Each Firebird PLAN and Oracle hint pair names one index per table alias of its matching
        /// query. Renaming an alias in the SQL means editing both strings. The Firebird form is
        /// placed before ORDER BY or at the end by SetExecutionPlanForFirebird. The Oracle form is
        /// injected after SELECT by SetExecutionPlanForOracle.
        /// </summary>
        private const string cPLAN_SPRZ_KORZ_POZ_ALL_FIREBIRD = " PLAN JOIN( K INDEX (KORZ_IDDOKFNRPOZ), T INDEX (TOWR_ID), KZ INDEX (KZAK_ID), D INDEX (DOKF_ID), L INDEX (LEKI_IDTOWR))";

        private const string cPLAN_SPRZ_KORZ_POZ_ALL_ORACLE = "/*+ FIRST_ROWS INDEX (K KORZ_IDDOKFNRPOZ) INDEX (T TOWR_ID) INDEX (KZ KZAK_ID) INDEX (D  DOKF_ID) INDEX (L LEKI_IDTOWR)*/";

        private const string cOsozTowrFields = @"T.NAZWA T_NAZWA, L.NZWMI L_NZWMI, L.POSTC L_POSTC, L.DAWKA L_DAWKA, L.OPAKW L_OPAKW,   
                T.DGAKT T_DGAKT, T.IDCTOWR T_IDCTOWR, L.DGAKT L_DGAKT, T.KODEAN T_KODEAN, T.CRCOS T_CRCOS, T.CSBIA";

        /// <summary>
        /// Sale (SPRZ) positions of a document joined to their purchase card K, the card's document
        /// D, the product and its drug data. Before and after pairs read the same column (for
        /// example, both POP_ILOSC and AKT_ILOSC come from S.ILOSP), so they are always equal in
        /// this branch. Rows with ID 0 and rows with a non-zero SKRID are excluded. The query
        /// carries its own ORDER BY, which SetExecutionPlanForFirebird uses as the anchor for the
        /// PLAN.
        /// </summary>
        private const string cSQL_SPRZ_POZ_ALL = @"SELECT S.ID AS ID, S.ID_SPK AS ID_OLD, T.BLOZ07, T.BLOZ07 AS BLOZ07_NEW, 
                   S.ILOSP AS ILOSC,  
                   S.ILOSP AS ILOSC_MAG,
                   K.MNOZN AS POP_MNOZN, K.MNOZN AS AKT_MNOZN,  
                   S.ILOSP AS POP_ILOSC, S.ILOSP AS AKT_ILOSC,  
                   S.ILOSP AS POP_ILOSC_MAG, S.ILOSP AS AKT_ILOSC_MAG,  
                   S.CENUN AS POP_NETTO_PRZED_RAB, S.CENAU AS POP_BRUTTO_PRZED_RAB,  
                   S.CENDN AS POP_NETTO_PO_RAB, S.CENAD AS POP_BRUTTO_PO_RAB,  
                   S.CENUN AS NETTO_PRZED_RAB, S.CENAU AS BRUTTO_PRZED_RAB,  
                   S.CENDN AS NETTO_PO_RAB, S.CENAD AS BRUTTO_PO_RAB,  
                   S.CENAZ AS NETTO_ZAKUP, S.CENAZ AS AKT_NETTO_ZAKUP,  
                   S.VATSP AS POP_VAT_SPRZ, S.VATSP AS AKT_VAT_SPRZ, 
                   S.VATKZ AS POP_VAT_ZAK, S.VATKZ AS AKT_VAT_ZAK,
                   K.DATWZ AS POP_DATA_WAZN, K.DATWZ AS AKT_DATA_WAZN,
                   K.CSABR AS AKT_CENA_DETAL,  
                   S.USDTA, S.USGDZ, S.WSKUS, K.MNOZN, K.SERIA AS POP_SERIA, K.SERIA AS AKT_SERIA, K.ID AS IDKZAK, 
                   S.IDKZAK, K.IDDOKF, D.OSZID,  
                   K.WSKLO, K.WSKWS, S.ID AS IDSPRZ, CAST(NULL AS DATE) AS DGBUF,  
                   K.SMSTR, K.CSPOC, K.CSOPC, S.POZRP AS LP_POZ,  
                   CAST(NULL AS INTEGER) AS RABAT, CAST(NULL AS INTEGER) AS RUWZG,  CAST(NULL AS INTEGER) AS RABSP,T.ID IDTOWR,T.NAZWA T_NAZWA, L.NZWMI L_NZWMI, L.POSTC L_POSTC, L.DAWKA L_DAWKA, L.OPAKW L_OPAKW,   
                T.DGAKT T_DGAKT, T.IDCTOWR T_IDCTOWR, L.DGAKT L_DGAKT, T.KODEAN T_KODEAN, T.CRCOS T_CRCOS, T.CSBIA  , K.BLOZ07 K_BLOZ7, K.DGOSZ, K.CSABR, K.DATZK, K.KDOST, K.CENUZ
             FROM 
                    SPRZ S, KZAK K, DOKF D, TOWR T, LEKI L  
             WHERE S.ID <> 0  
                   AND S.IDFIRM = :IDFIRM  
                   AND S.IDDOKF = :IDDOKF  
                   AND S.IDTOWR = T.ID  
                   AND T.IDFIRM = S.IDFIRM  
                   AND K.IDFIRM = S.IDFIRM  
                   AND K.ID = S.IDKZAK  
                   AND D.IDFIRM = K.IDFIRM  
                   AND D.ID = K.IDDOKF  
                   AND L.IDFIRM = T.IDFIRM AND L.IDTOWR = T.ID AND ((S.SKRID IS NULL) OR (S.SKRID = 0))  
             ORDER BY S.NRKLN, S.NRREC, S.POZRP, S.POZRC, S.TYPSP, S.ID";
        private const string cPLAN_SPRZ_POZ_ALL_FIREBIRD = " PLAN JOIN(S INDEX (SPRZ_IDDOKF), T INDEX (TOWR_ID), K INDEX (KZAK_ID), D INDEX (DOKF_ID), L INDEX (LEKI_IDTOWR)) ";
        private const string cPLAN_SPRZ_POZ_ALL_ORACLE = "/*+ FIRST_ROWS INDEX (S SPRZ_IDDOKF) INDEX (T TOWR_ID) INDEX (K KZAK_ID) INDEX (D DOKF_ID) INDEX (L LEKI_IDTOWR)*/";

        /// <summary>
        /// Correction positions for a correcting document, taking the product before correction
        /// (T1, via ID_TOW1) for BLOZ07 and the product after correction (T, via ID_TOW2) for
        /// BLOZ07_NEW. Quantities are normalised by the multiplier: ILZL1 20 / MNOZ1 2 = 10 and
        /// ILZL2 30 / MNOZ2 2 = 15 give ILOSC 5. Missing gross and net prices are derived from VAT.
        /// CZFN1 10 with VATZ1 8 gives POP_BRUTTO_PRZED_RAB 10 + 10*0.08 = 10.8. CZFB1 10.8 / (1 +
        /// 0.08) gives POP_NETTO_PO_RAB 10. Only cards with KZ.WSKUS = 0 are kept.
        /// </summary>
        private const string cSQL_KORZ_POZ_ALL_PART1 = @"SELECT K.ID, K.IDKZAK AS ID_OLD, T1.BLOZ07, T.BLOZ07 AS BLOZ07_NEW, 
                   K.ILZL2/K.MNOZ2 - K.ILZL1/K.MNOZ1 AS ILOSC,   
                   K.ILAK2 - K.ILAK1 AS ILOSC_MAG,   
                   K.MNOZ1 AS POP_MNOZN, K.MNOZ2 AS AKT_MNOZN,  
                   K.ILZL1/K.MNOZ1 AS POP_ILOSC, K.ILZL2/K.MNOZ2 AS AKT_ILOSC,  
                   K.ILAK1 AS POP_ILOSC_MAG, K.ILAK2 AS AKT_ILOSC_MAG, 
                   K.CZFN1 AS POP_NETTO_PRZED_RAB, K.CZFN1 + K.CZFN1*(K.VATZ1/100) AS POP_BRUTTO_PRZED_RAB,  
                   K.CZFB1/(1+K.VATZ1/100) AS POP_NETTO_PO_RAB, K.CZFB1 AS POP_BRUTTO_PO_RAB,  
                   K.CZFN2 AS NETTO_PRZED_RAB, K.CZFN2 + K.CZFN2*(K.VATZ2/100) AS BRUTTO_PRZED_RAB,  
                   K.CZFB2/(1+K.VATZ2/100) AS NETTO_PO_RAB, K.CZFB2 AS BRUTTO_PO_RAB,  
                   K.CZLN1 AS POP_NETTO_ZAKUP, K.CZLN2 AS AKT_NETTO_ZAKUP, 
                   K.CZLN2 AS NETTO_ZAKUP,  
                   K.VATS1 AS POP_VAT_SPRZ, K.VATS2 AS AKT_VAT_SPRZ, 
                   K.VATZ1 AS POP_VAT_ZAK, K.VATZ2 AS AKT_VAT_ZAK,
                   K.DATW1 AS POP_DATA_WAZN, K.DATW2 AS AKT_DATA_WAZN,
                   K.SERI1 AS POP_SERIA, K.SERI2 AS AKT_SERIA, 
                   K.CSAB1 AS POP_CENA_DETAL, K.CSAB2 AS AKT_CENA_DETAL,  
                   KZ.ID AS IDKZAK, KZ.SMSTR, KZ.CSPOC, KZ.CSOPC, K.NRPOZ AS LP_POZ, 
                   KZ.RABAT, KZ.RUWZG, KZ.RABSP,  
                   K.WSKUS,  
                   T.ID IDTOWR, T.NAZWA T_NAZWA, L.NZWMI L_NZWMI, L.POSTC L_POSTC, L.DAWKA L_DAWKA, L.OPAKW L_OPAKW,   
                T.DGAKT T_DGAKT, T.IDCTOWR T_IDCTOWR, L.DGAKT L_DGAKT, T.KODEAN T_KODEAN, T.CRCOS T_CRCOS, T.CSBIA, KZ.BLOZ07 K_BLOZ7, KZ.DGOSZ, KZ.CSABR, KZ.DATZK, 
                    KZ.WSKLO, KZ.WSKWS, K.DGBUF, KZ.MNOZN, KZ.KDOST, KZ.CENUZ
            FROM 
                    KORZ K, TOWR T, TOWR T1, KZAK KZ, DOKF D, LEKI L  
            WHERE
                    K.IDFIRM = :IDFIRM  
                    AND K.IDDOKF = :IDDOKF  
                    AND K.IDFIRM = T.IDFIRM  
                    AND K.ID_TOW2 = T.ID  
                    AND K.IDFIRM = T1.IDFIRM  
                    AND K.ID_TOW1 = T1.ID  
                    AND KZ.IDFIRM = K.IDFIRM  
                    AND KZ.ID = K.IDKZAK  
                    AND D.IDFIRM = K.IDFIRM  
                    AND D.ID = KZ.IDDOKF  
                    AND L.IDFIRM = T.IDFIRM AND L.IDTOWR = T.ID  
                    AND KZ.WSKUS = 0 ";

        private const string cPLAN_KORZ_POZ_ALL_FIREBIRD = " PLAN JOIN( K INDEX (KORZ_IDDOKFNRPOZ), T INDEX (TOWR_ID), T1 INDEX (TOWR_ID), KZ INDEX (KZAK_ID), D INDEX (DOKF_ID), L INDEX (LEKI_IDTOWR) ) ";
        private const string cPLAN_KORZ_POZ_ALL_ORACLE = "/*+ FIRST_ROWS INDEX (K KORZ_IDDOKFNRPOZ) INDEX (T TOWR_ID) INDEX (T1 TOWR_ID) INDEX (KZ KZAK_ID) INDEX D DOKF_ID) INDEX (L LEKI_IDTOWR)*/";

        /// <summary>
        /// Purchase cards of the document itself, used when no correction or sale applies. There is
        /// no previous state, so ID_OLD is the literal 0 and each POP_/AKT_ pair reads the same
        /// card column. Only cards with WSKUS = 0 are returned. The query has no POP_ILOSC-style
        /// columns, which is why its branch in DajDokumentyZakupowe does not call addScalar.
        /// </summary>
        private const string cSQL_KZAK_POZ_ALL = @"SELECT K.ID, 0 AS ID_OLD, T.BLOZ07, T.BLOZ07 AS BLOZ07_NEW, K.ILZKP AS ILOSC,  
                   K.MNOZN AS POP_MNOZN, K.MNOZN AS AKT_MNOZN,  
                   K.CZPNT AS NETTO_PRZED_RAB, K.CZPBR AS BRUTTO_PRZED_RAB,  
                   K.CZFNT AS NETTO_PO_RAB, K.CZFBR AS BRUTTO_PO_RAB,  
                   K.CZLNT AS NETTO_ZAKUP, K.ILAKT AS ILOSC_MAG,  
                   K.VATSP AS POP_VAT_SPRZ, K.VATSP AS AKT_VAT_SPRZ, 
                   K.VATZK AS POP_VAT_ZAK, K.VATZK AS AKT_VAT_ZAK,
                   K.DATWZ AS POP_DATA_WAZN, K.DATWZ AS AKT_DATA_WAZN,
                   K.WSKUS,  
                   K.WSKLO, K.WSKWS, K.DGBUF, K.MNOZN,  
                   K.SERIA AS POP_SERIA, K.SERIA AS AKT_SERIA,
                   K.ID AS IDKZAK, T.ID IDTOWR, K.SMSTR, K.CSPOC, K.CSOPC, K.NRPOZ AS LP_POZ, 
                   K.RABAT, K.RUWZG, K.RABSP, T.NAZWA T_NAZWA, L.NZWMI L_NZWMI, L.POSTC L_POSTC, L.DAWKA L_DAWKA, L.OPAKW L_OPAKW,   
                T.DGAKT T_DGAKT, T.IDCTOWR T_IDCTOWR, L.DGAKT L_DGAKT, T.KODEAN T_KODEAN, T.CRCOS T_CRCOS, T.CSBIA, K.BLOZ07 K_BLOZ7, K.DGOSZ, K.CSABR, K.DATZK, K.KDOST, K.CENUZ
             FROM 
                    KZAK K, TOWR T, LEKI L  
             WHERE 
                   K.IDFIRM = :IDFIRM  
                   AND K.IDTOWR = T.ID  
                   AND K.IDFIRM = T.IDFIRM  
                   AND L.IDFIRM = T.IDFIRM AND L.IDTOWR = T.ID  
                   AND K.IDDOKF = :IDDOKF  
                   AND K.WSKUS = 0";


        private const string cSQL_KZAK_POZ_ALL_NO_HISTR = @" AND K.WSKWS IS NULL ";
        private const string cSQL_KZAK_POZ_ALL_HISTR = " AND (K.WSKWS IS NULL OR K.WSKWS = 0 OR K.WSKLO IS NULL OR K.WSKLO = 0) ";

        private const string cSQL_KZAK_POZ_ALL_ORDER = " ORDER BY K.IDFIRM, K.IDDOKF, K.NRPOZ ";

        private const string cPLAN_KZAK_POZ_ALL_FIREBIRD = " PLAN JOIN( K INDEX (KZAK_DOKFNRPOZ), T INDEX (TOWR_ID), L INDEX (LEKI_IDTOWR)) ";
        private const string cPLAN_KZAK_POZ_ALL_ORACLE = " /*+ FIRST_ROWS INDEX (K KZAK_DOKFNRPOZ) INDEX (T TOWR_ID) INDEX (L LEKI_IDTOWR)*/ ";

        #endregion


        /// <summary>
        /// Returns the header of one non-buffered (BUFOR = 0) financial document together with the
        /// name and type flags of its definition (DEDF). FirstOrDefault yields null when no such
        /// document exists for the firm, so callers must handle null. AliasToBean needs a settable
        /// DokFInfoDto property for every alias registered below. Adding a column to the SELECT has
        /// no effect until it is also added as a scalar.
        /// </summary>
        public PrzecenaPotwierdzenieDto.DokFInfoDto PobierzDokumentFinansowy(int idFirm, int idDokF)
        {
            string sql = @"SELECT 
                    D.DATAW, D.DATAS, D.DATAP, D.IDPERS,
                    D.TYPKH, D.IDDOST, D.IDPACA, D.IDPORA, D.IDPLTN, D.IDZEWN,
                    D.SYMZR, D.SYMWW, D.WSKUS, D.IDDOKF, D.TPGEN, D.IDDEDF, D.DGBUF, D.DGUSN,
                    D.ZPCAL, D.ZPPOZ, D.ZPLFN, D.VTCAL, D.VTPOZ, D.VTLFN, D.WSKSP, D.TYPPL,
                    D.ID_PORZ, D.ID_MAGZ, D.ID_MAGC,
                    F.NAZWA, F.TPGEN AS F_TPGEN, F.TPVAT, F.TPKOR, F.WSJPK
                FROM 
                    DOKF D, DEDF F
                WHERE
                    D.IDFIRM = :IDFIRM 
                    AND F.IDFIRM = D.IDFIRM 
                    AND D.ID = :IDDOKF 
                    AND F.ID = D.IDDEDF
                    AND D.BUFOR = 0";

            // The SQL has no ORDER BY, so on Firebird the PLAN is appended at the end.
            sql = SetExecutionPlanForFirebird(sql,
                "PLAN JOIN (D INDEX (DOKF_ID), F INDEX (DEDF_ID))");
            sql = SetExecutionPlanForOracle(sql,
                "/*+ FIRST_ROWS INDEX(D DOKF_ID) INDEX (F DEDF_ID)*/");

            try
            {
                var zapytanie = Session.CreateSQLQuery(sql);
                zapytanie.SetInt32("IDFIRM", idFirm)
                         .SetInt32("IDDOKF", idDokF);
                zapytanie.AddScalar("IDPERS", NHibernateUtil.Int32)
                                        .AddScalar("TYPKH", NHibernateUtil.Int32)
                                        .AddScalar("IDDOST", NHibernateUtil.Int32)
                                        .AddScalar("IDPACA", NHibernateUtil.Int32)
                                        .AddScalar("IDPORA", NHibernateUtil.Int32)
                                        .AddScalar("TPVAT", NHibernateUtil.Int32)
                                        .AddScalar("TPKOR", NHibernateUtil.Int32)
                                        .AddScalar("WSJPK", NHibernateUtil.Int32)
                                        .AddScalar("WSKUS", NHibernateUtil.Int32)
                                        .AddScalar("TPGEN", NHibernateUtil.Int32)
                                        .AddScalar("F_TPGEN", NHibernateUtil.Int32)
                                        .AddScalar("IDPLTN", NHibernateUtil.Int32)
                                        .AddScalar("IDDOKF", NHibernateUtil.Int32)
                                        .AddScalar("IDDEDF", NHibernateUtil.Int32)
                                        .AddScalar("TYPPL", NHibernateUtil.Int32)
                                        .AddScalar("ID_PORZ", NHibernateUtil.Int32)
                                        .AddScalar("ID_MAGZ", NHibernateUtil.Int32)
                                        .AddScalar("ID_MAGC", NHibernateUtil.Int32)
                                        .AddScalar("WSKSP", NHibernateUtil.Int32)
                                        .AddScalar("IDZEWN", NHibernateUtil.Int64)
                                        .AddScalar("DATAW", NHibernateUtil.DateTime)
                                        .AddScalar("DATAS", NHibernateUtil.DateTime)
                                        .AddScalar("DATAP", NHibernateUtil.DateTime)
                                        .AddScalar("DGBUF", NHibernateUtil.DateTime)
                                        .AddScalar("DGUSN", NHibernateUtil.DateTime)
                                        .AddScalar("NAZWA", NHibernateUtil.String)
                                        .AddScalar("SYMZR", NHibernateUtil.String)
                                        .AddScalar("SYMWW", NHibernateUtil.String)
                                        .AddScalar("ZPCAL", NHibernateUtil.Double)
                                        .AddScalar("ZPPOZ", NHibernateUtil.Double)
                                        .AddScalar("ZPLFN", NHibernateUtil.Double)
                                        .AddScalar("VTCAL", NHibernateUtil.Decimal)
                                        .AddScalar("VTPOZ", NHibernateUtil.Decimal)
                                        .AddScalar("VTLFN", NHibernateUtil.Decimal)
                                        .SetResultTransformer(Transformers.AliasToBean<PrzecenaPotwierdzenieDto.DokFInfoDto>());
            // The query targets one ID, so at most one row is expected. FirstOrDefault is used to
            // turn an empty list into null rather than an exception.
            return zapytanie.List<PrzecenaPotwierdzenieDto.DokFInfoDto>().FirstOrDefault();
            }
            catch (Exception exc)
            {
                throw new DAOException("Błąd podczas pobierania danych dokumentu finansowego do potwierdzenia przeceny", exc);
            }
        }


        /// <summary>
        /// Returns the supplier-order references linked to one purchase card: PZPD links the card
        /// to an order position (ZMPZ) and an order document (ZMDF), which points to the order
        /// header (ZMNG). P.IDKZAK &lt;&gt; 0 makes a call with idKzak 0 return an empty list. Rows
        /// come highest ZMPZ ID first, so a caller reading the first element gets the position with
        /// the largest ID.
        /// </summary>
        public IList<PrzecenaPotwierdzenieDto.ZamowienieInfoFto> GetPozZamowienieInfo(int idFirm, int idKzak)
        {

            string sql = @"SELECT 
                        PZ.IDZEWN AS ZAM_POZ_IDZEWN, NZ.IDZEWN AS ZAM_NAG_IDZEWN, NZ.SYMZM AS ZAM_NAG_SYMB  
                    FROM 
                        PZPD P, ZMPZ PZ, ZMDF N, ZMNG NZ  
                   WHERE 
                        P.IDFIRM = :IDFIRM  
                        AND P.IDKZAK = :IDKZAK  
                        AND P.IDKZAK <> 0 
                        AND PZ.IDFIRM = P.IDFIRM  
                        AND PZ.ID = P.IDZMPZ  
                        AND N.IDFIRM = P.IDFIRM  
                        AND N.ID = P.IDZMDF  
                        AND NZ.IDFIRM = N.IDFIRM  
                        AND NZ.ID = N.IDZMNG  
                    ORDER BY PZ.ID DESC ";

            // This SQL ends with ORDER BY, so on Firebird the PLAN is inserted just before it,
            // where Firebird requires the clause.
            sql = SetExecutionPlanForFirebird(sql, " PLAN JOIN( P INDEX (PZPD_IDKZAK), N INDEX (ZMDF_ID), NZ INDEX (ZMNG_ID), PZ INDEX (ZMPZ_ID) ) ");
            sql = SetExecutionPlanForOracle(sql, "/*+ FIRST_ROWS INDEX (P PZPD_IDKZAK) INDEX (N ZMDF_ID) INDEX (NZ ZMNG_ID) INDEX (PZ ZMPZ_ID) */");


            try
            {
                var zapytanie = Session.CreateSQLQuery(sql);
                zapytanie.SetInt32("IDFIRM", idFirm)
                         .SetInt32("IDKZAK", idKzak);
                zapytanie.AddScalar("ZAM_POZ_IDZEWN", NHibernateUtil.String)
                                        .AddScalar("ZAM_NAG_IDZEWN", NHibernateUtil.String)
                                        .AddScalar("ZAM_NAG_SYMB", NHibernateUtil.String)
                                        .SetResultTransformer(Transformers.AliasToBean<PrzecenaPotwierdzenieDto.ZamowienieInfoFto>());
                return zapytanie.List<PrzecenaPotwierdzenieDto.ZamowienieInfoFto>();
            }
            catch (Exception exc)
            {
                throw new DAOException("Błąd podczas pobierania danych o pozycjach zamówienia do potwierdzenie przeceny", exc);
            }
        }


        /// <summary>
        /// Picks one of four position queries and the matching DTO type from the flags, with this
        /// precedence. aPoprawaKzak comes first (the KORZ base query plus the poprawa filter). Next
        /// is aIdDokfKor != 0, where aTypDokfSprz selects the SPRZ query and its absence selects
        /// the KORZ PART1 query. Then aTypDokfKorz, then aTypDokfSprz, and finally the KZAK query.
        /// lExistsExIds is only ever set to true, on the SPRZ branches; otherwise the caller's
        /// value is left as it was. aTransHistTyp does not affect the result. Rows are returned as
        /// IList&lt;object&gt; holding instances of typeList.
        /// </summary>
        public IList<object> DajDokumentyZakupowe(int idFirm, int idDokF, bool aPoprawaKzak, int aIdDokfKor, bool aTypDokfSprz, bool aTypDokfKorz, int aTransHistTyp, ref bool lExistsExIds)
        {
            string sql = null;
            Type typeList;
            if (aPoprawaKzak)
            {
                typeList = typeof(PrzecenaPotwierdzenieDto.SprzKorzPozAllResultDto);

                sql = cSQL_SPRZ_KORZ_POZ_ALL + cSQL_SPRZ_KORZ_POZ_POPRAWA + cSQL_SPRZ_KORZ_POZ_ALL_ORDER;
                sql = SetExecutionPlanForFirebird(sql, cPLAN_SPRZ_KORZ_POZ_ALL_FIREBIRD);
                sql = SetExecutionPlanForOracle(sql, cPLAN_SPRZ_KORZ_POZ_ALL_ORACLE);
            }
            else
            {
                // A non-zero correcting document ID takes priority over aTypDokfKorz. With
                // aTypDokfSprz false it uses PART1, whose T1 join supplies the pre-correction
                // product code.
                if (aIdDokfKor != 0)
                {
                    if (aTypDokfSprz)
                    {
                        typeList = typeof(PrzecenaPotwierdzenieDto.SrzPozAllResultDto);
                        sql = cSQL_SPRZ_POZ_ALL;
                        sql = SetExecutionPlanForFirebird(sql, cPLAN_SPRZ_POZ_ALL_FIREBIRD);
                        sql = SetExecutionPlanForOracle(sql, cPLAN_SPRZ_POZ_ALL_ORACLE);
                        lExistsExIds = true;
                    }
                    else
                    {
                        typeList = typeof(PrzecenaPotwierdzenieDto.SprzKorzPozPart1ResultDto);

                        sql = cSQL_KORZ_POZ_ALL_PART1 + cSQL_SPRZ_KORZ_POZ_ALL_ORDER;
                        sql = SetExecutionPlanForFirebird(sql, cPLAN_KORZ_POZ_ALL_FIREBIRD);
                        sql = SetExecutionPlanForOracle(sql, cPLAN_KORZ_POZ_ALL_ORACLE);
                    }
                }
                else if (aTypDokfKorz)
                {
                    typeList = typeof(PrzecenaPotwierdzenieDto.SprzKorzPozAllResultDto);

                    sql = cSQL_SPRZ_KORZ_POZ_ALL + cSQL_SPRZ_KORZ_POZ_ALL_ORDER;
                    sql = SetExecutionPlanForFirebird(sql, cPLAN_SPRZ_KORZ_POZ_ALL_FIREBIRD);
                    sql = SetExecutionPlanForOracle(sql, cPLAN_SPRZ_KORZ_POZ_ALL_ORACLE);
                }
                else if (aTypDokfSprz)
                {
                    typeList = typeof(PrzecenaPotwierdzenieDto.SrzPozAllResultDto);
                    sql = cSQL_SPRZ_POZ_ALL;
                    sql = SetExecutionPlanForFirebird(sql, cPLAN_SPRZ_POZ_ALL_FIREBIRD);
                    sql = SetExecutionPlanForOracle(sql, cPLAN_SPRZ_POZ_ALL_ORACLE);
                    lExistsExIds = true;
                }
                else
                {
                    typeList = typeof(PrzecenaPotwierdzenieDto.KzakPozAllResultDto);

                    sql = cSQL_KZAK_POZ_ALL;

                    // cSQL_KZAK_POZ_ALL has no ORDER BY of its own, so it is appended before the
                    // plan helpers run and they can anchor on it.
                    sql += cSQL_KZAK_POZ_ALL_ORDER;
                    sql = SetExecutionPlanForFirebird(sql, cPLAN_KZAK_POZ_ALL_FIREBIRD);
                    sql = SetExecutionPlanForOracle(sql, cPLAN_KZAK_POZ_ALL_ORACLE);

                }
            }

            try
            {
                var zapytanie = Session.CreateSQLQuery(sql);
                zapytanie.SetInt32("IDFIRM", idFirm)
                         .SetInt32("IDDOKF", idDokF);
                // These scalars are common to every branch, so each of the five SELECTs must
                // produce all of these aliases. The branch blocks below register only the extra
                // aliases that their own SELECT produces. Every registered alias must also be a
                // property of the typeList type, because AliasToBean sets properties by alias
                // name.
                zapytanie.AddScalar("ID", NHibernateUtil.Int32)
                                        .AddScalar("ID_OLD", NHibernateUtil.Int32)
                                        .AddScalar("WSKUS", NHibernateUtil.Int32)
                                        .AddScalar("LP_POZ", NHibernateUtil.Int32)
                                        .AddScalar("IDKZAK", NHibernateUtil.Int32)
                                        .AddScalar("WSKLO", NHibernateUtil.Int32)
                                        .AddScalar("WSKWS", NHibernateUtil.Int32)
                                        .AddScalar("IDTOWR", NHibernateUtil.Int32)
                                        .AddScalar("T_IDCTOWR", NHibernateUtil.Int32)
                                        .AddScalar("CSPOC", NHibernateUtil.Decimal)
                                        .AddScalar("CSOPC", NHibernateUtil.Decimal)
                                        .AddScalar("ILOSC", NHibernateUtil.Decimal)
                                        .AddScalar("ILOSC_MAG", NHibernateUtil.Decimal)
                                        .AddScalar("NETTO_PRZED_RAB", NHibernateUtil.Double)
                                        .AddScalar("BRUTTO_PRZED_RAB", NHibernateUtil.Double)
                                        .AddScalar("NETTO_PO_RAB", NHibernateUtil.Double)
                                        .AddScalar("BRUTTO_PO_RAB", NHibernateUtil.Double)
                                        .AddScalar("NETTO_ZAKUP", NHibernateUtil.Double)
                                        .AddScalar("POP_VAT_SPRZ", NHibernateUtil.Double)
                                        .AddScalar("AKT_VAT_SPRZ", NHibernateUtil.Double)
                                        .AddScalar("POP_VAT_ZAK", NHibernateUtil.Double)
                                        .AddScalar("AKT_VAT_ZAK", NHibernateUtil.Double)
                                        .AddScalar("POP_DATA_WAZN", NHibernateUtil.DateTime)
                                        .AddScalar("AKT_DATA_WAZN", NHibernateUtil.DateTime)
                                        .AddScalar("DGBUF", NHibernateUtil.DateTime)
                                        .AddScalar("DGOSZ", NHibernateUtil.DateTime)
                                        .AddScalar("DATZK", NHibernateUtil.DateTime)
                                        .AddScalar("T_DGAKT", NHibernateUtil.DateTime)
                                        .AddScalar("L_DGAKT", NHibernateUtil.DateTime)
                                        .AddScalar("POP_SERIA", NHibernateUtil.String)
                                        .AddScalar("AKT_SERIA", NHibernateUtil.String)
                                        .AddScalar("SMSTR", NHibernateUtil.String)
                                        .AddScalar("K_BLOZ7", NHibernateUtil.String)
                                        .AddScalar("KDOST", NHibernateUtil.String)
                                        .AddScalar("T_NAZWA", NHibernateUtil.String)
                                        .AddScalar("T_KODEAN", NHibernateUtil.String)
                                        .AddScalar("T_CRCOS", NHibernateUtil.String)
                                        .AddScalar("L_NZWMI", NHibernateUtil.String)
                                        .AddScalar("L_POSTC", NHibernateUtil.String)
                                        .AddScalar("L_DAWKA", NHibernateUtil.String)
                                        .AddScalar("L_OPAKW", NHibernateUtil.String)
                                        .AddScalar("BLOZ07", NHibernateUtil.String)
                                        .AddScalar("BLOZ07_NEW", NHibernateUtil.String)
                                        .AddScalar("MNOZN", NHibernateUtil.Decimal)
                                        .AddScalar("CSABR", NHibernateUtil.Double)
                                        .AddScalar("CSBIA", NHibernateUtil.Double)
                                        .AddScalar("CENUZ", NHibernateUtil.Double);

                //jeśli poprawa karty zakupowej
                if (aPoprawaKzak)
                {
                    zapytanie = zapytanie.AddScalar("POP_MNOZN", NHibernateUtil.Decimal)
                                        .AddScalar("AKT_MNOZN", NHibernateUtil.Decimal)
                                        .AddScalar("POP_NETTO_ZAKUP", NHibernateUtil.Double)
                                        .AddScalar("POP_CENA_DETAL", NHibernateUtil.Double)
                                        .AddScalar("USDTA", NHibernateUtil.DateTime)
                                        .AddScalar("USGDZ", NHibernateUtil.Int32)
                                        .AddScalar("POP_WSKUS", NHibernateUtil.Int32)
                                        .AddScalar("NEW_WSKUS", NHibernateUtil.Int32);
                    addScalar(zapytanie);

                }
                else if (aIdDokfKor != 0)
                {
                    if (aTypDokfSprz)
                    {
                        zapytanie = zapytanie.AddScalar("USDTA", NHibernateUtil.DateTime)
                                            .AddScalar("USGDZ", NHibernateUtil.Int32)
                                            .AddScalar("IDSPRZ", NHibernateUtil.Int32)
                                            .AddScalar("IDDOKF", NHibernateUtil.Int32)
                                            .AddScalar("OSZID", NHibernateUtil.String);
                        addScalar(zapytanie);
                    }
                    else
                    {
                        zapytanie = zapytanie.AddScalar("POP_MNOZN", NHibernateUtil.Decimal)
                                            .AddScalar("AKT_MNOZN", NHibernateUtil.Decimal)
                                            .AddScalar("POP_NETTO_ZAKUP", NHibernateUtil.Double)
                                            .AddScalar("POP_CENA_DETAL", NHibernateUtil.Double)
                                            .AddScalar("RABAT", NHibernateUtil.Decimal)
                                            .AddScalar("RUWZG", NHibernateUtil.Int32)
                                            .AddScalar("RABSP", NHibernateUtil.Decimal);
                        addScalar(zapytanie);
                    }
                }
                else if (aTypDokfKorz)
                {
                    zapytanie = zapytanie.AddScalar("POP_MNOZN", NHibernateUtil.Decimal)
                                        .AddScalar("AKT_MNOZN", NHibernateUtil.Decimal)
                                        .AddScalar("POP_NETTO_ZAKUP", NHibernateUtil.Double)
                                        .AddScalar("POP_CENA_DETAL", NHibernateUtil.Double)
                                        .AddScalar("USDTA", NHibernateUtil.DateTime)
                                        .AddScalar("USGDZ", NHibernateUtil.Int32)
                                        .AddScalar("POP_WSKUS", NHibernateUtil.Int32)
                                        .AddScalar("NEW_WSKUS", NHibernateUtil.Int32);
                    addScalar(zapytanie);
                }
                else if (aTypDokfSprz)
                {
                    zapytanie = zapytanie.AddScalar("USDTA", NHibernateUtil.DateTime)
                                        .AddScalar("USGDZ", NHibernateUtil.Int32)
                                        .AddScalar("IDSPRZ", NHibernateUtil.Int32)
                                        .AddScalar("IDDOKF", NHibernateUtil.Int32)
                                        .AddScalar("OSZID", NHibernateUtil.String);
                    addScalar(zapytanie);
                }
                else
                {
                    // The KZAK query has no previous or current quantity or price pairs beyond the
                    // multiplier, so addScalar is not called here. RABAT, RUWZG and RABSP come
                    // from the card itself.
                    zapytanie = zapytanie.AddScalar("POP_MNOZN", NHibernateUtil.Decimal)
                                        .AddScalar("AKT_MNOZN", NHibernateUtil.Decimal)
                                        .AddScalar("RABAT", NHibernateUtil.Decimal)
                                        .AddScalar("RUWZG", NHibernateUtil.Int32)
                                        .AddScalar("RABSP", NHibernateUtil.Decimal);
                }
                // The type is only known at run time, so the non-generic AliasToBean(Type)
                // overload is used.
                zapytanie.SetResultTransformer(Transformers.AliasToBean(typeList));

                return zapytanie.List<object>();
            }
            catch (Exception exc)
            {
                throw new DAOException("Błąd podczas pobierania danych zakupowych do potwierdzenie przeceny", exc);
            }
        }

        /// <summary>
        /// Registers the previous and current quantity and price aliases shared by the KORZ, PART1
        /// and SPRZ SELECTs. Callers must already have chosen one of those queries. Calling it for
        /// the KZAK query would register aliases that query lacks.
        /// </summary>
        private void addScalar(NHibernate.ISQLQuery zapytanie)
        {
            zapytanie.AddScalar("POP_ILOSC", NHibernateUtil.Decimal)
                           .AddScalar("AKT_ILOSC", NHibernateUtil.Decimal)
                           .AddScalar("POP_ILOSC_MAG", NHibernateUtil.Decimal)
                           .AddScalar("AKT_ILOSC_MAG", NHibernateUtil.Decimal)
                           .AddScalar("POP_NETTO_PRZED_RAB", NHibernateUtil.Double)
                           .AddScalar("POP_BRUTTO_PRZED_RAB", NHibernateUtil.Double)
                           .AddScalar("POP_NETTO_PO_RAB", NHibernateUtil.Double)
                           .AddScalar("POP_BRUTTO_PO_RAB", NHibernateUtil.Double)
                           .AddScalar("AKT_NETTO_ZAKUP", NHibernateUtil.Double)
                           .AddScalar("AKT_CENA_DETAL", NHibernateUtil.Double);
        }


        /// <summary>
        /// Returns the retail prices (CSABR) and internet prices (CSBIA) of the active purchase
        /// cards for one product code. Active means non-buffered, non-empty, WSKUS not 1, and with
        /// no expiry date or one on or after today. An empty or null aBloz returns null before any
        /// query runs. When no card matches, the result is a one-element list holding cenaDomyslna
        /// with an internet price of 0. For example, cenaDomyslna 12.5 with no cards gives
        /// [{CenaBrutto 12.5, CenaBruttoInternet 0}].
        /// </summary>
        public List<PrzecenaPotwierdzenieDto.CenyPojOpakDto> DajCenePojedynczegoOpakowania(int idFirm, string aBloz, int aPobieraniePartiZak, double cenaDomyslna = 0)
        {
            if (string.IsNullOrEmpty(aBloz)) return null;

            string sql = @"
                 SELECT 
                    K.CSABR, T.CSBIA
                 FROM 
                    TOWR T, KZAK K
                WHERE 
                    T.IDFIRM = :IDFIRM AND T.BLOZ07 = :BLOZ
                    AND K.IDFIRM = T.IDFIRM AND K.IDTOWR = T.ID
                    AND K.BUFOR = 0 AND K.EMPTY = 0  AND K.WSKUS <> 1
                    AND (K.DATWZ IS NULL OR K.DATWZ >= :DATWZ)";

            // aPobieraniePartiZak 1 orders by purchase date and 2 by expiry date. Any other value
            // adds no ORDER BY, so row order is left to the database. On Firebird the PLAN then
            // goes at the end instead of before an ORDER BY.
            switch (aPobieraniePartiZak)
            {
                case 1:
                    sql += " ORDER BY K.DATZK ";

                    break;
                case 2:
                    sql += " ORDER BY K.DATWZ ";
                    break;
            }

            sql = SetExecutionPlanForFirebird(sql, " PLAN JOIN( T INDEX (TOWR_BL07), K INDEX (KZAK_IDTOWR_EMPTY) ) ");
            sql = SetExecutionPlanForOracle(sql, "/*+ FIRST_ROWS INDEX (T TOWR_BL07) INDEX (K KZAK_IDTOWR_EMPTY) */");

            try
            {
                var zapytanie = Session.CreateSQLQuery(sql);
                zapytanie.SetInt32("IDFIRM", idFirm)
                         .SetString("BLOZ", aBloz)
                         .SetDateTime("DATWZ", DateTime.Today);
                zapytanie.AddScalar("CSABR", NHibernateUtil.Double)
                                        .AddScalar("CSBIA", NHibernateUtil.Double)
                                        .SetResultTransformer(Transformers.AliasToBean<PrzecenaPotwierdzenieDto.CenyPojOpak>());
                var wynikQ = zapytanie.List<PrzecenaPotwierdzenieDto.CenyPojOpak>();

                if (wynikQ.Any())
                {
                    // Each card row is projected into the DTO with Polish property names. One
                    // entry is returned per matching card, in query order.
                    return wynikQ.ToList().Select(x => new PrzecenaPotwierdzenieDto.CenyPojOpakDto
                    {
                        CenaBrutto = x.CSABR,
                        CenaBruttoInternet = x.CSBIA
                    }).ToList();
                }
                else
                {
                    return new List<PrzecenaPotwierdzenieDto.CenyPojOpakDto>
                    {
                        new PrzecenaPotwierdzenieDto.CenyPojOpakDto
                        {   CenaBrutto = cenaDomyslna,
                            CenaBruttoInternet = 0
                        }
                    };
                }
            }
            catch (Exception exc)
            {
                throw new DAOException("Błąd podczas pobierania danych o opakowaniu do potwierdzenie przeceny", exc);
            }
        }


        /// <summary>
        /// Returns product and drug details for one product code from the OSZB register rows with
        /// RODZR 7. OPRAKT is the IDPERS of the HSTW history row with the highest ID for that
        /// product, or null when the product has no history. One row comes back per matching OSZB,
        /// TOWR and LEKI combination.
        /// </summary>
        public IList<PrzecenaPotwierdzenieDto.TowarInfoDto> DajInformacjeOTowarach(int idFirm, string bloz)
        {
            string sql = @"
                  SELECT
                       B.BLOZ7 AS BLOZ7, B.WSKZA, B.OPRZA, B.DGUZA, B.CRCZA,
                       T.KODEAN AS T_KODEAN, T.ID IDTOWR, T.NAZWA AS A_NAZWA, L.NZWMI AS L_NZWMI, L.POSTC AS L_POSTC, L.DAWKA AS L_DAWKA, L.OPAKW AS L_OPAKW,
                        T.CRCOS,
                        (SELECT H.IDPERS FROM HSTW H WHERE H.IDTOWR = T.ID and H.ID = (SELECT MAX(H1.ID) FROM HSTW H1 WHERE H1.IDTOWR = T.ID AND H1.IDFIRM = T.IDFIRM)) AS OPRAKT
                  FROM 
                        OSZB B, TOWR T, LEKI L
                  WHERE
                        B.IDFIRM = :IDFIRM
                        AND B.RODZR = 7
                        AND B.BLOZ7 = :BLOZ
                        AND T.IDFIRM = B.IDFIRM
                        AND T.BLOZ07 = B.BLOZ7
                        AND L.IDFIRM = T.IDFIRM
                        AND L.IDTOWR = T.ID";
            sql = SetExecutionPlanForFirebird(sql, " PLAN JOIN( T INDEX (TOWR_BL07), L INDEX (LEKI_IDTOWR), B INDEX (OSZB_BLOZ7) ) ");
            // SetExecutionPlanForOracle replaces every "SELECT", so this hint is also inserted
            // after both nested SELECTs of the OPRAKT subquery, not only the outer one.
            sql = SetExecutionPlanForOracle(sql, "/*+ FIRST_ROWS INDEX (T TOWR_BL07) INDEX (K LEKI_IDTOWR) INDEX (B OSZB_BLOZ7)*/");

            try
            {
                var zapytanie = Session.CreateSQLQuery(sql);
                zapytanie.SetInt32("IDFIRM", idFirm)
                         .SetString("BLOZ", bloz);
                zapytanie.AddScalar("IDTOWR", NHibernateUtil.Int32)
                                        .AddScalar("OPRAKT", NHibernateUtil.Int32)
                                        .AddScalar("WSKZA", NHibernateUtil.Int32)
                                        .AddScalar("OPRZA", NHibernateUtil.Int32)
                                        .AddScalar("DGUZA", NHibernateUtil.DateTime)
                                        .AddScalar("A_NAZWA", NHibernateUtil.String)
                                        .AddScalar("CRCOS", NHibernateUtil.String)
                                        .AddScalar("T_KODEAN", NHibernateUtil.String)
                                        .AddScalar("L_NZWMI", NHibernateUtil.String)
                                        .AddScalar("L_POSTC", NHibernateUtil.String)
                                        .AddScalar("L_DAWKA", NHibernateUtil.String)
                                        .AddScalar("L_OPAKW", NHibernateUtil.String)
                                        .AddScalar("BLOZ7", NHibernateUtil.String)
                                        .AddScalar("CRCZA", NHibernateUtil.String)
                                        .SetResultTransformer(Transformers.AliasToBean<PrzecenaPotwierdzenieDto.TowarInfoDto>());
                return zapytanie.List<PrzecenaPotwierdzenieDto.TowarInfoDto>();
            }
            catch (Exception exc)
            {
                throw new DAOException("Błąd podczas pobierania danych o towarach do potwierdzenie przeceny", exc);
            }
        }

        /// <summary>
        /// Adds a Firebird PLAN clause only when NHibernateHelper.TypBazy is Firebird, and returns
        /// the SQL unchanged for other databases. Firebird expects PLAN before ORDER BY, so when
        /// ORDER BY is present the plan is spliced in front of it. For example, "... WHERE X ORDER
        /// BY A" becomes "... WHERE X  PLAN (...) ORDER BY  A". Replace affects every occurrence of
        /// "ORDER BY". The check is case-sensitive, so a lowercase "order by" gets the plan
        /// appended at the end.
        /// </summary>
        private string SetExecutionPlanForFirebird(string sqlString, string planQuery)
        {
            if (NHibernateHelper.TypBazy == TypBazyDanychAgenta.Firebird)
            {
                if (sqlString.Contains("ORDER BY"))
                {
                    sqlString = sqlString.Replace("ORDER BY", " " + planQuery + " ORDER BY ");
                }
                else
                {
                    sqlString = sqlString + " " + planQuery + " ";
                }
            }
            return sqlString;
        }

        private string SetExecutionPlanForOracle(string sqlString, string planQuery)
        {
            sqlString = sqlString.Replace("SELECT", "SELECT " + planQuery + " ");
            return sqlString;
        }

        /// <summary>
        /// Saves a price-change header in its own transaction. It first sets WSKUS to 1 on every
        /// stored header of the same firm with the same IDZEWN, then saves nagl. The lookup runs
        /// before nagl is saved, so a new header is not among the rows it flags. Any failure rolls
        /// back both the flags and the save, and the error is wrapped with the
        /// Bledy.BladZapisuPrzeceny message.
        /// </summary>
        public void DodajPrzecene(EPrzecenaNaglowek nagl)
        {
            using (ITransaction tran = Session.BeginTransaction())
            {
                try
                {
                    //z poprzednich przeceny zmieniamy status na 1
                    var listaDoZmiany = Session.Query<EPrzecenaNaglowek>().Where(w => w.IDZEWN == nagl.IDZEWN && w.IDFIRM == nagl.IDFIRM).ToList();
                    foreach (var doZmiany in listaDoZmiany)
                    {
                        doZmiany.WSKUS = 1;
                        Session.Update(doZmiany);
                    }
                    Session.SaveOrUpdate(nagl);
                    tran.Commit();
                }
                catch (Exception exc)
                {
                    tran.Rollback();
                    throw new DAOException(Bledy.BladZapisuPrzeceny, exc);
                }
            }
        }
                
        /// <summary>
        /// Returns an unexecuted firm-filtered query. Callers compose further filters or
        /// projections, and the SQL runs only when the result is enumerated, while the Session is
        /// still open.
        /// </summary>
        public IQueryable<EPrzecenaNaglowek> GetPrzecenaNaglowekIQ(int idFirm)
        {
            return Session.Query<EPrzecenaNaglowek>().Where(w => w.IDFIRM == idFirm);
        }
        public IQueryable<EPrzecenaPozycja> GetPrzecenaPozycjeIQ(int idFirm)
        {
            return Session.Query<EPrzecenaPozycja>().Where(w => w.IDFIRM == idFirm);
        }

        /// <summary>
        /// Loads a document definition by primary key through Session.Get, which returns null when
        /// no row has that ID.
        /// </summary>
        public EDefDokFinansowego DajDefinicjeDokumentu(int aID)
        {
            return Session.Get<EDefDokFinansowego>(aID);
        }

        public IQueryable<ELeki> GetLeki(int idFirm)
        {
            return Session.Query<ELeki>().Where(w => w.IDFIRM == idFirm);
        }

        /// <summary>
        /// Returns the positions of one price-change header (CPPZ rows for IDCPNG). With
        /// idTowrNotZero true it returns those already linked to a product. With false it returns
        /// those with IDTOWR 0, the column that UpdatePrzecenaPoz sets.
        /// </summary>
        public IList<PrzecenaPozycjeDto> GetPrzecenaPozycjeNaglowka(int idFirm, int idCpng, bool idTowrNotZero)
        {
            string sql = @"SELECT ID, IDTOWR, IDCTOWR, BLOZ7
                           FROM CPPZ
                           WHERE IDFIRM = :IDFIRM AND IDCPNG = :IDCPNG ";
            if (idTowrNotZero)
            {
                sql += " AND IDTOWR <> 0";
            }
            else
            {
                sql += " AND IDTOWR = 0";
            }

            sql = SetExecutionPlanForFirebird(sql, " PLAN (CPPZ INDEX (CPPZ_IDCPNG)) ");
            sql = SetExecutionPlanForOracle(sql, "/*+ FIRST_ROWS INDEX(CPPZ CPPZ_IDCPNG)  */");

            try
            {
                var zapytanie = Session.CreateSQLQuery(sql);
                zapytanie.SetInt32("IDFIRM", idFirm)
                         .SetInt32("IDCPNG", idCpng);
                zapytanie.AddScalar("ID", NHibernateUtil.Int32)
                                       .AddScalar("IDTOWR", NHibernateUtil.Int32)
                                       .AddScalar("IDCTOWR", NHibernateUtil.Int32)
                                       .AddScalar("BLOZ7", NHibernateUtil.String)
                                       .SetResultTransformer(Transformers.AliasToBean<PrzecenaPozycjeDto>());
                return zapytanie.List<PrzecenaPozycjeDto>();
            }
            catch (Exception exc)
            {
                throw new DAOException("Błąd podczas pobierania danych pozycji przeceny", exc);
            }
        }

        /// <summary>
        /// Sets the status of a price-change header. ILPRB is written only when ilProb is given.
        /// For example, status 2 with ilProb 3 builds "UPDATE CPNG SET STATS = :STATS, ILPRB =
        /// :ILPRB  WHERE ...". With ilProb null, ILPRB keeps its stored value. Runs in the caller's
        /// transaction, if any.
        /// </summary>
        public void UpdatePrzecenaStatus(int idFirm, int idNagl, int status, int? ilProb = null)
        {
            string sql = @"UPDATE CPNG SET STATS = :STATS";
            if (ilProb != null) 
	           sql += ", ILPRB = :ILPRB ";

            sql += " WHERE IDFIRM = :IDFIRM AND ID = :ID";

            try
            {
                var zapytanie =  Session.CreateSQLQuery(sql)
                                        .SetParameter("STATS", status)
                                        .SetParameter("IDFIRM", idFirm)
                                        .SetParameter("ID", idNagl);
                // The ILPRB parameter must be bound only when it was added to the SQL above. The
                // two null checks have to stay in step.
                if (ilProb != null)
	                zapytanie = zapytanie.SetParameter("ILPRB", ilProb);

	               zapytanie.ExecuteUpdate();
            }
            catch (Exception exc)
            {
                throw new DAOException("Błąd podczas aktualizacji statusu przeceny", exc);
            }
        }

        /// <summary>
        /// Links one price-change position to a product by writing its IDTOWR. It is executed
        /// immediately as native SQL, not through an entity, so loaded EPrzecenaPozycja instances
        /// in the session are not refreshed.
        /// </summary>
        public void UpdatePrzecenaPoz(int idFirm, int idPoz, int idTowr)
        {
            string sql = @"UPDATE CPPZ 
                  SET IDTOWR = :IDTOWR
                  WHERE IDFIRM = :IDFIRM AND ID = :ID ";

            try
            {
                Session.CreateSQLQuery(sql)
                    .SetParameter("IDTOWR", idTowr)
                    .SetParameter("IDFIRM", idFirm)
                    .SetParameter("ID", idPoz)
                    .ExecuteUpdate();
            }
            catch (Exception exc)
            {
                throw new DAOException("Błąd podczas aktualizacji pozycji przeceny", exc);
            }
        }


        /// <summary>
        /// Saves the document and then each amount row separately: ID 0 is treated as new and
        /// inserted, and any other ID is updated. No transaction is opened here, so atomicity
        /// depends on the caller. A null Kwoty collection skips the amounts.
        /// </summary>
        public void ZapiszDokFin(EDokFinansowy dokf)
        {
            Session.SaveOrUpdate(dokf);
            if (dokf.Kwoty != null)
            {
                foreach (EDokFinansoweKwoty kwota in dokf.Kwoty)
                {
                    if (kwota.ID == 0)
                        Session.Save(kwota);
                    else
                        Session.Update(kwota);
                }
            }
        }

        public void DodajKorekteZak(EKorektaZakupu korz)
        {
            Session.SaveOrUpdate(korz);
        }


        /// <summary>
        /// Writes the new retail price, sale VAT, CSPRZ and the price-change number NCPNG onto one
        /// purchase card. NCPNG is the value GetKartyZakupuPrzeceny compares, so after this update
        /// a card with NCPNG equal to the header's IDZEWN is no longer below it in whole-card mode.
        /// </summary>
        public void UpdateKzakPrzecena(int idFirm, int idKzak, double csabr, double vatsp, double? csprz, double? ncpng)
        {
            string sql = @"UPDATE KZAK 
                  SET CSABR = :CSABR, CSPRZ = :CSPRZ, NCPNG = :NCPNG, VATSP = :VATSP
                  WHERE IDFIRM = :IDFIRM AND ID = :ID ";

            try
            {
                Session.CreateSQLQuery(sql)
                    .SetParameter("CSABR", csabr)
                    .SetParameter("CSPRZ", csprz)
                    .SetParameter("NCPNG", ncpng)
                    .SetParameter("VATSP", vatsp)
                    .SetParameter("IDFIRM", idFirm)
                    .SetParameter("ID", idKzak)
                    .ExecuteUpdate();
            }
            catch (Exception exc)
            {
                throw new DAOException("Błąd podczas aktualizacji karty zakupowej podczas przetwarzania przeceny", exc);
            }

        }

        /// <summary>
        /// Returns the purchase cards a price change applies to: non-buffered, non-empty, with a
        /// product, ID not 0 and WSKUS not 1, joined to the header N and its positions C.
        /// nieZmienCenAI additionally drops cards whose NRREZ is not blank. The two modes differ in
        /// how cards are chosen and which NCPNG values pass.
        /// </summary>
        public IList<KartaZakupuPrzecenyDto> GetKartyZakupuPrzeceny(int idFirm, int idCpng, int nrPrzeceny, bool czyPrzecenaCalejKart, bool nieZmienCenAI)
        {
            string sql = @"SELECT K.BUFOR, K.CSABR, K.CSBIA, K.CSPRZ, K.CZFBR, K.CZFNT,
                  K.CZLBR, K.CZLNT, K.CZPBR, K.CZPNT, K.CZPRB, K.CZPRN, K.DATWZ,
                  K.DATZK, K.DGBUF, K.DGUSN, K.IDFIRM, K.IDTOWR, K.ILAKT, K.ILOWS,
                  K.ILZKL, K.ILZKP, K.KODKR, K.MNOZN, K.PKWIU, K.SERIA, K.STNKR,
                  K.VATSP, K.VATZK, K.CZLNT, K.WSKUS, K.WSRDC, K.ID, K.ILZDD,
                  K.DTWDD, K.SERDD, K.CBFDD, K.CNFDD, K.CBPDD, K.CNPDD, K.VATDD,
                  K.IDMSKL, K.POLKA, K.WSKOR, K.ID_MAGC,
                  T.NAZWA, T.NRTOW, T.BLOZ07, T.CENAD, 
                  C.TYPPR, C.WRTSC, C.SPLMR, C.VATSP as C_VATSP, C.OPVAT,
                  N.BPPWK, N.IDCZANG, N.PRCEN
                  FROM KZAK K, TOWR T, CPPZ C, CPNG N
                  WHERE K.IDFIRM  = :IDFIRM
                  AND N.IDFIRM = C.IDFIRM AND N.ID = C.IDCPNG
                  AND K.IDFIRM  = T.IDFIRM AND K.IDTOWR  = T.ID 
                  AND N.ID = :IDCPNG
                  AND K.ID <> 0 AND K.WSKUS <> 1
                  AND K.BUFOR = 0
                  AND K.IDTOWR <> 0 
                  AND K.EMPTY = 0";
            // COALESCE maps NULL to a single space, so both NULL and ' ' count as blank and are
            // kept.
            if (nieZmienCenAI)
                sql += " AND COALESCE(K.NRREZ, ' ') = ' '";

            // In whole-card mode any card passes whose NCPNG (NULL read as 0) is below the
            // header's IDZEWN. With IDZEWN 5, NCPNG NULL or 4 passes and 5 does not. In position
            // mode the card's product must appear in CPPZ and NCPNG must be at most nrPrzeceny, so
            // with nrPrzeceny 5 an NCPNG of 5 still passes.
            if (czyPrzecenaCalejKart)
            {
                sql += " AND T.ID <> 0 AND COALESCE(K.NCPNG, 0) < N.IDZEWN ";
                sql = SetExecutionPlanForFirebird(sql, " PLAN (K INDEX (KZAK_IDTOWR_EMPTY), T INDEX (TOWR_ID), N INDEX (CPNG_IDZEWN), C INDEX (CPPZ_IDCPNG)) ");
                sql = SetExecutionPlanForOracle(sql, "/*+ FIRST_ROWS INDEX(K KZAK_IDTOWR_EMPTY) INDEX (T TOWR_ID) INDEX (N CPNG_IDZEWN) INDEX (C CPPZ_IDCPNG) */");
            }
            else
            {
                sql += " AND C.IDFIRM = T.IDFIRM AND C.IDTOWR = T.ID AND T.ID <> 0 AND COALESCE(K.NCPNG, 0) <= :NrPrzeceny";
                sql = SetExecutionPlanForFirebird(sql, " PLAN (K INDEX (KZAK_IDTOWR_EMPTY), T INDEX (TOWR_ID), N INDEX (CPNG_ID), C INDEX (CPPZ_IDCPNG)) ");
                sql = SetExecutionPlanForOracle(sql, "/*+ FIRST_ROWS INDEX(K KZAK_IDTOWR_EMPTY) INDEX (T TOWR_ID) INDEX (N CPNG_ID) INDEX (C CPPZ_IDCPNG) */");
            }

            // ORDER BY is appended after the plan helpers ran, so on Firebird the PLAN already
            // sits at the end and ORDER BY follows it as required.
            sql += " ORDER BY K.IDFIRM, K.IDTOWR, K.ID";

            try
            {
                var zapytanie = Session.CreateSQLQuery(sql);
                zapytanie.SetInt32("IDFIRM", idFirm)
                    .SetInt32("IDCPNG", idCpng);
                // :NrPrzeceny exists only in the position-mode SQL. Binding it in whole-card mode
                // would name a parameter the query does not have.
                if (!czyPrzecenaCalejKart)
                {
                    zapytanie.SetInt32("NrPrzeceny", nrPrzeceny);
                }
                zapytanie.AddScalar("ID", NHibernateUtil.Int32)
                .AddScalar("IDTOWR", NHibernateUtil.Int32)
                .AddScalar("IDMSKL", NHibernateUtil.Int32)
                .AddScalar("WSKOR", NHibernateUtil.Int32)
                .AddScalar("ILZKP", NHibernateUtil.Double)
                .AddScalar("ILZKL", NHibernateUtil.Double)
                .AddScalar("ILAKT", NHibernateUtil.Double)
                .AddScalar("MNOZN", NHibernateUtil.Double)
                .AddScalar("CZPNT", NHibernateUtil.Double)
                .AddScalar("CZPRB", NHibernateUtil.Double)
                .AddScalar("CZPBR", NHibernateUtil.Double)
                .AddScalar("CZPRN", NHibernateUtil.Double)
                .AddScalar("CZFNT", NHibernateUtil.Double)
                .AddScalar("CZFBR", NHibernateUtil.Double)
                .AddScalar("CZLNT", NHibernateUtil.Double)
                .AddScalar("CZLBR", NHibernateUtil.Double)
                .AddScalar("WSRDC", NHibernateUtil.Int32)
                .AddScalar("CSABR", NHibernateUtil.Double)
                .AddScalar("CSBIA", NHibernateUtil.Double)
                .AddScalar("VATZK", NHibernateUtil.Double)
                .AddScalar("VATSP", NHibernateUtil.Double)
                .AddScalar("DATWZ", NHibernateUtil.DateTime)
                .AddScalar("SERIA", NHibernateUtil.String)
                .AddScalar("STNKR", NHibernateUtil.String)
                .AddScalar("KODKR", NHibernateUtil.String)
                .AddScalar("PKWIU", NHibernateUtil.String)
                .AddScalar("BUFOR", NHibernateUtil.Int32)
                .AddScalar("DATZK", NHibernateUtil.DateTime)
                .AddScalar("POLKA", NHibernateUtil.String)
                .AddScalar("WSKUS", NHibernateUtil.Int32)
                .AddScalar("DGUSN", NHibernateUtil.DateTime)
                .AddScalar("DGBUF", NHibernateUtil.DateTime)
                .AddScalar("ILOWS", NHibernateUtil.Double)
                .AddScalar("CSPRZ", NHibernateUtil.Double)
                .AddScalar("CSPRZ", NHibernateUtil.Double)
                .AddScalar("ILZDD", NHibernateUtil.Double)
                .AddScalar("CNPDD", NHibernateUtil.Double)
                .AddScalar("CBPDD", NHibernateUtil.Double)
                .AddScalar("CNFDD", NHibernateUtil.Double)
                .AddScalar("CBFDD", NHibernateUtil.Double)
                .AddScalar("VATDD", NHibernateUtil.Double)
                .AddScalar("DTWDD", NHibernateUtil.DateTime)
                .AddScalar("SERDD", NHibernateUtil.String)
                .AddScalar("ID_MAGC", NHibernateUtil.Int32)
                .AddScalar("NAZWA", NHibernateUtil.String)
                .AddScalar("NRTOW", NHibernateUtil.Int32)
                .AddScalar("BLOZ07", NHibernateUtil.String)
                .AddScalar("CENAD", NHibernateUtil.Double)
                .AddScalar("TYPPR", NHibernateUtil.Int32)
                .AddScalar("WRTSC", NHibernateUtil.Double)
                .AddScalar("SPLMR", NHibernateUtil.Int32)
                .AddScalar("C_VATSP", NHibernateUtil.Double)
                .AddScalar("OPVAT", NHibernateUtil.Double)
                .AddScalar("BPPWK", NHibernateUtil.Int32)
                .AddScalar("IDCZANG", NHibernateUtil.Int32)
                .AddScalar("PRCEN", NHibernateUtil.Int32)
                .SetResultTransformer(Transformers.AliasToBean<KartaZakupuPrzecenyDto>());
            return zapytanie.List<KartaZakupuPrzecenyDto>();
            }
	        catch (Exception exc)
	        {
		        throw new DAOException("Błąd pobierania kart zakupowych podczas przetwarzania przeceny", exc);
	        }
        }

        /// <summary>
        /// Returns the stock, quantity, series and net purchase price of the active purchase cards
        /// (WSKUS 0, BUFOR 0, EMPTY 0) for one product in one warehouse (ID_MAGC). A NULL ILOWS is
        /// returned as 0.
        /// </summary>
        public IList<KartyZakupoweDTO.IloscWartSeriaIDKZakDTO> DajIloscWartSeriaIDKZak(int idfirm, int idTowar, int idMag)
        {
            // The Oracle hint is written inline after the lowercase select instead of through
            // SetExecutionPlanForOracle. On Firebird the hint is only a comment.
            string sql = @" select " +
                " /*+ FIRST_ROWS INDEX(KZAK KZAK_MAGCTOWR)*/" +
                " id, ilakt, coalesce(ilows, 0) as ilows, stnkr, seria, czlnt " +
                " from kzak " +
                " where idfirm = :IDFIRM" +
                " and idtowr = :IDTOWR " +
                " and wskus = 0 and bufor = 0 and empty = 0 and id_magc = :IDMAGZ ";

            // There is no ORDER BY, so the Firebird PLAN is appended directly at the end of the
            // statement.
            if (NHibernateHelper.TypBazy == TypBazyDanychAgenta.Firebird)
            {
                sql += "PLAN JOIN (KZAK INDEX (KZAK_MAGCTOWR))";
            }

            try
            {
                var zap = this.Session.CreateSQLQuery(sql);
                zap.SetInt32("IDFIRM", idfirm)
                   .SetInt32("IDTOWR", idTowar)
                   .SetInt32("IDMAGZ", idMag);
                zap.AddScalar("ID", NHibernateUtil.Int32)
                                .AddScalar("ILAKT", NHibernateUtil.Double)
                                .AddScalar("ILOWS", NHibernateUtil.Double)
                                .AddScalar("CZLNT", NHibernateUtil.Double)
                                .AddScalar("STNKR", NHibernateUtil.String)
                                .AddScalar("SERIA", NHibernateUtil.String)
                                .SetResultTransformer(Transformers.AliasToBean<KartyZakupoweDTO.IloscWartSeriaIDKZakDTO>());
                return zap.List<KartyZakupoweDTO.IloscWartSeriaIDKZakDTO>();
            }
            catch (Exception exc)
            {
                throw new DAOException("Błąd podczas pobierania danych kart zakupowych", exc);
            }
        }



        /// <summary>
        /// Gives a document a new internal symbol in one transaction. It reads the ENumr counter
        /// row for this firm and ident, takes Nrkol + 1 (or 1 when no row exists), saves the
        /// counter, and writes "number/current year" into DOKF.SYMWW. For example, Nrkol 41 gives
        /// SYMWW "42/" followed by the current year. The counter is not reset per year; only the
        /// year suffix changes. A failure rolls back both the counter and the symbol.
        /// </summary>
        public void UpdateSymbolWewnDokf(int idFirm, int idDokPrzeceny)
        {
            using (ITransaction tran = Session.BeginTransaction())
            {
                try
                {
                    DateTime dt = DateTime.Now;
                    var ident = "D0000021";

                    var numr = Session.Query<ENumr>().Where(x => x.Idfirm == idFirm && x.Ident == ident).FirstOrDefault();
                    Int32 result = 1;
                    // A row found with ID 0 is treated like no row, so a new counter entry
                    // starting at 1 is saved instead.
                    if (numr != null && numr.ID > 0)
                    {
                        result = numr.Nrkol + 1;
                        numr.Idpers = 0;
                        numr.Dataz = dt.Date;
                        numr.Timez = dt.TimeToInt_AOW();
                        numr.Nrstn = 1;
                        numr.Nrkol = result;
                        DodajAktualizujNumr(numr);
                    }
                    else
                    {
                        var numrDodaj = new ENumr { Idfirm = idFirm, Idpers = 0, Ident = ident, Nrkol = result, Dataz = dt.Date, Timez = dt.TimeToInt_AOW(), Nrstn = 1, Idpora = 0, Dtmsc = 0, Dtrok = 0 };
                        DodajAktualizujNumr(numrDodaj);
                    }

                    // The number is taken from the counter inside the same transaction before DOKF
                    // is updated, so a rollback also returns the counter to its previous value.
                    string symwwtmp = result.ToString() + "/" + dt.Year.ToString();
                    string sql = @"UPDATE DOKF
                      SET SYMWW = :SYMWW
                      WHERE IDFIRM = :IDFIRM AND ID = :ID ";

                    Session.CreateSQLQuery(sql)
                        .SetParameter("IDFIRM", idFirm)
                        .SetParameter("ID", idDokPrzeceny)
                        .SetParameter("SYMWW", symwwtmp)
                        .ExecuteUpdate();

                    tran.Commit();
                }
                catch (Exception exc)
                {
                    tran.Rollback();
                    throw new DAOException("Błąd podczas aktualizacji symbolu wewn karty zakupowej podczas przetwarzania przeceny", exc);
                }
            }
        }

        /// <summary>
        /// Saves or updates the counter entity and returns its ID, which is assigned by the save
        /// for a new entity. Exceptions propagate to the caller's transaction handling.
        /// </summary>
        private int DodajAktualizujNumr(ENumr numr)
        {
            try
            {
                Session.SaveOrUpdate(numr);
                return numr.ID;
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }


    }
}
