/*
 * Describes calling method Metoda in the module at Sciezka with a list of parameters, plus a
 * return type, a return value setting and the flag BladNaZwroconymNull. Two XML attribute names
 * differ from their properties: Modul for Sciezka and BladNaZwroconym for BladNaZwroconymNull.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using UslugaAktualizacji.AkcjeInstalacjiKomponentu;
using UslugaAktualizacji.AkcjeInstalacjiKomponentu.AkcjeDodatkowe;

namespace UslugaAktualizacji.AkcjeInstalacjiKomponentu
{
    [DataContract]
    [Serializable]
    [XmlRoot("WywolajModul")]
    public class WywolajModul : AkcjaInstalacjiKomponentu
    {
		/// <summary>
		/// Nie is member 1 of its enum, and Void is the last member of ETypWartosciParametru, so
		/// neither is a zero default. DataContractSerializer skips this constructor, so an omitted
		/// member leaves Tak, Undefined or a null list.
		/// </summary>
		public WywolajModul()
		{
			BladNaZwroconymNull = EOdpowiedzOgolna.Nie;
            Parametry = new List<ParametrWywolania>();
            TypWartosciZwrotnej =  ETypWartosciParametru.Void;
		}

        [DataMember]
        [XmlAttribute("Modul")]
        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly", Justification = "Serializacja XML")]
        public string Sciezka { get; set; }

        [DataMember]
        [XmlAttribute("Metoda")]
        public string Metoda { get; set; }

        [DataMember]
        [XmlAttribute("TypDanych")]
        public string TypDanych { get; set; }

        [DataMember]
        [XmlAttribute("BladNaZwroconym")]
        public EOdpowiedzOgolna BladNaZwroconymNull { get; set; }

		[DataMember]
        [XmlAttribute("WartoscZwrotna")]
        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly", Justification = "Serializacja XML")]
        public string WartoscZwrotna { get; set; }

        [DataMember]
        [XmlAttribute("TypWartosciZwrotnej")]
		public ETypWartosciParametru TypWartosciZwrotnej { get; set; }

        /// <summary>
        /// XmlElement on the list writes each parameter as its own Parametry element directly
        /// inside WywolajModul, with no wrapper element.
        /// </summary>
        [DataMember]
        [XmlElement]
        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly", Justification = "Serializacja XML")]
        public List<ParametrWywolania> Parametry { get; set; }
    }
}
