/*
 * Describes a folder move from Sciezka to NowaSciezka, with a new name and a conflict rule.
 * NowaNazwa has no XmlAttribute, so XmlSerializer writes it as a child element. The other
 * properties are written as attributes.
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
    [XmlRoot("PrzeniesFolder")]
    public class PrzeniesFolder : AkcjaInstalacjiKomponentu
    {
        [DataMember]
        [XmlAttribute("Sciezka")]
        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly", Justification = "Serializacja XML")]
        public string Sciezka { get; set; }

        [DataMember]
        [XmlAttribute("NowaSciezka")]
        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly", Justification = "Serializacja XML")]
        public string NowaSciezka { get; set; }

        [DataMember]
        public string NowaNazwa { get; set; }

        /// <summary>
        /// When left unset, this is Blad, the zero member of EKonflikt.
        /// </summary>
        [DataMember]
        [XmlAttribute("GdyIstnieje")]
        public EKonflikt GdyJuzIstnieje { get; set; }

    }
}
