using Osoz.Edi.Helpers;
using Osoz.Edi.Wspolne;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace Mitaria.Lanlavex.Osoz.Edi.Zamowienia
{
	/// <summary>
	/// Klasa do deserializacji dokumentu potwierdzenia zamowienia.
	/// </summary>
	[XmlRoot(ElementName = "dokumenty", Namespace="http://www.edi-vendor.example/osoz-edi")]
    public class OsozEdiPotwierdzenieZamowieniaDok {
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
		/// Lista towarów występujących w zamówieniach (towary w pozycjach).
		/// </summary>
		[XmlArray("towary")]
        [XmlArrayItem("towar")]
        public List<OsozEdiTowar> Towary { get; set; }

		/// <summary>
		/// lista wszystkich potwierdzeń złożonych do systemu
		/// </summary>
		[XmlArray("potwierdzenia-zam")]
        [XmlArrayItem("potwierdzenie-zam")]
        public List<OsozEdiPotwierdzenieZamowienia> Potwierdzenia { get; set; }
    }
	/// <summary>
	/// Klasa zawierajaca naglowek dokumentu potwierdzenia zamowienia.
	/// </summary>
    public class OsozEdiPotwierdzenieZamowieniaNaglowek {
		/// <summary>
		/// Identyfikator zamówienia w systemie partnera.
		/// </summary>
		[XmlElement("id-zamowienia")]
        public string IdZamowienia { get; set; }

		/// <summary>
		/// Identyfikator podmiotu IDKNT_KS który należy do dostawcy.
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

		/// <summary>
		/// Numer zamówienia.
		/// </summary>
		[XmlElement("nr-zamowienia")]
        public string Numer { get; set; }

		/// <summary>
		/// Sugerowana data realizacji zamówienia.
		/// </summary>
		[XmlElement("data-realizacji")]
        public DateTime? SugerowanaDataRealizacji { get; set; }

		/// <summary>
		/// Uwagi do zamówienia.
		/// </summary>
		[XmlElement("uwagi")]
        public string Uwagi { get; set; }

		/// <summary>
		/// Wartość netto potwierdzenia, suma wartości netto wszystkich pozycji . Wartość
		/// zaokrąglona do 2 miejsc po przecinku.
		/// </summary>
		[XmlElement("wartosc-netto")]
        public decimal WartoscNetto { get; set; }

		/// <summary>
		/// Wartość brutto potwierdzenia, brutto wartości netto wszystkich pozycji. Wartość
		/// zaokrąglona do 2 miejsc po przecinku.
		/// </summary>
		[XmlElement("wartosc-brutto")]
        public decimal WartoscBrutto { get; set; }
    }
	/// <summary>
	/// Klasa zawierajaca pojedyncza pozycje dokumentu potwierdzenia zamowienia.
	/// </summary>
    public class OsozEdiPotwierdzenieZamowieniaPozycja {
		/// <summary>
		/// Zbiór składowy obsługiwany bez znaczenia przez system (valid od KS3 pl.
		/// 2.07.12.081), jednakże obecnośc tego zbioru składowego jest wymagana
		/// aby informacje na temat statusu zamówienia była widoczna w webkontaktcie.
		/// W przypadku potwierdzeniu kompletnego pozycje zamówienia w zbiorze same
		/// Int32.MinValue ale zbiór jest wymagany.
		/// </summary>
		[XmlElement("id-poz-zamowienia")]
        public int? IdPozycji { get; set; }

		/// <summary>
		/// Numer pozycji.
		/// </summary>
		[XmlElement("nr-poz-potwierdzenia")]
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
		/// Ilość towaru zrealizowana w ramach pozycji. W przypadku zrealizowania
		/// kompletnego jest to informacja zbędna i odbiorca może jej nie obsługiwać.
		/// </summary>
		[XmlElement("ilosc-zrealizowana")]
        public decimal IloscZrealizowana { get; set; }

		/// <summary>
		/// Status towaru oraz etap realizacji zamówienia dla pojedynczej pozycji.
		/// Symbol etapu pobierany z ewd.dsc_config.params_list pole stage wartość
		/// static<pre>edi.statusy_zam</pre>.
		/// </summary>
		[XmlElement("etap-realizacji")]
        public string EtapRealizacji { get; set; }

		/// <summary>
		/// Czy pozycja jest wstrzymana.
		/// </summary>
		[XmlElement("wstrzymana")]
        public string Wstrzymana { get; set; }

		/// <summary>
		/// Uwagi do zamówienia.
		/// </summary>
		[XmlElement("uwagi")]
        public string Uwagi { get; set; }

		/// <summary>
		/// Sugerowana data realizacji.
		/// </summary>
		[XmlElement("data-realizacji")]
		public DateTime? DataRealizacji {get; set;}
	}
	/// <summary>
	/// Klasa zawierajaca dane pojedynczego potwierdzenia zamowienia.
	/// </summary>
	public class OsozEdiPotwierdzenieZamowienia {
		/// <summary>
		/// Naglowek dokumentu potwierdzenia.
		/// </summary>
		[XmlElement("naglowek")]
        public OsozEdiPotwierdzenieZamowieniaNaglowek Naglowek { get; set; }

		/// <summary>
		/// Lista pozycji dokumentu potwierdzenia
		/// </summary>
		[XmlArray("pozycje")]
        [XmlArrayItem("pozycja")]
        public List<OsozEdiPotwierdzenieZamowieniaPozycja> Pozycje { get; set; }
    }
	/// <summary>
	/// Helper statyczny do serializacji/deserializacji dokumentu potwierdzenia zamowienia.
	/// </summary>
	public static class OsozEdiPotwierdzenieZamowieniaHelper {
		/// <summary>
		/// Odczytuje dokument z xml przeslany strumieniem.
		/// </summary>
		/// <param name="zrodlo">Strumienia z danymi</param>
		public static OsozEdiPotwierdzenieZamowieniaDok Odczytaj(Stream zrodlo) {
			// The root is "dokumenty" in the shared namespace. Within a position, DataRealizacji
			// is read from the hyphenated element "data-realizacji". The header's suggested date is read
			// from "data-realizacji", while the order header uses "sug-data-realizacji", so
			// neither header type reads the other's element. IloscZrealizowana is a plain decimal:
			// a missing element reads as 0 and cannot be told apart from a realised quantity of
			// zero. IdPozycji is nullable and reads as null when absent. Decimals use the
			// culture-independent XML format with a dot, so "12.50" reads the same whatever the
			// machine culture. Wstrzymana and EtapRealizacji keep the raw text sent.
			return OsozEdiHelper.Odczytaj<OsozEdiPotwierdzenieZamowieniaDok>(zrodlo);
		}
    }

}
