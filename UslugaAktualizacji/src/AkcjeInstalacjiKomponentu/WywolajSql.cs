/*
 * Describes running an SQL command against a named database. Baza is an attribute of the
 * WywolajSQL element, and Komenda is its text content.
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
	[XmlRoot("WywolajSQL")]
	public class WywolajSQL : AkcjaInstalacjiKomponentu
	{
        [DataMember]
		[XmlAttribute("Baza")]
        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly", Justification = "Serializacja XML")]
		public string Baza { get; set; }

        /// <summary>
        /// XmlText maps the element's inner text here, so the command is written between the tags
        /// rather than as an attribute.
        /// </summary>
        [DataMember]
		[XmlText]
        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly", Justification = "Serializacja XML")]
		public string Komenda { get; set; }
    }
}
