/*
 * Describes moving a registry value from one hive and path to another, with a new name and a
 * conflict rule. Only the hive enums and paths are serialized. PelnaSciezka and NowaPelnaSciezka
 * are views that combine or split them through UlPomocnicze, and both serializers ignore them.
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
	[XmlRoot("PrzeniesWartoscRejestru")]
	public class PrzeniesWartoscRejestru : AkcjaInstalacjiKomponentu
	{
        /// <summary>
        /// HKLM is the zero member of EUlRejestru, so these defaults match what an object gets when
        /// DataContractSerializer skips the constructor.
        /// </summary>
        public PrzeniesWartoscRejestru()
		{
			Ul = EUlRejestru.HKLM;
			NowyUl = EUlRejestru.HKLM;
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
		[XmlAttribute("NowaSciezka")]
        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly", Justification = "Serializacja XML")]
		public string NowaSciezka { get; set; }

		[DataMember]
		[XmlAttribute("NowyUl")]
		public EUlRejestru NowyUl { get; set; }

		[DataMember]
		public string NowaNazwa { get; set; }

        [DataMember]
		[XmlAttribute("GdyIstnieje")]
		public EKonflikt GdyJuzIstnieje { get; set; }

        [XmlIgnore]
		public string NowaPelnaSciezka
		{
			get { return UlPomocnicze.NaPelnaSciezke(NowyUl, NowaSciezka); }
			// Splits the incoming value and overwrites both NowyUl and NowaSciezka. Reading
			// NowaPelnaSciezka afterwards rebuilds the path from those two parts.
			set
			{
				EUlRejestru ul;
                string sciezka;
				UlPomocnicze.ZPelnejSciezki(value, out ul, out sciezka);
				NowyUl = ul; NowaSciezka = sciezka;
			}
		}
    }
}
