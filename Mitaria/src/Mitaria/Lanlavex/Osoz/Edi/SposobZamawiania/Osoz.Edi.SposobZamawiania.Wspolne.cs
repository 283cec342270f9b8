/*
 * Maps the info header shared by the pharmacy osozedi messages, plus the order-mode cancellation
 * body, onto objects for XmlSerializer. OsozEdiInfo sits in the pharmacy namespace, but each of
 * its child elements, and the nested Version, Sender, Recipient and SystemInfo types, is in the
 * common namespace, so a reader must match both namespaces. The creation date arrives as text and
 * is converted to a nullable DateTime when it is set. Nothing flows back the other way, so writing
 * these objects out emits no creation-date element.
 */
using System.Xml;
using System.Xml.Serialization;
using System;

namespace Mitaria.Lanlavex.Osoz.Edi.SposobZamawiania {
    /// <summary>
    /// AnonymousType gives this class no named XSD type of its own; it is used inline by the root
    /// that embeds it, such as the Info property of the cancellation root.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="mitaria.pl/osoz-edi/pharmacy_1_0")]
    public class OsozEdiInfo {
        
        [System.Xml.Serialization.XmlElementAttribute("type", Namespace="mitaria.pl/osoz-edi/common")]
        public string Type { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute("name", Namespace="mitaria.pl/osoz-edi/common")]
        public string Name { get; set; }
        
        /// <summary>
        /// Inside this namespace Version binds to the class declared below, not to System.Version,
        /// because members of the enclosing namespace are found before the file-level using System
        /// directive.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("version", Namespace="mitaria.pl/osoz-edi/common")]
        public Version Version { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute("copyright", Namespace="mitaria.pl/osoz-edi/common")]
        public string Copyright { get; set; }
        
        /// <summary>
        /// Bridge for XmlSerializer that only works on reading. The setter parses the text with
        /// DateTime.TryParse under the current culture and stores the result in CreationDate,
        /// giving null for null, empty or unparseable text. The getter returns null, so the
        /// serializer writes no element. If the element is missing, the setter never runs and
        /// CreationDate keeps its prior value, which is null on a new object.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("creation-date", Namespace="mitaria.pl/osoz-edi/common")]
        public string CreationDateString {
            get {
                return null;
            }
            set {
                DateTime retDate;
                this.CreationDate = (DateTime.TryParse(value, out retDate) ? retDate as DateTime? : null);
            }
        }

        /// <summary>
        /// Holds the parsed value; set it directly when building an object in code, since
        /// CreationDateString never carries it out.
        /// </summary>
        public DateTime? CreationDate { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute("sender", Namespace="mitaria.pl/osoz-edi/common")]
        public Sender Sender { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute("recipient", Namespace="mitaria.pl/osoz-edi/common")]
        public Recipient Recipient { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute("document-id", Namespace="mitaria.pl/osoz-edi/common")]
        public string DocumentId { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute("system-info", Namespace="mitaria.pl/osoz-edi/common")]
        public SystemInfo SystemInfo { get; set; }
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="mitaria.pl/osoz-edi/common")]
    public class Version {
        
        [System.Xml.Serialization.XmlElementAttribute("major", Namespace="mitaria.pl/osoz-edi/common")]
        public int Major { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute("minor", Namespace="mitaria.pl/osoz-edi/common")]
        public int Minor { get; set; }
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="mitaria.pl/osoz-edi/common")]
    public class Sender {
        
        [System.Xml.Serialization.XmlElementAttribute("osoz-code", Namespace="mitaria.pl/osoz-edi/common")]
        public string OsozCode { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute("name", Namespace="mitaria.pl/osoz-edi/common")]
        public string Name { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute("friendly-name", Namespace="mitaria.pl/osoz-edi/common")]
        public string FriendlyName { get; set; }
        
        /// <summary>
        /// Missing flag elements leave false. XmlSerializer accepts only true, false, 1 or 0 as
        /// text here, and any other text fails the whole read.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("is-pharmacy", Namespace="mitaria.pl/osoz-edi/common")]
        public bool IsPharmacy { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute("is-hospital", Namespace="mitaria.pl/osoz-edi/common")]
        public bool IsHospital { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute("is-ambulancy", Namespace="mitaria.pl/osoz-edi/common")]
        public bool IsAmbulancy { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute("is-labs", Namespace="mitaria.pl/osoz-edi/common")]
        public bool IsLabs { get; set; }
    }
    
    /// <summary>
    /// Same flags and codes as Sender, but without the friendly-name element.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="mitaria.pl/osoz-edi/common")]
    public class Recipient {
        
        [System.Xml.Serialization.XmlElementAttribute("osoz-code", Namespace="mitaria.pl/osoz-edi/common")]
        public string OsozCode { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute("name", Namespace="mitaria.pl/osoz-edi/common")]
        public string Name { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute("is-pharmacy", Namespace="mitaria.pl/osoz-edi/common")]
        public bool IsPharmacy { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute("is-hospital", Namespace="mitaria.pl/osoz-edi/common")]
        public bool IsHospital { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute("is-ambulancy", Namespace="mitaria.pl/osoz-edi/common")]
        public bool IsAmbulancy { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute("is-labs", Namespace="mitaria.pl/osoz-edi/common")]
        public bool IsLabs { get; set; }
    }
    
    /// <summary>
    /// Its version element reuses the common Version type, so both version elements in the header
    /// share the same major/minor shape, each defaulting to 0 when absent.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="mitaria.pl/osoz-edi/common")]
    public class SystemInfo {
        
        [System.Xml.Serialization.XmlElementAttribute("code", Namespace="mitaria.pl/osoz-edi/common")]
        public string Code { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute("name", Namespace="mitaria.pl/osoz-edi/common")]
        public string Name { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute("producer", Namespace="mitaria.pl/osoz-edi/common")]
        public string Producer { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute("e-mail", Namespace="mitaria.pl/osoz-edi/common")]
        public string Email { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute("version", Namespace="mitaria.pl/osoz-edi/common")]
        public Version Version { get; set; }
    }

    /// <summary>
    /// The order mode to cancel; its elements stay in the pharmacy namespace of the root.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="mitaria.pl/osoz-edi/pharmacy_1_0")]
    public class OrderModeCancel {

        /// <summary>
        /// An absent order-mode-id element leaves 0, which cannot be told apart from an explicit 0;
        /// an absent document-id leaves null.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("order-mode-id")]
        public int OrderModeId { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("document-id")]
        public string DocumentId { get; set; }
    }
}
