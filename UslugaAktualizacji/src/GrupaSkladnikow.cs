/*
 * A named group that nests further entries, groups or files, forming the tree that SchematyWersji
 * searches by path.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace UslugaAktualizacji
{
	/// <summary>
	/// Grupa skladnikow.
	/// </summary>
	[Serializable]
	[DataContract]
	[XmlRoot("Grupa")]
	public class GrupaSkladnikow: InfoSkladnika
	{
		#region Constructor

		public GrupaSkladnikow()
		{
			// Only XmlSerializer runs this constructor; DataContractSerializer skips it.
			Zawartosc = new List<InfoSkladnika>();
		}
		#endregion
		#region Atributes

		/// <summary>
		/// Zawartosc grupy
		/// </summary>
		[XmlElement]
		[DataMember]
		public List<InfoSkladnika> Zawartosc { get; set; }

		#endregion
	}
}
