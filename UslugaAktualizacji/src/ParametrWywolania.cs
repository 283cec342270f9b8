using System;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace UslugaAktualizacji
{
	[Serializable]
	[DataContract]
	[XmlRoot("Parametr")]
	public class ParametrWywolania
	{
		/// <summary>
		/// Nazwa parametru.
		/// </summary>
		[XmlAttribute("Nazwa")]
		[DataMember]
		public string Nazwa { get; set; }

		/// <summary>
		/// Wartość w postaci stringa.
		/// </summary>
		[XmlAttribute("Wartosc")]
		[DataMember]
		public string Wartosc { get; set; }

		/// <summary>
		/// Typ wartości parametru.
		/// </summary>
		[XmlAttribute("Typ")]
		[DataMember]
		public ETypWartosciParametru TypWartosci { get; set; }
	}
}
