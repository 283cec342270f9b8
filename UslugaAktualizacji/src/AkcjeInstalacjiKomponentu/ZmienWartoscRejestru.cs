/*
 * Describes setting a registry value by hive and path, with a new name, type, value and conflict
 * rule. PelnaSciezka reads and writes the hive and path as one string through UlPomocnicze, and
 * neither serializer persists it.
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
	[XmlRoot("ZmienWartoscRejestru")]
	public class ZmienWartoscRejestru : AkcjaInstalacjiKomponentu
	{
        /// <summary>
        /// Unknown and HKLM are the zero members of their enums. An object built without this
        /// constructor, as DataContractSerializer does, ends up with the same values.
        /// </summary>
        public ZmienWartoscRejestru()
		{
			NowyTyp = ETypWartosciRejestru.Unknown;
			Ul = EUlRejestru.HKLM;
		}

        [DataMember]
		[XmlAttribute("Sciezka")]
        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly", Justification = "Serializacja XML")]
		public string Sciezka { get; set; }

        [DataMember]
		[XmlAttribute("Ul")]
		public EUlRejestru Ul { get; set; }

        [XmlIgnore]
		public string PelnaSciezka
		{
			get { return UlPomocnicze.NaPelnaSciezke(Ul, Sciezka); }
			set
			{
				EUlRejestru ul;
                string sciezka;
				UlPomocnicze.ZPelnejSciezki(value,out ul, out sciezka);
				Ul = ul; Sciezka = sciezka;
			}
		}

		[DataMember]
		[XmlAttribute("NowaNazwa")]
        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly", Justification = "Serializacja XML")]
		public string NowaNazwa { get; set; }

		[DataMember]
		[XmlAttribute("NowyTyp")]
		public ETypWartosciRejestru NowyTyp { get; set; }

		/// <summary>
		/// The value is stored as a string whatever NowyTyp is, and no conversion happens in this
		/// class.
		/// </summary>
		[DataMember]
		[XmlAttribute("NowaWartosc")]
        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly", Justification = "Serializacja XML")]
		public string NowaWartosc { get; set; }

		[DataMember]
		[XmlAttribute("GdyIstnieje")]
		public EKonflikt GdyJuzIstnieje { get; set; }
    }
}
