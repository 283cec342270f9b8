using Osoz.Edi.Helpers;
using Osoz.Edi.Wspolne;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace Mitaria.Lanlavex.Osoz.Edi.Zamowienia
{
	/// <summary>
	/// Klasa do deserializacji dokumentu normy magazynowej.
	/// </summary>
	[XmlRoot(ElementName = "dokumenty", Namespace = "http://www.edi-vendor.example/osoz-edi")]
	public class OsozEdiNormaMagazynowaDok {
		/// <summary>
		/// Zawiera informacje o komunikacie oraz podmiocie IDKNT_KS, który wystawił dokument.
		/// </summary>
		[XmlElement("info")]
		public OsozEdiInfo Info { get; set; }

		/// <summary>
		/// lista towarow wystepujących w normach magazynowych (towary w nagłowku oraz towary
		/// w pozycjach). W ramach tego dokumentu zawsze przesylane są wszystkie dane związane
		/// z towarem wystepującym w normach magazynowych przekazywanych partnerowi..
		/// </summary>
		[XmlArray("towary")]
		[XmlArrayItem("towar")]
		public List<OsozEdiTowar> Towary { get; set; }

		/// <summary>
		/// Zawiera dane dokumentu zamowienia dotyczacego normy magazynowej.
		/// </summary>
		[XmlElement("norma-magazynowa")]
		public OsozEdiNormaMagazynowaNaglowek NormaMagazynowa { get; set; }
	}
	/// <summary>
	/// Klasa zawiera naglowek dokumentu normy magazynowej.
	/// </summary>
	public class OsozEdiNormaMagazynowaNaglowek
	{
		/// <summary>
		/// Identyfikator normy magazynowej.
		/// </summary>
		[XmlElement("id")]
		public int Id { get; set; }

		/// <summary>
		/// Nazwa normy magazynowej.
		/// </summary>
		[XmlElement("nazwa")]
		public string Nazwa { get; set; }

		/// <summary>
		/// Opis normy magazynowej.
		/// </summary>
		[XmlElement("opis")]
		public string Opis { get; set; }

		/// <summary>
		/// Parametry normy magazynowej globalnej.
		/// </summary>
		[XmlElement("parametry-liczenia")]
		public OsozEdiNormaMagazynowaParametry ParametryLiczenia { get; set; }

		/// <summary>
		/// Lista pozycji normy magazynowej.
		/// </summary>
		[XmlArray("pozycje")]
		[XmlArrayItem("pozycja")]
		public List<OsozEdiNormaMagazynowaPozycja> Pozycje { get; set; }
	}

	/// <summary>
	/// Klasa zawiera pojedynczą pozycję normy magazynowej.
	/// </summary>
	public class OsozEdiNormaMagazynowaPozycja
	{
		/// <summary>
		/// Identyfikator (Idfarm) towaru z pozycji normy magazynowej.
		/// </summary>
		[XmlElement("id-towaru")]
		public int IdTowar { get; set; }

		/// <summary>
		/// Liczba dni zapasu w normie magazynowej.
		/// </summary>
		[XmlElement("dni-zapasu")]
		public int LiczbaDniZapasu { get; set; }

		/// <summary>
		/// Ilość minimalna towaru z pozycji normy magazynowej.
		/// </summary>
		[XmlElement("ilosc-min")]
		public int? IloscMin { get; set; }
	}
	/// <summary>
	/// Klasa zawiera parametry liczenia globalnego normy magazynowej.
	/// </summary>
	public class OsozEdiNormaMagazynowaParametry
	{
		/// <summary>
		/// Liczba dni sprzedaży w normie magazynowej globalnej.
		/// </summary>
		[XmlElement("liczba-dni-sprzedazy")]
		public int? LiczbaDniSprzedazy {get;set;}

		/// <summary>
		/// Poczatek okresu sprzedaży w normie magazynowej globalnej.
		/// </summary>
		[XmlElement("poczatek-okresu-sprzedazy")]
		public DateTime? PoczatekOkresuSprzedazy {get;set;}

		/// <summary>
		/// Koniec okresu sprzedaży w normie magazynowej globalnej.
		/// </summary>
		[XmlElement("koniec-okresu-sprzedazy")]
		public DateTime? KoniecOkresuSprzedazy {get;set;}
	}
	/// <summary>
	/// Helper statyczny do serializacji/deserializacji dokumentu normy magazynowej.
	/// </summary>
	public static class OsozEdiNormaMagazynowaHelper
	{
		/// <summary>
		/// Odczytuje dokument z xml przeslany strumieniem.
		/// </summary>
		/// <param name="zrodlo">Strumienia z danymi</param>
		public static OsozEdiNormaMagazynowaDok Odczytaj(Stream zrodlo) {
			// The root is "dokumenty" in the shared namespace, the same root as orders and
			// confirmations. IdTowar and LiczbaDniZapasu are plain int, so a missing element
			// yields 0. IloscMin and the counting parameters are nullable, so a missing element
			// yields null and stays distinguishable from zero. The towary and pozycje lists stay
			// null when their wrapper element is absent, and are empty lists when the wrapper has
			// no items. Date text that cannot be parsed makes the read throw.
			return OsozEdiHelper.Odczytaj<OsozEdiNormaMagazynowaDok>(zrodlo);
		}
	}
}
