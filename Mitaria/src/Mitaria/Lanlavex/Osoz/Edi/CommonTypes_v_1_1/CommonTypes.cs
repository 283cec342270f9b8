/*
 * Plain data classes for the common types: a party with its OSOZ code, names, NIP and four kind
 * flags; a document header holding sender, recipient and system info; and a product with its
 * codes. They hold no logic, and CommonTypesExtensions turns them into XML elements.
 */
using System;

namespace Mitaria.Lanlavex.Osoz.Edi.CommonTypes_v_1_1
{
    /// <summary>
    /// Party of the common namespace: suppliers, sale offices, senders and recipients.
    /// </summary>
    public class OsozClientBaseType
    {
        public int OsozCode { get; set; }
        public string Name { get; set; }
        public string FriendlyName { get; set; }
        public string NIP { get; set; }
        public bool IsPharmacy { get; set; }
        public bool IsHospital { get; set; }
        public bool IsAmbulancy { get; set; }
        public bool IsLabs { get; set; }
    }

    /// <summary>
    /// The "info" header of a document.
    /// </summary>
    public class TechnicalInfoType
    {
        public string Type { get; set; }
        public string Name { get; set; }
        public systeminfoVersion Version { get; set; }
        public string Copyright { get; set; }
        /// <summary>
        /// The header extension writes this value as it stands, so one never set is written as
        /// DateTime.MinValue.
        /// </summary>
        public DateTime CreationDate { get; set; }
        public OsozClientBaseType Sender { get; set; }
        public OsozClientBaseType Recipient { get; set; }
        public string DocumentId { get; set; }
        public systeminfo SystemInfo { get; set; }
    }

    public class ProductType
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int CktCode { get; set; }
        /// <summary>
        /// An unset BlozCode is null and still yields an empty bloz-code element, while an unset
        /// CktCode is written as 0.
        /// </summary>
        public string BlozCode { get; set; }
    }

    public class CentralRepricingAppliedType
    {
    }
}
