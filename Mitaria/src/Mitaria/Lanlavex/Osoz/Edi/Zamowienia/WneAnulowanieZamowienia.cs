using Osoz.Edi.Helpers;
using System.IO;
using System.Xml.Serialization;

namespace Mitaria.Lanlavex.Osoz.Edi.Zamowienia
{
	/// <summary>
	/// Klasa do deserializacji dokumentu anulowania zamowienia.
	/// </summary>
	[XmlRoot(ElementName = "dokumenty", Namespace = "http://www.edi-vendor.example/osoz-edi")]
	public class OsozEdiAnulowanieZamowieniaDok {
		/// <summary>
		/// Zawiera informacje o komunikacie oraz podmiocie IDKNT_KS, który wystawił dokument.
		/// </summary>
		[XmlElement("info")]
		public global::Osoz.Edi.Wspolne.OsozEdiInfo Info { get; set; }

		/// <summary>
		/// Zawiera dane dokumentu anulowania zamowienia.
		/// </summary>
		[XmlElement("zamowienie-anulowanie")]
		public OsozEdiAnulowanieZamowienia Naglowek { get; set; }
	}
	/// <summary>
	/// Klasa zawiera parametry zamowienia, ktore ma zostac anulowane.
	/// </summary>
	public class OsozEdiAnulowanieZamowienia {
		/// <summary>
		/// Identyfikator wewnetrzny OSOZ-EDI zamowienia, ktore ma zostac anulowane 
		/// </summary>
		[XmlElement("zamowienie-id")]
		public int Id { get; set; }
		/// <summary>
		/// Identyfikator wewnętrzny OSOZ-EDI zamówienia (GUID) 
		/// </summary>
		[XmlElement("zamowienie-guid")]
		public string Guid { get; set; }
		/// <summary>
		/// Definicja typu zamowienia:
		/// 0 – Zamówienie 
		/// 1 – Zamówienie RES
		/// </summary>
		[XmlElement("zamowienie-typ")]
		public int Typ { get; set; }
		/// <summary>
		/// Identyfikator zewnętrzny (nadany przez Partnera) zamowienia, ktore ma zostac anulowane 
		/// </summary>
		[XmlElement("zamowienie-id-zewn")]
		public string IdZewn { get; set; }
	}
	/// <summary>
	/// Helper statyczny do serializacji/deserializacji dokumentu anulowania zamowienia.
	/// </summary>
	public static class OsozEdiAnulowanieZamowieniaHelper {
		/// <summary>
		/// Odczytuje dokument z xml przeslany strumieniem.
		/// </summary>
		/// <param name="zrodlo">Strumienia z danymi</param>
		public static OsozEdiAnulowanieZamowieniaDok Odczytaj(Stream zrodlo) {
			// The root is "dokumenty" in the same namespace as the other order documents, so only
			// the choice of helper decides which type is read. Id and Typ are plain int, so an
			// absent element reads as 0. For Typ that equals the plain-order value listed above.
			return OsozEdiHelper.Odczytaj<OsozEdiAnulowanieZamowieniaDok>(zrodlo);
		}
	}
}
