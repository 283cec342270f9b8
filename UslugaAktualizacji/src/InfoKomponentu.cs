using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace UslugaAktualizacji
{
	/// <summary>
	/// Opis katalogu w ktorym znajduja sie wersje komponentu.
	/// </summary>
	[Serializable]
	[DataContract]
	[XmlRoot("Komponent")]
	public class InfoKomponentu
	{
		#region Constructor

		/// <summary>
		/// Wersje starts empty so a component without versions is still valid to enumerate.
		/// </summary>
		public InfoKomponentu()
		{
			Wersje = new List<InfoInstalacjiWersjiKomponentu>();
		}
		#endregion
		#region Properties

		/// <summary>
		/// Nazwa katalogu komponentu.
		/// </summary>
		[XmlAttribute("Nazwa")]
		[DataMember]
		public string Nazwa { get; set; }

		/// <summary>
		/// Wersje komponentu.
		/// </summary>
		[XmlElement]
		[DataMember]
		public List<InfoInstalacjiWersjiKomponentu> Wersje { get; set; }

		#endregion
	}
}
