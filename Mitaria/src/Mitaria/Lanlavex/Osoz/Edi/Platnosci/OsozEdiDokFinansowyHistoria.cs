#region Using Directives

using System;
using System.Collections.Generic;
using System.Xml.Serialization;

#endregion

namespace Mitaria.Lanlavex.Osoz.Edi.Platnosci
{
	/// <summary>
	/// Historia zmian dokumentu finansowego.
	/// </summary>
	public class OsozEdiDokFinansowyHistoria
	{
        #region Constructors

        /// <summary>
        /// XmlSerializer needs this public parameterless constructor.
        /// </summary>
        public OsozEdiDokFinansowyHistoria() { }
        
        #endregion

        #region Properties

        /// <summary>
		/// Identyfikator wpisu w historii
		/// </summary>
		[XmlElement("id")]
		public int ID { get; set; }

		// Źródło (aplikacja klienta)
		[XmlElement("zrodlo")]
		public byte Zrodlo { get; set; }

		// ID dok finansowego
		[XmlElement("id-dokument-finansowy")]
		public int DokFinID { get; set; }

		// Data zmiany
		[XmlElement("data-zmiany")]
		public DateTime DataZmiany { get; set; }

		/// <summary>
		/// Zmiany dokonane na dokumencie finansowym.
		/// </summary>
		[XmlArray("dok-finansowy-zmiany"), XmlArrayItem("dok-finansowy-zmiana")]
		public List<OsozEdiDokFinansowyZmiana> Zmiany { get; set; }

        #endregion
    }
}
