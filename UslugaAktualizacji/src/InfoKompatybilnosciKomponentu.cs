using System;
using System.Runtime.Serialization;

namespace UslugaAktualizacji
{
	/// <summary>
	/// Klasa przechowywujaca informacje o ograniczeniach na kompatybilnosc miedzy skladnikami.
	/// </summary>
	[DataContract]
	public class InfoKompatybilnosciKomponentu : InfoKompatybilnosci
	{
		/// <summary>
		/// Nazwa komponentu do ktorego dopisane jest ograniczenie.
		/// </summary>
		[DataMember]
		public String Komponent { get; set; }
	}
}
