using System;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace UslugaAktualizacji
{
	/// <summary>
	/// Klasa przechowywujaca informacje o ograniczeniach na kompatybilnosc miedzy skladnikami.
	/// </summary>
	[Serializable]
	[DataContract]	
	[XmlRoot("Zaleznosc")]
	public class InfoKompatybilnosci
	{
		/// <summary>
		/// Nazwa skladnika, od ktorego zalezy wersja skladnika.
		/// </summary>
		[XmlAttribute("Nazwa")]
		[DataMember]
		public String NazwaZaleznosci { get; set; }

		/// <summary>
		/// Minimalna wersja skladnika, od ktorego zalezy skladnik.
		/// </summary>
		[XmlAttribute("Min")]
		[DataMember]
		public String WersjaMin { get; set; }

		/// <summary>
		/// Maksymalna wersja skladnika, od ktorego zalezy skladnik.
		/// </summary>
		[XmlAttribute("Max")]
		[DataMember]
		public String WersjaMax { get; set; }
	}
}
