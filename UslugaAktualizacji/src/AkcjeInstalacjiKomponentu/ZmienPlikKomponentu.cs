/*
 * Describes changing a component file at Sciezka to NowyPlik, with a new name, a new version and a
 * conflict rule. All five properties map to XML attributes and to data contract members.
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
	[XmlRoot("ZmienPlikKomponentu")]
	public class ZmienPlikKomponentu : AkcjaInstalacjiKomponentu
	{
		[DataMember]
		[XmlAttribute("NowaNazwa")]
        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly", Justification = "Serializacja XML")]
		public string NowaNazwa { get; set; }

		[DataMember]
		[XmlAttribute("NowyPlik")]
        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly", Justification = "Serializacja XML")]
		public string NowyPlik { get; set; }

		/// <summary>
		/// The version is kept as a plain string, so no format check happens here.
		/// </summary>
		[DataMember]
		[XmlAttribute("NowaWersja")]
		public string NowaWersja { get; set; }

		[DataMember]
		[XmlAttribute("Sciezka")]
        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly", Justification = "Serializacja XML")]
		public string Sciezka { get; set; }

        /// <summary>
        /// When left unset, this is Blad.
        /// </summary>
        [DataMember]
		[XmlAttribute("GdyIstnieje")]
		public EKonflikt GdyJuzIstnieje { get; set; }
	}
}
