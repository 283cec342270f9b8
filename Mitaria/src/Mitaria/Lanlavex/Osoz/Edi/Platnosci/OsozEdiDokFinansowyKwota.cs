#region Using Directives
using System;
using System.Xml.Serialization;
#endregion

namespace Mitaria.Lanlavex.Osoz.Edi.Platnosci
{
	/// <summary>
	/// Amounts of a financial document for a single VAT rate. The decimals are serialized with
	/// invariant culture, so a dot is always the decimal separator.
	/// </summary>
	public class OsozEdiDokFinansowyKwota
	{
        #region Constructors
        /// <summary>
        /// XmlSerializer needs this public parameterless constructor.
        /// </summary>
        public OsozEdiDokFinansowyKwota() { }
        #endregion

        #region Properties
        /// <summary>
        /// Dokument finansowy, do ktorego należy ta pozycja
        /// </summary>
        [XmlElement("id-dokument-finansowy")]
        public long IDDokFinansowe { get; set; }

        /// <summary>
        /// Stawka VAT
        /// </summary>
        [XmlElement("vat")]
        public byte StawkaVAT { get; set; }

        /// <summary>
        /// Warość transakcyjna brutto
        /// </summary>
        [XmlElement("wartosc-trans-brutto")]
        public decimal WrtTransBrutto { get; set; }

        /// <summary>
        /// Wartość transakcyjna VAT
        /// </summary>
        [XmlElement("wartosc-trans-vat")]
        public decimal WrtTransVAT { get; set; }

        /// <summary>
        /// Wartość zakupu netto
        /// </summary>
        [XmlElement("wartosc-zakup-netto")]
        public decimal WrtZakupNetto { get; set; }

        /// <summary>
        /// Wartość zakupu VAT
        /// </summary>
        [XmlElement("wartosc-zakup-vat")]
        public decimal WrtZakupVAT { get; set; }

        /// <summary>
        /// Wartość zakupu - odchylenie
        /// </summary>
        [XmlElement("wartosc-zakup-odchylenie")]
        public decimal WrtZakupOdchylenie { get; set; }

        /// <summary>
        /// Wartośc detaliczna brutto
        /// </summary>
        [XmlElement("wartosc-detal-brutto")]
        public decimal WrtDetalBrutto { get; set; }

        /// <summary>
        /// Wartość detaliczna VAT
        /// </summary>
        [XmlElement("wartosc-detal-vat")]
        public decimal WrtDetalVAT { get; set; }

        /// <summary>
        /// Data modyfikacji rekordu
        /// </summary>
        [XmlElement("data-modyfikacji")]
        public DateTime DataModyfikacji { get; set; }

        #endregion
    }
}
