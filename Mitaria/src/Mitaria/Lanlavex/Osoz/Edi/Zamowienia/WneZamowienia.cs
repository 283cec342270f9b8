using Osoz.Edi.Helpers;
using Osoz.Edi.Wspolne;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace Mitaria.Lanlavex.Osoz.Edi.Zamowienia
{
	/// <summary>
	/// Klasa do deserializacji dokumentu zamowienia.
	/// </summary>
	[XmlRoot(ElementName = "dokumenty", Namespace = "http://www.edi-vendor.example/osoz-edi")]
	public class OsozEdiZamowienieDok {
		/// <summary>
		/// Zawiera informacje o komunikacie oraz podmiocie IDKNT_KS, który wystawił dokument.
		/// </summary>
		[XmlElement("info")]
		public OsozEdiInfo Info { get; set; }

		/// <summary>
		/// lista kontrahentów występujących w zamówieniach (dostawca, odbiorca oraz biuro
		/// handlowe w nagłowku zamównienia). W ramach tego zbioru składowego zawsze przesyłane
		/// są wszystkie dane zwiazane z kontrahentem wystepującym w dokumentach
		/// przekazywanych partnerowi.
		/// </summary>
		[XmlArray("kontrahenci")]
		[XmlArrayItem("kontrahent")]
		public List<OsozEdiKontrahent> Kontrahenci { get; set; }

		/// <summary>
		/// lista towarów występujących w zamówieniach (towary w pozycjach). W ramach tego
		/// zbioru składowego zawsze przesyłane są wszystkie dane związane z towarem
		/// wystepującym w dokumentach przekazywanych partnerowi.
		/// </summary>
		[XmlArray("towary")]
		[XmlArrayItem("towar")]
		public List<OsozEdiTowar> Towary { get; set; }

		/// <summary>
		/// Dane dokumentu zamowien.
		/// </summary>
		[XmlArray("zamowienia")]
		[XmlArrayItem("zamowienie")]
		public List<OsozEdiZamowienie> Zamowienia { get; set; }
	}
	/// <summary>
	/// Klasa zawiera dane naglowka dokumentu zamowienia.
	/// </summary>
	public class OsozEdiZamowienieNaglowek
	{
		/// <summary>
		/// Identyfikator zamówienia w systemie partnera.
		/// </summary>
		[XmlElement("id-zamowienia")]
		public string IdZamowienia { get; set; }

		/// <summary>
		/// Identyfikator podmiotu IDKNT_KS który należy dostawcy.
		/// </summary>
		[XmlElement("id-knt-dostawcy")]
		public int IdDostawca { get; set; }

		/// <summary>
		/// Identyfikator podmiotu IDKNT_KS który należy do odbiorcy (zamawiającego).
		/// </summary>
		[XmlElement("id-knt-odbiorcy")]
		public int IdOdbiorca { get; set; }

		/// <summary>
		/// Data zamówienia.
		/// </summary>
		[XmlElement("data-wystawienia")]
		public DateTime DataWystawienia { get; set; }

		///<summary>
		/// Numer zamówienia.
		/// </summary>
		[XmlElement("nr-zamowienia")]
		public string Numer { get; set; }

		/// <summary>
		/// Sugerowana data realizacji zamówienia.
		/// </summary>
		[XmlElement("sug-data-realizacji")]
		public DateTime? SugerowanaDataRealizacji { get; set; }

		/// <summary>
		/// Uwagi do zamówienia.
		/// </summary>
		[XmlElement("uwagi")]
		public string Uwagi { get; set; }

		/// <summary>
		/// Identyfikator podmiotu IDKNT_KS który należy do Biura Handlowego.
		/// </summary>
		[XmlElement("id-knt-biura-handlowego")]
		public int? IdBiuraHandlowego { get; set; }
	}

	/// <summary>
	/// Klasa zawiera dane pozycji dokumentu zamowienia.
	/// </summary>
	public class OsozEdiZamowieniePozycja {
		/// <summary>
		/// Zbiór składowy obsługiwany bez znaczenia przez system (valid od KS3 pl.
		/// 2.07.12.081)
		/// </summary>
		[XmlElement("id-poz-zamowienia")]
		public int? IdPozycji { get; set; }

		/// <summary>
		/// Numer pozycji.
		/// </summary>
		[XmlElement("nr-poz-zamowienia")]
		public int NrPozycji { get; set; }

		/// <summary>
		/// Identyfikator (IDFARM) towaru z pozycji zamówienia.
		/// </summary>
		[XmlElement("id-towaru")]
		public int IdTowar { get; set; }

		/// <summary>
		/// Ilość towaru w pozycji.
		/// </summary>
		[XmlElement("ilosc")]
		public decimal Ilosc { get; set; }

		/// <summary>
		/// Identyfikator (Idsymb) źródła ceny (SRCPRC) towaru z pozycji zamówienia. Przy
		/// imporcie ustawiana domyślna źródła dla kontrahenta.
		/// </summary>
		[XmlElement("id-zrodla-ceny")]
		public string IdZrodlaCeny { get; set; }

		/// <summary>
		/// Uwagi do pozycji.
		/// </summary>
		[XmlElement("uwagi")]
		public string Uwagi { get; set; }

		/// <summary>
		/// Identyfikator (Idpoz) oferty promocyjnej w która została wygenerowana poprzez
		/// kliknięcie “Kupuję” w webkontakcie (pole valid od KS3 pl. 2.07.12.157).
		/// </summary>
		[XmlElement("id-poz-promocji")]
		public int? IdPozycjiPromocji { get; set; }

		/// <summary>
		/// Identyfikator globalnej oferty promocyjnej wystawionej przez hurtownię
		/// (Identyfikator wewnętrzny IDPOZ ze zbioru składowego GPRYM) w ramach której
		/// została złożona pozycja zamówienia w która została wygenerowana poprzez
		/// kliknięcie “Kupuję” w webkontakcie. (pole valid od KS3 pl. 2.07.13.072 )
		/// </summary>
		[XmlElement("id-poz-promocji-glob")]
		public int? IdPozycjiPromocjiGlob { get; set; }
	}

	/// <summary>
	/// Klasa zawiera dane pozycji dokumentu zamowienia o precesie masek bloz.
	/// </summary>
	public class OsozEdiZamowieniePozycjaMaskaBloz {
		/// <summary>
		/// Nazwa handlowa leku w Partii RES. Nazwa jest taka sama jak pobrana z E-KW które
		/// otrzymuje dostawca ale tylko do pierwszego znaku "(".
		/// </summary>
		[XmlElement("nazwa-handlowa")]
		public string NazwaHandlowa { get; set; }

		/// <summary>
		/// Postać produktu 
		/// </summary>
		[XmlElement("postac-produktu")]
		public string Postac { get; set; }

		/// <summary>
		/// Dawka produktu 
		/// </summary>
		[XmlElement("dawka-produktu")]
		public string Dawka { get; set; }

		/// <summary>
		/// Opakowanie
		/// </summary>
		[XmlElement("opakowanie")]
		public string Opakowanie { get; set; }

		/// <summary>
		/// Podmiot odpowiedzialny 
		/// </summary>
		[XmlElement("podmiot-odpowiedzialny")]
		public string PodmiotOdp { get; set; }

		/// <summary>
		/// Kod kreskowy produktu krajowego 
		/// </summary>
		[XmlElement("produkt-krajowy")]
		public string ProduktKrajowy { get; set; }

		/// <summary>
		/// Kod kreskowy produktu zagranicznego 
		/// </summary>
		[XmlElement("produkt-zagraniczny")]
		public string ProduktZagraniczny { get; set; }
	}

	/// <summary>
	/// Klasa zawierajaca dane zamowienia pojedynczego zamowienia.
	/// </summary>
	public class OsozEdiZamowienie {
		/// <summary>
		/// Naglowek dokumentu zamowienia.
		/// </summary>
		[XmlElement("naglowek")]
		public OsozEdiZamowienieNaglowek Naglowek { get; set; }

		/// <summary>
		/// Pozycje dokumentu zamowienia.
		/// </summary>
		[XmlArray("pozycje")]
		[XmlArrayItem("pozycja")]
		public List<OsozEdiZamowieniePozycja> Pozycje { get; set; }
	}

	/// <summary>
	/// Helper statyczny do serializacji/deserializacji dokumentu zamowienia.
	/// </summary>
	public static class OsozEdiZamowienieHelper {
		/// <summary>
		/// Odczytuje dokument z xml przeslany strumieniem.
		/// </summary>
		/// <param name="zrodlo">Strumienia z danymi</param>
		public static OsozEdiZamowienieDok Odczytaj(Stream zrodlo) {
			// The root is "dokumenty" in the shared namespace. Each order's header and positions
			// come from "naglowek" and "pozycje". A missing "zamowienia" wrapper leaves Zamowienia
			// null rather than empty. DataWystawienia is a plain DateTime, so an absent element
			// leaves DateTime.MinValue, while the suggested date is nullable. Nullable ids read as
			// null when absent: IdBiuraHandlowego, IdPozycji and both promotion ids. NrPozycji and
			// IdTowar read as 0. Ilosc uses the culture-independent XML format, so "1.5" is one
			// and a half on any machine. IdZrodlaCeny is kept as text. This header reads its
			// suggested date from "sug-data-realizacji", unlike the confirmation header's
			// "data-realizacji".
			return OsozEdiHelper.Odczytaj<OsozEdiZamowienieDok>(zrodlo);
		}
	}
}
