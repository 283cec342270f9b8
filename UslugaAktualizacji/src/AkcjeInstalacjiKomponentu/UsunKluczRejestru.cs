/*
 * Describes deleting a registry key given by a hive and a path, plus an EKonflikt setting
 * GdyNiepusty. PelnaSciezka joins or splits the hive and path through UlPomocnicze, and the
 * serializers ignore it.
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
	[XmlRoot("UsunKluczRejestru")]
	public class UsunKluczRejestru : AkcjaInstalacjiKomponentu
	{
        /// <summary>
        /// HKLM is the zero member, so the hive stays the same even when no constructor runs.
        /// </summary>
        public UsunKluczRejestru()
		{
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
			// Overwrites both Ul and Sciezka from the single full-path value.
			set
			{
				EUlRejestru ul;
                string sciezka;
				UlPomocnicze.ZPelnejSciezki(value,out ul, out sciezka);
				Ul = ul; Sciezka = sciezka;
			}
		}

        [DataMember]
		[XmlAttribute("GdyNiepusty")]
		public EKonflikt GdyNiepusty { get; set; }
    }
}
