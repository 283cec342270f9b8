using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace UslugaAktualizacji
{
	[Serializable]
	[DataContract]
	[XmlRoot("Wersja")]
	public class InfoWersjiSystemu
	{
		#region Constructor

		/// <summary>
		/// Wersje holds no constructor-initialised lists of its own here; only Komponenty and
		/// Ograniczenia start empty.
		/// </summary>
		public InfoWersjiSystemu()
		{
			Komponenty = new List<IdKomponentu>();
			Ograniczenia = new List<InfoKompatybilnosci>();
		}
		#endregion
		#region Properties

		/// <summary>
		/// Cyfra wersji skladnika.
		/// </summary>
		[XmlAttribute("Duza")]
		[DataMember]
		public uint Duza { get; set; }

		/// <summary>
		/// Cyfra wersji skladnika.
		/// </summary>
		[XmlAttribute("Mala")]
		[DataMember]
		public uint Mala { get; set; }

		/// <summary>
		/// Cyfra wersji skladnika.
		/// </summary>
		[XmlAttribute("Kompilacja")]
		[DataMember]
		public uint Kompilacja { get; set; }

		/// <summary>
		/// Cyfra wersji skladnika.
		/// </summary>
		[XmlAttribute("Poprawka")]
		[DataMember]
		public uint Poprawka { get; set; }

		/// <summary>
		/// Komponenty i dokladne wersje skaldaja sie na wersje systemu.
		/// </summary>
		[XmlElement]
		[DataMember]
		public List<IdKomponentu> Komponenty { get; set; }

		/// <summary>
		/// Ograniczenia obowiazujace dla wersji.
		/// </summary>
		[XmlElement("Ograniczenia")]
		[DataMember]
		public List<InfoKompatybilnosci> Ograniczenia { get; set; }

		/// <summary>
		/// Wersja wewnetrzna.
		/// </summary>
		public WersjaWewnetrzna Wersja
		{
			get
			{
				return new WersjaWewnetrzna(Duza, Mala, Kompilacja, Poprawka);
			}
		}

		/// <summary>
		/// Wersja zewnetrzna.
		/// </summary>
		public System.Version Version
		{
			// The version is parsed back from the internal version's string, so it depends on
			// WersjaWewnetrzna.ToString producing text that System.Version accepts.
			get
			{
				return System.Version.Parse(Wersja.ToString());
			}
		}
		#endregion
	}
}
