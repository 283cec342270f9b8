/*
 * Describes running a script. Typ, an XML attribute, picks the script kind, and the script body is
 * the element's text content.
 */
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using UslugaAktualizacji.AkcjeInstalacjiKomponentu;
using UslugaAktualizacji.AkcjeInstalacjiKomponentu.AkcjeDodatkowe;

namespace UslugaAktualizacji.AkcjeInstalacjiKomponentu
{
    [DataContract]
    [XmlRoot("WywolajShell")]
    public class WywolajShell : AkcjaInstalacjiKomponentu
    {
        [DataMember]
        [XmlAttribute("Typ")]
        public ETypWywolaniaShell Typ { get; set; }

        /// <summary>
        /// XmlText maps all inner text of WywolajShell here, so the script sits between the tags.
        /// </summary>
        [DataMember]
        [XmlText]
        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly", Justification = "Serializacja XML")]
        public string Skrypt { get; set; }

    }
}
