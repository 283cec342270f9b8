#region Using Directives
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
#endregion

namespace Mitaria.Lanlavex.Osoz.Edi.Platnosci
{
	/// <summary>
	/// A money document that can carry several payments, each assigned to a financial document.
	/// </summary>
	public class OsozEdiDokPieniezny
	{
        #region Constructors
        /// <summary>
        /// XmlSerializer needs this public parameterless constructor.
        /// </summary>
        public OsozEdiDokPieniezny() { }
        #endregion

        #region Properties
        /// <summary>
        /// ID dokumentu.
        /// </summary>
        [XmlElement("id")]
        public long ID { get; set; }

        /// <summary>
        /// ID punktu sprzedaży, w którym przechowywany jest dokument.
        /// </summary>
        [XmlElement("id-punkt-sprzedazy")]
        public int IdPunktSprzedazy { get; set; }

        /// <summary>
        /// ID definicji dokumentu pieniężnego.
        /// </summary>
        [XmlElement("id-definicja-dokument-pieniezny")]
        public int IdDefDokPienieznego { get; set; }

        /// <summary>
        /// ID systemu, w którym dokument został
        /// zmodyfikowany. Używane podczas integracji ONPAP.
        /// </summary>
        [XmlElement("id-system")]
        public short? IdSystemu { get; set; }

        /// <summary>
        /// ID zewnetrzne.
        /// </summary>
        [XmlElement("id-zewnetrzne")]
        public int? IdZewn { get; set; }

        /// <summary>
        /// ID osoby wprowadzający ten dokument.
        /// </summary>
        [XmlElement("id-personel")]
        public int? IdPersonel { get; set; }

        /// <summary>
        /// ID dostawcy zewnętrzego.
        /// </summary>
        [XmlElement("id-dostawca-zewn")]
        public int? IdDostawcyZewn { get; set; }

        /// <summary>
        /// ID odbiorcy zewnętrzego.
        /// </summary>
        [XmlElement("id-odbiorca-zewnetrzny")]
        public int? IdOdbiorcyZewn { get; set; }

        /// <summary>
        /// ID jednostki zewnętrznej - dla kontrahentów KS i OSOZ (nie jest ONPAP).
        /// </summary>
        [XmlElement("id-jednostki-zewn")]
        public int? IdJednostkiZewn { get; set; }

        /// <summary>
        /// Typ przetwarzanego kontrahenta zgodnie z TKontrahent.
        /// </summary>
        [XmlElement("typ-kontrahenta")]
        public byte TypKontrahenta { get; set; }

        /// <summary>
        /// Typ dokumentu (RM,FM).
        /// </summary>
        [XmlElement("generalny-typ-dokumentu")]
        public byte Typ { get; set; }

        /// <summary>
        /// Czy dokument kasowy.
        /// </summary>
        [XmlElement("wskaznik-czy-dok-kasowy")]
        public bool CzyKasowa { get; set; }

        /// <summary>
        /// Data wystawienia dokumentu.
        /// </summary>
        [XmlElement("data-wystawienia")]
        public DateTime DataWystawienia { get; set; }

        #region Wskaznik powiązania

        /// <summary>
        /// Status dokumentu
        /// </summary>
        /// <remarks>
        /// 0 - brak powiązań
        /// 1 - częściowe powiązanie
        /// 2 - ostatecznie powiązany
        /// 3 - usuwany
        /// 4 - starszy okres (dwa i więcej)
        /// </remarks>
        [XmlElement("wskaznik-zwiazania")]
        public byte WskZwiazania { get; set; }

        #endregion

        /// <summary>
        /// Symbol dokumentu, który dokument wystawił.
        /// </summary>
        [XmlElement("symbol-dokumentu-wg-wystawiajacego")]
        public string Symbol { get; set; }

        /// <summary>
        /// Wartość kwoty całkowitej dokumentu w złotych.
        /// </summary>
        [XmlElement("kwota")]
        public decimal Kwota { get; set; }

        /// <summary>
        /// Nazwa odbiorcy albo jego czy jednoosobowej działalności (Nazwisko
        /// i Imię).
        /// </summary>
        [XmlElement("nazwa-kontrahenta-czesc-1")]
        public string NazwaKontrahenta1 { get; set; }

        /// <summary>
        /// Część 2 nazwy odbiorcy.
        /// </summary>
        [XmlElement("nazwa-kontrahenta-czesc-2")]
        public string NazwaKontrahenta2 { get; set; }

        /// <summary>
        /// Tytuł umowy.
        /// </summary>
        [XmlElement("tytul")]
        public string Tytul { get; set; }

        /// <summary>
        /// Uwagi.
        /// </summary>
        [XmlElement("uwagi")]
        public string Uwagi { get; set; }

        /// <summary>
        /// Czy usunięty.
        /// </summary>
        [XmlElement("wskaznik-usuniecia")]
        public bool CzyUsuniety { get; set; }

        /// <summary>
        /// Data usunięcia.
        /// </summary>
        [XmlElement("data-usuniecia")]
        public DateTime? DataUsuniecia { get; set; }

        /// <summary>
        /// Czy dokument został przekazany do systemu operacji
        /// bankowych.
        /// </summary>
        [XmlElement("czy-przekazany-do-sys-bank-elektronicznej")]
        public bool CzyPrzekazanyBankEl { get; set; }

        /// <summary>
        /// Data modyfikacji.
        /// </summary>
        [XmlElement("data-aktualizacji")]
        public DateTime DataModyfikacji { get; set; }

        /// <summary>
        /// Kwota VAT - używana do płatności podzielonych - Split Payment.
        /// </summary>
        [XmlElement("vat")]
        public decimal? KwotaVAT { get; set; }

        /// <summary>
        /// Wskaźnik platnosci podzielonej: Split Payment ma wartość 1
        /// </summary>
        [XmlElement("wskaznik-split-payment")]
        public byte? WskaznikSplitPayment { get; set; }

        /// <summary>
        /// Wskaźnik konta bankowego.
        /// </summary>
        [XmlElement("id-konto-bankowe")]
        public int? IDKontoBankowe { get; set; }

        /// <summary>
        /// Zwiazania zapłat z dokumentami finansowe.
        /// </summary>
        [XmlArray("dok-finansowe-zaplaty"), XmlArrayItem("dok-finansowy-zaplata")]
        public List<OsozEdiDokFinansowyZaplata> DokFinansoweZaplaty { get; set; }

        #endregion
	}
}
