#region Using Directives

using System;
using System.Collections.Generic;
using System.Xml.Serialization;

#endregion

namespace Mitaria.Lanlavex.Osoz.Edi.Platnosci
{
	/// <summary>
	/// Dokument finansowy OSOZ EDI.
	/// </summary>
	public class OsozEdiDokFinansowy
	{
		#region Constructors

		/// <summary>
		/// XmlSerializer needs this public parameterless constructor to create the object while
		/// reading XML.
		/// </summary>
		public OsozEdiDokFinansowy() { }

		#endregion

		#region Properties

		/// <summary>
		/// Serialized as the "id" element. Renaming the property is harmless, but changing the
		/// element name breaks documents already exchanged.
		/// </summary>
		[XmlElement("id")]
		public long ID { get; set; }

		/// <summary>
		/// ID punktu sprzedazy, w którym przechowywany jest odpowiedni dokument
		/// finansowy.
		/// </summary>
		[XmlElement("id-punkt-sprzedazy")]
		public int IDPunktSprzedazy { get; set; }

		/// <summary>
		/// ID pierwotnego dokumentu, który ten dokument koryguje.
		/// </summary>
		[XmlElement("id-dokument-pierwotny")]
		public int? IDDokPierwotnego { get; set; }

		/// <summary>
		/// ID definicji dokumentu finansowego.
		/// </summary>
		[XmlElement("id-definicja-dokumentu")]
		public int? IDDefDokFinans { get; set; }

		/// <summary>
		/// ID jednostki genrujacej dany dokument finansowy.
		/// Jeśli wartość jest równa NULL to dokument finansowy poją się z danego systemu OSOZ. W przeciwnym razie
		/// z integracji zewnętrznej.
		/// </summary>
		[XmlElement("id-jednostka-genrujaca-dokument")]
		public int? IDJednZrodlowej { get; set; }

		/// <summary>
		/// Dokument finansowy kontrahentów KS.
		/// </summary>
		[XmlElement("id-wg-kontrahenta")]
		public long? IDDokWgKontrah { get; set; }

		/// <summary>
		/// ID dokumentu zewnętrznego, wg któego zaimportowany został dokument do OSOZ.
		/// </summary>
		[XmlElement("id-zewnetrzne")]
		public int? IDZewn { get; set; }

		/// <summary>
		/// Magazyn zrodlowy - za ktegę dostawca jest odopowiedzialny w momencie wystawienia dokumentu.
		/// </summary>
		[XmlElement("id-magazyn-zrodlowy")]
		public int? IDMagZrodlowego { get; set; }

		/// <summary>
		/// ID dostawcy - z któm pełi®wny jest ten dokument.
		/// </summary>
		[XmlElement("id-dostawca-zewn")]
		public int? IDDostawcyZewn { get; set; }

		/// <summary>
		/// ID odbiorcy - z któm pełi®wany jest ten dokument.
		/// </summary>
		[XmlElement("id-odbiorca-zewnetrzny")]
		public int? IDOdbiorcyZewn { get; set; }

		/// <summary>
		/// ID jednostki kontrahentów KS i OSOZ (nie jest ONPAP)
		/// </summary>
		[XmlElement("id-jednostki-zewnetrznej")]
		public int? IDJednostkiZewn { get; set; }

		/// <summary>
		/// Written only when it has a value, because nullable values without a value are skipped by
		/// XmlSerializer.
		/// </summary>
		[XmlElement("id-personel")]
		public int? IDPersonel { get; set; }

		/// <summary>
		/// ID systemu kontrahenta dokumentu finansowego. Używane podczas integracji ONPAP.
		/// </summary>
		[XmlElement("id-system")]
		public short? IDSystemu { get; set; }

		/// <summary>
		/// Typ kontrahenta dokumentu znanego w CKD.LANLAVEX (TKontrahent (TOsobaPraw, TOsobaFiz)).
		/// </summary>
		[XmlElement("typ-kontrahenta")]
		public byte TypKontrahenta { get; set; }

		/// <summary>
		/// Typ dokumentu finansowego.
		/// </summary>
		[XmlElement("generalny-typ-dokumentu")]
		public byte Typ { get; set; }

		/// <summary>
		/// True marks a correcting document; the corrected original is then referenced by
		/// IDDokPierwotnego.
		/// </summary>
		[XmlElement("wskaznik-czy-dokument-korygujacy")]
		public bool CzyKorygujacy { get; set; }

		[XmlElement("wskaznik-czy-faktura-vat")]
		public bool CzyVAT { get; set; }

		/// <summary>
		/// Symbol dokumentu, który dokument wystawił.
		/// Bez prefiksu aktualnego roku.
		/// </summary>
		[XmlElement("symbol-dokumentu-wg-wystawiajacego")]
		public string Symbol { get; set; }

		/// <summary>
		/// Symbol dokumentu nadane przez komputer.
		/// </summary>
		[XmlElement("symbol-dokumentu-wg-oznaczenia-wewn")]
		public string SymbolWewn { get; set; }

		/// <summary>
		/// Symbol dokumentu przyjęcia z PZ, do którego należy ten dokument.
		/// </summary>
		[XmlElement("symbol-dokumentu-pz")]
		public string SymbolPZ { get; set; }

		/// <summary>
		/// Data wystawienia dokumentu.
		/// </summary>
		[XmlElement("data-wystawienia")]
		public DateTime DataWystawienia { get; set; }

		/// <summary>
		/// Data której dokument dotyczy. Używane głównie przy PIT.
		/// </summary>
		[XmlElement("data-operacji")]
		public DateTime DataOperacji { get; set; }

		/// <summary>
		/// Data i czas utworzenia w systemie Komorki.
		/// </summary>
		[XmlElement("data-utworzenia")]
		public DateTime DataUtworzenia { get; set; }

		/// <summary>
		/// Data i czas zatwierdzenia.
		/// </summary>
		[XmlElement("data-zatwierdzenia")]
		public DateTime? DataZatwiedzenia { get; set; }

		/// <summary>
		/// Data i czas ostatniej modyfikacji. NULL - oznacza dokument nie
		/// zmodyfikowany.
		/// </summary>
		[XmlElement("data-modyfikacji")]
		public DateTime? DataModyfikacji { get; set; }

		/// <summary>
		/// Termin płatności.
		/// </summary>
		[XmlElement("termin-platnosci")]
		public DateTime? TerminPlatnosci { get; set; }

		/// <summary>
		/// Sposób zapłaty - ID z listy definicji dokumentu
		/// </summary>
		[XmlElement("forma-platnosci")]
		public int TypPlatnosciZewn { get; set; }

		/// <summary>
		/// Dotyczy Split Payment, łączna płatnosć
		/// </summary>
		[XmlElement("zaplata-calosc")]
		public decimal ZaplataCalosc { get; set; }

		/// <summary>
		/// Dotyczy Split Payment, płatnosć bez VATu
		/// </summary>
		[XmlElement("zaplata-pozostala")]
		public decimal ZaplataPozostala { get; set; }

		/// <summary>
		/// When null, XmlSerializer leaves the element out instead of writing an empty one.
		/// </summary>
		[XmlElement("uwagi")]
		public string Uwagi { get; set; }

		/// <summary>
		/// Czy dokument jest usunięty.
		/// </summary>
		[XmlElement("czy-usuniety")]
		public bool CzyUsuniety { get; set; }

		/// <summary>
		/// Nullable, so it is written only when it has a value, normally together with CzyUsuniety
		/// set to true.
		/// </summary>
		[XmlElement("data-usuniecia")]
		public DateTime? DataUsuniecia { get; set; }

		/// <summary>
		/// Dotyczy Split Payment, płatnosć zsa
		/// </summary>
		[XmlElement("zaplata-ks-zsa")]
		public double? ZaplataZSA { get; set; }

		/// <summary>
		/// The nullable VAT amounts are written only when set, so documents without split payment
		/// carry none of these elements.
		/// </summary>
		[XmlElement("vat-calosc")]
		public decimal? VatCalosc { get; set; }

		[XmlElement("vat-pozostaly")]
		public decimal? VatPozostaly { get; set; }

		[XmlElement("vat-ks-zsa")]
		public decimal? VatZSA { get; set; }

		/// <summary>
		/// When null, no element is written at all, which is not the same as sending an explicit
		/// zero.
		/// </summary>
		[XmlElement("wskaznik-split-payment")]
		public byte? SP { get; set; }

		/// <summary>
		/// Wrapped in a "dok-finansowy-kwoty" element with one "dok-finansowy-kwota" per item. A
		/// null list writes no wrapper; an empty list writes an empty wrapper.
		/// </summary>
		[XmlArray("dok-finansowy-kwoty"), XmlArrayItem("dok-finansowy-kwota")]
		public List<OsozEdiDokFinansowyKwota> DokFinansoweKwoty { get; set; }
		#endregion
	}
}
