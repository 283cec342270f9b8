using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;
namespace UslugaAktualizacji
{
	/// <summary>
	/// Opisuje dostepne skladniki, ktore skladaja sie na aplikajce.
	/// </summary>
	[Serializable]
	[DataContract]
	public class InfoWewnetrznePliku : InfoSkladnika
	{
		/// <summary>
		/// Wersje skladnika.
		/// </summary>
		[XmlElement("Wersje")]
		[DataMember]
		public List<InfoRepozytoriumPliku> Wersje { get; set; }

		/// <summary>
		/// Czy wersja nowego skladnika.
		/// </summary>
		[XmlIgnore]
		public bool CzyNowySkladnik { get; set;	}

	}
}
