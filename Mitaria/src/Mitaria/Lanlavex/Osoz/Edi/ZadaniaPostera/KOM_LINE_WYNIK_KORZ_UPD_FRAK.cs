/*
 * Maps a komunikat XML message that carries its identifiers, type, version, timestamp and progress
 * as attributes. Its two lists, zakupy and korekty, use the same DaneZakup entry type, which holds
 * only string attributes.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml.Schema;
using Osoz.Edi.Helpers;
using Osoz.Edi.Wspolne;

namespace Mitaria.Lanlavex.Osoz.Edi.ZadaniaPostera
{
    [XmlRoot(ElementName = "komunikat")]
    public class KomunikatZakupUpdate
    {
		[XmlAttribute("id-knt-ks")]
		public int IdKntKs { get; set; }

		[XmlAttribute("typ")]
		public string Typ { get; set; }

		[XmlAttribute("wersja")]
		public string Wersja { get; set; }

		/// <summary>
		/// Read in XML dateTime format whatever the machine culture; an absent attribute leaves
		/// DateTime.MinValue.
		/// </summary>
		[XmlAttribute("data")]
		public DateTime Data { get; set; }

		[XmlAttribute("id-zewn")]
		public int IdZewn { get; set; }

        /// <summary>
        /// A byte, so the progress text must be an integer from 0 to 255 or the read throws.
        /// </summary>
        [XmlAttribute("progress")]
        public byte Progress { get; set; }

		[XmlArray("zakupy")]
        [XmlArrayItem(ElementName = "zakup")]
        public List<DaneZakup> Zakupy {get;set;}

		[XmlArray("korekty")]
        [XmlArrayItem(ElementName = "korekta")]
        public List<DaneZakup> Korekty {get;set;}
    }


	public class DaneZakup
	{
		[XmlAttribute("id-kzak")]
		public string IdKzak { get; set; }

		[XmlAttribute("id-korz")]
		public string IdKorz { get; set; }

		[XmlAttribute("id-dost")]
		public string IdDost { get; set; }

		[XmlAttribute("nwbr-dost")]
		public string NwbrDost { get; set; }

		[XmlAttribute("czy-cena-urz")]
		public string CenaUz { get; set; }
	}
}
