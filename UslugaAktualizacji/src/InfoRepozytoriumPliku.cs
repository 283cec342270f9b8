using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace UslugaAktualizacji
{
	/// <summary>
	/// Wpis o wersji skladnika.
	/// </summary>
	[Serializable]
	[DataContract]
	[XmlRoot("Wersja")]
	public class InfoRepozytoriumPliku
	{
		/// <summary>
		/// Only the backing version field and the checksum and path properties travel over the data
		/// contract; the Duza, Mala, Kompilacja and Poprawka properties are read-only views of it.
		/// </summary>
		[DataMember]
		WersjaWewnetrzna fWersja;

		public InfoRepozytoriumPliku(uint duza=0, uint mala=0, uint kompilacja=0, uint poprawka=0)
		{
			fWersja = new WersjaWewnetrzna(duza, mala, kompilacja, poprawka);
		}

		#region Atributes

		/// <summary>
		/// Cyfra wersji skladnika.
		/// </summary>
		[XmlAttribute("Duza")]
		public uint Duza
		{
			get
			{
				return fWersja.Duza;
			}
		}

		/// <summary>
		/// Cyfra wersji skladnika.
		/// </summary>
		[XmlAttribute("Mala")]
		public uint Mala
		{
			get
			{
				return fWersja.Mala;
			}
		}

		/// <summary>
		/// Cyfra wersji skladnika.
		/// </summary>
		[XmlAttribute("Kompilacja")]
		public uint Kompilacja
		{
			get
			{
				return fWersja.Kompilacja;
			}
		}

		/// <summary>
		/// Cyfra wersji skladnika.
		/// </summary>
		[XmlAttribute("Poprawka")]
		public uint Poprawka
		{
			get
			{
				return fWersja.Poprawka;
			}
		}

		/// <summary>
		/// Suma kontrola pliku skladnika.
		/// </summary>
		[XmlElement("SumaKontrolna")]
		[DataMember]
		public string SumaKontrolna { get; set; }

		[XmlIgnore]
		public string Wersja
		{
			get { return fWersja.ToString(); }
			// System.Version.Parse throws on bad text. When only two or three parts are given, the
			// missing Build or Revision is -1 and is stored as 0, so "1.2" gives 1.2.0.0.
			set
			{
				System.Version tmp = System.Version.Parse(value);
				fWersja = new WersjaWewnetrzna((uint)tmp.Major, (uint)tmp.Minor, (uint)Math.Max(tmp.Build, 0),
					(uint)Math.Max(tmp.Revision, 0));			
			}
		}

		/// <summary>
		/// Sciezka wzgledna wzgledna w repo.
		/// </summary>
		[XmlText]
		[DataMember]
		public string SciezkaWRepozytorium { get; set; }

		/// <summary>
		/// Sciezka wzgledna wzgledna instalacji.
		/// </summary>
		[XmlText]
		[DataMember]
		public string SciezkaWzglInstalacji { get; set; }

        #endregion
    }
}
