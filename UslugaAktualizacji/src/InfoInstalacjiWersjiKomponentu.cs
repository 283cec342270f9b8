using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace UslugaAktualizacji
{
	/// <summary>
	/// Xmlem opisana konkretna wersja komponentu.
	/// </summary>
	[Serializable]
	[DataContract]
	public class InfoInstalacjiWersjiKomponentu
	{
		#region Constructor

		/// <summary>
		/// The constraint list and both action sets start non-null, so a version with none of them
		/// serializes as empty rather than missing.
		/// </summary>
		public InfoInstalacjiWersjiKomponentu()
		{
			Ograniczenia = new List<InfoKompatybilnosci>();
			AkcjeInstalacji = new ZestawAkcjiInstalacjiKomponentu();
			AkcjeDezinstalacji = new ZestawAkcjiInstalacjiKomponentu();
		}
		#endregion
		#region Properties

		/// <summary>
		/// Ograniczenia komponentu.
		/// </summary>
		[XmlElement("Ograniczenia")]
		[DataMember]
		public List<InfoKompatybilnosci> Ograniczenia { get; set; }
			
		/// <summary>
		/// Zestaw akcji wykonywanych przy instalacji komponentu.
		/// </summary>
		[XmlElement("AkcjeInstalacji")]
		[DataMember]
		public ZestawAkcjiInstalacjiKomponentu AkcjeInstalacji { get; set; }

		/// <summary>
		///  Zestaw akcji wykonywanych przy dezinstalacji komponentu.
		/// </summary>
		[XmlElement("AkcjeDezinstalacji")]
		[DataMember]
		public ZestawAkcjiInstalacjiKomponentu AkcjeDezinstalacji { get; set; }	

		/// <summary>
		/// Cyfra wersji komponebtu.
		/// </summary>
		[XmlAttribute("Duza")]
		[DataMember]
		public uint Duza { get; set; }

		/// <summary>
		/// Cyfra wersji komponebtu.
		/// </summary>
		[XmlAttribute("Mala")]
		[DataMember]
		public uint Mala { get; set; }

		/// <summary>
		/// Cyfra wersji komponebtu.
		/// </summary>
		[XmlAttribute("Kompilacja")]
		[DataMember]
		public uint Kompilacja { get; set; }

		/// <summary>
		/// Cyfra wersji komponebtu.
		/// </summary>
		[XmlAttribute("Poprawka")]
		[DataMember]
		public uint Poprawka { get; set; }

		/// <summary>
		/// Wersja, ktora jest zgodna ze string.
		/// </summary>
		public WersjaWewnetrzna Wersja
		{
			// A new WersjaWewnetrzna is built on each read from the four serialized numbers; the
			// property has no setter and is not serialized itself.
			get
			{
				return new WersjaWewnetrzna(Duza, Mala, Kompilacja, Poprawka);
			}
		}

		#endregion
	}
}
