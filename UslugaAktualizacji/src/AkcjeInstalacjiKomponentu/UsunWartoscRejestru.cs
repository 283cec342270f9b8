/*
 * Describes deleting a registry value given by a hive and a path. PelnaSciezka offers both as one
 * string through UlPomocnicze and is never serialized.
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
	[XmlRoot("UsunWartoscRejestru")]
	public class UsunWartoscRejestru : AkcjaInstalacjiKomponentu
	{
        /// <summary>
        /// HKLM is the zero member, so this default also holds without the constructor.
        /// </summary>
        public UsunWartoscRejestru()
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
			set
			{
				EUlRejestru ul;
                string sciezka;
				// Writes both parts from the split result.
				UlPomocnicze.ZPelnejSciezki(value,out ul, out sciezka);
				Ul = ul; Sciezka = sciezka;
			}
		}
    }
}
