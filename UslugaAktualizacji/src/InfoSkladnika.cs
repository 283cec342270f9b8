using System;
using System.CodeDom;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace UslugaAktualizacji
{
	/// <summary>
	/// Wpis o skladniku aplikacji.
	/// </summary>
	[Serializable]
	[DataContract]
	[KnownType(typeof(GrupaSkladnikow))]
	[KnownType(typeof(InfoWewnetrznePliku))]
	public class InfoSkladnika
	{
		/// <summary>
		/// Nazwa skladnika.
		/// </summary>
		[DataMember]
		[XmlAttribute("Nazwa")]
		public String Nazwa { get; set; }
	}
}
