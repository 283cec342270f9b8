/*
 * Defines two plain records. MonDatabaseDTO keeps a required CreationDate beside nullable long and
 * int values that stay null instead of 0 when absent. MonTransDTO pairs a timestamp with a string.
 */
using System;

namespace Wspolny.DAL.DTO
{
    public class MonDatabaseDTO
    {
        public DateTime CreationDate { get; set; }
        public long? OldestTransaction { get; set; }
        public long? OldestActive { get; set; }
        public long? OldestSnapshot { get; set; }
        public long? NextTransaction { get; set; }
        public int? SweepInterval { get; set; }
        public int? OdsMajor { get; set; }
        public int? OdsMinor { get; set; }
    }

    public class MonTransDTO
    {
        public DateTime TransTimestamp { get; set; }
        public string RemoteProcess { get; set; }
    }
}
