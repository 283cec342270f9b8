/*
 * Holds one financial document definition for XmlSerializer, with each property mapped by its
 * XmlElement attribute to a hyphenated element name. IdDefDokFinans and CzyPrzekazacFK are
 * nullable and can hold no value; the other properties are value types or strings.
 */
#region Using Directives

using System.Xml.Serialization;

#endregion

namespace Mitaria.Lanlavex.Osoz.Edi.Platnosci
{
	/// <summary>
	/// Definicja dokumentu finansowego OSOZ EDI.
	/// </summary>
	public class OsozEdiDefDokFinansowy
	{
		#region Properties

		/// <summary>
		/// ID is a plain int, so a document without an id element leaves it at 0 after
		/// deserializing.
		/// </summary>
		[XmlElement("id")]
		public int ID { get; set; }

		[XmlElement("id-definicja-dokumentu-finansowego")]
		public int? IdDefDokFinans { get; set; }

		/// <summary>
		/// Typ, CenaBazowa, StawkaCenowa, TypCeny and TypKontrahenta are bytes, so their XML values
		/// must fit 0 to 255 or deserializing fails.
		/// </summary>
		[XmlElement("generalny-typ-dokumentu")]
		public byte Typ { get; set; }

		[XmlElement("wskaznik-czy-dokument-korygujacy")]
		public bool CzyKorygujacy { get; set; }

		[XmlElement("wskaznik-czy-faktura-vat")]
		public bool CzyVAT { get; set; }

		[XmlElement("wskaznik-czy-dokument-kosztowy")]
		public bool CzyKosztowy { get; set; }

		[XmlElement("wskaznik-czy-dokument-indywidualny")]
		public bool CzyIndywidualny { get; set; }

		[XmlElement("wskaznik-czy-dokument-bez-pozycji")]
		public bool CzyBezPozycji { get; set; }

		[XmlElement("nazwa-definicji")]
		public string Nazwa { get; set; }

		[XmlElement("nazwa-w-naglowku-wydruku")]
		public string NazwaDrukowana { get; set; }

		[XmlElement("symbol-dla-systemu-fk")]
		public string Symbol { get; set; }

		[XmlElement("uwagi")]
		public string Uwagi { get; set; }

		[XmlElement("rodzaj-ceny-bazowej-transakcji")]
		public byte CenaBazowa { get; set; }

		[XmlElement("stawka-cenowa")]
		public byte StawkaCenowa { get; set; }

		[XmlElement("wkaznik-ceny-bazowej")]
		public byte TypCeny { get; set; }

		[XmlElement("wskaznik-czy-finalizowac")]
		public bool CzyFiskalizowac { get; set; }

		[XmlElement("wskaznik-czy-aktywny")]
		public bool CzyAktywny { get; set; }

		/// <summary>
		/// Unlike the other flags this one is nullable, so a document that doesn't set it can be
		/// told apart from one that says false.
		/// </summary>
		[XmlElement("wskaznik-czy-przekazac-do-systemu-fk")]
		public bool? CzyPrzekazacFK { get; set; }

		[XmlElement("domyslny-rodzaj-kontrahenta")]
		public byte TypKontrahenta { get; set; }

		[XmlElement("kategoria")]
		public string Kategoria { get; set; }

		#endregion
	}
}
