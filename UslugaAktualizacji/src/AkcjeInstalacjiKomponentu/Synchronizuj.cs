/*
 * Holds a meeting point name and a wait time, read from the Synchronizuj XML element. Unlike the
 * action classes here, it derives from object only.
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
    [XmlRoot("Synchronizuj")]
    public class Synchronizuj
    {
        [DataMember]
        [XmlAttribute("PunktSpotkan")]
        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly", Justification = "Serializacja XML")]
        public string PunktSpotkan { get; set; }
        
        /// <summary>
        /// Written as a child element rather than an attribute. As a uint it cannot be negative,
        /// and it is 0 when unset.
        /// </summary>
        [DataMember]
        [XmlElement("CzasOczekiwania")]
        public uint CzasOczekiwania { get; set; }
    }
}
