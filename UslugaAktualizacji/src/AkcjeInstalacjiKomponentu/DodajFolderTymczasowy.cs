/*
 * Describes an install action that adds a temporary folder. XmlSerializer reads its three
 * properties as the attributes Nazwa, Sciezka and GdyIstnieje, and DataContractSerializer reads
 * them as members.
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
    [XmlRoot("DodajFolderTymczasowy")]
    public class DodajFolderTymczasowy : AkcjaInstalacjiKomponentu
    {
        [DataMember]
        [XmlAttribute("Nazwa")]
        public string Nazwa { get; set; }

        [DataMember]
        [XmlAttribute("Sciezka")]
        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly", Justification = "Serializacja XML")]
        public string Sciezka { get; set; }

        /// <summary>
        /// When left unset, this is Blad, the zero member of EKonflikt.
        /// </summary>
        [DataMember]
        [XmlAttribute("GdyIstnieje")]
        public EKonflikt GdyJuzIstnieje { get; set; }
    }
}
