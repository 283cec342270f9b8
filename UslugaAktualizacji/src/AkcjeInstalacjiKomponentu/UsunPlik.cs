/*
 * Describes deleting one file, carrying only its path Sciezka as an XML attribute under the root
 * UsunPlikKomponentu. Unlike the move and add actions, it has no conflict setting.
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
	[XmlRoot("UsunPlikKomponentu")]
	public class UsunPlik : AkcjaInstalacjiKomponentu
	{
        [DataMember]
        [XmlAttribute("Sciezka")]
        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly", Justification = "Serializacja XML")]
        public string Sciezka { get; set; }
    }
}
