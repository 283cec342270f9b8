using System;
using System.ComponentModel.DataAnnotations;

namespace Wspolny.DAL.Entities
{

    /// <summary>
    /// Encja wykorzystywana w monitorze polaczen Firebird dla wersji &lt; 4.0
    /// </summary>
    [Obsolete("Problem z działaniem na Firebird 4.0 - nieobsługiwany typ TIMESTAMP with TIMEZONE")]
    public class EMonAttachments
    {
        public int ID { get; set; }
        public int? AttachmentID { get; set; }
        public string RemoteProcess { get; set; }
    }
}
