/*
 * Describes deleting a folder at Sciezka, with GdyNiepusty as its EKonflikt setting. Both are
 * stored as XML attributes.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using UslugaAktualizacji.AkcjeInstalacjiKomponentu;
using UslugaAktualizacji.AkcjeInstalacjiKomponentu.AkcjeDodatkowe;

namespace UslugaAktualizacji.AkcjeInstalacjiKomponentu
{
    [DataContract]
	[Serializable]
	[XmlRoot("UsunFolder")]
	public class UsunFolder : AkcjaInstalacjiKomponentu
	{
		[DataMember]
		[XmlAttribute("Sciezka")]
        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly", Justification = "Serializacja XML")]
		public string Sciezka { get; set; }

		/// <summary>
		/// When left unset, this is Blad, the zero member of EKonflikt.
		/// </summary>
		[DataMember]
		[XmlAttribute("GdyNiepusty")]
		public EKonflikt GdyNiepusty { get; set; }
	}
}
