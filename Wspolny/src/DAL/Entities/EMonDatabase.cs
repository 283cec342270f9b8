/*
 * Holds one DateTime and seven nullable int properties besides ID, as plain non-virtual
 * auto-properties with no behaviour.
 */
using System;

namespace Wspolny.DAL.Entities
{

    /// <summary>
    /// Marked Obsolete with the message shown, so any code that references this type gets a warning
    /// carrying that text.
    /// </summary>
    [Obsolete("Problem z działaniem na Firebird 4.0 - nieobsługiwany typ TIMESTAMP with TIMEZONE")]
    public class EMonDatabase
    {
        public int ID { get; set; }
        public DateTime CreationDate { get; set; }
        public int? OldestTransaction { get; set; }
        public int? OldestActive { get; set; }
        public int? OldestSnapshot { get; set; }
        public int? SweepInterval { get; set; }
        public int? NextTransaction { get; set; }
        public int? OdsMajor { get; set; }
        public int? OdsMinor { get; set; }
    }
}
