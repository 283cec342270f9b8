/*
 * Holds three string values, serialized either as attributes of a Korelacja XML element or as
 * data-contract members.
 */
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace UslugaAktualizacji
{
	[System.Serializable]
	[XmlRootAttribute("Korelacja")]
	[DataContract]
	public class Korelacja
	{
		[XmlAttribute("TypAkcji")]
		[DataMember]
		public string TypAkcji { get; set; }

		[XmlAttribute("NazwaAkcji")]
		[DataMember]
		public string NazwaAkcji { get; set; }

		[XmlAttribute("Wersja")]
		[DataMember]
		public string Wersja { get; set; }
	}
}
