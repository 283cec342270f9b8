using System;
using System.Collections.Generic;
using System.Linq;
namespace Wspolny.DAL
{
    /// <summary>
    /// Parameter codes and fixed numeric or string codes shared across the system; the values are
    /// stored in the database, so they must not change.
    /// </summary>
    public static class ParametryAOW
    {
        #region Static codes-parameters

        /// <summary>
        /// Seven-digit empty catalogue code, matching the seven characters of the KOD07 and BLOZ7
        /// fields.
        /// </summary>
        public static string cPustyBloz7 = "0000000";
        /// <summary>
        /// Set once, when the class is first used, to the current time at that moment, not to a
        /// fixed constant.
        /// </summary>
        public static DateTime cPAR_00_DataGenStanuMagOPH = DateTime.Now;

        #endregion

        #region Static nested classes

        /// <summary>
        /// Sale line types; the compounded and homeopathic items each come as a header type (80,
        /// 81) and a component type (50, 51).
        /// </summary>
        public static class TypSprzedazy
        {
            public const int cSprzTypSpNormalna = 0;
            public const int cSprzTypSpZmniejszZaplaty = 21;
            public const int cSprzTypSpOplataNocna = 22;
            public const int cSprzTypSpZaliczka = 23;
            public const int cSprzTypSpZaliczkaFisk = 24;
            public const int cSprzTypSpKorZaliczkiFisk = 25;

            public const int cSprzTypSpSkladnikRobionego = 50;
            public const int cSprzTypSpSkladnikHomeopat = 51;

            public const int cSprzTypSpNaglowekRobionego = 80;
            public const int cSprzTypSpNaglowekHomeopat = 81;

            public static readonly List<int> cSprzTypSpSkladnikiRob = new List<int>()
            {cSprzTypSpSkladnikRobionego, cSprzTypSpSkladnikHomeopat};

            public static readonly List<int> cSprzTypSpNaglowkiRob = new List<int>()
            {cSprzTypSpNaglowekRobionego, cSprzTypSpNaglowekHomeopat};

            /// <summary>
            /// Holds the header types first, then the components: 80, 81, 50, 51.
            /// </summary>
            public static readonly List<int> cSprzTypSpWszystkieRobione =
                cSprzTypSpNaglowkiRob.Concat(cSprzTypSpSkladnikiRob).ToList();
        }

        public static class WskaznikRodzajuChorobyPrzewleklej
        {
            /// <summary>
            /// These are static fields, not constants, so they can be reassigned at run time.
            /// </summary>
            public static int cSprzWskcpBrak = 0;
            public static int cSprzWskcpEB = 1;
        }

        public static class BarwaRecepty
        {
            public const int cSprzBrwrcBiala = 1;
            public const int cSprzBrwrcWniosek = 2;
            public const int cSprzBrwrcRozowa = 3;
            public const int cSprzBrwrcNiebieska = 4;
            public const int cSprzBrwrcOdreczna = 5;
            public const int cSprzBrwrcKUM = 6;
        }
        /// <summary>
        /// Mode names for the supplier work-mode parameter N22_1002.
        /// </summary>
        public enum DostWorkMode { Local, Central, Mixed }
        public static class Dostawcy
        {
            /// <summary>
            /// Parameter codes follow a letter, a two-digit group and a four-digit number; the
            /// leading letter matches the value's type, for example D for dates, C for flags and N
            /// for numbers.
            /// </summary>
            public const string DostWorkMode = "N22_1002";
            public const string DostUkrywanieKartLokalnych = "C00_2068";
        }

        public static class GeneralnyTypDokumentu
        {
            public const int cDedfTpgenPrzychod = 0;     //       Przychody, korekty przychodów(PZ, dDPZ, IN, RM)
            public const int cDedfTpgenRozchod = 1;     //       Rozchody, korekty rozchodów(FS, DA, dDWZ)
            public const int cDedfTpgenMM = 2;     //       MM,dMM
            public const int cDedfTpgenProdukcja = 3;     //       Produkcja/rozebranie, korekty Prod / Rozb( PP, dPP, RP, dRP)
            public const int cDedfTpgenRezerwacja = 4;     //       rezerwacja
            public const int cDedfTpgenKolejka = 5;     //       kolejka
            public const int cDedfTpgenProForma = 6;     //       pro forma
        }
            public static class IRap
            {
                #region "Parametry specjalizowane"

                public const string Port = "N99_1001";
                public const string SSLPort = "N99_1002";
                public const string KindConnection = "N99_1003";
                public const string LokalizacjaiRap = "N99_1011";

                public const string RunApwIrapByApman = "C99_1021";

                public const string NrStanDlaIrap = "N99_1022";

                public const string IrapOmniUserName = "C99_1024";
                public const string IrapOmniPassword = "C99_1025";

                public const string IrapVersionInfo = "C99_1026";
                public const string IrapVersionInfoSet = "N99_1027";
            
            #endregion
        }

        /// <summary>
        /// Record types of the KTRC register; the code in brackets in each comment is the
        /// three-letter tag of that type.
        /// </summary>
        public static class KTRCType
        {
            public const int cKtrcTyptrDodanie = 0;      //(TTB)      Dodanie rekordu do tabeli bazowej Dane uzupełnia potomek (odpowiednik Before Insert).
            public const int cKtrcTyptrModyfikacja = 1;      //(TTA)      Modyfikacja rekordu w tabeli bazowej Dane uzupełnia potomek (odpowiednik After Update).
            public const int cKtrcTyptrUsuniecie = 2;      //(TTD)      Usunięcie rekordu z tabeli bazowej  Dane uzupełnia potomek ( gotowy kod usuwający powiązane dane z bazy potomka).
            public const int cKtrcTyptrABDFakZakup = 3;      //(ABD)      zakup formułki na fakturze Dane uzupełnia AOW.
            public const int cKtrcTyptrPotwTrans = 4;      //(TRU)      Zatwierdzenie transmisji [potomek] Dane generuje AOW. 
            public const int cKtrcTyptrSendSms = 5;      //(SMS)      Potwierdzenie wysłania sms.
            public const int cKtrcTyptrMedicineOrder = 6;      //(WZM)      Informacje o pobraniu danych z zawartością medicine order z tablicy kolejka.
            public const int cKtrcTyptrEprufAnlTrn = 7;      //(DRL)      Informacje o przeprowadzeniu biometrii.
            public const int cKtrcTyptrEprufWysTrn = 8;      //(DRW)      Informacje o wysłaniu sesji.
            public const int cKtrcTyptrSIM = 9;      // (SIM)
            public const int cKtrcTyptrZakupyStanMag = 10;      // (ZKS)      Informacje o zakupach i stanie magazynu
            public const int cKtrcTyptrOlsTran = 11;      //(OLS)      Informacje uzupełnia program po sprzedaży osłony 47.2
            public const int cKtrcTyptrMVLike = 12;      //(MVL)      Pobranie danych lajkowania z MV.  Dane uzupełnia potomek.
            public const int cKtrcTyptrZapisTrans = 13;      //(TRW)   Informacje o próbie wysłania danych z transmisji przez AOWD (w wolnym czasie).
            public const int cKtrcTyptrPaszportyzacja = 14;      //(PSZ)   Wczytanie faktury z paszportyzacji dla leków z opłatą URPL.
            public const int cKtrcTyptrZapisDokMag = 15;      //(DKM)   Zapis dokumentu magazynowego do rejestru KTR (KTRC)
            public const int cKtrcTyptrStanMagazOmni = 16;      //(SMO)   Informacje o dostarczeniu danych na portal Omni
            public const int cKtrcTyptrKomunikatOmni = 17;      //(KOM)   Komunikaty przesłane do AOW z portalu Omni
            public const int cKtrcTyptrTowrInfo = 18;      //(INF)   Informacja dla centralnego dostawcy (dMR)
            public const int cKtrcTyptrZewnIntegrator = 19;      //(ZIN)   Informacje przekazane przez zewnętrzny integrator
            public const int cKtrcTyptrOsozIntegrator = 20;      //(OIN)   Informacje przekazane do integratora dotyczące własności OSOZ
            public const int cKtrcTyptrRecpIntegrator = 21;      //(RIN)   Informacje do integratora dotyczące receptometru
            public const int cKtrcTyptrSprzIntegrator = 22;      //(SIN)   Informacje do integratora dotyczące sprzedaży
            public const int cKtrcTyptrSprzWalidacja = 23;      //(SWA)   Informacje o pozycji rejestru sprzedaży, którą nie zrobiła walidacja
            public const int cKtrcTyptrPPVerifySave = 24;      //(PPV)   Informacja o zapisaniu rejestru przy zmianie etapu PP-Verify
            public const int cKtrcTyptrDostInfo = 25;      //(DOI)   Informacja dla dostawcy dMR - dotyczący sprzedaży - Usuwania dokumentów Paragon(na prośbę e-Zdrowie)
        }

        public static class KtrcHistoria
        {
            public const int cKtrcHistrNie = 0;
            public const int cKtrcHistrTak = 1;
            public const int cKtrcHistrBrak = 2;
        }

        public static class KzakStnkr
        {
            /// <summary>
            /// A single space marks the untouched state, so values must not be trimmed before they
            /// are compared.
            /// </summary>
            public const string cKzak_stnkr_nieruszona = " ";
            public const string cKzak_stnkr_ruszona = "-";
            public const string cKzak_stnkr_aktualna = "S";
            public const string cKzak_stnkr_wstrzymana = "W";
        }

        public static class OSOZ
        {
            public const string DataOstPingApwIsozToOSOZ = "D00_1535";
            public const string NrStanowiskaApwIsoz= "N11_1131";
        }


        public static class OSZBRaportType
        {
            public const int cOszbRaportZakupyTowarow = 0;      // dRZT DRC_CORE.uGenerujRaport(1)
            public const int cOszbRaportStanMagazynu = 1;      // dSTM DRC_CORE.uGenerujRaport(2)
            public const int cOszbRegulySprz = 2;      // dRSP DRC_CORE.uGenerujRaport(3)
            public const int cOszbBlozZWiadomosciOsoz = 3;      // dBWO
            public const int cOszbRaportHistSprzedaz = 4;      // dRHS
            public const int cOszbRaportHistZakupy = 5;      // dRHZ
            public const int cOszbRaportHistStanyMag = 6;      // dRHSM
            public const int cOszbWalidLocalTowr = 7;      // dWLR
            public const int cOszbWalidLocalTowrOnLine = 8;      // dWLO
            public const int cOszbRaportHistSprzedazOPH = 9;      // dROPH
            public const int cOszbTowaryPunktowane = 10;      //  don't use
            public const int cOszbRaportSpredaz = 11;      // dRSP
            public const int cOszbReceptometrSprzHistr = 12;      // (RRSP)      Receptometr - rapo
            public const int cOszbReceptometrSprz = 13;      // (RSRR)      Receptometr - sprz
            public const int cOszbTowaryPunktowWZakup = 14;      //  don't use
            public const int cOszbTowaryPunktowElearning = 15;      //  don't use
            public const int cOszbTowaryPromowane = 16;      //  don't use
            public const int cOszbPPVerifyGoods = 17;      // dPPV
            public const int cOszbTowaryRabatyZaPunkty = 18;      //  don't use
            public const int cOszbTowaryRabatyZaPunktySprz = 19;      //  don't use
        }

        public static class Odplatnosci
        {
            public const string cSprzOdpltNocna = "0";       //  Opłata za sprzedaż nocną i niedzielną
            public const string cSprzOdpltHdk = "1";       //  Paczka HDK, osoby uprawnione, korekta opłaty uDokladOplPrzy.przelicz_pozycje
            public const string cSprzOdpltIB = "2";       //  Przedmioty bezpłatne, osoby uprawnione
            public const string cSprzOdpltIW = "3";       //  Przedmioty wyłączone, osoby uprawnione, korekta opłaty uDokladOplPrzy.przelicz_pozycje
            public const string cSprzOdpltDopl = "4";       //  Zwiększona odpłatność za przedmioty pomocnicze
            public const string cSprzOdpltRyczalt = "5";     //  Przedmioty pomocnicze( ryczałtowe), osoby uprawnione
            public const string cSprzOdpltU30 = "6";       //  Osoby uprawnione podstawowe, do 30 % odpłatności
            public const string cSprzOdpltZ50 = "7";       //  Osoby uprawnione, zwiększona odpłatność do 50 %
            public const string cSprzOdpltPelnoplatna = "8";       //  Odpłatność pełnoplatna
            public const string cSprzOdpltPoo = "9";       //  Leki dopuszczone do obrotu poza aptekami
            public const string cSprzOdpltBp = "A";       //  Leki bezpłatne dla grupy 3 lub 4, korekta opłaty uDokladOplPrzy.przelicz_pozycje
            public const string cSprzOdpltWn10 = "B";       //  Leki w wyskości 10 % wartości (dla grupy B, C, D)
            public const string cSprzOdpltSenior = "C";       //  Leki bezpłatne na receptę z kodem SENIOR
        }

        public static class Ogolne
        {
            public const string WersjaSystemuAOW = "C00_1608";
            public const string DataOstatniegoBackupu = "D43_1003";
        }
        public static class Precyzja
        {
            /// <summary>
            /// Number of decimal places used when rounding quantities and values; for example a
            /// value rounded to 2 places turns 12.345 into 12.35 or 12.34, depending on the
            /// rounding mode used.
            /// </summary>
            public const int cIloscOkr = 5;
            public const int cIloscRecOkr = 8;
            public const int cIloscZsmopl = 5;
            public const int cSprzIloscOkr = 5;
            public const int cWartoscOkr = 2;
            public const int cWartoscRecOkr = 5;
        }


        public static class RaportOPH
        {
            public const string DataGenStanuMagOPH = "D00_1833";
            public const string DataGenStatystykOPH = "D00_1834";

            public const string OPHInterwalSynchStanuMag = "N00_1866";
            /// <summary>
            /// Default used when parameter N00_1866 is not set.
            /// </summary>
            public const int OPHInterwalSynchStanuMagDefault = 1;

            public const string OPHRaportyPrzezApwIsoz = "C00_2087";
            public const bool OPHRaportyPrzezApwIsozDefualt = true;

            public const string OPHRaportyPrzezKlienta = "C00_2088";
            public const bool OPHRaportyPrzezKlientaDefualt = false;
        }

        public static class Rekomendacje
        {
            public const string AktywnySystemRekomend = "N00_1095";

            public const string LastModificationDate = "D00_1781";
        }

        public static class RodzajSprzedazy
        {
            public const int cSprzWsrdsNormalna = 0;      //  już nie używane.
            public const int cSprzWsrdsKorWOtwartym = 1;      //  już nie używane
            public const int cSprzWsrdsKorWZamknietym = 2;      //  już nie używane
        }

        public static class SposobZamawiania
        {
            public const string OphDostBlackList = "C00_1815";
        }

        public static class Towary
        {
            public const string TowrWorkMode = "N22_1004";
            public const string TrybPracyLKT = "N00_1637";
            public const string IsZSAControl = "N00_1737";

            public const string AdvancedCentrWskzc = "C00_1104";

            public const string OphUnrelatedLocalCard = "C00_1837";
            
            // Flaga przeliczania ceny detalicznej atomowo (bez ponownego ustalania ceny zakupu, itd.)
            public const string PrzeliczCeneDetaliczna = "N14_1004"; 
            public const int PrzeliczCeneDetaliczna_True = 1; 
            public const int PrzeliczCeneDetalicznaDefault = 1; 

            public const string NieZmieniajCenyAptekiInter = "C00_1096";
            public const bool NieZmieniajCenyAptekiInterDefault = true;

            // Nie dac zmian, jesli centralny jest ustalony
            public const string NieZmieniajJesliCenaUstalona = "C00_1107";
            public const bool NieZmieniajJesliCenaUstalonaDefault = false;
        }

        /// <summary>
        /// Mode names for the goods work-mode parameter N22_1004.
        /// </summary>
        public enum TowrWorkMode { Local, Central, Mixed, CentralCKT, UKT }

        /// <summary>
        /// Financial document type ids; the comment shows the stored id as 512 plus the value, so 1
        /// is stored as 513. Some values share an id under an old name (5 and 15).
        /// </summary>
        public static class TypDefDokFinansowy
        {
            public const int cDedfIdFktVatZakupu = 1;      //  512+1    FS      Faktura VAT zakupu
            public const int cDedfIdFktVatSprzedazy = 2;      //  512+2    FS      Faktura VAT sprzedaży
            public const int cDedfIdRachunekZakupu = 3;      //  512+3    RC      Rachunek ( faktura uproszczona) zakupu
            public const int cDedfIdRachunekSprzedazy = 4;      //  512+4    RC      Rachunek ( faktura uproszczona) sprzedaży
            public const int cDedfIdPrzesunieciePZ = 5;      //  512+5    RP      Przesunięcie międzyapteczne (zakupowe)
            /// <summary>
            /// The same id as cDedfIdPrzesunieciePZ, kept under its old name.
            /// </summary>
            public const int cDedfIdPrzesuniecieMMP = 5;      //  512+5    RP      Przesunięcie międzyapteczne (zakupowe) ( stara nazwa)
            public const int cDedfIdFktVatZakupuKoszt = 6;      //  512+6    DPD     Faktura VAT zakupu do kosztów
            public const int cDedfIdFktVatZakupuSrTrwaly = 7;      //  512+7    DPD     Faktura VAT zakupu do skł. Majątku trwałego
            public const int cDedfIdDarowizna = 8;      //  512+8    DPD     Darowizna w magazynie
            public const int cDedfIdRemanentPoczatkowy = 9;      //  512+9    RI      Remanent (inwentaryzacja) początkowy
            public const int cDedfIdPrzesuniecieMM = 10;     //  512+10   RP      Przesunięcie międzymagazynowe
            public const int cDedfIdFktKorVatZakupu = 11;     //  512+11   FS      Korekta faktury VAT zakupu
            public const int cDedfIdFktKorVATSprzedazy = 12;     //  512+12   FS      Faktura VAT korygująca sprzedaż
            public const int cDedfIdRachunekKorZakupu = 13;     //  512+13   RC      Korekta rachunku zakupu
            public const int cDedfIdRachunekKorSprzedazy = 14;     //  512+14   RC      Faktura VAT korygująca rachunek
            public const int cDedfIdKorektaPrzesunieciaPZ = 15;     //  512+15   RP      Korekta przesunięcia (zakupowe)
            /// <summary>
            /// The same id as cDedfIdKorektaPrzesunieciaPZ, kept under its old name.
            /// </summary>
            public const int cDedfIdKorektaPrzesunieciaMMP = 15;     //  512+15   RP      Korekta przesunięcia(zakupowe)( stara nazwa)
            public const int cDedfIdFktKorVATZakupuKoszt = 16;     //  512+16   DPD     Korekta do kosztów
            public const int cDedfIdFktKorVATZakupuSrTrwaly = 17;     //  512+17   DPD     Korekta do środków trwałych
            public const int cDedfIdZarezerwowany = 18;     //  512+18   BS      [żródło:PIR] Stan bieżący
            public const int cDedfIdKorRemanentuPocz = 19;     //  512+19   RI      Korekta remanentu (inwentaryzacji) początkowego
            public const int cDedfIdKorPrzesunieciaMM = 20;     //  512+20   RP      Korekta przesunięcia międzymagazynowego
            public const int cDedfIdPrzecena = 21;     //  512+21   Prz     Przeceny
            public const int cDedfIdAktKartZakupow = 22;     //  512+22
            public const int cDedfIdRozniceRemanentowe = 23;     //  512+23   BS      [żródło:PIR] Różnice remanentowe
            public const int cDedfIdStrata = 24;     //  512+24   BS      [żródło:PIR] Strata
            public const int cDedfIdNadwyzka = 25;     //  512+25   BS      [żródło:PIR] Nadwyżka
            public const int cDedfIdProdukcja = 26;     //  512+26   PP      Produkcja
            public const int cDedfIdRezerwacja = 27;     //  512+27   RZ      (Rezerwacja)
            public const int cDedfIdKolejka = 28;     //  512+28   KOL     Kolejka
            public const int cDedfIdRozchodKosztowy = 29;     //  512+29   DPD     Rozchód kosztowy
            public const int cDedfIdKorRozchodKosztowy = 30;     //  512+30   DPD     Korekta rozchodu kosztowego
            public const int cDedfIdLekiPrzeterminowane = 31;     //  512+31   DPD     Leki przeterminowane
            public const int cDedfIdUtylizacja = 32;     //  512+32   DPD     Utilizacja w magazynie
            public const int cDedfIdKorekta0 = 33;     //  512+33   Koryg  Korekta magazynowa A0
            public const int cDedfIdStrataNiedobor = 34;     //  512+34   DPD     Straty/niedobory
            public const int cDedfIdNotaRabatowa = 35;     //  512+35   NO      Nota rabatowa
            public const int cDedfIdKorektaWewnetrzna = 36;     //  512+36          Korekta A2 AOW
            public const int cDedfIdFktVatSpProForma = 37;     //  512+37   FSPF    Faktura Pro Forma
            public const int cDedfIdFktVatZakupuSV = 38;     //  512+38   FSSV    Faktura SVAT zakup
            public const int cDedfIdFktKorVatZakupuSV = 39;     //  512+39   FSSVK   Faktura SVAT korekta zakupu
            public const int cDedfIdFktVatWewnetrzna = 40;     //  512+40   A2      Faktura A2
            public const int cDedfIdFktKorVATWewnetrzna = 41;     //  512+41   KFA2    Faktura A2 korekta
            public const int cDedfIdDokumentDostawy = 42;     //  512+42   DD      Dokument Dostawy
            public const int cDedfIdKorektaDokumentuDostawy = 43;     //  512+43   KDD     Korekta Dokumentu Dostawy
            public const int cDedfIdFktVatZakupuZbiorcza = 44;     //  512+44   FSZ     Faktura Zbiorcza Zakupu
            public const int cDedfIdFktKorVatZakupuZbiorcza = 45;     //  512+45   KFSZ    Faktura Zbiorcza Zakupu
            public const int cDedfIdDokumentPZ = 46;     //  512+46   PZ      Dokument PZ
            public const int cDedfIdKorektaDokumentuPZ = 47;     //  512+47   KPZ     Korekta Dokumentu PZ
            public const int cDedfIdKorektaRabatowa = 48;     //  512+48   KRDD    Korekta Rabatowa do Dokumentu Dostawy
            public const int cDedfIdDokumentWZ = 49;     //  512+49   WZ      Dokument WZ
            public const int cDedfIdKorektaDokumentuWZ = 50;     //  512+50   KWZ     Korekta do dokumentu WZ
            public const int cDedfIdPrzychodWewnetrzny = 51;     //  512+51   PW      Przychód Wewnętrzny
            public const int cDedfIdRozchodWewnetrzny = 52;     //  512+52   RW      Rozchód Wewnętrzny
            public const int cDedfIdKorektaPrzychoduWew = 53;     //  512+53   KPW     Korekta Przychodu Wewnętrznego
        }

        public static class TypDokumentu
        {
            /// <summary>
            /// Typ dokumentu statystyki wysłane
            /// </summary>
            public const string cDocTypOphStatystykaWys = "STAT_WYS";     //		dStatystykaWys		uGenerujRaport
        
            /// <summary>
            /// Typ dokumentu synchronizacji
            /// </summary>
            public const string cDocTypOphSynchSprzedaz = "SYNCH_SPRZ_TABELA";     //		dSynchSprzedazTowaru, dSynchSprzedTab
            public const string cDocTypOphPotwZadania = "POTW_ZADANIA";     //  uPotwierdzZadanie
            public const string cDocTypOphSprzedazHist = "SPRZEDAZ_HIST";     //  uGenerujRaport
            public const string cDocTypOphStanMagazynu = "STK_AVAILABILITY_TECH";     //  dStanMagazOPH  uGenerujRaport
            public const string cDocTypOphRaportSprzedaz = "RAPORT_SPRZEDAZ";     //  dSprzedaz
            public const string cDocTypOphZakupyUpdate = "FIN_PURCHASE_UPDATE";
        }

        public static class TypDokumentuKolejka
        {
            public const string cKldkDoktpFinReceiptTech = "FIN_RECEIPT_TECH";     //  uModRecvStock  - AOW
            public const string cKldkDoktpNiezaspPopyt = "OPH_NZP";     //  DRC_CORE.uSynchPopytNieRea
            public const string cKldkDoktpZapisDokMag = "FIN_PURCHASE_TECH";     //  - AOW
        }

        public static class TypKontrahenta
        {
            public const int cTypkhNone = 0;
            public const int cTypkhDost = 1;
            public const int cTypkhPaca = 2;
            public const int cTypkhPora = 3;
            public const int cTypkhPltn = 4;
        }

        /// <summary>
        /// The values are not in order; Pesel is 5 and no type uses 1.
        /// </summary>
        public static class TypPacjenta
        {
            public const int Pesel = 5;
            public const int PoswiadczenieNFZ = 2;
            public const int IdPacjE100 = 3;
            public const int EuroKartaUbezp = 4;
            public const int Paszport = 6;
            public const int KartaPolaka = 7;
        }

        public static class Uprawnienia
        {
            /// <summary>
            /// Single-character codes that run 0 to 9 and then A to O, so they are compared as
            /// strings, not numbers.
            /// </summary>
            public const string cSprzUprawBrak = "0";
            public const string cSprzUprawZK = "1";
            public const string cSprzUprawIB = "2";
            public const string cSprzUprawIW = "3";
            public const string cSprzUprawPO = "4";
            public const string cSprzUprawAZ = "5";
            public const string cSprzUprawNB = "6";
            public const string cSprzUprawKZ = "7";
            public const string cSprzUprawWP = "8";
            public const string cSprzUprawCN = "9";
            public const string cSprzUprawDN = "A";
            public const string cSprzUprawIN = "B";
            public const string cSprzUprawOR = "C";
            public const string cSprzUpraw47CN = "D";
            public const string cSprzUpraw47MON = "E";
            public const string cSprzUprawBW = "F";
            public const string cSprzUpraw472AZ = "G";
            public const string cSprzUpraw472AF = "H";
            public const string cSprzUpraw472ABW = "I";
            public const string cSprzUpraw47DN = "J";
            public const string cSprzUpraw47ZN = "K";
            public const string cSprzUpraw47ZND = "L";
            public const string cSprzUprawWE = "M";
            public const string cSprzUpraw472AZ30 = "N";
            public const string cSprzUpraw472AF30 = "O";
        }

        public static class WskaznikPacjentOdbiorca
        {
            public const int cPacaWskpoNull = 0;
            public const int cPacaWskpoPacj = 1;
            public const int cPacaWskpoOdbi = 2;
        }

        #endregion
    }
}
