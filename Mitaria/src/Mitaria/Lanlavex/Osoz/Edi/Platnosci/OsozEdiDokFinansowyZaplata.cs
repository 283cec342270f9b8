#region Using Directives

using System;
using System.Xml.Serialization;

#endregion

namespace Mitaria.Lanlavex.Osoz.Edi.Platnosci
{
	/// <summary>
	/// Links a payment from a money document to a financial document, through IdDokPieniezne and
	/// IdDokFinansowe.
	/// </summary>
	public class OsozEdiDokFinansowyZaplata
	{
        #region Constructors
        /// <summary>
        /// XmlSerializer needs this public parameterless constructor.
        /// </summary>
        public OsozEdiDokFinansowyZaplata(){}

        #endregion

        #region Properties

        /// <summary>
        /// Dokument pieniężny, w ktorym zapłata została przyporządkowana do dokumentu
        /// finansowego.
        /// </summary>
        [XmlElement("id-dok-pieniezne")]
        public long? IdDokPieniezne { get; set; }

        /// <summary>
        /// Dokument finansowy, do ktorego opłata jest przyporządkowana.
        /// </summary>
        [XmlElement("id-dok-finansowe")]
        public long IdDokFinansowe { get; set; }

        /// <summary>
        /// ID moldyfikującej osoby.
        /// </summary>
        [XmlElement("id-personel")]
        public int? IdPersonel { get; set; }

        /// <summary>
        /// ID modyfikującego systemu. Używane podczas integracji z ONPAP.
        /// </summary>
        [XmlElement("id-system")]
        public short? IdSystemu { get; set; }

        /// <summary>
        /// ID zewnetrzne opłaty.
        /// </summary>
        [XmlElement("id-zewnetrzne")]
        public int? IdZewn { get; set; }

        /// <summary>
        /// Kwota opłaty.
        /// </summary>
        [XmlElement("kwota-zaplaty")]
        public decimal KwotaZaplaty { get; set; }

        /// <summary>
        /// Data księgowania opłaty.
        /// </summary>
		[XmlElement("data-ksiegowania")]
        public DateTime DataKsiegowania { get; set; }

        /// <summary>
        /// Data wprowadzenia opłaty.
        /// </summary>
        [XmlElement("data-wprowadzenia-zaplaty")]
        public DateTime DataWprowadzenia { get; set; }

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
        /// Data modyfikacji.
        /// </summary>
        [XmlElement("data-modyfikacji")]
        public DateTime DataModyfikacji { get; set; }

        /// <summary>
        /// Kwota VAT dla płatności podzielonych - Split Payment
        /// </summary>
        [XmlElement("vat-dla-platnosci-podzielonych")]
        public decimal? KwotaVAT { get; set; }

        #endregion
	}
}
