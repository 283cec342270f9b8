using Osoz.Edi.Wspolne;
using System;
using System.Xml.Serialization;

namespace Mitaria.Lanlavex.Osoz.Edi.StartegieMarzowe
{
    using System;
    /// <remarks/>
    public class OsozEdiInfo {

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("type")]
        public string Type { get; set; }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("name")]
        public string Name { get; set; }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("version")]
        public Version Version { get; set; }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("copyright")]
        public string Copyright { get; set; }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("creation-date")]
        public string CreationDateString {
            // Always returns null, so XmlSerializer omits the creation-date element when writing
            // and the date only flows in during reads.
            get {
                return null;
            }
            set {
                // Runs only when the element is present; if it is absent the setter is never
                // called and CreationDate keeps its default of null.
                DateTime date;
                // TryParse uses the current culture; text it cannot read, such as "abc", or an
                // empty element sets CreationDate to null rather than throwing.
                CreationDate = DateTime.TryParse(value, out date) ? (DateTime?)date : null;
            }
        }

        /// <summary>
        /// Holds the parsed creation date; code may also set it directly, but that value is not
        /// written back out through CreationDateString.
        /// </summary>
        public DateTime? CreationDate { get; set; }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("sender")]
        public Sender Sender { get; set; }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("recipient")]
        public Recipient Recipient { get; set; }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("document-id")]
        public string DocumentId { get; set; }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("system-info")]
        public SystemInfo SystemInfo { get; set; }
    }

    /// <remarks/>
    public class Version {

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("major")]
        public int Major { get; set; }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("minor")]
        public int Minor { get; set; }
    }

    /// <remarks/>
    public class Sender {

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("osoz-code")]
        public string OsozCode { get; set; }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("name")]
        public string Name { get; set; }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("friendly-name")]
        public string FriendlyName { get; set; }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("is-pharmacy")]
        public byte IsPharmacy { get; set; }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("is-hospital")]
        public byte IsHospital { get; set; }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("is-ambulancy")]
        public byte IsAmbulancy { get; set; }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("is-labs")]
        public byte IsLabs { get; set; }
    }

    /// <remarks/>
    public class Recipient {

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("osoz-code")]
        public string OsozCode { get; set; }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("name")]
        public string Name { get; set; }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("is-pharmacy")]
        public byte IsPharmacy { get; set; }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("is-hospital")]
        public byte IsHospital { get; set; }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("is-ambulancy")]
        public byte IsAmbulancy { get; set; }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("is-labs")]
        public byte IsLabs { get; set; }
    }

    /// <remarks/>
    public class SystemInfo {

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("code")]
        public string Code { get; set; }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("name")]
        public string Name { get; set; }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("producer")]
        public string Producer { get; set; }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("e-mail")]
        public string Email { get; set; }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("version")]
        public Version Version { get; set; }
    }
}
