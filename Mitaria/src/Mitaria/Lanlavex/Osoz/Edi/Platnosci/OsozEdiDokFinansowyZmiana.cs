/*
 * Records one field change on a financial document as three strings: the field name, its value
 * before and its value after.
 */
#region Using Directives

using System.Xml.Serialization;

#endregion

namespace Mitaria.Lanlavex.Osoz.Edi.Platnosci
{
    public class OsozEdiDokFinansowyZmiana
	{
        #region Constructors
        public OsozEdiDokFinansowyZmiana(){}

        #endregion

        #region Properties

        [XmlElement("pole-zmienione")]
	    public string PoleZmienione {get; set;}
		
		[XmlElement("wartosc-przed")]
		public string WartoscPrzed {get; set;}

        /// <summary>
        /// XmlSerializer uses the tag warosc-po exactly as written, so changing it alters the
        /// serialized format.
        /// </summary>
        [XmlElement("warosc-po")]
		public string WartoscPo { get; set; }

        #endregion
    }
}
