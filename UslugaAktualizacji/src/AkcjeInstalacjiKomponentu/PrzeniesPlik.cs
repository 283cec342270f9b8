/*
 * Describes a file move from Sciezka to NowaSciezka, with a new name and a conflict rule, under
 * the XML root PrzeniesPlikKomponentu. NowaNazwa lacks XmlAttribute, so XmlSerializer writes it as
 * a child element.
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
	[XmlRoot("PrzeniesPlikKomponentu")]
	public class PrzeniesPlik : AkcjaInstalacjiKomponentu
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
        /// When not set, this holds Blad, the zero member of EKonflikt.
        /// </summary>
        [DataMember]
		[XmlAttribute("GdyIstnieje")]
		public EKonflikt GdyJuzIstnieje { get; set; }
    }
}
