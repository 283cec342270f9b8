/*
 * Describes moving a registry key from one hive and path to another, with a new name and a
 * conflict rule. Each end is stored as a hive enum plus a path. PelnaSciezka and NowaPelnaSciezka
 * join or split that pair through UlPomocnicze. Both serializers skip these two full-path
 * properties, so only the parts are persisted.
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
	[XmlRoot("PrzeniesKluczRejestru")]
	public class PrzeniesKluczRejestru : AkcjaInstalacjiKomponentu
	{
        /// <summary>
        /// Both hives default to HKLM, which is also the enum's zero member. An object created
        /// without this constructor therefore gets the same hives.
        /// </summary>
        public PrzeniesKluczRejestru()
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
			// Splits the incoming full path and assigns both Ul and Sciezka in one step, so the
			// hive and path are replaced together.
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
