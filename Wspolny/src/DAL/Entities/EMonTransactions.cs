/*
 * Holds an ID and four nullable values, a timestamp and three integers, as plain non-virtual
 * auto-properties.
 */
using System;

using System.ComponentModel.DataAnnotations;


namespace Wspolny.DAL.Entities
{
    /// <summary>
    /// Obsolete with the given message; referencing the type raises that warning.
    /// </summary>
    [Obsolete("Problem z działaniem na Firebird 4.0 - nieobsługiwany typ TIMESTAMP with TIMEZONE")]
    public class EMonTransactions
    {
        
        public int ID { get; set; }
        public DateTime? Timestamp { get; set; }
        public int? TransactionID { get; set; }
        public int? AttachmentID { get; set; }
        public int? State { get; set; }
    }
}
