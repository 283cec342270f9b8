/*
 * Describes an install action that places a temporary file, giving its name, repository entry,
 * version, target path and conflict rule. Every property maps to an XML attribute, and the
 * repository entry is written as Repo rather than PlikRepo.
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
    [XmlRoot("DodajPlikWymczasowy")]
    public class DodajPlikTymczasowy : AkcjaInstalacjiKomponentu
    {
        [DataMember]
        [XmlAttribute("Nazwa")]
        public string Nazwa { get; set; }

        [DataMember]
        [XmlAttribute("Repo")]
        public string PlikRepo { get; set; }

        [DataMember]
        [XmlAttribute("Wersja")]
        public string Wersja { get; set; }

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
